/*
 * Saves and fetches kitty payment headers. Both POST actions bind a clsKittyHD body, call a new
 * dalKitty, and return either its result with status 200 or the exception message with 417.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class KittyPaymentController : ApiController
    {
        // ---------------  Save Data
        [HttpPost]
        [Route("api/KittyPayment/SaveData")]
        public HttpResponseMessage SaveData(clsKittyHD obj)
        {
            dalKitty objDAL = new dalKitty();
            try
            {
                // The route is SaveData but the call is SaveKitty, and the saved result comes back
                // as a DataTable rather than a string.
                DataTable data = objDAL.SaveKitty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // ---------------  Fetch Kitty
        [HttpPost]
        [Route("api/KittyPayment/fetchKitty")]
        public HttpResponseMessage fetchKitty(clsKittyHD obj)
        {
            dalKitty objDAL = new dalKitty();
            try
            {
                // Returns a list of clsKittyHD, serialized as a JSON array.
                List<clsKittyHD> data = objDAL.fetchKitty(obj);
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
