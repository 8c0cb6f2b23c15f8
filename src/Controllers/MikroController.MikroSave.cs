using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using BraveNix.Helpers;
using BraveNix.Models;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using System.Web.Mvc;
using Microsoft.SqlServer.Server;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {
        /// <summary>
        /// Turns every file waiting in Listeler into one web order: one file per customer, one
        /// stored procedure call per line, and the file is deleted only after all of its lines are
        /// saved. A file that can't be saved stays for the next run, and the others go on.
        /// </summary>
        private void MikroSave()
        {
            List<string> Dosyalar = Directory.GetFiles(string.Format("{0}\\Listeler\\", HttpRuntime.AppDomainAppPath)).ToList();

            foreach (string Dosya in Dosyalar)
            lock (SiparisKilidi)
            try
            {
                // The customer code is the part of the full path after the first 'Æ'. A path
                // without that character throws here, and nothing is written for that file.
                var CariKod = Dosya.Split('Æ')[1].Trim();
                var SipListe = System.IO.File.ReadAllText(Dosya);
                var SipListeArray = JArray.Parse(SipListe);

                // The date comes from the database server, not the web server, and only its day
                // part is sent.
                DateTime SQLTarih = Convert.ToDateTime(SqlHelper.ExecuteScalar("Select getdate()", CommandType.Text, null, ConnectionString.GetConnectionString(ViewBag.Mikro)));
                // The next order number is the highest Web-series number with sip_tip 1, plus one,
                // and 1 when there is none yet. It is read once per file, so every line of this
                // file shares it. SiparisKilidi keeps two imports running at once from reading
                // the same maximum.
                int SQLSiparisNo = (int)SqlHelper.ExecuteScalar("Select ISNULL((Select Max(sip_evrakno_sira) From SIPARISLER Where sip_tip = 1 and sip_evrakno_seri = 'Web'),0)", CommandType.Text, null, ConnectionString.GetConnectionString(ViewBag.Mikro)) + 1;
                mdlUser User = ViewBag.User;

                // Line numbers start at 0 for each file and go up by one for each line.
                int SatirNo = 0;
                List<SqlParameter[]> Satirlar = new List<SqlParameter[]>();

                foreach (var item in SipListeArray)
                {
                    dynamic SipSatir = JObject.Parse(item.ToString());

                    string StokKodu = SipSatir.sip_kod;
                    string StokIsim = SipSatir.sip_isim;
                    double BirimFiyat = 0;

                    // Missing or empty price fields stay at 0. Text that does not parse as a
                    // number throws instead of defaulting.
                    if (SipSatir.sip_b_fiyat != null && SipSatir.sip_b_fiyat != string.Empty)
                        BirimFiyat = Convert.ToDouble(SipSatir.sip_b_fiyat);

                    double Miktar = 0;

                    if (SipSatir.sip_miktar != null && SipSatir.sip_miktar != string.Empty)
                        Miktar = Convert.ToDouble(SipSatir.sip_miktar);

                    double Tutar = 0;

                    if (SipSatir.sip_tutar != null && SipSatir.sip_tutar != string.Empty)
                        Tutar = Convert.ToDouble(SipSatir.sip_tutar);

                    double Iskonto = 0;

                    if (SipSatir.sip_iskonto != null && SipSatir.sip_iskonto != string.Empty)
                        Iskonto = Convert.ToDouble(SipSatir.sip_iskonto);

                    // Tax is always sent as 0.
                    int Vergi = 0;
                    double onerilenFiyat = 0;

                    if (SipSatir.onerilenfiyat != null && SipSatir.onerilenfiyat != string.Empty)
                        onerilenFiyat = Convert.ToDouble(SipSatir.onerilenfiyat);

                    double depo1 = 0;

                    if (SipSatir.depo1 != null)
                        depo1 = Convert.ToDouble(SipSatir.depo1);

                    double depo2 = 0;

                    if (SipSatir.depo2 != null)
                        depo2 = Convert.ToDouble(SipSatir.depo2);

                    double depo3 = 0;

                    if (SipSatir.depo3 != null)
                        depo3 = Convert.ToDouble(SipSatir.depo3);

                    double depo4 = 0;

                    if (SipSatir.depo4 != null)
                        depo4 = Convert.ToDouble(SipSatir.depo4);

                    double depo5 = 0;

                    if (SipSatir.depo5 != null)
                        depo5 = Convert.ToDouble(SipSatir.depo5);

                    double depo6 = 0;

                    if (SipSatir.depo6 != null)
                        depo6 = Convert.ToDouble(SipSatir.depo6);

                    double depo7 = 0;

                    if (SipSatir.depo7 != null)
                        depo7 = Convert.ToDouble(SipSatir.depo7);

                    double depo8 = 0;

                    if (SipSatir.depo8 != null)
                        depo8 = Convert.ToDouble(SipSatir.depo8);

                    double depo9 = 0;

                    if (SipSatir.depo9 != null)
                        depo9 = Convert.ToDouble(SipSatir.depo9);

                    double depo10 = 0;

                    if (SipSatir.depo10 != null)
                        depo10 = Convert.ToDouble(SipSatir.depo10);

                    double depo11 = 0;

                    if (SipSatir.depo11 != null)
                        depo11 = Convert.ToDouble(SipSatir.depo11);

                    double depo12 = 0;

                    if (SipSatir.depo12 != null)
                        depo12 = Convert.ToDouble(SipSatir.depo12);

                    double depo13 = 0;

                    if (SipSatir.depo13 != null)
                        depo13 = Convert.ToDouble(SipSatir.depo13);

                    double depo14 = 0;

                    if (SipSatir.depo14 != null)
                        depo14 = Convert.ToDouble(SipSatir.depo14);

                    double depo15 = 0;

                    if (SipSatir.depo15 != null)
                        depo15 = Convert.ToDouble(SipSatir.depo15);

                    double depo16 = 0;

                    if (SipSatir.depo16 != null)
                        depo16 = Convert.ToDouble(SipSatir.depo16);

                    double depo17 = 0;

                    if (SipSatir.depo17 != null)
                        depo17 = Convert.ToDouble(SipSatir.depo17);

                    double depo18 = 0;

                    if (SipSatir.depo18 != null)
                        depo18 = Convert.ToDouble(SipSatir.depo18);

                    double depo19 = 0;

                    if (SipSatir.depo19 != null)
                        depo19 = Convert.ToDouble(SipSatir.depo19);

                    double depo20 = 0;

                    if (SipSatir.depo20 != null)
                        depo20 = Convert.ToDouble(SipSatir.depo20);

                    SqlParameter[] arrayPara = new SqlParameter[]
                    {
                                new SqlParameter("@User", User.mikro_no),
                                new SqlParameter("@Tarih", SQLTarih.ToString("yyyy-MM-dd")),
                                new SqlParameter("@Cari", CariKod),
                                new SqlParameter("@Stok", StokKodu),
                                new SqlParameter("@StokIsim", StokIsim),
                                new SqlParameter("@BFiyat", BirimFiyat),
                                new SqlParameter("@Miktar", Miktar),
                                new SqlParameter("@Tutar", Tutar),
                                new SqlParameter("@Iskonto", Iskonto),
                                new SqlParameter("@SatirNo", SatirNo),
                                new SqlParameter("@Sira", SQLSiparisNo),
                                new SqlParameter("@Vergi",Vergi),
                                new SqlParameter("@onerilenFiyat", onerilenFiyat),
                                new SqlParameter("@depo1", depo1),
                                new SqlParameter("@depo2", depo2),
                                new SqlParameter("@depo3", depo3),
                                new SqlParameter("@depo4", depo4),
                                new SqlParameter("@depo5", depo5),
                                new SqlParameter("@depo6", depo6),
                                new SqlParameter("@depo7", depo7),
                                new SqlParameter("@depo8", depo8),
                                new SqlParameter("@depo9", depo9),
                                new SqlParameter("@depo10", depo10),
                                new SqlParameter("@depo11", depo11),
                                new SqlParameter("@depo12", depo12),
                                new SqlParameter("@depo13", depo13),
                                new SqlParameter("@depo14", depo14),
                                new SqlParameter("@depo15", depo15),
                                new SqlParameter("@depo16", depo16),
                                new SqlParameter("@depo17", depo17),
                                new SqlParameter("@depo18", depo18),
                                new SqlParameter("@depo19", depo19),
                                new SqlParameter("@depo20", depo20)
                    };

                    Satirlar.Add(arrayPara);
                    SatirNo++;
                }
                // The lines are written together in one transaction. If one fails, none is kept,
                // and the file stays for the next run.
                SqlHelper.ExecuteNonQueryInTransaction("WebSiparis", CommandType.StoredProcedure, Satirlar, ConnectionString.GetConnectionString(ViewBag.Mikro));


                // The file is deleted only after every line has been saved, so a file that fails
                // partway stays in the folder.
                System.IO.File.Delete(Dosya);
            }
            catch
            {
                // The list stays in Listeler for the next run (or was saved by another import
                // first), and the other lists go on.
            }
        }
    }
}
