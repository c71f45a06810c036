-- Procedures of the administration of settings: branch settings and branch relations, external correspondents
-- and their groups, destination groups, unit letter templates, document forms, e-mail/SMS settings and inbox
-- filters, fax users, barcode label layouts, file extensions.
SET search_path = dbo, public;
SET client_min_messages = warning;

-- Branch footer text and system user (sube_ayarlari: getSbBlg/usbcnf).
ALTER TABLE dbo.sbcnf ADD COLUMN IF NOT EXISTS itemval2 varchar(1000) NOT NULL DEFAULT '';
ALTER TABLE dbo.sbcnf ADD COLUMN IF NOT EXISTS sysUsrID integer;
-- Fax users (FaxAyarlari: iFaxCnf/dFaxCnf take a user id).
ALTER TABLE dbo.FaxCnf ADD COLUMN IF NOT EXISTS usrid integer;
ALTER TABLE dbo.FaxCnf ADD COLUMN IF NOT EXISTS usrid2 integer;
ALTER TABLE dbo.FaxCnf ADD COLUMN IF NOT EXISTS insDate timestamp NOT NULL DEFAULT now();
-- Title of a text placed on a barcode label (iBarcodeCnfTanim2 @recordTitle).
ALTER TABLE dbo.BarcodeCnfTanim ADD COLUMN IF NOT EXISTS recordTitle varchar(250) NOT NULL DEFAULT '';
-- The five description fields of a file extension (DosyaUzantilariYeni).
ALTER TABLE dbo.FileExtensions ADD COLUMN IF NOT EXISTS mainMemory varchar(250) NOT NULL DEFAULT '';
ALTER TABLE dbo.FileExtensions ADD COLUMN IF NOT EXISTS storeUnit varchar(250) NOT NULL DEFAULT '';
ALTER TABLE dbo.FileExtensions ADD COLUMN IF NOT EXISTS cpuInf varchar(250) NOT NULL DEFAULT '';
ALTER TABLE dbo.FileExtensions ADD COLUMN IF NOT EXISTS networkCnf varchar(250) NOT NULL DEFAULT '';
ALTER TABLE dbo.FileExtensions ADD COLUMN IF NOT EXISTS otherHardware varchar(250) NOT NULL DEFAULT '';

-- ---------------------------------------------------------------- shared lists
-- Branches the user may act for (kalemIdmi: the branch's registry unit instead of the branch).
CREATE OR REPLACE FUNCTION dbo.sUsers2Dep4(urid integer, kalemIdmi boolean DEFAULT false)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN coalesce(sUsers2Dep4.kalemIdmi, false) THEN coalesce((SELECT k.id FROM dbo.dfTree k
           WHERE k.parentId = s.id AND k.kalem AND k.recStatus = 1 ORDER BY k.anakalem DESC, k.id LIMIT 1), s.id) ELSE s.id END,
         s.name
  FROM dbo.sSube(sUsers2Dep4.urid) s;
$$;

-- The branch a unit belongs to (the root above it).
CREATE OR REPLACE FUNCTION dbo.sbOfUnit(id integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up AS (SELECT t.id, t.parentId FROM dbo.dfTree t WHERE t.id = sbOfUnit.id
    UNION ALL SELECT p.id, p.parentId FROM dbo.dfTree p JOIN up ON p.id = up.parentId)
  SELECT up.id FROM up WHERE up.parentId IS NULL;
$$;

-- The registry (kalem) unit of a branch, -1 when it has none.
CREATE OR REPLACE FUNCTION dbo.getSubeKalemID(sbid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT k.id FROM dbo.dfTree k WHERE k.parentId = getSubeKalemID.sbid AND k.kalem AND k.recStatus = 1
                   ORDER BY k.anakalem DESC, k.id LIMIT 1), -1);
$$;

-- ---------------------------------------------------------------- branch settings (sube_ayarlari)
CREATE OR REPLACE FUNCTION dbo.ssbcnf_SbBlgYonetici(sbOrBrmID integer)
RETURNS TABLE(id varchar, sbblg1 varchar, yoneticiID integer) LANGUAGE sql STABLE AS $$
  SELECT t.id::varchar, t.name, coalesce(c.yoneticiID, -1)
  FROM dbo.dfTree t LEFT JOIN dbo.sbcnf c ON c.sbID = t.id
  WHERE t.id = dbo.sbOfUnit(ssbcnf_SbBlgYonetici.sbOrBrmID);
$$;

CREATE OR REPLACE FUNCTION dbo.getSbBlg(usrid integer, sbid integer)
RETURNS TABLE(tsbyonetici varchar, tsbyoneticiID integer, tyoneticivekil varchar, proxyusrid integer, titemval varchar,
  titemval2 varchar, xsmscnf integer, xemlcnf integer, scan2onay boolean, sndSMSInComingDoc boolean, sndEMLInComingDoc boolean,
  sysUsrID integer, sysUsername varchar, itemval_Short varchar) LANGUAGE sql STABLE AS $$
  SELECT coalesce(m.namesurname, '---')::varchar, coalesce(m.urid, getSbBlg.usrid), coalesce(p.namesurname, '')::varchar,
    coalesce(CASE WHEN m.izinliyim OR m.proxyusrid > 0 THEN m.proxyusrid END, -1),
    t.name, coalesce(c.itemval2, '')::varchar,
    CASE WHEN EXISTS (SELECT 1 FROM dbo.SmsEmailCnf x WHERE x.sbId = t.id AND x.Smspostadress <> '') THEN 1 ELSE 0 END,
    CASE WHEN EXISTS (SELECT 1 FROM dbo.SmsEmailCnf x WHERE x.sbId = t.id AND x.Emladress <> '') THEN 1 ELSE 0 END,
    coalesce(c.scan2onay, false), coalesce(c.sndSMSInComingDoc, false), coalesce(c.sndEMLInComingDoc, false),
    coalesce(s.urid, -1), coalesce(s.username, '')::varchar, t.kisaAd
  FROM dbo.dfTree t LEFT JOIN dbo.sbcnf c ON c.sbID = t.id
    LEFT JOIN dbo.Users m ON m.urid = c.yoneticiID
    LEFT JOIN dbo.Users p ON p.urid = m.proxyusrid AND m.proxyusrid > 0
    LEFT JOIN dbo.Users s ON s.urid = c.sysUsrID
  WHERE t.id = getSbBlg.sbid;
$$;

-- Save the branch: name, short name, footer, flags, system user. -2 the system user name is unknown, -1 no branch.
CREATE OR REPLACE FUNCTION dbo.usbcnf(id integer, itemval varchar, itemval_short varchar, itemval2 varchar, scan2onay boolean,
  sndSMSInComingDoc boolean, sndEMLInComingDoc boolean, sysUsername varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE su integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = usbcnf.id) THEN RETURN -1; END IF;
  IF trim(coalesce(usbcnf.sysUsername, '')) <> '' THEN
    SELECT u.urid INTO su FROM dbo.Users u WHERE lower(u.username) = lower(trim(usbcnf.sysUsername)) AND NOT u.silindi;
    IF su IS NULL THEN RETURN -2; END IF;
  END IF;
  UPDATE dbo.dfTree t SET name = usbcnf.itemval, kisaAd = left(coalesce(usbcnf.itemval_short, ''), 50) WHERE t.id = usbcnf.id;
  INSERT INTO dbo.sbcnf AS c (sbID, itemval2, scan2onay, sndSMSInComingDoc, sndEMLInComingDoc, sysUsrID)
  VALUES (usbcnf.id, coalesce(usbcnf.itemval2, ''), usbcnf.scan2onay, usbcnf.sndSMSInComingDoc, usbcnf.sndEMLInComingDoc, su)
  ON CONFLICT (sbID) DO UPDATE SET itemval2 = EXCLUDED.itemval2, scan2onay = EXCLUDED.scan2onay,
    sndSMSInComingDoc = EXCLUDED.sndSMSInComingDoc, sndEMLInComingDoc = EXCLUDED.sndEMLInComingDoc, sysUsrID = EXCLUDED.sysUsrID;
  RETURN 1;
END $$;

-- Users who receive the branch's incoming documents (document flow).
CREATE OR REPLACE FUNCTION dbo.ssbcnf_evrak_akis(sb_id integer)
RETURNS TABLE(rec_id integer, namesurname varchar, title varchar, username varchar) LANGUAGE sql STABLE AS $$
  SELECT a.rid, u.namesurname, u.title, u.username FROM dbo.sbcnf_evrak_akis a JOIN dbo.Users u ON u.urid = a.usrID
  WHERE a.sbID = ssbcnf_evrak_akis.sb_id ORDER BY u.namesurname;
$$;

-- 1 added, -2 already a recipient, -1 unknown branch or user.
CREATE OR REPLACE FUNCTION dbo.isbcnf_evrak_akis(sb_id integer, usr_id integer, userID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = isbcnf_evrak_akis.sb_id)
     OR NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = isbcnf_evrak_akis.usr_id AND NOT u.silindi) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sbcnf_evrak_akis a WHERE a.sbID = isbcnf_evrak_akis.sb_id AND a.usrID = isbcnf_evrak_akis.usr_id) THEN
    RETURN -2;
  END IF;
  INSERT INTO dbo.sbcnf_evrak_akis (sbID, kalemID, usrID)
  VALUES (isbcnf_evrak_akis.sb_id, coalesce(nullif(dbo.getSubeKalemID(isbcnf_evrak_akis.sb_id), -1), isbcnf_evrak_akis.sb_id), isbcnf_evrak_akis.usr_id);
  RETURN 1;
END $$;

