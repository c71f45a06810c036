<%@ Page Language="C#" AutoEventWireup="true" Inherits="emenu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <link id="cssobj" runat="server" rel="stylesheet" type="text/css" href="src/skin-modern.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="hObj" runat="server" />
    <div id="menu">
    <ul id="mn">
        <li><a href="mmenu.aspx" target="frm1">Ana Sayfa</a></li>
        <li><span>Gelen Evrak</span><ul>
            <li><a href="gelenevrak_yeni.aspx" target="frm1" data-p="gelenevrak.aspx">Yeni Gelen Evrak</a></li>
            <li><a href="gelenevrak.aspx" target="frm1" data-p="gelenevrak.aspx">Gelen Evraklar</a></li>
            <li><a href="gelenevrak.aspx?@=2" target="frm1" data-p="gelenevrak_arsiv.aspx">Gelen Evrak Arşivi</a></li>
            <li><a href="evrakara_gelen.aspx" target="frm1" data-p="gelenevrak.aspx">Gelen Evrak Ara</a></li>
            <li><a href="evrakara_gelen.aspx?@=2" target="frm1" data-p="gelenevrak_arsiv.aspx">Gelen Evrak Arşivinde Ara</a></li>
            <li><a href="evrakara_gelen_dosya.aspx?@=1" target="frm1" data-p="gelenevrak_dosya.aspx">Gelen Evrak Dosyalarında Ara</a></li>
            <li><a href="evrakara_gelen_dosya.aspx?@=2" target="frm1" data-p="gelenevrak_dosya_arsiv.aspx">Gelen Evrak Arşiv Dosyalarında Ara</a></li>
            <li><a href="gelenevrak_yeni_gelen.aspx?@=0" target="frm1">Sistem İçi Gelen Evraklar</a></li>
            <li><a href="gelenevrak_yeni_gelen2.aspx" target="frm1">Birimlerden Gelen Evraklar</a></li>
            <li><a href="gelenevrak_yeni_gelen3.aspx" target="frm1">Birimime Dağıtılan Evraklar</a></li>
            <li><a href="gelenevrak_havale_yeni.aspx?@=1" target="frm1">Bana Havale Edilenler</a></li>
            <li><a href="gelenevrak_havale_yeni.aspx?@=0" target="frm1">Bana Havale Edilenler (Vekil adına)</a></li>
            <li><a href="gelenevrak_havale_yeni.aspx?@=4" target="frm1">Birimlerime Havale Edilenler</a></li>
            <li><a href="gelenevrak_havale_yeni.aspx?@=3" target="frm1">Birime Havale Edilenler</a></li>
            <li><a href="gelenevrak_havale_yeni.aspx?@=2" target="frm1">Birimlere Havale Edilenler (Vekil adına)</a></li>
            <li><a href="gelenevrak_havale_edilen.aspx" target="frm1">Havale Ettiklerim</a></li>
            <li><a href="gelenevrak_scan2gelen.aspx" target="frm1">Taranan Evraklar</a></li>
            <li><a href="GelenFax.aspx" target="frm1" data-p="GelenFax.aspx">Gelen Fakslar</a></li>
            <li><a href="email_gelen.aspx" target="frm1" data-p="email_gelen.aspx">Gelen E-postalar</a></li>
            <li><a href="gelenevrak_rapor.aspx" target="frm1">Gelen Evrak Raporu</a></li>
        </ul></li>
        <li><span>Giden Evrak</span><ul>
            <li><a href="gidenevrak_yeni.aspx" target="frm1" data-p="gidenevrak.aspx">Yeni Giden Evrak</a></li>
            <li><a href="gidenevrak.aspx" target="frm1" data-p="gidenevrak.aspx">Giden Evraklar</a></li>
            <li><a href="gidenevrak.aspx?@=2" target="frm1" data-p="gidenevrak_arsiv.aspx">Giden Evrak Arşivi</a></li>
            <li><a href="evrakara_giden.aspx" target="frm1" data-p="gidenevrak.aspx">Giden Evrak Ara</a></li>
            <li><a href="evrakara_giden.aspx?@=2" target="frm1" data-p="gidenevrak_arsiv.aspx">Giden Evrak Arşivinde Ara</a></li>
            <li><a href="evrakara_giden_dosya.aspx?@=1" target="frm1" data-p="gidenevrak_dosya.aspx">Giden Evrak Dosyalarında Ara</a></li>
            <li><a href="evrakara_giden_dosya.aspx?@=2" target="frm1" data-p="gidenevrak_dosya_arsiv.aspx">Giden Evrak Arşiv Dosyalarında Ara</a></li>
            <li><a href="taslak_evrak.aspx" target="frm1" data-p="taslak_evrak.aspx">Taslak Evraklarım</a></li>
            <li><a href="evrak_hazirlaniyor.aspx" target="frm1">Hazırlanan Evraklarım</a></li>
            <li><a href="evrak_onaybekleyenler.aspx?@=0" target="frm1">Onay Bekleyen Evraklarım</a></li>
            <li><a href="evrak_onaylanmis_giden.aspx" target="frm1">Onayladığım Evraklar</a></li>
            <li><a href="email_giden.aspx" target="frm1" data-p="email_giden.aspx">Giden E-postalar</a></li>
            <li><a href="gidenevrak_rapor.aspx" target="frm1">Giden Evrak Raporu</a></li>
        </ul></li>
        <li><span>Evrak İşlemleri</span><ul>
            <li><a href="#hizliBul" onclick="document.getElementById('hizliBul').elements[0].focus(); return false;">Hızlı Bul</a></li>
            <li><a href="evrak_takip_ettiklerim.aspx" target="frm1">Takip Ettiğim Evraklar</a></li>
            <li><a href="evrakGruplarim.aspx" target="frm1">Evrak Gruplarım</a></li>
            <li><a href="evrakBelirteclerim.aspx" target="frm1">Evrak Belirteçlerim</a></li>
            <li><a href="kilitledigim_evraklar.aspx" target="frm1" data-p="kilitledigimevraklar_gelen.aspx kilitledigimevraklar_giden.aspx">Kilitlediğim Evraklar</a></li>
            <li><a href="skullandigim_evraklar.aspx" target="frm1" data-p="skullandigim_evraklar.aspx">Sık Kullandığım Evraklar</a></li>
            <li><a href="evrak_paylasim_liste.aspx" target="frm1" data-p="evrak_paylasim_liste.aspx">Paylaşılan Evraklar</a></li>
            <li><a href="evrak_iptal.aspx" target="frm1" data-p="evrak_iptal.aspx">Evrak İptal</a></li>
            <li><a href="Evrak_Kayit_Ozet.aspx" target="frm1" data-p="Evrak_Kayit_Ozet.aspx">Evrak Kayıt Özeti</a></li>
            <li><a href="evrak_analiz.aspx" target="frm1" data-p="evrak_analiz.aspx">Evrak Analizi</a></li>
            <li><a href="rezer_numaralarim.aspx" target="frm1" data-p="rezer_numaralarim.aspx">Rezerve Numaralarım</a></li>
            <li><a href="rezer_numaralari.aspx" target="frm1" data-p="rezer_numaralari.aspx">Rezerve Numaralar</a></li>
            <li><a href="x_hareketler.aspx" target="frm1" data-p="x_hareketler.aspx">Evrak Hareketleri</a></li>
        </ul></li>
        <li><span>Kişisel</span><ul>
            <li><a href="kbilgilerim.aspx" target="frm1" data-p="kbilgilerim.aspx">Bilgilerim</a></li>
            <li><a href="kullanici_ayarlari.aspx" target="frm1">Ayarlarım</a></li>
            <li><a href="kullanici_kisayollari.aspx" target="frm1">Kısayollarım</a></li>
            <li><a href="gie_sablonlar_kisisel.aspx" target="frm1">Kişisel Şablonlarım</a></li>
            <li><a href="gorevler.aspx?@=1" target="frm1">Görevlerim</a></li>
            <li><a href="gorevler.aspx?@=2" target="frm1">Bugün Yapılacak Görevler</a></li>
            <li><a href="gorevler.aspx?@=3" target="frm1">Yarın Yapılacak Görevler</a></li>
            <li><a href="gorevler.aspx?@=4" target="frm1">Bana Paylaştırılan Görevler</a></li>
            <li><a href="gorevler.aspx?@=5" target="frm1">Paylaştırdığım, Tamamlanmamış Görevler</a></li>
            <li><a href="gorevler.aspx?@=6" target="frm1">Paylaştırılmış, Tamamlanmamış Görevler</a></li>
            <li><a href="gorevler.aspx?@=7" target="frm1">Paylaştırılmış, Tamamlanmış Görevler</a></li>
            <li><a href="gorevyeni.aspx" target="frm1">Yeni Görev</a></li>
            <li><a href="msg_yeni.aspx" target="frm1">Yeni Mesaj</a></li>
            <li><a href="msg_giden.aspx" target="frm1">Gönderdiğim Mesajlar</a></li>
            <li><a href="msg_bul.aspx" target="frm1">Mesaj Ara</a></li>
            <li><a href="duyurular_tum.aspx" target="frm1">Tüm Duyurular</a></li>
            <li><a href="ImgUpload.aspx" target="frm1">Resim Yükle</a></li>
            <li><a href="ImgList.aspx" target="frm1">Resimlerim</a></li>
            <li><a href="hata_raporla.aspx" target="frm1">Hata Bildir</a></li>
            <li><a href="yenifikir.aspx" target="frm1">Yeni Fikir</a></li>
        </ul></li>
        <li><span>Tanımlar</span><ul>
            <li><a href="dolapklasor.aspx" target="frm1" data-p="dolapklasor.aspx">Dosya Planı</a></li>
            <li><a href="dolapklasor_rapor.aspx?@=-1" target="frm1" data-p="dolapklasor.aspx">Dosya Planı Raporu</a></li>
            <li><a href="EvrakSaklamaBolumleri.aspx" target="frm1" data-p="EvrakSaklamaBolumleri.aspx">Evrak Saklama Bölümleri</a></li>
            <li><a href="TasfiyePlanlari.aspx" target="frm1" data-p="TasfiyePlanlari.aspx">Tasfiye Planları</a></li>
            <li><a href="TasfiyeIslemleriOnay.aspx" target="frm1">Tasfiye Onayı</a></li>
            <li><a href="gie_formlar.aspx" target="frm1" data-p="gie_formlar.aspx">Formlar</a></li>
            <li><a href="gie_sablonlar.aspx" target="frm1" data-p="gie_sablonlar.aspx">Şablonlar</a></li>
            <li><a href="sistemdisi_birimler.aspx" target="frm1" data-p="sistemdisi_birimler.aspx">Sistem Dışı Birimler</a></li>
            <li><a href="sistemdisi_gruplar.aspx" target="frm1" data-p="sistemdisi_gruplar.aspx">Sistem Dışı Gruplar</a></li>
            <li><a href="sistemdisi_gruplar_kopyala.aspx" target="frm1">Sistem Dışı Grup Kopyala</a></li>
            <li><a href="BarkodAyarlari.aspx" target="frm1" data-p="BarkodAyarlari.aspx">Barkod Ayarları</a></li>
            <li><a href="BarkodAyarlari_seri.aspx" target="frm1">Seri Barkod Yazdır</a></li>
            <li><a href="DosyaUzantilari.aspx" target="frm1">Dosya Uzantıları</a></li>
            <li><a href="duyurular.aspx" target="frm1" data-p="duyurular.aspx">Duyurular</a></li>
            <li><a href="duyuru_yeni.aspx" target="frm1" data-p="duyurular.aspx">Yeni Duyuru</a></li>
        </ul></li>
        <li><span>Kullanıcılar</span><ul>
            <li><a href="kullanicilar.aspx" target="frm1" data-p="kullanicilar.aspx">Kullanıcılar</a></li>
            <li><a href="kullanici_yeni.aspx" target="frm1">Yeni Kullanıcı</a></li>
            <li><a href="KullaniciTipleri.aspx" target="frm1" data-p="KullaniciTipleri.aspx">Kullanıcı Tipleri</a></li>
            <li><a href="kullanici_gruplari.aspx" target="frm1" data-p="kullanici_gruplari.aspx">Kullanıcı Grupları</a></li>
            <li><a href="kullanici_birimler.aspx" target="frm1" data-p="kullanici_birimler.aspx">Birim Kullanıcıları</a></li>
            <li><a href="ek_unvan_atamalari.aspx" target="frm1" data-p="ek_unvan_atamalari.aspx">Ek Unvan Atamaları</a></li>
            <li><a href="grup_tanimlari.aspx" target="frm1" data-p="grup_tanimlari.aspx">Grup Tanımları</a></li>
            <li><a href="yetki_sablonlari.aspx" target="frm1" data-p="yetki_sablonlari.aspx">Yetki Şablonları</a></li>
        </ul></li>
        <li><span>Sistem</span><ul>
            <%-- sube_tanimlari.aspx has no page: sube_ayarlari.aspx lists the branches when opened with no keys. --%>
            <li><a href="sube_ayarlari.aspx" target="frm1" data-p="sube_tanimlari.aspx">Şube Tanımları</a></li>
            <li><a href="sube_ayarlari.aspx" target="frm1" data-p="sube_ayarlari.aspx">Şube Ayarları</a></li>
            <li><a href="SmsEmailCnf.aspx" target="frm1" data-p="SmsEmailCnf.aspx">E-posta Ayarları</a></li>
            <li><a href="Sms_Cnf.aspx" target="frm1">SMS Ayarları</a></li>
            <li><a href="FaxAyarlari.aspx" target="frm1" data-p="FaxAyarlari.aspx">Faks Ayarları</a></li>
            <li><a href="WebAppSettings.aspx" target="frm1" data-p="WebAppSettings.aspx">Uygulama Ayarları</a></li>
            <li><a href="servisler.aspx" target="frm1" data-p="servisler.aspx">Servisler</a></li>
            <li><a href="servis_hareketleri_backup.aspx" target="frm1" data-p="servis_hareketleri_backup.aspx">Yedekleme Servisi</a></li>
            <li><a href="servis_hareketleri_email.aspx" target="frm1" data-p="servis_hareketleri_giden_eml.aspx">E-posta Servisi (Gönderilen)</a></li>
            <li><a href="servis_hareketleri_email2.aspx" target="frm1" data-p="servis_hareketleri_gelen_eml.aspx">E-posta Servisi (Alınan)</a></li>
            <li><a href="gxevrak_index.aspx" target="frm1" data-p="servis_hareketleri_index.aspx">İndeks Servisi</a></li>
            <li><a href="servis_hareketleri_sms.aspx" target="frm1" data-p="servis_hareketleri_sms.aspx">SMS Servisi</a></li>
            <li><a href="servis_hareketleri_tasfiye.aspx" target="frm1" data-p="servis_hareketleri_tasfiye.aspx">Tasfiye Servisi</a></li>
            <li><a href="LoginLog.aspx" target="frm1" data-p="LoginLog.aspx">Giriş Kayıtları</a></li>
            <li><a href="Tblerr.aspx" target="frm1" data-p="Tblerr.aspx">Hata Kayıtları</a></li>
            <li><a href="arama_hareketleri.aspx" target="frm1" data-p="arama_hareketleri.aspx">Arama Hareketleri</a></li>
            <li><a href="lisans_bilgileri.aspx" target="frm1">Lisans Bilgileri</a></li>
        </ul></li>
        <li id="Li85" runat="server"><a href="SelectUserGroups.aspx" target="_top">Grup Değiştir</a></li>
        <asp:Literal ID="Literal1" runat="server" />
        <li><asp:HyperLink ID="usrLogOut" runat="server" NavigateUrl="logout.aspx" Target="_top">Çıkış</asp:HyperLink></li>
    </ul>
    </div>
    <asp:Image ID="ImgAutoESing" runat="server" ImageUrl="images/e.png" Visible="false" AlternateText="E-İmza" />
    <asp:Literal ID="literal_applet" runat="server" />
    </form>
    <%-- Quick find (hizli_bul): number or barcode, year, kind; the answer opens in the frame. --%>
    <form id="hizliBul" action="hizli_bul.aspx" method="get" target="frm1">
        <input type="text" name="@" size="14" title="Evrak no / barkod" />
        <input type="text" name="@@" size="4" title="Yıl" />
        <select name="@@@"><option value="0">Gelen Evrak No</option><option value="1">Giden Evrak No</option><option value="2">Gelen Evrak Barkodu</option><option value="3">Giden Evrak Barkodu</option></select>
        <input type="submit" value="Bul" />
    </form>
    <iframe id="frm1" name="frm1" src="mmenu.aspx" frameborder="0"></iframe>
    <script type="text/javascript">
        // hObj holds the permission names the user may enter ("gelenevrak.aspx;..."); menu links
        // naming a permission the user lacks are hidden.
        (function () {
            var have = {}, parts = document.getElementById('hObj').value.toLowerCase().split(/\.aspx[;,| ]*/);
            for (var i = 0; i < parts.length; i++) if (parts[i]) have[parts[i] + '.aspx'] = 1;
            var a = document.getElementById('mn').getElementsByTagName('a');
            for (var i = 0; i < a.length; i++) {
                var p = a[i].getAttribute('data-p'), ok = !p;
                if (p) { p = p.toLowerCase().split(' '); for (var j = 0; j < p.length; j++) if (have[p[j]]) ok = true; }
                if (!ok) a[i].parentNode.style.display = 'none';
            }
        })();
    </script>
</body>
</html>
