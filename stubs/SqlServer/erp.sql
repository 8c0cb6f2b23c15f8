-- ERP database stand-in (PostgreSQL): the tables, functions and procedures of the ERP that the app
-- reads and writes, with only the columns it uses. Loaded by the SQL Server stand-in into each
-- MikroDB_* database when it is first opened. Every value is computed from these tables.

-- Currencies (KUR_NUMARASI is tinyint in the ERP: smallint here, sent as tinyint).
CREATE TABLE dbo.kur_isimleri_view (kur_numarasi smallint PRIMARY KEY, kur_ismi text, kur_sembolu text);

CREATE TABLE dbo.depolar (dep_no integer PRIMARY KEY, dep_adi text NOT NULL);

CREATE TABLE dbo.stok_model_tanimlari (mdl_kodu text PRIMARY KEY, mdl_ismi text NOT NULL);

CREATE TABLE dbo.stoklar (
    sto_kod text PRIMARY KEY,
    sto_isim text NOT NULL,
    sto_birim1_ad text NOT NULL DEFAULT 'ADET',
    sto_doviz_cinsi smallint NOT NULL DEFAULT 0,
    sto_model_kodu text NOT NULL DEFAULT '',
    sto_webe_gonderilecek_fl integer NOT NULL DEFAULT 1);

CREATE TABLE dbo.barkod_tanimlari (bar_kodu text PRIMARY KEY, bar_stokkodu text NOT NULL);

-- Sales prices per list and warehouse (warehouse 0: every warehouse).
CREATE TABLE dbo.stok_satis_fiyat_listeleri (
    sfiyat_stokkod text NOT NULL, sfiyat_listesirano integer NOT NULL, sfiyat_deposirano integer NOT NULL,
    sfiyat_fiyati float8 NOT NULL, PRIMARY KEY (sfiyat_stokkod, sfiyat_listesirano, sfiyat_deposirano));

-- Stock movements: sth_tip 0 in (to sth_giris_depo_no), 1 out (from sth_cikis_depo_no), 2 transfer.
CREATE TABLE dbo.stok_hareketleri (
    sth_stok_kod text NOT NULL, sth_tarih timestamp NOT NULL, sth_tip integer NOT NULL,
    sth_evraktip integer NOT NULL DEFAULT 0, sth_normal_iade integer NOT NULL DEFAULT 0,
    sth_cari_kodu text NOT NULL DEFAULT '', sth_giris_depo_no integer NOT NULL DEFAULT 0,
    sth_cikis_depo_no integer NOT NULL DEFAULT 0, sth_miktar float8 NOT NULL,
    sth_tutar float8 NOT NULL DEFAULT 0, sth_vergi float8 NOT NULL DEFAULT 0,
    sth_iskonto1 float8 NOT NULL DEFAULT 0, sth_iskonto2 float8 NOT NULL DEFAULT 0, sth_iskonto3 float8 NOT NULL DEFAULT 0,
    sth_iskonto4 float8 NOT NULL DEFAULT 0, sth_iskonto5 float8 NOT NULL DEFAULT 0, sth_iskonto6 float8 NOT NULL DEFAULT 0,
    sth_masraf1 float8 NOT NULL DEFAULT 0, sth_masraf2 float8 NOT NULL DEFAULT 0, sth_masraf3 float8 NOT NULL DEFAULT 0,
    sth_masraf4 float8 NOT NULL DEFAULT 0);

CREATE TABLE dbo.cari_hesaplar (
    cari_guid uuid NOT NULL DEFAULT gen_random_uuid(), cari_kod text PRIMARY KEY,
    cari_unvan1 text NOT NULL, cari_unvan2 text NOT NULL DEFAULT '',
    cari_doviz_cinsi smallint NOT NULL DEFAULT 0, cari_doviz_cinsi1 smallint, cari_doviz_cinsi2 smallint);

