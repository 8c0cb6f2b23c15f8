/*
 * Number and text of one account address, as CariAdres returns them.
 */
namespace BraveNix.Mikro.Model
{
    public class mdlCariAdres
    {
        public int adr_no { get; set; }
        public string adr_cadde { get; set; }
        public string adr_sokak { get; set; }
    }
}
