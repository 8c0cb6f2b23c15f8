/*
 * Saves a list of order lines, sent as a JSON array, as one new Web order through the WebSiparis
 * stored procedure. The order number is read and the lines are written under the SiparisKilidi
 * lock. Each array element becomes one parameter set holding its prices, quantity and the depo1 to
 * depo20 values, plus the shared date, customer, user and order number. All sets go to the
 * database in one transaction. On any exception the raw list is archived with FileSave, and the
 * caller gets an error text in place of "True".
 */
using System;
using System.Web.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using BraveNix.Helpers;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {    
        /// <summary>
        /// Held from reading the next Web order number until the lines are saved under it, by
        /// DepoDagilimSiparisEkle and MikroSave, so that two saves at once never share a number.
        /// </summary>
        private static readonly object SiparisKilidi = new object();

        public JsonResult DepoDagilimSiparisEkle(string Liste, string Cari)
        {
            // MikroSave runs here before the lock is taken, and again in the catch block if saving
            // fails.
            MikroSave();           
            // The lock covers the whole try statement, catch included. Reading the highest number
            // and inserting the lines therefore happen as one step for callers in this process,
            // and FileSave and MikroSave in the catch still run while the lock is held.
            lock (SiparisKilidi)
            try
            {
                // JArray.Parse throws on text that is not a JSON array, and the catch block then
                // handles it like any other failure.
                JArray Result=JArray.Parse(Liste);
                // The date comes from the database server's clock rather than the web server's, so
                // every line of one save carries the same server date.
                DateTime Tarih = Convert.ToDateTime(SqlHelper.ExecuteScalar("Select getdate()", CommandType.Text, null, ConnectionString.GetConnectionString(ViewBag.Mikro)));
                // Max of existing Web-series type-1 order numbers plus one; ISNULL turns "no rows"
                // into 0, so the first Web order gets 1 and, when the highest is 41, this save
                // uses 42.
                int Sira = (int)SqlHelper.ExecuteScalar("Select ISNULL((Select Max(sip_evrakno_sira) From SIPARISLER Where sip_tip = 1 and sip_evrakno_seri = 'Web'),0)", CommandType.Text, null, ConnectionString.GetConnectionString(ViewBag.Mikro)) + 1;
                // The user's mikro_no is sent as @User on every line.
                BraveNix.Models.mdlUser User = ViewBag.User;
                int i = 0;
                // Lines are only collected here and nothing is written until the loop has
                // finished, so a parse or conversion error in any element leaves the database
                // untouched.
                List<SqlParameter[]> Satirlar = new List<SqlParameter[]>();
                foreach (var item in Result)
                {
                    // Through dynamic access on a JObject, a property missing from the element
                    // reads as null, which leaves the matching value at its default.
                    dynamic ExtractResult = JObject.Parse(item.ToString());

                    // Kod and isim are passed as given; a missing property becomes a null string.
                    string StokKod = ExtractResult.sip_kod;
                    string StokIsim = ExtractResult.sip_isim;
                    double BFiyat = 0;

                    if (ExtractResult.sip_b_fiyat != null && ExtractResult.sip_b_fiyat != "")
                        BFiyat = Convert.ToDouble(ExtractResult.sip_b_fiyat);

                    
                    double Miktar = 0;

                    if (ExtractResult.sip_miktar != null && ExtractResult.sip_miktar != "")
                        Miktar = Convert.ToDouble(ExtractResult.sip_miktar);
                    

                    double Tutar = 0;

                    if (ExtractResult.sip_tutar != null && ExtractResult.sip_tutar != "")
                    { Tutar = Convert.ToDouble(ExtractResult.sip_tutar); }

                    double Iskonto = 0;

                    if (ExtractResult.sip_iskonto != null && ExtractResult.sip_iskonto != "")
                        Iskonto = Convert.ToDouble(ExtractResult.sip_iskonto);

                    double OnerilenFiyat = 0;

                    if (ExtractResult.onerilenfiyat != null && ExtractResult.onerilenfiyat != "")
                        OnerilenFiyat = Convert.ToDouble(ExtractResult.onerilenfiyat);

                    double Depo1 = 0;

                    if (ExtractResult.depo1 != null)
                        Depo1 = Convert.ToDouble(ExtractResult.depo1);

                    double Depo2 = 0;

                    if (ExtractResult.depo2 != null)
                        Depo2 = Convert.ToDouble(ExtractResult.depo2);

                    double Depo3 = 0;

                    if (ExtractResult.depo3 != null)
                        Depo3 = Convert.ToDouble(ExtractResult.depo3);

                    double Depo4 = 0;

                    if (ExtractResult.depo4 != null)
                        Depo4 = Convert.ToDouble(ExtractResult.depo4);

                    double Depo5 = 0;

                    if (ExtractResult.depo5 != null)
                        Depo5 = Convert.ToDouble(ExtractResult.depo5);

                    double Depo6 = 0;

                    if (ExtractResult.depo6 != null)
                        Depo6 = Convert.ToDouble(ExtractResult.depo6);

                    double Depo7 = 0;

                    if (ExtractResult.depo7 != null)
                        Depo7 = Convert.ToDouble(ExtractResult.depo7);

                    double Depo8 = 0;

                    if (ExtractResult.depo8 != null)
                        Depo8 = Convert.ToDouble(ExtractResult.depo8);

                    double Depo9 = 0;

                    if (ExtractResult.depo9 != null)
                        Depo9 = Convert.ToDouble(ExtractResult.depo9);

                    double Depo10 = 0;

                    if (ExtractResult.depo10 != null)
                        Depo10 = Convert.ToDouble(ExtractResult.depo10);

                    double Depo11 = 0;

                    if (ExtractResult.depo11 != null)
                        Depo11 = Convert.ToDouble(ExtractResult.depo11);

                    double Depo12 = 0;

                    if (ExtractResult.depo12 != null)
                        Depo12 = Convert.ToDouble(ExtractResult.depo12);

                    double Depo13 = 0;

                    if (ExtractResult.depo13 != null)
                        Depo13 = Convert.ToDouble(ExtractResult.depo13);

                    double Depo14 = 0;

                    if (ExtractResult.depo14 != null)
                        Depo14 = Convert.ToDouble(ExtractResult.depo14);

                    double Depo15 = 0;

                    if (ExtractResult.depo15 != null)
                        Depo15 = Convert.ToDouble(ExtractResult.depo15);

                    double Depo16 = 0;

                    if (ExtractResult.depo16 != null)
                        Depo16 = Convert.ToDouble(ExtractResult.depo16);

                    double Depo17 = 0;

                    if (ExtractResult.depo17 != null)
                        Depo17 = Convert.ToDouble(ExtractResult.depo17);

                    double Depo18 = 0;

                    if (ExtractResult.depo18 != null)
                        Depo18 = Convert.ToDouble(ExtractResult.depo18);

                    double Depo19 = 0;

                    if (ExtractResult.depo19 != null)
                        Depo19 = Convert.ToDouble(ExtractResult.depo19);

                    double Depo20 = 0;

                    if (ExtractResult.depo20 != null)
                        Depo20 = Convert.ToDouble(ExtractResult.depo20);


                    // Vergi is 0 for every line and is sent as @Vergi.
                    int Vergi = 0;
                    // The parameter names must match those of the WebSiparis procedure. Tarih is
                    // sent as date-only text, so the time of day is dropped. Tarih, Cari, User and
                    // Sira are the same for all lines, and only SatirNo tells them apart. For
                    // example, three lines saved under number 42 all carry Sira 42, with SatirNo
                    // 0, 1 and 2.
                    SqlParameter[] Parameters = { 

                                                new SqlParameter("@User", User.mikro_no),
                                                new SqlParameter("@Tarih", Tarih.ToString("yyyy-MM-dd")),
                                                new SqlParameter("@Cari", Cari),
                                                new SqlParameter("@Stok", StokKod),
                                                new SqlParameter("@StokIsim", StokIsim),
                                                new SqlParameter("@BFiyat", BFiyat),
                                                new SqlParameter("@Miktar", Miktar),
                                                new SqlParameter("@Tutar", Tutar),
                                                new SqlParameter("@Iskonto", Iskonto),
                                                new SqlParameter("@SatirNo", i),
                                                new SqlParameter("@Sira", Sira),
                                                new SqlParameter("@Vergi", Vergi),
                                                new SqlParameter("@onerilenFiyat", OnerilenFiyat),

                                                new SqlParameter("@depo1", Depo1),
                                                new SqlParameter("@depo2", Depo2),
                                                new SqlParameter("@depo3", Depo3),
                                                new SqlParameter("@depo4", Depo4),
                                                new SqlParameter("@depo5", Depo5),
                                                new SqlParameter("@depo6", Depo6),
                                                new SqlParameter("@depo7", Depo7),
                                                new SqlParameter("@depo8", Depo8),
                                                new SqlParameter("@depo9", Depo9),
                                                new SqlParameter("@depo10", Depo10),
                                                new SqlParameter("@depo11", Depo11),
                                                new SqlParameter("@depo12", Depo12),
                                                new SqlParameter("@depo13", Depo13),
                                                new SqlParameter("@depo14", Depo14),
                                                new SqlParameter("@depo15", Depo15),
                                                new SqlParameter("@depo16", Depo16),
                                                new SqlParameter("@depo17", Depo17),
                                                new SqlParameter("@depo18", Depo18),
                                                new SqlParameter("@depo19", Depo19),
                                                new SqlParameter("@depo20", Depo20)

                                            };

                    // Each line's parameter array is kept separately, so the transaction runs the
                    // procedure once per array, in list order.
                    Satirlar.Add(Parameters);
                    // SatirNo counts from 0 and goes up by one for each line. A list of three lines
                    // uses 0, 1 and 2.
                    i++;
                }
                // The lines are written together in one transaction: when one fails, none is kept.
                SqlHelper.ExecuteNonQueryInTransaction("WebSiparis", CommandType.StoredProcedure, Satirlar, ConnectionString.GetConnectionString(ViewBag.Mikro));

            }
            catch (Exception Hata)
            {
                // The unsaved list and customer are archived together so the order can be
                // recovered after the failure.
                FileSave(Liste, Cari);
                MikroSave();
                // The exception message is appended to a fixed error text, and the response is a
                // JSON string rather than a status code. A caller can tell success from failure
                // only by checking whether the string is exactly "True".
                return Json("Listeniz kayıt edilirken bir hata ile karşılaşıldı. Bu nedenle liste arşive atıldı. Hata mesajı:" + Hata.Message);
            }

            // Reached only when the transaction call returned without throwing; an empty array
            // also ends here, with no lines written.
            return Json("True");
        }
    }
}
