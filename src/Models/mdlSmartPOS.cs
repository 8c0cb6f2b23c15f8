/*
 * The same four connection settings, with no table or key mapping.
 */
namespace BraveNix.Models
{
    public class mdlSmartPOS
    {
        public string sqlserver { get; set; }
        public string dbname { get; set; }
        public string sqluser { get; set; }
        public string sqlpassword { get; set; }
    }
}
