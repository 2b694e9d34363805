/*
 * Shared helpers for the site. Lib builds a drop-down list from Menu_Khu_Vuc rows through a
 * database context it owns, and offers two rounding functions that also round to tens, hundreds
 * and so on. It converts Vietnamese text to a lowercase hyphenated string without accents and
 * checks image extensions. Its last two methods are a TripleDES encrypt and decrypt pair, which
 * only round-trip when both calls pass the same useHashing value.
 */
using System;
using System.Net.Mail;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Text;
using System.Security.Cryptography;

namespace Project_Website.Models
{
    public class Lib
    {
        SystemDBContext _DBContext = new SystemDBContext();
        #region Select_List

        public List<SelectListItem> Select_Khuvuc()
        {
            // Only rows whose Tinh_trang_xoa is exactly false are listed, so rows holding true or
            // null are both left out.
            var _listKV = _DBContext.Menu_Khu_Vucs.Where(i => i.Tinh_trang_xoa == false);
                List<SelectListItem> list = new List<SelectListItem>();
                // This entry with value "0" comes first and is preselected, so the list shows a
                // prompt until a real row is chosen.
                list.Add(new SelectListItem { Text = "-- Chọn khu vực --", Value = "0", Selected = true });
                foreach (var i in _listKV)
                {
                    list.Add(new SelectListItem { Text = i.Ten , Value = i.ID.ToString() });
                }
            return list;
        }
        public string link()
        {
            string link = "123";
            return link;
        }

        public double Round_500(double value, int digits)
        {
            // A negative digits value rounds left of the decimal point. With value 1234 and digits
            // -2, temp is 100, 12.34 rounds to 12 and the result is 1200. Math.Round rounds halves
            // to even, so 1250 gives 12.5, then 12, then 1200.
            if (digits < 0)
            {
                double temp = Math.Pow(10.0, -digits);
                return Math.Round(value / temp, 0) * temp;
            }
            else
            {
                return Math.Round(value, digits);
            }
        }

        public decimal Round(decimal d, int decimals)
        {
            // This is the same scheme as Round_500 but in decimal. With d 1550 and decimals -2,
            // 15.5 rounds to the even 16, giving 1600.
            if (decimals < 0)
            {
                decimal temp = (decimal)Math.Pow(10, -decimals);
                return Decimal.Round(d / temp, 0) * temp;
            }
            else
            {
                return Decimal.Round(d, decimals);
            }
        }


        // Ham chuyen tieng viet co dau
        public string ConvertVNtoEN(string strText)
        {
            char[] arrChar ="áàảãạâấầẩẫậăắằẳẵặđéèẻẽẹêếềểễệíìỉĩịóòỏõọôốồổỗộơớờởỡợúùủũụưứừửữựýỳỷỹỵÁÀẢÃẠÂẤẦẨẪẬĂẮẰẲẴẶĐÉÈẺẼẸÊẾỀỂỄỆÍÌỈĨỊÓÒỎÕỌÔỐỒỔỖỘƠỚỜỞỠỢÚÙỦŨỤƯỨỪỬỮỰÝỲỶỸỴ".ToCharArray();
            string specialText ="aaaaaaaaaaaaaaaaadeeeeeeeeeeeiiiiiooooooooooooooooouuuuuuuuuuuyyyyyAAAAAAAAAAAAAAAAADEEEEEEEEEEEIIIIIOOOOOOOOOOOOOOOOOUUUUUUUUUUUYYYYY";
            int indexOfChar;
            // Each pass finds the first accented character and looks up its position in the same
            // list. It then replaces every occurrence with the plain letter at that position in
            // specialText, so the loop runs once per distinct accented character.
            while((indexOfChar = strText.IndexOfAny(arrChar)) != -1)
            {
                int foundIndex = "áàảãạâấầẩẫậăắằẳẵặđéèẻẽẹêếềểễệíìỉĩịóòỏõọôốồổỗộơớờởỡợúùủũụưứừửữựýỳỷỹỵÁÀẢÃẠÂẤẦẨẪẬĂẮẰẲẴẶĐÉÈẺẼẸÊẾỀỂỄỆÍÌỈĨỊÓÒỎÕỌÔỐỒỔỖỘƠỚỜỞỠỢÚÙỦŨỤƯỨỪỬỮỰÝỲỶỸỴ".IndexOf(strText[indexOfChar]);
                strText = strText.Replace(strText[indexOfChar], specialText[foundIndex]);
            }
    
            string url = "";
            // Spaces become hyphens and the whole string is lowercased, so "Hà Nội" becomes "Ha
            // Noi" and then "ha-noi".
            url += strText.Replace(" ", "-").ToLower();
            return url;
        }

        // Album chỉ nhận file ảnh, để không file nào mà server có thể chạy nằm trong File/
        public bool La_File_Anh(string ten_file)
        {
            // The extension is lowercased first, so "a.JPG" passes. A name without an extension
            // gives an empty extension and fails.
            return new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(System.IO.Path.GetExtension(ten_file).ToLower());
        }

        // Hàm mã hóa chuỗi
        public string EncryptText(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            // With hashing the key is the 16-byte MD5 of the fixed text, and otherwise it is that
            // text's raw UTF-8 bytes, so the two modes never share a key.
            if (useHashing)
            {
                // Nếu có mã hóa bằng key
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
            }
            else
                keyArray = System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
            // Encrypt
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] cArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(cArray, 0, cArray.Length);
        }

        // Hàm giải mã chuỗi
        public string DecryptText(string toDecrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            if (useHashing)
            {
                // NẾU có mã hóa MD5
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
            }
            else
                keyArray = System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
            // Decrypt
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] cArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(cArray);
        }

        #endregion
    }
}
