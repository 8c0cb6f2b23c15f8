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
