/*
 * Holds the stock item records that dalStok returns. StokBilgisi fills every field and the
 * warehouse list. The search methods fill only the code and name, and for some of them the
 * barcode. mdlStokDetay holds one warehouse row for an item.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace BraveNix.Mikro.Model
{
    public class mdlStok
    {
        public string sto_kod { get; set; }
        public string sto_barkod { get; set; }
        public string sto_isim { get; set; }
        public double sto_miktar { get; set; }
        public double sto_toplam_miktar { get; set; }
        public double sto_son_miktar { get; set; }
        /// <summary>
        /// The burut values leave out sth_vergi and the net values include it; both are per-unit
        /// amounts after discounts and expenses.
        /// </summary>
        public double sto_ortalama_burut { get; set; }
        public double sto_ortalama_net { get; set; }
        public double sto_son_burut { get; set; }
        public double sto_son_net { get; set; }
        public string sto_cari { get; set; }
        public double sto_fiyat { get; set; }
        public string sto_doviz_cinsi { get; set; }
        public string sto_birim1_ad { get; set; }
        public DateTime sto_ilkalis_tarih { get; set; }
        public DateTime sto_sonalis_tarih { get; set; }

        /// <summary>
        /// Only StokBilgisi sets this list; in objects from the other methods it stays null.
        /// </summary>
        public List<mdlStokDetay> StokDetaylari { get; set; }
    }

    /// <summary>
    /// Each instance is one warehouse row from the second query in StokBilgisi; sto_son10gun is the
    /// 10-day exit quantity.
    /// </summary>
    public class mdlStokDetay
    {
        public int sto_depo_no { get; set; }
        public string sto_depo_isim { get; set; }
        public double sto_depo_giris { get; set; }
        public double sto_depo_cikis { get; set; }
        public double sto_depo_kalan { get; set; }
        public double sto_son10gun { get; set; }
        public double sto_depo_fiyat { get; set; }
    }

}
