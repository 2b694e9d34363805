/*
 * Runs the admin screens and AJAX endpoints for products: listing, searching, creating, editing
 * and soft-deleting products, plus their colours, per-colour image albums and related-product
 * links, and it also builds storefront quick-view HTML. All actions share one SystemDBContext for
 * the controller's lifetime, and Dispose releases it. Admin actions first check
 * Session["TaiKhoan"] and redirect to Admin/Login when it is null; List_Sanpham, Search,
 * Detail_Products and View_Color do not check. Create makes a GUID-named folder and stores its
 * name on the product; the album upload later gets that name back from the form and saves images
 * under Album/<colour code> inside it. Deletes only set Tinh_trang_xoa, and the listing queries
 * filter on that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using System.IO;
using PagedList;
using System.Security.AccessControl;
using System.Security.Principal;
using Project_Website.Helper;

namespace Project_Website.Controllers
{
    /// <summary>
    /// Most actions return HTML fragments built by string concatenation, which the client inserts
    /// into the page, rather than rendering partial views.
    /// </summary>
    public class Manager_San_PhamController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by every query and SaveChanges in a request
        /// and disposed in Dispose.
        /// </summary>
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        /// <summary>
        /// Opens its own ADO.NET connection with the "SystemDBContext" connection string instead of
        /// using the EF context, and returns the highest Code in San_Phams. When the table has no
        /// rows, ExecuteScalar yields null and the method returns null.
        /// </summary>
        public string GetLastID()
        {
            using System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["SystemDBContext"].ConnectionString);
            con.Open();
            using System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("select top 1 Code from San_Phams order by Code desc", con);
            // The ORDER BY sorts strings, so "highest" means highest by text order; this matches
            // numeric order only while all codes share the same prefix and zero-padded width.
            return (string)cmd.ExecuteScalar();
        }
        /// <summary>
        /// Increments the number after the prefix and keeps its zero-padded width. For example,
        /// lastID "SP00042" with prefix "SP" strips to "00042", which gives 42 + 1 = 43 and len =
        /// 5; the loop stops at i = 2 because 43 &lt; 100, adds 5 - 2 = 3 zeros and returns
        /// "SP00043".
        /// </summary>
        public string NextID(string lastID, string prefixID)
        {
            // Null or empty means no previous code, so numbering starts at 1 with a five-digit
            // width.
            if (lastID == "" || lastID == null)
            {
                return prefixID + "00001";
            }
            else
            {
                // Remove drops the first prefix.Length characters without checking that they match
                // the prefix. int.Parse throws FormatException if what remains is not all digits.
                int next = int.Parse(lastID.Remove(0, prefixID.Length)) + 1;
                int len = lastID.Length - prefixID.Length;
                string zero = "";
                for (int i = 1; i <= len; i++)
                {
                    // Finds the smallest i with next < 10^i, which is the digit count of next. The
                    // padding is then len - i zeros.
                    if (next < Math.Pow(10, i))
                    {
                        for (int j = 1; j <= len - i; j++)
                        {
                            zero = zero + "0";
                        }
                        return prefixID + zero + next.ToString();
                    }
                }
                // Reached only when next has more digits than the old width. For example,
                // "SP99999" gives 100000, and the result "SP100000" is one character wider.
                return prefixID + next;
            }
        }
        /// <summary>
        /// Combines the two helpers: it reads the current top code and returns the next "SP" code.
        /// </summary>
        public String Tao_Ma_SP()
        {
            string lastID = GetLastID();
            string nextID = NextID(lastID, "SP");
            return nextID;

        }

        /// <summary>
        /// Returns the non-deleted products as a SelectList serialised to JSON, with ID as the
        /// value and Ten as the text. AllowGet lets a plain GET fetch it.
        /// </summary>
        public JsonResult List_Sanpham()
        {
            var list_sp = _DBContext.San_Phams.Where(k => k.Tinh_trang_xoa == false);

            return Json(new SelectList(list_sp.ToArray(), "ID", "Ten"), JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult Search(string title)
        {
            // String Contains becomes a SQL LIKE match on Ten. Results come newest first by
            // Ngay_tao, and deleted products are excluded.
            var dt = _DBContext.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.Ten.Contains(title)).OrderByDescending(i => i.Ngay_tao).ToList();

            // The reply carries a whole thead/tbody fragment, so the header columns here must stay
            // in step with the cells added per row below.
            string table = "";

            table += "<thead>";
            table += " <tr>";
            table += "<th><input type=\"checkbox\" id=\"select_all\" /></th>";
            table += "<th width=\"80\">Featured Image</th>";
            table += "<th>Title</th>";
            table += "<th>Price</th>";
            table += "<th>Categories</th>";
            table += "<th>Quantity</th>";
            table += "</tr>";
            table += "</thead>";
            table += "<tbody>";

            foreach (var item in dt)
            {
                // Draft products get the row class save_draft; all other rows get an empty class
                // attribute.
                string Luu_tam = "";

                if (item.Luu_tam == true)
                {
                    Luu_tam = "save_draft";
                }

                table += "<tr class=\"" + Luu_tam + "\">";
                table += "<td class=\"checkbox_item\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item.ID + "\"/></td>";
                // Both the image and the title link to the Edit action for the row's ID. The image
                // URL is Setting.Name_Website() followed directly by Anh_dai_dien.
                table += "<td class=\"center\"><a href=\"" + Url.Action("Edit", "Manager_San_Pham", new { id = (item.ID) }) + "\"><img width=\"80\" src=\"" + Setting.Name_Website() + item.Anh_dai_dien + "\" /></a></td>";
                table += "<td class=\"center\" style=\"text-align:left\"><a href=\"" + Url.Action("Edit", "Manager_San_Pham", new { id = (item.ID) }) + "\">" + HttpUtility.HtmlEncode(item.Ten) + "</a></td>";
                // The three price conditions are tested independently. Tinh_trang_hang 1 with
                // price 0 gives "Contact us", status 2 gives "Out of stock", and any positive
                // price adds a formatted price cell. Status 2 with price 5000 therefore adds two
                // cells.
                if (item.Tinh_trang_hang == 1 && item.Don_gia == 0)
                {
                    table += "<td class=\"center\">Contact us</td>";
                }
                if (item.Tinh_trang_hang == 2)
                {
                    table += "<td class=\"center\">Out of stock</td>";
                }
                if (item.Don_gia > 0)
                {
                    // "{0:0,000}" adds group separators under the current culture. For example,
                    // 1500000 becomes "1,500,000" where the separator is a comma.
                    table += "<td class=\"center\">" + string.Format("{0:0,000}", item.Don_gia) + "</td>";
                }
                // The string returned by Menu.Menu_SanPham for the product ID is placed into the
                // Categories cell unchanged.
                table += "<td class=\"center\">" + Menu.Menu_SanPham(item.ID) + "</td>";
                table += "<td class=\"center\">" + item.So_luong + "</td>";
                table += "</tr>";
            }
            table += "</tbody>";
            var json = new
            {
                table = table,
                status = "Cập nhập"
            };
            // Json without AllowGet only answers non-GET requests, which fits this POST-only
            // action.
            return Json(json);
        }
        /// <summary>
        /// All non-deleted products are loaded into memory by ToList, and ToPagedList then slices
        /// them. A null page means page 1, and page 3 at 10 per page shows items 21 to 30.
        /// </summary>
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
                return RedirectToAction("Login", "Admin");
            var list_sp = _DBContext.San_Phams.Where(i => i.Tinh_trang_xoa == false).OrderByDescending(i => i.Ngay_tao).ToList();
            int pageSize = 10;
            int pageNumber = (page ?? 1);

            return View(list_sp.ToPagedList(pageNumber, pageSize));
        }

        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

            // The menu and size HTML are built by Menu helpers. Where Edit passes the product's
            // ID, this passes 0 because the product does not exist yet.
            ViewBag.hienthi_menu = Menu.Create_SanPham(0, 1);

            ViewBag.hienthi_editsize = Menu.Size_SanPham(0, 0, false);

            return View();
        }


        /// <summary>
        /// ValidateInput(false) turns off request validation, so fields containing HTML, such as
        /// editor_post_main, reach the action.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(San_Pham san_pham, FormCollection frm, IEnumerable<string> select_item, bool Luu_tam, IEnumerable<string> txt_size)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // Format "N" gives 32 hex digits with no dashes. The folder is created before model
            // validation, so it exists even when the post is rejected.
            string folder = (Guid.NewGuid().ToString("N"));

            string folderPath = Server.MapPath("~/File/Manager/Shop/" + folder + "/");
            //Tạo Thư Mục File chứa ảnh bài viết
            if (!Directory.Exists(folderPath))
            {

                Directory.CreateDirectory(folderPath);

            }

            // When validation fails, nothing is saved and the GET Create result is returned.
            if (ModelState.IsValid)
            {
                // Each checkbox may post a "false" entry. Those are skipped and the rest are
                // joined with a trailing comma, so ["3","false","7"] becomes "3,7,". A null
                // select_item makes the foreach throw NullReferenceException.
                string code_danh_muc = "";
                foreach (var item in select_item)
                {
                    if (item == "false")
                    {
                        code_danh_muc = code_danh_muc + "";
                    }
                    else
                    {
                        code_danh_muc = code_danh_muc + item + ",";
                    }
                }
                // Sizes are joined the same way, so ["S","false","M"] becomes "S,M,". A null
                // txt_size throws here too.
                string txt_sizeup = "";
                foreach (var item in txt_size)
                {
                    if (item == "false")
                    {
                        txt_sizeup = txt_sizeup + "";
                    }
                    else
                    {
                        txt_sizeup = txt_sizeup + item + ",";
                    }
                }


                // Code receives the joined checkbox selection string built above.
                san_pham.Code = code_danh_muc;
                san_pham.Anh_dai_dien = frm["Thumbnail_Input"];
                // The slug comes from the title through l.ConvertVNtoEN, while the raw title goes
                // into Ten.
                san_pham.Slug = l.ConvertVNtoEN(frm["title_post"]);
                san_pham.Ten = frm["title_post"];
                san_pham.Noi_dung = frm["editor_post_main"];
                san_pham.Size = txt_sizeup;
                // Each int.Parse throws on a missing, empty or non-numeric field. Nothing here
                // catches it, so the whole request fails before SaveChanges.
                san_pham.Don_gia = int.Parse(frm["txt_giasp"]);
                san_pham.So_luong = int.Parse(frm["txt_soluong"]);
                san_pham.Gia_khuyen_mai = int.Parse(frm["txt_giakhuyenmai"]);
                san_pham.Tinh_trang_hang = int.Parse(frm["select_tinhtrang"]);
                san_pham.Folder = folder;

                // The session was already confirmed non-null at the top, so SessionUser always
                // receives the session value's string form here.
                string SessionUser = "";
                if (Session["TaiKhoan"] != null)
                {
                    SessionUser = Session["TaiKhoan"].ToString();
                }
                san_pham.Nguoi_tao = SessionUser;
                san_pham.Ngay_tao = System.DateTime.Now;
                san_pham.Tinh_trang_xoa = false;
                san_pham.Luu_tam = Luu_tam;
                // The redirect reads san_pham.ID after SaveChanges, so the save must complete
                // first for the new row's ID to be available.
                _DBContext.San_Phams.Add(san_pham);
                _DBContext.SaveChanges();

                return RedirectToAction("Edit", "Manager_San_Pham", new { id = (san_pham.ID) });
            }
            // Calls the GET action directly, which rebuilds the ViewBag menus and returns the
            // empty Create view.
            return Create();
        }

        /// <summary>
        /// Find looks up by primary key and ignores Tinh_trang_xoa, so soft-deleted products still
        /// open here. The default id 0 gives 404 unless a row with key 0 exists.
        /// </summary>
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var dt = _DBContext.San_Phams.Find(id);
            if (dt == null)
            {
                return HttpNotFound();
            }

            // Only the non-deleted colours whose ID_ForeignKey_SanPham is this product's ID are
            // listed.
            var list_mau = _DBContext.Mau_San_Phams.Where(color => color.Tinh_trang_xoa == false && color.ID_ForeignKey_SanPham == id).ToList();

            ViewBag.hienthi_menu = Menu.Edit_Menu_SanPham(0, 1, dt.ID);

            string mausp_item = "";

            // Each colour row shows a swatch coloured with "#" plus Ma_mau, a link to the album
            // upload page carrying both product and colour IDs, and the colour's thumbnails.
            foreach (var item_color in list_mau)
            {
                mausp_item += "<tr>";
                mausp_item += "<td class=\"center\"><span style=\"background:#" + item_color.Ma_mau + ";display: block;width: 50px;height: 23px;\"></td>";
                mausp_item += "<td class=\"center\"><a href=\"/Manager_San_Pham/Upload_Album_San_Pham?ID_SanPham=" + id + "&ID_Mau=" + item_color.ID + "\">" + item_color.Ten_mau + "</a></td>";
                mausp_item += "<td class=\"center\">";
                mausp_item += "<ul class=\"list_colorsp\">";
                // Image rows are matched by their ID_ForeignKey_SanPham against the colour's ID,
                // not the product's. The same key is used in View_Color and Detail_Products. This
                // runs one query per colour.
                var list_detail = _DBContext.Upload_Image_San_Phams.Where(ac => ac.ID_ForeignKey_SanPham == item_color.ID).ToList();
                foreach (var item in list_detail)
                {
                    // The delete anchor's id attribute holds the image's ID_Upload_File, which is
                    // the id that Delete_Album_San_Pham takes.
                    mausp_item += "<li><a class=\"fancybox-thumbs\" data-fancybox-group=\"thumb-" + item_color.Ma_mau + "\" href=\"/" + item.All_File + "\"><img src=\"/" + item.All_File + "\" width=\"50px\" /></a>" + "<a href=\"\" class=\"gallery-delete\" id=\"" + item.ID_Upload_File + "\">x</a>" + "</li>";
                }
                mausp_item += "</ul>";
                mausp_item += "</td>";
                mausp_item += "<td><a class=\"button_delete\" data-id=\"" + item_color.ID + "\">Delete</a></td>";
                mausp_item += "</tr>";
            }

            ViewBag.hienthi_mausp = mausp_item;

            // The same size helper as Create is used, but with the real product id so the existing
            // sizes can be shown.
            ViewBag.hienthi_editsize = Menu.Size_SanPham(0, id, false);

            return View(dt);

        }

        /// <summary>
        /// ValidateInput(false) again lets HTML editor content and other markup through to the
        /// action.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]

        public ActionResult Edit(int id, FormCollection frm, IEnumerable<string> select_item, bool Luu_tam, IEnumerable<string> txt_size)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

            // First throws InvalidOperationException when no product has this id, before any field
            // is read.
            var dt = _DBContext.San_Phams.First(o => o.ID == id);

            if (ModelState.IsValid)
            {
                // The checkbox and size joining below works exactly as in Create, and a null input
                // throws here too.
                string code_danh_muc = "";
                foreach (var item in select_item)
                {
                    if (item == "false")
                    {
                        code_danh_muc = code_danh_muc + "";
                    }
                    else
                    {
                        code_danh_muc = code_danh_muc + item + ",";
                    }
                }

                string txt_sizeup = "";
                foreach (var item in txt_size)
                {
                    if (item == "false")
                    {
                        txt_sizeup = txt_sizeup + "";
                    }
                    else
                    {
                        txt_sizeup = txt_sizeup + item + ",";
                    }
                }

                dt.Code = code_danh_muc;
                dt.Anh_dai_dien = frm["Thumbnail_Input"];
                // Unlike Create, the slug comes from the separate txt_slug field, so editing the
                // title does not change the slug.
                dt.Slug = l.ConvertVNtoEN(frm["txt_slug"]);
                dt.Ten = frm["title_post"];
                dt.Noi_dung = frm["editor_post_main"];
                dt.Size = txt_sizeup;
                dt.Don_gia = int.Parse(frm["txt_giasp"]);
                dt.So_luong = int.Parse(frm["txt_soluong"]);
                dt.Gia_khuyen_mai = int.Parse(frm["txt_giakhuyenmai"]);
                dt.Tinh_trang_hang = int.Parse(frm["select_tinhtrang"]);

                string SessionUser = "";
                if (Session["TaiKhoan"] != null)
                {
                    SessionUser = Session["TaiKhoan"].ToString();
                }
                // The editor goes into ID_update, and Nguoi_tao keeps the original creator.
                dt.ID_update = SessionUser;
                // Ngay_tao is replaced with the posted value, parsed under the current culture.
                // Index and Search sort by this field, so changing it moves the product in those
                // lists.
                dt.Ngay_tao = DateTime.Parse(frm["txt_ngaytao"]);
                dt.Tinh_trang_xoa = false;
                dt.Luu_tam = Luu_tam;
                // UpdateModel also binds any form values whose names match San_Pham properties
                // onto dt after the manual assignments, so such fields override them. It throws
                // InvalidOperationException when binding leaves the model invalid.
                UpdateModel(dt);
                _DBContext.SaveChanges();

                return RedirectToAction("Index", "Manager_San_Pham");
            }
            // On invalid input, the GET Edit result for the same id is returned, which rebuilds
            // the colour table and menus.
            return Edit(id);
        }

        public ActionResult Create_Color()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            return View();
        }

        /// <summary>
        /// Takes the colour name and hex code from the form and the owning product's ID from
        /// txt_input_idpost. Both outcomes redirect back to that product's Edit page.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create_Color(Mau_San_Pham mau_sp, FormCollection frm)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

            if (ModelState.IsValid)
            {
                mau_sp.Ten_mau = frm["txt_input_tenmau"];
                mau_sp.Ma_mau = frm["txt_input_mamau"];
                string SessionUser = "";
                if (Session["TaiKhoan"] != null)
                {
                    SessionUser = Session["TaiKhoan"].ToString();
                }
                mau_sp.ID_ForeignKey_SanPham = int.Parse(frm["txt_input_idpost"]);
                mau_sp.Nguoi_tao = SessionUser;
                mau_sp.Ngay_tao = System.DateTime.Now;
                mau_sp.Tinh_trang_xoa = false;

                _DBContext.Mau_San_Phams.Add(mau_sp);
                _DBContext.SaveChanges();
                return RedirectToAction("Edit", "Manager_San_Pham", new { id = int.Parse(frm["txt_input_idpost"]) });
            }
            // Redirects without saving. This int.Parse also throws if txt_input_idpost is missing.
            return RedirectToAction("Edit", "Manager_San_Pham", new { id = int.Parse(frm["txt_input_idpost"]) });
        }

        /// <summary>
        /// Soft-deletes one colour by setting Tinh_trang_xoa. Its images stay in the table and on
        /// disk but drop out of Edit, which lists only non-deleted colours.
        /// </summary>
        public ActionResult Delete_Color(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var dt = _DBContext.Mau_San_Phams.First(o => o.ID == id);
            dt.Tinh_trang_xoa = true;
            UpdateModel(dt);
            _DBContext.SaveChanges();
            return Json("Xoá thành công");
        }

        /// <summary>
        /// Fills the ViewBag with the colour's name and code and the product's id, name and folder,
        /// which the upload form posts back. A missing colour or product leaves FirstOrDefault
        /// null, and reading its fields then throws NullReferenceException.
        /// </summary>
        public ActionResult Upload_Album_San_Pham(int ID_Mau, int ID_SanPham)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

            ViewBag.id = ID_Mau;

            var mausp = _DBContext.Mau_San_Phams.Where(i => i.ID == ID_Mau).FirstOrDefault();

            ViewBag.ten_mau = mausp.Ten_mau;

            ViewBag.mamau = mausp.Ma_mau;

            var san_pham = _DBContext.San_Phams.Where(i => i.ID == ID_SanPham).FirstOrDefault();
            //Lưu ID bài viết
            ViewBag.id_sp = san_pham.ID;

            ViewBag.ten_sp = san_pham.Ten;

            ViewBag.folder = san_pham.Folder;
            return View();

        }

        /// <summary>
        /// txt_id is stored as ID_ForeignKey_SanPham on every saved image. The reply is JSON
        /// describing only the first accepted file.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Upload_Album_San_Pham(int txt_id, FormCollection collection)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            string SessionUser = "";
            if (Session["TaiKhoan"] != null)
            {
                SessionUser = Session["TaiKhoan"].ToString();
            }
            // r collects a name, size and type summary of each saved file, built only for the
            // response.
            var r = new List<Upload_Image_San_Pham>();

            try
            {
                Upload_Image_San_Pham image_group = new Upload_Image_San_Pham();

                string txt_code_folder = collection["txt_code_folder"];

                string txt_mamau = collection["txt_mamau"];

                // The target directory combines the posted folder name and colour code under the
                // Shop root.
                string checkpath = Server.MapPath("~/File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/");
                // GetFullPath resolves ".." segments before the prefix test. For example,
                // txt_code_folder "../../x" resolves outside File/Manager/Shop, and the action
                // returns empty JSON without saving anything.
                if (!IsInsideFolder(checkpath, Server.MapPath("~/File/Manager/Shop/")))
                {
                    return Content("", "application/json");
                }
                //Tạo Thư Mục File chứa ảnh bài viết
                if (!Directory.Exists(checkpath))
                {

                    Directory.CreateDirectory(checkpath);

                    foreach (string file in Request.Files)
                    {
                        var hpf = this.Request.Files[file];
                        // Empty uploads and files that fail l.La_File_Anh are skipped silently.
                        if (hpf != null && hpf.ContentLength > 0 && l.La_File_Anh(hpf.FileName))
                        {
                            var folderPath = Server.MapPath("~/File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/");

                            // Add upload hinh anh

                            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Path.GetFileName(hpf.FileName));
                            // The stored file name is date_total_ticks plus the original
                            // extension, where total is the session string's length plus the byte
                            // count. For example, session "12" and 20480 bytes give total 20482
                            // and a name like <date>_20482_<ticks>.jpg.
                            double total = SessionUser.Length;
                            // Lấy tổng độ dài của file và độ dài của file upload
                            total += hpf.ContentLength;
                            //Lưu lại tên theo ngày tháng
                            string date_bd = System.DateTime.Now.ToString("ddMMyyyyhhmmss");
                            //Ghi đường dẫn
                            string random = System.DateTime.Now.Ticks.ToString();

                            // Lưu trữ đuôi File
                            var extension = Path.GetExtension(Path.GetFileName(hpf.FileName));

                            // physicalPath is already absolute, and Path.Combine returns its
                            // second argument when that argument is rooted, so path equals
                            // physicalPath.
                            string physicalPath = Server.MapPath("~/File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/" + date_bd + "_" + total + "_" + random + extension);

                            // Ghi đè bằng đường dẫn vật lý và đường dẫn File
                            var path = Path.Combine(folderPath, physicalPath);
                            //Move to Physical Path
                            hpf.SaveAs(path);

                            image_group.NAME = fileNameWithoutExtension;
                            //Lưu đường dẫn vào CSDL
                            var path_file = "File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/" + date_bd + "_" + total + "_" + random + extension;

                            // All_File holds a site-relative path without a leading slash; readers
                            // add "/" or Setting.Name_Website() + "/" in front.
                            image_group.All_File = path_file;
                            // Sizes are labelled in binary units with the thresholds checked
                            // largest first. For example, 2,621,440 bytes is over 1,048,576,
                            // giving "2.5 MB". Files of 1024 bytes or less match no branch, and
                            // SIZE is not set by this code.
                            if ((hpf.ContentLength) > 1073741824)
                            {
                                float size = hpf.ContentLength / 1073741824f;
                                image_group.SIZE = size.ToString() + " GB";
                            }
                            else if ((hpf.ContentLength) > 1024 * 1024)
                            {
                                float size = hpf.ContentLength / 1048576f;
                                image_group.SIZE = size.ToString() + " MB";
                            }
                            else if ((hpf.ContentLength) > 1024)
                            {
                                float size = hpf.ContentLength / 1024f;
                                image_group.SIZE = size.ToString() + " KB";
                            }

                            image_group.ID_ForeignKey_SanPham = txt_id;

                            image_group.TYPE = hpf.ContentType;

                            // Member_Upload needs the session value to be numeric. Otherwise
                            // int.Parse throws, and the catch below answers with status 500.
                            image_group.Member_Upload = int.Parse(SessionUser);

                            _DBContext.Upload_Image_San_Phams.Add(image_group);
                            // Each accepted file is saved to the database right after it is
                            // written to disk, so files processed earlier stay stored if a later
                            // file fails.
                            _DBContext.SaveChanges();

                            r.Add(new Upload_Image_San_Pham()
                            {
                                NAME = hpf.FileName,
                                SIZE = hpf.ContentLength.ToString(),
                                TYPE = hpf.ContentType
                            });
                        }
                    }

                }
                else
                {
                    // Same per-file handling as above, used when the album directory already
                    // exists.
                    foreach (string file in Request.Files)
                    {
                        var hpf = this.Request.Files[file];
                        if (hpf != null && hpf.ContentLength > 0 && l.La_File_Anh(hpf.FileName))
                        {
                            var folderPath = Server.MapPath("~/File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/");

                            // Add upload hinh anh

                            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Path.GetFileName(hpf.FileName));
                            double total = SessionUser.Length;
                            // Lấy tổng độ dài của file và độ dài của file upload
                            total += hpf.ContentLength;
                            //Lưu lại tên theo ngày tháng
                            string date_bd = System.DateTime.Now.ToString("ddMMyyyyhhmmss");
                            //Ghi đường dẫn
                            string random = System.DateTime.Now.Ticks.ToString();

                            // Lưu trữ đuôi File
                            var extension = Path.GetExtension(Path.GetFileName(hpf.FileName));

                            string physicalPath = Server.MapPath("~/File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/" + date_bd + "_" + total + "_" + random + extension);

                            // Ghi đè bằng đường dẫn vật lý và đường dẫn File
                            var path = Path.Combine(folderPath, physicalPath);
                            //Move to Physical Path
                            hpf.SaveAs(path);

                            image_group.NAME = fileNameWithoutExtension;
                            //Lưu đường dẫn vào CSDL
                            var path_file = "File/Manager/Shop/" + txt_code_folder + "/Album/" + txt_mamau + "/" + date_bd + "_" + total + "_" + random + extension;

                            image_group.All_File = path_file;
                            if ((hpf.ContentLength) > 1073741824)
                            {
                                float size = hpf.ContentLength / 1073741824f;
                                image_group.SIZE = size.ToString() + " GB";
                            }
                            else if ((hpf.ContentLength) > 1024 * 1024)
                            {
                                float size = hpf.ContentLength / 1048576f;
                                image_group.SIZE = size.ToString() + " MB";
                            }
                            else if ((hpf.ContentLength) > 1024)
                            {
                                float size = hpf.ContentLength / 1024f;
                                image_group.SIZE = size.ToString() + " KB";
                            }

                            image_group.ID_ForeignKey_SanPham = txt_id;

                            image_group.TYPE = hpf.ContentType;

                            // As above, a non-numeric session value makes int.Parse throw and the
                            // catch returns status 500.
                            image_group.Member_Upload = int.Parse(SessionUser);

                            _DBContext.Upload_Image_San_Phams.Add(image_group);
                            _DBContext.SaveChanges();

                            r.Add(new Upload_Image_San_Pham()
                            {
                                NAME = hpf.FileName,
                                SIZE = hpf.ContentLength.ToString(),
                                TYPE = hpf.ContentType
                            });
                        }
                    }
                }
                // Only r[0] is reported. If no file was accepted, r is empty, and r[0] throws
                // ArgumentOutOfRangeException, which the catch turns into a logged 500 reply.
                return Content("{\"name\":\"" + r[0].NAME + "\",\"type\":\"" + r[0].TYPE + "\",\"size\":\"" + r[0].SIZE + "\"}", "application/json");
            }
            catch (Exception ex)
            {
                // Appends a timestamped line with the message and inner exception to
                // Content\log\logErrors.txt under the application base directory, then sets status
                // 500 and falls through to the empty JSON reply.
                string errorLogPath = System.AppDomain.CurrentDomain.BaseDirectory + "Content\\log\\logErrors.txt";

                StreamWriter SW;
                SW = new StreamWriter(errorLogPath, true);
                SW.WriteLine(System.DateTime.Now.ToString() + " " + ex.Message + " " + ex.InnerException);
                SW.Close();
                Response.StatusCode = 500;
            }
            return Content("", "application/json");
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath. A trailing separator is added to the base so
        /// that a sibling such as "ShopX" does not pass a prefix test for "Shop". The comparison
        /// ignores case.
        /// </summary>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            string fullBase = Path.GetFullPath(baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// First throws when no image has this ID_Upload_File. The file on disk is deleted only if
        /// it exists, and the row is removed either way.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_Album_San_Pham(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var dt = _DBContext.Upload_Image_San_Phams.First(o => o.ID_Upload_File == id);

            if (ModelState.IsValid)
            {
                //Xoa Image Server

                var fileName = Request.MapPath("/" + dt.All_File);
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);

                }

                // Xóa Database
                _DBContext.Upload_Image_San_Phams.Remove(dt);
                _DBContext.SaveChanges();
                UpdateModel(dt);

                // On success, the reply carries the Edit URL without an id and tt false. The other
                // branch returns a plain message string.
                return Json(new { kq = Url.Action("Edit", "Manager_San_Pham"), tt = false });
            }
            return Json("Xoá Dữ Liệu!");
        }

        /// <summary>
        /// Soft-deletes every checked product and saves once at the end. Single throws if an id
        /// matches no row or several, and then none of the earlier flag changes are saved. A null
        /// list just redirects to Index.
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
                    var Sp = _DBContext.San_Phams.Single(s => s.ID == id);
                    Sp.Tinh_trang_xoa = true;
                    UpdateModel(Sp);

                }
                _DBContext.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        // Create SanPham Lien Quan
        [HttpPost]
        public ActionResult Add_SanPham_LienQuan(int ID, int IDSPLQ)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            var newsp = new San_Pham_Lien_Quan();

            string id_return = "";

            string status = "";

            newsp.ID_San_Pham = ID;

            newsp.ID_Lien_Quan = IDSPLQ;

            var result_check = _DBContext.San_Pham_Lien_Quans.Where(sp => sp.Tinh_trang_xoa == false && sp.ID_San_Pham == ID && sp.ID_Lien_Quan == IDSPLQ).ToList();

            if (result_check.Count() > 0)
            {
                status = "Error";
            }
            else
            {
                string SessionUser = "";
                if (Session["TaiKhoan"] != null)
                {
                    SessionUser = Session["TaiKhoan"].ToString();
                }
                // The rebuilt list below filters on PhanLoai 1, so new links must carry that value
                // to show up in it.
                newsp.PhanLoai = 1;
                newsp.Nguoi_tao = SessionUser;
                newsp.Ngay_tao = System.DateTime.Now;
                newsp.Tinh_trang_xoa = false;

                _DBContext.San_Pham_Lien_Quans.Add(newsp);
                _DBContext.SaveChanges();
                status = "Success";
            }
            // Links are listed newest first, and any link whose related product is deleted or
            // missing is skipped by the continue below.
            var dt = _DBContext.San_Pham_Lien_Quans.Where(dm => dm.Tinh_trang_xoa == false && dm.ID_San_Pham == ID && dm.PhanLoai == 1).OrderByDescending(dm => dm.Ngay_tao).ToList();

            foreach (var item in dt)
            {
                var sp = _DBContext.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == item.ID_Lien_Quan).FirstOrDefault();
                if (sp == null)
                {
                    continue;
                }

                id_return += "<tr>";
                id_return += "<td class=\"center\">";
                // Anh_dai_dien is used as stored here, whereas Search prefixes it with
                // Setting.Name_Website().
                id_return += "<img width=\"80\" src=\"" + sp.Anh_dai_dien + "\" /></td>";
                id_return += "<td class=\"center\">" + HttpUtility.HtmlEncode(sp.Ten) + "</td>";
                id_return += "<td class=\"center\">" + string.Format("{0:0,000}", sp.Don_gia) + "</td>";
                id_return += "<td class=\"center\"><a class=\"splq-delete click_delete\" data-id=\"" + item.ID + "\">Delete</a></td>";
                id_return += " </tr>";
            }

            var result = new
            {
                Result = id_return,
                Status = status,
            };

            return Json(result);
        }

        /// <summary>
        /// Soft-deletes one related-product link, then returns the rebuilt list for the same owning
        /// product. First throws if no link has this id.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_SanPham_LienQuan(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

            string status = "";

            string id_return = "";

            var obj = _DBContext.San_Pham_Lien_Quans.First(o => o.ID == id);
            // A save failure is rethrown after status is set, so it reaches the client as a server
            // error instead of a JSON reply.
            try
            {
                obj.Tinh_trang_xoa = true;
                UpdateModel(obj);
                _DBContext.SaveChanges();
                status = "Success";
            }
            catch (Exception)
            {
                status = "Error";
                throw;
            }


            // obj.ID_San_Pham identifies the owning product, so the list matches the one
            // Add_SanPham_LienQuan returns.
            var dt = _DBContext.San_Pham_Lien_Quans.Where(dm => dm.Tinh_trang_xoa == false && dm.ID_San_Pham == obj.ID_San_Pham && dm.PhanLoai == 1).OrderByDescending(dm => dm.Ngay_tao).ToList();

            foreach (var item in dt)
            {
                var sp = _DBContext.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == item.ID_Lien_Quan).FirstOrDefault();
                if (sp == null)
                {
                    continue;
                }

                id_return += "<tr>";
                id_return += "<td class=\"center\">";
                id_return += "<img width=\"80\" src=\"" + sp.Anh_dai_dien + "\" /></td>";
                id_return += "<td class=\"center\">" + HttpUtility.HtmlEncode(sp.Ten) + "</td>";
                id_return += "<td class=\"center\">" + string.Format("{0:0,000}", sp.Don_gia) + "</td>";
                id_return += "<td class=\"center\"><a href=\"javascript:void(0)\" class=\"splq-delete click_delete\" data-id=\"" + item.ID + "\">Delete</a></td>";
                id_return += " </tr>";
            }
            var result = new
            {
                Result = id_return,
                Status = status,
            };

            return Json(result);

        }

        /// <summary>
        /// Builds quick-view HTML for one product: the first colour's images on the left, and on
        /// the right the name, price, quantity box, colour swatches, sizes, add-to-cart button,
        /// description and a full-details link. A deleted or missing product leaves san_pham null,
        /// and reading san_pham.Ten then throws.
        /// </summary>
        [HttpPost]
        public ActionResult Detail_Products(int id)
        {
            string html = "";

            var san_pham = _DBContext.San_Phams.Where(i => i.ID == id && i.Tinh_trang_xoa == false).FirstOrDefault();

            var list_color = _DBContext.Mau_San_Phams.Where(lc => lc.Tinh_trang_xoa == false && lc.ID_ForeignKey_SanPham == id).OrderBy(lc => lc.ID).ToList();


            // The first colour by ID picks the gallery. With no colours, id_mau_dau becomes 0,
            // which matches image rows only if some row has ID_ForeignKey_SanPham 0.
            var list_color_first = _DBContext.Mau_San_Phams.Where(lc => lc.Tinh_trang_xoa == false && lc.ID_ForeignKey_SanPham == id).OrderBy(lc => lc.ID).FirstOrDefault();


            int id_mau_dau = list_color_first == null ? 0 : list_color_first.ID;
            var img_sp = _DBContext.Upload_Image_San_Phams.Where(img => img.ID_ForeignKey_SanPham == id_mau_dau).OrderByDescending(img => img.ID_Upload_File).ToList();

            html += "<div class=\"quickview_modal\">";
            html += "<div class=\"left_quickview_modal\">";
            html += "<div class=\"first_product\">";
            // The main image is the newest upload for that colour. With no images, FirstOrDefault
            // yields null, which concatenates as empty, so src ends in "/?w=438&h=613&mode=crop".
            html += " <img  class =\"cloudzoom\" id =\"zoom1\" src = \"" + Setting.Name_Website() + "/" + img_sp.Select(img => img.All_File).FirstOrDefault() + "?w=438&h=613&mode=crop\"  data-cloudzoom =\"zoomImage: \'" + Setting.Name_Website() + "/" + (img_sp.Select(img => img.All_File).FirstOrDefault()) + "\',zoomPosition:'inside', zoomOffsetX:0 \"/>";
            html += "</div>";

            html += "<div id=\"product-gallery\" class=\"list_product\">";
            foreach (var item in img_sp)
            {
                // Each thumbnail uses w=50&h=70 query parameters for its own src and the 438 by
                // 613 parameters for the zoom image it points at.
                html += " <a href=\"" + Setting.Name_Website() + "/" + item.All_File + "\" class=\"thumb-link\"><img class=\"cloudzoom-gallery\"  src=\"" + Setting.Name_Website() + "/" + item.All_File + "?w=50&h=70&mode=crop\" data-cloudzoom='useZoom:\"#zoom1\",image:\"" + Setting.Name_Website() + "/" + item.All_File + "?w=438&h=613&mode=crop\"'></a>";
            }
            html += "</div>";
            html += "</div>";
            //Content in
            html += "<div class=\"right_view_product\">";
            html += "<h2>" + HttpUtility.HtmlEncode(san_pham.Ten) + "</h2>";
            // These price cases do not overlap: price 0 with status 2 means out of stock, price 0
            // with status 1 means contact, and a positive price is shown formatted. Price 0 with
            // any other status shows no price line.
            if (san_pham.Don_gia == 0 && san_pham.Tinh_trang_hang == 2)
            {
                html += "<span class=\"prince\">Out of stock</span>";
            }
            if (san_pham.Don_gia == 0 && san_pham.Tinh_trang_hang == 1)
            {
                html += "<span class=\"prince\">Price: Contact</span>";
            }
            if (san_pham.Don_gia > 0)
            {
                html += "<span class=\"prince\">Price: " + string.Format("{0:0,000}", san_pham.Don_gia) + "</span>";
            }

            html += "<hr></hr>";
            html += "<span class=\"status\" style=\"width:100%;\"><strong>Quantity:</strong>";
            html += "<input style=\"margin-left:10px\" type=\"text\" value=\"1\" id=\"txt_soluong\" name=\"txt_soluong\"></span>";
            // The colour list appears only when the first colour has a non-empty Ma_mau. Each
            // swatch passes its colour ID to Load_ViewCL, the same key that View_Color takes.
            if (list_color_first != null && list_color_first.Ma_mau != "")
            {
                // Check điều kiện Có màu sắc
                html += "<span class=\"color\" style=\"width:100%;float:left\">  <strong style=\"float: left; margin-right: 10px; line-height: 34px;\">Color:</strong>";
                html += "<ul class=\"list-color\">";
                foreach (var item in list_color)
                {
                    html += "<li><a onclick=\"return Load_ViewCL('" + item.ID + "');\" href=\"javascript:void(0)\" style=\"background:#" + item.Ma_mau + "\"></a></li>";
                }
                html += "</ul>";
                html += "</span>";

            }

            // Check điều kiện có size

            html += "<span class=\"status_size\" style=\"width:100%;float:left\"> <strong style=\"float: left; line-height: 34px; margin-right: 10px;\">Size:</strong>";

            html += "<ul class=\"list-size\">";

            // Sizes come from Menu.Size_SanPham with true as the third argument, where the admin
            // pages pass false.
            html += Menu.Size_SanPham(0, id, true);

            html += "</ul>";

            html += "</span>";

            // End Check size

            html += " <div class=\"clear\"></div><button onclick=\"return AddToCart('" + id + "');\" class=\"add_to_cart_single\">";
            html += "<i class=\"sprite-totecircle\"></i>";
            html += "<span></span>";
            html += "Add to Tote ";
            html += "</button>";

            html += "<div class=\"content_right_view_product\">";
            // Noi_dung is inserted without encoding because it holds the editor's HTML, which the
            // create and edit posts accept with ValidateInput(false).
            html += san_pham.Noi_dung;
            html += "</div>";
            //Kết thúc Thẻ
            html += "<div class=\"see_full\">";
            // The details URL is the site name, "/shop/", the string from
            // Menu.Menu_Catalog_SanPham for this product, and the slug.
            html += "<a href=\"" + Setting.Name_Website() + "/shop/" + Menu.Menu_Catalog_SanPham(id) + "/" + san_pham.Slug + "\">See Full Details</a>";
            html += "</div>";
            html += "</div>";
            html += " </div>";
            var json = new
            {
                html,
                status = "Cập nhập"
            };

            return Json(json);

        }

        /// <summary>
        /// ID is a colour ID. The reply reproduces Detail_Products' image block for that colour's
        /// uploads, newest first, so the client can swap the gallery without reloading the whole
        /// quick view.
        /// </summary>
        [HttpPost]
        public ActionResult View_Color(int ID)
        {
            string html = "";

            var img_sp = _DBContext.Upload_Image_San_Phams.Where(img => img.ID_ForeignKey_SanPham == ID).OrderByDescending(img => img.ID_Upload_File).ToList();

            html += "<div class=\"first_product\">";
            html += " <img  class =\"cloudzoom\" id =\"zoom1\" src = \"" + Setting.Name_Website() + "/" + img_sp.Select(img => img.All_File).FirstOrDefault() + "?w=438&h=613&mode=crop\"  data-cloudzoom =\"zoomImage: \'" + Setting.Name_Website() + "/" + (img_sp.Select(img => img.All_File).FirstOrDefault()) + "\',zoomPosition:'inside', zoomOffsetX:0 \"/>";
            html += "</div>";
            html += "<div id=\"product-gallery\" class=\"list_product\">";
            foreach (var item in img_sp)
            {
                html += " <a href=\"" + Setting.Name_Website() + "/" + item.All_File + "\" class=\"thumb-link\"><img class=\"cloudzoom-gallery\"  src=\"" + Setting.Name_Website() + "/" + item.All_File + "?w=50&h=70&mode=crop\" data-cloudzoom='useZoom:\"#zoom1\",image:\"" + Setting.Name_Website() + "/" + item.All_File + "?w=438&h=613&mode=crop\"'></a>";
            }
            html += "</div>";

            var json = new
            {
                html,
                status = "Cập nhập"
            };

            return Json(json);
        }

        /// <summary>
        /// Disposes the shared context only when disposing is true, then lets the base Controller
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
