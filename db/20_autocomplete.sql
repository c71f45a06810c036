-- Procedures called from AutoComplete.asmx (002_ashxFiles/src/AutoComplete.cs): the pickers (units, users,
-- external units, destination groups, file plan), the letter helpers, personal templates, pins, the
-- follow-up panel and barcodes. Some are also called from pages; their parameters cover every caller.
-- Picker ids: a unit/branch is its dfTree id, an external unit is sent as its negative id (the outgoing
-- letter stores a negative destination id as an external one), a free-text sender/destination as NULL.
SET search_path = dbo, public;

-- ---------- users and units ----------

-- The user's institution, branch and whether he belongs to the main registry unit (anakalem).
CREATE OR REPLACE FUNCTION dbo.sUsers8(urid integer)
RETURNS TABLE(kurum_ID integer, sb_ID integer, auye boolean) LANGUAGE sql STABLE AS $$
  SELECT u.kurum_ID, u.sb_ID,
         EXISTS (SELECT 1 FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id
                 WHERE d.u_rid = u.urid AND t.anakalem)
  FROM dbo.Users u WHERE u.urid = sUsers8.urid;
$$;

-- One user row of the user pickers: id, name, title, gsm, branch, on leave, units, e-mail.
CREATE OR REPLACE FUNCTION dbo.usrPickRows(kurumid integer, sbid integer, unitid integer, nssnm varchar)
RETURNS TABLE(urid varchar, namesurname varchar, title varchar, gsm varchar, sube varchar, izinli boolean, birimler varchar, mail varchar)
LANGUAGE sql STABLE AS $$
  SELECT u.urid::varchar, u.namesurname, u.title, u.gsm, coalesce(s.name, ''), u.izinliyim,
         coalesce((SELECT string_agg(t.name, ', ' ORDER BY t.name) FROM dbo.Users2Department d
                   JOIN dbo.dfTree t ON t.id = d.department_id WHERE d.u_rid = u.urid), '')::varchar,
         u.mail
  FROM dbo.Users u LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE u.useron AND u.kurum_ID = kurumid
    AND (sbid IS NULL OR u.sb_ID = sbid
         OR (unitid IS NOT NULL AND EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u.urid AND d.department_id = unitid)))
    AND (unitid IS NULL OR sbid IS NOT NULL OR EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u.urid AND d.department_id = unitid))
    AND u.namesurname ILIKE coalesce(nssnm, '%')
  ORDER BY u.namesurname;
$$;

-- listType1 1: every user of Id1's branch, 3: those whose name matches, 2: users of branch/unit Id1.
CREATE OR REPLACE FUNCTION dbo.sUsers6(KurumID integer, Id1 integer, nssnm varchar DEFAULT '%', listType1 integer DEFAULT 1, usrid integer DEFAULT NULL)
RETURNS TABLE(urid varchar, namesurname varchar, title varchar, gsm varchar, sube varchar, izinli boolean, birimler varchar, mail varchar)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.usrPickRows(sUsers6.KurumID,
    CASE WHEN sUsers6.listType1 = 2 THEN sUsers6.Id1 ELSE (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = sUsers6.Id1) END,
    CASE WHEN sUsers6.listType1 = 2 THEN sUsers6.Id1 END,
    CASE WHEN sUsers6.listType1 = 3 THEN sUsers6.nssnm ELSE '%' END);
$$;

-- Users of the institution whose name matches (rcid: only that branch).
CREATE OR REPLACE FUNCTION dbo.sUsers7(KurumID integer, nssnm varchar DEFAULT '%', rcid integer DEFAULT NULL)
RETURNS TABLE(urid varchar, namesurname varchar, title varchar, gsm varchar, sube varchar, izinli boolean, birimler varchar, mail varchar)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.usrPickRows(sUsers7.KurumID, sUsers7.rcid, NULL, sUsers7.nssnm);
$$;

-- Every user of branch rcid.
CREATE OR REPLACE FUNCTION dbo.sUsers7y(KurumID integer, rcid integer, nssnm varchar DEFAULT '%')
RETURNS TABLE(urid varchar, namesurname varchar, title varchar, gsm varchar, sube varchar, izinli boolean, birimler varchar, mail varchar)
LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.usrPickRows(sUsers7y.KurumID, sUsers7y.rcid, NULL, '%');
$$;

-- Short user rows (id, name, "title - branch") of branch rcid / of the institution.
CREATE OR REPLACE FUNCTION dbo.sUsers6x(KurumID integer, rcid integer, nssnm varchar DEFAULT '%')
RETURNS TABLE(urid varchar, namesurname varchar, info varchar) LANGUAGE sql STABLE AS $$
  SELECT r.urid, r.namesurname, (r.title || ' - ' || r.sube)::varchar
  FROM dbo.usrPickRows(sUsers6x.KurumID, sUsers6x.rcid, NULL, sUsers6x.nssnm) r;
