/*
 * Maps one row of the Menu_Khu_Vucs table. Lib.Select_Khuvuc shows Ten as an option's text and
 * posts ID as its value.
 */
namespace Project_Website.Models
{
    using System;
    using System.Web;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    [Table("Menu_Khu_Vucs")]
    public class Menu_Khu_Vuc
    {
        [Key]
        public int ID { get; set; }
        public String Code { get; set; }
        public String Ten { get; set; }
        public String Slug { get; set; }
        public int ID_menu_cap { get; set; }

        public int Vi_tri_menu { get; set; }
        public String Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public String ID_update { get; set; }
        public String Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        /// <summary>
        /// Select_Khuvuc lists a row only when this is false, so null hides the row just as true
        /// does.
        /// </summary>
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
