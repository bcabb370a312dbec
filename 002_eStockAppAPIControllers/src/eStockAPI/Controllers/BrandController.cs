/*
 * Exposes fetch, save and delete endpoints for brands under api/Brand, each forwarding the posted
 * clsBrand to a new dalBrand. A DAL result becomes a 200 response, and an exception becomes a 417
 * response carrying only its message. The Route attributes fix the URLs, so they do not depend on
 * the eStockAPI.Controllers namespace.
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
    public class BrandController : ApiController
    {
        [HttpPost]
        [Route("api/Brand/fetchBrand")]
        public HttpResponseMessage fetchBrand(clsBrand obj)
        {
            dalBrand objbal = new dalBrand();

            try
            {
                var result = objbal.fetchBrand(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                // The caller gets only the exception's message text, with no stack trace.
                objbal = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        /// <summary>
        /// Save and delete both take the whole clsBrand, and the DAL decides which fields it uses.
        /// </summary>
        [HttpPost]
        [Route("api/Brand/SaveBrand")]
        public HttpResponseMessage SaveBrand(clsBrand obj)
        {
            dalBrand objbal = new dalBrand();

            try
            {
                var result = objbal.SaveBrand(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        [HttpPost]
        [Route("api/Brand/DeleteBrand")]
        public HttpResponseMessage DeleteBrand(clsBrand obj)
        {
            dalBrand objbal = new dalBrand();

            try
            {
                var result = objbal.DeleteBrand(obj);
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
