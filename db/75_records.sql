-- Records management: the file plan (Klasorler), documents linked to subjects, storage sections, disposal (tasfiye)
-- plans, their runs and approvals, and documents kept out of disposal.
-- Document types (rc_type): 0 incoming, 1 archived incoming, 2 archived outgoing, 3 outgoing.
-- Folder status: stored as recStatus 1 active, 0 closed, 3 closed for maintenance (the pickers list recStatus 1);
-- the pages show it in their own legend "0:Aktif 1:Kapalı 2:Silinmiş 3:Bakım" (dbo.klasorDurum).
SET search_path = dbo, public;

-- Columns the disposal pages need and the tables lack.
ALTER TABLE dbo.TasfiyePlanlari ADD COLUMN IF NOT EXISTS recStatus smallint NOT NULL DEFAULT 1;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS sbId integer;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS rc_type smallint NOT NULL DEFAULT 0;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS actionId smallint NOT NULL DEFAULT 0;
-- durum: 0 awaiting approval, 1 approved and scheduled for the disposal service, 2 rejected, 3 running, 4 done, 5 failed.
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS durum smallint NOT NULL DEFAULT 0;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS startTime timestamp;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS endDate timestamp;
ALTER TABLE dbo.TasfiyePlanlariProgram ADD COLUMN IF NOT EXISTS userIP varchar(40) NOT NULL DEFAULT '';

-- ---------- helpers ----------

-- Folder status as the pages' legend shows it (0 active, 1 closed, 3 maintenance); the mapping is its own inverse.
CREATE OR REPLACE FUNCTION dbo.klasorDurum(s integer) RETURNS smallint LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE s WHEN 1 THEN 0 WHEN 0 THEN 1 ELSE s END)::smallint;
$$;

CREATE OR REPLACE FUNCTION dbo.klasorAd(kid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT ('[' || k.itemcode || '] ' || k.itemval)::varchar FROM dbo.Klasorler k WHERE k.id = kid;
$$;

-- The folder and all folders below it.
CREATE OR REPLACE FUNCTION dbo.klasorAlt(kid integer) RETURNS TABLE(id integer) LANGUAGE sql STABLE AS $$
  WITH RECURSIVE d(id) AS (SELECT k.id FROM dbo.Klasorler k WHERE k.id = kid
                           UNION SELECT k.id FROM dbo.Klasorler k JOIN d ON k.parentId = d.id)
  SELECT d.id FROM d;
$$;

-- Does any document (as its subject or as an extra folder link) use the folder?
CREATE OR REPLACE FUNCTION dbo.klasorEvrakVar(kid integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT EXISTS (SELECT 1 FROM dbo.GelenEvrak e WHERE e.konuID = kid) OR EXISTS (SELECT 1 FROM dbo.a_GelenEvrak e WHERE e.konuID = kid)
      OR EXISTS (SELECT 1 FROM dbo.GidenEvrak e WHERE e.konuID = kid) OR EXISTS (SELECT 1 FROM dbo.a_GidenEvrak e WHERE e.konuID = kid)
      OR EXISTS (SELECT 1 FROM dbo.gxEvrakKlasor g WHERE g.konuID = kid);
$$;

-- Table and key column of a document type.
CREATE OR REPLACE FUNCTION dbo.gxTablo(rc integer) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE rc WHEN 0 THEN 'GelenEvrak' WHEN 1 THEN 'a_GelenEvrak' WHEN 2 THEN 'a_GidenEvrak' WHEN 3 THEN 'GidenEvrak' END)::varchar;
$$;
CREATE OR REPLACE FUNCTION dbo.gxAnahtar(rc integer) RETURNS varchar LANGUAGE sql IMMUTABLE AS $$
  SELECT (CASE WHEN rc IN (0, 1) THEN 'geEvrakID' ELSE 'giEvrakID' END)::varchar;
$$;

-- One document of any type with what the records pages show of it; kalem is its registry unit.
CREATE OR REPLACE FUNCTION dbo.kyDoc(rc integer, gid integer)
RETURNS TABLE(gxEvrakID integer, rc_type smallint, kalem integer, konuID integer, evrakturu smallint, kayitTarihi timestamp,
  kayitNo varchar, evrakTarihi timestamp, evrakNo varchar, konu varchar, ilgi varchar, yer varchar, tasfiye boolean)
LANGUAGE sql STABLE AS $$
  SELECT g.geEvrakID, 0::smallint, g.sube_ID, g.konuID, g.evrakturu, g.EvrakKayitTarihi, coalesce(g.EvrakKayitNo::varchar, ''),
         g.gEvrakTarihi, g.gEvrakNo, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.gEvrakIlgi, g.gYer, g.tasfiye
  FROM dbo.GelenEvrak g WHERE rc = 0 AND (gid IS NULL OR g.geEvrakID = gid)
  UNION ALL
  SELECT g.geEvrakID, 1::smallint, g.sube_ID, g.konuID, g.evrakturu, g.EvrakKayitTarihi, coalesce(g.EvrakKayitNo::varchar, ''),
         g.gEvrakTarihi, g.gEvrakNo, (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.gEvrakIlgi, g.gYer, g.tasfiye
  FROM dbo.a_GelenEvrak g WHERE rc = 1 AND (gid IS NULL OR g.geEvrakID = gid)
  UNION ALL
  SELECT g.giEvrakID, 2::smallint, coalesce(g.kayitbrm, g.sube_ID), g.konuID, g.evrakturu, g.EvrakKayitTarihi, coalesce(g.gEvrakNo::varchar, ''),
         g.gEvrakTarihi, coalesce(g.gEvrakNo::varchar, ''), (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.gEvrakIlgi, coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.a_Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar,
         g.tasfiye
  FROM dbo.a_GidenEvrak g WHERE rc = 2 AND (gid IS NULL OR g.giEvrakID = gid)
  UNION ALL
  SELECT g.giEvrakID, 3::smallint, coalesce(g.kayitbrm, g.sube_ID), g.konuID, g.evrakturu, g.EvrakKayitTarihi, coalesce(g.gEvrakNo::varchar, ''),
         g.gEvrakTarihi, coalesce(g.gEvrakNo::varchar, ''), (CASE WHEN g.gEvrakKonusu_Ex <> '' THEN g.gEvrakKonusu_Ex ELSE g.gEvrakKonusu END)::varchar,
         g.gEvrakIlgi, coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = g.giEvrakID), '')::varchar,
         g.tasfiye
  FROM dbo.GidenEvrak g WHERE rc = 3 AND (gid IS NULL OR g.giEvrakID = gid);
$$;

-- ---------- file plan (dolapklasor, dolapklasor_duzelt, dolapklasor_tasi, dolapklasor_rapor) ----------

-- Sections: the top folders.
CREATE OR REPLACE FUNCTION dbo.sKlasor1() RETURNS TABLE(id integer, itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT k.id, ('[' || k.itemcode || '] ' || k.itemval)::varchar FROM dbo.Klasorler k
  WHERE k.parentId IS NULL AND k.recStatus <> 2 ORDER BY k.itemcode, k.itemval;
$$;

-- Every folder below a section: id, parent, code, name, added on (date, time), status in the page legend.
CREATE OR REPLACE FUNCTION dbo.sKlasor2(prnID integer)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar, insDate timestamp, insTime varchar, durum smallint)
LANGUAGE sql STABLE AS $$
  SELECT k.id, k.parentId, k.itemcode, k.itemval, k.insDate, k.insTime, dbo.klasorDurum(k.recStatus)
  FROM dbo.Klasorler k WHERE k.id IN (SELECT a.id FROM dbo.klasorAlt(prnID) a) AND k.id <> prnID AND k.recStatus <> 2
  ORDER BY k.itemcode, k.itemval;
$$;

CREATE OR REPLACE FUNCTION dbo.rcKlasorlerKapali1() RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.Klasorler k WHERE k.recStatus = 0;
$$;
CREATE OR REPLACE FUNCTION dbo.rcKlasorlerKapali2() RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.Klasorler k WHERE k.recStatus = 3;
$$;
CREATE OR REPLACE FUNCTION dbo.sKlasorlerKapali1() RETURNS TABLE(klasor varchar) LANGUAGE sql STABLE AS $$
  SELECT (dbo.klasorAd(k.id) || coalesce(' (' || to_char(k.DisDate, 'DD.MM.YYYY') || ')', ''))::varchar
  FROM dbo.Klasorler k WHERE k.recStatus = 0 ORDER BY k.itemcode;
$$;
CREATE OR REPLACE FUNCTION dbo.sKlasorlerKapali2() RETURNS TABLE(klasor varchar) LANGUAGE sql STABLE AS $$
  SELECT (dbo.klasorAd(k.id) || coalesce(' (' || to_char(k.DisDate, 'DD.MM.YYYY') || ')', ''))::varchar
  FROM dbo.Klasorler k WHERE k.recStatus = 3 ORDER BY k.itemcode;
$$;

-- New folder (no parentId: a new section). -2: the code is already used under the same parent; else the new id.
CREATE OR REPLACE FUNCTION dbo.iKlasorler(parentId integer DEFAULT NULL, itemcode varchar DEFAULT '', itemval varchar DEFAULT '',
  ssuresi smallint DEFAULT -1, ssuresikd varchar DEFAULT '', saklamakd varchar DEFAULT '', SaklamaOrtami smallint DEFAULT 0,
  ustbilgikilitli boolean DEFAULT false, sk_idari boolean DEFAULT false, sk_mali boolean DEFAULT false, sk_hukuki boolean DEFAULT false,
  sk_tarihi boolean DEFAULT false, gecerlilikba timestamp DEFAULT NULL, gecerlilikbi timestamp DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v integer;
BEGIN
  IF iKlasorler.parentId IS NOT NULL AND NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = iKlasorler.parentId) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.parentId IS NOT DISTINCT FROM iKlasorler.parentId
             AND lower(k.itemcode) = lower(trim(iKlasorler.itemcode))) THEN RETURN -2; END IF;
  INSERT INTO dbo.Klasorler (parentId, itemcode, itemval, ssuresi, ssuresikd, saklamakd, SaklamaOrtami, ustbilgikilitli,
    sk_idari, sk_mali, sk_hukuki, sk_tarihi, gecerlilikba, gecerlilikbi)
  VALUES (iKlasorler.parentId, trim(iKlasorler.itemcode), trim(iKlasorler.itemval), iKlasorler.ssuresi, coalesce(iKlasorler.ssuresikd, ''),
    coalesce(iKlasorler.saklamakd, ''), coalesce(iKlasorler.SaklamaOrtami, 0), coalesce(iKlasorler.ustbilgikilitli, false),
    coalesce(iKlasorler.sk_idari, false), coalesce(iKlasorler.sk_mali, false), coalesce(iKlasorler.sk_hukuki, false),
    coalesce(iKlasorler.sk_tarihi, false), iKlasorler.gecerlilikba, iKlasorler.gecerlilikbi)
  RETURNING id INTO v;
  RETURN v;
