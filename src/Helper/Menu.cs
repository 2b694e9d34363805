/*
 * Builds HTML fragments as strings for storefront menus, category checkbox trees, category labels
 * and size pickers, reading categories (Danh_Mucs), posts (Tin_Tucs), products (San_Phams) and
 * Sizes. Category trees come from recursion: each call loads the categories of one menu position,
 * keeps those whose ID_menu_cap equals the parent ID it was given, and calls itself with each kept
 * ID, so a parent of 0 marks the roots. Posts and products point at categories through a
 * comma-separated Code string that is matched against each category's Code, and products list
 * their sizes the same way in Size. Names, slugs and codes pass through HtmlEncode before they are
 * joined into markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Project_Website.Models;

namespace Project_Website.Helper
{
    /// <summary>
    /// Static helpers that build HTML strings from the category, post, product and size tables.
    /// Each call opens its own SystemDBContext and disposes it on return, and the recursive helpers
    /// open a new one and query again at every level of the tree.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Renders the storefront navbar for menu position 1: root categories (ID_menu_cap 0) in ID
        /// order, each a dropdown toggle linking to /shop/{slug}, with its direct children added by
        /// List_Tree_Show_Danh_Muc. Only two levels appear, because grandchildren are never queried
        /// on this path.
        /// </summary>
        public static string Tree_Show_Danh_Muc(int parent = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";
            _html += "<ul class=\"nav navbar-nav verticalmenu\">";
            List<Danh_Muc> list = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == 1 && dm.ID_menu_cap == 0).OrderBy(dm => dm.ID).ToList();
            foreach (var data in list)
            {
                // The value from Setting.Name_Website() is prepended as it is; only the slug and
                // the name go through HtmlEncode.
                _html += "<li class=\"parent dropdown\"><a class=\"dropdown-toggle\" data-toggle=\"dropdown\" href=\"" + Setting.Name_Website() + "/shop/" + HttpUtility.HtmlEncode(data.Slug_vn) + "\"><span class=\"menu-title\">" + HttpUtility.HtmlEncode(data.Ten_vn) + "</span><b class=\"caret\"></b></a>";
                _html += List_Tree_Show_Danh_Muc(data.ID);
                _html += "</li>";
            }
            _html += "</ul>";
            return _html;
        }
        /// <summary>
        /// Returns the dropdown panel for one root: the position-1 categories whose ID_menu_cap
        /// equals parent, in database order because no OrderBy is applied. The five wrapper divs
        /// and the ul are written even when no child matches, so a childless root still gets an
        /// empty panel.
        /// </summary>
        public static string List_Tree_Show_Danh_Muc(int parent = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";

            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == 1 && dm.ID_menu_cap == parent).ToList();

            _html += " <div class=\"dropdown-menu level1\">";
            _html += "<div class=\"dropdown-menu-inner\">";
            _html += "<div class=\"row\">";
            _html += "<div class=\"mega-col col-md-12\" data-type=\"menu\">";
            _html += "<div class=\"mega-col-inner\">";
            _html += "<ul>";
            foreach (var data in list_danh_mucs)
            {
                if (data.ID_menu_cap == parent)
                {
                    _html += "<li class=\"first\"><a href=\"" + Setting.Name_Website() + "/shop/" + HttpUtility.HtmlEncode(data.Slug_vn) + "\"><span class=\"menu-title\">" + HttpUtility.HtmlEncode(data.Ten_vn) + "</span></a></li>";
                }
            }
            // Closes the ul and then the five divs opened above, innermost first; the counts must
            // stay matched if a wrapper is added or removed.
            _html += "</ul>";
            _html += "</div>";
            _html += "</div>";
            _html += "</div>";
            _html += "</div>";
            _html += "</div>";
            return _html;
        }
        /// <summary>
        /// Builds the admin category tree under two fixed headings: loop index 1 is labelled Shop
        /// and 2 is labelled Blog. The index is also passed as the Vi_tri_menu position, so
        /// categories with position 1 fall under Shop and those with position 2 under Blog.
        /// </summary>
        public static string Tree_Danh_Muc(int parent = 0)
        {
            string _html = "";
            _html += "<ul class=\"tree_menu\">";
            string name_menu_cap = "";
            for (int i = 1; i <= 2; i++)
            {
                if (i == 1)
                {
                    name_menu_cap = "Shop";
                }
                if (i == 2)
                {
                    name_menu_cap = "Blog";
                }
                _html += "<li><a href=\"#\">" + name_menu_cap + "</a>";
                _html += List_Tree_Danh_Muc(0, i);
            }
            _html += "</li></ul>";
            return _html;
        }
        /// <summary>
        /// Recursive admin tree for menu position id. Each call reloads every live category of that
        /// position and keeps those whose ID_menu_cap equals parent, then recurses with the kept
        /// row's ID. With rows 5 (parent 0) and 9 (parent 5), the root call emits 5, the call for 5
        /// emits 9, and the call for 9 emits an empty ul. Each node links to
        /// /Manager_Danh_Muc/Edit/{ID} and carries a select_item checkbox whose value is the
        /// numeric ID.
        /// </summary>
        public static string List_Tree_Danh_Muc(int parent = 0, int id = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";

            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false&&dm.Vi_tri_menu == id).ToList();
            _html += "<ul class=\"tree_menu\">";
            foreach (var data in list_danh_mucs)
            {
                if (data.ID_menu_cap == parent)
                {
                    _html += "<li><a href=\"/Manager_Danh_Muc/Edit/" + data.ID + "\"><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + data.ID + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "</a>";
                    _html += List_Tree_Danh_Muc(data.ID, id);
                    _html += "</li>";
                }
            }
            _html += "</ul>";
            return _html;
        }

        /// <summary>
        /// Checkbox tree for choosing a parent category, using the same recursion over position
        /// id_vitri with IDs as values. Only the node whose ID equals id_menu_cap is pre-checked,
        /// so passing 0 checks nothing unless a category has ID 0.
        /// </summary>
        public static string Tree_Combo_Danh_Muc(int parent = 0, int id_vitri = 0, int id_menu_cap = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";
            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == id_vitri).ToList();
                _html += "<ul class=\"tree_menucombobox\">";
                foreach (var data in list_danh_mucs)
                {
                    if (data.ID_menu_cap == parent)
                    {
                        if (data.ID == id_menu_cap)
                        {
                            _html += "<li><input type=\"checkbox\" checked class=\"select_item\" name=\"select_item\" value=\"" + data.ID + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "";
                        }
                        else
                        {
                            _html += "<li><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + data.ID + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "";
                        }
                        // id_vitri and id_menu_cap are passed down unchanged so the selected node
                        // is found at any depth.
                        _html += Tree_Combo_Danh_Muc(data.ID, id_vitri, id_menu_cap);
                        _html += "</li>";
                    }
                }
                _html += "</ul>";
            
            return _html;
        }

        /// <summary>
        /// Returns the Slug_vn of a post's category. The post's Code is split on commas, and each
        /// code takes the first category with an equal Code. Because break leaves only the inner
        /// loop, a later code overwrites an earlier one and the last matching code wins: for Code
        /// "a,b" with both codes matched, the result is b's slug.
        /// </summary>
        public static string Name_Menu_Catalog_TinTuc(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var tin_tuc = db.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            // Loads every category, soft-deleted ones included, since no Tinh_trang_xoa filter is
            // applied.
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            // Split does not trim, so "a, b" yields " b", which matches only a category Code that
            // also starts with a space.
            var Catalog = tin_tuc.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html = mn.Slug_vn;
                        break;
                    }
                }
            }
            // A match whose Slug_vn is null leaves _html null, and this turns it back into an
            // empty string; with no match at all the initial empty string is kept.
            _html = _html ?? "";
            return _html;
        }
        /// <summary>
        /// Same lookup and same result as Name_Menu_Catalog_TinTuc: the slug for the last matching
        /// code, or an empty string.
        /// </summary>
        public static string Menu_Catalog_TinTuc(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var tin_tuc = db.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            var Catalog = tin_tuc.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html = mn.Slug_vn;
                        break;
                    }
                }
            }
            _html = _html??"";
            return _html;
        }

        /// <summary>
        /// Joins the Ten_vn of every matched code in the order the codes appear in the post, each
        /// written as a space, the name, a space and a comma. Codes "a,b" that match the names A
        /// and B give " A , B ,", with the trailing comma kept.
        /// </summary>
        public static string Menu_TinTuc(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var tin_tuc = db.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            var Catalog = tin_tuc.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html += " "+mn.Ten_vn+" ,";
                        break;
                    }
                }
            }
            _html = _html ?? "";
            return _html;
        }

        /// <summary>
        /// Category checkbox tree for the post editor over position id_vitri, with category Code
        /// rather than ID as each value. A node is checked when its Code appears in post id's comma
        /// list. If no live post has that ID, for example 0, tin_tuc is null and every box stays
        /// unchecked.
        /// </summary>
        public static string Tree_Catalog_Tin_Tuc(int parent = 0,int id_vitri=0, int id = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";
            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == id_vitri).ToList();
            var tin_tuc = db.Tin_Tucs.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            _html += "<ul class=\"tree_menucombobox\">";
            foreach (var data in list_danh_mucs)
            {
                // ch is worked out for every loaded row but only written for rows that belong
                // under parent.
                var ch = "";
                if (tin_tuc != null)
                {
                    var Catalog = tin_tuc.Code.Split(',');
                    foreach (var i in Catalog)
                    {
                        if (i == data.Code)
                        {
                            ch = "checked";
                            break;
                        }
                    }
                }
                if (data.ID_menu_cap == parent)
                {
                    _html += "<li><input type=\"checkbox\" " + ch + "  class=\"check_menu\" name=\"check_menu\" value=\"" + HttpUtility.HtmlEncode(data.Code) + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "";
                    _html += Tree_Catalog_Tin_Tuc(data.ID, id_vitri,id);
                    _html += "</li>";
                }
            }
            _html += "</ul>";

            return _html;
        }
        //San pham 
        public static string Create_SanPham(int parent = 0, int id = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            string _html = "";
            // Category tree used when creating a product: the same recursion over position id with
            // Codes as values, and unlike Edit_Menu_SanPham nothing is pre-checked.
            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == id).ToList();
           
                _html += "<ul class=\"menu\">";
            foreach (var data in list_danh_mucs)
            {
                if (data.ID_menu_cap == parent)
                {
                    _html += "<li><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + HttpUtility.HtmlEncode(data.Code) + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "";
                    _html += Create_SanPham(data.ID, id);
                    _html += "</li>";
                }
            }
            _html += "</ul>";
            return _html;
        }
        /// <summary>
        /// Product-edit counterpart of Create_SanPham, with the same tree and markup. A box is
        /// checked when its Code appears in the product's comma-separated Code. id_post is passed
        /// down so every level checks against the same product, which each level loads again.
        /// </summary>
        public static string Edit_Menu_SanPham(int parent = 0, int id = 0, int id_post = 0)
        {
            using SystemDBContext db = new SystemDBContext();
            var san_pham = db.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == id_post).FirstOrDefault();
            var list_danh_mucs = db.Danh_Mucs.Where(dm => dm.Tinh_trang_xoa == false && dm.Vi_tri_menu == id).ToList();
            string _html = "";
           
                _html += "<ul class=\"menu\">";
            foreach (var data in list_danh_mucs)
            {
                if (data.ID_menu_cap == parent)
                {
                    var ch = "";
                    // Unlike the post tree, the product must exist, because san_pham is used without
                    // a null check.
                    var Catalog = san_pham.Code.Split(',');
                    foreach (var i in Catalog)
                    {
                        if (i == data.Code)
                        {
                            ch = "checked";
                            break;
                        }
                    }
                    _html += "<li><input type=\"checkbox\" " + ch + " class=\"select_item\" name=\"select_item\" value=\"" + HttpUtility.HtmlEncode(data.Code) + "\"/>" + HttpUtility.HtmlEncode(data.Ten_vn) + "";
                    _html += Edit_Menu_SanPham(data.ID, id, id_post);
                    _html += "</li>";
                }
            }
            _html += "</ul>";
           
            return _html;
        }
        /// <summary>
        /// Returns the Ten_vn of the product's category, where the post lookup returns a slug. As
        /// there, the last matching code wins and no match gives an empty string.
        /// </summary>
        public static string Name_Menu_Catalog_SanPham(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var san_pham = db.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            var Catalog = san_pham.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html = mn.Ten_vn;
                        break;
                    }
                }
            }
            _html = _html ?? "";
            return _html;
        }
        /// <summary>
        /// Slug lookup for a product, following the same rule as Name_Menu_Catalog_TinTuc: the
        /// Slug_vn for the last matching code, or an empty string.
        /// </summary>
        public static string Menu_Catalog_SanPham(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var san_pham = db.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            var Catalog = san_pham.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html = mn.Slug_vn;
                        break;
                    }
                }
            }
            _html = _html ?? "";
            return _html;
        }
        /// <summary>
        /// Product counterpart of Menu_TinTuc: the names of all matched codes in Code order, each
        /// followed by " ,".
        /// </summary>
        public static string Menu_SanPham(int id)
        {
            using SystemDBContext db = new SystemDBContext();
            var san_pham = db.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == id).FirstOrDefault();
            string _html = "";
            var Catalogs = (from mn in db.Danh_Mucs
                            select mn).ToList();
            var Catalog = san_pham.Code.Split(',');
            foreach (var i in Catalog)
            {
                foreach (var mn in Catalogs)
                {
                    if (i == mn.Code)
                    {
                        _html +=" "+mn.Ten_vn+" ,";
                        break;
                    }
                }
            }
            _html = _html ?? "";
            return _html;
        }


        // Size
        public static string Size_SanPham(int parent = 0, int id_post = 0,bool show=false)
        {
            using SystemDBContext db = new SystemDBContext();
            // Renders sizes in one of three modes. With id_post 0 and show false, every live size
            // becomes an unchecked txt_size checkbox. With show true, only the sizes named in the
            // product's comma-separated Size field are listed as li items. Otherwise the
            // checkboxes are shown with the product's sizes checked.
            string _html = "";
            var sanpham = db.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == id_post).FirstOrDefault();
            var size = db.Sizes.Where(dm => dm.Tinh_trang_xoa == false).ToList();
            if (id_post == 0 && show==false)
            {
                foreach (var data in size)
                {
                    _html += "<span style=\"width: auto;\"><input style=\"width:20px\" type=\"checkbox\" class=\"txt_size\" name=\"txt_size\" value=\"" + HttpUtility.HtmlEncode(data.Name) + "\"/>" + HttpUtility.HtmlEncode(data.Name) + "</span>";
                }
            }
            else
            {
                
                if (show)
                {
                    // Output follows the order of the size table, not the order in the product's
                    // Size string: for Size "L,S" and a table S, M, L, the list is S and then L.
                    foreach (var data in size)
                    {
                        // The product's Size string is split again for every size row, and a match
                        // needs an exact, case-sensitive string comparison with no trimming.
                        var str = sanpham.Size.Split(',');


                        foreach (var s in str)
                        {
                            if (s == data.Name)
                            {
                                _html += "<li><span>" + HttpUtility.HtmlEncode(data.Name) + "</span></li>";
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var data in size)
                    {
                        var ch="";
                        var str = sanpham.Size.Split(',');

                        foreach (var s in str)
                        {
                            if (s == data.Name)
                            {
                                ch = "checked";
                                break;
                            }
                        }
                        // Names are HTML-encoded inside value, and the browser decodes them again,
                        // so the submitted txt_size values equal the stored Name strings.
                        _html += "<span style=\"width: auto;\"><input style=\"width:20px\" type=\"checkbox\" " + ch + " class=\"txt_size\" name=\"txt_size\" value=\"" + HttpUtility.HtmlEncode(data.Name) + "\"/>" + HttpUtility.HtmlEncode(data.Name) + "</span>";
                    }
                }
            }
            
            return _html;
        }
        Lib l = new Lib();
    }
}
