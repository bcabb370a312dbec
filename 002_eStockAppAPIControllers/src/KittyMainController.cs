/*
 * Handles POST requests for kitty main records: two save variants, a code check, a list fetch and
 * a code lookup. Each creates a fresh dalKittyMain and returns its result with status 200. The two
 * save variants accept the same clsKittyMain body but return different shapes, a string for one
 * and a table for the route suffixed _Android. Any exception from the data call is returned as 417
 * with only the message text.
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
    public class KittyMainController : ApiController
    {
        [HttpPost]
        [Route("api/KittyMain/SaveKittyMain")]
        public HttpResponseMessage SaveKittyMain(clsKittyMain obj)
        {
            dalKittyMain objDAL = new dalKittyMain();
            try
            {
                // Returns the data layer's string unchanged, and the caller receives it as a JSON
                // string.
                string data = objDAL.SaveKittyMain(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/SaveKittyMain_Android")]
        public HttpResponseMessage SaveKittyMain_Android(clsKittyMain obj)
        {
            dalKittyMain objDAL = new dalKittyMain();
            try
            {
                // Takes the same input as SaveKittyMain, but the data layer returns a DataTable,
                // so this route's response is a serialized table rather than a string.
                DataTable data = objDAL.SaveKittyMain_Android(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/CheckCode")]
        public HttpResponseMessage CheckCode(clsKittyMainDT obj)
        {
            dalKittyMain objDAL = new dalKittyMain();
            try
            {
                // Takes clsKittyMainDT, not clsKittyMain, so the request body must match that
                // model's properties for binding to fill it.
                DataTable dt = objDAL.CheckCode(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/fetchKittyMain")]
        public HttpResponseMessage fetchKittyMain(clsKittyMain obj)
        {
            dalKittyMain objDAL = new dalKittyMain();
            try
            {
                // A typed list, serialized as a JSON array of clsKittyMain objects; an empty list
                // yields an empty array.
                List<clsKittyMain> data = objDAL.fetchKittyMain(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/KittyMain/fetchKittyCode")]
        public HttpResponseMessage fetchKittyCode(clsKittyCode obj)
        {
            dalKittyMain objDAL = new dalKittyMain();
            try
            {
                // The route is named fetchKittyCode but calls CustomerCode on the data layer with
                // a clsKittyCode body.
                DataTable dt = objDAL.CustomerCode(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