-- Account movements: cha_tip 0 debit, 1 credit; cha_meblag in currency cha_d_cins, whose rates to
-- the main and the alternative currency are cha_d_kur and cha_altd_kur.
CREATE TABLE dbo.cari_hesap_hareketleri (
    cha_kod text NOT NULL, cha_tarihi timestamp NOT NULL, cha_tip integer NOT NULL DEFAULT 0,
    cha_evrak_tip integer NOT NULL, cha_d_cins smallint NOT NULL DEFAULT 0, cha_meblag float8 NOT NULL,
    cha_d_kur float8 NOT NULL DEFAULT 1, cha_altd_kur float8 NOT NULL DEFAULT 1);

CREATE FUNCTION dbo.fn_stokismi(kod text) RETURNS text LANGUAGE sql STABLE AS
    'SELECT sto_isim FROM dbo.stoklar WHERE sto_kod = kod';

-- Stock on hand over every warehouse.
CREATE FUNCTION dbo.fn_eldekimiktar(kod text) RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce(sum(CASE sth_tip WHEN 0 THEN sth_miktar WHEN 1 THEN -sth_miktar ELSE 0 END), 0)
     FROM dbo.stok_hareketleri WHERE sth_stok_kod = kod';

CREATE FUNCTION dbo.fn_carininisminibul(cins integer, kod text) RETURNS text LANGUAGE sql STABLE AS
    'SELECT cari_unvan1 FROM dbo.cari_hesaplar WHERE cari_kod = kod';

-- The price of a list in a warehouse, else the list's price for every warehouse, else 0.
CREATE FUNCTION dbo.fn_stoksatisfiyati(kod text, liste integer, depo integer, secim integer) RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce((SELECT sfiyat_fiyati FROM dbo.stok_satis_fiyat_listeleri
        WHERE sfiyat_stokkod = kod AND sfiyat_listesirano = liste AND sfiyat_deposirano IN (depo, 0)
        ORDER BY sfiyat_deposirano DESC LIMIT 1), 0)';

-- Per warehouse: in, out, remaining, and the item's unit.
CREATE FUNCTION dbo.fn_stoklar_goruntu_6_birimdetayli(kod text)
    RETURNS TABLE (msg_S_0873 integer, msg_S_0874 text, "msg_s_0163\t" float8, "msg_s_0164\t" float8, "msg_s_1976\t" float8, "msg_s_0166\g" text)
    LANGUAGE sql STABLE AS
    'SELECT dep_no, dep_adi, giris, cikis, giris - cikis, sto_birim1_ad
     FROM dbo.stoklar CROSS JOIN dbo.depolar
     CROSS JOIN LATERAL (SELECT
        coalesce(sum(sth_miktar) FILTER (WHERE sth_tip IN (0, 2) AND sth_giris_depo_no = dep_no), 0) AS giris,
        coalesce(sum(sth_miktar) FILTER (WHERE sth_tip IN (1, 2) AND sth_cikis_depo_no = dep_no), 0) AS cikis
        FROM dbo.stok_hareketleri WHERE sth_stok_kod = sto_kod) h
     WHERE sto_kod = kod ORDER BY dep_no';

-- Balance (debit less credit) in the main, the alternative and the original currency.
CREATE FUNCTION dbo.fn_carihesapanadovizbakiye_fm(firma text, tip integer, kod text, a text, b text, c integer, d integer, e integer, f integer)
    RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce(sum(CASE cha_tip WHEN 0 THEN 1 ELSE -1 END * cha_meblag * cha_d_kur), 0) FROM dbo.cari_hesap_hareketleri WHERE cha_kod = kod';
CREATE FUNCTION dbo.fn_carihesapalternatifdovizbakiye_fm(firma text, tip integer, kod text, a text, b text, c integer, d integer, e integer, f integer)
    RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce(sum(CASE cha_tip WHEN 0 THEN 1 ELSE -1 END * cha_meblag * cha_d_kur / cha_altd_kur), 0) FROM dbo.cari_hesap_hareketleri WHERE cha_kod = kod';
CREATE FUNCTION dbo.fn_carihesaporjinaldovizbakiye_fm(firma text, tip integer, kod text, a text, b text, c integer, d integer, e integer, f integer)
    RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce(sum(CASE cha_tip WHEN 0 THEN 1 ELSE -1 END * cha_meblag), 0) FROM dbo.cari_hesap_hareketleri WHERE cha_kod = kod';

