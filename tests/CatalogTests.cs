/*
 * Drives the admin area of a running site over HTTP, creating categories, custom menus, pages,
 * posts and products through its forms. It then reads back the rendered pages and JSON fragments
 * with regular expressions to check what was stored. Each test starts from a Site.Admin session
 * and makes names unique with Site.Unique, so they can be found again in shared lists. Helpers
 * post forms and recover new IDs, either from the category tree or from the redirect Location.
 * Later steps use IDs and codes found by earlier ones, so step order inside a test matters, and
 * each test deletes what it made at the end.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

/// <summary>Categories, custom menus, pages, posts and products in the admin, through the running site.</summary>
public class CatalogTests
{
    // A 1x1 PNG.
    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    /// <summary>
    /// Returns capture group 1 of the first match. It fails the test with the pattern in the
    /// message when nothing matches, so callers never get a result from a failed match; a pattern
    /// without a group yields an empty string.
    /// </summary>
    static string Find(string html, string pattern)
    {
        var m = Regex.Match(html, pattern);
        Assert.True(m.Success, "no match for " + pattern);
        return m.Groups[1].Value;
    }

    /// <summary>
    /// HTML-decodes a string property of a JSON reply so fragments compare equal to plain names
    /// with accented letters. Tests that must see the encoded markup read GetString directly
    /// instead.
    /// </summary>
    static string Text(JsonElement e, string name) => WebUtility.HtmlDecode(e.GetProperty(name).GetString());

    // ID of a tree entry (link to Edit, then the checkbox, then the name).
    static string TreeId(string tree, string name) => Find(tree, "Edit/(\\d+)\"><input[^>]*/>" + Regex.Escape(name) + "</a>");

    /// <summary>
    /// Posts the category form and expects a redirect to the list. It then finds the new ID in the
    /// tree by name, which must be unique there because TreeId takes the first match; each parent
    /// ID becomes one more select_item pair, and none means top level.
    /// </summary>
    static string NewCategory(Site s, string name, string position, params string[] parent)
    {
        var fields = new List<(string, string)> { ("txt_input_ten_vn", name), ("select_loaimenu", position), ("Thumbnail_Input", "") };
        // With no parent arguments nothing is added, so no select_item field is sent at all.
        fields.AddRange(parent.Select(p => ("select_item", p)));
        Site.AssertRedirect(s.Post("/Manager_Danh_Muc/Create", fields.ToArray()), "/Manager_Danh_Muc");
        return TreeId(s.Text("/Manager_Danh_Muc"), name);
    }

    // A JSON SelectList from a GET action, as (Text, Value) pairs.
    static List<(string Text, string Value)> Options(Site s, string path) =>
        JsonDocument.Parse(s.Get(path).Content.ReadAsStringAsync().Result).RootElement.EnumerateArray()
            .Select(o => (o.GetProperty("Text").GetString(), o.GetProperty("Value").GetString())).ToList();

    // The fields of the product form (Create and Edit).
    static (string, string)[] Product(string name, string category, string[] sizes, string price) => new[] {
        ("title_post", name), ("txt_slug", "giay-moi"), ("select_item", "false"), ("select_item", category), ("txt_size", "false") }
        .Concat(sizes.Select(z => ("txt_size", z))).Concat(new[] { ("editor_post_main", "nd"), ("Thumbnail_Input", "/File/g.png"),
        ("txt_giasp", price), ("txt_soluong", "7"), ("txt_giakhuyenmai", "0"), ("select_tinhtrang", "1"), ("txt_ngaytao", "2022-03-04 05:06:07"), ("Luu_tam", "false") }).ToArray();

    /// <summary>
    /// Creates a bare product with no category, no sizes and price 0. The ID comes only from a
    /// Location of exactly /Manager_San_Pham/Edit/&lt;digits&gt;; a reply without a Location header
    /// throws before Find runs.
    /// </summary>
    static string NewProduct(Site s, string name) =>
        Find(s.Post("/Manager_San_Pham/Create", Product(name, "false", new string[0], "0")).Headers.Location.OriginalString, "^/Manager_San_Pham/Edit/(\\d+)$");

    /// <summary>
    /// The edit heading shows the category code as MN plus exactly five digits.
    /// </summary>
    static string Code(Site s, string id) => Find(s.Text("/Manager_Danh_Muc/Edit/" + id), "Sửa danh mục (MN\\d{5})");

    [Fact]
    public void Category_gets_next_code_nests_edits_and_deletes()
    {
        var s = Site.Admin();
        // Codes already offered as values on the product and post forms, collected before
        // creating, so the new code can be checked against every one of them.
        var before = Regex.Matches(s.Text("/Manager_San_Pham/Create") + s.Text("/Manager_Tin_Tuc/Create"), "value=\"(MN\\d{5})\"")
            .Select(m => m.Groups[1].Value).ToList();
        string a = Site.Unique("Áo "), b = Site.Unique("Áo khoác ");
        var idA = NewCategory(s, a, "1");
        var codeA = Code(s, idA);
        // Ordinal comparison matches numeric order only because all codes are MN plus five
        // fixed-width digits, e.g. "MN00099" < "MN00100".
        Assert.All(before, c => Assert.True(string.CompareOrdinal(c, codeA) < 0, c + " >= " + codeA));

        var idB = NewCategory(s, b, "1", idA);
        // The child gets the next number: codeA "MN00041" gives 41 + 1 = 42, formatted as
        // "MN00042". This holds only if no other category is created between the two posts.
        Assert.Equal("MN" + (int.Parse(codeA.Substring(2)) + 1).ToString("D5"), Code(s, idB));
        // B must be rendered inside A's nested tree_menu list right after A's checkbox and name.
        Assert.Matches("value=\"" + idA + "\"/>" + Regex.Escape(a) + "</a><ul class=\"tree_menu\"><li><a href=\"/Manager_Danh_Muc/Edit/" + idB + "\"",
            s.Text("/Manager_Danh_Muc"));
        var edit = s.Text("/Manager_Danh_Muc/Edit/" + idB);
        // The edit page records the parent ID in data-menu-cap.
        Assert.Contains("data-menu-cap=\"" + idA + "\"", edit);
        // The slug drops accents and spaces: "Áo khoác " plus the name's last 8 characters becomes
        // "ao-khoac-" plus those 8 characters.
        Assert.Contains("value=\"ao-khoac-" + b.Substring(b.Length - 8) + "\"", edit);
        // The checkbox tree for position 1 with A as the parent has A checked and B nested under
        // it unchecked.
        var boxes = Text(s.Json("/Manager_Danh_Muc/Laydm_theoloai", ("id_vitri", "1"), ("id_menu_cap", idA)), "data");
        Assert.Contains("checked class=\"select_item\" name=\"select_item\" value=\"" + idA + "\"/>" + a
            + "<ul class=\"tree_menucombobox\"><li><input type=\"checkbox\" class=\"select_item\" name=\"select_item\" value=\"" + idB + "\"", boxes);
        // A, created at position 1, must not appear in the tree for position 2.
        Assert.DoesNotContain(">" + a, Text(s.Json("/Manager_Danh_Muc/Laydm_theoloai", ("id_vitri", "2"), ("id_menu_cap", "0")), "data"));

        // Edit: new name and slug, moved to the blog at the top level (no parent box).
        var b2 = Site.Unique("Túi ");
        // No select_item is sent, so the category loses its parent, which the page then shows as
        // data-menu-cap="0".
        Site.AssertRedirect(s.Post("/Manager_Danh_Muc/Edit/" + idB, ("txt_input_ten_vn", b2), ("txt_input_slug_vn", "tui-moi"),
            ("select_loaimenu", "2"), ("Thumbnail_Input", "/File/tui.png")), "/Manager_Danh_Muc");
        edit = s.Text("/Manager_Danh_Muc/Edit/" + idB);
        Assert.Contains("value=\"" + b2 + "\"", edit);
        Assert.Contains("value=\"tui-moi\"", edit);
        Assert.Contains("data-menu-cap=\"0\"", edit);
        Assert.Contains("<option value=\"2\" selected=\"selected\">Blog</option>", edit);
        // Position 2 is Blog, so the moved category now appears on the post form.
        Assert.Contains("/>" + b2, s.Text("/Manager_Tin_Tuc/Create"));

        // Both IDs are sent in one Delete post as repeated select_item values.
        Site.AssertRedirect(s.Post("/Manager_Danh_Muc/Delete", ("select_item", idA), ("select_item", idB)), "/Manager_Danh_Muc");
        var tree = s.Text("/Manager_Danh_Muc");
        Assert.DoesNotContain(a, tree);
        Assert.DoesNotContain(b2, tree);
    }

    [Fact]
    public void Names_with_markup_are_shown_as_text()
    {
        var s = Site.Admin();
        var u = Site.Unique("");
        // shown is the HTML-encoded form of the name that every fragment must contain.
        string name = "Áo <b>" + u + "</b>", shown = "&lt;b&gt;" + u + "&lt;/b&gt;";
        // Fails if the encoded name is missing or the raw tag appears right after the space that
        // precedes it in the name.
        void Shown(string html) { Assert.Contains(shown, html); Assert.DoesNotContain(" <b>" + u, html); }

        var product = NewProduct(s, name);
        // GetString, not Text, keeps the entities as sent so the encoding itself is checked.
        Shown(s.Json("/Manager_San_Pham/Search", ("title", u)).GetProperty("table").GetString());
        // The product is added as related to itself only to get a fragment that renders its name.
        Shown(s.Json("/Manager_San_Pham/Add_SanPham_LienQuan", ("ID", product), ("IDSPLQ", product)).GetProperty("Result").GetString());
        // The quick view of a product with no colour yet.
        Shown(new Site().Json("/Manager_San_Pham/Detail_Products", ("id", product)).GetProperty("html").GetString());

        Site.AssertRedirect(s.Post("/Manager_Page/Create", ("title_post", name), ("editor_post_main", "x"), ("txt_mota", ""),
            ("Thumbnail_Input", ""), ("Luu_tam", "false")), "/Manager_Page");
        Shown(s.Json("/Manager_Page/Search", ("title", u)).GetProperty("table").GetString());
        Site.AssertRedirect(s.Post("/Manager_Tin_Tuc/Create", ("title_post", name), ("check_menu", "false"), ("editor_post_main", "x"),
            ("txt_mota", ""), ("Thumbnail_Input", ""), ("Luu_tam", "false")), "/Manager_Tin_Tuc");
        Shown(s.Json("/Manager_Tin_Tuc/Search", ("title", u)).GetProperty("DataResponse").GetString());

        Site.AssertRedirect(s.Post("/Manager_Custom_Menu/Create", ("txt_input_ten", name), ("txt_input_link", "/"), ("select_loaimenu", "2"),
            ("select_vitrimenu", "3"), ("select_vitrisubmenu", "0")), "/Manager_Custom_Menu");
        var tree = s.Page("/Manager_Custom_Menu");
        Shown(tree);
        // The menu ID is matched through the encoded name, allowing any text before it inside the
        // link.
        var menu = Find(tree, "Edit/(\\d+)\"><input[^>]*/>[^<]*" + Regex.Escape(shown));
        Shown(s.Page("/Manager_Custom_Menu/Edit/" + menu));

        // Clean-up posts whose replies are not checked; the page and post IDs are looked up again
        // through Search.
        s.Post("/Manager_San_Pham/Delete", ("select_item", product));
        s.Post("/Manager_Page/Delete", ("select_item", Find(s.Json("/Manager_Page/Search", ("title", u)).GetProperty("table").GetString(), "Edit/(\\d+)")));
        s.Post("/Manager_Tin_Tuc/Delete", ("select_item", Find(s.Json("/Manager_Tin_Tuc/Search", ("title", u)).GetProperty("DataResponse").GetString(), "Edit/(\\d+)")));
        s.Post("/Manager_Custom_Menu/Delete", ("select_item", menu));
    }

    [Fact]
    public void Custom_menu_with_submenu_edits_and_deletes()
    {
        var s = Site.Admin();
        string top = Site.Unique("Chính sách "), sub = Site.Unique("Đổi trả ");
        (string, string)[] Menu(string name, string position, string style, string parent) => new[] {
            ("txt_input_ten", name), ("txt_input_link", "/page/x/"), ("select_loaimenu", position), ("select_vitrimenu", style), ("select_vitrisubmenu", parent) };

        Site.AssertRedirect(s.Post("/Manager_Custom_Menu/Create", Menu(top, "2", "3", "0")), "/Manager_Custom_Menu");
        var idTop = TreeId(s.Text("/Manager_Custom_Menu"), top);
        // Options compares (Text, Value) tuples by value, so the top menu must be listed with
        // exactly its ID for position 2 and be absent for position 1.
        Assert.Contains((top, idTop), Options(s, "/Manager_Custom_Menu/Laysubmenu_menu?Id=2"));
        Assert.DoesNotContain((top, idTop), Options(s, "/Manager_Custom_Menu/Laysubmenu_menu?Id=1"));

        Site.AssertRedirect(s.Post("/Manager_Custom_Menu/Create", Menu(sub, "2", "3", idTop)), "/Manager_Custom_Menu");
        var tree = s.Text("/Manager_Custom_Menu");
        var idSub = TreeId(tree, sub);
        // The sub menu is rendered inside the top menu's nested tree_menu list.
        Assert.Contains("/>" + top + "</a><ul class=\"tree_menu\"><li><a href=\"/Manager_Custom_Menu/Edit/" + idSub + "\"", tree);
        var edit = s.Text("/Manager_Custom_Menu/Edit/" + idSub);
        // The edit page records the parent ID in data-selected; position 2 is labelled Footer.
        Assert.Contains("data-selected=\"" + idTop + "\"", edit);
        Assert.Contains("<option value=\"2\" selected=\"selected\">Footer</option>", edit);

        var sub2 = Site.Unique("Bảo hành ");
        // Editing with parent "0" and style "4" detaches the sub menu from the top one.
        Site.AssertRedirect(s.Post("/Manager_Custom_Menu/Edit/" + idSub, Menu(sub2, "2", "4", "0")), "/Manager_Custom_Menu");
        edit = s.Text("/Manager_Custom_Menu/Edit/" + idSub);
        Assert.Contains("value=\"" + sub2 + "\"", edit);
        Assert.Contains("data-selected=\"0\"", edit);
        Assert.Contains("<option value=\"4\" selected=\"selected\">4</option>", edit);
        // With no child left, the top entry closes right after its link with no nested list.
        Assert.Contains("/>" + top + "</a></li>", s.Text("/Manager_Custom_Menu"));

        Site.AssertRedirect(s.Post("/Manager_Custom_Menu/Delete", ("select_item", idTop), ("select_item", idSub)), "/Manager_Custom_Menu");
        tree = s.Text("/Manager_Custom_Menu");
        Assert.DoesNotContain(top, tree);
        Assert.DoesNotContain(sub2, tree);
    }

    [Fact]
    public void Page_slug_from_title_search_edit_and_delete()
    {
        var s = Site.Admin();
        var u = Site.Unique("");
        var title = "Giới thiệu cửa hàng " + u;
        // The slug is not sent, so it must be built from the title.
        Site.AssertRedirect(s.Post("/Manager_Page/Create", ("title_post", title), ("editor_post_main", "<p>Nội dung</p>"), ("txt_mota", "Mô tả"),
            ("Thumbnail_Input", "/File/a.png"), ("Luu_tam", "false")), "/Manager_Page");
        Assert.Contains(">" + title + "</a>", s.Text("/Manager_Page"));
        var table = Text(s.Json("/Manager_Page/Search", ("title", u)), "table");
        var id = Find(table, "Edit/(\\d+)\">" + title + "</a>");
        // A page that is not a draft gets an empty row class.
        Assert.Contains("<tr class=\"\">", table);
        var edit = s.Text("/Manager_Page/Edit/" + id);
        // The slug is the title lower-cased without accents, spaces turned into hyphens: "Giới
        // thiệu cửa hàng " becomes "gioi-thieu-cua-hang-".
        Assert.Contains("name=\"txt_slug\" value=\"gioi-thieu-cua-hang-" + u + "\"", edit);
        Assert.Contains("<p>Nội dung</p></textarea>", edit);
        var created = DateTime.Parse(Find(edit, "name=\"txt_ngaytao\" value=\"([^\"]+)\""));
        // Only checks that the creation time is within a day of the test machine's clock.
        Assert.True(Math.Abs((DateTime.Now - created).TotalHours) < 24);

        // Luu_tam is sent as "true" then "false"; the stored draft flag comes out true, and the
        // typed slug "Chính Sách " plus u is normalised to "chinh-sach-" plus u.
        Site.AssertRedirect(s.Post("/Manager_Page/Edit/" + id, ("title_post", "Chính sách " + u), ("txt_slug", "Chính Sách " + u), ("editor_post_main", "x"),
            ("txt_mota", "y"), ("Thumbnail_Input", ""), ("txt_ngaytao", "2020-01-02 03:04:05"), ("Luu_tam", "true"), ("Luu_tam", "false")), "/Manager_Page");
        edit = s.Text("/Manager_Page/Edit/" + id);
        Assert.Contains("value=\"chinh-sach-" + u + "\"", edit);
        Assert.Contains("value=\"2020-01-02 03:04:05\"", edit);
        Assert.Contains("value=\"true\" checked=\"checked\"", edit);
        table = Text(s.Json("/Manager_Page/Search", ("title", u)), "table");
        // A draft page is listed with the save_draft row class.
        Assert.Contains("<tr class=\"save_draft\">", table);

        Site.AssertRedirect(s.Post("/Manager_Page/Delete", ("select_item", id)), "/Manager_Page");
        Assert.DoesNotContain(u, Text(s.Json("/Manager_Page/Search", ("title", u)), "table"));
    }

    [Fact]
    public void Post_in_categories_edit_album_and_related_product()
    {
        var s = Site.Admin();
        string c1 = Site.Unique("Tin "), c2 = Site.Unique("Sự kiện "), title = Site.Unique("Bài viết ");
        // Both categories are at position 2 so they appear on the post form.
        var cats = new[] { NewCategory(s, c1, "2"), NewCategory(s, c2, "2") };
        var form = s.Text("/Manager_Tin_Tuc/Create");
        // Posts link to categories by MN code, not by ID, so the codes are read from the form next
        // to each name.
        string code1 = Find(form, "value=\"(MN\\d+)\"/>" + c1), code2 = Find(form, "value=\"(MN\\d+)\"/>" + c2);
        // check_menu starts with a "false" value before the chosen codes.
        Site.AssertRedirect(s.Post("/Manager_Tin_Tuc/Create", ("title_post", title), ("check_menu", "false"), ("check_menu", code1), ("check_menu", code2),
            ("editor_post_main", "abc"), ("txt_mota", "m"), ("Thumbnail_Input", ""), ("Luu_tam", "false")), "/Manager_Tin_Tuc");
        Assert.Contains(">" + title + "</a>", s.Text("/Manager_Tin_Tuc"));
        var table = Text(s.Json("/Manager_Tin_Tuc/Search", ("title", title)), "DataResponse");
        var id = Find(table, "Edit/(\\d+)\">" + title + "</a>");
        // The search row lists each category name followed by " ,".
        Assert.Contains(" " + c1 + " , " + c2 + " ,", table);
        var edit = s.Text("/Manager_Tin_Tuc/Edit/" + id);
        Assert.Contains("checked  class=\"check_menu\" name=\"check_menu\" value=\"" + code1 + "\"", edit);
        Assert.Contains("checked  class=\"check_menu\" name=\"check_menu\" value=\"" + code2 + "\"", edit);

        // Only code2 is kept; the slug "Bài Mới" is expected back as "bai-moi".
        Site.AssertRedirect(s.Post("/Manager_Tin_Tuc/Edit/" + id, ("title_post", title), ("slug_post", "Bài Mới"), ("check_menu", "false"), ("check_menu", code2),
            ("editor_post_main", "abc"), ("txt_mota", "m"), ("Thumbnail_Input", ""), ("txt_ngaytao", "2021-05-06 07:08:09"), ("Luu_tam", "false")), "/Manager_Tin_Tuc");
        edit = s.Text("/Manager_Tin_Tuc/Edit/" + id);
        Assert.Contains("value=\"bai-moi\"", edit);
        Assert.Contains("value=\"2021-05-06 07:08:09\"", edit);
        // code1 is now rendered without checked.
        Assert.Contains("<input type=\"checkbox\"   class=\"check_menu\" name=\"check_menu\" value=\"" + code1 + "\"", edit);
        Assert.Contains("checked  class=\"check_menu\" name=\"check_menu\" value=\"" + code2 + "\"", edit);

        // Album: the first upload makes the post's folder, the second goes into it; one image is deleted again.
        Assert.Contains("action=\"/Manager_Tin_Tuc/Upload_Album_Lookbook/" + id + "\"", s.Text("/Manager_Tin_Tuc/Upload_Album_Lookbook/" + id));
        foreach (var name in new[] { "a.png", "b.png" })
        {
            // Each upload replies with JSON echoing the file name, the image/png type and the byte
            // count as a string.
            var r = s.Upload("/Manager_Tin_Tuc/Upload_Album_Lookbook/" + id, Png, name);
            Assert.Equal("{\"name\":\"" + name + "\",\"type\":\"image/png\",\"size\":\"" + Png.Length + "\"}", r.Content.ReadAsStringAsync().Result);
        }
        // A non-image file is refused with status 500.
        Assert.Equal(HttpStatusCode.InternalServerError, s.Upload("/Manager_Tin_Tuc/Upload_Album_Lookbook/" + id, "ghi chú"u8.ToArray(), "ghi-chu.txt").StatusCode);
        // Captures each album image path and the ID used by its delete link.
        var images = Regex.Matches(s.Text("/Manager_Tin_Tuc/Edit/" + id), "<img src=\"/(File/Manager/Lookbook/" + id + "/[^\"]+)\"[^>]*></a><a href=\"\" class=\"gallery-delete\" id=\"(\\d+)\"");
        Assert.Equal(2, images.Count);
        // The stored file is served back byte for byte.
        Assert.Equal(Png, s.Get("/" + images[0].Groups[1].Value).Content.ReadAsByteArrayAsync().Result);
        s.Json("/Manager_Tin_Tuc/Delete_Album_Lookbook", ("id", images[0].Groups[2].Value));
        edit = s.Text("/Manager_Tin_Tuc/Edit/" + id);
        Assert.DoesNotContain(images[0].Groups[1].Value, edit);
        Assert.Contains(images[1].Groups[1].Value, edit);
        // Deleting the album entry also removes the file, so its URL returns 404.
        Assert.Equal(HttpStatusCode.NotFound, s.Get("/" + images[0].Groups[1].Value).StatusCode);

        // Related product: added once, refused twice, then dropped.
        var productName = Site.Unique("Váy ");
        var productId = NewProduct(s, productName);
        // Single fails unless exactly one product in the list has this unique name.
        var product = Options(s, "/Manager_Tin_Tuc/List_Sanpham").Single(o => o.Text == productName);
        Assert.Equal(productId, product.Value);
        // Relating the same product a second time answers Error in AccessResponse.
        var added = s.Json("/Manager_Tin_Tuc/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", product.Value));
        Assert.Equal("Success", added.GetProperty("AccessResponse").GetString());
        Assert.Contains(product.Text, Text(added, "DataResponse"));
        var again = s.Json("/Manager_Tin_Tuc/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", product.Value));
        Assert.Equal("Error", again.GetProperty("AccessResponse").GetString());
        // ID of the relation row, taken from the delete link in the first reply.
        var link = Find(Text(added, "DataResponse"), "class=\"splq-delete click_delete\" data-id=\"(\\d+)\"");
        // The list leaves out a product deleted since.
        s.Post("/Manager_San_Pham/Delete", ("select_item", productId));
        // Asking again after the product is deleted returns a list without its name.
        Assert.DoesNotContain(product.Text, Text(s.Json("/Manager_Tin_Tuc/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", product.Value)), "DataResponse"));
        var dropped = s.Json("/Manager_Tin_Tuc/Delete_SanPham_LienQuan", ("id", link));
        Assert.Equal("Success", dropped.GetProperty("AccessResponse").GetString());
        Assert.DoesNotContain("click_delete\" data-id=\"" + link + "\"", Text(dropped, "DataResponse"));

        Site.AssertRedirect(s.Post("/Manager_Tin_Tuc/Delete", ("select_item", id)), "/Manager_Tin_Tuc");
        Assert.DoesNotContain(title, Text(s.Json("/Manager_Tin_Tuc/Search", ("title", title)), "DataResponse"));
        // The product was already deleted; this repeats the clean-up before the categories go.
        s.Post("/Manager_San_Pham/Delete", ("select_item", productId));
        s.Post("/Manager_Danh_Muc/Delete", ("select_item", cats[0]), ("select_item", cats[1]));
    }

    [Fact]
    public void Product_with_categories_sizes_colour_album_related_and_delete()
    {
        var s = Site.Admin();
        string cat = Site.Unique("Giày "), title = Site.Unique("Giày da "), other = Site.Unique("Dép ");
        var catId = NewCategory(s, cat, "1");
        var form = s.Text("/Manager_San_Pham/Create");
        var code = Find(form, "value=\"(MN\\d+)\"/>" + cat);
        // Sizes offered by the form; the test needs at least two to check and uncheck one.
        var sizes = Regex.Matches(form, "class=\"txt_size\" name=\"txt_size\" value=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
        Assert.True(sizes.Count >= 2);

        var r = s.Post("/Manager_San_Pham/Create", Product(title, code, new[] { sizes[0], sizes[1] }, "150000"));
        // 302 Found, with Location pointing at the new product's edit page.
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        var id = Find(r.Headers.Location.OriginalString, "^/Manager_San_Pham/Edit/(\\d+)$");
        Assert.Contains(">" + title + "</a>", s.Text("/Manager_San_Pham"));
        var edit = s.Text("/Manager_San_Pham/Edit/" + id);
        // An unknown product ID answers 404.
        Assert.Equal(HttpStatusCode.NotFound, s.Get("/Manager_San_Pham/Edit/999999").StatusCode);
        Assert.Contains("checked class=\"select_item\" name=\"select_item\" value=\"" + code + "\"", edit);
        Assert.Contains("checked class=\"txt_size\" name=\"txt_size\" value=\"" + sizes[1] + "\"", edit);
        // The Product helper always sends txt_slug "giay-moi", yet after Create the slug is built
        // from the title.
        Assert.Contains("name=\"txt_slug\" value=\"giay-da-" + title.Substring(title.Length - 8) + "\"", edit);

        // The edit keeps only sizes[1] and raises the price to 160000.
        Site.AssertRedirect(s.Post("/Manager_San_Pham/Edit/" + id, Product(title, code, new[] { sizes[1] }, "160000")), "/Manager_San_Pham");
        edit = s.Text("/Manager_San_Pham/Edit/" + id);
        // sizes[0] is now rendered without checked.
        Assert.Contains("<input style=\"width:20px\" type=\"checkbox\"  class=\"txt_size\" name=\"txt_size\" value=\"" + sizes[0] + "\"", edit);
        Assert.Contains("checked class=\"txt_size\" name=\"txt_size\" value=\"" + sizes[1] + "\"", edit);
        Assert.Contains("name=\"txt_giasp\" value=\"160000\"", edit);
        // On Edit the slug sent in the form, "giay-moi", is stored.
        Assert.Contains("value=\"giay-moi\"", edit);

        // Colour, then an album image for it, deleted again; then the colour itself.
        Assert.Contains("name=\"txt_input_idpost\" value=\"" + id + "\"", s.Text("/Manager_San_Pham/Create_Color?id=" + id));
        // Creating a colour redirects back to the product's edit page.
        Site.AssertRedirect(s.Post("/Manager_San_Pham/Create_Color", ("txt_input_tenmau", "Đỏ"), ("txt_input_mamau", "ff0000"), ("txt_input_idpost", id)),
            "/Manager_San_Pham/Edit/" + id);
        // The colour ID is read from its album upload link.
        var colour = Find(s.Text("/Manager_San_Pham/Edit/" + id), "Upload_Album_San_Pham\\?ID_SanPham=" + id + "&ID_Mau=(\\d+)\">Đỏ</a>");
        var upload = s.Text("/Manager_San_Pham/Upload_Album_San_Pham?ID_Mau=" + colour + "&ID_SanPham=" + id);
        // The upload form carries a 32-character hex folder code that the upload must send back.
        var folder = Find(upload, "name=\"txt_code_folder\" value=\"([0-9a-f]{32})\"");
        Assert.Contains("name=\"txt_mamau\" value=\"ff0000\"", upload);
        // The upload sends the colour ID, the folder code and the colour code ff0000 with the
        // file.
        r = s.Upload("/Manager_San_Pham/Upload_Album_San_Pham", Png, "red.png", ("txt_id", colour), ("txt_code_folder", folder), ("txt_mamau", "ff0000"));
        Assert.Contains("\"name\":\"red.png\"", r.Content.ReadAsStringAsync().Result);
        r = s.Upload("/Manager_San_Pham/Upload_Album_San_Pham", "ghi chú"u8.ToArray(), "ghi-chu.txt", ("txt_id", colour), ("txt_code_folder", folder), ("txt_mamau", "ff0000"));
        Assert.Equal(HttpStatusCode.InternalServerError, r.StatusCode);
        // The image is stored under the folder code and the colour code, and its delete link
        // carries its ID.
        var image = Find(s.Text("/Manager_San_Pham/Edit/" + id), "src=\"/File/Manager/Shop/" + folder + "/Album/ff0000/[^\"]+\" width=\"50px\" /></a><a href=\"\" class=\"gallery-delete\" id=\"(\\d+)\"");
        s.Json("/Manager_San_Pham/Delete_Album_San_Pham", ("id", image));
        Assert.DoesNotContain("class=\"gallery-delete\" id=\"" + image + "\"", s.Text("/Manager_San_Pham/Edit/" + id));
        s.Json("/Manager_San_Pham/Delete_Color?id=" + colour);
        Assert.DoesNotContain("class=\"button_delete\" data-id=\"" + colour + "\"", s.Text("/Manager_San_Pham/Edit/" + id));

        var table = Text(s.Json("/Manager_San_Pham/Search", ("title", title)), "table");
        Assert.Contains("Edit/" + id + "\">" + title + "</a>", table);
        // The price is shown with a thousands separator (160000 becomes "160,000"), then the
        // category name and quantity 7 from the Product helper.
        Assert.Contains("<td class=\"center\">160,000</td><td class=\"center\"> " + cat + " ,</td><td class=\"center\">7</td>", table);

        // Related product: another new product, added once, refused twice, dropped.
        var otherId = NewProduct(s, other);
        // Product replies use Status and Result where post replies use AccessResponse and
        // DataResponse.
        var added = s.Json("/Manager_San_Pham/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", otherId));
        Assert.Equal("Success", added.GetProperty("Status").GetString());
        Assert.Contains("<td class=\"center\">" + other + "</td>", Text(added, "Result"));
        Assert.Equal("Error", s.Json("/Manager_San_Pham/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", otherId)).GetProperty("Status").GetString());
        // The list leaves out a product deleted since.
        s.Post("/Manager_San_Pham/Delete", ("select_item", otherId));
        Assert.DoesNotContain(other, Text(s.Json("/Manager_San_Pham/Add_SanPham_LienQuan", ("ID", id), ("IDSPLQ", otherId)), "Result"));
        var dropped = s.Json("/Manager_San_Pham/Delete_SanPham_LienQuan", ("id", Find(Text(added, "Result"), "data-id=\"(\\d+)\"")));
        // After the only relation is dropped, the related list is an empty string.
        Assert.Equal("", dropped.GetProperty("Result").GetString());

        // otherId was deleted before and is sent again with the main product.
        Site.AssertRedirect(s.Post("/Manager_San_Pham/Delete", ("select_item", id), ("select_item", otherId)), "/Manager_San_Pham");
        Assert.DoesNotContain(title, Text(s.Json("/Manager_San_Pham/Search", ("title", title)), "table"));
        s.Post("/Manager_Danh_Muc/Delete", ("select_item", catId));
    }
}
