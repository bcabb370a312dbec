/*
 * Exposes purchase-return operations as POST actions. Each one creates a dalPurReturn for the
 * request, passes it the posted clsPurReturn and returns the result with status 200. Any exception
 * is returned as status 417 with its message. Cross-origin calls are accepted from any origin,
 * header and method.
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
    public class PurReturnController : ApiController
    {
        /// <summary>
        /// Returns whatever dalPurReturn.SavePurReturn reports for the posted object.
        /// </summary>
        [Route("api/PurReturn/SavePurReturn"), HttpPost]
        public HttpResponseMessage SavePurReturn(clsPurReturn obj)
        {
            dalPurReturn objPurReturn = new dalPurReturn();
            try
            {
                var fetch = objPurReturn.SavePurReturn(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objPurReturn = null;
                // The error body carries the message text only.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// The route says fetchPurReturn, but the call is dalPurReturn.fetchPurRetDetail. This
        /// action therefore returns that detail query's result for the posted object.
        /// </summary>
        [Route("api/PurReturn/fetchPurReturn"), HttpPost]
        public HttpResponseMessage fetchPurReturn(clsPurReturn obj)
        {
            dalPurReturn objPurReturn = new dalPurReturn();
            try
            {
                var fetch = objPurReturn.fetchPurRetDetail(obj);

                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objPurReturn = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
