/*
 * Exposes two POST endpoints: one forwards the posted banner filter to a new dalBanner and returns
 * its table, and the other returns a zero-padded count of milliseconds since a fixed start
 * instant. Both turn a caught exception into an HTTP 417 response carrying only the exception
 * message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    public class BannerController : ApiController
    {
        [HttpPost]
        [Route("api/Banner/fetchBanner")]
        public HttpResponseMessage fetchBanner(clsBanner obj)
        {
            dalBanner objDAL = new dalBanner();
            try
            {
                DataTable dt = objDAL.fetchBanner(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Banner/test")]
        public HttpResponseMessage Test(clsBanner obj)
        {
            try
            {
                DateTime _DateTime_start = new DateTime(2024, 01, 1);
                // Subtracting the unspecified-kind start from UTC now compares raw ticks. Adding
                // 0.5 before the cast to long rounds to the nearest millisecond, so 1234.6 ms
                // becomes 1235 and the result is "00000001235".
                string _nowUnix = "0000000" + ((long)((DateTime.Now.ToUniversalTime() - _DateTime_start).TotalMilliseconds + 0.5)).ToString();

                return Request.CreateResponse(HttpStatusCode.OK, _nowUnix);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
