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
    public class ShopController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        [AttributeRouting.Web.Mvc.Route("shop/")]
        public ActionResult Index(int? page)
        {
            List<San_Pham> products = (from i in _DBContext.San_Phams where i.Tinh_trang_xoa == false && i.Luu_tam == false orderby i.ID descending select i).ToList();
            int pageSize = 20; // số mục hiển thị trên mỗi trang
            int pageNumber = (page ?? 1);
            return View(products.ToPagedList(pageNumber, pageSize));
        }

        [AttributeRouting.Web.Mvc.Route("shop/{category_name}/")]
        public ActionResult Categories(int? page, string category_name)
        {
            var thumuc = _DBContext.Danh_Mucs.FirstOrDefault(o => o.Tinh_trang_xoa == false && o.Slug_vn == category_name);
            if (thumuc == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            ViewBag.hienthi_thumuc = thumuc.Ten_vn;
            List<San_Pham> products = (from i in _DBContext.San_Phams where i.Tinh_trang_xoa == false && i.Luu_tam == false && i.Code.Contains(thumuc.Code) orderby i.ID descending select i).ToList();
            int pageSize = 20; // số mục hiển thị trên mỗi trang
            int pageNumber = (page ?? 1);
            return View(products.ToPagedList(pageNumber, pageSize));
        }

        [AttributeRouting.Web.Mvc.Route("shop/{category_name}/{alias}/")]
        public ActionResult Products(string alias)
        {
            var san_pham = _DBContext.San_Phams.FirstOrDefault(o => o.Tinh_trang_xoa == false && o.Slug == alias);
            if (san_pham == null)
            {
                return RedirectToAction("Not_Found", "Page");
            }
            ViewBag.list_mau = _DBContext.Mau_San_Phams.Where(m => m.Tinh_trang_xoa == false && m.ID_ForeignKey_SanPham == san_pham.ID).OrderBy(m => m.ID).ToList();
            return View(san_pham);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
