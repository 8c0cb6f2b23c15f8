/*
 * Reads the address rows whose adr_cari_kod equals cari from CARI_HESAP_ADRESLERI through
 * SqlHelper.ExecuteReader and maps each row to an mdlCariAdres.
 */
using BraveNix.Helpers;
using BraveNix.Mikro.Model;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace BraveNix.Mikro.DAL
{
    public class dalCariAdres
    {
        public static List<mdlCariAdres> CariAdresler(string ConStr, string cari)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Select\n");
            sb.Append("adr_adres_no,\n");
            sb.Append("adr_cadde,\n");
            // Street, province and district are joined with spaces into one column that fills
            // adr_sokak; in SQL Server, a NULL in any part makes the joined value NULL.
            sb.Append("adr_sokak + ' ' + adr_il + ' ' + adr_ilce\n");
            sb.Append("From CARI_HESAP_ADRESLERI\n");
            sb.Append("Where adr_cari_kod = @cari\n");

            // A null cari is sent as an empty string, which matches only rows whose code is empty.
            SqlDataReader dr = SqlHelper.ExecuteReader(sb.ToString(), System.Data.CommandType.Text, new SqlParameter[] { new SqlParameter("@cari", cari ?? "") }, ConStr);
            List<mdlCariAdres> Liste = new List<mdlCariAdres>();
            using (dr)
            while (dr.Read())
            {
                BraveNix.Mikro.Model.mdlCariAdres CariAdres = new BraveNix.Mikro.Model.mdlCariAdres
                {
                    adr_no = dr.GetInt32(0),
                    adr_cadde = dr.GetString(1),
                    adr_sokak = dr.GetString(2)
                };
                Liste.Add(CariAdres);
            }
            dr.Close();
            return Liste;
        }

    }
}
