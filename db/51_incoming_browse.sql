-- Incoming documents: browse (live/archive), detail, preview, files, edit, forwarding (havale), the forwarding
-- inbox, approval, tracking and cancelling of forwardings, reply.
-- Forwarding model: geHavale is one forwarding (header): onay_tip_id 1 waits for its approver (OnayUsrID, or the
-- deputy of the approver), 2 approved, 3 cancelled. geHavaleUsr are its receivers (HavaleUsr: havaleID is a user,
-- else a unit): otp 0 waits for the header's approval, 2 active (in the receiver's inbox), 3 cancelled with the
-- header; okundu = seen (leaves the "new" inbox); iptal = cancelled or sent back (geriGonder, explain1).
-- A deputy is the user named in Users.proxyusrid of the absent user.
SET search_path = dbo, public;

-- ---------- helpers ----------

-- Is document gid of rc_type (0 incoming, 1 archive incoming, 2 archive outgoing, 3 outgoing) under a lock that keeps
-- user u out: held by another user and not shared with u (LockedDocuments2Users)?
CREATE OR REPLACE FUNCTION dbo.kilitDisi(rc_type integer, gid integer, u integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT EXISTS (SELECT 1 FROM dbo.LockedDocuments l WHERE l.gxEvrakID = $2 AND l.rc_type = $1 AND (l.toxDate IS NULL OR l.toxDate >= now())
                 AND l.usrid <> $3 AND NOT EXISTS (SELECT 1 FROM dbo.LockedDocuments2Users x WHERE x.rclockId = l.rclockId AND x.usrid = $3));
$$;

-- May user u see incoming document gid (arsiv: a_GelenEvrak)? NULL when there is no such document, false when the user matches nothing
-- or the document is locked by another user who has not let u in (a share ends at its toxDate).
CREATE OR REPLACE FUNCTION dbo.geGorebilir(gid integer, u integer, arsiv boolean) RETURNS boolean LANGUAGE plpgsql STABLE AS $$
DECLARE g dbo.GelenEvrak; ut integer;
BEGIN
  IF arsiv THEN SELECT * INTO g FROM dbo.a_GelenEvrak WHERE geEvrakID = gid;
  ELSE SELECT * INTO g FROM dbo.GelenEvrak WHERE geEvrakID = gid; END IF;
  IF NOT FOUND THEN RETURN NULL; END IF;
  IF dbo.kilitDisi(CASE WHEN arsiv THEN 1 ELSE 0 END, gid, u) THEN RETURN false; END IF;
  SELECT USRType INTO ut FROM dbo.Users WHERE urid = u;
  RETURN coalesce(ut = 1 OR u IN (g.ekleyenKullaniciID, coalesce(g.vklusr, 0), coalesce(g.onayUsr2, 0))
    OR EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u AND d.department_id IN (g.sube_ID, coalesce(g.msube_ID, 0)))
    OR EXISTS (SELECT 1 FROM dbo.geHavaleUsr h WHERE h.geEvrakID = gid AND NOT h.iptal
               AND ((h.HavaleUsr AND (h.havaleID = u OR EXISTS (SELECT 1 FROM dbo.Users x WHERE x.urid = h.havaleID AND x.proxyusrid = u)))
                 OR (NOT h.HavaleUsr AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u AND d.department_id = h.havaleID))))
    OR EXISTS (SELECT 1 FROM dbo.geHavale h WHERE h.geEvrakID = gid AND (h.EkleyenUsrID = u OR h.OnayUsrID = u))
    OR EXISTS (SELECT 1 FROM dbo.Kalem2User k WHERE k.geEvrakID = gid AND k.u_rid = u)
    OR EXISTS (SELECT 1 FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = gid AND p.rc_type = CASE WHEN arsiv THEN 1 ELSE 0 END AND p.u_rid = u
               AND (p.toxDate IS NULL OR p.toxDate >= now()))
    OR EXISTS (SELECT 1 FROM dbo.TopicPerms t WHERE t.konuID = g.konuID AND t.usrId = u AND NOT t.isgroup), false);
END $$;

-- "name, title" of a user.
CREATE OR REPLACE FUNCTION dbo.usrBlg(u integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT (x.namesurname || CASE WHEN x.title <> '' THEN ', ' || x.title ELSE '' END)::varchar
                   FROM dbo.Users x WHERE x.urid = u), '');
$$;

-- Name of a unit / branch.
CREATE OR REPLACE FUNCTION dbo.brmAd(b integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT t.name FROM dbo.dfTree t WHERE t.id = b), '');
$$;

-- The pin (flag) the user put on a document, 0 when none.
CREATE OR REPLACE FUNCTION dbo.gxPin(rc_type integer, gid integer, u integer) RETURNS smallint LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT min(f.Flag_ID) FROM dbo.gxEvrak_Flags f WHERE f.gxEvrakID = gid AND f.rc_type = gxPin.rc_type AND f.usrid = u), 0)::smallint;
$$;

-- Record check of a document page: 1 the user may open document recID (rc_type 0 incoming, 1 archive incoming,
-- 2 archive outgoing, 3 outgoing), 0 no right, -1 no such document.
CREATE OR REPLACE FUNCTION dbo.cTopicPerms(recID integer, usrID integer, aciklama varchar DEFAULT '', userIP varchar DEFAULT '', rc_type integer DEFAULT 0)
RETURNS integer LANGUAGE plpgsql STABLE AS $$
DECLARE r boolean;
BEGIN
  IF coalesce(rc_type, 0) IN (0, 1) THEN r := dbo.geGorebilir(recID, usrID, rc_type = 1);
  ELSE r := dbo.giGorebilir(recID, usrID, rc_type = 2); END IF;
  RETURN CASE WHEN r IS NULL THEN -1 WHEN r THEN 1 ELSE 0 END;
END $$;

-- ---------- list (gelenevrak.aspx, @=2 archive) ----------

