/*
 * Defines a mapped data class that ties a record of file values to a Tin_Tuc entity through a
 * declared foreign key. Each property wraps a private field.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Project_Website.Models
{
    [Table("Upload_Image_Lookbooks")]
    public class Upload_Image_Lookbook
    {
        private int _ID_Upload_File;

        private int _ID_ForeignKey_Tin_Tuc;
        private Tin_Tuc _Tin_Tuc;
        private string _All_File;
        private string _NAME;
        private string _TYPE;
        private string _SIZE;
        /// <summary>
        /// Starts at 0, the same value an int field gets without an initializer.
        /// </summary>
        private int _Member_Upload = 0;

        /// <summary>
        /// The Key attribute is needed here, because ID_Upload_File does not match the ID or
        /// class-name-plus-ID pattern that key conventions detect.
        /// </summary>
        [Key]
        public int ID_Upload_File { get => _ID_Upload_File; set => _ID_Upload_File = value; }

        [ForeignKey("Tin_Tuc")]
        public int ID_ForeignKey_Tin_Tuc { get => _ID_ForeignKey_Tin_Tuc; set => _ID_ForeignKey_Tin_Tuc = value; }
        public virtual Tin_Tuc Tin_Tuc { get => _Tin_Tuc; set => _Tin_Tuc = value; }
        public string All_File { get => _All_File; set => _All_File = value; }
        public string NAME { get => _NAME; set => _NAME = value; }
        public string TYPE { get => _TYPE; set => _TYPE = value; }
        public string SIZE { get => _SIZE; set => _SIZE = value; }
        public int Member_Upload { get => _Member_Upload; set => _Member_Upload = value; }
    }
}
