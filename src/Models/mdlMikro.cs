using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BraveNix.Models
{
    /// <summary>
    /// The ERP database of a user (kullanici is the user's RECno, 0 for every user).
    /// </summary>
    [Table("Mikro")]
    public class mdlMikro
    {
        [Key]
        public int RECno { get; set; }
        public string sqlserver { get; set; }
        public string version { get; set; }
        public string dbname { get; set; }
        public string sqluser { get; set; }
        public string sqlpassword { get; set; }
        public int kullanici { get; set; }
    }
}
