/*
 * Maps one row of the Lich_Sus table, with ID as the key. It refers to other records only through
 * the string fields ID_khach_hang, ID_thanh_vien, ID_album, ID_thuoc and ID_loai_dieu_tri. It also
 * holds two required dates, a double Chi_phi, and the shared audit and deletion columns.
 */
namespace Project_Website.Models
{
    using System;
    using System.Web;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Lich_Sus")]
    public class Lich_Su
    {
        [Key]
        public int ID { get; set; }
        public String Code { get; set; }
        /// <summary>
        /// This is a String while Khach_Hang.ID is an int, and no foreign key is declared, so
        /// matching the two needs a conversion.
        /// </summary>
        public String ID_khach_hang { get; set; }
        public String ID_thanh_vien { get; set; }
        public String Noi_dung { get; set; }
        public String ID_album { get; set; }
        public String ID_thuoc { get; set; }
        public String ID_loai_dieu_tri { get; set; }
        public DateTime Ngay_kham { get; set; }
        public DateTime Ngay_tai_kham { get; set; }
        public double Chi_phi { get; set; }
        public String Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public String ID_update { get; set; }
        public String Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