END $$;

-- One folder for the edit page (status in the page legend).
CREATE OR REPLACE FUNCTION dbo.sKlasorler3(rid integer)
RETURNS TABLE(itemcode varchar, itemval varchar, ssuresi smallint, ssuresikd varchar, saklamakd varchar, recStatus smallint,
  insDate timestamp, insTime varchar, DisDate timestamp, DisTime varchar, SaklamaOrtami smallint, ustbilgikilitli boolean,
  gecerlilikba timestamp, gecerlilikbi timestamp, sk_idari boolean, sk_mali boolean, sk_hukuki boolean, sk_tarihi boolean)
  LANGUAGE sql STABLE AS $$
  SELECT k.itemcode, k.itemval, k.ssuresi, k.ssuresikd, k.saklamakd, dbo.klasorDurum(k.recStatus), k.insDate, k.insTime, k.DisDate,
         k.DisTime, k.SaklamaOrtami, k.ustbilgikilitli, k.gecerlilikba, k.gecerlilikbi, k.sk_idari, k.sk_mali, k.sk_hukuki, k.sk_tarihi
  FROM dbo.Klasorler k WHERE k.id = $1;
$$;

-- Edit a folder: 0 done; 1 the code is used by another folder under the same parent; -1 no such folder.
-- Closing stamps the closing date, opening again clears it.
CREATE OR REPLACE FUNCTION dbo.uKlasorler(id integer, itemcode varchar DEFAULT '', itemval varchar DEFAULT '', ssuresi smallint DEFAULT -1,
  ssuresikd varchar DEFAULT '', saklamakd varchar DEFAULT '', recStatus smallint DEFAULT 0, SaklamaOrtami smallint DEFAULT 0,
  ustbilgikilitli boolean DEFAULT false, usrID integer DEFAULT NULL, sk_idari boolean DEFAULT false, sk_mali boolean DEFAULT false,
  sk_hukuki boolean DEFAULT false, sk_tarihi boolean DEFAULT false, userIP varchar DEFAULT '', gecerlilikba timestamp DEFAULT NULL,
  gecerlilikbi timestamp DEFAULT NULL)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE k dbo.Klasorler; s smallint := dbo.klasorDurum(uKlasorler.recStatus);
BEGIN
  SELECT * INTO k FROM dbo.Klasorler x WHERE x.id = uKlasorler.id;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Klasorler x WHERE x.parentId IS NOT DISTINCT FROM k.parentId AND x.id <> k.id
             AND lower(x.itemcode) = lower(trim(uKlasorler.itemcode))) THEN RETURN 1; END IF;
  UPDATE dbo.Klasorler x SET itemcode = trim(uKlasorler.itemcode), itemval = trim(uKlasorler.itemval), ssuresi = uKlasorler.ssuresi,
    ssuresikd = coalesce(uKlasorler.ssuresikd, ''), saklamakd = coalesce(uKlasorler.saklamakd, ''), recStatus = s,
    SaklamaOrtami = coalesce(uKlasorler.SaklamaOrtami, 0), ustbilgikilitli = coalesce(uKlasorler.ustbilgikilitli, false),
    sk_idari = coalesce(uKlasorler.sk_idari, false), sk_mali = coalesce(uKlasorler.sk_mali, false),
    sk_hukuki = coalesce(uKlasorler.sk_hukuki, false), sk_tarihi = coalesce(uKlasorler.sk_tarihi, false),
    gecerlilikba = uKlasorler.gecerlilikba, gecerlilikbi = uKlasorler.gecerlilikbi, usrID = coalesce(uKlasorler.usrID, x.usrID),
    DisDate = CASE WHEN s = 1 THEN NULL WHEN x.recStatus = 1 OR x.DisDate IS NULL THEN now() ELSE x.DisDate END,
    DisTime = CASE WHEN s = 1 THEN NULL WHEN x.recStatus = 1 OR x.DisDate IS NULL THEN to_char(now(), 'HH24:MI:SS') ELSE x.DisTime END
  WHERE x.id = k.id;
  INSERT INTO dbo.KlasorlerHareket (sourceId, targetId, actionId, logText, usrID)
  VALUES (k.id, k.parentId, 2, left('Düzeltme [' || k.itemcode || '] ' || k.itemval || ' (' || coalesce(uKlasorler.userIP, '') || ')', 2000), uKlasorler.usrID);
  RETURN 0;
END $$;

-- Delete a folder: 0 deleted; 1 it has sub-folders, documents, disposal plans or topic rights; -1 no such folder.
CREATE OR REPLACE FUNCTION dbo.dKlasorler(id integer, usrID integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE k dbo.Klasorler;
BEGIN
  SELECT * INTO k FROM dbo.Klasorler x WHERE x.id = dKlasorler.id;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Klasorler x WHERE x.parentId = k.id) OR dbo.klasorEvrakVar(k.id)
     OR EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d WHERE d.konuID = k.id)
     OR EXISTS (SELECT 1 FROM dbo.TopicPerms t WHERE t.konuID = k.id) THEN RETURN 1; END IF;
  DELETE FROM dbo.KlasorlerFvr f WHERE f.konuID = k.id;
  DELETE FROM dbo.Klasorler x WHERE x.id = k.id;
  INSERT INTO dbo.KlasorlerHareket (sourceId, targetId, actionId, logText, usrID)
  VALUES (k.id, k.parentId, 3, left('Silme [' || k.itemcode || '] ' || k.itemval || ' (' || coalesce(dKlasorler.userIP, '') || ')', 2000), dKlasorler.usrID);
  RETURN 0;
END $$;

-- Can the folder take sub-folders moved under it? 1 yes; -5 no such folder; -2 documents are filed in it.
CREATE OR REPLACE FUNCTION dbo.cKlasorler2Klasorler(targetId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = $1) THEN -5
              WHEN dbo.klasorEvrakVar($1) THEN -2 ELSE 1 END;
$$;

