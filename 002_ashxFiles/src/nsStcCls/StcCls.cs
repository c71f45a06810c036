using System;
using System.Configuration;
using System.Globalization;
using System.Net.Sockets;
using fscls;
using nsAlnovia;

namespace nsStcCls
{
    /// <summary>
    /// Sayfaların ortak yardımcıları: ayarlar, tarih/sayı kontrolleri, sorgu parçaları, kimlik çözümleri.
    /// (Html, barkod, applet, e-posta yardımcıları: StcCls.Html.cs)
    /// </summary>
    public static partial class StcCls
    {
        static readonly CultureInfo trCulture = new CultureInfo("tr-TR");
        static readonly string[] trDateFormats = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "d.M.yy", "dd/MM/yyyy", "d/M/yyyy" };

        #region web.config
        /// <summary>appSettings değeri; anahtar yoksa "" (hiçbir zaman null).</summary>
        public static string getWebConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        /// <summary>appSettings değerinin sayısı; yoksa ya da sayı değilse defVal.</summary>
        public static int getWebConfigValueINT(string key, int defVal)
        {
            int r;
            return int.TryParse(getWebConfigValue(key).Trim(), out r) ? r : defVal;
        }
        #endregion

        #region tarih
        static bool parseTrDate(string s, out DateTime d)
        {
            return DateTime.TryParseExact((s ?? "").Trim(), trDateFormats, trCulture, DateTimeStyles.None, out d);
        }

        static bool obj2Date(object o, out DateTime d)
        {
            d = DateTime.MinValue;
            if (o == null || o == DBNull.Value) return false;
            if (o is DateTime) { d = (DateTime)o; return true; }
            return parseTrDate(o.ToString(), out d) || DateTime.TryParse(o.ToString(), trCulture, DateTimeStyles.None, out d);
        }

        /// <summary>Veri tabanı tarihini gg.aa.yyyy yazar; boş (DBNull) ise defVal.</summary>
        public static string prepareDate(this object date, string defVal = "")
        {
            DateTime d;
            return obj2Date(date, out d) ? d.ToString("dd.MM.yyyy") : defVal;
        }

        /// <summary>Veri tabanı tarihini saatiyle yazar (gg.aa.yyyy SS:dd); boş ise "".</summary>
        public static string prepareDateFull(this object date)
        {
            DateTime d;
            return obj2Date(date, out d) ? d.ToString("dd.MM.yyyy HH:mm") : "";
        }

        /// <summary>Metin geçerli bir tarih mi (gg.aa.yyyy).</summary>
        public static bool checkDate2(string s)
        {
            DateTime d;
            return parseTrDate(s, out d);
        }

        /// <summary>
        /// Arama formunun başlangıç/bitiş tarihlerini gg.aa.yyyy biçimine getirir; geçersiz tarih "" olur.
        /// zorunlu ise boş kalan tarih doldurulur: bitiş bugün, başlangıç bitişten bir yıl önce.
        /// </summary>
        public static void checkDate(string bsl, string bts, ref string stTrh, ref string endTrh, bool zorunlu)
        {
            DateTime d1, d2;
            bool ok1 = parseTrDate(bsl, out d1);
            bool ok2 = parseTrDate(bts, out d2);

            if (zorunlu)
            {
                if (!ok2) { d2 = DateTime.Today; ok2 = true; }
                if (!ok1) { d1 = d2.AddYears(-1); ok1 = true; }
            }

            stTrh = ok1 ? d1.ToString("dd.MM.yyyy") : "";
            endTrh = ok2 ? d2.ToString("dd.MM.yyyy") : "";
        }
        #endregion

        #region sayı
        /// <summary>Metin Int32 mi.</summary>
        public static bool checkInt(string s)
        {
            int r;
            return int.TryParse(s, out r);
        }

        /// <summary>Metni Int16'ya çevirir; çevrilemezse defVal.</summary>
        public static short Str2Int16(string s, int defVal)
        {
            short r;
            return short.TryParse((s ?? "").Trim(), out r) ? r : (short)defVal;
        }
        #endregion

