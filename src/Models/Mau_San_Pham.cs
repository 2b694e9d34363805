/*
 * Maps the Mau_San_Phams table: a Ten_mau and Ma_mau text pair tied to one San_Pham row, plus
 * audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Mau_San_Phams")]
    public class Mau_San_Pham
    {
        [Key]
        public int ID { get; set; }
        public string Ten_mau { get; set; }
        public string Ma_mau { get; set; }
        /// <summary>
        /// The attribute names the San_Pham navigation property, so this int holds that row's key;
        /// virtual allows lazy-loading proxies.
        /// </summary>
        [ForeignKey("San_Pham")]
        public int ID_ForeignKey_SanPham { get; set; }
        public virtual San_Pham San_Pham { get; set; }

        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
