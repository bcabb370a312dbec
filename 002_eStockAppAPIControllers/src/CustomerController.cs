/*
 * Routes customer-facing POST requests to the customer and passbook data-access classes, creating
 * a new data-access object for each request so nothing is shared between calls. Each action binds
 * the JSON body to a model, passes it on unchanged, and returns the table or string the data layer
 * produces with status 200. Any exception raised by the data call becomes a 417 Expectation Failed
 * response whose body is only the exception message, so callers must check the status rather than
 * rely on the body shape.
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
    /// <summary>
    /// Allows cross-origin calls from any origin, with any header and any HTTP method, to every
    /// action in this controller.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CustomerController : ApiController
    {
        [HttpPost]
        [Route("api/Customer/fetchCustomer")]
        public HttpResponseMessage fetchCustomer(clsCustomer obj)
        {
            // Constructed before the try block, so only exceptions from the data call below are
            // caught and mapped to 417.
            dalCustomer objDAL = new dalCustomer();
            try
            {
                DataTable dt = objDAL.fetchCustomer(obj);
                // The DataTable is serialized by the negotiated media-type formatter, and an empty
                // result is still a 200 response.
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                // Only ex.Message reaches the client; the stack trace and inner exceptions are not
                // part of the response body.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchPassbook")]
        public HttpResponseMessage fetchPassbook(clsPassbook obj)
        {
            // Passbook data comes from dalPassBook rather than dalCustomer, even though the route
            // sits under the Customer prefix.
            dalPassBook objDAL = new dalPassBook();
            try
            {
                DataTable dt = objDAL.fetchPassbook(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchDailyBalance")]
        public HttpResponseMessage fetchDailyBalance(clsDailyBalance obj)
        {
            // Shares dalPassBook with fetchPassbook; the two differ only in the model bound from
            // the body and the data method called.
            dalPassBook objDAL = new dalPassBook();
            try
            {
                DataTable dt = objDAL.fetchDailyBalance(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchKittyCustomer")]
        public HttpResponseMessage fetchKittyCustomer(clsCustomer obj)
        {
            // Takes the same clsCustomer input as fetchCustomer but runs a different data query,
            // so the client picks the result set by route.
            dalCustomer objDAL = new dalCustomer();
            try
            {
                DataTable dt = objDAL.fetchKittyCustomer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // -------------- SAVE Customer & OTP
        [HttpPost]
        [Route("api/Customer/SaveCustomer")]
        public HttpResponseMessage SaveCustomer(clsCustomer obj)
        {
            dalCustomer objDAL = new dalCustomer();
            try
            {
                // Save returns a plain string from the data layer, which is sent as a JSON string
                // rather than a table.
                string data = objDAL.SaveCustomer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/CustomerOTP")]
        public HttpResponseMessage CustomerOTP(clsCustomer obj)
        {
            dalCustomer objDAL = new dalCustomer();
            try
            {
                // Both OTP actions take the same clsCustomer body. Issuing and validating are
                // separate requests, and the controller keeps no state between them.
                DataTable dt = objDAL.CustomerOTP(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/CustomerOTP_Validate")]
        public HttpResponseMessage CustomerOTP_Validate(clsCustomer obj)
        {
            dalCustomer objDAL = new dalCustomer();
            try
            {
                DataTable dt = objDAL.CustomerOTP_Validate(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Fetch Customer Detail
        [HttpPost]
        [Route("api/Customer/fetchCustomerDetail")]
        public HttpResponseMessage fetchCustomerDetail(clsCustomer obj)
        {
            dalCustomer objDAL = new dalCustomer();
            try
            {
                // Customer detail and relations both reuse clsCustomer as input; dalCustomer
                // decides which of its fields matter.
                DataTable dt = objDAL.fetchCustomerDetail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Fetch Relation
        [HttpPost]
        [Route("api/Customer/fetchRelation")]
        public HttpResponseMessage fetchRelation(clsCustomer obj)
        {
            dalCustomer objDAL = new dalCustomer();
            try
            {
                DataTable dt = objDAL.fetchRelation(obj);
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
