/*
 * Serves public content pages by slug and a shared not-found page, each bound to a URL through
 * AttributeRouting attributes. Detail looks up the Page whose Slug_vn equals the alias segment and
 * renders it. A miss, or an exception while building the result, redirects to Not_Found, whose
 * route is 404-not-found/.
 */
using AttributeRouting.Web.Mvc;
using Project_Website.Models;
using PagedList;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Project_Website.Controllers
{
    
    public class PageController : Controller
    {
        /// <summary>
        /// One context per controller instance, used by the actions of a request and released in
        /// Dispose.
        /// </summary>
        private SystemDBContext _DBContext = new SystemDBContext();
        private Lib l = new Lib();
        [AttributeRouting.Web.Mvc.Route("page/{alias}/")]
        public ActionResult Detail(string alias)
        {
            Page page = _DBContext.Pages.FirstOrDefault(o => o.Slug_vn == alias);
            if (page == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            try
            {
                return View(page);
            }
            catch (Exception ex)
            {
                return RedirectToAction("Not_Found", "Page");
            }
        }
        [AttributeRouting.Web.Mvc.Route("404-not-found/")]
        public ActionResult Not_Found()
        {
            return View();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
