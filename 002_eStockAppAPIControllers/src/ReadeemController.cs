/*
 * Serves redeem records over HTTP: a fetch returning a DataTable, plus save and delete actions
 * returning the data layer's string result. Each action builds its own data-access object and
 * turns any exception into a 417 response carrying the exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI.WebControls;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Any origin, header and method may call these actions from a browser.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class ReadeemController : ApiController
    {
      
        [HttpPost]
        [Route("api/Readeem/FetchReadeem")]
        public HttpResponseMessage FetchReadeem(clsReadeem obj)
        {
            dalReadeem objDAL = new dalReadeem();
            try
            {
                // The posted model is bound from the body and passed on as is; any filtering
                // happens in the data layer.
                DataTable dt = objDAL.FetchReadeem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Readeem/SaveReadeem")]
        public HttpResponseMessage SaveReadeem(clsReadeem obj)
        {
            dalReadeem objDAL = new dalReadeem();
            try
            {
                // The string from the data layer goes back unchanged with status 200, so the
                // client must read it to know how the save went.
                string data = objDAL.SaveReadeem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Readeem/DeleteReadeem")]
        public HttpResponseMessage DeleteReadeem(clsReadeem obj)
        {
            dalReadeem objDAL = new dalReadeem();
            try
            {
                // Deletion uses the same clsReadeem model as fetch and save.
                string data = objDAL.DeleteReadeem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

    }
}
