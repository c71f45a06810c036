/*
 * Lets a signed-in user turn one or more received fax records into a new incoming-document record,
 * optionally forwarded to chosen users. Page_Load checks that the query-string id list carries a
 * hash bound to the session. It then fills the dropdowns, shows a viewer link for each fax that
 * has a file name and keeps those ids in ViewState. btnkaydet_Click validates the form and inserts
 * the record through a fixed chain of stored procedures: duplicate check, reference number,
 * insert, file copy and link per fax, then forwarding rows. uinf is set in Page_Load on every
 * request and read by both event handlers, and drpBirim_SelectedIndexChanged is also called
 * directly at the end of the first load.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using nsUser;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using nsTmpTbl;
using Splitter;
using nsSecureConnection;

public class GelenFax2Havale : System.Web.UI.Page
{
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }

    protected Button btnxfocus;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.HiddenField idRemove;
    protected System.Web.UI.WebControls.HiddenField idRemovekonu;
    protected System.Web.UI.WebControls.HiddenField idRemoveusr;
    protected System.Web.UI.WebControls.HiddenField idtxtusers;
    protected System.Web.UI.WebControls.HiddenField idRecipients;
    protected System.Web.UI.WebControls.HiddenField idkonusu;
    protected System.Web.UI.WebControls.HiddenField formstatus;
    protected System.Web.UI.WebControls.Literal lblerrr;
    protected System.Web.UI.WebControls.Button btnkaydet;
    protected System.Web.UI.WebControls.Button btnVazgec;
    protected System.Web.UI.WebControls.DropDownList drpBirim;
    protected System.Web.UI.WebControls.DropDownList drpOnayci;
    protected System.Web.UI.HtmlControls.HtmlInputText txtusers;
    protected System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
    protected System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    protected System.Web.UI.WebControls.TextBox txtkonusu_ex;
    protected System.Web.UI.WebControls.TextBox txtilgi;
    protected System.Web.UI.WebControls.TextBox txtsbno;
    protected System.Web.UI.WebControls.TextBox txtevrakno;
    protected System.Web.UI.WebControls.TextBox txttarih;
    protected System.Web.UI.WebControls.DropDownList txtgelissekli;
    protected System.Web.UI.WebControls.DropDownList txtturu;
    protected System.Web.UI.HtmlControls.HtmlInputText txtPiBarx;
    protected System.Web.UI.WebControls.TextBox txtKayiterisimno;
    protected System.Web.UI.WebControls.TextBox txtekler;
    protected System.Web.UI.WebControls.TextBox txtaciklama;
    protected System.Web.UI.WebControls.TextBox txthavaleaciklama;
    protected System.Web.UI.WebControls.DropDownList drpbilgiEdinme;
    protected System.Web.UI.WebControls.TextBox txtguvenlikKdGecerlilik;
    protected System.Web.UI.WebControls.DropDownList drpLanguages;

    protected System.Web.UI.WebControls.DropDownList drparsivFormati;
    protected System.Web.UI.WebControls.CheckBox chkKurumsal;
    protected System.Web.UI.WebControls.CheckBox chktekifHaklariKanunu;
    protected System.Web.UI.HtmlControls.HtmlGenericControl faxFiles;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Reloaded in Page_Load on every request, which ASP.NET runs before postback event handlers,
    /// so both handlers can read UserID, sesID and sb_ID from it.
    /// </summary>
    private UserInf uinf;

    /// <summary>
    /// Permissions are looked up for gelenevrak.aspx, not for this page, and entry requires both
    /// the enter and insert rights.
    /// </summary>
    private PagePermission2User pp2u;

    /// <summary>
    /// Dot-separated fax record ids, for example "12.15", kept in ViewState so they survive the
    /// postback to btnkaydet_Click; the getter returns "" when nothing was stored.
    /// </summary>
    private string faxFileList {
        get
        {
            if (ViewState["faxFileList"] == null)
                return "";
            else
                return Convert.ToString(ViewState["faxFileList"]);
        }
        set
        {
            ViewState["faxFileList"] = value;
       }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect with one argument ends the request, so the code below does not run
        // with a null uinf.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        PgScrt pgs = new PgScrt();
        pp2u = pgs.getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            // Exactly two query keys are accepted, "@" for the id list and "@@" for its hash; any
            // other count is rejected.
            string[] vals = Request.QueryString.AllKeys;
            string _GelenPfVal2X = string.Empty;
            string _GelenPfVal2 = string.Empty;


            if (vals == null || vals.Length != 2)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                // A missing key makes the indexer return null, and ToString then throws, which the
                // catch turns into a redirect.
                _GelenPfVal2 = Request.QueryString["@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=7"); }


            try
            {
                _GelenPfVal2X = Request.QueryString["@@"].ToString();
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }

            if (_GelenPfVal2X == "")
                Response.Redirect("timeout.aspx?@=6");

            // The hash covers the id list, the current session id and a fixed suffix, so a link
            // built in another session fails this check.
            if(fscls.ixfx.Str2SHA(_GelenPfVal2.ToString() + uinf.sesID + "f2Ge_@1x1") != _GelenPfVal2X)
                Response.Redirect("timeout.aspx?@=5");


            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                string _faxFiles = string.Empty;
                nsAlnovia.ExType extyp = new nsAlnovia.ExType();
                object[] getfieldvals = new object[2];

                // Loads the user's saved defaults for the arrival-method and type dropdowns; each
                // one is applied only when the stored value is not DBNull.
                dba.NewParam("@urid", uinf.UserID);
                dba.GetValues("sUserSettings_gee", "gee_gesek, gee_etur", ref getfieldvals);

                if(getfieldvals != null && getfieldvals.Length == 2)
                {
                    if (getfieldvals[0] != DBNull.Value)
                        txtgelissekli.SelectedValue = getfieldvals[0].ToString();

                    if (getfieldvals[1] != DBNull.Value)
                        txtturu.SelectedValue = getfieldvals[1].ToString();
                }

                dba.ClearParams();

                /*Klasman*/
                nsAlnovia.NewSqlParam[] sqlkla = new nsAlnovia.NewSqlParam[2] 
                {
                    new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID),
                    new nsAlnovia.NewSqlParam("@lstvkl", System.Data.SqlDbType.Bit, 1)
                };
                dba.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, sqlkla);

                nsAlnovia.NewSqlParam[] sqonyc = new nsAlnovia.NewSqlParam[1]
                {
                    new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID)
                };
                dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, sqonyc);
                dba.FillObj<DropDownList>(ref drpLanguages, "sdocumentLanguages", "", false, new nsAlnovia.NewSqlParam[0]);
                /*Klasman*/


                if(_GelenPfVal2.Trim() != "")
                {
                    string _x01 = _GelenPfVal2.Trim();

                    // Drops one trailing dot so Split does not end with an empty piece, e.g.
                    // "12.15." becomes "12.15", which splits into "12" and "15"; empty or
                    // non-numeric pieces elsewhere are skipped by the TryParse below.
                    if (_x01.EndsWith("."))
                        _x01 = _x01.Substring(0, _x01.Length - 1);

                    string[] _x02 = _x01.Split('.');
                    bool barcOk = false;
                    if(_x02 != null && _x02.Length > 0)
                    {
                        foreach(string _x03 in _x02)
                        {
                            int _x04 = -1;
                            if(int.TryParse(_x03, out _x04))
                            {
                                dba.ClearParams();
                                dba.NewParam("@recID", _x03);

                                // A fax id is used only when this lookup returns a non-null
                                // display name; ids without one get no link and are not added to
                                // faxFileList.
                                extyp = dba.ExcQuery("sFaxInboxDispFileNm", nsAlnovia.SQLReturnType.RawValue, 150);
                                if(extyp.ReturnVal2 != null && extyp.ReturnVal2 != DBNull.Value)
                                {
                                    // Barcode and date come from the first usable fax only. barcOk
                                    // stays false when the barcode read fails, so the next fax
                                    // retries it, but the error text already set stays on the
                                    // page.
                                    if(!barcOk)
                                    {
                                        nsAlnovia.ExType extyp2 = new nsAlnovia.ExType();
                                        dba.ClearParams();
                                        dba.NewParam("@recID", _x04);

                                        extyp2 = dba.ExcQuery("sFaxInboxFaxBarcode", nsAlnovia.SQLReturnType.RawValue, 35);
                                        if (!extyp2.NoError || extyp2.ReturnVal2 == null || extyp2.ReturnVal2 == DBNull.Value)
                                        {
                                            formstatus.Value = "1";
                                            lblerrr.Text = "Fax kaydı Barkod bilgisi okunamadı !";
                                        }
                                        else
                                        {
                                            txtPiBarx.Value = extyp2.ReturnVal2.ToString();
                                            dba.ClearParams();
                                            dba.NewParam("@recID", _x04);

                                            extyp2 = dba.ExcQuery("sFaxInboxFaxInsDate", nsAlnovia.SQLReturnType.RawValue, 10);
                                            if (!extyp2.NoError || extyp2.ReturnVal2 == null || extyp2.ReturnVal2 == DBNull.Value)
                                            {
                                                formstatus.Value = "1";
                                                lblerrr.Text = "Fax kaydı tarih bilgisi okunamadı !";
                                            }
                                            else
                                            {
                                                // Fills the document date with the fax insert date
                                                // as dd.MM.yyyy; btnkaydet_Click later parses this
                                                // text back with DateTime.TryParse.
                                                txttarih.Text = Convert.ToDateTime(extyp2.ReturnVal2).ToString("dd.MM.yyyy");
                                            }

                                            barcOk = true;
                                        }
                                    }

                                    // Viewer link follows the same pattern as the incoming check:
                                    // the id plus a hash of id, session id and a different fixed
                                    // suffix.
                                    string _link = "ImgViewer2.aspx?@=" + _x03.ToString() + "&@@=" + fscls.ixfx.Str2SHA(_x03.ToString() + uinf.sesID + "Gf@K_x01");
                                    string _mainLink = "<a href=\"{0}\" target=\"_blank\">{1}</a>&nbsp;&nbsp;";
                                    _faxFiles += string.Format(_mainLink, _link, extyp.ReturnVal2.ToString());

                                    this.faxFileList += _x03.ToString() + ".";
                                }
                            }
                        }
                    }
                }

                // Shown when no fax id produced a link, either because the list was empty or
                // because no display names were found.
                if (_faxFiles == string.Empty)
                    _faxFiles = "<b>Dosya bulunamadı.</b>";

                if (this.faxFileList.EndsWith("."))
                    this.faxFileList = this.faxFileList.Substring(0, this.faxFileList.Length - 1);

                faxFiles.InnerHtml = _faxFiles;

            }

            // Preselects the first real unit when one exists. The handler call below then sets the
            // picker scripts and reloads approvers for that unit, and it ignores its null
            // arguments.
            if (drpBirim.Items.Count > 1)
                drpBirim.SelectedIndex = 1;

            // Two items mean the prompt plus a single approver, so that approver is selected
            // automatically.
            if (drpOnayci.Items.Count == 2)
                drpOnayci.SelectedIndex = 1;

            this.drpBirim_SelectedIndexChanged(null, null);

            this.txtusers.Focus();
        }
    }
    
    protected void btnVazgec_Click(object sender, EventArgs e)
    {
        Response.Redirect("mmenu.aspx");
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Start time; the elapsed TimeSpan is sent as tt1 in the final redirect.
        DateTime dtx = System.DateTime.Now;

        string msg = string.Empty;

        DateTime fromdt;
        int _cktblid = -1, _cktblid_onayusr = -1, _geid = -1, _gexx = 0;
        int _konuID = -1;
        int _gerid = -1;

        string[] _fxs = this.faxFileList.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

        {
            // IndexOf is a substring test on the configured text, so any selected type value found
            // inside the configured value forces drpbilgiEdinme to "1".
            if (nsStcCls.StcCls.getWebConfigValue("ge_etur_oto_kilitle").IndexOf(txtturu.SelectedValue) >= 0)
                drpbilgiEdinme.SelectedValue = "1";
        }

        // Single quotes become spaces and the cleaned values are written back into the controls,
        // so the page shows them again if validation fails.
        txtRecipients.Value = txtRecipients.Value.Replace('\'', ' ').Trim();
        txtsbno.Text = txtsbno.Text.Replace('\'', ' ').Trim();
        txtevrakno.Text = txtevrakno.Text.Replace('\'', ' ').Trim();
        txttarih.Text = txttarih.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Replace('\'', ' ').Trim();
        txtilgi.Text = txtilgi.Text.Replace('\'', ' ').Trim();
        txtekler.Text = txtekler.Text.Replace('\'', ' ').Trim();
        txtaciklama.Text = txtaciklama.Text.Replace('\'', ' ').Trim();
        txthavaleaciklama.Text = txthavaleaciklama.Text.Replace('\'', ' ').Trim();
        txtPiBarx.Value = txtPiBarx.Value.Replace('\'', ' ').Trim();
        txtKayiterisimno.Text = txtKayiterisimno.Text.Replace('\'', ' ').Trim();

        if ( txtkonusu_ex.Text == "" )
            txtkonusu_ex.Text = txtkonusu.Value;

        // Each dropdown value is parsed into two ids through the ref arguments; the approver id
        // starts at -1 and is rejected below if it stays under 1.
        nsStcCls.StcCls.getIDs2(drpOnayci.SelectedValue, ref _cktblid_onayusr, ref _gexx, -1, false);
        nsStcCls.StcCls.getIDs2(drpBirim.SelectedValue, ref _cktblid, ref _geid);

        string[] arr1 = idtxtusers.Value.Split(';');
        string[] arr2 = txtusers.Value.Split(';');

        if (arr1 == null || arr2 == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        else
            if (arr1.Length != arr2.Length)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Beklenmeyen değer [!=]  ";
                return;
            }

        if (_fxs == null || _fxs.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Fax dosya eki bulunamadı ! ";
            return;
        }

        // Checks from here on accumulate their messages in msg, and all of them are shown together
        // separated by <br>.
        if (!int.TryParse(idkonusu.Value, out _konuID))
            msg += "Dosya Planı geçersiz<br>";

        if (_konuID < 1)
            msg += "Dosya Planı belirtilmemiş<br>";

        if (!nsStcCls.StcCls.chkEvrakKayitDosyaPlaniOK(idkonusu.Value))
            msg += "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>";


        // The access number is optional, but when it is given it must have at least 10 characters.
        if (txtKayiterisimno.Text != "" && txtKayiterisimno.Text.Length < 10)
            msg += "Kayıt erişim numarası en az 10 haneli değer içermeli<br>";

        if (_cktblid_onayusr < 1)
            msg += "Onaycı kullanıcı geçersiz<br>";

        if (_cktblid == -1 || _geid == -1)
            msg += "Çıkış birimi seçiniz<br>";

        if (!System.DateTime.TryParse(txttarih.Text, out fromdt))
            msg += "Evrak tarihi geçersiz<br>";

        if (txtRecipients.Value == string.Empty)
            msg += "*Evrak'ın geldiği yer<br>";

        // The document number is required for every type except "4".
        if (txtturu.SelectedValue != "4")
            if (txtevrakno.Text == string.Empty)
                msg += "*Evrak No<br>";

        if (txttarih.Text == string.Empty)
            msg += "*Evrak Tarihi<br>";


        if (txtkonusu.Value == string.Empty)
            msg += "*Evrak Dosya Planı<br>";

        if (msg != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = msg;
            return;
        }

        nsAlnovia.gdba dba = new nsAlnovia.gdba();
        int _gxevr =  -1;
        int _gxkimve = 0;

        // An empty or non-numeric recipient id falls back to 0.
        try { _gxkimve = Convert.ToInt32(idRecipients.Value); }
        catch { _gxkimve = 0; }


        dba.NewParam("@SVAL", txtRecipients.Value);
        // Replaces the typed recipient text with the stored value when the lookup succeeds with a
        // non-null result; otherwise the typed text is kept.
        nsAlnovia.ExType _exx = dba.ExcQuery("getTreeValFrmTxt", nsAlnovia.SQLReturnType.RawValue, 200);

        if(_exx.NoError && _exx.ReturnVal2 != null)
            txtRecipients.Value = _exx.ReturnVal2.ToString();

        dba.ClearParams();

        dba.NewParam("@gyer", txtRecipients.Value);
        dba.NewParam("@konusu", txtkonusu.Value);
        dba.NewParam("@evrakno", txtevrakno.Text);
        dba.NewParam("@gtarih", fromdt);
        dba.NewParam("@kalemId", _cktblid);

        // Return value -1 means failure, a value above 0 means a matching record already exists,
        // and only 0 lets the save continue.
        _exx = dba.ExcQuery("cGelenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);
        if (!_exx.NoError || (int)_exx.ReturnVal == -1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gelen evrak kayıt kontrol başarısız!";
            dba.Dispose();
            return;
        }
        else
        {
            if ((int)_exx.ReturnVal > 0)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Gelen evrak kaydı tanımlı!";
                dba.Dispose();
                return;
            }
        }

        dba.ClearParams();

        // The reference number obtained here becomes _gxevr, the id used by every later call and
        // by the final redirect.
        _exx = dba.ExcQuery("getRef_GelenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);

        if(!_exx.NoError || (int)_exx.ReturnVal == -1)
        {
            formstatus.Value = "1";
            dba.Dispose();
            lblerrr.Text = "Gelen Evrak Referans Numarası alınamadı! (e:gref)";
            return;
        }

        _gxevr = (int)_exx.ReturnVal;

        dba.NewParam("@geEvrakID", _gxevr);
        dba.NewParam("@sube_ID", _cktblid);
        dba.NewParam("@gEvrakNo", txtevrakno.Text);
        dba.NewParam("@sbno", txtsbno.Text);
        dba.NewParam("@gEvrakTarihi", fromdt);
        dba.NewParam("@gYer", txtRecipients.Value);
        dba.NewParam("@gYerID", _gxkimve);
        dba.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue));
        dba.NewParam("@gEvrakKonusu", txtkonusu.Value);
        dba.NewParam("@konuID", _konuID);
        dba.NewParam("@gEvrakIlgi", txtilgi.Text);
        dba.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue));
        dba.NewParam("@ekler", txtekler.Text);
        dba.NewParam("@aciklama", txtaciklama.Text);
        dba.NewParam("@pibar", txtPiBarx.Value);
        dba.NewParam("@usr_id", uinf.UserID);
        dba.NewParam("@onayUsr2", _gexx);
        dba.NewParam("@cikisBrm2", _geid);
        dba.NewParam("@sd_erisim_no", txtKayiterisimno.Text);
        dba.NewParam("@userIP", Request.UserHostAddress);
        dba.NewParam("@kurumsal", chkKurumsal.Checked);
        dba.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue));
        dba.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue));
        // The validity date parameter is added only when checkDate2 accepts the text; otherwise it
        // is left out.
        if (nsStcCls.StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
            dba.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text));
        dba.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue));
        dba.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked);
        dba.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text);

        // Return codes -1, -2 and -4 each stop the save with their own message; any other value is
        // kept as _gerid, which is passed only to the file-name lookup below.
        _exx = dba.ExcQuery("iGelenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);
        if (!_exx.NoError || (int)_exx.ReturnVal == -1)
        {
            formstatus.Value = "1";
            dba.Dispose();
            lblerrr.Text = "Gelen Evrak Kaydı Yapılamadı! (e:ig)";
            return;
        }
        else if ((int)_exx.ReturnVal == -2)
        {
            formstatus.Value = "1";
            dba.Dispose(); lblerrr.Text = "Vekalet yaptığınız kullanıcı adına yeni gelen evrak oluşturma yetkiniz yok!";
            return;
        }
        else if ((int)_exx.ReturnVal == -4)
        {
            formstatus.Value = "1";
            dba.Dispose(); lblerrr.Text = "Seçtiğiniz konu tanımsız !";
            return;
        }

        _gerid = (int)_exx.ReturnVal;

        // The file name is appended directly to these configured paths, so each value must already
        // end with a path separator.
        string _fxr = nsStcCls.StcCls.getWebConfigValue("FaxDir");
        string _fxdt = nsStcCls.StcCls.getWebConfigValue("EDir");
        bool dupok = false;

        // Each fax is copied from FaxDir to EDir only if the source exists and the target does
        // not, then linked with iFaxInbox2Real, which must return 1. The loop stops at the first
        // failure, and nothing in this method removes the record inserted above or the earlier
        // copies.
        foreach (string _fxx in _fxs)
        {
            dupok = false;
            dba.ClearParams();

            // The ids in faxFileList all passed int.TryParse on the first load, so this conversion
            // succeeds.
            dba.NewParam("@recID", Convert.ToInt32(_fxx));
            dba.NewParam("@geEvrakID", _gerid);
            dba.NewParam("@usrid", uinf.UserID);

            _exx = dba.ExcQuery("sFaxInboxOrjFileNm", nsAlnovia.SQLReturnType.RawValue, 70);
            if (_exx.ReturnVal2 != null && _exx.ReturnVal2 != DBNull.Value && File.Exists(_fxr + _exx.ReturnVal2.ToString()) && !File.Exists(_fxdt + _exx.ReturnVal2.ToString()))
            { 
                try
                {
                    File.Copy(_fxr + _exx.ReturnVal2.ToString(), _fxdt + _exx.ReturnVal2.ToString());
                    dupok = true;
                }
                catch { dupok = false; }
            }
            
            if (dupok)
            {
                dba.ClearParams();

                dba.NewParam("@faxID", Convert.ToInt32(_fxx));
                dba.NewParam("@gxEvrakID", _gxevr);
                dba.NewParam("@usrID", uinf.UserID);
                dba.NewParam("@userIP", Request.UserHostAddress);

                _exx = dba.ExcQuery("iFaxInbox2Real", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (!_exx.NoError || (int)_exx.ReturnVal != 1)
                    dupok = false;
                else
                    dupok = true;
            }

            if (!dupok)
                break;
        }

        if (!dupok)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Gelen evrak kayıt işlemi başarısız !";
            dba.Dispose();
            return;
        }

        // Result of this call is not checked; the save continues either way.
        dba.ClearParams();
        dba.NewParam("@gxEvrakID", _gxevr);
        dba.NewParam("@ekID", -1);
        dba.NewParam("@rc_type",0);
        dba.ExcQuery("iindex_tmp", nsAlnovia.SQLReturnType.Execute, 1);

        if (arr1.Length > 1)
        { 
            dba.ClearParams();

            dba.NewParam("@geEvrakID", _gxevr);
            dba.NewParam("@BrmID", _cktblid);
            dba.NewParam("@EkleyenUsrID", uinf.UserID);
            dba.NewParam("@OnayUsrID", _cktblid_onayusr);
            dba.NewParam("@aciklama", txthavaleaciklama.Text);
            dba.NewParam("@vklusr", _gexx);

            // The returned value stays in _exx.ReturnVal for the whole loop, because the
            // igeHavaleUsr calls below discard their results, and it is passed to each user row as
            // @gehid1.
            _exx = dba.ExcQuery("igeHavale", nsAlnovia.SQLReturnType.ReturnValue, 1);
            if (!_exx.NoError || (int)_exx.ReturnVal == -1)
            {
                formstatus.Value = "1";
                dba.Dispose();
                lblerrr.Text = "Havale kayıt işlemi başarısız!";
                return;
            }

            // Stops one short of the end to skip the empty element after the trailing ';'.
            for (int ii = 0; ii < arr1.Length - 1; ii++)
            {
                int _cid = -1;
                bool vkl = false;
                string[] _iii = new string[3];
                object[] _vals = new object[3];

                if (arr1[ii].Trim() != string.Empty)
                {
                    _iii = nsStcCls.StcCls.SmsEposta(arr2[ii].TrimStart(), "");

                    // A '+' prefix selects the id after the plus and sends @HavaleUsr false, e.g.
                    // "+12" gives id 12; without the prefix, "34" gives id 34 with true and may
                    // trigger a phone and mail lookup.
                    if (arr1[ii].Substring(0, 1) == "+")
                    {
                        vkl = false;
                        _cid = Convert.ToInt32(arr1[ii].Substring(1));
                    }
                    else
                    {
                        vkl = true;
                        _cid = Convert.ToInt32(arr1[ii]);

                        // Contact details are fetched only when SmsEposta marks its first or
                        // second entry as "1" for this name.
                        if(_iii[0] == "1" || _iii[1] == "1")
                        {
                            dba.ClearParams();
                            dba.NewParam("@urid", _cid);
                            dba.GetValues("getUserGsm", "namesurname, gsm, mail", ref _vals);
                        }
                    }

                    // When no lookup ran, the entries of _vals are still the nulls they were
                    // created with, and they go through checkObjStrArray before elements 1 and 2
                    // are read.
                    nsStcCls.StcCls.checkObjStrArray(ref _vals, 3);

                    /* Havale Edilen */
                    dba.ClearParams();
                    dba.NewParam("@gehid1", _exx.ReturnVal);
                    dba.NewParam("@geEvrakID", _gxevr);
                    dba.NewParam("@havaleID", _cid);
                    dba.NewParam("@HavaleUsr", vkl);
                    dba.NewParam("@sndSms", _vals[1].ToString().Trim());
                    dba.NewParam("@sndEml", _vals[2].ToString().Trim());
                    // @otp is sent, with value 2, only when the current user is also the selected
                    // approver.
                    if (uinf.UserID == _cktblid_onayusr)
                        dba.NewParam("@otp", 2);
                    dba.NewParam("@EkleyenUsrID", uinf.UserID);
                    dba.ExcQuery("igeHavaleUsr", nsAlnovia.SQLReturnType.Execute, 1);
                    /* Havale Edilen */
                }
            }
        }
        else
        {
            // With no users picked, the record goes to csbyetkili with the user's sb_ID and the
            // approver instead; its result is not checked.
            dba.ClearParams();
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@sb_ID", uinf.sb_ID);
            dba.NewParam("@geEvrakID", _gxevr);
            dba.NewParam("@onyUsrId", _cktblid_onayusr);
            dba.NewParam("@vklusr", _gexx);

            dba.ExcQuery("csbyetkili", nsAlnovia.SQLReturnType.Execute, 1);
        }

        dba.Dispose();

        DateTime dtx2 = System.DateTime.Now;

        // The result page gets the reference number, a hash of it with the session id and a fixed
        // suffix, @@@=2, and the elapsed save time.
        Response.Redirect("gelenevrak_son.aspx?@=" + _gxevr.ToString() + "&@@=" + fscls.ixfx.Str2SHA(_gxevr.ToString() + uinf.sesID + "ge0*") + "&@@@=2" + "&tt1=" + (dtx2-dtx));
    }

    /// <summary>
    /// Builds the onclick scripts for the recipient and user pickers from the selected unit and
    /// reloads the approver list; it runs on a postback and also directly from Page_Load.
    /// </summary>
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        int cktblId = 0, brmId = 0;

        nsStcCls.StcCls.getIDs2(drpBirim.SelectedValue, ref cktblId, ref brmId);

        // An unparsed id of -1 becomes 0, so the picker receives "0" and the approver reload below
        // is skipped.
        if (cktblId == -1)
            cktblId = 0;

        string _kw = "sPicker(3,this,'{0}',null,null,'{1}')";

        // The picker scripts receive ids only after they pass through e_vcx; when there is no unit
        // id, the recipient picker gets an empty first argument and the user picker gets none.
        if (brmId > 0)
        {
            txtRecipients.Attributes["onclick"] = string.Format(_kw, nsStcCls.StcCls.e_vcx(brmId.ToString()), nsStcCls.StcCls.e_vcx(cktblId.ToString()));

            txtusers.Attributes["onclick"] = "sPicker(6,this,'" + nsStcCls.StcCls.e_vcx(brmId.ToString()) + "');";
        }
        else
        {
            txtRecipients.Attributes["onclick"] = string.Format(_kw, "", nsStcCls.StcCls.e_vcx(cktblId.ToString()));
            txtusers.Attributes["onclick"] = "sPicker(6,this);";
        }

        if (cktblId > 0)
        {
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            {
                // The same procedure and the same @urid parameter take either the unit id or, when
                // there is none, the current user id.
                if (brmId > 0)
                {
                    nsAlnovia.NewSqlParam[] sqonyc = new nsAlnovia.NewSqlParam[1]
                    {
                        new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, brmId)
                    };
                    dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, sqonyc);
                }
                else
                {
                    nsAlnovia.NewSqlParam[] sqonyc = new nsAlnovia.NewSqlParam[1]
                    {
                        new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID)
                    };
                    dba.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar_havale", "Kullanıcı seçiniz", true, sqonyc);
                }
            }
            if (drpOnayci.Items.Count == 2)
                drpOnayci.SelectedIndex = 1;
        }
        else
        {
            // Without a valid id the list shrinks to one prompt whose value "-1;0" fails the
            // approver check at save.
            drpOnayci.Items.Clear();
            drpOnayci.Items.Add(new ListItem("Kullanıcı seçiniz", "-1;0"));
        }
    }
}
