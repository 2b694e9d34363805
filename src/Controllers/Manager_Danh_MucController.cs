/*
 * Manages menu categories in Danh_Mucs: it shows them as a tree, creates them with a generated
 * code, and edits and soft-deletes them. Tao_Ma_Menu builds the code by reading the highest stored
 * Code with raw SQL in GetLastID_Menu and incrementing it in NextID under the prefix MN. Create
 * and Edit take field values from the posted form rather than the bound model, and turn the posted
 * select_item values into the numeric ID_menu_cap. The tree markup comes from Helper.Menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Configuration;
using PagedList;
using PagedList.Mvc;

namespace Project_Website.Controllers
{
    public class Manager_Danh_MucController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();
        /// <summary>
        /// Opens its own connection from the SystemDBContext connection string, outside the Entity
        /// Framework context. ExecuteScalar gives null when the table is empty, which NextID treats
        /// as the first code. The order is by string, so it relies on codes of one width, which
        /// NextID keeps by zero-padding.
        /// </summary>
        public String GetLastID_Menu()
        {
            using SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["SystemDBContext"].ConnectionString);
            myConnection.Open();
            using SqlCommand myCommand = new SqlCommand("select top 1 Code from Danh_Mucs order by Code desc", myConnection);
            return (String)myCommand.ExecuteScalar();
        }
        /// <summary>
        /// Strips the prefix, adds one and left-pads with zeros to the old digit count. For
        /// example, lastID MN00041 with prefix MN gives 42 and intLength 5; the loop stops at i = 2
        /// because 42 &lt; 100, adds three zeros and returns MN00042. From MN99999 the value 100000
        /// fits no width, so the loop ends and MN100000 comes back unpadded. int.Parse throws if
        /// the part after the prefix is not a number.
        /// </summary>
        public string NextID(String lastID, String prefixID)
        {
            if (lastID == "" || lastID == null)
            {
                return prefixID + "00001";
            }
            else
            {
                int intlastID = int.Parse(lastID.Remove(0, prefixID.Length)) + 1;
                int intLength = lastID.Length - prefixID.Length;
                string nextID = "";
                for (int i = 1; i <= intLength; i++)
                {
                    if (intlastID < Math.Pow(10, i))
                    {
                        for (int j = 1; j <= intLength - i; j++)
                        {
                            nextID += "0";
                        }
                        return (prefixID + nextID + intlastID.ToString());
                    }
                }
                return (prefixID + intlastID);
            }


        }
        public string Tao_Ma_Menu()
        {
            string lastID = GetLastID_Menu();
            string nextID = NextID(lastID, "MN");
            return nextID;
        }
        /// <summary>
        /// Returns, as JSON, the combo tree from Helper.Menu.Tree_Combo_Danh_Muc, started at 0 with
        /// the given position and parent. It has no session check.
        /// </summary>
        [HttpPost]
        public ActionResult Laydm_theoloai(int id_vitri,int id_menu_cap)
        {
            return Json(new { data = Project_Website.Helper.Menu.Tree_Combo_Danh_Muc(0,id_vitri,id_menu_cap) });
        }
        public ActionResult Index(int? page)
        {
           
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {

                ViewBag.hienthi_treemenu = Project_Website.Helper.Menu.Tree_Danh_Muc(0);
                return View();
            }
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(Danh_Muc danh_muc, FormCollection frm, IEnumerable<string> select_item)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            if (ModelState.IsValid)
            {
                // The code is read from the current highest code just before the insert. Slug_vn
                // is the Vietnamese name passed through l.ConvertVNtoEN, and the English fields
                // are left empty.
                danh_muc.Code = Tao_Ma_Menu();
                danh_muc.Ten_vn = frm["txt_input_ten_vn"];
                danh_muc.Slug_vn = l.ConvertVNtoEN(frm["txt_input_ten_vn"]);
                danh_muc.Ten_en = "";
                danh_muc.Slug_en = "";
                // int.Parse throws if select_loaimenu is missing or not numeric.
                danh_muc.Vi_tri_menu =int.Parse( frm["select_loaimenu"]);
                danh_muc.Image = frm["Thumbnail_Input"];
                string chuoiCheck = "";
                // Posted values are joined in order, with each "false" turned into "0", and then
                // parsed as one number. No values gives 0, a single 12 gives 12, and 3 followed by
                // false gives 30.
                if (select_item == null)
                {
                    chuoiCheck = "0";
                }
                else
                {
                    foreach (var check in select_item)
                    {
                        if(check=="false")
                        {
                            chuoiCheck += "0";
                        }
                        else
                        {
                            chuoiCheck += check;
                        }
                    }
                }
                danh_muc.ID_menu_cap = int.Parse(chuoiCheck);
                string nguoi_tao = "";
                if (Session["TaiKhoan"] != null)
                {
                    nguoi_tao = Session["TaiKhoan"].ToString();
                }
                danh_muc.Nguoi_tao = nguoi_tao;
                danh_muc.Ngay_tao = System.DateTime.Now;
                danh_muc.Tinh_trang_xoa = false;
                _DBContext.Danh_Mucs.Add(danh_muc);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Danh_Muc");
            }
            else {
                // Returns the Index view without setting the tree in ViewBag.
                return View("Index");
            }
        }
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            else
            {
                
                Danh_Muc danh_muc = _DBContext.Danh_Mucs.Find(id);
                ViewBag.hienthi_treemenu = Project_Website.Helper.Menu.Tree_Danh_Muc(0);
                return View(danh_muc);
            }
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Edit(int id, FormCollection frm, IEnumerable<string> select_item)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            // The row is loaded before the ModelState check, and First throws when no category has
            // this id.
            var update = _DBContext.Danh_Mucs.Where(o => o.ID == id).First();
            if (ModelState.IsValid)
            {
                update.Ten_vn = frm["txt_input_ten_vn"];
                update.Slug_vn = l.ConvertVNtoEN(frm["txt_input_ten_vn"]);
                // This overwrites the converted slug from the line above, so the posted slug field
                // is what gets saved.
                update.Slug_vn = frm["txt_input_slug_vn"];
                update.Ten_en = "";
                update.Slug_en = "";
                update.Vi_tri_menu = int.Parse(frm["select_loaimenu"]);
                update.Image = frm["Thumbnail_Input"];
                // ID_menu_cap is built the same way as in Create.
                string chuoiCheck = "";
                if (select_item == null)
                {
                    chuoiCheck = "0";
                }
                else
                {
                    foreach (var check in select_item)
                    {
                        if (check == "false")
                        {
                            chuoiCheck += "0";
                        }
                        else
                        {
                            chuoiCheck += check;
                        }
                    }
                }
                update.ID_menu_cap = int.Parse(chuoiCheck);
                update.Tinh_trang_xoa = false;
                // UpdateModel binds matching request values onto the tracked entity before
                // SaveChanges writes it.
                UpdateModel(update);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Danh_Muc");
            }
            else {
                // Falls back to the GET Edit, which reloads the stored row and the tree.
                return Edit(id);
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
                    // Single throws for an unknown id, and because the save comes after the loop,
                    // no flag set before that point is written.
                    var delete = _DBContext.Danh_Mucs.Single(s => s.ID == id);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