-- 1 removed, -2 the last recipient of the branch stays, -1 not found.
CREATE OR REPLACE FUNCTION dbo.dsbcnf_evrak_akis(rec_id varchar, sb_id integer, userID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF coalesce(dsbcnf_evrak_akis.rec_id, '') !~ '^[0-9]+$' THEN RETURN -1; END IF;
  r := dsbcnf_evrak_akis.rec_id::integer;
  IF NOT EXISTS (SELECT 1 FROM dbo.sbcnf_evrak_akis a WHERE a.rid = r AND a.sbID = dsbcnf_evrak_akis.sb_id) THEN RETURN -1; END IF;
  IF (SELECT count(*) FROM dbo.sbcnf_evrak_akis a WHERE a.sbID = dsbcnf_evrak_akis.sb_id) < 2 THEN RETURN -2; END IF;
  DELETE FROM dbo.sbcnf_evrak_akis a WHERE a.rid = r;
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- branch relations (sube_bagintili_subeler)
CREATE OR REPLACE FUNCTION dbo.sdfTree7(ID integer) RETURNS TABLE(id integer, sbblg varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t WHERE t.id = sdfTree7.ID AND t.recStatus = 1;
$$;

CREATE OR REPLACE FUNCTION dbo.sdfTree8() RETURNS TABLE(id integer, name varchar, parentId integer) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name, t.parentId FROM dbo.dfTree t WHERE t.recStatus = 1 ORDER BY t.name;
$$;

-- Links of a branch: column 1 may forward (havale) to, column 2 may send (giden) to.
CREATE OR REPLACE FUNCTION dbo.ssbdfTree(sbID integer) RETURNS TABLE(toSbID integer, havale boolean, giden boolean) LANGUAGE sql STABLE AS $$
  SELECT s.toSbID, s.gelen, s.giden FROM dbo.sbdfTree s WHERE s.sbID = ssbdfTree.sbID;
$$;

-- Comma-terminated id lists: links to remove/add for forwarding (H) and sending (G). Answers the links left.
CREATE OR REPLACE FUNCTION dbo.usbdfTree(sbID integer, DELX_SB_H varchar DEFAULT '', INSX_SB_H varchar DEFAULT '',
  DELX_SB_G varchar DEFAULT '', INSX_SB_G varchar DEFAULT '') RETURNS varchar LANGUAGE plpgsql AS $$
DECLARE sb integer := usbdfTree.sbID;
BEGIN
  UPDATE dbo.sbdfTree s SET gelen = false WHERE s.sbID = sb
    AND s.toSbID::text = ANY (string_to_array(coalesce(usbdfTree.DELX_SB_H, ''), ','));
  UPDATE dbo.sbdfTree s SET giden = false WHERE s.sbID = sb
    AND s.toSbID::text = ANY (string_to_array(coalesce(usbdfTree.DELX_SB_G, ''), ','));
  INSERT INTO dbo.sbdfTree AS s (sbID, toSbID, gelen) SELECT sb, t.id, true FROM dbo.dfTree t
    WHERE t.id::text = ANY (string_to_array(coalesce(usbdfTree.INSX_SB_H, ''), ','))
  ON CONFLICT ON CONSTRAINT sbdftree_pkey DO UPDATE SET gelen = true;
  INSERT INTO dbo.sbdfTree AS s (sbID, toSbID, giden) SELECT sb, t.id, true FROM dbo.dfTree t
    WHERE t.id::text = ANY (string_to_array(coalesce(usbdfTree.INSX_SB_G, ''), ','))
  ON CONFLICT ON CONSTRAINT sbdftree_pkey DO UPDATE SET giden = true;
  DELETE FROM dbo.sbdfTree s WHERE s.sbID = sb AND NOT s.gelen AND NOT s.giden;
  RETURN (SELECT count(*) FROM dbo.sbdfTree s WHERE s.sbID = sb)::varchar;
END $$;

-- ---------------------------------------------------------------- external correspondents and their groups
-- Groups: 0 made / renamed / deleted, 1 the name is used in the branch (or the group has members), -1 not found.
CREATE OR REPLACE FUNCTION dbo.isDisiBirim(brmID integer, GrupAdi varchar) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = isDisiBirim.brmID) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiGruplar g WHERE g.sbID = isDisiBirim.brmID AND lower(g.GrupAdi) = lower(trim(isDisiBirim.GrupAdi))) THEN
    RETURN 1;
  END IF;
  INSERT INTO dbo.sDisiGruplar (sbID, GrupAdi) VALUES (isDisiBirim.brmID, trim(isDisiBirim.GrupAdi));
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.usDisiBirim(sdisiBirimID integer, GrupAdi varchar) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sb integer;
BEGIN
  SELECT g.sbID INTO sb FROM dbo.sDisiGruplar g WHERE g.grupId = usDisiBirim.sdisiBirimID;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiGruplar g WHERE g.sbID = sb AND g.grupId <> usDisiBirim.sdisiBirimID
             AND lower(g.GrupAdi) = lower(trim(usDisiBirim.GrupAdi))) THEN RETURN 1; END IF;
  UPDATE dbo.sDisiGruplar g SET GrupAdi = trim(usDisiBirim.GrupAdi) WHERE g.grupId = usDisiBirim.sdisiBirimID;
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.dsDisiBirim(rid integer) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.sDisiGruplar g WHERE g.grupId = dsDisiBirim.rid) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiBirimDetay d WHERE d.grupId = dsDisiBirim.rid) THEN RETURN 1; END IF;
  DELETE FROM dbo.sDisiGruplar g WHERE g.grupId = dsDisiBirim.rid;
  RETURN 0;
END $$;

-- Copy a group with its members to another branch: the new group id, -2 the target has the name, -3 no such source group.
CREATE OR REPLACE FUNCTION dbo.isDisiBirimCopy(subeKaynakId integer, subeHedefId integer, grupId integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE nm varchar; ng integer;
BEGIN
  SELECT g.GrupAdi INTO nm FROM dbo.sDisiGruplar g WHERE g.grupId = isDisiBirimCopy.grupId AND g.sbID = isDisiBirimCopy.subeKaynakId;
  IF NOT FOUND THEN RETURN -3; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = isDisiBirimCopy.subeHedefId) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiGruplar g WHERE g.sbID = isDisiBirimCopy.subeHedefId AND lower(g.GrupAdi) = lower(nm)) THEN RETURN -2; END IF;
  INSERT INTO dbo.sDisiGruplar (sbID, GrupAdi) VALUES (isDisiBirimCopy.subeHedefId, nm) RETURNING sDisiGruplar.grupId INTO ng;
  INSERT INTO dbo.sDisiBirimDetay (grupId, sdisiBirim_ID, sndEml, sndSms)
  SELECT ng, d.sdisiBirim_ID, d.sndEml, d.sndSms FROM dbo.sDisiBirimDetay d WHERE d.grupId = isDisiBirimCopy.grupId;
  RETURN ng;
END $$;

-- Members of a group whose title, e-mail, phone, address or access number hold the text.
CREATE OR REPLACE FUNCTION dbo.sdisiRows(grpID integer, bilgi varchar)
RETURNS TABLE(rid integer, sdisiBirim_ID integer, unvan varchar, eposta varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT d.rid, b.sdisiBirim_ID, b.unvan, b.eposta, b.adres
  FROM dbo.sDisiBirimDetay d JOIN dbo.sDisiBirim b ON b.sdisiBirim_ID = d.sdisiBirim_ID
  WHERE d.grupId = sdisiRows.grpID AND NOT b.pasif
    AND (coalesce(sdisiRows.bilgi, '') = '' OR concat_ws(' ', b.unvan, b.eposta, b.gsmno, b.telefon, b.adres, b.kayit_no, b.yetkiliKisi)
         ILIKE '%' || sdisiRows.bilgi || '%')
  ORDER BY b.unvan, b.sdisiBirim_ID;
$$;

CREATE OR REPLACE FUNCTION dbo.rcsDisiBirimDetay(grpID integer, bilgi varchar DEFAULT '') RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.sdisiRows(rcsDisiBirimDetay.grpID, rcsDisiBirimDetay.bilgi);
$$;

CREATE OR REPLACE FUNCTION dbo.ssDisiBirimDetay(grpID integer, bilgi varchar DEFAULT '', srec integer DEFAULT 0)
RETURNS TABLE(rid integer, sdisiBirim_ID integer, unvan varchar, eposta varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sdisiRows(ssDisiBirimDetay.grpID, ssDisiBirimDetay.bilgi) LIMIT 20 OFFSET greatest(coalesce(ssDisiBirimDetay.srec, 0), 0);
$$;

-- One correspondent: [0] its group, ..., [12] the group's branch.
CREATE OR REPLACE FUNCTION dbo.ssDisiBirimDetay3(sdbID integer)
RETURNS TABLE(sdisiBirim_ID integer, unvan varchar, vergiDairesi varchar, vergiNumarasi varchar, telefon varchar, fax varchar,
  eposta varchar, adres varchar, yetkiliKisi varchar, alt_bilgi varchar, kayit_no varchar, gsmno varchar, brmID integer)
LANGUAGE sql STABLE AS $$
  SELECT g.grupId, b.unvan, b.vergiDairesi, b.vergiNumarasi, b.telefon, b.fax, b.eposta, b.adres, b.yetkiliKisi, b.alt_bilgi,
    b.kayit_no, b.gsmno, coalesce(g.sbID, b.sbID)
  FROM dbo.sDisiBirim b
    LEFT JOIN LATERAL (SELECT x.grupId, x.sbID FROM dbo.sDisiBirimDetay d JOIN dbo.sDisiGruplar x ON x.grupId = d.grupId
                       WHERE d.sdisiBirim_ID = b.sdisiBirim_ID ORDER BY d.rid LIMIT 1) g ON true
  WHERE b.sdisiBirim_ID = ssDisiBirimDetay3.sdbID;
$$;

-- New correspondent in a group (sdisiBirim_ID is the group), optionally also in a destination group (grpId):
-- its id, -2 the title is used in the branch, -3 the access number is used, -1 no such group.
CREATE OR REPLACE FUNCTION dbo.isDisiBirimDetay(sdisiBirim_ID integer, unvan varchar, vergiDairesi varchar DEFAULT '',
  vergiNumarasi varchar DEFAULT '', telefon varchar DEFAULT '', fax varchar DEFAULT '', eposta varchar DEFAULT '', adres varchar DEFAULT '',
  yetkiliKisi varchar DEFAULT '', alt_bilgi varchar DEFAULT '', kayit_no varchar DEFAULT '', kalemID integer DEFAULT NULL,
  gsmno varchar DEFAULT '', grpId integer DEFAULT NULL, sndEml boolean DEFAULT false, sndSms boolean DEFAULT false)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sb integer; r integer; p ALIAS FOR $1;
BEGIN
  SELECT g.sbID INTO sb FROM dbo.sDisiGruplar g WHERE g.grupId = p;
  IF NOT FOUND OR trim(coalesce(isDisiBirimDetay.unvan, '')) = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sbID = sb AND NOT b.pasif AND lower(b.unvan) = lower(trim(isDisiBirimDetay.unvan))) THEN
    RETURN -2;
  END IF;
  IF coalesce(isDisiBirimDetay.kayit_no, '') <> '' AND EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.kayit_no = isDisiBirimDetay.kayit_no) THEN
    RETURN -3;
  END IF;
  INSERT INTO dbo.sDisiBirim (sbID, kalemID, unvan, vergiDairesi, vergiNumarasi, telefon, fax, gsmno, eposta, adres, yetkiliKisi, alt_bilgi, kayit_no)
  VALUES (sb, isDisiBirimDetay.kalemID, trim(isDisiBirimDetay.unvan), coalesce(isDisiBirimDetay.vergiDairesi, ''),
    coalesce(isDisiBirimDetay.vergiNumarasi, ''), coalesce(isDisiBirimDetay.telefon, ''), coalesce(isDisiBirimDetay.fax, ''),
    coalesce(isDisiBirimDetay.gsmno, ''), coalesce(isDisiBirimDetay.eposta, ''), coalesce(isDisiBirimDetay.adres, ''),
    coalesce(isDisiBirimDetay.yetkiliKisi, ''), coalesce(isDisiBirimDetay.alt_bilgi, ''), coalesce(isDisiBirimDetay.kayit_no, ''))
  RETURNING sDisiBirim.sdisiBirim_ID INTO r;
  INSERT INTO dbo.sDisiBirimDetay (grupId, sdisiBirim_ID, sndEml, sndSms)
  VALUES (p, r, coalesce(isDisiBirimDetay.sndEml, false), coalesce(isDisiBirimDetay.sndSms, false));
  IF isDisiBirimDetay.grpId > 0 AND EXISTS (SELECT 1 FROM dbo.YerGruplari y WHERE y.grp_id = isDisiBirimDetay.grpId) THEN
    INSERT INTO dbo.YerGrupDetay (grp_id, gTipi, sici_id, gyer, sndSms, sndEml)
    VALUES (isDisiBirimDetay.grpId, 1, -r, trim(isDisiBirimDetay.unvan), coalesce(isDisiBirimDetay.sndSms, false), coalesce(isDisiBirimDetay.sndEml, false));
  END IF;
  RETURN r;
