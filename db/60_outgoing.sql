-- Outgoing documents and their approval: compose, edit, approve one by one and in bulk, follow, browse, reserve numbers.
-- GidenEvrak.otp: 1 sent for approval, 5 in preparation (kept by its writer). onay_tip_id: 0 waiting, 2 approved,
-- 3 cancelled, 4 sent back. ebitti 1: approved, numbered and its letter files made. to_usr_id: whose turn it is.
-- gi2usr2onay2 holds one row per approval step (onay_tip_id 0 while it waits), gi2onay the log of every action.
SET search_path = dbo, public;
SET client_min_messages = warning;

-- The user a letter names for "further information" on its page end, chosen at approval.
ALTER TABLE dbo.GidenEvrak ADD COLUMN IF NOT EXISTS related_user_id integer;
ALTER TABLE dbo.a_GidenEvrak ADD COLUMN IF NOT EXISTS related_user_id integer;
-- A reservation released by its owner (the number is not given again).
ALTER TABLE dbo.gievraknorezerv ADD COLUMN IF NOT EXISTS iptal boolean NOT NULL DEFAULT false;
ALTER TABLE dbo.gievraknorezerv ADD COLUMN IF NOT EXISTS userIP varchar(40) NOT NULL DEFAULT '';
-- A form-based letter keeps -FormId as its template id (below -999 a form, -1 none): form ids start at 1000.
ALTER TABLE dbo.DocumentForms ALTER COLUMN FormId SET START WITH 1000;
SELECT setval(pg_get_serial_sequence('dbo.documentforms', 'formid'), greatest(1000, (SELECT max(FormId) + 1 FROM dbo.DocumentForms)), false);

-- ---------- helpers ----------

-- The branch (root of the unit tree) a unit belongs to.
CREATE OR REPLACE FUNCTION dbo.giSube(unit integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE p(id, parentId) AS (SELECT t.id, t.parentId FROM dbo.dfTree t WHERE t.id = unit
                                    UNION SELECT t.id, t.parentId FROM dbo.dfTree t JOIN p ON t.id = p.parentId)
  SELECT id FROM p WHERE parentId IS NULL LIMIT 1;
$$;

-- "Name Surname, Title" of a user ('' when there is none).
CREATE OR REPLACE FUNCTION dbo.giUsrBlg(u integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT (x.namesurname || CASE WHEN x.title <> '' THEN ', ' || x.title ELSE '' END)::varchar
                   FROM dbo.Users x WHERE x.urid = u), '');
$$;

-- Stored name of a letter file: id + SHA-1(id + "*u0dcm;") + ".ix" (as the pages build it).
CREATE OR REPLACE FUNCTION dbo.giFileName(id integer) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
  SELECT (id::text || encode(digest(id::text || '*u0dcm;', 'sha1'), 'hex') || '.ix')::varchar;
$$;

-- The main letter file (id) of an outgoing document, NULL when it has none.
CREATE OR REPLACE FUNCTION dbo.giAnaDosya(gid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT f.ekID FROM dbo.gxDosyaEkleri f WHERE f.rc_type = 3 AND f.gxEvrakID = gid AND f.dosyaHtml AND NOT f.silindi
    AND f.oldFileID IS DISTINCT FROM -2
  ORDER BY f.anaDosya DESC, f.ekID DESC LIMIT 1;
$$;

-- Next outgoing number of a branch in the current year (numbers given, reserved or archived all count); the
-- numbering is shared by all units of the branch (unit: any unit of it, or the branch itself).
CREATE OR REPLACE FUNCTION dbo.giNextNo(unit integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE b(id) AS (SELECT dbo.giSube(unit) UNION SELECT t.id FROM dbo.dfTree t JOIN b ON t.parentId = b.id)
  SELECT greatest(
    coalesce((SELECT max(coalesce(g.gEvrakNo, g.gEvrakNo2)) FROM dbo.GidenEvrak g WHERE g.sube_ID IN (SELECT id FROM b) AND g.evraksayiyil = extract(year FROM now())::int), 0),
    coalesce((SELECT max(g.gEvrakNo) FROM dbo.a_GidenEvrak g WHERE g.sube_ID IN (SELECT id FROM b) AND g.evraksayiyil = extract(year FROM now())::int), 0),
    coalesce((SELECT max(r.rezerv_evrak_no) FROM dbo.gievraknorezerv r WHERE r.cikisbrm IN (SELECT id FROM b) AND r.yil = extract(year FROM now())::int), 0)) + 1;
$$;

-- The reference number shown on a letter: branch number - subject code - outgoing number.
CREATE OR REPLACE FUNCTION dbo.giSayi(gid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT concat_ws('-', nullif(coalesce(g.sbno, c.sbno, ''), ''), nullif(k.itemcode, ''), coalesce(g.gEvrakNo, g.gEvrakNo2)::text)::varchar
  FROM dbo.GidenEvrak g LEFT JOIN dbo.Klasorler k ON k.id = g.konuID LEFT JOIN dbo.sbcnf c ON c.sbID = g.sube_ID
  WHERE g.giEvrakID = gid;
$$;

-- May the user see the document (rc_type 0 incoming, 1 archive incoming, 2 archive outgoing, 3 outgoing)?
CREATE OR REPLACE FUNCTION dbo.giGorebilir(gid integer, u integer, arsiv boolean) RETURNS boolean LANGUAGE plpgsql STABLE AS $$
DECLARE g dbo.GidenEvrak; ut integer;
BEGIN
  IF arsiv THEN SELECT * INTO g FROM dbo.a_GidenEvrak WHERE giEvrakID = gid;
  ELSE SELECT * INTO g FROM dbo.GidenEvrak WHERE giEvrakID = gid; END IF;
  IF NOT FOUND THEN RETURN NULL; END IF;
  IF dbo.kilitDisi(CASE WHEN arsiv THEN 2 ELSE 3 END, gid, u) THEN RETURN false; END IF;
  SELECT USRType INTO ut FROM dbo.Users WHERE urid = u;
  RETURN coalesce(ut = 1 OR u IN (g.usr_id, g.ekleyenKullaniciID, g.to_usr_id, g.usr_id2, g.vklusr)
    OR EXISTS (SELECT 1 FROM dbo.gi2usr2onay2 s WHERE s.giEvrakID = gid AND s.usr_id = u)
    OR EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u AND d.department_id IN (g.sube_ID, g.kayitbrm))
    OR EXISTS (SELECT 1 FROM dbo.Giden2Sube s WHERE s.giEvrakID = gid AND ((s.gTipi = 3 AND s.gYerID = u)
               OR (s.gTipi = 0 AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u AND d.department_id = s.gYerID))))
    OR EXISTS (SELECT 1 FROM dbo.EvrakPaylas p WHERE p.gxEvrakID = gid AND p.rc_type = CASE WHEN arsiv THEN 2 ELSE 3 END AND p.u_rid = u
               AND (p.toxDate IS NULL OR p.toxDate >= now()))
    OR EXISTS (SELECT 1 FROM dbo.TopicPerms t WHERE t.konuID = g.konuID AND t.usrId = u AND NOT t.isgroup), false);
END $$;

-- ---------- compose (gidenevrak_yeni, Word add-in) ----------

CREATE OR REPLACE FUNCTION dbo.getRef_GidenEvrak() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.gidenevrak', 'gievrakid'))::integer;
$$;

-- A fresh temporary attachment group (files uploaded before the letter exists).
CREATE OR REPLACE FUNCTION dbo.getRef_gxGrupID() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaeklerigruplari', 'grpid'))::integer;
$$;

-- May the issuing unit write to gYerID? 1 yes: a unit of the same branch or of a branch linked for outgoing
-- documents (sbdfTree.giden); an external unit (negative id) of the branch or of all branches; free text (0).
CREATE OR REPLACE FUNCTION dbo.chkgYerID_GiEvrak(gxEvrakCikisBirimId integer, gYerID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN $2 = 0 THEN 1
    WHEN $2 < 0 THEN CASE WHEN EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID = -$2 AND NOT b.pasif
                                       AND (b.sbID IS NULL OR b.sbID = dbo.giSube($1))) THEN 1 ELSE 0 END
    WHEN NOT EXISTS (SELECT 1 FROM dbo.dfTree WHERE id = $2 AND recStatus = 1) THEN 0
    WHEN dbo.giSube($1) = dbo.giSube($2) THEN 1
    WHEN EXISTS (SELECT 1 FROM dbo.sbdfTree b WHERE b.sbID = dbo.giSube($1) AND b.toSbID = dbo.giSube($2) AND b.giden) THEN 1
    ELSE 0 END;
$$;

-- A new outgoing document. -1 failure, -2 the writer is not the deputy of vklusr, -3 unknown subject,
-- -4 the user he stands in for has no unit; else the id.
CREATE OR REPLACE FUNCTION dbo.iGidenEvrak(giEvrakID integer, cikisbrm integer, kayitbrm integer, usr_id integer, gSekli smallint,
  gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar, evrakturu smallint, ekler varchar, aciklama varchar, taslakid integer,
  to_usr_id integer, otp integer, onayUsr2 integer, vklusr integer, gbaciklama varchar, userIP varchar, sablonID integer,
  kurumsal boolean, doclangId smallint, gEvrakKonusu_Ex varchar, baslik_id integer DEFAULT NULL, rzEvrakNo integer DEFAULT NULL,
  relatedRecordID integer DEFAULT NULL, relationType integer DEFAULT NULL, relatedGroupId integer DEFAULT NULL,
  bilgiEdinme smallint DEFAULT 0, guvenlikKdGecerlilik timestamp DEFAULT NULL, arsivFormati smallint DEFAULT 0,
  tekifHaklariKanunu boolean DEFAULT false, dagitim varchar DEFAULT '', bilgi varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE p ALIAS FOR $1;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = iGidenEvrak.konuID AND k.recStatus = 1) THEN RETURN -3; END IF;
  IF coalesce(iGidenEvrak.vklusr, 0) > 0 THEN
    IF NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iGidenEvrak.vklusr AND u.proxyusrid = iGidenEvrak.usr_id AND u.pxusr_ygi_ev) THEN RETURN -2; END IF;
    IF NOT EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = iGidenEvrak.vklusr) THEN RETURN -4; END IF;
  END IF;
  INSERT INTO dbo.GidenEvrak (giEvrakID, sube_ID, kayitbrm, usr_id, ekleyenKullaniciID, vklusr, to_usr_id, onayUsr2, usr_id2, otp,
    onay_tip_id, rzEvrakNo, gSekli, gEvrakKonusu, gEvrakKonusu_Ex, konuID, gEvrakIlgi, evrakturu, ekler, aciklama, gbaciklama,
    dagitim, bilgi, taslakid, sablonID, baslik_id, kurumsal, doclangId, bilgiEdinme, guvenlikKdGecerlilik, arsivFormati,
    tekifHaklariKanunu, relatedRecordID, relationType, relatedGroupId, grp_id, userIP)
  VALUES (p, cikisbrm, kayitbrm, usr_id, usr_id, nullif(vklusr, 0), to_usr_id, onayUsr2, onayUsr2, otp, 0, rzEvrakNo, gSekli,
    coalesce(gEvrakKonusu, ''), coalesce(nullif(gEvrakKonusu_Ex, ''), gEvrakKonusu, ''), konuID, coalesce(gEvrakIlgi, ''),
    evrakturu, coalesce(ekler, ''), coalesce(aciklama, ''), coalesce(gbaciklama, ''), coalesce(dagitim, ''), coalesce(bilgi, ''),
    nullif(taslakid, -1), sablonID, baslik_id, coalesce(kurumsal, false), coalesce(doclangId, 0), coalesce(bilgiEdinme, 0),
    guvenlikKdGecerlilik, coalesce(arsivFormati, 0), coalesce(tekifHaklariKanunu, false), relatedRecordID, relationType,
    nullif(relatedGroupId, -1), nullif(relatedGroupId, -1), left(coalesce(userIP, ''), 40));
  IF rzEvrakNo IS NOT NULL THEN
    UPDATE dbo.gievraknorezerv r SET giEvrakID = p WHERE r.cikisbrm = iGidenEvrak.cikisbrm AND r.rezerv_evrak_no = iGidenEvrak.rzEvrakNo
      AND r.yil = extract(year FROM now())::int AND NOT r.kullanildi AND NOT r.iptal;
  END IF;
  -- Sent for approval: the approver's step waits (a letter in preparation waits for its writer).
  IF otp <> 5 THEN
    INSERT INTO dbo.gi2usr2onay2 (giEvrakID, usr_id, vklusr, sira, onay_tip_id, bilgiEdinme)
    VALUES (p, to_usr_id, nullif(vklusr, 0), 1, 0, coalesce(bilgiEdinme, 0));
  END IF;
  INSERT INTO dbo.gi2onay (giEvrakID, onay_tip_id, usr_id, to_usr_id, aciklama, otp, motp, userIP)
  VALUES (p, 1, usr_id, to_usr_id, CASE WHEN otp = 5 THEN 'Evrak hazırlanıyor' ELSE 'Onaya gönderildi' END, otp, 1, left(coalesce(userIP, ''), 40));
  IF relatedRecordID IS NOT NULL THEN
    INSERT INTO dbo.gxEvrakBaginti (masterRecordId, masterType, relatedRecordID, relationType, usrID)
    VALUES (p, 3, relatedRecordID, coalesce(relationType, 0), usr_id);
  END IF;
  RETURN p;
