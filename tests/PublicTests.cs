/*
 * Drives the running site over HTTP from two sides: an admin session creates categories, products,
 * posts, banners, menus, pages and logos through the manager forms, then a fresh anonymous session
 * reads the public pages and checks the rendered HTML. The helpers Category, Product and Post
 * return the codes or IDs that later requests need, reading them back from a create form, a
 * redirect Location or a search response. Every name gets a random suffix from Site.Unique, so
 * runs against the same database do not collide. Cart and order tests keep the cart between
 * requests through the anonymous session's cookies.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

public class PublicTests
{
    // A category in menu position 1 (shop) or 2 (blog), top level; its slug is the lower-cased name. Returns its Code.
    static string Category(Site admin, string name, string position = "1")
    {
        Site.AssertRedirect(admin.Post("/Manager_Danh_Muc/Create", ("txt_input_ten_vn", name), ("select_loaimenu", position),
            ("select_item", "false"), ("Thumbnail_Input", "")), "/Manager_Danh_Muc");
        // The new category's code is only visible as an option on a content create form, so the
        // product form is read for position 1 and the post form for any other position.
        var tree = position == "1" ? "/Manager_San_Pham/Create" : "/Manager_Tin_Tuc/Create";
        // Captures the code of the option whose label starts with the name; the trailing \b stops
        // a longer label that merely begins with this name from matching.
        var code = Regex.Match(admin.Page(tree), "value=\"(MN\\d+)\"/>" + name + "\\b").Groups[1].Value;
        // An empty group means no option matched, so the create did not take effect or the option
        // markup differs.
        Assert.NotEqual("", code);
        return code;
    }

    // A product in the given categories; returns its ID.
    static string Product(Site admin, string name, string codes, string price, string state, bool draft = false, params string[] sizes)
    {
        // Builds the fields in the order the form posts them: every category code as select_item
        // then a "false" entry, every size as txt_size then "false", then the single fields. For
        // codes "A,B" and sizes S, M this gives select_item A, B, false and txt_size S, M, false.
        // Luu_tam "true" is what the draft product in the shop test uses.
        var f = codes.Split(',').Select(c => ("select_item", c)).Append(("select_item", "false"))
            .Concat(sizes.Select(s => ("txt_size", s))).Append(("txt_size", "false"))
            .Concat(new[] { ("Luu_tam", draft ? "true" : "false"), ("Thumbnail_Input", "/img/" + name + ".jpg"), ("title_post", name),
                ("editor_post_main", "<p>Mô tả " + name + "</p>"), ("txt_giasp", price), ("txt_soluong", "10"),
                ("txt_giakhuyenmai", "0"), ("select_tinhtrang", state) });
        var r = admin.Post("/Manager_San_Pham/Create", f.ToArray());
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // The ID comes from the redirect to the product's edit page; a Location of any other shape
        // yields an empty string here rather than a failure.
        return Regex.Match(r.Headers.Location.OriginalString, "^/Manager_San_Pham/Edit/(\\d+)$").Groups[1].Value;
    }

    // A live post in the given categories (codes, comma-separated); returns its ID.
    static string Post(Site admin, string title, string codes)
    {
        var f = codes.Split(',').Select(c => ("check_menu", c)).Append(("check_menu", "false"))
            .Concat(new[] { ("Luu_tam", "false"), ("Thumbnail_Input", "/img/" + title + ".jpg"), ("title_post", title),
                ("editor_post_main", "<p>Nội dung " + title + "</p>"), ("txt_mota", "Tóm tắt " + title) });
        Site.AssertRedirect(admin.Post("/Manager_Tin_Tuc/Create", f.ToArray()), "/Manager_Tin_Tuc");
        // Creating a post redirects only to the list, so the ID is recovered by searching for the
        // unique title; DataResponse holds HTML whose first edit link carries the ID.
        var table = admin.Json("/Manager_Tin_Tuc/Search", ("title", title)).GetProperty("DataResponse").GetString();
        return Regex.Match(table, "/Manager_Tin_Tuc/Edit/(\\d+)").Groups[1].Value;
    }

    [Fact]
    public void Home_shows_category_banner_footer_menu_and_sidebar_post()
    {
        var admin = Site.Admin();
        var cat = Site.Unique("Homecat");
        Category(admin, cat);
        var banner = Site.Unique("Banner");
        Site.AssertRedirect(admin.Post("/Manager_Banner/Create", ("txt_input_ten", banner), ("txt_input_mota", "Mô tả " + banner),
            ("txt_input_trichdan", ""), ("txt_input_tenbutton", "Xem " + banner), ("txt_input_link", "/shop/"),
            ("Thumbnail_Input", "/img/" + banner + ".jpg"), ("select_menu", "2"), ("select_style", "1")), "/Manager_Banner");
        var footer = Site.Unique("Footer");
        // The menu position chosen here is what the test later expects to find inside the footer3
        // list.
        Site.AssertRedirect(admin.Post("/Manager_Custom_Menu/Create", ("txt_input_ten", footer), ("txt_input_link", "/page/" + footer + "/"),
            ("select_loaimenu", "2"), ("select_vitrimenu", "3"), ("select_vitrisubmenu", "0")), "/Manager_Custom_Menu");
        var post = Site.Unique("Sidebar");
        // The post is filed under the fixed code MN00023; the last assertion expects a
        // /blog/<category>/<slug>/ link to it on the home page.
        Post(admin, post, "MN00023");

        // A new Site carries no admin cookie, so this is the page an anonymous visitor gets.
        var home = new Site().Text("/");
        // The category must appear twice: as a plain link and as a menu-title entry, both at its
        // lower-cased slug.
        Assert.Contains("<a href=\"/shop/" + cat.ToLower() + "/\">" + cat + "</a>", home);
        Assert.Contains("/shop/" + cat.ToLower() + "\"><span class=\"menu-title\">" + cat + "</span>", home);
        Assert.DoesNotContain("<a <a", home);
        Assert.Contains("<h3>" + banner + "</h3>", home);
        Assert.Contains("<a href=\"/shop/\">Xem " + banner + "</a>", home);
        // The footer link is looked for only inside the first footer3 list; without Singleline, .
        // stops at a newline, so the whole list must sit on one line.
        Assert.Contains("<a href=\"/page/" + footer + "/\">" + footer + "</a>", Regex.Match(home, "<ul class=\"footer3\">.*?</ul>").Value);
        // The category segment of the blog address is left open with a wildcard.
        Assert.Matches("<a href=\"/blog/[^/\"]+/" + post.ToLower() + "/\">" + post + "</a>", home);
    }

    [Fact]
    public void Shop_lists_live_products_of_a_category_and_shows_a_product()
    {
        var admin = Site.Admin();
        var cat = Site.Unique("Shopcat");
        var code = Category(admin, cat);
        var other = Category(admin, Site.Unique("Othercat"));
        var name = Site.Unique("Ao");
        // The live product costs 150000, has state 1 and sizes S and M; the draft has state 2; the
        // third sits in another category and must not leak into this one's list.
        var id = Product(admin, name, code, "150000", "1", false, "S", "M");
        var draft = Site.Unique("Draft");
        Product(admin, draft, code, "0", "2", true);
        var elsewhere = Site.Unique("Else");
        Product(admin, elsewhere, other, "90000", "1");
        // Adds a colour to the live product; success is a redirect back to its edit page.
        Site.AssertRedirect(admin.Post("/Manager_San_Pham/Create_Color", ("txt_input_tenmau", "Đỏ"), ("txt_input_mamau", "ff0000"),
            ("txt_input_idpost", id)), "/Manager_San_Pham/Edit/" + id);

        var site = new Site();
        // A product address is /shop/<category slug>/<product slug>/, both slugs being the
        // lower-cased names.
        var link = "/shop/" + cat.ToLower() + "/" + name.ToLower() + "/";
        var list = site.Text("/shop/" + cat.ToLower() + "/");
        Assert.Contains("<h1>" + cat + "</h1>", list);
        Assert.Contains("<a href=\"" + link + "\">", list);
        Assert.DoesNotContain(draft, list);
        Assert.DoesNotContain(elsewhere, list);
        var all = site.Text("/shop/");
        Assert.Contains(link, all);
        Assert.DoesNotContain(draft, all);

        var page = site.Text(link);
        // 150000 is shown with a comma thousands separator and the VNĐ suffix.
        Assert.Contains("150,000 VNĐ", page);
        Assert.Matches("onclick=\"return Load_ViewCL\\('\\d+'\\);\" style=\"background:#ff0000\">Đỏ</a>", page);
        Assert.Contains("<li><span>S</span></li><li><span>M</span></li>", page);
        Assert.Contains("onclick=\"return AddToCart('" + id + "');\"", page);
        // The draft is absent from both lists yet still answers at its own address, showing Out of
        // stock.
        Assert.Contains("Out of stock", site.Text("/shop/" + cat.ToLower() + "/" + draft.ToLower() + "/"));

        // Unknown categories and products answer with a 302 to the 404 page, not a 404 status.
        Site.AssertRedirect(site.Get("/shop/no-such-category/"), "/404-not-found");
        Site.AssertRedirect(site.Get("/shop/" + cat.ToLower() + "/no-such-product/"), "/404-not-found");
    }

    [Fact]
    public void Cart_adds_updates_removes_and_empties()
    {
        var admin = Site.Admin();
        var code = Category(admin, Site.Unique("Cartcat"));
        var a = Product(admin, Site.Unique("Cart"), code, "150000", "1");
        var b = Product(admin, Site.Unique("Cart"), code, "20000", "1");
        var site = new Site();
        // With an empty cart the cart page redirects to the shop.
        Site.AssertRedirect(site.Get("/Cart/Item"), "/shop");
        // Field b of the cart summary counts units, so an empty cart gives 0.
        Assert.Equal(0, site.Json("/Cart/View_Cart_Express").GetProperty("b").GetDouble());

        // AddToCart reports 0 for a known product; an ID with no product behind it gives 1.
        Assert.Equal(0, site.Json("/Cart/AddToCart", ("ID", a), ("So_Luong", "2")).GetProperty("result").GetInt32());
        site.Json("/Cart/AddToCart", ("ID", a), ("So_Luong", "1"));
        site.Json("/Cart/AddToCart", ("ID", b), ("So_Luong", "1"));
        Assert.Equal(1, site.Json("/Cart/AddToCart", ("ID", "999999"), ("So_Luong", "1")).GetProperty("result").GetInt32());
        // Units add up across calls: 2 + 1 of a and 1 of b give 4, and the cart page shows a
        // single line for a with quantity 3.
        Assert.Equal(4, site.Json("/Cart/View_Cart_Express").GetProperty("b").GetDouble());
        var item = site.Text("/Cart/Item");
        Assert.Contains("UpdateQuantity(" + a + ",this.value);\" name=\"txt_sl\" value=\"3\"", item);
        Assert.Contains("min=\"1\" max=\"50\"", item);
        // 3 × 150,000 + 1 × 20,000 = 470,000.
        Assert.Contains("470,000 VNĐ</strong>", item);

        site.Json("/Cart/UpdateQuantity", ("ID", a), ("So_Luong", "5"));
        // Raising a to 5 gives 5 × 150,000 + 20,000 = 770,000.
        Assert.Contains("770,000 VNĐ</strong>", site.Text("/Cart/Item"));
        site.Json("/Cart/RemoveFromCart", ("id", a));
        item = site.Text("/Cart/Item");
        Assert.DoesNotContain("UpdateQuantity(" + a + ",", item);
        // After a is removed only b's 20,000 is left.
        Assert.Contains("20,000 VNĐ</strong>", item);
        // A product deleted since it was put in the cart leaves the cart.
        admin.Post("/Manager_San_Pham/Delete", ("select_item", b));
        Assert.DoesNotContain("UpdateQuantity(" + b + ",", site.Text("/Cart/Item"));

        // Empty answers 0 when it cleared a cart; afterwards the cart page redirects again, and a
        // second Empty on the empty cart answers 1.
        Assert.Equal(0, site.Json("/Cart/Empty").GetProperty("result").GetInt32());
        Site.AssertRedirect(site.Get("/Cart/Item"), "/shop");
        Assert.Equal(1, site.Json("/Cart/Empty").GetProperty("result").GetInt32());
    }

    /// <summary>
    /// Uses MAIL_DIR when it is set; otherwise walks up from the test binaries to the folder
    /// holding README.md and reads run/mail/new below it.
    /// </summary>
    static string MailDir()
    {
        var dir = Environment.GetEnvironmentVariable("MAIL_DIR");
        if (dir != null) return dir;
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "README.md"))) root = root.Parent;
        return Path.Combine(root.FullName, "run", "mail", "new");
    }

    // The text of a message the mail stand-in stored (the site sends its HTML body base64-encoded).
    static string MailBody(string file)
    {
        var text = File.ReadAllText(file).Replace("\r\n", "\n");
        // The body starts after the first blank line that ends the headers; all whitespace, line
        // wraps included, is removed before base64 decoding and the bytes are read as UTF-8.
        return Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(text.Substring(text.IndexOf("\n\n")), "\\s", "")));
    }

    [Fact]
    public void Order_saves_its_lines_mails_the_shop_and_empties_the_cart()
    {
        var admin = Site.Admin();
        var code = Category(admin, Site.Unique("Ordercat"));
        var a = Site.Unique("Order");
        var b = Site.Unique("Order");
        var site = new Site();
        // Each product is created and put straight into the anonymous cart: 2 of a, 1 of b.
        site.Json("/Cart/AddToCart", ("ID", Product(admin, a, code, "150000", "1")), ("So_Luong", "2"));
        site.Json("/Cart/AddToCart", ("ID", Product(admin, b, code, "20000", "1")), ("So_Luong", "1"));
        // The file list is taken before ordering so only messages written by this order are read.
        var before = Directory.GetFiles(MailDir());
        var customer = Site.Unique("Khach");

        Site.AssertRedirect(site.Post("/Cart/Order", ("txt_ten", customer), ("txt_phone", "0900000000"), ("txt_diachi", "Hà Nội"),
            ("txt_email", customer + "@example.com"), ("txt_ghichu", "Giao buổi sáng")), "/Cart/Order_Sucess");
        Assert.Contains("Đặt hàng thành công", site.Text("/Cart/Order_Sucess"));
        // Placing the order leaves the cart empty.
        Assert.Equal(0, site.Json("/Cart/View_Cart_Express").GetProperty("b").GetDouble());

        // Exactly one new message must mention this customer; Single fails on none or several.
        // That message carries the admin detail link whose ID is read next.
        var mail = Directory.GetFiles(MailDir()).Except(before).Select(MailBody).Single(t => t.Contains(customer));
        var order = admin.Text("/Manager_Order/Detail/" + Regex.Match(mail, "/Manager_Order/Detail/(\\d+)").Groups[1].Value);
        Assert.Contains(customer, order);
        // The detail page lists each product name with the quantity ordered.
        Assert.Matches("<td>" + a + "</td><td class=\"center\">2</td>", order);
        Assert.Matches("<td>" + b + "</td><td class=\"center\">1</td>", order);

        // With the cart now empty, a second order is not saved.
        var again = Site.Unique("Khach");
        Site.AssertRedirect(site.Post("/Cart/Order", ("txt_ten", again), ("txt_phone", "0900000000"), ("txt_diachi", "Hà Nội"),
            ("txt_email", again + "@example.com"), ("txt_ghichu", "")), "/Cart/Item");
        // Every page of the order list is searched so an older order pushing this one further back
        // cannot hide it.
        Assert.DoesNotContain(again, admin.AllPages("/Manager_Order"));
    }

    [Fact]
    public void Page_by_slug_and_unknown_slug_reaches_404()
    {
        var admin = Site.Admin();
        var title = Site.Unique("Trang");
        Site.AssertRedirect(admin.Post("/Manager_Page/Create", ("title_post", title), ("editor_post_main", "<p>Nội dung " + title + "</p>"),
            ("txt_mota", ""), ("Thumbnail_Input", ""), ("Luu_tam", "false")), "/Manager_Page");
        var site = new Site();
        // A page's address uses its lower-cased title as slug.
        var page = site.Text("/page/" + title.ToLower() + "/");
        Assert.Contains("<h1>" + title + "</h1>", page);
        Assert.Contains("<p>Nội dung " + title + "</p>", page);
        Site.AssertRedirect(site.Get("/page/no-such-page/"), "/404-not-found");
        Assert.Contains("404 Not Found", site.Text("/404-not-found/"));
    }

    [Fact]
    public void Blog_post_by_its_address()
    {
        var admin = Site.Admin();
        var cat = Site.Unique("Blogcat");
        var title = Site.Unique("Bai");
        // Position 2 makes a blog category; the post is then reachable at /blog/<category
        // slug>/<title slug>/.
        Post(admin, title, Category(admin, cat, "2"));
        var site = new Site();
        var post = site.Text("/blog/" + cat.ToLower() + "/" + title.ToLower() + "/");
        Assert.Contains("<h1>" + title + "</h1>", post);
        Assert.Contains("<p>Nội dung " + title + "</p>", post);
        Site.AssertRedirect(site.Get("/blog/" + cat.ToLower() + "/no-such-post/"), "/404-not-found");
    }

    [Fact]
    public void Contact_is_sent_and_thanked()
    {
        var site = new Site();
        Assert.Contains("action=\"/Contact/Send\"", site.Text("/Contact"));
        var name = Site.Unique("Lienhe");
        Site.AssertRedirect(site.Post("/Contact/Send", ("txt_tieude", "Hỏi hàng"), ("txt_name", name), ("txt_email", name + "@example.com"),
            ("txt_phone", "0900000000"), ("txt_noidung", "Còn hàng không?")), "/Contact/Message");
        Assert.Contains("Cảm ơn", site.Text("/Contact/Message"));
        Assert.Contains(name, Site.Admin().Text("/Manager_Contact"));
    }

    [Fact]
    public void Lookbook_list_detail_and_album()
    {
        var admin = Site.Admin();
        var title = Site.Unique("Look");
        var id = Post(admin, title, "MN00022");
        // Three bytes named anh.png are uploaded to the post's album.
        Assert.Equal(HttpStatusCode.OK, admin.Upload("/Manager_Tin_Tuc/Upload_Album_Lookbook/" + id, new byte[] { 1, 2, 3 }, "anh.png").StatusCode);

        var site = new Site();
        Assert.Contains("<a href=\"/lookbook/" + title.ToLower() + "/\">", site.Text("/lookbook/"));
        var detail = site.Text("/lookbook/" + title.ToLower() + "/");
        Assert.Contains("<h1>" + title + "</h1>", detail);
        // The stored image keeps the .png ending under a folder named by the post ID, with a
        // generated file name and alt taken from the base name.
        Assert.Matches("<img src=\"/File/Manager/Lookbook/" + id + "/[^\"]+\\.png\" alt=\"anh\" />", detail);
        // Page is used so the raw response is checked; it must be a fragment without an html
        // element.
        var album = site.Page("/Gallery/Album/" + id);
        Assert.Contains("/File/Manager/Lookbook/" + id + "/", album);
        Assert.DoesNotContain("<html>", album);
        Assert.Contains("<h1>Gallery</h1>", site.Text("/gallery/"));
        Site.AssertRedirect(site.Get("/lookbook/no-such-look/"), "/404-not-found");
    }

    [Fact]
    public void Services_list_category_and_detail()
    {
        var admin = Site.Admin();
        var cat = Site.Unique("Dichvu");
        var code = Category(admin, cat, "2");
        var title = Site.Unique("Service");
        Post(admin, title, "MN00012," + code);
        var hidden = Site.Unique("Hidden");
        // The second post also carries MN00013: it must be missing from the main list but still
        // shown on its category page.
        Post(admin, hidden, "MN00012,MN00013," + code);

        var site = new Site();
        var link = "<a href=\"/our-services/" + cat.ToLower() + "/" + title.ToLower() + "/\">" + title + "</a>";
        var list = site.Text("/our-services/");
        Assert.Contains(link, list);
        Assert.DoesNotContain(hidden, list);
        var category = site.Text("/our-services/" + cat.ToLower() + "/");
        Assert.Contains("<h1>" + cat + "</h1>", category);
        Assert.Contains(link, category);
        Assert.Contains(hidden, category);
        Assert.Contains("<p>Nội dung " + title + "</p>", site.Text("/our-services/" + cat.ToLower() + "/" + title.ToLower() + "/"));
        Site.AssertRedirect(site.Get("/our-services/no-such-category/"), "/404-not-found");
    }

    [Fact]
    public void Logos_are_listed()
    {
        var admin = Site.Admin();
        var name = Site.Unique("Logo");
        Site.AssertRedirect(admin.Post("/Manager_Logo/Create", ("txt_input_ten", name), ("txt_input_mota", ""), ("txt_input_trichdan", ""),
            ("txt_input_tenbutton", ""), ("txt_input_link", "http://" + name + ".example/"), ("Thumbnail_Input", "/img/" + name + ".png")), "/Manager_Logo");
        // A logo renders as a link to its address wrapping the image, followed by its name, on
        // /principals/.
        Assert.Contains("<a href=\"http://" + name + ".example/\"><img src=\"/img/" + name + ".png\" alt=\"" + name + "\" /> " + name + "</a>",
            new Site().Text("/principals/"));
    }
}