$$;

CREATE OR REPLACE FUNCTION dbo.sUsers7x(KurumID integer, nssnm varchar DEFAULT '%')
RETURNS TABLE(urid varchar, namesurname varchar, info varchar) LANGUAGE sql STABLE AS $$
  SELECT r.urid, r.namesurname, (r.title || ' - ' || r.sube)::varchar
  FROM dbo.usrPickRows(sUsers7x.KurumID, NULL, NULL, sUsers7x.nssnm) r;
$$;

-- "Name, title" of a user name (chkUx).
CREATE OR REPLACE FUNCTION dbo.sUserNameSurnameTitle(unm varchar) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT left(u.namesurname || CASE WHEN u.title <> '' THEN ', ' || u.title ELSE '' END, 101)::varchar
  FROM dbo.Users u WHERE lower(u.username) = lower(trim(unm));
$$;

-- Branches (dfTree roots): all (usrId -1) or the user's own branch.
CREATE OR REPLACE FUNCTION dbo.sdfTree2(usrId integer DEFAULT -1)
RETURNS TABLE(id varchar, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id::varchar, t.name FROM dbo.dfTree t
  WHERE t.parentId IS NULL AND t.recStatus = 1
    AND (sdfTree2.usrId = -1 OR t.id = (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = sdfTree2.usrId))
  ORDER BY t.name;
$$;

-- Branches of the user's institution, optionally matching itemval.
CREATE OR REPLACE FUNCTION dbo.sdfTree9(usrId integer, itemval varchar DEFAULT NULL)
RETURNS TABLE(id varchar, name varchar, kisaAd varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id::varchar, t.name, t.kisaAd FROM dbo.dfTree t
  WHERE t.parentId IS NULL AND t.recStatus = 1
    AND t.kurum_ID = coalesce((SELECT u.kurum_ID FROM dbo.Users u WHERE u.urid = sdfTree9.usrId), t.kurum_ID)
    AND (sdfTree9.itemval IS NULL OR t.name ILIKE '%' || sdfTree9.itemval || '%')
  ORDER BY t.name;
$$;

-- The branch (root) above a unit.
CREATE OR REPLACE FUNCTION dbo.dfTreeRoot(id integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up AS (SELECT t.id, t.parentId FROM dbo.dfTree t WHERE t.id = dfTreeRoot.id
                        UNION ALL SELECT t.id, t.parentId FROM dbo.dfTree t JOIN up ON t.id = up.parentId)
  SELECT up.id FROM up WHERE up.parentId IS NULL;
$$;

-- "Branch / unit" of a unit.
CREATE OR REPLACE FUNCTION dbo.dfTreePath(id integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up AS (SELECT t.id, t.parentId, t.name, 0 AS lv FROM dbo.dfTree t WHERE t.id = dfTreePath.id
                        UNION ALL SELECT t.id, t.parentId, t.name, up.lv + 1 FROM dbo.dfTree t JOIN up ON t.id = up.parentId)
  SELECT string_agg(up.name, ' / ' ORDER BY up.lv DESC)::varchar FROM up;
$$;

-- Details of one unit: name, path, branch number (branch settings, else its id), id, short name, external name.
CREATE OR REPLACE FUNCTION dbo.sdfTree3(id integer)
RETURNS TABLE(itemval varchar, itemval2 varchar, sbno varchar, id2 varchar, itemval_short varchar, itemval_external varchar)
LANGUAGE sql STABLE AS $$
  SELECT t.name, dbo.dfTreePath(t.id), coalesce(nullif(c.sbno, ''), dbo.dfTreeRoot(t.id)::varchar)::varchar, t.id::varchar, t.kisaAd,
         coalesce(nullif(c.itemval_external, ''), coalesce(k.kurumAdi || ' ', '') || t.name)::varchar
  FROM dbo.dfTree t LEFT JOIN dbo.Kurum k ON k.kurum_ID = t.kurum_ID LEFT JOIN dbo.sbcnf c ON c.sbID = dbo.dfTreeRoot(t.id)
  WHERE t.id = sdfTree3.id;
$$;

-- One line about a unit: its path, with its users when addUsrInf.
CREATE OR REPLACE FUNCTION dbo.sdfTree5(id integer, addUsrInf boolean DEFAULT false) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT left(dbo.dfTreePath(sdfTree5.id) ||
    CASE WHEN sdfTree5.addUsrInf THEN coalesce(' (' || (SELECT string_agg(u.namesurname, ', ' ORDER BY u.namesurname)
         FROM dbo.Users u JOIN dbo.Users2Department d ON d.u_rid = u.urid
         WHERE d.department_id = sdfTree5.id AND u.useron) || ')', '') ELSE '' END, 450)::varchar;
$$;

-- Units of the user's branch (forwarding to a unit: "+id").
CREATE OR REPLACE FUNCTION dbo.ssbdfTree1(usrID integer, aranan varchar DEFAULT '%')
RETURNS TABLE(id varchar, name varchar) LANGUAGE sql STABLE AS $$
  WITH RECURSIVE dn AS (SELECT t.id FROM dbo.dfTree t WHERE t.parentId = (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = ssbdfTree1.usrID)
                        UNION ALL SELECT t.id FROM dbo.dfTree t JOIN dn ON t.parentId = dn.id)
  SELECT t.id::varchar, t.name FROM dbo.dfTree t JOIN dn ON dn.id = t.id
  WHERE t.recStatus = 1 AND t.name ILIKE coalesce(ssbdfTree1.aranan, '%') ORDER BY t.name;
$$;

-- Units of the institution of registry unit kalemID (destinations / senders), "unit (branch)".
CREATE OR REPLACE FUNCTION dbo.ssbdfTree2(kalemID integer DEFAULT 0, aranan varchar DEFAULT '%')
RETURNS TABLE(id integer, name varchar, gsm varchar, mail varchar, info varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, (t.name || ' (' || s.name || ')')::varchar, ''::varchar, ''::varchar, dbo.dfTreePath(t.id)
  FROM dbo.dfTree t JOIN dbo.dfTree s ON s.id = dbo.dfTreeRoot(t.id)
  WHERE t.parentId IS NOT NULL AND t.recStatus = 1
    AND t.kurum_ID = coalesce((SELECT k.kurum_ID FROM dbo.dfTree k WHERE k.id = ssbdfTree2.kalemID), t.kurum_ID)
    AND (t.name ILIKE coalesce(ssbdfTree2.aranan, '%') OR s.name ILIKE coalesce(ssbdfTree2.aranan, '%'))
  ORDER BY s.name, t.name;
$$;

-- Registry units (kalem) of every branch.
CREATE OR REPLACE FUNCTION dbo.sSistemIciKalemler2()
RETURNS TABLE(id integer, name varchar, gsm varchar, mail varchar, info varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, (s.name || ' - ' || t.name)::varchar, ''::varchar, ''::varchar, dbo.dfTreePath(t.id)
  FROM dbo.dfTree t JOIN dbo.dfTree s ON s.id = dbo.dfTreeRoot(t.id)
  WHERE t.kalem AND t.recStatus = 1 ORDER BY s.name, t.name;
$$;

CREATE OR REPLACE FUNCTION dbo.sSistemIciKalemler(usrID integer, aranan varchar DEFAULT '%')
RETURNS TABLE(id integer, name varchar, gsm varchar, mail varchar, info varchar) LANGUAGE sql STABLE AS $$
  SELECT k.* FROM dbo.sSistemIciKalemler2() k WHERE k.name ILIKE coalesce(sSistemIciKalemler.aranan, '%');
$$;

-- User groups open to a branch (kalemID: groups of that unit's branch when the branch is not given).
CREATE OR REPLACE FUNCTION dbo.sUserGroups3(sbId integer, kalemID integer DEFAULT NULL)
RETURNS TABLE(groupId varchar, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId::varchar, g.groupName FROM dbo.UserGroups g
  WHERE g.groupOn AND EXISTS (SELECT 1 FROM dbo.UserGroups2Sb x WHERE x.grpId = g.groupId
          AND x.sbID IN (sUserGroups3.sbId, dbo.dfTreeRoot(nullif(sUserGroups3.kalemID, 0))))
  ORDER BY g.groupName;
$$;

-- A new barcode value (15 characters at most): year + running number.
CREATE OR REPLACE FUNCTION dbo.getNWBarcode() RETURNS varchar LANGUAGE sql AS $$
  SELECT (to_char(now(), 'YY') || lpad(nextval('dbo.barcode_seq')::text, 10, '0'))::varchar;
$$;

-- Approvers a user may choose: the users of his units (and himself); izinli marks one on leave.
CREATE OR REPLACE FUNCTION dbo.sEvrakOnaycilar4(rcid integer, nssnm varchar DEFAULT '%')
RETURNS TABLE(urid varchar, namesurname varchar, izinli boolean) LANGUAGE sql STABLE AS $$
  SELECT u.urid::varchar, (u.namesurname || CASE WHEN u.title <> '' THEN ', ' || u.title ELSE '' END)::varchar, u.izinliyim
  FROM dbo.Users u
  WHERE u.useron AND u.namesurname ILIKE coalesce(sEvrakOnaycilar4.nssnm, '%')
    AND (u.urid = sEvrakOnaycilar4.rcid OR EXISTS (SELECT 1 FROM dbo.Users2Department a JOIN dbo.Users2Department b ON b.department_id = a.department_id
                WHERE a.u_rid = sEvrakOnaycilar4.rcid AND b.u_rid = u.urid))
  ORDER BY u.namesurname;
$$;

-- ---------- external units, destination groups, free-text correspondents ----------

-- Groups of external units of a branch (also the group lists of the external-unit pages).
CREATE OR REPLACE FUNCTION dbo.ssDisiBirim4(sb_ID integer, kalemID integer DEFAULT NULL)
RETURNS TABLE(grupId integer, GrupAdi varchar, c2 varchar, c3 varchar, c4 varchar) LANGUAGE sql STABLE AS $$
  SELECT g.grupId, g.GrupAdi, ''::varchar, ''::varchar, ''::varchar FROM dbo.sDisiGruplar g
  WHERE g.sbID = ssDisiBirim4.sb_ID ORDER BY g.GrupAdi;
$$;

-- External units of the branch (or shared by all branches) whose title matches: -id, title, gsm, e-mail, address.
CREATE OR REPLACE FUNCTION dbo.ssDisiBirim2(sbID integer, aranan varchar DEFAULT '%', kalemID integer DEFAULT NULL)
RETURNS TABLE(id integer, unvan varchar, gsmno varchar, eposta varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT -b.sdisiBirim_ID, b.unvan, b.gsmno, b.eposta, b.adres FROM dbo.sDisiBirim b
  WHERE NOT b.pasif AND (b.sbID IS NULL OR b.sbID = ssDisiBirim2.sbID) AND b.unvan ILIKE coalesce(ssDisiBirim2.aranan, '%')
  ORDER BY b.unvan LIMIT 200;
$$;

-- Members of an external-unit group.
CREATE OR REPLACE FUNCTION dbo.ssDisiBirim2x(sdisiBirim_ID integer)
RETURNS TABLE(id integer, unvan varchar, gsmno varchar, eposta varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT -b.sdisiBirim_ID, b.unvan, b.gsmno, b.eposta, b.adres
  FROM dbo.sDisiBirimDetay d JOIN dbo.sDisiBirim b ON b.sdisiBirim_ID = d.sdisiBirim_ID
  WHERE d.grupId = ssDisiBirim2x.sdisiBirim_ID AND NOT b.pasif ORDER BY b.unvan;
$$;

CREATE OR REPLACE FUNCTION dbo.ssDisiBirim2q(sbID integer, aranan varchar DEFAULT '%')
RETURNS TABLE(id integer, unvan varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT b.id, b.unvan, b.adres FROM dbo.ssDisiBirim2(ssDisiBirim2q.sbID, ssDisiBirim2q.aranan) b;
$$;

CREATE OR REPLACE FUNCTION dbo.ssDisiBirim2y(sdisiBirim_ID integer)
RETURNS TABLE(id integer, unvan varchar, adres varchar) LANGUAGE sql STABLE AS $$
  SELECT b.id, b.unvan, b.adres FROM dbo.ssDisiBirim2x(ssDisiBirim2y.sdisiBirim_ID) b;
$$;

-- Destination groups of a branch.
CREATE OR REPLACE FUNCTION dbo.sYerGruplari2(sb_id integer, kalemID integer DEFAULT NULL)
RETURNS TABLE(grp_id integer, grupadi varchar, c2 varchar, c3 varchar, c4 varchar) LANGUAGE sql STABLE AS $$
  SELECT g.grp_id, g.grupadi, ''::varchar, ''::varchar, ''::varchar FROM dbo.YerGruplari g
  WHERE g.sb_id = sYerGruplari2.sb_id AND NOT g.pasif ORDER BY g.grupadi;
$$;

CREATE OR REPLACE FUNCTION dbo.sYerGruplari3(sb_id integer, aranan varchar DEFAULT '%', kalemID integer DEFAULT NULL)
RETURNS TABLE(grp_id integer, grupadi varchar, c2 varchar, c3 varchar, c4 varchar) LANGUAGE sql STABLE AS $$
  SELECT g.* FROM dbo.sYerGruplari2(sYerGruplari3.sb_id) g WHERE g.grupadi ILIKE coalesce(sYerGruplari3.aranan, '%');
$$;

-- Members of a destination group of the branch.
CREATE OR REPLACE FUNCTION dbo.sYerGruplari3x(sb_id integer, grp_id integer)
RETURNS TABLE(sici_id varchar, gyer varchar, gTipi varchar) LANGUAGE sql STABLE AS $$
  SELECT d.sici_id::varchar, d.gyer, d.gTipi::varchar
  FROM dbo.YerGrupDetay d JOIN dbo.YerGruplari g ON g.grp_id = d.grp_id
  WHERE d.grp_id = sYerGruplari3x.grp_id AND g.sb_id = sYerGruplari3x.sb_id ORDER BY d.gyer;
$$;

-- Free-text correspondents the user used before: senders of his incoming documents (ige) or
-- free-text destinations of his outgoing documents.
CREATE OR REPLACE FUNCTION dbo.sTanimsizBrm(ige boolean, urid integer, aranan varchar DEFAULT '%')
RETURNS TABLE(id integer, gyer varchar, c2 varchar, c3 varchar, c4 varchar) LANGUAGE sql STABLE AS $$
  SELECT NULL::integer, x.gyer, ''::varchar, ''::varchar, ''::varchar FROM (
    SELECT DISTINCT e.gYer AS gyer FROM dbo.GelenEvrak e
    WHERE sTanimsizBrm.ige AND e.ekleyenKullaniciID = sTanimsizBrm.urid AND coalesce(e.gYerID, 0) = 0 AND e.gYer <> ''
    UNION
    SELECT DISTINCT s.gYer FROM dbo.Giden2Sube s JOIN dbo.GidenEvrak g ON g.giEvrakID = s.giEvrakID
    WHERE NOT sTanimsizBrm.ige AND g.usr_id = sTanimsizBrm.urid AND s.gTipi = 2 AND s.gYer <> '') x
  WHERE x.gyer ILIKE coalesce(sTanimsizBrm.aranan, '%') ORDER BY x.gyer LIMIT 100;
$$;

-- ---------- file plan ----------

-- Folder rows of the pickers: id, code, name, retention period, retention code, number of open sub-folders.
CREATE OR REPLACE FUNCTION dbo.klasorRow(k dbo.Klasorler)
RETURNS TABLE(id integer, itemcode varchar, itemval varchar, ssure varchar, saklamakd varchar, altsayi integer) LANGUAGE sql STABLE AS $$
  SELECT k.id, k.itemcode, k.itemval,
         CASE WHEN k.ssuresi > 0 OR k.ssuresikd <> '' THEN trim(k.ssuresi::text || ' ' || k.ssuresikd) ELSE '' END::varchar,
         k.saklamakd,
         (SELECT count(*)::integer FROM dbo.Klasorler c WHERE c.parentId = k.id AND c.recStatus = 1);
$$;

-- Sub-folders of parentId (-1 or none: the top folders).
CREATE OR REPLACE FUNCTION dbo.sKlasorler(usrid integer, parentId integer DEFAULT -1)
RETURNS TABLE(id integer, itemcode varchar, itemval varchar, ssure varchar, saklamakd varchar, altsayi integer) LANGUAGE sql STABLE AS $$
  SELECT r.* FROM dbo.Klasorler k, LATERAL dbo.klasorRow(k) r
  WHERE k.recStatus = 1 AND (CASE WHEN coalesce(sKlasorler.parentId, -1) < 0 THEN k.parentId IS NULL ELSE k.parentId = sKlasorler.parentId END)
  ORDER BY k.itemcode, k.itemval;
$$;

-- The user's most used folders.
CREATE OR REPLACE FUNCTION dbo.sKlasorlerFvr(urid integer)
RETURNS TABLE(id integer, itemcode varchar, itemval varchar, ssure varchar, saklamakd varchar, altsayi integer) LANGUAGE sql STABLE AS $$
  SELECT r.* FROM dbo.KlasorlerFvr f JOIN dbo.Klasorler k ON k.id = f.konuID, LATERAL dbo.klasorRow(k) r
  WHERE f.urid = sKlasorlerFvr.urid AND k.recStatus = 1 ORDER BY f.kullanim DESC, k.itemcode LIMIT 20;
$$;

CREATE OR REPLACE FUNCTION dbo.rcKlasorlerFvr(urid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.KlasorlerFvr f JOIN dbo.Klasorler k ON k.id = f.konuID
  WHERE f.urid = rcKlasorlerFvr.urid AND k.recStatus = 1;
$$;

-- The parent of a folder (-1 at the top).
CREATE OR REPLACE FUNCTION dbo.getKlasorlerPID(parentId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT k.parentId FROM dbo.Klasorler k WHERE k.id = getKlasorlerPID.parentId), -1);
$$;

-- Open folders whose name or code matches.
CREATE OR REPLACE FUNCTION dbo.sKlasorler2(itemval varchar, usrid integer DEFAULT NULL)
RETURNS TABLE(id integer, itemcode varchar, itemval varchar, ssure varchar, saklamakd varchar) LANGUAGE sql STABLE AS $$
  SELECT r.id, r.itemcode, r.itemval, r.ssure, r.saklamakd FROM dbo.Klasorler k, LATERAL dbo.klasorRow(k) r
  WHERE k.recStatus = 1 AND (k.itemval ILIKE sKlasorler2.itemval OR k.itemcode ILIKE sKlasorler2.itemval)
  ORDER BY k.itemcode, k.itemval LIMIT 200;
$$;

-- A folder by its code typed as ".main.sub.sub": "id;code;name", or NULL.
CREATE OR REPLACE FUNCTION dbo.sKlasorler5(mitemcode varchar, citemcode varchar DEFAULT '', usrid integer DEFAULT NULL)
RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT left(k.id || ';' || k.itemcode || ';' || replace(k.itemval, ';', ','), 170)::varchar FROM dbo.Klasorler k
  WHERE k.recStatus = 1
    AND k.itemcode = trim(sKlasorler5.mitemcode) || CASE WHEN coalesce(sKlasorler5.citemcode, '') = '' THEN ''
                                                   ELSE '.' || rtrim(sKlasorler5.citemcode, '.') END
  ORDER BY k.id LIMIT 1;
$$;

-- Moving a document from folder mevcutId to yeniId: "#..." when not allowed, else what changes.
CREATE OR REPLACE FUNCTION dbo.sKlasorIkiliBilgi(mevcutId integer, yeniId integer) RETURNS varchar LANGUAGE plpgsql STABLE AS $$
DECLARE a dbo.Klasorler; b dbo.Klasorler;
BEGIN
  SELECT * INTO b FROM dbo.Klasorler WHERE id = yeniId;
  IF NOT FOUND OR b.recStatus <> 1 THEN RETURN '#Seçilen konu geçersiz veya kapalı.'; END IF;
  IF yeniId = mevcutId THEN RETURN '#Seçilen konu mevcut konu ile aynı.'; END IF;
  SELECT * INTO a FROM dbo.Klasorler WHERE id = mevcutId;
  IF NOT FOUND THEN RETURN left('[' || b.itemcode || '] ' || b.itemval, 175); END IF;
  IF a.ssuresi <> b.ssuresi OR a.saklamakd <> b.saklamakd THEN
    RETURN left('Saklama süresi/kodu değişecek: ' || a.ssuresi || ' ' || a.saklamakd || ' -> ' || b.ssuresi || ' ' || b.saklamakd, 175);
  END IF;
  RETURN left('[' || a.itemcode || '] -> [' || b.itemcode || '] ' || b.itemval, 175);
END $$;

-- Extended subjects the user wrote before (rc_type 0 incoming, 3 outgoing).
CREATE OR REPLACE FUNCTION dbo.sGxEvrakKonuEx(userId integer, Filterx varchar DEFAULT '%', rc_type integer DEFAULT 0)
RETURNS TABLE(konu varchar) LANGUAGE sql STABLE AS $$
  SELECT x.k FROM (
    SELECT DISTINCT e.gEvrakKonusu_Ex AS k FROM dbo.GelenEvrak e WHERE sGxEvrakKonuEx.rc_type <> 3 AND e.ekleyenKullaniciID = sGxEvrakKonuEx.userId
    UNION SELECT DISTINCT g.gEvrakKonusu_Ex FROM dbo.GidenEvrak g WHERE sGxEvrakKonuEx.rc_type = 3 AND g.usr_id = sGxEvrakKonuEx.userId) x
  WHERE x.k <> '' AND x.k ILIKE coalesce(sGxEvrakKonuEx.Filterx, '%') ORDER BY x.k LIMIT 20;
$$;

-- ---------- letters ----------

-- The reference ("ilgi") line of an incoming document from the template: %yer, %tarih, %sayi, %konu.
CREATE OR REPLACE FUNCTION dbo.sGelenEvrak_Ilgi(geEvrakID integer, UsrID integer DEFAULT NULL, ilgi_template varchar DEFAULT '')
RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT left(replace(replace(replace(replace(
           CASE WHEN coalesce(sGelenEvrak_Ilgi.ilgi_template, '') = '' THEN '%yer''in %tarih tarihli ve %sayi sayılı yazısı.'
                ELSE sGelenEvrak_Ilgi.ilgi_template END,
           '%yer', e.gYer), '%tarih', coalesce(to_char(e.gEvrakTarihi, 'DD.MM.YYYY'), '')), '%sayi', e.gEvrakNo), '%konu', e.gEvrakKonusu), 255)::varchar
  FROM (SELECT * FROM dbo.GelenEvrak x WHERE x.geEvrakID = sGelenEvrak_Ilgi.geEvrakID
        UNION ALL SELECT * FROM dbo.a_GelenEvrak x WHERE x.geEvrakID = sGelenEvrak_Ilgi.geEvrakID) e LIMIT 1;
$$;

CREATE OR REPLACE FUNCTION dbo.sDocumentForms5(FormId integer)
RETURNS TABLE(FormTitle varchar, top_margin integer, left_margin integer, right_margin integer, bottom_margin integer,
  page_orientation smallint, showPageFooter boolean, footer_height integer) LANGUAGE sql STABLE AS $$
  SELECT f.FormTitle, f.top_margin, f.left_margin, f.right_margin, f.bottom_margin, f.page_orientation, f.showPageFooter, f.footer_height
  FROM dbo.DocumentForms f WHERE f.FormId = sDocumentForms5.FormId;
$$;

-- ---------- files ----------

-- A new file / file-group reference number.
CREATE OR REPLACE FUNCTION dbo.getRef_gxDosyaEkleri() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.gxdosyaekleri', 'ekid'))::integer;
$$;

-- Records a stored file. svtp 1: a file of an upload group not yet tied to a document (gxEvrakID is
-- the group; moved later by itmp2real), 2: a file of an incoming document (rc_type 0), 3: of an outgoing
-- document (rc_type 3; oldFileID: the main text it replaces), 4: of a draft (rc_type 4).
CREATE OR REPLACE FUNCTION dbo.igxDosyaEkleri(svtp integer, ekID integer, gxEvrakID integer, dosyaAdi varchar, dosyaAciklama varchar,
  dosyaUzanti varchar, dosyaBoyut bigint, dosyaAdiMD5 varchar, dosyaHtml boolean, usrID integer, userIP varchar DEFAULT '',
  oldFileID integer DEFAULT NULL, usrName varchar DEFAULT NULL)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF svtp = 1 THEN
    INSERT INTO dbo.gxDosyaEkleriTmp (ekID, gxEvrakID, rc_type, grpID, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5,
      dosyaHtml, ekleyenUsrID, usrName)
    VALUES (igxDosyaEkleri.ekID, igxDosyaEkleri.gxEvrakID, 0, igxDosyaEkleri.gxEvrakID, igxDosyaEkleri.dosyaAdi, coalesce(igxDosyaEkleri.dosyaAciklama, ''),
      igxDosyaEkleri.dosyaUzanti, igxDosyaEkleri.dosyaBoyut, igxDosyaEkleri.dosyaAdiMD5, igxDosyaEkleri.dosyaHtml,
      igxDosyaEkleri.usrID, igxDosyaEkleri.usrName);
  ELSE
    IF oldFileID IS NOT NULL THEN
      UPDATE dbo.gxDosyaEkleri SET silindi = true, anaDosya = false WHERE gxDosyaEkleri.ekID = igxDosyaEkleri.oldFileID;
    END IF;
    INSERT INTO dbo.gxDosyaEkleri (ekID, gxEvrakID, rc_type, grpID, anaDosya, dosyaAdi, dosyaAciklama, dosyaUzanti, dosyaBoyut, dosyaAdiMD5,
      dosyaHtml, oldFileID, ekleyenUsrID, usrName)
    VALUES (igxDosyaEkleri.ekID, igxDosyaEkleri.gxEvrakID, CASE WHEN svtp = 2 THEN 0 ELSE svtp END, NULL,
      oldFileID IS NOT NULL, igxDosyaEkleri.dosyaAdi, coalesce(igxDosyaEkleri.dosyaAciklama, ''), igxDosyaEkleri.dosyaUzanti,
      igxDosyaEkleri.dosyaBoyut, igxDosyaEkleri.dosyaAdiMD5, igxDosyaEkleri.dosyaHtml, igxDosyaEkleri.oldFileID,
      igxDosyaEkleri.usrID, igxDosyaEkleri.usrName);
  END IF;
END $$;

-- The main text (HTML) file of an outgoing document, -1 when it has none.
CREATE OR REPLACE FUNCTION dbo.getAnaDosyaHtmID(rid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT f.ekID FROM dbo.gxDosyaEkleri f WHERE f.rc_type = 3 AND f.gxEvrakID = getAnaDosyaHtmID.rid
                   AND f.dosyaHtml AND NOT f.silindi ORDER BY f.anaDosya DESC, f.ekID DESC LIMIT 1), -1);
$$;

-- ---------- personal templates (the text is the file <usrTemplates>/<templateId>.ix) ----------
ALTER TABLE dbo.UserDocumentTemplates ADD COLUMN IF NOT EXISTS sablonID integer NOT NULL DEFAULT -1;

CREATE OR REPLACE FUNCTION dbo.sUserDocumentTemplates(urid integer, rectitle varchar DEFAULT '%')
RETURNS TABLE(templateId integer, rectitle varchar, sablonID integer, insDate timestamp) LANGUAGE sql STABLE AS $$
  SELECT t.templateId, t.rectitle, t.sablonID, t.insDate FROM dbo.UserDocumentTemplates t
  WHERE t.urid = sUserDocumentTemplates.urid AND t.rectitle ILIKE coalesce(sUserDocumentTemplates.rectitle, '%')
  ORDER BY t.rectitle;
$$;

-- New template: its id, -2 when the user already has one with this title.
CREATE OR REPLACE FUNCTION dbo.iUserDocumentTemplates(urid integer, rectitle varchar, sablonID integer DEFAULT -1)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.UserDocumentTemplates t WHERE t.urid = iUserDocumentTemplates.urid
             AND lower(t.rectitle) = lower(trim(iUserDocumentTemplates.rectitle))) THEN RETURN -2; END IF;
  INSERT INTO dbo.UserDocumentTemplates (urid, rectitle, sablonID)
  VALUES (iUserDocumentTemplates.urid, trim(iUserDocumentTemplates.rectitle), coalesce(iUserDocumentTemplates.sablonID, -1))
  RETURNING templateId INTO r;
  RETURN r;
END $$;

-- 1 when the template is the user's, else 0.
CREATE OR REPLACE FUNCTION dbo.cUserDocumentTemplates(urid integer, templateId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.UserDocumentTemplates t WHERE t.urid = cUserDocumentTemplates.urid
              AND t.templateId = cUserDocumentTemplates.templateId) THEN 1 ELSE 0 END;
$$;

CREATE OR REPLACE FUNCTION dbo.dUserDocumentTemplates(urid integer, recID integer, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.UserDocumentTemplates t WHERE t.urid = dUserDocumentTemplates.urid AND t.templateId = dUserDocumentTemplates.recID;
$$;

-- ---------- pins and follow-up ----------

-- The user's pin on a document (one pin per document; flag 0 removes it).
CREATE OR REPLACE FUNCTION dbo.iGxEvrak_Flags(rc_type integer, gxEvrakID integer, UserID integer, Flag_ID integer)
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.gxEvrak_Flags f WHERE f.gxEvrakID = iGxEvrak_Flags.gxEvrakID AND f.rc_type = iGxEvrak_Flags.rc_type
    AND f.usrid = iGxEvrak_Flags.UserID;
  INSERT INTO dbo.gxEvrak_Flags (gxEvrakID, rc_type, usrid, Flag_ID)
  SELECT iGxEvrak_Flags.gxEvrakID, iGxEvrak_Flags.rc_type, iGxEvrak_Flags.UserID, iGxEvrak_Flags.Flag_ID WHERE iGxEvrak_Flags.Flag_ID > 0;
$$;

-- Open follow-ups of a group: title, note, reminder date, incoming document id, days left, priority icon
-- (x: the reminder date has passed; days passed).
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr1(u_rid integer, grpid integer)
RETURNS TABLE(baslik varchar, aciklama varchar, uyaritarihi timestamp, geEvrakID integer, gun integer, resim varchar)
LANGUAGE sql STABLE AS $$
  SELECT (coalesce(e.EvrakKayitNo::text, '') || ' - ' || coalesce(e.gEvrakKonusu, ''))::varchar,
         (CASE WHEN t.Aciklama <> '' THEN t.Aciklama ELSE coalesce(e.gYer, '') END)::varchar,
         t.uyaritarihi, t.geEvrakID, (t.uyaritarihi::date - current_date), coalesce(o.resim, 'remind')
  FROM dbo.TakipEttigimEvr t LEFT JOIN dbo.GelenEvrak e ON e.geEvrakID = t.geEvrakID LEFT JOIN dbo.islemOnceligi o ON o.id = t.oncelik
  WHERE t.u_rid = sTakipEttigimEvr1.u_rid AND t.grupid = sTakipEttigimEvr1.grpid AND NOT t.drm
    AND (t.uyaritarihi IS NULL OR t.uyaritarihi::date >= current_date)
  ORDER BY t.uyaritarihi NULLS LAST, t.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr1x(u_rid integer, grpid integer)
RETURNS TABLE(baslik varchar, aciklama varchar, uyaritarihi timestamp, geEvrakID integer, gun integer, resim varchar)
LANGUAGE sql STABLE AS $$
  SELECT (coalesce(e.EvrakKayitNo::text, '') || ' - ' || coalesce(e.gEvrakKonusu, ''))::varchar,
         (CASE WHEN t.Aciklama <> '' THEN t.Aciklama ELSE coalesce(e.gYer, '') END)::varchar,
         t.uyaritarihi, t.geEvrakID, (current_date - t.uyaritarihi::date), coalesce(o.resim, 'remind')
  FROM dbo.TakipEttigimEvr t LEFT JOIN dbo.GelenEvrak e ON e.geEvrakID = t.geEvrakID LEFT JOIN dbo.islemOnceligi o ON o.id = t.oncelik
  WHERE t.u_rid = sTakipEttigimEvr1x.u_rid AND t.grupid = sTakipEttigimEvr1x.grpid AND NOT t.drm
    AND t.uyaritarihi::date < current_date
  ORDER BY t.uyaritarihi, t.rid;
$$;