-- Move a folder under another one, or make it a section when no target is given. 1 done; -5 no source; -3 no target;
-- -6 source and target are the same; -2 the target has documents; -4 the source has documents (can't be a section);
-- -1 the target lies below the source.
CREATE OR REPLACE FUNCTION dbo.uKlasorler2Klasorler(sourceId integer, actionId smallint DEFAULT 0, targetId integer DEFAULT NULL,
  urid integer DEFAULT NULL, sbId integer DEFAULT NULL, logText varchar DEFAULT '', userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE k dbo.Klasorler;
BEGIN
  SELECT * INTO k FROM dbo.Klasorler x WHERE x.id = uKlasorler2Klasorler.sourceId;
  IF NOT FOUND THEN RETURN -5; END IF;
  IF uKlasorler2Klasorler.targetId IS NULL THEN
    IF dbo.klasorEvrakVar(k.id) THEN RETURN -4; END IF;
  ELSE
    IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler x WHERE x.id = uKlasorler2Klasorler.targetId) THEN RETURN -3; END IF;
    IF uKlasorler2Klasorler.targetId = k.id THEN RETURN -6; END IF;
    IF dbo.klasorEvrakVar(uKlasorler2Klasorler.targetId) THEN RETURN -2; END IF;
    IF uKlasorler2Klasorler.targetId IN (SELECT a.id FROM dbo.klasorAlt(k.id) a) THEN RETURN -1; END IF;
  END IF;
  UPDATE dbo.Klasorler x SET parentId = uKlasorler2Klasorler.targetId WHERE x.id = k.id;
  INSERT INTO dbo.KlasorlerHareket (sourceId, targetId, actionId, logText, usrID)
  VALUES (k.id, uKlasorler2Klasorler.targetId, coalesce(uKlasorler2Klasorler.actionId, 0),
          left(coalesce(uKlasorler2Klasorler.logText, '') || ' (' || coalesce(uKlasorler2Klasorler.userIP, '') || ')', 2000),
          uKlasorler2Klasorler.urid);
  RETURN 1;
END $$;

-- The file-plan report: id, parent (-1 at the top), code, name, retention, period code, storage code, status (legend),
-- added, closed, valid from/to; filtered by the dates given in pairs, the status, and masterID1 (that folder and below).
CREATE OR REPLACE FUNCTION dbo.sKlasorler6(ibsl timestamp DEFAULT NULL, ibts timestamp DEFAULT NULL, dbsl timestamp DEFAULT NULL,
  dbts timestamp DEFAULT NULL, gbsl timestamp DEFAULT NULL, gbts timestamp DEFAULT NULL, recStatus smallint DEFAULT NULL,
  masterID1 integer DEFAULT -1)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar, ssuresi smallint, ssuresikd varchar, saklamakd varchar,
  durum smallint, insDate timestamp, DisDate timestamp, gecerlilikba timestamp, gecerlilikbi timestamp) LANGUAGE sql STABLE AS $$
  SELECT k.id, coalesce(k.parentId, -1), k.itemcode, k.itemval, k.ssuresi, k.ssuresikd, k.saklamakd, dbo.klasorDurum(k.recStatus),
         k.insDate, k.DisDate, k.gecerlilikba, k.gecerlilikbi
  FROM dbo.Klasorler k
  WHERE (coalesce($8, -1) = -1 OR k.id IN (SELECT a.id FROM dbo.klasorAlt($8) a))
    AND ($1 IS NULL OR $2 IS NULL OR k.insDate::date BETWEEN $1::date AND $2::date)
    AND ($3 IS NULL OR $4 IS NULL OR k.DisDate::date BETWEEN $3::date AND $4::date)
    AND ($5 IS NULL OR $6 IS NULL OR (k.gecerlilikba::date <= $6::date AND k.gecerlilikbi::date >= $5::date))
    AND ($7 IS NULL OR k.recStatus = dbo.klasorDurum($7))
  ORDER BY k.itemcode, k.itemval;
$$;

-- ---------- a document's subjects (Evrak2Klasor) ----------

-- The document's subject (masterRecord, can only be replaced) and its extra folders (can be removed).
CREATE OR REPLACE FUNCTION dbo.sgxEvrakKlasor(rc_type smallint, gxEvrakID integer)
RETURNS TABLE(konuID integer, masterRecord boolean, itemcode varchar, itemval varchar, ekleyen varchar, tarih varchar)
LANGUAGE sql STABLE AS $$
  SELECT k.id, true, k.itemcode, k.itemval, ''::varchar, ''::varchar
  FROM dbo.kyDoc($1, $2) d JOIN dbo.Klasorler k ON k.id = d.konuID
  UNION ALL
  SELECT * FROM (SELECT k.id, false, k.itemcode, k.itemval, dbo.usrBlg(g.usrId), to_char(g.insDate, 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.gxEvrakKlasor g JOIN dbo.Klasorler k ON k.id = g.konuID
  WHERE g.gxEvrakID = $2 AND g.rc_type = $1 ORDER BY g.insDate) x;
$$;

CREATE OR REPLACE FUNCTION dbo.sKlasor(id integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT dbo.klasorAd($1);
$$;

CREATE OR REPLACE FUNCTION dbo.igxEvrakKlasor(rc_type smallint, gxEvrakID integer, konuID integer, usrId integer DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE d record;
BEGIN
  SELECT * INTO d FROM dbo.kyDoc(igxEvrakKlasor.rc_type, igxEvrakKlasor.gxEvrakID);
  IF NOT FOUND OR d.konuID IS NOT DISTINCT FROM igxEvrakKlasor.konuID
     OR NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = igxEvrakKlasor.konuID AND k.recStatus = 1) THEN RETURN; END IF;
  INSERT INTO dbo.gxEvrakKlasor (gxEvrakID, rc_type, konuID, usrId)
  VALUES (igxEvrakKlasor.gxEvrakID, igxEvrakKlasor.rc_type, igxEvrakKlasor.konuID, igxEvrakKlasor.usrId) ON CONFLICT DO NOTHING;
  IF FOUND THEN
    PERFORM dbo.gxHrk(dbo.gxHrkTablo(igxEvrakKlasor.rc_type), 8, igxEvrakKlasor.gxEvrakID, igxEvrakKlasor.usrId,
                      'Konu eklendi: ' || dbo.klasorAd(igxEvrakKlasor.konuID), igxEvrakKlasor.userIP);
  END IF;
END $$;

CREATE OR REPLACE FUNCTION dbo.dgxEvrakKlasor(rc_type smallint, gxEvrakID integer, konuID integer, usrId integer DEFAULT NULL,
  userIP varchar DEFAULT '', gerekce varchar DEFAULT '') RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  DELETE FROM dbo.gxEvrakKlasor g WHERE g.gxEvrakID = dgxEvrakKlasor.gxEvrakID AND g.rc_type = dgxEvrakKlasor.rc_type
    AND g.konuID = dgxEvrakKlasor.konuID;
  IF FOUND THEN
    PERFORM dbo.gxHrk(dbo.gxHrkTablo(dgxEvrakKlasor.rc_type), 3, dgxEvrakKlasor.gxEvrakID, dgxEvrakKlasor.usrId,
                      'Konu çıkarıldı: ' || dbo.klasorAd(dgxEvrakKlasor.konuID) || '. Gerekçe: ' || coalesce(dgxEvrakKlasor.gerekce, ''),
                      dgxEvrakKlasor.userIP);
  END IF;
END $$;

-- Replace a subject with newkonuID: the document's own subject, or one of its extra folders.
CREATE OR REPLACE FUNCTION dbo.ugxEvrakKlasor(rc_type smallint, gxEvrakID integer, konuID integer, usrId integer DEFAULT NULL,
  userIP varchar DEFAULT '', newkonuID integer DEFAULT NULL, gerekce varchar DEFAULT '') RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE d record;
BEGIN
  SELECT * INTO d FROM dbo.kyDoc(ugxEvrakKlasor.rc_type, ugxEvrakKlasor.gxEvrakID);
  IF NOT FOUND OR ugxEvrakKlasor.newkonuID IS NULL OR ugxEvrakKlasor.newkonuID = ugxEvrakKlasor.konuID
     OR NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = ugxEvrakKlasor.newkonuID AND k.recStatus = 1) THEN RETURN; END IF;
  IF d.konuID IS NOT DISTINCT FROM ugxEvrakKlasor.konuID THEN
    EXECUTE format('UPDATE dbo.%s SET konuID = $1 WHERE %s = $2', dbo.gxTablo(ugxEvrakKlasor.rc_type), dbo.gxAnahtar(ugxEvrakKlasor.rc_type))
      USING ugxEvrakKlasor.newkonuID, ugxEvrakKlasor.gxEvrakID;
    DELETE FROM dbo.gxEvrakKlasor g WHERE g.gxEvrakID = ugxEvrakKlasor.gxEvrakID AND g.rc_type = ugxEvrakKlasor.rc_type
      AND g.konuID = ugxEvrakKlasor.newkonuID;
  ELSIF EXISTS (SELECT 1 FROM dbo.gxEvrakKlasor g WHERE g.gxEvrakID = ugxEvrakKlasor.gxEvrakID AND g.rc_type = ugxEvrakKlasor.rc_type
                AND g.konuID = ugxEvrakKlasor.konuID)
        AND d.konuID IS DISTINCT FROM ugxEvrakKlasor.newkonuID THEN
    DELETE FROM dbo.gxEvrakKlasor g WHERE g.gxEvrakID = ugxEvrakKlasor.gxEvrakID AND g.rc_type = ugxEvrakKlasor.rc_type
      AND g.konuID = ugxEvrakKlasor.newkonuID;
    UPDATE dbo.gxEvrakKlasor g SET konuID = ugxEvrakKlasor.newkonuID, usrId = ugxEvrakKlasor.usrId, gerekce = left(coalesce(ugxEvrakKlasor.gerekce, ''), 1000)
    WHERE g.gxEvrakID = ugxEvrakKlasor.gxEvrakID AND g.rc_type = ugxEvrakKlasor.rc_type AND g.konuID = ugxEvrakKlasor.konuID;
  ELSE
    RETURN;
  END IF;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(ugxEvrakKlasor.rc_type), 2, ugxEvrakKlasor.gxEvrakID, ugxEvrakKlasor.usrId,
                    'Konu değişti: ' || coalesce(dbo.klasorAd(ugxEvrakKlasor.konuID), '') || ' -> ' || dbo.klasorAd(ugxEvrakKlasor.newkonuID)
                    || '. Gerekçe: ' || coalesce(ugxEvrakKlasor.gerekce, ''), ugxEvrakKlasor.userIP);
