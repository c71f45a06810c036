-- Services for programs outside the browser: the external client (ExEdysWebService: sign-in check, lookups,
-- scanner-operator intake, word-processor letter, fax intake, archive loading) and the signing applet
-- (EdysDgtalSgnatures: parameters, documents and files to sign, signatures stored).
SET search_path = dbo, public;

-- The applet parameter row remembers which kind of token it was made for (1 documents, 2 sign-in).
ALTER TABLE dbo.es_xParameters ADD COLUMN IF NOT EXISTS record_type smallint NOT NULL DEFAULT 1;

-- ---------- helpers ----------

-- The user of an external client: name and password hash (Str2SHA(password + usrPass)); NULL when wrong.
CREATE OR REPLACE FUNCTION dbo.wsUser(username varchar, pwd varchar) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT u.urid FROM dbo.Users u WHERE lower(u.username) = lower($1) AND u.userpassword = $2 AND u.useron AND NOT u.silindi
    AND u.loginFail < 5;
$$;

-- One right of a page for a user (ent, ins, src).
CREATE OR REPLACE FUNCTION dbo.wsPerm(urid integer, page varchar, hak varchar) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE $3 WHEN 'ins' THEN p.idIns WHEN 'src' THEN p.idSearch OR p.idEnter ELSE p.idEnter END
                   FROM dbo.UserPerms p WHERE p.urid = $1 AND lower(p.PageName) = lower($2)), false);
$$;

-- ---------- sign-in check and lookups ----------

-- "Name Surname, Title" of a user.
CREATE OR REPLACE FUNCTION dbo.sUserNameTitle(username varchar) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT (u.namesurname || CASE WHEN u.title <> '' THEN ', ' || u.title ELSE '' END)::varchar
                   FROM dbo.Users u WHERE lower(u.username) = lower($1) AND NOT u.silindi), '#Kullanıcı bulunamadı !');
$$;

