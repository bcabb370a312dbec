/*
 * Exposes one POST endpoint that passes the posted account-group object to
 * dalAccGroup.fatchAccGroup and returns its result with status 200. Any exception becomes a 417
 * Expectation Failed response that carries the exception message.
 */
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace eStockApp_API.Controllers
{
    /// <summary>
    /// Allows cross-origin calls from any origin, with any header and method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AccGroupController : ApiController
    {
        [HttpPost]
        [Route("api/AccGroup/fatchAccGroup")]
        public HttpResponseMessage fatchAccGroup(clsAccGroup obj)
        {
            dalAccGroup objbal = new dalAccGroup();

            try
            {
                var result = objbal.fatchAccGroup(obj);
                return Request.CreateResponse(HttpStatusCode.OK, result);

            }
            catch(Exception ex)
            {
                objbal = null;
                return Request.CreateErrorResponse(HttpStatusCode.ExpectationFailed, ex.Message.ToString());
            }
            
        }
    }
}
