/*
 * Shows and edits the single site-information record. Index loads the record with the given id,
 * which defaults to 1. Edit always updates the row with ID 1: it copies each field from the posted
 * form, saves, and returns to the Admin index.
 */
using System;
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
    public class Manager_InfoWebsiteController : Controller
    {
        // GET: /Manager_InfoWebsite/
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        public ActionResult Index(int id = 1)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                // Find returns null when no row has this id, and the view then receives that null.
                Info_Website info = _DBContext.Info_Websites.Find(id);
                return View(info);
            }
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            // The id is fixed at 1, so only that record is ever edited; First throws if it does
            // not exist.
            var update = _DBContext.Info_Websites.Where(o => o.ID == 1).First();
            if (ModelState.IsValid)
            {
                update.Logo =frm["thumbnail_input"];
                update.Ten =frm["txt_input_ten"];
                update.Mo_ta =frm["txt_input_mota"];
                update.Email =frm["txt_input_email"];
                update.Dia_chi =frm["txt_input_diachi"];
                update.So_DT =frm["txt_input_phone"];
                update.Facebook =frm["txt_input_facebook"];
                update.Googleplus =frm["txt_input_googleplus"];
                update.Twitter =frm["txt_input_twitter"];
                update.Instagram =frm["txt_input_instagram"];
                update.Youtube =frm["txt_input_youtube"];
                update.Pinterest =frm["txt_input_pinterest"];
                update.Kinh_do =frm["txt_input_kinhdo"];
                update.Vi_do =frm["txt_input_vido"];
                update.Tinh_trang_xoa = false;
                // UpdateModel then binds request values onto the entity after the form values
                // above have been copied.
                UpdateModel(update);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Admin");
            }
            else {
                // Returns the Edit view with no model.
                return View();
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
