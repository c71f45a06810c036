-- Procedures of the incoming-document intake: register a new incoming document (gelenevrak_yeni, gelenevrak_son),
-- attachments (multifileUpload, multifileTmp, prepareFile.ashx), scanned documents (gelenevrak_scan2gelen,
-- gelenevrak_scan2havale), faxes (GelenFax, GelenFax2Havale, ImgViewer2), e-mails (email_gelen,
-- gelenevrak_eposta2havale), documents sent inside the system (gelenevrak_yeni_gelen/2, evrak_gelen2gelen)
-- and the unit distribution inbox (gelenevrak_yeni_gelen3).
-- Attachment record types (svtp of multifileUpload/multifileTmp, @ of prepareFile.ashx): 1 a reserved upload
-- group (gxDosyaEkleriTmp, gxEvrakID = the group), 2 a file of an incoming document (gxDosyaEkleri rc_type 0),
-- 3 of an outgoing document (rc_type 3), 4 of a draft (rc_type 4), 5 a scan (Scan2GelenEvrak), 6/7 archive
-- incoming/outgoing (rc_type 1/2), 8 the file sent to a destination (Giden2Sube), 9 an e-mail attachment.
-- Forwarding (geHavale): onay_tip_id 2 once approved (the adder is the approver), 1 while it waits.
SET search_path = dbo, public;

-- The mail service stores the body PDF of a mail as one of its attachment rows.
ALTER TABLE dbo.InboxMailFileAttach ADD COLUMN IF NOT EXISTS isBody boolean NOT NULL DEFAULT false;

-- ---------- form lists ----------

-- The user's default arrival method and document type for new incoming documents.
CREATE OR REPLACE FUNCTION dbo.sUserSettings_gee(urid integer)
RETURNS TABLE(gee_gesek smallint, gee_etur smallint) LANGUAGE sql STABLE AS $$
  SELECT u.gee_gesek, u.gee_etur FROM dbo.Users u WHERE u.urid = sUserSettings_gee.urid;
$$;

-- Approvers of a forwarding: "user;deputy" (deputy 0 unless the approver is on leave with a deputy) for the
-- user himself and the users of his units.
CREATE OR REPLACE FUNCTION dbo.sEvrakOnaycilar_havale(urid integer)
RETURNS TABLE(id varchar, namesurname varchar, vklusr integer) LANGUAGE sql STABLE AS $$
  SELECT u.urid::varchar, (u.namesurname || CASE WHEN u.title <> '' THEN ', ' || u.title ELSE '' END)::varchar,
         CASE WHEN u.izinliyim AND u.proxyusrid > 0 THEN u.proxyusrid ELSE 0 END
  FROM dbo.Users u
  WHERE u.useron AND NOT u.silindi
    AND (u.urid = sEvrakOnaycilar_havale.urid OR EXISTS (SELECT 1 FROM dbo.Users2Department a JOIN dbo.Users2Department b
         ON b.department_id = a.department_id WHERE a.u_rid = sEvrakOnaycilar_havale.urid AND b.u_rid = u.urid))
  ORDER BY u.urid <> sEvrakOnaycilar_havale.urid, u.namesurname;
$$;

-- The sender text as the system knows it: a unit or external unit of that name (a leading "[code] " is
-- ignored) gives its stored name; any other text comes back as typed.
CREATE OR REPLACE FUNCTION dbo.getTreeValFrmTxt(SVAL varchar) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce(
    (SELECT t.name FROM dbo.dfTree t WHERE lower(t.name) = lower(trim(regexp_replace(coalesce(SVAL, ''), '^\s*\[[^\]]*\]\s*', ''))) LIMIT 1),
    (SELECT b.unvan FROM dbo.sDisiBirim b WHERE lower(b.unvan) = lower(trim(coalesce(SVAL, ''))) LIMIT 1),
    trim(coalesce(SVAL, '')))::varchar;
$$;

-- ---------- new incoming document ----------

-- The id the next incoming document gets.
CREATE OR REPLACE FUNCTION dbo.getRef_GelenEvrak() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.gelenevrak', 'geevrakid'))::integer;
$$;

-- Duplicate check: the number of live incoming documents of the unit with the same sender, subject,
-- number and date (0: none).
CREATE OR REPLACE FUNCTION dbo.cGelenEvrak(gyer varchar, konusu varchar, evrakno varchar, gtarih timestamp, kalemId integer)
RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.GelenEvrak g
  WHERE g.eiptal = 0 AND g.sube_ID = cGelenEvrak.kalemId AND lower(g.gYer) = lower(coalesce(cGelenEvrak.gyer, ''))
    AND lower(g.gEvrakKonusu) = lower(coalesce(cGelenEvrak.konusu, '')) AND g.gEvrakNo = coalesce(cGelenEvrak.evrakno, '')
    AND g.gEvrakTarihi::date = cGelenEvrak.gtarih::date;
$$;