END $$;

-- ---------- storage sections (EvrakSaklamaBolumleri, gv_ev_yd_sec, Evrak2Depo) ----------

-- Sections of every unit: id, name, parent, unit (the pages pick a unit's tree from it).
CREATE OR REPLACE FUNCTION dbo.sSaklamaBolumleri() RETURNS TABLE(bolumId integer, itemval varchar, parentId integer, kalemId integer)
LANGUAGE sql STABLE AS $$
  SELECT s.bolumId, s.itemval, s.masterId, s.kalemId FROM dbo.SaklamaBolumleri s ORDER BY s.itemval;
$$;
-- The same with the lock flag and the quota.
CREATE OR REPLACE FUNCTION dbo.sSaklamaBolumleri2()
RETURNS TABLE(bolumId integer, itemval varchar, parentId integer, kalemId integer, recordLock boolean, max_record_count integer)
LANGUAGE sql STABLE AS $$
  SELECT s.bolumId, s.itemval, s.masterId, s.kalemId, s.recordLock, s.max_record_count FROM dbo.SaklamaBolumleri s ORDER BY s.itemval;
$$;
CREATE OR REPLACE FUNCTION dbo.sSaklamaBolumleri2x()
RETURNS TABLE(bolumId integer, itemval varchar, parentId integer, kalemId integer, recordLock boolean, max_record_count integer)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sSaklamaBolumleri2();
$$;

-- New section (masterId -1: at the top of the unit). -2: the name is used beside it; else the new id.
CREATE OR REPLACE FUNCTION dbo.iSaklamaBolumleri(masterId integer, itemval varchar, kalemId integer, max_record_count integer DEFAULT -1)
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE m integer := nullif(iSaklamaBolumleri.masterId, -1); v integer;
BEGIN
  IF m IS NOT NULL AND NOT EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri s WHERE s.bolumId = m AND s.kalemId = iSaklamaBolumleri.kalemId) THEN
    RETURN -1;
  END IF;
  IF EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri s WHERE s.kalemId = iSaklamaBolumleri.kalemId AND s.masterId IS NOT DISTINCT FROM m
             AND lower(s.itemval) = lower(trim(iSaklamaBolumleri.itemval))) THEN RETURN -2; END IF;
  INSERT INTO dbo.SaklamaBolumleri (masterId, kalemId, itemval, max_record_count)
  VALUES (m, iSaklamaBolumleri.kalemId, trim(iSaklamaBolumleri.itemval), coalesce(iSaklamaBolumleri.max_record_count, -1))
  RETURNING bolumId INTO v;
  RETURN v;
END $$;

-- Rename a section, lock it against new documents, set its quota. 1 done; 2 the name is used beside it; -1 no such section.
CREATE OR REPLACE FUNCTION dbo.uSaklamaBolumleri(masterId integer, itemval varchar, recordLock boolean DEFAULT false,
  max_record_count integer DEFAULT -1) RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE s dbo.SaklamaBolumleri;
BEGIN
  SELECT * INTO s FROM dbo.SaklamaBolumleri x WHERE x.bolumId = uSaklamaBolumleri.masterId;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri x WHERE x.kalemId = s.kalemId AND x.masterId IS NOT DISTINCT FROM s.masterId
             AND x.bolumId <> s.bolumId AND lower(x.itemval) = lower(trim(uSaklamaBolumleri.itemval))) THEN RETURN 2; END IF;
  UPDATE dbo.SaklamaBolumleri x SET itemval = trim(uSaklamaBolumleri.itemval), recordLock = coalesce(uSaklamaBolumleri.recordLock, false),
    max_record_count = coalesce(uSaklamaBolumleri.max_record_count, -1)
  WHERE x.bolumId = s.bolumId;
  RETURN 1;
END $$;

-- Delete a section: 1 done; -2 it has sections below it; -3 documents are kept in it; -1 no such section of the unit.
CREATE OR REPLACE FUNCTION dbo.dSaklamaBolumleri(masterId integer, kalemId integer DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri s WHERE s.bolumId = dSaklamaBolumleri.masterId
                 AND (dSaklamaBolumleri.kalemId IS NULL OR s.kalemId = dSaklamaBolumleri.kalemId)) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.SaklamaBolumleri s WHERE s.masterId = dSaklamaBolumleri.masterId) THEN RETURN -2; END IF;
  IF EXISTS (SELECT 1 FROM dbo.gxEvrakSaklamaBolumleri g WHERE g.bolumId = dSaklamaBolumleri.masterId) THEN RETURN -3; END IF;
  DELETE FROM dbo.SaklamaBolumleri s WHERE s.bolumId = dSaklamaBolumleri.masterId;
  RETURN 1;
END $$;

