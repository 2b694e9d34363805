/*
 * Defines a plain data class mapped to a table through DataAnnotations, where each property wraps
 * one private field with no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    /// <summary>
    /// Maps to the Contacts table by explicit name.
    /// </summary>
    [Table("Contacts")]
    public class Contact
    {
        private int _ID;
        private string _Name;
        private string _Phone;
        private string _Tieu_de;
        private string _Email;
        private string _Noi_dung;
        private string _Nguoi_tao;
        private DateTime? _Ngay_tao;
        private bool? _Tinh_trang_xoa;

        /// <summary>
        /// Marks ID as the primary key. String columns are left nullable because no Required
        /// attribute is applied.
        /// </summary>
        [Key]
        public int ID { get => _ID; set => _ID = value; }

        public string Name { get => _Name; set => _Name = value; }
        public string Phone { get => _Phone; set => _Phone = value; }
        public string Tieu_de { get => _Tieu_de; set => _Tieu_de = value; }

        public string Email { get => _Email; set => _Email = value; }
        public string Noi_dung { get => _Noi_dung; set => _Noi_dung = value; }
        public string Nguoi_tao { get => _Nguoi_tao; set => _Nguoi_tao = value; }

        public DateTime? Ngay_tao { get => _Ngay_tao; set => _Ngay_tao = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }
}
