/*
 * Accepts an image upload, checks its extension and name length, and saves it under a generated
 * name. It then records the file in the database. Page_Load must set uinf first, since the click
 * handler writes uinf.UserID into the record. The handler gets a reference number from
 * getRef_resimler, builds the stored name from it, writes the file, and passes the same number to
 * iresimler so the record and the stored file share it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using nsAlnovia;
using nsUser;
using nsStcCls;
using fscls;

public partial class ImgUpload : System.Web.UI.Page
{
    /// <summary>
    /// The posted extension is lowered before comparison, so ".JPG" matches ".jpg".
    /// </summary>
    private readonly string[] Extensions = new string[5] { ".jpg", ".bmp", ".gif", ".png", ".jpeg"};
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    UserInf uinf = null;
    gdba edbs = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so the rest of the page never runs without
        // a user.
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        lblErr.Text = "&nbsp;";
    }

    protected void btnUpload_Click(object sender, EventArgs e)
    {
        if (!fup1.HasFile)
        {
            lblErr.Text = "Dosya seçimi yapınız!";
            return;
        }

        // FileInfo is used only to split the client-supplied path into Name and Extension.
        FileInfo fupInfo = new FileInfo(fup1.PostedFile.FileName);

        bool _extOK = false;
        foreach (string ext in Extensions)
        {
            if (ext.CompareTo(fupInfo.Extension.ToLower()) == 0)
            {
                _extOK = true;
                break;
            }
        }

        if (!_extOK)
        {
            lblErr.Text = "Dosya türü geçersiz! (jpg, bmp, gif, png)";
            return;
        }

        if (fupInfo.Name.Length > 60)
        { 
            lblErr.Text = "Dosya adı 100 karakteri geçemez!";
            return;
        }

        // The gdba instance is created on first use, and ClearParams drops any parameters left
        // from earlier calls.
        if (edbs == null) edbs = new gdba();
        edbs.ClearParams();

        ExType _ext = edbs.ExcQuery("getRef_resimler", SQLReturnType.IntegerT, 1);

        // A ReturnVal of -1 counts as failure even when NoError is true.
        if (!_ext.NoError || _ext.ReturnVal == -1)
        {
            lblErr.Text = "Referans numarası alınamadı!";
            return;
        }

        // For example, ReturnVal 42 and "photo.PNG" give "42" + Str2SHA1 of "photo.PNG*u0img;" +
        // ".png".
        string _dosyaAdiMD5 = _ext.ReturnVal.ToString() + (fupInfo.Name + "*u0img;").Str2SHA1() + fupInfo.Extension.ToLower();
        string saveP = StcCls.getWebConfigValue("ImgDir") + _dosyaAdiMD5;

        //dosya kaydet...
        try
        {
            fup1.SaveAs(saveP);
        }
        catch (Exception exc)
        {
            lblErr.Text = "Dosya aktarımı yapılamadı!";
            DbaException.WriteExc("ImgUpload", -1, "Resim dosya aktarımı yapılamadı.", exc.Message, ExRecordType.DbExc);
            return;
        }

        // @rid reuses the reference number embedded in the stored file name.
        edbs.NewParam("@rid", _ext.ReturnVal, "");
        edbs.NewParam("@dosyaAdi", fupInfo.Name, "");
        edbs.NewParam("@dosyaAciklama", txtAciklama.Text, "");
        edbs.NewParam("@dosyaAdiMD5", _dosyaAdiMD5, "");
        edbs.NewParam("@ekleyenUsrID", uinf.UserID, "");

        _ext = edbs.ExcQuery("iresimler", SQLReturnType.Transaction, 1);
        if (!_ext.NoError)
        {
            lblErr.Text = "Dosya kaydı başarısız!";
        }
        else
        { 
            lblErr.Text = "Tamam!";
        }
        edbs.Dispose();//Nesne bitirildi.
    }
}
