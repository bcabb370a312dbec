/*
 * A single POST action that passes a clsState to dalState.fatchState and returns its result with
 * status 200. If the call throws, it returns status 417 with the exception message. Cross-origin
 * calls are accepted from any origin, header and method.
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
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class StateController : ApiController
    {
        /// <summary>
        /// The path is spelled api/State/fatchState, matching the dalState method name.
        /// </summary>
        [Route("api/State/fatchState"), HttpPost]
        public HttpResponseMessage fatchState(clsState obj)
        {
            dalState objState = new dalState();
            try
            {
                var fetch = objState.fatchState(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objState = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
