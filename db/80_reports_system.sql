-- Reports, analysis, public document lookup, application settings, background service logs, audit and
-- error logs, system record search.
-- Where a page's WHERE text names a date column with "BETWEEN 'first day' AND 'last day'" and fills both
-- days with today, the column stands for the day (a subquery of the same name gives the date), so the last
-- day is part of the range; the time is still shown. Pages: gelenevrak_rapor, LoginLog, x_hareketler,
-- arama_hareketleri. The outgoing register names dbo.GidenEvrak itself: its range compares the day (gunAraligi).
SET search_path = dbo, public;

-- ---------- helpers ----------
CREATE OR REPLACE FUNCTION dbo.rsTrh(t timestamp) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
  SELECT coalesce(to_char(t, 'DD.MM.YYYY'), '')::varchar; $$;
CREATE OR REPLACE FUNCTION dbo.rsEturu(e smallint) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT t.ad FROM dbo.EvrakTurleri t WHERE t.evrakturu = e), '')::varchar; $$;
CREATE OR REPLACE FUNCTION dbo.rsSube(s integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT t.name FROM dbo.dfTree t WHERE t.id = s), '')::varchar; $$;

-- ---------- registers and daily summary ----------
-- Incoming register (gelenevrak_rapor): the 12 columns under the page's titles.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakRapor(SCondom varchar)
RETURNS TABLE(EvrakKayitNo integer, KayitTarihi varchar, EvrakKayitSaati varchar, gEvrakNo varchar, Tarihi varchar, gYer varchar,
  Konusu varchar, gEvrakIlgi varchar, ekler varchar, aciklama varchar, evrakTuru varchar, kayitYapan varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT GelenEvrak.EvrakKayitNo, dbo.rsTrh(GelenEvrak.kayitZamani), GelenEvrak.EvrakKayitSaati, GelenEvrak.gEvrakNo,
           dbo.rsTrh(GelenEvrak.evrakZamani), GelenEvrak.gYer,
           (CASE WHEN GelenEvrak.gEvrakKonusu_Ex <> '' THEN GelenEvrak.gEvrakKonusu_Ex ELSE GelenEvrak.gEvrakKonusu END)::varchar,
           GelenEvrak.gEvrakIlgi, GelenEvrak.ekler, GelenEvrak.aciklama, dbo.rsEturu(GelenEvrak.evrakturu), dbo.usrBlg(GelenEvrak.ekleyenKullaniciID)
    FROM (SELECT g.geEvrakID, g.sube_ID, g.EvrakKayitNo, g.EvrakKayitTarihi::date AS EvrakKayitTarihi, g.EvrakKayitTarihi AS kayitZamani,
                 g.EvrakKayitSaati, g.gEvrakNo, g.gEvrakTarihi::date AS gEvrakTarihi, g.gEvrakTarihi AS evrakZamani, g.gYer, g.gSekli,
                 g.gEvrakKonusu, g.gEvrakKonusu_Ex, g.gEvrakIlgi, g.evrakturu, g.ekler, g.aciklama, g.eiptal, g.ekleyenKullaniciID
          FROM dbo.GelenEvrak g) GelenEvrak
    WHERE %s
    ORDER BY GelenEvrak.kayitZamani, GelenEvrak.geEvrakID LIMIT 5000$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;

-- Outgoing register: sGidenEvrakRapor2 by unit, sGidenEvrakRapor for a user of type 5 (the WHERE text names
-- gi2usr2onay2.usr_id: the documents the user approves). One row a destination.
CREATE OR REPLACE FUNCTION dbo.giRapor(SCondom varchar, onaycilar boolean) RETURNS TABLE(gEvrakNo integer, EvrakTarihi varchar,
  EvrakSaati varchar, gYer varchar, Konusu varchar, gEvrakIlgi varchar, ekler varchar, aciklama varchar, evrakTuru varchar,
  kayitYapan varchar) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT x.a, x.b, x.c, x.d, x.e, x.f, x.g, x.h, x.i, x.j FROM (
      SELECT DISTINCT dbo.GidenEvrak.gEvrakNo a, dbo.rsTrh(coalesce(dbo.GidenEvrak.gEvrakTarihi, dbo.GidenEvrak.EvrakKayitTarihi)) b,
             dbo.GidenEvrak.EvrakKayitSaati c, coalesce(dbo.Giden2Sube.gYer, '')::varchar d,
             (CASE WHEN dbo.GidenEvrak.gEvrakKonusu_Ex <> '' THEN dbo.GidenEvrak.gEvrakKonusu_Ex ELSE dbo.GidenEvrak.gEvrakKonusu END)::varchar e,
             dbo.GidenEvrak.gEvrakIlgi f, dbo.GidenEvrak.ekler g, dbo.GidenEvrak.aciklama h, dbo.rsEturu(dbo.GidenEvrak.evrakturu) i,
             dbo.usrBlg(dbo.GidenEvrak.ekleyenKullaniciID) j, dbo.GidenEvrak.EvrakKayitTarihi k, dbo.GidenEvrak.giEvrakID l,
             coalesce(dbo.Giden2Sube.gisbID, 0) m
      FROM dbo.GidenEvrak LEFT JOIN dbo.Giden2Sube ON dbo.Giden2Sube.giEvrakID = dbo.GidenEvrak.giEvrakID %s
      WHERE %s) x
    ORDER BY x.k, x.l, x.m LIMIT 5000$q$,
    CASE WHEN onaycilar THEN 'JOIN dbo.gi2usr2onay2 ON dbo.gi2usr2onay2.giEvrakID = dbo.GidenEvrak.giEvrakID' ELSE '' END,
    dbo.gunAraligi(SCondom));