-- The scanner operator's four intakes as '0'/'1': new incoming, archive incoming, archive outgoing, new outgoing
-- (the right to add on the matching page). NULL for an unknown user.
CREATE OR REPLACE FUNCTION dbo.cUserScannerPerms(urid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT (CASE WHEN dbo.wsPerm(u.urid, 'gelenevrak.aspx', 'ins') THEN '1' ELSE '0' END
       || CASE WHEN dbo.wsPerm(u.urid, 'gelenevrak_arsiv.aspx', 'ins') THEN '1' ELSE '0' END
       || CASE WHEN dbo.wsPerm(u.urid, 'gidenevrak_arsiv.aspx', 'ins') THEN '1' ELSE '0' END
       || CASE WHEN dbo.wsPerm(u.urid, 'gidenevrak.aspx', 'ins') THEN '1' ELSE '0' END)::varchar
  FROM dbo.Users u WHERE u.urid = $1 AND NOT u.silindi;
$$;

-- The warnings of a user by name (the client's message check).
CREATE OR REPLACE FUNCTION dbo.getUyarilar2(usrName varchar) RETURNS TABLE(detayblg varchar) LANGUAGE sql STABLE AS $$
  SELECT w.uyari FROM dbo.Users u, dbo.getUyarilar(u.urid) w WHERE lower(u.username) = lower($1) AND NOT u.silindi AND u.useron;
$$;

-- The file plan (active folders) for a known user.
CREATE OR REPLACE FUNCTION dbo.sKlasorler4(usrname varchar)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT k.id, k.parentId, k.itemcode, k.itemval FROM dbo.Klasorler k
  WHERE k.recStatus = 1 AND (k.gecerlilikbi IS NULL OR k.gecerlilikbi >= current_date)
    AND EXISTS (SELECT 1 FROM dbo.Users u WHERE lower(u.username) = lower($1) AND NOT u.silindi AND u.useron)
  ORDER BY k.itemcode, k.id;
$$;

-- Storage sections of a branch's registry units.
CREATE OR REPLACE FUNCTION dbo.sSaklamaBolumleri3(SBID integer)
RETURNS TABLE(id integer, parentId integer, itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT s.bolumId, s.masterId, s.itemval FROM dbo.SaklamaBolumleri s
  WHERE dbo.giSube(s.kalemId) = $1 AND NOT s.recordLock ORDER BY s.masterId NULLS FIRST, s.itemval;
$$;

-- Destinations for the external client's letter: the branch's external correspondents ("+-id", an external unit
-- for Word2Edys) and, with addSistemIci, the branch's own units ("+id").
CREATE OR REPLACE FUNCTION dbo.ssDisiBirimDetay5(urid integer DEFAULT -1, username varchar DEFAULT NULL, userpwd varchar DEFAULT NULL,
  addSistemIci boolean DEFAULT true)
RETURNS TABLE(id varchar, itemval varchar) LANGUAGE sql STABLE AS $$
  WITH u AS (SELECT x.urid, x.sb_ID FROM dbo.Users x
             WHERE x.urid = CASE WHEN coalesce($1, -1) > 0 THEN $1 ELSE dbo.wsUser($2, $3) END)
  SELECT i, v FROM (
    SELECT 1 o, ('+-' || d.sdisiBirim_ID)::varchar i, d.unvan::varchar v FROM dbo.sDisiBirim d, u
    WHERE NOT d.pasif AND (d.sbID IS NULL OR d.sbID = u.sb_ID)
    UNION ALL
    SELECT 0, ('+' || t.id)::varchar, t.name::varchar FROM dbo.dfTree t, u
    WHERE coalesce($4, true) AND t.recStatus = 1 AND t.parentId IS NOT NULL AND dbo.giSube(t.id) = u.sb_ID) s
  ORDER BY o, v;
$$;

-- The signed-in writer of a letter: id, type, deputising unit, branch registry, main registry (-1 when none).
CREATE OR REPLACE FUNCTION dbo.sUsers15(username varchar, userpwd varchar)
RETURNS TABLE(urid integer, USRType integer, vrsbrm integer, subekalemID integer, anakalemID integer, anaKalemUyesi boolean)
LANGUAGE sql STABLE AS $$
  SELECT b.urid, b.USRType, b.vrsbrm, coalesce(nullif(b.subekalemID, 0), -1), coalesce(nullif(b.anakalemID, 0), -1), b.anaKalemUyesi
  FROM dbo.getusrBlg(dbo.wsUser($1, $2)) b;
$$;

-- ---------- word-processor letter ----------

-- Checks a letter sent from the word processor before it is written. The reserved number (evraksayi of
-- evraksayiyil) must be the writer's reservation for the exit unit. Returns -8 for a new letter, the letter id
-- when EvrakID names a letter of that reservation still open for correction, or: -2 no such reservation,
-- -3 the number belongs to a finished letter, -4 approval state unreadable, -5 approved, -6 waiting for
-- another approver, -7 cancelled, -9 folder, -12 unit, -14 approver, -15 deputised user not found.
CREATE OR REPLACE FUNCTION dbo.cGidenevrakW2E(EvrakID integer, evraksayiyil integer, evraksayi integer, usrId integer, konuId integer,
  KalemId integer, onayUsr integer, usr_id2 integer DEFAULT NULL, vklusr integer DEFAULT 0)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r dbo.gievraknorezerv; g dbo.GidenEvrak; gid integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = cGidenevrakW2E.konuId AND k.recStatus = 1) THEN RETURN -9; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = cGidenevrakW2E.KalemId AND t.recStatus = 1) THEN RETURN -12; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = cGidenevrakW2E.onayUsr AND u.useron AND NOT u.silindi) THEN RETURN -14; END IF;
  IF coalesce(cGidenevrakW2E.vklusr, 0) > 0
     AND NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = cGidenevrakW2E.vklusr AND NOT u.silindi) THEN RETURN -15; END IF;
  SELECT * INTO r FROM dbo.gievraknorezerv x
  WHERE x.cikisbrm = cGidenevrakW2E.KalemId AND x.rezerv_evrak_no = cGidenevrakW2E.evraksayi
    AND x.yil = coalesce(nullif(cGidenevrakW2E.evraksayiyil, 0), extract(year FROM now())::int) AND NOT x.iptal
    AND x.urid IN (cGidenevrakW2E.usrId, coalesce(nullif(cGidenevrakW2E.vklusr, 0), cGidenevrakW2E.usrId));
  IF NOT FOUND THEN RETURN -2; END IF;
  IF r.kullanildi THEN RETURN -3; END IF;
  gid := CASE WHEN coalesce(EvrakID, -1) > 0 THEN EvrakID ELSE r.giEvrakID END;
  IF gid IS NULL THEN RETURN -8; END IF;
  SELECT * INTO g FROM dbo.GidenEvrak e WHERE e.giEvrakID = gid;
  IF NOT FOUND THEN
    IF coalesce(EvrakID, -1) > 0 THEN RETURN -4; END IF;
    RETURN -8;
  END IF;
  IF g.eiptal <> 0 THEN RETURN -7; END IF;
  IF g.ebitti <> 0 THEN RETURN CASE WHEN coalesce(EvrakID, -1) > 0 THEN -5 ELSE -3 END; END IF;
  IF coalesce(EvrakID, -1) <= 0 OR coalesce(r.giEvrakID, gid) <> gid THEN RETURN -6; END IF;
  IF EXISTS (SELECT 1 FROM dbo.gi2usr2onay2 a WHERE a.giEvrakID = gid AND a.onay_tip_id = 0
               AND a.usr_id NOT IN (usrId, onayUsr)) THEN RETURN -6; END IF;
  RETURN gid;
END $$;

