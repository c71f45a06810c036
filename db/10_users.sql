-- Procedures of the start: sign-in, profile, permissions, menu panels, sign-out, error log.
SET search_path = dbo, public;

-- Sign-in: -1 unknown user or wrong password, -2 IP not allowed or blocked after 5 failed attempts,
-- -3 account closed, -4 outside the validity period, 0 password must be changed, else the user id.
-- xp1/xp2: e-signature token (national id + SHA1 of it and the day); ldap: SHA1 of name and day after a directory sign-in.
CREATE OR REPLACE FUNCTION dbo.iLoginLog(userIP varchar, userName varchar, userPass varchar,
  xp1 bigint DEFAULT NULL, xp2 varchar DEFAULT NULL, ldap varchar DEFAULT NULL, ldap_edys_pwd boolean DEFAULT false)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE
  u dbo.Users;
  dy text := to_char(current_date, 'FMDD-YYYY_FMMM');
  ok boolean;
  r integer;
BEGIN
  SELECT * INTO u FROM dbo.Users WHERE lower(Users.username) = lower(iLoginLog.userName) AND NOT Users.silindi;
  IF NOT FOUND THEN
    INSERT INTO dbo.LoginLog (userName, userIP, LoginResult) VALUES (left(iLoginLog.userName, 50), left(coalesce(iLoginLog.userIP, ''), 40), -1);
    RETURN -1;
  END IF;
  IF u.loginFail >= 5 OR (u.userIPs <> '' AND NOT EXISTS (
       SELECT 1 FROM unnest(string_to_array(u.userIPs, ';')) p WHERE p <> '' AND iLoginLog.userIP LIKE p || '%')) THEN
    r := -2;
  ELSE
    ok := u.userpassword = iLoginLog.userPass
       OR (xp1 IS NOT NULL AND xp1 = u.tcno AND xp2 = upper(encode(digest(xp1::text || dy, 'sha1'), 'hex')))
       OR (ldap IS NOT NULL AND ldap = upper(encode(digest(u.username || dy, 'sha1'), 'hex')));
    IF NOT ok THEN
      UPDATE dbo.Users SET loginFail = loginFail + 1 WHERE urid = u.urid;
      r := -1;
    ELSE
      IF ldap IS NOT NULL AND ldap_edys_pwd THEN
        UPDATE dbo.Users SET userpassword = iLoginLog.userPass WHERE urid = u.urid;
      END IF;
      UPDATE dbo.Users SET loginFail = 0 WHERE urid = u.urid;
      r := CASE WHEN NOT u.useron THEN -3
                WHEN now() < coalesce(u.userExpration, '-infinity') OR now() > coalesce(u.userExprationEnd, 'infinity') THEN -4
                WHEN u.pwdChange THEN 0
                ELSE u.urid END;
    END IF;
  END IF;
  INSERT INTO dbo.LoginLog (userID, sb_ID, userName, userIP, LoginResult)
  VALUES (u.urid, u.sb_ID, u.username, left(coalesce(iLoginLog.userIP, ''), 40), r);
  RETURN r;
END $$;

-- Card sign-in: tcno is the national id the card proved, rgx the sign-in token id that elogin_applet had issued
-- (es_xParameters, record_type 2). An unused token is spent on the open account with that id: its user name, else ''.
CREATE OR REPLACE FUNCTION dbo.cUsersTcno(tcno bigint, rgx varchar) RETURNS varchar LANGUAGE plpgsql AS $$
DECLARE u dbo.Users;
BEGIN
  SELECT * INTO u FROM dbo.Users x WHERE x.tcno = cUsersTcno.tcno AND x.useron AND NOT x.silindi ORDER BY x.urid LIMIT 1;
  IF NOT FOUND THEN RETURN ''; END IF;
  UPDATE dbo.es_xParameters p SET urid = u.urid, rstatus = 1
  WHERE p.rowguid = trim(cUsersTcno.rgx) AND p.record_type = 2 AND p.rstatus = 0;
  RETURN CASE WHEN FOUND THEN u.username ELSE '' END;
END $$;

