/*
 * Admin create, list, edit and delete actions for Banners. Every action first checks
 * Session["TaiKhoan"] and sends visitors without it to Admin/Login. Field values are read by name
 * from the posted FormCollection rather than from model binding, and the session account is
 * stamped into Nguoi_tao. Deletion only sets Tinh_trang_xoa, which the list and the public pages
 * filter on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using PagedList;

namespace Project_Website.Controllers
{
    public class Manager_BannerController : Controller
    {
        //
        // GET: /Manager_Banner/
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                // Lists banners that are not deleted, newest first, 10 per page, with a null page
                // treated as 1.
                var list_banner = _DBContext.Banners.Where(i => i.Tinh_trang_xoa == false).OrderByDescending(i => i.Ngay_tao).ToList();
                int pageSize = 10;
                int pageNumber = (page ?? 1);
                return View(list_banner.ToPagedList(pageNumber, pageSize));
            }
        }

        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                return View();
            }
        }

        /// <summary>
        /// ValidateInput(false) lets fields that contain HTML markup pass request validation.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public ActionResult Create(Banner banner, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            if (ModelState.IsValid)
            {
                banner.Ten = frm["txt_input_ten"];
                banner.Mota = frm["txt_input_mota"];
                banner.Trich_dan = frm["txt_input_trichdan"];
                banner.Button = frm["txt_input_tenbutton"];
                banner.Link = frm["txt_input_link"];
                banner.Images = frm["Thumbnail_Input"];
                string Tai_khoan = "";
                if (Session["TaiKhoan"] != null)
                {
                    Tai_khoan = Session["TaiKhoan"].ToString();
                }
                // When select_menu is 1, Style is forced to 0 and select_style is ignored.
                // Otherwise Style is parsed from select_style. For example, select_menu 2 with
                // select_style 3 gives Vi_tri 2 and Style 3. int.Parse throws on a missing or
                // non-numeric value.
                if (int.Parse(frm["select_menu"]) == 1)
                {
                    banner.Style = 0;
                }
                else
                {
                    banner.Style = int.Parse(frm["select_style"]);
                }
                banner.Vi_tri = int.Parse(frm["select_menu"]);
                banner.Nguoi_tao = Tai_khoan;
                // The public pages sort banners by Ngay_tao, so this timestamp sets the display
                // order.
                banner.Ngay_tao = DateTime.Now;
                banner.Tinh_trang_xoa = false;
                _DBContext.Banners.Add(banner);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Banner");
            }
            // An invalid model leads to the GET Create action, which renders an empty form without
            // the posted values.
            return Create();
        }

        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                // Find returns null for an unknown id, and the view then receives a null model.
                Banner banner = _DBContext.Banners.Find(id);
                return View(banner);
            }
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult Edit(int id, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws when no banner has this id.
            var edit_banner = _DBContext.Banners.First(o => o.ID == id);
            if (ModelState.IsValid)
            {
                edit_banner.Ten = frm["txt_input_ten"];
                edit_banner.Mota = frm["txt_input_mota"];
                edit_banner.Trich_dan = frm["txt_input_trichdan"];
                edit_banner.Button = frm["txt_input_tenbutton"];
                edit_banner.Link = frm["txt_input_link"];
                edit_banner.Images = frm["Thumbnail_Input"];
                string Tai_khoan = "";
                if (Session["TaiKhoan"] != null)
                {
                    Tai_khoan = Session["TaiKhoan"].ToString();
                }
                if (int.Parse(frm["select_menu"]) == 1)
                {
                    edit_banner.Style = 0;
                }
                else
                {
                    edit_banner.Style = int.Parse(frm["select_style"]);
                }
                // The editing account replaces Nguoi_tao, while Ngay_tao keeps its original value.
                edit_banner.Nguoi_tao = Tai_khoan;
                edit_banner.Vi_tri = int.Parse(frm["select_menu"]);
                // Saving an edit also clears the deleted flag on a banner that was soft-deleted.
                edit_banner.Tinh_trang_xoa = false;
                //Cập nhật
                UpdateModel(edit_banner);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Banner");
            }
            return Edit(id);
        }

        [HttpPost]
        public ActionResult Delete(IEnumerable<int> select_item)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // select_item is null when no checkbox was posted.
            if (select_item != null)
            {
                foreach (var id in select_item)
                {
                    // Single throws if an id has no banner. All flags are saved in the one
                    // SaveChanges call after the loop.
                    var s = _DBContext.Banners.Single(o => o.ID == id);
                    s.Tinh_trang_xoa = true;
                    UpdateModel(s);
                }
                _DBContext.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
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
