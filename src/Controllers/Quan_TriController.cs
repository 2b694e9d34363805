/*
 * Manages administrator accounts stored as Quan_Tri rows: lists those not soft-deleted, and
 * creates or edits them from hand-named form fields. Every action first checks Session["TaiKhoan"]
 * and otherwise redirects to Admin/Login. Create builds a new code by reading the highest stored
 * Code with raw SQL (GetLastID) and incrementing its numeric tail under the QT prefix (NextID, via
 * Tao_Ma_QT), then saves through the Entity Framework context. Both POST actions validate the form
 * by hand into ModelState and, on failure, rerun their GET action so the region list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using System.Web.UI.WebControls;
using AttributeRouting.Web.Mvc;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Configuration;
using PagedList;
namespace Project_Website.Controllers
{
    public class Quan_TriController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by the actions of the request and released
        /// in Dispose.
        /// </summary>
        private SystemDBContext _DBContext = new SystemDBContext();
        private Lib l = new Lib();
        // Tự sinh mã động 

        public string GetLastID()
        {
            using SqlConnection objCon = new SqlConnection(ConfigurationManager.ConnectionStrings["SystemDBContext"].ConnectionString);
            // Uses its own connection, opened from the same connection string name as the context
            // rather than through _DBContext. ExecuteScalar returns null when the table has no
            // rows, and NextID turns that into the first code.
            objCon.Open();
            using SqlCommand cmd = new SqlCommand("select top 1 Code from Quan_Tris order by Code desc", objCon);
            return (string)cmd.ExecuteScalar();
        }
        /// <summary>
        /// Expects lastID to be prefixID followed by digits; the digits are parsed, incremented and
        /// left-padded with zeros to the old width. Example: "QT00009" with prefix "QT" gives
        /// 9+1=10 and width 5; i=1 fails (10 &lt; 10 is false), i=2 passes, so 5-2=3 zeros are
        /// added, giving "QT00010".
        /// </summary>
        public string NextID(string lastID, string prefixID)
        {
            //if lastID = null or lastID = empty -> return default ID (TN00001)
            if (lastID == "" || lastID == null)
            {
                return (prefixID + "00001");
            }
            //else return next ID by using simple mathematical operations
            else
            {
                int NewID = int.Parse(lastID.Remove(0, prefixID.Length)) + 1;      //"TN00001" -> "00001" -> remove 1st prefix characters "TN" -> 1 -> sum = 2    
                int numLength = lastID.Length - prefixID.Length;

                string zero = "";
                for (int i = 1; i <= numLength; i++)
                {
                    // i is the smallest digit count that holds NewID, so numLength - i zeros fill
                    // the rest of the width.
                    if (NewID < Math.Pow(10, i))
                    {
                        for (int j = 1; j <= numLength - i; j++)
                        {
                            zero = "0" + zero;
                        }
                        return prefixID + zero + NewID.ToString();
                    }
                }
                // Reached only when NewID needs more digits than the old width; QT99999 becomes
                // QT100000, so the code grows longer.
                return prefixID + NewID;
            }
        }
        /// <summary>
        /// Called only from the Create POST, after validation passes and just before the row is
        /// saved.
        /// </summary>
        public string Tao_Ma_QT()
        {
            string lastID = GetLastID();                                    //GetLastID
            string NextID_add = NextID(lastID, "QT");                    //GetNextID

            return NextID_add;
        }
        public ActionResult Index(int? page)
        {
            // The TaiKhoan session key marks a signed-in user; without it every action here
            // redirects to Admin/Login.
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                // Soft-deleted accounts (Tinh_trang_xoa true) are excluded. The full list is
                // loaded with ToList before paging, 10 per page, with the page number defaulting
                // to 1.
                var tk_qt = _DBContext.Quan_Tris.Where(i => i.Tinh_trang_xoa == false).ToList();
            int size_of_page = 10;
            int number_of_page = (page ?? 1);
            return View(tk_qt.ToPagedList(number_of_page, size_of_page));
            }
        }
        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
                // The region list goes to ViewBag.select_khuvuc; the POST reads the chosen value
                // from form field select_khuvuc.
                List<SelectListItem> list = l.Select_Khuvuc();
                ViewBag.select_khuvuc = list;
                return View();
            
        }
        /// <summary>
        /// Request validation is turned off, so form values containing markup reach the action
        /// instead of being rejected.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult Create(Quan_Tri quan_tri, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // Each empty required field adds a ModelState error keyed by the model property it
            // fills. The password must also equal txt_input_repass.
            if (string.IsNullOrEmpty(frm["txt_input_hoten"]))
            {
                ModelState.AddModelError("Ho_ten", "Nhập họ và tên");
            }
            if (string.IsNullOrEmpty(frm["txt_input_dienthoai"]))
            {
                ModelState.AddModelError("Dien_thoai", "Nhập số điện thoại");
            }
            if (string.IsNullOrEmpty(frm["txt_input_email"]))
            {
                ModelState.AddModelError("Email", "Nhập email");
            }
            if (string.IsNullOrEmpty(frm["txt_input_pass"]))
            {
                ModelState.AddModelError("Password", "Nhập password");
            }
            else
            {
                if (frm["txt_input_pass"] != frm["txt_input_repass"])
                {
                    ModelState.AddModelError("Password", "Password không giống nhau");
                }
            }
            if (string.IsNullOrEmpty(frm["txt_input_diachi"]))
            {
                ModelState.AddModelError("Dia_chi", "Nhập địa chỉ");
            }
            if (string.IsNullOrEmpty(frm["txt_input_sothich"]))
            {
                ModelState.AddModelError("So_thich", "Nhập sở thích");
            }
            if (string.IsNullOrEmpty(frm["txt_input_nghenghiep"]))
            {
                ModelState.AddModelError("Nghe_Nghiep", "Nhập nghề nghiệp");
            }
            if (string.IsNullOrEmpty(frm["txt_input_gioithieu"]))
            {
                ModelState.AddModelError("Gioi_thieu", "Nhập giới thiệu");
            }
            
            
             // On failure the GET Create is called directly. It rebuilds ViewBag.select_khuvuc and
             // renders the Create view, and the ModelState errors added above stay in place.
             if (ModelState.IsValid)
            {
                quan_tri.Code = Tao_Ma_QT();
                quan_tri.Ho_ten = frm["txt_input_hoten"];
                quan_tri.Anh_dai_dien = frm["thumbnail_input"];
                quan_tri.Dien_thoai = frm["txt_input_dienthoai"];
                quan_tri.Email = frm["txt_input_email"];
                // The stored password is the EncryptText result, not the raw input; the Edit GET
                // calls DecryptText on this stored value.
                quan_tri.Password = l.EncryptText(frm["txt_input_pass"], true);
                quan_tri.Dia_chi = frm["txt_input_diachi"];
                quan_tri.So_thich = frm["txt_input_sothich"];
                quan_tri.Nghe_Nghiep = frm["txt_input_nghenghiep"];
                quan_tri.Gioi_thieu = frm["txt_input_gioithieu"];
                quan_tri.ID_khu_vuc = frm["select_khuvuc"];
                // The creator is left empty here; the Edit POST fills Nguoi_tao with the session
                // account.
                quan_tri.Nguoi_tao = "";
                quan_tri.Ngay_tao = DateTime.Now;
                quan_tri.Tinh_trang_xoa = false;

                _DBContext.Quan_Tris.Add(quan_tri);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Quan_Tri");

            }
            else
                return Create();
        }
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
                List<SelectListItem> list = l.Select_Khuvuc();
                ViewBag.select_khuvuc = list;
                // Find looks up by primary key. id defaults to 0 when absent, which yields a 404
                // unless a row with key 0 exists.
                Quan_Tri chtk = _DBContext.Quan_Tris.Find(id);
                if (chtk == null)
                {
                    return HttpNotFound();
                }
                // The view receives the DecryptText result of the stored password as
                // ViewBag.dichpass.
                ViewBag.dichpass = l.DecryptText(chtk.Password, true);
                return View(chtk);
            
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(int id, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws InvalidOperationException when no row has this ID, whereas the GET
            // returns a 404.
            var u = _DBContext.Quan_Tris.First(o => o.ID == id);
            if (string.IsNullOrEmpty(frm["txt_input_hoten"]))
            {
                ModelState.AddModelError("Ho_ten", "Nhập họ và tên");
            }
            if (string.IsNullOrEmpty(frm["txt_input_dienthoai"]))
            {
                ModelState.AddModelError("Dien_thoai", "Nhập số điện thoại");
            }
            if (string.IsNullOrEmpty(frm["txt_input_email"]))
            {
                ModelState.AddModelError("Email", "Nhập email");
            }
            if (string.IsNullOrEmpty(frm["txt_input_pass"]))
            {
                ModelState.AddModelError("Password", "Nhập password");
            }
            else
            {
                if (frm["txt_input_pass"] != frm["txt_input_repass"])
                {
                    ModelState.AddModelError("Password", "Password không giống nhau");
                }
            }
            if (string.IsNullOrEmpty(frm["txt_input_diachi"]))
            {
                ModelState.AddModelError("Dia_chi", "Nhập địa chỉ");
            }
            if (string.IsNullOrEmpty(frm["txt_input_sothich"]))
            {
                ModelState.AddModelError("So_thich", "Nhập sở thích");
            }
            if (string.IsNullOrEmpty(frm["txt_input_nghenghiep"]))
            {
                ModelState.AddModelError("Nghe_Nghiep", "Nhập nghề nghiệp");
            }
            if (string.IsNullOrEmpty(frm["txt_input_gioithieu"]))
            {
                ModelState.AddModelError("Gioi_thieu", "Nhập giới thiệu");
            }
           
            
            
            // Same checks as Create. On failure, Edit(id) re-reads the row and rebuilds the region
            // list while keeping the errors.
            if (ModelState.IsValid)
            {
                u.Ho_ten = frm["txt_input_hoten"];
                u.Anh_dai_dien = frm["thumbnail_input"];
                u.Dien_thoai = frm["txt_input_dienthoai"];
                u.Email = frm["txt_input_email"];
                u.Password = l.EncryptText(frm["txt_input_pass"], true);
                u.Dia_chi = frm["txt_input_diachi"];
                u.So_thich = frm["txt_input_sothich"];
                u.Nghe_Nghiep = frm["txt_input_nghenghiep"];
                u.Gioi_thieu = frm["txt_input_gioithieu"];
                u.ID_khu_vuc = frm["select_khuvuc"];
                // Nguoi_tao is overwritten with the current session account on every edit.
                u.Nguoi_tao = Session["TaiKhoan"].ToString();
                u.Tinh_trang_xoa = false;

                // UpdateModel runs after the manual copies and binds any posted values whose names
                // match properties of u, so those values win. It throws if binding leaves the
                // model invalid.
                UpdateModel(u);
                _DBContext.SaveChanges();

                return RedirectToAction("Index", "Quan_Tri");
            }
            else
                return Edit(id);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
