using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace eStockApp_API
{
    /// <summary>
    /// The site's start: the Web API attribute routes with CORS, and the MVC default route.
    /// </summary>
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                config.EnableCors();
            });
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
