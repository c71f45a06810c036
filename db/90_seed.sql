-- The smallest data to sign in and reach every page: institution, branch 1 with its registry and a unit,
-- the administrator admin/admin123 (user 1) with all 8 rights on every page permission name.
SET search_path = dbo, public;

INSERT INTO Kurum (kurum_ID, kurumAdi) VALUES (1, 'Kurum');
INSERT INTO dfTree (id, parentId, name, kisaAd, kalem, anakalem) VALUES
  (1, NULL, 'Merkez Şube', 'MRK', false, false),
  (2, 1, 'Genel Evrak (Ana Kalem)', 'GE', true, true),
  (3, 1, 'Bilgi İşlem', 'BİM', false, false);
INSERT INTO UserTypes (USRType, typeName) VALUES (1, 'Yönetici'), (2, 'Kullanıcı');
INSERT INTO Users (urid, kurum_ID, sb_ID, USRType, namesurname, title, username, userpassword, pwdChange, vrsbrm)
VALUES (1, 1, 1, 1, 'Sistem Yöneticisi', 'Yönetici', 'admin',
        encode(sha256(convert_to('admin123' || 'local-usrpass-1', 'UTF8')), 'hex'), false, 2);
INSERT INTO Users2Department (u_rid, department_id) VALUES (1, 2), (1, 3);

INSERT INTO islemOnceligi (id, ad) VALUES (1, 'Düşük'), (2, 'Normal'), (3, 'Yüksek'), (4, 'Acil');
INSERT INTO islemDurumu (id, ad) VALUES (1, 'Başlanmadı'), (2, 'Devam ediyor'), (3, 'Beklemede'), (4, 'Ertelendi'), (5, 'İptal'), (6, 'Tamamlandı');

