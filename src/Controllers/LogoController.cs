/*
 * Shows the Logo rows whose Tinh_trang_xoa is false, highest ID first, ten per page on the
 * principals/ route.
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
    public class LogoController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        [AttributeRouting.Web.Mvc.Route("principals/")]
        public ActionResult Index(int? page)
        {
            List<Logo> list_logo = (from i in _DBContext.Logos where i.Tinh_trang_xoa == false  orderby i.ID descending select i).ToList();
            int pageSize = 10; // số mục hiển thị trên mỗi trang
            // A missing page parameter means the first page; page 3 shows items 21 to 30 of the
            // fully loaded list.
            int pageNumber = (page ?? 1);
            return View(list_logo.ToPagedList(pageNumber, pageSize));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