-- A corrected letter starts again: its destinations and files are replaced by those sent, its open approval step
-- is dropped (uGidenEvrak2 has sent it to the approver again).
CREATE OR REPLACE FUNCTION dbo.uGidenEvrakReset(giEvrakID integer, usrid integer, userIP varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  DELETE FROM dbo.Giden2Sube s WHERE s.giEvrakID = uGidenEvrakReset.giEvrakID;
  UPDATE dbo.gxDosyaEkleri f SET silindi = true WHERE f.gxEvrakID = uGidenEvrakReset.giEvrakID AND f.rc_type = 3 AND NOT f.silindi;
  UPDATE dbo.GidenEvrak g SET w2e = true WHERE g.giEvrakID = uGidenEvrakReset.giEvrakID;
  INSERT INTO dbo.gi2onay (giEvrakID, onay_tip_id, usr_id, aciklama, otp, motp, userIP)
  VALUES (uGidenEvrakReset.giEvrakID, 1, usrid, 'Evrak dış istemciden düzeltildi', 1, 1, left(coalesce(userIP, ''), 40));
END $$;

-- ---------- scanner-operator intake (Scan2GelenEvrak; drm 0 waiting) ----------

-- A scanned document sent by the scanner operator. evrakTipi 0 new incoming, 3 new outgoing (its number is a
-- reservation of the branch); iScan2GelenEvrak_a: 1 archive incoming, 2 archive outgoing. The scan waits in the
-- queue of its registry unit (SbKalemID, else the operator's unit) and of the user named in toUsrNm.
-- Returns the scan id, or: -2 already registered, -3 barcode used by another scan, -4 operator invalid,
-- -5/-8/-9 barcode used by an incoming / archive incoming / archive outgoing document, -7 unit not found,
-- -10 receiver not found, -11 outgoing number not reserved in the branch, -13 folder not found,
-- -14 outgoing number used, -16 archive outgoing number in use.
CREATE OR REPLACE FUNCTION dbo.iScan2GelenEvrak(DispFileName varchar, OrjFileName varchar, Insusername varchar, Insuserpassword varchar,
  OrjFileId integer, OrjFileSize integer, OrjFileExt varchar, Barcode varchar, gEvrakNo varchar, gEvrakTarihi timestamp,
  gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar, gYer varchar, gYerID integer, giYer varchar, giYerID integer,
  SbKalemID integer, toUsrNm varchar, ekler varchar, aciklama varchar, sd_erisim_no varchar, gSekli smallint, evrakturu smallint,
  SeriGonderi boolean, evrakTipi smallint, index_val text, dosya_aciklama varchar, OrjFileId2 integer DEFAULT NULL,
  OrjFileSize2 integer DEFAULT NULL, OrjFileExt2 varchar DEFAULT NULL, OrjFileName2 varchar DEFAULT NULL, sndType integer DEFAULT 1,
  u_rid2 integer DEFAULT NULL, anaUsrID integer DEFAULT NULL, saklamaBolumu integer DEFAULT NULL, vklId integer DEFAULT 0,
  gEvrakKonusu_Ex varchar DEFAULT '', arsiv boolean DEFAULT false)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
  p ALIAS FOR $1;
  u dbo.Users; kalem integer; rid integer; tip smallint := coalesce(evrakTipi, 0); bc varchar := nullif(trim(coalesce(Barcode, '')), '');
  rz dbo.gievraknorezerv;
BEGIN
  SELECT * INTO u FROM dbo.Users x WHERE x.urid = dbo.wsUser(Insusername, Insuserpassword);
  IF NOT FOUND THEN RETURN -4; END IF;
  IF arsiv <> (tip IN (1, 2)) THEN RETURN -1; END IF;
  IF coalesce(SbKalemID, 0) > 0 THEN
    IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = SbKalemID AND t.recStatus = 1) THEN RETURN -7; END IF;
    kalem := SbKalemID;
  ELSE
    kalem := coalesce((SELECT min(d.department_id) FROM dbo.Users2Department d WHERE d.u_rid = u.urid), u.sb_ID);
  END IF;
  IF coalesce(toUsrNm, '') <> '' AND NOT EXISTS (SELECT 1 FROM dbo.Users x WHERE lower(x.username) = lower(toUsrNm) AND NOT x.silindi) THEN
    RETURN -10;
  END IF;
  IF coalesce(konuID, 0) > 0 AND NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = konuID) THEN RETURN -13; END IF;
  IF bc IS NOT NULL THEN
    IF EXISTS (SELECT 1 FROM dbo.Scan2GelenEvrak s WHERE s.Barcode = bc AND s.drm <> 2) THEN RETURN -3; END IF;
    IF EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.pibar = bc) THEN RETURN -5; END IF;
    IF EXISTS (SELECT 1 FROM dbo.a_GelenEvrak g WHERE g.pibar = bc) THEN RETURN -8; END IF;
    IF EXISTS (SELECT 1 FROM dbo.a_GidenEvrak g WHERE g.pibar = bc) THEN RETURN -9; END IF;
  END IF;
  IF tip IN (0, 1) AND coalesce(gEvrakNo, '') <> '' AND EXISTS (
       SELECT 1 FROM dbo.GelenEvrak g WHERE tip = 0 AND g.gEvrakNo = iScan2GelenEvrak.gEvrakNo AND g.gYer = coalesce(iScan2GelenEvrak.gYer, '')
         AND g.gEvrakTarihi::date IS NOT DISTINCT FROM iScan2GelenEvrak.gEvrakTarihi::date AND g.eiptal = 0
       UNION ALL
       SELECT 1 FROM dbo.a_GelenEvrak g WHERE tip = 1 AND g.gEvrakNo = iScan2GelenEvrak.gEvrakNo AND g.gYer = coalesce(iScan2GelenEvrak.gYer, '')
         AND g.eiptal = 0) THEN
    RETURN -2;
  END IF;
  IF tip = 3 THEN
    IF coalesce(konuID, 0) <= 0 THEN RETURN -13; END IF;
    SELECT * INTO rz FROM dbo.gievraknorezerv r WHERE r.rezerv_evrak_no = gEvrakNo::integer AND NOT r.iptal
      AND r.yil = extract(year FROM coalesce(gEvrakTarihi, now()))::int AND dbo.giSube(r.cikisbrm) = dbo.giSube(kalem);
    IF NOT FOUND THEN RETURN -11; END IF;
    IF rz.kullanildi THEN RETURN -14; END IF;
  END IF;
  IF tip = 2 AND EXISTS (SELECT 1 FROM dbo.a_GidenEvrak g WHERE g.gEvrakNo = gEvrakNo::integer AND dbo.giSube(g.sube_ID) = dbo.giSube(kalem)
       AND g.evraksayiyil = extract(year FROM coalesce(gEvrakTarihi, now()))::int) THEN
    RETURN -16;
  END IF;
  INSERT INTO dbo.Scan2GelenEvrak (DispFileName, OrjFileName, OrjFileId, OrjFileSize, OrjFileExt, OrjFileName2, OrjFileId2, OrjFileSize2,
    OrjFileExt2, Barcode, gEvrakNo, gEvrakTarihi, gEvrakKonusu, gEvrakKonusu_Ex, konuID, gEvrakIlgi, gYer, gYerID, giYer, giYerID,
    SbKalemID, toUsrNm, ekler, aciklama, dosya_aciklama, sd_erisim_no, gSekli, evrakturu, evrakTipi, SeriGonderi, sndType,
    saklamaBolumu, index_val, usr_id, u_rid2, anaUsrID, vklId, drm)
  VALUES (coalesce(p, ''), coalesce(OrjFileName, ''), OrjFileId, OrjFileSize, OrjFileExt, OrjFileName2, OrjFileId2, OrjFileSize2,
    OrjFileExt2, bc, coalesce(gEvrakNo, ''), gEvrakTarihi, coalesce(gEvrakKonusu, ''),
    coalesce(nullif(gEvrakKonusu_Ex, ''), gEvrakKonusu, ''), nullif(konuID, 0), coalesce(gEvrakIlgi, ''), coalesce(gYer, ''),
    nullif(gYerID, 0), giYer, nullif(giYerID, 0), kalem, nullif(toUsrNm, ''), coalesce(ekler, ''), coalesce(aciklama, ''),
    coalesce(dosya_aciklama, ''), nullif(sd_erisim_no, ''), coalesce(gSekli, 0), coalesce(evrakturu, 0), tip, coalesce(SeriGonderi, false),
    coalesce(sndType, 1), nullif(saklamaBolumu, -1), index_val, u.urid, nullif(u_rid2, -1), nullif(anaUsrID, -1), nullif(vklId, 0), 0)
  RETURNING recID INTO rid;
  RETURN rid;
