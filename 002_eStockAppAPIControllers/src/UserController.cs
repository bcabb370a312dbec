/*
 * Exposes user-related POST endpoints that pass the posted clsUser to a dalUser data-access object
 * and return its result as the response body. Each request creates its own dalUser, so no state is
 * shared between calls. Any exception becomes a 417 Expectation Failed response that carries only
 * the exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Lets browser clients from any origin call every action in this controller with any header or
    /// method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UserController : System.Web.Http.ApiController
    {
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/User/fetchUser_Validate")]
        public HttpResponseMessage fetchUser_Validate(clsUser obj)
        {
            dalUser objdalUser = new dalUser();
            try
            {
                var dt = objdalUser.fetchUser_Validate(obj);
                // The result from the data-access call goes back unchanged as the 200 body.
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objdalUser = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/User/fetchCompanyDetail")]
        public HttpResponseMessage fetchCompanyDetail(clsUser obj)
        {
            dalUser objdalUser = new dalUser();
            try
            {
                var dt = objdalUser.fetchCompanyDetail(obj);
                return Request.CreateResponse(HttpStatusCode.OK, dt);
            }
            catch (Exception ex)
            {
                objdalUser = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("api/User/TestSMS")]
        public HttpResponseMessage TestSMS(clsUser obj)
        {
            try
            {
                clsUtilities objclsUtilities = new clsUtilities();
                objclsUtilities.SendSMS("9000000001", "Thank you for your successful registration! You're now enrolled in our exclusive jewellery purchase plan at Sample Gold House.\r\nHappy shopping!");
                return Request.CreateResponse(HttpStatusCode.OK, "");
            }
            catch (Exception ex)
            {
                // A failed send is reported the same way as a failed lookup: a 417 carrying the
                // exception message.
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
        }

    }
}
