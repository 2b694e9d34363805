/*
 * Serves the public lookbook pages: a paged list, a detail page found by slug, and a gallery view
 * with no model. Errors and unknown slugs redirect to the Page controller's Not_Found action.
 */
using PagedList;
using Project_Website.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using AttributeRouting.Web.Mvc;

namespace Project_Website.Controllers
{
    public class LookbookController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        [AttributeRouting.Web.Mvc.Route("lookbook/")]
        public ActionResult Index(int? page)
        {
            try
            {
                // All matching rows are loaded into memory and paged afterwards. A null page
                // becomes 1. For example, page 3 with 10 per page shows items 21 to 30 of the list
                // in descending ID order.
                var list_lookbook = _DBContext.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.Code.Contains("MN00022")).OrderByDescending(i => i.ID).ToList();
                int pageSize = 10;
                int pageNumber = (page ?? 1);
                return View(list_lookbook.ToPagedList(pageNumber, pageSize));
            }
            catch (Exception)
            {
                // Any exception during the query or paging ends in the not-found redirect.
                return RedirectToAction("Not_Found", "Page");
            }
        }
        [AttributeRouting.Web.Mvc.Route("lookbook/{alias}/")]
        public ActionResult Detail(string alias)
        {
            // The lookup uses only Slug_vn, and the first matching news row is shown.
            var info = _DBContext.Tin_Tucs.FirstOrDefault(o => o.Slug_vn == alias);
            if (info == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            else
            {
                try
                {
                    return View(info);
                }
                catch (Exception)
                {
                    return RedirectToAction("Not_Found", "Page");
                }
            }
        }
        [AttributeRouting.Web.Mvc.Route("gallery/")]
        public ActionResult Gallery()
        {
            try
            {
                return View();
            }
            catch (Exception)
            {
                return RedirectToAction("Not_Found", "Page");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