-- Years that have incoming documents, newest first.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakYil() RETURNS TABLE(yil integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT y, y::varchar FROM (SELECT DISTINCT extract(year FROM EvrakKayitTarihi)::integer y FROM dbo.GelenEvrak) s ORDER BY 1 DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakYil_a() RETURNS TABLE(yil integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT y, y::varchar FROM (SELECT DISTINCT extract(year FROM EvrakKayitTarihi)::integer y FROM dbo.a_GelenEvrak) s ORDER BY 1 DESC;
$$;

-- The rows of one list: lst 0 registry unit sbID, 11 registered by user sbID as a deputy, 12 the units of
-- unit head sbID; year, subject folder (0 all), the user's pin (0 all); list_only users see only what they may see.
CREATE OR REPLACE FUNCTION dbo.geListe(lst integer, arsiv boolean, sbID integer, yil integer, konuID integer, usrid integer,
  list_only boolean, sPinID smallint)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT g.EvrakKayitNo, g.geEvrakID, g.gYer, g.gEvrakNo, g.EvrakKayitTarihi,
           (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
           g.eiptal <> 0, dbo.gxPin($7, g.geEvrakID, $5)
    FROM dbo.%s g
    WHERE extract(year FROM g.EvrakKayitTarihi) = $3
      AND CASE $1 WHEN 11 THEN g.ekleyenKullaniciID = $2 AND (coalesce(g.cikisBrm2, $2) NOT IN ($2, -1, 0) OR coalesce(g.vklusr, 0) > 0)
                  WHEN 12 THEN g.sube_ID IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = $2)
                  ELSE g.sube_ID = $2 END
      AND ($4 = 0 OR g.konuID = $4 OR dbo.chkgxEvrakKlasor($7, g.geEvrakID, $4) = 1)
      AND ($6 = 0 OR dbo.chkFlag($7, g.geEvrakID, $5, $6) = 1)
      AND (NOT $8 OR dbo.geGorebilir(g.geEvrakID, $5, $9))$q$, CASE WHEN arsiv THEN 'a_GelenEvrak' ELSE 'GelenEvrak' END)
  USING lst, sbID, yil, coalesce(konuID, 0), usrid, coalesce(sPinID, 0)::integer, CASE WHEN arsiv THEN 1 ELSE 0 END,
        coalesce(list_only, false), arsiv;
END $$;

CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(0, false, sbID, yil, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak_a(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(0, true, sbID, yil, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak11(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(11, false, sbID, yil, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak11_a(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(11, true, sbID, yil, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak12(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(12, false, sbID, yil, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.rcGelenEvrak12_a(sbID integer, yil integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geListe(12, true, sbID, yil, konuID, usrid, list_only, sPinID); $$;

-- 20 rows from srec, newest first.
CREATE OR REPLACE FUNCTION dbo.geSayfa(lst integer, arsiv boolean, sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean, sPinID smallint)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.geListe(lst, arsiv, sbID, yil, konuID, usrid, list_only, sPinID) l
  ORDER BY l.EvrakKayitTarihi DESC, l.geEvrakID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(0, false, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak_a(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(0, true, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak11(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(11, false, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak11_a(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(11, true, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak12(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(12, false, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak12_a(sbID integer, yil integer, srec integer, konuID integer, usrid integer, list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(EvrakKayitNo integer, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp,
  gEvrakKonusu varchar, iptal boolean, pin smallint)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geSayfa(12, true, sbID, yil, srec, konuID, usrid, list_only, sPinID); $$;

-- ---------- detail (gelenevrak_detay, gelenevrak_detay_a), preview (gelenevrak_onizle), reply ----------

-- The 27 values of the detail page (rid: the document, usrid: for the user's pin).
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak4(rid integer, usrid integer DEFAULT 0)
RETURNS TABLE(kayitbrm varchar, usrblg varchar, EvrakKayitNo varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar,
  eiptal boolean, gSekli smallint, evrakturu smallint, aciklama varchar, gYerID integer, sd_erisim_no varchar, pibar varchar,
  gYer varchar, gEvrakKonusu varchar, tasfiye boolean, dlang varchar, kurumsal boolean, tasfiyeTarihi varchar,
  bilgiEdinme smallint, guvenlikKdGecerlilik timestamp, arsivFormati smallint, tekifHaklariKanunu boolean, gEvrakIlgi varchar,
  gEvrakNo varchar, gEvrakTarihi timestamp, flagID varchar, gEvrakKonusu_ex varchar) LANGUAGE sql STABLE AS $$
  SELECT dbo.brmAd(g.sube_ID), dbo.usrBlg(g.ekleyenKullaniciID), coalesce(g.EvrakKayitNo::varchar, ''), g.EvrakKayitTarihi,
    g.EvrakKayitSaati, g.eiptal <> 0, g.gSekli, g.evrakturu, g.aciklama, g.gYerID, g.sd_erisim_no, g.pibar, g.gYer,
    g.gEvrakKonusu, g.tasfiye, coalesce((SELECT l.ad FROM dbo.documentLanguages l WHERE l.doclangId = g.doclangId), 'Türkçe')::varchar,
    g.kurumsal, coalesce(to_char(g.tasfiyeTarihi, 'DD.MM.YYYY'), '---')::varchar, g.bilgiEdinme, g.guvenlikKdGecerlilik,
    g.arsivFormati, g.tekifHaklariKanunu, g.gEvrakIlgi, g.gEvrakNo, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi),
    dbo.gxPin(0, g.geEvrakID, sGelenEvrak4.usrid)::varchar,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = sGelenEvrak4.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sGelenEvrak4_a(rid integer)
RETURNS TABLE(kayitbrm varchar, usrblg varchar, EvrakKayitNo varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar,
  eiptal boolean, gSekli smallint, evrakturu smallint, aciklama varchar, gYerID integer, sd_erisim_no varchar, pibar varchar,
  gYer varchar, gEvrakKonusu varchar, dlang varchar, kurumsal boolean, tasfiyeTarihi varchar) LANGUAGE sql STABLE AS $$
  SELECT dbo.brmAd(g.sube_ID), dbo.usrBlg(g.ekleyenKullaniciID), coalesce(g.EvrakKayitNo::varchar, ''), g.EvrakKayitTarihi,
    g.EvrakKayitSaati, g.eiptal <> 0, g.gSekli, g.evrakturu, g.aciklama, g.gYerID, g.sd_erisim_no, g.pibar, g.gYer,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex || ' [ ' || g.gEvrakKonusu || ' ]' ELSE g.gEvrakKonusu END)::varchar,
    coalesce((SELECT l.ad FROM dbo.documentLanguages l WHERE l.doclangId = g.doclangId), 'Türkçe')::varchar,
    g.kurumsal, coalesce(to_char(g.tasfiyeTarihi, 'DD.MM.YYYY'), '---')::varchar
  FROM dbo.a_GelenEvrak g WHERE g.geEvrakID = sGelenEvrak4_a.rid;
$$;

-- Attachments of a document: id, shown name, title (description).
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT e.ekID, e.dosyaAdi, (CASE WHEN e.dosyaAciklama <> '' THEN e.dosyaAciklama ELSE e.dosyaAdi END)::varchar
  FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = gxID AND e.rc_type = 0 AND NOT e.silindi ORDER BY e.anaDosya DESC, e.ekID;
$$;
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri_a(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT e.ekID, e.dosyaAdi, (CASE WHEN e.dosyaAciklama <> '' THEN e.dosyaAciklama ELSE e.dosyaAdi END)::varchar
  FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = gxID AND e.rc_type = 1 AND NOT e.silindi ORDER BY e.anaDosya DESC, e.ekID;
$$;

-- The stored body text (HTML) of a document, when it has one: the preview shows it instead of the sender block.
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri3(gxEvrakID integer) RETURNS TABLE(dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT e.dosyaAdiMD5 FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = sgeDosyaEkleri3.gxEvrakID AND e.rc_type = 0 AND NOT e.silindi
    AND e.dosyaHtml ORDER BY e.anaDosya DESC, e.ekID LIMIT 1;
$$;
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri3_a(gxEvrakID integer) RETURNS TABLE(dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT e.dosyaAdiMD5 FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = sgeDosyaEkleri3_a.gxEvrakID AND e.rc_type = 1 AND NOT e.silindi
    AND e.dosyaHtml ORDER BY e.anaDosya DESC, e.ekID LIMIT 1;
$$;

-- The stored PDF files of an archive incoming document (print all).
CREATE OR REPLACE FUNCTION dbo.sa_geDosyaEkleri3(gxEvrakID integer) RETURNS TABLE(dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT e.dosyaAdiMD5 FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = sa_geDosyaEkleri3.gxEvrakID AND e.rc_type = 1 AND NOT e.silindi
    AND lower(e.dosyaAdi) LIKE '%.pdf' ORDER BY e.anaDosya DESC, e.ekID;
$$;

-- The main letter of an incoming document when it is a letter written in the system (an outgoing document
-- received inside the system, its file is the letter): the stored file name, '' otherwise.
CREATE OR REPLACE FUNCTION dbo.geEvrakAnayazi(gEvrakID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT coalesce(e.dosyaAdiMD5, '') FROM dbo.GelenEvrak g JOIN dbo.gxDosyaEkleri e
                   ON e.gxEvrakID = g.geEvrakID AND e.rc_type = 0 AND e.anaDosya AND NOT e.silindi
                   WHERE g.geEvrakID = gEvrakID AND g.ggEvrakID IS NOT NULL ORDER BY e.ekID LIMIT 1), '');
$$;
CREATE OR REPLACE FUNCTION dbo.geEvrakAnayazi_a(gEvrakID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT coalesce(e.dosyaAdiMD5, '') FROM dbo.a_GelenEvrak g JOIN dbo.gxDosyaEkleri e
                   ON e.gxEvrakID = g.geEvrakID AND e.rc_type = 1 AND e.anaDosya AND NOT e.silindi
                   WHERE g.geEvrakID = gEvrakID AND g.ggEvrakID IS NOT NULL ORDER BY e.ekID LIMIT 1), '');
$$;

-- The 18 values of the preview page.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak6(geEvrakID integer)
RETURNS TABLE(geEvrakID integer, sube_ID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gYer varchar, gYerID integer,
  eiptal smallint, pibar varchar, gSekli smallint, gEvrakKonusu varchar, gEvrakIlgi varchar, evrakturu smallint, ekler varchar,
  aciklama varchar, baslikDosya varchar, konuID integer, sbno varchar, msube_ID integer) LANGUAGE sql STABLE AS $$
  SELECT g.geEvrakID, g.sube_ID, g.gEvrakNo, g.gEvrakTarihi, g.gYer, g.gYerID, g.eiptal, g.pibar, g.gSekli,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, g.gEvrakIlgi, g.evrakturu,
    g.ekler, g.aciklama, g.baslikDosya, coalesce(g.konuID, 0), g.sbno, g.msube_ID
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = sGelenEvrak6.geEvrakID;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak6_a(geEvrakID integer)
RETURNS TABLE(geEvrakID integer, sube_ID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gYer varchar, gYerID integer,
  eiptal smallint, pibar varchar, gSekli smallint, gEvrakKonusu varchar, gEvrakIlgi varchar, evrakturu smallint, ekler varchar,
  aciklama varchar, baslikDosya varchar, konuID integer, sbno varchar, msube_ID integer) LANGUAGE sql STABLE AS $$
  SELECT g.geEvrakID, g.sube_ID, g.gEvrakNo, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi), g.gYer, g.gYerID, g.eiptal, g.pibar, g.gSekli,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, g.gEvrakIlgi, g.evrakturu,
    g.ekler, g.aciklama, g.baslikDosya, coalesce(g.konuID, 0), g.sbno, g.msube_ID
  FROM dbo.a_GelenEvrak g WHERE g.geEvrakID = sGelenEvrak6_a.geEvrakID;
$$;

-- Short header of a document (reply, approval, forwarding pages).
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak3(geEvrakID integer)
RETURNS TABLE(EvrakKayitNo varchar, EvrakKayitTarihi timestamp, gEvrakKonusu varchar, gYer varchar, gEvrakKonusu_Ex varchar)
LANGUAGE sql STABLE AS $$
  SELECT coalesce(g.EvrakKayitNo::varchar, ''), g.EvrakKayitTarihi, g.gEvrakKonusu, g.gYer,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = sGelenEvrak3.geEvrakID;
$$;

-- The upper branch of branch sbid: its id (0 when none) and name.
CREATE OR REPLACE FUNCTION dbo.getUstSb(sbid integer) RETURNS TABLE(sbid integer, sbblg varchar) LANGUAGE sql STABLE AS $$
  SELECT coalesce(p.id, 0), coalesce(p.name, '')::varchar
  FROM dbo.dfTree t LEFT JOIN dbo.dfTree p ON p.id = t.parentId WHERE t.id = getUstSb.sbid;
$$;

-- Name shown for a unit that sent a document inside the system (its external name when set).
CREATE OR REPLACE FUNCTION dbo.getItemVal1(uID integer) RETURNS TABLE(itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT coalesce(nullif((SELECT c.itemval_external FROM dbo.sbcnf c WHERE c.sbID = t.id), ''), t.name)::varchar
  FROM dbo.dfTree t WHERE t.id = getItemVal1.uID;
$$;




-- Opened from the lists: mark a distributed document, a share and a forwarding as read by the user.
CREATE OR REPLACE FUNCTION dbo.uYenigelenler2(u_rid integer, geid integer) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Kalem2User SET Okundu = true, okunmaTarihi = now() WHERE Kalem2User.u_rid = uYenigelenler2.u_rid AND geEvrakID = geid AND NOT Okundu;
$$;
CREATE OR REPLACE FUNCTION dbo.ugeHavaleUsr3(u_rid integer, hvlid integer) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.geHavaleUsr SET okundu = true, okunmaTarihi = now()
  WHERE gehid2 = hvlid AND NOT okundu AND otp = 2
    AND ((HavaleUsr AND (havaleID = u_rid OR EXISTS (SELECT 1 FROM dbo.Users x WHERE x.urid = havaleID AND x.proxyusrid = u_rid)))
      OR (NOT HavaleUsr AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = ugeHavaleUsr3.u_rid AND d.department_id = havaleID)));
$$;

-- Undo the cancellation of a document (rc_type 0 incoming, 3 outgoing).
CREATE OR REPLACE FUNCTION dbo.uiptalEvrak_Undo(gxRecID integer, usrID integer, userIP varchar DEFAULT '', rc_type integer DEFAULT 0)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF rc_type = 3 THEN UPDATE dbo.GidenEvrak SET eiptal = 0 WHERE giEvrakID = gxRecID AND eiptal <> 0;
  ELSE UPDATE dbo.GelenEvrak SET eiptal = 0 WHERE geEvrakID = gxRecID AND eiptal <> 0; END IF;
  GET DIAGNOSTICS n = ROW_COUNT;
  IF n > 0 THEN
    UPDATE dbo.iptalEvrak SET geriAlindi = true
    WHERE rid = (SELECT max(i.rid) FROM dbo.iptalEvrak i WHERE i.gxEvrakID = gxRecID AND i.rc_type = uiptalEvrak_Undo.rc_type AND NOT i.geriAlindi);
  END IF;
  RETURN n;
END $$;

-- ---------- edit (gelenevrak_duzelt) ----------

CREATE OR REPLACE FUNCTION dbo.sGelenEvrak9(geEvrakID integer)
RETURNS TABLE(geEvrakID integer, sube_ID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakSaati varchar, gYer varchar,
  gYerID integer, EvrakKayitNo varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, ekleyenKullaniciID integer,
  eiptal boolean, gSekli smallint, gEvrakKonusu varchar, gEvrakIlgi varchar, evrakturu smallint, ekler varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.geEvrakID, g.sube_ID, g.gEvrakNo, g.gEvrakTarihi, g.gEvrakSaati, g.gYer, g.gYerID, coalesce(g.EvrakKayitNo::varchar, ''),
    g.EvrakKayitTarihi, g.EvrakKayitSaati, g.ekleyenKullaniciID, g.eiptal <> 0, g.gSekli, g.gEvrakKonusu, g.gEvrakIlgi,
    g.evrakturu, g.ekler, g.aciklama
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = sGelenEvrak9.geEvrakID;
$$;

-- How many forwardings of a document have been taken up (a receiver opened or sent it back, or someone other than
-- its registrar forwarded it on); the routing made at registration alone does not count. -1 no such document.
CREATE OR REPLACE FUNCTION dbo.cgeHavale3(geEvrakID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN g.geEvrakID IS NULL THEN -1
    ELSE (SELECT count(*)::integer FROM dbo.geHavale h WHERE h.geEvrakID = g.geEvrakID
          AND (h.EkleyenUsrID <> g.ekleyenKullaniciID
               OR EXISTS (SELECT 1 FROM dbo.geHavaleUsr r WHERE r.gehid1 = h.gehid1 AND (r.okundu OR r.geriGonder)))) END
  FROM (SELECT 1) x LEFT JOIN dbo.GelenEvrak g ON g.geEvrakID = cgeHavale3.geEvrakID;
$$;

-- Saves the edited fields of a document not yet forwarded: 1, or -1 (no such document, cancelled, or forwarded).
CREATE OR REPLACE FUNCTION dbo.uGelenEvrak(geEvrakID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gYer varchar, gSekli smallint,
  gEvrakKonusu varchar, gEvrakIlgi varchar, evrakturu smallint, ekler varchar, aciklama varchar, UsrID integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF dbo.cgeHavale3(uGelenEvrak.geEvrakID) <> 0 THEN RETURN -1; END IF;
  UPDATE dbo.GelenEvrak g SET gEvrakNo = coalesce(uGelenEvrak.gEvrakNo, ''), gEvrakTarihi = uGelenEvrak.gEvrakTarihi,
    gYer = coalesce(uGelenEvrak.gYer, ''), gSekli = uGelenEvrak.gSekli,
    gEvrakKonusu_Ex = CASE WHEN g.gEvrakKonusu_Ex = g.gEvrakKonusu THEN coalesce(uGelenEvrak.gEvrakKonusu, '') ELSE g.gEvrakKonusu_Ex END,
    gEvrakKonusu = coalesce(uGelenEvrak.gEvrakKonusu, ''), gEvrakIlgi = coalesce(uGelenEvrak.gEvrakIlgi, ''),
    evrakturu = uGelenEvrak.evrakturu, ekler = coalesce(uGelenEvrak.ekler, ''), aciklama = coalesce(uGelenEvrak.aciklama, ''),
    userIP = left(coalesce(uGelenEvrak.userIP, ''), 40)
  WHERE g.geEvrakID = uGelenEvrak.geEvrakID AND g.eiptal = 0 AND g.gYerID IS NULL;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN CASE WHEN n = 1 THEN 1 ELSE -1 END;
END $$;

-- ---------- forwarding (gelenevrak_havale_yap) ----------

-- State of a forwarding as the pages read it: 1 waits for approval, 2 approved, 3 cancelled
-- (a header written approved at once carries its approval date).
CREATE OR REPLACE FUNCTION dbo.geHvlDrm(onay_tip_id smallint, onayTarihi timestamp, iptal boolean) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN iptal OR onay_tip_id = 3 THEN 3 WHEN onay_tip_id >= 2 OR onayTarihi IS NOT NULL THEN 2 ELSE 1 END;
$$;

-- Does receiver row h reach user u (himself, as deputy of the user, or through one of his units)?
CREATE OR REPLACE FUNCTION dbo.geHvlBana(HavaleUsr boolean, havaleID integer, u integer, vkl boolean) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN HavaleUsr THEN (NOT vkl AND havaleID = u)
              OR (vkl AND EXISTS (SELECT 1 FROM dbo.Users x WHERE x.urid = havaleID AND x.proxyusrid = u AND x.urid <> u))
    ELSE (NOT vkl AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u AND d.department_id = havaleID))
      OR (vkl AND EXISTS (SELECT 1 FROM dbo.Users2Department d JOIN dbo.Users x ON x.urid = d.u_rid
                          WHERE d.department_id = havaleID AND x.proxyusrid = u AND x.urid <> u)) END;
$$;

-- Header of the forwarding form: registry unit, registry no (-1: none), date, sender, subject; ehvl > 0 when the
-- user forwards a document forwarded to him (person to person, no approver); the unit and the user whose
-- pickers/approvers are offered.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak3x(geEvrakID integer, usrid integer, hxid integer DEFAULT -1)
RETURNS TABLE(CL1 integer, CL2 integer, CL3 varchar, CL4 varchar, CL5 varchar, CL6 integer, CL7 integer, CL8 integer)
LANGUAGE sql STABLE AS $$
  WITH h AS (SELECT r.gehid2, r.havaleID, r.HavaleUsr, r.kalemId FROM dbo.geHavaleUsr r
             WHERE r.geEvrakID = sGelenEvrak3x.geEvrakID AND NOT r.iptal AND r.otp = 2
               AND (dbo.geHvlBana(r.HavaleUsr, r.havaleID, sGelenEvrak3x.usrid, false) OR dbo.geHvlBana(r.HavaleUsr, r.havaleID, sGelenEvrak3x.usrid, true))
             ORDER BY (r.gehid2 = sGelenEvrak3x.hxid) DESC, r.HavaleUsr DESC, r.gehid2 DESC LIMIT 1)
  SELECT g.sube_ID, coalesce(g.EvrakKayitNo, 0), to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, g.gYer,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
    coalesce((SELECT h.gehid2 FROM h), 0),
    coalesce((SELECT CASE WHEN h.HavaleUsr THEN coalesce((SELECT min(d.department_id) FROM dbo.Users2Department d WHERE d.u_rid = h.havaleID), 0)
                         ELSE h.havaleID END FROM h), g.sube_ID),
    coalesce((SELECT CASE WHEN h.HavaleUsr THEN h.havaleID END FROM h), sGelenEvrak3x.usrid)
  FROM dbo.GelenEvrak g WHERE g.geEvrakID = sGelenEvrak3x.geEvrakID AND g.eiptal = 0;
$$;

-- Before forwarding to a receiver: -2 the document's own registry unit, > 0 an active forwarding to it exists,
-- 0 free; -1 no such document.
CREATE OR REPLACE FUNCTION dbo.cgeHavaleUsr2(geEvrakID integer, havaleID integer, HavaleUsr boolean) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN g.geEvrakID IS NULL THEN -1
    WHEN NOT cgeHavaleUsr2.HavaleUsr AND cgeHavaleUsr2.havaleID = g.sube_ID THEN -2
    ELSE (SELECT count(*)::integer FROM dbo.geHavaleUsr r JOIN dbo.geHavale h ON h.gehid1 = r.gehid1
          WHERE r.geEvrakID = cgeHavaleUsr2.geEvrakID AND r.havaleID = cgeHavaleUsr2.havaleID AND r.HavaleUsr = cgeHavaleUsr2.HavaleUsr
            AND NOT r.iptal AND dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) <> 3) END
  FROM (SELECT 1) x LEFT JOIN dbo.GelenEvrak g ON g.geEvrakID = cgeHavaleUsr2.geEvrakID;
$$;

-- ---------- approval (evrak_havale_onayla, evrak_havale_onayla2) ----------

-- Forwardings in state otp that user usrid approves, himself or as the deputy (with the forwarding right) of
-- their approver; vkl 1 for the latter.
CREATE OR REPLACE FUNCTION dbo.geHvlOnay(otp integer, usrid integer)
RETURNS TABLE(gehid1 integer, geEvrakID integer, vkl integer) LANGUAGE sql STABLE AS $$
  SELECT h.gehid1, h.geEvrakID, CASE WHEN h.OnayUsrID = usrid THEN 0 ELSE 1 END
  FROM dbo.geHavale h
  WHERE dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) = otp
    AND (h.OnayUsrID = usrid OR EXISTS (SELECT 1 FROM dbo.Users x WHERE x.urid = h.OnayUsrID AND x.proxyusrid = usrid AND x.pxusr_hvlevr_bk));
$$;
CREATE OR REPLACE FUNCTION dbo.rcgeHavale(otp integer, usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.geHvlOnay(otp, usrid);
$$;
-- [2] registry no, [3] date, [4] forwarding id, [5] sender, [6] subject, [7] forwarded by / note, [8] 1 as deputy.
CREATE OR REPLACE FUNCTION dbo.sgeHavale(otp smallint, usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(geEvrakID integer, sube_ID integer, EvrakKayitNo varchar, EvrakKayitTarihi varchar, gehid1 integer, gYer varchar,
  gEvrakKonusu varchar, aciklama varchar, vkl integer) LANGUAGE sql STABLE AS $$
  SELECT g.geEvrakID, g.sube_ID, coalesce(g.EvrakKayitNo::varchar, ''), to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, h.gehid1,
    replace(g.gYer, '++', ' ')::varchar, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
    (dbo.usrBlg(x.EkleyenUsrID) || CASE WHEN x.aciklama <> '' THEN ' - ' || x.aciklama ELSE '' END)::varchar, h.vkl
  FROM dbo.geHvlOnay(otp, usrid) h JOIN dbo.geHavale x ON x.gehid1 = h.gehid1 JOIN dbo.GelenEvrak g ON g.geEvrakID = h.geEvrakID
  ORDER BY h.gehid1 DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

-- Document, state (1 waiting, 2 approved, 3 cancelled) and the user the approver acts for, of a forwarding.
CREATE OR REPLACE FUNCTION dbo.sgeHavale5(gehid1 integer) RETURNS TABLE(geEvrakID integer, onay_tip_id smallint, vklusr integer)
LANGUAGE sql STABLE AS $$
  SELECT h.geEvrakID, dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal)::smallint, coalesce(h.vklusr, 0)
  FROM dbo.geHavale h WHERE h.gehid1 = sgeHavale5.gehid1;
$$;

-- Receivers of a forwarding (first column: the receiver row id).
CREATE OR REPLACE FUNCTION dbo.sgeHavaleUsr(gehid1 integer)
RETURNS TABLE(gehid2 integer, HavaleYeri varchar, Tur varchar, Bildirim varchar, Tarih varchar) LANGUAGE sql STABLE AS $$
  SELECT r.gehid2, CASE WHEN r.HavaleUsr THEN dbo.usrBlg(r.havaleID) ELSE dbo.dfTreePath(r.havaleID) END,
    (CASE WHEN r.HavaleUsr THEN 'Kişi' ELSE 'Birim' END)::varchar,
    concat_ws(' ', CASE WHEN r.sndSms THEN 'SMS' END, CASE WHEN r.sndEml THEN 'E-Posta' END)::varchar,
    to_char(r.insDate, 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.geHavaleUsr r WHERE r.gehid1 = sgeHavaleUsr.gehid1 AND NOT r.iptal ORDER BY r.gehid2;
$$;

-- 1 while the forwarding waits for approval, 0 when approved or cancelled, -1 no such forwarding.
CREATE OR REPLACE FUNCTION dbo.cgeHavale2(gehid1 integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) = 1 THEN 1 ELSE 0 END
                   FROM dbo.geHavale h WHERE h.gehid1 = cgeHavale2.gehid1), -1);
$$;

-- Removes a receiver from a forwarding waiting for approval.
CREATE OR REPLACE FUNCTION dbo.dgeHavaleUsr(gehid2 integer, IptalUsrID integer) RETURNS integer LANGUAGE sql AS $$
  WITH d AS (UPDATE dbo.geHavaleUsr r SET iptal = true, IptalUsrID = dgeHavaleUsr.IptalUsrID
             FROM dbo.geHavale h WHERE r.gehid2 = dgeHavaleUsr.gehid2 AND h.gehid1 = r.gehid1 AND NOT r.iptal
               AND dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) = 1 RETURNING 1)
  SELECT count(*)::integer FROM d;
$$;

-- Approve (2) or cancel (3) a waiting forwarding: 1 done, 0 not waiting any more, -1 no such forwarding / bad state.
-- Approving makes the receivers active (their inboxes; a unit's users get it in their unit inbox) and, with fvrt,
-- files the document under the approver's followed-document group.
CREATE OR REPLACE FUNCTION dbo.ugeHavale2(gehid1 integer, onay_tip_id integer, OnayUsrID integer, userIP varchar DEFAULT '', fvrt integer DEFAULT 0)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE h dbo.geHavale;
BEGIN
  IF ugeHavale2.onay_tip_id NOT IN (2, 3) THEN RETURN -1; END IF;
  SELECT * INTO h FROM dbo.geHavale x WHERE x.gehid1 = ugeHavale2.gehid1 FOR UPDATE;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) <> 1 THEN RETURN 0; END IF;
  IF ugeHavale2.onay_tip_id = 2 THEN
    UPDATE dbo.geHavale x SET onay_tip_id = 2, onayTarihi = now(), fvrt = coalesce(ugeHavale2.fvrt, 0),
      userIP = left(coalesce(ugeHavale2.userIP, ''), 40) WHERE x.gehid1 = h.gehid1;
    UPDATE dbo.geHavaleUsr r SET otp = 2 WHERE r.gehid1 = h.gehid1 AND NOT r.iptal;
    INSERT INTO dbo.Kalem2User (u_rid, geEvrakID, kalemID)
    SELECT DISTINCT d.u_rid, h.geEvrakID, r.havaleID FROM dbo.geHavaleUsr r JOIN dbo.Users2Department d ON d.department_id = r.havaleID
    JOIN dbo.Users u ON u.urid = d.u_rid
    WHERE r.gehid1 = h.gehid1 AND NOT r.iptal AND NOT r.HavaleUsr AND u.useron AND NOT u.silindi
      AND NOT EXISTS (SELECT 1 FROM dbo.Kalem2User k WHERE k.u_rid = d.u_rid AND k.geEvrakID = h.geEvrakID);
    IF coalesce(ugeHavale2.fvrt, 0) > 0 AND EXISTS (SELECT 1 FROM dbo.TakipEttigimEvrGruplari t WHERE t.rid = ugeHavale2.fvrt AND t.usrid = ugeHavale2.OnayUsrID)
       AND NOT EXISTS (SELECT 1 FROM dbo.TakipEttigimEvr t WHERE t.u_rid = ugeHavale2.OnayUsrID AND t.geEvrakID = h.geEvrakID AND NOT t.drm) THEN
      INSERT INTO dbo.TakipEttigimEvr (u_rid, geEvrakID, grupid) VALUES (ugeHavale2.OnayUsrID, h.geEvrakID, ugeHavale2.fvrt);
    END IF;
  ELSE
    UPDATE dbo.geHavale x SET onay_tip_id = 3, iptal = true, IptalUsrID = ugeHavale2.OnayUsrID, onayTarihi = now(),
      userIP = left(coalesce(ugeHavale2.userIP, ''), 40) WHERE x.gehid1 = h.gehid1;
    UPDATE dbo.geHavaleUsr r SET otp = 3 WHERE r.gehid1 = h.gehid1 AND NOT r.iptal;
  END IF;
  RETURN 1;
END $$;

-- ---------- forwarding inbox (gelenevrak_havale_yeni: new ones, gelenevrak_havale_gelen: all) ----------

-- Active receiver rows reaching xID: hvlTipi -1 user xID, 3 the users xID is deputy of, 1 unit xID (as deputy: the
-- units of those users), 0 the units of user xID; hvlBrmID the forwarding unit (0 person to person, -1 all);
-- yeni: only those not seen yet.
CREATE OR REPLACE FUNCTION dbo.geHvlGelen(xID integer, HavaleUsr boolean, hvlTipi integer, hvlBrmID integer, vkl boolean, yeni boolean)
RETURNS TABLE(gehid2 integer, gehid1 integer, geEvrakID integer, BrmID integer, EkleyenUsrID integer, aciklama varchar, insDate timestamp)
LANGUAGE sql STABLE AS $$
  SELECT r.gehid2, r.gehid1, r.geEvrakID, coalesce(h.BrmID, 0), h.EkleyenUsrID, h.aciklama, r.insDate
  FROM dbo.geHavaleUsr r JOIN dbo.geHavale h ON h.gehid1 = r.gehid1
  WHERE r.otp = 2 AND NOT r.iptal AND NOT h.iptal AND (NOT yeni OR NOT r.okundu)
    AND (coalesce(hvlBrmID, -1) = -1 OR coalesce(h.BrmID, 0) = hvlBrmID)
    AND CASE WHEN hvlTipi = 0 THEN NOT r.HavaleUsr AND dbo.geHvlBana(false, r.havaleID, xID, vkl)
             WHEN hvlTipi = 1 AND NOT vkl THEN NOT r.HavaleUsr AND r.havaleID = xID
             WHEN hvlTipi IN (-1, 3) THEN r.HavaleUsr AND dbo.geHvlBana(true, r.havaleID, xID, vkl)
             ELSE r.HavaleUsr = coalesce(HavaleUsr, r.HavaleUsr) AND dbo.geHvlBana(r.HavaleUsr, r.havaleID, xID, vkl) END;
$$;

-- Units the new forwardings came from (value 0: person to person); Havale_gex 2: as deputy.
CREATE OR REPLACE FUNCTION dbo.sgeHavaleBrm(xID integer, HavaleUsr boolean, hvlTipi smallint, Havale_gex smallint DEFAULT 1)
RETURNS TABLE(BrmID integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT DISTINCT g.BrmID, CASE WHEN g.BrmID > 0 THEN dbo.brmAd(g.BrmID) ELSE 'Kişiden Kişiye Havale' END::varchar
  FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, -1, Havale_gex = 2, true) g ORDER BY 2;
$$;

-- New-forwarding rows of the inbox grid (geEvrakID, gehid2 and aciklama are read by the page).
CREATE OR REPLACE FUNCTION dbo.geHvlSatir(xID integer, HavaleUsr boolean, hvlTipi integer, hvlBrmID integer, vkl boolean, srec integer)
RETURNS TABLE(gehid2 integer, geEvrakID integer, EvrakKayitNo varchar, KayitTarihi varchar, GeldigiYer varchar, Konu varchar,
  HavaleEden varchar, HavaleTarihi varchar, aciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT r.gehid2, r.geEvrakID, coalesce(g.EvrakKayitNo::varchar, ''), to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar,
    replace(g.gYer, '++', ' ')::varchar, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
    (dbo.usrBlg(r.EkleyenUsrID) || CASE WHEN r.BrmID > 0 THEN ' (' || dbo.brmAd(r.BrmID) || ')' ELSE '' END)::varchar,
    to_char(r.insDate, 'DD.MM.YYYY HH24:MI')::varchar, r.aciklama
  FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, hvlBrmID, vkl, true) r JOIN dbo.GelenEvrak g ON g.geEvrakID = r.geEvrakID
  ORDER BY r.gehid2 DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT CASE WHEN srec IS NULL THEN NULL ELSE 20 END;
$$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_gegi1(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1) RETURNS integer
LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, hvlBrmID, false, true); $$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_gegi2(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1) RETURNS integer
LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, hvlBrmID, true, true); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi1(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(gehid2 integer, geEvrakID integer, EvrakKayitNo varchar, KayitTarihi varchar, GeldigiYer varchar, Konu varchar,
  HavaleEden varchar, HavaleTarihi varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlSatir(xID, HavaleUsr, hvlTipi, hvlBrmID, false, coalesce(srec, 0)); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi2(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(gehid2 integer, geEvrakID integer, EvrakKayitNo varchar, KayitTarihi varchar, GeldigiYer varchar, Konu varchar,
  HavaleEden varchar, HavaleTarihi varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlSatir(xID, HavaleUsr, hvlTipi, hvlBrmID, true, coalesce(srec, 0)); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi1x(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1)
RETURNS TABLE(gehid2 integer) LANGUAGE sql STABLE AS $$ SELECT g.gehid2 FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, hvlBrmID, false, true) g; $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi2x(xID integer, HavaleUsr boolean, hvlTipi smallint, hvlBrmID integer DEFAULT -1)
RETURNS TABLE(gehid2 integer) LANGUAGE sql STABLE AS $$ SELECT g.gehid2 FROM dbo.geHvlGelen(xID, HavaleUsr, hvlTipi, hvlBrmID, true, true) g; $$;

-- Marks a new forwarding as seen by OUsrID (prmt 0 and 2: as deputy); it leaves the new-forwarding list.
CREATE OR REPLACE FUNCTION dbo.ugeHavaleUsr(gehid2 integer, havaleID integer, HavaleUsr boolean, OUsrID integer, prmt smallint DEFAULT 1,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE sql AS $$
  WITH u AS (UPDATE dbo.geHavaleUsr r SET okundu = true, okunmaTarihi = now()
             WHERE r.gehid2 = ugeHavaleUsr.gehid2 AND NOT r.okundu AND r.otp = 2 AND NOT r.iptal
               AND (dbo.geHvlBana(r.HavaleUsr, r.havaleID, OUsrID, prmt IN (0, 2)) OR (NOT r.HavaleUsr AND r.havaleID = ugeHavaleUsr.havaleID
                    AND EXISTS (SELECT 1 FROM dbo.ssbcnf_evrak_akis_kalem(OUsrID) k WHERE k.id = r.havaleID)))
             RETURNING 1)
  SELECT count(*)::integer FROM u;
$$;

-- The user's units, for the list of forwardings to a unit.
CREATE OR REPLACE FUNCTION dbo.sEvrakCikisKalemi2(urid integer, utp integer DEFAULT 0, aki integer DEFAULT 0)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, dbo.dfTreePath(t.id) FROM dbo.dfTree t
  WHERE t.recStatus = 1 AND t.id IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = sEvrakCikisKalemi2.urid)
  ORDER BY 2;
$$;

-- Every active forwarding (seen or not): 1 to user havaleID, 3 to the users havaleID is deputy of, 2 to unit havaleID.
-- [1] receiver row, [2] document, [3] subject, [4] sender, [5] registry no, [6] forwarded on, [7] by whom / note,
-- [8] document (deputy rows), [9] registered on.
CREATE OR REPLACE FUNCTION dbo.geHvlTum(tip integer, havaleID integer, srec integer)
RETURNS TABLE(rn bigint, gehid2 integer, geEvrakID integer, gEvrakKonusu varchar, gYer varchar, EvrakKayitNo varchar,
  insDate timestamp, aciklama varchar, vklEvrakID integer, EvrakKayitTarihi timestamp) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (ORDER BY r.gehid2 DESC), r.gehid2, r.geEvrakID,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, replace(g.gYer, '++', ' ')::varchar,
    coalesce(g.EvrakKayitNo::varchar, ''), r.insDate,
    (dbo.usrBlg(r.EkleyenUsrID) || CASE WHEN r.aciklama <> '' THEN ' - ' || r.aciklama ELSE '' END)::varchar,
    CASE WHEN tip = 3 THEN r.geEvrakID ELSE 0 END, g.EvrakKayitTarihi
  FROM dbo.geHvlGelen(havaleID, tip <> 2, CASE tip WHEN 1 THEN -1 WHEN 3 THEN 3 ELSE 1 END, -1, tip = 3, false) r
  JOIN dbo.GelenEvrak g ON g.geEvrakID = r.geEvrakID
  ORDER BY r.gehid2 DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT CASE WHEN srec IS NULL THEN NULL ELSE 20 END;
$$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_ge1(havaleID integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geHvlTum(1, havaleID, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_ge2(havaleID integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geHvlTum(2, havaleID, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_ge3(havaleID integer) RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.geHvlTum(3, havaleID, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_ge1(havaleID integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, gehid2 integer, geEvrakID integer, gEvrakKonusu varchar, gYer varchar, EvrakKayitNo varchar,
  insDate timestamp, aciklama varchar, vklEvrakID integer, EvrakKayitTarihi timestamp)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlTum(1, havaleID, coalesce(srec, 0)); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_ge2(havaleID integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, gehid2 integer, geEvrakID integer, gEvrakKonusu varchar, gYer varchar, EvrakKayitNo varchar,
  insDate timestamp, aciklama varchar, vklEvrakID integer, EvrakKayitTarihi timestamp)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlTum(2, havaleID, coalesce(srec, 0)); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_ge3(havaleID integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, gehid2 integer, geEvrakID integer, gEvrakKonusu varchar, gYer varchar, EvrakKayitNo varchar,
  insDate timestamp, aciklama varchar, vklEvrakID integer, EvrakKayitTarihi timestamp)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlTum(3, havaleID, coalesce(srec, 0)); $$;

-- ---------- forwardings made (gelenevrak_havale_edilen), of a document (evrak_havale2xlist/2), send back ----------

-- Forwardings made by urid (tip 3, with their approver) or approved by urid (tip 4, with their sender), in
-- state otp (1 waiting, 2 approved, 3 cancelled, 0 all).
CREATE OR REPLACE FUNCTION dbo.geHvlEdilen(tip integer, urid integer, otp integer, srec integer)
RETURNS TABLE(geEvrakID integer, gehid1 integer, EvrakKayitNo varchar, Konu varchar, Kullanici varchar, HavaleYeri varchar,
  Tarih varchar) LANGUAGE sql STABLE AS $$
  SELECT h.geEvrakID, h.gehid1, coalesce(g.EvrakKayitNo::varchar, ''),
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
    dbo.usrBlg(CASE WHEN tip = 3 THEN h.OnayUsrID ELSE h.EkleyenUsrID END),
    coalesce((SELECT string_agg(CASE WHEN r.HavaleUsr THEN dbo.usrBlg(r.havaleID) ELSE dbo.brmAd(r.havaleID) END, ', ' ORDER BY r.gehid2)
              FROM dbo.geHavaleUsr r WHERE r.gehid1 = h.gehid1 AND NOT r.iptal), '')::varchar,
    to_char(h.insDate, 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.geHavale h JOIN dbo.GelenEvrak g ON g.geEvrakID = h.geEvrakID
  WHERE CASE WHEN tip = 3 THEN h.EkleyenUsrID = urid ELSE h.OnayUsrID = urid AND h.EkleyenUsrID <> urid END
    AND (coalesce(otp, 0) <= 0 OR dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) = otp)
  ORDER BY h.gehid1 DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT CASE WHEN srec IS NULL THEN NULL ELSE 20 END;
$$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_gegi3(urid integer, otp smallint DEFAULT 2) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.geHvlEdilen(3, urid, otp, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.rcHavale_gegi4(urid integer, otp smallint DEFAULT 2) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.geHvlEdilen(4, urid, otp, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi3(usrid integer, otp smallint DEFAULT 2, srec integer DEFAULT 0)
RETURNS TABLE(geEvrakID integer, gehid1 integer, EvrakKayitNo varchar, Konu varchar, Kullanici varchar, HavaleYeri varchar, Tarih varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlEdilen(3, usrid, otp, coalesce(srec, 0)); $$;
CREATE OR REPLACE FUNCTION dbo.sHavale_gegi4(usrid integer, otp smallint DEFAULT 2, srec integer DEFAULT 0)
RETURNS TABLE(geEvrakID integer, gehid1 integer, EvrakKayitNo varchar, Konu varchar, Kullanici varchar, HavaleYeri varchar, Tarih varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlEdilen(4, usrid, otp, coalesce(srec, 0)); $$;

-- Receiver rows of a document's forwardings (first column: the receiver row id), all or those urid made or got.
CREATE OR REPLACE FUNCTION dbo.geHvlBelge(gid integer, urid integer)
RETURNS TABLE(gehid2 integer, HavaleEden varchar, HavaleYeri varchar, Onayci varchar, Durum varchar, Goruldu varchar, Tarih varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$
  SELECT r.gehid2, dbo.usrBlg(h.EkleyenUsrID), CASE WHEN r.HavaleUsr THEN dbo.usrBlg(r.havaleID) ELSE dbo.dfTreePath(r.havaleID) END,
    dbo.usrBlg(h.OnayUsrID),
    (CASE WHEN r.iptal AND r.geriGonder THEN 'Geri gönderildi' WHEN r.iptal THEN 'İptal'
          ELSE CASE dbo.geHvlDrm(h.onay_tip_id, h.onayTarihi, h.iptal) WHEN 1 THEN 'Onay bekliyor' WHEN 2 THEN 'Onaylandı' ELSE 'İptal' END END)::varchar,
    (CASE WHEN r.okundu THEN to_char(r.okunmaTarihi, 'DD.MM.YYYY HH24:MI') ELSE '' END)::varchar,
    to_char(r.insDate, 'DD.MM.YYYY HH24:MI')::varchar,
    (CASE WHEN r.explain1 <> '' THEN r.explain1 ELSE h.aciklama END)::varchar
  FROM dbo.geHavaleUsr r JOIN dbo.geHavale h ON h.gehid1 = r.gehid1
  WHERE r.geEvrakID = gid AND (urid IS NULL OR h.EkleyenUsrID = urid OR (r.HavaleUsr AND r.havaleID = urid))
  ORDER BY r.gehid2;
$$;
CREATE OR REPLACE FUNCTION dbo.sgeHavale2(geEvrakID integer)
RETURNS TABLE(gehid2 integer, HavaleEden varchar, HavaleYeri varchar, Onayci varchar, Durum varchar, Goruldu varchar, Tarih varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlBelge(geEvrakID, NULL); $$;
CREATE OR REPLACE FUNCTION dbo.sgeHavale4(geEvrakID integer, urid integer)
RETURNS TABLE(gehid2 integer, HavaleEden varchar, HavaleYeri varchar, Onayci varchar, Durum varchar, Goruldu varchar, Tarih varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.geHvlBelge(geEvrakID, urid); $$;

-- The receivers of one forwarding and what became of them (read-only).
CREATE OR REPLACE FUNCTION dbo.sgeHavale3(gehid1 integer)
RETURNS TABLE(gehid2 integer, HavaleEden varchar, HavaleYeri varchar, Onayci varchar, Durum varchar, Goruldu varchar, Tarih varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$
  SELECT b.* FROM dbo.geHavale h, dbo.geHvlBelge(h.geEvrakID, NULL) b
  WHERE h.gehid1 = sgeHavale3.gehid1 AND b.gehid2 IN (SELECT r.gehid2 FROM dbo.geHavaleUsr r WHERE r.gehid1 = h.gehid1);
$$;

-- Cancels one receiver of a forwarding: -2 no such receiver, -3 no header, -4 a unit that has already opened it,
-- -1 not the forwarding's sender/approver (or already cancelled), 1 done.
CREATE OR REPLACE FUNCTION dbo.dgeHavale(gehid2 integer, usrId integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r dbo.geHavaleUsr; h dbo.geHavale;
BEGIN
  SELECT * INTO r FROM dbo.geHavaleUsr x WHERE x.gehid2 = dgeHavale.gehid2;
  IF NOT FOUND THEN RETURN -2; END IF;
  SELECT * INTO h FROM dbo.geHavale x WHERE x.gehid1 = r.gehid1;
  IF NOT FOUND THEN RETURN -3; END IF;
  IF r.iptal OR NOT (usrId IN (h.EkleyenUsrID, coalesce(h.OnayUsrID, 0)) OR EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = usrId AND u.USRType = 1)) THEN
    RETURN -1;
  END IF;
  IF NOT r.HavaleUsr AND (r.okundu OR EXISTS (SELECT 1 FROM dbo.Kalem2User k WHERE k.geEvrakID = r.geEvrakID AND k.kalemID = r.havaleID AND k.Okundu)) THEN
    RETURN -4;
  END IF;
  UPDATE dbo.geHavaleUsr x SET iptal = true, IptalUsrID = dgeHavale.usrId WHERE x.gehid2 = r.gehid2;
  IF NOT r.HavaleUsr THEN
    DELETE FROM dbo.Kalem2User k WHERE k.geEvrakID = r.geEvrakID AND k.kalemID = r.havaleID AND NOT k.Okundu;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.geHavaleUsr x WHERE x.gehid1 = h.gehid1 AND NOT x.iptal) THEN
    UPDATE dbo.geHavale x SET iptal = true, IptalUsrID = dgeHavale.usrId WHERE x.gehid1 = h.gehid1;
  END IF;
  RETURN 1;
END $$;

-- The document of a receiver row (the send-back form; a negative id stands for a personal one).
CREATE OR REPLACE FUNCTION dbo.sGelenEvrakFromGeHid2(gehid2 integer)
RETURNS TABLE(EvrakKayitNo varchar, EvrakKayitTarihi varchar, gEvrakKonusu varchar, gYer varchar, usrblg varchar, geEvrakID integer)
LANGUAGE sql STABLE AS $$
  SELECT coalesce(g.EvrakKayitNo::varchar, ''), to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar,
    (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar, g.gYer,
    dbo.usrBlg(r.EkleyenUsrID), g.geEvrakID
  FROM dbo.geHavaleUsr r JOIN dbo.GelenEvrak g ON g.geEvrakID = r.geEvrakID WHERE r.gehid2 = abs(sGelenEvrakFromGeHid2.gehid2);
$$;

-- The receiver sends a forwarding back with a reason: the row is cancelled and leaves his inbox.
CREATE OR REPLACE FUNCTION dbo.iGeHavaleSend2Back(gehid2 integer, geEvrakID integer, usr_id integer, kalemId integer DEFAULT -1, explain1 varchar DEFAULT '')
RETURNS integer LANGUAGE sql AS $$
  WITH u AS (UPDATE dbo.geHavaleUsr r SET iptal = true, geriGonder = true, IptalUsrID = usr_id, okundu = true,
               okunmaTarihi = coalesce(r.okunmaTarihi, now()), explain1 = left(coalesce(iGeHavaleSend2Back.explain1, ''), 2000)
             WHERE r.gehid2 = abs(iGeHavaleSend2Back.gehid2) AND r.geEvrakID = iGeHavaleSend2Back.geEvrakID AND NOT r.iptal
               AND (dbo.geHvlBana(r.HavaleUsr, r.havaleID, usr_id, false) OR dbo.geHvlBana(r.HavaleUsr, r.havaleID, usr_id, true)
                    OR (NOT r.HavaleUsr AND r.havaleID = iGeHavaleSend2Back.kalemId))
             RETURNING 1)
  SELECT count(*)::integer FROM u;
$$;


-- Print all (printAll.aspx, type 3): the stored PDF files of an outgoing document, the letters sent to its
-- destinations first, then its PDF attachments.
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube6(gxEvrakID integer) RETURNS TABLE(dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT f FROM (
    SELECT DISTINCT ON (s.edosyaAdiMD5) s.edosyaAdiMD5 AS f, 0 AS k, s.gisbID AS o FROM dbo.Giden2Sube s
    WHERE s.giEvrakID = sGiden2Sube6.gxEvrakID AND coalesce(s.edosyaAdiMD5, '') <> ''
    UNION ALL
    SELECT e.dosyaAdiMD5, 1, e.ekID FROM dbo.gxDosyaEkleri e
    WHERE e.gxEvrakID = sGiden2Sube6.gxEvrakID AND e.rc_type = 3 AND NOT e.silindi AND lower(e.dosyaAdi) LIKE '%.pdf') x
  ORDER BY k, o;
$$;
