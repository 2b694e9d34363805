/*
 * Maps the Newsletters table, holding just an Email string and a nullable Tinh_trang_xoa flag per
 * int key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Newsletters")]
    public class Newsletter
    {
        [Key]
        public int ID { get; set; }
        public string Email { get; set; }
        public Boolean? Tinh_trang_xoa { get; set; }

    }
}
