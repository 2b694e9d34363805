/*
 * Maps the Upload_Image_San_Phams table: All_File, NAME, TYPE and SIZE strings plus an int
 * Member_Upload for one Mau_San_Pham row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Upload_Image_San_Phams")]
    public class Upload_Image_San_Pham
    {
        [Key]
        public int ID_Upload_File { get; set; }
        /// <summary>
        /// The attribute ties this key to the Mau_San_Pham navigation property, not to a San_Pham
        /// row.
        /// </summary>
        [ForeignKey("Mau_San_Pham")]
        public int ID_ForeignKey_SanPham { get; set; }
        public virtual Mau_San_Pham Mau_San_Pham { get; set; }
        public string All_File { get; set; }
        public string NAME { get; set; }
        public string TYPE { get; set; }
        public string SIZE { get; set; }
        public int Member_Upload { get; set; }
    }
}
