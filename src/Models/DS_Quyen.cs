/*
 * Maps the DS_Quyens table: a Danh_Muc_Quyen and Ten_Control text pair plus nullable audit
 * columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("DS_Quyens")]
    public class DS_Quyen
    {
        /// <summary>
        /// ID_DS_Quyen fits neither the ID nor the class-name-plus-Id convention, so this attribute
        /// is what marks it as the key.
        /// </summary>
        [Key]
        public int ID_DS_Quyen { get; set; }
        public string Danh_Muc_Quyen { get; set; }
        public string Ten_Control { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
