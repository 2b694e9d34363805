/*
 * Lists contact records that are not soft-deleted, newest first, ten per page, and soft-deletes
 * selected ones by setting their Tinh_trang_xoa flag. Both actions send visitors without a
 * TaiKhoan session value to the Admin login. All work goes through one SystemDBContext that the
 * controller creates and disposes.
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
    public class Manager_ContactController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                var query = _DBContext.Contacts.Where(i => i.Tinh_trang_xoa == false).OrderByDescending(i => i.Ngay_tao).ToList();
                int pageSize = 10;
                // A missing page number means page 1; with pageSize 10, page 3 shows rows 21 to 30
                // of the sorted list.
                int pageNumber = (page ?? 1);
                return View(query.ToPagedList(pageNumber, pageSize));
            }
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
                    var delete = _DBContext.Contacts.Single(s => s.ID == id);
                    delete.Tinh_trang_xoa = true;
                    UpdateModel(delete);
                }
                // There is one save after the loop, so if Single throws for an unknown ID, none of
                // the flags set earlier in the loop is written.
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
