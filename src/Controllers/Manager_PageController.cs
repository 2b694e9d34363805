/*
 * Lets a signed-in administrator search, list, create, edit and soft-delete Page records. A Page
 * with Tinh_trang_xoa true is left out of Index and Search, and Luu_tam marks a saved draft.
 * Search returns a JSON object whose table field holds the results table as an HTML string, while
 * the other actions render views or redirect back to Index. Create and Edit fill the Page from
 * named form fields, stamp the creator from Session["TaiKhoan"], and save through the single
 * SystemDBContext that Dispose releases.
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
    public class Manager_PageController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
	    Lib l = new Lib();
        /// <summary>
        /// Matches undeleted pages whose Ten_vn contains the given text, newest Ngay_tao first. It
        /// builds the header and one row per page, and each row has a checkbox named select_item so
        /// that Delete receives the ticked IDs.
        /// </summary>
        [HttpPost]
        public ActionResult Search(string title)
        {
            List<Page> modelList = _DBContext.Pages.Where(i => i.Tinh_trang_xoa == false && i.Ten_vn.Contains(title)).OrderByDescending(i => i.Ngay_tao).ToList();
            string table = "";
            table += "<thead>";
            table += " <tr>";
            table += "<th><input type=\"checkbox\" id=\"select_all\" /></th>";
            table += "<th width=\"80\">Featured Image</th>";
            table += "<th>Title</th>";
            table += "<th width=\"120\">Status</th>";
            table += "</tr>";
            table += "</thead>";
            table += "<tbody>";
            string save_draft = "";
            foreach (var item in modelList)
            {
                // Reset for every row so that only drafts carry the save_draft class.
                save_draft = "";
                //luu tam
                if (item.Luu_tam == true)
                {
                    save_draft = "save_draft";
                }
                table += "<tr class=\"" + save_draft + "\">";
                table += "<td class=\"checkbox_item\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item.ID + "\"/></td>";
                // The image source is Anh_dai_dien appended to Helper.Setting.Name_Website(). Both
                // the image and the title link to Edit for that page.
                table += "<td class=\"center\"><a href=\"" + Url.Action("Edit", "Manager_Page", new { id = item.ID }) + "\"><img width=\"80\" src=\"" + Helper.Setting.Name_Website() + item.Anh_dai_dien + "\" /></a></td>";
                table += "<td class=\"center\" style=\"text-align:left\"><a href=\"" + Url.Action("Edit", "Manager_Page", new { id = item.ID }) + "\">" + HttpUtility.HtmlEncode(item.Ten_vn) + "</a></td>";

                table += "<td class=\"center\"><i class=\"fa fa-toggle-on\"></i></td>";
                table += "</tr>";
            }
            table += "</tbody>";
            var data = new { table = table, view_name = "Cập nhập" };
            return Json(data);
        }

        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // Same paging as the order list: newest first, 10 per page, and page 1 when none is
            // given.
            List<Page> modelList = _DBContext.Pages.Where(i=>i.Tinh_trang_xoa == false).OrderByDescending(i=>i.Ngay_tao).ToList();
            int pageSize = 10;
            int pageNumber = (page ?? 1);
            return View(modelList.ToPagedList(pageNumber, pageSize));
        }

        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            return View();
        } 

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(Page page, FormCollection frm, bool Luu_tam)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            if (ModelState.IsValid)
            {
                // Fields are taken from the form. The slug is derived from title_post through
                // l.ConvertVNtoEN, and Mo_ta_en receives the same text as Mo_ta_vn.
                page.Code = "";
                page.Anh_dai_dien = frm["Thumbnail_Input"];
                page.Slug_vn = l.ConvertVNtoEN(frm["title_post"]);
                page.Ten_vn = frm["title_post"];
                page.Noi_dung_vn = frm["editor_post_main"];
                page.Mo_ta_vn = frm["txt_mota"];

		  page.Mo_ta_en = frm["txt_mota"];

		  //nguoi tao
                string nguoiTao = "";
                if (Session["TaiKhoan"] != null)
                {
                    nguoiTao = Session["TaiKhoan"].ToString();
                }
                page.Nguoi_tao = nguoiTao;

                // The creation time is the server's local time; Edit later reads it back from
                // txt_ngaytao.
                page.Ngay_tao = DateTime.Now;
                page.Tinh_trang_xoa = false;
                page.Luu_tam = Luu_tam;
                
                _DBContext.Pages.Add(page);
                _DBContext.SaveChanges();

                return RedirectToAction("Index", "Manager_Page");
            }
            // When the model state is invalid, the GET action runs again, which re-checks the
            // session and shows an empty form.
            return Create();
        }

        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // Find returns null for an unknown ID, and that null is passed to the view.
            Page page = _DBContext.Pages.Find(id);
            return View(page);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(int id, FormCollection frm, bool Luu_tam)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws when no page has this ID, and this happens before the model state is
            // checked.
            Page page = _DBContext.Pages.Where(o => o.ID == id).First();
            if (ModelState.IsValid)
            {

                page.Code = "";
                page.Anh_dai_dien = frm["Thumbnail_Input"];
                // Unlike Create, the slug comes from the txt_slug field, so editing the title
                // leaves the slug unchanged unless the slug field changes too.
                page.Slug_vn = l.ConvertVNtoEN(frm["txt_slug"]);
                page.Ten_vn = frm["title_post"];
                page.Noi_dung_vn = frm["editor_post_main"];
                page.Mo_ta_vn = frm["txt_mota"];

		  page.Mo_ta_en = frm["txt_mota"];
		  //nguoi tao
                string nguoiTao = "";
                if (Session["TaiKhoan"] != null)
                {
                    nguoiTao = Session["TaiKhoan"].ToString();
                }
                // Nguoi_tao is overwritten with whoever is signed in now, not kept from creation.
                page.Nguoi_tao = nguoiTao;

                // DateTime.Parse throws if txt_ngaytao is missing or not a date, so the edit form
                // must send the creation date back.
                page.Ngay_tao = DateTime.Parse(frm["txt_ngaytao"]);
                // Saving through Edit always clears the deletion flag.
                page.Tinh_trang_xoa = false;
                page.Luu_tam = Luu_tam;
                
                UpdateModel(page);
                _DBContext.SaveChanges();
                
                return RedirectToAction("Index", "Manager_Page");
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
            if (select_item != null)
            {
                foreach (int id in select_item)
                {
                    // Each ticked page is flagged rather than removed. Single throws for an
                    // unknown ID, and one SaveChanges commits all the flags.
                    Page pa = _DBContext.Pages.Single(s => s.ID == id);
                    pa.Tinh_trang_xoa = true;
                    UpdateModel(pa);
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
            // Disposes the shared context together with the controller.
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
