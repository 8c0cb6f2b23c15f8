/*
 * Reads stock model data from the Mikro SQL Server tables through SqlHelper.ExecuteReader.
 * ModelListesi finds models by part of their code. ModelDetay loads one model, then fetches each
 * stock item carrying that model code through dalStok.StokBilgisi. ModelCariListe lists models
 * moved for a cari in the last six months, together with per-model figures computed by database
 * functions.
 */
using BraveNix.Helpers;
using BraveNix.Mikro.Model;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BraveNix.Mikro.DAL
{
    public class dalStokModel
    {
        public static List<mdlStokModel> ModelListesi(string model_kod, string ConStr)
        {
            // The code is wrapped in % wildcards, so 12 matches A12 and 120, and a null or empty
            // model_kod matches every model.
            SqlDataReader dr = SqlHelper.ExecuteReader("Select mdl_kodu,mdl_ismi From STOK_MODEL_TANIMLARI Where mdl_kodu like '%' + @model_kod + '%'", System.Data.CommandType.Text, new SqlParameter[] { new SqlParameter("@model_kod", model_kod ?? "") }, ConStr);
            List<BraveNix.Mikro.Model.mdlStokModel> Model = new List<BraveNix.Mikro.Model.mdlStokModel>();
            using (dr)
            while (dr.Read())
            {
                Model.Add(new BraveNix.Mikro.Model.mdlStokModel { 
                    model_kod = dr.GetString(0),
                    model_isim = dr.GetString(1)
                });
            }
            dr.Close();
            return Model;
        }

        public static mdlStokModel ModelDetay(string model_kod, string ConStr)
        {
            SqlDataReader dr = SqlHelper.ExecuteReader("Select mdl_kodu,mdl_ismi From STOK_MODEL_TANIMLARI Where mdl_kodu = @model_kod", System.Data.CommandType.Text, new SqlParameter[] { new SqlParameter("@model_kod", model_kod ?? "") }, ConStr);
            // Starts as an empty model, so an unknown code still returns an object with a null
            // code and name and an empty StokBilgi list.
            BraveNix.Mikro.Model.mdlStokModel Model = new BraveNix.Mikro.Model.mdlStokModel();
            using (dr)
            if (dr.Read())
            {
                Model = new BraveNix.Mikro.Model.mdlStokModel
                {
                    model_kod = dr.GetString(0),
                    model_isim = dr.GetString(1)
                };
            }
            dr.Close();

            dr = SqlHelper.ExecuteReader("Select sto_kod From STOKLAR Where sto_model_kodu = @model_kod", System.Data.CommandType.Text, new SqlParameter[] { new SqlParameter("@model_kod", model_kod ?? "") }, ConStr);
            Model.StokBilgi = new List<BraveNix.Mikro.Model.mdlStok>();
            using (dr)
            while (dr.Read())
            {
                // Each stock code leads to its own StokBilgisi call, and the first result, or null
                // when there is none, is added to the list.
                BraveNix.Mikro.Model.mdlStok Stok = dalStok.StokBilgisi(dr.GetString(0), ConStr).FirstOrDefault();

                Model.StokBilgi.Add(Stok);
            }
            dr.Close();

            return Model;
        }

        public static List<mdlStokModel> ModelCariListe(string cari_kod, string ConStr)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Columns 3 to 5 come from FMobile_ModelHareket with modes 0, 1 and 2, and are read
            // below as entry, exit and remaining quantities; since those depend only on the model,
            // Distinct leaves one row per date and model.
            sb.Append("Select Distinct sth_tarih, sto_model_kodu, dbo.fn_ModelIsmi(sto_model_kodu), dbo.FMobile_ModelHareket(sto_model_kodu,0), dbo.FMobile_ModelHareket(sto_model_kodu,1), dbo.FMobile_ModelHareket(sto_model_kodu,2)"+
            "From STOK_HAREKETLERI \n");
            sb.Append("Left Join STOKLAR On sto_kod = sth_stok_kod \n");
            // Keeps only rows with evraktip 3 or 13, sth_normal_iade 0, a non-empty model code and
            // a date within the last six months up to now; the cari code is matched as a
            // substring.
            sb.Append("Where sth_cari_kodu like '%' + @cari_kod + '%' and sth_evraktip in (3,13) and sth_normal_iade = 0 and sth_tarih between dateadd(month,-6,getdate()) and getdate() and sto_model_kodu <> '' \n");
            sb.Append("Order by sth_tarih desc \n");
            
            SqlDataReader dr = SqlHelper.ExecuteReader(sb.ToString(), System.Data.CommandType.Text, new SqlParameter[] { new SqlParameter("@cari_kod", cari_kod ?? "") }, ConStr);
            List<BraveNix.Mikro.Model.mdlStokModel> Model = new List<BraveNix.Mikro.Model.mdlStokModel>();
            using (dr)
            while (dr.Read())
            {
                BraveNix.Mikro.Model.mdlStokModel temp = new BraveNix.Mikro.Model.mdlStokModel();

                temp.tarih = dr.GetDateTime(0);
                temp.model_kod = dr.GetString(1);
                temp.model_isim = dr.GetString(2);
                // GetDouble expects the function results to be float columns.
                temp.model_giris = dr.GetDouble(3);
                temp.model_cikis = dr.GetDouble(4);
                temp.model_kalan = dr.GetDouble(5);

                Model.Add(temp);
            }
            dr.Close();
            return Model;
        }
    }
}
