/*
 * Looks up stock items in Mikro tables. The detailed lookup finds an item by code or barcode and
 * computes purchase figures with subqueries on STOK_HAREKETLERI. For each row it finds, it runs a
 * second query for a breakdown by warehouse. The other methods are light searches: by name, by
 * model code, by barcode, and by name returning the foreign name. Each of them fills only a few
 * fields of mdlStok. Every method builds its SQL with string formatting after doubling single
 * quotes, runs it through SqlHelper.ExecuteReader, and reads the columns by position.
 */
using BraveNix.Mikro.Model;
using BraveNix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Text;
namespace BraveNix.Mikro.DAL
{
    public class dalStok
    {
        public static List<mdlStok> StokBilgisi(string sto_kod, string ConStr)
        {
            // The same escaped text is used for both sto_kod and bar_kodu in the WHERE clause; a
            // null code becomes "".
            string kod = (sto_kod ?? "").Replace("'", "''");
            StringBuilder query = new StringBuilder();
            query.Append("Select ");
            query.Append("sto_kod, ");
            query.Append("bar_kodu, ");
            query.Append("dbo.fn_StokIsmi(sto_kod), ");
            query.Append("dbo.fn_EldekiMiktar(sto_kod), ");
            // All purchase subqueries below repeat the same filter, sth_tip = 0, sth_normal_iade =
            // 0, sth_evraktip in (3,13) and the item code, so a change to it must be made in each
            // of them. This one is the total quantity, or 0 when there are no such rows.
            query.Append("ISNULL((Select SUM(sth_miktar) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod),0) [toplam Giriş], ");
            // This is the quantity of the latest matching movement by sth_tarih; when several have
            // the same date, TOP 1 picks any one of them.
            query.Append("ISNULL((Select TOP 1 (sth_miktar) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih desc),0), ");
            // Per-unit cost is (amount - six discounts - four expenses) / quantity, averaged per
            // movement with no weighting. For example, 100 units at 1000 with 100 discount gives
            // 9, and 10 units at 200 gives 20. The result is 14.5, not the weighted 10. A movement
            // with quantity 0 is left out (NULLIF gives NULL, which AVG skips).
            query.Append("ISNULL((Select AVG(((((sth_tutar) - (sth_iskonto1+sth_iskonto2+sth_iskonto3+sth_iskonto4+sth_iskonto5+sth_iskonto6)) - (sth_masraf1+sth_masraf2+sth_masraf3+sth_masraf4)) / NULLIF(sth_miktar,0))) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod),0) [Ortalama Alış], ");
            // This is the same average as the column before it, but with sth_vergi added to the
            // amount, so it is read into sto_ortalama_net while the one before goes into
            // sto_ortalama_burut.
            query.Append("ISNULL((Select AVG(((((sth_tutar + sth_vergi) - (sth_iskonto1+sth_iskonto2+sth_iskonto3+sth_iskonto4+sth_iskonto5+sth_iskonto6)) - (sth_masraf1+sth_masraf2+sth_masraf3+sth_masraf4)) / NULLIF(sth_miktar,0))) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod),0) [Ortalama Net Alış], ");
            // This is the per-unit cost of the latest movement. For example, 10 units at 200 with
            // no discounts or expenses give 20. A quantity of 0 gives NULL, which ISNULL turns
            // into 0.
            query.Append("ISNULL((Select top 1 ((((sth_tutar) - (sth_iskonto1+sth_iskonto2+sth_iskonto3+sth_iskonto4+sth_iskonto5+sth_iskonto6)) - (sth_masraf1+sth_masraf2+sth_masraf3+sth_masraf4)) / NULLIF(sth_miktar,0)) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih desc),0) [Son Alış], ");
            query.Append("ISNULL((Select top 1 ((((sth_tutar + sth_vergi) - (sth_iskonto1+sth_iskonto2+sth_iskonto3+sth_iskonto4+sth_iskonto5+sth_iskonto6)) - (sth_masraf1+sth_masraf2+sth_masraf3+sth_masraf4)) / NULLIF(sth_miktar,0)) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih desc),0) [Son Net Alış], ");
            // ISNULL takes the string type of the name, so when there is no purchase the value 0
            // becomes the text '0', and GetString(10) reads it.
            query.Append("ISNULL((Select top 1 dbo.fn_CarininIsminiBul(0,sth_cari_kodu) From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih desc),0) [Cari],");
            // This is the first purchase date, from an ascending sort. With no purchase, ISNULL
            // turns 0 into the datetime 1900-01-01, so GetDateTime does not see NULL. The next
            // column does the same for the last date.
            query.Append("Isnull((Select top 1 sth_tarih From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih),0) [İlk Alış], \n");
            query.Append("Isnull((Select top 1 sth_tarih From STOK_HAREKETLERI Where sth_tip = 0 and sth_normal_iade = 0 and sth_evraktip in (3,13) and sth_stok_kod = sto_kod Order by sth_tarih desc),0) [Son Alış], \n");
            query.Append("dbo.fn_StokSatisFiyati(sto_kod,1,0,0) [Fiyat], \n");
            // The currency and the unit are the found item's own, also when it was found by barcode.
            query.Append("Isnull((SELECT KUR_ISMI FROM KUR_ISIMLERI_VIEW WHERE KUR_NUMARASI = sto_doviz_cinsi),'TANIMSIZ') [Döviz Cinsi], \n");
            query.Append("Isnull(sto_birim1_ad,'TANIMSIZ') as [Birim] \n");
            query.Append("From STOKLAR ");
            // With the left join, an item with several barcodes returns one row for each barcode,
            // and each row runs its own warehouse query. An item with no barcode still comes back,
            // with bar_kodu NULL.
            query.Append("left outer join BARKOD_TANIMLARI on bar_stokkodu = sto_kod ");
            query.AppendFormat("Where sto_kod = '{0}' or bar_kodu='{0}'",kod);
            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlStok> stoklar = new List<mdlStok>();

            using (reader)
            while (reader.Read())
            {
                // A NULL barcode from the left join becomes "".
                String barkod = "";
                if (!reader.IsDBNull(1))
                {
                    barkod = reader.GetString(1);
                }
                 // The indices 0 to 15 follow the SELECT order above, and sto_barkod is taken from
                 // the value already checked at index 1.
                 mdlStok add = new mdlStok()
                {
                    sto_kod = reader.GetString(0),
                    sto_barkod= barkod,
                    sto_isim = reader.GetString(2),
                    sto_miktar = reader.GetDouble(3),
                    sto_toplam_miktar = reader.GetDouble(4),
                    sto_son_miktar = reader.GetDouble(5),
                    sto_ortalama_burut=reader.GetDouble(6),
                    sto_ortalama_net=reader.GetDouble(7),
                    sto_son_burut=reader.GetDouble(8),
                    sto_son_net=reader.GetDouble(9),
                    sto_cari=reader.GetString(10),
                    sto_ilkalis_tarih=reader.GetDateTime(11),
                    sto_sonalis_tarih=reader.GetDateTime(12),
                    sto_fiyat=reader.GetDouble(13),
                    sto_doviz_cinsi = reader.GetString(14),
                    sto_birim1_ad = reader.GetString(15)
                };
                // For each found row, this runs a separate query over
                // fn_STOKLAR_GORUNTU_6_BIRIMDETAYLI, keeping only rows with the unit names ADET,
                // AD, KG or KİLOGRAM, with DISTINCT. The "\\T" in the C# string is a single
                // backslash in the column name. Column 5 sums quantities of warehouse exits where
                // sth_tip = 1 and sth_evraktip = 4, for the last 10 days counted from now rather
                // than from midnight. Column 6 is the sale price for that warehouse. The item code
                // is escaped again before it is formatted into the query.
                SqlDataReader depo = SqlHelper.ExecuteReader(string.Format("Select DISTINCT msg_S_0873,msg_S_0874,[msg_S_0163\\T],[msg_S_0164\\T],[msg_S_1976\\T],ISNULL((Select SUM(Case When sth_cikis_depo_no = 1 and sth_tip = 2 Then 0 Else sth_miktar End) From STOK_HAREKETLERI Where sth_cikis_depo_no = msg_S_0873 and sth_tip = 1 and sth_evraktip = 4 and sth_normal_iade = 0 and sth_stok_kod = '{0}' and sth_tarih > DATEADD(day,-10,Getdate())),0), dbo.fn_StokSatisFiyati('{0}',1,msg_S_0873,1) From dbo.fn_STOKLAR_GORUNTU_6_BIRIMDETAYLI('{0}') Where [msg_S_0166\\G] in ('ADET','AD','KG','KİLOGRAM')", add.sto_kod.Replace("'", "''")), CommandType.Text, null, ConStr);
                // The list is always created, so StokDetaylari is empty rather than null when no
                // warehouse row matches.
                add.StokDetaylari = new List<mdlStokDetay>();
                using (depo)
                while (depo.Read())
                {
                    // The warehouse number must be an int column for GetInt32, and columns 2 to 6
                    // must be floats for GetDouble.
                    add.StokDetaylari.Add(new mdlStokDetay() { sto_depo_no = depo.GetInt32(0), sto_depo_isim = depo.GetString(1), sto_depo_giris = depo.GetDouble(2), sto_depo_cikis = depo.GetDouble(3), sto_depo_kalan = depo.GetDouble(4), sto_son10gun=depo.GetDouble(5),sto_depo_fiyat=depo.GetDouble(6) });
                }
                depo.Close();
                stoklar.Add(add);
            }
            reader.Close();
            return stoklar;
        }
        /// <summary>
        /// This is a substring search on sto_isim among items with sto_webe_gonderilecek_fl = 1.
        /// Only sto_kod and sto_isim are filled, so the numbers keep their defaults and
        /// StokDetaylari stays null.
        /// </summary>
        public static List<mdlStok> StokListesi(string sto_isim, string ConStr)
        {
            SqlDataReader reader = SqlHelper.ExecuteReader(string.Format("Select sto_kod, sto_isim From STOKLAR Where sto_webe_gonderilecek_fl = 1 and sto_isim like '%{0}%'", (sto_isim ?? "").Replace("'", "''")), CommandType.Text, null, ConStr);
            List<mdlStok> stoklar = new List<mdlStok>();

            using (reader)
            while (reader.Read())
            {
                stoklar.Add(new mdlStok()
                {
                    sto_kod = reader.GetString(0),
                    sto_isim = reader.GetString(1)                  
                });
            }
            reader.Close();
            return stoklar;
        }
        /// <summary>
        /// Model codes must match exactly. With the left join there is one row for each barcode,
        /// and an item with no barcode comes back once with sto_barkod set to "".
        /// </summary>
        public static List<mdlStok> ModeleGoreStokListesi(string model_kod, string ConStr)
        {
            SqlDataReader reader = SqlHelper.ExecuteReader(string.Format("Select sto_kod, sto_isim, bar_kodu From STOKLAR Left Join BARKOD_TANIMLARI On bar_stokkodu=sto_kod Where sto_model_kodu = '{0}'", (model_kod ?? "").Replace("'", "''")), CommandType.Text, null, ConStr);
            List<mdlStok> stoklar = new List<mdlStok>();

            using (reader)
            while (reader.Read())
            {
                stoklar.Add(new mdlStok()
                {
                    sto_kod = reader.GetString(0),
                    sto_isim = reader.GetString(1),
                    sto_barkod = reader.IsDBNull(2) ? "" : reader.GetString(2)
                });
            }
            reader.Close();
            return stoklar;
        }
        /// <summary>
        /// Returns the first row for the barcode, or null if there is none, also when the barcode's
        /// item is missing.
        /// </summary>
        public static mdlStok DepoDagilimStokListesi(string ConStr,string barkod)
        {
            // The inner join means a barcode whose item is missing gives no row. There is no ORDER
            // BY, so when several rows match, which one is read first is not fixed.
            SqlDataReader reader = SqlHelper.ExecuteReader(string.Format("Select sto_kod,bar_kodu, sto_isim From BARKOD_TANIMLARI Join  STOKLAR On bar_stokkodu = sto_kod Where bar_kodu = '{0}'", (barkod ?? "").Replace("'", "''")), CommandType.Text, null, ConStr);
            mdlStok stok = null;

            using (reader)
            if (reader.Read())
            {
                stok = new mdlStok()
                {
                    sto_kod = reader.GetString(0),
                    sto_barkod=reader.GetString(1),
                    sto_isim = reader.GetString(2)
                };
            }
            reader.Close();
            return stok;
        }
        /// <summary>
        /// The filter is on sto_isim, but the value returned is sto_yabanci_isim, stored in the
        /// sto_isim field. A NULL foreign name makes GetString(1) throw.
        /// </summary>
        public static List<mdlStok> StokListesiYabanci(string sto_isim, string ConStr)
        {
            SqlDataReader reader = SqlHelper.ExecuteReader(string.Format("Select sto_kod, sto_yabanci_isim From STOKLAR Where sto_webe_gonderilecek_fl = 1 and sto_isim like '%{0}%'", (sto_isim ?? "").Replace("'", "''")), CommandType.Text, null, ConStr);
            List<mdlStok> stoklar = new List<mdlStok>();

            using (reader)
            while (reader.Read())
            {
                stoklar.Add(new mdlStok()
                {
                    sto_kod = reader.GetString(0),
                    sto_isim = reader.GetString(1)
                });
            }
            reader.Close();
            return stoklar;
        }
    }
}
