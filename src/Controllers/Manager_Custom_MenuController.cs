/*
 * Runs an admin screen for Custom_Menu records, with actions to list, create, edit and soft-delete
 * them. Every action first checks that Session["TaiKhoan"] is set and otherwise redirects to
 * Admin/Login. Records are never removed: Delete sets Tinh_trang_xoa to true, and every query
 * keeps only rows where it is false. Index and the Edit GET each build an HTML tree up to three
 * levels deep, where Submenu holds the parent's ID and 0 marks a top-level entry, and pass it on
 * in ViewBag.hienthi_treemenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PagedList;
using System.Transactions;

using Project_Website.Models;

namespace Project_Website.Controllers
{
    public class Manager_Custom_MenuController : Controller
    {
        /// <summary>
        /// One context is shared by every action on this controller instance and is released in
        /// Dispose, so tracked entities live for a single request.
        /// </summary>
        private Models.SystemDBContext _DBContext = new Models.SystemDBContext();
        Models.Lib l = new Models.Lib();
        /// <summary>
        /// Builds dropdown items for non-deleted menus whose Vi_tri equals id, behind a preselected
        /// placeholder with Value "0". Zero is the same Submenu value that the tree treats as top
        /// level.
        /// </summary>
        public List<SelectListItem> Select_Custom_Menu(int id)
        {
            IQueryable<Custom_Menu> qr = _DBContext.Custom_Menus.Where(i => i.Tinh_trang_xoa == false && i.Vi_tri == id);
            List<SelectListItem> select_menu = new List<SelectListItem>();
            select_menu.Add(new SelectListItem
            {
                Text = "-- Chọn sub menu --",
                Value = "0",
                Selected = true
            });

            // Enumerating the IQueryable runs the query at this point, and items come in database
            // order because there is no OrderBy.
            foreach (Custom_Menu dt in qr)
            {
                select_menu.Add(new SelectListItem
                {
                    Text = dt.Ten,
                    Value = dt.ID.ToString()
                });
            }

            return select_menu;
        }

        /// <summary>
        /// Returns the same filter as Select_Custom_Menu as a JSON SelectList with Value taken from
        /// ID and Text from Ten, but with no placeholder entry. If nothing matches it returns an
        /// empty array. AllowGet is needed because MVC refuses to send JSON in answer to a GET
        /// otherwise.
        /// </summary>
        public JsonResult Laysubmenu_menu(int Id)
        {
            IQueryable<Custom_Menu> qr = _DBContext.Custom_Menus.Where(k => k.Vi_tri == Id && k.Tinh_trang_xoa == false);
            var obj = new SelectList(qr.ToArray(), "ID", "Ten"); //convert a list to selectlist 
            return Json(obj, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                List<SelectListItem> select_menu = Select_Custom_Menu(1);
                ViewBag.select_menu = select_menu;

                // Roots are entries whose Submenu is 0. Each level below is fetched with its own
                // query per parent, so a tree of N items issues about N+1 queries.
                List<Custom_Menu> menu = (from mn in _DBContext.Custom_Menus where mn.Tinh_trang_xoa == false && mn.Submenu == 0 select mn).ToList();
                var menu_return = "";
                menu_return += "<ul class=\"tree_menu\">";
                foreach (var item_menu in menu)
                {
                    // Ten is HTML-encoded before it goes into the markup, and the ID is numeric.
                    // The checkbox name select_item matches the parameter that Delete binds, so
                    // checked items post their IDs there.
                    menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_menu.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_menu.ID + "\"/>" + HttpUtility.HtmlEncode(item_menu.Ten) + "</a>";
                    //lấy submenu cấp 2
                    List<Custom_Menu> sub_menu = (from mn_sub in _DBContext.Custom_Menus where mn_sub.Tinh_trang_xoa == false && item_menu.ID == mn_sub.Submenu select mn_sub).ToList();

                    // The nested ul is written only when children exist, which keeps empty lists
                    // out of the tree.
                    if (sub_menu.Count > 0)
                    {
                        menu_return += "<ul class=\"tree_menu\">";
                        foreach (var item_sub in sub_menu)
                        {
                            menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_sub.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_sub.ID + "\"/>" + HttpUtility.HtmlEncode(item_sub.Ten) + "</a>";
                            //lấy submenu cấp 3
                            List<Custom_Menu> sub_menu_3 = (from mn_sub_3 in _DBContext.Custom_Menus where mn_sub_3.Tinh_trang_xoa == false && item_sub.ID == mn_sub_3.Submenu select mn_sub_3).ToList();
                            // The third level is the last one rendered, so entries whose parent
                            // sits at level 3 never appear in the tree.
                            if (sub_menu_3.Count > 0)
                            {
                                menu_return += "<ul class=\"tree_menu\">";
                                foreach (var item_sub_3 in sub_menu_3)
                                {
                                    // Level-3 items close their li right away because no deeper
                                    // level is built.
                                    menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_sub_3.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_sub_3.ID + "\"/>" + HttpUtility.HtmlEncode(item_sub_3.Ten) + "</a></li>";
                                }
                                menu_return += "</ul>";
                            }
                            menu_return += "</li>";
                        }
                        menu_return += "</ul>";
                    }
                    menu_return += "</li>";
                }
                menu_return += "</ul>";
                ViewBag.hienthi_treemenu = menu_return;

                // The paged list holds every non-deleted record at any level, separate from the
                // tree. All rows are loaded first and then paged in memory.
                List<Custom_Menu> custom_menu = (from i in _DBContext.Custom_Menus where i.Tinh_trang_xoa == false select i).ToList();

                int pagesize = 10;
                // A missing page means page 1; with 10 per page, page 3 shows records 21 to 30.
                int pageNumber = (page ?? 1);

                return View(custom_menu.ToPagedList(pageNumber, pagesize));
            }
        }

        // GET: /Manager_Custom_Menu/Create

        public ActionResult Create()
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                List<SelectListItem> select_menu = Select_Custom_Menu(1);
                ViewBag.select_menu = select_menu;
                return View();
            }
        }

        // POST: /Manager_Custom_Menu/Create

        [HttpPost, ValidateInput(false)]
        public ActionResult Create(Custom_Menu custom_menu, FormCollection frm, int select_vitrisubmenu, int select_loaimenu, int select_vitrimenu)
        {
            // The POST repeats the session check because it can be reached without going through
            // the GET form.
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            if (ModelState.IsValid)
            {

                // Name and link come from the raw form keys txt_input_ten and txt_input_link,
                // which replace whatever model binding put into these properties.
                custom_menu.Ten = frm["txt_input_ten"];
                custom_menu.Link = frm["txt_input_link"];
                custom_menu.Vi_tri = select_loaimenu;
                custom_menu.Style = select_vitrimenu;
                // Submenu takes the parent's ID, and 0 makes the entry a root in the tree.
                custom_menu.Submenu = select_vitrisubmenu;

                string ten_nguoi_tao = "";

                if (Session["TaiKhoan"] != null)
                {
                    ten_nguoi_tao = Session["TaiKhoan"].ToString();
                }
                custom_menu.Nguoi_tao = ten_nguoi_tao;
                custom_menu.Ngay_tao = DateTime.Now;
                // New rows start with the flag false so that every listing query includes them.
                custom_menu.Tinh_trang_xoa = false;

                _DBContext.Custom_Menus.Add(custom_menu);
                _DBContext.SaveChanges();
                return RedirectToAction("Index", "Manager_Custom_Menu");
            }
            // Calls the GET Create, which checks the session again and rebuilds
            // ViewBag.select_menu before it returns the form view.
            return Create();
        }

        // GET: /Manager_Custom_Menu/Edit/5
        public ActionResult Edit(int id = 0)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            else
            {
                // Find looks the record up by primary key; id defaults to 0 when the route gives
                // none.
                Custom_Menu custom_menu = _DBContext.Custom_Menus.Find(id);
                List<SelectListItem> select_menu = Select_Custom_Menu(1);
                ViewBag.select_menu = select_menu;

                // This tree building is the same as in Index, so a change to its markup or depth
                // must be made in both places.
                List<Custom_Menu> menu = (from mn in _DBContext.Custom_Menus where mn.Tinh_trang_xoa == false && mn.Submenu == 0 select mn).ToList();
                var menu_return = "";
                menu_return += "<ul class=\"tree_menu\">";
                foreach (var item_menu in menu)
                {
                    menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_menu.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_menu.ID + "\"/>" + HttpUtility.HtmlEncode(item_menu.Ten) + "</a>";
                    //lấy submenu cấp 2
                    List<Custom_Menu> sub_menu = (from mn_sub in _DBContext.Custom_Menus where mn_sub.Tinh_trang_xoa == false && item_menu.ID == mn_sub.Submenu select mn_sub).ToList();

                    if (sub_menu.Count > 0)
                    {
                        menu_return += "<ul class=\"tree_menu\">";
                        foreach (var item_sub in sub_menu)
                        {
                            menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_sub.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_sub.ID + "\"/>" + HttpUtility.HtmlEncode(item_sub.Ten) + "</a>";
                            //lấy submenu cấp 3
                            List<Custom_Menu> sub_menu_3 = (from mn_sub_3 in _DBContext.Custom_Menus where mn_sub_3.Tinh_trang_xoa == false && item_sub.ID == mn_sub_3.Submenu select mn_sub_3).ToList();
                            if (sub_menu_3.Count > 0)
                            {
                                menu_return += "<ul class=\"tree_menu\">";
                                foreach (var item_sub_3 in sub_menu_3)
                                {
                                    menu_return += "<li><a href=\"" + Url.Action("Edit", "Manager_Custom_Menu", new { id = item_sub_3.ID }) + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + item_sub_3.ID + "\"/>" + HttpUtility.HtmlEncode(item_sub_3.Ten) + "</a></li>";
                                }
                                menu_return += "</ul>";
                            }
                            menu_return += "</li>";
                        }
                        menu_return += "</ul>";
                    }
                    menu_return += "</li>";
                }
                menu_return += "</ul>";
                ViewBag.hienthi_treemenu = menu_return;

                return View(custom_menu);
            }
        }

        // POST: /Manager_Custom_Menu/Edit/5
        [ValidateInput(false), HttpPost]
        public ActionResult Edit(int id, FormCollection frm, int select_loaimenu, int select_vitrimenu, int select_vitrisubmenu)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // First throws if no record has this id, so an unknown id ends in an exception rather
            // than a redirect.
            Custom_Menu custom_menu = _DBContext.Custom_Menus.First(o => o.ID == id);
            if (ModelState.IsValid)
            {
                custom_menu.Ten = frm["txt_input_ten"];
                custom_menu.Link = frm["txt_input_link"];
                custom_menu.Vi_tri = select_loaimenu;
                custom_menu.Style = select_vitrimenu;
                custom_menu.Submenu = select_vitrisubmenu;
                // Saving clears the deleted flag, so editing a soft-deleted record brings it back
                // into the listings.
                custom_menu.Tinh_trang_xoa = false;

                // UpdateModel runs after the explicit assignments and binds request values onto
                // the tracked entity by property name, so a posted key that matches a property
                // overrides the values set above. It throws if binding fails.
                this.UpdateModel(custom_menu);
                _DBContext.SaveChanges();

                return RedirectToAction("Index", "Manager_Custom_Menu");
            }
            // On invalid state, the GET Edit reloads the record and the tree for the same id.
            return Edit(id);
        }

        // POST: /Manager_Custom_Menu/Delete/5

        [HttpPost]
        public ActionResult Delete(IEnumerable<int> select_item)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // select_item is null when no checkbox was posted; the action then redirects without
            // changing anything.
            if (select_item != null)
            {
                // Single throws if an ID is missing. The flag changes pile up on tracked entities,
                // and one SaveChanges writes them all, so an exception part way through saves none
                // of them.
                foreach (var item in select_item)
                {
                    var r = _DBContext.Custom_Menus.Single(s => s.ID == item);
                    r.Tinh_trang_xoa = true;
                    this.UpdateModel(r);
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
        /// Disposes the shared context together with the controller once the request is done.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }

}
