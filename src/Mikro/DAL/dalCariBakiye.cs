/*
 * For each account whose first title contains the search text, this returns its code, its titles,
 * three balances computed by Mikro functions, its movement count and three currency symbols. The
 * query runs once through SqlHelper and sorts by account code. Each row is read by position into
 * an mdlCariBakiye, so the 11 SELECT columns and the 11 indices must stay in the same order.
 */
using BraveNix.Mikro.Model;
using BraveNix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace BraveNix.Mikro.DAL
{
    public class dalCariBakiye
    {
        public static List<mdlCariBakiye> Bakiye(string ConStr, string unvan)
        {
            StringBuilder query = new StringBuilder();
            // TOP 100 PERCENT keeps all matching rows; the order comes from the ORDER BY added at
            // the end.
            query.Append("SELECT TOP 100 PERCENT \n");
            query.Append("cari_Guid AS [#msg_S_0088] /* KAYIT NO */ ,  \n");
            query.Append("cari_kod AS [msg_S_1032] /* CARI KODU */ ,  \n");
            query.Append("cari_unvan1 AS [msg_S_1033] /* CARI ÜNVANI */ ,  \n");
            query.Append("cari_unvan2 AS [msg_S_1034] /* CARI ÜNVANI 2 */ , \n");
            // These are the balances in the main, alternative and original currency, read as
            // indices 4, 5 and 6. Each function is called once for each account row, so large
            // results cost one call per account.
            query.Append("dbo.fn_CariHesapAnaDovizBakiye_FM('',0,cari_kod,'','',NULL,NULL,NULL,0)  [Ana],\n");
            query.Append("dbo.fn_CariHesapAlternatifDovizBakiye_FM('',0,cari_kod,'','',NULL,NULL,NULL,0) [Alternatif], \n");
            query.Append("dbo.fn_CariHesapOrjinalDovizBakiye_FM('',0,cari_kod,'','',0,NULL,NULL,0)  [Orjinal], \n");
            query.Append("dbo.fn_CariHareketSayisi(0,cari_kod,'')  [Hareket Sayısı], \n");
            // These three columns have no alias and are indices 8 to 10. Only the second and third
            // fall back to '-'; if the first symbol is NULL, GetString(8) throws.
            query.Append("dbo.fn_DovizSembolu(cari_doviz_cinsi),ISNULL(dbo.fn_DovizSembolu(cari_doviz_cinsi1),'-'),ISNULL(dbo.fn_DovizSembolu(cari_doviz_cinsi2),'-') ");
            query.Append("FROM dbo.CARI_HESAPLAR WITH (NOLOCK) \n");
            // A null unvan becomes "" and matches every account with a non-NULL title. Quotes are
            // doubled, so the input stays inside the literal.
            query.AppendFormat("Where cari_unvan1 like '%{0}%' ORDER BY cari_kod",(unvan ?? "").Replace("'", "''"));
            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlCariBakiye> bakiye = new List<mdlCariBakiye>();

            using (reader)
            while (reader.Read())
            {
                // cari_unvan2 is read with GetString, so a NULL second title throws. The movement
                // count must be an int column to pass GetInt32.
                mdlCariBakiye add = new mdlCariBakiye()
                {
                    cari_Guid = reader.GetGuid(0),
                    cari_kod = reader.GetString(1),
                    cari_unvan1 = reader.GetString(2),
                    cari_unvan2 = reader.GetString(3),
                    cari_ana = reader.GetDouble(4),
                    cari_alternatif = reader.GetDouble(5),
                    cari_orjinal = reader.GetDouble(6),
                    cari_hareket = reader.GetInt32(7),
                    cari_doviz = reader.GetString(8),
                    cari_doviz1 = reader.GetString(9),
                    cari_doviz2 = reader.GetString(10)
                };
                bakiye.Add(add);
            }
            reader.Close();
            return bakiye;
        }
    }
}