-- "Section / shelf / ..." path of a section.
CREATE OR REPLACE FUNCTION dbo.saklamaYol(b integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up AS (SELECT s.bolumId, s.masterId, s.itemval, 0 AS lv FROM dbo.SaklamaBolumleri s WHERE s.bolumId = b
                        UNION ALL SELECT s.bolumId, s.masterId, s.itemval, up.lv + 1 FROM dbo.SaklamaBolumleri s JOIN up ON s.bolumId = up.masterId)
  SELECT string_agg(up.itemval, ' / ' ORDER BY up.lv DESC)::varchar FROM up;
$$;

-- A document with its storage place: number, date, subject, note, place ("#..." when none), registry unit.
CREATE OR REPLACE FUNCTION dbo.sgxEvrakBilgi3y(gxId integer, rc_type smallint)
RETURNS TABLE(evrakno varchar, evraktarihi timestamp, gEvrakKonusu_Ex varchar, aciklama varchar, sakblm varchar, sube_ID integer)
LANGUAGE sql STABLE AS $$
  SELECT d.kayitNo, d.kayitTarihi, d.konu, coalesce(g.aciklama, '')::varchar,
         coalesce(dbo.saklamaYol(g.bolumId), '#Saklama konumu belirtilmemiş')::varchar, d.kalem
  FROM dbo.kyDoc($2, $1) d
  LEFT JOIN LATERAL (SELECT x.bolumId, x.aciklama FROM dbo.gxEvrakSaklamaBolumleri x WHERE x.gxEvrakID = $1 AND x.rc_type = $2
                     ORDER BY x.insDate DESC LIMIT 1) g ON true;
$$;

-- Put a document in a section (bolumId -1: keep the place, change the note). 1 done; -2 no usable section;
-- -3 the section's quota is full; -1 no such document.
CREATE OR REPLACE FUNCTION dbo.ugxEvrakSaklamaBolumleri(rc_type smallint, gxEvrakID integer, bolumId integer DEFAULT -1,
  aciklama varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE s dbo.SaklamaBolumleri; d record;
BEGIN
  SELECT * INTO d FROM dbo.kyDoc(ugxEvrakSaklamaBolumleri.rc_type, ugxEvrakSaklamaBolumleri.gxEvrakID);
  IF NOT FOUND THEN RETURN -1; END IF;
  IF coalesce(ugxEvrakSaklamaBolumleri.bolumId, -1) = -1 THEN
    UPDATE dbo.gxEvrakSaklamaBolumleri g SET aciklama = left(coalesce(ugxEvrakSaklamaBolumleri.aciklama, ''), 1000)
    WHERE g.gxEvrakID = ugxEvrakSaklamaBolumleri.gxEvrakID AND g.rc_type = ugxEvrakSaklamaBolumleri.rc_type;
    IF FOUND THEN RETURN 1; END IF;
    RETURN -2;
  END IF;
  SELECT * INTO s FROM dbo.SaklamaBolumleri x WHERE x.bolumId = ugxEvrakSaklamaBolumleri.bolumId;
  IF NOT FOUND OR s.recordLock THEN RETURN -2; END IF;
  IF s.max_record_count > 0 AND (SELECT count(*) FROM dbo.gxEvrakSaklamaBolumleri g WHERE g.bolumId = s.bolumId
       AND NOT (g.gxEvrakID = ugxEvrakSaklamaBolumleri.gxEvrakID AND g.rc_type = ugxEvrakSaklamaBolumleri.rc_type)) >= s.max_record_count THEN
    RETURN -3;
  END IF;
  DELETE FROM dbo.gxEvrakSaklamaBolumleri g WHERE g.gxEvrakID = ugxEvrakSaklamaBolumleri.gxEvrakID AND g.rc_type = ugxEvrakSaklamaBolumleri.rc_type;
  INSERT INTO dbo.gxEvrakSaklamaBolumleri (gxEvrakID, rc_type, bolumId, aciklama)
  VALUES (ugxEvrakSaklamaBolumleri.gxEvrakID, ugxEvrakSaklamaBolumleri.rc_type, s.bolumId, left(coalesce(ugxEvrakSaklamaBolumleri.aciklama, ''), 1000));
  RETURN 1;
END $$;

CREATE OR REPLACE FUNCTION dbo.dgxEvrakSaklamaBolumleri(gxId integer, rc_type smallint) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.gxEvrakSaklamaBolumleri g WHERE g.gxEvrakID = $1 AND g.rc_type = $2;
$$;

-- ---------- disposal plans (TasfiyePlanlari, TasfiyePlanlariYeni, TasfiyePlanlariDetay, TasfiyePlanlari_Rapor) ----------

-- The user's branches, for the disposal pages (value: branch id; dbo.sUsers2Dep4 is in 31_admin_settings.sql).
CREATE OR REPLACE FUNCTION dbo.sEvrakCikisKalemi3(urid integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sUsers2Dep4($1, false);
$$;

CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlari(sbId integer)
RETURNS TABLE(tasfiyeID integer, "Tasfiye Planı" varchar, "Konu Sayısı" integer, "Durum" varchar, "Ekleyen" varchar, "Tarih" varchar)
LANGUAGE sql STABLE AS $$
  SELECT p.tasfiyeID, p.tasfiyeAciklama, (SELECT count(*)::integer FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = p.tasfiyeID),
         (CASE WHEN p.recStatus = 1 THEN 'Aktif' ELSE 'Pasif' END)::varchar, dbo.usrBlg(p.usrid), to_char(p.insDate, 'DD.MM.YYYY')::varchar
  FROM dbo.TasfiyePlanlari p WHERE p.sbId = $1 ORDER BY p.insDate DESC;
$$;

CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlari2(tasfiyeID integer) RETURNS TABLE(tasfiyeAciklama varchar, sbId integer) LANGUAGE sql STABLE AS $$
  SELECT p.tasfiyeAciklama, p.sbId FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = $1;
$$;

-- Active plans of a branch.
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlari3(sbId integer) RETURNS TABLE(tasfiyeID integer, tasfiyeAciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT p.tasfiyeID, p.tasfiyeAciklama FROM dbo.TasfiyePlanlari p WHERE p.sbId = $1 AND p.recStatus = 1 ORDER BY p.tasfiyeAciklama;
$$;

-- Save a plan (id -1: new). -2 no such plan; -3 the branch has a plan with that description; else the plan id.
CREATE OR REPLACE FUNCTION dbo.iTasfiyePlanlari(id integer, sbId integer, rcval varchar, usrid integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v integer; t varchar := left(trim(coalesce(iTasfiyePlanlari.rcval, '')), 1000);
BEGIN
  IF t = '' OR NOT EXISTS (SELECT 1 FROM dbo.dfTree x WHERE x.id = iTasfiyePlanlari.sbId) THEN RETURN -1; END IF;
  IF coalesce(iTasfiyePlanlari.id, -1) > 0 THEN
    SELECT p.tasfiyeID INTO v FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = iTasfiyePlanlari.id;
    IF NOT FOUND THEN RETURN -2; END IF;
    IF EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p, dbo.TasfiyePlanlari q WHERE q.tasfiyeID = v AND p.sbId = q.sbId
               AND p.tasfiyeID <> v AND lower(p.tasfiyeAciklama) = lower(t)) THEN RETURN -3; END IF;
    UPDATE dbo.TasfiyePlanlari p SET tasfiyeAciklama = t WHERE p.tasfiyeID = v;
    RETURN v;
  END IF;
  IF EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p WHERE p.sbId = iTasfiyePlanlari.sbId AND lower(p.tasfiyeAciklama) = lower(t)) THEN RETURN -3; END IF;
  INSERT INTO dbo.TasfiyePlanlari (sbId, tasfiyeAciklama, usrid) VALUES (iTasfiyePlanlari.sbId, t, iTasfiyePlanlari.usrid)
  RETURNING tasfiyeID INTO v;
  RETURN v;
END $$;

-- Delete a plan: 1 deleted; -4 no such plan; -3 it has subjects or runs, so it is switched active/passive instead.
CREATE OR REPLACE FUNCTION dbo.dTasfiyePlanlari(tasfiyeID integer, sbId integer DEFAULT NULL, usrid integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = dTasfiyePlanlari.tasfiyeID) THEN RETURN -4; END IF;
  IF EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = dTasfiyePlanlari.tasfiyeID)
     OR EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariProgram r WHERE r.tasfiyeID = dTasfiyePlanlari.tasfiyeID) THEN
    UPDATE dbo.TasfiyePlanlari p SET recStatus = CASE WHEN p.recStatus = 1 THEN 0 ELSE 1 END WHERE p.tasfiyeID = dTasfiyePlanlari.tasfiyeID;
    RETURN -3;
  END IF;
  DELETE FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = dTasfiyePlanlari.tasfiyeID;
  RETURN 1;
END $$;

-- The plan's subjects with their parent in the plan (-1 when the parent is not in it).
CREATE OR REPLACE FUNCTION dbo.tsfKonular(tid integer)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar, insDate timestamp, insTime varchar, durum smallint)
LANGUAGE sql STABLE AS $$
  WITH RECURSIVE pl AS (SELECT d.konuID FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = tid),
  up AS (SELECT k.id AS kid, k.parentId AS anc, 1 AS lv FROM dbo.Klasorler k JOIN pl ON pl.konuID = k.id
         UNION ALL SELECT up.kid, k.parentId, up.lv + 1 FROM up JOIN dbo.Klasorler k ON k.id = up.anc WHERE up.anc IS NOT NULL AND up.lv < 50)
  SELECT k.id, coalesce((SELECT up.anc FROM up WHERE up.kid = k.id AND up.anc IN (SELECT konuID FROM pl) ORDER BY up.lv LIMIT 1), -1),
         k.itemcode, k.itemval, k.insDate, k.insTime, dbo.klasorDurum(k.recStatus)
  FROM dbo.Klasorler k JOIN pl ON pl.konuID = k.id ORDER BY k.itemcode, k.itemval;
$$;

-- Sections that hold subjects of the plan.
CREATE OR REPLACE FUNCTION dbo.sKlasor1_Tasfiye(sbId integer, tasfiyeID integer) RETURNS TABLE(id integer, itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT k.id, ('[' || k.itemcode || '] ' || k.itemval)::varchar FROM dbo.Klasorler k
  WHERE k.parentId IS NULL AND EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d JOIN dbo.klasorAlt(k.id) a ON a.id = d.konuID
                                       WHERE d.tasfiyeID = $2)
  ORDER BY k.itemcode, k.itemval;
$$;