INSERT INTO Pages (PageName, PageTitle, menuOrder) VALUES
  ('gelenevrak.aspx', 'Gelen Evrak', 10),
  ('gelenevrak_arsiv.aspx', 'Arşiv Gelen Evrak', 11),
  ('gelenevrak_dosya.aspx', 'Gelen Evrak Dosya Arama', 12),
  ('gelenevrak_dosya_arsiv.aspx', 'Arşiv Gelen Evrak Dosya Arama', 13),
  ('gidenevrak.aspx', 'Giden Evrak', 20),
  ('gidenevrak_arsiv.aspx', 'Arşiv Giden Evrak', 21),
  ('gidenevrak_dosya.aspx', 'Giden Evrak Dosya Arama', 22),
  ('gidenevrak_dosya_arsiv.aspx', 'Arşiv Giden Evrak Dosya Arama', 23),
  ('taslak_evrak.aspx', 'Taslak Evraklar', 24),
  ('evrak_iptal.aspx', 'Evrak İptal', 25),
  ('evrak_paylasim_liste.aspx', 'Evrak Paylaşımları', 26),
  ('skullandigim_evraklar.aspx', 'Sık Kullandığım Evraklar', 27),
  ('kilitledigimevraklar_gelen.aspx', 'Kilitlediğim Gelen Evraklar', 28),
  ('kilitledigimevraklar_giden.aspx', 'Kilitlediğim Giden Evraklar', 29),
  ('Evrak2Klasor.aspx', 'Evrak Klasörleme', 30),
  ('Evrak_Kayit_Ozet.aspx', 'Evrak Kayıt Özeti', 31),
  ('evrak_analiz.aspx', 'Evrak Analiz', 32),
  ('rezer_numaralari.aspx', 'Rezerve Numaralar', 33),
  ('rezer_numaralarim.aspx', 'Rezerve Numaralarım', 34),
  ('GelenFax.aspx', 'Gelen Faks', 40),
  ('email_gelen.aspx', 'Gelen E-posta', 41),
  ('email_giden.aspx', 'Giden E-posta', 42),
  ('dolapklasor.aspx', 'Dosya Planı', 50),
  ('EvrakSaklamaBolumleri.aspx', 'Evrak Saklama Bölümleri', 51),
  ('TasfiyePlanlari.aspx', 'Tasfiye Planları', 52),
  ('gie_formlar.aspx', 'Evrak Formları', 53),
  ('gie_sablonlar.aspx', 'Evrak Şablonları', 54),
  ('BarkodAyarlari.aspx', 'Barkod Ayarları', 55),
  ('duyurular.aspx', 'Duyurular', 60),
  ('kbilgilerim.aspx', 'Kullanıcı Bilgilerim', 61),
  ('kullanicilar.aspx', 'Kullanıcılar', 70),
  ('kullanici2birim.aspx', 'Kullanıcı Birimleri', 71),
  ('kullanici_birimler.aspx', 'Birim Kullanıcıları', 72),
  ('kullanici_gruplari.aspx', 'Kullanıcı Grupları', 73),
  ('kullanici_gruplari_toplu.aspx', 'Toplu Grup Üyeliği', 74),
  ('KullaniciTipleri.aspx', 'Kullanıcı Tipleri', 75),
  ('ek_unvan_atamalari.aspx', 'Ek Unvan Atamaları', 76),
  ('pp2user.aspx', 'Kullanıcı Sayfa Yetkileri', 77),
  ('yetki_sablonlari.aspx', 'Yetki Şablonları', 78),
  ('topicperms.aspx', 'Konu Yetkileri', 79),
  ('grup_tanimlari.aspx', 'Yer Grupları', 80),
  ('sistemdisi_birimler.aspx', 'Sistem Dışı Birimler', 81),
  ('sistemdisi_gruplar.aspx', 'Sistem Dışı Gruplar', 82),
  ('sube_tanimlari.aspx', 'Şube Tanımları', 83),
  ('sube_ayarlari.aspx', 'Şube Ayarları', 84),
  ('SmsEmailCnf.aspx', 'SMS / E-posta Ayarları', 85),
  ('FaxAyarlari.aspx', 'Faks Ayarları', 86),
  ('WebAppSettings.aspx', 'Uygulama Ayarları', 87),
  ('servisler.aspx', 'Servisler', 90),
  ('servis_hareketleri_backup.aspx', 'Yedekleme Servisi Hareketleri', 91),
  ('servis_hareketleri_gelen_eml.aspx', 'Gelen E-posta Servisi Hareketleri', 92),
  ('servis_hareketleri_giden_eml.aspx', 'Giden E-posta Servisi Hareketleri', 93),
  ('servis_hareketleri_index.aspx', 'İndeksleme Servisi Hareketleri', 94),
  ('servis_hareketleri_sms.aspx', 'SMS Servisi Hareketleri', 95),
  ('servis_hareketleri_tasfiye.aspx', 'Tasfiye Servisi Hareketleri', 96),
  ('x_hareketler.aspx', 'Tablo Hareketleri', 97),
  ('arama_hareketleri.aspx', 'Arama Hareketleri', 98),
  ('LoginLog.aspx', 'Giriş Kayıtları', 99),
  ('Tblerr.aspx', 'Hata Kayıtları', 100);

INSERT INTO UserPerms (urid, PageName, idEnter, idDetail, idReport, idIns, idEdt, idDel, idSearch, idPageLog)
SELECT 1, PageName, true, true, true, true, true, true, true, true FROM Pages;

-- Identity sequences continue after the rows seeded with explicit ids.
-- The administrator manages branch 1 (its settings page lists the branches the user manages).
INSERT INTO sbcnf (sbID, yoneticiID) VALUES (1, 1) ON CONFLICT (sbID) DO UPDATE SET yoneticiID = 1;

DO $$ DECLARE r record; BEGIN
  FOR r IN SELECT table_name t, column_name c FROM information_schema.columns WHERE table_schema = 'dbo' AND is_identity = 'YES' LOOP
    EXECUTE format('SELECT setval(pg_get_serial_sequence(%1$L, %2$L), greatest(coalesce(max(%3$I), 0) + 1, (SELECT seqstart FROM pg_sequence WHERE seqrelid = pg_get_serial_sequence(%1$L, %2$L)::regclass)), false) FROM dbo.%4$I', 'dbo.' || r.t, r.c, r.c, r.t);
  END LOOP;
END $$;
