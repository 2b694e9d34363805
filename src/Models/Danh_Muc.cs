/*
 * Maps the Danh_Mucs table: a Code, an Image, _vn and _en pairs of Ten and Slug strings, an int
 * menu level and position, then the usual creator, update and deletion columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Danh_Mucs")]
    public class Danh_Muc
    {
       
        /// <summary>
        /// No [Key] attribute is set here, so Entity Framework's convention of treating a property
        /// named ID as the primary key supplies it.
        /// </summary>
        public int ID { get; set; }
        public string Code { get; set; }
        public string Image { get; set; }
        public string Ten_vn { get; set; }
        public string Slug_vn { get; set; }
        public string Ten_en { get; set; }
        public string Slug_en { get; set; }
        public int ID_menu_cap { get; set; } // menu cap 1 , menu cap 2, menu cap 3....
        public int Vi_tri_menu { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
