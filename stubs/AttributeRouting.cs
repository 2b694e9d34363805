// Stand-in for the AttributeRouting package (not served here): hands the routes on to MVC 5's own attribute routing.
using System;
using System.Web.Mvc;
using System.Web.Mvc.Routing;
using System.Web.Routing;

namespace AttributeRouting.Web.Mvc
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute, IDirectRouteFactory, IRouteInfoProvider
    {
        public RouteAttribute(string template)
        {
            Template = template;
        }

        public string Template { get; private set; }
        public string Name { get; set; }
        public int Order { get; set; }

        RouteEntry IDirectRouteFactory.CreateRoute(DirectRouteFactoryContext context)
        {
            IDirectRouteBuilder builder = context.CreateBuilder(Template);
            builder.Name = Name;
            builder.Order = Order;
            return builder.Build();
        }
    }

    public static class RouteCollectionExtensions
    {
        public static void MapAttributeRoutes(this RouteCollection routes)
        {
            routes.MapMvcAttributeRoutes();
        }
    }
}