CREATE OR REPLACE FUNCTION dbo.getusrBlg(urid integer)
RETURNS TABLE(urid integer, kurum_ID integer, sb_ID integer, USRType integer, namesurname varchar, utitle varchar,
  anaKalemUyesi boolean, anakalemID integer, subekalemID integer, LastLoginDt timestamp, izinliyim boolean, vrsbrm integer,
  gievrnos smallint, menuStyle smallint, list_only boolean, digiOn boolean, digiSignCheck boolean, sndMsgAfterChk boolean,
  digiSignPopupOn boolean, autoPreviewOn boolean)
LANGUAGE sql STABLE AS $$
  WITH ak AS (SELECT t.id FROM dbo.dfTree t, dbo.Users x WHERE x.urid = getusrBlg.urid AND t.kurum_ID = x.kurum_ID
                AND t.anakalem AND t.recStatus = 1 ORDER BY t.id LIMIT 1)
  SELECT u.urid, u.kurum_ID, u.sb_ID, u.USRType, u.namesurname, u.title,
    EXISTS (SELECT 1 FROM dbo.Users2Department d JOIN ak ON ak.id = d.department_id WHERE d.u_rid = u.urid),
    coalesce((SELECT id FROM ak), 0),
    coalesce((SELECT t.id FROM dbo.dfTree t WHERE t.parentId = u.sb_ID AND t.kalem AND t.recStatus = 1 ORDER BY t.id LIMIT 1), 0),
    u.LastLoginDt, u.izinliyim, u.vrsbrm, u.gievrnos, u.menuStyle, u.list_only, u.digiOn, u.digiSignCheck,
    u.sndMsgAfterChk, u.digiSignPopupOn, u.autoPreviewOn
  FROM dbo.Users u WHERE u.urid = getusrBlg.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.uLastLogin(urid integer) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Users SET LastLoginDt = now() WHERE Users.urid = uLastLogin.urid;
$$;

