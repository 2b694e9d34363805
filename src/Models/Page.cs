/*
 * Maps the Pages table: a Code, Anh_dai_dien, and parallel _vn and _en sets of Slug, Ten, Mo_ta
 * and Noi_dung strings, followed by audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Pages")]
    public class Page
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
        /// <summary>
        /// Unlike the nullable Tinh_trang_xoa below, Luu_tam is a plain bool, so it is never null
        /// and is false on a newly created object.
        /// </summary>
        public bool Luu_tam { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }

    }
}
