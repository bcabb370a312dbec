/*
 * Exposes unit-of-measure operations (list, save and delete) as POST actions. Each one creates a
 * dalUOM for the request, passes it the posted clsUOM and returns the result with status 200. Any
 * exception is returned as status 417 with its message text. Cross-origin calls are accepted from
 * any origin, header and method.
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
    public class UOMController : ApiController
    {
        /// <summary>
        /// Returns the result of dalUOM.fetchUOM for the posted object. The same api/UOM prefix
        /// also carries TeamDashboardController's action.
        /// </summary>
        [Route("api/UOM/fetchUOM"), HttpPost]
        public HttpResponseMessage fetchUOM(clsUOM obj)
        {
            dalUOM objUOM = new dalUOM();
            try
            {
                var fetch = objUOM.fetchUOM(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objUOM = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns whatever dalUOM.SaveUOM reports. Whether that is an insert or an update is
        /// decided in that method.
        /// </summary>
        [Route("api/UOM/SaveUOM"), HttpPost]
        public HttpResponseMessage SaveUOM(clsUOM obj)
        {
            dalUOM objUOM = new dalUOM();
            try
            {

                var fetch = objUOM.SaveUOM(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objUOM = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Passes the posted clsUOM to dalUOM.DeleteUOM and returns its result. Which fields
        /// identify the unit is decided there.
        /// </summary>
        [Route("api/UOM/DeleteUOM"), HttpPost]
        public HttpResponseMessage DeleteUOM(clsUOM obj)
        {
            dalUOM objUOM = new dalUOM();
            try
            {

                var fetch = objUOM.DeleteUOM(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objUOM = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
