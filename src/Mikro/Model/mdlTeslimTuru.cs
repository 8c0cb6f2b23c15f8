/*
 * Holds a simple pair of strings: a kod and an isim.
 */
using System.Web;

namespace BraveNix.Mikro.Model
{
    public class mdlTeslimTuru
    {
        public string kod { get; set; }
        public string isim { get; set; }
    }
}