END $$;

-- One destination of a letter (gTipi 0 unit, 1 external unit (negative id), 2 free text, 3 user).
CREATE OR REPLACE FUNCTION dbo.iGiden2Sube(giEvrakID integer, gTipi integer, gYerID integer DEFAULT NULL, grpIns boolean DEFAULT false,
  gYer varchar DEFAULT '', iletiTipi smallint DEFAULT 0, sndSms boolean DEFAULT false, sndEml boolean DEFAULT false)
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.Giden2Sube (giEvrakID, gTipi, gYerID, grpIns, gYer, iletiTipi, sndSms, sndEml)
  VALUES ($1, $2, $3, coalesce($4, false), left(coalesce($5, ''), 500), coalesce($6, 0), coalesce($7, false), coalesce($8, false));
$$;

-- Undo a letter that could not be completed: its destinations, files, steps and row; a reserved number is free again.
CREATE OR REPLACE FUNCTION dbo.iGidenEvrakRollback(giEvrakID integer, cikisbrm integer DEFAULT NULL, rzEvrakNo integer DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.gievraknorezerv SET giEvrakID = NULL WHERE gievraknorezerv.giEvrakID = $1 AND NOT kullanildi;
  DELETE FROM dbo.Giden2Sube WHERE Giden2Sube.giEvrakID = $1;
  DELETE FROM dbo.gxDosyaEkleri WHERE gxDosyaEkleri.gxEvrakID = $1 AND rc_type = 3;
  DELETE FROM dbo.gi2usr2onay2 WHERE gi2usr2onay2.giEvrakID = $1;
  DELETE FROM dbo.gi2onay WHERE gi2onay.giEvrakID = $1;
  DELETE FROM dbo.GidenEvrak WHERE GidenEvrak.giEvrakID = $1;
$$;

-- Files of a temporary upload group become files of the document (svtp 3 outgoing, else incoming).
CREATE OR REPLACE FUNCTION dbo.itmp2real(svtp integer, grupID integer, gxEvrakID integer, usrID integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, grpID, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5,
    dosyaHtml, dosya_gEvrakNo, dosya_gEvrakTarihi, index_val, OrjFileName, OrjFileId, OrjFileSize, OrjFileExt, ekleyenUsrID, usrName, insDate)
  SELECT t.ekID, $3, CASE WHEN $1 = 3 THEN 3 ELSE 0 END, t.grpID, false, t.dosyaAdi, t.dosyaAciklama, t.dosyaUzanti, t.dosyaBoyut,
    t.dosyaAdiMD5, t.dosyaHtml, t.dosya_gEvrakNo, t.dosya_gEvrakTarihi, t.index_val, t.OrjFileName, t.OrjFileId, t.OrjFileSize,
    t.OrjFileExt, coalesce(t.ekleyenUsrID, $4), t.usrName, t.insDate
  FROM dbo.gxDosyaEkleriTmp t WHERE t.grpID = $2 AND NOT t.silindi ORDER BY t.ekID;
  DELETE FROM dbo.gxDosyaEkleriTmp WHERE grpID = $2;
$$;

-- Does approving in this unit need a separate record in the registry (0) or not (1)? A registry unit
-- numbers its own letters; another unit's letter gets its number from the registry.
CREATE OR REPLACE FUNCTION dbo.cnewrcID(UserID integer, KalemID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = KalemID AND (t.kalem OR t.anakalem)) THEN 1 ELSE 0 END;
$$;

-- ---------- approval (evrak_onayla_giden_detay, toplu, gidenevrak_yeni/duzelt, evrak_onaybekleyenler_duzelt) ----------

-- One approval action. otp: 2 approve (to_usr_id the next approver, or the user himself to approve finally),
-- 3 cancel, 4 send back to to_usr_id. motp: 1 the approver acts, 4 the writer (or an earlier approver) takes it back.
-- Returns 1 done (on a final approval the letter is numbered and its files are to be made now), 2 it had
-- already been numbered (only closing is left), 0 not this user's turn / no longer in approval,
-- -1 failure, -2 no number could be given, -3 the letter has no main file.
CREATE OR REPLACE FUNCTION dbo.igi2onay2(giEvrakID integer, usr_id integer, to_usr_id integer, aciklama varchar DEFAULT '',
  otp integer DEFAULT 2, motp integer DEFAULT 1, userIP varchar DEFAULT '', usr_id2 integer DEFAULT NULL, onayUsr2 integer DEFAULT NULL,
  sube_ID integer DEFAULT NULL, sube_vl varchar DEFAULT '', newrcID integer DEFAULT -1, subekalemID integer DEFAULT NULL,
  grp_id integer DEFAULT NULL, fvrt integer DEFAULT NULL, bilgiEdinme smallint DEFAULT NULL, related_user_id integer DEFAULT NULL,
  Users2A_ID integer DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
  gid integer := giEvrakID; u integer := usr_id; hedef integer := to_usr_id;
  g dbo.GidenEvrak; n integer; sb integer; yeni integer; ana integer; yeniAna integer; ip varchar := left(coalesce(userIP, ''), 40);
BEGIN
  SELECT * INTO g FROM dbo.GidenEvrak e WHERE e.giEvrakID = gid FOR UPDATE;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF g.eiptal <> 0 OR g.ebitti <> 0 THEN RETURN 0; END IF;
  IF motp = 4 THEN
    IF u IS DISTINCT FROM g.usr_id AND NOT EXISTS (SELECT 1 FROM dbo.gi2usr2onay2 s WHERE s.giEvrakID = gid AND s.usr_id = u AND s.onay_tip_id = 2) THEN RETURN 0; END IF;
  ELSIF NOT (u = g.to_usr_id OR (g.otp = 5 AND u = g.usr_id)) THEN
    RETURN 0;
  END IF;
  IF otp NOT IN (2, 3, 4) OR (otp <> 3 AND coalesce(hedef, -1) < 1) THEN RETURN -1; END IF;

  -- The waiting step is closed with this action.
  UPDATE dbo.gi2usr2onay2 s SET onay_tip_id = CASE WHEN motp = 4 AND s.usr_id <> u THEN 5 ELSE igi2onay2.otp END, onayTarihi = now(),
    to_usr_id = hedef, aciklama = coalesce(igi2onay2.aciklama, ''), fvrt = coalesce(igi2onay2.fvrt, s.fvrt),
    bilgiEdinme = coalesce(igi2onay2.bilgiEdinme, s.bilgiEdinme), related_user_id = coalesce(igi2onay2.related_user_id, s.related_user_id),
    Users2A_ID = coalesce(igi2onay2.Users2A_ID, s.Users2A_ID)
  WHERE s.giEvrakID = gid AND s.onay_tip_id = 0;
  INSERT INTO dbo.gi2onay (giEvrakID, onay_tip_id, usr_id, usr_id2, to_usr_id, Users2A_ID, aciklama, otp, motp, userIP)
  VALUES (gid, otp, u, nullif(igi2onay2.usr_id2, 0), hedef, igi2onay2.Users2A_ID, coalesce(igi2onay2.aciklama, ''), otp, motp, ip);
  IF coalesce(fvrt, 0) > 0 THEN
    INSERT INTO dbo.FavoriEvraklarim (usrid, gxEvrakID, rc_type, grupid) SELECT u, gid, 3, fvrt
    WHERE NOT EXISTS (SELECT 1 FROM dbo.FavoriEvraklarim f WHERE f.usrid = u AND f.gxEvrakID = gid AND f.rc_type = 3);
  END IF;

  IF otp = 3 THEN
    UPDATE dbo.GidenEvrak e SET eiptal = 1, onay_tip_id = 3, to_usr_id = NULL WHERE e.giEvrakID = gid;
    RETURN 1;
  END IF;
  IF otp = 4 OR hedef <> u THEN
    -- Sent back, or passed on to the next approver: that user's step waits.
    UPDATE dbo.GidenEvrak e SET to_usr_id = hedef, onay_tip_id = CASE WHEN igi2onay2.otp = 4 THEN 4 ELSE 0 END, otp = 1,
      usr_id2 = coalesce(nullif(igi2onay2.usr_id2, 0), e.usr_id2), bilgiEdinme = coalesce(igi2onay2.bilgiEdinme, e.bilgiEdinme),
      related_user_id = coalesce(igi2onay2.related_user_id, e.related_user_id)
    WHERE e.giEvrakID = gid;
    INSERT INTO dbo.gi2usr2onay2 (giEvrakID, usr_id, sira, onay_tip_id, bilgiEdinme, aciklama, related_user_id)
    VALUES (gid, hedef, coalesce((SELECT max(s.sira) FROM dbo.gi2usr2onay2 s WHERE s.giEvrakID = gid), 0) + 1, 0,
      coalesce(igi2onay2.bilgiEdinme, g.bilgiEdinme), CASE WHEN igi2onay2.otp = 4 THEN coalesce(igi2onay2.aciklama, '') ELSE '' END,
      igi2onay2.related_user_id);
    RETURN 1;
  END IF;

  -- Final approval by the user himself: the letter is numbered.
  IF g.gEvrakNo IS NOT NULL THEN
    UPDATE dbo.GidenEvrak e SET ebitti = 1, onay_tip_id = 2, onayTarihi = now() WHERE e.giEvrakID = gid;
    RETURN 2;
  END IF;
  ana := dbo.giAnaDosya(gid);
  IF ana IS NULL THEN RETURN -3; END IF;
  yeni := CASE WHEN coalesce(newrcID, -1) > 0 THEN newrcID END;
  sb := CASE WHEN yeni IS NOT NULL THEN coalesce(subekalemID, g.sube_ID) ELSE g.sube_ID END;
  IF g.rzEvrakNo IS NOT NULL AND yeni IS NULL THEN
    n := g.rzEvrakNo;
    UPDATE dbo.gievraknorezerv r SET kullanildi = true, giEvrakID = gid
    WHERE r.cikisbrm = g.sube_ID AND r.rezerv_evrak_no = g.rzEvrakNo AND NOT r.iptal;
  ELSE
    PERFORM pg_advisory_xact_lock(7310, dbo.giSube(sb));
    n := dbo.giNextNo(sb);
  END IF;
  IF n IS NULL THEN RETURN -2; END IF;
  IF yeni IS NULL THEN
    UPDATE dbo.GidenEvrak e SET gEvrakNo = n, evraksayiyil = extract(year FROM now())::int, gEvrakTarihi = now(), onayTarihi = now(),
      ebitti = 1, onay_tip_id = 2, otp = 1, to_usr_id = u, bilgiEdinme = coalesce(igi2onay2.bilgiEdinme, e.bilgiEdinme),
      related_user_id = coalesce(igi2onay2.related_user_id, e.related_user_id), grp_id = coalesce(nullif(igi2onay2.grp_id, -1), e.grp_id)
    WHERE e.giEvrakID = gid;
  ELSE
    -- A unit that is not a registry: the registry's record (newrcID) carries the number and goes out;
    -- the unit's own record is approved and keeps that number as its second number.
    INSERT INTO dbo.GidenEvrak (giEvrakID, sube_ID, kayitbrm, usr_id, usr_id2, ekleyenKullaniciID, vklusr, to_usr_id, onayUsr2, otp,
      onay_tip_id, evraksayiyil, gEvrakNo, gEvrakTarihi, gSekli, gEvrakKonusu, gEvrakKonusu_Ex, konuID, gEvrakIlgi, evrakturu, ekler,
      aciklama, aciklama2, gbaciklama, dagitim, bilgi, taslakid, sablonID, baslik_id, kurumsal, doclangId, bilgiEdinme,
      guvenlikKdGecerlilik, arsivFormati, tekifHaklariKanunu, grp_id, ebitti, onayTarihi, relatedRecordID, relationType,
      relatedGroupId, related_user_id, userIP)
    SELECT yeni, sb, sb, g.usr_id, g.usr_id2, g.ekleyenKullaniciID, g.vklusr, u, g.onayUsr2, 1, 2, extract(year FROM now())::int, n,
      now(), g.gSekli, g.gEvrakKonusu, g.gEvrakKonusu_Ex, g.konuID, g.gEvrakIlgi, g.evrakturu, g.ekler, g.aciklama, g.aciklama2,
      g.gbaciklama, g.dagitim, g.bilgi, g.taslakid, g.sablonID, g.baslik_id, g.kurumsal, g.doclangId,
      coalesce(igi2onay2.bilgiEdinme, g.bilgiEdinme), g.guvenlikKdGecerlilik, g.arsivFormati, g.tekifHaklariKanunu, g.grp_id, 1, now(),
      gid, 3, g.relatedGroupId, coalesce(igi2onay2.related_user_id, g.related_user_id), ip;
    INSERT INTO dbo.Giden2Sube (giEvrakID, gTipi, gYerID, grpIns, gYer, iletiTipi, sndSms, sndEml)
    SELECT yeni, s.gTipi, s.gYerID, s.grpIns, s.gYer, s.iletiTipi, s.sndSms, s.sndEml FROM dbo.Giden2Sube s WHERE s.giEvrakID = gid ORDER BY s.gisbID;
    yeniAna := nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid'))::integer;
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, dosyaHtml, ekleyenUsrID)
    SELECT yeniAna, yeni, 3, true, f.dosyaAdi, f.dosyaUzanti, f.dosyaBoyut, dbo.giFileName(yeniAna), true, u FROM dbo.gxDosyaEkleri f WHERE f.ekID = ana;
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, grpID, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, dosyaHtml, ekleyenUsrID, usrName)
    SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), yeni, 3, f.grpID, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti,
      f.dosyaBoyut, f.dosyaAdiMD5, f.dosyaHtml, f.ekleyenUsrID, f.usrName
    FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = gid AND f.rc_type = 3 AND NOT f.dosyaHtml AND NOT f.silindi ORDER BY f.ekID;
    INSERT INTO dbo.gi2onay (giEvrakID, onay_tip_id, usr_id, to_usr_id, aciklama, otp, motp, userIP)
    VALUES (yeni, 2, u, u, 'Kalem kaydı: ' || gid, 2, 1, ip);
    UPDATE dbo.GidenEvrak e SET gEvrakNo2 = n, evraksayiyil = extract(year FROM now())::int, gEvrakTarihi = now(), onayTarihi = now(),
      ebitti = 1, onay_tip_id = 2, otp = 1, to_usr_id = u, bilgiEdinme = coalesce(igi2onay2.bilgiEdinme, e.bilgiEdinme),
      related_user_id = coalesce(igi2onay2.related_user_id, e.related_user_id)
    WHERE e.giEvrakID = gid;
  END IF;
  RETURN 1;
