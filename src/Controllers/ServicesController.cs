/*
 * Serves public service pages built from Tin_Tucs rows. The listing keeps rows whose Code contains
 * MN00012 but not MN00013. A category page first looks up the Danh_Muc whose Slug_vn matches the
 * URL segment, then keeps rows whose Code contains that category's Code. The detail page looks a
 * row up by its own Slug_vn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using PagedList;
using AttributeRouting.Web.Mvc;

namespace Project_Website.Controllers
{
    public class ServicesController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        [AttributeRouting.Web.Mvc.Route("our-services/")]
        public ActionResult Services(int? page)
        {
            // Both tests are substring matches on Code, so a row qualifies if MN00012 appears
            // anywhere in it and MN00013 appears nowhere.
            List<Tin_Tuc> services = (from i in _DBContext.Tin_Tucs where i.Tinh_trang_xoa == false 
                                  && !i.Code.Contains("MN00013") 
                                  && i.Code.Contains("MN00012") orderby i.ID descending select i).ToList();
            // With 100 per page, page 2 starts at the 101st row; every matching row is loaded
            // before paging.
            int pageSize = 100; // số mục hiển thị trên mỗi trang
            int pageNumber = (page ?? 1);
            return View(services.ToPagedList(pageNumber, pageSize));
        }

        [AttributeRouting.Web.Mvc.Route("our-services/{category_name}/")]
        public ActionResult Categories(int? page,string category_name)
        {
            var thumuc = _DBContext.Danh_Mucs.FirstOrDefault(o => o.Slug_vn == category_name);
            // An unknown slug sends the visitor to the Page controller's Not_Found action instead
            // of an empty list.
            if (thumuc == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            ViewBag.hienthi_thumuc = thumuc.Ten_vn;
            ViewBag.hienthi_id = thumuc.ID;

            // The category's Code is matched as a substring of each row's Code, not by equality.
            List<Tin_Tuc> services = (from i in _DBContext.Tin_Tucs where i.Tinh_trang_xoa == false && i.Code.Contains(thumuc.Code) orderby i.ID descending select i).ToList();
            int pageSize = 1000; // số mục hiển thị trên mỗi trang
            int pageNumber = (page ?? 1);
            return View(services.ToPagedList(pageNumber, pageSize));
        }

        [AttributeRouting.Web.Mvc.Route("our-services/{category_name}/{alias}/")]
        public ActionResult Detail_Services(string alias)
        {
            var detail_service = _DBContext.Tin_Tucs.FirstOrDefault(o => o.Slug_vn == alias);
            return View(detail_service);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
