-- Drafts, quick and detailed search, search in attachments, and the common document actions: share, lock,
-- e-mail, notes, related documents, copy, cancel, movement history, barcode labels.
-- Document types (rc_type, gxType, eturu) as everywhere: 0 GelenEvrak, 1 a_GelenEvrak, 2 a_GidenEvrak, 3 GidenEvrak;
-- drafts are files of rc_type 4. Movement log tables (HareketTabloId): 1 GidenEvrak, 2 GelenEvrak, 3 TaslakEvrak,
-- 4 Users, 12 a_GidenEvrak, 13 a_GelenEvrak, 18 the movement log itself.
SET search_path = dbo, public;

-- Columns the share, lock and e-mail pages need and the tables lack.
ALTER TABLE dbo.EvrakPaylas ADD COLUMN IF NOT EXISTS toxDate timestamp;         -- shared until
ALTER TABLE dbo.EvrakPaylas ADD COLUMN IF NOT EXISTS okunmaTarihi timestamp;    -- first opened
ALTER TABLE dbo.EvrakPaylas ADD COLUMN IF NOT EXISTS rclockId integer;          -- share given with a lock
ALTER TABLE dbo.SmsEmail2 ADD COLUMN IF NOT EXISTS cnfId integer;               -- mail settings used
ALTER TABLE dbo.SmsEmail2 ADD COLUMN IF NOT EXISTS emlAdres varchar(250);       -- receiver's address
ALTER TABLE dbo.SmsEmail2 ADD COLUMN IF NOT EXISTS recdisable boolean NOT NULL DEFAULT false;

-- ---------- helpers ----------

-- One document of any type: number, registration date, subject, unit, folder, registering user, destination.
CREATE OR REPLACE FUNCTION dbo.gxBilgi(rc integer, gid integer)
RETURNS TABLE(evrakno varchar, evraktarihi timestamp, konu varchar, sube_ID integer, konuID integer, ekleyen integer,
  gYer varchar, sbno varchar, eiptal smallint, gEvrakTarihi timestamp) LANGUAGE sql STABLE AS $$
  SELECT coalesce(g.EvrakKayitNo::varchar, ''), g.EvrakKayitTarihi,
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.sube_ID, g.konuID, g.ekleyenKullaniciID, g.gYer, g.sbno, g.eiptal, g.gEvrakTarihi
  FROM dbo.GelenEvrak g WHERE rc = 0 AND g.geEvrakID = gid
  UNION ALL
  SELECT coalesce(g.EvrakKayitNo::varchar, ''), g.EvrakKayitTarihi,
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.sube_ID, g.konuID, g.ekleyenKullaniciID, g.gYer, g.sbno, g.eiptal, g.gEvrakTarihi
  FROM dbo.a_GelenEvrak g WHERE rc = 1 AND g.geEvrakID = gid
  UNION ALL
  SELECT coalesce(g.gEvrakNo::varchar, ''), g.EvrakKayitTarihi,
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.sube_ID, g.konuID, g.ekleyenKullaniciID,
         coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.a_Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar,
         g.sbno, g.eiptal, g.gEvrakTarihi
  FROM dbo.a_GidenEvrak g WHERE rc = 2 AND g.giEvrakID = gid
  UNION ALL
  SELECT coalesce(g.gEvrakNo::varchar, ''), g.EvrakKayitTarihi,
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.sube_ID, g.konuID, g.ekleyenKullaniciID,
         coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar,
         g.sbno, g.eiptal, g.gEvrakTarihi
  FROM dbo.GidenEvrak g WHERE rc = 3 AND g.giEvrakID = gid;
$$;

-- Movement log table of a document type.
CREATE OR REPLACE FUNCTION dbo.gxHrkTablo(rc integer) RETURNS smallint LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE rc WHEN 0 THEN 2 WHEN 1 THEN 13 WHEN 2 THEN 12 WHEN 3 THEN 1 ELSE 3 END)::smallint;
$$;

