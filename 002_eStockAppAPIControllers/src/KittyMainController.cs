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
    public class KittyMainController : ApiController
    {
        [HttpPost]
        [Route("api/KittyMain/SaveKittyMain")]
        public HttpResponseMessage SaveKittyMain(clsKittyMain obj)
        {
            dalKittyMain ds = new dalKittyMain();
            try
            {
                string data = ds.SaveKittyMain(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/SaveKittyMain_Android")]
        public HttpResponseMessage SaveKittyMain_Android(clsKittyMain obj)
        {
            dalKittyMain ds = new dalKittyMain();
            try
            {
                DataTable data = ds.SaveKittyMain_Android(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/CheckCode")]
        public HttpResponseMessage CheckMobile(clsKittyMainDT obj)
        {
            dalKittyMain ds = new dalKittyMain();
            try
            {
                DataTable dt = ds.CheckCode(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/fetchKittyMain")]
        public HttpResponseMessage fetchKittyMain(clsKittyMain obj)
        {
            dalKittyMain ds = new dalKittyMain();
            try
            {
                List<clsKittyMain> dt = ds.fetchKittyMain(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                ds = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/fetchKittyCode")]
        public HttpResponseMessage fetchKittyCode(clsKittyCode obj)
        {
            dalKittyMain ds = new dalKittyMain();
            try
            {
                DataTable dt = ds.CustomerCode(obj);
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
