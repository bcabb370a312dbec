/*
 * Accepts a POSTed school record at api/School/SaveSchool and passes it to dalSchool.SaveSchool.
 * The resulting string is returned with status 200, and failures become error responses.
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
    /// Any origin, header and method may call this controller cross-site.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class SchoolController : ApiController
    {
        #region Save School
        //@@ DESCRIPTION    :   SAVING School
        [HttpPost]
        [Route("api/School/SaveSchool")]
        public HttpResponseMessage SaveSchool(clsSchool obj)
        {
            dalSchool dat = new dalSchool();
            try
            {
                string stroutput = dat.SaveSchool(obj);
                return Request.CreateResponse(HttpStatusCode.OK, stroutput);
            }
            catch (Exception ex)
            {
                dat = null;
                // A failed save returns status 417 carrying just the exception message.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        #endregion
    }
}