-- The plan's subjects below a section, hung on the nearest subject of the plan above them, else on the section.
CREATE OR REPLACE FUNCTION dbo.sKlasor2_Tasfiye(sbId integer, tasfiyeID integer, prnID integer)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar, insDate timestamp, insTime varchar, durum smallint)
LANGUAGE sql STABLE AS $$
  SELECT t.id, CASE WHEN t.parentId = -1 THEN $3 ELSE t.parentId END, t.itemcode, t.itemval, t.insDate, t.insTime, t.durum
  FROM dbo.tsfKonular($2) t WHERE t.id <> $3 AND t.id IN (SELECT a.id FROM dbo.klasorAlt($3) a);
$$;

-- Retention of a subject in the plan (no row: not in the plan).
CREATE OR REPLACE FUNCTION dbo.cTasfiyePlanlariDetay(tasfiyeID integer, id integer)
RETURNS TABLE(ssuresi smallint, ssuresikd varchar, saklamakd varchar, ustbilgikilitli boolean) LANGUAGE sql STABLE AS $$
  SELECT d.ssuresi, d.ssuresikd, d.saklamakd, d.ustbilgikilitli FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = $1 AND d.konuID = $2;
$$;

-- Add a subject with the subjects below it to a plan, with their retention. 1 added; 2 all were in it; -2 no such subject;
-- -1 no such plan.
CREATE OR REPLACE FUNCTION dbo.iTasfiyePlanlariDetay(sbId integer, tasfiyeID integer, sourceId integer, usrid integer DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = iTasfiyePlanlariDetay.tasfiyeID) THEN RETURN -1; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = iTasfiyePlanlariDetay.sourceId) THEN RETURN -2; END IF;
  INSERT INTO dbo.TasfiyePlanlariDetay (tasfiyeID, konuID, ssuresi, ssuresikd, saklamakd, ustbilgikilitli)
  SELECT iTasfiyePlanlariDetay.tasfiyeID, k.id, k.ssuresi, k.ssuresikd, k.saklamakd, k.ustbilgikilitli
  FROM dbo.Klasorler k WHERE k.id IN (SELECT a.id FROM dbo.klasorAlt(iTasfiyePlanlariDetay.sourceId) a) AND k.recStatus <> 2
    AND NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = iTasfiyePlanlariDetay.tasfiyeID AND d.konuID = k.id);
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN CASE WHEN n = 0 THEN 2 ELSE 1 END;
END $$;

-- Add one subject to a plan. 1 added; 2 it was in it; -3 no such subject; -1 no such plan.
CREATE OR REPLACE FUNCTION dbo.iTasfiyePlanlariDetay2(sbId integer, tasfiyeID integer, sourceId integer, usrid integer DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = iTasfiyePlanlariDetay2.tasfiyeID) THEN RETURN -1; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Klasorler k WHERE k.id = iTasfiyePlanlariDetay2.sourceId) THEN RETURN -3; END IF;
  IF EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = iTasfiyePlanlariDetay2.tasfiyeID
             AND d.konuID = iTasfiyePlanlariDetay2.sourceId) THEN RETURN 2; END IF;
  INSERT INTO dbo.TasfiyePlanlariDetay (tasfiyeID, konuID, ssuresi, ssuresikd, saklamakd, ustbilgikilitli)
  SELECT iTasfiyePlanlariDetay2.tasfiyeID, k.id, k.ssuresi, k.ssuresikd, k.saklamakd, k.ustbilgikilitli
  FROM dbo.Klasorler k WHERE k.id = iTasfiyePlanlariDetay2.sourceId;
  RETURN 1;
END $$;

-- Take a subject, and the plan's subjects below it, out of the plan.
CREATE OR REPLACE FUNCTION dbo.dTasfiyePlanlariDetay(sbId integer, tasfiyeID integer, sourceId integer, usrid integer DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = dTasfiyePlanlariDetay.tasfiyeID
                 AND d.konuID = dTasfiyePlanlariDetay.sourceId) THEN RETURN -1; END IF;
  DELETE FROM dbo.TasfiyePlanlariDetay d WHERE d.tasfiyeID = dTasfiyePlanlariDetay.tasfiyeID
    AND d.konuID IN (SELECT a.id FROM dbo.klasorAlt(dTasfiyePlanlariDetay.sourceId) a);
  RETURN 1;
END $$;

-- Change the retention of a subject in the plan (not when its values are locked).
CREATE OR REPLACE FUNCTION dbo.uTasfiyePlanlariDetay(tasfiyeID integer, id integer, ssuresi smallint, ssuresikd varchar DEFAULT '',
  saklamakd varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.TasfiyePlanlariDetay d SET ssuresi = $3, ssuresikd = coalesce($4, ''), saklamakd = coalesce($5, '')
  WHERE d.tasfiyeID = $1 AND d.konuID = $2 AND NOT d.ustbilgikilitli;
$$;

-- The plan report: the plan's subjects with their parent in the plan (-1 at the top).
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariDetay(tasfiyeID integer)
RETURNS TABLE(id integer, parentId integer, itemcode varchar, itemval varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.parentId, t.itemcode, t.itemval FROM dbo.tsfKonular($1) t;
$$;

-- ---------- disposal runs (TasfiyeIslemleri, TasfiyeIslemleriOnay, TasfiyeIslemleriRapor, servis_hareketleri_tasfiye) ----------

CREATE OR REPLACE FUNCTION dbo.sTasfiyeAksiyonlar() RETURNS TABLE(actionId smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT a.actionId, a.ad FROM dbo.TasfiyeAksiyonlar a ORDER BY a.actionId;
$$;

-- Documents of a branch and type that a plan disposes of: filed under a subject of the plan whose retention (years; -1 for
-- ever) has passed since registration, not yet disposed and not kept out of disposal.
CREATE OR REPLACE FUNCTION dbo.tsfEvraklar(tid integer, sb integer, rc integer)
RETURNS TABLE(gxEvrakID integer, evtr varchar, kayitTarihi timestamp, kayitNo varchar, evrakTarihi timestamp, evrakNo varchar,
  konu varchar, ilgi varchar, yer varchar) LANGUAGE sql STABLE AS $$
  SELECT d.gxEvrakID, coalesce(t.ad, d.evrakturu::varchar)::varchar, d.kayitTarihi, d.kayitNo, d.evrakTarihi, d.evrakNo, d.konu, d.ilgi, d.yer
  FROM dbo.kyDoc(rc, NULL) d
  JOIN dbo.TasfiyePlanlariDetay p ON p.tasfiyeID = tid AND p.konuID = d.konuID AND p.ssuresi >= 0
  LEFT JOIN dbo.EvrakTurleri t ON t.evrakturu = d.evrakturu
  WHERE NOT d.tasfiye AND dbo.dfTreeRoot(d.kalem) = sb
    AND d.kayitTarihi + make_interval(years => p.ssuresi) <= now()
    AND NOT EXISTS (SELECT 1 FROM dbo.TasfiyeDisiEvraklar x WHERE x.gxEvrakID = d.gxEvrakID AND x.rc_type = rc)
  ORDER BY d.kayitTarihi, d.gxEvrakID;
$$;

-- Preview of a run: document type, number of documents.
CREATE OR REPLACE FUNCTION dbo.sTasfiyeList1(tasfiyeID integer, sbId integer, usrid integer DEFAULT NULL, userIP varchar DEFAULT '',
  rc_type smallint DEFAULT 0) RETURNS TABLE(evtr varchar, ercx integer) LANGUAGE sql STABLE AS $$
  SELECT e.evtr, count(*)::integer FROM dbo.tsfEvraklar($1, $2, $5) e GROUP BY e.evtr ORDER BY e.evtr;
$$;

-- The run's document list for the report (six columns: type, registered on, number, then date, number and subject of an
-- incoming document, or subject, reference and destinations of an outgoing one).
CREATE OR REPLACE FUNCTION dbo.sTasfiyeList2(tasfiyeID integer, sbId integer, usrid integer DEFAULT NULL, userIP varchar DEFAULT '',
  rc_type smallint DEFAULT 0)
RETURNS TABLE(evtr varchar, kayitTarihi varchar, kayitNo varchar, c4 varchar, c5 varchar, c6 varchar) LANGUAGE sql STABLE AS $$
  SELECT e.evtr, to_char(e.kayitTarihi, 'DD.MM.YYYY')::varchar, e.kayitNo,
         (CASE WHEN $5 = 0 THEN coalesce(to_char(e.evrakTarihi, 'DD.MM.YYYY'), '') ELSE e.konu END)::varchar,
         (CASE WHEN $5 = 0 THEN e.evrakNo ELSE e.ilgi END)::varchar,
         (CASE WHEN $5 = 0 THEN e.konu ELSE e.yer END)::varchar
  FROM dbo.tsfEvraklar($1, $2, $5) e;
$$;

-- Start a run. -2 no active plan; -3 no such action; -4 no such approver; -5 bad type; -6 an unfinished run of the plan
-- for the type exists; else the run id. An approver other than the user gets it to approve; the user's own approval
-- schedules it for the disposal service at once (after the minutes given).
CREATE OR REPLACE FUNCTION dbo.iTasfiyePlanlariProgram(tasfiyeID integer, sbId integer, usrid integer, userIP varchar DEFAULT '',
  rc_type smallint DEFAULT 0, actionId smallint DEFAULT 0, recordExplain varchar DEFAULT '', afterXMinutes smallint DEFAULT 0,
  ReportFileName varchar DEFAULT '', onayciId integer DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v integer; self boolean := iTasfiyePlanlariProgram.onayciId = iTasfiyePlanlariProgram.usrid;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyePlanlari p WHERE p.tasfiyeID = iTasfiyePlanlariProgram.tasfiyeID AND p.recStatus = 1) THEN RETURN -2; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.TasfiyeAksiyonlar a WHERE a.actionId = iTasfiyePlanlariProgram.actionId) THEN RETURN -3; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iTasfiyePlanlariProgram.onayciId AND u.useron AND NOT u.silindi)
     OR NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iTasfiyePlanlariProgram.usrid) THEN RETURN -4; END IF;
  IF iTasfiyePlanlariProgram.rc_type NOT IN (0, 1, 2, 3) THEN RETURN -5; END IF;
  IF EXISTS (SELECT 1 FROM dbo.TasfiyePlanlariProgram r WHERE r.tasfiyeID = iTasfiyePlanlariProgram.tasfiyeID
             AND r.rc_type = iTasfiyePlanlariProgram.rc_type AND r.durum IN (0, 1, 3)) THEN RETURN -6; END IF;
  INSERT INTO dbo.TasfiyePlanlariProgram (tasfiyeID, sbId, rc_type, actionId, afterXMinutes, onayciId, ReportFileName, recordExplain,
    recOk, durum, startTime, usrid, userIP)
  VALUES (iTasfiyePlanlariProgram.tasfiyeID, iTasfiyePlanlariProgram.sbId, iTasfiyePlanlariProgram.rc_type, iTasfiyePlanlariProgram.actionId,
    coalesce(iTasfiyePlanlariProgram.afterXMinutes, 0), iTasfiyePlanlariProgram.onayciId, left(coalesce(iTasfiyePlanlariProgram.ReportFileName, ''), 250),
    left(coalesce(iTasfiyePlanlariProgram.recordExplain, ''), 1000), self, CASE WHEN self THEN 1 ELSE 0 END,
    CASE WHEN self THEN now() + make_interval(mins => coalesce(iTasfiyePlanlariProgram.afterXMinutes, 0)) END,
    iTasfiyePlanlariProgram.usrid, left(coalesce(iTasfiyePlanlariProgram.userIP, ''), 40))
  RETURNING programId INTO v;
  IF self THEN
    INSERT INTO dbo.TasfiyePlanlariProgramOnay (programId, usrid, recOk, recordExplain)
    VALUES (v, iTasfiyePlanlariProgram.usrid, true, left(coalesce(iTasfiyePlanlariProgram.recordExplain, ''), 1000));
  END IF;
  RETURN v;
