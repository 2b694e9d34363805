-- The program's database in SQLite's dialect, one table per DbSet of SystemDBContext. Declared types
-- (int, bigint, bit, float, datetime, nvarchar) give the SQL Server stand-in each column's type.
CREATE TABLE Khach_Hangs (ID INTEGER PRIMARY KEY, Code nvarchar, Anh_dai_dien nvarchar, Ho_ten nvarchar, Ngay_sinh datetime NOT NULL,
  Slug nvarchar, Khu_vuc int NOT NULL DEFAULT 0, Dia_chi nvarchar, Gioi_tinh bit NOT NULL DEFAULT 0, Dien_thoai nvarchar,
  Loai_benh_quan_tam nvarchar, Facebook nvarchar, Mau_sac nvarchar, Loai_hoa nvarchar, Mon_an nvarchar, Am_nhac nvarchar,
  Don_vi_cong_tac nvarchar, Chuc_vu nvarchar, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar,
  Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Lich_Sus (ID INTEGER PRIMARY KEY, Code nvarchar, ID_khach_hang nvarchar, ID_thanh_vien nvarchar, Noi_dung nvarchar,
  ID_album nvarchar, ID_thuoc nvarchar, ID_loai_dieu_tri nvarchar, Ngay_kham datetime NOT NULL, Ngay_tai_kham datetime NOT NULL,
  Chi_phi float NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar,
  Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Danh_Mucs (ID INTEGER PRIMARY KEY, Code nvarchar, Image nvarchar, Ten_vn nvarchar, Slug_vn nvarchar, Ten_en nvarchar,
  Slug_en nvarchar, ID_menu_cap int NOT NULL DEFAULT 0, Vi_tri_menu int NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime,
  ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Custom_Menus (ID INTEGER PRIMARY KEY, Ten nvarchar, Link nvarchar, Vi_tri int NOT NULL DEFAULT 0, Style int NOT NULL DEFAULT 0,
  Submenu int NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime,
  Tinh_trang_xoa bit);
CREATE TABLE Tin_Tucs (ID INTEGER PRIMARY KEY, Code nvarchar, Anh_dai_dien nvarchar, Slug_vn nvarchar, Ten_vn nvarchar, Mo_ta_vn nvarchar,
  Noi_dung_vn nvarchar, Slug_en nvarchar, Mo_ta_en nvarchar, Ten_en nvarchar, Noi_dung_en nvarchar, Loai_tin int NOT NULL DEFAULT 0,
  Luu_tam bit NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime,
  Tinh_trang_xoa bit);
CREATE TABLE Upload_Image_Lookbooks (ID_Upload_File INTEGER PRIMARY KEY, ID_ForeignKey_Tin_Tuc int NOT NULL DEFAULT 0, All_File nvarchar,
  NAME nvarchar, TYPE nvarchar, SIZE nvarchar, Member_Upload int NOT NULL DEFAULT 0);
CREATE TABLE Pages (ID INTEGER PRIMARY KEY, Code nvarchar, Anh_dai_dien nvarchar, Slug_vn nvarchar, Ten_vn nvarchar, Mo_ta_vn nvarchar,
  Noi_dung_vn nvarchar, Slug_en nvarchar, Mo_ta_en nvarchar, Ten_en nvarchar, Noi_dung_en nvarchar, Luu_tam bit NOT NULL DEFAULT 0,
  Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Logos (ID INTEGER PRIMARY KEY, Ten nvarchar, Mota nvarchar, Trich_dan nvarchar, Images nvarchar, Button nvarchar, Link nvarchar,
  Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE San_Phams (ID INTEGER PRIMARY KEY, Code nvarchar, Anh_dai_dien nvarchar, Ma_SP nvarchar, Mo_ta nvarchar, Ten nvarchar,
  Slug nvarchar, Folder nvarchar, Noi_dung nvarchar, So_luong int NOT NULL DEFAULT 0, Don_gia float NOT NULL DEFAULT 0,
  Gia_khuyen_mai float NOT NULL DEFAULT 0, Tinh_trang_hang int NOT NULL DEFAULT 0, Size nvarchar, Nguoi_tao nvarchar, Ngay_tao datetime,
  ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit, Luu_tam bit NOT NULL DEFAULT 0);
CREATE TABLE Sizes (ID INTEGER PRIMARY KEY, Name nvarchar, Tinh_trang_xoa bit);
CREATE TABLE San_Pham_Lien_Quans (ID INTEGER PRIMARY KEY, ID_San_Pham int NOT NULL DEFAULT 0, ID_Lien_Quan int NOT NULL DEFAULT 0,
  PhanLoai int NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime,
  Tinh_trang_xoa bit);
CREATE TABLE Mau_San_Phams (ID INTEGER PRIMARY KEY, Ten_mau nvarchar, Ma_mau nvarchar, ID_ForeignKey_SanPham int NOT NULL DEFAULT 0,
  Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Upload_Image_San_Phams (ID_Upload_File INTEGER PRIMARY KEY, ID_ForeignKey_SanPham int NOT NULL DEFAULT 0, All_File nvarchar,
  NAME nvarchar, TYPE nvarchar, SIZE nvarchar, Member_Upload int NOT NULL DEFAULT 0);
CREATE TABLE Orders (ID INTEGER PRIMARY KEY, Code int NOT NULL DEFAULT 0, Ten nvarchar, Dia_chi nvarchar, Email nvarchar, Phone nvarchar,
  Ghi_chu nvarchar, Nguoi_doc nvarchar, Ngay_tao datetime, Tinh_trang_xoa bit);
CREATE TABLE List_Orders (ID INTEGER PRIMARY KEY, ID_Order int NOT NULL DEFAULT 0, ID_Item int NOT NULL DEFAULT 0,
  So_luong int NOT NULL DEFAULT 0, Mau nvarchar, Ngay_tao datetime, Tinh_trang_xoa bit);
CREATE TABLE Supports (ID INTEGER PRIMARY KEY, Code nvarchar, ID_thanh_vien nvarchar, ID_khach_hang nvarchar, Tieu_de nvarchar,
  Noi_dung nvarchar, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Binh_Luans (ID INTEGER PRIMARY KEY);
CREATE TABLE Thao_Tac_Updates (ID_Thao_Tac_Update nvarchar PRIMARY KEY, User_Thao_Tac_Update nvarchar, Bai_Viet_Thao_Tac_Update nvarchar,
  Ten_Thao_Tac_Update nvarchar, Ngay_Thao_Tac_Update datetime);
CREATE TABLE Menu_Khu_Vucs (ID INTEGER PRIMARY KEY, Code nvarchar, Ten nvarchar, Slug nvarchar, ID_menu_cap int NOT NULL DEFAULT 0,
  Vi_tri_menu int NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime,
  Tinh_trang_xoa bit);
CREATE TABLE Thanh_Viens (ID INTEGER PRIMARY KEY, Code nvarchar, Anh_dai_dien nvarchar, Ho_ten nvarchar, Slug nvarchar,
  Ngay_sinh datetime NOT NULL, Khu_vuc int NOT NULL DEFAULT 0, Dia_chi nvarchar, Gioi_tinh bit NOT NULL DEFAULT 0, Dien_thoai nvarchar,
  Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Quan_Tris (ID INTEGER PRIMARY KEY, Code nvarchar, Slug nvarchar, Anh_dai_dien nvarchar, Ho_ten nvarchar, Dien_thoai nvarchar,
  Email nvarchar, Password nvarchar, Dia_chi nvarchar, So_thich nvarchar, Nghe_Nghiep nvarchar, Gioi_thieu nvarchar, ID_khu_vuc nvarchar,
  Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar, Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Banners (ID INTEGER PRIMARY KEY, Ten nvarchar, Mota nvarchar, Trich_dan nvarchar, Images nvarchar, Button nvarchar, Link nvarchar,
  Vi_tri int NOT NULL DEFAULT 0, Style int NOT NULL DEFAULT 0, Nguoi_tao nvarchar, Ngay_tao datetime, ID_update nvarchar,
  Nguoi_xoa nvarchar, Ngay_xoa datetime, Tinh_trang_xoa bit);
CREATE TABLE Newsletters (ID INTEGER PRIMARY KEY, Email nvarchar, Tinh_trang_xoa bit);
CREATE TABLE Info_Websites (ID INTEGER PRIMARY KEY, Logo nvarchar, Ten nvarchar, Mo_ta nvarchar, Email nvarchar, Dia_chi nvarchar,
  So_DT nvarchar, Facebook nvarchar, Googleplus nvarchar, Twitter nvarchar, Instagram nvarchar, Youtube nvarchar, Pinterest nvarchar,
  Kinh_do nvarchar, Vi_do nvarchar, Tinh_trang_xoa bit);
CREATE TABLE Contacts (ID INTEGER PRIMARY KEY, Name nvarchar, Phone nvarchar, Tieu_de nvarchar, Email nvarchar, Noi_dung nvarchar,
  Nguoi_tao nvarchar, Ngay_tao datetime, Tinh_trang_xoa bit);
