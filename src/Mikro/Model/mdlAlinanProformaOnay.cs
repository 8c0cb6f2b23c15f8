/*
 * Carries one proforma line for the approval list, and pro_Guid is what ProformaOnayla takes to
 * approve it. In the approval test a line of quantity 2 at price 12.5 reads 25 in pro_toplam and
 * 30 in pro_vade. A line whose item and currency are undefined reads empty strings in
 * pro_stok_isim, pro_doviz_ismi and pro_birim_ad.
 */
using System;

namespace BraveNix.Mikro.Model
{
    /// <summary>
    /// One line of a proforma order waiting for approval.
    /// </summary>
    public class mdlAlinanProformaOnay
    {
        public Guid pro_Guid { get; set; }
        public string pro_stok_kod { get; set; }
        public string pro_stok_isim { get; set; }
        public string pro_doviz_ismi { get; set; }
        public string pro_birim_ad { get; set; }
        public DateTime pro_teslim_tarih { get; set; }
        public DateTime pro_tarih { get; set; }
        public string pro_evrakno_seri { get; set; }
        public int pro_evrakno_sira { get; set; }
        public string pro_cari_kod { get; set; }
        public string pro_cari_unvan { get; set; }
        public string pro_depo_isim { get; set; }
        public double pro_miktar { get; set; }
        public double pro_b_fiyat { get; set; }
        public double pro_aratoplam { get; set; }
        public double pro_iskonto { get; set; }
        public double pro_masraf { get; set; }
        public double pro_toplam { get; set; }
        public string pro_doviz_kod { get; set; }
        public int pro_vade { get; set; }
    }
}