END $$;

-- Runs waiting for the user's approval.
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariProgramOnay(usrid integer) RETURNS TABLE(programId integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT r.programId, (p.tasfiyeAciklama || ' - ' || CASE r.rc_type WHEN 0 THEN 'Gelen' WHEN 1 THEN 'Arşiv Gelen' WHEN 2 THEN 'Arşiv Giden' ELSE 'Giden' END
         || ' - ' || coalesce(a.ad, '') || ' (' || dbo.usrBlg(r.usrid) || ', ' || to_char(r.insDate, 'DD.MM.YYYY HH24:MI') || ')')::varchar
  FROM dbo.TasfiyePlanlariProgram r JOIN dbo.TasfiyePlanlari p ON p.tasfiyeID = r.tasfiyeID
  LEFT JOIN dbo.TasfiyeAksiyonlar a ON a.actionId = r.actionId
  WHERE r.durum = 0 AND r.onayciId = $1 ORDER BY r.insDate;
$$;

-- The approvals of a run.
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariProgramOnay2(ProgramId integer)
RETURNS TABLE("Kullanıcı" varchar, "Karar" varchar, "Açıklama" varchar, "Tarih" varchar) LANGUAGE sql STABLE AS $$
  SELECT dbo.usrBlg(o.usrid), (CASE WHEN o.recOk THEN 'Onaylandı' ELSE 'Reddedildi' END)::varchar, o.recordExplain,
         to_char(o.insDate, 'DD.MM.YYYY HH24:MI')::varchar
  FROM dbo.TasfiyePlanlariProgramOnay o WHERE o.programId = $1 ORDER BY o.insDate, o.rid;
$$;

-- Branch, plan and type of a run.
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariProgram5(programId integer) RETURNS TABLE(sbId integer, tasfiyeID integer, rc_type smallint)
LANGUAGE sql STABLE AS $$
  SELECT coalesce(r.sbId, p.sbId), r.tasfiyeID, r.rc_type FROM dbo.TasfiyePlanlariProgram r JOIN dbo.TasfiyePlanlari p ON p.tasfiyeID = r.tasfiyeID
  WHERE r.programId = $1;
$$;

-- The approver's decision on a run waiting for him: rejected, approved and scheduled (next approver himself), or
-- approved and passed on to the next approver.
CREATE OR REPLACE FUNCTION dbo.iTasfiyePlanlariProgramOnay(programId integer, usrid integer, usrid2 integer DEFAULT NULL, userIP varchar DEFAULT '',
  recordExplain varchar DEFAULT '', recOk boolean DEFAULT false) RETURNS void LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r dbo.TasfiyePlanlariProgram;
BEGIN
  SELECT * INTO r FROM dbo.TasfiyePlanlariProgram x WHERE x.programId = iTasfiyePlanlariProgramOnay.programId
    AND x.durum = 0 AND x.onayciId = iTasfiyePlanlariProgramOnay.usrid;
  IF NOT FOUND THEN RETURN; END IF;
  INSERT INTO dbo.TasfiyePlanlariProgramOnay (programId, usrid, recOk, recordExplain)
  VALUES (r.programId, iTasfiyePlanlariProgramOnay.usrid, coalesce(iTasfiyePlanlariProgramOnay.recOk, false),
          left(coalesce(iTasfiyePlanlariProgramOnay.recordExplain, ''), 1000));
  IF NOT coalesce(iTasfiyePlanlariProgramOnay.recOk, false) THEN
    UPDATE dbo.TasfiyePlanlariProgram x SET durum = 2, recOk = false, endDate = now() WHERE x.programId = r.programId;
  ELSIF iTasfiyePlanlariProgramOnay.usrid2 IS NULL OR iTasfiyePlanlariProgramOnay.usrid2 = iTasfiyePlanlariProgramOnay.usrid THEN
    UPDATE dbo.TasfiyePlanlariProgram x SET durum = 1, recOk = true, startTime = now() + make_interval(mins => x.afterXMinutes)
    WHERE x.programId = r.programId;
  ELSE
    UPDATE dbo.TasfiyePlanlariProgram x SET onayciId = iTasfiyePlanlariProgramOnay.usrid2 WHERE x.programId = r.programId;
  END IF;
END $$;

-- The disposal service's run log.
CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariProgram3()
RETURNS TABLE(recid integer, "Tasfiye Planı" varchar, "Şube" varchar, "Evrak Türü" varchar, "Aksiyon" varchar, "Açıklama" varchar,
  "Başlatan" varchar, "Onaycı" varchar, "Durum" varchar, "Başlama" varchar, "Bitiş" varchar, ReportFileName varchar)
LANGUAGE sql STABLE AS $$
  SELECT r.programId, p.tasfiyeAciklama, dbo.brmAd(coalesce(r.sbId, p.sbId)),
         (CASE r.rc_type WHEN 0 THEN 'Gelen' WHEN 1 THEN 'Arşiv Gelen' WHEN 2 THEN 'Arşiv Giden' ELSE 'Giden' END)::varchar,
         coalesce(a.ad, '')::varchar, r.recordExplain, dbo.usrBlg(r.usrid), dbo.usrBlg(r.onayciId),
         (CASE r.durum WHEN 0 THEN 'Onay bekliyor' WHEN 1 THEN 'Programlandı' WHEN 2 THEN 'Reddedildi' WHEN 3 THEN 'Çalışıyor'
                       WHEN 4 THEN 'Tamamlandı' ELSE 'Hatalı' END)::varchar,
         coalesce(to_char(r.startTime, 'DD.MM.YYYY HH24:MI'), '')::varchar, coalesce(to_char(r.endDate, 'DD.MM.YYYY HH24:MI'), '')::varchar,
         r.ReportFileName
  FROM dbo.TasfiyePlanlariProgram r JOIN dbo.TasfiyePlanlari p ON p.tasfiyeID = r.tasfiyeID
  LEFT JOIN dbo.TasfiyeAksiyonlar a ON a.actionId = r.actionId
  ORDER BY r.insDate DESC LIMIT 200;
$$;

CREATE OR REPLACE FUNCTION dbo.sTasfiyePlanlariProgram4(recid integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT r.ReportFileName FROM dbo.TasfiyePlanlariProgram r WHERE r.programId = $1;
$$;

-- ---------- documents kept out of disposal (gxTasfiyeAyar, TasfiyeDisiEvraklar) ----------

-- "recid;note" when the document is kept out, "0" when not, NULL when there is no such document.
CREATE OR REPLACE FUNCTION dbo.cTasfiyeDisiEvraklar(gxEvrakID integer, rc_type smallint) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM dbo.kyDoc($2, $1)) THEN NULL
              ELSE coalesce((SELECT x.recid || ';' || x.recordExplain FROM dbo.TasfiyeDisiEvraklar x
                             WHERE x.gxEvrakID = $1 AND x.rc_type = $2 ORDER BY x.recid LIMIT 1), '0') END::varchar;
$$;

-- Keep a document out of disposal: the new record id; -2 it is already kept out; -1 no such document.
CREATE OR REPLACE FUNCTION dbo.iTasfiyeDisiEvraklar(rc_type smallint, gxEvrakID integer, usrid integer DEFAULT NULL, RecExplain varchar DEFAULT '',
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.kyDoc(iTasfiyeDisiEvraklar.rc_type, iTasfiyeDisiEvraklar.gxEvrakID)) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.TasfiyeDisiEvraklar x WHERE x.gxEvrakID = iTasfiyeDisiEvraklar.gxEvrakID AND x.rc_type = iTasfiyeDisiEvraklar.rc_type) THEN
    RETURN -2;
  END IF;
  INSERT INTO dbo.TasfiyeDisiEvraklar (gxEvrakID, rc_type, usrid, recordExplain)
  VALUES (iTasfiyeDisiEvraklar.gxEvrakID, iTasfiyeDisiEvraklar.rc_type, iTasfiyeDisiEvraklar.usrid, left(coalesce(iTasfiyeDisiEvraklar.RecExplain, ''), 1000))
  RETURNING recid INTO v;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(iTasfiyeDisiEvraklar.rc_type), 2, iTasfiyeDisiEvraklar.gxEvrakID, iTasfiyeDisiEvraklar.usrid,
                    'Tasfiye dışı bırakıldı: ' || coalesce(iTasfiyeDisiEvraklar.RecExplain, ''), iTasfiyeDisiEvraklar.userIP);
  RETURN v;
