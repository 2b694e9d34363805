/*
 * Keeps an in-memory cart with no table mapping. Cart owns a list of CartItem entries keyed by ID,
 * and its methods add, merge, remove, set and total quantities. CartModel only holds a Cart
 * reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    public class CartItem
    {
        private int _ID;
        private string _Mau;
        private double _Gia;
        private int _So_Luong;
        private double _Tong_Gia;
        public int ID { get => _ID; set => _ID = value; }
        public string Mau { get => _Mau; set => _Mau = value; }
        public double Gia { get => _Gia; set => _Gia = value; }
        
        public int So_Luong { get => _So_Luong; set => _So_Luong = value; }
        public double Tong_Gia { get => _Tong_Gia; set => _Tong_Gia = value; }
    }
    public class Cart
    {
        private List<CartItem> _ListItem;
        public Cart()
        { ListItem = new List<CartItem>(); }
        public List<CartItem> ListItem { get => _ListItem; set => _ListItem = value; }
        /// <summary>
        /// Matching uses ID alone and ignores Mau. For a new ID the passed object itself is stored
        /// with its own So_Luong, and slitem is not used. Example: an existing ID 5 entry with
        /// So_Luong 2, plus AddToCart(item 5, 3), gives 5.
        /// </summary>
        public bool AddToCart(CartItem item, int slitem)
        {
            if (ListItem.Any(x => x.ID == item.ID))
            {
                // SingleOrDefault throws if two entries share an ID. AddToCart never adds a second
                // one, but ListItem is publicly settable.
                var itemInList = ListItem.Where(x => x.ID == item.ID).SingleOrDefault();
                if (itemInList != null)
                {
                    itemInList.So_Luong = itemInList.So_Luong + slitem;
                    
                }
            }
            else
                ListItem.Add(item);
            return true;
        }
        public bool RemoveFromCart(int lngProductSellID)
        {
            var itemInList = ListItem.Where(x => x.ID == lngProductSellID).SingleOrDefault();
            if (itemInList != null)
            {
                ListItem.Remove(itemInList);
            }
            return true;
        }
        /// <summary>
        /// intQuantity is stored unchecked, so zero or a negative value keeps the entry in the
        /// list.
        /// </summary>
        public bool UpdateQuantity(int lngProductSellID, int intQuantity)
        {
            var itemInList = ListItem.Where(x => x.ID == lngProductSellID).SingleOrDefault();
            if (itemInList != null)
            {
                itemInList.So_Luong = intQuantity;
            }
            return true;
        }

        /// <summary>
        /// Sums the int quantities, which throws OverflowException past int.MaxValue, then widens
        /// the result to decimal. An empty cart gives 0.
        /// </summary>
        public decimal GetTotalQty()
        {
            var numQty = (from p in ListItem select p.So_Luong).Sum();
            return numQty;
        }


        public bool EmptyCart()
        {
            ListItem.Clear();
            return true;
        }
    }
    /// <summary>
    /// Cart stays null until assigned, because no constructor creates it.
    /// </summary>
    public class CartModel
    {
        private Cart _Cart;
        public Cart Cart { get => _Cart; set => _Cart = value; }
    }
}
