/*
 * Manages logo or banner entries in Logos: a paged list of the entries not soft-deleted, newest
 * first, plus create, edit and soft-delete. Create and Edit copy their text, link and image values
 * from the posted form fields, stamp Nguoi_tao from the TaiKhoan session value, and save through
 * the controller's single SystemDBContext. Every action first sends visitors without that session
 * value to the Admin login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using System.Data;
using System.Data.Entity;
using PagedList;
using PagedList.Mvc;

namespace Project_Website.Controllers
{
    public class Manager_LogoController : Controller
    {
        // GET: /Manager_Logo/
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                var query = _DBContext.Logos.Where(i => i.Tinh_trang_xoa == false).OrderByDescending(i => i.Ngay_tao).ToList();
                int pageSize = 10;
                // No page means page 1; with ten entries per page, page 2 shows the 11th to 20th.
                int pageNumber = (page ?? 1);
                return View(query.ToPagedList(pageNumber, pageSize));
            }
        }
        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                return View();
            }
        }
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Create(Logo logo, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            if (ModelState.IsValid)
            {
                logo.Ten= frm["txt_input_ten"];
                logo.Mota=frm["txt_input_mota"];
                logo.Trich_dan = frm["txt_input_trichdan"];
                logo.Button = frm["txt_input_tenbutton"];
                logo.Link = frm["txt_input_link"];
                logo.Images = frm["Thumbnail_Input"];
                // This is only reached with a TaiKhoan value, so Nguoi_tao gets that value's
                // string.
                string nguoi_tao="";
                if (Session["TaiKhoan"] != null)
                {
                    nguoi_tao= Session["TaiKhoan"].ToString();
                }
                logo.Nguoi_tao = nguoi_tao;
                // Ngay_tao is set only at creation, and it drives the newest-first order in Index.
                logo.Ngay_tao = System.DateTime.Now;
                logo.Tinh_trang_xoa = false;
                _DBContext.Logos.Add(logo);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Logo");
            }
            else
                return Create();
        }
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                Logo logo = _DBContext.Logos.Find(id);
                return View(logo);
            }
        }
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Edit(int id, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            // First throws when the id is unknown.
            var update = _DBContext.Logos.Where(o => o.ID == id).First();
            if (ModelState.IsValid)
            {
                update.Ten = frm["txt_input_ten"];
                update.Mota = frm["txt_input_mota"];
                update.Trich_dan = frm["txt_input_trichdan"];
                update.Button = frm["txt_input_tenbutton"];
                update.Link = frm["txt_input_link"];
                update.Images = frm["Thumbnail_Input"];
                string nguoi_tao = "";
                if (Session["TaiKhoan"] != null)
                {
                    nguoi_tao = Session["TaiKhoan"].ToString();
                }
                // On edit, Nguoi_tao is replaced with the current user, while Ngay_tao keeps its
                // creation value.
                update.Nguoi_tao = nguoi_tao;
                update.Tinh_trang_xoa = false;
                // UpdateModel binds request values onto the tracked entity before the save.
                UpdateModel(update);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Logo");
            }
            else
                return Edit(id);
        }
        [HttpPost]
        public ActionResult Delete(IEnumerable<int> select_item)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");

            if (select_item != null)
            {
                foreach (int id in select_item)
                {
                    // Single throws for an unknown id, and because there is one save after the
                    // loop, none of the flags is written in that case.
                    var delete = _DBContext.Logos.Single(s => s.ID == id);
                    delete.Tinh_trang_xoa = true;
                    UpdateModel(delete);
                }
                _DBContext.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// Disposes the context the controller created, once MVC disposes the controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
