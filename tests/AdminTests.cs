/*
 * Runs end-to-end xUnit tests of the shop's admin area over HTTP through the Site helper, each
 * test opening its own sessions. Each test performs an action as an admin or a visitor, then reads
 * the rendered HTML back with regular expressions to find row IDs, codes and counters. Counters
 * are compared before and after, which keeps the checks valid when rows from other tests or runs
 * are already present. Most tests delete what they create, and the site-info test writes the
 * stored values back, so later tests see the same data.
 */
using System.Net;
using System.Text.RegularExpressions;

public class AdminTests
{
    /// <summary>
    /// Reads a dashboard counter from the element with that id: for `id="ordermoi"&gt;4&lt;` it
    /// returns 4. If the id is absent the captured group is the empty string and int.Parse throws
    /// FormatException, which fails the test.
    /// </summary>
    static int Count(Site s, string id) =>
        int.Parse(Regex.Match(s.Page("/Admin/Index"), "id=\"" + id + "\">(\\d+)<").Groups[1].Value);

    // ID of the list row (checkbox first) whose next cell is text.
    static string RowId(string html, string text) =>
        Regex.Match(html, "name=\"select_item\" value=\"(\\d+)\" /></td>\\s*<td>" + Regex.Escape(text) + "</td>").Groups[1].Value;

    [Fact]
    public void Login_errors_logout_and_session()
    {
        var s = new Site();
        Assert.Contains("name=\"txt_taikhoan\"", s.Page("/Admin/Login"));
        // A wrong password is answered with status 200 and the form again, not a redirect.
        var r = s.Post("/Admin/Login", ("txt_taikhoan", "admin@shop.example"), ("txt_matkhau", "wrong"));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        // The page HTML-encodes the accented text, so it is decoded before the message is searched
        // for.
        Assert.Contains("Tài khoản không tồn tại", WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result));
        // Both fields empty must produce one message per field.
        var empty = WebUtility.HtmlDecode(s.Post("/Admin/Login", ("txt_taikhoan", ""), ("txt_matkhau", "")).Content.ReadAsStringAsync().Result);
        Assert.Contains("Nhập email", empty);
        Assert.Contains("Nhập password", empty);
        // The failed attempts above must leave this session without admin access.
        Site.AssertRedirect(s.Get("/Admin/Index"), "/Admin/Login");

