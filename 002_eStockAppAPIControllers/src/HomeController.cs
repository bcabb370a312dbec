/*
 * Serves the MVC Index view with its page title set to Home Page.
 */
using System.Web.Mvc;

namespace eStockApp_API.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "Home Page";

            return View();
        }
    }
}
