/*
 * Its Table and Key attributes map it onto the FastRest table: one row of SQL Server connection
 * settings and an int kullanici, keyed by RECno.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BraveNix.Models
{
    [Table("FastRest")]
    public class mdlFastRest
    {
        [Key]
        public int RECno { get; set; }
        public string sqlserver { get; set; }
        public string dbname { get; set; }
        public string sqluser { get; set; }
        public string sqlpassword { get; set; }
        public int kullanici { get; set; }
    }
}