END $$;

CREATE OR REPLACE FUNCTION dbo.iScan2GelenEvrak_a(DispFileName varchar, OrjFileName varchar, Insusername varchar, Insuserpassword varchar,
  OrjFileId integer, OrjFileSize integer, OrjFileExt varchar, Barcode varchar, gEvrakNo varchar, gEvrakTarihi timestamp,
  gEvrakKonusu varchar, konuID integer, gEvrakIlgi varchar, gYer varchar, gYerID integer, giYer varchar, giYerID integer,
  SbKalemID integer, toUsrNm varchar, ekler varchar, aciklama varchar, sd_erisim_no varchar, gSekli smallint, evrakturu smallint,
  SeriGonderi boolean, evrakTipi smallint, index_val text, dosya_aciklama varchar, OrjFileId2 integer DEFAULT NULL,
  OrjFileSize2 integer DEFAULT NULL, OrjFileExt2 varchar DEFAULT NULL, OrjFileName2 varchar DEFAULT NULL, sndType integer DEFAULT 1,
  u_rid2 integer DEFAULT NULL, anaUsrID integer DEFAULT NULL, saklamaBolumu integer DEFAULT NULL, vklId integer DEFAULT 0,
  gEvrakKonusu_Ex varchar DEFAULT '')
RETURNS integer LANGUAGE sql AS $$
  SELECT dbo.iScan2GelenEvrak($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23,
    $24, $25, $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, true);
$$;

