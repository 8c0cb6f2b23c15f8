/*
 * Checks proforma entry and the approval screens for proformas and received orders. Data seeds the
 * accounts, two series-A orders and a proforma line whose item and currency are undefined. It also
 * adds a second user whose phone number is not flagged. Its ProformaEkle helper stamps every call
 * with a fresh Guid as text, so the lines a call stored can be found by that text. Tests filter by
 * those numbers because all of them share the fixture's tables.
 */
using BraveNix.Mikro.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Mvc;
using Xunit;

namespace BraveNix.Tests
{
    /// <summary>
    /// Proforma entry, proforma and order approval, behind the licence check.
    /// </summary>
    public class ProformaTests : IClassFixture<ProformaTests.Data>
    {
        public class Data : Erp
        {
            /// <summary>
            /// Static because an instance member cannot appear in the base constructor call. It is
            /// random, so each run's number is its own.
            /// </summary>
            public static readonly string Flagged = "5" + new Random().Next(100000000, 999999999);
            /// <summary>
            /// The different leading digit keeps it from ever equalling Flagged.
            /// </summary>
            public readonly string NotFlagged = "4" + new Random().Next(100000000, 999999999);

            public Data() : base(7, true, Flagged)
            {
                // This user's phone is not flagged, so it must not be among a message's
                // recipients.
                App.AddUser("p", telefon: NotFlagged);
                Sql("INSERT INTO KUR_ISIMLERI_VIEW (KUR_NUMARASI, KUR_ISMI, KUR_SEMBOLU) VALUES (0, 'TL', 'TL')");
                Sql("INSERT INTO TESLIM_TURLERI (tslt_kod, tslt_ismi) VALUES ('K', 'Kargo')");
                Sql("INSERT INTO STOKLAR (sto_kod, sto_isim) VALUES ('S1', 'Kalem')");
                Sql("INSERT INTO CARI_HESAPLAR (cari_kod, cari_unvan1) VALUES ('C1', 'Ak Tekstil'), ('C2', 'Bey Ticaret')");
                Sql("INSERT INTO CARI_HESAP_ADRESLERI (adr_cari_kod, adr_adres_no, adr_cadde, adr_sokak, adr_il, adr_ilce) VALUES ('C1', 1, 'Atatürk Cd.', 'Gül Sk.', 'İzmir', 'Konak'), ('C2', 1, 'Cumhuriyet Cd.', 'Çam Sk.', 'Bursa', 'Nilüfer')");
                // C1's order has delivery type K and 30 in sip_opno, while C2's has no delivery
                // type and 0.
                Sql("INSERT INTO SIPARISLER (sip_tip, sip_evrakno_seri, sip_evrakno_sira, sip_tarih, sip_teslim_tarih, sip_musteri_kod, sip_stok_kod, sip_teslimturu, sip_opno, sip_miktar, sip_b_fiyat, sip_tutar) VALUES (0, 'A', 1, @p0, @p1, 'C1', 'S1', 'K', 30, 3, 10, 30), (0, 'A', 2, @p0, @p1, 'C2', 'S1', NULL, 0, 1, 10, 10)",
                    DateTime.Today.AddDays(-1), DateTime.Today.AddDays(5));
                // A proforma line whose item and currency are not defined.
                Sql("INSERT INTO PROFORMA_SIPARISLER (pro_evrakno_seri, pro_evrakno_sira, pro_teslimtarihi, pro_carikodu, pro_stokkodu, pro_doviz, pro_miktar) VALUES ('2019', 1, @p0, 'C1', 'S9', 5, 1)", DateTime.Today.AddDays(3));
            }