END $$;

-- Edit a correspondent (and move it to the group given): 1 saved, -2 title used, -3 access number used, -1 not found.
CREATE OR REPLACE FUNCTION dbo.usDisiBirimDetay(sdbID integer, sdisiBirim_ID integer, unvan varchar, vergiDairesi varchar DEFAULT '',
  vergiNumarasi varchar DEFAULT '', telefon varchar DEFAULT '', fax varchar DEFAULT '', eposta varchar DEFAULT '', adres varchar DEFAULT '',
  yetkiliKisi varchar DEFAULT '', alt_bilgi varchar DEFAULT '', kayit_no varchar DEFAULT '', kalemID integer DEFAULT NULL,
  gsmno varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sb integer; me integer := usDisiBirimDetay.sdbID; grp integer := usDisiBirimDetay.sdisiBirim_ID;
BEGIN
  SELECT g.sbID INTO sb FROM dbo.sDisiGruplar g WHERE g.grupId = grp;
  IF NOT FOUND OR NOT EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID = me)
     OR trim(coalesce(usDisiBirimDetay.unvan, '')) = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sbID = sb AND NOT b.pasif AND b.sdisiBirim_ID <> me
             AND lower(b.unvan) = lower(trim(usDisiBirimDetay.unvan))) THEN RETURN -2; END IF;
  IF coalesce(usDisiBirimDetay.kayit_no, '') <> '' AND EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID <> me
             AND b.kayit_no = usDisiBirimDetay.kayit_no) THEN RETURN -3; END IF;
  UPDATE dbo.sDisiBirim b SET sbID = sb, unvan = trim(usDisiBirimDetay.unvan), vergiDairesi = coalesce(usDisiBirimDetay.vergiDairesi, ''),
    vergiNumarasi = coalesce(usDisiBirimDetay.vergiNumarasi, ''), telefon = coalesce(usDisiBirimDetay.telefon, ''),
    fax = coalesce(usDisiBirimDetay.fax, ''), eposta = coalesce(usDisiBirimDetay.eposta, ''), adres = coalesce(usDisiBirimDetay.adres, ''),
    yetkiliKisi = coalesce(usDisiBirimDetay.yetkiliKisi, ''), alt_bilgi = coalesce(usDisiBirimDetay.alt_bilgi, ''),
    kayit_no = coalesce(usDisiBirimDetay.kayit_no, ''), gsmno = coalesce(usDisiBirimDetay.gsmno, '')
  WHERE b.sdisiBirim_ID = me;
  IF NOT EXISTS (SELECT 1 FROM dbo.sDisiBirimDetay d WHERE d.sdisiBirim_ID = me AND d.grupId = grp) THEN
    UPDATE dbo.sDisiBirimDetay d SET grupId = grp
    WHERE d.rid = (SELECT x.rid FROM dbo.sDisiBirimDetay x WHERE x.sdisiBirim_ID = me ORDER BY x.rid LIMIT 1);
    IF NOT FOUND THEN INSERT INTO dbo.sDisiBirimDetay (grupId, sdisiBirim_ID) VALUES (grp, me); END IF;
  END IF;
  UPDATE dbo.YerGrupDetay y SET gyer = trim(usDisiBirimDetay.unvan) WHERE y.gTipi = 1 AND y.sici_id = -me;
  RETURN 1;
END $$;

-- Delete a correspondent: 0 deleted, 1 documents name it as destination or sender, -1 not found.
CREATE OR REPLACE FUNCTION dbo.dsDisiBirimDetay(rid integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE me integer := dsDisiBirimDetay.rid;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID = me) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Giden2Sube s WHERE s.gTipi = 1 AND s.gYerID = -me)
     OR EXISTS (SELECT 1 FROM dbo.a_Giden2Sube s WHERE s.gTipi = 1 AND s.gYerID = -me)
     OR EXISTS (SELECT 1 FROM dbo.GelenEvrak g WHERE g.gYerID = -me) THEN RETURN 1; END IF;
  DELETE FROM dbo.YerGrupDetay y WHERE y.gTipi = 1 AND y.sici_id = -me;
  DELETE FROM dbo.sDisiBirimDetay d WHERE d.sdisiBirim_ID = me;
  DELETE FROM dbo.sDisiBirim b WHERE b.sdisiBirim_ID = me;
  RETURN 0;
END $$;

-- ---------------------------------------------------------------- destination groups (grup_tanimlari)
-- Every group of the branch; passive ones marked "* ".
CREATE OR REPLACE FUNCTION dbo.sYerGruplari5(sb_id integer) RETURNS TABLE(grp_id integer, grupadi varchar) LANGUAGE sql STABLE AS $$
  SELECT g.grp_id, (CASE WHEN g.pasif THEN '* ' ELSE '' END || g.grupadi)::varchar FROM dbo.YerGruplari g
  WHERE g.sb_id = sYerGruplari5.sb_id ORDER BY g.pasif, g.grupadi;
$$;

CREATE OR REPLACE FUNCTION dbo.uYerGruplari(grp_id integer, grupadi varchar, pasif boolean DEFAULT false) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF trim(coalesce(uYerGruplari.grupadi, '')) = '' THEN RAISE EXCEPTION 'grup adı boş'; END IF;
  UPDATE dbo.YerGruplari g SET grupadi = trim(uYerGruplari.grupadi), pasif = coalesce(uYerGruplari.pasif, false)
  WHERE g.grp_id = uYerGruplari.grp_id;
  IF NOT FOUND THEN RAISE EXCEPTION 'grup % bulunamadı', uYerGruplari.grp_id; END IF;
END $$;

CREATE OR REPLACE FUNCTION dbo.dYerGruplari(grp_id integer) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.YerGrupDetay d WHERE d.grp_id = dYerGruplari.grp_id;
  DELETE FROM dbo.YerGruplari g WHERE g.grp_id = dYerGruplari.grp_id;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

