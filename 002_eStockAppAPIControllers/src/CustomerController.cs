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
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CustomerController : ApiController
    {
        [HttpPost]
        [Route("api/Customer/fetchCustomer")]
        public HttpResponseMessage fetchCustomer(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.fetchCustomer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchPassbook")]
        public HttpResponseMessage fetchPassbook(clsPassbook obj)
        {
            dalPassBook ds = new dalPassBook();
            try
            {
                DataTable dt = ds.fetchPassbook(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchDailyBalance")]
        public HttpResponseMessage fetchDailyBalance(clsDailyBalance obj)
        {
            dalPassBook ds = new dalPassBook();
            try
            {
                DataTable dt = ds.fetchDailyBalance(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/fetchKittyCustomer")]
        public HttpResponseMessage fetchKittyCustomer(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.fetchKittyCustomer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // -------------- SAVE Customer & OTP
        [HttpPost]
        [Route("api/Customer/SaveCustomer")]
        public HttpResponseMessage SaveCustomer(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                string data = ds.SaveCustomer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/CustomerOTP")]
        public HttpResponseMessage CustomerOTP(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.CustomerOTP(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        [HttpPost]
        [Route("api/Customer/CustomerOTP_Validate")]
        public HttpResponseMessage CustomerOTP_Validate(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.CustomerOTP_Validate(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Fetch Customer Detail
        [HttpPost]
        [Route("api/Customer/fetchCustomerDetail")]
        public HttpResponseMessage fetchCustomerDetail(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.fetchCustomerDetail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Fetch Relation
        [HttpPost]
        [Route("api/Customer/fetchRelation")]
        public HttpResponseMessage fetchRelation(clsCustomer obj)
        {
            dalCustomer ds = new dalCustomer();
            try
            {
                DataTable dt = ds.fetchRelation(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

    }
}