-- Registers an incoming document under the reserved id and returns it. -1 the id is taken, -2 registering
-- for another user who has not made the user his deputy for it, -3 the scan is already registered or
-- cancelled, -4 the subject is undefined or closed, -5 the mail is missing or already registered, -6 the
-- file chosen as the main file of a mail is not one of its files. A scan or a mail brings its files along.
CREATE OR REPLACE FUNCTION dbo.iGelenEvrak(geEvrakID integer, sube_ID integer, gEvrakNo varchar, sbno varchar DEFAULT '',
  gEvrakTarihi timestamp DEFAULT NULL, gYer varchar DEFAULT '', gYerID integer DEFAULT NULL, gSekli smallint DEFAULT 0,
  gEvrakKonusu varchar DEFAULT '', konuID integer DEFAULT NULL, gEvrakIlgi varchar DEFAULT '', evrakturu smallint DEFAULT 0,
  ekler varchar DEFAULT '', aciklama varchar DEFAULT '', pibar varchar DEFAULT '', usr_id integer DEFAULT NULL,
  onayUsr2 integer DEFAULT 0, cikisBrm2 integer DEFAULT NULL, sd_erisim_no varchar DEFAULT '', userIP varchar DEFAULT '',
  kurumsal boolean DEFAULT false, doclangId smallint DEFAULT 0, bilgiEdinme smallint DEFAULT 0,
  guvenlikKdGecerlilik timestamp DEFAULT NULL, arsivFormati smallint DEFAULT 0, tekifHaklariKanunu boolean DEFAULT false,
  gEvrakKonusu_Ex varchar DEFAULT '', Scan2GelenEvrakId integer DEFAULT NULL, relatedRecordID integer DEFAULT NULL,
  relationType integer DEFAULT NULL, relatedGroupId integer DEFAULT NULL, MailID integer DEFAULT NULL,
  MailBodyID integer DEFAULT NULL, IncludeMailBody boolean DEFAULT true)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
  v_no integer;
  v_bar varchar := nullif(trim(coalesce(iGelenEvrak.pibar, '')), '');
  v_scan dbo.Scan2GelenEvrak;
  v_mail dbo.InboxMail;
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.geEvrakID = iGelenEvrak.geEvrakID) THEN RETURN -1; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = iGelenEvrak.konuID AND k.recStatus = 1) THEN RETURN -4; END IF;
  IF coalesce(cikisBrm2, 0) > 0 AND cikisBrm2 <> usr_id AND NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iGelenEvrak.cikisBrm2
       AND u.proxyusrid = iGelenEvrak.usr_id AND u.pxusr_yge_evr) THEN
    RETURN -2;
  END IF;
  IF Scan2GelenEvrakId IS NOT NULL THEN
    SELECT * INTO v_scan FROM dbo.Scan2GelenEvrak s WHERE s.recID = iGelenEvrak.Scan2GelenEvrakId FOR UPDATE;
    IF NOT FOUND OR v_scan.drm <> 0 THEN RETURN -3; END IF;
    v_bar := coalesce(v_bar, nullif(v_scan.Barcode, ''));
  END IF;
  IF MailID IS NOT NULL THEN
    SELECT * INTO v_mail FROM dbo.InboxMail m WHERE m.MailID = iGelenEvrak.MailID FOR UPDATE;
    IF NOT FOUND OR v_mail.geEvrakID IS NOT NULL OR v_mail.Folderx = 2 THEN RETURN -5; END IF;
    IF MailBodyID IS NOT NULL AND MailBodyID IS DISTINCT FROM v_mail.bodyId AND NOT EXISTS (SELECT 1 FROM dbo.InboxMailFileAttach a
         WHERE a.MailID = iGelenEvrak.MailID AND a.ekID = iGelenEvrak.MailBodyID AND lower(a.dosyaAdi) LIKE '%.pdf') THEN
      RETURN -6;
    END IF;
  END IF;

  SELECT coalesce(max(g.EvrakKayitNo), 0) + 1 INTO v_no FROM dbo.GelenEvrak g
  WHERE g.sube_ID = iGelenEvrak.sube_ID AND date_part('year', g.EvrakKayitTarihi) = date_part('year', now());

  INSERT INTO dbo.GelenEvrak (geEvrakID, sube_ID, msube_ID, EvrakKayitNo, gEvrakNo, gEvrakTarihi, gYer, gYerID, gSekli, gEvrakKonusu,
    gEvrakKonusu_Ex, konuID, gEvrakIlgi, evrakturu, ekler, aciklama, pibar, sbno, sd_erisim_no, ekleyenKullaniciID, onayUsr2, cikisBrm2,
    vklusr, kurumsal, doclangId, bilgiEdinme, guvenlikKdGecerlilik, arsivFormati, tekifHaklariKanunu, Scan2GelenEvrakId, MailID,
    relatedRecordID, relationType, relatedGroupId, userIP)
  VALUES (iGelenEvrak.geEvrakID, iGelenEvrak.sube_ID, dbo.dfTreeRoot(iGelenEvrak.sube_ID), v_no, coalesce(iGelenEvrak.gEvrakNo, ''),
    iGelenEvrak.gEvrakTarihi, coalesce(iGelenEvrak.gYer, ''), nullif(iGelenEvrak.gYerID, 0), coalesce(iGelenEvrak.gSekli, 0),
    coalesce(iGelenEvrak.gEvrakKonusu, ''), coalesce(nullif(iGelenEvrak.gEvrakKonusu_Ex, ''), iGelenEvrak.gEvrakKonusu, ''),
    iGelenEvrak.konuID, coalesce(iGelenEvrak.gEvrakIlgi, ''), coalesce(iGelenEvrak.evrakturu, 0), coalesce(iGelenEvrak.ekler, ''),
    coalesce(iGelenEvrak.aciklama, ''), coalesce(v_bar, dbo.getNWBarcode()), nullif(iGelenEvrak.sbno, ''),
    nullif(iGelenEvrak.sd_erisim_no, ''), iGelenEvrak.usr_id, nullif(iGelenEvrak.onayUsr2, 0), iGelenEvrak.cikisBrm2,
    CASE WHEN coalesce(iGelenEvrak.cikisBrm2, 0) > 0 AND iGelenEvrak.cikisBrm2 <> iGelenEvrak.usr_id THEN iGelenEvrak.usr_id END,
    coalesce(iGelenEvrak.kurumsal, false), coalesce(iGelenEvrak.doclangId, 0), coalesce(iGelenEvrak.bilgiEdinme, 0),
    iGelenEvrak.guvenlikKdGecerlilik, coalesce(iGelenEvrak.arsivFormati, 0), coalesce(iGelenEvrak.tekifHaklariKanunu, false),
    iGelenEvrak.Scan2GelenEvrakId, iGelenEvrak.MailID, iGelenEvrak.relatedRecordID, iGelenEvrak.relationType,
    iGelenEvrak.relatedGroupId, left(coalesce(iGelenEvrak.userIP, ''), 40));

  IF v_scan.recID IS NOT NULL THEN
    UPDATE dbo.Scan2GelenEvrak s SET drm = 1, GelenEvrakId = iGelenEvrak.geEvrakID WHERE s.recID = v_scan.recID;
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5,
      OrjFileName, OrjFileId, OrjFileSize, OrjFileExt, ekleyenUsrID)
    SELECT coalesce(f.id, nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid'))), iGelenEvrak.geEvrakID, 0, f.ana, f.ad,
           coalesce(v_scan.dosya_aciklama, ''), f.ext, coalesce(f.sz, 0), f.md5, f.ad, f.id, f.sz, f.ext, iGelenEvrak.usr_id
    FROM (VALUES (v_scan.OrjFileId, true, v_scan.DispFileName, coalesce(v_scan.OrjFileExt, 'pdf'), v_scan.OrjFileSize, v_scan.OrjFileName),
                 (v_scan.OrjFileId2, false, v_scan.DispFileName || '.' || coalesce(v_scan.OrjFileExt2, 'gz'), coalesce(v_scan.OrjFileExt2, 'gz'),
                  v_scan.OrjFileSize2, v_scan.OrjFileName2)) f(id, ana, ad, ext, sz, md5)
    WHERE f.md5 IS NOT NULL AND f.md5 <> '';
  END IF;

  IF v_mail.MailID IS NOT NULL THEN
    UPDATE dbo.InboxMail m SET geEvrakID = iGelenEvrak.geEvrakID, Folderx = 0 WHERE m.MailID = v_mail.MailID;
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaAdiMD5, OrjFileName,
      ekleyenUsrID)
    SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), iGelenEvrak.geEvrakID, 0,
           (a.ekID = iGelenEvrak.MailBodyID) OR (a.isBody AND iGelenEvrak.MailBodyID IS NOT DISTINCT FROM v_mail.bodyId),
           coalesce(nullif(a.FileNamex1, ''), a.dosyaAdi), a.FileExplain1,
           lower(substring(coalesce(nullif(a.FileNamex1, ''), a.dosyaAdi) from '\.([^.]*)$')), a.dosyaAdiMD5, a.dosyaAdi, iGelenEvrak.usr_id
    FROM dbo.InboxMailFileAttach a
    WHERE a.MailID = v_mail.MailID AND (NOT a.isBody OR coalesce(iGelenEvrak.IncludeMailBody, true))
    ORDER BY a.ekID;
  END IF;
  RETURN iGelenEvrak.geEvrakID;
END $$;

-- Details of an earlier record a new document is linked to (rc_type 0..3), in the order the form reads them.
CREATE OR REPLACE FUNCTION dbo.sgxEvrakBilgi3x(gxId integer, rc_type smallint)
RETURNS TABLE(evrakno varchar, evraktarihi timestamp, gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar, gSekli smallint,
  evrakturu smallint, ekler varchar, aciklama varchar, grp_id integer, gEvrakKonusu_Ex varchar) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo::varchar, g.gEvrakTarihi, g.gEvrakKonusu, g.konuID, g.gEvrakIlgi, g.gSekli, g.evrakturu, g.ekler, g.aciklama,
         coalesce(g.grp_id, -1), g.gEvrakKonusu_Ex
  FROM dbo.GelenEvrak g WHERE sgxEvrakBilgi3x.rc_type = 0 AND g.geEvrakID = sgxEvrakBilgi3x.gxId
  UNION ALL
  SELECT g.gEvrakNo::varchar, g.gEvrakTarihi, g.gEvrakKonusu, g.konuID, g.gEvrakIlgi, g.gSekli, g.evrakturu, g.ekler, g.aciklama,
         coalesce(g.grp_id, -1), g.gEvrakKonusu_Ex
  FROM dbo.a_GelenEvrak g WHERE sgxEvrakBilgi3x.rc_type = 1 AND g.geEvrakID = sgxEvrakBilgi3x.gxId
  UNION ALL
  SELECT g.gEvrakNo::varchar, g.gEvrakTarihi, g.gEvrakKonusu, g.konuID, g.gEvrakIlgi, g.gSekli, g.evrakturu, g.ekler, g.aciklama,
         coalesce(g.grp_id, -1), g.gEvrakKonusu_Ex
  FROM dbo.a_GidenEvrak g WHERE sgxEvrakBilgi3x.rc_type = 2 AND g.giEvrakID = sgxEvrakBilgi3x.gxId
  UNION ALL
  SELECT g.gEvrakNo::varchar, g.gEvrakTarihi, g.gEvrakKonusu, g.konuID, g.gEvrakIlgi, g.gSekli, g.evrakturu, g.ekler, g.aciklama,
         coalesce(g.grp_id, -1), g.gEvrakKonusu_Ex
  FROM dbo.GidenEvrak g WHERE sgxEvrakBilgi3x.rc_type = 3 AND g.giEvrakID = sgxEvrakBilgi3x.gxId;
$$;

