/*
 * Exposes purchase operations as POST actions. Each one creates a dalPurchase per request, passes
 * it the posted clsPurchase and returns the result with status 200. Any exception is turned into
 * status 417 carrying its message. Cross-origin calls are accepted from any origin, header and
 * method.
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
    public class PurchaseController : ApiController
    {
        /// <summary>
        /// Returns whatever dalPurchase.SavePurchase gives back for the posted object.
        /// </summary>
        [Route("api/Purchase/SavePurchase"), HttpPost]
        public HttpResponseMessage SavePurchase(clsPurchase obj)
        {
            dalPurchase objPurchase = new dalPurchase();
            try
            {
                var fetch = objPurchase.SavePurchase(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objPurchase = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// The route says fetchPurchase, but the call is dalPurchase.fetchPurDetail, so the
        /// response is that detail query's result.
        /// </summary>
        [Route("api/Purchase/fetchPurchase"), HttpPost]
        public HttpResponseMessage fetchPurchase(clsPurchase obj)
        {
            dalPurchase objPurchase = new dalPurchase();
            try
            {
                var fetch = objPurchase.fetchPurDetail(obj);

                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objPurchase = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
