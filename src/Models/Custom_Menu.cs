/*
 * Maps the Custom_Menus table as a plain entity with an int ID key, text Ten and Link, three int
 * settings (Vi_tri, Style, Submenu), then creator, update and deletion columns whose dates and
 * Tinh_trang_xoa flag are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Custom_Menus")]
    public class Custom_Menu
    {
        [Key]
        public int ID { get; set; }
        public string Ten { get; set; }
        public string Link { get; set; }
        public int Vi_tri { get; set; }
        public int Style { get; set; }
        public int Submenu { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }

    }
}
