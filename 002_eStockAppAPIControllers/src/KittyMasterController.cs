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
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class KittyMasterController : ApiController
    {
        // fetch Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/fetchKittyMaster")]
        public HttpResponseMessage fetchKittyMaster(clsKittyMaster obj)
        {
            var ds = new dalKittyMaster();
            try
            {
                DataTable dt = ds.fetchKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Select Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/SelectKittyMaster")]
        public HttpResponseMessage SelectKittyMaster(clsKittyMaster obj)
        {
            var ds = new dalKittyMaster();
            try
            {
                DataTable dt = ds.SelectKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Save Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/SaveKittyMaster")]
        public HttpResponseMessage SaveKittyMaster(clsKittyMaster obj)
        {
            var ds = new dalKittyMaster();
            try
            {
                string data = ds.SaveKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // Delete Kitty Master
        [HttpPost]
        [Route("api/KittyMaster/DeleteKittyMaster")]
        public HttpResponseMessage DeleteKittyMaster(clsKittyMaster obj)
        {
            var ds = new dalKittyMaster();
            try
            {
                string data = ds.DeleteKittyMaster(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