END $$;

-- Change the note: 1 done; -2 the document is not kept out.
CREATE OR REPLACE FUNCTION dbo.uTasfiyeDisiEvraklar(gxEvrakID integer, rc_type smallint, RecExplain varchar DEFAULT '', usrid integer DEFAULT NULL,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  UPDATE dbo.TasfiyeDisiEvraklar x SET recordExplain = left(coalesce(uTasfiyeDisiEvraklar.RecExplain, ''), 1000)
  WHERE x.gxEvrakID = uTasfiyeDisiEvraklar.gxEvrakID AND x.rc_type = uTasfiyeDisiEvraklar.rc_type;
  IF NOT FOUND THEN RETURN -2; END IF;
  RETURN 1;
END $$;

-- Take a document back into disposal: 1 done; 0 it was not kept out.
CREATE OR REPLACE FUNCTION dbo.dTasfiyeDisiEvraklar(rc_type smallint, gxEvrakID integer, usrid integer DEFAULT NULL, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  DELETE FROM dbo.TasfiyeDisiEvraklar x WHERE x.gxEvrakID = dTasfiyeDisiEvraklar.gxEvrakID AND x.rc_type = dTasfiyeDisiEvraklar.rc_type;
  IF NOT FOUND THEN RETURN 0; END IF;
  PERFORM dbo.gxHrk(dbo.gxHrkTablo(dTasfiyeDisiEvraklar.rc_type), 2, dTasfiyeDisiEvraklar.gxEvrakID, dTasfiyeDisiEvraklar.usrid,
                    'Tasfiye dışı listesinden çıkarıldı', dTasfiyeDisiEvraklar.userIP);
  RETURN 1;
END $$;

-- Kept-out documents of a type and registry unit: record id, document id, registered on, subject, note, place.
CREATE OR REPLACE FUNCTION dbo.tsfDisi(rc integer, kalemId integer)
RETURNS TABLE(recid integer, gxEvrakID integer, kayitTarihi timestamp, konu varchar, aciklama varchar, yer varchar, ilgi varchar)
LANGUAGE sql STABLE AS $$
  SELECT x.recid, x.gxEvrakID, d.kayitTarihi, d.konu, x.recordExplain, d.yer, d.ilgi
  FROM dbo.TasfiyeDisiEvraklar x JOIN dbo.kyDoc(rc, NULL) d ON d.gxEvrakID = x.gxEvrakID
  WHERE x.rc_type = rc AND (kalemId IS NULL OR d.kalem = kalemId)
  ORDER BY x.insDate DESC, x.recid DESC;
$$;

CREATE OR REPLACE FUNCTION dbo.rcTasfiyeDisiEvraklar(rc_type smallint, kalemId integer DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.tsfDisi($1, $2);
$$;

-- One page (20 rows from srec) of the list.
CREATE OR REPLACE FUNCTION dbo.sTasfiyeDisiEvraklar(rc_type smallint, kalemId integer DEFAULT NULL, srec integer DEFAULT 0)
RETURNS TABLE(recid integer, gxEvrakID integer, kayitTarihi timestamp, konu varchar, aciklama varchar, yer varchar) LANGUAGE sql STABLE AS $$
  SELECT t.recid, t.gxEvrakID, t.kayitTarihi, t.konu, t.aciklama, t.yer FROM dbo.tsfDisi($1, $2) t OFFSET greatest(coalesce($3, 0), 0) LIMIT 20;
$$;

-- The whole list for the report: registered on, note, subject, reference.
CREATE OR REPLACE FUNCTION dbo.sTasfiyeDisiEvraklar2(rc_type smallint, kalemId integer DEFAULT NULL)
RETURNS TABLE(kayitTarihi varchar, aciklama varchar, konu varchar, ilgi varchar) LANGUAGE sql STABLE AS $$
  SELECT to_char(t.kayitTarihi, 'DD.MM.YYYY')::varchar, t.aciklama, t.konu, t.ilgi FROM dbo.tsfDisi($1, $2) t;
$$;

-- Document types of the list, with how many of the unit's documents are kept out.
CREATE OR REPLACE FUNCTION dbo.sTasfiyeDisiEvraklarDrp(kalemId integer) RETURNS TABLE(rc_type smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT v.rc::smallint, (v.ad || ' (' || dbo.rcTasfiyeDisiEvraklar(v.rc::smallint, $1) || ')')::varchar
  FROM (VALUES (0, 'Gelen Evrak'), (3, 'Giden Evrak')) v(rc, ad) ORDER BY v.rc;
$$;

-- ---------- lookup rows ----------
-- A file plan to start with: one section and one subject, so documents can be registered before the plan is made.
INSERT INTO dbo.Klasorler (itemcode, itemval, ssuresi, ssuresikd, saklamakd)
SELECT '010', 'Genel Yazışmalar', 5, 'YIL', 'İ' WHERE NOT EXISTS (SELECT 1 FROM dbo.Klasorler WHERE parentId IS NULL);
INSERT INTO dbo.Klasorler (parentId, itemcode, itemval, ssuresi, ssuresikd, saklamakd)
SELECT k.id, k.itemcode || '.01', 'Genel Konular', 5, 'YIL', 'İ' FROM dbo.Klasorler k
WHERE k.parentId IS NULL AND NOT EXISTS (SELECT 1 FROM dbo.Klasorler WHERE parentId IS NOT NULL)
ORDER BY k.id LIMIT 1;

INSERT INTO dbo.TasfiyeAksiyonlar (actionId, ad) VALUES
  (1, 'Tasfiye edildi olarak işaretle'), (2, 'Arşive aktar'), (3, 'İmha et (sil)')
ON CONFLICT DO NOTHING;
