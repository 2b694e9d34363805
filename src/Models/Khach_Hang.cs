/*
 * Maps one row of the Khach_Hangs table for Entity Framework, with ID as the key. The last six
 * properties, Nguoi_tao through Tinh_trang_xoa, are the audit and deletion columns that every
 * entity in this folder repeats. Lib filters rows on Tinh_trang_xoa instead of expecting them to
 * be removed.
 */
namespace Project_Website.Models
{
    using System;
    using System.Web;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Khach_Hangs")]
    public class Khach_Hang
    {
        [Key]
        public int ID { get; set; }
        public String Code { get; set; }
        public String Anh_dai_dien { get; set; }
        public String Ho_ten { get; set; }
        /// <summary>
        /// Ngay_sinh is not nullable, so an unset value holds DateTime.MinValue, not null as
        /// Ngay_tao or Ngay_xoa would.
        /// </summary>
        public DateTime Ngay_sinh { get; set; }
        public String Slug { get; set; }
        public int Khu_vuc { get; set; }
        public String Dia_chi { get; set; }
        public Boolean Gioi_tinh { get; set; }
        public String Dien_thoai { get; set; }
        public String Loai_benh_quan_tam { get; set; }
        public String Facebook { get; set; }
        public String Mau_sac { get; set; }
        public String Loai_hoa { get; set; }
        public String Mon_an { get; set; }
        public String Am_nhac { get; set; }
        public String Don_vi_cong_tac { get; set; }
        public String Chuc_vu { get; set; }
        public String Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public String ID_update { get; set; }
        public String Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