END $$;

-- Closes an approval whose files are made: the HTML copy of the main letter is kept (gxFileIDCopy), the
-- signing is noted, and destinations inside the system receive the letter (tmpGiden2Gelen).
CREATE OR REPLACE FUNCTION dbo.igi2onay2x(giEvrakID integer, giEvrakID2 integer, usr_id integer, esig boolean DEFAULT false,
  gxFileIDCopy integer DEFAULT NULL, flmd5Copy varchar DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
DECLARE gid integer := giEvrakID; g dbo.GidenEvrak; ana integer;
BEGIN
  SELECT * INTO g FROM dbo.GidenEvrak e WHERE e.giEvrakID = gid;
  IF NOT FOUND THEN RETURN; END IF;
  -- The main letter file now holds the PDF.
  ana := dbo.giAnaDosya(gid);
  UPDATE dbo.gxDosyaEkleri f SET anaDosya = true, dosyaUzanti = 'pdf', dosyaAdi = 'anayazi.pdf' WHERE f.ekID = ana;
  IF giEvrakID2 IS DISTINCT FROM gid THEN
    UPDATE dbo.gxDosyaEkleri f SET anaDosya = true, dosyaUzanti = 'pdf', dosyaAdi = 'anayazi.pdf' WHERE f.ekID = dbo.giAnaDosya(giEvrakID2);
  END IF;
  IF gxFileIDCopy IS NOT NULL AND gxFileIDCopy > 0 AND NOT EXISTS (SELECT 1 FROM dbo.gxDosyaEkleri f WHERE f.ekID = gxFileIDCopy) THEN
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, anaDosya, dosyaAdi, dosyaUzanti, dosyaAdiMD5, dosyaHtml, oldFileID, ekleyenUsrID)
    VALUES (gxFileIDCopy, giEvrakID2, 3, false, 'anayazi_kopya.htm', 'htm', coalesce(flmd5Copy, dbo.giFileName(gxFileIDCopy)), true, -2, usr_id);
  END IF;
  IF coalesce(esig, false) THEN
    UPDATE dbo.gi2onay o SET esig = true WHERE o.rid = (SELECT max(x.rid) FROM dbo.gi2onay x WHERE x.giEvrakID IN (gid, giEvrakID2));
  END IF;
  INSERT INTO dbo.tmpGiden2Gelen (giEvrak_ID, gisbID, tousr, tosbid, gEvrakNo, gEvrakTarihi, gEvrakKonusu, bilgiEdinme, esig)
  SELECT gid, s.gisbID, s.gTipi = 3, s.gYerID, coalesce(dbo.giSayi(gid), ''), g.gEvrakTarihi, g.gEvrakKonusu_Ex, g.bilgiEdinme,
    CASE WHEN coalesce(esig, false) THEN 1 ELSE 0 END
  FROM dbo.Giden2Sube s WHERE s.giEvrakID = gid AND s.gTipi IN (0, 3) AND s.gYerID > 0
    AND NOT EXISTS (SELECT 1 FROM dbo.tmpGiden2Gelen t WHERE t.gisbID = s.gisbID);
END $$;

