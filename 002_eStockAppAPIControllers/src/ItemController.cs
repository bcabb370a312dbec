/*
 * Exposes item operations as HTTP POST actions. Each action creates a new dalItem for the request,
 * hands the posted clsItem to the dalItem method of the matching purpose, and returns that result
 * with status 200. Any exception from that call is caught and returned as status 417 Expectation
 * Failed, with only the exception message as the body. SaveItem_Image_Admin is the exception to
 * this pattern: it parses a multipart upload itself, writes the files under ~/Images/Item, fills a
 * clsItem from the form fields and stores the image path on it. It then calls the same
 * dalItem.SaveItem that the plain SaveItem action uses. Cross-origin calls are accepted from any
 * origin, with any header and method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ItemController : ApiController
    {
        /// <summary>
        /// The search, detail and full-list actions differ only in which dalItem method they call.
        /// The URL comes from the Route attribute, so renaming the C# method does not change the
        /// path clients post to.
        /// </summary>
        [Route("api/Item/FetchItem_Search"), HttpPost]
        public HttpResponseMessage FetchItem_Search(clsItem obj)
        {
            // A fresh data-access object is created for every request, so no state is shared
            // between calls or between actions.
            dalItem objItem = new dalItem();
            try
            {
                var fetch = objItem.FetchItem_Search(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                // Exceptions are never rethrown. The client sees status 417 and the message text,
                // and nothing else about the failure.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Posts the same clsItem shape as the search action but returns whatever
        /// dalItem.FetchItem_Detail yields for it.
        /// </summary>
        [Route("api/Item/FetchItem_Detail"), HttpPost]
        public HttpResponseMessage FetchItem_Detail(clsItem obj)
        {
            dalItem objItem = new dalItem();
            try
            {
                var fetch = objItem.FetchItem_Detail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns the result of dalItem.FetchItem_All for the posted clsItem. Which filter fields
        /// matter is decided inside that method.
        /// </summary>
        [Route("api/Item/FetchItem_All"), HttpPost]
        public HttpResponseMessage FetchItem_All(clsItem obj)
        {
            dalItem objItem = new dalItem();
            try
            {
                var fetch = objItem.FetchItem_All(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Takes no bound parameter because the body is multipart. Both files and fields are read
        /// by hand from Request.Content, so the request must be multipart/form-data or the read
        /// below throws and a 417 is returned.
        /// </summary>
        [Route("api/Item/SaveItem_Image_Admin"), HttpPost]
        public async Task<HttpResponseMessage> SaveItem_Image_Admin()
        {
            clsItem obj = new clsItem();
            dalItem objItem = new dalItem();
            string strSaveStatus = "Record Not Save";
            string strFileName = ""; string strFilePath = "";
            string StrImagePath1 = "";
            try
            {
                // Resolves the application-relative image folder to a physical directory through
                // HttpContext.Current, before the first await. If that directory does not exist,
                // File.Create below throws and the request ends in a 417.
                string root = HttpContext.Current.Server.MapPath("~/Images/Item");

                var provider = new InMemoryMultipartFormDataStreamProvider();

                // The whole multipart body is read into the provider here. Its FileStreams and
                // FormData are only filled once this completes.
                await Request.Content.ReadAsMultipartAsync(provider);
                // Every file part is written to disk. Because strFileName is overwritten on each
                // pass, when several files are sent only the last name ends up in obj.Image.
                foreach (var file in provider.FileStreams)
                {
                    var stream = await file.Value;
                    {
                        // The part key has its double quotes stripped and any directory part
                        // removed by Path.GetFileName, then gets a timestamp prefix and a .jpeg
                        // suffix whatever its own extension. For example, a key "photo.png"
                        // becomes dd-MM-yyyy_HH-mm-ss_photo.png.jpeg.
                        strFileName = DateTime.Now.ToString("dd-MM-yyyy") + "_" +
                             DateTime.Now.ToString("HH-mm-ss") + "_" +
                             Path.GetFileName(file.Key.Replace(@"""", "")) + ".jpeg";
                        strFilePath = root + "/" + strFileName;
                        // File.Create replaces an existing file of the same name, so two uploads
                        // with the same key within the same second overwrite each other.
                        using (Stream file1 = File.Create(strFilePath))
                        {
                            stream.CopyTo(file1);
                        }
                    }
                }

                // Form fields are read only after every file is stored. A field that fails to
                // convert therefore still leaves the written images on disk.
                var formData = provider.FormData;
                foreach (var key in formData.AllKeys)
                {
                    string[] val = formData.GetValues(key);
                    // Only the first value of a repeated key is used.
                    string strval = val[0];

                    // Keys match whatever their letter case, because they are upper-cased before
                    // the switch. Unrecognised keys are skipped, and any clsItem member with no
                    // matching field keeps the default it had when obj was created.
                    switch (key.ToUpper())
                    {
                        case "ITEM_NATURE":
                            obj.Item_Nature = strval; break;
                        case "ITEM_ID":
                            // Numeric fields go through Convert. Text such as abc throws
                            // FormatException, and a value outside the Int32 range throws
                            // OverflowException; either ends in a 417. Decimal fields are parsed
                            // with the server's current culture.
                            obj.Item_Id = Convert.ToInt32(strval); break;
                        case "ITEM_NAME":
                            obj.Item_Name = strval; break;
                        case "ITEM_CODE":
                            obj.Item_Code = strval; break;
                        case "ITEM_CAT_ID":
                            obj.Item_Cat_Id = Convert.ToInt32(strval); break;
                        case "ITEM_SCAT_ID":
                            obj.Item_Scat_Id = Convert.ToInt32(strval); break;
                        case "ITEM_BRAND_ID":
                            obj.Item_Brand_Id = Convert.ToInt32(strval); break;
                        case "ITEM_GROUP_ID":
                            obj.Item_Group_Id = Convert.ToInt32(strval); break;
                        case "ITEM_QTY":
                            obj.Item_Qty = Convert.ToInt32(strval); break;
                        case "ITEM_SALE_PRICE":
                            obj.Item_Sale_Price = Convert.ToDecimal(strval); break;
                        case "ITEM_PUR_PRICE":
                            obj.Item_Pur_Price = Convert.ToDecimal(strval); break;
                        case "ITEM_MRP":
                            obj.Item_MRP = Convert.ToDecimal(strval); break;
                        case "ITEM_SP":
                            obj.Item_SP = Convert.ToDecimal(strval); break;
                        case "ITEM_BP":
                            obj.Item_BP = Convert.ToDecimal(strval); break;
                        case "ITEM_UOM_ID":
                            obj.Item_UOM_Id = Convert.ToInt32(strval); break;
                        case "ITEM_MIN_QTY":
                            obj.Item_Min_Qty = Convert.ToInt32(strval); break;
                        case "ITEM_REORDER_QTY":
                            obj.Item_ReOrder_Qty = Convert.ToInt32(strval); break;
                        case "ITEM_TAX_ID":
                            obj.Item_Tax_Id = Convert.ToInt32(strval); break;
                        case "ITEM_HSN_CODE":
                            obj.Item_HSN_Code = strval; break;
                        case "ITEM_REMARK":
                            obj.Item_Remark = strval; break;
                        case "ADMIN_COMP_ID":
                            obj.Admin_Comp_Id = Convert.ToInt32(strval); break;
                        case "MOBILE_NO":
                            obj.Mobile_No = strval; break;
                        case "ITEM_DESCRPTION":
                            obj.Item_Descrption = strval; break;
                        case "USER_ID":
                            obj.User_Id = Convert.ToInt32(strval); break;
                        case "OPERATION":
                            obj.operation = strval; break;
                    }
                }
                // With no uploaded file, Image takes StrImagePath1, which nothing in this method
                // changes from its initial value.
                if (strFileName == "")
                {
                    obj.Image = StrImagePath1;
                }
                else
                {
                    // What gets stored is this prefixed relative path, not the physical path the
                    // file was written to above.
                    strFileName = "Adminapi/Images/Item/" + strFileName;
                    obj.Image = strFileName;
                }
                // The save goes through the same dalItem.SaveItem as the plain SaveItem action,
                // and its return value becomes the response body.
                strSaveStatus = objItem.SaveItem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, strSaveStatus);

            }
            catch (Exception ex)
            {
                objItem = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// The route and action are spelled fatchItem while the call goes to dalItem.fetchItem, so
        /// clients must post to api/Item/fatchItem.
        /// </summary>
        [Route("api/Item/fatchItem"), HttpPost]
        public HttpResponseMessage fatchItem(clsItem obj)
        {
            dalItem objItem = new dalItem();
            try
            {
                var fetch = objItem.fetchItem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Saves a JSON-bound clsItem without any image handling. obj.Image is whatever the client
        /// sent.
        /// </summary>
        [Route("api/Item/SaveItem"), HttpPost]
        public HttpResponseMessage SaveItem(clsItem obj)
        {
            dalItem objItem = new dalItem();
            try
            {

                var fetch = objItem.SaveItem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
        /// <summary>
        /// Passes the posted clsItem to dalItem.DeleteItem and returns its result. Which fields
        /// identify the row is decided in that method.
        /// </summary>
        [Route("api/Item/DeleteItem"), HttpPost]
        public HttpResponseMessage DeleteItem(clsItem obj)
        {
            dalItem objItem = new dalItem();
            try
            {

                var fetch = objItem.DeleteItem(obj);
                return Request.CreateResponse(HttpStatusCode.OK, fetch);

            }
            catch (Exception ex)
            {
                objItem = null;

                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }
    }
}
