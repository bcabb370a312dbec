/*
 * Exposes sale-return operations as POST actions. Each one creates a dalSaleReturn for the
 * request, passes it the posted clsSaleReturn and returns the result with status 200. Any
 * exception is returned as status 417 with its message. Cross-origin calls are accepted from any
 * origin, header and method.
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
    public class SaleReturnController : ApiController
    {
        /// <summary>
        /// Returns whatever dalSaleReturn.SaveSaleReturn reports for the posted object.
        /// </summary>
        [Route("api/SaleReturn/SaveSaleReturn"), HttpPost]
        public HttpResponseMessage SaveSaleReturn(clsSaleReturn obj)
        {
            dalSaleReturn objSaleReturn = new dalSaleReturn();
            try
            {
                var fetch = objSaleReturn.SaveSaleReturn(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSaleReturn = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the result of dalSaleReturn.fetchSRDetail for the posted clsSaleReturn. Errors
        /// follow the same 417-with-message rule as the save action.
        /// </summary>
        [Route("api/SaleReturn/fetchSRDetail"), HttpPost]
        public HttpResponseMessage fetchSRDetail(clsSaleReturn obj)
        {
            dalSaleReturn objSalesReturn = new dalSaleReturn();
            try
            {
                var fetch = objSalesReturn.fetchSRDetail(obj);

                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSalesReturn = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
