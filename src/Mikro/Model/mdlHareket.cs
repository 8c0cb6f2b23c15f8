/*
 * Hareketler returns one of these for each currency moved since its start date. In the tests
 * cha_doviz_kod holds the symbol, such as $, and cha_doviz_isim the name, such as USD. A sale of
 * 100 USD shows as 100 in that currency.
 */
namespace BraveNix.Mikro.Model
{
    /// <summary>
    /// Totals of one currency's account movements, one per document type.
    /// </summary>
    public class mdlHareket
    {
        public string cha_doviz_kod { get; set; }
        public string cha_doviz_isim { get; set; }
        public double cha_alis { get; set; }
        public double cha_tahsilat { get; set; }
        public double cha_kasa_tahsilat { get; set; }
        public double cha_senet_giris { get; set; }
        public double cha_cek_giris { get; set; }
        public double cha_satis { get; set; }
        public double cha_tediye { get; set; }
        public double cha_kasa_tediye { get; set; }
        public double cha_senet_cikis { get; set; }
        public double cha_cek_cikis { get; set; }
    }
}
