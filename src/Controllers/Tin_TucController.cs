using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using AttributeRouting.Web.Mvc;

namespace Project_Website.Controllers
{
    public class Tin_TucController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        [AttributeRouting.Web.Mvc.Route("blog/{category_name}/{alias}/")]
        public ActionResult Detail(string alias)
        {
            var tin_tuc = _DBContext.Tin_Tucs.FirstOrDefault(o => o.Tinh_trang_xoa == false && o.Slug_vn == alias);
            if (tin_tuc == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            return View(tin_tuc);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
