/*
 * Provides fetch, select, save and delete POST endpoints for kitty master records, each passing
 * the bound clsKittyMaster body to a new dalKittyMaster. Reads return a DataTable and writes
 * return the data layer's string, both with status 200. A thrown exception becomes a 417 response
 * holding only its message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Opens every action here to cross-origin calls from any origin, header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class KittyMasterController : ApiController
    {
        // fetch Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/fetchKittyMaster")]
        public HttpResponseMessage fetchKittyMaster(clsKittyMaster obj)
        {
            var objDAL = new dalKittyMaster();
            try
            {
                // fetch and select both return tables built from the same model; dalKittyMaster
                // decides which rows each one returns.
                DataTable dt = objDAL.fetchKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Select Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/SelectKittyMaster")]
        public HttpResponseMessage SelectKittyMaster(clsKittyMaster obj)
        {
            var objDAL = new dalKittyMaster();
            try
            {
                DataTable dt = objDAL.SelectKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Save Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/SaveKittyMaster")]
        public HttpResponseMessage SaveKittyMaster(clsKittyMaster obj)
        {
            var objDAL = new dalKittyMaster();
            try
            {
                // The string is sent with 200 whatever it says; only a thrown exception leads to
                // 417.
                string data = objDAL.SaveKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Delete Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/DeleteKittyMaster")]
        public HttpResponseMessage DeleteKittyMaster(clsKittyMaster obj)
        {
            var objDAL = new dalKittyMaster();
            try
            {
                // Delete is a POST carrying the full clsKittyMaster body, not an HTTP DELETE, and
                // the data layer decides which field identifies the record.
                string data = objDAL.DeleteKittyMaster(obj);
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