-- A scan whose file could not be stored is taken back.
CREATE OR REPLACE FUNCTION dbo.dScan2GelenEvrak(recID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.Scan2GelenEvrak s WHERE s.recID = $1 AND s.drm = 0 AND s.GelenEvrakId IS NULL;
$$;

-- ---------- fax intake (FaxInbox; FaxInbox2User: the users it went to) ----------

CREATE OR REPLACE FUNCTION dbo.getRef_FaxInbox() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.faxinbox', 'recid'))::integer;
$$;

-- A received fax goes to every user who may enter the fax inbox (GelenFax.aspx). Returns the number of
-- receivers (0: none, the fax is not kept).
CREATE OR REPLACE FUNCTION dbo.iFaxInbox(recID integer, DispFileName varchar, OrjFileName varchar, OrjFileId integer, OrjFileSize integer,
  OrjFileExt varchar DEFAULT 'pdf', FaxBarcode varchar DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer;
BEGIN
  INSERT INTO dbo.FaxInbox (recID, DispFileName, OrjFileName, OrjFileId, OrjFileSize, OrjFileExt, FaxBarcode, ChkFax)
  VALUES (iFaxInbox.recID, coalesce(DispFileName, ''), coalesce(OrjFileName, ''), OrjFileId, OrjFileSize, OrjFileExt, nullif(FaxBarcode, ''), 0);
  INSERT INTO dbo.FaxInbox2User (recID, usrid)
  SELECT iFaxInbox.recID, u.urid FROM dbo.Users u
  WHERE u.useron AND NOT u.silindi AND dbo.wsPerm(u.urid, 'GelenFax.aspx', 'ent');
  GET DIAGNOSTICS n = ROW_COUNT;
  IF n = 0 THEN DELETE FROM dbo.FaxInbox f WHERE f.recID = iFaxInbox.recID; END IF;
  RETURN n;
END $$;

-- ---------- archive loading (a_GelenEvrak, files rc_type 1) ----------

-- Archive incoming documents matching the registration number / sender's number / sender of the user's branch:
-- id, number, sender's number, sender, subject, storage; a single '-3' (user) or '-4' (right) row on refusal.
CREATE OR REPLACE FUNCTION dbo.ca_GelenEvrak(Insusername varchar, Insuserpassword varchar, EvrakKayitNo integer DEFAULT 0,
  gEvrakNo varchar DEFAULT '', gYer varchar DEFAULT '')
RETURNS TABLE(id varchar, kayitNo varchar, evrakNo varchar, yer varchar, konu varchar, saklamablg varchar)
LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
DECLARE u dbo.Users;
BEGIN
  SELECT * INTO u FROM dbo.Users x WHERE x.urid = dbo.wsUser(Insusername, Insuserpassword);
  IF NOT FOUND THEN RETURN QUERY SELECT '-3'::varchar, ''::varchar, ''::varchar, ''::varchar, ''::varchar, ''::varchar; RETURN; END IF;
  IF NOT dbo.wsPerm(u.urid, 'gelenevrak_arsiv.aspx', 'src') THEN
    RETURN QUERY SELECT '-4'::varchar, ''::varchar, ''::varchar, ''::varchar, ''::varchar, ''::varchar; RETURN;
  END IF;
  RETURN QUERY
  SELECT g.geEvrakID::varchar, coalesce(g.EvrakKayitNo::varchar, ''), g.gEvrakNo, g.gYer, g.gEvrakKonusu,
    coalesce((SELECT string_agg(s.itemval, ', ') FROM dbo.gxEvrakSaklamaBolumleri x JOIN dbo.SaklamaBolumleri s ON s.bolumId = x.bolumId
              WHERE x.gxEvrakID = g.geEvrakID AND x.rc_type = 1), '')::varchar
  FROM dbo.a_GelenEvrak g
  WHERE dbo.giSube(g.sube_ID) = u.sb_ID AND g.eiptal = 0
    AND (coalesce(ca_GelenEvrak.EvrakKayitNo, 0) = 0 OR g.EvrakKayitNo = ca_GelenEvrak.EvrakKayitNo)
    AND (coalesce(ca_GelenEvrak.gEvrakNo, '') = '' OR g.gEvrakNo ILIKE '%' || ca_GelenEvrak.gEvrakNo || '%')
    AND (coalesce(ca_GelenEvrak.gYer, '') = '' OR g.gYer ILIKE '%' || ca_GelenEvrak.gYer || '%')
  ORDER BY g.geEvrakID DESC LIMIT 200;
END $$;

-- A loaded archive incoming document, kept in the branch's registry unit (the archive lists go by unit). Returns its
-- id, or: -2 branch not found, -3 user invalid, -4 the registration number is already in the branch, -5 folder not
-- found, -6 no right.
CREATE OR REPLACE FUNCTION dbo.ia_GelenEvrak(subeId integer, Insusername varchar, Insuserpassword varchar, EvrakKayitNo integer,
  gEvrakNo varchar, gYer varchar, konuID integer, aciklama varchar DEFAULT '', ekler varchar DEFAULT '', saklamaBolumu integer DEFAULT -1,
  saklamaBolumuAck varchar DEFAULT '', userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE u integer; gid integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = subeId AND t.parentId IS NULL AND t.recStatus = 1) THEN RETURN -2; END IF;
  u := dbo.wsUser(Insusername, Insuserpassword);
  IF u IS NULL THEN RETURN -3; END IF;
  IF EXISTS (SELECT 1 FROM dbo.a_GelenEvrak g WHERE dbo.giSube(g.sube_ID) = subeId AND g.EvrakKayitNo = ia_GelenEvrak.EvrakKayitNo) THEN RETURN -4; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = konuID) THEN RETURN -5; END IF;
  IF NOT dbo.wsPerm(u, 'gelenevrak_arsiv.aspx', 'ins') THEN RETURN -6; END IF;
  INSERT INTO dbo.a_GelenEvrak (sube_ID, EvrakKayitNo, gEvrakNo, gYer, konuID, gEvrakKonusu, aciklama, ekler, ekleyenKullaniciID, userIP)
  VALUES (coalesce((SELECT t.id FROM dbo.dfTree t WHERE t.parentId = subeId AND t.kalem AND t.recStatus = 1 ORDER BY t.id LIMIT 1), subeId),
    ia_GelenEvrak.EvrakKayitNo, coalesce(gEvrakNo, ''), coalesce(gYer, ''), konuID,
    coalesce((SELECT k.itemval FROM dbo.Klasorler k WHERE k.id = konuID), ''), coalesce(aciklama, ''), coalesce(ekler, ''), u,
    left(coalesce(userIP, ''), 40))
  RETURNING geEvrakID INTO gid;
  IF coalesce(saklamaBolumu, -1) > 0 AND EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri s WHERE s.bolumId = saklamaBolumu) THEN
    INSERT INTO dbo.gxEvrakSaklamaBolumleri (gxEvrakID, rc_type, bolumId, aciklama, usrID)
    VALUES (gid, 1, saklamaBolumu, coalesce(saklamaBolumuAck, ''), u);
  END IF;
  RETURN gid;
END $$;

