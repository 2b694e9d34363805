/*
 * Adds HandleErrorAttribute globally so that unhandled exceptions from MVC actions can be shown
 * through the shared error view.
 */
using System.Web;
using System.Web.Mvc;

namespace Project_Website
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
