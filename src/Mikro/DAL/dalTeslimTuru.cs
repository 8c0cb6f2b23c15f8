/*
 * Returns every row of TESLIM_TURLERI as an mdlTeslimTuru with its code and name. The rows come in
 * whatever order SQL Server gives, because the query has no Order By.
 */
using BraveNix.Helpers;
using BraveNix.Mikro.Model;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace BraveNix.Mikro.DAL
{
    public class dalTeslimTuru
    {
        public static List<mdlTeslimTuru> TeslimTurleri(string ConStr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Select \n");
            sb.Append("tslt_kod,\n");
            sb.Append("tslt_ismi\n");
            sb.Append("From\n");
            sb.Append("TESLIM_TURLERI\n");
            // The query has no parameters, so null is passed for the parameter array.
            SqlDataReader dr = SqlHelper.ExecuteReader(sb.ToString(), System.Data.CommandType.Text, null, ConStr);
            List<mdlTeslimTuru> TeslimTurleri = new List<mdlTeslimTuru>();
            while (dr.Read())
            {
                BraveNix.Mikro.Model.mdlTeslimTuru TeslimTuru = new BraveNix.Mikro.Model.mdlTeslimTuru
                {
                    kod = dr.GetString(0),
                    isim = dr.GetString(1)
                };
                TeslimTurleri.Add(TeslimTuru);
            }
            dr.Close();
            return TeslimTurleri;
        }
    }
}