-- The files of an archive incoming document: id, document, name, description; a single '-3' (user), '-4'
-- (document) or '-5' (right) row on refusal.
CREATE OR REPLACE FUNCTION dbo.sa_geDosyaEkleri(Insusername varchar, Insuserpassword varchar, geEvrakID integer, EvrakKayitNo integer)
RETURNS TABLE(dosyaID varchar, evrakID varchar, ad varchar, aciklama varchar) LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
DECLARE u integer;
BEGIN
  u := dbo.wsUser(Insusername, Insuserpassword);
  IF u IS NULL THEN RETURN QUERY SELECT '-3'::varchar, ''::varchar, ''::varchar, ''::varchar; RETURN; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.a_GelenEvrak g WHERE g.geEvrakID = sa_geDosyaEkleri.geEvrakID AND g.EvrakKayitNo = sa_geDosyaEkleri.EvrakKayitNo) THEN
    RETURN QUERY SELECT '-4'::varchar, ''::varchar, ''::varchar, ''::varchar; RETURN;
  END IF;
  IF NOT dbo.wsPerm(u, 'gelenevrak_arsiv.aspx', 'src') THEN RETURN QUERY SELECT '-5'::varchar, ''::varchar, ''::varchar, ''::varchar; RETURN; END IF;
  RETURN QUERY SELECT f.ekID::varchar, f.gxEvrakID::varchar, f.dosyaAdi, f.dosyaAciklama FROM dbo.gxDosyaEkleri f
  WHERE f.gxEvrakID = sa_geDosyaEkleri.geEvrakID AND f.rc_type = 1 AND NOT f.silindi ORDER BY f.ekID;
END $$;

-- One stored file of an archive incoming document: "stored name;shown name", or '-3' user, '-4' not found, '-5' right.
CREATE OR REPLACE FUNCTION dbo.sa_geDosyaEkleri2(Insusername varchar, Insuserpassword varchar, ekID integer, gxEvrakID integer,
  userIP varchar DEFAULT '')
RETURNS varchar LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
DECLARE u integer; r varchar;
BEGIN
  u := dbo.wsUser(Insusername, Insuserpassword);
  IF u IS NULL THEN RETURN '-3'; END IF;
  SELECT f.dosyaAdiMD5 || ';' || f.dosyaAdi INTO r FROM dbo.gxDosyaEkleri f
  WHERE f.ekID = sa_geDosyaEkleri2.ekID AND f.gxEvrakID = sa_geDosyaEkleri2.gxEvrakID AND f.rc_type = 1 AND NOT f.silindi;
  IF r IS NULL THEN RETURN '-4'; END IF;
  IF NOT dbo.wsPerm(u, 'gelenevrak_arsiv.aspx', 'src') THEN RETURN '-5'; END IF;
  RETURN r;
END $$;

-- A file added to an archive incoming document (the second, compressed original is kept on the same row).
-- Returns the file id, or: -3 user invalid, -4 document not found, -5 no right.
CREATE OR REPLACE FUNCTION dbo.ia_geDosyaEkleri(Insusername varchar, Insuserpassword varchar, geEvrakID integer, EvrakKayitNo integer,
  gEvrakNo varchar, index_val text, DispFileName varchar, dosya_aciklama varchar, OrjFileName varchar, OrjFileId integer,
  OrjFileSize integer, OrjFileExt varchar, OrjFileName2 varchar DEFAULT NULL, OrjFileId2 integer DEFAULT NULL,
  OrjFileSize2 integer DEFAULT NULL, OrjFileExt2 varchar DEFAULT NULL, userIP varchar DEFAULT '', dosya_gEvrakNo varchar DEFAULT NULL,
  dosya_gEvrakTarihi timestamp DEFAULT NULL, gEvrakGrubu integer DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE u integer;
BEGIN
  u := dbo.wsUser(Insusername, Insuserpassword);
  IF u IS NULL THEN RETURN -3; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.a_GelenEvrak g WHERE g.geEvrakID = ia_geDosyaEkleri.geEvrakID AND g.EvrakKayitNo = ia_geDosyaEkleri.EvrakKayitNo) THEN
    RETURN -4;
  END IF;
  IF NOT dbo.wsPerm(u, 'gelenevrak_arsiv.aspx', 'ins') THEN RETURN -5; END IF;
  INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5, index_val,
    dosya_gEvrakNo, dosya_gEvrakTarihi, gEvrakGrubu, OrjFileName, OrjFileId, OrjFileSize, OrjFileExt, ekleyenUsrID, usrName)
  VALUES (OrjFileId, geEvrakID, 1, coalesce(DispFileName, ''), coalesce(dosya_aciklama, ''), coalesce(OrjFileExt, ''), coalesce(OrjFileSize, 0),
    coalesce(OrjFileName, ''), index_val, dosya_gEvrakNo, dosya_gEvrakTarihi, gEvrakGrubu, OrjFileName2, OrjFileId2, OrjFileSize2,
    OrjFileExt2, u, Insusername);
  RETURN OrjFileId;
END $$;

