/*
 * Accepts a POSTed attendance record at api/School/SaveAttandance and passes it to
 * dalAttandance.SaveAttandance. The string that call returns is sent back with status 200, and any
 * exception becomes an error response.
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
    /// Any origin, header and HTTP method may call this controller cross-site.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class AttandanceController : ApiController
    {

        #region Save Attandance
        //@@ DESCRIPTION    :   SAVING Attandance
        [HttpPost]
        [Route("api/School/SaveAttandance")]
        public HttpResponseMessage SaveAttandance(clsAttandance obj)
        {
            dalAttandance dat = new dalAttandance();
            try
            {
                string stroutput = dat.SaveAttandance(obj);
                return Request.CreateResponse(HttpStatusCode.OK, stroutput);
            }
            catch (Exception ex)
            {
                dat = null;
                // Callers get status 417 with only the exception's message as the error text.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        #endregion

    }
}
