/*
 * Exposes ledger party operations as POST endpoints under api/AccLedger: saving, deleting,
 * fetching and searching parties, searching vendors and fetching a party's ledger. Every action
 * builds a new dalAccLedger, hands it the posted clsAccLedger unchanged and returns the DAL result
 * with status 200. No state is kept between calls, so the actions can be called in any order. Any
 * exception from the DAL becomes a 417 Expectation Failed response.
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
    /// Cross-origin requests to every action below are accepted from any origin, with any header
    /// and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AccLedgerController : ApiController
    {
        /// <summary>
        /// The request body binds to clsAccLedger. An empty or unparseable body leaves obj null,
        /// and that null goes to the DAL as it is.
        /// </summary>
        [HttpPost]
        [Route("api/AccLedger/SaveParty")]
        public HttpResponseMessage SaveParty(clsAccLedger obj)
        {
            // Each action creates its own DAL instance, so concurrent requests share nothing here.
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.SaveParty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                // Only the message text reaches the client, wrapped in an error body; the stack
                // trace and inner exceptions are not included.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        [HttpPost]
        [Route("api/AccLedger/DeleteParty")]
        public HttpResponseMessage DeleteParty(clsAccLedger obj)
        {
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.DeleteParty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        [HttpPost]
        [Route("api/AccLedger/fetchParty")]
        public HttpResponseMessage fetchParty(clsAccLedger obj)
        {
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.fetchParty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
           
        }

        /// <summary>
        /// The search variants take the same model, so the filter values travel inside obj rather
        /// than in the URL.
        /// </summary>
        [HttpPost]
        [Route("api/AccLedger/fetchParty_Search")]
        public HttpResponseMessage fetchParty_Search(clsAccLedger obj)
        {
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.fetchParty_Search(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        [HttpPost]
        [Route("api/AccLedger/fetchVendor_Search")]
        public HttpResponseMessage fetchVendor_Search(clsAccLedger obj)
        {
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.fetchVendor_Search(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }

        /// <summary>
        /// The DAL result is serialized through content negotiation, which follows the request's
        /// Accept header.
        /// </summary>
        [HttpPost]
        [Route("api/AccLedger/fetchParty_Ledger")]
        public HttpResponseMessage fetchParty_Ledger(clsAccLedger obj)
        {
            dalAccLedger objbal = new dalAccLedger();

            try
            {
                var result = objbal.fetchParty_Ledger(obj);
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
