/*
 * Defines two mapped entity classes in which many List_Order rows can point at one Order row
 * through ID_Order. Every property simply wraps a private field, with no validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    /// <summary>
    /// Maps to the List_Orders table. ID_Item is a plain int with no ForeignKey attribute, so these
    /// annotations declare no relationship for it.
    /// </summary>
    [Table("List_Orders")]
    public class List_Order
    {
        private int _ID;
        private int _ID_Order;
        private Order _Order;
        private int _ID_Item;
        private int _So_luong;
        private string _Mau;
        private DateTime? _Ngay_tao;
        private bool? _Tinh_trang_xoa;

        [Key]
        public int ID { get => _ID; set => _ID = value; }
        /// <summary>
        /// The ForeignKey attribute names the Order navigation property, which ties this int column
        /// to it. Because the column is non-nullable, the relationship is required.
        /// </summary>
        [ForeignKey("Order")]
        public int ID_Order { get => _ID_Order; set => _ID_Order = value; }
        /// <summary>
        /// Declared virtual so Entity Framework can override it in a lazy-loading proxy. Without
        /// lazy loading it stays null until the Order is loaded or assigned.
        /// </summary>
        public virtual Order Order { get => _Order; set => _Order = value; }
        public int ID_Item { get => _ID_Item; set => _ID_Item = value; }
        public int So_luong { get => _So_luong; set => _So_luong = value; }
        public string Mau { get => _Mau; set => _Mau = value; }
        public DateTime? Ngay_tao { get => _Ngay_tao; set => _Ngay_tao = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }

    [Table("Orders")]
    public class Order
    {
        private int _ID;
        private int _Code;
        private string _Ten;
        private string _Dia_chi;
        private string _Email;
        private string _Phone;
        private string _Ghi_chu;
        private string _Nguoi_doc;
        private DateTime? _Ngay_tao;
        private bool? _Tinh_trang_xoa;

        [Key]
        public int ID { get => _ID; set => _ID = value; }
        /// <summary>
        /// Code is an int separate from the ID key, and nothing here sets it or makes it unique.
        /// </summary>
        public int Code { get => _Code; set => _Code = value; }
        public string Ten { get => _Ten; set => _Ten = value; }
        public string Dia_chi { get => _Dia_chi; set => _Dia_chi = value; }
        public string Email { get => _Email; set => _Email = value; }
        public string Phone { get => _Phone; set => _Phone = value; }
        public string Ghi_chu { get => _Ghi_chu; set => _Ghi_chu = value; }
        public string Nguoi_doc { get => _Nguoi_doc; set => _Nguoi_doc = value; }
        public DateTime? Ngay_tao { get => _Ngay_tao; set => _Ngay_tao = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }
}
