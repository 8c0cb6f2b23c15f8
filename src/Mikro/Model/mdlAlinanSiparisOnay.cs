/*
 * Carries one received-order line for the approval list, and sip_Guid is what AlinanOnayla takes
 * to approve it. In the approval test, an order of 3 at 10 stored with delivery type K and 30 in
 * sip_opno reads 30 in sip_toplam, 30 in sip_vade, Kargo in sip_nakliye and 0 in
 * sip_eldeki_miktar.
 */
using System;

namespace BraveNix.Mikro.Model
{
    /// <summary>
    /// One line of a received order waiting for approval.
    /// </summary>
    public class mdlAlinanSiparisOnay
    {
        public Guid sip_Guid { get; set; }
        public string sip_stok_kod { get; set; }
        public string sip_stok_isim { get; set; }
        public string sip_doviz_ismi { get; set; }
        public string sip_birim_ad { get; set; }
        public DateTime sip_teslim_tarih { get; set; }
        public DateTime sip_tarih { get; set; }
        public string sip_evrakno_seri { get; set; }
        public int sip_evrakno_sira { get; set; }
        public string sip_cari_kod { get; set; }
        public string sip_cari_unvan { get; set; }
        public string sip_depo_isim { get; set; }
        public double sip_miktar { get; set; }
        public double sip_b_fiyat { get; set; }
        public double sip_aratoplam { get; set; }
        public double sip_iskonto { get; set; }
        public double sip_masraf { get; set; }
        public double sip_toplam { get; set; }
        public string sip_doviz_kod { get; set; }
        public int sip_vade { get; set; }
        public string sip_nakliye { get; set; }
        public double sip_eldeki_miktar { get; set; }
    }
}