        var admin = Site.Admin();
        var home = admin.Text("/Admin/Index");
        // The "User: " text and the new-order counter mark a page shown to a logged-in admin.
        Assert.Contains("User: ", home);
        Assert.Contains("id=\"ordermoi\"", home);
        // Logout sends the user to the site root, and afterwards both the dashboard and the
        // account list send the same session back to the login page.
        Site.AssertRedirect(admin.Get("/Admin/Logout"), "/");
        Site.AssertRedirect(admin.Get("/Admin/Index"), "/Admin/Login");
        Site.AssertRedirect(admin.Get("/Quan_Tri"), "/Admin/Login");
    }

    [Fact]
    public void Account_create_gets_next_code_and_edit_shows_password()
    {
        var admin = Site.Admin();
        // The account list is read before the create so the highest existing QT code is known. Max
        // throws on an empty sequence, so at least one account must already exist.
        var before = admin.AllPages("/Quan_Tri");
        // Only codes of exactly five digits after QT are matched, e.g. QT00041 gives 41.
        int last = Regex.Matches(before, "<td>QT(\\d{5})</td>").Max(m => int.Parse(m.Groups[1].Value));
        var email = Site.Unique("qt") + "@shop.example";
        (string, string)[] Form(string pass, string repass) => new[] {
            ("txt_input_hoten", "Người thử"), ("thumbnail_input", ""), ("txt_input_dienthoai", "0900000000"),
            ("txt_input_email", email), ("txt_input_pass", pass), ("txt_input_repass", repass),
            ("txt_input_diachi", "Hà Nội"), ("txt_input_sothich", "đọc"), ("txt_input_nghenghiep", "bán hàng"),
            ("txt_input_gioithieu", "thử"), ("select_khuvuc", "0") };

        // Mismatched passwords must be refused with status 200, and the new email must not appear
        // in the list afterwards.
        var refused = admin.Post("/Quan_Tri/Create", Form("pw1", "pw2"));
        Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
        Assert.Contains("Password không giống nhau", WebUtility.HtmlDecode(refused.Content.ReadAsStringAsync().Result));
        Assert.DoesNotContain(email, admin.AllPages("/Quan_Tri"));

        // A valid create redirects to the list.
        Site.AssertRedirect(admin.Post("/Quan_Tri/Create", Form("pw1", "pw1")), "/Quan_Tri");
        // Finds the new row by name and email, capturing its code and the numeric ID in its edit
        // link.
        var row = Regex.Match(admin.AllPages("/Quan_Tri"),
            "<td>(QT\\d{5})</td>\\s*<td>Người thử</td>\\s*<td>" + Regex.Escape(email) + "</td>\\s*<td><a href=\"/Quan_Tri/Edit/(\\d+)\"");
        // The code is the previous maximum plus one, padded to five digits: 41 becomes QT00042.
        Assert.Equal("QT" + (last + 1).ToString("D5"), row.Groups[1].Value);

        var edit = admin.Page("/Quan_Tri/Edit/" + row.Groups[2].Value);
        // Both password inputs on the edit form are expected to carry the stored password pw1.
        Assert.Equal(2, Regex.Matches(edit, "type=\"password\" name=\"txt_input_\\w+\" value=\"pw1\"").Count);
        // An account ID with no row gives 404.
        Assert.Equal(HttpStatusCode.NotFound, admin.Get("/Quan_Tri/Edit/999999").StatusCode);
        // A refused edit shows the account's edit form again, with the error.
        var refusedEdit = admin.Post("/Quan_Tri/Edit/" + row.Groups[2].Value, Form("pw3", "pw4"));
        Assert.Equal(HttpStatusCode.OK, refusedEdit.StatusCode);
        var refusedForm = WebUtility.HtmlDecode(refusedEdit.Content.ReadAsStringAsync().Result);
        Assert.Contains("Password không giống nhau", refusedForm);
        // The refused form still holds the account's own data, such as its email.
        Assert.Contains("value=\"" + email + "\"", refusedForm);
        Site.AssertRedirect(admin.Post("/Quan_Tri/Edit/" + row.Groups[2].Value, Form("pw3", "pw3")), "/Quan_Tri");
        // A brand-new session logging in with pw3 proves that the edit changed the password, since
        // a successful login redirects to /Admin.
        Site.AssertRedirect(new Site().Post("/Admin/Login", ("txt_taikhoan", email), ("txt_matkhau", "pw3")), "/Admin");
    }

    /// <summary>
    /// Runs once per controller name, so banners and logos share one create, edit and delete path.
    /// </summary>
    [Theory]
    [InlineData("Manager_Banner")]
    [InlineData("Manager_Logo")]
    public void Banner_and_logo_create_edit_delete(string c)
    {
        var admin = Site.Admin();
        var name = Site.Unique("ten");
        (string, string)[] Form(string ten) => new[] {
            ("txt_input_ten", ten), ("txt_input_mota", "mô tả"), ("txt_input_trichdan", "trích"), ("txt_input_tenbutton", "Xem"),
            ("txt_input_link", "/shop/"), ("Thumbnail_Input", "File/" + ten + ".jpg"), ("select_menu", "2"), ("select_style", "3") };
        Site.AssertRedirect(admin.Post("/" + c + "/Create", Form(name)), "/" + c);
        // A second row is created after the first, so the ordering check below has a newer row to
        // compare against.
        Site.AssertRedirect(admin.Post("/" + c + "/Create", Form(name + "n")), "/" + c);
        // RowId returns "" when no row matches, which the next assertion rejects.
        var id = RowId(admin.Text("/" + c), name);
        Assert.NotEqual("", id);

        var edit = admin.Text("/" + c + "/Edit/" + id);
        // The edit form must show the stored thumbnail path.
        Assert.Contains("value=\"File/" + name + ".jpg\"", edit);
        // Only the banner page is checked for style option 3 being selected.
        if (c == "Manager_Banner") Assert.Contains("<option value=\"3\" selected=\"selected\">", edit);
        Site.AssertRedirect(admin.Post("/" + c + "/Edit/" + id, Form(name + "b")), "/" + c);
        var list = admin.Text("/" + c);
        // The edited row keeps its ID under its new name.
        Assert.Equal(id, RowId(list, name + "b"));
        // The list stays newest first: an edit keeps the creation date.
        Assert.True(list.IndexOf(name + "n") < list.IndexOf(name + "b"));

        // select_item is sent twice, so a single Delete request removes both rows.
        Site.AssertRedirect(admin.Post("/" + c + "/Delete", ("select_item", id), ("select_item", RowId(list, name + "n"))), "/" + c);
        // Both rows contain the base name, so this one check covers both deletions.
        Assert.DoesNotContain(name, admin.Text("/" + c));
    }

    [Fact]
    public void Forms_sent_after_logout_go_to_login_and_change_nothing()
    {
        var admin = Site.Admin();
        var name = Site.Unique("ten");
        // This banner is the probe: if any request below changes data, it may be altered or
        // deleted.
        Site.AssertRedirect(admin.Post("/Manager_Banner/Create", ("txt_input_ten", name), ("Thumbnail_Input", ""), ("select_menu", "1")), "/Manager_Banner");
        var id = RowId(admin.Text("/Manager_Banner"), name);
        // A second admin session is logged out while the first one stays in use, which shows that
        // logging out one session leaves the other logged in.
        var gone = Site.Admin();
        Site.AssertRedirect(gone.Get("/Admin/Logout"), "/");

        // Every field that the actions bind, so each one reaches its own code.
        (string, string)[] form = { ("id", id), ("IDSPLQ", id), ("txt_id", id), ("select_item", id), ("Luu_tam", "false"), ("select_loaimenu", "1"),
            ("select_vitrimenu", "1"), ("select_vitrisubmenu", "0"), ("select_menu", "1"), ("txt_input_ten", "x"), ("txt_input_pass", "x"), ("txt_input_repass", "x") };
        // Every POST action of the admin controllers, with the banner's ID put into the routes
        // that take one.
        var actions = new[] { "Manager_Banner/Create", "Manager_Banner/Edit/" + id, "Manager_Banner/Delete", "Manager_Contact/Delete",
            "Manager_Danh_Muc/Create", "Manager_Danh_Muc/Edit/" + id, "Manager_Danh_Muc/Delete", "Manager_Order/Delete",
            "Manager_Logo/Create", "Manager_Logo/Edit/" + id, "Manager_Logo/Delete", "Manager_Newsletter/Delete", "Manager_InfoWebsite/Edit",
            "Manager_Custom_Menu/Create", "Manager_Custom_Menu/Edit/" + id, "Manager_Custom_Menu/Delete",
            "Manager_Page/Create", "Manager_Page/Edit/" + id, "Manager_Page/Delete", "Quan_Tri/Create", "Quan_Tri/Edit/" + id,
            "Manager_San_Pham/Create", "Manager_San_Pham/Edit/" + id, "Manager_San_Pham/Create_Color", "Manager_San_Pham/Delete_Color",
            "Manager_San_Pham/Upload_Album_San_Pham", "Manager_San_Pham/Delete_Album_San_Pham", "Manager_San_Pham/Delete",
            "Manager_San_Pham/Add_SanPham_LienQuan", "Manager_San_Pham/Delete_SanPham_LienQuan",
            "Manager_Tin_Tuc/Create", "Manager_Tin_Tuc/Edit/" + id, "Manager_Tin_Tuc/Delete", "Manager_Tin_Tuc/Add_SanPham_LienQuan",
            "Manager_Tin_Tuc/Delete_SanPham_LienQuan", "Manager_Tin_Tuc/Upload_Album_Lookbook/" + id, "Manager_Tin_Tuc/Delete_Album_Lookbook" };
        foreach (var action in actions.Select(a => "/" + a).Concat(new[] { "/Admin/Thong_Ke_Task", "/Admin/Info_User", "/Admin/Info_User_Publish" }))
        {
            // The three /Admin/ paths are requested with GET, and all other paths are posted with
            // the shared form.
            var r = action.StartsWith("/Admin/") ? gone.Get(action) : gone.Post(action, form);
            // Only a 302 to exactly /Admin/Login passes. The message names the action and its
            // status, so a failure shows which one let the request through.
            Assert.True(r.StatusCode == HttpStatusCode.Found && r.Headers.Location?.OriginalString == "/Admin/Login", action + ": " + r.StatusCode);
        }

        // The banner still has its name and ID after all those requests, then the still-logged-in
        // session deletes it.
        Assert.Equal(id, RowId(admin.Text("/Manager_Banner"), name));
        Site.AssertRedirect(admin.Post("/Manager_Banner/Delete", ("select_item", id)), "/Manager_Banner");
    }

    [Fact]
    public void Order_is_counted_until_opened_and_detail_lists_lines_and_total()
    {
        var admin = Site.Admin();
        var product = Site.Unique("sp");
        // Creates a product priced 1500 with 10 in stock.
        var r = admin.Post("/Manager_San_Pham/Create", ("select_item", "false"), ("txt_size", "false"), ("Luu_tam", "false"),
            ("Thumbnail_Input", "File/sp.jpg"), ("title_post", product), ("editor_post_main", "nội dung"), ("txt_giasp", "1500"),
            ("txt_soluong", "10"), ("txt_giakhuyenmai", "0"), ("select_tinhtrang", "1"));
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // The create redirects to the new product's edit page, and its ID is taken from that
        // Location.
        var productId = Regex.Match(r.Headers.Location.OriginalString, "/Manager_San_Pham/Edit/(\\d+)").Groups[1].Value;

        int unread = Count(admin, "ordermoi");
        var customer = new Site();
        // A result of 0 in the JSON reply means that 2 units were added to this visitor's cart.
        Assert.Equal(0, customer.Json("/Cart/AddToCart", ("ID", productId), ("So_Luong", "2")).GetProperty("result").GetInt32());
        var buyer = Site.Unique("khach");
        // The order is placed from the same visitor session that filled the cart.
        Assert.Equal(HttpStatusCode.Found, customer.Post("/Cart/Order", ("txt_ten", buyer), ("txt_phone", "0911111111"),
            ("txt_diachi", "Huế"), ("txt_email", buyer + "@mail.example"), ("txt_ghichu", "giao sáng")).StatusCode);
        // A new order raises the unread-order counter by exactly one.
        Assert.Equal(unread + 1, Count(admin, "ordermoi"));

        // The order ID is the cell just before the buyer's unique name in the order list.
        var id = Regex.Match(admin.AllPages("/Manager_Order"), "<td>(\\d+)</td>\\s*<td>" + buyer + "</td>").Groups[1].Value;
        // The order still shows a product deleted since it was bought.
        Site.AssertRedirect(admin.Post("/Manager_San_Pham/Delete", ("select_item", productId)), "/Manager_San_Pham");
        var detail = admin.Text("/Manager_Order/Detail/" + id);
        Assert.Contains("Huế", detail);
        // The line shows quantity 2, unit price 1500 and a line total of 2 × 1500 = 3000, with
        // either "," or "." accepted as the thousands separator.
        Assert.Matches("<td>" + product + "</td><td class=\"center\">2</td><td class=\"center\">1[,.]500</td><td class=\"center\">3[,.]000</td>", detail);
        Assert.Matches("id=\"tonggia\">3[,.]000<", detail);
        // Opening the detail page marks the order as read, so the counter is back to its earlier
        // value.
        Assert.Equal(unread, Count(admin, "ordermoi"));
        // A second visit must not lower the counter again.
        admin.Text("/Manager_Order/Detail/" + id);
        Assert.Equal(unread, Count(admin, "ordermoi"));

        // Deleting the order removes it from every list page.
        Site.AssertRedirect(admin.Post("/Manager_Order/Delete", ("select_item", id)), "/Manager_Order");
        Assert.DoesNotContain(buyer, admin.AllPages("/Manager_Order"));
    }

    [Fact]
    public void Contact_counted_today_listed_and_deleted()
    {
        var admin = Site.Admin();
        // The counter for today's contacts is read first, so other contacts already present do not
        // affect the check.
        int today = Count(admin, "contactmoi");
        var title = Site.Unique("tieude");
        // The message is sent from a fresh visitor session, and a successful send answers with
        // 302.
        Assert.Equal(HttpStatusCode.Found, new Site().Post("/Contact/Send", ("txt_tieude", title), ("txt_name", "Lan"),
            ("txt_email", "lan@mail.example"), ("txt_phone", "0922222222"), ("txt_noidung", "hỏi giá")).StatusCode);
        Assert.Equal(today + 1, Count(admin, "contactmoi"));
        var id = RowId(admin.Text("/Manager_Contact"), title);
        Assert.NotEqual("", id);
        Site.AssertRedirect(admin.Post("/Manager_Contact/Delete", ("select_item", id)), "/Manager_Contact");
        Assert.DoesNotContain(title, admin.Text("/Manager_Contact"));
        // Deleting the contact lowers the counter back to its starting value.
        Assert.Equal(today, Count(admin, "contactmoi"));
    }

    [Fact]
    public void Newsletter_signup_listed_and_deleted()
    {
        var admin = Site.Admin();
        var email = Site.Unique("tin") + "@mail.example";
        // A visitor signs up and is redirected to the site root.
        Site.AssertRedirect(new Site().Post("/Manager_Newsletter/Sign_Up", ("txt_signup_email", email)), "/");
        // The subscriber ID is the cell just before the email in the list.
        var id = Regex.Match(admin.AllPages("/Manager_Newsletter"), "<td>(\\d+)</td>\\s*<td>" + Regex.Escape(email) + "</td>").Groups[1].Value;
        Assert.NotEqual("", id);
        Site.AssertRedirect(admin.Post("/Manager_Newsletter/Delete", ("select_item", id)), "/Manager_Newsletter");
        Assert.DoesNotContain(email, admin.AllPages("/Manager_Newsletter"));
    }

    [Fact]
    public void Site_info_edit_shows_new_values()
    {
        var admin = Site.Admin();
        // The form is read as it is stored, since this test writes to shared data.
        var page = admin.Page("/Manager_InfoWebsite");
        // The stored values, to put back afterwards (other tests read the site info).
        var old = Regex.Matches(page, "type=\"text\" name=\"(\\w+)\"(?: value=\"([^\"]*)\")?")
            .Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
            .Append(("txt_input_mota", WebUtility.HtmlDecode(Regex.Match(page, "name=\"txt_input_mota\">([^<]*)<").Groups[1].Value)))
            .ToArray();
        // 13 text inputs plus the description textarea make 14 fields, and any other count means
        // the form changed shape.
        Assert.Equal(14, old.Length);
        var name = Site.Unique("Cửa hàng ");
        // Only the name and phone number change; every other field is posted back unchanged.
        var changed = old.Select(f => f.Item1 == "txt_input_ten" ? (f.Item1, name) : f.Item1 == "txt_input_phone" ? (f.Item1, "0933333333") : f).ToArray();
        // A successful edit redirects to /Admin.
        Site.AssertRedirect(admin.Post("/Manager_InfoWebsite/Edit", changed), "/Admin");
        var after = admin.Text("/Manager_InfoWebsite");
        Assert.Contains("value=\"" + name + "\"", after);
        Assert.Contains("value=\"0933333333\"", after);
        // Posting the saved values restores the site info for other tests.
        Site.AssertRedirect(admin.Post("/Manager_InfoWebsite/Edit", old), "/Admin");
    }
}
