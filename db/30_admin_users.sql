-- Procedures of the administration of users: users, page and subject permissions, units and branches,
-- user groups, permission templates, user types and additional titles.
SET search_path = dbo, public;
SET client_min_messages = warning;

-- Permission templates can be switched off (uPermissionTemplates @PermsOn; uUserPermsFromTemplate -2).
ALTER TABLE dbo.PermissionTemplates ADD COLUMN IF NOT EXISTS PermsOn boolean NOT NULL DEFAULT true;

-- ---------------------------------------------------------------- shared lookups
-- Branches the user may act for: every branch of the institution for a top user (type 1),
-- else the user's own branch and the branches assigned to him (sbsys).
CREATE OR REPLACE FUNCTION dbo.sSube(urid integer)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t, dbo.Users u
  WHERE u.urid = sSube.urid AND t.parentId IS NULL AND t.recStatus = 1 AND t.kurum_ID = u.kurum_ID
    AND (u.USRType = 1 OR t.id = u.sb_ID OR EXISTS (SELECT 1 FROM dbo.sbsys s WHERE s.sbID = t.id AND s.usrID = u.urid))
  ORDER BY t.name;
$$;

CREATE OR REPLACE FUNCTION dbo.sSube2()
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t WHERE t.parentId IS NULL AND t.recStatus = 1 ORDER BY t.name;
$$;

-- Branches of the user's institution (branch change, branches of a group).
CREATE OR REPLACE FUNCTION dbo.sdfTree1(usrId integer)
RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t
  WHERE t.parentId IS NULL AND t.recStatus = 1
    AND t.kurum_ID = coalesce((SELECT u.kurum_ID FROM dbo.Users u WHERE u.urid = sdfTree1.usrId), t.kurum_ID)
  ORDER BY t.name;
$$;

-- The unit tree: the whole institution, or one branch with the units below it. kalem marks registry units.
CREATE OR REPLACE FUNCTION dbo.sdfTree(usrId integer, sbID integer DEFAULT NULL)
RETURNS TABLE(id integer, name varchar, parentId integer, kalem boolean) LANGUAGE sql STABLE AS $$
  WITH RECURSIVE dn AS (
    SELECT t.id FROM dbo.dfTree t
    WHERE t.recStatus = 1 AND t.kurum_ID = coalesce((SELECT u.kurum_ID FROM dbo.Users u WHERE u.urid = sdfTree.usrId), t.kurum_ID)
      AND CASE WHEN sdfTree.sbID IS NULL OR sdfTree.sbID = 0 THEN t.parentId IS NULL ELSE t.id = sdfTree.sbID END
    UNION ALL SELECT t.id FROM dbo.dfTree t JOIN dn ON t.parentId = dn.id WHERE t.recStatus = 1)
  SELECT t.id, t.name, t.parentId, t.kalem FROM dbo.dfTree t JOIN dn ON dn.id = t.id ORDER BY t.name;
$$;

CREATE OR REPLACE FUNCTION dbo.sEvrakTurleri()
RETURNS TABLE(evrakturu smallint, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT e.evrakturu, e.ad FROM dbo.EvrakTurleri e ORDER BY e.ad;
$$;

CREATE OR REPLACE FUNCTION dbo.spagePerms()
RETURNS TABLE(PageName varchar, PageTitle varchar) LANGUAGE sql STABLE AS $$
  SELECT p.PageName, (p.PageTitle || ' (' || p.PageName || ')')::varchar FROM dbo.Pages p ORDER BY p.menuOrder, p.PageName;
$$;

-- Destination groups of a branch (open ones).
CREATE OR REPLACE FUNCTION dbo.sYerGruplari(sb_id integer)
RETURNS TABLE(grp_id integer, grupadi varchar) LANGUAGE sql STABLE AS $$
  SELECT g.grp_id, g.grupadi FROM dbo.YerGruplari g WHERE g.sb_id = sYerGruplari.sb_id AND NOT g.pasif ORDER BY g.grupadi;
$$;

-- New destination group: its id when the name is already used in the branch, 0 when made, -1 no branch.
CREATE OR REPLACE FUNCTION dbo.iYerGruplari(sb_id integer, grupadi varchar) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = iYerGruplari.sb_id) OR trim(coalesce(iYerGruplari.grupadi, '')) = '' THEN
    RETURN -1;
  END IF;
  SELECT g.grp_id INTO r FROM dbo.YerGruplari g
  WHERE g.sb_id = iYerGruplari.sb_id AND lower(g.grupadi) = lower(trim(iYerGruplari.grupadi));
  IF FOUND THEN RETURN r; END IF;
  INSERT INTO dbo.YerGruplari (sb_id, grupadi) VALUES (iYerGruplari.sb_id, trim(iYerGruplari.grupadi));
  RETURN 0;
END $$;

-- A page opened on a record is written to the movement log (tbltp: table, htur: movement, 15 a view).
CREATE OR REPLACE FUNCTION dbo.ipgx(DetailID integer, usrID integer, aciklama varchar, userIP varchar DEFAULT '',
  tbltp integer DEFAULT 4, htur integer DEFAULT 15) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.TabloHareketleri (HareketTabloId, HareketTuru, DetailID, subeID, HareketKullaniciID, aciklama, userIP)
  VALUES (ipgx.tbltp, ipgx.htur, ipgx.DetailID, (SELECT u.sb_ID FROM dbo.Users u WHERE u.urid = ipgx.usrID), ipgx.usrID,
          left(coalesce(ipgx.aciklama, ''), 2000), left(coalesce(ipgx.userIP, ''), 40));
$$;

-- SMS gateway settings of the user's branch (by user id or user name).
CREATE OR REPLACE FUNCTION dbo.sSmsEmailCnf2(usrid integer DEFAULT NULL, usrnm varchar DEFAULT NULL)
RETURNS TABLE(Smsusername varchar, Smsuserpwd varchar, Smspostadress varchar, Smsminamount smallint, Smstemplate2 varchar,
  SendSmsOn2 boolean, Orginator varchar) LANGUAGE sql STABLE AS $$
  SELECT c.Smsusername, c.Smsuserpwd, c.Smspostadress, c.Smsminamount, c.Smstemplate2, c.SendSmsOn2, c.Orginator
  FROM dbo.Users u JOIN dbo.SmsEmailCnf c ON NOT c.recdisable
    AND (c.cnfId = (SELECT b.xsmscnf FROM dbo.sbcnf b WHERE b.sbID = u.sb_ID)
      OR EXISTS (SELECT 1 FROM dbo.SmsCnf2Sb x WHERE x.cnfId = c.cnfId AND x.sbId = u.sb_ID) OR c.sbId = u.sb_ID)
  WHERE (u.urid = sSmsEmailCnf2.usrid OR lower(u.username) = lower(sSmsEmailCnf2.usrnm)) AND NOT u.silindi
  ORDER BY (c.cnfId = (SELECT b.xsmscnf FROM dbo.sbcnf b WHERE b.sbID = u.sb_ID)) DESC NULLS LAST, c.cnfId LIMIT 1;
$$;

-- ---------------------------------------------------------------- user types
CREATE OR REPLACE FUNCTION dbo.sUserTypes(prvt boolean DEFAULT NULL)
RETURNS TABLE(USRType integer, TValue varchar) LANGUAGE sql STABLE AS $$
  SELECT t.USRType, t.typeName FROM dbo.UserTypes t WHERE coalesce(sUserTypes.prvt, false) OR NOT t.prvt ORDER BY t.USRType;
$$;

-- The types a user who is not a top user may give: all but the top type.
CREATE OR REPLACE FUNCTION dbo.sUserTypes2()
RETURNS TABLE(USRType integer, TValue varchar) LANGUAGE sql STABLE AS $$
  SELECT t.USRType, t.typeName FROM dbo.UserTypes t WHERE t.USRType <> 1 AND NOT t.prvt ORDER BY t.USRType;
$$;

CREATE OR REPLACE FUNCTION dbo.sUserTypes3()
RETURNS TABLE(ID integer, TValue varchar, kullaniciSayisi bigint) LANGUAGE sql STABLE AS $$
  SELECT t.USRType, t.typeName, (SELECT count(*) FROM dbo.Users u WHERE u.USRType = t.USRType AND NOT u.silindi)
  FROM dbo.UserTypes t ORDER BY t.USRType;
$$;

CREATE OR REPLACE FUNCTION dbo.sUserTypes4(id integer)
RETURNS TABLE(TValue varchar) LANGUAGE sql STABLE AS $$
  SELECT t.typeName FROM dbo.UserTypes t WHERE t.USRType = sUserTypes4.id;
$$;

-- Save a type name: id -1 makes a new type. The id, or -2 not found, -3 name already used.
CREATE OR REPLACE FUNCTION dbo.uUserTypes2(id integer, rcval varchar) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.UserTypes t WHERE lower(t.typeName) = lower(trim(uUserTypes2.rcval)) AND t.USRType <> uUserTypes2.id) THEN
    RETURN -3;
  END IF;
  IF uUserTypes2.id = -1 THEN
    INSERT INTO dbo.UserTypes (typeName) VALUES (trim(uUserTypes2.rcval)) RETURNING USRType INTO r;
    RETURN r;
  END IF;
  UPDATE dbo.UserTypes SET typeName = trim(uUserTypes2.rcval) WHERE USRType = uUserTypes2.id;
  IF NOT FOUND THEN RETURN -2; END IF;
  RETURN uUserTypes2.id;
END $$;

-- A type still given to a user is not deleted (the error reaches the page as a failure).
CREATE OR REPLACE FUNCTION dbo.dUserTypes(id integer) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.Users u WHERE u.USRType = dUserTypes.id) THEN
    RAISE EXCEPTION 'user type % is in use', dUserTypes.id;
  END IF;
  DELETE FROM dbo.UserTypes WHERE USRType = dUserTypes.id;
END $$;