CREATE OR REPLACE FUNCTION dbo.rcsYerGrupDetay(grp_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.YerGrupDetay d WHERE d.grp_id = rcsYerGrupDetay.grp_id;
$$;

CREATE OR REPLACE FUNCTION dbo.sYerGrupDetay(grp_id integer, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, gyer varchar, tip varchar, sndSms boolean, sndEml boolean) LANGUAGE sql STABLE AS $$
  SELECT d.rid, d.gyer, (CASE d.gTipi WHEN 0 THEN 'Birim' WHEN 1 THEN 'Sistem dışı birim' WHEN 3 THEN 'Kullanıcı' ELSE 'Tanımsız' END)::varchar,
    d.sndSms, d.sndEml
  FROM dbo.YerGrupDetay d WHERE d.grp_id = sYerGrupDetay.grp_id ORDER BY d.gyer, d.rid
  LIMIT 20 OFFSET greatest(coalesce(sYerGrupDetay.srec, 0), 0);
$$;

-- A member of a destination group (gTipi 0 unit, 1 external (negative id), 2 free text, 3 user); a member already there gets the new flags.
CREATE OR REPLACE FUNCTION dbo.iYerGrupDetay(grp_id integer, gyer varchar, gTipi integer, sici_id integer, sndSms boolean DEFAULT false,
  sndEml boolean DEFAULT false) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.YerGruplari g WHERE g.grp_id = iYerGrupDetay.grp_id) THEN RAISE EXCEPTION 'grup % bulunamadı', iYerGrupDetay.grp_id; END IF;
  UPDATE dbo.YerGrupDetay d SET sndSms = coalesce(iYerGrupDetay.sndSms, false), sndEml = coalesce(iYerGrupDetay.sndEml, false)
  WHERE d.grp_id = iYerGrupDetay.grp_id AND d.gTipi = iYerGrupDetay.gTipi
    AND CASE WHEN iYerGrupDetay.gTipi = 2 THEN d.gyer = coalesce(iYerGrupDetay.gyer, '') ELSE d.sici_id = iYerGrupDetay.sici_id END;
  IF NOT FOUND THEN
    INSERT INTO dbo.YerGrupDetay (grp_id, gTipi, sici_id, gyer, sndSms, sndEml)
    VALUES (iYerGrupDetay.grp_id, iYerGrupDetay.gTipi, iYerGrupDetay.sici_id, coalesce(iYerGrupDetay.gyer, ''),
            coalesce(iYerGrupDetay.sndSms, false), coalesce(iYerGrupDetay.sndEml, false));
  END IF;
END $$;

-- Remove one member (the caller names the member's row id @grp_id).
CREATE OR REPLACE FUNCTION dbo.dYerGrupDetay(grp_id integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.YerGrupDetay d WHERE d.rid = dYerGrupDetay.grp_id;
$$;

-- ---------------------------------------------------------------- unit letter templates (gie_sablonlar)
CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlari2(sb_id integer)
RETURNS TABLE(stil_id integer, evraksekli varchar, varsayilan boolean, SayfaSonuGosterPDF boolean, SolBosluk integer, SagBosluk integer,
  UstBosluk integer, AltBosluk integer) LANGUAGE sql STABLE AS $$
  SELECT s.stil_id, s.evraksekli, s.varsayilan, s.SayfaSonuGosterPDF, s.SolBosluk, s.SagBosluk, s.UstBosluk, s.AltBosluk
  FROM dbo.EvrakSablonlari s WHERE s.sb_id = sEvrakSablonlari2.sb_id ORDER BY s.varsayilan DESC, s.evraksekli;
$$;

CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlari(rid integer)
RETURNS TABLE(evraksekli varchar, sb_id integer, varsayilan boolean, SayfaSonuGosterPDF boolean, SayfaSonuYukseklik integer,
  SolBosluk integer, SagBosluk integer, UstBosluk integer, AltBosluk integer) LANGUAGE sql STABLE AS $$
  SELECT s.evraksekli, s.sb_id, s.varsayilan, s.SayfaSonuGosterPDF, s.SayfaSonuYukseklik, s.SolBosluk, s.SagBosluk, s.UstBosluk, s.AltBosluk
  FROM dbo.EvrakSablonlari s WHERE s.stil_id = sEvrakSablonlari.rid;
$$;

-- Branches of the template's institution (the template may be moved to one of them).
CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlariSube(stil_id integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t
  WHERE t.parentId IS NULL AND t.recStatus = 1
    AND t.kurum_ID = coalesce((SELECT b.kurum_ID FROM dbo.EvrakSablonlari s JOIN dbo.dfTree b ON b.id = s.sb_id
                               WHERE s.stil_id = sEvrakSablonlariSube.stil_id), t.kurum_ID)
  ORDER BY t.name;
$$;

-- 1 the user may edit the template (it belongs to a branch he acts for), 0 not, -1 no such template.
CREATE OR REPLACE FUNCTION dbo.cStilEditPerms(usrid integer, stilid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.EvrakSablonlari s WHERE s.stil_id = cStilEditPerms.stilid) THEN -1
    WHEN EXISTS (SELECT 1 FROM dbo.EvrakSablonlari s JOIN dbo.sSube(cStilEditPerms.usrid) b ON b.id = s.sb_id
                 WHERE s.stil_id = cStilEditPerms.stilid) THEN 1 ELSE 0 END;
$$;

-- New template: its id, -2 the description is used in the branch, -3 no such branch.
CREATE OR REPLACE FUNCTION dbo.iEvrakSablonlari(evraksekli varchar, sb_id integer, varsayilan boolean DEFAULT false,
  SayfaSonuGosterPDF boolean DEFAULT false, SayfaSonuYukseklik integer DEFAULT 0, SolBosluk integer DEFAULT 0, SagBosluk integer DEFAULT 0,
  UstBosluk integer DEFAULT 0, AltBosluk integer DEFAULT 0) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer; sb integer := iEvrakSablonlari.sb_id;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = sb) THEN RETURN -3; END IF;
  IF trim(coalesce(iEvrakSablonlari.evraksekli, '')) = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.EvrakSablonlari s WHERE s.sb_id = sb AND lower(s.evraksekli) = lower(trim(iEvrakSablonlari.evraksekli))) THEN
    RETURN -2;
  END IF;
  IF iEvrakSablonlari.varsayilan THEN UPDATE dbo.EvrakSablonlari s SET varsayilan = false WHERE s.sb_id = sb; END IF;
  INSERT INTO dbo.EvrakSablonlari (sb_id, rectitle, evraksekli, varsayilan, SayfaSonuGosterPDF, SayfaSonuYukseklik, SolBosluk, SagBosluk, UstBosluk, AltBosluk)
  VALUES (sb, trim(iEvrakSablonlari.evraksekli), trim(iEvrakSablonlari.evraksekli), coalesce(iEvrakSablonlari.varsayilan, false),
    coalesce(iEvrakSablonlari.SayfaSonuGosterPDF, false), iEvrakSablonlari.SayfaSonuYukseklik, iEvrakSablonlari.SolBosluk,
    iEvrakSablonlari.SagBosluk, iEvrakSablonlari.UstBosluk, iEvrakSablonlari.AltBosluk)
  RETURNING EvrakSablonlari.stil_id INTO r;
  RETURN r;
END $$;

-- Edit a template: 1 saved, -2 the description is used in the branch, -3 not found.
CREATE OR REPLACE FUNCTION dbo.uEvrakSablonlari(stil_id integer, evraksekli varchar, sb_id integer, varsayilan boolean DEFAULT false,
  SayfaSonuGosterPDF boolean DEFAULT false, SayfaSonuYukseklik integer DEFAULT 0, SolBosluk integer DEFAULT 0, SagBosluk integer DEFAULT 0,
  UstBosluk integer DEFAULT 0, AltBosluk integer DEFAULT 0) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE me integer := uEvrakSablonlari.stil_id; sb integer := uEvrakSablonlari.sb_id;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.EvrakSablonlari s WHERE s.stil_id = me) OR NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = sb) THEN
    RETURN -3;
  END IF;
  IF trim(coalesce(uEvrakSablonlari.evraksekli, '')) = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.EvrakSablonlari s WHERE s.sb_id = sb AND s.stil_id <> me
             AND lower(s.evraksekli) = lower(trim(uEvrakSablonlari.evraksekli))) THEN RETURN -2; END IF;
  IF uEvrakSablonlari.varsayilan THEN UPDATE dbo.EvrakSablonlari s SET varsayilan = false WHERE s.sb_id = sb AND s.stil_id <> me; END IF;
  UPDATE dbo.EvrakSablonlari s SET sb_id = sb, evraksekli = trim(uEvrakSablonlari.evraksekli), rectitle = trim(uEvrakSablonlari.evraksekli),
    varsayilan = coalesce(uEvrakSablonlari.varsayilan, false), SayfaSonuGosterPDF = coalesce(uEvrakSablonlari.SayfaSonuGosterPDF, false),
    SayfaSonuYukseklik = uEvrakSablonlari.SayfaSonuYukseklik, SolBosluk = uEvrakSablonlari.SolBosluk, SagBosluk = uEvrakSablonlari.SagBosluk,
    UstBosluk = uEvrakSablonlari.UstBosluk, AltBosluk = uEvrakSablonlari.AltBosluk
  WHERE s.stil_id = me;
  RETURN 1;
END $$;

