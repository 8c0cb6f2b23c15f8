/*
 * Handles proforma order entry, customer address lookup and stock model lookup, all against the
 * database named by ViewBag.Mikro. ProformaEkle checks every dated line against the current time
 * and the payment term. It then writes the lines through one stored-procedure call and texts
 * flagged users with a sequence number. The JSON actions report failures as the exception message
 * instead of throwing.
 */
using BraveNix.Helpers;
using BraveNix.Models;
using BraveNix.Mikro.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {

        /// <summary>
        /// The tarih, miktar and odemetarih arrays are read by the same index, so miktar and
        /// odemetarih need at least as many items as tarih.
        /// </summary>
        public JsonResult ProformaEkle(string[] tarih, string cari, string ttur, string vade, string doviz, string stok, string[] miktar, string tutar, string aciklama, string adres, string[] odemetarih)
        {
            // Supplies mikro_no and plasiyer for every line; a missing user makes the parameter
            // build throw, which the catch returns as a message.
            mdlUser m = ViewBag.User;
            try
            {
                
                double tut = Convert.ToDouble(tutar);
                // Next number after the current maximum for this type, kind and series, e.g.
                // maximum 41 gives 42 and no rows gives 1; it is used only in the SMS text.
                int seri = (int)SqlHelper.ExecuteScalar("SELECT ISNULL(MAX(pro_evrakno_sira),0) + 1 FROM PROFORMA_SIPARISLER WITH (NOLOCK) Where (pro_tipi=0) AND (pro_cinsi=2) AND ('_'+pro_evrakno_seri+'_'=N'_2019_')", CommandType.Text, null, ConnectionString.GetConnectionString(ViewBag.Mikro));
                List<SqlParameter[]> satirlar = new List<SqlParameter[]>();
                for (int i = 0; i < tarih.Length; i++)
                {

                    DateTime tari = Convert.ToDateTime(tarih[i]);

                    double mik = Convert.ToDouble(miktar[i]);
                    DateTime odtarih = Convert.ToDateTime(odemetarih[i]);
                    // A non-numeric vade throws here and is returned as a message by the catch.
                    int vad = Convert.ToInt32(vade);
                    if(tari <= DateTime.Now || odtarih <= DateTime.Now)
                    {
                        // A failing line returns at once, before any line is written.
                        return Json("Geçmiş tarihe sipariş veremezsiniz.");
                    }
                    else if(tari >= DateTime.Now.AddDays(vad) || odtarih >= DateTime.Now.AddDays(vad))
                    {
                        // With vade 30, a date 30 days ahead or later is rejected and 29 days
                        // passes.
                        return Json("Vade Tarihinden daha uzun bir tarihe sevkiyat yada ödeme alma emri giremezsiniz.");
                    }
                    // Only the date, quantity and payment date differ per line; total, customer,
                    // stock and the other header values repeat in each set.
                    SqlParameter[] param = new SqlParameter[]{

                        new SqlParameter("@TeslimTarih",tari),
                        new SqlParameter("@CariKod", cari),
                        new SqlParameter("@TTur", ttur),
                        new SqlParameter("@Vade", vade),
                        new SqlParameter("@Doviz", doviz),
                        new SqlParameter("@StokKod", stok),
                        new SqlParameter("@Miktar", mik),
                        new SqlParameter("@Tutar", tut),
                        new SqlParameter("@User", m.mikro_no),
                        new SqlParameter("@Plasiyer", m.plasiyer),
                        new SqlParameter("@Aciklama", aciklama),
                        new SqlParameter("@GecerTarih", odtarih)

                    };


                    satirlar.Add(param);


                }
                // Every line is written in one transaction, so a line that fails leaves none.
                SqlHelper.ExecuteNonQueryInTransaction("FV_ProformaEkle", CommandType.StoredProcedure, satirlar, ConnectionString.GetConnectionString(ViewBag.Mikro));

                // Runs only after the write succeeds, so an SMS error still returns a message
                // although the lines are stored.
                using(SMSHelpers SMS = new SMSHelpers(System.Configuration.ConfigurationManager.AppSettings["SMS Numara"], System.Configuration.ConfigurationManager.AppSettings["SMS Şifre"], System.Configuration.ConfigurationManager.AppSettings["SMS Başlık"]))
                {
                    using(var EF = new Entity.MobileContext())
                    {
                        // Recipients are users whose proforma_mesaj flag is true.
                        SMS.SendSMS(EF.User.Where(x=>x.proforma_mesaj == true).Select(y=>y.telefon).ToArray(), string.Format("Sisteme yeni proforma sipariş girişi yapılmıştır. Onaylamak için lütfen F-Mobile girişi yapınız. Sıra No:{0}",seri));
                    }
                }

                // Success is the string "True", in the same JSON shape as error messages.
                return Json("True");

            }
            catch (Exception ex)
            {

                return Json(ex.Message);
            }
        }

        public JsonResult CariAdres(string cari)
        {

            try
            {
                // Errors from the lookup come back as the message string instead of an address
                // list.
                return Json(dalCariAdres.CariAdresler(ConnectionString.GetConnectionString(ViewBag.Mikro), cari));
            }
            catch (Exception ex)
            {
                return Json(ex.Message);
            }
        }

        public ActionResult ModelSorgula(string model_kod)
        {
            // Without a model code the view renders with no ViewBag.Model.
            if (model_kod == null) return View();

            ViewBag.Model = dalStokModel.ModelDetay(model_kod, ConnectionString.GetConnectionString(ViewBag.Mikro));



            return View();
        }

    }
}
