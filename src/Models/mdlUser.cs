using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BraveNix.Models
{
    /// <summary>
    /// A user of the app. sifre holds Cry.Encrypt of the password; mikro_no and plasiyer are the
    /// user's number and sales representative code in the ERP.
    /// </summary>
    [Table("User")]
    public class mdlUser
    {
        [Key]
        public int RECno { get; set; }
        public string kod { get; set; }
        public string sifre { get; set; }
        public string startform { get; set; }
        public int mikro_no { get; set; }
        public string plasiyer { get; set; }
        public bool proforma_mesaj { get; set; }
        public string telefon { get; set; }
    }
}
