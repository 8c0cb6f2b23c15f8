/*
 * Checks the stock, account and model screens against one ERP database that Data seeds once for
 * the whole class. Dates are set relative to today, so windows such as the last ten days, six
 * months or a given start date hold on any run. The expected figures are traced from the seeded
 * stock and account movements, and their arithmetic is worked out at the assertions.
 */
using BraveNix.Mikro.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Xunit;

namespace BraveNix.Tests
{
    /// <summary>
    /// Stock, account and model screens, behind the licence check, on one ERP database.
    /// </summary>
    public class LookupTests : IClassFixture<LookupTests.Data>
    {
        public class Data : Erp
        {
            public Data()
            {
                DateTime today = DateTime.Today;
                Sql("INSERT INTO KUR_ISIMLERI_VIEW (KUR_NUMARASI, KUR_ISMI, KUR_SEMBOLU) VALUES (0, 'TL', 'TL'), (1, 'USD', '$')");
                Sql("INSERT INTO DEPOLAR (dep_no, dep_adi) VALUES (1, 'Merkez'), (2, 'Şube')");
                Sql("INSERT INTO STOK_MODEL_TANIMLARI (mdl_kodu, mdl_ismi) VALUES ('M1', 'Model Bir'), ('M2', 'Model İki')");
                // The parameters carry S4's apostrophe, which the name search looks for later. S3
                // is not flagged and has no model.
                Sql("INSERT INTO STOKLAR (sto_kod, sto_isim, sto_model_kodu, sto_webe_gonderilecek_fl) VALUES (@p0, @p1, 'M1', 1), ('S2', 'Mavi Kalem', 'M1', 1), ('S3', 'Gizli Kalem', '', 0), ('S4', @p2, 'M2', 1)", "S1", "Kırmızı Kalem", "O'Neil Kalem");
                Sql("INSERT INTO BARKOD_TANIMLARI (bar_kodu, bar_stokkodu) VALUES ('8690001', 'S1')");
                // Warehouse 1 has no price row of its own and shows the warehouse 0 price of 12.5,
                // while warehouse 2 shows its own 13.
                Sql("INSERT INTO STOK_SATIS_FIYAT_LISTELERI (sfiyat_stokkod, sfiyat_listesirano, sfiyat_deposirano, sfiyat_fiyati) VALUES ('S1', 1, 0, 12.5), ('S1', 1, 2, 13)");
                // Two purchases from C1: 100 at 1000 less 100 discount (9 a unit) into warehouse 1, and
                // 10 at 200 with 36 tax (20, net 23.6) into warehouse 2; a sale of 30 from 1, 5 moved from 1 to 2;
                // a purchase of none from C3, which the unit costs leave out.
                Sql("INSERT INTO STOK_HAREKETLERI (sth_stok_kod, sth_tarih, sth_tip, sth_evraktip, sth_cari_kodu, sth_giris_depo_no, sth_cikis_depo_no, sth_miktar, sth_tutar, sth_vergi, sth_iskonto1) VALUES ('S1', @p0, 0, 3, 'C1', 1, 0, 100, 1000, 0, 100), ('S1', @p1, 0, 3, 'C1', 2, 0, 10, 200, 36, 0), ('S1', @p2, 1, 4, 'C2', 0, 1, 30, 450, 0, 0), ('S1', @p2, 2, 2, '', 2, 1, 5, 0, 0, 0), ('S1', @p3, 0, 3, 'C3', 1, 0, 0, 0, 0, 0)",
                    today.AddDays(-60), today.AddDays(-20), today.AddDays(-2), today.AddDays(-40));
                Sql("INSERT INTO CARI_HESAPLAR (cari_kod, cari_unvan1, cari_unvan2, cari_doviz_cinsi, cari_doviz_cinsi1) VALUES ('C1', 'Ak Tekstil', 'Ltd', 0, 1), ('C2', 'Bey Ticaret', '', 0, NULL)");
                // C1: 1000 TL sold, 400 TL collected, 100 USD sold at 30; C2: an old purchase.
                Sql("INSERT INTO CARI_HESAP_HAREKETLERI (cha_kod, cha_tarihi, cha_tip, cha_evrak_tip, cha_d_cins, cha_meblag, cha_d_kur, cha_altd_kur) VALUES ('C1', @p0, 0, 63, 0, 1000, 1, 30), ('C1', @p1, 1, 1, 0, 400, 1, 30), ('C1', @p2, 0, 63, 1, 100, 30, 30), ('C2', @p3, 0, 0, 0, 50, 1, 30)",
                    today.AddDays(-10), today.AddDays(-5), today.AddDays(-3), today.AddDays(-400));
            }
        }