CREATE FUNCTION dbo.fn_carihareketsayisi(tip integer, kod text, grup text) RETURNS integer LANGUAGE sql STABLE AS
    'SELECT count(*)::integer FROM dbo.cari_hesap_hareketleri WHERE cha_kod = kod';

CREATE FUNCTION dbo.fn_dovizsembolu(no smallint) RETURNS text LANGUAGE sql STABLE AS
    'SELECT kur_sembolu FROM dbo.kur_isimleri_view WHERE kur_numarasi = no';
CREATE FUNCTION dbo.fn_dovizismi(no smallint) RETURNS text LANGUAGE sql STABLE AS
    'SELECT kur_ismi FROM dbo.kur_isimleri_view WHERE kur_numarasi = no';

CREATE FUNCTION dbo.fn_modelismi(kod text) RETURNS text LANGUAGE sql STABLE AS
    'SELECT mdl_ismi FROM dbo.stok_model_tanimlari WHERE mdl_kodu = kod';

-- A model's items over every warehouse: 0 in, 1 out, 2 remaining.
CREATE FUNCTION dbo.fmobile_modelhareket(kod text, secim integer) RETURNS float8 LANGUAGE sql STABLE AS
    'SELECT coalesce(sum(CASE WHEN sth_tip = 0 AND secim IN (0, 2) THEN sth_miktar WHEN sth_tip = 1 AND secim = 1 THEN sth_miktar
        WHEN sth_tip = 1 AND secim = 2 THEN -sth_miktar ELSE 0 END), 0)
     FROM dbo.stok_hareketleri JOIN dbo.stoklar ON sto_kod = sth_stok_kod WHERE sto_model_kodu = kod';

CREATE TABLE dbo.teslim_turleri (tslt_kod text PRIMARY KEY, tslt_ismi text NOT NULL);

CREATE TABLE dbo.cari_hesap_adresleri (
    adr_cari_kod text NOT NULL, adr_adres_no integer NOT NULL, adr_cadde text NOT NULL DEFAULT '',
    adr_sokak text NOT NULL DEFAULT '', adr_il text NOT NULL DEFAULT '', adr_ilce text NOT NULL DEFAULT '',
    PRIMARY KEY (adr_cari_kod, adr_adres_no));

-- Proforma orders; pro_opno below 0 is a term of that many days. Approval sets
-- pro_onaylayankul_no, pro_lastup_date and pro_cagrilabilir_fl.
CREATE TABLE dbo.proforma_siparisler (
    pro_guid uuid PRIMARY KEY DEFAULT gen_random_uuid(), pro_tipi integer NOT NULL DEFAULT 0,
    pro_cinsi integer NOT NULL DEFAULT 2, pro_evrakno_seri text NOT NULL, pro_evrakno_sira integer NOT NULL,
    pro_tarih timestamp NOT NULL DEFAULT localtimestamp(0), pro_teslimtarihi timestamp NOT NULL,
    pro_gecerliliktarihi timestamp, pro_carikodu text NOT NULL, pro_stokkodu text NOT NULL,
    pro_teslimturu text, pro_opno integer NOT NULL DEFAULT 0, pro_doviz smallint NOT NULL DEFAULT 0,
    pro_depono integer, pro_miktar float8 NOT NULL, pro_b_fiyat float8 NOT NULL DEFAULT 0,
    pro_iskonto float8 NOT NULL DEFAULT 0, pro_masraf float8 NOT NULL DEFAULT 0,
    pro_create_user integer, pro_plasiyerkodu text, pro_aciklama text,
    pro_onaylayankul_no integer NOT NULL DEFAULT 0, pro_lastup_date timestamp,
    pro_cagrilabilir_fl integer NOT NULL DEFAULT 0);

