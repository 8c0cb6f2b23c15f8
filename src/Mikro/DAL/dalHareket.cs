/*
 * Totals account movements from a start date through the end of today, with one result row per
 * currency. For each currency, ten conditional sums split cha_meblag by cha_evrak_tip, and each
 * sum becomes one field of mdlHareket. The query is built with the two dates, run once through
 * SqlHelper, and read by position: indices 0 and 1 hold the currency symbol and name, and indices
 * 2 to 11 hold the totals, in the order of the SELECT.
 */
using BraveNix.Helpers;
using BraveNix.Mikro.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace BraveNix.Mikro.DAL
{
    /// <summary>
    /// Has one static method and keeps no state between calls.
    /// </summary>
    public class dalHareket
    {
        public static List<mdlHareket> Hareketler(string ConStr, DateTime baslangic)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select \n");
            // Grouping by cha_d_cins gives one output row per currency that has movements in the
            // range. The symbol and the name come from the currency code.
            query.Append("dbo.fn_DovizSembolu(cha_d_cins), \n");
            query.Append("dbo.fn_DovizIsmi(cha_d_cins), \n");
            // Each CASE adds the amount only for its own document type and 0 for all others, so
            // one pass yields ten separate totals. For example, in one currency a type 0 row of
            // 100 and a type 63 row of 40 give Alış 100 and Satış 40, and 0 for the other eight
            // totals. Types not listed are in no total.
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 0 Then cha_meblag Else 0 End),0) [Alış Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 1 Then cha_meblag Else 0 End),0) [Tahsilat Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 2 Then cha_meblag Else 0 End),0) [Kasa Tahsilat Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 3 Then cha_meblag Else 0 End),0) [Senet Giriş Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 4 Then cha_meblag Else 0 End),0) [Çek Giriş Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 63 Then cha_meblag Else 0 End),0) [Satış Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 64 Then cha_meblag Else 0 End),0) [Tediye Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 65 Then cha_meblag Else 0 End),0) [Kasa Tediye Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 66 Then cha_meblag Else 0 End),0) [Senet Çıkış Toplam],\n");
            query.Append("ISNULL(SUM(case When cha_evrak_tip = 67 Then cha_meblag Else 0 End),0) [Çek Çıkış Toplam]\n");
            query.Append("From CARI_HESAP_HAREKETLERI\n");
            // BETWEEN is inclusive and ends at the last moment of today, so rows stamped later
            // today with a time part are counted too. If baslangic is after today, the list is
            // empty.
            query.AppendFormat("Where cha_tarihi between '{0}' and '{1} 23:59:59.997' \nGroup by cha_d_cins",baslangic.ToString("yyyyMMdd"),DateTime.Now.ToString("yyyyMMdd"));
            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlHareket> harlist = new List<mdlHareket>();

            while (reader.Read())
            {
                // SUM over a float column gives a float, which GetDouble needs; GetString(0)
                // throws if a currency has no symbol.
                mdlHareket add = new mdlHareket()
                {
                    cha_doviz_kod = reader.GetString(0),
                    cha_doviz_isim = reader.GetString(1),
                    cha_alis = reader.GetDouble(2),
                    cha_tahsilat = reader.GetDouble(3),
                    cha_kasa_tahsilat = reader.GetDouble(4),
                    cha_senet_giris = reader.GetDouble(5),
                    cha_cek_giris = reader.GetDouble(6),
                    cha_satis = reader.GetDouble(7),
                    cha_tediye = reader.GetDouble(8),
                    cha_kasa_tediye = reader.GetDouble(9),
                    cha_senet_cikis = reader.GetDouble(10),
                    cha_cek_cikis = reader.GetDouble(11)
                };
                harlist.Add(add);
            }
            reader.Close();
            return harlist;
        }
    }
}
