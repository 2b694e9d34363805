-- Starting data: the shop's details, one administrator (password admin123, stored as Lib.EncryptText gives it),
-- sizes, regions and the blog-position categories.
INSERT INTO Info_Websites (ID, Ten, Mo_ta, Email, Dia_chi, So_DT, Tinh_trang_xoa)
VALUES (1, 'Cửa hàng Thời trang Hoa Mai', 'Thời trang nam nữ', 'order@shop.example', '12 Phố Huế, Hai Bà Trưng, Hà Nội', '024 3822 1234', 0);
INSERT INTO Quan_Tris (Code, Ho_ten, Email, Password, Nguoi_tao, Ngay_tao, Tinh_trang_xoa)
VALUES ('QT00001', 'Quản trị', 'admin@shop.example', 'M81T2Hd8h/VJlJCJWRnpqg==', 'QT00001', '2024-01-01 00:00:00.000', 0);
INSERT INTO Sizes (Name, Tinh_trang_xoa) VALUES ('S', 0), ('M', 0), ('L', 0), ('XL', 0);
INSERT INTO Menu_Khu_Vucs (Code, Ten, Slug, ID_menu_cap, Vi_tri_menu, Ngay_tao, Tinh_trang_xoa) VALUES
  ('KV00001', 'Hà Nội', 'ha-noi', 0, 0, '2024-01-01 00:00:00.000', 0),
  ('KV00002', 'TP Hồ Chí Minh', 'tp-ho-chi-minh', 0, 0, '2024-01-01 00:00:00.000', 0),
  ('KV00003', 'Đà Nẵng', 'da-nang', 0, 0, '2024-01-01 00:00:00.000', 0);
INSERT INTO Danh_Mucs (Code, Ten_vn, Slug_vn, ID_menu_cap, Vi_tri_menu, Nguoi_tao, Ngay_tao, Tinh_trang_xoa) VALUES
  ('MN00012', 'Dịch vụ', 'dich-vu', 0, 2, 'QT00001', '2024-01-01 00:00:00.000', 0),
  ('MN00013', 'Dịch vụ khác', 'dich-vu-khac', 0, 2, 'QT00001', '2024-01-01 00:00:00.000', 0),
  ('MN00022', 'Lookbook', 'lookbook', 0, 2, 'QT00001', '2024-01-01 00:00:00.000', 0),
  ('MN00023', 'Tin tức', 'tin-tuc', 0, 2, 'QT00001', '2024-01-01 00:00:00.000', 0);