END $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakRapor(SCondom varchar)
RETURNS TABLE(gEvrakNo integer, EvrakTarihi varchar, EvrakSaati varchar, gYer varchar, Konusu varchar, gEvrakIlgi varchar,
  ekler varchar, aciklama varchar, evrakTuru varchar, kayitYapan varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giRapor($1, true); $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakRapor2(SCondom varchar)
RETURNS TABLE(gEvrakNo integer, EvrakTarihi varchar, EvrakSaati varchar, gYer varchar, Konusu varchar, gEvrakIlgi varchar,
  ekler varchar, aciklama varchar, evrakTuru varchar, kayitYapan varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giRapor($1, false); $$;

-- Documents registered by a unit between two days (Evrak_Kayit_Ozet): per registering user the incoming and
-- outgoing count, and a total row.
CREATE OR REPLACE FUNCTION dbo.sGxEvrakOzet(kalemID integer, BEDA timestamp, ENDA timestamp)
RETURNS TABLE("Kayıt Yapan" varchar, "Gelen Evrak" integer, "Giden Evrak" integer, "Toplam" integer)
LANGUAGE sql STABLE AS $$
  WITH k AS (
    SELECT g.ekleyenKullaniciID u, 1 ge, 0 gi FROM dbo.GelenEvrak g
    WHERE g.sube_ID = $1 AND g.eiptal = 0 AND g.EvrakKayitTarihi::date BETWEEN least($2, $3)::date AND greatest($2, $3)::date
    UNION ALL
    SELECT g.ekleyenKullaniciID, 0, 1 FROM dbo.GidenEvrak g
    WHERE g.sube_ID = $1 AND g.eiptal = 0 AND g.gEvrakNo IS NOT NULL
      AND g.EvrakKayitTarihi::date BETWEEN least($2, $3)::date AND greatest($2, $3)::date)
  SELECT x.ad, x.ge, x.gi, x.ge + x.gi FROM (
    SELECT dbo.usrBlg(k.u) ad, sum(k.ge)::integer ge, sum(k.gi)::integer gi, 0 s FROM k GROUP BY k.u
    UNION ALL
    SELECT 'Toplam'::varchar, sum(k.ge)::integer, sum(k.gi)::integer, 1 FROM k HAVING count(*) > 0) x
  ORDER BY x.s, x.ad;
$$;

-- ---------- analysis (edys_analiz.xml names these) ----------
-- Units the user registers for (the unit list of an analysis form).
CREATE OR REPLACE FUNCTION dbo.anlzBirimler(urid integer)
RETURNS TABLE(id integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id
  WHERE d.u_rid = $1 AND t.recStatus = 1 ORDER BY t.name;
$$;
-- Incoming documents by the conditions the analysis page writes over these names (subeID, kayitTarihi,
-- evrakTarihi, evrakturu, gSekli, konu, gYer, kayitNo).
CREATE OR REPLACE FUNCTION dbo.anlzGelenEvrak(SQuery varchar)
RETURNS TABLE(kayitNo integer, kayitTarihi varchar, birim varchar, gEvrakNo varchar, evrakTarihi varchar, gYer varchar,
  konu varchar, evrakTuru varchar, kayitYapan varchar) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT a.kayitNo, dbo.rsTrh(a.kz), dbo.rsSube(a.subeID), a.gEvrakNo, dbo.rsTrh(a.evrakTarihi), a.gYer, a.konu,
           dbo.rsEturu(a.evrakturu), dbo.usrBlg(a.ekleyen)
    FROM (SELECT g.geEvrakID, g.EvrakKayitNo kayitNo, g.EvrakKayitTarihi kz, g.EvrakKayitTarihi::date kayitTarihi, g.sube_ID subeID,
                 g.gEvrakNo, g.gEvrakTarihi::date evrakTarihi, g.gYer, g.gSekli,
                 (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar konu,
                 g.evrakturu, g.ekleyenKullaniciID ekleyen
          FROM dbo.GelenEvrak g WHERE g.eiptal = 0) a
    WHERE %s ORDER BY a.kz, a.geEvrakID LIMIT 5000$q$, coalesce(nullif(trim(SQuery), ''), '1 = 1'));
END $$;
-- Outgoing documents (numbered ones) by subeID, kayitTarihi, evrakturu, gSekli, konu, gYer, evrakNo.
CREATE OR REPLACE FUNCTION dbo.anlzGidenEvrak(SQuery varchar)
RETURNS TABLE(evrakNo integer, kayitTarihi varchar, birim varchar, gYer varchar, konu varchar, evrakTuru varchar,
  kayitYapan varchar) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT a.evrakNo, dbo.rsTrh(a.kz), dbo.rsSube(a.subeID), a.gYer, a.konu, dbo.rsEturu(a.evrakturu), dbo.usrBlg(a.ekleyen)
    FROM (SELECT g.giEvrakID, g.gEvrakNo evrakNo, g.EvrakKayitTarihi kz, g.EvrakKayitTarihi::date kayitTarihi, g.sube_ID subeID,
                 coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar gYer,
                 g.gSekli, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar konu,
                 g.evrakturu, g.ekleyenKullaniciID ekleyen
          FROM dbo.GidenEvrak g WHERE g.eiptal = 0 AND g.gEvrakNo IS NOT NULL) a
    WHERE %s ORDER BY a.kz, a.giEvrakID LIMIT 5000$q$, coalesce(nullif(trim(SQuery), ''), '1 = 1'));
END $$;

-- ---------- public document lookup (ebul, sdisi_evrak_onizle, prepareFile2, sdisi_evrak_indir) ----------
-- Every public search is kept in the search log (form 30, no user) with the caller's address.
CREATE OR REPLACE FUNCTION dbo.sdisiLog(txt varchar, userIP varchar) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.arama_hareket (formid, usrid, SCondom, userIP) VALUES (30, -1, txt, left(coalesce(userIP, ''), 40)); $$;
-- Barcode text of an outgoing document as it is printed (StcCls.gi2bar): "O" + 2-digit year + unit + " " + number.
CREATE OR REPLACE FUNCTION dbo.giBarkod(g dbo.GidenEvrak) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce(nullif(g.pibar, ''), 'O' || to_char(coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi), 'YY')
         || coalesce(g.kayitbrm, g.sube_ID) || ' ' || g.gEvrakNo)::varchar; $$;

-- By barcode and access number: evtturu 0 an incoming document (its barcode and the access number given at
-- registration), 1 an approved outgoing one (its barcode and its number). Rows: gisbID, gxEvrakID, rc_type, shown fields.
CREATE OR REPLACE FUNCTION dbo.csdisi_evrakbul(evtturu smallint, userIP varchar, pibar varchar, krksnum varchar)
RETURNS TABLE(gisbID integer, gxEvrakID integer, rc_type smallint, "Evrak No" varchar, "Tarihi" varchar, "Konusu" varchar,
  "Yer" varchar) LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.sdisiLog(('ebul ' || evtturu || ': ' || coalesce(pibar, '') || ' / ' || coalesce(krksnum, ''))::varchar, userIP);
  IF coalesce(trim(pibar), '') = '' OR coalesce(trim(krksnum), '') = '' THEN RETURN; END IF;
  IF evtturu = 0 THEN
    RETURN QUERY
    SELECT 0, g.geEvrakID, 0::smallint, (coalesce(g.EvrakKayitNo::varchar, '') || ' / ' || g.gEvrakNo)::varchar, dbo.rsTrh(g.EvrakKayitTarihi),
           (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, g.gYer
    FROM dbo.GelenEvrak g WHERE g.pibar = trim(csdisi_evrakbul.pibar) AND g.sd_erisim_no = trim(krksnum) AND g.eiptal = 0;
  ELSE
    RETURN QUERY
    SELECT s.gisbID, g.giEvrakID, 3::smallint, g.gEvrakNo::varchar, dbo.rsTrh(coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi)),
           (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, s.gYer
    FROM dbo.GidenEvrak g JOIN dbo.Giden2Sube s ON s.giEvrakID = g.giEvrakID
    WHERE dbo.giBarkod(g) = trim(csdisi_evrakbul.pibar) AND g.gEvrakNo::varchar = trim(krksnum) AND g.ebitti = 1 AND g.eiptal = 0
    ORDER BY s.gisbID;
  END IF;
END $$;

-- By the number and the key printed on an outgoing letter (year, unit, number).
CREATE OR REPLACE FUNCTION dbo.csdisi_evrakbul2(yil integer, kalem integer, evrakno integer, userIP varchar DEFAULT '')
RETURNS TABLE(giEvrakID integer, gisbID integer, "Evrak No" varchar, "Tarihi" varchar, "Konusu" varchar, "Gönderildiği Yer" varchar)
LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.sdisiLog(('ebul: ' || yil || '/' || kalem || '/' || evrakno)::varchar, userIP);
  RETURN QUERY
  SELECT g.giEvrakID, s.gisbID, g.gEvrakNo::varchar, dbo.rsTrh(coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi)),
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, s.gYer
  FROM dbo.GidenEvrak g JOIN dbo.Giden2Sube s ON s.giEvrakID = g.giEvrakID
  WHERE g.gEvrakNo = evrakno AND coalesce(g.kayitbrm, g.sube_ID) = kalem AND g.ebitti = 1 AND g.eiptal = 0
    AND coalesce(g.evraksayiyil, extract(year FROM coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi))::integer) = yil
  ORDER BY s.gisbID;
