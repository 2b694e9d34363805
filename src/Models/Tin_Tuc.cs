/*
 * Defines an entity mapped by data annotations to the Tin_Tucs table, keyed on ID, with paired
 * strings under _vn and _en suffixes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace Project_Website.Models
{
    /// <summary>
    /// The Table attribute replaces the table name that would otherwise come from the class name.
    /// </summary>
    [Table("Tin_Tucs")]
    public class Tin_Tuc
    {
        [Key]
        public int ID { get; set; }
        public string Code { get; set; }
        public string Anh_dai_dien { get; set; }
        public string Slug_vn { get; set; }
        public string Ten_vn { get; set; }
        public string Mo_ta_vn { get; set; }
        public string Noi_dung_vn { get; set; }
        public string Slug_en { get; set; }
        public string Mo_ta_en { get; set; }
        public string Ten_en { get; set; }
        public string Noi_dung_en { get; set; }
        public int Loai_tin { get; set; }
        public bool Luu_tam { get; set; }
        public string Nguoi_tao { get; set; }
        /// <summary>
        /// The nullable DateTime and bool? columns can be empty, while the int and bool fields
        /// default to 0 and false when unset.
        /// </summary>
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public bool? Tinh_trang_xoa { get; set; }
    }
}
