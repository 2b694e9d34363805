/*
 * Maps the Info_Websites table of site details: Logo, Ten, Mo_ta, Email, Dia_chi, So_DT, several
 * social network links, and Kinh_do and Vi_do, all held as strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Info_Websites")]
    public class Info_Website
    {
        [Key]
        public int ID { get; set; }
        public string Logo { get; set; }
        public string Ten { get; set; }
        public string Mo_ta { get; set; }
        public string Email { get; set; }
        public string Dia_chi { get; set; }
        public string So_DT { get; set; }
        public string Facebook { get; set; }
        public string Googleplus { get; set; }
        public string Twitter { get; set; }
        public string Instagram { get; set; }
        public string Youtube { get; set; }
        public string Pinterest { get; set; }
        public string Kinh_do { get; set; }
        public string Vi_do { get; set; }
        /// <summary>
        /// This nullable flag is the table's only audit column; no creator, updater or date fields
        /// exist for these rows.
        /// </summary>
        public Boolean? Tinh_trang_xoa { get; set; }
    }
}