END $$;

-- Files of a found document for the zip: [0] stored name, [1] name in the zip, [2] signature file. Only a
-- document that the lookup finds (incoming not cancelled; approved outgoing with that destination).
CREATE OR REPLACE FUNCTION dbo.csdisi_evrakbul3(gxEvrakID integer, gisbID integer, rc_type smallint, userIP varchar DEFAULT '')
RETURNS TABLE(dosya varchar, ad varchar, imza boolean) LANGUAGE plpgsql AS $$
DECLARE g dbo.GidenEvrak;
BEGIN
  PERFORM dbo.sdisiLog(('ebul indir: ' || rc_type || '/' || gxEvrakID || '/' || gisbID)::varchar, userIP);
  IF rc_type = 0 THEN
    IF NOT EXISTS (SELECT 1 FROM dbo.GelenEvrak x WHERE x.geEvrakID = $1 AND x.eiptal = 0) THEN RETURN; END IF;
  ELSE
    SELECT x.* INTO g FROM dbo.GidenEvrak x JOIN dbo.Giden2Sube s ON s.giEvrakID = x.giEvrakID AND s.gisbID = $2
    WHERE x.giEvrakID = $1 AND x.ebitti = 1 AND x.eiptal = 0;
    IF NOT FOUND THEN RETURN; END IF;
    IF coalesce(g.dosyaAdiMD5, '') <> '' AND NOT EXISTS (SELECT 1 FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $1 AND f.rc_type = 3
         AND f.dosyaAdiMD5 = g.dosyaAdiMD5 AND NOT f.silindi) THEN
      RETURN QUERY SELECT g.dosyaAdiMD5, ('Evrak-' || coalesce(g.gEvrakNo::varchar, g.giEvrakID::varchar) || '.html')::varchar, false;
    END IF;
  END IF;
  RETURN QUERY
  SELECT f.dosyaAdiMD5, f.dosyaAdi, false FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = $1 AND f.rc_type = CASE WHEN $3 = 0 THEN 0 ELSE 3 END AND NOT f.silindi AND f.dosyaAdiMD5 <> ''
  UNION ALL
  SELECT d.rowguid, d.rowguid, true FROM dbo.es_xfiles_detail d
  WHERE d.gxEvrakId = $1 AND d.record_type = CASE WHEN $3 = 0 THEN 0 ELSE 3 END AND d.rowguid <> '';
