/*
 * Reads every proforma order line that a Mikro table function returns for dates up to one year
 * from today and turns each row into an mdlAlinanProformaOnay. The SQL text is built as a
 * template, and the end date is put into it by AppendFormat. The text runs through
 * SqlHelper.ExecuteReader, and each row is read by column position into a new object. The SELECT
 * order and the reader indices must match: 20 columns, from 0 to 19. A left join to
 * PROFORMA_SIPARISLER supplies pro_opno, which is read as pro_vade.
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
    /// Has one static method and no state; each call opens its own reader and returns a new list.
    /// </summary>
    public class dalAlinanProformaOnay
    {
        public static List<mdlAlinanProformaOnay> ProformaListesi(string ConStr)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select");
            query.Append(" #msg_S_0088, ");
            // ISNULL keeps the strings from being NULL, which GetString can't read.
            query.Append("ISNULL(msg_S_0078,''), ");
            query.Append("ISNULL(msg_S_0070,''), ");
            query.Append("ISNULL(#msg_S_1693,''), ");
            query.Append("ISNULL(#msg_S_0010,''), ");
            query.Append("msg_S_0241, ");
            query.Append("#msg_S_0240, ");
            query.Append("ISNULL(msg_S_0243,''), ");
            query.Append("msg_S_0157, ");
            query.Append("ISNULL(msg_S_0200,''), ");
            query.Append("ISNULL(msg_S_0201,''), ");
            query.Append("ISNULL(msg_S_0159,''), ");
            query.Append("msg_S_0247, ");
            query.Append("msg_S_0248, ");
            query.Append("msg_S_0249, ");
            query.Append("#msg_S_0250, ");
            query.Append("#msg_S_0251, ");
            query.Append("msg_S_0252, ");
            query.Append("ISNULL(msg_S_0254,''), ");
            // This gives the absolute value of pro_opno, or 0 when there is none. For example, -30
            // becomes 30 and 45 stays 45; this is read as column 19.
            query.Append("ISNULL(Case When pro_opno < 0 Then (pro_opno * -1) else pro_opno End,0) ");
            // The placeholder {0} is the end date, filled in at the AppendFormat call below. The
            // start date 18990101 lets the range begin before any real record.
            query.Append("FROM dbo.fn_ProformaSiparisOperasyonlari_FM (0,'18990101','{0}',0,0,0,1) ");
            // With a left join and no matching proforma row, pro_opno is NULL and ISNULL gives 0.
            query.Append("Left Join PROFORMA_SIPARISLER On pro_Guid = #msg_S_0088");

            // The end date is one year from now, written as yyyyMMdd. For example, a call on 15
            // March of one year gives 15 March of the next year.
            DateTime dt = DateTime.Now;
            dt = dt.AddYears(1);
            // AppendFormat reads braces as format items, so any literal brace added to the query
            // text above must be written doubled.
            string template = query.ToString();
            query.Clear();
            query.AppendFormat(template, dt.ToString("yyyyMMdd"));

            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlAlinanProformaOnay> proformaonay = new List<mdlAlinanProformaOnay>();

            using (reader)
            while (reader.Read())
            {
                // Values are read by position, so inserting or removing a SELECT column shifts
                // every later index. The typed getters do not convert types: GetDouble needs a
                // float column, GetInt32 needs an int column, and a NULL in a column without
                // ISNULL makes the read throw.
                mdlAlinanProformaOnay add = new mdlAlinanProformaOnay()
                {
                    pro_Guid = reader.GetGuid(0),
                    pro_stok_kod = reader.GetString(1),
                    pro_stok_isim = reader.GetString(2),
                    pro_doviz_ismi = reader.GetString(3),
                    pro_birim_ad = reader.GetString(4),
                    pro_teslim_tarih = reader.GetDateTime(5),
                    pro_tarih = reader.GetDateTime(6),
                    pro_evrakno_seri = reader.GetString(7),
                    pro_evrakno_sira = reader.GetInt32(8),
                    pro_cari_kod = reader.GetString(9),
                    pro_cari_unvan = reader.GetString(10),
                    pro_depo_isim = reader.GetString(11),
                    pro_miktar = reader.GetDouble(12),
                    pro_b_fiyat = reader.GetDouble(13),
                    pro_aratoplam = reader.GetDouble(14),
                    pro_iskonto = reader.GetDouble(15),
                    pro_masraf = reader.GetDouble(16),
                    pro_toplam = reader.GetDouble(17),
                    pro_doviz_kod = reader.GetString(18),
                    pro_vade = reader.GetInt32(19)                
                };
                proformaonay.Add(add);
            }
            reader.Close();
            return proformaonay;
        }
    }
}
