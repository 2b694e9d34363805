/*
 * Runs the admin area's login, logout and dashboard partials. The POST Login checks Email and an
 * encoded password against Quan_Tris, then stores the matching admin's ID as a string in
 * Session["TaiKhoan"]. Index and the user-specific partials redirect to Login when that key is
 * missing. Otherwise they parse it back to an int and load the Quan_Tri row it names. Logout
 * removes the key. Every query goes through one SystemDBContext owned by the controller and
 * released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;

namespace Project_Website.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// One context per controller instance, created with the controller and released in
        /// Dispose; every action's queries share it.
        /// </summary>
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        #region Index 

        public ActionResult Index()
        {
            // Only the POST Login sets Session["TaiKhoan"], so a visitor who has not logged in is
            // sent to the Login form.
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            return View();
        }

        #endregion

        #region Login - Logout Admin

        public ActionResult Login()
        {
            // Clearing ModelState drops any stored entries, so the form is shown without earlier
            // validation messages.
            ModelState.Clear();
            return View();
        }

        public ActionResult Logout()
        {
            // Removing the key is enough to log out, since the actions here only test whether it
            // is present.
            Session.Remove("TaiKhoan");
            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region Partial Things 

        public ActionResult Thong_Ke_Task()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            string id_user = "";
            if (Session["TaiKhoan"] != null)
            {
                id_user = Session["TaiKhoan"].ToString();
            }
            // Login stores the ID as its decimal text, so parsing gives back the same number; for
            // example "7" becomes 7.
            int ID_User = int.Parse(id_user);

            //thông tin về user hiển thị lên partial use info
            var quan_tri = (from qt in _DBContext.Quan_Tris where qt.Tinh_trang_xoa == false && qt.ID == ID_User select qt).FirstOrDefault();

            //tổng số đơn hàng mua

            var orders_moi = (from or in _DBContext.Orders
                              where or.Tinh_trang_xoa == false && !or.Nguoi_doc.Contains(quan_tri.Code)
                              select or).ToList();
            // Counts orders whose Nguoi_doc text does not contain the logged-in admin's Code;
            // Contains is a substring test, not an exact match.
            ViewBag.hienthi_ordermoi = orders_moi.Count();

            //tổng số contact
            DateTime homnay = DateTime.Today;
            // The window runs from midnight today up to, but not including, midnight tomorrow. A
            // contact stamped 23:59 today counts, and one at 00:00 tomorrow does not.
            DateTime ngaymai = homnay.AddDays(1);
            var contacts = (from ct in _DBContext.Contacts
                            where ct.Tinh_trang_xoa == false && ct.Ngay_tao >= homnay && ct.Ngay_tao < ngaymai
                            select ct).ToList();
            ViewBag.hienthi_contactmoi = contacts.Count();
            return PartialView("Backend/_Partial_Thong_Ke_Task");
        }

        public ActionResult Info_User()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            //lấy id quan_tri
            string id_user = "";
            if (Session["TaiKhoan"] != null)
            {
                id_user = Session["TaiKhoan"].ToString();
            }
            int ID_User = int.Parse(id_user);

            // FirstOrDefault yields null when no row with this ID has Tinh_trang_xoa false; the
            // partial gets that result as its model.
            var quan_tri = (from info in _DBContext.Quan_Tris where info.Tinh_trang_xoa == false && info.ID == ID_User select info).FirstOrDefault();

            return PartialView("Backend/_Partial_Info_User", quan_tri);
        }

        public ActionResult Info_User_Publish()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            //lấy id quan_tri
            string id_user = "";
            if (Session["TaiKhoan"] != null)
            {
                id_user = Session["TaiKhoan"].ToString();
            }
            int ID_User = int.Parse(id_user);

            var quan_tri = (from info in _DBContext.Quan_Tris where info.Tinh_trang_xoa == false && info.ID == ID_User select info).FirstOrDefault();

            string strr = "";
            // Ho_ten is HTML-encoded because it is concatenated into a ready-made HTML list item
            // string.
            strr += "<li>User: " + HttpUtility.HtmlEncode(quan_tri.Ho_ten) + "</li>";
            ViewBag.hienthi_infouser = strr;

            return PartialView("Backend/_Partial_Info_User_Publish");
        }

        public ActionResult Logo()
        {
            // Always reads the single Info_Websites row with ID 1; if that row's Tinh_trang_xoa is
            // set, the partial receives null.
            var logo = (from i in _DBContext.Info_Websites
                           where i.Tinh_trang_xoa == false && i.ID == 1
                           select i).FirstOrDefault();
            return PartialView("Backend/_Partial_Logo", logo);
        }

        #endregion
        
        #region Login - Logout Admin 

        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation for this action, so posted
        /// values containing markup reach the form collection instead of raising an exception.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Login(FormCollection frm)
        {

            // Each empty field adds its own error, so both messages can appear at once.
            if (string.IsNullOrEmpty(frm["txt_taikhoan"]))
            {
                ModelState.AddModelError("Email", "Nhập email");
            }
            if (string.IsNullOrEmpty(frm["txt_matkhau"]))
            {
                ModelState.AddModelError("Password", "Nhập password");
            }

            // Credentials are checked only when both fields are filled. The password goes through
            // l.EncryptText with true, and the result is compared with the stored Password of rows
            // matching the Email.
            if (!string.IsNullOrEmpty(frm["txt_taikhoan"]) && !string.IsNullOrEmpty(frm["txt_matkhau"]))
            {
                string tk = frm["txt_taikhoan"];
                string pw = l.EncryptText(frm["txt_matkhau"],true);
                var quan_tri = (from i in _DBContext.Quan_Tris where i.Email == tk && i.Password == pw select i).ToList();
                if (!(quan_tri.Count > 0))
                {
                    ModelState.AddModelError("Password", "Tài khoản không tồn tại");
                }
            }
            // IsValid holds only when none of the checks above added an error, so the repeated
            // lookup below matches at least one row.
            if (ModelState.IsValid)
            {
                string taikhoan = frm["txt_taikhoan"];
                string matkhau = l.EncryptText(frm["txt_matkhau"],true);
                var quan_tri = (from i in _DBContext.Quan_Tris where i.Email == taikhoan && i.Password == matkhau select i).FirstOrDefault();
                string id_user = quan_tri.ID.ToString();
                // The ID is saved as a string, and the partial actions later parse it back with
                // int.Parse.
                Session["TaiKhoan"] = id_user;
                return RedirectToAction("Index", "Admin");
            }
            else
            {
                return View();
            }
        }
        #endregion

        /// <summary>
        /// The context is disposed only when disposing is true, so a finalizer pass does not touch
        /// managed objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
