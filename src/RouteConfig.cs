/*
 * Registers the conventional MVC routes. Requests for .axd handlers are ignored, then come a
 * default controller/action/id route and fixed-prefix routes for blog, shop, services and two
 * static pages.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Project_Website
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // Routes are tried in registration order and the first pattern that matches a URL
            // handles it. An empty path reaches Home.Index.
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            routes.MapRoute("blog", "blog/{category_name}/{alias}/", new { controller = "Tin_Tuc", action = "Detail", id = UrlParameter.Optional, id1 = UrlParameter.Optional });
            routes.MapRoute("Shop", "shop/{category_name}/{alias}/", new { controller = "Shop", action = "Products", id = UrlParameter.Optional, id1 = UrlParameter.Optional });
            routes.MapRoute("About us", "page/about-us/", new { controller = "Page", action = "About_Us" });
            routes.MapRoute("404 Not Found", "404-not-found/", new { controller = "Page", action = "Not_Found" });
            routes.MapRoute("Services", "our-services/{category_name}/{alias}/", new { controller = "Services", action = "Detail_Services", id = UrlParameter.Optional, id1 = UrlParameter.Optional });
            // The principals/ path is served by the same Not_Found action as 404-not-found/.
            routes.MapRoute("Logo liên kết", "principals/", new { controller = "Page", action = "Not_Found" });
        }
    }
}