CREATE OR REPLACE FUNCTION dbo.dEvrakSablonlari(rid integer, UsrID integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.EvrakSablonlari s WHERE s.stil_id = dEvrakSablonlari.rid;
  IF NOT FOUND THEN RAISE EXCEPTION 'şablon % bulunamadı', dEvrakSablonlari.rid; END IF;
END $$;

-- ---------------------------------------------------------------- document forms (gie_formlar)
CREATE OR REPLACE FUNCTION dbo.sDocumentForms(sbID integer, FormTitle varchar DEFAULT '%')
RETURNS TABLE(FormId integer, FormTitle varchar, FormExplain varchar, TopicText varchar) LANGUAGE sql STABLE AS $$
  SELECT f.FormId, f.FormTitle, f.FormExplain, f.TopicText FROM dbo.DocumentForms f
  WHERE EXISTS (SELECT 1 FROM dbo.DocumentForms2Sube s WHERE s.FormId = f.FormId AND s.sbID = sDocumentForms.sbID)
    AND f.FormTitle ILIKE coalesce(nullif(sDocumentForms.FormTitle, ''), '%')
  ORDER BY f.FormTitle;
$$;

CREATE OR REPLACE FUNCTION dbo.sDocumentForms2(FormId integer)
RETURNS TABLE(FormTitle varchar, FormExplain varchar, TopicID integer, TopicText varchar, DocumentNoDisable boolean, top_margin integer,
  left_margin integer, right_margin integer, bottom_margin integer, page_orientation integer, showPageFooter boolean, footer_height integer)
LANGUAGE sql STABLE AS $$
  SELECT f.FormTitle, f.FormExplain, f.TopicID, f.TopicText, f.DocumentNoDisable, f.top_margin, f.left_margin, f.right_margin,
    f.bottom_margin, f.page_orientation::integer, f.showPageFooter, f.footer_height
  FROM dbo.DocumentForms f WHERE f.FormId = sDocumentForms2.FormId;
$$;

CREATE OR REPLACE FUNCTION dbo.cDocumentForms2Sube(sbID integer, FormId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.DocumentForms2Sube s WHERE s.sbID = cDocumentForms2Sube.sbID
                           AND s.FormId = cDocumentForms2Sube.FormId) THEN 1 ELSE 0 END;
$$;

-- New form: its id, -1 no title.
CREATE OR REPLACE FUNCTION dbo.iDocumentForms(urid integer, FormTitle varchar, FormExplain varchar DEFAULT '', TopicID integer DEFAULT NULL,
  TopicText varchar DEFAULT '', DocumentNoDisable boolean DEFAULT false, top_margin integer DEFAULT 20, left_margin integer DEFAULT 20,
  right_margin integer DEFAULT 20, bottom_margin integer DEFAULT 20, page_orientation integer DEFAULT 0, showPageFooter boolean DEFAULT false,
  footer_height integer DEFAULT 40) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF trim(coalesce(iDocumentForms.FormTitle, '')) = '' THEN RETURN -1; END IF;
  INSERT INTO dbo.DocumentForms (FormTitle, FormExplain, TopicID, TopicText, DocumentNoDisable, top_margin, left_margin, right_margin,
    bottom_margin, page_orientation, showPageFooter, footer_height, usrid)
  VALUES (trim(iDocumentForms.FormTitle), coalesce(iDocumentForms.FormExplain, ''), iDocumentForms.TopicID, coalesce(iDocumentForms.TopicText, ''),
    coalesce(iDocumentForms.DocumentNoDisable, false), iDocumentForms.top_margin, iDocumentForms.left_margin, iDocumentForms.right_margin,
    iDocumentForms.bottom_margin, iDocumentForms.page_orientation, coalesce(iDocumentForms.showPageFooter, false), iDocumentForms.footer_height,
    iDocumentForms.urid)
  RETURNING DocumentForms.FormId INTO r;
  RETURN r;
END $$;

-- Edit a form: 1 saved, -1 not found or no title.
CREATE OR REPLACE FUNCTION dbo.uDocumentForms(urid integer, FormId integer, FormTitle varchar, FormExplain varchar DEFAULT '',
  TopicID integer DEFAULT NULL, TopicText varchar DEFAULT '', DocumentNoDisable boolean DEFAULT false, top_margin integer DEFAULT 20,
  left_margin integer DEFAULT 20, right_margin integer DEFAULT 20, bottom_margin integer DEFAULT 20, page_orientation integer DEFAULT 0,
  showPageFooter boolean DEFAULT false, footer_height integer DEFAULT 40) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF trim(coalesce(uDocumentForms.FormTitle, '')) = '' THEN RETURN -1; END IF;
  UPDATE dbo.DocumentForms f SET FormTitle = trim(uDocumentForms.FormTitle), FormExplain = coalesce(uDocumentForms.FormExplain, ''),
    TopicID = uDocumentForms.TopicID, TopicText = coalesce(uDocumentForms.TopicText, ''),
    DocumentNoDisable = coalesce(uDocumentForms.DocumentNoDisable, false), top_margin = uDocumentForms.top_margin,
    left_margin = uDocumentForms.left_margin, right_margin = uDocumentForms.right_margin, bottom_margin = uDocumentForms.bottom_margin,
    page_orientation = uDocumentForms.page_orientation, showPageFooter = coalesce(uDocumentForms.showPageFooter, false),
    footer_height = uDocumentForms.footer_height
  WHERE f.FormId = uDocumentForms.FormId;
  RETURN CASE WHEN FOUND THEN 1 ELSE -1 END;
END $$;

CREATE OR REPLACE FUNCTION dbo.iDocumentForms2Sube(sbID integer, FormId integer) RETURNS integer LANGUAGE sql AS $$
  WITH x AS (INSERT INTO dbo.DocumentForms2Sube (FormId, sbID)
             SELECT f.FormId, iDocumentForms2Sube.sbID FROM dbo.DocumentForms f WHERE f.FormId = iDocumentForms2Sube.FormId
             ON CONFLICT DO NOTHING RETURNING 1)
  SELECT count(*)::integer FROM x;
$$;

CREATE OR REPLACE FUNCTION dbo.uDocumentForms2Sube(sbID integer, FormId integer, isChecked boolean) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF isChecked THEN RETURN dbo.iDocumentForms2Sube(uDocumentForms2Sube.sbID, uDocumentForms2Sube.FormId); END IF;
  DELETE FROM dbo.DocumentForms2Sube s WHERE s.sbID = uDocumentForms2Sube.sbID AND s.FormId = uDocumentForms2Sube.FormId;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- Remove a form entirely (its file could not be written).
CREATE OR REPLACE FUNCTION dbo.dForms(FormId integer, urid integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.DocumentForms2Sube s WHERE s.FormId = dForms.FormId;
  DELETE FROM dbo.DocumentForms f WHERE f.FormId = dForms.FormId;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- Remove a form from the branch's list; a form that no branch holds any more is deleted.
CREATE OR REPLACE FUNCTION dbo.dDocumentForms(sbID integer, FormId integer, urid integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.DocumentForms2Sube s WHERE s.sbID = dDocumentForms.sbID AND s.FormId = dDocumentForms.FormId;
  IF NOT FOUND THEN RAISE EXCEPTION 'form % bulunamadı', dDocumentForms.FormId; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.DocumentForms2Sube s WHERE s.FormId = dDocumentForms.FormId) THEN
    DELETE FROM dbo.DocumentForms f WHERE f.FormId = dDocumentForms.FormId;
  END IF;
END $$;

-- ---------------------------------------------------------------- e-mail and SMS settings (one row of SmsEmailCnf per branch;
-- the pages name a setting by its branch id)
CREATE OR REPLACE FUNCTION dbo.sEmailCnf(sb_id integer)
RETURNS TABLE(rid integer, sube varchar, Emladress varchar, EmlHostname varchar, SendEmailOn boolean, ReceiveEmailOn boolean)
LANGUAGE sql STABLE AS $$
  SELECT c.sbId, t.name, c.Emladress, c.EmlHostname, c.SendEmailOn, c.ReceiveEmailOn
  FROM dbo.SmsEmailCnf c JOIN dbo.dfTree t ON t.id = c.sbId
  WHERE c.Emladress <> '' AND (c.sbId = sEmailCnf.sb_id OR EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x WHERE x.cnfId = c.cnfId AND x.sbId = sEmailCnf.sb_id))
  ORDER BY c.sbId = sEmailCnf.sb_id DESC, t.name;
$$;

CREATE OR REPLACE FUNCTION dbo.sEmlCnf1(rid integer)
RETURNS TABLE(SendEmailOn boolean, Emlusername varchar, Emluserpwd varchar, Emladress varchar, Emlserverport integer,
  Emlsenderdisplayname varchar, Emltemplate text, MaxRetry smallint, EmlHostname varchar, IncomingPort integer, EmlSendssl boolean,
  ReceiveEmailOn boolean, IncomingHostname varchar, EmlCopy boolean, Incomingssl boolean) LANGUAGE sql STABLE AS $$
  SELECT c.SendEmailOn, c.Emlusername, c.Emluserpwd, c.Emladress, c.Emlserverport, c.Emlsenderdisplayname, c.Emltemplate, c.MaxRetry,
    c.EmlHostname, c.IncomingPort, c.EmlSendssl, c.ReceiveEmailOn, c.IncomingHostname, c.EmlCopy, c.Incomingssl
  FROM dbo.SmsEmailCnf c WHERE c.sbId = sEmlCnf1.rid AND c.Emladress <> '' ORDER BY c.cnfId LIMIT 1;
$$;

-- E-mail settings of branch @rid: 0 saved, 1 the branch has them already, -1 no such branch.
CREATE OR REPLACE FUNCTION dbo.iSmsEmailCnf2(SendEmailOn boolean, Emlusername varchar, Emluserpwd varchar, Emladress varchar,
  Emlserverport integer, Emlsenderdisplayname varchar, Emltemplate varchar, MaxRetry integer, EmlHostname varchar, IncomingPort integer,
  EmlSendssl boolean, ReceiveEmailOn boolean, IncomingHostname varchar, EmlCopy boolean, Incomingssl boolean, rid integer)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sb integer := iSmsEmailCnf2.rid;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = sb AND t.parentId IS NULL) OR coalesce(iSmsEmailCnf2.Emladress, '') = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = sb AND c.Emladress <> '') THEN RETURN 1; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = sb) THEN INSERT INTO dbo.SmsEmailCnf (sbId) VALUES (sb); END IF;
  RETURN dbo.uSmsEmailCnf2(iSmsEmailCnf2.SendEmailOn, iSmsEmailCnf2.Emlusername, iSmsEmailCnf2.Emluserpwd, iSmsEmailCnf2.Emladress,
    iSmsEmailCnf2.Emlserverport, iSmsEmailCnf2.Emlsenderdisplayname, iSmsEmailCnf2.Emltemplate, iSmsEmailCnf2.MaxRetry,
    iSmsEmailCnf2.EmlHostname, iSmsEmailCnf2.IncomingPort, iSmsEmailCnf2.EmlSendssl, iSmsEmailCnf2.ReceiveEmailOn,
    iSmsEmailCnf2.IncomingHostname, iSmsEmailCnf2.EmlCopy, iSmsEmailCnf2.Incomingssl, sb) - 1;
END $$;