-- Change a user's type: 1 done, -2 only a top user may make a top user, -1 not found.
CREATE OR REPLACE FUNCTION dbo.uUserTypes(urid integer, urid2 integer, usrtpID integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.UserTypes t WHERE t.USRType = uUserTypes.usrtpID) THEN RETURN -1; END IF;
  IF (uUserTypes.usrtpID = 1 OR (SELECT u.USRType FROM dbo.Users u WHERE u.urid = uUserTypes.urid) = 1)
     AND coalesce((SELECT u.USRType FROM dbo.Users u WHERE u.urid = uUserTypes.urid2), 0) <> 1 THEN
    RETURN -2;
  END IF;
  UPDATE dbo.Users SET USRType = uUserTypes.usrtpID WHERE Users.urid = uUserTypes.urid;
  IF NOT FOUND THEN RETURN -1; END IF;
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- users
CREATE OR REPLACE FUNCTION dbo.cUsers2MasterSys(urid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT CASE WHEN u.USRType = 1 THEN 1 ELSE 0 END FROM dbo.Users u WHERE u.urid = cUsers2MasterSys.urid), 0);
$$;

-- Users the acting user may see in the user list: branch (-1 all his branches), text, group.
CREATE OR REPLACE FUNCTION dbo.usrListRows(sb_ID integer, usrInf varchar, usrgrp integer, usrID integer)
RETURNS SETOF dbo.Users LANGUAGE sql STABLE AS $$
  SELECT u.* FROM dbo.Users u
  WHERE NOT u.silindi
    AND (CASE WHEN coalesce(usrListRows.sb_ID, -1) = -1 THEN u.sb_ID IN (SELECT s.id FROM dbo.sSube(usrListRows.usrID) s)
              ELSE u.sb_ID = usrListRows.sb_ID END)
    AND (coalesce(usrListRows.usrInf, '') = '' OR u.namesurname ILIKE usrListRows.usrInf OR u.username ILIKE usrListRows.usrInf
         OR u.title ILIKE usrListRows.usrInf)
    AND (coalesce(usrListRows.usrgrp, -1) = -1 OR EXISTS (SELECT 1 FROM dbo.User2UserGroups g WHERE g.usrId = u.urid AND g.grpId = usrListRows.usrgrp));
$$;

CREATE OR REPLACE FUNCTION dbo.rcUsers2(usrID integer, sb_ID integer DEFAULT -1, usrInf varchar DEFAULT '', usrgrp integer DEFAULT -1)
RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.usrListRows(rcUsers2.sb_ID, rcUsers2.usrInf, rcUsers2.usrgrp, rcUsers2.usrID);
$$;

-- The list shows the name first (the page reads it from the first data cell); ID is the grid's key.
DROP FUNCTION IF EXISTS dbo.sUsers2(integer, varchar, integer, integer, integer);
CREATE OR REPLACE FUNCTION dbo.sUsers2(sb_ID integer, usrInf varchar, usrgrp integer, usrID integer, srec integer DEFAULT 0)
RETURNS TABLE(namesurname varchar, title varchar, username varchar, TValue varchar, sube varchar, durum varchar,
  LastLoginDt timestamp, ID integer) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, u.username, t.typeName, s.name,
         (CASE WHEN u.useron THEN 'Açık' ELSE 'Kapalı' END)::varchar, u.LastLoginDt, u.urid
  FROM dbo.usrListRows(sUsers2.sb_ID, sUsers2.usrInf, sUsers2.usrgrp, sUsers2.usrID) u
  LEFT JOIN dbo.UserTypes t ON t.USRType = u.USRType LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  ORDER BY u.namesurname, u.urid OFFSET greatest(coalesce(sUsers2.srec, 0), 0) LIMIT 20;
$$;

-- Rows of the user grids of the unit pages (10 a page): in a unit, all, or of one type.
CREATE OR REPLACE FUNCTION dbo.usrGridRows(depID integer, usrType integer, usrInfo varchar)
RETURNS SETOF dbo.Users LANGUAGE sql STABLE AS $$
  SELECT u.* FROM dbo.Users u
  WHERE NOT u.silindi
    AND (usrGridRows.depID IS NULL OR EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u.urid AND d.department_id = usrGridRows.depID)
         OR (u.sb_ID = usrGridRows.depID AND NOT EXISTS (SELECT 1 FROM dbo.Users2Department d WHERE d.u_rid = u.urid)))
    AND (usrGridRows.usrType IS NULL OR u.USRType = usrGridRows.usrType)
    AND (coalesce(usrGridRows.usrInfo, '') = '' OR u.namesurname ILIKE '%' || usrGridRows.usrInfo || '%'
         OR u.username ILIKE '%' || usrGridRows.usrInfo || '%' OR u.title ILIKE '%' || usrGridRows.usrInfo || '%');
$$;

CREATE OR REPLACE FUNCTION dbo.usrGridPage(depID integer, usrType integer, usrInfo varchar, srec integer)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, username varchar, TValue varchar, sube varchar, birimler varchar, useron boolean)
LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname, u.title, u.username, t.typeName, s.name,
         coalesce((SELECT string_agg(b.name, ', ' ORDER BY b.name) FROM dbo.Users2Department d JOIN dbo.dfTree b ON b.id = d.department_id
                   WHERE d.u_rid = u.urid), '')::varchar, u.useron
  FROM dbo.usrGridRows(depID, usrType, usrInfo) u LEFT JOIN dbo.UserTypes t ON t.USRType = u.USRType LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  ORDER BY u.namesurname, u.urid OFFSET greatest(coalesce(srec, 0), 0) LIMIT 10;
$$;

CREATE OR REPLACE FUNCTION dbo.rcDep2Users(depID integer, usrInfo varchar DEFAULT '') RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.usrGridRows(rcDep2Users.depID, NULL, rcDep2Users.usrInfo);
$$;
CREATE OR REPLACE FUNCTION dbo.rcAllUsers(usrInfo varchar DEFAULT '') RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.usrGridRows(NULL, NULL, rcAllUsers.usrInfo);
$$;
CREATE OR REPLACE FUNCTION dbo.rcUsersOfTp(USRType integer, usrInfo varchar DEFAULT '') RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.usrGridRows(NULL, rcUsersOfTp.USRType, rcUsersOfTp.usrInfo);
$$;
CREATE OR REPLACE FUNCTION dbo.sDep2Users(depID integer, usrInfo varchar DEFAULT '', srec integer DEFAULT 0)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, username varchar, TValue varchar, sube varchar, birimler varchar, useron boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.usrGridPage(sDep2Users.depID, NULL, sDep2Users.usrInfo, sDep2Users.srec); $$;
CREATE OR REPLACE FUNCTION dbo.sAllUsers(usrInfo varchar DEFAULT '', srec integer DEFAULT 0)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, username varchar, TValue varchar, sube varchar, birimler varchar, useron boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.usrGridPage(NULL, NULL, sAllUsers.usrInfo, sAllUsers.srec); $$;
CREATE OR REPLACE FUNCTION dbo.sUsersOfTp(USRType integer, usrInfo varchar DEFAULT '', srec integer DEFAULT 0)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, username varchar, TValue varchar, sube varchar, birimler varchar, useron boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.usrGridPage(NULL, sUsersOfTp.USRType, sUsersOfTp.usrInfo, sUsersOfTp.srec); $$;

-- One user: name, title, user name, type, type name, branch.
CREATE OR REPLACE FUNCTION dbo.sUsers4(urid integer)
RETURNS TABLE(namesurname varchar, title varchar, username varchar, USRType integer, TValue varchar, sblg varchar)
LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, u.username, u.USRType, coalesce(t.typeName, '')::varchar, coalesce(s.name, '')::varchar
  FROM dbo.Users u LEFT JOIN dbo.UserTypes t ON t.USRType = u.USRType LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE u.urid = sUsers4.urid AND NOT u.silindi;
$$;

