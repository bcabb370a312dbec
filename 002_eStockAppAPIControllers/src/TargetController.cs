/*
 * Exposes target operations as POST actions. Each one creates a dalTarget for the request, passes
 * it the posted clsTarget and returns its result with status 200. An exception becomes status 417
 * with its message. Cross-origin calls are accepted from any origin, header and method.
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
    public class TargetController : ApiController
    {
        /// <summary>
        /// The action is named SaveData but calls dalTarget.SaveTarget. SchemeController uses the
        /// same action name, so only the api/Target prefix selects this one.
        /// </summary>
        [Route("api/Target/SaveData"), HttpPost]
        public HttpResponseMessage SaveData(clsTarget obj)
        {
            dalTarget objTarget = new dalTarget();
            try
            {
                var fetch = objTarget.SaveTarget(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objTarget = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the result of dalTarget.fetchTarget for the posted object.
        /// </summary>
        [Route("api/Target/FetchTarget"), HttpPost]
        public HttpResponseMessage FetchTarget(clsTarget obj)
        {
            dalTarget objTarget = new dalTarget();
            try
            {
                var fetch = objTarget.fetchTarget(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objTarget = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

    }
}