-- Orders (sip_tip 0 received, 1 given). Approval sets sip_onaylayankulno, sip_lastup_date and
-- sip_cagrilabilir_fl; sip_depo1..20 are a web order's quantities per warehouse.
CREATE TABLE dbo.siparisler (
    sip_guid uuid PRIMARY KEY DEFAULT gen_random_uuid(), sip_tip integer NOT NULL DEFAULT 0,
    sip_evrakno_seri text NOT NULL DEFAULT '', sip_evrakno_sira integer NOT NULL, sip_satirno integer NOT NULL DEFAULT 0,
    sip_tarih timestamp NOT NULL, sip_teslim_tarih timestamp NOT NULL, sip_musteri_kod text NOT NULL,
    sip_stok_kod text NOT NULL, sip_aciklama text, sip_teslimturu text, sip_opno integer NOT NULL DEFAULT 0,
    sip_doviz_cinsi smallint NOT NULL DEFAULT 0, sip_depono integer, sip_miktar float8 NOT NULL,
    sip_b_fiyat float8 NOT NULL DEFAULT 0, sip_tutar float8 NOT NULL DEFAULT 0, sip_iskonto_1 float8 NOT NULL DEFAULT 0,
    sip_masraf_1 float8 NOT NULL DEFAULT 0, sip_vergi float8 NOT NULL DEFAULT 0, sip_onerilen_fiyat float8 NOT NULL DEFAULT 0,
    sip_create_user integer, sip_onaylayankulno integer NOT NULL DEFAULT 0, sip_lastup_date timestamp,
    sip_cagrilabilir_fl integer NOT NULL DEFAULT 0, sip_depo float8[]);

-- The proforma lines dated within the two dates, columns as the approval screen reads them.
CREATE FUNCTION dbo.fn_proformasiparisoperasyonlari_fm(firma integer, ilk timestamp, son timestamp, a integer, b integer, c integer, d integer)
    RETURNS TABLE ("#msg_s_0088" uuid, msg_S_0078 text, msg_S_0070 text, "#msg_s_1693" text, "#msg_s_0010" text,
        msg_S_0241 timestamp, "#msg_s_0240" timestamp, msg_S_0243 text, msg_S_0157 integer, msg_S_0200 text, msg_S_0201 text,
        msg_S_0159 text, msg_S_0247 float8, msg_S_0248 float8, msg_S_0249 float8, "#msg_s_0250" float8, "#msg_s_0251" float8,
        msg_S_0252 float8, msg_S_0254 text)
    LANGUAGE sql STABLE AS
    'SELECT pro_guid, pro_stokkodu, dbo.fn_stokismi(pro_stokkodu), kur_ismi, sto_birim1_ad, pro_teslimtarihi, pro_tarih,
        pro_evrakno_seri, pro_evrakno_sira, pro_carikodu, dbo.fn_carininisminibul(0, pro_carikodu), coalesce(dep_adi, ''''),
        pro_miktar, pro_b_fiyat, pro_miktar * pro_b_fiyat, pro_iskonto, pro_masraf, pro_miktar * pro_b_fiyat - pro_iskonto + pro_masraf, kur_sembolu
     FROM dbo.proforma_siparisler LEFT JOIN dbo.kur_isimleri_view ON kur_numarasi = pro_doviz
     LEFT JOIN dbo.stoklar ON sto_kod = pro_stokkodu LEFT JOIN dbo.depolar ON dep_no = pro_depono
     WHERE pro_tarih BETWEEN ilk AND son ORDER BY pro_evrakno_sira';

-- The order lines dated within the two dates, columns as the approval screen reads them.
CREATE FUNCTION dbo.fn_siparisoperasyonlari_fm(firma integer, ilk timestamp, son timestamp, a integer, b integer, c integer,
        d integer, e integer, f integer, g text, h integer, i text, j integer)
    RETURNS TABLE ("#msg_s_0088" uuid, msg_S_0078 text, msg_S_0070 text, "#msg_s_1693" text, "#msg_s_0010" text,
        msg_S_0241 timestamp, "#msg_s_0240" timestamp, msg_S_0243 text, msg_S_0157 integer, msg_S_0200 text, msg_S_0201 text,
        msg_S_0159 text, "#msg_s_0244" float8, msg_S_0248 float8, msg_S_0249 float8, "#msg_s_0250" float8, "#msg_s_0251" float8,
        msg_S_0252 float8, msg_S_0254 text, "#msg_s_0099" integer, "#msg_s_1745" text, "#msg_s_0469" float8)
    LANGUAGE sql STABLE AS
    'SELECT sip_guid, sip_stok_kod, dbo.fn_stokismi(sip_stok_kod), kur_ismi, sto_birim1_ad, sip_teslim_tarih, sip_tarih,
        sip_evrakno_seri, sip_evrakno_sira, sip_musteri_kod, dbo.fn_carininisminibul(0, sip_musteri_kod), coalesce(dep_adi, ''''),
        sip_miktar, sip_b_fiyat, sip_tutar, sip_iskonto_1, sip_masraf_1, sip_tutar - sip_iskonto_1 + sip_masraf_1, kur_sembolu,
        sip_opno, tslt_ismi, dbo.fn_eldekimiktar(sip_stok_kod)
     FROM dbo.siparisler LEFT JOIN dbo.kur_isimleri_view ON kur_numarasi = sip_doviz_cinsi
     LEFT JOIN dbo.stoklar ON sto_kod = sip_stok_kod LEFT JOIN dbo.depolar ON dep_no = sip_depono
     LEFT JOIN dbo.teslim_turleri ON tslt_kod = sip_teslimturu
     WHERE sip_tarih BETWEEN ilk AND son ORDER BY sip_evrakno_sira, sip_satirno';

-- Stores one proforma line under the next number of the series '2019' (pro_tipi 0, pro_cinsi 2),
-- with the term (days) as a negative pro_opno; answers the rows written.
CREATE FUNCTION dbo.fv_proformaekle(teslimtarih timestamp, carikod text, ttur text, vade text, doviz text, stokkod text,
        miktar float8, tutar float8, "user" integer, plasiyer text, aciklama text, gecertarih timestamp)
    RETURNS integer LANGUAGE sql AS
    'WITH yeni AS (INSERT INTO dbo.proforma_siparisler (pro_evrakno_seri, pro_evrakno_sira, pro_teslimtarihi, pro_gecerliliktarihi,
        pro_carikodu, pro_stokkodu, pro_teslimturu, pro_opno, pro_doviz, pro_miktar, pro_b_fiyat, pro_create_user, pro_plasiyerkodu, pro_aciklama)
     SELECT ''2019'', coalesce(max(pro_evrakno_sira), 0) + 1, teslimtarih, gecertarih, carikod, stokkod, ttur, -vade::integer,
        doviz::smallint, miktar, tutar, "user", plasiyer, aciklama
     FROM dbo.proforma_siparisler WHERE pro_tipi = 0 AND pro_cinsi = 2 AND pro_evrakno_seri = ''2019'' RETURNING 1)
     SELECT count(*)::integer FROM yeni';

