/*
 * Checks the warehouse-split order actions, the barcode scan and the order page lookups against an
 * ERP database that Data seeds. xUnit builds Data once and shares it across every test in the
 * class, so each test uses account codes of its own to keep its stored lines apart. Lines reads
 * those lines back as space-joined strings in number and line order. A list that cannot be saved
 * is kept as a file in Listeler, named with a timestamp and the account code, and the next order
 * saves it first under a number of its own.
 */
using BraveNix.Mikro.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using System.Web.Mvc;
using Newtonsoft.Json.Linq;
using Xunit;
using ZXing;

namespace BraveNix.Tests
{
    /// <summary>
    /// The warehouse-split order with its Listeler archive, and the barcode scan, behind the licence
    /// check.
    /// </summary>
    public class DepoDagilimTests : IClassFixture<DepoDagilimTests.Data>
    {
        public class Data : Erp
        {
            public readonly string Listeler;

            /// <summary>
            /// Runs once per class, so the rows seeded here are shared by every test below.
            /// </summary>
            public Data() : base(9, false, null)
            {
                // Lists that an earlier run left behind would be saved with this run's orders.
                Listeler = Path.Combine(App.Src, "Listeler");
                foreach (string left in Directory.GetFiles(Listeler)) File.Delete(left);
                // Only M1 contains a 1, so the model search for 1 finds M1 alone.
                Sql("INSERT INTO STOK_MODEL_TANIMLARI (mdl_kodu, mdl_ismi) VALUES ('M1', 'Model Bir'), ('X9', 'Başka')");
                // S3 sits under X9, so the stock search for M1 returns only S1 and S2, and S2
                // comes back with an empty barcode.
                Sql("INSERT INTO STOKLAR (sto_kod, sto_isim, sto_model_kodu) VALUES ('S1', 'Kalem', 'M1'), ('S2', 'Silgi', 'M1'), ('S3', 'Defter', 'X9')");
                Sql("INSERT INTO BARKOD_TANIMLARI (bar_kodu, bar_stokkodu) VALUES ('8690001', 'S1')");
                // Only C1 and C2 are accounts here, yet the orders for C3 to C7 below still save.
                Sql("INSERT INTO CARI_HESAPLAR (cari_kod, cari_unvan1) VALUES ('C1', 'Ak Tekstil'), ('C2', 'Bey Ticaret')");
            }

            /// <summary>
            /// The stored web order lines of an account: number, line, item, quantity, price and
            /// the twenty warehouse quantities.
            /// </summary>
            public List<string> Lines(string cari)
            {
                List<string> lines = new List<string>();
                // With + a NULL in any column makes the whole string NULL, and GetString then
                // throws, so every column read here must hold a value. Disposing the reader also
                // closes its connection.
                using (var r = BraveNix.Helpers.SqlHelper.ExecuteReader("SELECT CAST(sip_evrakno_sira AS nvarchar(10)) + ' ' + CAST(sip_satirno AS nvarchar(10)) + ' ' + sip_stok_kod + ' ' + sip_aciklama + ' ' + CAST(sip_miktar AS nvarchar(20)) + ' ' + CAST(sip_b_fiyat AS nvarchar(20)) + ' ' + CAST(sip_depo AS nvarchar(200)) FROM SIPARISLER WHERE sip_tip = 1 AND sip_evrakno_seri = 'Web' AND sip_musteri_kod = @c ORDER BY sip_evrakno_sira, sip_satirno", System.Data.CommandType.Text, new[] { new System.Data.SqlClient.SqlParameter("@c", cari) }, ConStr))
                    while (r.Read()) lines.Add(r.GetString(0));
                return lines;
            }
        }

        /// <summary>
        /// Only InputStream is overridden, so any other member would throw from HttpPostedFileBase.
        /// </summary>
        class Upload : HttpPostedFileBase
        {
            readonly Stream stream;

            public Upload(Bitmap image)
            {
                stream = new MemoryStream();
                // The image is encoded as PNG in memory and rewound, so the action reads from the
                // first byte.
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
            }