-- Back from leave: confirmed with name and password; the deputy is released.
CREATE OR REPLACE FUNCTION dbo.uUsers7(username varchar, userpwd varchar, userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Users SET izinliyim = false, proxyusrid = -1
  WHERE lower(Users.username) = lower(uUsers7.username) AND userpassword = userpwd;
$$;

-- Active groups (on, in their validity period, with a permission template) that the user belongs to.
CREATE OR REPLACE FUNCTION dbo.UserActiveGroups(usrId integer) RETURNS SETOF dbo.UserGroups LANGUAGE sql STABLE AS $$
  SELECT g.* FROM dbo.UserGroups g JOIN dbo.User2UserGroups m ON m.grpId = g.groupId
  WHERE m.usrId = UserActiveGroups.usrId AND g.groupOn AND g.perms_template_id IS NOT NULL
    AND now() >= coalesce(g.groupExpration, '-infinity') AND now() <= coalesce(g.groupExprationEnd, 'infinity');
$$;

CREATE OR REPLACE FUNCTION dbo.chkUserGroups2Many(UserID integer) RETURNS TABLE(many boolean) LANGUAGE sql STABLE AS $$
  SELECT EXISTS (SELECT 1 FROM dbo.UserActiveGroups(UserID));
$$;

CREATE OR REPLACE FUNCTION dbo.sUserGroupsOn(UserID integer) RETURNS TABLE(groupId integer, groupName varchar) LANGUAGE sql STABLE AS $$
  SELECT g.groupId, g.groupName FROM dbo.UserActiveGroups(UserID) g ORDER BY g.groupName;
$$;

-- 0: own rights; the group's permission template id; -2: not an active group of the user.
CREATE OR REPLACE FUNCTION dbo.cUserGroup2Perms(usrId integer, grpId integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN grpId = 0 THEN 0
    ELSE coalesce((SELECT g.perms_template_id FROM dbo.UserActiveGroups(usrId) g WHERE g.groupId = grpId), -2) END;
$$;

-- The 8 rights of one page: from the chosen group's template when grpPrmId > 0, else the user's own
-- (a page that passes its own path "~/x.aspx" is looked up as "x.aspx").
CREATE OR REPLACE FUNCTION dbo.sUserPerms(UserID integer, grpPrmId integer DEFAULT 0, PageName varchar DEFAULT '')
RETURNS TABLE(idEnter boolean, idDetail boolean, idReport boolean, idIns boolean, idEdt boolean, idDel boolean, idSearch boolean, idPageLog boolean)
LANGUAGE sql STABLE AS $$
  SELECT p.idEnter, p.idDetail, p.idReport, p.idIns, p.idEdt, p.idDel, p.idSearch, p.idPageLog
  FROM dbo.UserPerms p WHERE coalesce(grpPrmId, 0) <= 0 AND p.urid = UserID AND lower(p.PageName) = lower(regexp_replace(sUserPerms.PageName, '^~/', ''))
  UNION ALL
  SELECT t.idEnter, t.idDetail, t.idReport, t.idIns, t.idEdt, t.idDel, t.idSearch, t.idPageLog
  FROM dbo.PermissionTemplatesDetail t WHERE grpPrmId > 0 AND t.PermsId = grpPrmId AND lower(t.PageName) = lower(regexp_replace(sUserPerms.PageName, '^~/', ''));
$$;

-- Menu: the pages the user may enter; col 0 is "name;" so that emenu's concatenation in hObj reads "a.aspx;b.aspx;".
CREATE OR REPLACE FUNCTION dbo.sUserPerms3(UserID integer, grpPrmId integer DEFAULT 0)
RETURNS TABLE(PageKey varchar, PageTitle varchar) LANGUAGE sql STABLE AS $$
  SELECT (p.PageName || ';')::varchar, p.PageTitle FROM dbo.Pages p
  WHERE CASE WHEN coalesce(grpPrmId, 0) > 0
    THEN EXISTS (SELECT 1 FROM dbo.PermissionTemplatesDetail t WHERE t.PermsId = grpPrmId AND t.PageName = p.PageName AND t.idEnter)
    ELSE EXISTS (SELECT 1 FROM dbo.UserPerms u WHERE u.urid = UserID AND u.PageName = p.PageName AND u.idEnter) END
  ORDER BY p.menuOrder, p.PageName;
$$;

CREATE OR REPLACE FUNCTION dbo.sUserShortcuts(usrid integer) RETURNS TABLE(PageTitle varchar, PageName varchar) LANGUAGE sql STABLE AS $$
  SELECT p.PageTitle, p.PageName FROM dbo.UserShortcuts s JOIN dbo.Pages p ON p.PageName = s.PageName
  WHERE s.urid = usrid ORDER BY p.PageTitle;
$$;

-- Announcements to everyone (recordType -1) or to the user's branch (3): institutional list.
CREATE OR REPLACE FUNCTION dbo.sDuyurular(usrID integer) RETURNS TABLE(rid integer, kayittarihi timestamp, baslik varchar) LANGUAGE sql STABLE AS $$
  SELECT d.rid, d.kayittarihi, d.baslik FROM dbo.duyurular d, dbo.Users u
  WHERE u.urid = usrID AND d.kurum_ID = u.kurum_ID AND NOT d.iptal
    AND EXISTS (SELECT 1 FROM dbo.duyurular2x x WHERE x.masterID = d.rid
                AND (x.recordType = -1 OR (x.recordType = 3 AND x.recordID = u.sb_ID)))
  ORDER BY d.kayittarihi DESC LIMIT 10;
$$;

-- Announcements addressed to the user (1) or to one of the user's user groups (2): personal list.
CREATE OR REPLACE FUNCTION dbo.sDuyurular4(usrID integer) RETURNS TABLE(rid integer, kayittarihi timestamp, baslik varchar) LANGUAGE sql STABLE AS $$
  SELECT d.rid, d.kayittarihi, d.baslik FROM dbo.duyurular d
  WHERE NOT d.iptal AND EXISTS (SELECT 1 FROM dbo.duyurular2x x WHERE x.masterID = d.rid
    AND ((x.recordType = 1 AND x.recordID = usrID)
      OR (x.recordType = 2 AND x.recordID IN (SELECT g.grpId FROM dbo.User2UserGroups g WHERE g.usrId = sDuyurular4.usrID))))
  ORDER BY d.kayittarihi DESC LIMIT 10;
$$;

-- Open tasks of the user (first 10): title, detail, due date, id, days left, priority image.
CREATE OR REPLACE FUNCTION dbo.sgorevler1(u_rid integer, utp integer DEFAULT 0)
RETURNS TABLE(gorevbaslik varchar, gorevdetay text, bitis_trh timestamp, gorevID integer, kalan integer, resim varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.gorevbaslik, g.gorevdetay, g.bitis_trh, g.gorevID, (g.bitis_trh::date - current_date), coalesce(o.resim, 'remind')
  FROM dbo.gorevler g LEFT JOIN dbo.islemOnceligi o ON o.id = g.oncelik_id
  WHERE g.u_rid = sgorevler1.u_rid AND g.durum_id < 5 AND (g.bitis_trh IS NULL OR g.bitis_trh::date >= current_date)
  ORDER BY g.bitis_trh NULLS LAST, g.oncelik_id DESC, g.gorevID LIMIT 10;
$$;

-- Open tasks past their due date (first 10): the same columns, days passed in col 4.
CREATE OR REPLACE FUNCTION dbo.sgorevler1x(u_rid integer, utp integer DEFAULT 0)
RETURNS TABLE(gorevbaslik varchar, gorevdetay text, bitis_trh timestamp, gorevID integer, gecen integer, resim varchar)
LANGUAGE sql STABLE AS $$
  SELECT g.gorevbaslik, g.gorevdetay, g.bitis_trh, g.gorevID, (current_date - g.bitis_trh::date), coalesce(o.resim, 'remind')
  FROM dbo.gorevler g LEFT JOIN dbo.islemOnceligi o ON o.id = g.oncelik_id
  WHERE g.u_rid = sgorevler1x.u_rid AND g.durum_id < 5 AND g.bitis_trh::date < current_date
  ORDER BY g.bitis_trh, g.gorevID LIMIT 10;
$$;

-- Groups of followed documents with the count of open follow-ups whose reminder is ahead (x: already passed).
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvrGrp1(u_rid integer, utp integer DEFAULT 0)
RETURNS TABLE(grupid integer, evrakgrubu varchar, adet bigint) LANGUAGE sql STABLE AS $$
  SELECT t.grupid, coalesce(g.evrakgrubu, 'Grupsuz')::varchar, count(*)
  FROM dbo.TakipEttigimEvr t LEFT JOIN dbo.TakipEttigimEvrGruplari g ON g.rid = t.grupid
  WHERE t.u_rid = sTakipEttigimEvrGrp1.u_rid AND NOT t.drm AND (t.uyaritarihi IS NULL OR t.uyaritarihi::date >= current_date)
  GROUP BY t.grupid, g.evrakgrubu ORDER BY 2;
$$;

CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvrGrp1x(u_rid integer, utp integer DEFAULT 0)
RETURNS TABLE(grupid integer, evrakgrubu varchar, adet bigint) LANGUAGE sql STABLE AS $$
  SELECT t.grupid, coalesce(g.evrakgrubu, 'Grupsuz')::varchar, count(*)
  FROM dbo.TakipEttigimEvr t LEFT JOIN dbo.TakipEttigimEvrGruplari g ON g.rid = t.grupid
  WHERE t.u_rid = sTakipEttigimEvrGrp1x.u_rid AND NOT t.drm AND t.uyaritarihi::date < current_date
  GROUP BY t.grupid, g.evrakgrubu ORDER BY 2;
$$;

CREATE OR REPLACE FUNCTION dbo.iExceptions(userID integer DEFAULT -1, sb_ID integer DEFAULT -1, userIP varchar DEFAULT '',
  exProc varchar DEFAULT '', exCode integer DEFAULT 0, exMsg varchar DEFAULT '', exDetail varchar DEFAULT '', recordType integer DEFAULT 1)
RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.Exceptions (userID, sb_ID, userIP, exProc, exCode, exMsg, exDetail, recordType)
  VALUES (coalesce(userID, -1), coalesce(sb_ID, -1), left(coalesce(userIP, ''), 40), left(coalesce(exProc, ''), 50),
          coalesce(exCode, 0), exMsg, exDetail, coalesce(recordType, 1));
$$;

-- Start-panel notices: what waits for the user (text, page). onay_tip_id of a forwarding: 1 waiting for approval, 2 approved.
CREATE OR REPLACE FUNCTION dbo.getUyarilar(u_rid integer, utp integer DEFAULT 0) RETURNS TABLE(uyari varchar, sayfa varchar) LANGUAGE sql STABLE AS $$
  SELECT (n || ' ' || t)::varchar, p::varchar FROM (
    SELECT 1 o, (SELECT count(*) FROM dbo.geHavaleUsr x JOIN dbo.geHavale h ON h.gehid1 = x.gehid1
                 WHERE x.HavaleUsr AND x.havaleID = $1 AND NOT x.okundu AND NOT x.iptal AND NOT h.iptal AND h.onay_tip_id = 2) n,
           'adet size havale edilmiş okunmamış evrak var.' t, 'gelenevrak_havale_gelen.aspx?@=1' p
    UNION ALL SELECT 2, (SELECT count(*) FROM dbo.geHavale h WHERE h.OnayUsrID = $1 AND h.onay_tip_id = 1 AND NOT h.iptal),
           'adet onayınızı bekleyen havale var.', 'evrak_havale_onayla.aspx'
    UNION ALL SELECT 3, (SELECT count(*) FROM dbo.gi2usr2onay2 a JOIN dbo.GidenEvrak g ON g.giEvrakID = a.giEvrakID
                 WHERE a.usr_id = $1 AND a.onay_tip_id = 0 AND g.eiptal = 0 AND g.ebitti = 0),
           'adet onayınızı bekleyen giden evrak var.', 'evrak_onaylayacaklarim.aspx'
    UNION ALL SELECT 4, (SELECT count(*) FROM dbo.Kalem2User k WHERE k.u_rid = $1 AND NOT k.Okundu),
           'adet biriminize dağıtılmış okunmamış evrak var.', 'gelenevrak_yeni_gelen3.aspx'
    UNION ALL SELECT 5, (SELECT count(*) FROM dbo.EvrakPaylas e WHERE e.u_rid = $1 AND NOT e.okundu),
           'adet sizinle paylaşılmış okunmamış evrak var.', 'evrak_paylasim_liste.aspx'
    UNION ALL SELECT 6, (SELECT count(*) FROM dbo.Taslak2User t WHERE t.u_rid = $1 AND NOT t.Okundu),
           'adet sizinle paylaşılmış okunmamış taslak var.', 'taslak_evrak.aspx'
    UNION ALL SELECT 7, (SELECT count(*) FROM dbo.tmpGiden2Gelen t WHERE t.ggEvrakID IS NULL AND ((t.tousr AND t.tosbid = $1)
                 OR (NOT t.tousr AND t.tosbid IN (SELECT d.department_id FROM dbo.Users2Department d WHERE d.u_rid = $1)))),
           'adet sistem içi gelen, kaydı bekleyen evrak var.', 'gelenevrak_yeni_gelen.aspx?@=0'
  ) s WHERE n > 0 ORDER BY o;
$$;

-- Sign-out: the user's favourite folders become the 20 folders most used in the documents the user registered.
CREATE OR REPLACE FUNCTION dbo.uKlasorler2(urid integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.KlasorlerFvr WHERE KlasorlerFvr.urid = $1;
  INSERT INTO dbo.KlasorlerFvr (urid, konuID, kullanim)
  SELECT $1, d.konuID, count(*) FROM (
    SELECT konuID FROM dbo.GelenEvrak WHERE ekleyenKullaniciID = $1
    UNION ALL SELECT konuID FROM dbo.GidenEvrak WHERE ekleyenKullaniciID = $1) d
  JOIN dbo.Klasorler k ON k.id = d.konuID AND k.recStatus = 1
  GROUP BY d.konuID ORDER BY count(*) DESC LIMIT 20;
$$;

-- Who holds the lock on a document ('' when nobody).
CREATE OR REPLACE FUNCTION dbo.cGxEvrakKilit(mrid integer, etur integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT u.namesurname || ' (' || u.username || ')' FROM dbo.LockedDocuments l JOIN dbo.Users u ON u.urid = l.usrid
    WHERE l.gxEvrakID = $1 AND l.rc_type = $2 AND (l.toxDate IS NULL OR l.toxDate >= now()) ORDER BY l.rclockId DESC LIMIT 1), '')::varchar;
$$;