-- A file whose bytes could not be stored is taken back (by its id or by the id of its compressed original).
CREATE OR REPLACE FUNCTION dbo.da_geDosyaEkleri(recID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.gxDosyaEkleri f WHERE f.rc_type = 1 AND $1 IN (f.ekID, f.OrjFileId);
$$;

-- ---------- e-signature (applet tokens, documents and files to sign, stored signatures) ----------

-- A new applet parameter (token id) for record_type 1 (documents) or 2 (sign-in) from the client's address.
CREATE OR REPLACE FUNCTION dbo.ies_xParameters(record_type integer, uha varchar DEFAULT '') RETURNS varchar LANGUAGE sql AS $$
  INSERT INTO dbo.es_xParameters (rowguid, urid, uha, record_type, rstatus)
  VALUES (upper(gen_random_uuid()::text), -1, left(coalesce($2, ''), 250), $1, 0)
  RETURNING rowguid;
$$;

-- The applet asks for the documents of a token: each document (of record_type: 3 outgoing) that exists and has
-- files gets a row; their ids come back. An unknown or finished token gets none.
CREATE OR REPLACE FUNCTION dbo.ies_xdocuments(rgx varchar, firstId integer, gxEvrakIds varchar, record_type smallint, userId integer,
  uha2 varchar DEFAULT '', es_xdocuments_tmp_id integer DEFAULT 0)
RETURNS TABLE(masterID1 integer) LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE p dbo.es_xParameters;
BEGIN
  SELECT * INTO p FROM dbo.es_xParameters x WHERE x.rowguid = rgx AND x.record_type = 1 AND x.rstatus IN (0, 1) FOR UPDATE;
  IF NOT FOUND OR NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = userId AND u.useron AND NOT u.silindi) THEN RETURN; END IF;
  UPDATE dbo.es_xParameters x SET urid = userId, masterID1 = firstId, uha2 = left(coalesce(ies_xdocuments.uha2, ''), 250), rstatus = 1
  WHERE x.rowguid = rgx;
  IF NOT EXISTS (SELECT 1 FROM dbo.es_xdocuments d WHERE d.rgx = ies_xdocuments.rgx) THEN
    INSERT INTO dbo.es_xdocuments (gxEvrakID, record_type, userId, rgx, uha, es_xdocuments_tmp_id)
    SELECT DISTINCT i.v::integer, ies_xdocuments.record_type, userId, rgx, left(coalesce(ies_xdocuments.uha2, ''), 250),
      nullif(ies_xdocuments.es_xdocuments_tmp_id, 0)
    FROM unnest(string_to_array(gxEvrakIds, ',')) i(v)
    WHERE trim(i.v) ~ '^[0-9]+$' AND EXISTS (SELECT 1 FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = trim(i.v)::integer
      AND f.rc_type = ies_xdocuments.record_type AND NOT f.silindi AND f.dosyaAdiMD5 <> '');
  END IF;
  RETURN QUERY SELECT d.rid::integer FROM dbo.es_xdocuments d WHERE d.rgx = ies_xdocuments.rgx ORDER BY d.rid;
END $$;

-- The files of a document to sign: file id and stored name (in EDir).
CREATE OR REPLACE FUNCTION dbo.ses_xfiles(masterID1 integer) RETURNS TABLE(masterID2 integer, dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT f.ekID, f.dosyaAdiMD5 FROM dbo.es_xdocuments d JOIN dbo.gxDosyaEkleri f ON f.gxEvrakID = d.gxEvrakID AND f.rc_type = d.record_type
  WHERE d.rid = $1 AND NOT f.silindi AND f.dosyaAdiMD5 <> '' ORDER BY f.anaDosya DESC, f.ekID;
$$;

-- The signatures a file already has: stored signature name (in Signatures) and status.
CREATE OR REPLACE FUNCTION dbo.ses_xfiles_detail(masterID2 integer) RETURNS TABLE(rowguid varchar, rstatus smallint) LANGUAGE sql STABLE AS $$
  SELECT d.rowguid, d.rstatus::smallint FROM dbo.es_xfiles_detail d WHERE d.ekID = $1 AND d.rstatus = 1 ORDER BY d.rid;
$$;

-- Before signed files are stored: the signer's national id, or -2 token not open, -3 user invalid,
-- -4 documents sent and expected differ, -5 no national id.
CREATE OR REPLACE FUNCTION dbo.ces_xdocuments(rgx varchar, gxLen integer, gxEvrakIds varchar, record_type smallint, userId integer)
RETURNS bigint LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
DECLARE u dbo.Users;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.es_xParameters x WHERE x.rowguid = rgx AND x.rstatus = 1 AND x.urid = userId) THEN RETURN -2; END IF;
  SELECT * INTO u FROM dbo.Users x WHERE x.urid = userId AND x.useron AND NOT x.silindi;
  IF NOT FOUND THEN RETURN -3; END IF;
  IF (SELECT count(*) FROM dbo.es_xdocuments d WHERE d.rgx = ces_xdocuments.rgx AND d.userId = ces_xdocuments.userId
        AND d.record_type = ces_xdocuments.record_type
        AND d.gxEvrakID::text = ANY (string_to_array(gxEvrakIds, ','))) <> gxLen THEN RETURN -4; END IF;
  IF coalesce(u.tcno, 0) <= 0 THEN RETURN -5; END IF;
  RETURN u.tcno;
END $$;