END $$;

-- The incoming document shown to an outside reader (sdisi_evrak_onizle): 15 fields.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak5(geEvrakID integer)
RETURNS TABLE(sube_ID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gYer varchar, eiptal smallint, pibar varchar, gSekli smallint,
  gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar, evrakturu smallint, ekler varchar, aciklama varchar, sbno varchar,
  sd_erisim_no varchar) LANGUAGE sql STABLE AS $$
  SELECT g.sube_ID, g.gEvrakNo, g.gEvrakTarihi, g.gYer, g.eiptal, g.pibar, g.gSekli,
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, coalesce(g.konuID, 0),
         g.gEvrakIlgi, g.evrakturu, g.ekler, g.aciklama, g.sbno, g.sd_erisim_no
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = $1 AND g.eiptal = 0;
$$;

-- A file of an incoming / outgoing document for prepareFile2: name, stored name; a file row with no stored
-- content stands for the document itself ([2] true, [3] its id), which is then previewed.
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri1(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, f.dosyaAdiMD5, CASE WHEN f.dosyaAdiMD5 = '' THEN true END, CASE WHEN f.dosyaAdiMD5 = '' THEN f.gxEvrakID END
  FROM dbo.gxDosyaEkleri f WHERE f.ekID = $1 AND f.rc_type = 0 AND NOT f.silindi;
$$;
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri1(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, f.dosyaAdiMD5, CASE WHEN f.dosyaAdiMD5 = '' THEN false END, CASE WHEN f.dosyaAdiMD5 = '' THEN f.gxEvrakID END
  FROM dbo.gxDosyaEkleri f WHERE f.ekID = $1 AND f.rc_type = 3 AND NOT f.silindi;
$$;

-- Stored letter of an approved outgoing document, when its barcode and number match.
CREATE OR REPLACE FUNCTION dbo.getgiEvrFLNM(userIP varchar, pibar varchar, krksnum varchar, gxeID integer)
RETURNS TABLE(dosyaAdiMD5 varchar) LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.sdisiLog(('onizle: ' || gxeID)::varchar, userIP);
  RETURN QUERY SELECT g.dosyaAdiMD5 FROM dbo.GidenEvrak g
  WHERE g.giEvrakID = gxeID AND dbo.giBarkod(g) = trim(getgiEvrFLNM.pibar) AND g.gEvrakNo::varchar = trim(krksnum)
    AND g.ebitti = 1 AND g.eiptal = 0 AND coalesce(g.dosyaAdiMD5, '') <> '';
END $$;

-- ---------- application settings ----------
-- Database files as the settings page shows them: usage, file group, size, max size, growth, database caption.
CREATE OR REPLACE FUNCTION dbo.getDatabaseInfo()
RETURNS TABLE(usage varchar, filegroup varchar, size varchar, maxsize varchar, growth varchar, dbname varchar)
LANGUAGE sql STABLE AS $$
  SELECT x.u::varchar, x.f::varchar, pg_size_pretty(x.s)::varchar, 'Unlimited'::varchar, 'auto'::varchar,
         (current_database() || ' - ' || split_part(version(), ',', 1))::varchar
  FROM (SELECT 'data' u, 'dbo' f, sum(pg_total_relation_size(c.oid))::bigint s, 1 o
        FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'dbo' AND c.relkind = 'r'
        UNION ALL
        SELECT 'index', 'dbo', sum(pg_indexes_size(c.oid))::bigint, 2
        FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'dbo' AND c.relkind = 'r'
        UNION ALL
        SELECT 'database', 'PRIMARY', pg_database_size(current_database()), 3) x
  ORDER BY x.o;
$$;

-- ---------- background service logs ----------
CREATE OR REPLACE FUNCTION dbo.sEdysBackup()
RETURNS TABLE(rid integer, "Tarih" timestamp, logText varchar) LANGUAGE sql STABLE AS $$
  SELECT b.rid, b.insDate, b.logText FROM dbo.EdysBackup b ORDER BY b.insDate DESC, b.rid DESC LIMIT 500;
$$;

-- Mail settings for the service log pages' lists: id, address (host).
CREATE OR REPLACE FUNCTION dbo.SmsEmailCnf2List()
RETURNS TABLE(cnfId integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT c.cnfId, (CASE WHEN c.Emladress <> '' THEN c.Emladress ELSE 'Tanım ' || c.cnfId END
                   || CASE WHEN c.EmlHostname <> '' THEN ' (' || c.EmlHostname || ')' ELSE '' END
                   || CASE WHEN c.sbId IS NOT NULL THEN ' - ' || dbo.rsSube(c.sbId) ELSE '' END)::varchar
  FROM dbo.SmsEmailCnf c WHERE NOT c.recdisable ORDER BY c.cnfId;
$$;

-- Fetched mails of a mailbox in a folder (0 inbox, 1 spam): number, id, sender, address, subject, date, registered.
CREATE OR REPLACE FUNCTION dbo.rcInboxMail(MailConfigID integer, Folderx smallint) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.InboxMail m WHERE m.MailConfigID = $1 AND m.Folderx = $2; $$;
CREATE OR REPLACE FUNCTION dbo.sInboxMail(MailConfigID integer, Folderx smallint, srec integer DEFAULT 0)
RETURNS TABLE(MailID integer, "Gönderen" varchar, "Adres" varchar, "Konu" varchar, "Tarih" timestamp, "Evrak" varchar)
LANGUAGE sql STABLE AS $$
  SELECT m.MailID, m.FromDisplayName, m.FromAddress, m.Subjectx, coalesce(m.DeliveryDate, m.insDate),
         coalesce((SELECT g.EvrakKayitNo || ' (' || dbo.rsTrh(g.EvrakKayitTarihi) || ')' FROM dbo.GelenEvrak g WHERE g.geEvrakID = m.geEvrakID), '')::varchar
  FROM dbo.InboxMail m WHERE m.MailConfigID = $1 AND m.Folderx = $2
  ORDER BY coalesce(m.DeliveryDate, m.insDate) DESC, m.MailID DESC OFFSET greatest(coalesce($3, 0), 0) LIMIT 20;
$$;

-- SMS log: receiver rows (master_id set) to send by SMS; list 0 queued, 1 disabled, 2 sent.
-- [0] "master,record" for the reset button.
CREATE OR REPLACE FUNCTION dbo.smsler(recdisable boolean, smsOk boolean)
RETURNS TABLE(kayit varchar, "Alıcı" varchar, "Mesaj" varchar, "Kullanıcı" varchar, "Evrak" varchar, "Kayıt Tarihi" timestamp,
  "Gönderim Tarihi" timestamp, "Deneme" smallint) LANGUAGE sql STABLE AS $$
  SELECT (s.master_id || ',' || s.SmsEmail_Rid)::varchar, s.receiver1, left(coalesce(nullif(s.privateBody, ''), s.privateSubject), 160)::varchar,
         dbo.usrBlg(s.usrid), coalesce((SELECT b.evrakno || ' - ' || b.konu FROM dbo.gxBilgi(s.rc_type, s.gxEvrakID) b), '')::varchar,
         s.insDate, s.sendDate, s.tryCount
  FROM dbo.SmsEmail2 s
  WHERE s.master_id IS NOT NULL AND s.sndSms AND s.recdisable = coalesce($1, false) AND s.smsOk = coalesce($2, false)
  ORDER BY s.insDate DESC, s.SmsEmail_Rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcSmsEmail2Sms(recdisable boolean DEFAULT false, smsOk boolean DEFAULT false)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.smsler($1, $2); $$;
CREATE OR REPLACE FUNCTION dbo.sSmsEmail2Sms(recdisable boolean DEFAULT false, smsOk boolean DEFAULT false, iprm integer DEFAULT 0)
RETURNS TABLE(kayit varchar, "Alıcı" varchar, "Mesaj" varchar, "Kullanıcı" varchar, "Evrak" varchar, "Kayıt Tarihi" timestamp,
  "Gönderim Tarihi" timestamp, "Deneme" smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.smsler($1, $2) OFFSET greatest(coalesce($3, 0), 0) LIMIT 20; $$;

-- Reset a receiver row so that the service tries it again: -1 not found or already sent, 0 still queued
-- (not yet tried: a scheduled record), 1 reset.
CREATE OR REPLACE FUNCTION dbo.sifirlaSmsEmail2(master_id integer, recordID integer, sms boolean) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE s dbo.SmsEmail2;
BEGIN
  SELECT * INTO s FROM dbo.SmsEmail2 x WHERE x.SmsEmail_Rid = $2 AND x.master_id = $1 AND (CASE WHEN $3 THEN x.sndSms ELSE x.sndEml END);
  IF NOT FOUND OR (CASE WHEN $3 THEN s.smsOk ELSE s.emlOk END) THEN RETURN -1; END IF;
  IF NOT s.recdisable AND s.tryCount = 0 THEN RETURN 0; END IF;
  UPDATE dbo.SmsEmail2 x SET recdisable = false, tryCount = 0 WHERE x.SmsEmail_Rid = $2;
  RETURN 1;
END $$;
CREATE OR REPLACE FUNCTION dbo.uSmsEmail2Sms(master_id integer, recordID integer) RETURNS integer LANGUAGE sql AS $$
  SELECT dbo.sifirlaSmsEmail2($1, $2, true); $$;
CREATE OR REPLACE FUNCTION dbo.uSmsEmail2Email(master_id integer, recordID integer) RETURNS integer LANGUAGE sql AS $$
  SELECT dbo.sifirlaSmsEmail2($1, $2, false); $$;

-- ---------- audit and error logs ----------
-- Sign-ins (LoginLog; WHERE text over sb_ID, LoginDt, userID): [0] the user id (password reset link).
CREATE OR REPLACE FUNCTION dbo.girisler(SCondom varchar)
RETURNS TABLE(userID integer, userIP varchar, "İşlem Tarihi" varchar, userName varchar, "Şube" varchar, "Giriş Durumu" varchar,
  "Açıklama" varchar, rid bigint) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT LoginLog.userID, LoginLog.userIP, to_char(LoginLog.zaman, 'DD.MM.YYYY HH24:MI:SS')::varchar, LoginLog.userName,
           dbo.rsSube(LoginLog.sb_ID),
           (CASE WHEN LoginLog.LoginResult > 0 THEN 'Başarılı' WHEN LoginLog.LoginResult = 0 THEN 'Parola değişmeli' ELSE 'Başarısız' END)::varchar,
           (CASE LoginLog.LoginResult WHEN -1 THEN 'Kullanıcı adı veya parola hatalı' WHEN -2 THEN 'Hesap kilitli veya IP adresi izinsiz'
              WHEN -3 THEN 'Hesap kapalı' WHEN -4 THEN 'Geçerlilik süresi dışında' ELSE '' END)::varchar, LoginLog.rid
    FROM (SELECT l.rid, l.userID, l.sb_ID, l.userName, l.userIP, l.LoginDt::date AS LoginDt, l.LoginDt AS zaman, l.LoginResult
          FROM dbo.LoginLog l) LoginLog
    WHERE %s ORDER BY LoginLog.zaman DESC, LoginLog.rid DESC$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcLoginLog(SCondom varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.girisler($1); $$;
CREATE OR REPLACE FUNCTION dbo.sLoginLog(SCondom varchar, srec integer DEFAULT 0)
RETURNS TABLE(userID integer, userIP varchar, "İşlem Tarihi" varchar, userName varchar, "Şube" varchar, "Giriş Durumu" varchar,
  "Açıklama" varchar, rid bigint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.girisler($1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sLoginLogRep(SCondom varchar)
RETURNS TABLE(userID integer, userIP varchar, "İşlem Tarihi" varchar, userName varchar, "Şube" varchar, "Giriş Durumu" varchar,
  "Açıklama" varchar, rid bigint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.girisler($1) LIMIT 1000; $$;

-- Table movements (x_hareketler; WHERE text over TabloHareketleri.*): [0] the movement id.
CREATE OR REPLACE FUNCTION dbo.sHareketTablolari2()
RETURNS TABLE(HareketTabloId smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.HareketTabloId, t.ad FROM dbo.HareketTablolari t ORDER BY t.ad; $$;
CREATE OR REPLACE FUNCTION dbo.tabloHareketleri(SCondom varchar)
RETURNS TABLE(hareketID bigint, "Kullanıcı Bilgileri" varchar, "İşlem Tarihi" varchar, "Hareket Türü" varchar, "Açıklama" varchar,
  "IP Adresi" varchar, "Şube" varchar, "Hareket Tablosu" varchar, DetailID integer) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT TabloHareketleri.hareketID, dbo.usrBlg(TabloHareketleri.HareketKullaniciID),
           to_char(TabloHareketleri.zaman, 'DD.MM.YYYY HH24:MI:SS')::varchar,
           coalesce((SELECT t.ad FROM dbo.HareketTurleri t WHERE t.HareketTuru = TabloHareketleri.HareketTuru), TabloHareketleri.HareketTuru::varchar)::varchar,
           TabloHareketleri.aciklama, TabloHareketleri.userIP, dbo.rsSube(TabloHareketleri.subeID),
           coalesce((SELECT t.ad FROM dbo.HareketTablolari t WHERE t.HareketTabloId = TabloHareketleri.HareketTabloId), TabloHareketleri.HareketTabloId::varchar)::varchar,
           TabloHareketleri.DetailID
    FROM (SELECT t.hareketID, t.HareketTabloId, t.HareketTuru, t.DetailID, t.subeID, t.HareketKullaniciID,
                 t.HareketTarihi::date AS HareketTarihi, t.HareketTarihi AS zaman, t.aciklama, t.userIP
          FROM dbo.TabloHareketleri t) TabloHareketleri
    WHERE %s ORDER BY TabloHareketleri.zaman DESC, TabloHareketleri.hareketID DESC$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcTabloHareketleri(SCondom varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.tabloHareketleri($1); $$;
CREATE OR REPLACE FUNCTION dbo.sTabloHareketleri(SCondom varchar, srec integer DEFAULT 0)
RETURNS TABLE(hareketID bigint, "Kullanıcı Bilgileri" varchar, "İşlem Tarihi" varchar, "Hareket Türü" varchar, "Açıklama" varchar,
  "IP Adresi" varchar, "Şube" varchar, "Hareket Tablosu" varchar, DetailID integer)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.tabloHareketleri($1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sTabloHareketleriRep(SCondom varchar)
RETURNS TABLE(hareketID bigint, "Kullanıcı Bilgileri" varchar, "İşlem Tarihi" varchar, "Hareket Türü" varchar, "Açıklama" varchar,
  "IP Adresi" varchar, "Şube" varchar, "Hareket Tablosu" varchar, DetailID integer)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.tabloHareketleri($1) LIMIT 1000; $$;
-- The record stored with a movement, and the kind of record.
CREATE OR REPLACE FUNCTION dbo.sTabloHareketleriXmlDetay(hareketID integer)
RETURNS TABLE(xmlDetay text, kayitTuru varchar) LANGUAGE sql STABLE AS $$
  SELECT coalesce(t.xmlDetay::text, ''), coalesce(b.ad, t.HareketTabloId::varchar)::varchar
  FROM dbo.TabloHareketleri t LEFT JOIN dbo.HareketTablolari b ON b.HareketTabloId = t.HareketTabloId
  WHERE t.hareketID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sUserNameTitle2(urid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT nullif(dbo.usrBlg($1), ''); $$;

-- Search log (arama_hareketleri; WHERE text over arama_hareket.* and Users.sb_ID): [0] the log id.
CREATE OR REPLACE FUNCTION dbo.aramaHareketleri(SCondom varchar)
RETURNS TABLE(rid bigint, "Form Adı" varchar, "İşlem Tarihi" varchar, "Kullanıcı Bilgileri" varchar, "IP Adresi" varchar, "Şube" varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT arama_hareket.rid,
           (CASE arama_hareket.formid WHEN 1 THEN 'Gelen Evrak Arama' WHEN 2 THEN 'Arşiv Gelen Evrak Arama' WHEN 3 THEN 'Giden Evrak Arama'
              WHEN 4 THEN 'Arşiv Giden Evrak Arama' WHEN 30 THEN 'Dış Evrak Sorgulama' ELSE 'Form ' || arama_hareket.formid END)::varchar,
           to_char(arama_hareket.zaman, 'DD.MM.YYYY HH24:MI:SS')::varchar,
           (CASE WHEN arama_hareket.usrid > 0 THEN dbo.usrBlg(arama_hareket.usrid) ELSE 'Ziyaretçi' END)::varchar,
           arama_hareket.userIP, coalesce(dbo.rsSube(Users.sb_ID), '')::varchar
    FROM (SELECT a.rid, a.formid, a.usrid, a.insdate::date AS insdate, a.insdate AS zaman, a.userIP FROM dbo.arama_hareket a) arama_hareket
    LEFT JOIN dbo.Users ON Users.urid = arama_hareket.usrid
    WHERE %s ORDER BY arama_hareket.zaman DESC, arama_hareket.rid DESC$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcarama_hareket(SCondom varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.aramaHareketleri($1); $$;
CREATE OR REPLACE FUNCTION dbo.sarama_hareket(SCondom varchar, srec integer DEFAULT 0)
RETURNS TABLE(rid bigint, "Form Adı" varchar, "İşlem Tarihi" varchar, "Kullanıcı Bilgileri" varchar, "IP Adresi" varchar, "Şube" varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.aramaHareketleri($1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sarama_hareketRep(SCondom varchar)
RETURNS TABLE(rid bigint, "Form Adı" varchar, "İşlem Tarihi" varchar, "Kullanıcı Bilgileri" varchar, "IP Adresi" varchar, "Şube" varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.aramaHareketleri($1) LIMIT 1000; $$;
-- The search form as it was filled (XML); a search without form data gives its WHERE text as one field.
CREATE OR REPLACE FUNCTION dbo.sarama_hareket2(rcid integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT coalesce(a.formdata::text, xmlelement(name arama, xmlelement(name kosul, a.SCondom))::text)
  FROM dbo.arama_hareket a WHERE a.rid = $1;
$$;

-- Error log (Tblerr; WHERE text over sb_ID, userID, exDate, exProc): [0] the record id.
CREATE OR REPLACE FUNCTION dbo.hatalar(SCondom varchar)
RETURNS TABLE(rid bigint, "İşlem Tarihi" varchar, "IP Adresi" varchar, "Kullanıcı Bilgileri" varchar, "Şube" varchar, "Hata Alanı" varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT Exceptions.rid, to_char(Exceptions.exDate, 'DD.MM.YYYY HH24:MI:SS')::varchar, Exceptions.userIP,
           (CASE WHEN Exceptions.userID > 0 THEN dbo.usrBlg(Exceptions.userID) ELSE '' END)::varchar, dbo.rsSube(Exceptions.sb_ID), Exceptions.exProc
    FROM dbo.Exceptions WHERE %s ORDER BY Exceptions.exDate DESC, Exceptions.rid DESC$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcExceptions(SCondom varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.hatalar($1); $$;
CREATE OR REPLACE FUNCTION dbo.sExceptions(SCondom varchar, srec integer DEFAULT 0)
RETURNS TABLE(rid bigint, "İşlem Tarihi" varchar, "IP Adresi" varchar, "Kullanıcı Bilgileri" varchar, "Şube" varchar, "Hata Alanı" varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.hatalar($1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sExceptionsRep(SCondom varchar)
RETURNS TABLE(rid bigint, "İşlem Tarihi" varchar, "IP Adresi" varchar, "Kullanıcı Bilgileri" varchar, "Şube" varchar, "Hata Alanı" varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.hatalar($1) LIMIT 1000; $$;
CREATE OR REPLACE FUNCTION dbo.sExceptions2(rid integer)
RETURNS TABLE(exMsg text, exDetail text) LANGUAGE sql STABLE AS $$
  SELECT coalesce(e.exMsg, ''), coalesce(e.exDetail, '') FROM dbo.Exceptions e WHERE e.rid = $1; $$;

-- ---------- system record search (gxEvrakAraSys) ----------
-- Day-month-year dates in the given text ('14.12.2026') are read as written.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakSys(SCondom varchar, usrid integer DEFAULT NULL)
RETURNS TABLE(geEvrakID integer, "Kayıt No" integer, "Kayıt Tarihi" varchar, "Evrak No" varchar, "Evrak Tarihi" varchar,
  "Geldiği Yer" varchar, "Konusu" varchar, "Birim" varchar, "Kayıt Yapan" varchar, "Durum" varchar)
LANGUAGE plpgsql STABLE SET datestyle = 'ISO, DMY' AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT GelenEvrak.geEvrakID, GelenEvrak.EvrakKayitNo, dbo.rsTrh(GelenEvrak.zaman), GelenEvrak.gEvrakNo, dbo.rsTrh(GelenEvrak.gEvrakTarihi),
           GelenEvrak.gYer, (CASE WHEN GelenEvrak.gEvrakKonusu_Ex <> '' THEN GelenEvrak.gEvrakKonusu_Ex ELSE GelenEvrak.gEvrakKonusu END)::varchar,
           dbo.rsSube(GelenEvrak.sube_ID), dbo.usrBlg(GelenEvrak.ekleyenKullaniciID),
           (CASE WHEN GelenEvrak.eiptal <> 0 THEN 'İptal' ELSE '' END)::varchar
    FROM (SELECT g.geEvrakID, g.sube_ID, g.EvrakKayitNo, g.EvrakKayitTarihi::date AS EvrakKayitTarihi, g.EvrakKayitTarihi AS zaman,
                 g.gEvrakNo, g.gEvrakTarihi::date AS gEvrakTarihi, g.gYer, g.gEvrakKonusu, g.gEvrakKonusu_Ex, g.ekleyenKullaniciID, g.eiptal
          FROM dbo.GelenEvrak g) GelenEvrak
    WHERE %s ORDER BY GelenEvrak.zaman DESC, GelenEvrak.geEvrakID DESC LIMIT 500$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakSys(SCondom varchar, usrid integer DEFAULT NULL)
RETURNS TABLE(giEvrakID integer, "Evrak No" integer, "Evrak Tarihi" varchar, "Kayıt Tarihi" varchar, "Gönderildiği Yer" varchar,
  "Konusu" varchar, "Birim" varchar, "Kayıt Yapan" varchar, "Durum" varchar)
LANGUAGE plpgsql STABLE SET datestyle = 'ISO, DMY' AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT GidenEvrak.giEvrakID, GidenEvrak.gEvrakNo, dbo.rsTrh(GidenEvrak.gEvrakTarihi), dbo.rsTrh(GidenEvrak.EvrakKayitTarihi),
           coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = GidenEvrak.giEvrakID), '')::varchar,
           (CASE WHEN GidenEvrak.gEvrakKonusu_Ex <> '' THEN GidenEvrak.gEvrakKonusu_Ex ELSE GidenEvrak.gEvrakKonusu END)::varchar,
           dbo.rsSube(GidenEvrak.sube_ID), dbo.usrBlg(GidenEvrak.ekleyenKullaniciID),
           (CASE WHEN GidenEvrak.eiptal <> 0 THEN 'İptal' WHEN GidenEvrak.ebitti = 1 THEN 'Onaylı' ELSE 'Hazırlanıyor' END)::varchar
    FROM dbo.GidenEvrak GidenEvrak
    WHERE %s ORDER BY GidenEvrak.EvrakKayitTarihi DESC, GidenEvrak.giEvrakID DESC LIMIT 500$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