            public override Stream InputStream => stream;
        }

        /// <summary>
        /// The twenty warehouse quantities as stored, from the first ones given.
        /// </summary>
        static string Depo(params int[] first)
        {
            // Pads the values with zeros to twenty entries: Depo(4, 6) gives 4 and 6 followed by
            // eighteen zeros, and Depo() gives twenty zeros. More than twenty values make Repeat
            // throw.
            return "{" + string.Join(",", first.Concat(Enumerable.Repeat(0, 20 - first.Length))) + "}";
        }

        readonly Data erp;

        public DepoDagilimTests(Data erp)
        {
            this.erp = erp;
        }

        [Fact]
        public void DepoDagilimSiparisEkleStoresTheListUnderOneNewNumber()
        {
            // The number the order should take, read before saving: the highest Web number plus
            // one, or 1 when there is none.
            int sira = (int)erp.Scalar("SELECT ISNULL(MAX(sip_evrakno_sira), 0) + 1 FROM SIPARISLER WHERE sip_evrakno_seri = 'Web'");
            // List position becomes line number 0 to 2, and depo1 to depo3 fill warehouse slots
            // one to three. S3, which has no price, stores 0, and sip_isim lands in sip_aciklama.
            string liste = "[{\"sip_kod\":\"S1\",\"sip_isim\":\"Kalem\",\"sip_b_fiyat\":\"2.5\",\"sip_miktar\":\"10\",\"sip_tutar\":\"25\",\"sip_iskonto\":\"\",\"onerilenfiyat\":\"3\",\"depo1\":4,\"depo2\":6},"
                + "{\"sip_kod\":\"S2\",\"sip_isim\":\"Silgi\",\"sip_b_fiyat\":\"1\",\"sip_miktar\":\"5\",\"depo3\":5},{\"sip_kod\":\"S3\",\"sip_isim\":\"Defter\",\"sip_miktar\":\"1\"}]";
            Assert.Equal("True", erp.Controller().DepoDagilimSiparisEkle(liste, "C1").Data);
            Assert.Equal(new[] { $"{sira} 0 S1 Kalem 10 2.5 {Depo(4, 6)}", $"{sira} 1 S2 Silgi 5 1 {Depo(0, 0, 5)}", $"{sira} 2 S3 Defter 1 0 {Depo()}" }, erp.Lines("C1"));
        }

        [Fact]
        public void AListLeftInListelerIsSavedUnderItsOwnNumberByTheNextOrder()
        {
            // Named like the kept lists that the failure test finds, a timestamp and then the
            // account code, dated five minutes back.
            string dosya = Path.Combine(erp.Listeler, DateTime.Now.AddMinutes(-5).ToString("yyyyMMdd HHmmss") + " Æ C2");
            File.WriteAllText(dosya, "[{\"sip_kod\":\"S3\",\"sip_isim\":\"Defter\",\"sip_miktar\":\"7\",\"depo2\":7},{\"sip_kod\":\"S1\",\"sip_isim\":\"Kalem\",\"sip_miktar\":\"1\"}]\n");
            Assert.Equal("True", erp.Controller().DepoDagilimSiparisEkle("[{\"sip_kod\":\"S2\",\"sip_isim\":\"Silgi\",\"sip_miktar\":\"2\"}]", "C2").Data);
            Assert.False(File.Exists(dosya));
            List<string> lines = erp.Lines("C2");
            // The number is read from the first stored line, not predicted. The left-over list
            // must take it, and the new order the number after it.
            int sira = int.Parse(lines[0].Split(' ')[0]);
            Assert.Equal(new[] { $"{sira} 0 S3 Defter 7 0 {Depo(0, 7)}", $"{sira} 1 S1 Kalem 1 0 {Depo()}", $"{sira + 1} 0 S2 Silgi 2 0 {Depo()}" }, lines);
        }

