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
            dalKitty ds = new dalKitty();
            try
            {
                DataTable data = ds.SaveKitty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        // ---------------  Fetch Kitty
        [HttpPost]
        [Route("api/KittyPayment/fetchKitty")]
        public HttpResponseMessage fetchKitty(clsKittyHD obj)
        {
            dalKitty ds = new dalKitty();
            try
            {
                List<clsKittyHD> dt = ds.fetchKitty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
