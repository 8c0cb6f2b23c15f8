/*
 * An account's code and title, as the account searches return them.
 */
namespace BraveNix.Mikro.Model
{
    public class mdlCari
    {
        public string cari_kod { get; set; }
        public string cari_unvan { get; set; }
    }
}
