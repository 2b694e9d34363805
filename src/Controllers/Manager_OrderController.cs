/*
 * Lists, shows and soft-deletes orders for a signed-in administrator, and every action first
 * redirects to the Admin login when Session["TaiKhoan"] is empty. Index pages the orders whose
 * Tinh_trang_xoa is false, and Delete sets that flag on the chosen orders. Detail builds the
 * order's item rows as an HTML string, totals their prices and records the viewing administrator's
 * Code in the order's Nguoi_doc list. One SystemDBContext serves every action of the controller
 * and is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using PagedList;

namespace Project_Website.Controllers
{
    public class Manager_OrderController : Controller
    {

        SystemDBContext _DBContext = new SystemDBContext();
	    Lib l = new Lib();
        //
        // GET: /Manager_Order/
        public ActionResult Index(int? page)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // All undeleted orders are loaded with ToList, then ToPagedList takes 10 of them in
            // memory, so page 3 shows items 21 to 30; a missing page number means page 1.
            List<Order> modelList = _DBContext.Orders
                                                  .Where(i => i.Tinh_trang_xoa == false)
                                                  .ToList();
            int pageSize = 10;
            int pageNumber = (page ?? 1);
            return View(modelList.ToPagedList(pageNumber, pageSize));
            
        }

        public ActionResult Detail(int id)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }

	  
            
            Order order = _DBContext.Orders.Find(id);
            List<List_Order> list_order = _DBContext.List_Orders.Where(i=>i.ID_Order == id)
                                                .ToList();
            string li = "";
	        double total_price = 0;
	        double price_item = 0;
	        // Each order line is matched to its San_Pham by ID_Item. The line price is Don_gia
	        // times So_luong, so a unit price of 25000 with quantity 2 gives 50000, shown as
	        // 50,000 where the culture groups digits with commas, and it is added to total_price.
	        foreach(List_Order item_list_order in list_order){
                San_Pham item = _DBContext.San_Phams.Where(sp => sp.ID == item_list_order.ID_Item).FirstOrDefault();

				//tong gia
				price_item = item.Don_gia * item_list_order.So_luong;
                li += "<tr>";
		          li += "<td><img src=\"" + item.Anh_dai_dien + "\" width=\"100px\"/></td>";
		          li += "<td>" + HttpUtility.HtmlEncode(item.Ten) + "</td>";
		          li += "<td class=\"center\">"+ item_list_order.So_luong +"</td>";
		          li += "<td class=\"center\">" + String.Format("{0:0,000}", item.Don_gia) + "</td>";
				  li += "<td class=\"center\">" + String.Format("{0:0,000}", price_item) + "</td>";
			  li += "</tr>";
			  total_price += price_item;
	      }

	      // The view receives the rows as ready-made markup together with the numeric total.
	      ViewBag.hienthi_listorder = li;
	      ViewBag.hienthi_tonggia = total_price;


          //luu vao nguoi doc bai viet.
          //load Session
          string idUser = "";
          if (Session["TaiKhoan"] != null)
          {
              idUser = Session["TaiKhoan"].ToString();
          }
          // Session["TaiKhoan"] is read as the numeric ID of a Quan_Tri, and int.Parse throws if
          // it holds anything else.
          int ID_User = int.Parse(idUser);
	  
	      Quan_Tri user = _DBContext.Quan_Tris
					 .Where(qt => qt.Tinh_trang_xoa == false && qt.ID == ID_User)
					 .FirstOrDefault();

          // Nguoi_doc holds administrator Codes, each followed by a comma, so "A1,B2," splits into
          // A1, B2 and an empty entry. A Code that is already present returns the view without
          // saving.
          string[] nguoidocArr = order.Nguoi_doc.Split(',');
          foreach (string item_nd in nguoidocArr)
          {
              if (item_nd == user.Code)
              {
                  return View(order);
              }
          }

          // A first visit appends the Code and a trailing comma, turning "A1,B2," into "A1,B2,C3,"
          // before the change is saved.
          order.Nguoi_doc = order.Nguoi_doc + user.Code + ",";

          UpdateModel(order);
          _DBContext.SaveChanges();

          return View(order);
        }

        [HttpPost]
        public ActionResult Delete(IEnumerable<int> select_item)
        {
            if (Session["TaiKhoan"] == null)
            {
                return RedirectToAction("Login", "Admin");
            }
            // A null selection, such as a post with no box ticked, only redirects.
            if (select_item != null)
            {
                foreach (int id in select_item)
                {
                    // Single throws when an ID has no order. All flags are committed together by
                    // the one SaveChanges after the loop.
                    Order ord = _DBContext.Orders.Single(s => s.ID == id);
                    ord.Tinh_trang_xoa = true;
                    UpdateModel(ord);
                }
                _DBContext.SaveChanges();
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