-- Letter data for building its files after approval (30 columns; giID2: the registry's record or -1).
CREATE OR REPLACE FUNCTION dbo.getEBlg(giID1 integer, giID2 integer DEFAULT -1, blgusrID integer DEFAULT NULL)
RETURNS TABLE(dagitim text, bilgi text, tsayfasonu varchar, namesurname varchar, title varchar, phone varchar, mail varchar,
  tonynamesurname1 varchar, tonytitle1 varchar, tonynamesurname2 varchar, tonytitle2 varchar, tgevrakyazi varchar, tgEvrakKonusu varchar,
  tgEvrakTarihi1 timestamp, tgEvrakTarihi2 timestamp, tgEvrakIlgi varchar, tekler varchar, tgieKonu1 varchar, tgieKonu2 varchar,
  tgituru varchar, tgieSayix varchar, tgiAnayazihtm2 integer, tonay1tarih timestamp, tsayfasonu2 varchar, subeid1 varchar,
  evrakno1 varchar, subeid2 varchar, evrakno2 varchar, ekBilgi varchar, ekBilgi2 varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.dagitim, g.bilgi, g.sablonID::varchar, coalesce(b.namesurname, ''), coalesce(b.title, ''), coalesce(b.phone, ''), coalesce(b.mail, ''),
    coalesce(o1.namesurname, ''), coalesce(o1.title, ''), coalesce(o2.namesurname, ''), coalesce(o2.title, ''),
    (SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = dbo.giAnaDosya(g.giEvrakID)),
    g.gEvrakKonusu_Ex, coalesce(g.gEvrakTarihi, now())::timestamp, coalesce(h.gEvrakTarihi, g.gEvrakTarihi, now())::timestamp,
    g.gEvrakIlgi, g.ekler, coalesce(dbo.giSayi(g.giEvrakID), ''), coalesce(dbo.giSayi(h.giEvrakID), dbo.giSayi(g.giEvrakID), ''),
    coalesce((SELECT t.ad FROM dbo.EvrakTurleri t WHERE t.evrakturu = g.evrakturu AND g.evrakturu > 0), ''), ''::varchar,
    coalesce(dbo.giAnaDosya(h.giEvrakID), -1), g.onayTarihi, coalesce(h.sablonID, g.sablonID)::varchar,
    g.sube_ID::varchar, coalesce(g.gEvrakNo, g.gEvrakNo2)::varchar, coalesce(h.sube_ID, g.sube_ID)::varchar,
    coalesce(h.gEvrakNo, g.gEvrakNo, g.gEvrakNo2)::varchar,
    coalesce((SELECT a.title FROM dbo.User2A a WHERE a.Users2A_ID = -(s1.Users2A_ID) - 100), ''), ''::varchar
  FROM dbo.GidenEvrak g
  LEFT JOIN dbo.GidenEvrak h ON h.giEvrakID = giID2 AND giID2 > 0
  LEFT JOIN dbo.Users b ON b.urid = coalesce(nullif(blgusrID, -1), g.related_user_id, g.usr_id)
  LEFT JOIN dbo.Users o1 ON o1.urid = g.to_usr_id
  LEFT JOIN dbo.Users o2 ON o2.urid = nullif(g.usr_id2, 0) AND g.usr_id2 <> g.to_usr_id
  LEFT JOIN LATERAL (SELECT s.Users2A_ID FROM dbo.gi2onay s WHERE s.giEvrakID = g.giEvrakID AND s.onay_tip_id = 2 ORDER BY s.rid DESC LIMIT 1) s1 ON true
  WHERE g.giEvrakID = giID1;
$$;

-- Initials (paraf) on the letter: the approvers who passed it on, in order.
CREATE OR REPLACE FUNCTION dbo.sgi2usr2onay2x(giEvrakID integer)
RETURNS TABLE(namesurname varchar, title varchar, onayTarihi timestamp) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, s.onayTarihi FROM dbo.gi2usr2onay2 s JOIN dbo.Users u ON u.urid = s.usr_id
  WHERE s.giEvrakID = $1 AND s.onay_tip_id = 2 AND s.onayTarihi IS NOT NULL AND s.to_usr_id IS DISTINCT FROM s.usr_id
  ORDER BY s.onayTarihi, s.rid;
$$;
CREATE OR REPLACE FUNCTION dbo.sgi2usr2onay2(giEvrakID integer)
RETURNS TABLE(namesurname varchar, title varchar, onayTarihi timestamp) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sgi2usr2onay2x($1);
$$;

-- Destinations for the letter files: id, name (printed as the addressee), kind, address.
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube4(giID integer)
RETURNS TABLE(gisbID integer, gYer varchar, gTipi integer, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT s.gisbID, s.gYer, s.gTipi, coalesce(CASE WHEN s.gTipi = 1 THEN b.adres END, '')::varchar
  FROM dbo.Giden2Sube s LEFT JOIN dbo.sDisiBirim b ON b.sdisiBirim_ID = -s.gYerID
  WHERE s.giEvrakID = giID ORDER BY s.gisbID;
$$;

CREATE OR REPLACE FUNCTION dbo.uGiden2Sube(gisbID integer, edosyaAdiMD5 varchar, edosyaID integer, edosyaSz bigint) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Giden2Sube SET edosyaAdiMD5 = $2, edosyaID = $3, edosyaSz = $4 WHERE Giden2Sube.gisbID = $1;
$$;

CREATE OR REPLACE FUNCTION dbo.ugiDosyaEkleri(ekID integer, dosyaAdiMD5 varchar, dosyaBoyut bigint) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.gxDosyaEkleri SET dosyaAdiMD5 = $2, dosyaBoyut = greatest(coalesce($3, 0), 0) WHERE gxDosyaEkleri.ekID = $1;
$$;

-- Stored name of a letter's main file (isGieID) or of one of its files / destination copies (rid = file id).
CREATE OR REPLACE FUNCTION dbo.getAnaDosyaHtm(rid integer, isGieID boolean DEFAULT true) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN isGieID THEN (SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = dbo.giAnaDosya(rid))
    ELSE coalesce((SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = rid AND f.rc_type IN (2, 3)),
                  (SELECT s.edosyaAdiMD5 FROM dbo.Giden2Sube s WHERE s.edosyaID = rid),
                  (SELECT s.edosyaAdiMD5 FROM dbo.a_Giden2Sube s WHERE s.edosyaID = rid)) END;
$$;
CREATE OR REPLACE FUNCTION dbo.getAnaDosyaHtm_a(rid integer, isGieID boolean DEFAULT true) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN isGieID THEN (SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.rc_type = 2 AND f.gxEvrakID = rid AND f.dosyaHtml
                                 AND NOT f.silindi ORDER BY f.anaDosya DESC, f.ekID DESC LIMIT 1)
    ELSE coalesce((SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = rid AND f.rc_type IN (2, 3)),
                  (SELECT s.edosyaAdiMD5 FROM dbo.a_Giden2Sube s WHERE s.edosyaID = rid)) END;
$$;

-- ---------- approval lists ----------

-- Letters in approval for a list kind: otp 1 waiting for the user; any other value: letters the user wrote
-- or passed on that now wait at someone else (he may take them back). sbID: issuing unit, -1 all.
CREATE OR REPLACE FUNCTION dbo.giOnayListe(otp integer, usrid integer, sbID integer DEFAULT -1)
RETURNS SETOF dbo.GidenEvrak LANGUAGE sql STABLE AS $$
  SELECT g.* FROM dbo.GidenEvrak g
  WHERE g.ebitti = 0 AND g.eiptal = 0 AND g.otp <> 5 AND (coalesce(sbID, -1) = -1 OR g.sube_ID = sbID)
    AND CASE WHEN giOnayListe.otp = 1 THEN g.to_usr_id = usrid
        ELSE g.to_usr_id <> usrid AND (g.usr_id = usrid OR EXISTS (SELECT 1 FROM dbo.gi2usr2onay2 s
             WHERE s.giEvrakID = g.giEvrakID AND s.usr_id = usrid AND s.onay_tip_id = 2)) END;
$$;

-- Row of the approval lists: 0 row no, 1 id, 2 subject, 3 writer, 4 issuing unit, 5 date, 6 note of the last
-- action, 7 1 when it was sent back.
CREATE OR REPLACE FUNCTION dbo.giOnaySatir(g dbo.GidenEvrak)
RETURNS TABLE(rn bigint, giEvrakID integer, gEvrakKonusu varchar, usrblg varchar, birim varchar, tarih varchar, aciklama varchar, iade integer)
LANGUAGE sql STABLE AS $$
  SELECT 0::bigint, g.giEvrakID, g.gEvrakKonusu_Ex, dbo.giUsrBlg(g.usr_id), coalesce((SELECT t.name FROM dbo.dfTree t WHERE t.id = g.sube_ID), ''),
    to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY') || ' ' || g.EvrakKayitSaati,
    coalesce((SELECT o.aciklama FROM dbo.gi2onay o WHERE o.giEvrakID = g.giEvrakID ORDER BY o.rid DESC LIMIT 1), ''),
    CASE WHEN g.onay_tip_id = 4 THEN 1 ELSE 0 END;
$$;

CREATE OR REPLACE FUNCTION dbo.rcOnayBekleyenler1(otp integer, usrid integer, sbID integer DEFAULT -1) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giOnayListe(otp, usrid, sbID);
$$;
CREATE OR REPLACE FUNCTION dbo.sOnayBekleyenler1(otp integer, usrid integer, sbID integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, giEvrakID integer, gEvrakKonusu varchar, usrblg varchar, birim varchar, tarih varchar, aciklama varchar, iade integer)
LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (ORDER BY g.giEvrakID DESC) + coalesce(srec, 0), r.giEvrakID, r.gEvrakKonusu, r.usrblg, r.birim, r.tarih, r.aciklama, r.iade
  FROM dbo.giOnayListe(otp, usrid, sbID) g, dbo.giOnaySatir(g) r
  ORDER BY g.giEvrakID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;
-- Issuing units of the letters waiting in a list (filter of evrak_onaylayacaklarim).
CREATE OR REPLACE FUNCTION dbo.sOnayBekleyenler1_drp(otp integer, usrid integer)
RETURNS TABLE(sbID integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, (t.name || ' (' || count(*) || ')')::varchar FROM dbo.giOnayListe(otp, usrid, -1) g JOIN dbo.dfTree t ON t.id = g.sube_ID
  GROUP BY t.id, t.name ORDER BY t.name;
$$;

-- My letters waiting in approval (evrak_onaybekleyenler, kind 1).
CREATE OR REPLACE FUNCTION dbo.rcOnayBekleyenler2(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.GidenEvrak g WHERE g.usr_id = usrid AND g.ebitti = 0 AND g.eiptal = 0 AND g.otp <> 5;
$$;
CREATE OR REPLACE FUNCTION dbo.sOnayBekleyenler2(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(rn bigint, giEvrakID integer, gEvrakKonusu varchar, usrblg varchar, birim varchar, tarih varchar, aciklama varchar, iade integer)
LANGUAGE sql STABLE AS $$
  SELECT row_number() OVER (ORDER BY g.giEvrakID DESC) + coalesce(srec, 0), r.giEvrakID, r.gEvrakKonusu,
    ('Onaycı: ' || dbo.giUsrBlg(g.to_usr_id))::varchar, r.birim, r.tarih, r.aciklama, r.iade
  FROM dbo.GidenEvrak g, dbo.giOnaySatir(g) r
  WHERE g.usr_id = usrid AND g.ebitti = 0 AND g.eiptal = 0 AND g.otp <> 5
  ORDER BY g.giEvrakID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

-- Letters in preparation (evrak_hazirlaniyor): those I keep (otp 5) or that were sent back to me. Column 0 is the
-- row command's argument "id,sbid", sbid being the issuing unit, or the negative form id of a form-based letter
-- (the page opens the form page then).
CREATE OR REPLACE FUNCTION dbo.sOnayBekleyenler3(usrid integer)
RETURNS TABLE(cmdArg varchar, giEvrakID integer, gEvrakKonusu varchar, birim varchar, EvrakKayitTarihi timestamp,
  EvrakKayitSaati varchar, durum varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$
  SELECT (g.giEvrakID || ',' || CASE WHEN g.sablonID < 0 THEN g.sablonID ELSE g.sube_ID END)::varchar, g.giEvrakID, g.gEvrakKonusu_Ex,
    coalesce((SELECT t.name FROM dbo.dfTree t WHERE t.id = g.sube_ID), ''), g.EvrakKayitTarihi, g.EvrakKayitSaati,
    (CASE WHEN g.onay_tip_id = 4 THEN 'Geri Gönderildi' ELSE 'Hazırlanıyor' END)::varchar,
    coalesce((SELECT o.aciklama FROM dbo.gi2onay o WHERE o.giEvrakID = g.giEvrakID ORDER BY o.rid DESC LIMIT 1), '')
  FROM dbo.GidenEvrak g
  WHERE g.ebitti = 0 AND g.eiptal = 0 AND ((g.otp = 5 AND g.usr_id = usrid) OR (g.onay_tip_id = 4 AND g.to_usr_id = usrid))
  ORDER BY g.giEvrakID DESC;
$$;

-- Letters I approved (evrak_onaylanmis_giden, list 4).
CREATE OR REPLACE FUNCTION dbo.rcOnayBekleyenler4(usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(DISTINCT s.giEvrakID)::integer FROM dbo.gi2usr2onay2 s WHERE s.usr_id = usrid AND s.onay_tip_id = 2;
$$;
CREATE OR REPLACE FUNCTION dbo.sOnayBekleyenler4(usrid integer, srec integer DEFAULT 0)
RETURNS TABLE(giEvrakID integer, gEvrakNo varchar, gEvrakKonusu varchar, gYer varchar, usrblg varchar, onayTarihi timestamp, durum varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.giEvrakID, coalesce(dbo.giSayi(g.giEvrakID), '')::varchar, g.gEvrakKonusu_Ex,
    coalesce((SELECT string_agg(x.gYer, '; ' ORDER BY x.gisbID) FROM dbo.Giden2Sube x WHERE x.giEvrakID = g.giEvrakID), '')::varchar,
    dbo.giUsrBlg(g.usr_id), s.onayTarihi,
    (CASE WHEN g.eiptal <> 0 THEN 'İptal Edildi' WHEN g.ebitti = 1 THEN 'Onaylandı' ELSE 'Onay Bekliyor: ' || dbo.giUsrBlg(g.to_usr_id) END)::varchar
  FROM (SELECT x.giEvrakID, max(x.onayTarihi) onayTarihi FROM dbo.gi2usr2onay2 x WHERE x.usr_id = usrid AND x.onay_tip_id = 2 GROUP BY x.giEvrakID) s
  JOIN dbo.GidenEvrak g ON g.giEvrakID = s.giEvrakID
  ORDER BY s.onayTarihi DESC, g.giEvrakID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

-- Approval history of a letter (evrak_onayhareket_giden): the steps, and where it stands now.
CREATE OR REPLACE FUNCTION dbo.sgi2usr2onay(giEvrakID integer)
RETURNS TABLE(sira integer, usrblg varchar, islem varchar, insDate timestamp, onayTarihi timestamp, aciklama varchar, kime varchar)
LANGUAGE sql STABLE AS $$
  SELECT o.rid, dbo.giUsrBlg(o.usr_id),
    (CASE o.onay_tip_id WHEN 1 THEN 'Onaya Gönderildi' WHEN 2 THEN 'Onaylandı' WHEN 3 THEN 'İptal Edildi' WHEN 4 THEN 'Geri Gönderildi' ELSE '---' END)::varchar,
    o.insDate, o.insDate, o.aciklama, dbo.giUsrBlg(o.to_usr_id)
  FROM dbo.gi2onay o WHERE o.giEvrakID = $1 ORDER BY o.rid;
$$;
CREATE OR REPLACE FUNCTION dbo.sgi2usr2onay_a(giEvrakID integer)
RETURNS TABLE(sira integer, usrblg varchar, islem varchar, insDate timestamp, onayTarihi timestamp, aciklama varchar, kime varchar)
LANGUAGE sql STABLE AS $$
  SELECT o.rid, dbo.giUsrBlg(o.usr_id),
    (CASE o.onay_tip_id WHEN 1 THEN 'Onaya Gönderildi' WHEN 2 THEN 'Onaylandı' WHEN 3 THEN 'İptal Edildi' WHEN 4 THEN 'Geri Gönderildi' ELSE '---' END)::varchar,
    o.insDate, o.insDate, o.aciklama, dbo.giUsrBlg(o.to_usr_id)
  FROM dbo.a_gi2onay o WHERE o.giEvrakID = $1 ORDER BY o.rid;
$$;
-- Where it stands: 1 waiting for, 2 approved by, 3 cancelled / 4 sent back, 5 being prepared by; the user; the date.
CREATE OR REPLACE FUNCTION dbo.sgi2onay(giEvrakID integer)
RETURNS TABLE(onay_tip_id smallint, usrblg varchar, TValue varchar) LANGUAGE sql STABLE AS $$
  SELECT (CASE WHEN g.eiptal <> 0 THEN 3 WHEN g.ebitti = 1 THEN 2 WHEN g.onay_tip_id = 4 THEN 4 WHEN g.otp = 5 THEN 5 ELSE 1 END)::smallint,
    dbo.giUsrBlg(CASE WHEN g.otp = 5 AND g.ebitti = 0 THEN g.usr_id ELSE g.to_usr_id END),
    to_char(coalesce(g.onayTarihi, (SELECT max(o.insDate) FROM dbo.gi2onay o WHERE o.giEvrakID = g.giEvrakID), g.EvrakKayitTarihi), 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sgi2onay_a(giEvrakID integer)
RETURNS TABLE(onay_tip_id smallint, usrblg varchar, TValue varchar) LANGUAGE sql STABLE AS $$
  SELECT (CASE WHEN g.eiptal <> 0 THEN 3 WHEN g.ebitti = 1 THEN 2 ELSE 1 END)::smallint, dbo.giUsrBlg(g.to_usr_id),
    to_char(coalesce(g.onayTarihi, g.EvrakKayitTarihi), 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.a_GidenEvrak g WHERE g.giEvrakID = $1;
$$;

-- ---------- browse (gidenevrak.aspx, @=2 archive) ----------

CREATE OR REPLACE FUNCTION dbo.sGidenEvrakYil() RETURNS TABLE(yil integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT y, y::varchar FROM (SELECT DISTINCT evraksayiyil y FROM dbo.GidenEvrak WHERE ebitti = 1 AND evraksayiyil IS NOT NULL) s ORDER BY 1 DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakYil_a() RETURNS TABLE(yil integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT y, y::varchar FROM (SELECT DISTINCT coalesce(evraksayiyil, extract(year FROM EvrakKayitTarihi)::int) y FROM dbo.a_GidenEvrak) s ORDER BY 1 DESC;
$$;

-- Numbered letters of one list: lst 0 issuing unit sbID, 2 letters written by user sbID, 3 every unit of user usrid;
-- year, subject folder (0 all), the user's pin (0 all); list_only users see only the letters they may see.
CREATE OR REPLACE FUNCTION dbo.giListe(lst integer, arsiv boolean, sbID integer, yil integer, konuID integer, usrid integer,
  list_only boolean, sPinID integer)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT coalesce(g.gEvrakNo, g.gEvrakNo2), g.giEvrakID, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi),
      concat_ws('-', nullif(k.itemcode, ''), coalesce(g.gEvrakNo, g.gEvrakNo2)::text)::varchar, g.gEvrakKonusu_Ex,
      coalesce((SELECT string_agg(s.gYer, ' ; ' ORDER BY s.gisbID) FROM dbo.%2$s s WHERE s.giEvrakID = g.giEvrakID), '')::varchar,
      coalesce((SELECT min(f.Flag_ID) FROM dbo.gxEvrak_Flags f WHERE f.gxEvrakID = g.giEvrakID AND f.rc_type = %3$s AND f.usrid = $6), 0)::smallint
    FROM dbo.%1$s g LEFT JOIN dbo.Klasorler k ON k.id = g.konuID
    WHERE g.ebitti = 1 AND coalesce(g.evraksayiyil, extract(year FROM g.EvrakKayitTarihi)::int) = $4
      AND CASE $1 WHEN 0 THEN g.sube_ID = $3 OR g.kayitbrm = $3
                  WHEN 2 THEN g.usr_id = $3
                  ELSE EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = $6 AND d.department_id IN (g.sube_ID, g.kayitbrm)) END
      AND (coalesce($5, 0) <= 0 OR dbo.chkgxEvrakKlasor(%3$s, g.giEvrakID, $5) = 1)
      AND (coalesce($8, 0) = 0 OR dbo.chkFlag(%3$s, g.giEvrakID, $6, $8) = 1)
      AND (NOT coalesce($7, false) OR dbo.giGorebilir(g.giEvrakID, $6, $2))$q$,
    CASE WHEN arsiv THEN 'a_GidenEvrak' ELSE 'GidenEvrak' END, CASE WHEN arsiv THEN 'a_Giden2Sube' ELSE 'Giden2Sube' END,
    CASE WHEN arsiv THEN 2 ELSE 3 END)
  USING lst, arsiv, sbID, yil, konuID, usrid, list_only, sPinID;
END $$;

-- List page rows: 0 number, 1 id, 2 date, 3 number text, 4 subject, 5 destinations, 6 pin.
CREATE OR REPLACE FUNCTION dbo.giSayfa(lst integer, arsiv boolean, sbID integer, yil integer, srec integer, konuID integer, usrid integer,
  list_only boolean, sPinID integer)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giListe(lst, arsiv, sbID, yil, konuID, usrid, list_only, sPinID) l
  ORDER BY l.gEvrakTarihi DESC, l.giEvrakID DESC OFFSET greatest(coalesce(srec, 0), 0) LIMIT 20;
$$;

CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(0, false, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(0, false, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak_a(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(0, true, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak_a(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(0, true, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak2(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(2, false, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak2(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(2, false, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak2_a(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(2, true, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak2_a(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(2, true, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak3(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(3, false, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak3(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(3, false, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.rcGidenEvrak3_a(sbID integer, yil integer, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.giListe(3, true, sbID, yil, konuID, usrid, list_only, sPinID);
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak3_a(sbID integer, yil integer, srec integer DEFAULT 0, konuID integer DEFAULT 0, usrid integer DEFAULT 0,
  list_only boolean DEFAULT false, sPinID smallint DEFAULT 0)
RETURNS TABLE(gEvrakNo integer, giEvrakID integer, gEvrakTarihi timestamp, sayi varchar, gEvrakKonusu varchar, gYer varchar, pin smallint)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.giSayfa(3, true, sbID, yil, srec, konuID, usrid, list_only, sPinID);
$$;

-- ---------- detail, preview, files ----------

-- Detail (gidenevrak_detay / _a): 0 id, 1 issuing unit, 2 writer, 3 date, 4 time, 5 cancelled, 6 sending way, 7 kind,
-- 8 note, 9 approval state, 10 main file name, 11 main file id, 12 number text (NULL before numbering), 13 subject,
-- 14 language, 15 corporate, 16 disposal date.
CREATE OR REPLACE FUNCTION dbo.giDetay(rid integer, arsiv boolean)
RETURNS TABLE(giEvrakID integer, kayitbrm varchar, usrblg varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, eiptal boolean,
  gSekli smallint, evrakturu smallint, aciklama varchar, onay_tip_id integer, dosyaAdiMD5 varchar, ekID varchar, gEvrakNo varchar,
  gEvrakKonusu varchar, dlang varchar, kurumsal boolean, tasfiyeTarihi varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format($q$
    SELECT g.giEvrakID, coalesce(t.name, '')::varchar, dbo.giUsrBlg(g.usr_id), g.EvrakKayitTarihi, g.EvrakKayitSaati, g.eiptal <> 0,
      g.gSekli, g.evrakturu, g.aciklama,
      (CASE WHEN g.eiptal <> 0 THEN 3 WHEN g.ebitti = 1 THEN 2 WHEN g.onay_tip_id = 4 THEN 4 ELSE 0 END)::integer,
      coalesce(f.dosyaAdiMD5, ''), coalesce(f.ekID, 0)::varchar,
      CASE WHEN coalesce(g.gEvrakNo, g.gEvrakNo2) IS NULL THEN NULL
        ELSE concat_ws('-', nullif(k.itemcode, ''), coalesce(g.gEvrakNo, g.gEvrakNo2)::text) END::varchar,
      g.gEvrakKonusu_Ex, coalesce(l.ad, '')::varchar, g.kurumsal,
      coalesce(to_char(g.tasfiyeTarihi, 'DD.MM.YYYY'), '---')::varchar
    FROM dbo.%1$s g LEFT JOIN dbo.dfTree t ON t.id = coalesce(g.kayitbrm, g.sube_ID) LEFT JOIN dbo.Klasorler k ON k.id = g.konuID
      LEFT JOIN dbo.documentLanguages l ON l.doclangId = g.doclangId
      LEFT JOIN LATERAL (SELECT x.ekID, x.dosyaAdiMD5 FROM dbo.gxDosyaEkleri x WHERE x.gxEvrakID = g.giEvrakID AND x.rc_type = %2$s
                         AND x.dosyaHtml AND NOT x.silindi AND x.oldFileID IS DISTINCT FROM -2 ORDER BY x.anaDosya DESC, x.ekID DESC LIMIT 1) f ON true
    WHERE g.giEvrakID = $1$q$, CASE WHEN arsiv THEN 'a_GidenEvrak' ELSE 'GidenEvrak' END, CASE WHEN arsiv THEN 2 ELSE 3 END)
  USING rid;
END $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak4(rid integer)
RETURNS TABLE(giEvrakID integer, kayitbrm varchar, usrblg varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, eiptal boolean,
  gSekli smallint, evrakturu smallint, aciklama varchar, onay_tip_id integer, dosyaAdiMD5 varchar, ekID varchar, gEvrakNo varchar,
  gEvrakKonusu varchar, dlang varchar, kurumsal boolean, tasfiyeTarihi varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giDetay(rid, false); $$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak4_a(rid integer)
RETURNS TABLE(giEvrakID integer, kayitbrm varchar, usrblg varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, eiptal boolean,
  gSekli smallint, evrakturu smallint, aciklama varchar, onay_tip_id integer, dosyaAdiMD5 varchar, ekID varchar, gEvrakNo varchar,
  gEvrakKonusu varchar, dlang varchar, kurumsal boolean, tasfiyeTarihi varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.giDetay(rid, true); $$;

-- Destinations on the detail page: 0 file id of the destination's copy, 1 name, 2 copy file (NULL: none yet),
-- 3 e-mail address when sent by e-mail, 4 GSM number when sent by SMS, 5 kind (0/3 inside the system).
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube1(giID integer)
RETURNS TABLE(edosyaID integer, gYer varchar, edosyaAdiMD5 varchar, eposta varchar, gsm varchar, gTipi smallint) LANGUAGE sql STABLE AS $$
  SELECT s.edosyaID, s.gYer, s.edosyaAdiMD5,
    CASE WHEN s.sndEml THEN coalesce(b.eposta, u.mail) END::varchar, CASE WHEN s.sndSms THEN coalesce(b.gsmno, u.gsm) END::varchar, s.gTipi::smallint
  FROM dbo.Giden2Sube s LEFT JOIN dbo.sDisiBirim b ON s.gTipi = 1 AND b.sdisiBirim_ID = -s.gYerID LEFT JOIN dbo.Users u ON s.gTipi = 3 AND u.urid = s.gYerID
  WHERE s.giEvrakID = giID ORDER BY s.gisbID;
$$;
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube1_a(giID integer)
RETURNS TABLE(edosyaID integer, gYer varchar, edosyaAdiMD5 varchar, eposta varchar, gsm varchar, gTipi smallint) LANGUAGE sql STABLE AS $$
  SELECT s.edosyaID, s.gYer, s.edosyaAdiMD5,
    CASE WHEN s.sndEml THEN coalesce(b.eposta, u.mail) END::varchar, CASE WHEN s.sndSms THEN coalesce(b.gsmno, u.gsm) END::varchar, s.gTipi::smallint
  FROM dbo.a_Giden2Sube s LEFT JOIN dbo.sDisiBirim b ON s.gTipi = 1 AND b.sdisiBirim_ID = -s.gYerID LEFT JOIN dbo.Users u ON s.gTipi = 3 AND u.urid = s.gYerID
  WHERE s.giEvrakID = giID ORDER BY s.gisbID;
$$;

-- Destinations on the approval page: name, e-mail, GSM.
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube5(giID integer)
RETURNS TABLE(gYer varchar, eposta varchar, gsm varchar) LANGUAGE sql STABLE AS $$
  SELECT s.gYer, s.eposta, s.gsm FROM dbo.sGiden2Sube1(giID) s;
$$;

-- Destinations already on a letter, for the edit form: "g" + destination id (kept as it is; a removed one comes back
-- in the removal list) and the name with its flags ({G}/{B}/{GB}, {SMS}, {EPOSTA}).
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube3(giID integer)
RETURNS TABLE(gYerID varchar, gYer varchar) LANGUAGE sql STABLE AS $$
  SELECT ('g' || s.gisbID)::varchar,
    (s.gYer || CASE s.iletiTipi WHEN 2 THEN ' {G}' WHEN 3 THEN ' {B}' WHEN 4 THEN ' {GB}' ELSE '' END
       || CASE WHEN s.sndSms THEN ' {SMS}' ELSE '' END || CASE WHEN s.sndEml THEN ' {EPOSTA}' ELSE '' END)::varchar
  FROM dbo.Giden2Sube s WHERE s.giEvrakID = giID ORDER BY s.gisbID;
$$;

-- Letter and file of a destination copy (the intra-system recipient's view); msgID/usrID: the message it came with.
CREATE OR REPLACE FUNCTION dbo.sGiden2Sube2(gisbID integer, msgID integer DEFAULT NULL, usrID integer DEFAULT NULL)
RETURNS TABLE(giEvrakID integer, edosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT s.giEvrakID, s.edosyaAdiMD5 FROM dbo.Giden2Sube s
  WHERE s.gisbID = $1 AND s.edosyaAdiMD5 IS NOT NULL
    AND ($3 IS NULL OR (s.gTipi = 3 AND s.gYerID = $3) OR (s.gTipi = 0 AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = $3 AND d.department_id = s.gYerID))
         OR dbo.giGorebilir(s.giEvrakID, $3, false));
$$;

-- Attachments (not the letter itself): id, name, extension.
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaUzanti varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi, f.dosyaUzanti FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = gxID AND f.rc_type = 3 AND NOT f.silindi AND NOT f.dosyaHtml AND NOT f.anaDosya ORDER BY f.ekID;
$$;
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri_a(gxID integer)
RETURNS TABLE(ekID integer, dosyaAdi varchar, dosyaUzanti varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdi, f.dosyaUzanti FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = gxID AND f.rc_type = 2 AND NOT f.silindi AND NOT f.dosyaHtml AND NOT f.anaDosya ORDER BY f.ekID;
$$;
-- The letter body file: id and stored name.
CREATE OR REPLACE FUNCTION dbo.sgiDosyaEkleri3(gxEvrakID integer)
RETURNS TABLE(ekID integer, dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = dbo.giAnaDosya($1);
$$;

-- The letter for the edit and preview pages (28 columns); 19 its state (1 waiting for approval, 2 approved, 3 cancelled,
-- 4 sent back, 5 in preparation); sablonID -1 once it is approved (its PDF is final).
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak6(giEvrakID integer)
RETURNS TABLE(giEvrakID integer, sube_ID integer, gEvrakNo integer, gEvrakTarihi timestamp, gEvrakSaati varchar, ekleyenKullaniciID integer,
  EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, gSekli smallint, gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar,
  evrakturu smallint, ekler varchar, aciklama varchar, baslikDosya varchar, grp_id integer, sbno varchar, gEvrakNo2 integer,
  onay_tip_id smallint, gbaciklama varchar, usr_id2 integer, to_usr_id varchar, vklusr integer, sablonID integer, dagitim text,
  bilgi text, gEvrakKonusu_Ex varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.giEvrakID, g.sube_ID, g.gEvrakNo, g.gEvrakTarihi, to_char(g.gEvrakTarihi, 'HH24:MI:SS')::varchar, g.ekleyenKullaniciID,
    g.EvrakKayitTarihi, g.EvrakKayitSaati, g.gSekli, g.gEvrakKonusu, g.konuID, g.gEvrakIlgi, g.evrakturu, g.ekler, g.aciklama,
    g.baslikDosya, coalesce(g.grp_id, -1), coalesce(g.sbno, c.sbno), g.gEvrakNo2,
    (CASE WHEN g.eiptal <> 0 THEN 3 WHEN g.ebitti = 1 THEN 2 WHEN g.onay_tip_id = 4 THEN 4 WHEN g.otp = 5 THEN 5 ELSE 1 END)::smallint,
    g.gbaciklama, coalesce(g.usr_id2, 0),
    coalesce(g.to_usr_id, -1)::varchar, coalesce(g.vklusr, 0), CASE WHEN g.ebitti = 1 THEN -1 ELSE coalesce(g.sablonID, 0) END,
    g.dagitim, g.bilgi, g.gEvrakKonusu_Ex
  FROM dbo.GidenEvrak g LEFT JOIN dbo.sbcnf c ON c.sbID = g.sube_ID WHERE g.giEvrakID = $1;
$$;

-- Subject code of a folder (the middle part of a letter's number).
CREATE OR REPLACE FUNCTION dbo.getKonuNo(RCID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT k.itemcode FROM dbo.Klasorler k WHERE k.id = RCID;
$$;

-- Approver printed on a preview: the branch's manager (or the first administrator), "name|title|deputy title".
CREATE OR REPLACE FUNCTION dbo.sSubeonayci2(sbid integer)
RETURNS TABLE(namesurname varchar, title varchar, vkl varchar) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, coalesce(p.title, '')::varchar
  FROM dbo.Users u LEFT JOIN dbo.Users p ON u.izinliyim AND p.urid = u.proxyusrid
  WHERE u.urid = coalesce((SELECT c.yoneticiID FROM dbo.sbcnf c WHERE c.sbID = $1),
                          (SELECT min(x.urid) FROM dbo.Users x WHERE x.sb_ID = $1 AND x.USRType = 1 AND x.useron));
$$;

-- "name|title|phone|mail" of the person a letter names for further information.
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakOnizle_ilgili(gxEvrakID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT concat_ws('|', u.namesurname, u.title, u.phone, u.mail)::varchar
  FROM dbo.GidenEvrak g JOIN dbo.Users u ON u.urid = coalesce(g.related_user_id, g.usr_id) WHERE g.giEvrakID = $1;
$$;

-- Template of a letter: -1 when approved; a form-based letter has the negative form id.
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakSablonID(giEvrakID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN g.ebitti = 1 THEN -1 ELSE coalesce(g.sablonID, 0) END FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1), -1);
$$;

-- Opening a document that was shared with the user marks the share as read.
CREATE OR REPLACE FUNCTION dbo.uEvrakPaylas(u_rid integer, rc_type integer, evrakID integer) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.EvrakPaylas SET okundu = true WHERE EvrakPaylas.u_rid = $1 AND EvrakPaylas.rc_type = $2 AND gxEvrakID = $3 AND NOT okundu;
$$;

-- ---------- pickers and lookups of the letter forms ----------

-- The external client's user (ExEdysWebService.getEvrakNo): the id of the open account with this name and
-- password hash, -2 when there is none.
CREATE OR REPLACE FUNCTION dbo.sUsers16(username varchar, userpwd varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT u.urid FROM dbo.Users u WHERE lower(u.username) = lower($1) AND u.userpassword = $2 AND u.useron AND NOT u.silindi), -2);
$$;

-- Issuing units of a user (urid; when it is not positive, the external client's username/userpwd): his units (value id;0) and, with lstvkl, the units of the users he stands in for
-- as a deputy allowed to write outgoing letters (value id;that user).
CREATE OR REPLACE FUNCTION dbo.sEvrakCikisKalemi(urid integer, lstvkl boolean DEFAULT false, username varchar DEFAULT NULL, userpwd varchar DEFAULT NULL)
RETURNS TABLE(id varchar, ad varchar, vklusr integer) LANGUAGE sql STABLE AS $$
  WITH me AS (SELECT CASE WHEN $1 > 0 THEN $1 ELSE dbo.sUsers16($3, $4) END u)
  SELECT x.id::varchar, x.ad, x.v FROM (
    SELECT t.id, t.name ad, 0 v, t.kalem OR t.anakalem k FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id
    WHERE d.u_rid = (SELECT u FROM me) AND t.recStatus = 1 AND t.parentId IS NOT NULL
    UNION ALL
    SELECT t.id, (t.name || ' (' || v.namesurname || ' adına)')::varchar, v.urid, t.kalem OR t.anakalem
    FROM dbo.Users v JOIN dbo.Users2Department d ON d.u_rid = v.urid JOIN dbo.dfTree t ON t.id = d.department_id
    WHERE coalesce($2, false) AND v.proxyusrid = (SELECT u FROM me) AND v.izinliyim AND v.pxusr_ygi_ev AND t.recStatus = 1) x
  ORDER BY x.v, x.k DESC, x.ad;
$$;

-- Approvers a user (urid, or username/userpwd as above) may send to (value urid;0): himself and the users of his units; with useUser2A also the
-- titles he may sign under for someone else (value -100 - Users2A_ID). imyself false leaves the user out.
CREATE OR REPLACE FUNCTION dbo.sEvrakOnaycilar(urid integer, useUser2A boolean DEFAULT false, imyself boolean DEFAULT true,
  username varchar DEFAULT NULL, userpwd varchar DEFAULT NULL)
RETURNS TABLE(urid varchar, namesurname varchar, usr2 integer) LANGUAGE sql STABLE AS $$
  SELECT x.id::varchar, x.ad, 0 FROM (SELECT CASE WHEN $1 > 0 THEN $1 ELSE dbo.sUsers16($4, $5) END me) m, LATERAL (
    SELECT u.urid id, (u.namesurname || CASE WHEN u.title <> '' THEN ' - ' || u.title ELSE '' END
             || CASE WHEN u.izinliyim THEN ' (izinli)' ELSE '' END)::varchar ad, CASE WHEN u.urid = m.me THEN 0 ELSE 1 END o
    FROM dbo.Users u
    WHERE u.useron AND NOT u.silindi AND ((u.urid = m.me AND coalesce($3, true))
      OR (u.urid <> m.me AND EXISTS (SELECT 1 FROM dbo.Users2Department a JOIN dbo.Users2Department b ON b.department_id = a.department_id
                                   WHERE a.u_rid = m.me AND b.u_rid = u.urid)))
    UNION ALL
    SELECT -100 - a.Users2A_ID, (a.title || ' (' || coalesce(o.namesurname, '') || ' adına)')::varchar, 2
    FROM dbo.User2A a LEFT JOIN dbo.Users o ON o.urid = a.usrID WHERE coalesce($2, false) AND a.toUserID = m.me) x
  ORDER BY x.o, x.ad;
$$;

-- Users who already handled a letter (its writer and approvers): send-back targets and page-end contacts.
CREATE OR REPLACE FUNCTION dbo.sEvrakOnaycilar2(giEvrakID integer)
RETURNS TABLE(urid integer, namesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, dbo.giUsrBlg(u.urid) FROM dbo.Users u
  WHERE u.urid IN (SELECT g.usr_id FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1
                   UNION SELECT s.usr_id FROM dbo.gi2usr2onay2 s WHERE s.giEvrakID = $1 AND s.onay_tip_id <> 0)
  ORDER BY u.namesurname;
$$;
-- Users a waiting letter may be sent back to by its writer: those who handled it, except whose turn it is.
CREATE OR REPLACE FUNCTION dbo.sEvrakOnaycilar3(giEvrakID integer)
RETURNS TABLE(urid integer, namesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT o.urid, o.namesurname FROM dbo.sEvrakOnaycilar2($1) o
  WHERE o.urid IS DISTINCT FROM (SELECT g.to_usr_id FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1);
$$;

CREATE OR REPLACE FUNCTION dbo.sdocumentLanguages() RETURNS TABLE(doclangId smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT l.doclangId, l.ad FROM dbo.documentLanguages l ORDER BY l.doclangId;
$$;

-- Letter templates (page styles) of a unit's branch.
CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlari4(kalem_id integer) RETURNS TABLE(stil_id integer, rectitle varchar) LANGUAGE sql STABLE AS $$
  SELECT s.stil_id, s.rectitle FROM dbo.EvrakSablonlari s WHERE s.sb_id IN ($1, dbo.giSube($1))
  ORDER BY s.varsayilan DESC, s.rectitle;
$$;

-- The user's defaults for a new letter: sending way and kind.
CREATE OR REPLACE FUNCTION dbo.sUserSettings_gie(urid integer) RETURNS TABLE(gie_gisek smallint, gie_etur smallint) LANGUAGE sql STABLE AS $$
  SELECT u.gie_gisek, u.gie_etur FROM dbo.Users u WHERE u.urid = $1;
$$;

-- The subject and settings of a document form.
CREATE OR REPLACE FUNCTION dbo.sDocumentForms3(FormId integer)
RETURNS TABLE(TopicID varchar, TopicText varchar, DocumentNoDisable boolean) LANGUAGE sql STABLE AS $$
  SELECT coalesce(f.TopicID, 0)::varchar, f.TopicText, f.DocumentNoDisable FROM dbo.DocumentForms f WHERE f.FormId = abs($1);
$$;

-- Forms a user may choose (gie_formlar_liste): the forms of his branch whose title matches: id, form id, title,
-- explanation, subject.
CREATE OR REPLACE FUNCTION dbo.sDocumentForms2Sube(usrId integer, FormTitle varchar DEFAULT '%')
RETURNS TABLE(rid varchar, FormId varchar, FormTitle varchar, FormExplain varchar, TopicText varchar) LANGUAGE sql STABLE AS $$
  SELECT f.FormId::varchar, f.FormId::varchar, f.FormTitle, f.FormExplain, f.TopicText
  FROM dbo.DocumentForms f
  WHERE f.FormTitle ILIKE '%' || coalesce($2, '') || '%'
    AND EXISTS (SELECT 1 FROM dbo.DocumentForms2Sube s JOIN dbo.Users u ON u.urid = $1 WHERE s.FormId = f.FormId AND s.sbID = u.sb_ID)
  ORDER BY f.FormTitle;
$$;

-- Name of a unit (getItemVal2), of a registry unit with its branch (getItemVal3); name and title of a user.
CREATE OR REPLACE FUNCTION dbo.getItemVal2(uID integer) RETURNS TABLE(ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.name FROM dbo.dfTree t WHERE t.id = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.getItemVal3(uID integer) RETURNS TABLE(ad varchar) LANGUAGE sql STABLE AS $$
  SELECT (t.name || coalesce(' / ' || nullif((SELECT b.name FROM dbo.dfTree b WHERE b.id = dbo.giSube(t.id)), t.name), ''))::varchar FROM dbo.dfTree t WHERE t.id = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.getUserNameTitle(urid integer) RETURNS TABLE(ad varchar) LANGUAGE sql STABLE AS $$
  SELECT dbo.giUsrBlg($1) WHERE EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = $1);
$$;

-- Departments of a user (user type 5 lists its letters by its departments).
CREATE OR REPLACE FUNCTION dbo.sUsers2Dep3(urid integer) RETURNS TABLE(department_id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id WHERE d.u_rid = $1 ORDER BY t.name;
$$;

-- Pin titles 1-7 of a user (the pin dialog's %titleN placeholders), "Belirteç N" for a pin he hasn't named.
CREATE OR REPLACE FUNCTION dbo.sgxEvrak_Flags_Title(UserID integer) RETURNS TABLE(Flag_ID smallint, Flag_Title varchar) LANGUAGE sql STABLE AS $$
  SELECT n::smallint, coalesce(t.Flag_Title, 'Belirteç ' || n)::varchar FROM generate_series(1, 7) n
  LEFT JOIN dbo.gxEvrak_Flags_Title t ON t.usrid = $1 AND t.Flag_ID = n ORDER BY n;
$$;

-- The user's favourite-document groups.
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvrGruplari(usrid integer) RETURNS TABLE(rid integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT g.rid, g.evrakgrubu FROM dbo.TakipEttigimEvrGruplari g WHERE g.usrid = $1 ORDER BY g.evrakgrubu;
$$;

-- ---------- approval and edit pages ----------

-- Is it the user's turn on this letter (he, or the absent user he stands in for, is the approver)? 1 yes, 0 no, -1 no letter.
CREATE OR REPLACE FUNCTION dbo.cUser2Onay(giEvrakID integer, usrid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN g.ebitti = 0 AND g.eiptal = 0 AND g.otp <> 5
      AND (g.to_usr_id = $2 OR EXISTS (SELECT 1 FROM dbo.Users v WHERE v.urid = g.to_usr_id AND v.izinliyim AND v.proxyusrid = $2 AND v.pxusr_ygi_ev))
    THEN 1 ELSE 0 END FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1), -1);
$$;

-- May the user edit the letter? 0 yes (whose turn it is, or its writer while it is in approval); 1 already approved,
-- 2 cancelled, 3 not his; -1 no letter.
CREATE OR REPLACE FUNCTION dbo.cGidenEvrak(giEvrakID integer, onayUsrID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN g.ebitti = 1 THEN 1 WHEN g.eiptal <> 0 THEN 2
      WHEN g.to_usr_id = $2 OR g.usr_id = $2 OR g.vklusr = $2 THEN 0 ELSE 3 END
    FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1), -1);
$$;

-- The letter on the approval page (15 columns).
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakBlg(giEvrakID integer)
RETURNS TABLE(sube_ID integer, sube_vl varchar, gEvrakKonusu varchar, konuID integer, ekleyenKullaniciID varchar, usrblg varchar,
  grp_id integer, usr_id2 integer, aciklama varchar, EvrakKayitTarihi timestamp, EvrakKayitSaati varchar, sablonID integer,
  bilgiEdinme varchar, related_user_id integer, gEvrakKonusu_Ex varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.sube_ID, coalesce(t.name, '')::varchar, g.gEvrakKonusu, coalesce(g.konuID, 0), g.usr_id::varchar, dbo.giUsrBlg(g.usr_id),
    coalesce(g.grp_id, -1), coalesce(g.usr_id2, 0), g.aciklama, g.EvrakKayitTarihi, g.EvrakKayitSaati,
    CASE WHEN g.ebitti = 1 THEN -1 ELSE coalesce(g.sablonID, 0) END, g.bilgiEdinme::varchar, g.related_user_id, g.gEvrakKonusu_Ex
  FROM dbo.GidenEvrak g LEFT JOIN dbo.dfTree t ON t.id = g.sube_ID WHERE g.giEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakBlg2(giEvrakID integer)
RETURNS TABLE(sube_ID integer, sube_vl varchar, ekleyenKullaniciID integer, grp_id integer, usr_id2 integer) LANGUAGE sql STABLE AS $$
  SELECT g.sube_ID, coalesce(t.name, '')::varchar, g.usr_id, coalesce(g.grp_id, -1), coalesce(g.usr_id2, 0)
  FROM dbo.GidenEvrak g LEFT JOIN dbo.dfTree t ON t.id = g.sube_ID WHERE g.giEvrakID = $1;
$$;

-- Bulk approval check of an id list ("12,15"): the common second user and issuing unit, or -1 nothing found,
-- -2 some letter is not waiting for the user, -3 the letters come from different units, -4 they have different second users.
CREATE OR REPLACE FUNCTION dbo.cgi2onay(usrid integer, prmt varchar, prmtlen integer)
RETURNS TABLE(PRMT1 integer, PRMT2 integer) LANGUAGE sql STABLE AS $$
  WITH ids AS (SELECT DISTINCT x::integer id FROM unnest(string_to_array($2, ',')) x WHERE trim(x) <> ''),
  g AS (SELECT e.* FROM dbo.GidenEvrak e JOIN ids ON ids.id = e.giEvrakID
        WHERE dbo.cUser2Onay(e.giEvrakID, $1) = 1)
  SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM g) THEN -1
    WHEN (SELECT count(*) FROM g) <> $3 OR (SELECT count(*) FROM ids) <> $3 THEN -2
    WHEN (SELECT count(DISTINCT sube_ID) FROM g) > 1 THEN -3
    WHEN (SELECT count(DISTINCT coalesce(usr_id2, 0)) FROM g) > 1 THEN -4
    ELSE (SELECT max(coalesce(usr_id2, 0)) FROM g) END,
    coalesce((SELECT max(sube_ID) FROM g), -1);
$$;
-- The letters of a bulk approval.
CREATE OR REPLACE FUNCTION dbo.scgi2onay(usrid integer, prmt varchar)
RETURNS TABLE(giEvrakID integer, gEvrakKonusu varchar, usrblg varchar, birim varchar, EvrakKayitTarihi timestamp, gYer varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.giEvrakID, g.gEvrakKonusu_Ex, dbo.giUsrBlg(g.usr_id), coalesce(t.name, '')::varchar, g.EvrakKayitTarihi,
    coalesce((SELECT string_agg(s.gYer, ' ; ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar
  FROM dbo.GidenEvrak g LEFT JOIN dbo.dfTree t ON t.id = g.sube_ID
  WHERE g.giEvrakID IN (SELECT x::integer FROM unnest(string_to_array($2, ',')) x WHERE trim(x) <> '') AND dbo.cUser2Onay(g.giEvrakID, $1) = 1
  ORDER BY g.giEvrakID;
$$;

-- Date, time and subject of a letter (evrak_onaybekleyenler_duzelt).
CREATE OR REPLACE FUNCTION dbo.sGidenEvrak7(giEvrakID integer)
RETURNS TABLE(EvrakKayitTarihi varchar, EvrakKayitSaati varchar, gEvrakKonusu varchar) LANGUAGE sql STABLE AS $$
  SELECT to_char(g.EvrakKayitTarihi, 'DD.MM.YYYY')::varchar, g.EvrakKayitSaati, g.gEvrakKonusu_Ex FROM dbo.GidenEvrak g WHERE g.giEvrakID = $1;
$$;

-- Edit of a letter that is being prepared or was sent back (gidenevrak_duzelt, Word add-in): its data, and it goes
-- (again) to the chosen approver (otp 1) or stays with its writer (otp 5). 1 done, 0 it is no longer open for
-- editing, -1 failure, -2 no right to write for vklusr, -3 unknown subject.
CREATE OR REPLACE FUNCTION dbo.uGidenEvrak2(giEvrakID integer, gSekli smallint, gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar,
  evrakturu smallint, ekler varchar, aciklama varchar, aciklama2 varchar, to_usr_id integer, otp integer, usr_id integer, vklusr integer,
  usr_id2 integer, userIP varchar, sablonID integer, dagitim varchar, bilgi varchar, gEvrakKonusu_Ex varchar, kurumsal boolean DEFAULT NULL,
  doclangId smallint DEFAULT NULL, bilgiEdinme smallint DEFAULT NULL, guvenlikKdGecerlilik timestamp DEFAULT NULL,
  arsivFormati smallint DEFAULT NULL, tekifHaklariKanunu boolean DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE gid integer := $1; g dbo.GidenEvrak;
BEGIN
  SELECT * INTO g FROM dbo.GidenEvrak e WHERE e.giEvrakID = gid FOR UPDATE;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF g.ebitti <> 0 OR g.eiptal <> 0 THEN RETURN 0; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = uGidenEvrak2.konuID AND k.recStatus = 1) THEN RETURN -3; END IF;
  IF coalesce(uGidenEvrak2.vklusr, 0) > 0 AND NOT EXISTS (SELECT 1 FROM dbo.Users v WHERE v.urid = uGidenEvrak2.vklusr
       AND v.proxyusrid = uGidenEvrak2.usr_id AND v.pxusr_ygi_ev) AND uGidenEvrak2.vklusr <> g.usr_id THEN RETURN -2; END IF;
  IF coalesce(uGidenEvrak2.to_usr_id, -1) < 1 THEN RETURN -1; END IF;
  UPDATE dbo.GidenEvrak e SET gSekli = uGidenEvrak2.gSekli, gEvrakKonusu = coalesce(uGidenEvrak2.gEvrakKonusu, ''),
    gEvrakKonusu_Ex = coalesce(nullif(uGidenEvrak2.gEvrakKonusu_Ex, ''), uGidenEvrak2.gEvrakKonusu, ''), konuID = uGidenEvrak2.konuID,
    gEvrakIlgi = coalesce(uGidenEvrak2.gEvrakIlgi, ''), evrakturu = uGidenEvrak2.evrakturu, ekler = coalesce(uGidenEvrak2.ekler, ''),
    aciklama = coalesce(uGidenEvrak2.aciklama, ''), aciklama2 = coalesce(uGidenEvrak2.aciklama2, ''), to_usr_id = uGidenEvrak2.to_usr_id,
    otp = uGidenEvrak2.otp, onay_tip_id = 0, usr_id2 = coalesce(uGidenEvrak2.usr_id2, 0), sablonID = uGidenEvrak2.sablonID,
    dagitim = coalesce(uGidenEvrak2.dagitim, ''), bilgi = coalesce(uGidenEvrak2.bilgi, ''),
    kurumsal = coalesce(uGidenEvrak2.kurumsal, e.kurumsal), doclangId = coalesce(uGidenEvrak2.doclangId, e.doclangId),
    bilgiEdinme = coalesce(uGidenEvrak2.bilgiEdinme, e.bilgiEdinme), guvenlikKdGecerlilik = uGidenEvrak2.guvenlikKdGecerlilik,
    arsivFormati = coalesce(uGidenEvrak2.arsivFormati, e.arsivFormati), tekifHaklariKanunu = coalesce(uGidenEvrak2.tekifHaklariKanunu, e.tekifHaklariKanunu)
  WHERE e.giEvrakID = gid;
  UPDATE dbo.gi2usr2onay2 s SET onay_tip_id = 5, onayTarihi = now(), aciklama = 'Düzeltildi' WHERE s.giEvrakID = gid AND s.onay_tip_id = 0;
  IF uGidenEvrak2.otp <> 5 THEN
    INSERT INTO dbo.gi2usr2onay2 (giEvrakID, usr_id, sira, onay_tip_id, bilgiEdinme)
    VALUES (gid, uGidenEvrak2.to_usr_id, coalesce((SELECT max(s.sira) FROM dbo.gi2usr2onay2 s WHERE s.giEvrakID = gid), 0) + 1, 0, coalesce(uGidenEvrak2.bilgiEdinme, g.bilgiEdinme));
  END IF;
  INSERT INTO dbo.gi2onay (giEvrakID, onay_tip_id, usr_id, to_usr_id, aciklama, otp, motp, userIP)
  VALUES (gid, 1, uGidenEvrak2.usr_id, uGidenEvrak2.to_usr_id, CASE WHEN uGidenEvrak2.otp = 5 THEN 'Evrak düzeltildi' ELSE 'Düzeltilip onaya gönderildi' END,
    uGidenEvrak2.otp, 1, left(coalesce(uGidenEvrak2.userIP, ''), 40));
  RETURN 1;
END $$;

-- Edit of the letter's data by the approver whose turn it is (it stays with him).
CREATE OR REPLACE FUNCTION dbo.uGidenEvrak3(giEvrakID integer, gSekli smallint, gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar,
  evrakturu smallint, ekler varchar, aciklama varchar, usr_id integer, userIP varchar, sablonID integer, kurumsal boolean, doclangId smallint,
  bilgiEdinme smallint, arsivFormati smallint, tekifHaklariKanunu boolean, dagitim varchar, bilgi varchar, gEvrakKonusu_Ex varchar,
  guvenlikKdGecerlilik timestamp DEFAULT NULL)
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.GidenEvrak e SET gSekli = $2, gEvrakKonusu = coalesce($3, ''), konuID = $4, gEvrakIlgi = coalesce($5, ''), evrakturu = $6,
    ekler = coalesce($7, ''), aciklama = coalesce($8, ''), sablonID = $11, kurumsal = $12, doclangId = $13, bilgiEdinme = $14,
    arsivFormati = $15, tekifHaklariKanunu = $16, dagitim = coalesce($17, ''), bilgi = coalesce($18, ''),
    gEvrakKonusu_Ex = coalesce(nullif($19, ''), $3, ''), guvenlikKdGecerlilik = $20
  WHERE e.giEvrakID = $1 AND e.ebitti = 0 AND e.eiptal = 0;
$$;

-- Removes one destination of a letter that is not yet approved.
CREATE OR REPLACE FUNCTION dbo.dGiden2Sube(gisbID integer, giEvrakID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.Giden2Sube s WHERE s.gisbID = $1 AND s.giEvrakID = $2
    AND EXISTS (SELECT 1 FROM dbo.GidenEvrak g WHERE g.giEvrakID = $2 AND g.ebitti = 0);
$$;

-- ---------- reserved numbers (rezer_numaralarim, rezer_numaralari, ex_gidenevrak_yenino, getEvrakNo) ----------

-- Reserves the next outgoing number of the branch for a later letter: "number;text" (text: subject code-number, or
-- the barcode text with ibarkod). kontrol: "-3" when the user still has an unused reservation of that unit.
-- rezervno > 0: that reservation of the user again. Errors: "-1".
CREATE OR REPLACE FUNCTION dbo.getgiEvraknoRezerv(cikisbrm integer, kayitbrm integer, urid integer, konuID integer DEFAULT 0,
  vklusr integer DEFAULT 0, kontrol boolean DEFAULT false, rezervno integer DEFAULT -1, userIP varchar DEFAULT '', ibarkod boolean DEFAULT false)
RETURNS varchar LANGUAGE plpgsql AS $$
DECLARE n integer; r dbo.gievraknorezerv; kod varchar;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = cikisbrm AND t.recStatus = 1) THEN RETURN '-1'; END IF;
  IF coalesce(kontrol, false) AND EXISTS (SELECT 1 FROM dbo.gievraknorezerv x WHERE x.urid = getgiEvraknoRezerv.urid
       AND x.cikisbrm = getgiEvraknoRezerv.cikisbrm AND NOT x.kullanildi AND NOT x.iptal AND x.giEvrakID IS NULL
       AND x.yil = extract(year FROM now())::int) THEN
    RETURN '-3';
  END IF;
  IF coalesce(rezervno, -1) > 0 THEN
    SELECT * INTO r FROM dbo.gievraknorezerv x WHERE x.urid = getgiEvraknoRezerv.urid AND x.cikisbrm = getgiEvraknoRezerv.cikisbrm
      AND x.rezerv_evrak_no = rezervno AND NOT x.iptal AND x.yil = extract(year FROM now())::int;
    IF NOT FOUND THEN RETURN '-1'; END IF;
    n := r.rezerv_evrak_no;
  ELSE
    PERFORM pg_advisory_xact_lock(7310, dbo.giSube(cikisbrm));
    n := dbo.giNextNo(cikisbrm);
    INSERT INTO dbo.gievraknorezerv (cikisbrm, kayitbrm, urid, konuID, rezerv_evrak_no, userIP)
    VALUES (cikisbrm, coalesce(kayitbrm, cikisbrm), coalesce(nullif(vklusr, 0), urid), nullif(konuID, 0), n, left(coalesce(userIP, ''), 40));
  END IF;
  IF coalesce(ibarkod, false) THEN
    RETURN n || ';O' || to_char(now(), 'YY') || cikisbrm || ' ' || n;
  END IF;
  SELECT k.itemcode INTO kod FROM dbo.Klasorler k WHERE k.id = konuID;
  RETURN n || ';' || concat_ws('-', nullif(kod, ''), n::text);
END $$;

-- Gives a reservation back. 1 done; -2 not the user's, -3 its letter is gone, -4 its letter is still in approval,
-- -5 its letter is approved, -7 the number was used.
CREATE OR REPLACE FUNCTION dbo.ugiEvraknoRezerv(rid integer, usrid integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r dbo.gievraknorezerv; g dbo.GidenEvrak; yetkili boolean;
BEGIN
  SELECT * INTO r FROM dbo.gievraknorezerv x WHERE x.rid = ugiEvraknoRezerv.rid AND NOT x.iptal;
  SELECT u.USRType = 1 INTO yetkili FROM dbo.Users u WHERE u.urid = usrid;
  IF NOT FOUND OR r.rid IS NULL OR (r.urid <> usrid AND NOT coalesce(yetkili, false)) THEN RETURN -2; END IF;
  IF r.kullanildi THEN RETURN -7; END IF;
  IF r.giEvrakID IS NOT NULL THEN
    SELECT * INTO g FROM dbo.GidenEvrak e WHERE e.giEvrakID = r.giEvrakID;
    IF NOT FOUND THEN RETURN -3; END IF;
    IF g.ebitti = 1 THEN RETURN -5; END IF;
    IF g.eiptal = 0 THEN RETURN -4; END IF;
  END IF;
  UPDATE dbo.gievraknorezerv x SET iptal = true, userIP = left(coalesce(ugiEvraknoRezerv.userIP, ''), 40) WHERE x.rid = r.rid;
  RETURN 1;
END $$;

-- Reservations of a user, and of all users of a branch (administrator).
CREATE OR REPLACE FUNCTION dbo.sgiEvraknoRezerv(urid integer)
RETURNS TABLE(rid integer, yil integer, cikisbrm integer, rezerv_evrak_no integer, birim varchar, konu varchar, insDate timestamp,
  durum varchar, giEvrakID integer, usrblg varchar) LANGUAGE sql STABLE AS $$
  SELECT r.rid, r.yil, r.cikisbrm, r.rezerv_evrak_no, coalesce(t.name, '')::varchar, coalesce(k.itemcode || ' ' || k.itemval, '')::varchar, r.insDate,
    (CASE WHEN r.kullanildi THEN 'Kullanıldı' WHEN r.giEvrakID IS NOT NULL THEN 'Evrakta' ELSE 'Boşta' END)::varchar, r.giEvrakID, dbo.giUsrBlg(r.urid)
  FROM dbo.gievraknorezerv r LEFT JOIN dbo.dfTree t ON t.id = r.cikisbrm LEFT JOIN dbo.Klasorler k ON k.id = r.konuID
  WHERE r.urid = $1 AND NOT r.iptal ORDER BY r.yil DESC, r.rezerv_evrak_no DESC;
$$;
CREATE OR REPLACE FUNCTION dbo.sgiEvraknoRezerv2(sbid integer)
RETURNS TABLE(rid integer, yil integer, cikisbrm integer, rezerv_evrak_no integer, birim varchar, konu varchar, insDate timestamp,
  durum varchar, giEvrakID integer, usrblg varchar) LANGUAGE sql STABLE AS $$
  SELECT r.rid, r.yil, r.cikisbrm, r.rezerv_evrak_no, coalesce(t.name, '')::varchar, coalesce(k.itemcode || ' ' || k.itemval, '')::varchar, r.insDate,
    (CASE WHEN r.kullanildi THEN 'Kullanıldı' WHEN r.giEvrakID IS NOT NULL THEN 'Evrakta' ELSE 'Boşta' END)::varchar, r.giEvrakID, dbo.giUsrBlg(r.urid)
  FROM dbo.gievraknorezerv r LEFT JOIN dbo.dfTree t ON t.id = r.cikisbrm LEFT JOIN dbo.Klasorler k ON k.id = r.konuID
  WHERE dbo.giSube(r.cikisbrm) = dbo.giSube($1) AND NOT r.iptal ORDER BY r.yil DESC, r.rezerv_evrak_no DESC;
$$;

-- Next outgoing number of a branch (what the next approval would give).
CREATE OR REPLACE FUNCTION dbo.getLGINoTest(subeID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce(CASE WHEN EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = $1) THEN dbo.giNextNo($1) END, -1);
$$;

-- ---------- compose from another document, a reply or a draft ----------

-- "stored name;extension" of one file of a document (its text becomes the new letter's body).
CREATE OR REPLACE FUNCTION dbo.sgxDosyaAdi3(gxId integer, rc_type smallint, ekID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT (f.dosyaAdiMD5 || ';' || lower(f.dosyaUzanti))::varchar FROM dbo.gxDosyaEkleri f WHERE f.ekID = $3 AND f.gxEvrakID = $1 AND f.rc_type = $2;
$$;

-- Reply to an incoming document: its sender, its data.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak7(geEvrakID integer) RETURNS TABLE(gYer varchar, gYerID varchar) LANGUAGE sql STABLE AS $$
  SELECT g.gYer, g.gYerID::varchar FROM dbo.GelenEvrak g WHERE g.geEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak8(geEvrakID integer)
RETURNS TABLE(gEvrakNo varchar, gEvrakTarihi timestamp, gYer varchar, gYerID integer, gEvrakKonusu varchar, konuID integer, grp_id integer,
  sbno varchar, gEvrakKonusu_Ex varchar) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakNo, coalesce(g.gEvrakTarihi, g.EvrakKayitTarihi), g.gYer, g.gYerID, g.gEvrakKonusu, coalesce(g.konuID, 0), coalesce(g.grp_id, -1),
    g.sbno, g.gEvrakKonusu_Ex FROM dbo.GelenEvrak g WHERE g.geEvrakID = $1;
$$;
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak10(geEvrakID integer)
RETURNS TABLE(gEvrakKonusu varchar, konuID varchar, grp_id integer, gEvrakKonusu_Ex varchar) LANGUAGE sql STABLE AS $$
  SELECT g.gEvrakKonusu, coalesce(g.konuID, 0)::varchar, coalesce(g.grp_id, -1), g.gEvrakKonusu_Ex FROM dbo.GelenEvrak g WHERE g.geEvrakID = $1;
$$;
-- The files of the incoming document being answered go into the new letter's temporary group
-- (eklermi: with its attachments, else only its main file).
CREATE OR REPLACE FUNCTION dbo.iEvrakEkleri(geEvrakID integer, grpID integer, eklermi boolean DEFAULT true) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gxDosyaEkleriTmp (ekID, gxEvrakID, rc_type, grpID, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, dosyaHtml,
    OrjFileId, ekleyenUsrID, usrName)
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), $2, 0, $2, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti, f.dosyaBoyut,
    f.dosyaAdiMD5, false, f.ekID, f.ekleyenUsrID, f.usrName
  FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $1 AND f.rc_type = 0 AND NOT f.silindi
    AND (coalesce($3, true) OR f.ekID = (SELECT min(x.ekID) FROM dbo.gxDosyaEkleri x WHERE x.gxEvrakID = $1 AND x.rc_type = 0 AND NOT x.silindi))
  ORDER BY f.ekID;
$$;

-- A draft (TaslakEvrak) becoming a letter: its files (rc_type 4), its text file and subject, its state.
CREATE OR REPLACE FUNCTION dbo.sTaslakDosyaEkleri(gxEvrakID integer) RETURNS TABLE(ekID integer) LANGUAGE sql STABLE AS $$
  SELECT f.ekID FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $1 AND f.rc_type = 4 AND NOT f.silindi ORDER BY f.ekID;
$$;
CREATE OR REPLACE FUNCTION dbo.iTaslakFl2TmlFl(ekID integer, grpID integer) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gxDosyaEkleriTmp (ekID, gxEvrakID, rc_type, grpID, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, dosyaHtml,
    OrjFileId, ekleyenUsrID, usrName)
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid')), $2, 0, $2, f.dosyaAdi, f.dosyaAciklama, f.dosyaUzanti, f.dosyaBoyut,
    f.dosyaAdiMD5, false, f.ekID, f.ekleyenUsrID, f.usrName
  FROM dbo.gxDosyaEkleri f WHERE f.ekID = $1 AND NOT f.silindi;
$$;
CREATE OR REPLACE FUNCTION dbo.sTaslakEvrak6(ekID integer)
RETURNS TABLE(dosyaAdiMD5 varchar, gEvrakKonusu varchar, konuID varchar, gEvrakKonusu_Ex varchar) LANGUAGE sql STABLE AS $$
  SELECT t.dosyaAdiMD5, t.gEvrakKonusu, coalesce(t.konuID, 0)::varchar, t.gEvrakKonusu_Ex FROM dbo.TaslakEvrak t WHERE t.ekID = $1;
$$;
-- A draft's state changes (1: became an outgoing letter); the note goes to its history. 1 done, -1 no such draft.
CREATE OR REPLACE FUNCTION dbo.uTaslakEvrak2(ekID integer, aciklama varchar, insUsrID integer, TaslakDrm integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.TaslakEvrak t SET TaslakDrm = uTaslakEvrak2.TaslakDrm, Aciklama = left(coalesce(uTaslakEvrak2.aciklama, ''), 2000),
    insUsrID = uTaslakEvrak2.insUsrID WHERE t.ekID = uTaslakEvrak2.ekID;
  IF NOT FOUND THEN RETURN -1; END IF;
  INSERT INTO dbo.TabloHareketleri (HareketTabloId, HareketTuru, DetailID, HareketKullaniciID, aciklama, userIP)
  VALUES (3, 2, uTaslakEvrak2.ekID, uTaslakEvrak2.insUsrID, left(coalesce(uTaslakEvrak2.aciklama, ''), 2000), left(coalesce(uTaslakEvrak2.userIP, ''), 40));
  RETURN 1;
END $$;

-- ---------- preview while writing (gidenevrak_onizle_tmp) ----------

-- Writer (0-3), approver (5-6), the user he writes for (7-8), the number it would get (9, with evrnogtr), short name.
CREATE OR REPLACE FUNCTION dbo.sGidenEvrakOnizle(urid integer, cikisbrm integer, kayitbrm integer DEFAULT NULL, konuId integer DEFAULT 0,
  vklusr integer DEFAULT 0, evrnogtr boolean DEFAULT false)
RETURNS TABLE(namesurname varchar, title varchar, phone varchar, mail varchar, dosyaAdiMD5 varchar, namesurname2 varchar, title2 varchar,
  namesurname3 varchar, title3 varchar, evrakNo varchar, shortnamesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, u.phone, u.mail, ''::varchar, coalesce(a.namesurname, u.namesurname), coalesce(a.title, u.title),
    coalesce(v.namesurname, ''), coalesce(v.title, ''),
    CASE WHEN coalesce($6, false) THEN concat_ws('-', nullif((SELECT k.itemcode FROM dbo.Klasorler k WHERE k.id = $4), ''), dbo.giNextNo($2)::text) END::varchar,
    (left(u.namesurname, 1) || '. ' || split_part(u.namesurname, ' ', array_length(string_to_array(u.namesurname, ' '), 1)))::varchar
  FROM dbo.Users u
  LEFT JOIN dbo.Users a ON a.urid = (SELECT t.yoneticiID FROM dbo.sbcnf t WHERE t.sbID = dbo.giSube($2))
  LEFT JOIN dbo.Users v ON v.urid = nullif($5, 0)
  WHERE u.urid = $1;
$$;
-- Text printed under a destination: an external unit's footer (1), a unit's second name (2), a user's name and title (3).
CREATE OR REPLACE FUNCTION dbo.ssDisiBirimDetay4(sdbID integer, rcType1 integer) RETURNS TABLE(alt_bilgi varchar) LANGUAGE sql STABLE AS $$
  SELECT CASE $2 WHEN 1 THEN (SELECT b.alt_bilgi FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID = abs($1))
                 WHEN 2 THEN (SELECT coalesce(nullif(t.name2, ''), t.name) FROM dbo.dfTree t WHERE t.id = $1)
                 ELSE (SELECT dbo.giUsrBlg(u.urid) FROM dbo.Users u WHERE u.urid = $1) END::varchar;
$$;
-- "name title;name title" of two users given by user name (approvers printed on a preview).
CREATE OR REPLACE FUNCTION dbo.sUsers20(username1 varchar, username2 varchar DEFAULT '') RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT (coalesce((SELECT trim(u.namesurname || ' ' || u.title) FROM dbo.Users u WHERE lower(u.username) = lower($1)), '') || ';' ||
          coalesce((SELECT trim(u.namesurname || ' ' || u.title) FROM dbo.Users u WHERE lower(u.username) = lower($2)), ''))::varchar;
$$;

-- ---------- signing (signxFiles) ----------

-- The registry's record made from a unit's letter at its approval (signed together with it), 0 when none.
CREATE OR REPLACE FUNCTION dbo.sGxEvrakSub(GXEID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT max(g.giEvrakID) FROM dbo.GidenEvrak g WHERE g.relatedRecordID = $1 AND g.relationType = 3 AND g.giEvrakID <> $1), 0);
$$;
-- Documents queued for automatic signing with the cached PIN.
CREATE OR REPLACE FUNCTION dbo.ies_xdocuments_tmp(gxEvrakIds varchar, urid integer, uha varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.es_xdocuments_tmp (userId, record_type, gxEvrakIds, uha) VALUES ($2, 3, left(coalesce($1, ''), 4000), left(coalesce($3, ''), 250));
$$;

-- ---------- letter PDF (createGiEvrak1) ----------

-- Page settings of a letter template: footer on PDF, footer height, left, right, top, bottom margins.
CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlari5(stil_id integer)
RETURNS TABLE(SayfaSonuGosterPDF boolean, SayfaSonuYukseklik integer, SolBosluk integer, SagBosluk integer, UstBosluk integer, AltBosluk integer)
LANGUAGE sql STABLE AS $$
  SELECT s.SayfaSonuGosterPDF, s.SayfaSonuYukseklik, s.SolBosluk, s.SagBosluk, s.UstBosluk, s.AltBosluk FROM dbo.EvrakSablonlari s WHERE s.stil_id = $1;
$$;
-- Page settings of a document form (its id may come negated).
CREATE OR REPLACE FUNCTION dbo.sDocumentForms4(FormId integer)
RETURNS TABLE(top_margin integer, left_margin integer, right_margin integer, bottom_margin integer, page_orientation smallint,
  showPageFooter boolean, footer_height integer) LANGUAGE sql STABLE AS $$
  SELECT f.top_margin, f.left_margin, f.right_margin, f.bottom_margin, f.page_orientation, f.showPageFooter, f.footer_height
  FROM dbo.DocumentForms f WHERE f.FormId = abs($1);
$$;

-- ---------- lookup rows the letter pages need ----------
INSERT INTO dbo.documentLanguages (doclangId, ad) VALUES (0, 'Türkçe'), (1, 'İngilizce') ON CONFLICT DO NOTHING;