        #region sql
        /// <summary>
        /// Kullanıcı girdisini SQL metnine konmaya hazırlar: tek tırnak ikilenir, açıklama ve
        /// genişletilmiş prosedür belirteçleri (--, /*, */, xp_) atılır. ';' ayıraç olarak kullanıldığından kalır.
        /// </summary>
        public static string ReplaceExSQL(string s)
        {
            if (s == null) return "";
            s = s.Replace("--", "").Replace("/*", "").Replace("*/", "");
            s = System.Text.RegularExpressions.Regex.Replace(s, "xp_", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return s.Replace("'", "''");
        }

        /// <summary>
        /// @SCondom için "(alan işlem değer) AND " parçası üretir. Sayı tiplerinde değer sayı olmalı,
        /// tarih tiplerinde o günün tamamı aranır, metinde like ise '%değer%' aranır.
        /// Geçersiz sayı/tarih FormatException verir (sayfalar "geçersiz değer" mesajı gösterir).
        /// </summary>
        public static string prepareDynamicQuery(string field, string value, SQLReturnType tip, bool like = false)
        {
            value = (value ?? "").Trim();
            switch (tip)
            {
                case SQLReturnType.RETURN_VALUE_INT:
                case SQLReturnType.RETURN_VALUE_BIGINT:
                    return "(" + field + " = " + long.Parse(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ") AND ";
                case SQLReturnType.RETURN_VALUE_FLOAT:
                    return "(" + field + " = " + double.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ") AND ";
                case SQLReturnType.RETURN_VALUE_DATE:
                case SQLReturnType.RETURN_VALUE_DATETIME:
                    DateTime d;
                    if (!parseTrDate(value, out d)) throw new FormatException("Tarih geçersiz: " + value);
                    return "(" + field + " >= '" + d.ToString("yyyy-MM-dd") + "' AND " + field + " < '" + d.AddDays(1).ToString("yyyy-MM-dd") + "') AND ";
                default:
                    if (like)
                        return "(" + field + " Like '%" + ReplaceExSQL(value) + "%') AND ";
                    return "(" + field + " = '" + ReplaceExSQL(value) + "') AND ";
            }
        }
        #endregion

        #region kimlikler
        /// <summary>"id;id2" değerinin index'inci parçası; yoksa -1.</summary>
        public static int getIDs(string value, int index)
        {
            string[] p = (value ?? "").Split(';');
            int r;
            if (index < 0 || index >= p.Length || !int.TryParse(p[index].Trim(), out r)) return -1;
            return r;
        }

        /// <summary>
        /// Açılır liste değeri "id;id2"yi iki sayıya ayırır; çözülemeyen parça defVal olur.
        /// tekDeger: ';' içermeyen tek değer de kabul edilir (ikinci parça defVal).
        /// </summary>
        public static void getIDs2(string value, ref int id1, ref int id2, int defVal = -1, bool tekDeger = false)
        {
            string[] p = (value ?? "").Split(';');
            id1 = defVal;
            id2 = defVal;
            if (p.Length < 2 && !tekDeger) return;
            int r;
            if (int.TryParse(p[0].Trim(), out r)) id1 = r;
            if (p.Length > 1 && int.TryParse(p[1].Trim(), out r)) id2 = r;
        }

        /// <summary>
        /// Seçicinin kimlik belirteci: "+12", "#5", "?3", "+-7", "12". Baştaki işaret prefix'e,
        /// kalan sayı id'ye yazılır; sayı çözülemezse id null kalır.
        /// </summary>
        public static void JSsPicker1ID(string token, ref string prefix, ref int? id)
        {
            token = (token ?? "").Trim();
            prefix = "";
            id = null;
            if (token == "") return;
            int r;
            if (int.TryParse(token, out r)) { id = r; return; }
            prefix = token.Substring(0, 1);
            if (int.TryParse(token.Substring(1), out r)) id = r;
        }

        /// <summary>"md5_id" değerini oturuma göre doğrular (md5 = Str2MD5(sesID + id)); geçersizse -1.</summary>
        public static int getHashID(string value, string sesID)
        {
            string[] v = (value ?? "").Trim().Split('_');
            int r;
            if (v.Length != 2 || !int.TryParse(v[1], out r)) return -1;
            return v[0] == ixfx.Str2MD5(sesID + v[1]) ? r : -1;
        }

        /// <summary>Yeni benzersiz kimlik.</summary>
        public static string getNewGUID()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }

        /// <summary>İstemci betiğine yazılacak kimliği şifreler (anahtar: vcx).</summary>
        public static string e_vcx(string s)
        {
            return ixfx.EncryptString(s, getWebConfigValue("vcx"));
        }

        /// <summary>e_vcx'in tersi; çözülemezse "".</summary>
        public static string d_vcx(string s)
        {
            return ixfx.DecryptString(s, getWebConfigValue("vcx"));
        }

        /// <summary>İşaret (pin) penceresi için "evrakID;kayıt tipi" değerini oturum anahtarıyla şifreler.</summary>
        public static string EncryptGxEvrakID(string gxEvrakID, string rcType, string sesID)
        {
            return ixfx.EncryptString(gxEvrakID + ";" + rcType, sesID + getWebConfigValue("vcx"));
        }

        /// <summary>EncryptGxEvrakID'nin tersi: "evrakID;kayıt tipi"; çözülemezse "".</summary>
        public static string DecryptGxEvrakID(string value, string sesID)
        {
            return ixfx.DecryptString(value, sesID + getWebConfigValue("vcx"));
        }

        /// <summary>Dizinin len elemanlı olmasını sağlar; null/DBNull elemanlar "" olur.</summary>
        public static void checkObjStrArray(ref object[] arr, int len)
        {
            if (arr == null || arr.Length != len) arr = new object[len];
            for (int i = 0; i < len; i++)
                if (arr[i] == null || arr[i] == DBNull.Value) arr[i] = "";
        }

        /// <summary>Dosya planı yeni kayıtlara kapalı mı: EvrKytDsyPlaniKpt ("12;34;") listesinde değilse true.</summary>
        public static bool chkEvrakKayitDosyaPlaniOK(string konuID)
        {
            konuID = (konuID ?? "").Trim();
            foreach (string s in getWebConfigValue("EvrKytDsyPlaniKpt").Split(';'))
                if (s.Trim() != "" && s.Trim() == konuID) return false;
            return true;
        }
        #endregion

        #region servis
        /// <summary>Ana servis (Port2) bağlantı kabul ediyor mu; en çok bir saniye beklenir.</summary>
        public static bool isStartedMasterService()
        {
            int port;
            if (!int.TryParse(getWebConfigValue("Port2"), out port)) return false;
            try
            {
                using (TcpClient c = new TcpClient())
                {
                    var t = c.ConnectAsync("localhost", port);
                    return t.Wait(1000) && c.Connected;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