            /// <summary>
            /// ProformaEkle with C1, item S1, term 30 days, price 12.5 and one line a date; answers
            /// its text and the numbers the lines were stored under.
            /// </summary>
            public Tuple<object, List<int>> ProformaEkle(params int[] days)
            {
                string aciklama = Guid.NewGuid().ToString();
                string[] tarih = days.Select(d => DateTime.Today.AddDays(d).ToString("yyyy-MM-dd")).ToArray();
                // Quantities run 2, 3 and so on by date position, so two dates store 2 and 3 at
                // 12.5, totalling 25 and 37.5.
                object answer = Controller().ProformaEkle(tarih, "C1", "K", "30", "0", "S1", tarih.Select((t, i) => (i + 2).ToString()).ToArray(), "12.5", aciklama, "1", tarih).Data;
                List<int> sira = new List<int>();
                // Lines are read back by their unique text, so a refused call finds no numbers.
                using (var r = BraveNix.Helpers.SqlHelper.ExecuteReader("SELECT pro_evrakno_sira FROM PROFORMA_SIPARISLER WHERE pro_aciklama = @a ORDER BY pro_evrakno_sira", System.Data.CommandType.Text, new[] { new System.Data.SqlClient.SqlParameter("@a", aciklama) }, ConStr))
                    while (r.Read()) sira.Add(r.GetInt32(0));
                return Tuple.Create(answer, sira);
            }
        }

        readonly Data erp;

        public ProformaTests(Data erp)
        {
            this.erp = erp;
        }

        [Fact]
        public void ProformaEkleRefusesPastDatesAndDatesFromTheTermOn()
        {
            // Today counts as past, so only dates after today are accepted.
            Tuple<object, List<int>> past = erp.ProformaEkle(0);
            Assert.Equal("Geçmiş tarihe sipariş veremezsiniz.", past.Item1);
            Assert.Empty(past.Item2);
            Tuple<object, List<int>> late = erp.ProformaEkle(31);
            Assert.Equal("Vade Tarihinden daha uzun bir tarihe sevkiyat yada ödeme alma emri giremezsiniz.", late.Item1);
            Assert.Empty(late.Item2);
            // One date beyond the term refuses the whole call, and neither line is stored.
            Tuple<object, List<int>> partly = erp.ProformaEkle(5, 31);
            Assert.Equal(late.Item1, partly.Item1);
            Assert.Empty(partly.Item2);
            // Day 29 lies inside the 30-day term and is stored.
            Assert.Equal("True", erp.ProformaEkle(29).Item1);
        }

        [Fact]
        public async Task ProformaEkleStoresTheLinesAndTellsTheFlaggedUsers()
        {
            Tuple<object, List<int>> added = erp.ProformaEkle(5, 10);
            Assert.Equal("True", added.Item1);
            Assert.Equal(2, added.Item2.Count);
            string sent;
            // Reads the messages the listener has recorded, one JSON object per non-empty line.
            using (HttpClient client = new HttpClient())
                sent = await client.GetStringAsync("http://127.0.0.1:8090/");
            // Single picks the message sent to Flagged that ends in this call's first number, so
            // messages from other calls do not interfere. It throws if none or several match.
            JObject message = sent.Split('\n').Where(l => l != "").Select(JObject.Parse).Single(m => m["numaralar"].Values<string>().Contains(Data.Flagged) && ((string)m["mesaj"]).EndsWith("Sıra No:" + added.Item2[0]));
            Assert.DoesNotContain(erp.NotFlagged, message["numaralar"].Values<string>());
            Assert.StartsWith("Sisteme yeni proforma sipariş girişi yapılmıştır.", (string)message["mesaj"]);
        }

