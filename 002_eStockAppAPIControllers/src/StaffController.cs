/*
 * Exposes staff operations (list, save and delete) as POST actions. Each one creates a dalStaff
 * for the request, passes it the posted clsStaff and returns that method's result with status 200.
 * Any exception is caught and returned as status 417 with the message text only. Cross-origin
 * calls are accepted from any origin, header and method.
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
    public class StaffController : ApiController
    {
        /// <summary>
        /// The route, the action and the dalStaff method are all spelled fatchStaff, so clients
        /// must post to api/Staff/fatchStaff.
        /// </summary>
        [Route("api/Staff/fatchStaff"), HttpPost]
        public HttpResponseMessage fatchStaff(clsStaff obj)
        {
            dalStaff objStaff = new dalStaff();
            try
            {
                var fetch = objStaff.fatchStaff(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objStaff = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns whatever dalStaff.SaveStaff reports for the posted object. Whether that is an
        /// insert or an update is decided in that method.
        /// </summary>
        [Route("api/Staff/SaveStaff"), HttpPost]
        public HttpResponseMessage SaveStaff(clsStaff obj)
        {
            dalStaff objStaff = new dalStaff();
            try
            {

                var fetch = objStaff.SaveStaff(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objStaff = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Passes the posted clsStaff to dalStaff.DeleteStaff and returns its result. Which fields
        /// identify the record is decided there.
        /// </summary>
        [Route("api/Staff/DeleteStaff"), HttpPost]
        public HttpResponseMessage DeleteStaff(clsStaff obj)
        {
            dalStaff objStaff = new dalStaff();
            try
            {

                var fetch = objStaff.DeleteStaff(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objStaff = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
