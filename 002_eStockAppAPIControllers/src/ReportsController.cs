/*
 * Exposes report queries as POST endpoints that each pass a bound filter model to a new
 * data-access object and return the resulting DataTable with status 200. Several reports share one
 * model type: the master report uses the customer-total model, and the cancel and redeem reports
 * use the payment-mode model, so a change to either model's fields affects every report built on
 * it. There is no shared state between actions. Any exception is turned into a 417 Expectation
 * Failed response carrying the exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI.WebControls;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Any origin, header and method are allowed for all report routes.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class ReportsController : ApiController
    {
      
        [HttpPost]
        [Route("api/Reports/fetchKittyWisePaymentReport")]
        public HttpResponseMessage fetchKittyWisePaymentReport(clsKittyWisePaymentReport obj)
        {
            // A new data-access object is built per request; because it is created outside the
            // try, a failure in its constructor escapes the 417 handling.
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchKittyWisePaymentReport(obj);
                // The table is serialized by content negotiation; a report with no rows still
                // answers 200.
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                // Only the message text reaches the client, not the exception type or stack trace.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Reports/fetchKittyWiseTotelCust")]
        public HttpResponseMessage fetchKittyWiseTotelCust(clsKittyWiseTotelCust obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchKittyWiseTotelCust(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Reports/fetchKittyWiseMasterReport")]
        public HttpResponseMessage fetchKittyWiseMasterReport(clsKittyWiseTotelCust obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchKittyWiseMasterReport(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Reports/fetchMembersEnrolled")]
        public HttpResponseMessage fetchMembersEnrolled(clsMembersEnrolled obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchMembersEnrolled(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        /// <summary>
        /// This action and the next three all bind clsPaymentModeWise; which fields the today and
        /// cancel variants actually use is decided by the data layer.
        /// </summary>
        [HttpPost]
        [Route("api/Reports/fetchTodayPaymentModeWise")]
        public HttpResponseMessage fetchTodayPaymentModeWise(clsPaymentModeWise obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchTodayPaymentModeWise(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Reports/fetchPaymentModeWise")]
        public HttpResponseMessage fetchPaymentModeWise(clsPaymentModeWise obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchPaymentModeWise(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Reports/fetchCancelReport")]
        public HttpResponseMessage fetchCancelReport(clsPaymentModeWise obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchCancelReport(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Reports/fetchRedeemReport")]
        public HttpResponseMessage fetchRedeemReport(clsPaymentModeWise obj)
        {
            dalReports objDAL = new dalReports();
            try
            {
                DataTable dt = objDAL.fetchRedeemReport(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
