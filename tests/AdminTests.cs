using System.Net;
using System.Text.RegularExpressions;

public class AdminTests
{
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
        var r = s.Post("/Admin/Login", ("txt_taikhoan", "admin@shop.example"), ("txt_matkhau", "wrong"));
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Contains("Tài khoản không tồn tại", WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result));
        var empty = WebUtility.HtmlDecode(s.Post("/Admin/Login", ("txt_taikhoan", ""), ("txt_matkhau", "")).Content.ReadAsStringAsync().Result);
        Assert.Contains("Nhập email", empty);
        Assert.Contains("Nhập password", empty);
        Site.AssertRedirect(s.Get("/Admin/Index"), "/Admin/Login");

        var admin = Site.Admin();
        var home = admin.Text("/Admin/Index");
        Assert.Contains("User: ", home);
        Assert.Contains("id=\"ordermoi\"", home);
        Site.AssertRedirect(admin.Get("/Admin/Logout"), "/");
        Site.AssertRedirect(admin.Get("/Admin/Index"), "/Admin/Login");
        Site.AssertRedirect(admin.Get("/Quan_Tri"), "/Admin/Login");
    }

    [Fact]
    public void Account_create_gets_next_code_and_edit_shows_password()
    {
        var admin = Site.Admin();
        var before = admin.AllPages("/Quan_Tri");
        int last = Regex.Matches(before, "<td>QT(\\d{5})</td>").Max(m => int.Parse(m.Groups[1].Value));
        var email = Site.Unique("qt") + "@shop.example";
        (string, string)[] Form(string pass, string repass) => new[] {
            ("txt_input_hoten", "Người thử"), ("thumbnail_input", ""), ("txt_input_dienthoai", "0900000000"),
            ("txt_input_email", email), ("txt_input_pass", pass), ("txt_input_repass", repass),
            ("txt_input_diachi", "Hà Nội"), ("txt_input_sothich", "đọc"), ("txt_input_nghenghiep", "bán hàng"),
            ("txt_input_gioithieu", "thử"), ("select_khuvuc", "0") };

        var refused = admin.Post("/Quan_Tri/Create", Form("pw1", "pw2"));
        Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
        Assert.Contains("Password không giống nhau", WebUtility.HtmlDecode(refused.Content.ReadAsStringAsync().Result));
        Assert.DoesNotContain(email, admin.AllPages("/Quan_Tri"));

        Site.AssertRedirect(admin.Post("/Quan_Tri/Create", Form("pw1", "pw1")), "/Quan_Tri");
        var row = Regex.Match(admin.AllPages("/Quan_Tri"),
            "<td>(QT\\d{5})</td>\\s*<td>Người thử</td>\\s*<td>" + Regex.Escape(email) + "</td>\\s*<td><a href=\"/Quan_Tri/Edit/(\\d+)\"");
        Assert.Equal("QT" + (last + 1).ToString("D5"), row.Groups[1].Value);

        var edit = admin.Page("/Quan_Tri/Edit/" + row.Groups[2].Value);
        Assert.Equal(2, Regex.Matches(edit, "type=\"password\" name=\"txt_input_\\w+\" value=\"pw1\"").Count);
        // A refused edit renders the Edit view again, with no model (the action returns Create()).
        var refusedEdit = admin.Post("/Quan_Tri/Edit/" + row.Groups[2].Value, Form("pw3", "pw4"));
        Assert.Equal(HttpStatusCode.OK, refusedEdit.StatusCode);
        Assert.Contains("Password không giống nhau", WebUtility.HtmlDecode(refusedEdit.Content.ReadAsStringAsync().Result));
        Site.AssertRedirect(admin.Post("/Quan_Tri/Edit/" + row.Groups[2].Value, Form("pw3", "pw3")), "/Quan_Tri");
        Site.AssertRedirect(new Site().Post("/Admin/Login", ("txt_taikhoan", email), ("txt_matkhau", "pw3")), "/Admin");
    }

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
        var id = RowId(admin.Text("/" + c), name);
        Assert.NotEqual("", id);

        var edit = admin.Text("/" + c + "/Edit/" + id);
        Assert.Contains("value=\"File/" + name + ".jpg\"", edit);
        if (c == "Manager_Banner") Assert.Contains("<option value=\"3\" selected=\"selected\">", edit);
        Site.AssertRedirect(admin.Post("/" + c + "/Edit/" + id, Form(name + "b")), "/" + c);
        Assert.Equal(id, RowId(admin.Text("/" + c), name + "b"));

        Site.AssertRedirect(admin.Post("/" + c + "/Delete", ("select_item", id)), "/" + c);
        Assert.DoesNotContain(name, admin.Text("/" + c));
    }

    [Fact]
    public void Order_is_counted_until_opened_and_detail_lists_lines_and_total()
    {
        var admin = Site.Admin();
        var product = Site.Unique("sp");
        var r = admin.Post("/Manager_San_Pham/Create", ("select_item", "false"), ("txt_size", "false"), ("Luu_tam", "false"),
            ("Thumbnail_Input", "File/sp.jpg"), ("title_post", product), ("editor_post_main", "nội dung"), ("txt_giasp", "1500"),
            ("txt_soluong", "10"), ("txt_giakhuyenmai", "0"), ("select_tinhtrang", "1"));
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        var productId = Regex.Match(r.Headers.Location.OriginalString, "/Manager_San_Pham/Edit/(\\d+)").Groups[1].Value;

        int unread = Count(admin, "ordermoi");
        var customer = new Site();
        Assert.Equal(0, customer.Json("/Cart/AddToCart", ("ID", productId), ("So_Luong", "2")).GetProperty("result").GetInt32());
        var buyer = Site.Unique("khach");
        Assert.Equal(HttpStatusCode.Found, customer.Post("/Cart/Order", ("txt_ten", buyer), ("txt_phone", "0911111111"),
            ("txt_diachi", "Huế"), ("txt_email", buyer + "@mail.example"), ("txt_ghichu", "giao sáng")).StatusCode);
        Assert.Equal(unread + 1, Count(admin, "ordermoi"));

        var id = Regex.Match(admin.AllPages("/Manager_Order"), "<td>(\\d+)</td>\\s*<td>" + buyer + "</td>").Groups[1].Value;
        var detail = admin.Text("/Manager_Order/Detail/" + id);
        Assert.Contains("Huế", detail);
        Assert.Matches("<td>" + product + "</td><td class=\"center\">2</td><td class=\"center\">1[,.]500</td><td class=\"center\">3[,.]000</td>", detail);
        Assert.Matches("id=\"tonggia\">3[,.]000<", detail);
        Assert.Equal(unread, Count(admin, "ordermoi"));
        admin.Text("/Manager_Order/Detail/" + id);
        Assert.Equal(unread, Count(admin, "ordermoi"));

        Site.AssertRedirect(admin.Post("/Manager_Order/Delete", ("select_item", id)), "/Manager_Order");
        Assert.DoesNotContain(buyer, admin.AllPages("/Manager_Order"));
    }

    [Fact]
    public void Contact_counted_today_listed_and_deleted()
    {
        var admin = Site.Admin();
        int today = Count(admin, "contactmoi");
        var title = Site.Unique("tieude");
        Assert.Equal(HttpStatusCode.Found, new Site().Post("/Contact/Send", ("txt_tieude", title), ("txt_name", "Lan"),
            ("txt_email", "lan@mail.example"), ("txt_phone", "0922222222"), ("txt_noidung", "hỏi giá")).StatusCode);
        Assert.Equal(today + 1, Count(admin, "contactmoi"));
        var id = RowId(admin.Text("/Manager_Contact"), title);
        Assert.NotEqual("", id);
        Site.AssertRedirect(admin.Post("/Manager_Contact/Delete", ("select_item", id)), "/Manager_Contact");
        Assert.DoesNotContain(title, admin.Text("/Manager_Contact"));
        Assert.Equal(today, Count(admin, "contactmoi"));
    }

    [Fact]
    public void Newsletter_signup_listed_and_deleted()
    {
        var admin = Site.Admin();
        var email = Site.Unique("tin") + "@mail.example";
        Site.AssertRedirect(new Site().Post("/Manager_Newsletter/Sign_Up", ("txt_signup_email", email)), "/");
        var id = Regex.Match(admin.AllPages("/Manager_Newsletter"), "<td>(\\d+)</td>\\s*<td>" + Regex.Escape(email) + "</td>").Groups[1].Value;
        Assert.NotEqual("", id);
        Site.AssertRedirect(admin.Post("/Manager_Newsletter/Delete", ("select_item", id)), "/Manager_Newsletter");
        Assert.DoesNotContain(email, admin.AllPages("/Manager_Newsletter"));
    }

    [Fact]
    public void Site_info_edit_shows_new_values()
    {
        var admin = Site.Admin();
        var page = admin.Page("/Manager_InfoWebsite");
        // The stored values, to put back afterwards (other tests read the site info).
        var old = Regex.Matches(page, "type=\"text\" name=\"(\\w+)\"(?: value=\"([^\"]*)\")?")
            .Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
            .Append(("txt_input_mota", WebUtility.HtmlDecode(Regex.Match(page, "name=\"txt_input_mota\">([^<]*)<").Groups[1].Value)))
            .ToArray();
        Assert.Equal(14, old.Length);
        var name = Site.Unique("Cửa hàng ");
        var changed = old.Select(f => f.Item1 == "txt_input_ten" ? (f.Item1, name) : f.Item1 == "txt_input_phone" ? (f.Item1, "0933333333") : f).ToArray();
        Site.AssertRedirect(admin.Post("/Manager_InfoWebsite/Edit", changed), "/Admin");
        var after = admin.Text("/Manager_InfoWebsite");
        Assert.Contains("value=\"" + name + "\"", after);
        Assert.Contains("value=\"0933333333\"", after);
        Site.AssertRedirect(admin.Post("/Manager_InfoWebsite/Edit", old), "/Admin");
    }
}
