-- Procedures of the workspace and personal tools: password recovery and first sign-in, profile, deputy,
-- preferences, shortcuts, pin titles, favourites and document groups, follow-up, tasks, internal messages,
-- announcements, personal templates, the editor image library.
SET search_path = dbo, public;

-- Title of the user in each of his units (kbilgilerim edits it with uusers2department).
ALTER TABLE dbo.Users2Department ADD COLUMN IF NOT EXISTS title varchar(150) NOT NULL DEFAULT '';

-- ---------------------------------------------------------------- password recovery and first sign-in
-- The account of this user name and GSM number: its id, 0 when none matches (deleted or closed accounts never match).
CREATE OR REPLACE FUNCTION dbo.cResetPwd(LoginName varchar, gsm varchar, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT u.urid FROM dbo.Users u
    WHERE lower(u.username) = lower(trim(cResetPwd.LoginName)) AND NOT u.silindi AND u.useron AND u.gsm <> ''
      AND regexp_replace(u.gsm, '\D', '', 'g') = regexp_replace(cResetPwd.gsm, '\D', '', 'g')), 0);
$$;

-- New password (hash) sent by SMS: it must be changed at the next sign-in. -2 unknown user.
CREATE OR REPLACE FUNCTION dbo.uResetPwd(usrpwd varchar, LoginName varchar, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v integer;
BEGIN
  UPDATE dbo.Users u SET userpassword = uResetPwd.usrpwd, pwdChange = true, loginFail = 0
  WHERE lower(u.username) = lower(trim(uResetPwd.LoginName)) AND NOT u.silindi RETURNING u.urid INTO v;
  IF v IS NULL THEN RETURN -2; END IF;
  RETURN 1;
END $$;

-- Forced change at the first sign-in: the old password must match; -1 when refused, else the user id.
CREATE OR REPLACE FUNCTION dbo.cPassOk(LoginName varchar, oldpw varchar, newpw varchar, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v integer;
BEGIN
  IF coalesce(cPassOk.newpw, '') = '' OR cPassOk.newpw = cPassOk.oldpw THEN RETURN -1; END IF;
  UPDATE dbo.Users u SET userpassword = cPassOk.newpw, pwdChange = false, loginFail = 0
  WHERE lower(u.username) = lower(cPassOk.LoginName) AND u.userpassword = cPassOk.oldpw AND NOT u.silindi RETURNING u.urid INTO v;
  RETURN coalesce(v, -1);
END $$;

-- ---------------------------------------------------------------- my profile
-- id, name, title, phone, GSM, e-mail, created, user name, groups, national id.
CREATE OR REPLACE FUNCTION dbo.sUsers1(urid integer)
RETURNS TABLE(urid integer, namesurname varchar, title varchar, phone varchar, gsm varchar, mail varchar, uCDt varchar,
  username varchar, usrgrpx varchar, tcno varchar) LANGUAGE sql STABLE AS $$
  SELECT u.urid, u.namesurname, u.title, u.phone, u.gsm, u.mail, to_char(u.uCDt, 'DD.MM.YYYY HH24:MI')::varchar, u.username,
         coalesce((SELECT string_agg(g.groupName, ', ' ORDER BY g.groupName) FROM dbo.User2UserGroups x
                   JOIN dbo.UserGroups g ON g.groupId = x.grpId WHERE x.usrId = u.urid),
                  (SELECT t.typeName FROM dbo.UserTypes t WHERE t.USRType = u.USRType), '')::varchar,
         coalesce(u.tcno::varchar, '')
  FROM dbo.Users u WHERE u.urid = sUsers1.urid AND NOT u.silindi;
$$;

CREATE OR REPLACE FUNCTION dbo.uUsers(urid integer, namesurname varchar, title varchar, phone varchar DEFAULT '', gsm varchar DEFAULT '',
  mail varchar DEFAULT '', userIP varchar DEFAULT '', tcno bigint DEFAULT 0) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Users u SET namesurname = uUsers.namesurname, title = uUsers.title, phone = coalesce(uUsers.phone, ''),
    gsm = coalesce(uUsers.gsm, ''), mail = coalesce(uUsers.mail, ''), tcno = nullif(uUsers.tcno, 0)
  WHERE u.urid = uUsers.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.uusers2department(u_rid integer, department_id integer, title varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Users2Department d SET title = coalesce(trim(uusers2department.title), '')
  WHERE d.u_rid = uusers2department.u_rid AND d.department_id = uusers2department.department_id;
$$;

-- Password change: 1 when the old password matched and the new one is stored, else 0.
CREATE OR REPLACE FUNCTION dbo.uUsers2(urid integer, OPass varchar, NPass varchar, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  UPDATE dbo.Users u SET userpassword = uUsers2.NPass, pwdChange = false
  WHERE u.urid = uUsers2.urid AND u.userpassword = uUsers2.OPass AND NOT u.silindi;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;

-- Deputy: -3 oneself, -2 the deputy is closed, on leave or has a deputy himself, -1 unknown user; else 1.
-- The user is on leave from now on (his next sign-in ends it, uUsers7).
CREATE OR REPLACE FUNCTION dbo.uUsers6(urid integer, proxyusrid integer, pxusr_hvlevr_bk boolean DEFAULT false,
  pxusr_yge_evr boolean DEFAULT false, pxusr_ygi_ev boolean DEFAULT false, userIP varchar DEFAULT '') RETURNS integer
LANGUAGE plpgsql AS $$
BEGIN
  IF uUsers6.urid = uUsers6.proxyusrid THEN RETURN -3; END IF;
  IF NOT EXISTS (SELECT 1 FROM dbo.Users p WHERE p.urid = uUsers6.proxyusrid AND p.useron AND NOT p.silindi AND NOT p.izinliyim) THEN
    RETURN -2;
  END IF;
  UPDATE dbo.Users u SET izinliyim = true, proxyusrid = uUsers6.proxyusrid, pxusr_hvlevr_bk = coalesce(uUsers6.pxusr_hvlevr_bk, false),
    pxusr_yge_evr = coalesce(uUsers6.pxusr_yge_evr, false), pxusr_ygi_ev = coalesce(uUsers6.pxusr_ygi_ev, false)
  WHERE u.urid = uUsers6.urid AND NOT u.silindi;
  IF NOT FOUND THEN RETURN -1; END IF;
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- preferences and shortcuts
CREATE OR REPLACE FUNCTION dbo.sUserSettings(urid integer)
RETURNS TABLE(menuStyle varchar, digiSignCheck boolean, sndMsgAfterChk boolean, gie_gisek smallint, gie_etur smallint,
  gee_gesek smallint, gee_etur smallint, sndSMSAfterChk boolean, sndEMLAfterChk boolean, LanguageId varchar,
  digiSignPopupOn boolean, autoPreviewOn boolean) LANGUAGE sql STABLE AS $$
  SELECT u.menuStyle::varchar, u.digiSignCheck, u.sndMsgAfterChk, u.gie_gisek, u.gie_etur, u.gee_gesek, u.gee_etur,
         u.sndSMSAfterChk, u.sndEMLAfterChk, u.LanguageId, u.digiSignPopupOn, u.autoPreviewOn
  FROM dbo.Users u WHERE u.urid = sUserSettings.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.uUserSettings(urid integer, menuStyle integer DEFAULT 1, digiSignCheck boolean DEFAULT false,
  sndMsgAfterChk boolean DEFAULT false, gie_gisek integer DEFAULT NULL, gie_etur integer DEFAULT NULL, gee_gesek integer DEFAULT NULL,
  gee_etur integer DEFAULT NULL, sndSMSAfterChk boolean DEFAULT false, sndEMLAfterChk boolean DEFAULT false,
  LanguageId varchar DEFAULT 'tr', digiSignPopupOn boolean DEFAULT false, autoPreviewOn boolean DEFAULT false)
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.Users u SET menuStyle = coalesce(uUserSettings.menuStyle, 1), digiSignCheck = coalesce(uUserSettings.digiSignCheck, false),
    sndMsgAfterChk = coalesce(uUserSettings.sndMsgAfterChk, false), gie_gisek = uUserSettings.gie_gisek, gie_etur = uUserSettings.gie_etur,
    gee_gesek = uUserSettings.gee_gesek, gee_etur = uUserSettings.gee_etur, sndSMSAfterChk = coalesce(uUserSettings.sndSMSAfterChk, false),
    sndEMLAfterChk = coalesce(uUserSettings.sndEMLAfterChk, false), LanguageId = coalesce(nullif(uUserSettings.LanguageId, ''), 'tr'),
    digiSignPopupOn = coalesce(uUserSettings.digiSignPopupOn, false), autoPreviewOn = coalesce(uUserSettings.autoPreviewOn, false)
  WHERE u.urid = uUserSettings.urid;
$$;

CREATE OR REPLACE FUNCTION dbo.sDisplayLanguage() RETURNS TABLE(LanguageId varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT l.LanguageId, l.ad FROM dbo.DisplayLanguage l ORDER BY l.LanguageId = 'tr' DESC, l.ad;
$$;

-- Menu pages the user may open and has not made a shortcut of yet.
CREATE OR REPLACE FUNCTION dbo.spagePerms2(usrid integer) RETURNS TABLE(PageName varchar, PageTitle varchar) LANGUAGE sql STABLE AS $$
  SELECT p.PageName, p.PageTitle FROM dbo.Pages p JOIN dbo.UserPerms r ON r.PageName = p.PageName AND r.urid = spagePerms2.usrid AND r.idEnter
  WHERE NOT EXISTS (SELECT 1 FROM dbo.UserShortcuts s WHERE s.urid = spagePerms2.usrid AND s.PageName = p.PageName)
  ORDER BY p.PageTitle;
$$;

CREATE OR REPLACE FUNCTION dbo.iUserShortcuts(urid integer, PageName varchar) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.UserShortcuts (urid, PageName)
  SELECT iUserShortcuts.urid, p.PageName FROM dbo.Pages p WHERE p.PageName = iUserShortcuts.PageName
  ON CONFLICT DO NOTHING;
$$;

CREATE OR REPLACE FUNCTION dbo.dUserShortcuts(usrid integer, pgnm varchar) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.UserShortcuts s WHERE s.urid = dUserShortcuts.usrid AND s.PageName = dUserShortcuts.pgnm;
$$;

-- ---------------------------------------------------------------- pin titles
CREATE OR REPLACE FUNCTION dbo.ugxEvrak_Flags_Title(UserID integer, Flag_ID integer, Flag_Title varchar) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gxEvrak_Flags_Title (usrid, Flag_ID, Flag_Title)
  VALUES (ugxEvrak_Flags_Title.UserID, ugxEvrak_Flags_Title.Flag_ID, left(trim(coalesce(ugxEvrak_Flags_Title.Flag_Title, '')), 100))
  ON CONFLICT (usrid, Flag_ID) DO UPDATE SET Flag_Title = EXCLUDED.Flag_Title;
$$;

-- ---------------------------------------------------------------- favourites (rc_type 0 incoming, 1 archive incoming, 2 archive outgoing, 3 outgoing)
-- One row per document: [1] id, [2] registered, [3] number, [4] subject, [5] sender / destinations.
CREATE OR REPLACE FUNCTION dbo.gxEvrakOzet(rc_type integer, gxEvrakID integer)
RETURNS TABLE(kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar) LANGUAGE sql STABLE AS $$
  SELECT e.EvrakKayitTarihi, coalesce(e.EvrakKayitNo::varchar, ''), e.gEvrakKonusu, e.gYer FROM dbo.GelenEvrak e
  WHERE gxEvrakOzet.rc_type = 0 AND e.geEvrakID = gxEvrakOzet.gxEvrakID
  UNION ALL
  SELECT e.EvrakKayitTarihi, coalesce(e.EvrakKayitNo::varchar, ''), e.gEvrakKonusu, e.gYer FROM dbo.a_GelenEvrak e
  WHERE gxEvrakOzet.rc_type = 1 AND e.geEvrakID = gxEvrakOzet.gxEvrakID
  UNION ALL
  SELECT e.EvrakKayitTarihi, coalesce(e.gEvrakNo::varchar, ''), e.gEvrakKonusu,
         coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.a_Giden2Sube s WHERE s.giEvrakID = e.giEvrakID), '')::varchar
  FROM dbo.a_GidenEvrak e WHERE gxEvrakOzet.rc_type = 2 AND e.giEvrakID = gxEvrakOzet.gxEvrakID
  UNION ALL
  SELECT e.EvrakKayitTarihi, coalesce(e.gEvrakNo::varchar, ''), e.gEvrakKonusu,
         coalesce((SELECT string_agg(s.gYer, ', ' ORDER BY s.gisbID) FROM dbo.Giden2Sube s WHERE s.giEvrakID = e.giEvrakID), '')::varchar
  FROM dbo.GidenEvrak e WHERE gxEvrakOzet.rc_type = 3 AND e.giEvrakID = gxEvrakOzet.gxEvrakID;
$$;

CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarimDrp(usrid integer) RETURNS TABLE(rc_type varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.v, t.a FROM (VALUES ('0', 'Gelen Evrak'), ('1', 'Arşiv Gelen Evrak'), ('2', 'Arşiv Giden Evrak'), ('3', 'Giden Evrak')) t(v, a)
  ORDER BY (SELECT count(*) FROM dbo.FavoriEvraklarim f WHERE f.usrid = sFavoriEvraklarimDrp.usrid AND f.rc_type = t.v::integer) = 0, t.v;
$$;

-- grupId -1: every group.
CREATE OR REPLACE FUNCTION dbo.rcFavoriEvraklarim(usrid integer, rc_type integer, grupId integer DEFAULT -1) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.FavoriEvraklarim f
  WHERE f.usrid = rcFavoriEvraklarim.usrid AND f.rc_type = rcFavoriEvraklarim.rc_type
    AND (coalesce(rcFavoriEvraklarim.grupId, -1) < 1 OR f.grupid = rcFavoriEvraklarim.grupId);
$$;

CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarimX(rc_type integer, usrid integer, grupId integer, srec integer)
RETURNS TABLE(rid integer, gxEvrakID integer, kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$
  SELECT f.rid, f.gxEvrakID, o.kayitTarihi, o.evrakNo, o.konu, o.yer, f.aciklama
  FROM dbo.FavoriEvraklarim f CROSS JOIN LATERAL dbo.gxEvrakOzet(f.rc_type, f.gxEvrakID) o
  WHERE f.usrid = sFavoriEvraklarimX.usrid AND f.rc_type = sFavoriEvraklarimX.rc_type
    AND (coalesce(sFavoriEvraklarimX.grupId, -1) < 1 OR f.grupid = sFavoriEvraklarimX.grupId)
  ORDER BY f.insDate DESC, f.rid DESC OFFSET greatest(coalesce(sFavoriEvraklarimX.srec, 0), 0) LIMIT 20;
$$;
CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarim0(usrid integer, grupId integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, gxEvrakID integer, kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.sFavoriEvraklarimX(0, $1, $2, $3); $$;
CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarim1(usrid integer, grupId integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, gxEvrakID integer, kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.sFavoriEvraklarimX(1, $1, $2, $3); $$;
CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarim2(usrid integer, grupId integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, gxEvrakID integer, kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.sFavoriEvraklarimX(2, $1, $2, $3); $$;
CREATE OR REPLACE FUNCTION dbo.sFavoriEvraklarim3(usrid integer, grupId integer DEFAULT -1, srec integer DEFAULT 0)
RETURNS TABLE(rid integer, gxEvrakID integer, kayitTarihi timestamp, evrakNo varchar, konu varchar, yer varchar, aciklama varchar)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.sFavoriEvraklarimX(3, $1, $2, $3); $$;

-- "recordId;note;groupId" of the user's favourite record of the document, "0;;-1" when it is none.
CREATE OR REPLACE FUNCTION dbo.cFavoriEvraklarim(usrid integer, gxEvrakID integer, rc_type integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce((SELECT f.rid || ';' || replace(f.aciklama, ';', ',') || ';' || f.grupid FROM dbo.FavoriEvraklarim f
    WHERE f.usrid = cFavoriEvraklarim.usrid AND f.gxEvrakID = cFavoriEvraklarim.gxEvrakID AND f.rc_type = cFavoriEvraklarim.rc_type
    ORDER BY f.rid LIMIT 1), '0;;-1')::varchar;
$$;

-- New favourite: its id, -2 when the document is already a favourite of the user.
CREATE OR REPLACE FUNCTION dbo.iFavoriEvraklarim(rc_type integer, gxEvrakID integer, usrid integer, aciklama varchar DEFAULT '',
  grupId integer DEFAULT 0, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v integer;
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.FavoriEvraklarim f WHERE f.usrid = iFavoriEvraklarim.usrid AND f.gxEvrakID = iFavoriEvraklarim.gxEvrakID
             AND f.rc_type = iFavoriEvraklarim.rc_type) THEN RETURN -2; END IF;
  INSERT INTO dbo.FavoriEvraklarim (usrid, gxEvrakID, rc_type, grupid, aciklama)
  VALUES (iFavoriEvraklarim.usrid, iFavoriEvraklarim.gxEvrakID, iFavoriEvraklarim.rc_type, coalesce(iFavoriEvraklarim.grupId, 0),
          coalesce(iFavoriEvraklarim.aciklama, '')) RETURNING rid INTO v;
  RETURN v;
END $$;

-- -2 when the record is not the user's.
CREATE OR REPLACE FUNCTION dbo.uFavoriEvraklarim(rcid integer, aciklama varchar DEFAULT '', usrid integer DEFAULT NULL,
  grupId integer DEFAULT 0, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.FavoriEvraklarim f SET aciklama = coalesce(uFavoriEvraklarim.aciklama, ''), grupid = coalesce(uFavoriEvraklarim.grupId, 0)
  WHERE f.rid = uFavoriEvraklarim.rcid AND f.usrid = uFavoriEvraklarim.usrid;
  IF NOT FOUND THEN RETURN -2; END IF;
  RETURN 1;
END $$;

-- 1 removed, 0 not found.
CREATE OR REPLACE FUNCTION dbo.dFavoriEvraklarim(rcid integer, usrid integer, userIP varchar DEFAULT '') RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM dbo.FavoriEvraklarim f WHERE f.rid = dFavoriEvraklarim.rcid AND f.usrid = dFavoriEvraklarim.usrid;
  IF NOT FOUND THEN RETURN 0; END IF;
  RETURN 1;
END $$;

-- ---------------------------------------------------------------- my document groups (follow-up and favourites)
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvrGruplari2(rid integer, usrid integer) RETURNS TABLE(evrakgrubu varchar) LANGUAGE sql STABLE AS $$
  SELECT g.evrakgrubu FROM dbo.TakipEttigimEvrGruplari g WHERE g.rid = sTakipEttigimEvrGruplari2.rid AND g.usrid = sTakipEttigimEvrGruplari2.usrid;
$$;

-- rid -1: new group. -2 not found, -3 the user has a group of that name; else the group id.
CREATE OR REPLACE FUNCTION dbo.uTakipEttigimEvrGruplari(rid integer, usrid integer, evrakgrubu varchar) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE v integer; nm varchar := left(trim(coalesce(uTakipEttigimEvrGruplari.evrakgrubu, '')), 150);
BEGIN
  IF nm = '' THEN RETURN -1; END IF;
  IF EXISTS (SELECT 1 FROM dbo.TakipEttigimEvrGruplari g WHERE g.usrid = uTakipEttigimEvrGruplari.usrid AND lower(g.evrakgrubu) = lower(nm)
             AND g.rid <> coalesce(uTakipEttigimEvrGruplari.rid, -1)) THEN RETURN -3; END IF;
  IF coalesce(uTakipEttigimEvrGruplari.rid, -1) < 1 THEN
    INSERT INTO dbo.TakipEttigimEvrGruplari (usrid, evrakgrubu) VALUES (uTakipEttigimEvrGruplari.usrid, nm) RETURNING TakipEttigimEvrGruplari.rid INTO v;
    RETURN v;
  END IF;
  UPDATE dbo.TakipEttigimEvrGruplari g SET evrakgrubu = nm
  WHERE g.rid = uTakipEttigimEvrGruplari.rid AND g.usrid = uTakipEttigimEvrGruplari.usrid RETURNING g.rid INTO v;
  RETURN coalesce(v, -2);
END $$;

-- The number of follow-ups and favourites in the group (nothing deleted then), 0 deleted, -1 not the user's group.
CREATE OR REPLACE FUNCTION dbo.dTakipEttigimEvrGruplari(rid integer, usrid integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM dbo.TakipEttigimEvrGruplari g WHERE g.rid = dTakipEttigimEvrGruplari.rid AND g.usrid = dTakipEttigimEvrGruplari.usrid) THEN
    RETURN -1;
  END IF;
  n := (SELECT count(*) FROM dbo.TakipEttigimEvr t WHERE t.grupid = dTakipEttigimEvrGruplari.rid AND NOT t.drm)
     + (SELECT count(*) FROM dbo.FavoriEvraklarim f WHERE f.grupid = dTakipEttigimEvrGruplari.rid);
  IF n > 0 THEN RETURN n; END IF;
  DELETE FROM dbo.TakipEttigimEvrGruplari g WHERE g.rid = dTakipEttigimEvrGruplari.rid;
  RETURN 0;
END $$;

-- ---------------------------------------------------------------- follow-up
-- The user's open follow-up of the incoming document: rid, priority, reminder, note, group.
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr3(u_rid integer, geEvrakID integer)
RETURNS TABLE(rid integer, oncelik varchar, uyaritarihi timestamp, Aciklama varchar, grupid varchar) LANGUAGE sql STABLE AS $$
  SELECT t.rid, t.oncelik::varchar, t.uyaritarihi, t.Aciklama, t.grupid::varchar FROM dbo.TakipEttigimEvr t
  WHERE t.u_rid = sTakipEttigimEvr3.u_rid AND t.geEvrakID = sTakipEttigimEvr3.geEvrakID AND NOT t.drm ORDER BY t.rid DESC LIMIT 1;
$$;

-- Finish the follow-up.
CREATE OR REPLACE FUNCTION dbo.uTakipEttigimEvr(rid integer) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.TakipEttigimEvr t SET drm = true WHERE t.rid = uTakipEttigimEvr.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.dTakipEttigimEvr(rid integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.TakipEttigimEvr t WHERE t.rid = dTakipEttigimEvr.rid;
$$;

-- listeturu: 0 all, 1 the reminder date has passed, 2 the reminder date is today or later, 3 no reminder date.
CREATE OR REPLACE FUNCTION dbo.takipListe(t dbo.TakipEttigimEvr, listeturu integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT CASE coalesce($2, 0) WHEN 1 THEN $1.uyaritarihi::date < current_date
                              WHEN 2 THEN $1.uyaritarihi::date >= current_date
                              WHEN 3 THEN $1.uyaritarihi IS NULL ELSE true END;
$$;

CREATE OR REPLACE FUNCTION dbo.rcTakipEttigimEvr(urid integer, drm boolean DEFAULT false, listeturu integer DEFAULT 0) RETURNS integer
LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.TakipEttigimEvr t
  WHERE t.u_rid = rcTakipEttigimEvr.urid AND t.drm = coalesce(rcTakipEttigimEvr.drm, false) AND dbo.takipListe(t, rcTakipEttigimEvr.listeturu);
$$;

CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr(drm boolean DEFAULT false, urid integer DEFAULT NULL, srec integer DEFAULT 0, listeturu integer DEFAULT 0)
RETURNS TABLE(ID integer, EvrakKayitNo integer, EvrakKayitTarihi timestamp, gEvrakKonusu varchar, gYer varchar, EvrakGrubu varchar,
  Oncelik varchar, UyariTarihi timestamp, Aciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT t.rid, e.EvrakKayitNo, e.EvrakKayitTarihi, e.gEvrakKonusu, e.gYer, coalesce(g.evrakgrubu, '')::varchar,
         coalesce(o.ad, '')::varchar, t.uyaritarihi, t.Aciklama
  FROM dbo.TakipEttigimEvr t LEFT JOIN dbo.GelenEvrak e ON e.geEvrakID = t.geEvrakID
    LEFT JOIN dbo.TakipEttigimEvrGruplari g ON g.rid = t.grupid LEFT JOIN dbo.islemOnceligi o ON o.id = t.oncelik
  WHERE t.u_rid = sTakipEttigimEvr.urid AND t.drm = coalesce(sTakipEttigimEvr.drm, false) AND dbo.takipListe(t, sTakipEttigimEvr.listeturu)
  ORDER BY t.uyaritarihi NULLS LAST, t.rid DESC OFFSET greatest(coalesce(sTakipEttigimEvr.srec, 0), 0) LIMIT 20;
$$;

CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr2(rid integer) RETURNS TABLE(geEvrakID integer) LANGUAGE sql STABLE AS $$
  SELECT t.geEvrakID FROM dbo.TakipEttigimEvr t WHERE t.rid = sTakipEttigimEvr2.rid;
$$;

-- The users the followed document was shared with (iTakipEttigimEvr @toUsers).
CREATE OR REPLACE FUNCTION dbo.sTakipEttigimEvr4(rid integer)
RETURNS TABLE(namesurname varchar, title varchar, okundu boolean, insDate timestamp) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, u.title, p.okundu, p.insDate FROM dbo.TakipEttigimEvr t
  JOIN dbo.EvrakPaylas p ON p.gxEvrakID = t.geEvrakID AND p.rc_type = 0 AND p.usrid = t.u_rid
  JOIN dbo.Users u ON u.urid = p.u_rid
  WHERE t.rid = sTakipEttigimEvr4.rid ORDER BY u.namesurname;
$$;

-- ---------------------------------------------------------------- tasks
CREATE OR REPLACE FUNCTION dbo.sislemOnceligi() RETURNS TABLE(id varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT o.id::varchar, o.ad FROM dbo.islemOnceligi o ORDER BY o.id;
$$;
CREATE OR REPLACE FUNCTION dbo.sislemDurumu() RETURNS TABLE(id varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT d.id::varchar, d.ad FROM dbo.islemDurumu d ORDER BY d.id;
$$;

-- The WHERE text names dbo.gorevler.<column>.
CREATE OR REPLACE FUNCTION dbo.rcgorevler(SCondom text DEFAULT '') RETURNS integer LANGUAGE plpgsql STABLE AS $$
DECLARE n integer;
BEGIN
  EXECUTE format('SELECT count(*) FROM dbo.gorevler WHERE true %s', CASE WHEN coalesce(SCondom, '') <> '' THEN 'AND ' || SCondom ELSE '' END) INTO n;
  RETURN n;
END $$;

CREATE OR REPLACE FUNCTION dbo.sgorevler(SCondom text DEFAULT '', srec integer DEFAULT 0)
RETURNS TABLE(gorevID integer, gorevbaslik varchar, uyaritarihi timestamp, baslama_trh timestamp, bitis_trh timestamp,
  oncelik varchar, durum varchar, paylasilan varchar) LANGUAGE plpgsql STABLE AS $$
BEGIN
  RETURN QUERY EXECUTE format(
    'SELECT gorevler.gorevID, gorevler.gorevbaslik, gorevler.uyaritarihi, gorevler.baslama_trh, gorevler.bitis_trh,
            coalesce(o.ad, '''')::varchar, coalesce(d.ad, '''')::varchar, coalesce(p.namesurname, '''')::varchar
     FROM dbo.gorevler LEFT JOIN dbo.islemOnceligi o ON o.id = gorevler.oncelik_id LEFT JOIN dbo.islemDurumu d ON d.id = gorevler.durum_id
       LEFT JOIN dbo.Users p ON p.urid = gorevler.paylas_u_rid
     WHERE true %s ORDER BY gorevler.uyaritarihi NULLS LAST, gorevler.gorevID DESC OFFSET $1 LIMIT 20',
    CASE WHEN coalesce(SCondom, '') <> '' THEN 'AND ' || SCondom ELSE '' END) USING greatest(coalesce(srec, 0), 0);
END $$;

-- paylasid: the user the task is shared with (-1 none).
CREATE OR REPLACE FUNCTION dbo.igorevler(u_rid integer, gorevbaslik varchar, gorevdetay varchar DEFAULT '', uyaritarihi timestamp DEFAULT NULL,
  baslama_trh timestamp DEFAULT NULL, bitis_trh timestamp DEFAULT NULL, bitirilis_trh timestamp DEFAULT NULL, oncelik_id integer DEFAULT 1,
  durum_id integer DEFAULT 1, paylasid integer DEFAULT -1) RETURNS integer LANGUAGE sql AS $$
  INSERT INTO dbo.gorevler (u_rid, gorevbaslik, gorevdetay, uyaritarihi, baslama_trh, bitis_trh, bitirilis_trh, oncelik_id, durum_id, paylas_u_rid)
  VALUES (igorevler.u_rid, igorevler.gorevbaslik, coalesce(igorevler.gorevdetay, ''), igorevler.uyaritarihi, igorevler.baslama_trh,
          igorevler.bitis_trh, igorevler.bitirilis_trh, coalesce(igorevler.oncelik_id, 1), coalesce(igorevler.durum_id, 1),
          CASE WHEN coalesce(igorevler.paylasid, -1) > 0 THEN igorevler.paylasid ELSE -1 END)
  RETURNING gorevID;
$$;

CREATE OR REPLACE FUNCTION dbo.sgorevler2(gorevID integer)
RETURNS TABLE(u_rid integer, gorevbaslik varchar, gorevdetay text, kayittarihi timestamp, uyaritarihi timestamp, oncelik_id varchar,
  durum_id varchar, baslama_trh timestamp, bitis_trh timestamp, bitirilis_trh timestamp, paylas_u_rid integer) LANGUAGE sql STABLE AS $$
  SELECT g.u_rid, g.gorevbaslik, g.gorevdetay, g.kayittarihi, g.uyaritarihi, g.oncelik_id::varchar, g.durum_id::varchar,
         g.baslama_trh, g.bitis_trh, g.bitirilis_trh, g.paylas_u_rid
  FROM dbo.gorevler g WHERE g.gorevID = sgorevler2.gorevID;
$$;

-- Dates the caller leaves out are cleared.
CREATE OR REPLACE FUNCTION dbo.ugorevler(gorevID integer, gorevbaslik varchar, gorevdetay varchar DEFAULT '', uyaritarihi timestamp DEFAULT NULL,
  baslama_trh timestamp DEFAULT NULL, bitis_trh timestamp DEFAULT NULL, bitirilis_trh timestamp DEFAULT NULL, oncelik_id integer DEFAULT 1,
  durum_id integer DEFAULT 1) RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.gorevler g SET gorevbaslik = ugorevler.gorevbaslik, gorevdetay = coalesce(ugorevler.gorevdetay, ''),
    uyaritarihi = ugorevler.uyaritarihi, baslama_trh = ugorevler.baslama_trh, bitis_trh = ugorevler.bitis_trh,
    bitirilis_trh = ugorevler.bitirilis_trh, oncelik_id = coalesce(ugorevler.oncelik_id, 1), durum_id = coalesce(ugorevler.durum_id, 1)
  WHERE g.gorevID = ugorevler.gorevID;
$$;

CREATE OR REPLACE FUNCTION dbo.dgorevler(gorevID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.gorevler_detay d WHERE d.gorev_ID = dgorevler.gorevID;
  DELETE FROM dbo.gorevler g WHERE g.gorevID = dgorevler.gorevID;
$$;

CREATE OR REPLACE FUNCTION dbo.igorevler_detay(gorev_ID integer, aciklama varchar, u_rid integer) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.gorevler_detay (gorev_ID, aciklama, u_rid)
  SELECT igorevler_detay.gorev_ID, trim(igorevler_detay.aciklama), igorevler_detay.u_rid
  WHERE coalesce(trim(igorevler_detay.aciklama), '') <> '' AND EXISTS (SELECT 1 FROM dbo.gorevler g WHERE g.gorevID = igorevler_detay.gorev_ID);
$$;

CREATE OR REPLACE FUNCTION dbo.sgorevler_detay(gorev_ID integer)
RETURNS TABLE(kayittarihi timestamp, namesurname varchar, aciklama text) LANGUAGE sql STABLE AS $$
  SELECT d.kayittarihi, coalesce(u.namesurname, '')::varchar, d.aciklama FROM dbo.gorevler_detay d LEFT JOIN dbo.Users u ON u.urid = d.u_rid
  WHERE d.gorev_ID = sgorevler_detay.gorev_ID ORDER BY d.kayittarihi, d.rid;
$$;

-- ---------------------------------------------------------------- internal messages (usrmsg.cmd_tp: 1 written by a user, others notices on documents)
-- getRef_usrmsg, iusrmsg and imsg2usr (shared with the drafts) are in 70_search_actions.sql.

-- To every member of the user group usrID but the sender.
CREATE OR REPLACE FUNCTION dbo.imsg2usrGroup(msgID integer, usrID integer, iusrId integer DEFAULT -1) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.msg2usr (msgID, usrID)
  SELECT imsg2usrGroup.msgID, u.urid FROM dbo.User2UserGroups g JOIN dbo.Users u ON u.urid = g.usrId
  WHERE g.grpId = imsg2usrGroup.usrID AND u.urid <> coalesce(imsg2usrGroup.iusrId, -1) AND NOT u.silindi AND u.useron
    AND NOT EXISTS (SELECT 1 FROM dbo.msg2usr x WHERE x.msgID = imsg2usrGroup.msgID AND x.usrID = u.urid);
$$;

-- msggi true: the messages the user sent, false: the messages sent to him.
CREATE OR REPLACE FUNCTION dbo.rcusrmsg(IDx integer, msggi boolean DEFAULT true) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN coalesce(rcusrmsg.msggi, true)
    THEN (SELECT count(*) FROM dbo.usrmsg m WHERE m.ekleneUsrID = rcusrmsg.IDx AND NOT m.silindi)
    ELSE (SELECT count(*) FROM dbo.msg2usr x JOIN dbo.usrmsg m ON m.msgID = x.msgID WHERE x.usrID = rcusrmsg.IDx AND NOT m.silindi) END::integer;
$$;

CREATE OR REPLACE FUNCTION dbo.msgAlicilar(msgID integer) RETURNS varchar LANGUAGE sql STABLE AS $$
  SELECT coalesce(string_agg(u.namesurname, '; ' ORDER BY u.namesurname), '')::varchar FROM dbo.msg2usr x JOIN dbo.Users u ON u.urid = x.usrID
  WHERE x.msgID = $1;
$$;

CREATE OR REPLACE FUNCTION dbo.susrmsg(IDx integer, msggi boolean DEFAULT true, srec integer DEFAULT 0)
RETURNS TABLE(ID integer, Baslik varchar, Tarih varchar, Kisi varchar) LANGUAGE sql STABLE AS $$
  SELECT m.msgID, m.baslik, to_char(m.eklemeTarihi, 'DD.MM.YYYY HH24:MI')::varchar,
         CASE WHEN coalesce(susrmsg.msggi, true) THEN dbo.msgAlicilar(m.msgID) ELSE coalesce(s.namesurname, '(sistem)') END::varchar
  FROM dbo.usrmsg m LEFT JOIN dbo.Users s ON s.urid = m.ekleneUsrID
  WHERE NOT m.silindi AND CASE WHEN coalesce(susrmsg.msggi, true) THEN m.ekleneUsrID = susrmsg.IDx
    ELSE EXISTS (SELECT 1 FROM dbo.msg2usr x WHERE x.msgID = m.msgID AND x.usrID = susrmsg.IDx) END
  ORDER BY m.eklemeTarihi DESC, m.msgID DESC OFFSET greatest(coalesce(susrmsg.srec, 0), 0) LIMIT 20;
$$;

-- A message sent to the user, read from now on: text, sender (null for notices of the system), sent, read,
-- notice type, record ids, time sent.
CREATE OR REPLACE FUNCTION dbo.susrmsg2(msgID integer, usrID integer)
RETURNS TABLE(detay text, usrblg varchar, eklemeTarihi timestamp, OTarihi varchar, cmd_tp integer, cmd_rcid integer, cmd_rcid2 varchar,
  eklemeSaati varchar) LANGUAGE plpgsql AS $$
BEGIN
  UPDATE dbo.msg2usr x SET okundu = true, OTarihi = now()
  WHERE x.msgID = susrmsg2.msgID AND x.usrID = susrmsg2.usrID AND NOT x.okundu;
  RETURN QUERY
  SELECT m.detay, (SELECT (s.namesurname || CASE WHEN s.title <> '' THEN ', ' || s.title ELSE '' END)::varchar FROM dbo.Users s WHERE s.urid = m.ekleneUsrID),
         m.eklemeTarihi, to_char(x.OTarihi, 'DD.MM.YYYY HH24:MI')::varchar, m.cmd_tp, m.cmd_rcid, m.cmd_rcid2,
         to_char(m.eklemeTarihi, 'HH24:MI')::varchar
  FROM dbo.usrmsg m JOIN dbo.msg2usr x ON x.msgID = m.msgID AND x.usrID = susrmsg2.usrID
  WHERE m.msgID = susrmsg2.msgID AND NOT m.silindi LIMIT 1;
END $$;

-- A message the user sent.
CREATE OR REPLACE FUNCTION dbo.susrmsg3(msgID integer, usrID integer)
RETURNS TABLE(detay text, eklemeTarihi varchar, cmd_tp integer, cmd_rcid integer, cmd_rcid2 varchar) LANGUAGE sql STABLE AS $$
  SELECT m.detay, to_char(m.eklemeTarihi, 'DD.MM.YYYY HH24:MI')::varchar, m.cmd_tp, m.cmd_rcid, m.cmd_rcid2
  FROM dbo.usrmsg m WHERE m.msgID = susrmsg3.msgID AND m.ekleneUsrID = susrmsg3.usrID AND NOT m.silindi;
$$;

-- For a reply: subject, sender id, sender.
CREATE OR REPLACE FUNCTION dbo.susrmsg4(msgID integer) RETURNS TABLE(baslik varchar, ekleneUsrID varchar, usrblg varchar) LANGUAGE sql STABLE AS $$
  SELECT m.baslik, m.ekleneUsrID::varchar, s.namesurname FROM dbo.usrmsg m JOIN dbo.Users s ON s.urid = m.ekleneUsrID
  WHERE m.msgID = susrmsg4.msgID AND NOT m.silindi;
$$;

-- Receivers: name, read.
CREATE OR REPLACE FUNCTION dbo.smsg2usr(msgID integer) RETURNS TABLE(namesurname varchar, okundu boolean) LANGUAGE sql STABLE AS $$
  SELECT u.namesurname, x.okundu FROM dbo.msg2usr x JOIN dbo.Users u ON u.urid = x.usrID WHERE x.msgID = smsg2usr.msgID ORDER BY u.namesurname;
$$;

CREATE OR REPLACE FUNCTION dbo.smsgtypes() RETURNS TABLE(msgTuru varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT t.msgTuru::varchar, t.ad FROM dbo.msgtypes t ORDER BY t.msgTuru;
$$;

-- Search (msgTuru -1: every type; aranan a LIKE pattern on subject or text; bsl..bts days).
CREATE OR REPLACE FUNCTION dbo.susrmsg_x(gelen boolean, usrID integer, msgTuru integer, bsl timestamp, bts timestamp, aranan varchar)
RETURNS TABLE(msgID integer, baslik varchar, kisi varchar, eklemeTarihi varchar, okundu boolean) LANGUAGE sql STABLE AS $$
  SELECT m.msgID, m.baslik,
         CASE WHEN $1 THEN coalesce(s.namesurname, '(sistem)') ELSE dbo.msgAlicilar(m.msgID) END::varchar,
         to_char(m.eklemeTarihi, 'DD.MM.YYYY HH24:MI')::varchar,
         CASE WHEN $1 THEN (SELECT bool_and(x.okundu) FROM dbo.msg2usr x WHERE x.msgID = m.msgID AND x.usrID = $2)
              ELSE NOT EXISTS (SELECT 1 FROM dbo.msg2usr x WHERE x.msgID = m.msgID AND NOT x.okundu) END
  FROM dbo.usrmsg m LEFT JOIN dbo.Users s ON s.urid = m.ekleneUsrID
  WHERE NOT m.silindi AND CASE WHEN $1 THEN EXISTS (SELECT 1 FROM dbo.msg2usr x WHERE x.msgID = m.msgID AND x.usrID = $2)
                               ELSE m.ekleneUsrID = $2 END
    AND (coalesce($3, -1) = -1 OR m.cmd_tp = $3)
    AND m.eklemeTarihi >= coalesce($4, '-infinity') AND m.eklemeTarihi < coalesce($5::date + 1, 'infinity')
    AND (m.baslik ILIKE coalesce($6, '%') OR m.detay ILIKE coalesce($6, '%'))
  ORDER BY m.eklemeTarihi DESC, m.msgID DESC LIMIT 500;
$$;
CREATE OR REPLACE FUNCTION dbo.susrmsg_gelen(usrID integer, msgTuru integer DEFAULT -1, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL,
  aranan varchar DEFAULT '%') RETURNS TABLE(msgID integer, baslik varchar, kisi varchar, eklemeTarihi varchar, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.susrmsg_x(true, $1, $2, $3, $4, $5); $$;
CREATE OR REPLACE FUNCTION dbo.susrmsg_giden(usrID integer, msgTuru integer DEFAULT -1, bsl timestamp DEFAULT NULL, bts timestamp DEFAULT NULL,
  aranan varchar DEFAULT '%') RETURNS TABLE(msgID integer, baslik varchar, kisi varchar, eklemeTarihi varchar, okundu boolean)
LANGUAGE sql STABLE AS $$ SELECT * FROM dbo.susrmsg_x(false, $1, $2, $3, $4, $5); $$;

-- ---------------------------------------------------------------- announcements (duyurular2x.recordType -1 everyone, 1 user, 2 user group, 3 branch)
CREATE OR REPLACE FUNCTION dbo.getRef_duyurular() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.duyurular', 'rid'))::integer;
$$;

CREATE OR REPLACE FUNCTION dbo.iduyurular(rid integer, kurum_ID integer, kayitUsrID integer, baslik varchar, dosyaAdiMD5 varchar,
  userIP varchar DEFAULT '') RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.duyurular (rid, kurum_ID, kayitUsrID, baslik, dosyaAdiMD5, userIP)
  VALUES (iduyurular.rid, coalesce(iduyurular.kurum_ID, 1), iduyurular.kayitUsrID, iduyurular.baslik, iduyurular.dosyaAdiMD5,
          left(coalesce(iduyurular.userIP, ''), 40));
$$;

CREATE OR REPLACE FUNCTION dbo.iduyurular2x(masterID integer, recordType integer, recordID integer) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.duyurular2x (masterID, recordType, recordID)
  SELECT iduyurular2x.masterID, iduyurular2x.recordType, iduyurular2x.recordID
  WHERE NOT EXISTS (SELECT 1 FROM dbo.duyurular2x x WHERE x.masterID = iduyurular2x.masterID AND x.recordType = iduyurular2x.recordType
                    AND x.recordID = iduyurular2x.recordID);
$$;

CREATE OR REPLACE FUNCTION dbo.uduyurular(rid integer, kayitUsrID integer, baslik varchar, dosyaAdiMD5 varchar, userIP varchar DEFAULT '')
RETURNS void LANGUAGE sql AS $$
  UPDATE dbo.duyurular d SET baslik = uduyurular.baslik, dosyaAdiMD5 = uduyurular.dosyaAdiMD5, kayitUsrID = uduyurular.kayitUsrID,
    userIP = left(coalesce(uduyurular.userIP, ''), 40)
  WHERE d.rid = uduyurular.rid;
$$;

-- AllDuyuru false: the ones not cancelled.
CREATE OR REPLACE FUNCTION dbo.rcduyurular(kurum_ID integer, AllDuyuru boolean DEFAULT false) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer FROM dbo.duyurular d WHERE d.kurum_ID = rcduyurular.kurum_ID AND (coalesce(rcduyurular.AllDuyuru, false) OR NOT d.iptal);
$$;

CREATE OR REPLACE FUNCTION dbo.sduyurular2(kurum_ID integer, iptal boolean DEFAULT false, iprm integer DEFAULT 0)
RETURNS TABLE(rid integer, kayittarihi varchar, baslik varchar, yayinlayan varchar) LANGUAGE sql STABLE AS $$
  SELECT d.rid, to_char(d.kayittarihi, 'DD.MM.YYYY HH24:MI')::varchar, d.baslik, coalesce(u.namesurname, '')::varchar
  FROM dbo.duyurular d LEFT JOIN dbo.Users u ON u.urid = d.kayitUsrID
  WHERE d.kurum_ID = sduyurular2.kurum_ID AND d.iptal = coalesce(sduyurular2.iptal, false)
  ORDER BY d.kayittarihi DESC, d.rid DESC OFFSET greatest(coalesce(sduyurular2.iprm, 0), 0) LIMIT 20;
$$;

-- Audience of an announcement.
CREATE OR REPLACE FUNCTION dbo.sduyurular2x(masterID integer) RETURNS TABLE(tur varchar, ad varchar) LANGUAGE sql STABLE AS $$
  SELECT (CASE x.recordType WHEN -1 THEN 'Herkes' WHEN 1 THEN 'Kullanıcı' WHEN 2 THEN 'Kullanıcı Grubu' WHEN 3 THEN 'Şube' ELSE '' END)::varchar,
         (CASE x.recordType WHEN -1 THEN ''
                            WHEN 1 THEN (SELECT u.namesurname FROM dbo.Users u WHERE u.urid = x.recordID)
                            WHEN 2 THEN (SELECT g.groupName FROM dbo.UserGroups g WHERE g.groupId = x.recordID)
                            ELSE (SELECT t.name FROM dbo.dfTree t WHERE t.id = x.recordID) END)::varchar
  FROM dbo.duyurular2x x WHERE x.masterID = sduyurular2x.masterID ORDER BY x.recordType, x.rid;
$$;

CREATE OR REPLACE FUNCTION dbo.sduyurular3(rid integer)
RETURNS TABLE(kayittarihi varchar, baslik varchar, dosyaAdiMD5 varchar, iptal boolean) LANGUAGE sql STABLE AS $$
  SELECT to_char(d.kayittarihi, 'DD.MM.YYYY HH24:MI')::varchar, d.baslik, d.dosyaAdiMD5, d.iptal FROM dbo.duyurular d WHERE d.rid = sduyurular3.rid;
$$;

-- ---------------------------------------------------------------- personal templates
CREATE OR REPLACE FUNCTION dbo.sUserDocumentTemplates2(urid integer, templateId integer) RETURNS TABLE(rectitle varchar, styleId varchar)
LANGUAGE sql STABLE AS $$
  SELECT t.rectitle, t.sablonID::varchar FROM dbo.UserDocumentTemplates t
  WHERE t.urid = sUserDocumentTemplates2.urid AND t.templateId = sUserDocumentTemplates2.templateId;
$$;

-- -2 the user has another template of that title, -3 not the user's template; else 1.
CREATE OR REPLACE FUNCTION dbo.uUserDocumentTemplates(templateId integer, urid integer, rectitle varchar, styleId integer DEFAULT -1)
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
  IF EXISTS (SELECT 1 FROM dbo.UserDocumentTemplates t WHERE t.urid = uUserDocumentTemplates.urid
             AND lower(t.rectitle) = lower(trim(uUserDocumentTemplates.rectitle)) AND t.templateId <> uUserDocumentTemplates.templateId) THEN
    RETURN -2;
  END IF;
  UPDATE dbo.UserDocumentTemplates t SET rectitle = trim(uUserDocumentTemplates.rectitle), sablonID = coalesce(uUserDocumentTemplates.styleId, -1)
  WHERE t.templateId = uUserDocumentTemplates.templateId AND t.urid = uUserDocumentTemplates.urid;
  IF NOT FOUND THEN RETURN -3; END IF;
  RETURN 1;
END $$;

-- Letter page templates of the branch (and the shared ones of its root branch).
CREATE OR REPLACE FUNCTION dbo.sEvrakSablonlari3(sb_id integer) RETURNS TABLE(stil_id varchar, rectitle varchar) LANGUAGE sql STABLE AS $$
  SELECT s.stil_id::varchar, s.rectitle FROM dbo.EvrakSablonlari s
  WHERE s.sb_id IN (sEvrakSablonlari3.sb_id, dbo.dfTreeRoot(sEvrakSablonlari3.sb_id)) ORDER BY s.varsayilan DESC, s.rectitle;
$$;

-- ---------------------------------------------------------------- editor image library
CREATE OR REPLACE FUNCTION dbo.getRef_resimler() RETURNS integer LANGUAGE sql AS $$
  SELECT nextval(pg_get_serial_sequence('dbo.resimler', 'rid'))::integer;
$$;

CREATE OR REPLACE FUNCTION dbo.iresimler(rid integer, dosyaAdi varchar, dosyaAciklama varchar DEFAULT '', dosyaAdiMD5 varchar DEFAULT '',
  ekleyenUsrID integer DEFAULT NULL) RETURNS void LANGUAGE sql AS $$
  INSERT INTO dbo.resimler (rid, dosyaAdi, dosyaAdiMD5, dosyaAciklama, UsrID)
  VALUES (iresimler.rid, iresimler.dosyaAdi, iresimler.dosyaAdiMD5, coalesce(iresimler.dosyaAciklama, ''), iresimler.ekleyenUsrID);
$$;

-- The images a user sees: his own; a top user (type 1) sees all.
CREATE OR REPLACE FUNCTION dbo.sResims(urid integer, utp integer DEFAULT 0, aki integer DEFAULT 0)
RETURNS TABLE(rid integer, dosyaAdi varchar, dosyaAciklama varchar, ekleyen varchar, insDate timestamp, dosyaAdiMD5 varchar) LANGUAGE sql STABLE AS $$
  SELECT r.rid, r.dosyaAdi, r.dosyaAciklama, coalesce(u.namesurname, '')::varchar, r.insDate, r.dosyaAdiMD5
  FROM dbo.resimler r LEFT JOIN dbo.Users u ON u.urid = r.UsrID
  WHERE r.UsrID = sResims.urid OR sResims.utp = 1 ORDER BY r.insDate DESC, r.rid DESC;
$$;

-- For the editor's picker: path of the image (under ImgDir), name, note.
CREATE OR REPLACE FUNCTION dbo.sResims2(urid integer, utp integer DEFAULT 0, aki integer DEFAULT 0)
RETURNS TABLE(dosyaAdiMD5 varchar, dosyaAdi varchar, dosyaAciklama varchar) LANGUAGE sql STABLE AS $$
  SELECT r.dosyaAdiMD5, r.dosyaAdi, r.dosyaAciklama FROM dbo.resimler r
  WHERE r.UsrID = sResims2.urid OR sResims2.utp = 1 ORDER BY r.insDate DESC, r.rid DESC;
$$;

-- The page sends the id as text. Only the uploader (or a top user) removes an image.
CREATE OR REPLACE FUNCTION dbo.dresimler(rid varchar, UsrID integer) RETURNS void LANGUAGE sql AS $$
  DELETE FROM dbo.resimler r WHERE r.rid::varchar = trim(dresimler.rid)
    AND (r.UsrID = dresimler.UsrID OR EXISTS (SELECT 1 FROM dbo.Users u WHERE u.urid = dresimler.UsrID AND u.USRType = 1));
$$;

-- ---------------------------------------------------------------- lookup rows the pages need
INSERT INTO dbo.DisplayLanguage (LanguageId, ad) VALUES ('tr', 'Türkçe'), ('en', 'English') ON CONFLICT DO NOTHING;
INSERT INTO dbo.msgtypes (msgTuru, ad) VALUES
  (1, 'Kullanıcı mesajı'), (2, 'İptal edilen giden evrak'), (3, 'Geri gönderilen giden evrak'), (4, 'İptal edilen havale'),
  (5, 'Onaylanan giden evrak'), (7, '(Vekil) Gelen evrak kaydı'), (8, '(Vekil) Giden evrak kaydı'), (9, '(Vekil) Giden evrak onayı'),
  (10, '(Vekil) Havale onayı'), (11, '(Vekil) Yeni gelen evrak'), (12, '(Vekil) Havale'), (13, 'Sistem içi yeni gelen evrak')
ON CONFLICT DO NOTHING;
-- SMS gateway of branch 1 (the stand-in on this machine): password recovery texts the new password.
INSERT INTO dbo.SmsEmailCnf (sbId, SendSmsOn, SendSmsOn2, Smsusername, Smsuserpwd, Smspostadress, Smstemplate, Smstemplate2, Orginator)
SELECT 1, false, true, 'edys', 'edys', 'http://127.0.0.1:8091/', 'Evrak: %evrak', 'Sayın %adisoyadi, yeni parolanız: %yenisifre', 'EDYS'
WHERE NOT EXISTS (SELECT 1 FROM dbo.SmsEmailCnf c WHERE c.sbId = 1);