-- Stores one line of a web order: series 'Web', sip_tip 1, number sira, line satirno, with the
-- twenty warehouse quantities in sip_depo; answers the rows written.
CREATE FUNCTION dbo.websiparis("user" integer, tarih text, cari text, stok text, stokisim text, bfiyat float8, miktar float8,
        tutar float8, iskonto float8, satirno integer, sira integer, vergi integer, onerilenfiyat float8,
        depo1 float8, depo2 float8, depo3 float8, depo4 float8, depo5 float8, depo6 float8, depo7 float8, depo8 float8, depo9 float8, depo10 float8, depo11 float8, depo12 float8, depo13 float8, depo14 float8, depo15 float8, depo16 float8, depo17 float8, depo18 float8, depo19 float8, depo20 float8)
    RETURNS integer LANGUAGE sql AS
    'WITH yeni AS (INSERT INTO dbo.siparisler (sip_tip, sip_evrakno_seri, sip_evrakno_sira, sip_satirno, sip_tarih, sip_teslim_tarih,
        sip_musteri_kod, sip_stok_kod, sip_aciklama, sip_b_fiyat, sip_miktar, sip_tutar, sip_iskonto_1, sip_vergi, sip_onerilen_fiyat,
        sip_create_user, sip_depo)
     VALUES (1, ''Web'', sira, satirno, tarih::timestamp, tarih::timestamp, cari, stok, stokisim, bfiyat, miktar, tutar, iskonto, vergi,
        onerilenfiyat, "user", ARRAY[depo1, depo2, depo3, depo4, depo5, depo6, depo7, depo8, depo9, depo10, depo11, depo12, depo13, depo14, depo15, depo16, depo17, depo18, depo19, depo20]) RETURNING 1)
     SELECT count(*)::integer FROM yeni';
