/*
 * Exposes save and fetch endpoints for BR issue records. Each one forwards the posted clsBRIssue
 * to a new dalBRIssue and returns its result with status 200. On failure it returns a 417 error
 * with the exception message.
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
    public class BRIssueController : ApiController
    {
        [HttpPost]
        [Route("api/BRIssue/SaveBRIssue")]
        public HttpResponseMessage SaveBRIssue(clsBRIssue obj)
        {
            dalBRIssue objbal = new dalBRIssue();

            try
            {
                var result = objbal.SaveBRIssue(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }



        }

        /// <summary>
        /// The route is named fetchBRIssue, but the call goes to dalBRIssue.fetchBRIssueDetail. If
        /// either name changes, check the other.
        /// </summary>
        [HttpPost]
        [Route("api/BRIssue/fetchBRIssue")]
        public HttpResponseMessage fetchBRIssue(clsBRIssue obj)
        {
            dalBRIssue objbal = new dalBRIssue();

            try
            {
                var result = objbal.fetchBRIssueDetail(obj);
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