        readonly Data erp;

        public LookupTests(Data erp)
        {
            this.erp = erp;
        }

        [Fact]
        public void StokSorgulaFindsAnItemByCodeOrBarcodeWithItsWarehouses()
        {
            foreach (string kod in new[] { "S1", "8690001" })
            {
                mdlStok s = Assert.Single((List<mdlStok>)((ViewResult)erp.Controller().StokSorgula(kod)).ViewBag.StokBilgi);
                // Stock 80 is 110 bought less 30 sold, and the transfer nets out. The unit costs
                // are 9 for the first purchase ((1000 − 100) / 100) and 20 gross or 23.6 net ((200
                // + 36) / 10) for the second. These are averaged plainly to 14.5 and 16.3, not
                // weighted by quantity. The last purchase supplies 10, 20, 23.6 and its account's
                // title, and C3's zero-quantity purchase is left out.
                Assert.Equal(new object[] { "S1", "8690001", "Kırmızı Kalem", 80.0, 110.0, 10.0, 14.5, 16.3, 20.0, 23.6, "Ak Tekstil", 12.5 },
                    new object[] { s.sto_kod, s.sto_barkod, s.sto_isim, s.sto_miktar, s.sto_toplam_miktar, s.sto_son_miktar, Math.Round(s.sto_ortalama_burut, 6), Math.Round(s.sto_ortalama_net, 6), s.sto_son_burut, Math.Round(s.sto_son_net, 6), s.sto_cari, s.sto_fiyat });
                // The first and last purchases were 60 and 20 days back. C3's empty purchase at 40
                // days sits between them and changes neither.
                Assert.Equal(new[] { DateTime.Today.AddDays(-60), DateTime.Today.AddDays(-20) }, new[] { s.sto_ilkalis_tarih, s.sto_sonalis_tarih });
                // Warehouse 1 has 100 in and 35 out (30 sold and 5 moved), leaving 65. Warehouse 2
                // has 15 in (10 bought and 5 moved). sto_son10gun is 30: the sale two days back
                // counts, but the 5 moved out that same day does not.
                Assert.Equal(new[] { "1 Merkez 100 35 65 30 12.5", "2 Şube 15 0 15 0 13" },
                    s.StokDetaylari.Select(d => FormattableString.Invariant($"{d.sto_depo_no} {d.sto_depo_isim} {d.sto_depo_giris} {d.sto_depo_cikis} {d.sto_depo_kalan} {d.sto_son10gun} {d.sto_depo_fiyat}")));
                Assert.Equal(new[] { "TL", "ADET" }, new[] { s.sto_doviz_cinsi, s.sto_birim1_ad });
            }
        }

        [Fact]
        public void StokSorgulaWithoutACodeShowsTheEmptyFormAndAnUnknownCodeNothing()
        {
            // No code gives no list at all, while a code that matches nothing, here one with an
            // apostrophe, gives an empty list.
            Assert.Null(((ViewResult)erp.Controller().StokSorgula(null)).ViewBag.StokBilgi);
            Assert.Empty((List<mdlStok>)((ViewResult)erp.Controller().StokSorgula("Y'OK")).ViewBag.StokBilgi);
        }

        [Fact]
        public void StokSorgulaGivesAnItemWithoutPurchasesTheDefaults()
        {
            mdlStok s = Assert.Single((List<mdlStok>)((ViewResult)erp.Controller().StokSorgula("S2")).ViewBag.StokBilgi);
            // An item with no purchases and no barcode reads an empty barcode, zeros, the text 0
            // as account and 1900-01-01 as last purchase date.
            Assert.Equal(new object[] { "", 0.0, 0.0, "0", new DateTime(1900, 1, 1), 0.0 }, new object[] { s.sto_barkod, s.sto_miktar, s.sto_ortalama_net, s.sto_cari, s.sto_sonalis_tarih, s.sto_fiyat });
        }

        [Fact]
        public void IsmeGoreUrunAramaListsFlaggedItemsByName()
        {
            // S3 also has Kalem in its name but is not flagged, so it is missing from the list.
            Assert.Equal(new[] { "S1", "S2", "S4" }, ((List<mdlStok>)((ViewResult)erp.Controller().IsmeGoreUrunArama("Kalem")).ViewBag.Stoklar).Select(s => s.sto_kod).OrderBy(k => k));
            Assert.Equal("S4", Assert.Single((List<mdlStok>)((ViewResult)erp.Controller().IsmeGoreUrunArama("O'Neil")).ViewBag.Stoklar).sto_kod);
        }

