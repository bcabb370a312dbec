/*
 * Exposes scheme operations as POST actions. Each one creates a dalScheme for the request, passes
 * it the posted clsScheme and returns its result with status 200. An exception becomes status 417
 * carrying only its message. Cross-origin calls are accepted from any origin, header and method.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SchemeController : ApiController
    {
        /// <summary>
        /// The action is named SaveData but calls dalScheme.SaveScheme. TargetController has an
        /// action of the same name, so only the api/Scheme prefix tells the two apart.
        /// </summary>
        [Route("api/Scheme/SaveData"), HttpPost]
        public HttpResponseMessage SaveData(clsScheme obj)
        {
            dalScheme objScheme = new dalScheme();
            try
            {
                var fetch = objScheme.SaveScheme(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objScheme = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the result of dalScheme.fetchScheme for the posted object.
        /// </summary>
        [Route("api/Scheme/FetchScheme"), HttpPost]
        public HttpResponseMessage FetchScheme(clsScheme obj)
        {
            dalScheme objScheme = new dalScheme();
            try
            {
                var fetch = objScheme.fetchScheme(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objScheme = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

    }
}
