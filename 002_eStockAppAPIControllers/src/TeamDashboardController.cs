/*
 * A single POST action that passes a clsTeamDashboard to dalTeamDashboard.fetchTeamDashboard and
 * returns its result with status 200. If the call throws, it returns status 417 with the message
 * text. Cross-origin calls are accepted from any origin, header and method.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TeamDashboardController : ApiController
    {
        /// <summary>
        /// The route sits under the api/UOM prefix rather than api/TeamDashboard, so clients post
        /// to api/UOM/fetchTeamDashboard. It does not clash with UOMController, whose action names
        /// differ.
        /// </summary>
        [Route("api/UOM/fetchTeamDashboard"), HttpPost]
        public HttpResponseMessage fetchTeamDashboard(clsTeamDashboard obj)
        {
            dalTeamDashboard objTeamDashboard = new dalTeamDashboard();
            try
            {
                var fetch = objTeamDashboard.fetchTeamDashboard(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objTeamDashboard = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
     
    }
}
