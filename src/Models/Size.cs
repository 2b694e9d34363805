/*
 * Defines a minimal data class mapped to the Sizes table, with a key, a name and a nullable bool
 * column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Sizes")]
    public class Size
    {
        private int _ID;
        private string _Name;
        private bool? _Tinh_trang_xoa;

        [Key]
        public int ID { get => _ID; set => _ID = value; }
        public string Name { get => _Name; set => _Name = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }
}
