/*
 * Shows the site's contact information and stores visitor messages as Contact rows, then redirects
 * to a confirmation view after a successful save.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
namespace Project_Website.Controllers
{
    public class ContactController : Controller
    {
        private SystemDBContext _DBContext = new SystemDBContext();
        private Lib l = new Lib();
        /// <summary>
        /// Because id defaults to 1, /Contact shows the Info_Website row with ID 1. Find returns
        /// null for an unknown ID.
        /// </summary>
        public ActionResult Index(int id = 1)
        {
            Info_Website web = _DBContext.Info_Websites.Find(id);
            return View(web);
        }

        public ActionResult Message()
        {
            return View();
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Send(Contact contact, FormCollection frm)
        {
            if (ModelState.IsValid)
            {
                // Fields come from the named form inputs and replace the bound values. Request
                // validation is off for this action, so any markup is stored as typed.
                contact.Tieu_de = frm["txt_tieude"];
                contact.Name = frm["txt_name"];
                contact.Email = frm["txt_email"];
                contact.Phone = frm["txt_phone"];
                contact.Noi_dung = frm["txt_noidung"];
                contact.Ngay_tao = DateTime.Now;
                contact.Tinh_trang_xoa = false;
                _DBContext.Contacts.Add(contact);
                _DBContext.SaveChanges();

                return RedirectToAction("Message", "Contact");
            }
            return View();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
