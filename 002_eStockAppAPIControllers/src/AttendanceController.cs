/*
 * Exposes attendance endpoints that record a check-in and read attendance back, either by the
 * posted filter or over a date range. Each action creates its own dalAttendance, forwards the
 * posted clsAttendance and wraps the DAL result in a 200 response. Failures come back as 417
 * responses that carry the exception message.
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
    /// Cross-origin requests are allowed from any origin, with any header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AttendanceController : ApiController
    {
        /// <summary>
        /// Check-in is a POST whose body binds to clsAttendance. The DAL decides what is stored and
        /// what result comes back.
        /// </summary>
        [HttpPost]
        [Route("api/Attendance/SaveAttendance_IN")]
        public HttpResponseMessage SaveAttendance_IN(clsAttendance obj)
        {
            dalAttendance objbal = new dalAttendance();

            try
            {
                var result = objbal.SaveAttendance_IN(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }


        }

        [HttpPost]
        [Route("api/Attendance/fetchAttendance")]
        public HttpResponseMessage fetchAttendance(clsAttendance obj)
        {
            dalAttendance objbal = new dalAttendance();

            try
            {
                var result = objbal.fetchAttendance(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
           
        }

        /// <summary>
        /// The range bounds come from the posted object, not the query string, and this action does
        /// not check them.
        /// </summary>
        [HttpPost]
        [Route("api/Attendance/fetchAttendance_DateRange")]
        public HttpResponseMessage fetchAttendance_DateRange(clsAttendance obj)
        {
            dalAttendance objbal = new dalAttendance();

            try
            {
                var result = objbal.fetchAttendance_DateRange(obj);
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
