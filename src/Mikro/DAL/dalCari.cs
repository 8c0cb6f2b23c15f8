/*
 * Reads account codes with their first title from CARI_HESAPLAR and returns them as mdlCari
 * objects holding only cari_kod and cari_unvan. One method returns every account. The other keeps
 * the accounts whose first title contains the given text. Each call runs one query through
 * SqlHelper and reads the two columns by position.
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
    public class dalCari
    {
        /// <summary>
        /// The query has no WHERE clause, so this returns every row of CARI_HESAPLAR; the plasiyer
        /// argument is not part of the SQL text.
        /// </summary>
        public static List<mdlCari> CarilerPlasiyerDetayli(string ConStr,string plasiyer)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select\n");
            query.Append("cari_kod,\n");
            query.Append("cari_unvan1\n");
            query.Append("From\n");
            query.Append("CARI_HESAPLAR\n");
            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlCari> carilist = new List<mdlCari>();

            using (reader)
            while (reader.Read())
            {
                // cari_unvan1 goes into cari_unvan; GetString throws if an account's title is
                // NULL.
                mdlCari add = new mdlCari()
                {
                    cari_kod = reader.GetString(0),
                    cari_unvan = reader.GetString(1),
                };
                carilist.Add(add);
            }
            reader.Close();
            return carilist;
        }
        /// <summary>
        /// When cari_unvan is null, it becomes "", the pattern becomes '%%', and every account with
        /// a non-NULL title matches.
        /// </summary>
        public static List<mdlCari> CariListesi(string cari_unvan,string ConStr)
        {
            StringBuilder query = new StringBuilder();
            query.Append("Select\n");
            query.Append("cari_kod,\n");
            query.Append("cari_unvan1\n");
            query.Append("From\n");
            query.Append("CARI_HESAPLAR\n");
            // Doubling quotes keeps the input inside the literal, so ab'c is searched as ab''c.
            // The % and _ signs in the input still work as LIKE wildcards.
            query.AppendFormat("where cari_unvan1 like '%{0}%'\n", (cari_unvan ?? "").Replace("'", "''"));

            SqlDataReader reader = SqlHelper.ExecuteReader(query.ToString(), CommandType.Text, null, ConStr);
            List<mdlCari> carilist = new List<mdlCari>();

            using (reader)
            while (reader.Read())
            {
                mdlCari add = new mdlCari()
                {
                    cari_kod = reader.GetString(0),
                    cari_unvan = reader.GetString(1),
                };
                carilist.Add(add);
            }
            reader.Close();
            return carilist;
        }
    }
}
