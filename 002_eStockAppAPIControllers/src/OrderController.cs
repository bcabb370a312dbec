/*
 * Exposes sale-order operations as POST actions under api/Order, all working on a posted
 * clsSaleHD. Each action creates a new dalSale for the request, calls one of its methods and
 * returns the result with status 200. If the call throws, status 417 is returned with the
 * exception message. SaveOrder and SaveOrder_Data call two different dalSale save methods. The
 * remaining actions are reads, including a print-bill query and a separate tax-detail query for
 * that bill. Cross-origin calls are accepted from any origin, header and method.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class OrderController : ApiController
    {
        /// <summary>
        /// The routes say Order but the data layer is dalSale: this action calls SaveSale, not a
        /// method named for orders.
        /// </summary>
        [Route("api/Order/SaveOrder"), HttpPost]
        public HttpResponseMessage SaveOrder(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {
                var fetch = objSale.SaveSale(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                // No exception escapes the action. The caller gets status 417 and the message
                // text.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Calls SaveSale_Data, which is a separate dalSale method from the SaveSale call behind
        /// SaveOrder, even though both receive the same clsSaleHD type.
        /// </summary>
        [Route("api/Order/SaveOrder_Data"), HttpPost]
        public HttpResponseMessage SaveOrder_Data(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {
                var fetch = objSale.SaveSale_Data(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns what dalSale.fetchOrder yields for the posted header object.
        /// </summary>
        [Route("api/Order/FetchOrder"), HttpPost]
        public HttpResponseMessage FetchOrder(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {
                var fetch = objSale.fetchOrder(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Calls dalSale.fetchSaleDetail with the same clsSaleHD type used by the header calls.
        /// </summary>
        [Route("api/Order/fetchSaleDetail"), HttpPost]
        public HttpResponseMessage fetchSaleDetail(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {

                var fetch = objSale.fetchSaleDetail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the result of dalSale.fetchSaleStateWise for the posted clsSaleHD.
        /// </summary>
        [Route("api/Order/fetchSaleStateWise"), HttpPost]
        public HttpResponseMessage fetchSaleStateWise(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {
                var fetch = objSale.fetchSaleStateWise(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Print-bill data and its tax detail are served by two separate actions, and each calls
        /// its own dalSale method with the same clsSaleHD.
        /// </summary>
        [Route("api/Order/fetchOrder_PrintBill"), HttpPost]
        public HttpResponseMessage fetchOrder_PrintBill(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {

                var fetch = objSale.fetchOrder_PrintBill(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the result of dalSale.fetchOrder_PrintBill_TaxDetail, the tax counterpart of the
        /// print-bill action above.
        /// </summary>
        [Route("api/Order/fetchOrder_PrintBill_TaxDetail"), HttpPost]
        public HttpResponseMessage fetchOrder_PrintBill_TaxDetail(clsSaleHD obj)
        {
            dalSale objSale = new dalSale();
            try
            {

                var fetch = objSale.fetchOrder_PrintBill_TaxDetail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objSale = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
