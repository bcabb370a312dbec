/*
 * Exposes fetch, save and delete endpoints for colors under api/Color. Each action builds a new
 * dalColor, passes it the posted clsColor and returns the DAL result with status 200. Nothing
 * persists between requests. Any exception becomes a 417 Expectation Failed response holding the
 * exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockAPI.Controllers
{
    /// <summary>
    /// Cross-origin calls are accepted from any origin, with any header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ColorController : ApiController
    {
        /// <summary>
        /// Fetch uses POST, so the filter values in clsColor travel in the request body. A missing
        /// body binds obj to null, and that null is passed on to the DAL.
        /// </summary>
        [HttpPost]
        [Route("api/Color/fetchColor")]
        public HttpResponseMessage fetchColor(clsColor obj)
        {
            dalColor objbal = new dalColor();

            try
            {
                var result = objbal.fetchColor(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        
        }

        [HttpPost]
        [Route("api/Color/SaveColor")]
        public HttpResponseMessage SaveColor(clsColor obj)
        {
            dalColor objbal = new dalColor();

            try
            {
                var result = objbal.SaveColor(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
         
        }

        [HttpPost]
        [Route("api/Color/DeleteColor")]
        public HttpResponseMessage DeleteColor(clsColor obj)
        {
            dalColor objbal = new dalColor();

            try
            {
                var result = objbal.DeleteColor(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }
    }
}
