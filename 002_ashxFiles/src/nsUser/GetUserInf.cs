using System;
using System.Web;

namespace nsUser {
    /// <summary>
    /// Verilerin veritabanına yazılabilmesi için gerekli metodları ve sınıfları içerir.
    /// </summary>
    public static class GetUserInf {
        /// <summary>
        /// Verilen objenin SQL tipine göre işlenerek geri döndürülür.
        /// </summary>
        /// <param name="SQLPrm">Verilen obje.</param>
        /// <returns>String olarak SQL tipi ile birlikte geri dönüş.</returns>
        public static string PrepareText(object SQLPrm) {
            // Null becomes the unquoted SQL keyword NULL, not a quoted empty string.
            if (SQLPrm == null) {
                return "NULL";
            } else {
                // Text, StringBuilder and unknown types are quoted with each apostrophe turned
                // into a space, so O'Neil gives 'O Neil'. int and numbers are unquoted, bool gives
                // 1 or 0, and a comma decimal separator becomes a dot, so 3,5 gives 3.5. A
                // TimeSpan of 08:30:00 gives '08:30:00'.
                if (SQLPrm is string) { return string.Format("'{0}'", SQLPrm.ToString().Replace("'", " ")); } else if (SQLPrm is System.Text.StringBuilder) { return string.Format("'{0}'", SQLPrm.ToString().Replace("'", " ")); } else if (SQLPrm is int) { return string.Format("{0}", SQLPrm.ToString()); } else if (SQLPrm is DateTime) { return string.Format("'{0}'", ((DateTime)(SQLPrm)).ToString("yyyy-MM-dd HH:mm:ss")); } else if (SQLPrm is bool) { return string.Format("{0}", ((bool)(SQLPrm)) == true ? "1" : "0"); } else if (SQLPrm is TimeSpan) { return string.Concat("'", DateTime.Parse(SQLPrm.ToString()).ToString("HH:mm:ss"), "'"); } else if (SQLPrm is float || SQLPrm is double || SQLPrm is decimal) { return string.Format("{0}", SQLPrm.ToString().Replace(',', '.')); } else {
                    //Hiçbiri değil ise
                    return string.Format("'{0}'", SQLPrm.ToString().Replace("'", " "));
                }
            }
        }


        /// <summary>
        /// Kullanıcı oturumunu kontrol eden ve UserInf sınıfı türünden nesne olarak geri dönüş yapan metot.
        /// </summary>
        /// <returns>Geriye UserInf sınıfı(yeni nesne) döner. Oturum düşmüşse null verir. session["UserInf"] yoksa null verir.</returns>
        public static UserInf GetUsrInf() {
            UserInf i = null;
            try {
                if (HttpContext.Current.Session["UserInf"] != null) {
                    i = HttpContext.Current.Session["UserInf"] as UserInf;
                    // The session is accepted only while the SHA of sesID plus UserType still
                    // equals the stored SHAVL; a mismatch is treated as an expired session.
                    if (fscls.ixfx.Str2SHA(i.sesID + i.UserType.ToString()) != i.SHAVL) {
                        i = null; // Oturum düşmüştür.
                    }
                } else {
                    i = null;
                }
            } catch {
                // Any exception, such as a missing context or session, or a stored object that is
                // not a UserInf, yields null instead of propagating.
                i = null; // sesID null geliyor ise, Internal server error.
            }
            return i;
        }

        /// <summary>
        /// Oturumu olan ve kendisini doğrulayan bir kullanıcının UserID bilgisini verir.
        /// </summary>
        public static int GetUsrID {
            get {
                UserInf ui = GetUserInf.GetUsrInf();
                // -1 means there is no valid session and must not be used as a user id.
                if (ui != null) { return (ui.UserID); } else { return (-1); }
            }
        }

        /// <summary>
        /// Oturumu olan kullanıcının IP adresini verir.
        /// </summary>
        public static string GetUserIp {
            get {
                return System.Web.HttpContext.Current.Request.UserHostName;
            }
        }
    }
}
