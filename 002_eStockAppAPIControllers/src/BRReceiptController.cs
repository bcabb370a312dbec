/*
 * Exposes save and fetch endpoints for BR receipt records. Each one passes the posted clsBRReceipt
 * to its own dalBRReceipt and returns the result with status 200. An exception becomes a 417
 * response with the exception message.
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
    /// Any origin, header and method is permitted for cross-origin calls.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class BRReceiptController : ApiController
    {
        [HttpPost]
        [Route("api/BRReceipt/SaveBRReceipt")]
        public HttpResponseMessage SaveBRReceipt(clsBRReceipt obj)
        {
            dalBRReceipt objbal = new dalBRReceipt();

            try
            {
                var result = objbal.SaveBRReceipt(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }



        }

        /// <summary>
        /// The route segment fetchBRReceipt maps to dalBRReceipt.fetchBRReceiptDetail, so the URL
        /// name and the DAL name differ.
        /// </summary>
        [HttpPost]
        [Route("api/BRReceipt/fetchBRReceipt")]
        public HttpResponseMessage fetchBRReceipt(clsBRReceipt obj)
        {
            dalBRReceipt objbal = new dalBRReceipt();

            try
            {
                var result = objbal.fetchBRReceiptDetail(obj);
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
