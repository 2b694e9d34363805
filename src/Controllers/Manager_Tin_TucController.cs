/*
 * Serves the admin pages that manage Tin_Tuc records: a paged list, AJAX title search, create and
 * edit forms, soft delete, related-product links and a per-record image album stored under
 * File/Manager/Lookbook. Every action except Search, List_Sanpham and the ID helpers first checks
 * Session["TaiKhoan"] and redirects to Admin/Login when it is empty. The same session value is
 * saved as creator or uploader. All Entity Framework work goes through one SystemDBContext that
 * lives as long as the controller and is released in Dispose, while GetLastID opens its own SQL
 * connection. The AJAX actions return HTML table fragments inside a JSON object with DataResponse
 * and AccessResponse keys, and the page inserts that HTML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using PagedList;
using System.Web.Security;
using System.Net.Mail;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Configuration;
using System.Data.SqlClient;
namespace Project_Website.Controllers
{
    public class Manager_Tin_TucController : Controller
    {
        /// <summary>
        /// Shared by every action in this controller instance. Changes stay tracked until
        /// SaveChanges, and the context is disposed in the Dispose override.
        /// </summary>
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        #region Khởi tạo mã định danh
        /// <summary>
        /// Reads the greatest Code value straight from the Tin_Tucs table over ADO.NET, outside the
        /// EF context. ExecuteScalar returns null when the table has no rows, and NextID treats
        /// that as the first ID. The ordering compares strings, so it matches numeric order only
        /// while every code has the same prefix and digit width.
        /// </summary>
        public string GetLastID()
        {
            using SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["SystemDBContext"].ConnectionString);
            cnn.Open();
            using SqlCommand cmd = new SqlCommand("select top 1 Code from Tin_Tucs order by Code desc", cnn);
            return (string)cmd.ExecuteScalar();
        }
        /// <summary>
        /// Builds the code that follows lastID by stripping prefixID, adding one, and left-padding
        /// with zeros to the old digit width. Example: lastID "TT00042" with prefix "TT" gives num
        /// 43 and lengthNum 5. The loop first matches at i = 2 (43 &lt; 100), so three zeros are
        /// added and the result is "TT00043". lastID must start with a prefix of the same length
        /// followed only by digits, or Int32.Parse throws.
        /// </summary>
        public string NextID(string lastID, string prefixID)
        {
            // With no previous code, numbering starts at 00001 after the prefix.
            if (lastID == "" || lastID == null)
            {
                return prefixID + "00001";
            }
            else
            {
                int num = Int32.Parse(lastID.Remove(0, prefixID.Length)) + 1;
                int lengthNum = lastID.Length - prefixID.Length;
                string zero = "";
                // Finds the smallest i where num has i digits, then pads to lengthNum with
                // lengthNum - i zeros.
                for (int i = 1; i <= lengthNum; i++)
                {
                    if (num < Math.Pow(10, i))
                    {
                        for (int j = 1; j <= lengthNum - i; j++)
                        {
                            zero += "0";
                        }
                        return prefixID + zero + num;
                    }
                }
                // Reached only when num has more digits than the old width. For example, "TT99999"
                // becomes "TT100000" with no padding.
                return prefixID + num;
            }
        }
        /// <summary>
        /// Combines GetLastID and NextID with the fixed prefix "TT".
        /// </summary>
        public string Tao_Ma_TT()
        {
            string lastID = GetLastID();
            string nextID = NextID(lastID, "TT");
            return nextID;
        }
        #endregion
        
        #region Tìm kiếm qua ajax
        /// <summary>
        /// Answers the AJAX title search with the full table markup (header and body) for matching,
        /// non-deleted records, newest first by Ngay_tao. A null title is passed into Contains as
        /// it stands.
        /// </summary>
        [HttpPost]
        public ActionResult Search(string title)
        {
            List<Tin_Tuc> listTT = _DBContext.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.Ten_vn.Contains(title)).OrderByDescending(i => i.Ngay_tao).ToList();
            string s = "";
            s += "<thead>";
            s += " <tr>";
            s += "<th><input type=\"checkbox\" id=\"select_all\" /></th>";
            s += "<th width=\"80\">Featured Image</th>";
            s += "<th>Title</th>";
            s += "<th width=\"120\">Categories</th>";
            s += "</tr>";
            s += "</thead>";
            s += "<tbody>";
            foreach (var item in listTT)
            {
                string save_draft = "";
                // Rows for records with Luu_tam set get the CSS class save_draft, so the page can
                // mark them as drafts.
                if (item.Luu_tam == true) //Kiem tra xem neu la luu tam thi ghi chu
                {
                    save_draft = "save_draft";
                }
                s += @"<tr class=""" + save_draft + @""">";
                s += @"<td class=""checkbox_item""><input type=""checkbox"" class=""select_item"" name=""select_item"" value=""" + item.ID + @"""/></td>";
                // Both the thumbnail and the title link to Edit for the record's ID. The image URL
                // is the Name_Website setting with Anh_dai_dien appended directly.
                s += @"<td class=""center""><a href=""" + Url.Action("Edit", "Manager_Tin_Tuc", new { id = item.ID }) + @""">" + "<img width=\"80\" src=\"" + Helper.Setting.Name_Website() + item.Anh_dai_dien + "\" /></a></td>";
                s += @"<td class=""center"" style=""text-align:left""><a href=""" + Url.Action("Edit", "Manager_Tin_Tuc", new { id = item.ID }) + @""">" + HttpUtility.HtmlEncode(item.Ten_vn) + "</a></td>";
                // The category cell is the HTML that Helper.Menu.Menu_TinTuc returns for this
                // record ID.
                s += @"<td class=""center"">" + Helper.Menu.Menu_TinTuc(item.ID) + "</td>";
                s += "</tr>";
            }
            s += "</tbody>";
            var content = new
            {
                DataResponse = s,
                AccessResponse = "Cập nhập"
            };
            return Json(content);
        }
        #endregion

        #region Danh sách sản phẩm 
        /// <summary>
        /// Returns all non-deleted San_Phams as a SelectList (value ID, text Ten) in JSON. AllowGet
        /// lets a GET request read it.
        /// </summary>
        public JsonResult List_Sanpham()
        {
            var lstproduct = from k in _DBContext.San_Phams
                             where k.Tinh_trang_xoa == false
                             select k;
            return Json(new SelectList(lstproduct.ToArray(), "ID", "Ten"), JsonRequestBehavior.AllowGet
           );
        }
        #endregion

        #region Index.
        /// <summary>
        /// Loads every non-deleted record newest first, then pages the list in memory, ten per
        /// page. A missing page parameter means page 1.
        /// </summary>
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            List<Tin_Tuc> Lst = (from i in _DBContext.Tin_Tucs where i.Tinh_trang_xoa == false orderby i.Ngay_tao descending select i).ToList();
            int pageSize = 10;
            int pageNumber = (page ?? 1);
            return View(Lst.ToPagedList(pageNumber, pageSize));
        }
        #endregion

        #region Create
        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // The menu tree for the form. The third argument is 0 here and the record id in Edit.
            ViewBag.hienthi_menu = Helper.Menu.Tree_Catalog_Tin_Tuc(0, 2, 0);
            return View();
        }
        /// <summary>
        /// ValidateInput(false) lets the rich-text editor post HTML. The record is built mostly
        /// from named form fields rather than from the bound tin_tuc properties.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public ActionResult Create(Tin_Tuc tin_tuc, FormCollection frm, IEnumerable<string> check_menu, bool Luu_tam)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            if (ModelState.IsValid)
            {
                string code_danh_muc = "";
                // Joins the checked category values into one string with a trailing comma,
                // skipping entries equal to "false". For example, ["3","false","7"] becomes
                // "3,7,". check_menu is enumerated directly, so it must not be null.
                foreach (var menu in check_menu)
                {
                    if (menu == "false")
                        code_danh_muc = code_danh_muc + "";
                    else
                        code_danh_muc = code_danh_muc + menu + ",";
                }
                tin_tuc.Anh_dai_dien = frm["Thumbnail_Input"];
                // The slug comes from title_post here, while Edit takes it from slug_post.
                tin_tuc.Slug_vn = l.ConvertVNtoEN(frm["title_post"]);
                tin_tuc.Ten_vn = frm["title_post"];
                tin_tuc.Noi_dung_vn = frm["editor_post_main"];
                tin_tuc.Code = code_danh_muc;
                tin_tuc.Mo_ta_vn = frm["txt_mota"];
                // The same description text is stored in both the _vn and _en fields.
                tin_tuc.Mo_ta_en = frm["txt_mota"];
                string nguoi_tao = "";
                if (Session["TaiKhoan"] != null)
                    nguoi_tao = Session["TaiKhoan"].ToString();
                tin_tuc.Loai_tin = 0;
                tin_tuc.Nguoi_tao = nguoi_tao;
                tin_tuc.Ngay_tao = DateTime.Now;
                tin_tuc.Tinh_trang_xoa = false;
                tin_tuc.Luu_tam = Luu_tam;
                _DBContext.Tin_Tucs.Add(tin_tuc);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Tin_Tuc");
            }
            // On invalid model state, rebuilds the menu tree and shows the empty create form
            // again. The posted values are not passed back to the view.
            return Create();
        }
        #endregion

        #region Edit
        /// <summary>
        /// Loads the record and builds the album HTML from its Upload_Image_Lookbook rows. Find
        /// returns null for an unknown id, and that null is passed to the view.
        /// </summary>
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            Tin_Tuc tt = _DBContext.Tin_Tucs.Find(id);
            ViewBag.hienthi_menu = Helper.Menu.Tree_Catalog_Tin_Tuc(0, 2, id);
            string html_anh = "";
            List<Upload_Image_Lookbook> lsthinh = _DBContext.Upload_Image_Lookbooks.Where(ac => ac.ID_ForeignKey_Tin_Tuc == id).ToList();
            html_anh += "<tr><td><ul class=\"list_colorsp\">";
            foreach (Upload_Image_Lookbook item3 in lsthinh)
            {
                // Each image links to its stored relative path with a leading slash. The fancybox
                // group name includes the record id.
                html_anh += @"<li><a class=""fancybox-thumbs"" data-fancybox-group=""thumb-" + id + @""" href=""/" + item3.All_File + @"""><img src=""/" + item3.All_File + @""" width=""50px"" /></a>";
                // The delete link carries ID_Upload_File as its element id. Delete_Album_Lookbook
                // expects this value.
                html_anh += @"<a href="""" class=""gallery-delete"" id=""" + item3.ID_Upload_File + @""">x</a>";
                html_anh += "</li>";
            }
            html_anh += "</ul>";
            html_anh += "</td></tr>";
            ViewBag.hienthi_album = html_anh;
            return View(tt);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult Edit(int id, FormCollection frm, IEnumerable<string> check_menu, bool Luu_tam)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws when no record has this id, before the model state is checked.
            Tin_Tuc tin_tuc = _DBContext.Tin_Tucs.First(o => o.ID == id);
            if (ModelState.IsValid)
            {
                string code_danh_muc = "";
                foreach (var menu in check_menu)
                {
                    if (menu == "false")
                        code_danh_muc = code_danh_muc + "";
                    else
                        code_danh_muc = code_danh_muc + menu + ",";
                }
                tin_tuc.Anh_dai_dien = frm["Thumbnail_Input"];
                tin_tuc.Slug_vn = l.ConvertVNtoEN(frm["slug_post"]);
                tin_tuc.Ten_vn = frm["title_post"];
                tin_tuc.Noi_dung_vn = frm["editor_post_main"];
                tin_tuc.Code = code_danh_muc;
                tin_tuc.Mo_ta_vn = frm["txt_mota"];
                tin_tuc.Mo_ta_en = frm["txt_mota"];
                string nguoi_tao = "";
                if (Session["TaiKhoan"] != null)
                    nguoi_tao = Session["TaiKhoan"].ToString();
                tin_tuc.Loai_tin = 0;
                tin_tuc.Nguoi_tao = nguoi_tao;
                // The creation date comes back from the form, so the original date is kept only if
                // txt_ngaytao is posted. A missing or unparsable value makes DateTime.Parse throw.
                tin_tuc.Ngay_tao = DateTime.Parse(frm["txt_ngaytao"]);
                tin_tuc.Tinh_trang_xoa = false;
                tin_tuc.Luu_tam = Luu_tam;
                // UpdateModel then binds request values whose keys match Tin_Tuc properties onto
                // the entity. Such posted fields override the assignments above, and a binding
                // failure throws.
                UpdateModel(tin_tuc);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Tin_Tuc");
            }
            // On invalid model state, falls back to the GET Edit, which reloads the stored record
            // and its album.
            return Edit(id);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Soft-deletes every selected record by setting Tinh_trang_xoa, so rows stay in the table
        /// but drop out of all listings. A null selection only redirects.
        /// </summary>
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
                    // Single throws when the id matches no row or more than one.
                    Tin_Tuc Delete = _DBContext.Tin_Tucs.Single(s => s.ID == id);
                    Delete.Tinh_trang_xoa = true;

                    UpdateModel(Delete);
                }
                // One SaveChanges after the loop commits all the flags together.
                _DBContext.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        #endregion

        #region Save Data Sanpham_Liên Quan

        /// <summary>
        /// Links product IDSPLQ to ID as a related item with PhanLoai 2, unless a non-deleted link
        /// with the same pair already exists. It then returns the refreshed table of links.
        /// AccessResponse is "Error" for a duplicate and "Success" after an insert. The table is
        /// rebuilt in both cases.
        /// </summary>
        [HttpPost]
        public ActionResult Add_SanPham_LienQuan(int ID, int IDSPLQ)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var sanphamlienquan = new San_Pham_Lien_Quan();
            string html = "";
            string status = "";
            sanphamlienquan.ID_San_Pham = ID;
            sanphamlienquan.ID_Lien_Quan = IDSPLQ;

            // The duplicate check ignores PhanLoai, so a live link of any type for the same pair
            // blocks the insert.
            var SP_LQ = _DBContext.San_Pham_Lien_Quans.Where(sp => sp.Tinh_trang_xoa == false && sp.ID_San_Pham == ID && sp.ID_Lien_Quan == IDSPLQ).ToList();
            if (SP_LQ.Count() > 0)
            {
                status = "Error";
            }
            else
            {
                string nguoi_tao = "";
                if (Session["TaiKhoan"] != null)
                    nguoi_tao = Session["TaiKhoan"].ToString();

                sanphamlienquan.PhanLoai = 2;
                sanphamlienquan.Nguoi_tao = nguoi_tao;
                sanphamlienquan.Ngay_tao = DateTime.Now;
                sanphamlienquan.Tinh_trang_xoa = false;
                _DBContext.San_Pham_Lien_Quans.Add(sanphamlienquan);
                _DBContext.SaveChanges();
                status = "Success";
            }


            //Lay list hien thi
            var ListData = _DBContext.San_Pham_Lien_Quans.Where(dm => dm.Tinh_trang_xoa == false && dm.ID_San_Pham == ID && dm.PhanLoai == 2).OrderByDescending(dm => dm.Ngay_tao).ToList();
            foreach (var item in ListData)
            {
                // Links whose product is missing or soft-deleted are skipped, so they never appear
                // in the table.
                var sp_lq = _DBContext.San_Phams.Where(sp => sp.Tinh_trang_xoa == false && sp.ID == item.ID_Lien_Quan).FirstOrDefault();
                if (sp_lq == null)
                {
                    continue;
                }

                html += @"<tr>";
                html += "<td class=\"center\">";
                html += "<img width=\"80\" src=\"" + sp_lq.Anh_dai_dien + "\" /></td>";
                html += @"<td class=""center"">" + HttpUtility.HtmlEncode(sp_lq.Ten) + "</td>";
                // The "0,000" pattern groups thousands and pads to at least four digits. Under
                // en-US, 1500000 shows as "1,500,000" and 5 as "0,005".
                html += @"<td class=""center"">" + String.Format("{0:0,000}", sp_lq.Don_gia) + "</td>";
                // data-id is the link row's ID. Delete_SanPham_LienQuan expects this value.
                html += @"<td class=""center""><a class=""splq-delete click_delete"" data-id=""" + item.ID + @""">Delete</a></td>";
                html += " </tr>";
            }
            var content = new
            {
                DataResponse = html,
                AccessResponse = status
            };
            return Json(content);
        }
        #endregion

        #region Delete Sản phẩm liên quan
        /// <summary>
        /// Soft-deletes one related-product link, then returns the remaining PhanLoai 2 links for
        /// the same product as table rows. The product id comes from the deleted row itself.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_SanPham_LienQuan(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var strMes = "";
            var html = "";
            // First throws when no link has this id.
            var obj = _DBContext.San_Pham_Lien_Quans.Where(o => o.ID == id).First();
            try
            {
                obj.Tinh_trang_xoa = true;
                UpdateModel(obj);
                _DBContext.SaveChanges();
                strMes = "Success";
            }
            catch (Exception)
            {

                strMes = "Error";
                // The exception is rethrown, so the JSON below is built only after a successful
                // save.
                throw;
            }

            //Lay list hien thi
            var ListData = _DBContext.San_Pham_Lien_Quans.Where(dm => dm.Tinh_trang_xoa == false && dm.ID_San_Pham == obj.ID_San_Pham && dm.PhanLoai == 2).OrderByDescending(dm => dm.Ngay_tao).ToList();
            foreach (var item in ListData)
            {
                var sp_lq = _DBContext.San_Phams.Where(sp => sp.Tinh_trang_xoa == false && sp.ID == item.ID_Lien_Quan).FirstOrDefault();
                if (sp_lq == null)
                {
                    continue;
                }

                html += @"<tr>";
                html += "<td class=\"center\">";
                html += "<img width=\"80\" src=\"" + sp_lq.Anh_dai_dien + "\" /></td>";
                html += @"<td class=""center"">" + HttpUtility.HtmlEncode(sp_lq.Ten) + "</td>";
                html += @"<td class=""center"">" + String.Format("{0:0,000}", sp_lq.Don_gia) + "</td>";
                html += @"<td class=""center""><a href=""javascript:void(0)"" class=""splq-delete click_delete"" data-id=""" + item.ID + @""">Delete</a></td>";
                html += " </tr>";
            }
            var result = new
            {
                DataResponse = html,
                AccessResponse = strMes
            };
            return Json(result);
        }
        #endregion

        #region Save Data Album Lookbook
        
        /// <summary>
        /// Shows the upload page for one record's album. It needs an existing record, since its ID
        /// and Ten_vn are read from the result.
        /// </summary>
        public ActionResult Upload_Album_Lookbook(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            Tin_Tuc tintuc = _DBContext.Tin_Tucs.Where(i => i.ID == id).FirstOrDefault();
            ViewBag.id = tintuc.ID;
            ViewBag.ten = tintuc.Ten_vn;
            return View();
        }

        /// <summary>
        /// Saves each posted image file into a folder named after the record id and adds one
        /// Upload_Image_Lookbook row per file. It answers with JSON describing the first saved
        /// file. Any exception is appended to Content\log\logErrors.txt, and the response becomes
        /// an empty body with status 500.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public ActionResult Upload_Album_Lookbook(int id, FormCollection collection)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            string idmember = "";
            if (Session["TaiKhoan"] != null)
            {
                idmember = Session["TaiKhoan"].ToString(); // id thanh vien la nguoi upload
            }
            List<Upload_Image_Lookbook> resultFiles = new List<Upload_Image_Lookbook>();
            try
            {
                Upload_Image_Lookbook obj_file_up = new Upload_Image_Lookbook();
                string photoPath = Server.MapPath("~/File/Manager/Lookbook/" + id + "/");
                // Both branches handle the files the same way. The only difference is that the
                // folder is created first when it does not exist.
                if (Directory.Exists(photoPath) == false)
                {
                    Directory.CreateDirectory(photoPath);

                    foreach (string file in Request.Files)
                    {
                        HttpPostedFileBase hpfb = Request.Files[file];
                        // Files that are empty or rejected by La_File_Anh are skipped.
                        if (hpfb != null && hpfb.ContentLength > 0 && l.La_File_Anh(hpfb.FileName))
                        {
                            string folderPath = Server.MapPath("~/File/Manager/Lookbook/" + id + "/");

                            string tenfile = Path.GetFileNameWithoutExtension(Path.GetFileName(hpfb.FileName));
                            // The stored name joins the date (12-hour hh format), the uploader-id
                            // length plus the byte count, the tick count, and the original
                            // extension. For example, member "12" and a 2048-byte JPEG give a
                            // middle part of 2050.
                            double byte_leng = idmember.Length;
                            byte_leng = byte_leng + hpfb.ContentLength;

                            string strDateTime = DateTime.Now.ToString("ddMMyyyyhhmmss");
                            string strTicks = DateTime.Now.Ticks.ToString();
                            string Extension = Path.GetExtension(Path.GetFileName(hpfb.FileName));
                            string physicalPath = Server.MapPath("~/File/Manager/Lookbook/" + id + "/" + strDateTime + "_" + byte_leng + "_" + strTicks + Extension);
                            // physicalPath is already an absolute mapped path, so Path.Combine
                            // returns it unchanged.
                            string path = Path.Combine(folderPath, physicalPath);
                            hpfb.SaveAs(path);

                            obj_file_up.NAME = tenfile;
                            // Stored without a leading slash. Edit and Delete_Album_Lookbook add
                            // the slash when they build URLs or paths.
                            string tenfile_main = "File/Manager/Lookbook/" + id + "/" + strDateTime + "_" + byte_leng + "_" + strTicks + Extension;
                            obj_file_up.All_File = tenfile_main;
                            // Picks the largest unit the size exceeds. For example, 3145728 bytes
                            // gives "3 MB". Files of 1024 bytes or less get no SIZE value.
                            if (hpfb.ContentLength > (1024 * 1024 * 1024))
                            {
                                float fgb = hpfb.ContentLength / 1073741824f;
                                obj_file_up.SIZE = fgb.ToString() + " GB";
                            }
                            else if (hpfb.ContentLength > (1024 * 1024))
                            {
                                float fmb = hpfb.ContentLength / 1048576f;
                                obj_file_up.SIZE = fmb.ToString() + " MB";
                            }
                            else if (hpfb.ContentLength > 1024)
                            {
                                float fkb = hpfb.ContentLength / 1024f;
                                obj_file_up.SIZE = fkb.ToString() + " KB";
                            }
                            obj_file_up.ID_ForeignKey_Tin_Tuc = id;
                            obj_file_up.TYPE = hpfb.ContentType;
                            // The session value must be an integer string. Otherwise int.Parse
                            // throws and the catch below handles it.
                            obj_file_up.Member_Upload = int.Parse(idmember);
                            _DBContext.Upload_Image_Lookbooks.Add(obj_file_up);
                            _DBContext.SaveChanges();

                            resultFiles.Add(new Upload_Image_Lookbook()
                            {
                                NAME = hpfb.FileName,
                                SIZE = hpfb.ContentLength.ToString(),
                                TYPE = hpfb.ContentType
                            });
                        }
                    }
                }
                else
                {
                    foreach (string file in Request.Files)
                    {
                        HttpPostedFileBase hpfb = Request.Files[file];
                        if (hpfb != null && hpfb.ContentLength > 0 && l.La_File_Anh(hpfb.FileName))
                        {
                            string folderPath = Server.MapPath("~/File/Manager/Lookbook/" + id + "/");

                            string tenfile = Path.GetFileNameWithoutExtension(Path.GetFileName(hpfb.FileName));
                            double byte_leng = idmember.Length;
                            byte_leng = byte_leng + hpfb.ContentLength;

                            string strDateTime = DateTime.Now.ToString("ddMMyyyyhhmmss");
                            string strTicks = DateTime.Now.Ticks.ToString();
                            string Extension = Path.GetExtension(Path.GetFileName(hpfb.FileName));
                            string physicalPath = Server.MapPath("~/File/Manager/Lookbook/" + id + "/" + strDateTime + "_" + byte_leng + "_" + strTicks + Extension);
                            string path = Path.Combine(folderPath, physicalPath);
                            hpfb.SaveAs(path);

                            obj_file_up.NAME = tenfile;
                            string tenfile_main = "File/Manager/Lookbook/" + id + "/" + strDateTime + "_" + byte_leng + "_" + strTicks + Extension;
                            obj_file_up.All_File = tenfile_main;
                            if (hpfb.ContentLength > (1024 * 1024 * 1024))
                            {
                                float fgb = hpfb.ContentLength / 1073741824f;
                                obj_file_up.SIZE = fgb.ToString() + " GB";
                            }
                            else if (hpfb.ContentLength > (1024 * 1024))
                            {
                                float fmb = hpfb.ContentLength / 1048576f;
                                obj_file_up.SIZE = fmb.ToString() + " MB";
                            }
                            else if (hpfb.ContentLength > 1024)
                            {
                                float fkb = hpfb.ContentLength / 1024f;
                                obj_file_up.SIZE = fkb.ToString() + " KB";
                            }
                            obj_file_up.ID_ForeignKey_Tin_Tuc = id;
                            obj_file_up.TYPE = hpfb.ContentType;
                            obj_file_up.Member_Upload = int.Parse(idmember);
                            _DBContext.Upload_Image_Lookbooks.Add(obj_file_up);
                            _DBContext.SaveChanges();

                            resultFiles.Add(new Upload_Image_Lookbook()
                            {
                                NAME = hpfb.FileName,
                                SIZE = hpfb.ContentLength.ToString(),
                                TYPE = hpfb.ContentType
                            });
                        }
                    }
                }
                // With no accepted file, resultFiles[0] throws and the request ends in the logged
                // 500 path.
                return Content("{\"name\":\"" + resultFiles[0].NAME + "\",\"type\":\"" + resultFiles[0].TYPE + "\",\"size\":\"" + resultFiles[0].SIZE + "\"}", "application/json");
            }
            catch (Exception e)
            {
                // Appends one line with the time, message and inner exception to a log under the
                // application base directory.
                String path = AppDomain.CurrentDomain.BaseDirectory + "Content\\log\\logErrors.txt";
                StreamWriter sw = new StreamWriter(path, true);
                sw.WriteLine(DateTime.Now.ToString() + " " + e.Message + " " + e.InnerException);
                sw.Close();
                Response.StatusCode = 500;
            }
            return Content("", "application/json");
        }
        #endregion

        #region Xoa album hinh lookbook
        /// <summary>
        /// Removes one album image: it deletes the file on disk if present, then deletes the
        /// database row for good (not a soft delete). The JSON returns the Edit URL with isValid
        /// false.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_Album_Lookbook(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws when no upload row has this ID_Upload_File.
            var obj = _DBContext.Upload_Image_Lookbooks.Where(o => o.ID_Upload_File == id).First();
            if (ModelState.IsValid)
            {
                // Maps the stored relative path (as written by Upload_Album_Lookbook) back to a
                // physical file.
                string appPath = Request.MapPath('/' + obj.All_File);

                if (System.IO.File.Exists(appPath))
                {
                    System.IO.File.Delete(appPath);
                }
                _DBContext.Upload_Image_Lookbooks.Remove(obj);
                _DBContext.SaveChanges();
                UpdateModel(obj);
                return Json(new { success = Url.Action("Edit", "Manager_Tin_Tuc"), isValid = false });
            }
            return Json("Xoá Dữ Liệu!");
        }
        #endregion

        /// <summary>
        /// Disposes the shared context when MVC releases the controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
