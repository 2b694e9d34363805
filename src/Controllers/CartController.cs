/*
 * Keeps a shopping cart in the session under the key Cart and exposes it through views and Ajax
 * actions that return a JSON result code, 0 for success and 1 for failure. Item re-reads each
 * product from the database to build HTML table rows and a grand total from current prices. Order
 * saves the order and its lines, then mails a notice. The other actions change the cart and write
 * it back to the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using Project_Website.Helper;
using Project_Website.Models;
using System.Net.Mail;

namespace Project_Website.Controllers
{
	public class CartController : Controller
	{
		private SystemDBContext _DBContext = new SystemDBContext();
		private Lib l = new Lib();
		public ActionResult Index()
		{
			CartModel cart = new CartModel();
			cart.Cart = (Cart)Session["Cart"];
			return View(cart);
		}

		public ActionResult Item()
		{            
            // The page row with ID 3 becomes the view model, and it is null if that row is
            // missing.
            Page p = _DBContext.Pages.FirstOrDefault(o => o.ID == 3);

			CartModel cart = new CartModel();
			cart.Cart = (Cart)Session["Cart"];
			if (cart != null && cart.Cart != null)
			{

				string hienthi_cart = "";
				double tongall = 0;
                int sl = 0;
				// Iterates over a copy of the list because lines for missing or deleted products
				// are removed from the cart inside the loop.
				foreach (var item in cart.Cart.ListItem.ToList())
				{
                    sl++;
					San_Pham sp = _DBContext.San_Phams.Where(i => i.Tinh_trang_xoa == false && i.ID == item.ID).FirstOrDefault();
					if (sp == null)
					{
						// The line is dropped from the session cart itself and skipped, so it adds
						// nothing to the grand total.
						cart.Cart.RemoveFromCart(item.ID);
						continue;
					}
                    
					//hiển thị giỏ hàng
					double thanhtien = sp.Don_gia * item.So_Luong;
					hienthi_cart += "<tr>";

                    // Image and name both link to the product page built from the site base URL,
                    // the catalog path from Menu.Menu_Catalog_SanPham and the slug.
                    hienthi_cart += "<td style=\"width: 70px;\" class=\"image\"><a href=\"" + Setting.Name_Website() + "/shop/" + Menu.Menu_Catalog_SanPham(sp.ID) + "/" + sp.Slug + "\">" + "<img width=\"70px\" src=\"" + Setting.Name_Website() + "/" + sp.Anh_dai_dien + "\"></a>" + " </td>";

					hienthi_cart += "<td class=\"name\">" + "<a href=\"" + Setting.Name_Website() + "/shop/" + Menu.Menu_Catalog_SanPham(sp.ID) + "/" + sp.Slug + "\">" + HttpUtility.HtmlEncode(sp.Ten) + "</a>";
					hienthi_cart += "<div>" + "</div>";
					hienthi_cart += "</td>";
					hienthi_cart += "<td  style=\"width:78px\" class=\"quantity\">";
					// On change, the quantity box calls the page's UpdateQuantity script with the
					// product ID. Its min and max only constrain the browser input.
					hienthi_cart += "<input style=\"width:46px;float: left;margin-right:5px;text-align: center;\" type=\"number\"  min=\"1\" max=\"50\" onchange=\"return UpdateQuantity(" + item.ID + ",this.value);\" name=\"txt_sl\" value=\"" + item.So_Luong + "\" >";
					hienthi_cart += " <a style=\"isplay: block;float: left;\" onclick=\"return RemoveFromCart('" + sp.ID + "');\" href=\"javascript:void(0)\"><img alt=\"\" src=\"http://images.example/wp-content/themes/shop-pc/images/giohang/btn_delete.png\"></a>";
					hienthi_cart += " </td>";
					// Prices use the custom format 0,000, so 300000 renders as 300,000 with the
					// current culture's group separator, followed by VNĐ.
					hienthi_cart += "<td style=\"width:100px\" class=\"price \">" + String.Format("{0:0,000}", sp.Don_gia) + " VNĐ</td>";
					hienthi_cart += "<td style=\"width:100px\" class=\"total-price\">" + String.Format("{0:0,000}", thanhtien) + " VNĐ</td>";
					hienthi_cart += " </tr>";
					tongall += thanhtien;
				}

				ViewBag.hienthi_listitem = hienthi_cart;
				ViewBag.hienthi_tongall = tongall;  

				return View(p);
			}
			else
			{
				// With no cart in the session, the visitor is sent back to the shop index instead
				// of seeing an empty cart page.
				return RedirectToAction("Index", "Shop");
			}
		}

        /// <summary>
        /// Fails only when no product has the given ID.
        /// </summary>
        [HttpPost]
        public JsonResult AddToCart(int ID, int So_Luong)
        {
            var rs = new { result = 1, message = "Fail" };
            var sp = _DBContext.San_Phams.FirstOrDefault(x => x.ID == ID);
            if (sp != null)
            {
                Cart cartsession = (Cart)Session["Cart"];
                if (cartsession == null)
                {
                    cartsession = new Cart();
                }
                // The line price and total come from the current database price, and the colour
                // Mau starts empty. Example: Don_gia 200000 and So_Luong 3 give Tong_Gia 600000.
                var item = new CartItem
                {
                    ID = sp.ID,
                    Mau = "",
                    Gia=sp.Don_gia,
                    So_Luong = So_Luong,
                    Tong_Gia = So_Luong * sp.Don_gia
                };
                cartsession.AddToCart(item, So_Luong);
                Session["Cart"] = cartsession;
                rs = new { result = 0, message = "Success" };
            }
            return Json(rs);
        }

		//Xóa giỏ hàng bằng Ajax
		[HttpPost]
		public JsonResult RemoveFromCart(int id)
		{
			// Fails only when the session holds no cart, and an ID that is not in the cart still
			// reports success.
			var rs = new { result = 1, message = "Fail" };
			Cart cart = (Cart)Session["Cart"];
			if (cart != null)
			{
				cart.RemoveFromCart(id);
				Session["Cart"] = cart;
				rs = new { result = 0, message = "Success" };
			}
			return Json(rs);

		}

		//Cập nhật số lượng sản phẩm trong giỏ hàng bằng Ajax
		[HttpPost]
		public JsonResult UpdateQuantity(int ID, int So_Luong)
		{
			var rs = new { result = 1, message = "Fail" };
			Cart cart = (Cart)Session["Cart"];
			if (cart != null)
			{
				cart.UpdateQuantity(ID, So_Luong);
				Session["Cart"] = cart;
				rs = new { result = 0, message = "Success" };
			}
			return Json(rs);
		}

		//Xóa giỏ hàng bằng Ajax
		[HttpPost]
		public JsonResult Empty()
		{
			var rs = new { result = 1, message = "Fail" };
			Cart cart = (Cart)Session["Cart"];
			if (cart != null)
			{
				// Removes the session entry entirely, so later reads get null, exactly as for a
				// visitor who never added anything.
				Session.Remove("Cart");
				rs = new { result = 0, message = "Success" };
			}
			return Json(rs);
		}

		/// <summary>
		/// Returns the total item count: a is always empty, b holds the summed quantities and c is
		/// a fixed label. Example: quantities 2 and 3 give b = 5.
		/// </summary>
		[HttpPost]
		public ActionResult View_Cart_Express()
		{
			string hienthi_cart = "";
			double tong_sl = 0;

			CartModel cart = new CartModel();
			cart.Cart = (Cart)Session["Cart"];
			if (cart != null && cart.Cart != null)
			{
				foreach (var item in cart.Cart.ListItem)
				{
					tong_sl += item.So_Luong;
				}
			}
			var result = new { a = hienthi_cart, b = tong_sl, c = "Cập nhập" };
			return Json(result);
		}

        /// <summary>
        /// Places the order only when model binding is valid and the session cart has at least one
        /// line. Otherwise it returns to the cart page.
        /// </summary>
        [HttpPost]
        public ActionResult Order(Project_Website.Models.Order order, List_Order list_order, FormCollection frm)
        {
            if (ModelState.IsValid && Session["Cart"] != null && ((Cart)Session["Cart"]).ListItem.Count > 0)
            {
                order.Ten = frm["txt_ten"];
                order.Phone = frm["txt_phone"];
                order.Dia_chi = frm["txt_diachi"];
                order.Email = frm["txt_email"];
                order.Ghi_chu = frm["txt_ghichu"];
                order.Nguoi_doc = ",";
                order.Ngay_tao = DateTime.Now;
                order.Tinh_trang_xoa = false;
                _DBContext.Orders.Add(order);
                // The order is saved first so that order.ID is filled in, because every order line
                // below refers to it.
                _DBContext.SaveChanges();

                //Luu thong tin san pham khach mua
                CartModel cart = new CartModel();
                cart.Cart = (Cart)Session["Cart"];
                if (cart != null && cart.Cart != null)
                {
                    foreach (var item in cart.Cart.ListItem)
                    {
                        list_order.ID_Order = order.ID;
                        list_order.ID_Item = item.ID;
                        list_order.So_luong = item.So_Luong;
                        list_order.Mau = item.Mau;
                        list_order.Ngay_tao = DateTime.Now;
                        list_order.Tinh_trang_xoa = false;
                        _DBContext.List_Orders.Add(list_order);
                        _DBContext.SaveChanges();
                    }
                }
                // The notice goes to the Email of the non-deleted Info_Website row with ID 1.
                Info_Website inf = _DBContext.Info_Websites.Where(i=>i.Tinh_trang_xoa==false && i.ID==1).OrderByDescending(i=>i.ID).FirstOrDefault();
                string to = inf.Email;
                string body = "Thông đặt hàng khách hàng:";
                // Customer values are HTML-encoded because the body is sent as HTML. The body
                // links to the order's page in the management area.
                body += "<html><br/>Full name: " + HttpUtility.HtmlEncode(order.Ten);
                body += "<br/>Phone: " + HttpUtility.HtmlEncode(order.Phone);
                body += "<br/> Email: " + HttpUtility.HtmlEncode(order.Email);
                body += "<br/>Note: " + HttpUtility.HtmlEncode(order.Ghi_chu);
                body += "<br/><a href=\"" + Setting.Name_Website() + "/Manager_Order/Detail/" + order.ID + "\">Xem chi tiết đặt hàng</a>";
                body += "</html>";
                string result = "Không gửi mail được";
                try
                {
                    WebMail.SmtpServer = "mail.shop.example";                    
                    WebMail.SmtpPort = 25;
                    WebMail.UserName = "sale@shop.example";
                    // The SMTP password comes from the SmtpPassword application setting. Server,
                    // port, account and sender are fixed here.
                    WebMail.Password = System.Configuration.ConfigurationManager.AppSettings["SmtpPassword"];
                    WebMail.From = "sale@shop.example";
                    WebMail.Send(to: to, subject: "Thông tin liên hệ khách hàng", body: body, isBodyHtml: true);
                    // EmptyCart acts on the object held in the session, so the customer's cart is
                    // cleared without reassigning Session["Cart"].
                    cart.Cart.EmptyCart();//Xoa gio hang
                    return RedirectToAction("Order_Sucess", "Cart");
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                    cart.Cart.EmptyCart();//Đơn hàng đã lưu: xoá giỏ hàng dù mail không gửi được
                    return RedirectToAction("Order_Sucess", "Cart");
                }
                
            }
            return RedirectToAction("Item", "Cart");
        }

        public ActionResult Order_Sucess()
        {
            return View();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }

}