-- The stored name (in EDir) of a file being signed.
CREATE OR REPLACE FUNCTION dbo.ses_xfiles2(masterID2 integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdiMD5 FROM dbo.gxDosyaEkleri f WHERE f.ekID = $1 AND NOT f.silindi;
$$;

-- A signature of a file by a user: the name its bytes are stored under (in Signatures).
CREATE OR REPLACE FUNCTION dbo.ies_xfiles_detail(masterID2 integer, urid integer) RETURNS varchar LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE f dbo.gxDosyaEkleri; r bigint; nm varchar;
BEGIN
  SELECT * INTO f FROM dbo.gxDosyaEkleri x WHERE x.ekID = masterID2 AND NOT x.silindi;
  IF NOT FOUND THEN RETURN NULL; END IF;
  INSERT INTO dbo.es_xfiles_detail (gxEvrakId, record_type, ekID, userID, rstatus)
  VALUES (f.gxEvrakID, f.rc_type, f.ekID, urid, 1) RETURNING rid INTO r;
  nm := 'S' || r || '_' || f.ekID || '.p7s';
  UPDATE dbo.es_xfiles_detail d SET rowguid = nm WHERE d.rid = r;
  RETURN nm;
END $$;

-- All files of a document are signed: its latest approval step by the signer is marked e-signed, and so is
-- the copy waiting to be taken in by its receivers.
CREATE OR REPLACE FUNCTION dbo.ues_xdocuments_and_gx(masterID1 integer) RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE d dbo.es_xdocuments;
BEGIN
  SELECT * INTO d FROM dbo.es_xdocuments x WHERE x.rid = masterID1;
  IF NOT FOUND OR d.record_type <> 3 THEN RETURN; END IF;
  UPDATE dbo.gi2onay o SET esig = true
  WHERE o.rid = (SELECT max(x.rid) FROM dbo.gi2onay x WHERE x.giEvrakID = d.gxEvrakID AND d.userId IN (x.usr_id, x.to_usr_id));
  UPDATE dbo.tmpGiden2Gelen t SET esig = 1 WHERE t.giEvrak_ID = d.gxEvrakID;
END $$;

-- The token is closed: rstatus 4 done (the automatic-signing request drops the document just signed, and goes
-- when none is left), 3 failed at a file (the signatures recorded in this round are dropped).
CREATE OR REPLACE FUNCTION dbo.ues_xParameters(rowguid varchar, rstatus integer, es_xdocuments_tmp_recId integer DEFAULT NULL,
  urid integer DEFAULT NULL, masterID2 integer DEFAULT NULL)
RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE p dbo.es_xParameters;
BEGIN
  UPDATE dbo.es_xParameters x SET rstatus = ues_xParameters.rstatus, masterID2 = coalesce(ues_xParameters.masterID2, x.masterID2)
  WHERE x.rowguid = ues_xParameters.rowguid RETURNING * INTO p;
  IF ues_xParameters.rstatus = 4 AND coalesce(es_xdocuments_tmp_recId, 0) > 0 THEN
    UPDATE dbo.es_xdocuments_tmp t SET gxEvrakIds = regexp_replace(t.gxEvrakIds, '^[^,]*,?', '')
    WHERE t.es_xdocuments_tmp_id = es_xdocuments_tmp_recId;
    DELETE FROM dbo.es_xdocuments_tmp t WHERE t.es_xdocuments_tmp_id = es_xdocuments_tmp_recId AND t.gxEvrakIds !~ '[0-9]';
  ELSIF ues_xParameters.rstatus = 3 AND p.rowguid IS NOT NULL THEN
    DELETE FROM dbo.es_xfiles_detail f WHERE f.userID = coalesce(ues_xParameters.urid, p.urid) AND f.insDate >= p.insDate
      AND f.gxEvrakId IN (SELECT d.gxEvrakID FROM dbo.es_xdocuments d WHERE d.rgx = p.rowguid);
  END IF;
END $$;

-- Automatic signing (cached PIN): the token of the signer's session is recorded for the applet.
CREATE OR REPLACE FUNCTION dbo.ies_xdocuments_auto(rgx varchar, userId integer, uha2 varchar DEFAULT '') RETURNS integer LANGUAGE sql AS $$
  UPDATE dbo.es_xParameters x SET urid = $2, uha2 = left(coalesce($3, ''), 250), rstatus = 1
  WHERE x.rowguid = $1 AND x.rstatus IN (0, 1) RETURNING 1;
$$;

-- The oldest waiting automatic-signing request of a user: its id and its next document.
CREATE OR REPLACE FUNCTION dbo.ses_xdocuments_tmp(urid integer) RETURNS TABLE(es_xdocuments_tmp_id integer, gxEvrakID integer)
LANGUAGE sql STABLE AS $$
  SELECT t.es_xdocuments_tmp_id, split_part(t.gxEvrakIds, ',', 1)::integer FROM dbo.es_xdocuments_tmp t
  WHERE t.userId = $1 AND split_part(t.gxEvrakIds, ',', 1) ~ '^[0-9]+$' ORDER BY t.es_xdocuments_tmp_id LIMIT 1;
$$;

-- The signatures of a document for an e-mail / external sign request (digiList grid): file, signer, date.
CREATE OR REPLACE FUNCTION dbo.ses_xfiles_detail3(gxEvrakId integer, record_type smallint)
RETURNS TABLE("Dosya" varchar, "İmzalayan" varchar, "Tarih" timestamp) LANGUAGE sql STABLE AS $$
  SELECT f.dosyaAdi, coalesce(u.namesurname, ''), d.insDate FROM dbo.es_xfiles_detail d
  JOIN dbo.gxDosyaEkleri f ON f.ekID = d.ekID LEFT JOIN dbo.Users u ON u.urid = d.userID
  WHERE d.gxEvrakId = $1 AND d.record_type = $2 AND d.rstatus = 1 ORDER BY d.rid;
$$;

-- 1 when the user may sign the document of the request (it has files he has not signed yet), else 0.
CREATE OR REPLACE FUNCTION dbo.ces_xfiles_detail(gxEvrakId integer, record_type smallint, userID integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.gxDosyaEkleri f WHERE f.gxEvrakID = $1 AND f.rc_type = $2 AND NOT f.silindi
      AND NOT EXISTS (SELECT 1 FROM dbo.es_xfiles_detail d WHERE d.ekID = f.ekID AND d.userID = $3 AND d.rstatus = 1))
    AND EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = $3 AND u.digiOn) THEN 1 ELSE 0 END;
$$;
