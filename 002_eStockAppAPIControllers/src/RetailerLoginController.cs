/*
 * A single POST action that passes a clsRetailerLogin to dalRetailerLogin.ValidateRetailer and
 * returns its result with status 200. If the call throws, it returns status 417 with the exception
 * message instead.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Unlike the other controllers shown, this class carries no EnableCors attribute.
    /// </summary>
    public class RetailerLoginController : ApiController
    {
        [Route("api/RetailerLogin/ValidateRetailer"), HttpPost]
        public HttpResponseMessage ValidateRetailer(clsRetailerLogin obj)
        {
            dalRetailerLogin objUsers = new dalRetailerLogin();
            try
            {
                var fetch = objUsers.ValidateRetailer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objUsers = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