        [Fact]
        public void ProformaOnayListsTheLinesAndProformaOnaylaApprovesOne()
        {
            List<int> sira = erp.ProformaEkle(3, 4).Item2;
            List<mdlAlinanProformaOnay> list = ((ViewResult)erp.Controller().ProformaOnay()).ViewBag.Proformalar;
            mdlAlinanProformaOnay undefined = list.Single(p => p.pro_stok_kod == "S9");
            // The undefined item and currency give empty strings, not null, for their names and
            // unit.
            Assert.Equal(new[] { "", "", "" }, new[] { undefined.pro_stok_isim, undefined.pro_doviz_ismi, undefined.pro_birim_ad });
            mdlAlinanProformaOnay[] lines = list.Where(p => sira.Contains(p.pro_evrakno_sira)).ToArray();
            // Both lines carry C1, the 30-day term, price 12.5 and a total of quantity times
            // price.
            Assert.Equal(new[] { "2019 C1 Ak Tekstil S1 Kalem 2 12.5 25 TL 30", "2019 C1 Ak Tekstil S1 Kalem 3 12.5 37.5 TL 30" },
                lines.Select(p => FormattableString.Invariant($"{p.pro_evrakno_seri} {p.pro_cari_kod} {p.pro_cari_unvan} {p.pro_stok_kod} {p.pro_stok_isim} {p.pro_miktar} {p.pro_b_fiyat} {p.pro_toplam} {p.pro_doviz_ismi} {p.pro_vade}")));

            // A controller from an Erp built with other arguments is answered False.
            Assert.Equal("False", new Erp(0, false, null).Controller().ProformaOnayla(lines[0].pro_Guid).Data);
            // A successful approval is answered with an empty string.
            Assert.Equal("", erp.Controller().ProformaOnayla(lines[0].pro_Guid).Data);
            // Only the given line is approved: it gets approver 7, matching the fixture's first
            // base argument, and flag 1, while the other line keeps 0 0.
            Assert.Equal(new[] { "7 1", "0 0" }, lines.Select(p => erp.Scalar("SELECT CAST(pro_onaylayanKul_no AS nvarchar(10)) + ' ' + CAST(pro_cagrilabilir_fl AS nvarchar(10)) FROM PROFORMA_SIPARISLER WHERE pro_Guid = @p0", p.pro_Guid)));
            // Approval also stamps the update time, which must fall within the last two minutes.
            Assert.InRange((DateTime)erp.Scalar("SELECT pro_lastup_date FROM PROFORMA_SIPARISLER WHERE pro_Guid = @p0", lines[0].pro_Guid), DateTime.Now.AddMinutes(-2), DateTime.Now);
        }

        [Fact]
        public void AlinanOnayListsTheOrdersAndAlinanOnaylaApprovesOne()
        {
            mdlAlinanSiparisOnay order = ((List<mdlAlinanSiparisOnay>)((ViewResult)erp.Controller().AlinanOnay()).ViewBag.Siparis).Single(s => s.sip_cari_kod == "C1");
            // Kargo comes from delivery type K, and 30 = 3 × 10.
            Assert.Equal("A 1 Ak Tekstil S1 Kalem 3 10 30 TL 30 Kargo 0", FormattableString.Invariant($"{order.sip_evrakno_seri} {order.sip_evrakno_sira} {order.sip_cari_unvan} {order.sip_stok_kod} {order.sip_stok_isim} {order.sip_miktar} {order.sip_b_fiyat} {order.sip_toplam} {order.sip_doviz_ismi} {order.sip_vade} {order.sip_nakliye} {order.sip_eldeki_miktar}"));

            Assert.Equal("False", new Erp(0, false, null).Controller().AlinanOnayla(order.sip_Guid).Data);
            Assert.Equal("", erp.Controller().AlinanOnayla(order.sip_Guid).Data);
            // Approving C1's order leaves C2's order untouched.
            Assert.Equal(new[] { "7 1", "0 0" }, new[] { "C1", "C2" }.Select(c => erp.Scalar("SELECT CAST(sip_OnaylayanKulNo AS nvarchar(10)) + ' ' + CAST(sip_cagrilabilir_fl AS nvarchar(10)) FROM SIPARISLER WHERE sip_musteri_kod = @p0", c)));
            Assert.InRange((DateTime)erp.Scalar("SELECT sip_lastup_date FROM SIPARISLER WHERE sip_Guid = @p0", order.sip_Guid), DateTime.Now.AddMinutes(-2), DateTime.Now);
        }

        [Fact]
        public void CariAdresGivesTheAccountsAddresses()
        {
            mdlCariAdres adres = Assert.Single((List<mdlCariAdres>)erp.Controller().CariAdres("C1").Data);
            // Joined with spaces, the three fields hold all five stored address columns, city and
            // district included.
            Assert.Equal("1 Atatürk Cd. Gül Sk. İzmir Konak", $"{adres.adr_no} {adres.adr_cadde} {adres.adr_sokak}");
        }
    }
}
