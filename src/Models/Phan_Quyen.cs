/*
 * Maps one row of the Phan_Quyens table. Each row ties four boolean flags, Xem, Them, Sua and Xoa,
 * to one DS_Quyen and one Quan_Tri, plus the shared audit columns.
 */
namespace Project_Website.Models
{
    using System;
    using System.Web;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Phan_Quyens")]
    public class Phan_Quyen
    {
        [Key]
        public int ID_Phan_Quyen { get; set; }
        public Boolean Xem { get; set; }       
        public Boolean Them { get; set; }
        public Boolean Sua { get; set; }
        public Boolean Xoa { get; set; }
        /// <summary>
        /// Each ForeignKey attribute names its navigation property. Because ID_FK_Quan_Tri is a
        /// String, the key it points to on Quan_Tri must also be a string.
        /// </summary>
        [ForeignKey("DS_Quyen")]
        public int ID_FK_Quyen { get; set; }
        public virtual DS_Quyen DS_Quyen { get; set; }
        [ForeignKey("Quan_Tri")]
        public String ID_FK_Quan_Tri { get; set; }
        public virtual Quan_Tri Quan_Tri { get; set; }
        public String Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public String ID_update { get; set; }
        public String Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
