using System.Web;

namespace nsTmpTbl {
    /// <summary>
    /// Sayfa seviyesi yetki kontrollerinde kullanılan sınıf.
    /// </summary>
    public class PagePermission2User {
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idEnter Kayıt Girebilir Mi?
        /// </summary>
        public bool idEnter { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idDetail Detay Görebilir Mi?
        /// </summary>
        public bool idDetail { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idReport Rapor Görebilir Mi?
        /// </summary>
        public bool idReport { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idIns Ekleme Yapabilir Mi?
        /// </summary>
        public bool idIns { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idEdt Düzeltme Yapabilir Mi?
        /// </summary>
        public bool idEdt { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idDel Silme Yapabilir Mi?
        /// </summary>
        public bool idDel { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idSearch Arama Yapabilir Mi?
        /// </summary>
        public bool idSearch { get; set; }
        /// <summary>
        /// Sayfa Seviyesi Yetki İçin: idPageLog Log Görebilir Mi?
        /// </summary>
        public bool idPageLog { get; set; }
        /// <summary>
        /// Kullanıcı yetkilendirme alanlarını varsayılan olarak reddeder.
        /// </summary>
        public PagePermission2User() {
            //Yetkiler:
            this.idEnter = false;
            // Like idEnter above, every right starts denied, so a flag the caller does not set
            // explicitly means no access.
            this.idDetail = false;
            this.idReport = false;
            this.idIns = false;
            this.idEdt = false;
            this.idDel = false;
            this.idSearch = false;
            this.idPageLog = false;
        }
    }

    /// <summary>
    /// Sayfa seviyesi resmi parafları için kullanılan sınıf.
    /// </summary>
    public class ParafBlg {
        public string adisoyadi { get; set; }
        public string unvani { get; set; }
        /// <summary>
        /// tarih is kept as text; nothing here parses or checks its format.
        /// </summary>
        public string tarih { get; set; }
    }

    /// <summary>
    /// Arşiv Dosya İçinde Arama için kullanılan sınıf.
    /// </summary>
    public class FindInFilesTmp {
        /// <summary>
        /// Setters are private, so a search result keeps exactly the values given to the
        /// constructor.
        /// </summary>
        public int gEvrakID { get; private set; }
        public int ekID { get; private set; }
        public string dosyaAdi { get; private set; }
        public string ozetbilgi { get; private set; }
        public FindInFilesTmp(int _gEvrakID, int _ekID , string _dosyaAdi, string _ozetbilgi) {
            gEvrakID = _gEvrakID;
            ekID = _ekID;
            dosyaAdi = _dosyaAdi;
            ozetbilgi = _ozetbilgi;
        }
    }

    /// <summary>
    /// Havale işlemleri için kullanılan sınıf.
    /// </summary>
    public class HavaleInf {
        public int rID { get; set; }
        public string valx { get; set; }
        public bool ssms { get; set; }
        public string ugsm { get; set; }
        public int rID2 { get; set; }
    }
    public class DosyadaAra {
        public int gEvrakID { get; set; }
        public int ekID { get; set; }
        public string dosyaAdi { get; set; }
        public string dosyaUzanti { get; set; }
        /// <summary>
        /// dosyaBoyut is an int, so a size above 2,147,483,647 does not fit.
        /// </summary>
        public int dosyaBoyut { get; set; }
        public string dosyaAdiMD5 { get; set; }
    }
}
