using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using nsStcCls;

namespace fscls
{
    /// <summary>
    /// Özet (hash), şifreleme, Base64 ve sıkıştırma yardımcıları; anahtarlar web.config ayarlarıdır.
    /// </summary>
    public static class ixfx
    {
        /// <summary>
        /// Dosya paylaşımı / imza isteği kayıt tipi (@record_type). signxFiles bağlantısının @@ değeri
        /// EmailSignRequest (3) ile aynıdır.
        /// </summary>
        public enum RecordType
        {
            EmailSignRequest = 3,
            ExternalSignRequest = 4
        }

        #region anahtarlar (web.config appSettings)
        /// <summary>Parola özetine eklenen tuz: Str2SHA(parola + usrPass).</summary>
        public static string usrPass { get { return StcCls.getWebConfigValue("usrPass"); } }
        /// <summary>e-imza / applet jetonlarının anahtarı.</summary>
        public static string dsg { get { return StcCls.getWebConfigValue("dsg"); } }
        /// <summary>Sistem dışı evrak indirme / e-bul anahtarı.</summary>
        public static string sdeb { get { return StcCls.getWebConfigValue("sdeb"); } }
        /// <summary>Dış istemci (web servis) anahtarı.</summary>
        public static string w2e { get { return StcCls.getWebConfigValue("w2e"); } }
        /// <summary>Video dosya yolu anahtarı.</summary>
        public static string vxp { get { return StcCls.getWebConfigValue("vxp"); } }
        #endregion

        #region özetler
        static string toHex(byte[] h)
        {
            StringBuilder sb = new StringBuilder(h.Length * 2);
            foreach (byte b in h) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Oturuma bağlı bağlantı özetlerine eklenen gizli anahtar: uygulama her başladığında rastgele üretilir, kaynakta
        /// yer almaz. Oturumlar (InProc) uygulamayla birlikte bittiğinden, bu özetler de yalnız o süreçte geçerlidir.
        /// </summary>
        public static readonly string lnk = newKey();
        static string newKey()
        {
            byte[] b = new byte[32];
            using (RandomNumberGenerator r = RandomNumberGenerator.Create()) r.GetBytes(b);
            return toHex(b);
        }

        /// <summary>SHA-256, UTF-8, küçük harf hex (64 karakter).</summary>
        public static string Str2SHA(this string s)
        {
            using (SHA256 sha = SHA256.Create())
                return toHex(sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        /// <summary>SHA-1, UTF-8, küçük harf hex.</summary>
        public static string Str2SHA1(this string s)
        {
            using (SHA1 sha = SHA1.Create())
                return toHex(sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        /// <summary>Byte dizisinin SHA-256 özeti, küçük harf hex.</summary>
        public static string Str2SHA2(ref byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
                return toHex(sha.ComputeHash(data ?? new byte[0]));
        }

        /// <summary>MD5, UTF-8, küçük harf hex.</summary>
        public static string Str2MD5(string s)
        {
            using (MD5 md5 = MD5.Create())
                return toHex(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }
        #endregion

        #region AES
        // AES-256-CBC: anahtar = anahtar metninin SHA-256'sı; rastgele IV şifreli verinin önündedir.
        static byte[] aesEncrypt(byte[] plain, string key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
                aes.GenerateIV();
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] c = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] r = new byte[aes.IV.Length + c.Length];
                    Buffer.BlockCopy(aes.IV, 0, r, 0, aes.IV.Length);
                    Buffer.BlockCopy(c, 0, r, aes.IV.Length, c.Length);
                    return r;
                }
            }
        }

        static byte[] aesDecrypt(byte[] data, string key)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
                byte[] iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return dec.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }

        /// <summary>Metni anahtarla şifreler; sonuç Base64 (IV + şifreli metin).</summary>
        public static string EncryptString(string text, string key)
        {
            return Convert.ToBase64String(aesEncrypt(Encoding.UTF8.GetBytes(text ?? ""), key));
        }

        /// <summary>EncryptString'in tersi; çözülemeyen girişte "" döner.</summary>
        public static string DecryptString(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text ?? "");
                if (data.Length < 32) return "";
                return Encoding.UTF8.GetString(aesDecrypt(data, key));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>Saklanan dosya baytlarını yerinde şifreler (anahtar: fxk). Boş dizi olduğu gibi kalır.</summary>
        public static void ixe(ref byte[] data)
        {
            if (data == null || data.Length == 0) return;
            data = aesEncrypt(data, StcCls.getWebConfigValue("fxk"));
        }

        /// <summary>Şifreli kopyayı döner (ixe gibi, kaynak dizi değişmez).</summary>
        public static byte[] ixe2(byte[] data)
        {
            byte[] r = data;
            ixe(ref r);
            return r;
        }

        /// <summary>Saklanan dosya baytlarını yerinde çözer; çözülemezse data null olur.</summary>
        public static void ixd(ref byte[] data)
        {
            if (data == null || data.Length == 0) return;
            try
            {
                data = aesDecrypt(data, StcCls.getWebConfigValue("fxk"));
            }
            catch
            {
                data = null;
            }
        }
        #endregion

        #region Base64 / sıkıştırma
        /// <summary>UTF-8 metni Base64'e çevirir.</summary>
        public static string StrToBase64String(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
        }

        /// <summary>Base64'ü UTF-8 metne çevirir.</summary>
        public static string Base64StringToStr(string s)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(s ?? ""));
        }

        /// <summary>UTF-8 metni GZip ile sıkıştırır, Base64 döner.</summary>
        public static string CompressString(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                    gz.Write(b, 0, b.Length);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        #endregion
    }
}
