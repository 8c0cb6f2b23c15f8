/*
 * Holds a flat record that joins the item fields of mdlStok with the warehouse fields of
 * mdlStokDetay in one object. It has no currency, unit or warehouse price field, and no list.
 */
using System;
using System.Web;

namespace BraveNix.Mikro.Model
{
    public class mdlStokModelToplam
    {
        public string sto_kod { get; set; }
        public string sto_barkod { get; set; }
        public string sto_isim { get; set; }
        public double sto_miktar { get; set; }
        public double sto_toplam_miktar { get; set; }
        public double sto_son_miktar { get; set; }
        public double sto_ortalama_burut { get; set; }
        public double sto_ortalama_net { get; set; }
        public double sto_son_burut { get; set; }
        public double sto_son_net { get; set; }
        public string sto_cari { get; set; }
        public double sto_fiyat { get; set; }
        public DateTime sto_ilkalis_tarih { get; set; }
        public DateTime sto_sonalis_tarih { get; set; }
        /// <summary>
        /// These fields match mdlStokDetay except for sto_depo_fiyat, so copying from a detail row
        /// leaves that price out.
        /// </summary>
        public int sto_depo_no { get; set; }
        public string sto_depo_isim { get; set; }
        public double sto_depo_giris { get; set; }
        public double sto_depo_cikis { get; set; }
        public double sto_depo_kalan { get; set; }
        public double sto_son10gun { get; set; }
    }
}