        [Fact]
        public void AListThatFailsIsKeptWholeInItsOwnFileAndTheNextOrderIsSaved()
        {
            // The second line has no item code, which the order table refuses.
            string liste = "[{\"sip_kod\":\"S1\",\"sip_isim\":\"Kalem\",\"sip_miktar\":\"1\"},{\"sip_isim\":\"Silgi\",\"sip_miktar\":\"2\"}]";
            // Both calls fail on the same list, and each failure must leave a file of its own.
            for (int i = 0; i < 2; i++)
                Assert.StartsWith("Listeniz kayıt edilirken bir hata ile karşılaşıldı.", (string)erp.Controller().DepoDagilimSiparisEkle(liste, "C3").Data);
            string[] kept = Directory.GetFiles(erp.Listeler, "* Æ C3");
            Assert.Equal(2, kept.Length);
            // Each file holds both lines, including the valid first one, so a list is kept whole.
            Assert.All(kept, f => Assert.Equal(2, JArray.Parse(File.ReadAllText(f)).Count));
            Assert.Equal("True", erp.Controller().DepoDagilimSiparisEkle("[{\"sip_kod\":\"S2\",\"sip_isim\":\"Silgi\",\"sip_miktar\":\"2\"}]", "C3").Data);
            // Nothing from the failed lists reaches the table, not even their valid S1 line.
            Assert.Equal(new[] { "S2" }, erp.Lines("C3").Select(l => l.Split(' ')[2]));
            // File.Delete ignores missing files, so this cleanup holds whether or not the last
            // order removed them.
            foreach (string f in kept) File.Delete(f);
        }

        [Fact]
        public void OrdersSavedAtTheSameTimeGetNumbersOfTheirOwn()
        {
            string[] cariler = { "C4", "C5", "C6", "C7" };
            // Each save runs on the thread pool with a controller of its own, so the four saves
            // overlap.
            Task<JsonResult>[] saves = cariler.Select(c => Task.Run(() => erp.Controller().DepoDagilimSiparisEkle("[{\"sip_kod\":\"S1\",\"sip_isim\":\"Kalem\",\"sip_miktar\":\"1\"},{\"sip_kod\":\"S2\",\"sip_isim\":\"Silgi\",\"sip_miktar\":\"1\"}]", c))).ToArray();
            Assert.All(saves, s => Assert.Equal("True", s.Result.Data));
            // Every order has two lines, so if two orders shared a number there would be fewer
            // distinct numbers than accounts.
            Assert.Equal(cariler.Length, cariler.SelectMany(erp.Lines).Select(l => l.Split(' ')[0]).Distinct().Count());
        }

        [Fact]
        public void ScanReadsTheDataMatrixOfAnImage()
        {
            BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.DATA_MATRIX, Options = { Width = 200, Height = 200, Margin = 10 } };
            Assert.Equal("F-Mobile 8690001", erp.Controller().Scan(new Upload(writer.Write("F-Mobile 8690001"))).Data);
            // A new bitmap holds no code, and the answer is then an empty string rather than null.
            Assert.Equal("", erp.Controller().Scan(new Upload(new Bitmap(200, 200))).Data);
        }

        [Fact]
        public void TheLookupsOfTheOrderPageFindTheirRows()
        {
            Assert.Equal(new[] { "C1", "C2" }, ((List<mdlCari>)((ViewResult)erp.Controller().DepoDagilimSiparis()).ViewBag.Cariler).Select(c => c.cari_kod).OrderBy(k => k));
            Assert.Equal("M1", Assert.Single((List<mdlStokModel>)erp.Controller().DepoDagilimIcinModelArama("1").Data).model_kod);
            Assert.Equal(new[] { "S1 8690001", "S2 " }, ((List<mdlStok>)erp.Controller().DepoDagilimIcinStokArama("M1").Data).Select(s => s.sto_kod + " " + s.sto_barkod).OrderBy(s => s));
            Assert.Equal("S1 Kalem", ((List<mdlStok>)erp.Controller().BarkodBul("8690001").Data).Select(s => s.sto_kod + " " + s.sto_isim).Single());
        }
    }
}
