/*
 * Exposes invoice-data endpoints for saving an invoice, listing invoices over a date range,
 * fetching dealers and fetching one invoice's detail. Each action creates its own dalInvoiceData,
 * passes the posted clsInvoiceData through unchanged and returns the DAL result with status 200.
 * Any exception becomes a 417 response that carries the exception message.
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
    /// This controller has no EnableCors attribute, so it does not declare the cross-origin
    /// permissions that the other controllers carry.
    /// </summary>
    public class InvoiceDataController : ApiController
    {
        [HttpPost]
        [Route("api/InvoiceData/SaveInvoiceData")]
        public HttpResponseMessage SaveInvoiceData(clsInvoiceData obj)
        {
            dalInvoiceData objbal = new dalInvoiceData();

            try
            {
                var result = objbal.SaveInvoiceData(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
         
        }

        /// <summary>
        /// The date range is read from the posted object, and this action adds no checks on its
        /// bounds.
        /// </summary>
        [HttpPost]
        [Route("api/InvoiceData/FetchInvoiceData_DateRange")]
        public HttpResponseMessage FetchInvoiceData_DateRange(clsInvoiceData obj)
        {
            dalInvoiceData objbal = new dalInvoiceData();

            try
            {
                var result = objbal.FetchInvoiceData_DateRange(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
          
        }

        /// <summary>
        /// Dealers are fetched through the invoice-data DAL, with the same clsInvoiceData model as
        /// input.
        /// </summary>
        [HttpPost]
        [Route("api/InvoiceData/FetchDealer")]
        public HttpResponseMessage FetchDealer(clsInvoiceData obj)
        {
            dalInvoiceData objbal = new dalInvoiceData();

            try
            {
                var result = objbal.FetchDealer(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
           
        }

        /// <summary>
        /// The URL segment matches the lowercase name exactly as written in the Route attribute.
        /// </summary>
        [HttpPost]
        [Route("api/InvoiceData/fetchInvoiceData_Detail")]
        public HttpResponseMessage fetchInvoiceData_Detail(clsInvoiceData obj)
        {
            dalInvoiceData objbal = new dalInvoiceData();

            try
            {
                var result = objbal.fetchInvoiceData_Detail(obj);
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
