/*
 * Maps database tables to entity classes for Entity Framework 6 and exposes them through one
 * context. Each class marked with a table attribute is bound to the named table, and its
 * properties become columns of the same name. SystemDBContext holds one DbSet per entity, so
 * queries and inserts go through a single context instance, which tracks changes until SaveChanges
 * writes them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace Project_Website.Models
{
    /// <summary>
    /// The attribute fixes the table name, so EF's own pluralizing convention is not applied, and
    /// renaming the class does not change which table it reads.
    /// </summary>
    [Table("Quan_Tris")]
    public class Quan_Tri
    {
        /// <summary>
        /// By EF6 convention an int key becomes an identity column, so the database fills ID on
        /// insert and any value set before the insert is ignored.
        /// </summary>
        [Key]
        public int ID { get; set; }
        public string Code { get; set; }
        public string Slug { get; set; }
        public string Anh_dai_dien { get; set; }
        public string Ho_ten { get; set; }
        public string Dien_thoai { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Dia_chi { get; set; }
        public string So_thich { get; set; }
        public string Nghe_Nghiep { get; set; }
        public string Gioi_thieu { get; set; }
        public string ID_khu_vuc { get; set; }
        public string Nguoi_tao { get; set; }
        /// <summary>
        /// Nullable DateTime? and bool? fields map to nullable columns, so a row can be saved with
        /// them left unset.
        /// </summary>
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public bool? Tinh_trang_xoa { get; set; }
    }

    [Table("San_Phams")]
    public class San_Pham
    {
        [Key]
        public int ID { get; set; }
        public string Code { get; set; }
        public string Anh_dai_dien { get; set; }
        public string Ma_SP { get; set; }
        public string Mo_ta { get; set; }
        public string Ten { get; set; }
        public string Slug { get; set; }
        public string Folder { get; set; }
        public string Noi_dung { get; set; }
        /// <summary>
        /// Non-nullable numeric fields map to NOT NULL columns. If left unassigned they save as 0,
        /// and the two double prices map to floating-point columns.
        /// </summary>
        public int So_luong { get; set; }
        public double Don_gia { get; set; }
        public double Gia_khuyen_mai { get; set; }
        public int Tinh_trang_hang { get; set; }
        public string Size { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public bool? Tinh_trang_xoa { get; set; }
        /// <summary>
        /// A plain bool maps to a required column and saves as false when it is never set.
        /// </summary>
        public bool Luu_tam { get; set; }
    }

    [Table("Supports")]
    public class Support
    {
        [Key]
        public int ID { get; set; }
        public string Code { get; set; }
        public string ID_thanh_vien { get; set; }
        public string ID_khach_hang { get; set; }
        public string Tieu_de { get; set; }
        public string Noi_dung { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public bool? Tinh_trang_xoa { get; set; }
    }

    /// <summary>
    /// No constructor is declared, so DbContext's parameterless constructor picks the connection by
    /// convention from this class's name. EF6 assigns every DbSet property when the context is
    /// created, so none of them needs initializing.
    /// </summary>
    public class SystemDBContext : DbContext
    {
        public DbSet<Khach_Hang> Khach_Hangs { get; set; }
        public DbSet<Lich_Su> Lich_Sus { get; set; }
        public DbSet<Danh_Muc> Danh_Mucs { get; set; }
        public DbSet<Custom_Menu> Custom_Menus { get; set; }
        public DbSet<Tin_Tuc> Tin_Tucs { get; set; }
        public DbSet<Upload_Image_Lookbook> Upload_Image_Lookbooks { get; set; }
        public DbSet<Page> Pages { get; set; }
        public DbSet<Logo> Logos { get; set; }
        public DbSet<San_Pham> San_Phams { get; set; }
        public DbSet<Size> Sizes { get; set; }
        public DbSet<San_Pham_Lien_Quan> San_Pham_Lien_Quans { get; set; }
        public DbSet<Mau_San_Pham> Mau_San_Phams { get; set; }
        public DbSet<Upload_Image_San_Pham> Upload_Image_San_Phams { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<List_Order> List_Orders { get; set; }
        public DbSet<Support> Supports { get; set; }
        public DbSet<Binh_Luan> Binh_Luans { get; set; }
        public DbSet<Thao_Tac_Update> Thao_Tac_Updates { get; set; }
        public DbSet<Menu_Khu_Vuc> Menu_Khu_Vucs { get; set; }
        public DbSet<Thanh_Vien> Thanh_Viens { get; set; }
        public DbSet<Quan_Tri> Quan_Tris { get; set; }
        public DbSet<Banner> Banners { get; set; }
        public DbSet<Newsletter> Newsletters { get; set; }
        public DbSet<Info_Website> Info_Websites { get; set; }
        public DbSet<Contact> Contacts { get; set; }
    }

    [Table("Thanh_Viens")]
    public class Thanh_Vien
    {
        [Key]
        public int ID { get; set; }
        public string Code { get; set; }
        public string Anh_dai_dien { get; set; }
        public string Ho_ten { get; set; }
        public string Slug { get; set; }
        /// <summary>
        /// Unlike the nullable dates here, Ngay_sinh is a non-nullable DateTime, so the column is
        /// required and every saved row carries a value.
        /// </summary>
        public DateTime Ngay_sinh { get; set; }
        public int Khu_vuc { get; set; }
        public string Dia_chi { get; set; }
        public bool Gioi_tinh { get; set; }
        public string Dien_thoai { get; set; }
        public string Nguoi_tao { get; set; }
        public DateTime? Ngay_tao { get; set; }
        public string ID_update { get; set; }
        public string Nguoi_xoa { get; set; }
        public DateTime? Ngay_xoa { get; set; }
        public bool? Tinh_trang_xoa { get; set; }
    }

    [Table("Thao_Tac_Updates")]
    public class Thao_Tac_Update
    {
        /// <summary>
        /// A string key is not generated by the store, so code must assign a unique
        /// ID_Thao_Tac_Update before adding a row. Otherwise the insert fails on a null or
        /// duplicate key.
        /// </summary>
        [Key]
        public string ID_Thao_Tac_Update { get; set; }
        public string User_Thao_Tac_Update { get; set; }
        public string Bai_Viet_Thao_Tac_Update { get; set; }
        public string Ten_Thao_Tac_Update { get; set; }
        public DateTime? Ngay_Thao_Tac_Update { get; set; }
    }
}
