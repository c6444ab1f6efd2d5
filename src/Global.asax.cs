/*
 * Sets up URL routing when the application starts: .axd handler requests skip MVC, and every other
 * path maps to controller/action/id, defaulting to Home/HomePage.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace priviNo
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "HomePage", id = UrlParameter.Optional });
        }
    }
}
