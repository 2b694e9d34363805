/*
 * Defines a data class with the same fields as Banner apart from Vi_tri and Style. DataAnnotations
 * map it to a table, and each property wraps one private field with no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    /// <summary>
    /// The explicit name maps this class to the Logos table.
    /// </summary>
    [Table("Logos")]
    public class Logo
    {
        private int _ID;
        private string _Ten;
        private string _Mota;
        private string _Trich_dan;
        private string _Images;
        private string _Button;
        private string _Link;
        
        private string _Nguoi_tao;
        /// <summary>
        /// Ngay_tao, Ngay_xoa and Tinh_trang_xoa are nullable, so these columns accept null and
        /// stay null when unset.
        /// </summary>
        private DateTime? _Ngay_tao;
        private string _ID_update;
        private string _Nguoi_xoa;
        private DateTime? _Ngay_xoa;
        private bool? _Tinh_trang_xoa;

        /// <summary>
        /// ID is marked as the primary key. Every string column is nullable because none carries
        /// Required.
        /// </summary>
        [Key]
        public int ID { get => _ID; set => _ID = value; }
        public string Ten { get => _Ten; set => _Ten = value; }
        public string Mota { get => _Mota; set => _Mota = value; }
        public string Trich_dan { get => _Trich_dan; set => _Trich_dan = value; }
        public string Images { get => _Images; set => _Images = value; }
        public string Button { get => _Button; set => _Button = value; }
        public string Link { get => _Link; set => _Link = value; }
        
        public string Nguoi_tao { get => _Nguoi_tao; set => _Nguoi_tao = value; }
        public DateTime? Ngay_tao { get => _Ngay_tao; set => _Ngay_tao = value; }
        public string ID_update { get => _ID_update; set => _ID_update = value; }
        public string Nguoi_xoa { get => _Nguoi_xoa; set => _Nguoi_xoa = value; }
        public DateTime? Ngay_xoa { get => _Ngay_xoa; set => _Ngay_xoa = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }
}