-- 1 saved, 0 the branch has no settings row.
CREATE OR REPLACE FUNCTION dbo.uSmsEmailCnf2(SendEmailOn boolean, Emlusername varchar, Emluserpwd varchar, Emladress varchar,
  Emlserverport integer, Emlsenderdisplayname varchar, Emltemplate varchar, MaxRetry integer, EmlHostname varchar, IncomingPort integer,
  EmlSendssl boolean, ReceiveEmailOn boolean, IncomingHostname varchar, EmlCopy boolean, Incomingssl boolean, rid integer)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.SmsEmailCnf c SET SendEmailOn = coalesce(uSmsEmailCnf2.SendEmailOn, false), Emlusername = coalesce(uSmsEmailCnf2.Emlusername, ''),
    Emluserpwd = coalesce(uSmsEmailCnf2.Emluserpwd, ''), Emladress = coalesce(uSmsEmailCnf2.Emladress, ''),
    Emlserverport = uSmsEmailCnf2.Emlserverport, Emlsenderdisplayname = coalesce(uSmsEmailCnf2.Emlsenderdisplayname, ''),
    Emltemplate = coalesce(uSmsEmailCnf2.Emltemplate, ''), MaxRetry = coalesce(uSmsEmailCnf2.MaxRetry, 3),
    EmlHostname = coalesce(uSmsEmailCnf2.EmlHostname, ''), IncomingPort = uSmsEmailCnf2.IncomingPort,
    EmlSendssl = coalesce(uSmsEmailCnf2.EmlSendssl, false), ReceiveEmailOn = coalesce(uSmsEmailCnf2.ReceiveEmailOn, false),
    IncomingHostname = coalesce(uSmsEmailCnf2.IncomingHostname, ''), EmlCopy = coalesce(uSmsEmailCnf2.EmlCopy, false),
    Incomingssl = coalesce(uSmsEmailCnf2.Incomingssl, false)
  WHERE c.sbId = uSmsEmailCnf2.rid;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- Remove the e-mail settings of a branch: 1 done, -1 none, -3 unsent mails still use them.
-- (-2, the default setting, is the one other branches are linked to.)
CREATE OR REPLACE FUNCTION dbo.dEmailCnf(rid integer, UsrID integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE c0 integer;
BEGIN
  SELECT c.cnfId INTO c0 FROM dbo.SmsEmailCnf c WHERE c.sbId = dEmailCnf.rid AND c.Emladress <> '';
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x WHERE x.cnfId = c0) THEN RETURN -2; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsEmail2 m WHERE m.cnfId = c0 AND m.sndEml AND NOT m.emlOk) THEN RETURN -3; END IF;
  UPDATE dbo.SmsEmailCnf c SET SendEmailOn = false, ReceiveEmailOn = false, Emlusername = '', Emluserpwd = '', Emladress = '',
    EmlHostname = '', IncomingHostname = '', Emlsenderdisplayname = '', Emltemplate = '' WHERE c.cnfId = c0;
  DELETE FROM dbo.SmsEmailCnf c WHERE c.cnfId = c0 AND c.Smspostadress = ''
    AND NOT EXISTS (SELECT 1 FROM dbo.SmsEmail2 m WHERE m.cnfId = c0);
  RETURN 1;
END $$;

CREATE OR REPLACE FUNCTION dbo.sSmsCnf(sb_id integer)
RETURNS TABLE(rid integer, sube varchar, Smsusername varchar, Smspostadress varchar, Orginator varchar, SendSmsOn boolean, SendSmsOn2 boolean)
LANGUAGE sql STABLE AS $$
  SELECT c.sbId, t.name, c.Smsusername, c.Smspostadress, c.Orginator, c.SendSmsOn, c.SendSmsOn2
  FROM dbo.SmsEmailCnf c JOIN dbo.dfTree t ON t.id = c.sbId
  WHERE c.Smspostadress <> '' AND (c.sbId = sSmsCnf.sb_id OR EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x WHERE x.cnfId = c.cnfId AND x.sbId = sSmsCnf.sb_id))
  ORDER BY c.sbId = sSmsCnf.sb_id DESC, t.name;
$$;

CREATE OR REPLACE FUNCTION dbo.sSmsCnf2(rid integer)
RETURNS TABLE(SendSmsOn boolean, Smsusername varchar, Smsuserpwd varchar, Smspostadress varchar, Smsminamount smallint, Smstemplate varchar,
  Smstemplate2 varchar, SendSmsOn2 boolean, MaxRetry smallint, Orginator varchar) LANGUAGE sql STABLE AS $$
  SELECT c.SendSmsOn, c.Smsusername, c.Smsuserpwd, c.Smspostadress, c.Smsminamount, c.Smstemplate, c.Smstemplate2, c.SendSmsOn2, c.MaxRetry,
    nullif(c.Orginator, '')::varchar
  FROM dbo.SmsEmailCnf c WHERE c.sbId = sSmsCnf2.rid AND c.Smspostadress <> '' ORDER BY c.cnfId LIMIT 1;
$$;

-- SMS settings of branch @rid: 0 saved, 1 the branch has them already, -1 no such branch.
CREATE OR REPLACE FUNCTION dbo.iSmsEmailCnf1(SendSmsOn boolean, Smsusername varchar, Smsuserpwd varchar, Smspostadress varchar,
  Smsminamount integer, Smstemplate varchar, Smstemplate2 varchar, SendSmsOn2 boolean, MaxRetry integer, Orginator varchar, rid integer)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sb integer := iSmsEmailCnf1.rid;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = sb AND t.parentId IS NULL) OR coalesce(iSmsEmailCnf1.Smspostadress, '') = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = sb AND c.Smspostadress <> '') THEN RETURN 1; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = sb) THEN INSERT INTO dbo.SmsEmailCnf (sbId) VALUES (sb); END IF;
  RETURN dbo.uSmsEmailCnf1(iSmsEmailCnf1.SendSmsOn, iSmsEmailCnf1.Smsusername, iSmsEmailCnf1.Smsuserpwd, iSmsEmailCnf1.Smspostadress,
    iSmsEmailCnf1.Smsminamount, iSmsEmailCnf1.Smstemplate, iSmsEmailCnf1.Smstemplate2, iSmsEmailCnf1.SendSmsOn2, iSmsEmailCnf1.MaxRetry,
    iSmsEmailCnf1.Orginator, sb) - 1;
END $$;

-- 1 saved, -1 the branch has no settings row.
CREATE OR REPLACE FUNCTION dbo.uSmsEmailCnf1(SendSmsOn boolean, Smsusername varchar, Smsuserpwd varchar, Smspostadress varchar,
  Smsminamount integer, Smstemplate varchar, Smstemplate2 varchar, SendSmsOn2 boolean, MaxRetry integer, Orginator varchar, rid integer)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.SmsEmailCnf c SET SendSmsOn = coalesce(uSmsEmailCnf1.SendSmsOn, false), Smsusername = coalesce(uSmsEmailCnf1.Smsusername, ''),
    Smsuserpwd = coalesce(uSmsEmailCnf1.Smsuserpwd, ''), Smspostadress = coalesce(uSmsEmailCnf1.Smspostadress, ''),
    Smsminamount = coalesce(uSmsEmailCnf1.Smsminamount, 0), Smstemplate = coalesce(uSmsEmailCnf1.Smstemplate, ''),
    Smstemplate2 = coalesce(uSmsEmailCnf1.Smstemplate2, ''), SendSmsOn2 = coalesce(uSmsEmailCnf1.SendSmsOn2, false),
    MaxRetry = coalesce(uSmsEmailCnf1.MaxRetry, 3), Orginator = coalesce(uSmsEmailCnf1.Orginator, '')
  WHERE c.sbId = uSmsEmailCnf1.rid;
  RETURN CASE WHEN FOUND THEN 1 ELSE -1 END;
END $$;

-- Remove the SMS settings of a branch: 1 done, -1 none, -2 other branches are linked to them, -3 unsent messages use them.
CREATE OR REPLACE FUNCTION dbo.dSmsCnf(rid integer, UsrID integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE c0 integer;
BEGIN
  SELECT c.cnfId INTO c0 FROM dbo.SmsEmailCnf c WHERE c.sbId = dSmsCnf.rid AND c.Smspostadress <> '';
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x WHERE x.cnfId = c0) THEN RETURN -2; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SmsEmail2 m WHERE m.cnfId = c0 AND m.sndSms AND NOT m.smsOk) THEN RETURN -3; END IF;
  UPDATE dbo.SmsEmailCnf c SET SendSmsOn = false, SendSmsOn2 = false, Smsusername = '', Smsuserpwd = '', Smspostadress = '',
    Smstemplate = '', Smstemplate2 = '', Orginator = '' WHERE c.cnfId = c0;
  DELETE FROM dbo.SmsEmailCnf c WHERE c.cnfId = c0 AND c.Emladress = ''
    AND NOT EXISTS (SELECT 1 FROM dbo.SmsEmail2 m WHERE m.cnfId = c0);
  RETURN 1;
END $$;

-- Branches linked to the settings of branch @cnfId (sSmsCnf2Sb2) and those that may still be linked (sSmsCnf2Sb).
CREATE OR REPLACE FUNCTION dbo.sSmsCnf2Sb(cnfId integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t
  WHERE t.parentId IS NULL AND t.recStatus = 1 AND t.id <> sSmsCnf2Sb.cnfId
    AND NOT EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x JOIN dbo.SmsEmailCnf c ON c.cnfId = x.cnfId WHERE c.sbId = sSmsCnf2Sb.cnfId AND x.sbId = t.id)
  ORDER BY t.name;