        [Fact]
        public void CariBakiyeGivesBalancesAndMovementCounts()
        {
            mdlCariBakiye c = Assert.Single((List<mdlCariBakiye>)((ViewResult)erp.Controller().CariBakiye("Tekstil")).ViewBag.Bakiyeler);
            // The main balance of 3600 is 1000 sold less 400 collected plus 100 USD at 30.
            // Dividing by the alternative rate of 30 gives 120. In each movement's own currency
            // the sum is 1000 − 400 + 100 = 700. C1 has 3 movements, and its missing third
            // currency shows as -.
            Assert.Equal(new object[] { "C1", "Ak Tekstil", "Ltd", 3600.0, 120.0, 700.0, 3, "TL", "$", "-" },
                new object[] { c.cari_kod, c.cari_unvan1, c.cari_unvan2, c.cari_ana, c.cari_alternatif, c.cari_orjinal, c.cari_hareket, c.cari_doviz, c.cari_doviz1, c.cari_doviz2 });
            // Without a search text every account comes back, in the order C1, C2.
            Assert.Equal(new[] { "C1", "C2" }, ((List<mdlCariBakiye>)((ViewResult)erp.Controller().CariBakiye(null)).ViewBag.Bakiyeler).Select(b => b.cari_kod));
        }

        [Fact]
        public void HareketlerTotalsEachCurrencyAndDocumentTypeSinceTheDate()
        {
            // A start 30 days back keeps C2's 400-day-old movement out.
            ViewResult r = (ViewResult)erp.Controller().Hareketler(DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
            Assert.Equal(DateTime.Today.AddDays(-30), r.ViewBag.Baslangic);
            // TL shows 400 collected and 1000 sold, and the 100 USD sale stays in dollars rather
            // than being converted at 30.
            Assert.Equal(new[] { "TL TL 0 400 1000", "$ USD 0 0 100" },
                ((List<mdlHareket>)r.ViewBag.Hareket).OrderBy(h => h.cha_doviz_isim).Select(h => FormattableString.Invariant($"{h.cha_doviz_kod} {h.cha_doviz_isim} {h.cha_alis} {h.cha_tahsilat} {h.cha_satis}")));
        }

        [Fact]
        public void ModelSorgulaShowsTheModelWithItsItems()
        {
            mdlStokModel m = ((ViewResult)erp.Controller().ModelSorgula("M1")).ViewBag.Model;
            Assert.Equal("Model Bir", m.model_isim);
            // S1 shows its total stock of 80, and S2, which has no movements, shows 0.
            Assert.Equal(new[] { "S1 80", "S2 0" }, m.StokBilgi.Select(s => FormattableString.Invariant($"{s.sto_kod} {s.sto_miktar}")).OrderBy(s => s));
        }

        [Fact]
        public void ModelAramaFindsModelsByCode()
        {
            Assert.Equal(new[] { "M1 Model Bir", "M2 Model İki" }, ((List<mdlStokModel>)((ViewResult)erp.Controller().ModelArama("M")).ViewBag.Modeller).Select(m => m.model_kod + " " + m.model_isim).OrderBy(s => s));
        }

        [Fact]
        public void ModelCariAramaFindsAccountsByTitle()
        {
            // ViewBag.Modeller carries accounts here, and only C2's title contains Ticaret.
            Assert.Equal("C2", Assert.Single((List<mdlCari>)((ViewResult)erp.Controller().ModelCariArama("Ticaret")).ViewBag.Modeller).cari_kod);
        }

        [Fact]
        public void ModelAramaTarihliListsWhatTheAccountBoughtInSixMonths()
        {
            // There is one row for each purchase C1 made within six months, two here, and each
            // carries S1's totals: 110 in, 30 out and 80 left, with transfers not counted. C2
            // appears only on a sale and gets nothing.
            Assert.Equal(new[] { "M1 Model Bir 110 30 80", "M1 Model Bir 110 30 80" },
                ((List<mdlStokModel>)((ViewResult)erp.Controller().ModelAramaTarihli("C1")).ViewBag.Modeller).Select(m => FormattableString.Invariant($"{m.model_kod} {m.model_isim} {m.model_giris} {m.model_cikis} {m.model_kalan}")));
            Assert.Empty((List<mdlStokModel>)((ViewResult)erp.Controller().ModelAramaTarihli("C2")).ViewBag.Modeller);
        }
    }
}
