/*
 * Reads the received order lines that fn_SiparisOperasyonlari_FM returns for dates up to one year
 * from today and maps each row by position into an mdlAlinanSiparisOnay. The end date is formatted
 * into a query template, the query runs through SqlHelper.ExecuteReader, and the results are
 * collected into a new list. The query has 22 columns, read as indices 0 to 21; the first 20
 * follow the order of the proforma query, and two more hold sip_nakliye and sip_eldeki_miktar.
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
    public class dalAlinanSiparisOnay
    {
        public static List<mdlAlinanSiparisOnay> AlinanSiparisListesi(string ConStr)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select");
            query.Append(" #msg_S_0088, ");
            query.Append(" ISNULL(msg_S_0078,''), ");
            query.Append(" ISNULL(msg_S_0070,''), ");
            // This query has fewer ISNULL guards than the proforma one: column 3 and columns 9 to
            // 11 are read with GetString as they come, so a NULL in them makes the read throw.
            query.Append("#msg_S_1693, ");
            query.Append("ISNULL(#msg_S_0010,''), ");
            query.Append("msg_S_0241, ");
            query.Append("#msg_S_0240, ");
            query.Append("ISNULL(msg_S_0243,''), ");
            query.Append("msg_S_0157, ");
            query.Append("msg_S_0200, ");
            query.Append("msg_S_0201, ");
            query.Append("msg_S_0159, ");
            // Here quantity comes from #msg_S_0244, where the proforma query uses msg_S_0247 for
            // the same index 12.
            query.Append("#msg_S_0244, ");
            query.Append("msg_S_0248, ");
            query.Append("msg_S_0249, ");
            query.Append("#msg_S_0250, ");
            query.Append("#msg_S_0251, ");
            query.Append("msg_S_0252, ");
            query.Append("msg_S_0254, ");
            query.Append("#msg_S_0099, ");
            // Only this extra string column is mapped to "" on NULL; #msg_S_0469 after it is read
            // with GetDouble and must be a non-NULL float.
            query.Append("ISNULL(#msg_S_1745,''), ");
            query.Append("#msg_S_0469 ");
            // The {0} in the argument list is the end date, filled in below. Because this goes
            // through AppendFormat, any literal brace must be doubled.
            query.Append("From fn_SiparisOperasyonlari_FM(0,'18990101','{0}',0,0,0,0,0,0,'',1,'',0)");
            // The end date is one year from now, so order lines dated up to a year ahead are also
            // included.
            DateTime dt = DateTime.Now;
            dt = dt.AddYears(1);
            string template = query.ToString();
            query.Clear();
            query.AppendFormat(template,dt.ToString("yyyyMMdd"));

            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlAlinanSiparisOnay> siparisonay = new List<mdlAlinanSiparisOnay>();

            using (reader)
            while (reader.Read())
            {
                // Each index matches the SELECT position: 19 is #msg_S_0099 read as int into
                // sip_vade, 20 is the text read as sip_nakliye, and 21 is the quantity read as
                // sip_eldeki_miktar.
                mdlAlinanSiparisOnay add = new mdlAlinanSiparisOnay()
                {
                    sip_Guid = reader.GetGuid(0),
                    sip_stok_kod = reader.GetString(1),
                    sip_stok_isim = reader.GetString(2),
                    sip_doviz_ismi = reader.GetString(3),
                    sip_birim_ad = reader.GetString(4),
                    sip_teslim_tarih = reader.GetDateTime(5),
                    sip_tarih = reader.GetDateTime(6),
                    sip_evrakno_seri = reader.GetString(7),
                    sip_evrakno_sira = reader.GetInt32(8),
                    sip_cari_kod = reader.GetString(9),
                    sip_cari_unvan = reader.GetString(10),
                    sip_depo_isim = reader.GetString(11),
                    sip_miktar = reader.GetDouble(12),
                    sip_b_fiyat = reader.GetDouble(13),
                    sip_aratoplam = reader.GetDouble(14),
                    sip_iskonto = reader.GetDouble(15),
                    sip_masraf = reader.GetDouble(16),
                    sip_toplam = reader.GetDouble(17),
                    sip_doviz_kod = reader.GetString(18),
                    sip_vade = reader.GetInt32(19),
                    sip_nakliye = reader.GetString(20),
                    sip_eldeki_miktar = reader.GetDouble(21)                       
                };
                siparisonay.Add(add);
            }
            reader.Close();
            return siparisonay;
        }
    }
}
