/*
 * Defines a mapped data class that links one San_Pham row, through a declared foreign key, to
 * another integer value held in ID_Lien_Quan. Each property wraps a private field with no logic.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("San_Pham_Lien_Quans")]
    public class San_Pham_Lien_Quan
    {
        private int _ID;
        private int _ID_San_Pham;
        private San_Pham _San_Pham;
        private int _ID_Lien_Quan;
        private int _PhanLoai;
        private string _Nguoi_tao;
        private DateTime? _Ngay_tao;
        private string _ID_update;
        private string _Nguoi_xoa;
        private DateTime? _Ngay_xoa;
        private bool? _Tinh_trang_xoa;

        [Key]
        public int ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// The ForeignKey attribute names the San_Pham navigation property. Because the int is
        /// non-nullable, every row needs a San_Pham reference.
        /// </summary>
        [ForeignKey("San_Pham")]
        public int ID_San_Pham { get => _ID_San_Pham; set => _ID_San_Pham = value; }
        /// <summary>
        /// Declared virtual so Entity Framework can substitute a lazy-loading proxy. Otherwise it
        /// stays null until loaded.
        /// </summary>
        public virtual San_Pham San_Pham { get => _San_Pham; set => _San_Pham = value; }
        /// <summary>
        /// No ForeignKey attribute is applied, so no relationship is declared for ID_Lien_Quan or
        /// PhanLoai. Both default to 0.
        /// </summary>
        public int ID_Lien_Quan { get => _ID_Lien_Quan; set => _ID_Lien_Quan = value; }
        public int PhanLoai { get => _PhanLoai; set => _PhanLoai = value; }
        public string Nguoi_tao { get => _Nguoi_tao; set => _Nguoi_tao = value; }

        public DateTime? Ngay_tao { get => _Ngay_tao; set => _Ngay_tao = value; }
        public string ID_update { get => _ID_update; set => _ID_update = value; }
        public string Nguoi_xoa { get => _Nguoi_xoa; set => _Nguoi_xoa = value; }
        public DateTime? Ngay_xoa { get => _Ngay_xoa; set => _Ngay_xoa = value; }
        public bool? Tinh_trang_xoa { get => _Tinh_trang_xoa; set => _Tinh_trang_xoa = value; }
    }
}
