/*
 * Reads the currency number and name pairs from KUR_ISIMLERI_VIEW, ordered by number, into a list
 * of mdlDoviz.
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
    public class dalDoviz
    {
        public static List<mdlDoviz> Dovizler(string ConStr)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select\n");
            query.Append("KUR_NUMARASI,\n");
            // A currency with no name comes back as 'TANIMSIZ', so GetString(1) never sees NULL.
            query.Append("ISNULL(KUR_ISMI,'TANIMSIZ')\n");
            query.Append("From\n");
            query.Append("KUR_ISIMLERI_VIEW ORDER BY KUR_NUMARASI\n");
            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlDoviz> dovizlist = new List<mdlDoviz>();

            while (reader.Read())
            {
                mdlDoviz add = new mdlDoviz()
                {
                    doviz_no = reader.GetByte(0),
                    doviz_ismi = reader.GetString(1),

                };
                dovizlist.Add(add);
            }
            reader.Close();
            return dovizlist;
        }
    }
}
