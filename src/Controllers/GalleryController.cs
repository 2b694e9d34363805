/*
 * Generates the next product code and shows an image album. Tao_Ma_SP gets the highest Code in
 * San_Phams from GetLastID through direct ADO.NET and passes it to NextID with prefix SP. NextID
 * raises the number by one and zero-pads it to the old width. Album loads the
 * Upload_Image_Lookbooks rows whose ID_ForeignKey_Tin_Tuc equals the given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Project_Website.Models;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;

namespace Project_Website.Controllers
{
    public class GalleryController : Controller
    {
        SystemDBContext _DBContext = new SystemDBContext();
        Lib l = new Lib();

        public string GetLastID()
        {
            // Uses the SystemDBContext connection string outside Entity Framework. The using block
            // closes the connection once the scalar is read, and ExecuteScalar returns null when
            // the table has no rows.
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["SystemDBContext"].ConnectionString))
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand("select top 1 Code from San_Phams order by Code desc", connection);
                return (string)cmd.ExecuteScalar();
            }
        }

        public string NextID(string lastID, string prefixID)
        {
            // A null or empty last code starts the sequence at the prefix plus 00001.
            if (lastID == "" || lastID == null)
            {
                return prefixID + "00001";
            }
            else
            {
                // Example: lastID SP00041 gives num 42 and width 5; the loop stops at i = 2, since
                // 42 < 100, and adds three zeros to produce SP00042.
                int num = int.Parse(lastID.Remove(0, prefixID.Length)) + 1;
                int numLength = (lastID.Length) - (prefixID.Length);
                string zero = "";
                for (int i = 1; i <= numLength; i++)
                {
                    if (num < Math.Pow(10, i))
                    {
                        for (int j = 1; j <= numLength - i; j++)
                        {
                            zero += "0";
                        }
                        return (prefixID + zero + (num));
                    }
                }
                // Reached only when the new number needs more digits than the old width. For
                // example, SP99999 becomes SP100000 with no padding.
                return (prefixID + num);
            }
        }

        public string Tao_Ma_SP()
        {
            string lastID = GetLastID();
            string id = NextID(lastID, "SP");
            return id;
        }

        public ActionResult Album(int id)
        {
            var lookbook = _DBContext.Upload_Image_Lookbooks.Where(o => o.ID_ForeignKey_Tin_Tuc == id).ToList();
            return View(lookbook);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _DBContext.Dispose();
            base.Dispose(disposing);
        }
    }
}
