/*
 * Serves the public home page and a set of child actions, each of which queries one table through
 * the controller's own SystemDBContext and hands the rows to a view or partial view. Every query
 * skips rows whose Tinh_trang_xoa flag is true, so soft-deleted records never reach the page.
 * Footer builds four columns of link list items as HTML strings in ViewBag and passes the
 * Info_Websites row with ID 1 as its model. The context lives as long as the controller and is
 * released in Dispose.
 */
using Project_Website.Models;
using System.Net.Mail;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;

namespace Project_Website.Controllers
{
    public class HomeController : Controller
    {
        //
        // GET: /Home/

        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();
        public ActionResult Index()
        {
            // Takes top-level categories (ID_menu_cap 0) at menu position 1, ascending by ID.
            var list = _DBContext.Danh_Mucs.Where(mn => mn.Tinh_trang_xoa == false && mn.ID_menu_cap == 0 && mn.Vi_tri_menu == 1).OrderBy(mn => mn.ID).ToList();
            return View(list);
        }
        public ActionResult Menu_Sidebar()
        {
            // Uses the same filter as Index, but also leaves out the row with ID 21 and orders
            // newest first by Ngay_tao.
            var list = _DBContext.Danh_Mucs.Where(mn => mn.Tinh_trang_xoa == false && mn.Vi_tri_menu == 1 && mn.ID_menu_cap == 0 && mn.ID != 21).OrderByDescending(mn => mn.Ngay_tao).ToList();
            return PartialView("Fontend/_Partial_Menu_Sidebar", list);
        }
        public ActionResult Menu_Shop()
        {
            // There is no OrderBy here, so rows arrive in whatever order the database returns
            // them.
            var list_mnshop = _DBContext.Custom_Menus.Where(mn => mn.Tinh_trang_xoa == false && mn.Style == 1 && mn.Vi_tri == 1 && mn.Submenu == 0).ToList();
            return PartialView("Fontend/_Partial_Menu", list_mnshop);
        }
        public ActionResult Slide_Home()
        {
            // Slides are banners with Vi_tri 1, newest first.
            var list = _DBContext.Banners.Where(bn => bn.Tinh_trang_xoa == false && bn.Vi_tri == 1).OrderByDescending(bn => bn.Ngay_tao).ToList();
            return PartialView("Fontend/_Partial_Slide_Home", list);
        }
        public ActionResult Banner_Home()
        {
            // Vi_tri 2 selects the home banners, newest first.
            var list = _DBContext.Banners.Where(bn => bn.Tinh_trang_xoa == false && bn.Vi_tri == 2).OrderByDescending(bn => bn.Ngay_tao).ToList();
            return PartialView("Fontend/_Partial_Banner_Home", list);
        }
        public ActionResult Sidebar()
        {
            // Contains becomes a substring match, so any Code that includes the fixed code string
            // is shown.
            var item = _DBContext.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.Code.Contains("MN00023")).OrderByDescending(i => i.Ngay_tao).ToList();
            return PartialView("Fontend/_Partial_Sidebar", item);
        }
        public ActionResult Footer()
        {
            // FirstOrDefault yields null when row 1 is missing or deleted, and the partial then
            // receives a null model.
            var list_info = _DBContext.Info_Websites.Where(i => i.Tinh_trang_xoa == false && i.ID == 1).OrderByDescending(i => i.ID).FirstOrDefault();

            //Cot1
            var cot1 = _DBContext.Custom_Menus.Where(i => i.Tinh_trang_xoa == false && i.Vi_tri == 2 && i.Style == 1).OrderByDescending(i => i.ID).ToList();
            // Each column follows the same pattern. Vi_tri 2 marks footer links, Style 1 to 4
            // picks the column, and rows are ordered by descending ID. For example, two rows
            // produce two consecutive li elements, and an empty column leaves an empty string.
            string cot1_chitiet = "";
            foreach (var x in cot1)
            {
                cot1_chitiet += "<li><a href=\"" + x.Link + "\">" + x.Ten + "</a></li>";
            }
            ViewBag.hienthi_footer1 = cot1_chitiet;
            //Cot2
            var cot2 = _DBContext.Custom_Menus.Where(i => i.Tinh_trang_xoa == false && i.Vi_tri == 2 && i.Style == 2).OrderByDescending(i => i.ID).ToList();
            string cot2_chitiet = "";
            foreach (var x in cot2)
            {
                cot2_chitiet += "<li><a href=\"" + x.Link + "\">" + x.Ten + "</a></li>";
            }
            ViewBag.hienthi_footer2 = cot2_chitiet;
            //Cot3
            var cot3 = _DBContext.Custom_Menus.Where(i => i.Tinh_trang_xoa == false && i.Vi_tri == 2 && i.Style == 3).OrderByDescending(i => i.ID).ToList();
            string cot3_chitiet = "";
            foreach (var x in cot3)
            {
                cot3_chitiet += "<li><a href=\"" + x.Link + "\">" + x.Ten + "</a></li>";
            }
            ViewBag.hienthi_footer3 = cot3_chitiet;

            //Cot4
            var cot4 = _DBContext.Custom_Menus.Where(i => i.Tinh_trang_xoa == false && i.Vi_tri == 2 && i.Style == 4).OrderByDescending(i => i.ID).ToList();
            string cot4_chitiet = "";
            foreach (var x in cot4)
            {
                cot4_chitiet += "<li><a href=\"" + x.Link + "\">" + x.Ten + "</a></li>";
            }
            ViewBag.hienthi_footer4 = cot4_chitiet;

            return PartialView("Fontend/_Partial_Footer", list_info);
        }

        /// <summary>
        /// The context is disposed only on the managed path, when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