-- Writes one movement of a record (tablo: HareketTabloId, tur: HareketTuru).
CREATE OR REPLACE FUNCTION dbo.gxHrk(tablo integer, tur integer, kayit integer, usr integer, acik varchar, ip varchar, xd xml DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.TabloHareketleri (HareketTabloId, HareketTuru, DetailID, subeID, HareketKullaniciID, aciklama, xmlDetay, userIP)
  VALUES (tablo, tur, kayit, (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = usr), usr, left(coalesce(acik, ''), 2000), xd,
          left(coalesce(ip, ''), 40));
$$;

-- ---------- drafts (taslak_evrak, taslak_evrak_yeni, taslak_evrak_paylas, taslak_evrak_pdetay) ----------
-- TaslakDrm: 0 open, 1 closed (became a letter), 2 cancelled. The list filter 0 shows the open drafts,
-- 1 the closed, 2 the cancelled; sTaslakEvrak2 lists the drafts others shared with the user.

CREATE OR REPLACE FUNCTION dbo.rcTaslakEvrak(usrID integer, TaslakDrm smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.TaslakEvrak t WHERE t.u_rid = $1 AND t.TaslakDrm = coalesce($2, 0);
$$;
CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak(usrID integer, TaslakDrm smallint DEFAULT 0, srec integer DEFAULT 0)
RETURNS TABLE(ekID integer, gEvrakKonusu varchar, gEvrakKonusu_Ex varchar, Aciklama varchar, EvrakKayitTarihi timestamp,
  EvrakKayitSaati varchar, TaslakDrm smallint, paylasim integer) LANGUAGE sql STABLE AS $$
  SELECT t.ekID, t.gEvrakKonusu, t.gEvrakKonusu_Ex, t.Aciklama, t.EvrakKayitTarihi, t.EvrakKayitSaati, t.TaslakDrm,
         (SELECT count(*)::integer FROM dbo.Taslak2User x WHERE x.ekID = t.ekID)
  FROM dbo.TaslakEvrak t WHERE t.u_rid = $1 AND t.TaslakDrm = coalesce($2, 0)
  ORDER BY t.ekID DESC OFFSET greatest(coalesce($3, 0), 0) LIMIT 20;
$$;

-- Drafts shared with the user (Okundu true: all of them, false: the ones not opened yet).
CREATE OR REPLACE FUNCTION dbo.rcTaslakEvrak2(usrID integer, Okundu boolean DEFAULT true) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.Taslak2User x JOIN dbo.TaslakEvrak t ON t.ekID = x.ekID
  WHERE x.u_rid = $1 AND t.TaslakDrm <> 2 AND (coalesce($2, true) OR NOT x.Okundu);
$$;
CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak2(usrID integer, Okundu boolean DEFAULT true, srec integer DEFAULT 0)
RETURNS TABLE(ekID integer, gEvrakKonusu varchar, gEvrakKonusu_Ex varchar, Aciklama varchar, EvrakKayitTarihi timestamp,
  PaylasanUsr varchar, usrEdt boolean, Okundu boolean) LANGUAGE sql STABLE AS $$
  SELECT t.ekID, t.gEvrakKonusu, t.gEvrakKonusu_Ex, t.Aciklama, x.insDate, dbo.usrBlg(x.PaylasanUsr), x.usrEdt, x.Okundu
  FROM dbo.Taslak2User x JOIN dbo.TaslakEvrak t ON t.ekID = x.ekID
  WHERE x.u_rid = $1 AND t.TaslakDrm <> 2 AND (coalesce($2, true) OR NOT x.Okundu)
  ORDER BY x.insDate DESC, t.ekID DESC OFFSET greatest(coalesce($3, 0), 0) LIMIT 20;
$$;

-- New draft: ekID is the number reserved with getRef_gxDosyaEkleri; masterID the draft it was copied from.
CREATE OR REPLACE FUNCTION dbo.iTaslakEvrak(ekID integer, dosyaBoyut integer, dosyaAdiMD5 varchar, gEvrakKonusu varchar, konuID integer,
  Aciklama varchar, insUsrID integer, masterID integer DEFAULT -1, userIP varchar DEFAULT '', gEvrakKonusu_Ex varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  INSERT INTO dbo.TaslakEvrak (ekID, masterID, u_rid, gEvrakKonusu, gEvrakKonusu_Ex, konuID, Aciklama, dosyaAdiMD5, dosyaBoyut, TaslakDrm, insUsrID)
  VALUES ($1, CASE WHEN coalesce($8, -1) > 0 THEN $8 END, $7, coalesce($4, ''), coalesce($10, ''), nullif($5, 0), coalesce($6, ''),
          coalesce($3, ''), coalesce($2, 0), 0, $7);
  PERFORM dbo.gxHrk(3, 1, $1, $7, 'Taslak evrak kaydı', $9);
END $$;

CREATE OR REPLACE FUNCTION dbo.uTaslakEvrak(ekID integer, dosyaBoyut integer, gEvrakKonusu varchar, konuID integer, Aciklama varchar,
  insUsrID integer, userIP varchar DEFAULT '', gEvrakKonusu_Ex varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.TaslakEvrak t SET dosyaBoyut = coalesce($2, 0), gEvrakKonusu = coalesce($3, ''), konuID = nullif($4, 0),
    Aciklama = coalesce($5, ''), gEvrakKonusu_Ex = coalesce($8, ''), insUsrID = $6
  WHERE t.ekID = $1 AND t.TaslakDrm = 0
    AND (t.u_rid = $6 OR EXISTS (SELECT 1 FROM dbo.Taslak2User x WHERE x.ekID = $1 AND x.u_rid = $6 AND x.usrEdt));
  IF NOT FOUND THEN RAISE EXCEPTION 'Taslak evrak düzeltilemez: %', $1; END IF;
  PERFORM dbo.gxHrk(3, 2, $1, $6, 'Taslak evrak düzeltme', $7);
END $$;

-- The draft as the editor reads it; opening a shared draft marks it read.
CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak4(ekID integer)
RETURNS TABLE(dosyaAdiMD5 varchar, gEvrakKonusu varchar, konuID varchar, Aciklama varchar, EvrakKayitTarihi timestamp,
  EvrakKayitSaati varchar, ekleyenKullaniciID integer, TaslakDrm smallint, masterID integer, gEvrakKonusu_Ex varchar)
LANGUAGE sql STABLE AS $$
  SELECT t.dosyaAdiMD5, t.gEvrakKonusu, coalesce(t.konuID, 0)::varchar, t.Aciklama, t.EvrakKayitTarihi, t.EvrakKayitSaati, t.u_rid,
         t.TaslakDrm, t.masterID, t.gEvrakKonusu_Ex
  FROM dbo.TaslakEvrak t WHERE t.ekID = $1;
$$;

-- Edit right of a user the draft is shared with (read marks the share as read); no row when not shared.
CREATE OR REPLACE FUNCTION dbo.sTaslak2User(u_rid integer, ekID integer) RETURNS TABLE(usrEdt boolean) LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.Taslak2User x SET Okundu = true WHERE x.u_rid = $1 AND x.ekID = $2 AND NOT x.Okundu;
  RETURN QUERY SELECT x.usrEdt FROM dbo.Taslak2User x WHERE x.u_rid = $1 AND x.ekID = $2;
END $$;

CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak7(ekID integer) RETURNS TABLE(gEvrakKonusu varchar, Aciklama varchar, TaslakDrm varchar)
LANGUAGE sql STABLE AS $$
  SELECT (CASE WHEN t.gEvrakKonusu_Ex <> '' THEN t.gEvrakKonusu_Ex ELSE t.gEvrakKonusu END)::varchar, t.Aciklama, t.TaslakDrm::varchar
  FROM dbo.TaslakEvrak t WHERE t.ekID = $1;
$$;

-- Share a draft; one user at most holds the edit right, so giving it moves it.
CREATE OR REPLACE FUNCTION dbo.iTaslak2User(u_rid integer, PaylasanUsr integer, ekID integer, usrEdt boolean DEFAULT false)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TaslakEvrak t WHERE t.ekID = $3 AND t.TaslakDrm = 0) THEN
    RAISE EXCEPTION 'Taslak evrak paylaşılamaz: %', $3;
  END IF;
  IF $1 = (SELECT t.u_rid FROM dbo.TaslakEvrak t WHERE t.ekID = $3) THEN RETURN; END IF;
  IF coalesce($4, false) THEN UPDATE dbo.Taslak2User x SET usrEdt = false WHERE x.ekID = $3 AND x.u_rid <> $1; END IF;
  INSERT INTO dbo.Taslak2User AS x (ekID, u_rid, PaylasanUsr, usrEdt) VALUES ($3, $1, $2, coalesce($4, false))
  ON CONFLICT (ekID, u_rid) DO UPDATE SET usrEdt = EXCLUDED.usrEdt, PaylasanUsr = EXCLUDED.PaylasanUsr;
  PERFORM dbo.gxHrk(3, 5, $3, $2, 'Taslak paylaşım: ' || dbo.usrBlg($1) || CASE WHEN coalesce($4, false) THEN ' (düzeltme yetkili)' ELSE '' END, '');
END $$;

-- Users the draft is shared with (the info page).
CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak3(ekID integer)
RETURNS TABLE(u_rid integer, usrblg varchar, PaylasanUsr varchar, usrEdt boolean, Okundu boolean, insDate timestamp) LANGUAGE sql STABLE AS $$
  SELECT x.u_rid, dbo.usrBlg(x.u_rid), dbo.usrBlg(x.PaylasanUsr), x.usrEdt, x.Okundu, x.insDate
  FROM dbo.Taslak2User x WHERE x.ekID = $1 ORDER BY x.insDate;
$$;

CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak5(ekID integer) RETURNS TABLE(EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, usrblg varchar)
LANGUAGE sql STABLE AS $$
  SELECT t.EvrakKayitTarihi, t.EvrakKayitSaati, dbo.usrBlg(t.u_rid) FROM dbo.TaslakEvrak t WHERE t.ekID = $1;
$$;

-- Active users of a branch (and of its units) to share a draft with: the same columns as sEvrakOnaycilar.
CREATE OR REPLACE FUNCTION dbo.sUsers9(sbid integer) RETURNS TABLE(urid varchar, namesurname varchar, usr2 integer) LANGUAGE sql STABLE AS $$
  SELECT u.urid::varchar, (u.namesurname || CASE WHEN u.title <> '' THEN ' - ' || u.title ELSE '' END)::varchar, 0
  FROM dbo.Users u
  WHERE u.useron AND NOT u.silindi AND (u.sb_ID = $1
        OR EXISTS (SELECT 1 FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id
                   WHERE d.u_rid = u.urid AND (t.id = $1 OR t.parentId = $1)))
  ORDER BY u.namesurname;
$$;

-- "name, title" of a user (GetValues as a scalar function).
CREATE OR REPLACE FUNCTION dbo.getUserNameTitle2(urid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT dbo.usrBlg($1);
$$;

-- Internal message to the author of a draft (msg_yeni uses the same three).
CREATE OR REPLACE FUNCTION dbo.getRef_usrmsg() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.usrmsg', 'msgid'))::integer;
$$;
CREATE OR REPLACE FUNCTION dbo.iusrmsg(msgID integer, baslik varchar, detay varchar, ekleneUsrID integer, yanitID integer DEFAULT NULL,
  cmd_tp integer DEFAULT 0) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  INSERT INTO dbo.usrmsg (msgID, baslik, detay, ekleneUsrID, yanitID, cmd_tp) VALUES ($1, left(coalesce($2, ''), 500), coalesce($3, ''), $4, $5, coalesce($6, 0));
  RETURN $1;
END $$;
CREATE OR REPLACE FUNCTION dbo.imsg2usr(msgID integer, usrID integer) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.msg2usr (msgID, usrID) VALUES ($1, $2);
$$;

-- ---------- detailed search (evrakara_gelen, evrakara_giden) ----------
-- The WHERE text built by the page (procedures.md D3/D10) is appended as it is. Incoming: GelenEvrak (a_GelenEvrak)
-- by its own name; isHavale ("my forwarded documents") keeps the documents forwarded to the user; list_only users
-- keep only what they may see. Outgoing: one row per document with its first destination (Giden2Sube, gisbID);
-- the user-type-5 variants (without 2) also join the approvers (gi2usr2onay2) the text names.

-- The page's "<date column> BETWEEN 'first day' AND 'last day'" compares the column's day, so the last day is part of the range.
CREATE OR REPLACE FUNCTION dbo.gunAraligi(SCondom text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT regexp_replace(coalesce(nullif(trim(SCondom), ''), '1 = 1'), '\m(EvrakKayitTarihi|gEvrakTarihi)\s+BETWEEN\M', '\1::date BETWEEN', 'gi');
$$;

CREATE OR REPLACE FUNCTION dbo.geAra(SCondom text, arsiv boolean, usrid integer, list_only boolean, isHavale boolean)
RETURNS TABLE(geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gYer varchar, gEvrakKonusu varchar,
  gEvrakNo varchar, gEvrakTarihi timestamp, pin smallint) LANGUAGE plpgsql STABLE AS $$
DECLARE t text := CASE WHEN arsiv THEN 'a_GelenEvrak' ELSE 'GelenEvrak' END;
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT %1$s.geEvrakID, %1$s.EvrakKayitNo, %1$s.EvrakKayitTarihi, %1$s.gYer,
           (CASE WHEN %1$s.gEvrakKonusu_Ex <> '' THEN %1$s.gEvrakKonusu_Ex ELSE %1$s.gEvrakKonusu END)::varchar,
           %1$s.gEvrakNo, %1$s.gEvrakTarihi, dbo.gxPin($4, %1$s.geEvrakID, $1)
    FROM dbo.%1$s
    WHERE (NOT $2 OR dbo.geGorebilir(%1$s.geEvrakID, $1, $5))
      AND (NOT $3 OR EXISTS (SELECT 1 FROM dbo.geHavaleUsr h WHERE h.geEvrakID = %1$s.geEvrakID AND h.HavaleUsr AND NOT h.iptal
                             AND h.otp = 2 AND h.havaleID = $1))
      AND (%2$s)
    ORDER BY %1$s.EvrakKayitTarihi DESC, %1$s.geEvrakID DESC$q$, t, dbo.gunAraligi(SCondom))
  USING usrid, coalesce(list_only, false), coalesce(isHavale, false), CASE WHEN arsiv THEN 1 ELSE 0 END, arsiv;
END $$;

-- Count (and log the search in arama_hareket: form 1 live, 2 archive).
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrakAra(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false, isHavale boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  INSERT INTO dbo.arama_hareket (formid, usrid, SCondom, formdata, userIP) VALUES (1, $2, $1, $4, left(coalesce($3, ''), 40));
  RETURN (SELECT count(*) FROM dbo.geAra($1, false, $2, $6, $7));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrakAra_a(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false, isHavale boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  INSERT INTO dbo.arama_hareket (formid, usrid, SCondom, formdata, userIP) VALUES (2, $2, $1, $4, left(coalesce($3, ''), 40));
  RETURN (SELECT count(*) FROM dbo.geAra($1, true, $2, $6, $7));
END $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakAra(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false,
  isHavale boolean DEFAULT false)
RETURNS TABLE(geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gYer varchar, gEvrakKonusu varchar,
  gEvrakNo varchar, gEvrakTarihi timestamp, pin smallint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.geAra($1, false, $3, $4, $5) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakAra_a(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false,
  isHavale boolean DEFAULT false)
RETURNS TABLE(geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gYer varchar, gEvrakKonusu varchar,
  gEvrakNo varchar, gEvrakTarihi timestamp, pin smallint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.geAra($1, true, $3, $4, $5) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20;
$$;
-- Report: Referans No, Evrak Kayıt No, Evrak Kayıt Tarihi, Geldiği Yer, Evrak Konusu.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakAraRep(SCondom varchar, isHavale boolean DEFAULT false, usrid integer DEFAULT NULL)
RETURNS TABLE(geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi varchar, gYer varchar, gEvrakKonusu varchar) LANGUAGE sql STABLE AS $$
  SELECT a.geEvrakID, a.EvrakKayitNo, to_char(a.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, a.gYer, a.gEvrakKonusu
  FROM dbo.geAra($1, false, $3, false, $2) a;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakAra_aRep(SCondom varchar, isHavale boolean DEFAULT false, usrid integer DEFAULT NULL)
RETURNS TABLE(geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi varchar, gYer varchar, gEvrakKonusu varchar) LANGUAGE sql STABLE AS $$
  SELECT a.geEvrakID, a.EvrakKayitNo, to_char(a.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, a.gYer, a.gEvrakKonusu
  FROM dbo.geAra($1, true, $3, false, $2) a;
$$;

CREATE OR REPLACE FUNCTION dbo.giAra(SCondom text, arsiv boolean, onaycilar boolean, usrid integer, list_only boolean)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gisbID integer, gYer varchar, gEvrakKonusu varchar,
  pin smallint) LANGUAGE plpgsql STABLE AS $$
DECLARE p text := CASE WHEN arsiv THEN 'a_' ELSE '' END;
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT DISTINCT ON (%1$sGidenEvrak.EvrakKayitTarihi, %1$sGidenEvrak.giEvrakID)
           %1$sGidenEvrak.giEvrakID, %1$sGidenEvrak.gEvrakNo, %1$sGidenEvrak.EvrakKayitTarihi, %1$sGiden2Sube.gisbID,
           coalesce(%1$sGiden2Sube.gYer, '')::varchar,
           (CASE WHEN %1$sGidenEvrak.gEvrakKonusu_Ex <> '' THEN %1$sGidenEvrak.gEvrakKonusu_Ex ELSE %1$sGidenEvrak.gEvrakKonusu END)::varchar,
           dbo.gxPin($3, %1$sGidenEvrak.giEvrakID, $1)
    FROM dbo.%1$sGidenEvrak
    LEFT JOIN dbo.%1$sGiden2Sube ON %1$sGiden2Sube.giEvrakID = %1$sGidenEvrak.giEvrakID
    %2$s
    WHERE (NOT $2 OR dbo.giGorebilir(%1$sGidenEvrak.giEvrakID, $1, $4))
      AND (%3$s)
    ORDER BY %1$sGidenEvrak.EvrakKayitTarihi DESC, %1$sGidenEvrak.giEvrakID DESC, %1$sGiden2Sube.gisbID$q$,
    p, CASE WHEN onaycilar THEN format('LEFT JOIN dbo.%1$sgi2usr2onay2 ON %1$sgi2usr2onay2.giEvrakID = %1$sGidenEvrak.giEvrakID', p) ELSE '' END,
    dbo.gunAraligi(SCondom))
  USING usrid, coalesce(list_only, false), CASE WHEN arsiv THEN 2 ELSE 3 END, arsiv;
END $$;

CREATE OR REPLACE FUNCTION dbo.giAraLog(formid integer, SCondom varchar, usrid integer, userIP varchar, formdata xml) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.arama_hareket (formid, usrid, SCondom, formdata, userIP) VALUES ($1, $3, $2, $5, left(coalesce($4, ''), 40));
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakAra(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN PERFORM dbo.giAraLog(5, $1, $2, $3, $4); RETURN (SELECT count(*) FROM dbo.giAra($1, false, true, $2, $6)); END $$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakAra_a(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN PERFORM dbo.giAraLog(6, $1, $2, $3, $4); RETURN (SELECT count(*) FROM dbo.giAra($1, true, true, $2, $6)); END $$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakAra2(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN PERFORM dbo.giAraLog(5, $1, $2, $3, $4); RETURN (SELECT count(*) FROM dbo.giAra($1, false, false, $2, $6)); END $$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakAra2_a(SCondom varchar, usrid integer, userIP varchar DEFAULT '', formdata xml DEFAULT NULL,
  itemval varchar DEFAULT NULL, list_only boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN PERFORM dbo.giAraLog(6, $1, $2, $3, $4); RETURN (SELECT count(*) FROM dbo.giAra($1, true, false, $2, $6)); END $$;

CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gisbID integer, gYer varchar, gEvrakKonusu varchar, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAra($1, false, true, $3, $4) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra_a(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gisbID integer, gYer varchar, gEvrakKonusu varchar, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAra($1, true, true, $3, $4) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra2(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gisbID integer, gYer varchar, gEvrakKonusu varchar, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAra($1, false, false, $3, $4) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra2_a(SCondom varchar, srec integer DEFAULT 0, usrid integer DEFAULT NULL, list_only boolean DEFAULT false)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gisbID integer, gYer varchar, gEvrakKonusu varchar, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAra($1, true, false, $3, $4) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;

-- Reports: Referans No, Evrak Kayıt No, Evrak Kayıt Tarihi, (hidden), Gittiği Yer, Evrak Konusu.
CREATE OR REPLACE FUNCTION dbo.giAraRep(SCondom text, arsiv boolean, onaycilar boolean)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi varchar, gisbID integer, gYer varchar, gEvrakKonusu varchar)
LANGUAGE sql STABLE AS $$
  SELECT a.giEvrakID, a.gEvrakNo, to_char(a.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, a.gisbID, a.gYer, a.gEvrakKonusu
  FROM dbo.giAra($1, $2, $3, NULL, false) a;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAraRep(SCondom varchar)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi varchar, gisbID integer, gYer varchar, gEvrakKonusu varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAraRep($1, false, true); $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra_aRep(SCondom varchar)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi varchar, gisbID integer, gYer varchar, gEvrakKonusu varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAraRep($1, true, true); $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra2Rep(SCondom varchar)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi varchar, gisbID integer, gYer varchar, gEvrakKonusu varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAraRep($1, false, false); $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakAra2_aRep(SCondom varchar)
RETURNS TABLE(giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi varchar, gisbID integer, gYer varchar, gEvrakKonusu varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giAraRep($1, true, false); $$;

-- Saved search forms (templates) of a user, per form (1/2 incoming, 3/4 incoming files, 5/6 outgoing, 7/8 outgoing files).
CREATE OR REPLACE FUNCTION dbo.sarama_sablonlari(usrid integer, formid integer) RETURNS TABLE(rcid integer, formcomment varchar)
LANGUAGE sql STABLE AS $$
  SELECT s.rcid, s.formcomment FROM dbo.arama_sablonlari s WHERE s.usrid = $1 AND s.formid = $2 ORDER BY s.formcomment;
$$;
CREATE OR REPLACE FUNCTION dbo.sarama_sablonlari2(rcid integer, usrid integer, formid integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT s.formdata::text FROM dbo.arama_sablonlari s WHERE s.rcid = $1 AND s.usrid = $2 AND s.formid = $3;
$$;
-- 0 no form data, -2 a template of that name exists, else the template id.
CREATE OR REPLACE FUNCTION dbo.iarama_sablonlari(usrid integer, formid integer, formcomment varchar, formdata xml DEFAULT NULL, rcid integer DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF $4 IS NULL THEN RETURN 0; END IF;
  IF coalesce(trim($3), '') = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.arama_sablonlari s WHERE s.usrid = $1 AND s.formid = $2 AND lower(s.formcomment) = lower(trim($3))) THEN RETURN -2; END IF;
  INSERT INTO dbo.arama_sablonlari (usrid, formid, formcomment, formdata) VALUES ($1, $2, left(trim($3), 500), $4) RETURNING arama_sablonlari.rcid INTO r;
  RETURN r;
END $$;
CREATE OR REPLACE FUNCTION dbo.uarama_sablonlari(rcid integer, usrid integer, formid integer, formcomment varchar, formdata xml DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF $5 IS NULL THEN RETURN 0; END IF;
  IF coalesce(trim($4), '') = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.arama_sablonlari s WHERE s.usrid = $2 AND s.formid = $3 AND s.rcid <> $1 AND lower(s.formcomment) = lower(trim($4))) THEN RETURN -2; END IF;
  UPDATE dbo.arama_sablonlari s SET formcomment = left(trim($4), 500), formdata = $5, insdate = now() WHERE s.rcid = $1 AND s.usrid = $2 AND s.formid = $3;
  IF NOT FOUND THEN RETURN 0; END IF;
  RETURN $1;
END $$;
CREATE OR REPLACE FUNCTION dbo.darama_sablonlari(rcid integer, usrid integer, formid integer) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.arama_sablonlari s WHERE s.rcid = $1 AND s.usrid = $2 AND s.formid = $3;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- Id of a user by user name, -1 when none.
CREATE OR REPLACE FUNCTION dbo.getUserID(LoginName varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT u.urid FROM dbo.Users u WHERE lower(u.username) = lower(trim($1)) AND NOT u.silindi), -1);
$$;

-- 1 when the folder is an "other" folder (a search in it takes its name, not its id).
CREATE OR REPLACE FUNCTION dbo.cKlasorlerIsDiger(id integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN k.isDiger THEN 1 ELSE 0 END FROM dbo.Klasorler k WHERE k.id = $1), -1);
$$;

-- Number of approval steps the user holds as approver (0: not an approver).
CREATE OR REPLACE FUNCTION dbo.cOnaycimi(usrId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT (SELECT count(*) FROM dbo.gi2usr2onay2 o WHERE o.usr_id = $1)::integer
       + (SELECT count(*) FROM dbo.User2A a WHERE a.toUserID = $1)::integer;
$$;

-- ---------- search in attachments (evrakara_gelen_dosya, evrakara_giden_dosya) ----------
-- armKnm 0/1: every word of aranan in the file's index text (gxDosyaEkleri.index_val, index_tbl), 10: the whole
-- phrase there, 2/3: every word in the file name or description. knids: a folder id (iknids) or a subject pattern.
-- Incoming evrTuru: 1 the unit's documents (unit 0: the ones the user registered), 2 forwarded to the user,
-- 3 shared with the user, 4 forwarded to the unit. Outgoing evrTuru: 1 the unit's, 2 shared with the user,
-- 3 registered by the user. tarihTur 0 registration date, 1 document date.

CREATE OR REPLACE FUNCTION dbo.dosyaMetinUyar(ekID integer, rc integer, fIndex text, fAd varchar, fAcik varchar, aranan varchar, armKnm integer)
RETURNS boolean LANGUAGE plpgsql STABLE AS $$
DECLARE m text; w text;
BEGIN
  IF coalesce(trim(aranan), '') = '' THEN RETURN true; END IF;
  IF armKnm IN (2, 3) THEN m := coalesce(fAd, '') || ' ' || coalesce(fAcik, '');
  ELSE m := coalesce(fIndex, '') || ' ' || coalesce((SELECT string_agg(i.index_val, ' ') FROM dbo.index_tbl i WHERE i.ekID = dosyaMetinUyar.ekID
                                                     AND i.rc_type = rc), '');
  END IF;
  IF armKnm = 10 THEN RETURN strpos(lower(m), lower(trim(aranan))) > 0; END IF;
  FOREACH w IN ARRAY regexp_split_to_array(trim(aranan), '\s+') LOOP
    IF strpos(lower(m), lower(w)) = 0 THEN RETURN false; END IF;
  END LOOP;
  RETURN true;
END $$;

CREATE OR REPLACE FUNCTION dbo.geDosyaAra(arsiv boolean, sbID integer, bsl timestamp, bts timestamp, usrID integer, evrTuru smallint,
  aranan varchar, knids varchar, iknids boolean, armKnm smallint, list_only boolean, tarihTur smallint, pKayitNo varchar,
  gEvrakNo varchar, DosyaEvrakKayitNo varchar, gEvrakGrubu integer, konu_ex varchar)
RETURNS TABLE(ekID integer, geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE plpgsql STABLE AS $$
DECLARE rc integer := CASE WHEN arsiv THEN 1 ELSE 0 END;
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT f.ekID, g.geEvrakID, g.EvrakKayitNo, g.EvrakKayitTarihi,
           (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
           f.dosyaAdi, f.dosyaAciklama, f.dosyaBoyut
    FROM dbo.%s g JOIN dbo.gxDosyaEkleri f ON f.gxEvrakID = g.geEvrakID AND f.rc_type = $1 AND NOT f.silindi
    WHERE g.eiptal = 0
      AND CASE $6
            WHEN 2 THEN EXISTS (SELECT 1 FROM dbo.geHavaleUsr h WHERE h.geEvrakID = g.geEvrakID AND h.HavaleUsr AND NOT h.iptal AND h.havaleID = $5)
            WHEN 3 THEN EXISTS (SELECT 1 FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = g.geEvrakID AND p.rc_type = $1 AND p.u_rid = $5
                                AND (p.toxDate IS NULL OR p.toxDate >= now()))
            WHEN 4 THEN EXISTS (SELECT 1 FROM dbo.geHavaleUsr h WHERE h.geEvrakID = g.geEvrakID AND NOT h.HavaleUsr AND NOT h.iptal AND h.havaleID = $2)
            ELSE CASE WHEN $2 = 0 THEN g.ekleyenKullaniciID = $5 ELSE g.sube_ID = $2 OR g.msube_ID = $2 END END
      AND ($3 IS NULL OR (CASE WHEN $12 = 1 THEN g.gEvrakTarihi ELSE g.EvrakKayitTarihi END) >= $3)
      AND ($4 IS NULL OR (CASE WHEN $12 = 1 THEN g.gEvrakTarihi ELSE g.EvrakKayitTarihi END) < $4 + interval '1 day')
      AND (coalesce($8, '') = '' OR CASE WHEN $9 THEN dbo.chkgxEvrakKlasor($1, g.geEvrakID, nullif($8, '')::integer) = 1
                                          ELSE g.gEvrakKonusu LIKE $8 END)
      AND (coalesce($17, '') = '' OR g.gEvrakKonusu_Ex ILIKE '%%' || $17 || '%%')
      AND (coalesce($13, '') = '' OR g.EvrakKayitNo::varchar = trim($13))
      AND (coalesce($14, '') = '' OR g.gEvrakNo ILIKE '%%' || trim($14) || '%%')
      AND (coalesce($15, '') = '' OR f.dosya_gEvrakNo ILIKE '%%' || trim($15) || '%%')
      AND (coalesce($16, -1) < 1 OR f.gEvrakGrubu = $16)
      AND (NOT $11 OR dbo.geGorebilir(g.geEvrakID, $5, $18))
      AND dbo.dosyaMetinUyar(f.ekID, $1, f.index_val, f.dosyaAdi, f.dosyaAciklama, $7, $10)
    ORDER BY g.EvrakKayitTarihi DESC, g.geEvrakID DESC, f.ekID$q$, CASE WHEN arsiv THEN 'a_GelenEvrak' ELSE 'GelenEvrak' END)
  USING rc, sbID, bsl, bts, usrID, coalesce(evrTuru, 1), aranan, knids, coalesce(iknids, false), coalesce(armKnm, 0),
        coalesce(list_only, false), coalesce(tarihTur, 0), pKayitNo, gEvrakNo, DosyaEvrakKayitNo, gEvrakGrubu, konu_ex, arsiv;
END $$;

CREATE OR REPLACE FUNCTION dbo.rcGelenEvrakDosyaAra(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 0, userIP varchar DEFAULT '', list_only boolean DEFAULT false, formdata xml DEFAULT NULL, konu_ex varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.giAraLog(3, coalesce($7, ''), $4, $11, $13);
  RETURN (SELECT count(*) FROM dbo.geDosyaAra(false, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, 0::smallint, '', '', '', -1, $14));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrakDosyaAra_a(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 1, userIP varchar DEFAULT '', list_only boolean DEFAULT false, formdata xml DEFAULT NULL, konu_ex varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.giAraLog(4, coalesce($7, ''), $4, $11, $13);
  RETURN (SELECT count(*) FROM dbo.geDosyaAra(true, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, 0::smallint, '', '', '', -1, $14));
END $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakDosyaAra(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 0, srec integer DEFAULT 0, list_only boolean DEFAULT false, tarihTur smallint DEFAULT 0, EvrakKayitNo varchar DEFAULT '',
  gEvrakNo varchar DEFAULT '', DosyaEvrakKayitNo varchar DEFAULT '', gEvrakGrubu integer DEFAULT -1, konu_ex varchar DEFAULT '')
RETURNS TABLE(ekID integer, geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.geDosyaAra(false, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, $13, $14, $15, $16, $17, $18)
  OFFSET greatest(coalesce($11, 0), 0) LIMIT 20;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakDosyaAra_a(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 1, srec integer DEFAULT 0, list_only boolean DEFAULT false, tarihTur smallint DEFAULT 0, EvrakKayitNo varchar DEFAULT '',
  gEvrakNo varchar DEFAULT '', DosyaEvrakKayitNo varchar DEFAULT '', gEvrakGrubu integer DEFAULT -1, konu_ex varchar DEFAULT '')
RETURNS TABLE(ekID integer, geEvrakID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.geDosyaAra(true, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, $13, $14, $15, $16, $17, $18)
  OFFSET greatest(coalesce($11, 0), 0) LIMIT 20;
$$;

CREATE OR REPLACE FUNCTION dbo.giDosyaAra(arsiv boolean, sbID integer, bsl timestamp, bts timestamp, usrID integer, evrTuru smallint,
  aranan varchar, knids varchar, iknids boolean, armKnm smallint, list_only boolean, tarihTur smallint, EvrakKayitNo integer, konu_ex varchar)
RETURNS TABLE(ekID integer, giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE plpgsql STABLE AS $$
DECLARE rc integer := CASE WHEN arsiv THEN 2 ELSE 3 END;
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT f.ekID, g.giEvrakID, g.gEvrakNo, g.EvrakKayitTarihi,
           (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
           f.dosyaAdi, f.dosyaAciklama, f.dosyaBoyut
    FROM dbo.%s g JOIN dbo.gxDosyaEkleri f ON f.gxEvrakID = g.giEvrakID AND f.rc_type = $1 AND NOT f.silindi
    WHERE g.eiptal = 0
      AND CASE $6
            WHEN 2 THEN EXISTS (SELECT 1 FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = g.giEvrakID AND p.rc_type = $1 AND p.u_rid = $5
                                AND (p.toxDate IS NULL OR p.toxDate >= now()))
            WHEN 3 THEN g.ekleyenKullaniciID = $5
            ELSE CASE WHEN coalesce($2, 0) <= 0 THEN g.ekleyenKullaniciID = $5 ELSE g.sube_ID = $2 OR g.kayitbrm = $2 END END
      AND ($3 IS NULL OR (CASE WHEN $12 = 1 THEN g.gEvrakTarihi ELSE g.EvrakKayitTarihi END) >= $3)
      AND ($4 IS NULL OR (CASE WHEN $12 = 1 THEN g.gEvrakTarihi ELSE g.EvrakKayitTarihi END) < $4 + interval '1 day')
      AND (coalesce($8, '') = '' OR CASE WHEN $9 THEN dbo.chkgxEvrakKlasor($1, g.giEvrakID, nullif($8, '')::integer) = 1
                                          ELSE g.gEvrakKonusu LIKE $8 END)
      AND (coalesce($14, '') = '' OR g.gEvrakKonusu_Ex ILIKE '%%' || $14 || '%%')
      AND (coalesce($13, 0) <= 0 OR g.gEvrakNo = $13)
      AND (NOT $11 OR dbo.giGorebilir(g.giEvrakID, $5, $15))
      AND dbo.dosyaMetinUyar(f.ekID, $1, f.index_val, f.dosyaAdi, f.dosyaAciklama, $7, $10)
    ORDER BY g.EvrakKayitTarihi DESC, g.giEvrakID DESC, f.ekID$q$, CASE WHEN arsiv THEN 'a_GidenEvrak' ELSE 'GidenEvrak' END)
  USING rc, sbID, bsl, bts, usrID, coalesce(evrTuru, 1), aranan, knids, coalesce(iknids, false), coalesce(armKnm, 0),
        coalesce(list_only, false), coalesce(tarihTur, 0), EvrakKayitNo, konu_ex, arsiv;
END $$;

CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakDosyaAra(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 0, userIP varchar DEFAULT '', list_only boolean DEFAULT false, formdata xml DEFAULT NULL, konu_ex varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.giAraLog(7, coalesce($7, ''), $4, $11, $13);
  RETURN (SELECT count(*) FROM dbo.giDosyaAra(false, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, 0::smallint, NULL, $14));
END $$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrakDosyaAra_a(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 1, userIP varchar DEFAULT '', list_only boolean DEFAULT false, formdata xml DEFAULT NULL, konu_ex varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  PERFORM dbo.giAraLog(8, coalesce($7, ''), $4, $11, $13);
  RETURN (SELECT count(*) FROM dbo.giDosyaAra(true, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, 0::smallint, NULL, $14));
END $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakDosyaAra(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 0, srec integer DEFAULT 0, list_only boolean DEFAULT false, tarihTur smallint DEFAULT 0, EvrakKayitNo integer DEFAULT NULL,
  konu_ex varchar DEFAULT '')
RETURNS TABLE(ekID integer, giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giDosyaAra(false, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, $13, $14, $15) OFFSET greatest(coalesce($11, 0), 0) LIMIT 20;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakDosyaAra_a(sbID integer, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL, usrID integer DEFAULT NULL,
  usrTp integer DEFAULT NULL, evrTuru smallint DEFAULT 1, aranan varchar DEFAULT '', knids varchar DEFAULT '', iknids boolean DEFAULT false,
  armKnm smallint DEFAULT 1, srec integer DEFAULT 0, list_only boolean DEFAULT false, tarihTur smallint DEFAULT 0, EvrakKayitNo integer DEFAULT NULL,
  konu_ex varchar DEFAULT '')
RETURNS TABLE(ekID integer, giEvrakID integer, gEvrakNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  dosyaAdi varchar, dosyaAciklama varchar, dosyaBoyut bigint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giDosyaAra(true, $1, $2, $3, $4, $6, $7, $8, $9, $10, $12, $13, $14, $15) OFFSET greatest(coalesce($11, 0), 0) LIMIT 20;
$$;

-- File groups (document group of a file) for the search filter.
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleriGruplari() RETURNS TABLE(grpID integer, aciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT g.grpID, g.aciklama FROM dbo.gxDosyaEkleriGruplari g WHERE g.aciklama <> '' AND g.gxEvrakID IS NULL ORDER BY g.aciklama;
$$;

-- Index data of a document's files (gxevrak_index): file id, indexed text.
CREATE OR REPLACE FUNCTION dbo.sindex_tbl(rc_type integer, gxEvrakId integer) RETURNS TABLE(ekID varchar, index_val text) LANGUAGE sql STABLE AS $$
  SELECT coalesce(i.ekID, 0)::varchar, i.index_val FROM dbo.index_tbl i WHERE i.rc_type = $1 AND i.gxEvrakID = $2
  UNION ALL
  SELECT f.ekID::varchar, f.index_val FROM dbo.gxDosyaEkleri f WHERE f.rc_type = $1 AND f.gxEvrakID = $2 AND f.index_val IS NOT NULL
    AND NOT EXISTS (SELECT 1 FROM dbo.index_tbl i WHERE i.ekID = f.ekID AND i.rc_type = $1);
$$;

-- ---------- sharing (evrak_paylas, evrak_paylasim_liste; lock shares from kilitledigim_evraklar_kayit) ----------

-- The first opening of a share keeps its date.
CREATE OR REPLACE FUNCTION dbo.trgEvrakPaylasOkundu() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF NEW.okundu AND NOT OLD.okundu AND NEW.okunmaTarihi IS NULL THEN NEW.okunmaTarihi := now(); END IF;
  RETURN NEW;
END $$;
DROP TRIGGER IF EXISTS trgEvrakPaylasOkundu ON dbo.EvrakPaylas;
CREATE TRIGGER trgEvrakPaylasOkundu BEFORE UPDATE ON dbo.EvrakPaylas FOR EACH ROW EXECUTE FUNCTION dbo.trgEvrakPaylasOkundu();

-- Document header for the share page (GetValues as a function: the column names are the caller's).
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak2(gxEvrakID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu_Ex varchar, konuID integer, sbno varchar, tmpf1 integer) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo, g.gEvrakTarihi, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         coalesce(g.konuID, 0), g.sbno, g.EvrakKayitNo FROM dbo.GelenEvrak g WHERE g.geEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak2_a(gxEvrakID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu_Ex varchar, konuID integer, sbno varchar, tmpf1 integer) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo, g.gEvrakTarihi, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         coalesce(g.konuID, 0), g.sbno, g.EvrakKayitNo FROM dbo.a_GelenEvrak g WHERE g.geEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak5(gxEvrakID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu_Ex varchar, konuID integer, sbno varchar, onay_tip_id smallint) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo::varchar, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi),
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         coalesce(g.konuID, 0), g.sbno, g.onay_tip_id FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak5_a(gxEvrakID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu_Ex varchar, konuID integer, sbno varchar, onay_tip_id smallint) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo::varchar, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi),
         (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         coalesce(g.konuID, 0), g.sbno, g.onay_tip_id FROM dbo.a_GidenEvrak g WHERE g.giEvrakID = $1;
$$;

-- Share a document with one user until toxDate (rclockId: a share given with the sharer's lock).
-- 0 shared, the id of the existing share when already shared, -2 with oneself, -3 the sharer holds the document only
-- through somebody's lock, -1 no such document.
CREATE OR REPLACE FUNCTION dbo.iEvrakPaylas(u_rid integer, targetID integer, rc_type smallint, evrakID integer, userIP varchar DEFAULT '',
  toxDate timestamp DEFAULT NULL, rclockId integer DEFAULT NULL, grupId integer DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($3, $4)) OR NOT EXISTS (SELECT 1 FROM dbo.Users x WHERE x.urid = $2) THEN RETURN -1; END IF;
  IF $2 = $1 THEN RETURN -2; END IF;
  IF EXISTS (SELECT 1 FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = $4 AND p.rc_type = $3 AND p.u_rid = $1 AND p.rclockId IS NOT NULL) THEN RETURN -3; END IF;
  SELECT p.rid INTO r FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = $4 AND p.rc_type = $3 AND p.u_rid = $2 AND p.usrid = $1;
  IF r IS NOT NULL THEN RETURN r; END IF;
  INSERT INTO dbo.EvrakPaylas (gxEvrakID, rc_type, usrid, u_rid, grupId, toxDate, rclockId)
  VALUES ($4, $3, $1, $2, $8, $6, CASE WHEN coalesce($7, 0) > 0 THEN $7 END);
  IF coalesce($7, 0) > 0 THEN
    INSERT INTO dbo.LockedDocuments2Users (rclockId, usrid) SELECT $7, $2 WHERE EXISTS (SELECT 1 FROM dbo.LockedDocuments l WHERE l.rclockId = $7)
    ON CONFLICT DO NOTHING;
  END IF;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo($3), 5, $4, $1, 'Evrak paylaşımı: ' || dbo.usrBlg($2), $5);
  RETURN 0;
END $$;

-- Share with every member of a user group (the group id is kept on each share).
CREATE OR REPLACE FUNCTION dbo.iEvrakPaylasGroup(u_rid integer, targetID integer, rc_type smallint, evrakID integer, userIP varchar DEFAULT '',
  toxDate timestamp DEFAULT NULL, sbID integer DEFAULT NULL, rclockId integer DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE m integer; r integer; n integer := 0;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE g.groupId = $2) THEN RETURN -1; END IF;
  FOR m IN SELECT ug.usrId FROM dbo.User2UserGroups ug JOIN dbo.Users x ON x.urid = ug.usrId
           WHERE ug.grpId = $2 AND ug.usrId <> $1 AND x.useron AND NOT x.silindi ORDER BY ug.usrId LOOP
    r := dbo.iEvrakPaylas($1, m, $3, $4, $5, $6, $8, $2);
    IF r IN (-1, -3) THEN RETURN r; END IF;
    n := n + 1;
  END LOOP;
  RETURN CASE WHEN n = 0 THEN -2 ELSE 0 END;
END $$;

-- Remove one share the user made; remove the shares of one group.
CREATE OR REPLACE FUNCTION dbo.dEvrakPaylas(rid integer, u_rid integer, rc_type smallint DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
DECLARE p dbo.EvrakPaylas;
BEGIN
  DELETE FROM dbo.EvrakPaylas x WHERE x.rid = $1 AND x.usrid = $2 RETURNING * INTO p;
  IF p.rid IS NOT NULL THEN
    DELETE FROM dbo.LockedDocuments2Users l WHERE l.rclockId = p.rclockId AND l.usrid = p.u_rid;
    PERFORM dbo.gxHrk(dbo.gxHrkTablo(p.rc_type), 3, p.gxEvrakID, $2, 'Paylaşım kaldırıldı: ' || dbo.usrBlg(p.u_rid), $4);
  END IF;
END $$;
CREATE OR REPLACE FUNCTION dbo.dEvrakPaylasGrup(musrid integer, gxId integer, grpid integer, u_rid integer DEFAULT NULL, rc_type smallint DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS void LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  FOR r IN SELECT p.rid FROM dbo.EvrakPaylas p WHERE p.usrid = $1 AND p.gxEvrakID = $2 AND p.grupId = $3 AND ($5 IS NULL OR p.rc_type = $5) LOOP
    PERFORM dbo.dEvrakPaylas(r, $1, $5, $6);
  END LOOP;
END $$;

-- Shares of one document made by the user: rid, unit, user, date, first read, until, group (-1 none).
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylas(usrid integer, mrid integer, rc_type smallint)
RETURNS TABLE(rid integer, sube varchar, usrblg varchar, insDate varchar, okunmaTarihi timestamp, toxDate timestamp, grupId integer)
LANGUAGE sql STABLE AS $$
  SELECT p.rid, dbo.brmAd(x.sb_ID), dbo.usrBlg(p.u_rid), to_char(p.insDate, 'DD.MM.YYYY HH24:MI')::varchar, p.okunmaTarihi, p.toxDate,
         coalesce(p.grupId, -1)
  FROM dbo.EvrakPaylas p LEFT JOIN dbo.Users x ON x.urid = p.u_rid
  WHERE p.usrid = $1 AND p.gxEvrakID = $2 AND p.rc_type = $3
  ORDER BY coalesce(p.grupId, -1), p.rid;
$$;

-- Documents shared with the user (not expired). List 0 all, 1 the opened ones, 2 incoming, 3 outgoing.
CREATE OR REPLACE FUNCTION dbo.paylasimlarim(usrid integer, lst integer)
RETURNS TABLE(rid integer, konu varchar, evrak varchar, paylasan varchar, rc_type smallint, gxEvrakID integer, okundu boolean)
LANGUAGE sql STABLE AS $$
  SELECT p.rid, coalesce(b.konu, ''), (coalesce(b.evrakno, '') || ' - ' || coalesce(to_char(b.evraktarihi, 'DD.MM.YYYY'), ''))::varchar,
         (dbo.usrBlg(p.usrid) || ' - ' || to_char(p.insDate, 'DD.MM.YYYY HH24:MI'))::varchar, p.rc_type, p.gxEvrakID, p.okundu
  FROM dbo.EvrakPaylas p LEFT JOIN LATERAL dbo.gxBilgi(p.rc_type, p.gxEvrakID) b ON true
  WHERE p.u_rid = $1 AND (p.toxDate IS NULL OR p.toxDate >= now())
    AND CASE $2 WHEN 1 THEN p.okundu WHEN 2 THEN p.rc_type IN (0, 1) WHEN 3 THEN p.rc_type IN (2, 3) ELSE true END
  ORDER BY p.okundu, p.insDate DESC, p.rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylasDrp(usrid integer) RETURNS TABLE(deger integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT v.d, (v.ad || ' (' || (SELECT count(*) FROM dbo.paylasimlarim($1, v.d)) || ')')::varchar
  FROM (VALUES (0, 'Tüm Evraklar'), (1, 'Açılmış Evraklar'), (2, 'Gelen Evraklar'), (3, 'Giden Evraklar')) v(d, ad) ORDER BY v.d;
$$;
CREATE OR REPLACE FUNCTION dbo.rcEvrakPaylas0(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.paylasimlarim($1, 0); $$;
CREATE OR REPLACE FUNCTION dbo.rcEvrakPaylas1(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.paylasimlarim($1, 1); $$;
CREATE OR REPLACE FUNCTION dbo.rcEvrakPaylas2(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.paylasimlarim($1, 2); $$;
CREATE OR REPLACE FUNCTION dbo.rcEvrakPaylas3(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.paylasimlarim($1, 3); $$;
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylas0(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, konu varchar, evrak varchar, paylasan varchar, rc_type smallint, gxEvrakID integer, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.paylasimlarim($1, 0) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylas1(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, konu varchar, evrak varchar, paylasan varchar, rc_type smallint, gxEvrakID integer, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.paylasimlarim($1, 1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylas2(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, konu varchar, evrak varchar, paylasan varchar, rc_type smallint, gxEvrakID integer, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.paylasimlarim($1, 2) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sEvrakPaylas3(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, konu varchar, evrak varchar, paylasan varchar, rc_type smallint, gxEvrakID integer, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.paylasimlarim($1, 3) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;

-- ---------- locks (kilitledigim_evraklar_kayit, kilitledigim_evraklar) ----------

-- "lockId;explanation" of the user's lock on the document, "0;" when it is not locked, NULL when another user holds it.
CREATE OR REPLACE FUNCTION dbo.cLockedDocuments(usrid integer, gxEvrakID integer, rc_type smallint) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($3, $2)) THEN NULL
              WHEN l.rclockId IS NULL THEN '0;'
              WHEN l.usrid = $1 THEN l.rclockId || ';' || replace(l.aciklama, ';', ',')
         END::varchar
  FROM (SELECT 1) d LEFT JOIN LATERAL (SELECT * FROM dbo.LockedDocuments x WHERE x.gxEvrakID = $2 AND x.rc_type = $3
                                        AND (x.toxDate IS NULL OR x.toxDate >= now()) ORDER BY x.rclockId DESC LIMIT 1) l ON true;
$$;

-- Lock a document: the new lock id, -2 when it is locked already, -1 no such document.
CREATE OR REPLACE FUNCTION dbo.iLockedDocuments(rc_type smallint, gxEvrakID integer, usrid integer, aciklama varchar DEFAULT '', userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($1, $2)) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.LockedDocuments l WHERE l.gxEvrakID = $2 AND l.rc_type = $1 AND (l.toxDate IS NULL OR l.toxDate >= now())) THEN RETURN -2; END IF;
  INSERT INTO dbo.LockedDocuments (gxEvrakID, rc_type, usrid, aciklama) VALUES ($2, $1, $3, left(coalesce($4, ''), 1000)) RETURNING rclockId INTO r;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo($1), 6, $2, $3, 'Evrak kilitlendi: ' || coalesce($4, ''), $5);
  RETURN r;
END $$;

CREATE OR REPLACE FUNCTION dbo.uLockedDocuments(rcid integer, aciklama varchar, usrid integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE l dbo.LockedDocuments;
BEGIN
  UPDATE dbo.LockedDocuments x SET aciklama = left(coalesce($2, ''), 1000) WHERE x.rclockId = $1 AND x.usrid = $3 RETURNING * INTO l;
  IF l.rclockId IS NULL THEN RETURN -2; END IF;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(l.rc_type), 2, l.gxEvrakID, $3, 'Kilit açıklaması: ' || coalesce($2, ''), $4);
  RETURN 1;
END $$;

-- Release a lock with its shares: 1 released, 0 no such lock of the user.
CREATE OR REPLACE FUNCTION dbo.dLockedDocuments(rcid integer, usrid integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE l dbo.LockedDocuments;
BEGIN
  SELECT * INTO l FROM dbo.LockedDocuments x WHERE x.rclockId = $1 AND x.usrid = $2;
  IF l.rclockId IS NULL THEN RETURN 0; END IF;
  DELETE FROM dbo.EvrakPaylas p WHERE p.rclockId = $1;
  DELETE FROM dbo.LockedDocuments2Users x WHERE x.rclockId = $1;
  DELETE FROM dbo.LockedDocuments x WHERE x.rclockId = $1;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(l.rc_type), 6, l.gxEvrakID, $2, 'Evrak kilidi kaldırıldı', $3);
  RETURN 1;
END $$;

-- The user's locked documents of one type: lock id, document id, date, number, subject, destination/source.
CREATE OR REPLACE FUNCTION dbo.kilitlerim(usrid integer, rc integer)
RETURNS TABLE(rclockId integer, gxEvrakID integer, evraktarihi timestamp, evrakno varchar, konu varchar, gYer varchar) LANGUAGE sql STABLE AS $$
  SELECT l.rclockId, l.gxEvrakID, b.evraktarihi, b.evrakno, b.konu, b.gYer
  FROM dbo.LockedDocuments l JOIN LATERAL dbo.gxBilgi(l.rc_type, l.gxEvrakID) b ON true
  WHERE l.usrid = $1 AND l.rc_type = $2 AND (l.toxDate IS NULL OR l.toxDate >= now())
  ORDER BY l.rclockId DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcLockedDocuments(usrid integer, rc_type smallint) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.kilitlerim($1, $2);
$$;
CREATE OR REPLACE FUNCTION dbo.sLockedDocumentsDrp(usrid integer) RETURNS TABLE(deger integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT v.d, (v.ad || ' (' || (SELECT count(*) FROM dbo.kilitlerim($1, v.d)) || ')')::varchar
  FROM (VALUES (0, 'Gelen Evraklar'), (1, 'Arşiv Gelen Evraklar'), (2, 'Arşiv Giden Evraklar'), (3, 'Giden Evraklar')) v(d, ad) ORDER BY v.d;
$$;
CREATE OR REPLACE FUNCTION dbo.sLockedDocuments0(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rclockId integer, gxEvrakID integer, evraktarihi timestamp, evrakno varchar, konu varchar, gYer varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.kilitlerim($1, 0) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sLockedDocuments1(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rclockId integer, gxEvrakID integer, evraktarihi timestamp, evrakno varchar, konu varchar, gYer varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.kilitlerim($1, 1) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sLockedDocuments2(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rclockId integer, gxEvrakID integer, evraktarihi timestamp, evrakno varchar, konu varchar, gYer varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.kilitlerim($1, 2) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sLockedDocuments3(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rclockId integer, gxEvrakID integer, evraktarihi timestamp, evrakno varchar, konu varchar, gYer varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.kilitlerim($1, 3) OFFSET greatest(coalesce($2, 0), 0) LIMIT 20; $$;

-- ---------- notes (gxEvrak_Notlari): private notes are seen by their writer only ----------
CREATE OR REPLACE FUNCTION dbo.sgxEvrakNotlari(rc_type smallint, gxEvrakID integer, UserID integer)
RETURNS TABLE(ID integer, usrblg varchar, insDate timestamp, PrivateNote boolean, GxNote text) LANGUAGE sql STABLE AS $$
  SELECT n.rid, dbo.usrBlg(n.usrID), n.insDate, n.PrivateNote, n.GxNote FROM dbo.gxEvrakNotlari n
  WHERE n.rc_type = $1 AND n.gxEvrakID = $2 AND (NOT n.PrivateNote OR n.usrID = $3) ORDER BY n.insDate DESC, n.rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.sgxEvrakNotlari2(ref_id integer, rc_type smallint, gxEvrakID integer)
RETURNS TABLE(UserID integer, PrivateNote boolean, GxNote text) LANGUAGE sql STABLE AS $$
  SELECT n.usrID, n.PrivateNote, n.GxNote FROM dbo.gxEvrakNotlari n WHERE n.rid = $1 AND n.rc_type = $2 AND n.gxEvrakID = $3;
$$;
CREATE OR REPLACE FUNCTION dbo.igxEvrakNotlari(rc_type smallint, gxEvrakID integer, UserID integer, PrivateNote boolean DEFAULT true, GxNote varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF coalesce(trim($5), '') = '' OR NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($1, $2)) THEN RETURN -1; END IF;
  INSERT INTO dbo.gxEvrakNotlari (gxEvrakID, rc_type, usrID, PrivateNote, GxNote) VALUES ($2, $1, $3, coalesce($4, true), $5) RETURNING rid INTO r;
  RETURN r;
END $$;
CREATE OR REPLACE FUNCTION dbo.ugxEvrakNotlari(ref_id integer, rc_type smallint, gxEvrakID integer, UserID integer, PrivateNote boolean DEFAULT true,
  GxNote varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.gxEvrakNotlari n SET PrivateNote = coalesce($5, true), GxNote = coalesce($6, '')
  WHERE n.rid = $1 AND n.rc_type = $2 AND n.gxEvrakID = $3 AND n.usrID = $4;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;
CREATE OR REPLACE FUNCTION dbo.dgxEvrakNotlari(ref_id integer, rc_type smallint, gxEvrakID integer, UserID integer) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.gxEvrakNotlari n WHERE n.rid = $1 AND n.rc_type = $2 AND n.gxEvrakID = $3 AND n.usrID = $4;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------- related documents (evrak_iliskili_evraklar) and copying (gxEvrak2GxEvrak) ----------
-- relationType codes the master type and the related type: related incoming 6/9/18/21, archive incoming
-- 10/13/14/17, archive outgoing 11/12/15/16, outgoing 7/8/19/20 (masters 0, 3, 1, 2 in that order).
CREATE OR REPLACE FUNCTION dbo.gxBagintiTipi(masterType integer, detailType integer) RETURNS smallint LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE detailType WHEN 0 THEN ARRAY[6, 18, 21, 9] WHEN 1 THEN ARRAY[10, 14, 17, 13]
                          WHEN 2 THEN ARRAY[11, 15, 16, 12] WHEN 3 THEN ARRAY[7, 19, 20, 8] END)[masterType + 1]::smallint;
$$;

-- Number, date, subject of a document (header of the related and copy pages).
CREATE OR REPLACE FUNCTION dbo.sgxEvrakBilgi3(gxId integer, rc_type smallint)
RETURNS TABLE(evrakno varchar, evraktarihi timestamp, gEvrakKonusu_Ex varchar) LANGUAGE sql STABLE AS $$
  SELECT b.evrakno, b.evraktarihi, b.konu FROM dbo.gxBilgi($2, $1) b;
$$;

-- One line about a document for the related list.
CREATE OR REPLACE FUNCTION dbo.getGxInfo(gxeID integer, gxType smallint) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT (CASE $2 WHEN 0 THEN 'Gelen' WHEN 1 THEN 'Arşiv Gelen' WHEN 2 THEN 'Arşiv Giden' ELSE 'Giden' END
                           || ' Evrak No: ' || b.evrakno || ' - ' || to_char(b.evraktarihi, 'DD.MM.YYYY') || ' - ' || b.konu)
                   FROM dbo.gxBilgi($2, $1) b), 'Evrak bulunamadı')::varchar;
$$;

-- The document's relations; a relation made from the other side comes back as relationType 1 with its master.
CREATE OR REPLACE FUNCTION dbo.sgxEvrakBaginti(gxeID integer, gxType smallint, usrId integer DEFAULT NULL)
RETURNS TABLE(rid integer, masterRecordId integer, masterType smallint, relatedRecordID integer, relationType smallint,
  usrblg varchar, insDate timestamp) LANGUAGE sql STABLE AS $$
  SELECT b.rid, b.masterRecordId, b.masterType, b.relatedRecordID, b.relationType, dbo.usrBlg(b.usrID), b.insDate
  FROM dbo.gxEvrakBaginti b WHERE b.masterRecordId = $1 AND b.masterType = $2
  UNION ALL
  SELECT b.rid, b.masterRecordId, b.masterType, b.relatedRecordID, 1::smallint, dbo.usrBlg(b.usrID), b.insDate
  FROM dbo.gxEvrakBaginti b WHERE b.relatedRecordID = $1 AND b.detailType = $2 AND NOT (b.masterRecordId = $1 AND b.masterType = $2)
  ORDER BY 7 DESC, 1 DESC;
$$;

-- Relate a document (by its reference id, or by registration number and date) to the master:
-- 1 done, -2 no document with that number/date, -3 related already, -4 invalid type, -5 no master, -6 no such reference.
CREATE OR REPLACE FUNCTION dbo.igxEvrakBaginti(masterRecordId integer, masterType smallint, usrId integer, gEvrakNo varchar DEFAULT NULL,
  gEvrakTarihi timestamp DEFAULT NULL, gEvrakRef integer DEFAULT NULL, detailType smallint DEFAULT 0, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE d integer;
BEGIN
  IF $2 NOT BETWEEN 0 AND 3 OR coalesce($7, -1) NOT BETWEEN 0 AND 3 THEN RETURN -4; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($2, $1)) THEN RETURN -5; END IF;
  IF $6 IS NOT NULL THEN
    IF NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($7, $6)) THEN RETURN -6; END IF;
    d := $6;
  ELSE
    d := CASE $7
      WHEN 0 THEN (SELECT min(g.geEvrakID) FROM dbo.GelenEvrak g WHERE g.EvrakKayitNo::varchar = trim($4) AND g.EvrakKayitTarihi::date = $5::date)
      WHEN 1 THEN (SELECT min(g.geEvrakID) FROM dbo.a_GelenEvrak g WHERE g.EvrakKayitNo::varchar = trim($4) AND g.EvrakKayitTarihi::date = $5::date)
      WHEN 2 THEN (SELECT min(g.giEvrakID) FROM dbo.a_GidenEvrak g WHERE g.gEvrakNo::varchar = trim($4) AND g.EvrakKayitTarihi::date = $5::date)
      ELSE (SELECT min(g.giEvrakID) FROM dbo.GidenEvrak g WHERE g.gEvrakNo::varchar = trim($4) AND g.EvrakKayitTarihi::date = $5::date) END;
    IF d IS NULL THEN RETURN -2; END IF;
  END IF;
  IF d = $1 AND $7 = $2 THEN RETURN -3; END IF;
  IF EXISTS (SELECT 1 FROM dbo.gxEvrakBaginti b WHERE (b.masterRecordId = $1 AND b.masterType = $2 AND b.relatedRecordID = d AND b.detailType = $7)
                                                    OR (b.masterRecordId = d AND b.masterType = $7 AND b.relatedRecordID = $1 AND b.detailType = $2)) THEN
    RETURN -3;
  END IF;
  INSERT INTO dbo.gxEvrakBaginti (masterRecordId, masterType, relatedRecordID, relationType, detailType, usrID)
  VALUES ($1, $2, d, dbo.gxBagintiTipi($2, $7), $7, $3);
  PERFORM dbo.gxHrk(dbo.gxHrkTablo($2), 8, $1, $3, 'İlişkili evrak: ' || dbo.getGxInfo(d, $7), $8);
  RETURN 1;
END $$;

-- Files of a document to copy (id, name) and its main letters (the body to copy).
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleri3(gxId integer, rc_type smallint) RETURNS TABLE(ekID varchar, dosyaAdi varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID::varchar, (f.dosyaAdi || CASE WHEN f.dosyaAciklama <> '' THEN ' - ' || f.dosyaAciklama ELSE '' END)::varchar
  FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $1 AND f.rc_type = $2 AND NOT f.silindi AND NOT f.anaDosya ORDER BY f.ekID;
$$;
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleri3x(gxId integer, rc_type smallint) RETURNS TABLE(ekID varchar, dosyaAdi varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID::varchar, f.dosyaAdi FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = $1 AND f.rc_type = $2 AND NOT f.silindi AND (f.anaDosya OR f.dosyaHtml) ORDER BY f.ekID;
$$;

-- ---------- cancelling (evrak_iptal): evrakTuru 2 incoming, 1 outgoing ----------
-- 0 cancelled, 2 cancelled already, 3 no such document, 5 no right, 1 not in a state to cancel (siraKontrol:
-- only the last registered number of its unit).
CREATE OR REPLACE FUNCTION dbo.iiptalEvrak(ggEvrakID integer, evrakTuru smallint, usr_id integer, aciklama varchar, userIP varchar DEFAULT '',
  siraKontrol boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE rc integer := CASE $2 WHEN 2 THEN 0 WHEN 1 THEN 3 END; b record;
BEGIN
  IF rc IS NULL OR coalesce(trim($4), '') = '' THEN RETURN -1; END IF;
  SELECT * INTO b FROM dbo.gxBilgi(rc, $1);
  IF b IS NULL OR b.evraktarihi IS NULL THEN RETURN 3; END IF;
  IF b.eiptal <> 0 THEN RETURN 2; END IF;
  IF NOT (b.ekleyen = $3 OR EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = $3 AND u.USRType = 1)
          OR EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = $3 AND d.department_id = b.sube_ID)) THEN
    RETURN 5;
  END IF;
  IF coalesce($6, false) AND rc = 0 AND EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.sube_ID = b.sube_ID AND g.geEvrakID <> $1
      AND extract(year FROM g.EvrakKayitTarihi) = extract(year FROM b.evraktarihi) AND g.EvrakKayitNo > b.evrakno::integer) THEN
    RETURN 1;
  END IF;
  IF rc = 0 THEN UPDATE dbo.GelenEvrak g SET eiptal = 1 WHERE g.geEvrakID = $1;
  ELSE UPDATE dbo.GidenEvrak g SET eiptal = 1 WHERE g.giEvrakID = $1; END IF;
  INSERT INTO dbo.iptalEvrak (gxEvrakID, rc_type, usr_id, aciklama) VALUES ($1, rc, $3, left($4, 2000));
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(rc), 4, $1, $3, 'Evrak iptal: ' || $4, $5);
  RETURN 0;
END $$;

-- Cancelled documents of a type (1 outgoing, 2 incoming) of a unit (kalemID), or registered by the user.
CREATE OR REPLACE FUNCTION dbo.iptallerim(usr_id integer, evrakTuru integer, kalemID integer)
RETURNS TABLE(rid integer, gxEvrakID integer, evrakTuru smallint, evrak varchar, aciklama varchar, insDate timestamp, usrblg varchar)
LANGUAGE sql STABLE AS $$
  SELECT i.rid, i.gxEvrakID, $2::smallint, (b.evrakno || ' - ' || b.konu)::varchar, i.aciklama::varchar, i.insDate, dbo.usrBlg(i.usr_id)
  FROM dbo.iptalEvrak i JOIN LATERAL dbo.gxBilgi(i.rc_type, i.gxEvrakID) b ON true
  WHERE NOT i.geriAlindi AND i.rc_type = CASE $2 WHEN 2 THEN 0 ELSE 3 END
    AND CASE WHEN $3 IS NULL THEN b.ekleyen = $1 OR i.usr_id = $1 ELSE b.sube_ID = $3 END
  ORDER BY i.insDate DESC, i.rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rciptalEvrak(usr_id integer, evrakTuru smallint, kalemID integer DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.iptallerim($1, $2, $3);
$$;
CREATE OR REPLACE FUNCTION dbo.siptalEvrak(usr_id integer, evrakTuru smallint, srec integer DEFAULT 0, kalemID integer DEFAULT NULL)
RETURNS TABLE(rid integer, gxEvrakID integer, evrakTuru smallint, evrak varchar, aciklama varchar, insDate timestamp, usrblg varchar)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.iptallerim($1, $2, $4) OFFSET greatest(coalesce($3, 0), 0) LIMIT 20;
$$;

-- ---------- movement history (x_evrak_hareket, taslak_evrak_pdetay) ----------
CREATE OR REPLACE FUNCTION dbo.sHareketTablolari(rcid smallint) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT t.PageName FROM dbo.HareketTablolari t WHERE t.HareketTabloId = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sHareketTurleri() RETURNS TABLE(HareketTuru smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.HareketTuru, t.ad FROM dbo.HareketTurleri t ORDER BY t.HareketTuru;
$$;
-- Movements chosen by the page's WHERE text (D7/D8): id, IP, date, user, movement, explanation. The text names
-- TabloHareketleri.HareketTarihi with a date range whose end is the last day itself, so the name stands for the
-- day of the movement here (the time is shown).
CREATE OR REPLACE FUNCTION dbo.sxHareket(SCondom varchar)
RETURNS TABLE(hareketID bigint, userIP varchar, HareketTarihi varchar, usrblg varchar, HareketTuru varchar, aciklama varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT TabloHareketleri.hareketID, TabloHareketleri.userIP, to_char(TabloHareketleri.zaman, 'DD.MM.YYYY HH24:MI:SS')::varchar,
           dbo.usrBlg(TabloHareketleri.HareketKullaniciID), coalesce(HareketTurleri.ad, TabloHareketleri.HareketTuru::varchar)::varchar,
           TabloHareketleri.aciklama
    FROM (SELECT t.hareketID, t.HareketTabloId, t.HareketTuru, t.DetailID, t.subeID, t.HareketKullaniciID,
                 t.HareketTarihi::date::timestamp AS HareketTarihi, t.aciklama, t.userIP, t.HareketTarihi AS zaman
          FROM dbo.TabloHareketleri t) TabloHareketleri
    LEFT JOIN dbo.HareketTurleri ON HareketTurleri.HareketTuru = TabloHareketleri.HareketTuru
    WHERE (%s)
    ORDER BY TabloHareketleri.zaman DESC, TabloHareketleri.hareketID DESC LIMIT 1000$q$, coalesce(nullif(trim(SCondom), ''), '1 = 1'));
END $$;
CREATE OR REPLACE FUNCTION dbo.sxHareketXml(tblId smallint, rcID integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT t.xmlDetay::text FROM dbo.TabloHareketleri t WHERE t.hareketID = $2 AND t.HareketTabloId = $1;
$$;
-- Earlier versions of the document's files (the document history button): file id, name, size, user, date.
CREATE OR REPLACE FUNCTION dbo.sGxTabloHareketleri(GxEvrakID integer, HareketTabloId smallint)
RETURNS TABLE(dosyaID integer, dosyaAdi varchar, dosyaBoyut bigint, usrblg varchar, insDate timestamp, durum varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi, f.dosyaBoyut, coalesce(f.usrName, dbo.usrBlg(f.ekleyenUsrID)), f.insDate,
         (CASE WHEN f.silindi THEN 'Silinmiş' WHEN f.oldFileID IS NOT NULL THEN 'Yeni sürüm' ELSE 'Aktif' END)::varchar
  FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = $1 AND f.rc_type = CASE $2 WHEN 1 THEN 3 WHEN 2 THEN 0 WHEN 12 THEN 2 WHEN 13 THEN 1 ELSE -1 END
  ORDER BY f.insDate DESC, f.ekID DESC;
$$;

-- ---------- e-mailing a document (gxevrak2email, gxevrak2email2, email_giden) ----------
-- A send is a head row of SmsEmail2 (master_id NULL) and one row per receiver (master_id = head, sndEml,
-- emlAdres); the mail service sends the receiver rows and sets emlOk/sendDate.

-- Mail settings of a branch (its own, or the one given to it), -1 when none.
CREATE OR REPLACE FUNCTION dbo.cSmsEmailCnf2(sbId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT c.cnfId FROM dbo.SmsEmailCnf c WHERE c.sbId = $1 ORDER BY c.cnfId LIMIT 1),
                  (SELECT s.cnfId FROM dbo.SmsCnf2Sb s WHERE s.sbId = $1 ORDER BY s.cnfId LIMIT 1),
                  (SELECT c.cnfId FROM dbo.SmsEmailCnf c WHERE c.sbId IS NULL ORDER BY c.cnfId LIMIT 1), -1);
$$;

-- Date, number, subject, file count, earlier sends of the document, and the user's mail settings.
CREATE OR REPLACE FUNCTION dbo.sgxEvrakBilgi(usrid integer, gxEvrakID integer, rc_type smallint)
RETURNS TABLE(evrkaytar timestamp, evrkayno varchar, evrkonusu varchar, evrdosyaek integer, evroncekiler integer, emlcnfId integer)
LANGUAGE sql STABLE AS $$
  SELECT b.evraktarihi, b.evrakno, b.konu,
         (SELECT count(*)::integer FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $2 AND f.rc_type = $3 AND NOT f.silindi),
         (SELECT count(*)::integer FROM dbo.SmsEmail2 s WHERE s.gxEvrakID = $2 AND s.rc_type = $3 AND s.master_id IS NOT NULL),
         dbo.cSmsEmailCnf2((SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = $1))
  FROM dbo.gxBilgi($3, $2) b;
$$;

-- Head of a send: its id, -2 when sending e-mail is off for the settings.
CREATE OR REPLACE FUNCTION dbo.iSmsEmail2(gxEvrakID integer, rc_type smallint, cnfId integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.cnfId = $3 AND c.SendEmailOn) THEN RETURN -2; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.gxBilgi($2, $1)) THEN RETURN -1; END IF;
  INSERT INTO dbo.SmsEmail2 (gxEvrakID, rc_type, cnfId, sndEml) VALUES ($1, $2, $3, true) RETURNING SmsEmail_Rid INTO r;
  RETURN r;
END $$;

-- Receivers of a send: one address ("name [address]") or the members of a user group with an address;
-- the number of mails queued, -1 when the address is not valid.
CREATE OR REPLACE FUNCTION dbo.iSmsEmail2x(SmsEmail_Rid integer, rc_type smallint, gxEvrakID integer, usrid integer, privateSubject varchar,
  privateBody varchar, cnfId integer, grpId integer DEFAULT NULL, sndEml varchar DEFAULT NULL, receiver1 varchar DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.SmsEmail2 s WHERE s.SmsEmail_Rid = $1 AND s.master_id IS NULL AND s.gxEvrakID = $3 AND s.rc_type = $2) THEN
    RETURN -1;
  END IF;
  IF $8 IS NOT NULL THEN
    INSERT INTO dbo.SmsEmail2 (master_id, gxEvrakID, rc_type, usrid, grpId, recordID, receiver1, emlAdres, privateSubject, privateBody, sndEml, cnfId)
    SELECT $1, $3, $2, $4, $8, u.urid, left(u.namesurname, 250), u.mail, left(coalesce($5, ''), 1000), coalesce($6, ''), true, $7
    FROM dbo.User2UserGroups g JOIN dbo.Users u ON u.urid = g.usrId
    WHERE g.grpId = $8 AND u.useron AND NOT u.silindi AND u.mail LIKE '_%@_%';
    GET DIAGNOSTICS n = ROW_COUNT;
    RETURN n;
  END IF;
  IF coalesce(trim($9), '') !~ '^[^@\s]+@[^@\s]+\.[^@\s]+$' THEN RETURN -1; END IF;
  INSERT INTO dbo.SmsEmail2 (master_id, gxEvrakID, rc_type, usrid, receiver1, emlAdres, privateSubject, privateBody, sndEml, cnfId)
  VALUES ($1, $3, $2, $4, left(coalesce(nullif(trim($10), ''), trim($9)), 250), trim($9), left(coalesce($5, ''), 1000), coalesce($6, ''), true, $7);
  PERFORM dbo.gxHrk(dbo.gxHrkTablo($2), 9, $3, $4, 'E-posta: ' || trim($9), '');
  RETURN 1;
END $$;

-- Sent-mail log of the settings (cnfId below 1: every setting); col 0 "master,record" is the reset button's argument.
DROP FUNCTION IF EXISTS dbo.sSmsEmail2Email(boolean, boolean, integer, integer), dbo.epostalar(boolean, boolean, integer);
CREATE OR REPLACE FUNCTION dbo.epostalar(recdisable boolean, emlOk boolean, cnfId integer)
RETURNS TABLE(SmsEmail_Rid varchar, receiver1 varchar, emlAdres varchar, privateSubject varchar, usrblg varchar, evrak varchar,
  insDate timestamp, sendDate timestamp, tryCount smallint, emlOk boolean) LANGUAGE sql STABLE AS $$
  SELECT (s.master_id || ',' || s.SmsEmail_Rid)::varchar, s.receiver1, s.emlAdres, s.privateSubject, dbo.usrBlg(s.usrid),
         coalesce((SELECT b.evrakno || ' - ' || b.konu FROM dbo.gxBilgi(s.rc_type, s.gxEvrakID) b), '')::varchar,
         s.insDate, s.sendDate, s.tryCount, s.emlOk
  FROM dbo.SmsEmail2 s
  WHERE s.master_id IS NOT NULL AND s.sndEml AND s.recdisable = coalesce($1, false) AND s.emlOk = coalesce($2, true)
    AND (coalesce($3, 0) < 1 OR s.cnfId = $3)
  ORDER BY s.insDate DESC, s.SmsEmail_Rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcSmsEmail2Email(recdisable boolean DEFAULT false, emlOk boolean DEFAULT true, cnfId integer DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.epostalar($1, $2, $3); $$;
CREATE OR REPLACE FUNCTION dbo.sSmsEmail2Email(recdisable boolean DEFAULT false, emlOk boolean DEFAULT true, cnfId integer DEFAULT 0, iprm integer DEFAULT 0)
RETURNS TABLE(SmsEmail_Rid varchar, receiver1 varchar, emlAdres varchar, privateSubject varchar, usrblg varchar, evrak varchar,
  insDate timestamp, sendDate timestamp, tryCount smallint, emlOk boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.epostalar($1, $2, $3) OFFSET greatest(coalesce($4, 0), 0) LIMIT 20; $$;

-- Earlier sends of one document: list 2 the user's, 3 everybody's.
CREATE OR REPLACE FUNCTION dbo.evrakEpostalari(usrid integer, rc_type integer, gxEvrakID integer, hepsi boolean)
RETURNS TABLE(SmsEmail_Rid integer, receiver1 varchar, emlAdres varchar, privateSubject varchar, usrblg varchar, insDate timestamp,
  sendDate timestamp, durum varchar) LANGUAGE sql STABLE AS $$
  SELECT s.SmsEmail_Rid, s.receiver1, s.emlAdres, s.privateSubject, dbo.usrBlg(s.usrid), s.insDate, s.sendDate,
         (CASE WHEN s.emlOk THEN 'Gönderildi' WHEN s.recdisable THEN 'İptal' ELSE 'Sırada' END)::varchar
  FROM dbo.SmsEmail2 s
  WHERE s.master_id IS NOT NULL AND s.gxEvrakID = $3 AND s.rc_type = $2 AND ($4 OR s.usrid = $1)
  ORDER BY s.insDate DESC, s.SmsEmail_Rid DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcSmsEmail2Email2(usrid integer, rc_type smallint, gxEvrakID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.evrakEpostalari($1, $2, $3, false);
$$;
CREATE OR REPLACE FUNCTION dbo.rcSmsEmail2Email3(usrid integer, rc_type smallint, gxEvrakID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.evrakEpostalari($1, $2, $3, true);
$$;
CREATE OR REPLACE FUNCTION dbo.sSmsEmail2Email2(usrid integer, rc_type smallint, gxEvrakID integer, iprm integer DEFAULT 0)
RETURNS TABLE(SmsEmail_Rid integer, receiver1 varchar, emlAdres varchar, privateSubject varchar, usrblg varchar, insDate timestamp,
  sendDate timestamp, durum varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.evrakEpostalari($1, $2, $3, false) OFFSET greatest(coalesce($4, 0), 0) LIMIT 20; $$;
CREATE OR REPLACE FUNCTION dbo.sSmsEmail2Email3(usrid integer, rc_type smallint, gxEvrakID integer, iprm integer DEFAULT 0)
RETURNS TABLE(SmsEmail_Rid integer, receiver1 varchar, emlAdres varchar, privateSubject varchar, usrblg varchar, insDate timestamp,
  sendDate timestamp, durum varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.evrakEpostalari($1, $2, $3, true) OFFSET greatest(coalesce($4, 0), 0) LIMIT 20; $$;

-- ---------- quick find (hizli_bul) and barcode labels ----------

-- Incoming document with the barcode (the user's registry unit first): its id, 0 when none.
CREATE OR REPLACE FUNCTION dbo.rcBarPI(pibar varchar, subekalemID integer DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT g.geEvrakID FROM dbo.GelenEvrak g WHERE g.pibar = trim($1)
                   ORDER BY (g.sube_ID = $2) DESC, g.geEvrakID DESC LIMIT 1), 0);
$$;
-- Outgoing document by year, registry unit and number (the printed barcode "Y<yy><unit> <no>"): its id, -2 when none.
CREATE OR REPLACE FUNCTION dbo.sBar2GidenEvrak(yil integer, kalemID integer, evrakNo integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT g.giEvrakID FROM dbo.GidenEvrak g
                   WHERE extract(year FROM g.EvrakKayitTarihi) = $1 AND $2 IN (g.sube_ID, coalesce(g.kayitbrm, -1)) AND g.gEvrakNo = $3
                   ORDER BY g.giEvrakID DESC LIMIT 1), -2);
$$;

-- Barcodes given to documents registered on a day (to print them again).
CREATE OR REPLACE FUNCTION dbo.getNWBarcode2(insDate timestamp) RETURNS TABLE(pibar varchar) LANGUAGE sql STABLE AS $$
  SELECT x.pibar FROM (
    SELECT g.pibar, g.EvrakKayitTarihi t FROM dbo.GelenEvrak g WHERE g.pibar <> '' AND g.EvrakKayitTarihi::date = $1::date
    UNION ALL
    SELECT g.pibar, g.EvrakKayitTarihi FROM dbo.GidenEvrak g WHERE g.pibar <> '' AND g.EvrakKayitTarihi::date = $1::date) x
  ORDER BY x.t, x.pibar;
$$;

-- Label layout and its texts (pdfBarcode.BarcodeWriter).
CREATE OR REPLACE FUNCTION dbo.sBarcodeCnf(cnfID integer)
RETURNS TABLE(pageSizeX integer, pageSizeY integer, pageSatir integer, pageSutun integer, pageLeftMargin integer, pageRightMargin integer,
  pageTopMargin integer, pageBottomMargin integer, isEtiketSizeAuto boolean, etiketSizeX integer, etiketSizeY integer,
  etiketlerArasiBoslukX integer, etiketlerArasiBoslukY integer, barcodePositionX integer, barcodePositionY integer, barcodeSizeX integer,
  barcodeSizeY integer, barcodeShowText boolean, isQRCode boolean) LANGUAGE sql STABLE AS $$
  SELECT c.pageSizeX, c.pageSizeY, c.pageSatir, c.pageSutun, c.pageLeftMargin, c.pageRightMargin, c.pageTopMargin, c.pageBottomMargin,
         c.isEtiketSizeAuto, c.etiketSizeX, c.etiketSizeY, c.etiketlerArasiBoslukX, c.etiketlerArasiBoslukY, c.barcodePositionX,
         c.barcodePositionY, c.barcodeSizeX, c.barcodeSizeY, c.barcodeShowText, c.isQRCode
  FROM dbo.BarcodeCnf c WHERE c.cnfID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sBarcodeCnfTanim(cnfID integer)
RETURNS TABLE(textValue varchar, fontName varchar, fontSize integer, bold boolean, undeline boolean, italic boolean, positionX integer, positionY integer)
LANGUAGE sql STABLE AS $$
  SELECT t.textValue, t.fontName, t.fontSize, t.bold, t.undeline, t.italic, t.positionX, t.positionY
  FROM dbo.BarcodeCnfTanim t WHERE t.cnfID = $1 ORDER BY t.rid;
$$;

-- ---------- lookup rows ----------
INSERT INTO dbo.HareketTablolari (HareketTabloId, ad, PageName) VALUES
  (1, 'Giden Evrak', 'gidenevrak.aspx'), (2, 'Gelen Evrak', 'gelenevrak.aspx'), (3, 'Taslak Evrak', 'taslak_evrak.aspx'),
  (4, 'Kullanıcılar', 'kullanicilar.aspx'), (12, 'Arşiv Giden Evrak', 'gidenevrak_arsiv.aspx'),
  (13, 'Arşiv Gelen Evrak', 'gelenevrak_arsiv.aspx'), (18, 'Tablo Hareketleri', 'x_hareketler.aspx')
ON CONFLICT DO NOTHING;
INSERT INTO dbo.HareketTurleri (HareketTuru, ad) VALUES
  (1, 'Kayıt'), (2, 'Düzeltme'), (3, 'Silme'), (4, 'İptal'), (5, 'Paylaşım'), (6, 'Kilit işlemleri'), (7, 'Dosya işlemleri'),
  (8, 'İlişkilendirme'), (9, 'E-posta'), (15, 'İşleme bakış')
ON CONFLICT DO NOTHING;

-- A label layout for the first branch, so labels print before one is designed (A4, 3 x 8 labels).
INSERT INTO dbo.BarcodeCnf (subeID, recordTitle, pageSizeX, pageSizeY, pageSatir, pageSutun, pageLeftMargin, pageRightMargin, pageTopMargin,
  pageBottomMargin, isEtiketSizeAuto, barcodePositionX, barcodePositionY, barcodeSizeX, barcodeSizeY, barcodeShowText, isDefault)
SELECT 1, 'Standart Etiket (3 x 8)', 595, 842, 8, 3, 20, 20, 20, 20, true, 10, 8, 150, 35, true, true
WHERE NOT EXISTS (SELECT 1 FROM dbo.BarcodeCnf);
INSERT INTO dbo.BarcodeCnfTanim (cnfID, textValue, fontName, fontSize, positionX, positionY)
SELECT c.cnfID, '%evraknumarasi  %evraktarihi %evraksaati', 'Arial', 8, 10, 62 FROM dbo.BarcodeCnf c
WHERE c.recordTitle = 'Standart Etiket (3 x 8)' AND NOT EXISTS (SELECT 1 FROM dbo.BarcodeCnfTanim t WHERE t.cnfID = c.cnfID);

-- Mail settings for the first branch pointing at this machine, so documents can be e-mailed before they are set.
INSERT INTO dbo.SmsEmailCnf (sbId, SendEmailOn, Emladress, EmlHostname, Emlserverport, Emlsenderdisplayname)
SELECT 1, true, 'edys@localhost', '127.0.0.1', 2525, 'EDYS'
WHERE NOT EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = 1);
UPDATE dbo.SmsEmailCnf c SET SendEmailOn = true, Emladress = 'edys@localhost', EmlHostname = '127.0.0.1', Emlserverport = 2525, Emlsenderdisplayname = 'EDYS'
WHERE c.sbId = 1 AND c.EmlHostname = '' AND NOT c.SendEmailOn;