-- The files of an earlier record (its ids), and one of them copied into the new document's upload group
-- (the copy shares the stored file).
CREATE OR REPLACE FUNCTION dbo.sgx2gx3(gxId integer, rc_type smallint)
RETURNS TABLE(ekID integer, dosyaAdi varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = sgx2gx3.gxId AND f.rc_type = sgx2gx3.rc_type AND NOT f.silindi ORDER BY f.ekID;
$$;

CREATE OR REPLACE FUNCTION dbo.igx2gx3(gxId integer, rc_type smallint, grpID integer, ekID integer) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gxDosyaEkleriTmp (ekID, gxEvrakID, rc_type, grpID, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5,
    dosyaHtml, OrjFileName, OrjFileId, ekleyenUsrID, usrName)
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), igx2gx3.grpID, 0, igx2gx3.grpID, false, f.dosyaAdi, f.dosyaAciklama,
         f.dosyaUzanti, f.dosyaBoyut, f.dosyaAdiMD5, f.dosyaHtml, f.OrjFileName, f.ekID, f.ekleyenUsrID, f.usrName
  FROM dbo.gxDosyaEkleri f
  WHERE f.ekID = igx2gx3.ekID AND f.gxEvrakID = igx2gx3.gxId AND f.rc_type = igx2gx3.rc_type AND NOT f.silindi;
$$;

-- ---------- forwarding (havale) and the authorised receiver ----------

CREATE OR REPLACE FUNCTION dbo.getUserGsm(urid integer)
RETURNS TABLE(namesurname varchar, gsm varchar, mail varchar) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.gsm, u.mail FROM dbo.Users u WHERE u.urid = getUserGsm.urid;
$$;

-- A forwarding header of an incoming document; approved at once when the adder is its approver.
-- Returns its id, -1 when the document is missing.
CREATE OR REPLACE FUNCTION dbo.igeHavale(geEvrakID integer, BrmID integer, EkleyenUsrID integer, OnayUsrID integer,
  aciklama varchar DEFAULT '', vklusr integer DEFAULT 0, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v_id integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.geEvrakID = igeHavale.geEvrakID) THEN RETURN -1; END IF;
  INSERT INTO dbo.geHavale (geEvrakID, BrmID, EkleyenUsrID, OnayUsrID, vklusr, onay_tip_id, aciklama, onayTarihi, userIP)
  VALUES (igeHavale.geEvrakID, nullif(igeHavale.BrmID, -1), igeHavale.EkleyenUsrID, igeHavale.OnayUsrID, nullif(igeHavale.vklusr, 0),
          CASE WHEN igeHavale.OnayUsrID = igeHavale.EkleyenUsrID THEN 2 ELSE 1 END, coalesce(igeHavale.aciklama, ''),
          CASE WHEN igeHavale.OnayUsrID = igeHavale.EkleyenUsrID THEN now() END, left(coalesce(igeHavale.userIP, ''), 40))
  RETURNING gehid1 INTO v_id;
  RETURN v_id;
END $$;

-- A receiver of a forwarding: a user (HavaleUsr) or a unit. sndSms/sndEml carry the gsm/e-mail to notify
-- ('' for none). A unit's users get the document in their unit inbox (Kalem2User) once the forwarding is approved.
CREATE OR REPLACE FUNCTION dbo.igeHavaleUsr(gehid1 integer, geEvrakID integer, havaleID integer, HavaleUsr boolean,
  sndSms varchar DEFAULT '', sndEml varchar DEFAULT '', EkleyenUsrID integer DEFAULT NULL, otp integer DEFAULT 0, rccheck boolean DEFAULT false)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v_id integer; v_onay smallint;
BEGIN
  SELECT h.onay_tip_id INTO v_onay FROM dbo.geHavale h WHERE h.gehid1 = igeHavaleUsr.gehid1 AND h.geEvrakID = igeHavaleUsr.geEvrakID;
  IF NOT FOUND THEN RETURN -1; END IF;
  INSERT INTO dbo.geHavaleUsr (gehid1, geEvrakID, havaleID, HavaleUsr, kalemId, sndSms, sndEml, EkleyenUsrID, otp, rccheck)
  VALUES (igeHavaleUsr.gehid1, igeHavaleUsr.geEvrakID, igeHavaleUsr.havaleID, coalesce(igeHavaleUsr.HavaleUsr, true),
          CASE WHEN NOT coalesce(igeHavaleUsr.HavaleUsr, true) THEN igeHavaleUsr.havaleID END,
          coalesce(igeHavaleUsr.sndSms, '') <> '', coalesce(igeHavaleUsr.sndEml, '') <> '', coalesce(igeHavaleUsr.EkleyenUsrID, -1),
          coalesce(igeHavaleUsr.otp, 0), coalesce(igeHavaleUsr.rccheck, false))
  RETURNING gehid2 INTO v_id;
  IF v_onay = 2 AND NOT coalesce(igeHavaleUsr.HavaleUsr, true) THEN
    INSERT INTO dbo.Kalem2User (u_rid, geEvrakID, kalemID)
    SELECT DISTINCT d.u_rid, igeHavaleUsr.geEvrakID, igeHavaleUsr.havaleID FROM dbo.Users2Department d JOIN dbo.Users u ON u.urid = d.u_rid
    WHERE d.department_id = igeHavaleUsr.havaleID AND u.useron AND NOT u.silindi
      AND NOT EXISTS (SELECT 1 FROM dbo.Kalem2User k WHERE k.u_rid = d.u_rid AND k.geEvrakID = igeHavaleUsr.geEvrakID);
  END IF;
  RETURN v_id;
END $$;

-- A document registered without receivers goes to the authorised user: the chosen approver, else the
-- manager of the user's branch, else the user himself, as an approved forwarding to that user.
CREATE OR REPLACE FUNCTION dbo.csbyetkili(usrid integer, sb_ID integer, geEvrakID integer, onyUsrId integer DEFAULT NULL, vklusr integer DEFAULT 0)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v_to integer; v_h integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.geEvrakID = csbyetkili.geEvrakID) THEN RETURN -1; END IF;
  v_to := coalesce(CASE WHEN csbyetkili.onyUsrId > 0 THEN csbyetkili.onyUsrId END,
                   (SELECT c.yoneticiID FROM dbo.sbcnf c WHERE c.sbID = csbyetkili.sb_ID AND c.yoneticiID > 0), csbyetkili.usrid);
  INSERT INTO dbo.geHavale (geEvrakID, BrmID, EkleyenUsrID, OnayUsrID, vklusr, onay_tip_id, onayTarihi)
  SELECT g.geEvrakID, g.sube_ID, csbyetkili.usrid, v_to, nullif(csbyetkili.vklusr, 0), 2, now() FROM dbo.GelenEvrak g
  WHERE g.geEvrakID = csbyetkili.geEvrakID RETURNING gehid1 INTO v_h;
  INSERT INTO dbo.geHavaleUsr (gehid1, geEvrakID, havaleID, HavaleUsr, EkleyenUsrID, otp)
  VALUES (v_h, csbyetkili.geEvrakID, v_to, true, csbyetkili.usrid, 2);
  RETURN v_h;
END $$;

-- ---------- result page (gelenevrak_son) ----------

-- "barcode;date;time;registry no;file-plan code;unit code;document date;document no" of an incoming document.
CREATE OR REPLACE FUNCTION dbo.getGelenEvrakTarBar(geEvrakID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT concat_ws(';', replace(coalesce(g.pibar, ''), ';', ','), to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY'), g.EvrakKayitSaati,
         coalesce(g.EvrakKayitNo::text, ''), replace(coalesce(k.itemcode, ''), ';', ','),
         replace(coalesce(nullif(c.sbno, ''), t.kisaAd, ''), ';', ','), coalesce(to_char(g.gEvrakTarihi, 'DD.MM.YYYY'), ''),
         replace(g.gEvrakNo, ';', ','))::varchar
  FROM dbo.GelenEvrak g LEFT JOIN dbo.Klasorler k ON k.id = g.konuID LEFT JOIN dbo.dfTree t ON t.id = g.sube_ID
  LEFT JOIN dbo.sbcnf c ON c.sbID = dbo.dfTreeRoot(g.sube_ID)
  WHERE g.geEvrakID = getGelenEvrakTarBar.geEvrakID;
$$;

-- ---------- attachments: upload group lists, deletion, files served by prepareFile.ashx ----------

CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleriTmp(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar, dosyaUzanti varchar, dosyaBoyut bigint, insDate timestamp, usrName varchar)
LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti, f.dosyaBoyut, f.insDate, coalesce(f.usrName, u.namesurname)
  FROM dbo.gxDosyaEkleriTmp f LEFT JOIN dbo.Users u ON u.urid = f.ekleyenUsrID
  WHERE f.gxEvrakID = sgxDosyaEkleriTmp.gxID AND NOT f.silindi ORDER BY f.ekID;
$$;

-- Files of a stored document by record type: 0 incoming, 3 outgoing, 4 draft.
CREATE OR REPLACE FUNCTION dbo.gxFileRows(gxID integer, rc smallint)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar, dosyaUzanti varchar, dosyaBoyut bigint, insDate timestamp, usrName varchar)
LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti, f.dosyaBoyut, f.insDate, coalesce(f.usrName, u.namesurname)
  FROM dbo.gxDosyaEkleri f LEFT JOIN dbo.Users u ON u.urid = f.ekleyenUsrID
  WHERE f.gxEvrakID = gxFileRows.gxID AND f.rc_type = gxFileRows.rc AND NOT f.silindi ORDER BY f.anaDosya DESC, f.ekID;
