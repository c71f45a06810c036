/*
 * Receives scanned documents and serves scanner library and language data files. Both web methods
 * rebuild a check value with Str2SHA from gxGroup, today's date, the user name and the address,
 * and refuse the request unless it equals px2. ScannerToGxEvrak takes a database reference number
 * for each incoming file and derives a stored name from it. It transforms the bytes with ixe2 and
 * writes them under the EDir directory through SaveFile, then inserts one igxDosyaEkleri record
 * per file. getScannerLibs reads files under the scannerFiles directory and returns their bytes
 * and configured hash strings in a ScannerDllsCls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

[System.Web.Services.WebService(Namespace = "http://tempuri.org/")]
[System.Web.Services.WebServiceBinding(ConformsTo = System.Web.Services.WsiProfiles.BasicProfile1_1)]
public class ScannerDlls : System.Web.Services.WebService
{

    public ScannerDlls()
    {

    }

    /// <summary>
    /// Returns true when the part has no invalid file-name character and no "..". Path separators
    /// count as invalid file-name characters, so a passing part names one entry. An empty string
    /// passes.
    /// </summary>
    private static bool IsPlainFileNamePart(string part)
    {
        return part.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0 && part.IndexOf("..", StringComparison.Ordinal) < 0;
    }

    /// <summary>
    /// Returns false for null or empty data without creating a file. FileMode.CreateNew makes the
    /// open fail when the file already exists, so an existing file is never overwritten. Open and
    /// write failures are logged through DbaException.WriteExc and reported as false.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName)
    {
        if (FileData == null || FileData.Length == 0)
        {
            return false;
        }


        System.IO.FileStream fs;
        try
        {
            fs = new System.IO.FileStream(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
        }
        catch (Exception ex)
        {
            nsAlnovia.DbaException.WriteExc("ScannerDlls:SaveFile", -1, "Dosya kayıt işlemi başlatılamadı", ex.Message, nsAlnovia.ExRecordType.Hata);
            return false;
        }

        try
        {
            fs.Write(FileData, 0, FileData.Length);
        }
        catch (Exception ex)
        {
            // The stream is closed, but the file that CreateNew created stays on disk.
            if (fs != null) { fs.Close(); fs.Dispose(); }
            nsAlnovia.DbaException.WriteExc("ScannerDlls:SaveFile", -1, "Dosya diske yazılamadı", ex.Message, nsAlnovia.ExRecordType.Hata);
            return false;
        }

        fs.Close();
        fs.Dispose();
        return true;
    }

    /// <summary>
    /// Result codes: 0 success, -1 check value mismatch, -2 no main file, -3 gxGroup rejected by
    /// checkInt, -4 main file not saved, -5 copy not saved.
    /// </summary>
    [System.Web.Services.WebMethod]
    public int ScannerToGxEvrak(byte[] _flex, byte[] _fleCopyx, string gxGroup, string _flname, string _flexp, string _userName, string _adress, string px2)
    {

        int __res = -1;

        byte[] fleEncX = null; // Gözden geçirilmiş dosya
        byte[] fleCopyEncX = null; // orijinal dosya


        // A null _flname or _flexp throws NullReferenceException here, before any check.
        string _flaname = _flname.Trim();
        string _flexpln = _flexp.Trim();

        // Example: "Scan 1" becomes "Scan 1.pdf" and a blank name becomes the default. A name
        // longer than 200 characters is cut to 200 before ".pdf" is added, so the stored name is
        // at most 204 characters.
        if (_flaname == "")
        {
            _flaname = "Dosya Eki.pdf";
        }
        else if (_flaname.Length > 200)
        {
            _flaname = _flaname.Substring(0, 200) + ".pdf";
        }
        else
        {
            _flaname = _flaname + ".pdf";
        }

        if (_flexpln.Length > 700) { _flexpln = _flexpln.Substring(0, 70); }

        // The check value includes DateTime.Today, so a px2 is only accepted on the server
        // calendar day it was computed for.
        string __ownHash = fscls.ixfx.Str2SHA(gxGroup + DateTime.Today.ToString("dd.MM,yy") + gxGroup + _userName + _adress);

        if (px2 == __ownHash)
        {
            if (_flex == null || _flex.Length == 0)
            {
                __res = -2;
            }
            else if (nsStcCls.StcCls.checkInt(gxGroup) == false)
            {
                __res = -3;
            }
            else
            {

                // File names are appended directly, so the EDir setting must end with a directory
                // separator.
                string dirPath = nsStcCls.StcCls.getWebConfigValue("EDir");

                string newFileName = "";
                string newFileNameOrg = "";

                int idx = -1;
                int idxOrg = -1;

                using (nsAlnovia.gdba gdbx = new nsAlnovia.gdba())
                {
                    // Each stored file gets its own number from getRef_gxDosyaEkleri. Its disk
                    // name is that number, then Str2SHA1 of the number plus a fixed suffix, then
                    // ".ix"; for example, 57 gives "57", the digest and ".ix".
                    nsAlnovia.ExType exeResptr = gdbx.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RETURN_VALUE_INT, 1);
                    idx = exeResptr.ReturnVal;
                    newFileName = idx.ToString() + fscls.ixfx.Str2SHA1(idx.ToString() + "<file-name-salt>") + ".ix";

                    // A second number is taken only when a copy was sent. The same null-or-empty
                    // test is repeated when saving and when inserting, so the file, its number and
                    // its record stay in step.
                    if (_fleCopyx != null && _fleCopyx.Length > 0)
                    {
                        exeResptr = gdbx.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RETURN_VALUE_INT, 1);
                        idxOrg = exeResptr.ReturnVal;
                        newFileNameOrg = idxOrg.ToString() + fscls.ixfx.Str2SHA1(idxOrg.ToString() + "<file-name-salt>") + ".ix";
                    }
                }


                #region SaveFiles

                {
                    // The ixe2 output is what is written, and its length, not the input length, is
                    // stored as @dosyaBoyut.
                    fleEncX = fscls.ixfx.ixe2(_flex);

                    if (SaveFile(ref fleEncX, dirPath + newFileName) == false)
                    {
                        __res = -4;
                        // This returns before any record is inserted, and the numbers already
                        // taken stay unused.
                        return __res;
                    }

                    if (_fleCopyx != null && _fleCopyx.Length > 0)
                    {
                        fleCopyEncX = fscls.ixfx.ixe2(_fleCopyx);

                        if (SaveFile(ref fleCopyEncX, dirPath + newFileNameOrg) == false)
                        {
                            __res = -5;
                            // By this point the main file is already on disk without a record.
                            return __res;
                        }
                    }
                }
                #endregion

                #region SaveRecords
                {
                    // Records are inserted only after both files were written.
                    using (nsAlnovia.gdba gdbx = new nsAlnovia.gdba())
                    {
                        gdbx.NewParam("@svtp", 1, "");
                        gdbx.NewParam("@ekID", idx, "");
                        gdbx.NewParam("@gxEvrakID", Convert.ToInt32(gxGroup), "");
                        gdbx.NewParam("@dosyaAdi", _flaname, "");
                        gdbx.NewParam("@dosyaAciklama", _flexpln, "");
                        gdbx.NewParam("@dosyaUzanti", "pdf", "");
                        gdbx.NewParam("@dosyaBoyut", fleEncX.Length, "");
                        gdbx.NewParam("@dosyaAdiMD5", newFileName, "");
                        gdbx.NewParam("@dosyaHtml", false, "");
                        gdbx.NewParam("@usrID", -1, "");
                        gdbx.NewParam("@userIP", _adress, "");
                        gdbx.NewParam("@usrName", _userName, "");
                        gdbx.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType.RETURN_VALUE_NO, 1);


                        if (_fleCopyx != null && _fleCopyx.Length > 0)
                        {
                            // The first record's parameters are removed before the copy's
                            // parameters are added on the same gdba.
                            gdbx.ClearParams();

                            gdbx.NewParam("@svtp", 1, "");
                            gdbx.NewParam("@ekID", idxOrg, "");
                            gdbx.NewParam("@gxEvrakID", Convert.ToInt32(gxGroup), "");
                            // Replace removes every ".pdf". For example, input "a.pdf" became
                            // "a.pdf.pdf" above and is stored here as "(Orj) a.tiff.gz".
                            gdbx.NewParam("@dosyaAdi", "(Orj) " + _flaname.Replace(".pdf", "") + ".tiff.gz", "");
                            gdbx.NewParam("@dosyaAciklama", _flexpln, "");
                            gdbx.NewParam("@dosyaUzanti", "gz", "");
                            gdbx.NewParam("@dosyaBoyut", fleCopyEncX.Length, "");
                            gdbx.NewParam("@dosyaAdiMD5", newFileNameOrg, "");
                            gdbx.NewParam("@dosyaHtml", false, "");
                            gdbx.NewParam("@usrID", -1, "");
                            gdbx.NewParam("@userIP", _adress, "");
                            gdbx.NewParam("@usrName", _userName, "");
                            gdbx.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType.RETURN_VALUE_NO, 1);

                        }

                    }
                }
                #endregion
                __res = 0;
            }
        }
        else
        {
            __res = -1;
        }


        return __res;


    }

    /// <summary>
    /// With __OnlyHash the files are still read but only their hash strings are returned. The two
    /// bool flags choose which of the two files are included.
    /// </summary>
    [System.Web.Services.WebMethod]
    public ScannerDllsCls getScannerLibs(string _osx, string _lang, string gxGroup, string px2,
        bool __OnlyHash = false, bool __scannerLib = true, bool __lanDic = true, string _userName = "", string _IpAdress = "")
    {
        ScannerDllsCls rt = new ScannerDllsCls();
        string __ownHash = fscls.ixfx.Str2SHA(gxGroup + DateTime.Today.ToString("dd.MM,yy") + gxGroup + _userName + _IpAdress);

        // _osx is limited to 7 characters and _lang to 3. Both must be plain file-name parts and
        // the check value must match. Otherwise both hashes are set to "#chk_error" and no file is
        // read.
        if ((_osx.Length <= 7) && (_lang.Length <= 3) && IsPlainFileNamePart(_osx) && IsPlainFileNamePart(_lang) && (px2 == __ownHash))
        {
            try
            {
                byte[] res_scannerLib = null;
                byte[] res_LanDic = null;

                string fileRoot = nsStcCls.StcCls.getWebConfigValue("scannerFiles");

                if (__scannerLib)
                {
                    // For example, _osx "win64" reads "scannerwin64" under the root and reports
                    // the hash from the setting "hash_scannerwin64".
                    res_scannerLib = System.IO.File.ReadAllBytes(fileRoot + "scanner" + _osx);
                    if (!__OnlyHash) { rt.scannerLib = res_scannerLib; }
                    rt.scannerLib_hash = nsStcCls.StcCls.getWebConfigValue("hash_scanner" + _osx);
                }

                if (__lanDic)
                {
                    // For example, _lang "eng" reads "eng.traineddata" and reports the hash from
                    // the setting "hash_eng.traineddata".
                    res_LanDic = System.IO.File.ReadAllBytes(fileRoot + _lang + ".traineddata");
                    if (!__OnlyHash) { rt.lanDic = res_LanDic; }
                    rt.lanDic_hash = nsStcCls.StcCls.getWebConfigValue("hash_" + _lang + ".traineddata");

                }

            }
            catch (Exception)
            {
                // Any failure marks both hashes "#error", even when one file was already read and
                // its bytes assigned.
                rt.lanDic_hash = "#error";
                rt.scannerLib_hash = "#error";
            }

        }
        else
        {
            rt.lanDic_hash = "#chk_error";
            rt.scannerLib_hash = "#chk_error";
        }
        return rt;
    }
}
