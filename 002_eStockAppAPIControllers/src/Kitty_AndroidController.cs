/*
 * Exposes a mobile client's kitty operations as POST endpoints over HTTP. Each action builds a
 * fresh data-access object, hands it the JSON-bound request model, and returns either the
 * DataTable or string it produces with status 200. No state is kept between requests or shared
 * between actions, so they can be called in any order. Every failure, whether from binding, the
 * database layer or the action's own checks, is caught and turned into a 417 Expectation Failed
 * response whose body carries only the exception message. The personal-detail save instead reads
 * multipart form data and can embed an uploaded photo as Base64.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI.WebControls;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// The three wildcards allow any origin, any request header and any HTTP method for every
    /// action in this controller.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class Kitty_AndroidController : ApiController
    {
      
        /// <summary>
        /// Attribute routing fixes the URL, so renaming the method does not change the endpoint;
        /// only the route string does.
        /// </summary>
        [HttpPost]
        [Route("api/Kitty_Android/FetchCustomerRecPayment")]
        public HttpResponseMessage FetchCustomerRecPayment(clsKitty_Android obj)
        {
            // The data-access object is created before the try, so an exception thrown by its
            // constructor is not caught here and will not become a 417 response.
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.FetchCustomerRecPayment(obj);
                // Web API content negotiation serializes the DataTable into the body; an empty
                // result still returns 200 with an empty table.
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                // Clients get the exception text as the error message, so any change to the data
                // layer's exception messages changes what callers see.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Kitty_Android/FetchGroupWisePayment")]
        public HttpResponseMessage FetchGroupWisePayment(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.FetchGroupWisePayment(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern as the fetch actions above, passing the request model through
        /// unchanged to the data layer's method of the same name.
        /// </summary>
        [HttpPost]
        [Route("api/Kitty_Android/FetchCustomerWiseDue")]
        public HttpResponseMessage FetchCustomerWiseDue(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.FetchCustomerWiseDue(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Kitty_Android/FetchGroupWiseDue")]
        public HttpResponseMessage FetchGroupWiseDue(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.FetchGroupWiseDue(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Kitty_Android/FetchCustomerWiseKitty")]
        public HttpResponseMessage FetchCustomerWiseKitty(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.FetchCustomerWiseKitty(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Same fetch pattern; the route keeps the method's mixed-case name, and callers must use
        /// exactly that path.
        /// </summary>
        [HttpPost]
        [Route("api/Kitty_Android/fetchCustomerKittyInstallment_And_Payment")]
        public HttpResponseMessage fetchCustomerKittyInstallment_And_Payment(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.fetchCustomerKittyInstallment_And_Payment(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        /// <summary>
        /// The only action here that takes no bound model: it reads the raw multipart body itself
        /// and saves through the customer data layer rather than the kitty one.
        /// </summary>
        [HttpPost]
        [Route("api/Kitty_Android/SaveCustomerKitty_PersonalDetail")]
        public async Task<HttpResponseMessage> SaveCustomerKitty_PersonalDetail()
            {
            clsCustomer objModel = new clsCustomer();
            dalCustomer objDAL = new dalCustomer();
            try
            {
                // A request that is not multipart falls into this method's own catch, so the
                // client gets 417 with "Unsupported Media Type", not 415.
                if (!Request.Content.IsMimeMultipartContent())
                {
                    throw new Exception("Unsupported Media Type");
                }

                var provider = new InMemoryMultipartFormDataStreamProvider();
                    
                // The whole multipart body must be read into the provider before FormData or Files
                // can be used below.
                await Request.Content.ReadAsMultipartAsync<InMemoryMultipartFormDataStreamProvider>(provider);

                var ID = provider.FormData["ID"];
                var Photo = provider.FormData["Photo"];

                var E_Code = provider.FormData["E_Code"];

                var Staff_Code = provider.FormData["Staff_Code"];
                var Customer_Code = provider.FormData["Customer_Code"];
                var First_Name = provider.FormData["First_Name"];
                var O_Name = provider.FormData["O_Name"];
                var Surname = provider.FormData["Surname"];
                var Address = provider.FormData["Address"];
                var Area = provider.FormData["Area"];
                var Place = provider.FormData["Place"];
                var Tell = provider.FormData["Tell"];
                var Mobile = provider.FormData["Mobile"];
                var Whatsapp_No = provider.FormData["Whatsapp_No"];
                var State_Code = provider.FormData["State_Code"];
                var Disable = provider.FormData["Disable"];
                var Excutive_Photo = provider.FormData["Excutive_Photo"];

                // Convert.ToInt32 and Convert.ToBoolean turn a missing (null) field into 0 or
                // false, but a value that is not a number, or not "true"/"false" for Disable,
                // throws FormatException and ends in a 417.
                objModel = new clsCustomer()
                {
                    ID = Convert.ToInt32(ID),
                    E_Code = Convert.ToInt32(E_Code),
                    Staff_Code = Convert.ToInt32(Staff_Code),
                    Customer_Code = Convert.ToInt32(Customer_Code),
                    First_Name = First_Name,
                    O_Name = O_Name,
                    Surname = Surname,
                    Address = Address,
                    Area = Area,
                    Place = Place,
                    State_Code = Convert.ToInt32(State_Code),
                    Tell = Tell,
                    Mobile = Mobile,
                    Whatsapp_No = Whatsapp_No,
                    Disable = Convert.ToBoolean(Disable),
                    Excutive_Photo = Convert.ToInt32(Excutive_Photo)
                };

                // The text field Photo is the fallback; if any file part is present, the loop
                // below replaces it.
                objModel.Photo = Photo;
                // Each file overwrites Photo, so with several files only the last one is saved.
                foreach (var file in provider.Files)
                {
                    Stream fileStream = await file.ReadAsStreamAsync();
                    using (MemoryStream ms = new MemoryStream())
                    {
                        fileStream.CopyTo(ms);
                        // The whole file is kept in memory and saved as Base64, which grows it by
                        // about a third: a 3-byte file becomes 4 characters, and a 300 KB image
                        // about 400 KB.
                        objModel.Photo = Convert.ToBase64String(ms.ToArray());
                    }
                }
                            
                string result =  objDAL.SaveCustomerKitty_PersonalDetail(objModel);
                
                // Whatever string the data layer returns is passed back to the client unchanged
                // inside the 200 response.
                return Request.CreateResponse(HttpStatusCode.OK, result);
              
            }
            catch (Exception ex)
                {
                      
                objDAL = null;
                objModel = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            }

        /// <summary>
        /// Save actions reuse the fetch pattern but return the data layer's string result instead
        /// of a table.
        /// </summary>
        [HttpPost]
        [Route("api/Kitty_Android/Save_KittyHD_Payment")]
        public HttpResponseMessage Save_KittyHD_Payment(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                string data = objDAL.Save_KittyHD_Payment(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [HttpPost]
        [Route("api/Kitty_Android/SavePaymentLog")]
        public HttpResponseMessage SavePaymentLog(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                string data = objDAL.SavePaymentLog(obj);
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
            catch (Exception ex)
            {
                objDAL = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }


        [HttpPost]
        [Route("api/Kitty_Android/fetchSystemRate_Android")]
        public HttpResponseMessage fetchSystemRate_Android(clsKitty_Android obj)
        {
            dalKitty_Android objDAL = new dalKitty_Android();
            try
            {
                DataTable dt = objDAL.fetchSystemRate_Android(obj);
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
