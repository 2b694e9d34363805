using System.Net;

public class DataTests
{
    [Fact]
    public void Account_created_by_an_admin_can_log_in_with_its_own_password_only()
    {
        var admin = Site.Admin();
        string email = Site.Unique("qt") + "@shop.example";
        var r = admin.Post("/Quan_Tri/Create", ("txt_input_hoten", "Nguyễn Văn A"), ("thumbnail_input", ""),
            ("txt_input_dienthoai", "0901234567"), ("txt_input_email", email), ("txt_input_pass", "matkhau1"),
            ("txt_input_repass", "matkhau1"), ("txt_input_diachi", "Hà Nội"), ("txt_input_sothich", "Đọc sách"),
            ("txt_input_nghenghiep", "Bán hàng"), ("txt_input_gioithieu", "Nhân viên"), ("select_khuvuc", "1"));
        Assert.Equal("/Quan_Tri", r.Headers.Location?.OriginalString);

        var ok = new Site().Post("/Admin/Login", ("txt_taikhoan", email), ("txt_matkhau", "matkhau1"));
        Assert.Equal("/Admin", ok.Headers.Location?.OriginalString);
        var wrong = new Site().Post("/Admin/Login", ("txt_taikhoan", email), ("txt_matkhau", "matkhau2"));
        Assert.Equal(HttpStatusCode.OK, wrong.StatusCode);
    }

    [Fact]
    public void Adding_an_unknown_product_to_the_cart_fails()
    {
        var result = new Site().Json("/Cart/AddToCart", ("ID", "999999"), ("So_Luong", "1"));
        Assert.Equal(1, result.GetProperty("result").GetInt32());
    }
}