$$;
CREATE OR REPLACE FUNCTION dbo.sSmsCnf2Sb2(cnfId integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.SmsCnf2Sb x JOIN dbo.SmsEmailCnf c ON c.cnfId = x.cnfId JOIN dbo.dfTree t ON t.id = x.sbId
  WHERE c.sbId = sSmsCnf2Sb2.cnfId ORDER BY t.name;
$$;
CREATE OR REPLACE FUNCTION dbo.iSmsCnf2Sb(cnfId integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE sql AS $$
  WITH x AS (INSERT INTO dbo.SmsCnf2Sb (cnfId, sbId)
             SELECT c.cnfId, iSmsCnf2Sb.sbId FROM dbo.SmsEmailCnf c JOIN dbo.dfTree t ON t.id = iSmsCnf2Sb.sbId
             WHERE c.sbId = iSmsCnf2Sb.cnfId AND iSmsCnf2Sb.sbId <> iSmsCnf2Sb.cnfId
             ORDER BY c.cnfId LIMIT 1 ON CONFLICT DO NOTHING RETURNING 1)
  SELECT count(*)::integer FROM x;
$$;
CREATE OR REPLACE FUNCTION dbo.dSmsCnf2Sb(cnfId integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE sql AS $$
  WITH x AS (DELETE FROM dbo.SmsCnf2Sb s USING dbo.SmsEmailCnf c
             WHERE c.cnfId = s.cnfId AND c.sbId = dSmsCnf2Sb.cnfId AND s.sbId = dSmsCnf2Sb.sbId RETURNING 1)
  SELECT count(*)::integer FROM x;
$$;

-- ---------------------------------------------------------------- inbox filter words (the mail setting is named by its branch id)
CREATE OR REPLACE FUNCTION dbo.sInboxrlTypes() RETURNS TABLE(RuleType smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.RuleType, t.ad FROM dbo.InboxrlTypes t ORDER BY t.RuleType;
$$;

CREATE OR REPLACE FUNCTION dbo.sInboxMailRules(MailConfigID integer)
RETURNS TABLE(RuleID integer, RuleWord varchar, RuleType varchar, RuleProcess varchar) LANGUAGE sql STABLE AS $$
  SELECT r.RuleID, r.RuleWord, coalesce(t.ad, r.RuleType::varchar)::varchar, coalesce(p.ad, r.RuleProcess::varchar)::varchar
  FROM dbo.InboxMailRules r LEFT JOIN dbo.InboxrlTypes t ON t.RuleType = r.RuleType LEFT JOIN dbo.InboxrlProcess p ON p.RuleProcess = r.RuleProcess
  WHERE r.MailConfigID = sInboxMailRules.MailConfigID ORDER BY r.RuleWord;
$$;

-- New filter word: its id, -1 unknown type/process or an empty word.
CREATE OR REPLACE FUNCTION dbo.iInboxMailRules(MailConfigID integer, RuleWord varchar, RuleType integer, RuleProcess integer)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF trim(coalesce(iInboxMailRules.RuleWord, '')) = ''
     OR NOT EXISTS (SELECT 1 FROM dbo.InboxrlTypes t WHERE t.RuleType = iInboxMailRules.RuleType)
     OR NOT EXISTS (SELECT 1 FROM dbo.InboxrlProcess p WHERE p.RuleProcess = iInboxMailRules.RuleProcess) THEN RETURN -1; END IF;
  SELECT x.RuleID INTO r FROM dbo.InboxMailRules x WHERE x.MailConfigID = iInboxMailRules.MailConfigID AND x.RuleType = iInboxMailRules.RuleType
    AND lower(x.RuleWord) = lower(trim(iInboxMailRules.RuleWord));
  IF FOUND THEN
    UPDATE dbo.InboxMailRules x SET RuleProcess = iInboxMailRules.RuleProcess WHERE x.RuleID = r;
    RETURN r;
  END IF;
  INSERT INTO dbo.InboxMailRules (MailConfigID, RuleWord, RuleType, RuleProcess)
  VALUES (iInboxMailRules.MailConfigID, trim(iInboxMailRules.RuleWord), iInboxMailRules.RuleType, iInboxMailRules.RuleProcess)
  RETURNING InboxMailRules.RuleID INTO r;
  RETURN r;
END $$;

-- 1 deleted, 0 no such rule.
CREATE OR REPLACE FUNCTION dbo.dInboxMailRules(RuleID integer, urid integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.InboxMailRules x WHERE x.RuleID = dInboxMailRules.RuleID;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------- fax users (FaxAyarlari)
CREATE OR REPLACE FUNCTION dbo.sFaxCnf() RETURNS TABLE(usrid integer, namesurname varchar, title varchar, sube varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname, u.title, t.name FROM dbo.FaxCnf f JOIN dbo.Users u ON u.urid = f.usrid LEFT JOIN dbo.dfTree t ON t.id = u.sb_ID
  WHERE NOT u.silindi ORDER BY u.namesurname;
$$;

CREATE OR REPLACE FUNCTION dbo.iFaxCnf(usrid integer, usrid2 integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.FaxCnf (sbId, usrid, usrid2)
  SELECT u.sb_ID, u.urid, iFaxCnf.usrid2 FROM dbo.Users u
  WHERE u.urid = iFaxCnf.usrid AND NOT u.silindi AND NOT EXISTS (SELECT 1 FROM dbo.FaxCnf f WHERE f.usrid = iFaxCnf.usrid);
$$;

CREATE OR REPLACE FUNCTION dbo.dFaxCnf(usrid integer, usrid2 integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.FaxCnf f WHERE f.usrid = dFaxCnf.usrid;
$$;

-- ---------------------------------------------------------------- barcode label layouts (BarkodAyarlari)
CREATE OR REPLACE FUNCTION dbo.sBarcodeCnf2(sb_id integer)
RETURNS TABLE(rid integer, recordTitle varchar, sayfa varchar, etiket varchar, isDefault boolean, isQRCode boolean) LANGUAGE sql STABLE AS $$
  SELECT c.cnfID, c.recordTitle, (c.pageSizeX || ' x ' || c.pageSizeY)::varchar, (c.pageSatir || ' x ' || c.pageSutun)::varchar, c.isDefault, c.isQRCode
  FROM dbo.BarcodeCnf c WHERE c.subeID = sBarcodeCnf2.sb_id ORDER BY c.isDefault DESC, c.recordTitle;
$$;

CREATE OR REPLACE FUNCTION dbo.sBarcodeCnf3(rid integer)
RETURNS TABLE(recordTitle varchar, pageSizeX integer, pageSizeY integer, pageSatir integer, pageSutun integer, pageLeftMargin integer,
  pageRightMargin integer, pageTopMargin integer, pageBottomMargin integer, isEtiketSizeAuto boolean, etiketSizeX integer, etiketSizeY integer,
  etiketlerArasiBoslukX integer, etiketlerArasiBoslukY integer, barcodePositionX integer, barcodePositionY integer, barcodeSizeX integer,
  barcodeSizeY integer, barcodeShowText boolean, isDefault boolean, subeID integer, isQRCode boolean) LANGUAGE sql STABLE AS $$
  SELECT c.recordTitle, c.pageSizeX, c.pageSizeY, c.pageSatir, c.pageSutun, c.pageLeftMargin, c.pageRightMargin, c.pageTopMargin,
    c.pageBottomMargin, c.isEtiketSizeAuto, c.etiketSizeX, c.etiketSizeY, c.etiketlerArasiBoslukX, c.etiketlerArasiBoslukY,
    c.barcodePositionX, c.barcodePositionY, c.barcodeSizeX, c.barcodeSizeY, c.barcodeShowText, c.isDefault, c.subeID, c.isQRCode
  FROM dbo.BarcodeCnf c WHERE c.cnfID = sBarcodeCnf3.rid;
$$;

-- Save a layout (rid -1: new): its id, -2 the title is used in the branch, -1 no such layout or branch.
CREATE OR REPLACE FUNCTION dbo.iBarcodeCnf3(rid integer, usrid integer, subeID integer, recordTitle varchar, pageSizeX integer, pageSizeY integer,
  pageSatir integer, pageSutun integer, pageLeftMargin integer, pageRightMargin integer, pageTopMargin integer, pageBottomMargin integer,
  isEtiketSizeAuto boolean, etiketSizeX integer, etiketSizeY integer, etiketlerArasiBoslukX integer, etiketlerArasiBoslukY integer,
  barcodePositionX integer, barcodePositionY integer, barcodeSizeX integer, barcodeSizeY integer, barcodeShowText boolean,
  isDefault boolean DEFAULT false, isQRCode boolean DEFAULT false) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE me integer := iBarcodeCnf3.rid; sb integer := iBarcodeCnf3.subeID;
BEGIN
  IF me <> -1 THEN SELECT c.subeID INTO sb FROM dbo.BarcodeCnf c WHERE c.cnfID = me; IF NOT FOUND THEN RETURN -1; END IF; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = sb) OR trim(coalesce(iBarcodeCnf3.recordTitle, '')) = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.BarcodeCnf c WHERE c.subeID = sb AND c.cnfID <> me AND lower(c.recordTitle) = lower(trim(iBarcodeCnf3.recordTitle))) THEN
    RETURN -2;
  END IF;
  IF iBarcodeCnf3.isDefault THEN UPDATE dbo.BarcodeCnf c SET isDefault = false WHERE c.subeID = sb AND c.cnfID <> me; END IF;
  IF me = -1 THEN
    INSERT INTO dbo.BarcodeCnf (subeID, recordTitle, UsrID) VALUES (sb, trim(iBarcodeCnf3.recordTitle), iBarcodeCnf3.usrid)
    RETURNING BarcodeCnf.cnfID INTO me;
  END IF;
  UPDATE dbo.BarcodeCnf c SET recordTitle = trim(iBarcodeCnf3.recordTitle), pageSizeX = iBarcodeCnf3.pageSizeX, pageSizeY = iBarcodeCnf3.pageSizeY,
    pageSatir = iBarcodeCnf3.pageSatir, pageSutun = iBarcodeCnf3.pageSutun, pageLeftMargin = iBarcodeCnf3.pageLeftMargin,
    pageRightMargin = iBarcodeCnf3.pageRightMargin, pageTopMargin = iBarcodeCnf3.pageTopMargin, pageBottomMargin = iBarcodeCnf3.pageBottomMargin,
    isEtiketSizeAuto = iBarcodeCnf3.isEtiketSizeAuto, etiketSizeX = iBarcodeCnf3.etiketSizeX, etiketSizeY = iBarcodeCnf3.etiketSizeY,
    etiketlerArasiBoslukX = iBarcodeCnf3.etiketlerArasiBoslukX, etiketlerArasiBoslukY = iBarcodeCnf3.etiketlerArasiBoslukY,
    barcodePositionX = iBarcodeCnf3.barcodePositionX, barcodePositionY = iBarcodeCnf3.barcodePositionY,
    barcodeSizeX = iBarcodeCnf3.barcodeSizeX, barcodeSizeY = iBarcodeCnf3.barcodeSizeY, barcodeShowText = iBarcodeCnf3.barcodeShowText,
    isDefault = coalesce(iBarcodeCnf3.isDefault, false), isQRCode = coalesce(iBarcodeCnf3.isQRCode, false), UsrID = iBarcodeCnf3.usrid
  WHERE c.cnfID = me;
  RETURN me;
END $$;

-- Delete a layout with its texts: 1 done, -2 not found.
CREATE OR REPLACE FUNCTION dbo.dBarcodeCnf2(rid integer, UsrID integer DEFAULT -1, subeID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.BarcodeCnf c WHERE c.cnfID = dBarcodeCnf2.rid) THEN RETURN -2; END IF;
  DELETE FROM dbo.BarcodeCnfTanim t WHERE t.cnfID = dBarcodeCnf2.rid;
  DELETE FROM dbo.BarcodeCnf c WHERE c.cnfID = dBarcodeCnf2.rid;
  RETURN 1;
END $$;

CREATE OR REPLACE FUNCTION dbo.sBarcodeCnfTanim2(cnfID integer)
RETURNS TABLE(ID integer, recordTitle varchar, textValue varchar, fontName varchar, fontSize integer, bold boolean, undeline boolean,
  italic boolean, positionX integer, positionY integer) LANGUAGE sql STABLE AS $$
  SELECT t.rid, t.recordTitle, t.textValue, t.fontName, t.fontSize, t.bold, t.undeline, t.italic, t.positionX, t.positionY
  FROM dbo.BarcodeCnfTanim t WHERE t.cnfID = sBarcodeCnfTanim2.cnfID ORDER BY t.positionY, t.positionX, t.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sBarcodeCnfTanim3(rid integer)
RETURNS TABLE(textValue varchar, fontName varchar, fontSize integer, bold boolean, undeline boolean, italic boolean, positionX integer,
  positionY integer, recordTitle varchar) LANGUAGE sql STABLE AS $$
  SELECT t.textValue, t.fontName, t.fontSize, t.bold, t.undeline, t.italic, t.positionX, t.positionY, t.recordTitle
  FROM dbo.BarcodeCnfTanim t WHERE t.rid = sBarcodeCnfTanim3.rid;
$$;

-- Save a label text (rid -1: new): its id, -2 the title is used on the layout, -1 no such layout or text.
CREATE OR REPLACE FUNCTION dbo.iBarcodeCnfTanim2(rid integer, cnfID integer, textValue varchar, fontName varchar, fontSize integer,
  bold boolean DEFAULT false, undeline boolean DEFAULT false, italic boolean DEFAULT false, positionX integer DEFAULT 0,
  positionY integer DEFAULT 0, recordTitle varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE me integer := iBarcodeCnfTanim2.rid; c0 integer := iBarcodeCnfTanim2.cnfID;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.BarcodeCnf c WHERE c.cnfID = c0)
     OR (me <> -1 AND NOT EXISTS (SELECT 1 FROM dbo.BarcodeCnfTanim t WHERE t.rid = me AND t.cnfID = c0)) THEN RETURN -1; END IF;
  IF trim(coalesce(iBarcodeCnfTanim2.recordTitle, '')) <> '' AND EXISTS (SELECT 1 FROM dbo.BarcodeCnfTanim t WHERE t.cnfID = c0
       AND t.rid <> me AND lower(t.recordTitle) = lower(trim(iBarcodeCnfTanim2.recordTitle))) THEN RETURN -2; END IF;
  IF me = -1 THEN
    INSERT INTO dbo.BarcodeCnfTanim (cnfID) VALUES (c0) RETURNING BarcodeCnfTanim.rid INTO me;
  END IF;
  UPDATE dbo.BarcodeCnfTanim t SET textValue = coalesce(iBarcodeCnfTanim2.textValue, ''), fontName = coalesce(nullif(iBarcodeCnfTanim2.fontName, ''), 'Arial'),
    fontSize = coalesce(iBarcodeCnfTanim2.fontSize, 8), bold = coalesce(iBarcodeCnfTanim2.bold, false),
    undeline = coalesce(iBarcodeCnfTanim2.undeline, false), italic = coalesce(iBarcodeCnfTanim2.italic, false),
    positionX = coalesce(iBarcodeCnfTanim2.positionX, 0), positionY = coalesce(iBarcodeCnfTanim2.positionY, 0),
    recordTitle = trim(coalesce(iBarcodeCnfTanim2.recordTitle, ''))
  WHERE t.rid = me;
  RETURN me;
END $$;

-- 1 deleted, 0 not found.
CREATE OR REPLACE FUNCTION dbo.dBarcodeCnfTanim2(rid integer, cnfID integer) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.BarcodeCnfTanim t WHERE t.rid = dBarcodeCnfTanim2.rid AND t.cnfID = dBarcodeCnfTanim2.cnfID;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------- file extensions (DosyaUzantilari)
CREATE OR REPLACE FUNCTION dbo.sFileExtensions()
RETURNS TABLE(FileExtension varchar, mainMemory varchar, storeUnit varchar, cpuInf varchar, networkCnf varchar, otherHardware varchar,
  SystemRecord boolean) LANGUAGE sql STABLE AS $$
  SELECT f.FileExtension, f.mainMemory, f.storeUnit, f.cpuInf, f.networkCnf, f.otherHardware, f.SystemRecord
  FROM dbo.FileExtensions f ORDER BY f.FileExtension;
$$;

CREATE OR REPLACE FUNCTION dbo.sFileExtension2(FileExtension varchar)
RETURNS TABLE(FileExtension varchar, SystemRecord boolean, mainMemory varchar, storeUnit varchar, cpuInf varchar, networkCnf varchar,
  otherHardware varchar) LANGUAGE sql STABLE AS $$
  SELECT f.FileExtension, f.SystemRecord, f.mainMemory, f.storeUnit, f.cpuInf, f.networkCnf, f.otherHardware
  FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = lower(sFileExtension2.FileExtension);
$$;

-- Save an extension (rid '': new; else the extension being edited, which may be renamed unless it is a system record):
-- 1 saved, -2 not found, -3 the name is used, -1 empty name.
CREATE OR REPLACE FUNCTION dbo.uFileExtensions(rid varchar, NFileExtension varchar, mainMemory varchar DEFAULT '', storeUnit varchar DEFAULT '',
  cpuInf varchar DEFAULT '', networkCnf varchar DEFAULT '', otherHardware varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE old varchar := coalesce(uFileExtensions.rid, ''); nw varchar := lower(trim(coalesce(uFileExtensions.NFileExtension, ''))); sys boolean;
BEGIN
  IF nw = '' THEN RETURN -1; END IF;
  IF old = '' THEN
    IF EXISTS (SELECT 1 FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = nw) THEN RETURN -3; END IF;
    INSERT INTO dbo.FileExtensions (FileExtension) VALUES (nw);
    old := nw;
  ELSE
    SELECT f.SystemRecord INTO sys FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = lower(old);
    IF NOT FOUND THEN RETURN -2; END IF;
    IF sys THEN nw := lower(old); END IF;
    IF nw <> lower(old) AND EXISTS (SELECT 1 FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = nw) THEN RETURN -3; END IF;
  END IF;
  UPDATE dbo.FileExtensions f SET FileExtension = nw, mainMemory = coalesce(uFileExtensions.mainMemory, ''),
    storeUnit = coalesce(uFileExtensions.storeUnit, ''), cpuInf = coalesce(uFileExtensions.cpuInf, ''),
    networkCnf = coalesce(uFileExtensions.networkCnf, ''), otherHardware = coalesce(uFileExtensions.otherHardware, '')
  WHERE lower(f.FileExtension) = lower(old);
  RETURN 1;
END $$;

-- 1 deleted, -2 not found, -3 a system record.
CREATE OR REPLACE FUNCTION dbo.dFileExtensions(FileExtension varchar) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE sys boolean;
BEGIN
  SELECT f.SystemRecord INTO sys FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = lower(dFileExtensions.FileExtension);
  IF NOT FOUND THEN RETURN -2; END IF;
  IF sys THEN RETURN -3; END IF;
  DELETE FROM dbo.FileExtensions f WHERE lower(f.FileExtension) = lower(dFileExtensions.FileExtension);
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- lookup rows the pages need
INSERT INTO dbo.InboxrlTypes (RuleType, ad) VALUES (1, 'Gönderen adresi içerir'), (2, 'Konu içerir'), (3, 'İleti metni içerir')
ON CONFLICT DO NOTHING;
INSERT INTO dbo.FileExtensions (FileExtension, SystemRecord) VALUES
  ('pdf', true), ('doc', true), ('docx', true), ('xls', true), ('xlsx', true), ('txt', true), ('jpg', true), ('png', true), ('tif', true)
ON CONFLICT DO NOTHING;
-- The administrator manages branch 1 (sube_ayarlari lists the branches the user manages).
INSERT INTO dbo.sbcnf (sbID, yoneticiID) SELECT 1, 1 WHERE EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = 1)
  AND EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = 1) ON CONFLICT (sbID) DO NOTHING;