-- Outgoing documents and forwardings waiting for the user's approval.
CREATE OR REPLACE FUNCTION dbo.usrOnyEvrak(urid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.gi2usr2onay2 a JOIN dbo.GidenEvrak g ON g.giEvrakID = a.giEvrakID
  WHERE a.usr_id = $1 AND a.onay_tip_id = 0 AND g.eiptal = 0 AND g.ebitti = 0;
$$;
CREATE OR REPLACE FUNCTION dbo.usrOnyHavale(urid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.geHavale h WHERE h.OnayUsrID = $1 AND h.onay_tip_id = 1 AND NOT h.iptal;
$$;

CREATE OR REPLACE FUNCTION dbo.sUsers10(urid integer, chkOnayEvrak boolean DEFAULT true)
RETURNS TABLE(namesurname varchar, title varchar, gsm varchar, username varchar, onyEvrak integer, onyHavale integer)
LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, u.gsm, u.username,
         CASE WHEN sUsers10.chkOnayEvrak THEN dbo.usrOnyEvrak(u.urid) ELSE 0 END,
         CASE WHEN sUsers10.chkOnayEvrak THEN dbo.usrOnyHavale(u.urid) ELSE 0 END
  FROM dbo.Users u WHERE u.urid = sUsers10.urid AND NOT u.silindi;
$$;

CREATE OR REPLACE FUNCTION dbo.sUsers11(urid integer) RETURNS TABLE(USRType integer) LANGUAGE sql STABLE AS $$
  SELECT u.USRType FROM dbo.Users u WHERE u.urid = sUsers11.urid AND NOT u.silindi;
$$;

CREATE OR REPLACE FUNCTION dbo.sUsers12(urid integer)
RETURNS TABLE(USRType integer, izinliyim boolean, namesurname varchar, title varchar, phone varchar, gsm varchar, mail varchar,
  username varchar, useron boolean, TValue varchar, usrSbInf varchar, tcno varchar, list_only boolean, digiOn boolean,
  userExpration timestamp, userExprationEnd timestamp, proxyUsr varchar) LANGUAGE sql STABLE AS $$
  SELECT u.USRType, u.izinliyim, u.namesurname, u.title, u.phone, u.gsm, u.mail, u.username, u.useron,
         coalesce(t.typeName, '')::varchar, coalesce(s.name, '')::varchar, coalesce(u.tcno::varchar, ''), u.list_only, u.digiOn,
         u.userExpration, u.userExprationEnd,
         coalesce((SELECT p.namesurname || ' (' || p.username || ')' FROM dbo.Users p WHERE p.urid = u.proxyusrid AND u.izinliyim), '')::varchar
  FROM dbo.Users u LEFT JOIN dbo.UserTypes t ON t.USRType = u.USRType LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE u.urid = sUsers12.urid AND NOT u.silindi;
$$;

-- Handover source: who, and what he holds (locks, shares made, shares received, approvals waiting).
CREATE OR REPLACE FUNCTION dbo.sUsers13(rid integer)
RETURNS TABLE(namesurname varchar, title varchar, username varchar, TValue varchar, sbx varchar, lckdocs integer, shr1 integer,
  shr2 integer, onyEvrak integer, onyHavale integer) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, u.username, coalesce(t.typeName, '')::varchar, coalesce(s.name, '')::varchar,
         (SELECT count(*)::integer FROM dbo.LockedDocuments l WHERE l.usrid = u.urid),
         (SELECT count(*)::integer FROM dbo.EvrakPaylas p WHERE p.usrid = u.urid),
         (SELECT count(*)::integer FROM dbo.EvrakPaylas p WHERE p.u_rid = u.urid),
         dbo.usrOnyEvrak(u.urid), dbo.usrOnyHavale(u.urid)
  FROM dbo.Users u LEFT JOIN dbo.UserTypes t ON t.USRType = u.USRType LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE u.urid = sUsers13.rid AND NOT u.silindi;
$$;

-- Handover target by user name (open accounts).
CREATE OR REPLACE FUNCTION dbo.sUsers14(username varchar)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, sbx varchar, username varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname, u.title, coalesce(s.name, '')::varchar, u.username
  FROM dbo.Users u LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE lower(u.username) = lower(trim(sUsers14.username)) AND u.useron AND NOT u.silindi;
$$;

-- New user id, taken before the insert.
CREATE OR REPLACE FUNCTION dbo.getRef_Users() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.users', 'urid'))::integer;
$$;

-- New user: 0 made, 1 user name already used, 2 national id already used, -1 no branch.
-- The user joins the chosen groups (usrGrpIds "3,7,"), gets the page rights of the chosen template,
-- and is put in the chosen destination group (grpId) of his branch.
CREATE OR REPLACE FUNCTION dbo.iUsers(urid integer, urid2 integer, sb_ID integer, USRType integer, namesurname varchar, tcno bigint,
  title varchar, phone varchar, gsm varchar, mail varchar, username varchar, userpassword varchar, useron boolean, userIP varchar DEFAULT '',
  grpId integer DEFAULT NULL, sndEml boolean DEFAULT false, sndSms boolean DEFAULT false, permsId integer DEFAULT NULL,
  usrGrpIds varchar DEFAULT '', list_only boolean DEFAULT false, digiOn boolean DEFAULT false,
  userExpration timestamp DEFAULT NULL, userExprationEnd timestamp DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE k integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = iUsers.sb_ID) THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Users u WHERE lower(u.username) = lower(trim(iUsers.username))) THEN RETURN 1; END IF;
  IF coalesce(iUsers.tcno, 0) > 0 AND EXISTS (SELECT 1 FROM dbo.Users u WHERE u.tcno = iUsers.tcno AND NOT u.silindi) THEN RETURN 2; END IF;
  SELECT t.kurum_ID INTO k FROM dbo.dfTree t WHERE t.id = iUsers.sb_ID;
  INSERT INTO dbo.Users (urid, kurum_ID, sb_ID, USRType, namesurname, title, tcno, phone, gsm, mail, username, userpassword, useron,
    pwdChange, list_only, digiOn, userExpration, userExprationEnd, insUsrID)
  VALUES (iUsers.urid, k, iUsers.sb_ID, iUsers.USRType, iUsers.namesurname, iUsers.title, nullif(iUsers.tcno, 0), iUsers.phone,
    iUsers.gsm, iUsers.mail, trim(iUsers.username), iUsers.userpassword, iUsers.useron, true, iUsers.list_only, iUsers.digiOn,
    iUsers.userExpration, iUsers.userExprationEnd, iUsers.urid2);
  INSERT INTO dbo.User2UserGroups (grpId, usrId, insUsrID)
  SELECT DISTINCT g.groupId, iUsers.urid, iUsers.urid2 FROM dbo.UserGroups g
  WHERE g.groupId::text = ANY (string_to_array(coalesce(iUsers.usrGrpIds, ''), ','));
  INSERT INTO dbo.UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  SELECT iUsers.urid, d.PageName, d.idEnter, d.idDetail, d.idReport, d.idIns, d.idEdt, d.idDel, d.idSearch, d.idPageLog
  FROM dbo.PermissionTemplatesDetail d WHERE d.PermsId = iUsers.permsId;
  IF iUsers.grpId IS NOT NULL AND EXISTS (SELECT 1 FROM dbo.YerGruplari y WHERE y.grp_id = iUsers.grpId) THEN
    INSERT INTO dbo.YerGrupDetay (grp_id, gTipi, sici_id, gyer, sndSms, sndEml)
    VALUES (iUsers.grpId, 3, iUsers.urid, iUsers.namesurname || ' - ' || iUsers.title, coalesce(iUsers.sndSms, false), coalesce(iUsers.sndEml, false));
  END IF;
  RETURN 0;
END $$;

-- Edit a user: 1 saved, -2 national id used by another user, -1 not found.
CREATE OR REPLACE FUNCTION dbo.uUsers4(urid integer, urid2 integer, namesurname varchar, tcno bigint, title varchar, phone varchar,
  gsm varchar, mail varchar, list_only boolean, digiOn boolean, userIP varchar DEFAULT '',
  userExpration timestamp DEFAULT NULL, userExprationEnd timestamp DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF coalesce(uUsers4.tcno, 0) > 0 AND EXISTS (SELECT 1 FROM dbo.Users u WHERE u.tcno = uUsers4.tcno AND u.urid <> uUsers4.urid AND NOT u.silindi) THEN
    RETURN -2;
  END IF;
  UPDATE dbo.Users SET namesurname = uUsers4.namesurname, tcno = nullif(uUsers4.tcno, 0), title = uUsers4.title, phone = uUsers4.phone,
    gsm = uUsers4.gsm, mail = uUsers4.mail, list_only = uUsers4.list_only, digiOn = uUsers4.digiOn,
    userExpration = uUsers4.userExpration, userExprationEnd = uUsers4.userExprationEnd, uCDt = now()
  WHERE Users.urid = uUsers4.urid AND NOT silindi;
  IF NOT FOUND THEN RETURN -1; END IF;
  RETURN 1;
END $$;

-- Move a user to another branch: 1 done (his units and approvers are dropped), -2 the branch is not one of
-- the acting user's branches, -1 not found.
CREATE OR REPLACE FUNCTION dbo.uUserSb(urid integer, urid2 integer, usrsbID integer, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.sSube(uUserSb.urid2) s WHERE s.id = uUserSb.usrsbID) THEN RETURN -2; END IF;
  UPDATE dbo.Users SET sb_ID = uUserSb.usrsbID, uCDt = now() WHERE Users.urid = uUserSb.urid AND NOT silindi AND sb_ID <> uUserSb.usrsbID;
  IF NOT FOUND THEN
    RETURN CASE WHEN EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = uUserSb.urid AND u.sb_ID = uUserSb.usrsbID) THEN 0 ELSE -1 END;
  END IF;
  DELETE FROM dbo.Users2Department d WHERE d.u_rid = uUserSb.urid;
  DELETE FROM dbo.User2Users x WHERE x.u_rid = uUserSb.urid;
  RETURN 1;
END $$;

-- Rename a user: 1 done, -2 a top user's name only by a top user, -3 name used, -4 old name does not match, -5 too short.
CREATE OR REPLACE FUNCTION dbo.uUsers8(ousername varchar, nusername varchar, urid integer, urid2 integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE u dbo.Users;
BEGIN
  SELECT * INTO u FROM dbo.Users x WHERE x.urid = uUsers8.urid AND NOT x.silindi;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF lower(u.username) <> lower(trim(uUsers8.ousername)) THEN RETURN -4; END IF;
  IF length(trim(uUsers8.nusername)) < 3 THEN RETURN -5; END IF;
  IF u.USRType = 1 AND coalesce((SELECT x.USRType FROM dbo.Users x WHERE x.urid = uUsers8.urid2), 0) <> 1 THEN RETURN -2; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Users x WHERE lower(x.username) = lower(trim(uUsers8.nusername)) AND x.urid <> uUsers8.urid) THEN RETURN -3; END IF;
  UPDATE dbo.Users SET username = trim(uUsers8.nusername), uCDt = now() WHERE Users.urid = uUsers8.urid;
  RETURN 1;
END $$;

-- Open/close an account: the new state (1 open, 0 closed); -1 not found.
CREATE OR REPLACE FUNCTION dbo.dUsers(urid integer, UsrID integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r boolean;
BEGIN
  UPDATE dbo.Users SET useron = NOT useron, loginFail = 0, uCDt = now() WHERE Users.urid = dUsers.urid AND NOT silindi RETURNING useron INTO r;
  IF NOT FOUND THEN RETURN -1; END IF;
  RETURN CASE WHEN r THEN 1 ELSE 0 END;
END $$;

-- Delete a user: 0 deleted, -2 not found, -3 own account, else the count of documents and records still his.
CREATE OR REPLACE FUNCTION dbo.dusers2(id integer, DeletedUsrId integer, sb_ID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = dusers2.id AND NOT u.silindi) THEN RETURN -2; END IF;
  IF dusers2.id = dusers2.DeletedUsrId THEN RETURN -3; END IF;
  SELECT (SELECT count(*) FROM dbo.GelenEvrak e WHERE e.ekleyenKullaniciID = dusers2.id)
       + (SELECT count(*) FROM dbo.a_GelenEvrak e WHERE e.ekleyenKullaniciID = dusers2.id)
       + (SELECT count(*) FROM dbo.GidenEvrak e WHERE e.ekleyenKullaniciID = dusers2.id OR e.usr_id = dusers2.id)
       + (SELECT count(*) FROM dbo.a_GidenEvrak e WHERE e.ekleyenKullaniciID = dusers2.id OR e.usr_id = dusers2.id)
       + (SELECT count(*) FROM dbo.gi2usr2onay2 a WHERE a.usr_id = dusers2.id)
       + (SELECT count(*) FROM dbo.geHavale h WHERE h.EkleyenUsrID = dusers2.id OR h.OnayUsrID = dusers2.id)
       + (SELECT count(*) FROM dbo.geHavaleUsr h WHERE h.HavaleUsr AND h.havaleID = dusers2.id)
       + (SELECT count(*) FROM dbo.TaslakEvrak t WHERE t.u_rid = dusers2.id)
    INTO n;
  IF n > 0 THEN RETURN n; END IF;
  DELETE FROM dbo.UserPerms p WHERE p.urid = dusers2.id;
  DELETE FROM dbo.UserShortcuts s WHERE s.urid = dusers2.id;
  DELETE FROM dbo.User2UserGroups g WHERE g.usrId = dusers2.id;
  DELETE FROM dbo.Users2Department d WHERE d.u_rid = dusers2.id;
  DELETE FROM dbo.sbsys s WHERE s.usrID = dusers2.id;
  DELETE FROM dbo.User2Users x WHERE x.u_rid = dusers2.id OR x.u_rid2 = dusers2.id;
  DELETE FROM dbo.TopicPerms t WHERE t.dvpsid IN (SELECT v.dvpsid FROM dbo.DocViewPerms v WHERE v.usrid = dusers2.id);
  DELETE FROM dbo.DocViewPerms v WHERE v.usrid = dusers2.id;
  UPDATE dbo.Users SET silindi = true, useron = false, uCDt = now() WHERE urid = dusers2.id;
  RETURN 0;
END $$;

-- Administrator's password reset: the temporary password is to be changed at the next sign-in. 1 done, 0 not found.
CREATE OR REPLACE FUNCTION dbo.uUsers3(urid integer, Pass varchar, urid2 integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.Users SET userpassword = uUsers3.Pass, pwdChange = true, loginFail = 0, uCDt = now()
  WHERE Users.urid = uUsers3.urid AND NOT silindi;
  RETURN CASE WHEN FOUND THEN 1 ELSE 0 END;
END $$;

-- ---------------------------------------------------------------- page permissions
CREATE OR REPLACE FUNCTION dbo.sUserPerms2(UserID integer)
RETURNS TABLE(PageName varchar, PageTitle varchar, idEnter boolean, idDetail boolean, idReport boolean, idIns boolean, idEdt boolean,
  idDel boolean, idSearch boolean, idPageLog boolean) LANGUAGE sql STABLE AS $$
  SELECT p.PageName, p.PageTitle, coalesce(x.idEnter, false), coalesce(x.idDetail, false), coalesce(x.idReport, false),
         coalesce(x.idIns, false), coalesce(x.idEdt, false), coalesce(x.idDel, false), coalesce(x.idSearch, false), coalesce(x.idPageLog, false)
  FROM dbo.Pages p LEFT JOIN dbo.UserPerms x ON x.PageName = p.PageName AND x.urid = sUserPerms2.UserID
  ORDER BY p.menuOrder, p.PageName;
$$;

CREATE OR REPLACE FUNCTION dbo.uUserPerms(urid integer, PageName varchar, idEnter boolean, idDetail boolean, idReport boolean,
  idIns boolean, idEdt boolean, idDel boolean, idSearch boolean, idPageLog boolean, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.UserPerms AS p (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  VALUES (uUserPerms.urid, uUserPerms.PageName, uUserPerms.idEnter, uUserPerms.idDetail, uUserPerms.idReport, uUserPerms.idIns,
          uUserPerms.idEdt, uUserPerms.idDel, uUserPerms.idSearch, uUserPerms.idPageLog)
  ON CONFLICT (urid, PageName) DO UPDATE SET idEnter = EXCLUDED.idEnter, idDetail = EXCLUDED.idDetail, idReport = EXCLUDED.idReport,
    idIns = EXCLUDED.idIns, idEdt = EXCLUDED.idEdt, idDel = EXCLUDED.idDel, idSearch = EXCLUDED.idSearch, idPageLog = EXCLUDED.idPageLog;
$$;

-- Reset a user's (urid2) rights to those of the permission templates of his active groups.
CREATE OR REPLACE FUNCTION dbo.uResetUserPerms(urid integer, urid2 integer, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.UserPerms p WHERE p.urid = uResetUserPerms.urid2;
  INSERT INTO dbo.UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  SELECT uResetUserPerms.urid2, d.PageName, bool_or(d.idEnter), bool_or(d.idDetail), bool_or(d.idReport), bool_or(d.idIns),
         bool_or(d.idEdt), bool_or(d.idDel), bool_or(d.idSearch), bool_or(d.idPageLog)
  FROM dbo.UserActiveGroups(uResetUserPerms.urid2) g JOIN dbo.PermissionTemplatesDetail d ON d.PermsId = g.perms_template_id
  GROUP BY d.PageName;
$$;

-- One page's rights for every user of a type in a branch: the count of users, -2 unknown page, type or branch.
CREATE OR REPLACE FUNCTION dbo.uUsersPerms(usrID integer, userIP varchar, PageName varchar, subeId integer, USRType integer,
  idEnter boolean, idDetail boolean, idReport boolean, idIns boolean, idEdt boolean, idDel boolean, idSearch boolean, idPageLog boolean)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.Pages p WHERE p.PageName = uUsersPerms.PageName)
     OR NOT EXISTS (SELECT 1 FROM dbo.UserTypes t WHERE t.USRType = uUsersPerms.USRType)
     OR NOT EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = uUsersPerms.subeId) THEN
    RETURN -2;
  END IF;
  INSERT INTO dbo.UserPerms AS p (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  SELECT u.urid, uUsersPerms.PageName, uUsersPerms.idEnter, uUsersPerms.idDetail, uUsersPerms.idReport, uUsersPerms.idIns,
         uUsersPerms.idEdt, uUsersPerms.idDel, uUsersPerms.idSearch, uUsersPerms.idPageLog
  FROM dbo.Users u WHERE u.sb_ID = uUsersPerms.subeId AND u.USRType = uUsersPerms.USRType AND NOT u.silindi
  ON CONFLICT ON CONSTRAINT userperms_pkey DO UPDATE SET idEnter = EXCLUDED.idEnter, idDetail = EXCLUDED.idDetail, idReport = EXCLUDED.idReport,
    idIns = EXCLUDED.idIns, idEdt = EXCLUDED.idEdt, idDel = EXCLUDED.idDel, idSearch = EXCLUDED.idSearch, idPageLog = EXCLUDED.idPageLog;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;

-- ---------------------------------------------------------------- subject (topic) permissions
-- The document types a user sees in one list (geevr 0 creator, 1 sees, 2 superior, 3 support).
CREATE OR REPLACE FUNCTION dbo.sDocViewPerms(urid integer, geevr integer DEFAULT 0)
RETURNS TABLE(dvpsid integer, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT v.dvpsid, (coalesce(e.ad, v.doctp::varchar) || CASE v.topicvw WHEN 1 THEN ' (Konu bazında)' ELSE '' END)::varchar
  FROM dbo.DocViewPerms v LEFT JOIN dbo.EvrakTurleri e ON e.evrakturu = v.doctp
  WHERE v.usrid = sDocViewPerms.urid AND v.geevr = sDocViewPerms.geevr ORDER BY e.ad, v.dvpsid;
$$;

-- topicvw: 1 only the chosen subjects (true), 0 every subject (false), else not set (null).
CREATE OR REPLACE FUNCTION dbo.sDocViewPerms2(dvpsid integer) RETURNS TABLE(topicvw boolean) LANGUAGE sql STABLE AS $$
  SELECT CASE v.topicvw WHEN 1 THEN true WHEN 0 THEN false END FROM dbo.DocViewPerms v WHERE v.dvpsid = sDocViewPerms2.dvpsid;
$$;

-- Give a document type in one list: the record id (also when it was there), -1 unknown type or user.
CREATE OR REPLACE FUNCTION dbo.iDocViewPerms(urid integer, doctp integer, geevr integer DEFAULT 0, topicvw boolean DEFAULT false)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iDocViewPerms.urid) THEN RETURN -1; END IF;
  SELECT v.dvpsid INTO r FROM dbo.DocViewPerms v
  WHERE v.usrid = iDocViewPerms.urid AND v.doctp = iDocViewPerms.doctp AND v.geevr = iDocViewPerms.geevr;
  IF FOUND THEN RETURN r; END IF;
  INSERT INTO dbo.DocViewPerms (usrid, doctp, topicvw, geevr)
  VALUES (iDocViewPerms.urid, iDocViewPerms.doctp, CASE WHEN iDocViewPerms.topicvw THEN 1 ELSE 0 END, iDocViewPerms.geevr)
  RETURNING DocViewPerms.dvpsid INTO r;
  RETURN r;
END $$;

CREATE OR REPLACE FUNCTION dbo.uDocViewPerms(urid integer, dvpsid integer, topicvw integer, usrID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.DocViewPerms SET topicvw = uDocViewPerms.topicvw, urid2 = uDocViewPerms.usrID
  WHERE DocViewPerms.dvpsid = uDocViewPerms.dvpsid AND usrid = uDocViewPerms.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.dDocViewPerms(urid integer, dvpsid integer, usrID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.TopicPerms t WHERE t.dvpsid = dDocViewPerms.dvpsid
    AND EXISTS (SELECT 1 FROM dbo.DocViewPerms v WHERE v.dvpsid = dDocViewPerms.dvpsid AND v.usrid = dDocViewPerms.urid);
  DELETE FROM dbo.DocViewPerms v WHERE v.dvpsid = dDocViewPerms.dvpsid AND v.usrid = dDocViewPerms.urid;
$$;

-- Subjects (file-plan folders; isgroup: a whole folder branch) given under one type.
CREATE OR REPLACE FUNCTION dbo.sTopicPerms(dvpsid integer)
RETURNS TABLE(konuID integer, itemcode varchar, konu varchar, isgroup boolean) LANGUAGE sql STABLE AS $$
  SELECT t.konuID, coalesce(k.itemcode, '')::varchar,
         (CASE WHEN t.isgroup THEN '(Alt klasörleriyle) ' ELSE '' END || coalesce(k.itemval, t.konuID::varchar))::varchar, t.isgroup
  FROM dbo.TopicPerms t LEFT JOIN dbo.Klasorler k ON k.id = t.konuID
  WHERE t.dvpsid = sTopicPerms.dvpsid ORDER BY k.itemcode, t.konuID;
$$;

CREATE OR REPLACE FUNCTION dbo.iTopicPerms(dvpsid integer, konuID integer, isgroup boolean, urid integer, usrID integer DEFAULT -1,
  userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.TopicPerms (dvpsid, konuID, usrId, isgroup, topicvw, geevr, urid2)
  SELECT v.dvpsid, iTopicPerms.konuID, iTopicPerms.urid, coalesce(iTopicPerms.isgroup, false), v.topicvw, v.geevr, iTopicPerms.usrID
  FROM dbo.DocViewPerms v
  WHERE v.dvpsid = iTopicPerms.dvpsid AND v.usrid = iTopicPerms.urid
    AND NOT EXISTS (SELECT 1 FROM dbo.TopicPerms t WHERE t.dvpsid = iTopicPerms.dvpsid AND t.konuID = iTopicPerms.konuID);
$$;

CREATE OR REPLACE FUNCTION dbo.dTopicPerms(urid integer, dvpsid integer, konuID integer, usrID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.TopicPerms t WHERE t.dvpsid = dTopicPerms.dvpsid AND t.konuID = dTopicPerms.konuID AND t.usrId = dTopicPerms.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.dTopicPerms2(urid integer, dvpsid integer, usrID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.TopicPerms t WHERE t.dvpsid = dTopicPerms2.dvpsid AND t.usrId = dTopicPerms2.urid;
$$;

-- Copy the subjects of a source document type (same list) to a target: the count copied,
-- -2 the source type is not given to the user in that list, -3 source and target are the same type.
CREATE OR REPLACE FUNCTION dbo.iTopicPerms2(urid integer, etp_kaynak integer, hedef_dvpsid integer, usrID integer DEFAULT -1,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE h dbo.DocViewPerms; s integer; n integer;
BEGIN
  SELECT * INTO h FROM dbo.DocViewPerms v WHERE v.dvpsid = iTopicPerms2.hedef_dvpsid AND v.usrid = iTopicPerms2.urid;
  IF NOT FOUND THEN RETURN -1; END IF;
  IF h.doctp = iTopicPerms2.etp_kaynak THEN RETURN -3; END IF;
  SELECT v.dvpsid INTO s FROM dbo.DocViewPerms v WHERE v.usrid = iTopicPerms2.urid AND v.doctp = iTopicPerms2.etp_kaynak AND v.geevr = h.geevr;
  IF NOT FOUND THEN RETURN -2; END IF;
  INSERT INTO dbo.TopicPerms (dvpsid, konuID, usrId, isgroup, topicvw, geevr, urid2)
  SELECT h.dvpsid, t.konuID, iTopicPerms2.urid, t.isgroup, h.topicvw, h.geevr, iTopicPerms2.usrID FROM dbo.TopicPerms t
  WHERE t.dvpsid = s AND NOT EXISTS (SELECT 1 FROM dbo.TopicPerms x WHERE x.dvpsid = h.dvpsid AND x.konuID = t.konuID);
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;

-- The target type gets every subject the user holds under his other types of the same list: the count added (0 none).
CREATE OR REPLACE FUNCTION dbo.iTopicPerms2All(urid integer, dvpsid integer, usrID integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE h dbo.DocViewPerms; n integer;
BEGIN
  SELECT * INTO h FROM dbo.DocViewPerms v WHERE v.dvpsid = iTopicPerms2All.dvpsid AND v.usrid = iTopicPerms2All.urid;
  IF NOT FOUND THEN RETURN -1; END IF;
  INSERT INTO dbo.TopicPerms (dvpsid, konuID, usrId, isgroup, topicvw, geevr, urid2)
  SELECT DISTINCT ON (t.konuID) h.dvpsid, t.konuID, iTopicPerms2All.urid, t.isgroup, h.topicvw, h.geevr, iTopicPerms2All.usrID
  FROM dbo.TopicPerms t JOIN dbo.DocViewPerms v ON v.dvpsid = t.dvpsid
  WHERE v.usrid = iTopicPerms2All.urid AND v.geevr = h.geevr AND v.dvpsid <> h.dvpsid
    AND NOT EXISTS (SELECT 1 FROM dbo.TopicPerms x WHERE x.dvpsid = h.dvpsid AND x.konuID = t.konuID);
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;

-- ---------------------------------------------------------------- units, approvers, branches
CREATE OR REPLACE FUNCTION dbo.sUsers2Dep(urid integer)
RETURNS TABLE(department_id integer, birim varchar, sube varchar, kalem boolean) LANGUAGE sql STABLE AS $$
  SELECT d.department_id, t.name, coalesce(s.name, '')::varchar, t.kalem
  FROM dbo.Users2Department d JOIN dbo.dfTree t ON t.id = d.department_id LEFT JOIN dbo.dfTree s ON s.id = dbo.dfTreeRoot(t.id)
  WHERE d.u_rid = sUsers2Dep.urid ORDER BY t.name;
$$;

-- Unit membership: 0 done, >0 already a member; the type rules: -1/-2 document user (one unit, registry units only),
-- -3/-4 normal user (one unit, no registry unit), -5 system user (none), -6/-9 active user (one registry unit),
-- -7 top user (needs none), -8 a branch itself, -10 another institution.
CREATE OR REPLACE FUNCTION dbo.iUsers2Department(u_rid integer, urid2 integer, department_id integer, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE u dbo.Users; t dbo.dfTree; n integer;
BEGIN
  SELECT * INTO u FROM dbo.Users x WHERE x.urid = iUsers2Department.u_rid AND NOT x.silindi;
  SELECT * INTO t FROM dbo.dfTree x WHERE x.id = iUsers2Department.department_id;
  IF u.urid IS NULL OR t.id IS NULL THEN RETURN -8; END IF;
  SELECT d.rid INTO n FROM dbo.Users2Department d WHERE d.u_rid = u.urid AND d.department_id = t.id;
  IF FOUND THEN RETURN n; END IF;
  IF t.kurum_ID <> u.kurum_ID THEN RETURN -10; END IF;
  IF t.parentId IS NULL THEN RETURN -8; END IF;
  SELECT count(*) INTO n FROM dbo.Users2Department d WHERE d.u_rid = u.urid;
  CASE u.USRType
    WHEN 1 THEN RETURN -7;
    WHEN 6 THEN RETURN -5;
    WHEN 3 THEN IF n > 0 THEN RETURN -1; END IF; IF NOT t.kalem THEN RETURN -2; END IF;
    WHEN 4 THEN IF NOT t.kalem THEN RETURN -6; END IF; IF n > 0 THEN RETURN -9; END IF;
    WHEN 5 THEN IF n > 0 THEN RETURN -3; END IF; IF t.kalem THEN RETURN -4; END IF;
    ELSE NULL;
  END CASE;
  INSERT INTO dbo.Users2Department (u_rid, department_id) VALUES (u.urid, t.id);
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.dUsers2Department(u_rid integer, urid2 integer, department_id integer, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.Users2Department d WHERE d.u_rid = dUsers2Department.u_rid AND d.department_id = dUsers2Department.department_id;
$$;

-- Approvers (isHavaleUsr false) and forwarding assignees (true) of a user.
CREATE OR REPLACE FUNCTION dbo.sUser2UsRows(urid integer, havale boolean)
RETURNS TABLE(u_rid2 integer, namesurname varchar, title varchar, username varchar, sube varchar) LANGUAGE sql STABLE AS $$
  SELECT x.u_rid2, u.namesurname, u.title, u.username, coalesce(s.name, '')::varchar
  FROM dbo.User2Users x JOIN dbo.Users u ON u.urid = x.u_rid2 LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE x.u_rid = sUser2UsRows.urid AND x.isHavaleUsr = sUser2UsRows.havale ORDER BY u.namesurname;
$$;
CREATE OR REPLACE FUNCTION dbo.sUser2Us(urid integer)
RETURNS TABLE(u_rid2 integer, namesurname varchar, title varchar, username varchar, sube varchar) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sUser2UsRows(sUser2Us.urid, false);
$$;
CREATE OR REPLACE FUNCTION dbo.sUser2Us_havale(urid integer)
RETURNS TABLE(u_rid2 integer, namesurname varchar, title varchar, username varchar, sube varchar) LANGUAGE sql STABLE AS $$
  SELECT * FROM dbo.sUser2UsRows(sUser2Us_havale.urid, true);
$$;

-- Add an approver / forwarding assignee: 0 done, its record id when already listed, -10 another institution, -1 not found.
CREATE OR REPLACE FUNCTION dbo.iUser2Users(u_rid integer, u_rid2 integer, iusr integer DEFAULT -1, isHavaleUsr boolean DEFAULT false,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF iUser2Users.u_rid = iUser2Users.u_rid2 THEN RETURN -1; END IF;
  IF (SELECT count(*) FROM dbo.Users u WHERE u.urid IN (iUser2Users.u_rid, iUser2Users.u_rid2) AND NOT u.silindi) <> 2 THEN RETURN -1; END IF;
  IF (SELECT count(DISTINCT u.kurum_ID) FROM dbo.Users u WHERE u.urid IN (iUser2Users.u_rid, iUser2Users.u_rid2)) > 1 THEN RETURN -10; END IF;
  SELECT x.rid INTO r FROM dbo.User2Users x
  WHERE x.u_rid = iUser2Users.u_rid AND x.u_rid2 = iUser2Users.u_rid2 AND x.isHavaleUsr = coalesce(iUser2Users.isHavaleUsr, false);
  IF FOUND THEN RETURN r; END IF;
  INSERT INTO dbo.User2Users (u_rid, u_rid2, isHavaleUsr) VALUES (iUser2Users.u_rid, iUser2Users.u_rid2, coalesce(iUser2Users.isHavaleUsr, false));
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.dUser2Users(u_rid integer, u_rid2 integer, iusr integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.User2Users x WHERE x.u_rid = dUser2Users.u_rid AND x.u_rid2 = dUser2Users.u_rid2 AND NOT x.isHavaleUsr;
$$;
CREATE OR REPLACE FUNCTION dbo.dUser2Users_havale(u_rid integer, u_rid2 integer, iusr integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.User2Users x WHERE x.u_rid = dUser2Users_havale.u_rid AND x.u_rid2 = dUser2Users_havale.u_rid2 AND x.isHavaleUsr;
$$;

-- Branches a user may act for besides his own (sbsys), and the system users of a branch.
CREATE OR REPLACE FUNCTION dbo.ssbsys(UsrID integer) RETURNS TABLE(sbID integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT s.sbID, t.name FROM dbo.sbsys s JOIN dbo.dfTree t ON t.id = s.sbID WHERE s.usrID = ssbsys.UsrID ORDER BY t.name;
$$;
CREATE OR REPLACE FUNCTION dbo.isbsys(urid integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.sbsys (sbID, usrID) SELECT isbsys.sbId, isbsys.urid
  WHERE EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = isbsys.sbId AND t.parentId IS NULL)
    AND EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = isbsys.urid) ON CONFLICT DO NOTHING;
$$;
CREATE OR REPLACE FUNCTION dbo.dsbsys(urid integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.sbsys s WHERE s.sbID = dsbsys.sbId AND s.usrID = dsbsys.urid;
$$;
CREATE OR REPLACE FUNCTION dbo.ssbsysUsrID(sbId integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT string_agg(u.namesurname || ' (' || u.username || ')', ', ' ORDER BY u.namesurname)
                   FROM dbo.sbsys s JOIN dbo.Users u ON u.urid = s.usrID WHERE s.sbID = ssbsysUsrID.sbId AND NOT u.silindi), '')::varchar;
$$;

-- Branch manager (sbcnf.yoneticiID) and the branches a manager runs.
CREATE OR REPLACE FUNCTION dbo.ssbcnfYoneticiID(sbid integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT c.yoneticiID FROM dbo.sbcnf c JOIN dbo.Users u ON u.urid = c.yoneticiID AND NOT u.silindi
                   WHERE c.sbID = ssbcnfYoneticiID.sbid), -1);
$$;
CREATE OR REPLACE FUNCTION dbo.ssbcnf_subeler(yoneticiID integer) RETURNS TABLE(sbID integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT c.sbID, t.name FROM dbo.sbcnf c JOIN dbo.dfTree t ON t.id = c.sbID WHERE c.yoneticiID = ssbcnf_subeler.yoneticiID ORDER BY t.name;
$$;

-- Handover (devir) of a user's work (mrid) to another user (mrid2), confirmed with the acting user's password.
-- lckdcs/shr1/shr2: locks, shares made, shares received: 1 hand over, 0 remove, -1 leave.
-- 1 done, 0 wrong password or users, -2 the target already manages a branch that is to be handed over.
CREATE OR REPLACE FUNCTION dbo.uUsers2Users(UserID integer, mrid integer, mrid2 integer, lckdcs integer DEFAULT -1, shr1 integer DEFAULT -1,
  shr2 integer DEFAULT -1, userIP varchar DEFAULT '', mrid2pwd varchar DEFAULT '', chkDeleteAllRelations boolean DEFAULT false,
  DisableSourceUser boolean DEFAULT false, PermsSource2Targer boolean DEFAULT false, TeslimSubeId integer DEFAULT -1)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE s integer := uUsers2Users.mrid; t integer := uUsers2Users.mrid2;
BEGIN
  IF s = t OR NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = uUsers2Users.UserID AND u.userpassword = uUsers2Users.mrid2pwd)
     OR (SELECT count(*) FROM dbo.Users u WHERE u.urid IN (s, t) AND NOT u.silindi) <> 2 THEN
    RETURN 0;
  END IF;
  IF EXISTS (SELECT 1 FROM dbo.sbcnf c WHERE c.yoneticiID = s AND (uUsers2Users.TeslimSubeId <= 0 OR c.sbID = uUsers2Users.TeslimSubeId))
     AND EXISTS (SELECT 1 FROM dbo.sbcnf c WHERE c.yoneticiID = t) THEN
    RETURN -2;
  END IF;
  UPDATE dbo.sbcnf c SET yoneticiID = t WHERE c.yoneticiID = s AND (uUsers2Users.TeslimSubeId <= 0 OR c.sbID = uUsers2Users.TeslimSubeId);
  -- approvals and forwardings waiting for the source
  UPDATE dbo.gi2usr2onay2 a SET usr_id = t WHERE a.usr_id = s AND a.onay_tip_id = 0;
  UPDATE dbo.geHavale h SET OnayUsrID = t WHERE h.OnayUsrID = s AND h.onay_tip_id = 1 AND NOT h.iptal;
  UPDATE dbo.geHavaleUsr h SET havaleID = t WHERE h.HavaleUsr AND h.havaleID = s AND NOT h.okundu AND NOT h.iptal;
  UPDATE dbo.Kalem2User k SET u_rid = t WHERE k.u_rid = s AND NOT k.Okundu;
  UPDATE dbo.Taslak2User x SET u_rid = t WHERE x.u_rid = s
    AND NOT EXISTS (SELECT 1 FROM dbo.Taslak2User y WHERE y.ekID = x.ekID AND y.u_rid = t);
  -- locks and shares
  IF uUsers2Users.lckdcs = 1 THEN UPDATE dbo.LockedDocuments l SET usrid = t WHERE l.usrid = s;
  ELSIF uUsers2Users.lckdcs = 0 THEN
    DELETE FROM dbo.LockedDocuments2Users x WHERE x.rclockId IN (SELECT l.rclockId FROM dbo.LockedDocuments l WHERE l.usrid = s);
    DELETE FROM dbo.LockedDocuments l WHERE l.usrid = s;
  END IF;
  IF uUsers2Users.shr1 = 1 THEN UPDATE dbo.EvrakPaylas p SET usrid = t WHERE p.usrid = s;
  ELSIF uUsers2Users.shr1 = 0 THEN DELETE FROM dbo.EvrakPaylas p WHERE p.usrid = s; END IF;
  IF uUsers2Users.shr2 = 1 THEN UPDATE dbo.EvrakPaylas p SET u_rid = t WHERE p.u_rid = s;
  ELSIF uUsers2Users.shr2 = 0 THEN DELETE FROM dbo.EvrakPaylas p WHERE p.u_rid = s; END IF;
  -- the target takes the source's place as approver, and his units
  UPDATE dbo.User2Users x SET u_rid2 = t WHERE x.u_rid2 = s AND x.u_rid <> t
    AND NOT EXISTS (SELECT 1 FROM dbo.User2Users y WHERE y.u_rid = x.u_rid AND y.u_rid2 = t AND y.isHavaleUsr = x.isHavaleUsr);
  INSERT INTO dbo.Users2Department (u_rid, department_id)
  SELECT t, d.department_id FROM dbo.Users2Department d WHERE d.u_rid = s ON CONFLICT DO NOTHING;
  IF uUsers2Users.PermsSource2Targer THEN
    INSERT INTO dbo.UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
    SELECT t, p.PageName, p.idEnter, p.idDetail, p.idReport, p.idIns, p.idEdt, p.idDel, p.idSearch, p.idPageLog FROM dbo.UserPerms p WHERE p.urid = s
    ON CONFLICT (urid, PageName) DO UPDATE SET idEnter = EXCLUDED.idEnter, idDetail = EXCLUDED.idDetail, idReport = EXCLUDED.idReport,
      idIns = EXCLUDED.idIns, idEdt = EXCLUDED.idEdt, idDel = EXCLUDED.idDel, idSearch = EXCLUDED.idSearch, idPageLog = EXCLUDED.idPageLog;
  END IF;
  IF uUsers2Users.chkDeleteAllRelations THEN
    DELETE FROM dbo.Users2Department d WHERE d.u_rid = s;
    DELETE FROM dbo.User2Users x WHERE x.u_rid = s OR x.u_rid2 = s;
    DELETE FROM dbo.User2UserGroups g WHERE g.usrId = s;
    DELETE FROM dbo.sbsys b WHERE b.usrID = s;
  END IF;
  IF uUsers2Users.DisableSourceUser THEN UPDATE dbo.Users SET useron = false, uCDt = now() WHERE urid = s; END IF;
  IF EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = s AND u.proxyusrid = t) THEN
    UPDATE dbo.Users SET izinliyim = false, proxyusrid = -1 WHERE urid = s;
  END IF;
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- user groups
CREATE OR REPLACE FUNCTION dbo.sUserGroups()
RETURNS TABLE(groupId integer, groupName varchar, groupExplain varchar, groupOn boolean, perms_template_id integer, PermsName varchar,
  subeler varchar, kullaniciSayisi bigint) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName, g.groupExplain, g.groupOn, g.perms_template_id, coalesce(p.PermsName, '')::varchar,
         coalesce((SELECT string_agg(t.name, ', ' ORDER BY t.name) FROM dbo.UserGroups2Sb x JOIN dbo.dfTree t ON t.id = x.sbID
                   WHERE x.grpId = g.groupId), '')::varchar,
         (SELECT count(*) FROM dbo.User2UserGroups m WHERE m.grpId = g.groupId)
  FROM dbo.UserGroups g LEFT JOIN dbo.PermissionTemplates p ON p.PermsId = g.perms_template_id ORDER BY g.groupName;
$$;

CREATE OR REPLACE FUNCTION dbo.sUserGroups2(rid integer)
RETURNS TABLE(groupName varchar, groupExplain varchar, groupOn boolean, groupExpration timestamp, groupExprationEnd timestamp,
  perms_template_id varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupName, g.groupExplain, g.groupOn, g.groupExpration, g.groupExprationEnd, coalesce(g.perms_template_id, -1)::varchar
  FROM dbo.UserGroups g WHERE g.groupId = sUserGroups2.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sUserGroups4(rid integer) RETURNS TABLE(groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupName FROM dbo.UserGroups g WHERE g.groupId = sUserGroups4.rid;
$$;

-- Groups not yet given to a branch; groups the user is not in (6) and is in (7); every group (8).
CREATE OR REPLACE FUNCTION dbo.sUserGroups5(sbId integer) RETURNS TABLE(groupId integer, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName FROM dbo.UserGroups g
  WHERE NOT EXISTS (SELECT 1 FROM dbo.UserGroups2Sb x WHERE x.grpId = g.groupId AND x.sbID = sUserGroups5.sbId) ORDER BY g.groupName;
$$;
CREATE OR REPLACE FUNCTION dbo.sUserGroups6(urid integer) RETURNS TABLE(groupId integer, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName FROM dbo.UserGroups g
  WHERE NOT EXISTS (SELECT 1 FROM dbo.User2UserGroups m WHERE m.grpId = g.groupId AND m.usrId = sUserGroups6.urid)
    AND (NOT EXISTS (SELECT 1 FROM dbo.UserGroups2Sb x WHERE x.grpId = g.groupId)
         OR EXISTS (SELECT 1 FROM dbo.UserGroups2Sb x JOIN dbo.Users u ON u.sb_ID = x.sbID WHERE x.grpId = g.groupId AND u.urid = sUserGroups6.urid))
  ORDER BY g.groupName;
$$;
CREATE OR REPLACE FUNCTION dbo.sUserGroups7(urid integer) RETURNS TABLE(groupId integer, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName FROM dbo.UserGroups g JOIN dbo.User2UserGroups m ON m.grpId = g.groupId
  WHERE m.usrId = sUserGroups7.urid ORDER BY g.groupName;
$$;
CREATE OR REPLACE FUNCTION dbo.sUserGroups8() RETURNS TABLE(groupId integer, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName FROM dbo.UserGroups g ORDER BY g.groupName;
$$;

-- Branches of a group (2Sb) and the other branches (2Sb2).
CREATE OR REPLACE FUNCTION dbo.sUserGroups2Sb(groupId integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.UserGroups2Sb x JOIN dbo.dfTree t ON t.id = x.sbID WHERE x.grpId = sUserGroups2Sb.groupId ORDER BY t.name;
$$;
CREATE OR REPLACE FUNCTION dbo.sUserGroups2Sb2(groupId integer) RETURNS TABLE(id integer, name varchar) LANGUAGE sql STABLE AS $$
  SELECT t.id, t.name FROM dbo.dfTree t WHERE t.parentId IS NULL AND t.recStatus = 1
    AND NOT EXISTS (SELECT 1 FROM dbo.UserGroups2Sb x WHERE x.grpId = sUserGroups2Sb2.groupId AND x.sbID = t.id) ORDER BY t.name;
$$;
CREATE OR REPLACE FUNCTION dbo.iUserGroups2Sb(groupId integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.UserGroups2Sb (grpId, sbID) SELECT iUserGroups2Sb.groupId, iUserGroups2Sb.sbId
  WHERE EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE g.groupId = iUserGroups2Sb.groupId)
    AND EXISTS (SELECT 1 FROM dbo.dfTree t WHERE t.id = iUserGroups2Sb.sbId) ON CONFLICT DO NOTHING;
$$;
CREATE OR REPLACE FUNCTION dbo.dUserGroups2Sb(groupId integer, sbId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.UserGroups2Sb x WHERE x.grpId = dUserGroups2Sb.groupId AND x.sbID = dUserGroups2Sb.sbId;
$$;

-- Save a group: rid -1 makes one (sbIds "-1" every branch, or "1,2,"). The group id, -2 not found, -3 name used.
CREATE OR REPLACE FUNCTION dbo.uUserGroups(rid integer, usrid integer, groupName varchar, groupExplain varchar, groupOn boolean,
  userIP varchar DEFAULT '', perms_template_id integer DEFAULT NULL, groupExpration timestamp DEFAULT NULL,
  groupExprationEnd timestamp DEFAULT NULL, sbIds varchar DEFAULT NULL) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer; p integer := nullif(uUserGroups.perms_template_id, -1);
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE lower(g.groupName) = lower(trim(uUserGroups.groupName)) AND g.groupId <> uUserGroups.rid) THEN
    RETURN -3;
  END IF;
  IF p IS NOT NULL AND NOT EXISTS (SELECT 1 FROM dbo.PermissionTemplates t WHERE t.PermsId = p) THEN RETURN -1; END IF;
  IF uUserGroups.rid = -1 THEN
    INSERT INTO dbo.UserGroups (groupName, groupExplain, groupOn, groupExpration, groupExprationEnd, perms_template_id)
    VALUES (trim(uUserGroups.groupName), coalesce(uUserGroups.groupExplain, ''), uUserGroups.groupOn, uUserGroups.groupExpration,
            uUserGroups.groupExprationEnd, p) RETURNING groupId INTO r;
    INSERT INTO dbo.UserGroups2Sb (grpId, sbID)
    SELECT r, t.id FROM dbo.dfTree t
    WHERE t.parentId IS NULL AND (uUserGroups.sbIds = '-1' OR t.id::text = ANY (string_to_array(coalesce(uUserGroups.sbIds, ''), ',')));
    RETURN r;
  END IF;
  UPDATE dbo.UserGroups SET groupName = trim(uUserGroups.groupName), groupExplain = coalesce(uUserGroups.groupExplain, ''),
    groupOn = uUserGroups.groupOn, groupExpration = uUserGroups.groupExpration, groupExprationEnd = uUserGroups.groupExprationEnd,
    perms_template_id = p
  WHERE groupId = uUserGroups.rid;
  IF NOT FOUND THEN RETURN -2; END IF;
  RETURN uUserGroups.rid;
END $$;

-- Delete a group: 0 deleted, the member count when it still has members, -1 not found.
CREATE OR REPLACE FUNCTION dbo.dUserGroups(rid integer, usrid integer DEFAULT -1) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE g.groupId = dUserGroups.rid) THEN RETURN -1; END IF;
  SELECT count(*) INTO n FROM dbo.User2UserGroups m WHERE m.grpId = dUserGroups.rid;
  IF n > 0 THEN RETURN n; END IF;
  DELETE FROM dbo.UserGroups2Sb x WHERE x.grpId = dUserGroups.rid;
  DELETE FROM dbo.UserGroups g WHERE g.groupId = dUserGroups.rid;
  RETURN 0;
END $$;

-- Members of a group (grid), and a branch's users out of (19) and in (18) a group.
CREATE OR REPLACE FUNCTION dbo.sUsers17(groupId integer)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, username varchar, sube varchar, useron boolean) LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname, u.title, u.username, coalesce(s.name, '')::varchar, u.useron
  FROM dbo.User2UserGroups m JOIN dbo.Users u ON u.urid = m.usrId LEFT JOIN dbo.dfTree s ON s.id = u.sb_ID
  WHERE m.grpId = sUsers17.groupId AND NOT u.silindi ORDER BY u.namesurname;
$$;
CREATE OR REPLACE FUNCTION dbo.sUsers18(groupId integer, sbId integer) RETURNS TABLE(urid integer, namesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, (u.namesurname || ' (' || u.username || ')')::varchar FROM dbo.Users u
  WHERE u.sb_ID = sUsers18.sbId AND NOT u.silindi
    AND EXISTS (SELECT 1 FROM dbo.User2UserGroups m WHERE m.usrId = u.urid AND m.grpId = sUsers18.groupId) ORDER BY u.namesurname;
$$;
CREATE OR REPLACE FUNCTION dbo.sUsers19(groupId integer, sbId integer) RETURNS TABLE(urid integer, namesurname varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, (u.namesurname || ' (' || u.username || ')')::varchar FROM dbo.Users u
  WHERE u.sb_ID = sUsers19.sbId AND NOT u.silindi
    AND NOT EXISTS (SELECT 1 FROM dbo.User2UserGroups m WHERE m.usrId = u.urid AND m.grpId = sUsers19.groupId) ORDER BY u.namesurname;
$$;

CREATE OR REPLACE FUNCTION dbo.iUser2UserGroups(grpId integer, usrId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE g.groupId = iUser2UserGroups.grpId)
     OR NOT EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iUser2UserGroups.usrId) THEN
    RETURN -1;
  END IF;
  INSERT INTO dbo.User2UserGroups (grpId, usrId, insUsrID) VALUES (iUser2UserGroups.grpId, iUser2UserGroups.usrId, coalesce(iUser2UserGroups.urid2, -1))
  ON CONFLICT DO NOTHING;
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.dUser2UserGroups(grpId integer, usrId integer, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS integer LANGUAGE sql AS $$
  WITH d AS (DELETE FROM dbo.User2UserGroups m WHERE m.grpId = dUser2UserGroups.grpId AND m.usrId = dUser2UserGroups.usrId RETURNING 1)
  SELECT 0;
$$;

-- ---------------------------------------------------------------- permission templates
CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates()
RETURNS TABLE(PermsId integer, PermsName varchar, PermsExplain varchar, PermsOn boolean, gruplar bigint, insDate timestamp)
LANGUAGE sql STABLE AS $$
  SELECT p.PermsId, p.PermsName, p.PermsExplain, p.PermsOn, (SELECT count(*) FROM dbo.UserGroups g WHERE g.perms_template_id = p.PermsId), p.insDate
  FROM dbo.PermissionTemplates p ORDER BY p.PermsName;
$$;

CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates2(rid integer)
RETURNS TABLE(PermsName varchar, PermsExplain varchar, PermsOn boolean) LANGUAGE sql STABLE AS $$
  SELECT p.PermsName, p.PermsExplain, p.PermsOn FROM dbo.PermissionTemplates p WHERE p.PermsId = sPermissionTemplates2.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates3() RETURNS TABLE(PermsId integer, PermsName varchar) LANGUAGE sql STABLE AS $$
  SELECT p.PermsId, p.PermsName FROM dbo.PermissionTemplates p WHERE p.PermsOn ORDER BY p.PermsName;
$$;

CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates4(rid integer) RETURNS TABLE(PermsName varchar) LANGUAGE sql STABLE AS $$
  SELECT p.PermsName FROM dbo.PermissionTemplates p WHERE p.PermsId = sPermissionTemplates4.rid;
$$;

-- The templates of the chosen groups ("3,7,").
CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates5(groupIds varchar) RETURNS TABLE(PermsId integer, PermsName varchar) LANGUAGE sql STABLE AS $$
  SELECT DISTINCT p.PermsId, p.PermsName FROM dbo.PermissionTemplates p JOIN dbo.UserGroups g ON g.perms_template_id = p.PermsId
  WHERE p.PermsOn AND g.groupId::text = ANY (string_to_array(coalesce(sPermissionTemplates5.groupIds, ''), ',')) ORDER BY p.PermsName;
$$;

CREATE OR REPLACE FUNCTION dbo.sPermissionTemplatesDetail(PermsId integer)
RETURNS TABLE(PageName varchar, PageTitle varchar, idEnter boolean, idDetail boolean, idReport boolean, idIns boolean, idEdt boolean,
  idDel boolean, idSearch boolean, idPageLog boolean) LANGUAGE sql STABLE AS $$
  SELECT p.PageName, p.PageTitle, coalesce(x.idEnter, false), coalesce(x.idDetail, false), coalesce(x.idReport, false),
         coalesce(x.idIns, false), coalesce(x.idEdt, false), coalesce(x.idDel, false), coalesce(x.idSearch, false), coalesce(x.idPageLog, false)
  FROM dbo.Pages p LEFT JOIN dbo.PermissionTemplatesDetail x ON x.PageName = p.PageName AND x.PermsId = sPermissionTemplatesDetail.PermsId
  ORDER BY p.menuOrder, p.PageName;
$$;

-- Save a template: rid -1 makes one. The template id, -2 not found, -3 name used.
CREATE OR REPLACE FUNCTION dbo.uPermissionTemplates(rid integer, usrid integer, PermsName varchar, PermsExplain varchar, PermsOn boolean,
  userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r integer;
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.PermissionTemplates p WHERE lower(p.PermsName) = lower(trim(uPermissionTemplates.PermsName))
             AND p.PermsId <> uPermissionTemplates.rid) THEN
    RETURN -3;
  END IF;
  IF uPermissionTemplates.rid = -1 THEN
    INSERT INTO dbo.PermissionTemplates (PermsName, PermsExplain, PermsOn)
    VALUES (trim(uPermissionTemplates.PermsName), coalesce(uPermissionTemplates.PermsExplain, ''), uPermissionTemplates.PermsOn)
    RETURNING PermissionTemplates.PermsId INTO r;
    RETURN r;
  END IF;
  UPDATE dbo.PermissionTemplates SET PermsName = trim(uPermissionTemplates.PermsName),
    PermsExplain = coalesce(uPermissionTemplates.PermsExplain, ''), PermsOn = uPermissionTemplates.PermsOn
  WHERE PermissionTemplates.PermsId = uPermissionTemplates.rid;
  IF NOT FOUND THEN RETURN -2; END IF;
  RETURN uPermissionTemplates.rid;
END $$;

-- Delete a template: 0 deleted, the count of groups still using it, -1 not found.
CREATE OR REPLACE FUNCTION dbo.dPermissionTemplates(rid integer, usrid integer DEFAULT -1) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.PermissionTemplates p WHERE p.PermsId = dPermissionTemplates.rid) THEN RETURN -1; END IF;
  SELECT count(*) INTO n FROM dbo.UserGroups g WHERE g.perms_template_id = dPermissionTemplates.rid;
  IF n > 0 THEN RETURN n; END IF;
  DELETE FROM dbo.PermissionTemplatesDetail d WHERE d.PermsId = dPermissionTemplates.rid;
  DELETE FROM dbo.PermissionTemplates p WHERE p.PermsId = dPermissionTemplates.rid;
  RETURN 0;
END $$;

CREATE OR REPLACE FUNCTION dbo.uPermissionTemplatesDetail(PermsId integer, PageName varchar, idEnter boolean, idDetail boolean, idReport boolean,
  idIns boolean, idEdt boolean, idDel boolean, idSearch boolean, idPageLog boolean, urid2 integer DEFAULT -1, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.PermissionTemplatesDetail AS p (PermsId, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  VALUES (uPermissionTemplatesDetail.PermsId, uPermissionTemplatesDetail.PageName, uPermissionTemplatesDetail.idEnter,
          uPermissionTemplatesDetail.idDetail, uPermissionTemplatesDetail.idReport, uPermissionTemplatesDetail.idIns,
          uPermissionTemplatesDetail.idEdt, uPermissionTemplatesDetail.idDel, uPermissionTemplatesDetail.idSearch, uPermissionTemplatesDetail.idPageLog)
  ON CONFLICT (PermsId, PageName) DO UPDATE SET idEnter = EXCLUDED.idEnter, idDetail = EXCLUDED.idDetail, idReport = EXCLUDED.idReport,
    idIns = EXCLUDED.idIns, idEdt = EXCLUDED.idEdt, idDel = EXCLUDED.idDel, idSearch = EXCLUDED.idSearch, idPageLog = EXCLUDED.idPageLog;
$$;

-- The groups, per branch, whose users a template may be applied to: group, branch, group id, branch id, user count.
CREATE OR REPLACE FUNCTION dbo.sPermissionTemplates2UserGroups(PermsId integer)
RETURNS TABLE(groupName varchar, sube varchar, groupId integer, sbId integer, kullaniciSayisi integer) LANGUAGE sql STABLE AS $$
  SELECT g.groupName, t.name, g.groupId, t.id,
         (SELECT count(*)::integer FROM dbo.User2UserGroups m JOIN dbo.Users u ON u.urid = m.usrId
          WHERE m.grpId = g.groupId AND u.sb_ID = t.id AND NOT u.silindi)
  FROM dbo.UserGroups g JOIN dbo.UserGroups2Sb x ON x.grpId = g.groupId JOIN dbo.dfTree t ON t.id = x.sbID
  WHERE g.groupOn AND EXISTS (SELECT 1 FROM dbo.PermissionTemplates p WHERE p.PermsId = sPermissionTemplates2UserGroups.PermsId)
  ORDER BY (g.perms_template_id IS DISTINCT FROM sPermissionTemplates2UserGroups.PermsId), g.groupName, t.name;
$$;

-- Apply a template's page rights to the users of a group in a branch (multigrp: also users who belong to
-- other groups too). The count of users, -2 template missing or off, -3 group missing or off.
CREATE OR REPLACE FUNCTION dbo.uUserPermsFromTemplate(PermsId integer, SbId integer, GroupId integer, urid integer DEFAULT -1,
  multigrp boolean DEFAULT false, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE ids integer[];
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.PermissionTemplates p WHERE p.PermsId = uUserPermsFromTemplate.PermsId AND p.PermsOn) THEN RETURN -2; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.UserGroups g WHERE g.groupId = uUserPermsFromTemplate.GroupId AND g.groupOn) THEN RETURN -3; END IF;
  SELECT coalesce(array_agg(u.urid), '{}') INTO ids FROM dbo.Users u JOIN dbo.User2UserGroups m ON m.usrId = u.urid AND m.grpId = uUserPermsFromTemplate.GroupId
  WHERE u.sb_ID = uUserPermsFromTemplate.SbId AND NOT u.silindi
    AND (uUserPermsFromTemplate.multigrp OR NOT EXISTS (SELECT 1 FROM dbo.User2UserGroups o WHERE o.usrId = u.urid AND o.grpId <> m.grpId));
  DELETE FROM dbo.UserPerms p WHERE p.urid = ANY (ids);
  INSERT INTO dbo.UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
  SELECT x.urid, d.PageName, d.idEnter, d.idDetail, d.idReport, d.idIns, d.idEdt, d.idDel, d.idSearch, d.idPageLog
  FROM unnest(ids) x(urid) CROSS JOIN dbo.PermissionTemplatesDetail d WHERE d.PermsId = uUserPermsFromTemplate.PermsId;
  RETURN cardinality(ids);
END $$;

-- ---------------------------------------------------------------- additional titles
CREATE OR REPLACE FUNCTION dbo.sUser2A()
RETURNS TABLE(Users2A_ID integer, namesurname varchar, title varchar, username varchar, ekUnvan varchar, insDate timestamp)
LANGUAGE sql STABLE AS $$
  SELECT a.Users2A_ID, u.namesurname, u.title, u.username, a.title, a.insDate
  FROM dbo.User2A a JOIN dbo.Users u ON u.urid = a.toUserID WHERE NOT u.silindi ORDER BY u.namesurname, a.title;
$$;
CREATE OR REPLACE FUNCTION dbo.iUser2A(toUserID integer, title varchar) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.User2A (toUserID, title) SELECT iUser2A.toUserID, trim(iUser2A.title)
  WHERE EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = iUser2A.toUserID)
    AND NOT EXISTS (SELECT 1 FROM dbo.User2A a WHERE a.toUserID = iUser2A.toUserID AND lower(a.title) = lower(trim(iUser2A.title)));
$$;
CREATE OR REPLACE FUNCTION dbo.dUser2A(refID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.User2A a WHERE a.Users2A_ID = dUser2A.refID;
$$;

-- ---------------------------------------------------------------- lookup rows
-- User types read by the code: 1 top user, 5 normal user, 6 system user; 3 and 4 are the document and active users of the unit rules.
INSERT INTO dbo.UserTypes (USRType, typeName) VALUES (3, 'Evrak Kullanıcısı'), (4, 'Aktif Kullanıcı'), (5, 'Normal Kullanıcı'),
  (6, 'Sistem Kullanıcısı') ON CONFLICT DO NOTHING;
DO $$ BEGIN PERFORM setval(pg_get_serial_sequence('dbo.usertypes', 'usrtype'), (SELECT max(USRType) FROM dbo.UserTypes)); END $$;
INSERT INTO dbo.EvrakTurleri (evrakturu, ad)
SELECT v.a, v.b FROM (VALUES (1, 'Genel'), (2, 'Gizli'), (3, 'Hizmete Özel'), (4, 'Kişiye Özel')) v(a, b)
WHERE NOT EXISTS (SELECT 1 FROM dbo.EvrakTurleri);