$$;
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleri0(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar, dosyaUzanti varchar, dosyaBoyut bigint, insDate timestamp, usrName varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.gxFileRows(sgxDosyaEkleri0.gxID, 0::smallint); $$;
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleri1(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar, dosyaUzanti varchar, dosyaBoyut bigint, insDate timestamp, usrName varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.gxFileRows(sgxDosyaEkleri1.gxID, 3::smallint); $$;
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleri2(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaAciklama varchar, dosyaUzanti varchar, dosyaBoyut bigint, insDate timestamp, usrName varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.gxFileRows(sgxDosyaEkleri2.gxID, 4::smallint); $$;

-- Removes a file from an upload group (svtp 1), or marks a stored document's file deleted (2, 3, 4).
CREATE OR REPLACE FUNCTION dbo.dgxDosyaEkleri(svtp smallint, ekID integer, gxEvrakID integer, usrID integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF svtp = 1 THEN
    DELETE FROM dbo.gxDosyaEkleriTmp t WHERE t.ekID = dgxDosyaEkleri.ekID AND t.gxEvrakID = dgxDosyaEkleri.gxEvrakID;
  ELSE
    UPDATE dbo.gxDosyaEkleri f SET silindi = true
    WHERE f.ekID = dgxDosyaEkleri.ekID AND f.gxEvrakID = dgxDosyaEkleri.gxEvrakID
      AND f.rc_type = CASE dgxDosyaEkleri.svtp WHEN 2 THEN 0 WHEN 3 THEN 3 ELSE 4 END;
  END IF;
END $$;

-- Whether the file asked of prepareFile.ashx exists for its record (1) or not (0).
CREATE OR REPLACE FUNCTION dbo.ugxDosyaEkleri3(svtp smallint, gxEvrakID integer, ekID integer, usrID integer DEFAULT NULL,
  userIP varchar DEFAULT '', tpaciklama varchar DEFAULT '', rc_type integer DEFAULT NULL)
RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE
    WHEN svtp IN (2, 3, 6, 7) THEN (SELECT count(*) FROM dbo.gxDosyaEkleri f WHERE f.ekID = ugxDosyaEkleri3.ekID
          AND f.gxEvrakID = ugxDosyaEkleri3.gxEvrakID AND f.rc_type = coalesce(ugxDosyaEkleri3.rc_type, CASE svtp WHEN 2 THEN 0 WHEN 3 THEN 3
          WHEN 6 THEN 1 ELSE 2 END) AND NOT f.silindi)
    WHEN svtp = 4 THEN (SELECT count(*) FROM dbo.gxDosyaEkleri f WHERE f.ekID = ugxDosyaEkleri3.ekID AND f.gxEvrakID = ugxDosyaEkleri3.gxEvrakID
          AND f.rc_type = 4 AND NOT f.silindi)
    WHEN svtp = 5 THEN (SELECT count(*) FROM dbo.Scan2GelenEvrak s WHERE s.recID = ugxDosyaEkleri3.ekID)
    WHEN svtp = 8 THEN (SELECT count(*) FROM dbo.Giden2Sube s WHERE s.edosyaID = ugxDosyaEkleri3.ekID)
    WHEN svtp = 9 THEN (SELECT count(*) FROM dbo.InboxMailFileAttach a WHERE a.ekID = ugxDosyaEkleri3.ekID AND a.MailID = ugxDosyaEkleri3.gxEvrakID)
    ELSE 0 END::integer;
$$;

-- File name, stored name and, for the main text of a letter (HTML), whether it is an incoming document and its id
-- (prepareFile then opens the document preview instead of the file).
CREATE OR REPLACE FUNCTION dbo.gxFileInfo(ekID integer, rcs smallint[])
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, f.dosyaAdiMD5, CASE WHEN f.dosyaHtml THEN f.rc_type IN (0, 1) END, CASE WHEN f.dosyaHtml THEN f.gxEvrakID END
  FROM dbo.gxDosyaEkleri f WHERE f.ekID = gxFileInfo.ekID AND f.rc_type = ANY (gxFileInfo.rcs) LIMIT 1;
$$;
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri2(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.gxFileInfo(sgeDosyaEkleri2.ekID, ARRAY[0]::smallint[]); $$;
CREATE OR REPLACE FUNCTION dbo.sgeDosyaEkleri2_a(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.gxFileInfo(sgeDosyaEkleri2_a.ekID, ARRAY[1]::smallint[]); $$;
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri2(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.gxFileInfo(sgiDosyaEkleri2.ekID, ARRAY[3]::smallint[]); $$;
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri2_a(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.gxFileInfo(sgiDosyaEkleri2_a.ekID, ARRAY[2]::smallint[]); $$;
CREATE OR REPLACE FUNCTION dbo.sTaslakDosyaEkleri2(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, NCL1 boolean, NCL2 integer) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, f.dosyaAdiMD5, NULL::boolean, NULL::integer FROM dbo.gxDosyaEkleri f WHERE f.ekID = sTaslakDosyaEkleri2.ekID AND f.rc_type = 4; $$;
CREATE OR REPLACE FUNCTION dbo.sgxDosyaEkleriTmp2(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, geEvrak boolean, evrakID integer) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, f.dosyaAdiMD5, NULL::boolean, NULL::integer FROM dbo.gxDosyaEkleriTmp f WHERE f.ekID = sgxDosyaEkleriTmp2.ekID; $$;
CREATE OR REPLACE FUNCTION dbo.sScan2GelenEvrak2(ekID integer)
RETURNS TABLE(DispFileName varchar, OrjFileName varchar, InsDate boolean, InsTime varchar) LANGUAGE sql STABLE AS $$
  SELECT s.DispFileName, s.OrjFileName, NULL::boolean, NULL::varchar FROM dbo.Scan2GelenEvrak s WHERE s.recID = sScan2GelenEvrak2.ekID; $$;
CREATE OR REPLACE FUNCTION dbo.sdosyaAdiFrmGiden2Sube(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, NCL1 boolean, NCL2 integer) LANGUAGE sql STABLE AS $$
  SELECT ('evrak_' || s.giEvrakID || '.pdf')::varchar, s.edosyaAdiMD5, NULL::boolean, NULL::integer
  FROM dbo.Giden2Sube s WHERE s.edosyaID = sdosyaAdiFrmGiden2Sube.ekID LIMIT 1; $$;
CREATE OR REPLACE FUNCTION dbo.sInboxMailFileAttach(ekID integer)
RETURNS TABLE(dosyaAdi varchar, dosyaAdiMD5 varchar, NCL1 boolean, NCL2 integer) LANGUAGE sql STABLE AS $$
  SELECT coalesce(nullif(a.FileNamex1, ''), a.dosyaAdi)::varchar, a.dosyaAdiMD5, NULL::boolean, NULL::integer
  FROM dbo.InboxMailFileAttach a WHERE a.ekID = sInboxMailFileAttach.ekID; $$;

-- ---------- scanned documents (Scan2GelenEvrak; drm 0 waiting, 1 registered, 2 cancelled) ----------

-- Scans a user sees: those sent to him or to one of his units, or taken in by him. IdxType 0: incoming
-- scans, 1: the others (with their destination).
CREATE OR REPLACE FUNCTION dbo.scanRows(ChkRec smallint, IdxType smallint, userId integer)
RETURNS SETOF dbo.Scan2GelenEvrak LANGUAGE sql STABLE AS $$
  SELECT s.* FROM dbo.Scan2GelenEvrak s
  WHERE s.drm = scanRows.ChkRec AND (s.evrakTipi = 0) = (coalesce(scanRows.IdxType, 0) = 0)
    AND (s.usr_id = scanRows.userId OR s.u_rid2 = scanRows.userId OR s.anaUsrID = scanRows.userId
         OR s.toUsrNm = (SELECT u.username FROM dbo.Users u WHERE u.urid = scanRows.userId)
         OR s.SbKalemID IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = scanRows.userId))
  ORDER BY s.recID DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcScan2GelenEvrak1(ChkRec smallint, IdxType smallint DEFAULT 0, userId integer DEFAULT NULL)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.scanRows(ChkRec, IdxType, userId); $$;

-- [1] id, [2] date, [3] barcode, [4] number, [5] subject (IdxType 0), [6] subject, [7] from, [8] to (IdxType 1).
CREATE OR REPLACE FUNCTION dbo.sScan2GelenEvrak1(ChkRec smallint, IdxType smallint DEFAULT 0, userId integer DEFAULT NULL, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, recID integer, InsDate timestamp, Barcode varchar, gEvrakNo varchar, gEvrakKonusu varchar, konu2 varchar,
  gYer varchar, giYer varchar) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), s.recID, s.InsDate, s.Barcode, s.gEvrakNo, s.gEvrakKonusu, s.gEvrakKonusu, s.gYer, coalesce(s.giYer, '')
  FROM dbo.scanRows(ChkRec, IdxType, userId) s OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

-- One scan for its registration form; a scan without an incoming-document id gets one here.
CREATE OR REPLACE FUNCTION dbo.sScan2GelenEvrak(recID integer)
RETURNS TABLE(DispFileName varchar, OrjFileName varchar, Barcode varchar, gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu varchar,
  konuID integer, gEvrakIlgi varchar, gYer varchar, gYerID integer, giYer varchar, giYerID integer, ekler varchar, aciklama varchar,
  sd_erisim_no varchar, gSekli smallint, evrakturu smallint, GelenEvrakId integer, ChkRec smallint, gEvrakKonusu_Ex varchar)
LANGUAGE sql AS $$
  UPDATE dbo.Scan2GelenEvrak s SET GelenEvrakId = dbo.getRef_GelenEvrak() WHERE s.recID = sScan2GelenEvrak.recID AND s.GelenEvrakId IS NULL;
  SELECT s.DispFileName, s.OrjFileName, coalesce(s.Barcode, ''), s.gEvrakNo, coalesce(s.gEvrakTarihi, s.InsDate), s.gEvrakKonusu,
         s.konuID, s.gEvrakIlgi, s.gYer, s.gYerID, s.giYer, s.giYerID, s.ekler, s.aciklama, coalesce(s.sd_erisim_no, ''), s.gSekli,
         s.evrakturu, s.GelenEvrakId, s.drm, s.gEvrakKonusu_Ex
  FROM dbo.Scan2GelenEvrak s WHERE s.recID = sScan2GelenEvrak.recID;
$$;

-- Cancels (drm 1) or restores (drm 2) a waiting scan: 1 done, 0 not found or not in that state,
-- -2 its barcode is now used by a registered document.
CREATE OR REPLACE FUNCTION dbo.uScan2GelenEvrak(recID integer, usr_id integer, drm integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v dbo.Scan2GelenEvrak;
BEGIN
  SELECT * INTO v FROM dbo.Scan2GelenEvrak s WHERE s.recID = uScan2GelenEvrak.recID FOR UPDATE;
  IF NOT FOUND THEN RETURN 0; END IF;
  IF uScan2GelenEvrak.drm = 1 THEN
    IF v.drm <> 0 THEN RETURN 0; END IF;
    UPDATE dbo.Scan2GelenEvrak s SET drm = 2 WHERE s.recID = v.recID;
  ELSE
    IF v.drm <> 2 THEN RETURN 0; END IF;
    IF coalesce(v.Barcode, '') <> '' AND EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.pibar = v.Barcode) THEN RETURN -2; END IF;
    UPDATE dbo.Scan2GelenEvrak s SET drm = 0 WHERE s.recID = v.recID;
  END IF;
  RETURN 1;
END $$;

-- ---------- faxes (FaxInbox: ChkFax 0 new, 1 registered; FaxInbox2User: the users a fax went to) ----------

-- List 0: new faxes of the user, 1: registered, 2: those he removed.
CREATE OR REPLACE FUNCTION dbo.faxRows(ChkFax smallint, FaxUsrId integer)
RETURNS SETOF dbo.FaxInbox LANGUAGE sql STABLE AS $$
  SELECT f.* FROM dbo.FaxInbox f JOIN dbo.FaxInbox2User x ON x.recID = f.recID AND x.usrid = faxRows.FaxUsrId
  WHERE CASE faxRows.ChkFax WHEN 2 THEN x.silindi AND f.ChkFax = 0 ELSE NOT x.silindi AND f.ChkFax = faxRows.ChkFax END
  ORDER BY f.recID DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcFaxInbox(ChkFax smallint, FaxUsrId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.faxRows(ChkFax, FaxUsrId); $$;
-- [1] id, [2] file name, [3] date, [4] barcode.
CREATE OR REPLACE FUNCTION dbo.sFaxInbox(ChkFax smallint, FaxUsrId integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, recID integer, DispFileName varchar, InsDate timestamp, FaxBarcode varchar) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), f.recID, f.DispFileName, f.InsDate, coalesce(f.FaxBarcode, '')
  FROM dbo.faxRows(ChkFax, FaxUsrId) f OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- The incoming document a fax became (-1 none).
CREATE OR REPLACE FUNCTION dbo.sgeEvrIDFrmFax(recID integer, usrid integer DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT f.geEvrakID FROM dbo.FaxInbox f WHERE f.recID = sgeEvrIDFrmFax.recID), -1); $$;
CREATE OR REPLACE FUNCTION dbo.dFaxInbox2User(recID integer, FaxUsrId integer, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.FaxInbox2User x SET silindi = true WHERE x.recID = dFaxInbox2User.recID AND x.usrid = dFaxInbox2User.FaxUsrId; $$;
CREATE OR REPLACE FUNCTION dbo.dFaxInbox2UserUnd(recID integer, FaxUsrId integer, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.FaxInbox2User x SET silindi = false WHERE x.recID = dFaxInbox2UserUnd.recID AND x.usrid = dFaxInbox2UserUnd.FaxUsrId; $$;
-- The stored fax file (in FaxDir) for a user it went to.
CREATE OR REPLACE FUNCTION dbo.sFaxInbox1(recID integer, userID integer, userIP varchar DEFAULT '') RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT f.OrjFileName FROM dbo.FaxInbox f WHERE f.recID = sFaxInbox1.recID
    AND EXISTS (SELECT 1 FROM dbo.FaxInbox2User x WHERE x.recID = f.recID AND x.usrid = sFaxInbox1.userID); $$;
CREATE OR REPLACE FUNCTION dbo.sFaxInboxDispFileNm(recID varchar) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT f.DispFileName FROM dbo.FaxInbox f WHERE f.recID::text = trim(sFaxInboxDispFileNm.recID) AND f.ChkFax = 0; $$;
CREATE OR REPLACE FUNCTION dbo.sFaxInboxFaxBarcode(recID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce(f.FaxBarcode, '') FROM dbo.FaxInbox f WHERE f.recID = sFaxInboxFaxBarcode.recID; $$;
CREATE OR REPLACE FUNCTION dbo.sFaxInboxFaxInsDate(recID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT to_char(f.InsDate, 'YYYY-MM-DD') FROM dbo.FaxInbox f WHERE f.recID = sFaxInboxFaxInsDate.recID; $$;
-- The stored name of a new fax about to be copied into the document files.
CREATE OR REPLACE FUNCTION dbo.sFaxInboxOrjFileNm(recID integer, geEvrakID integer DEFAULT NULL, usrid integer DEFAULT NULL)
RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT f.OrjFileName FROM dbo.FaxInbox f WHERE f.recID = sFaxInboxOrjFileNm.recID AND f.ChkFax = 0
    AND (sFaxInboxOrjFileNm.usrid IS NULL OR EXISTS (SELECT 1 FROM dbo.FaxInbox2User x WHERE x.recID = f.recID AND x.usrid = sFaxInboxOrjFileNm.usrid)); $$;
-- The fax becomes a file of the incoming document and leaves the new list: 1 done, 0 it is not a new fax.
CREATE OR REPLACE FUNCTION dbo.iFaxInbox2Real(faxID integer, gxEvrakID integer, usrID integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE f dbo.FaxInbox;
BEGIN
  SELECT * INTO f FROM dbo.FaxInbox x WHERE x.recID = iFaxInbox2Real.faxID AND x.ChkFax = 0 FOR UPDATE;
  IF NOT FOUND OR NOT EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.geEvrakID = iFaxInbox2Real.gxEvrakID) THEN RETURN 0; END IF;
  INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, OrjFileName, OrjFileId,
    OrjFileSize, OrjFileExt, ekleyenUsrID)
  VALUES (nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), iFaxInbox2Real.gxEvrakID, 0,
          NOT EXISTS (SELECT 1 FROM dbo.gxDosyaEkleri e WHERE e.gxEvrakID = iFaxInbox2Real.gxEvrakID AND e.rc_type = 0 AND e.anaDosya),
          f.DispFileName, coalesce(f.OrjFileExt, 'pdf'), coalesce(f.OrjFileSize, 0), f.OrjFileName, f.DispFileName, f.OrjFileId,
          f.OrjFileSize, f.OrjFileExt, iFaxInbox2Real.usrID);
  UPDATE dbo.FaxInbox x SET ChkFax = 1, geEvrakID = iFaxInbox2Real.gxEvrakID, FaxUsrId = iFaxInbox2Real.usrID WHERE x.recID = f.recID;
  UPDATE dbo.GelenEvrak g SET faxRecID = coalesce(g.faxRecID, f.recID), documentSize = g.documentSize + coalesce(f.OrjFileSize, 0)
  WHERE g.geEvrakID = iFaxInbox2Real.gxEvrakID;
  RETURN 1;
END $$;
-- Queues a document (or one of its files) for the index service.
CREATE OR REPLACE FUNCTION dbo.iindex_tmp(gxEvrakID integer, ekID integer DEFAULT -1, rc_type integer DEFAULT 0) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.index_tmp (gxEvrakID, rc_type, ekID) VALUES (iindex_tmp.gxEvrakID, iindex_tmp.rc_type, nullif(iindex_tmp.ekID, -1)); $$;

-- ---------- e-mails (InboxMail.Folderx: 0 inbox, 1 spam, 2 deleted) ----------

-- Folders of the mail list (-2: the deleted mails).
CREATE OR REPLACE FUNCTION dbo.sInboxrlProcess()
RETURNS TABLE(RuleProcess smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT p.RuleProcess, p.ad FROM dbo.InboxrlProcess p ORDER BY p.RuleProcess = -2, p.RuleProcess;
$$;
CREATE OR REPLACE FUNCTION dbo.rcInboxMail2(SubeId integer, Folderx smallint) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.InboxMail m WHERE m.SubeId = rcInboxMail2.SubeId AND m.Folderx = rcInboxMail2.Folderx; $$;
-- [1] id, [2] sender, [3] address, [4] subject, [5] date, [6] number of files, [7] registered.
CREATE OR REPLACE FUNCTION dbo.sInboxMail2(SubeId integer, Folderx smallint, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, MailID integer, FromDisplayName varchar, FromAddress varchar, Subjectx varchar, DeliveryDate timestamp,
  dosyalar varchar, kayitli boolean) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), m.MailID, m.FromDisplayName, m.FromAddress, m.Subjectx, coalesce(m.DeliveryDate, m.insDate),
         ((SELECT count(*) FROM dbo.InboxMailFileAttach a WHERE a.MailID = m.MailID AND NOT a.isBody) || ' ek')::varchar, m.geEvrakID IS NOT NULL
  FROM dbo.InboxMail m WHERE m.SubeId = sInboxMail2.SubeId AND m.Folderx = sInboxMail2.Folderx
  ORDER BY m.MailID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- Deleted mails of a branch (the callers send the branch id).
CREATE OR REPLACE FUNCTION dbo.rcInboxMailDeleted(MailConfigID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.InboxMail m WHERE m.Folderx = 2 AND (m.SubeId = rcInboxMailDeleted.MailConfigID OR m.MailConfigID = rcInboxMailDeleted.MailConfigID); $$;
-- [1] id, [2] address, [3] date, [4] subject, [5] sender, [6] deleted by, [7] registered.
CREATE OR REPLACE FUNCTION dbo.sInboxMailDeleted(MailConfigID integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, MailID integer, FromAddress varchar, DeliveryDate timestamp, Subjectx varchar, FromDisplayName varchar,
  silen varchar, kayitli boolean) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), m.MailID, m.FromAddress, coalesce(m.DeliveryDate, m.insDate), m.Subjectx, m.FromDisplayName,
         coalesce(u.namesurname, ''), m.geEvrakID IS NOT NULL
  FROM dbo.InboxMail m LEFT JOIN dbo.Users u ON u.urid = m.urid
  WHERE m.Folderx = 2 AND (m.SubeId = sInboxMailDeleted.MailConfigID OR m.MailConfigID = sInboxMailDeleted.MailConfigID)
  ORDER BY m.MailID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- A mail's state for registering it: its folder (0 inbox, 1 spam), -3 already registered, -2 missing or deleted.
CREATE OR REPLACE FUNCTION dbo.cInboxMail1(MailID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN m.geEvrakID IS NOT NULL THEN -3 WHEN m.Folderx = 2 THEN -2 ELSE m.Folderx END
                   FROM dbo.InboxMail m WHERE m.MailID = cInboxMail1.MailID), -2)::integer; $$;
CREATE OR REPLACE FUNCTION dbo.sInboxMail1(MailID integer)
RETURNS TABLE(FromDisplayName varchar, Subjectx varchar, DeliveryDate timestamp, Folderx smallint, bodyId integer, FromAddress varchar)
LANGUAGE sql STABLE AS $$
  SELECT m.FromDisplayName, m.Subjectx, coalesce(m.DeliveryDate, m.insDate), m.Folderx, m.bodyId, m.FromAddress
  FROM dbo.InboxMail m WHERE m.MailID = sInboxMail1.MailID; $$;
-- A mail's files: [0] id, [1] name, [2] description, [3] extension, [4] the body PDF.
CREATE OR REPLACE FUNCTION dbo.sInboxMailFileAttach1(MailID integer)
RETURNS TABLE(ekID integer, FileNamex1 varchar, FileExplain1 varchar, uzanti varchar, isBody boolean) LANGUAGE sql STABLE AS $$
  SELECT a.ekID, coalesce(nullif(a.FileNamex1, ''), a.dosyaAdi)::varchar, a.FileExplain1,
         lower(coalesce(substring(coalesce(nullif(a.FileNamex1, ''), a.dosyaAdi) from '\.([^.]*)$'), ''))::varchar, a.isBody
  FROM dbo.InboxMailFileAttach a WHERE a.MailID = sInboxMailFileAttach1.MailID ORDER BY a.isBody DESC, a.ekID; $$;
-- The stored names of a mail's files (copied from EmlDir into EDir) and whether each is the body.
CREATE OR REPLACE FUNCTION dbo.sInboxMailFileAttach1x(MailID integer)
RETURNS TABLE(dosyaAdiMD5 varchar, isBody boolean) LANGUAGE sql STABLE AS $$
  SELECT a.dosyaAdiMD5, a.isBody FROM dbo.InboxMailFileAttach a WHERE a.MailID = sInboxMailFileAttach1x.MailID ORDER BY a.ekID; $$;
CREATE OR REPLACE FUNCTION dbo.uInboxMailFileAttach(DetailId integer, FileExplain1 varchar DEFAULT '', FileNamex1 varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.InboxMailFileAttach a SET FileExplain1 = coalesce(uInboxMailFileAttach.FileExplain1, ''),
    FileNamex1 = CASE WHEN a.isBody THEN a.FileNamex1 ELSE coalesce(uInboxMailFileAttach.FileNamex1, '') END
  WHERE a.ekID = uInboxMailFileAttach.DetailId; $$;
-- Moves an unregistered mail to spam: 1 done, 0 not found.
CREATE OR REPLACE FUNCTION dbo.uInboxMail1(MailID integer, usrid integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE sql AS $$
  WITH u AS (UPDATE dbo.InboxMail m SET Folderx = 1, urid = uInboxMail1.usrid
             WHERE m.MailID = uInboxMail1.MailID AND m.geEvrakID IS NULL AND m.Folderx <> 2 RETURNING 1)
  SELECT count(*)::integer FROM u; $$;

-- ---------- documents sent inside the system (tmpGiden2Gelen) ----------

-- Waiting documents for a user (prmt 1), for his units (2) or both (0).
CREATE OR REPLACE FUNCTION dbo.yeniGelenRows2(toxid integer, prmt smallint)
RETURNS SETOF dbo.tmpGiden2Gelen LANGUAGE sql STABLE AS $$
  SELECT t.* FROM dbo.tmpGiden2Gelen t
  WHERE t.ggEvrakID IS NULL
    AND ((coalesce(yeniGelenRows2.prmt, 0) IN (0, 1) AND t.tousr AND t.tosbid = yeniGelenRows2.toxid)
      OR (coalesce(yeniGelenRows2.prmt, 0) IN (0, 2) AND NOT t.tousr
          AND t.tosbid IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = yeniGelenRows2.toxid)))
  ORDER BY t.tmpID DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcYenigelenler2(toxid integer, prmt smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.yeniGelenRows2(toxid, prmt); $$;
-- [1] id, [2] number, [3] date, [4] subject.
CREATE OR REPLACE FUNCTION dbo.sYenigelenler2(toxid integer, prmt smallint DEFAULT 0, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, tmpID integer, gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu varchar) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), t.tmpID, t.gEvrakNo, coalesce(t.gEvrakTarihi, t.insDate), t.gEvrakKonusu
  FROM dbo.yeniGelenRows2(toxid, prmt) t OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

-- Processing centres a user works for: the units the branch flow names him for, and his registry units.
CREATE OR REPLACE FUNCTION dbo.ssbcnf_evrak_akis_kalem(urid integer)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t
  WHERE t.recStatus = 1 AND (t.id IN (SELECT a.kalemID FROM dbo.sbcnf_evrak_akis a WHERE a.usrID = ssbcnf_evrak_akis_kalem.urid)
     OR (t.kalem AND t.id IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = ssbcnf_evrak_akis_kalem.urid)))
  ORDER BY t.name;
$$;

-- Waiting documents sent to a unit, from one branch (sbID, -1 all), only confidential (bilgiEdinme 1) and
-- only e-signed (esig 1) when asked.
CREATE OR REPLACE FUNCTION dbo.yeniGelenRows(toxid integer, sbID integer, bilgiEdinme integer, esig integer)
RETURNS TABLE(tmpID integer, gEvrakNo varchar, tarih timestamp, gEvrakKonusu varchar, bilgiEdinme smallint, esig smallint, sube varchar)
LANGUAGE sql STABLE AS $$
  SELECT t.tmpID, t.gEvrakNo, coalesce(t.gEvrakTarihi, t.insDate), t.gEvrakKonusu, t.bilgiEdinme, t.esig, coalesce(s.name, '')
  FROM dbo.tmpGiden2Gelen t LEFT JOIN dbo.GidenEvrak g ON g.giEvrakID = t.giEvrak_ID LEFT JOIN dbo.dfTree s ON s.id = dbo.dfTreeRoot(g.sube_ID)
  WHERE t.ggEvrakID IS NULL AND NOT t.tousr AND t.tosbid = yeniGelenRows.toxid
    AND (coalesce(yeniGelenRows.sbID, -1) <= 0 OR dbo.dfTreeRoot(g.sube_ID) = yeniGelenRows.sbID)
    AND (coalesce(yeniGelenRows.bilgiEdinme, 0) <> 1 OR t.bilgiEdinme = 1)
    AND (coalesce(yeniGelenRows.esig, -1) <> 1 OR t.esig = 1)
  ORDER BY t.tmpID DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.rcYenigelenler(toxid integer, sbID integer DEFAULT -1, bilgiEdinme integer DEFAULT 0, esig integer DEFAULT -1)
RETURNS integer LANGUAGE sql STABLE AS $$ SELECT count(*)::integer FROM dbo.yeniGelenRows(toxid, sbID, bilgiEdinme, esig); $$;
-- [1] id, [2] number, [3] date, [4] subject, [5] confidential, [6] e-signed.
CREATE OR REPLACE FUNCTION dbo.sYenigelenler(toxid integer, srec integer DEFAULT 0, sbID integer DEFAULT -1, bilgiEdinme integer DEFAULT 0,
  esig integer DEFAULT -1)
RETURNS TABLE(rn bigint, tmpID integer, gEvrakNo varchar, tarih timestamp, gEvrakKonusu varchar, bilgiEdinme smallint, esig smallint)
LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), r.tmpID, r.gEvrakNo, r.tarih, r.gEvrakKonusu, r.bilgiEdinme, r.esig
  FROM dbo.yeniGelenRows(toxid, sbID, bilgiEdinme, esig) r OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- Sender branches of the documents waiting for a unit.
CREATE OR REPLACE FUNCTION dbo.stmpGiden2GelenGndBirim(toxid integer)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT DISTINCT s.id, s.name FROM dbo.tmpGiden2Gelen t JOIN dbo.GidenEvrak g ON g.giEvrakID = t.giEvrak_ID
  JOIN dbo.dfTree s ON s.id = dbo.dfTreeRoot(g.sube_ID)
  WHERE t.ggEvrakID IS NULL AND NOT t.tousr AND t.tosbid = stmpGiden2GelenGndBirim.toxid ORDER BY s.name;
$$;

CREATE OR REPLACE FUNCTION dbo.stmpGiden2Gelen(tmpID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gEvrakKonusu varchar, giEvrak_ID integer, tousr boolean, tosbid integer, gisbID integer,
  vklusr integer, bilgiEdinme smallint, esig smallint) LANGUAGE sql STABLE AS $$
  SELECT t.gEvrakNo, coalesce(t.gEvrakTarihi, t.insDate), t.gEvrakKonusu, t.giEvrak_ID, t.tousr, t.tosbid, t.gisbID, coalesce(t.vklusr, 0),
         t.bilgiEdinme, t.esig
  FROM dbo.tmpGiden2Gelen t WHERE t.tmpID = stmpGiden2Gelen.tmpID;
$$;

-- Takes a document sent inside the system in as an incoming document of the receiving unit (the sender's
-- number, date, subject and file plan; its files are shared). Returns the new id, 0 when it was already taken in.
CREATE OR REPLACE FUNCTION dbo.itmpGiden2Gelen2Giden(tmpID integer, usrID integer, userIP varchar DEFAULT '', aciklama varchar DEFAULT '',
  Flag_ID smallint DEFAULT 0)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE t dbo.tmpGiden2Gelen; g dbo.GidenEvrak; v_id integer; v_sube integer; v_no integer;
BEGIN
  SELECT * INTO t FROM dbo.tmpGiden2Gelen x WHERE x.tmpID = itmpGiden2Gelen2Giden.tmpID FOR UPDATE;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF t.ggEvrakID IS NOT NULL THEN RETURN 0; END IF;
  SELECT * INTO g FROM dbo.GidenEvrak x WHERE x.giEvrakID = t.giEvrak_ID;
  IF NOT FOUND THEN RETURN -1; END IF;
  v_sube := CASE WHEN t.tousr THEN coalesce((SELECT d.department_id FROM dbo.Users2Department d JOIN dbo.dfTree k ON k.id = d.department_id
                                             WHERE d.u_rid = t.tosbid ORDER BY k.kalem DESC, k.anakalem DESC LIMIT 1),
                                            (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = t.tosbid))
                 ELSE t.tosbid END;
  SELECT coalesce(max(e.EvrakKayitNo), 0) + 1 INTO v_no FROM dbo.GelenEvrak e
  WHERE e.sube_ID = v_sube AND date_part('year', e.EvrakKayitTarihi) = date_part('year', now());
  INSERT INTO dbo.GelenEvrak (sube_ID, msube_ID, EvrakKayitNo, gEvrakNo, gEvrakTarihi, gYer, gYerID, gSekli, gEvrakKonusu, gEvrakKonusu_Ex,
    konuID, gEvrakIlgi, evrakturu, ekler, aciklama, pibar, ekleyenKullaniciID, kurumsal, doclangId, bilgiEdinme, ggEvrakID, documentSize, userIP)
  VALUES (v_sube, dbo.dfTreeRoot(v_sube), v_no, coalesce(nullif(t.gEvrakNo, ''), g.gEvrakNo::text, ''), coalesce(t.gEvrakTarihi, g.gEvrakTarihi, now()),
    coalesce((SELECT s.name FROM dbo.dfTree s WHERE s.id = g.sube_ID), ''), g.sube_ID, 4, coalesce(nullif(t.gEvrakKonusu, ''), g.gEvrakKonusu),
    g.gEvrakKonusu_Ex, g.konuID, g.gEvrakIlgi, g.evrakturu, g.ekler, coalesce(nullif(itmpGiden2Gelen2Giden.aciklama, ''), ''), dbo.getNWBarcode(),
    itmpGiden2Gelen2Giden.usrID, g.kurumsal, g.doclangId, t.bilgiEdinme, g.giEvrakID, g.documentSize, left(coalesce(itmpGiden2Gelen2Giden.userIP, ''), 40))
  RETURNING geEvrakID INTO v_id;
  INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, dosyaHtml,
    OrjFileId, ekleyenUsrID, usrName)
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), v_id, 0, f.anaDosya, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti,
         f.dosyaBoyut, f.dosyaAdiMD5, f.dosyaHtml, f.ekID, f.ekleyenUsrID, f.usrName
  FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = g.giEvrakID AND f.rc_type = 3 AND NOT f.silindi ORDER BY f.ekID;
  UPDATE dbo.tmpGiden2Gelen x SET ggEvrakID = v_id, okundu = true, islemUsrID = itmpGiden2Gelen2Giden.usrID,
    aciklama = coalesce(itmpGiden2Gelen2Giden.aciklama, '') WHERE x.tmpID = t.tmpID;
  UPDATE dbo.Giden2Sube s SET ggEvrakID = v_id, okundu = true WHERE s.gisbID = t.gisbID;
  IF coalesce(itmpGiden2Gelen2Giden.Flag_ID, 0) > 0 THEN
    INSERT INTO dbo.gxEvrak_Flags (gxEvrakID, rc_type, usrid, Flag_ID) VALUES (v_id, 0, itmpGiden2Gelen2Giden.usrID, itmpGiden2Gelen2Giden.Flag_ID)
    ON CONFLICT DO NOTHING;
  END IF;
  RETURN v_id;
END $$;

-- ---------- unit distribution inbox (Kalem2User) ----------

CREATE OR REPLACE FUNCTION dbo.rcKalem2User(u_rid integer, Okundu boolean DEFAULT false) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.Kalem2User k JOIN dbo.GelenEvrak g ON g.geEvrakID = k.geEvrakID
  WHERE k.u_rid = rcKalem2User.u_rid AND k.Okundu = coalesce(rcKalem2User.Okundu, false) AND g.eiptal = 0; $$;
-- [1] document id, [2] sender, [3] document no, [4] registered, [5] subject, [6] read on, [7] read, [8] unit, [9] confidential.
CREATE OR REPLACE FUNCTION dbo.sKalem2User(u_rid integer, Okundu boolean DEFAULT false, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, geEvrakID integer, gYer varchar, gEvrakNo varchar, EvrakKayitTarihi timestamp, gEvrakKonusu varchar,
  okunmaTarihi timestamp, Okundu boolean, birim varchar, bilgiEdinme smallint) LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (), g.geEvrakID, g.gYer, g.gEvrakNo, g.EvrakKayitTarihi, g.gEvrakKonusu, k.okunmaTarihi, k.Okundu,
         coalesce(t.name, ''), g.bilgiEdinme
  FROM dbo.Kalem2User k JOIN dbo.GelenEvrak g ON g.geEvrakID = k.geEvrakID LEFT JOIN dbo.dfTree t ON t.id = k.kalemID
  WHERE k.u_rid = sKalem2User.u_rid AND k.Okundu = coalesce(sKalem2User.Okundu, false) AND g.eiptal = 0
  ORDER BY k.rid DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- Confirms reading of the ticked documents ("12,15,").
CREATE OR REPLACE FUNCTION dbo.uKalem2User(urid integer, recIds varchar, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Kalem2User k SET Okundu = true, okunmaTarihi = now()
  WHERE k.u_rid = uKalem2User.urid AND NOT k.Okundu
    AND k.geEvrakID::text = ANY (string_to_array(regexp_replace(coalesce(uKalem2User.recIds, ''), '\s', '', 'g'), ','));
$$;

-- ---------- result page helpers shared with the follow-up and barcode pages ----------

-- Label layouts of a branch (its own and the shared ones of the root branch).
CREATE OR REPLACE FUNCTION dbo.sBarcodeCnf4(subeID integer)
RETURNS TABLE(cnfID integer, recordTitle varchar) LANGUAGE sql STABLE AS $$
  SELECT c.cnfID, c.recordTitle FROM dbo.BarcodeCnf c
  WHERE c.subeID IN (sBarcodeCnf4.subeID, dbo.dfTreeRoot(sBarcodeCnf4.subeID)) ORDER BY c.isDefault DESC, c.recordTitle;
$$;

-- Other users of the user's branch (to share a follow-up with).
CREATE OR REPLACE FUNCTION dbo.sUsers5(urid integer, sb_ID integer)
RETURNS TABLE(id integer, namesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname FROM dbo.Users u
  WHERE u.sb_ID = sUsers5.sb_ID AND u.urid <> sUsers5.urid AND u.useron AND NOT u.silindi ORDER BY u.namesurname;
$$;

-- Adds an incoming document to the user's follow-up (and to the users in toUsers "3,5,"), or edits the
-- entry rid. -2 already followed, -3 the document is missing, -4 the entry is missing, -5 no group.
CREATE OR REPLACE FUNCTION dbo.iTakipEttigimEvr(rid integer, u_rid integer, geEvrakID integer, oncelik integer DEFAULT 1,
  uyaritarihi timestamp DEFAULT NULL, Aciklama varchar DEFAULT '', grupid integer DEFAULT NULL, toUsers varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v_id integer;
BEGIN
  IF coalesce(iTakipEttigimEvr.grupid, -1) < 1 THEN RETURN -5; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.geEvrakID = iTakipEttigimEvr.geEvrakID) THEN RETURN -3; END IF;
  IF coalesce(iTakipEttigimEvr.rid, -1) > 0 THEN
    UPDATE dbo.TakipEttigimEvr t SET oncelik = coalesce(iTakipEttigimEvr.oncelik, 1), uyaritarihi = iTakipEttigimEvr.uyaritarihi,
      Aciklama = coalesce(iTakipEttigimEvr.Aciklama, ''), grupid = iTakipEttigimEvr.grupid
    WHERE t.rid = iTakipEttigimEvr.rid AND t.u_rid = iTakipEttigimEvr.u_rid RETURNING t.rid INTO v_id;
    RETURN coalesce(v_id, -4);
  END IF;
  IF EXISTS (SELECT 1 FROM dbo.TakipEttigimEvr t WHERE t.u_rid = iTakipEttigimEvr.u_rid AND t.geEvrakID = iTakipEttigimEvr.geEvrakID AND NOT t.drm) THEN
    RETURN -2;
  END IF;
  INSERT INTO dbo.TakipEttigimEvr (u_rid, geEvrakID, oncelik, uyaritarihi, Aciklama, grupid)
  VALUES (iTakipEttigimEvr.u_rid, iTakipEttigimEvr.geEvrakID, coalesce(iTakipEttigimEvr.oncelik, 1), iTakipEttigimEvr.uyaritarihi,
          coalesce(iTakipEttigimEvr.Aciklama, ''), iTakipEttigimEvr.grupid) RETURNING TakipEttigimEvr.rid INTO v_id;
  INSERT INTO dbo.EvrakPaylas (gxEvrakID, rc_type, usrid, u_rid, aciklama)
  SELECT iTakipEttigimEvr.geEvrakID, 0, iTakipEttigimEvr.u_rid, x::integer, coalesce(iTakipEttigimEvr.Aciklama, '')
  FROM unnest(string_to_array(coalesce(iTakipEttigimEvr.toUsers, ''), ',')) x WHERE x ~ '^\s*\d+\s*$';
  RETURN v_id;
END $$;

-- ---------- lookup rows the forms need ----------
INSERT INTO dbo.documentLanguages (doclangId, ad) VALUES (0, 'Türkçe'), (1, 'İngilizce'), (2, 'Almanca'), (3, 'Fransızca'), (4, 'Arapça')
ON CONFLICT DO NOTHING;
INSERT INTO dbo.InboxrlProcess (RuleProcess, ad) VALUES (0, 'Gelen Kutusu'), (1, 'İstenmeyen (Spam)'), (-2, 'Silinenler')
ON CONFLICT DO NOTHING;
