/*
 * Exposes fetch, save and delete endpoints for categories under api/Category. Every action takes a
 * posted clsCategory, hands it to a newly created dalCategory and returns the DAL result with
 * status 200. Nothing is shared between actions. Any exception becomes a 417 response whose body
 * holds the exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Cross-origin requests are allowed from any origin, with any header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CategoryController : ApiController
    {
        /// <summary>
        /// Fetching uses POST, so the filter fields travel in the body as a clsCategory.
        /// </summary>
        [HttpPost]
        [Route("api/Category/fetchCategory")]
        public HttpResponseMessage fetchCategory(clsCategory obj)
        {
            dalCategory objbal = new dalCategory();

            try
            {
                var result = objbal.fetchCategory(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;
                // On failure the status is 417, not 500, so clients must check for that code.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }

           
        }

        [HttpPost]
        [Route("api/Category/SaveCategory")]
        public HttpResponseMessage SaveCategory(clsCategory obj)
        {
            dalCategory objbal = new dalCategory();

            try
            {
                var result = objbal.SaveCategory(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }

           
        }

        /// <summary>
        /// Deletion is also a POST, and the fields that identify the category come from the posted
        /// object.
        /// </summary>
        [HttpPost]
        [Route("api/Category/DeleteCategory")]
        public HttpResponseMessage DeleteCategory(clsCategory obj)
        {
            dalCategory objbal = new dalCategory();

            try
            {
                var result = objbal.DeleteCategory(obj);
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
