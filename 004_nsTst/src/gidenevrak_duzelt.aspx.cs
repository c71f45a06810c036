/*
 * Lets a user edit an existing document record, identified by the query-string id kept in mrid,
 * and save the changes. On the first GET, Page_Load checks the user, the link hash and two
 * database permission and state checks. It then fills the controls from the record, its
 * recipients, its approver list and its decoded body file. It stores the ids, the body file hash
 * and a few flags in ViewState properties, because the postback handlers read them back.
 * btnkaydet_Click validates the form, deletes and inserts recipients, writes a new body file only
 * when the body text changed, and updates the record. When the user approves their own record it
 * also runs approval and builds per-recipient HTML files, then redirects with a session-bound
 * hash.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

public partial class gidenevrak_duzelt : System.Web.UI.Page
{
    /// <summary>
    /// Refilled from GetUsrInf at the start of every request, postbacks included, so both click
    /// handlers can rely on it being set.
    /// </summary>
    private nsUser.UserInf uinf;

    /// <summary>
    /// Record id taken from query key "@" on the first load and kept in ViewState, so postbacks
    /// reuse it without reading the query string again; -1 when it was never set.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }

    private int grp_id
    {
        get
        {
            if (ViewState["grp_id"] == null)
                return 0;
            return Convert.ToInt32(ViewState["grp_id"]);
        }
        set { ViewState["grp_id"] = value; }
    }

    /// <summary>
    /// Set from evrak[1] (sube_ID). btnkaydet_Click reports an error for values below 1, so the -1
    /// default blocks a save if the load never stored it.
    /// </summary>
    private int cikisBrm
    {
        get
        {
            if (ViewState["cikisBrm"] == null)
                return -1;
            return Convert.ToInt32(ViewState["cikisBrm"]);
        }
        set { ViewState["cikisBrm"] = value; }
    }

    /// <summary>
    /// Set from evrak[19]. A value of 1 hides the approval block and routes saving to uGidenEvrak3;
    /// a value of 5 is one of the conditions for the self-approval path.
    /// </summary>
    private short eotp
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;
            return Convert.ToInt16(ViewState["eotp"]);
        }
        set { ViewState["eotp"] = value; }
    }

    private int htmlFileID
    {
        get
        {
            if (ViewState["htmlFileID"] == null)
                return -1;
            return Convert.ToInt32(ViewState["htmlFileID"]);
        }
        set { ViewState["htmlFileID"] = value; }
    }

    /// <summary>
    /// Str2SHA2 hash of the decoded body bytes as loaded. Saving compares the new body's hash with
    /// it to decide whether a new body file must be written; it is empty when no file was read.
    /// </summary>
    private string htmlFileHash
    {
        get
        {
            if (ViewState["htmlFileHash"] == null)
                return string.Empty;
            return ViewState["htmlFileHash"].ToString();
        }
        set { ViewState["htmlFileHash"] = value; }
    }

    /// <summary>
    /// Holds evrak[21] (usr_id2) as read on load.
    /// </summary>
    private int tmp_usr_id2
    {
        get
        {
            if (ViewState["tmp_usr_id2"] == null)
                return -1;
            return Convert.ToInt32(ViewState["tmp_usr_id2"]);
        }
        set { ViewState["tmp_usr_id2"] = value; }
    }

    /// <summary>
    /// Set from evrak[23], default 0. When positive, the approver list is loaded for this user
    /// instead of the current one; self-approval only asks for a new reference number when it is 0.
    /// </summary>
    private int vklusr
    {
        get
        {
            if (ViewState["vklusr"] == null)
                return 0;
            return Convert.ToInt32(ViewState["vklusr"]);
        }
        set { ViewState["vklusr"] = value; }
    }

    /// <summary>
    /// Template id from evrak[24]. -1 aborts the load; values above -1 use the editable editor and
    /// save a body file; values below -1 show the body read-only and put the negated id into
    /// drpEStil, so -7 becomes the item value "7".
    /// </summary>
    private int _formID
    {
        get
        {
            if (ViewState["formID"] == null)
                return -1;
            return Convert.ToInt32(ViewState["formID"]);
        }
        set { ViewState["formID"] = value; }
    }

    /// <summary>
    /// Only a first GET does the full load; a postback returns after the user check, and the
    /// control state and ViewState values from the first load carry the edit forward.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect ends the response here, so no later line runs with a null uinf.
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Returning on postback keeps the loader from overwriting what the user has typed before
        // the click handlers run.
        if (IsPostBack)
            return;

        // The link must carry exactly two keys, "@" for the id and "@@" for the hash; a missing or
        // extra key redirects.
        string[] keys = Request.QueryString.AllKeys;
        if (keys == null || keys.Length != 2)
            Response.Redirect("timeout.aspx?@=6");

        // A missing or non-numeric "@" throws inside Convert and lands in the catch.
        try
        {
            mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
        }
        catch
        {
            Response.Redirect("timeout.aspx?@=7");
        }

        // Starts empty so the equality check below also catches a blank "@@".
        string linkHash = string.Empty;
        try
        {
            // A missing "@@" makes ToString throw on null, which the catch turns into a redirect.
            linkHash = Request.QueryString["@@"].ToString();
        }
        catch
        {
            Response.Redirect("timeout.aspx?@=6");
        }
        if (linkHash == "")
            Response.Redirect("timeout.aspx?@=6");

        // The hash is recomputed from the id, the session id and a fixed suffix and must equal
        // "@@". This ties the link to the current session, so a changed id or a link from another
        // session is rejected. Links built at the end of this method use the same scheme with
        // other suffixes.
        if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "g*I_1?") != linkHash)
            Response.Redirect("timeout.aspx?@=5");

        // Each buffer is sized to the number of columns requested from it; GetValues results are
        // checked by length before use.
        nsAlnovia.gdba db = new nsAlnovia.gdba();
        // Holds the 28 columns listed in the sGidenEvrak6 call, in that order.
        object[] evrak = new object[28];
        object[] birimAdi = new object[1];
        object[] dosya = new object[2];
        object[] ekleyen = new object[1];
        object[] kalem = new object[1];

        // cTopicPerms is called with rc_type 3 for this record and user, and the page URL and
        // client IP are passed along.
        db.NewParam("@recID", mrid, "");
        db.NewParam("@usrID", uinf.UserID, "");
        db.NewParam("@aciklama", "gidenevrak_duzelt.aspx", "");
        db.NewParam("@userIP", Request.UserHostAddress, "");
        db.NewParam("@rc_type", 3, "");
        nsAlnovia.ExType result = db.ExcQuery("cTopicPerms", nsAlnovia.SQLReturnType.ReturnValue, 1);
        // An error or -1 redirects with one code and 0 with another; any other return value lets
        // the load continue.
        if (!result.NoError || result.ReturnVal == -1)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=34");
        }
        else if (result.ReturnVal == 0)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=33");
        }

        // ClearParams is needed before every call, because parameters accumulate on the shared db
        // object.
        db.ClearParams();
        db.NewParam("@giEvrakID", mrid, "");
        db.NewParam("@onayUsrID", uinf.UserID, "");
        // cGidenEvrak checks the record's state for this user: an error or -1, and the values 1, 2
        // and 3, each redirect with their own code; 0 or any other value continues.
        result = db.ExcQuery("cGidenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);
        if (!result.NoError || result.ReturnVal == -1)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=8");
        }
        else if (result.ReturnVal == 1)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=21");
        }
        else if (result.ReturnVal == 2)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=27");
        }
        else if (result.ReturnVal == 3)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=28");
        }

        db.ClearParams();
        db.NewParam("@giEvrakID", mrid, "");
        // Indexes into evrak follow this column list, for example 0 giEvrakID, 1 sube_ID, 19
        // onay_tip_id, 24 sablonID, 27 gEvrakKonusu_Ex; reordering the list shifts every index
        // used below.
        db.GetValues("sGidenEvrak6", "giEvrakID,sube_ID,gEvrakNo,gEvrakTarihi,gEvrakSaati,ekleyenKullaniciID,EvrakKayitTarihi,EvrakKayitSaati,gSekli,gEvrakKonusu,konuID, gEvrakIlgi,evrakturu,ekler,aciklama,baslikDosya, grp_id, sbno, gEvrakNo2, onay_tip_id, gbaciklama, usr_id2, to_usr_id, vklusr, sablonID, dagitim, bilgi, gEvrakKonusu_Ex", ref evrak, nsAlnovia.SQLObjectType.Procedure);
        if (evrak == null || evrak.Length != 28)
        {
            db.Dispose();
            Response.Redirect("timeout.aspx?@=8");
        }
        else
        {
            // A sablonID of -1 ends the load; other negative values are handled further down as
            // read-only templates.
            _formID = Convert.ToInt32(evrak[24]);
            if (_formID == -1)
            {
                db.Dispose();
                Response.Redirect("timeout.aspx?@=45");
            }

            // The recipient picker gets the record's sube_ID passed through e_vcx as its last
            // argument.
            string pickerScript = "sPicker(1,this,'{0}',null,null,'{1}')";
            txtRecipients.Attributes["onclick"] = string.Format(pickerScript, "", nsStcCls.StcCls.e_vcx(evrak[1].ToString()));
            // A DBNull check leaves the markup's default text in place instead of writing an empty
            // string.
            if (evrak[25] != DBNull.Value)
                txtDagitim.Text = evrak[25].ToString();
            if (evrak[26] != DBNull.Value)
                txtBilgi.Text = evrak[26].ToString();

            cikisBrm = Convert.ToInt32(evrak[1]);
            eotp = Convert.ToInt16(evrak[19]);
            txtaciklama2.Text = evrak[20].ToString();
            tmp_usr_id2 = Convert.ToInt32(evrak[21]);
            vklusr = Convert.ToInt32(evrak[23]);
            // The hidden field carries "unit;vklusr", for example "12;0" for unit 12 and no
            // vklusr.
            drpBirim.Value = cikisBrm.ToString() + ";" + vklusr.ToString();

            // For eotp 1 the approval block stays hidden, and btnkaydet_Click then skips approver
            // parsing.
            if (eotp != 1)
            {
                // drpOnayci posts back on change only when the SignatureOn config value is "1" and
                // the user has UsrESigOn, so drpOnayci_SelectedIndexChanged runs only in that
                // case.
                if (nsStcCls.StcCls.getWebConfigValue("SignatureOn") == "1" && uinf.UsrESigOn)
                    drpOnayci.AutoPostBack = true;
                else
                    drpOnayci.AutoPostBack = false;

                onayBlg.Visible = true;
                // The list gets a "Kullanıcı seçiniz" first item and approvers for vklusr when it
                // is positive, otherwise for the current user.
                db.FillObj<DropDownList>(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam[]
                {
                    new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, vklusr > 0 ? vklusr : uinf.UserID),
                    new nsAlnovia.NewSqlParam("@useUser2A", SqlDbType.Bit, true)
                });
                // Preselects the first item whose value contains the stored to_usr_id followed by
                // ";"; a to_usr_id of 45 matches a value such as "45;0".
                for (int idx = 0; idx < drpOnayci.Items.Count; idx++)
                {
                    if (drpOnayci.Items[idx].Value.IndexOf(evrak[22].ToString() + ";") > -1)
                    {
                        drpOnayci.SelectedIndex = idx;
                        break;
                    }
                }
            }
            else
            {
                onayBlg.Visible = false;
            }

            // The unit name from getItemVal3 is required; a missing value redirects.
            db.ClearParams();
            db.NewParam("@uID", cikisBrm, "");
            db.GetValues("getItemVal3", "", ref kalem, nsAlnovia.SQLObjectType.Function);
            if (kalem == null || kalem.Length != 1)
            {
                db.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }
            lblKalem.Text = kalem[0].ToString();

            // An editable template loads the template list for the unit; a read-only one gets a
            // single item holding the negated template id.
            if (_formID > -1)
            {
                db.ClearParams();
                db.FillObj<DropDownList>(ref drpEStil, "sEvrakSablonlari4", "Şablon Uygulama", false, new nsAlnovia.NewSqlParam[]
                {
                    new nsAlnovia.NewSqlParam("@kalem_id", SqlDbType.Int, cikisBrm)
                });
            }
            else
            {
                drpEStil.Items.Clear();
                drpEStil.Items.Add(new ListItem("Şablon Uygulama", (-_formID).ToString()));
                drpEStil.SelectedIndex = 0;
            }

            // Unlike getItemVal3, a failure of getItemVal2 does not redirect; Label5 shows a
            // fallback text instead.
            db.ClearParams();
            db.NewParam("@uID", cikisBrm, "");
            db.GetValues("getItemVal2", "", ref birimAdi, nsAlnovia.SQLObjectType.Function);

            // evrak[5] is ekleyenKullaniciID, whose name and title go to Label16.
            db.ClearParams();
            db.NewParam("@urid", Convert.ToInt32(evrak[5]), "");
            db.GetValues("getUserNameTitle", "", ref ekleyen, nsAlnovia.SQLObjectType.Function);

            db.ClearParams();
            db.NewParam("@gxEvrakID", Convert.ToInt32(evrak[0]), "");
            // Returns the body file's id and stored file name, which are used to read the body
            // below.
            db.GetValues("sgiDosyaEkleri3", "ekID,dosyaAdiMD5", ref dosya, nsAlnovia.SQLObjectType.Procedure);

            grp_id = Convert.ToInt32(evrak[16]);
            // A null registration date shows "---"; otherwise it is formatted as dd.MM.yyyy.
            if (evrak[6] != DBNull.Value)
                Label2.Text = Convert.ToDateTime(evrak[6]).ToString("dd.MM.yyyy");
            else
                Label2.Text = "---";
            Label3.Text = evrak[7].ToString();
            Label1.Text = nsStcCls.StcCls.Onaydurumu(eotp);
            if (birimAdi != null && birimAdi.Length == 1)
                Label5.Text = birimAdi[0].ToString();
            else
                Label5.Text = "<Okunamadı!>";

            txtgelissekli.SelectedValue = evrak[8].ToString();
            txtturu.Text = evrak[12].ToString();
            txtkonusu_ex.Text = evrak[27].ToString();
            txtkonusu.Value = evrak[9].ToString();
            idkonusu.Value = evrak[10].ToString();
            txtilgi.Text = evrak[11].ToString();
            // evrak[8] and evrak[12] also go through the static lookups for display labels, beside
            // the editable dropdowns set above.
            Label8.Text = nsStcCls.StcCls.Gelissekli(Convert.ToInt16(evrak[8]));
            Label14.Text = nsStcCls.StcCls.Evrakturu(Convert.ToInt16(evrak[12]));
            if (ekleyen != null && ekleyen.Length == 1)
                Label16.Text = ekleyen[0].ToString();
            else
                Label16.Text = "---";
            txtekler.Text = evrak[13].ToString();
            txtaciklama.Text = evrak[14].ToString();

            // A template id below 1 selects the first item, which is the template list's first
            // entry or the single negated item; otherwise the stored id is selected by value.
            if (Convert.ToInt32(evrak[24]) < 1)
                drpEStil.SelectedIndex = 0;
            else
                drpEStil.SelectedValue = evrak[24].ToString();

            string bodyText;
            // The path is the EDir config value plus the stored name. The bytes go through ixd in
            // place before hashing, so htmlFileHash is taken over the same plain bytes that saving
            // hashes before ixe.
            if (dosya != null && dosya.Length == 2)
            {
                htmlFileID = Convert.ToInt32(dosya[0]);
                string filePath = nsStcCls.StcCls.getWebConfigValue("EDir") + dosya[1].ToString();
                if (File.Exists(filePath))
                {
                    byte[] fileData = File.ReadAllBytes(filePath);
                    fscls.ixfx.ixd(ref fileData);
                    htmlFileHash = fscls.ixfx.Str2SHA2(ref fileData);
                    // The decoded bytes are turned into text with code page 28599, the same page
                    // saving uses to turn the text back into bytes.
                    bodyText = Encoding.GetEncoding(28599).GetString(fileData);
                }
                else
                {
                    // The message starting with "#" is placed in the editor as the body text.
                    bodyText = "#Yazı gövde dosyası bulunamadı !";
                }
            }
            else
            {
                bodyText = "#Yazı gövde dosyası için değişkenler alınamadı !";
            }

            // An editable template shows the rich editor and hides the literal; a read-only one
            // shows the body in the literal only.
            if (_formID > -1)
            {
                FCKeditor1.Text = bodyText;
                FCKeditor1x.Visible = false;
            }
            else
            {
                FCKeditor1.Visible = false;
                FCKeditor1x.Visible = true;
                FCKeditor1x.Text = bodyText;
            }

            // Rows of sGiden2Sube3 give id in column 0 and name in column 1. Each row appends
            // "name ; " and "id;", so two rows give strings that split into three parts each, with
            // an empty last part that the save loop skips.
            DataTable recipients = new DataTable();
            db.FillObj<DataTable>(ref recipients, "sGiden2Sube3", "", false, new nsAlnovia.NewSqlParam[]
            {
                new nsAlnovia.NewSqlParam("@giID", SqlDbType.Int, mrid)
            });
            foreach (DataRow row in recipients.Rows)
            {
                txtRecipients.Value = txtRecipients.Value + row[1].ToString() + " ; ";
                idRecipients.Value = idRecipients.Value + row[0].ToString() + ";";
            }

            // The attachment iframe and the upload button get links with their own session-bound
            // hashes over mrid, each with "@@@=3".
            tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + mrid.ToString() + "&@@="
                + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1_Fx*") + "&@@@=3";
            btnekle.OnClientClick = "javascript:OPageWJvz('multifileUpload.aspx?@=" + mrid.ToString() + "&@@="
                + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "D9-1x") + "&@@@=3'); return false;";
        }

        // The db object is disposed on the normal path here; the early exits dispose it before
        // redirecting.
        db.Dispose();
        if (FCKeditor1.Visible)
            FCKeditor1.Focus();
    }

    /// <summary>
    /// Creates or truncates the target file and writes all of FileData. It returns false and logs
    /// through WriteExc when either opening or writing fails; a write failure closes the stream
    /// first.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName)
    {
        FileStream stream;
        try
        {
            stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        }
        catch (Exception ex)
        {
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Giden evrak düzeltme sonrası oluşan dosya diske kayıt yapılamadı (1)", ex.Message, nsAlnovia.ExRecordType.Error);
            return false;
        }

        // Writing is in its own try, so an opened stream can be closed before logging and
        // returning false.
        try
        {
            stream.Write(FileData, 0, FileData.Length);
        }
        catch (Exception ex)
        {
            stream.Close();
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Giden evrak düzeltme sonrası oluşan dosya diske kayıt yapılamadı (2)", ex.Message, nsAlnovia.ExRecordType.Error);
            return false;
        }

        stream.Close();
        return true;
    }

    /// <summary>
    /// Validates the form and stops with a message in lblerrr and formstatus "1" on the first
    /// failure. Otherwise it applies recipient deletions and inserts, writes a changed body file,
    /// and updates the record. On the self-approval path it approves and generates per-recipient
    /// files, then redirects to the signing page or the result page.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Used to compute the elapsed time passed as tt1 in the final redirect.
        DateTime startTime = DateTime.Now;
        // Stays -1 unless a body file is handled; the final redirect then uses htmlFileID as the
        // file reference.
        int htmlRefID = -1;
        string errors = string.Empty;
        int onayUsrID = -1;
        int onayUsrID2 = -1;
        int konuID = 0;
        int kayitTuru = -1;
        int newRecID = -1;
        int sablonID = -1;
        int copyFileID = -1;
        string copyFileName = "";
        bool digitalSign = false;
        string digiText = "";
        string digiTextNoParam = "";
        int users2AID = 0;

        // This is a substring test on the config text; with a config value of "3,5", selecting
        // type 5 forces drpbilgiEdinme to "1".
        if (nsStcCls.StcCls.getWebConfigValue("gi_etur_oto_kilitle").IndexOf(txtturu.SelectedValue) >= 0)
            drpbilgiEdinme.SelectedValue = "1";

        // TryParse leaves konuID at 0 when the hidden field is not a number, which the next checks
        // report.
        int.TryParse(idkonusu.Value, out konuID);
        // Every check appends its own HTML line, so the user sees all problems at once instead of
        // only the first.
        if (cikisBrm < 1)
            errors += "Çıkış birimi geçersiz<br>";
        if (konuID < 1)
            errors += "Dosya Planı belirtimmemiş<br>";
        if (!nsStcCls.StcCls.chkEvrakKayitDosyaPlaniOK(idkonusu.Value))
            errors += "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>";
        // When TryParse fails it sets sablonID to 0 and the error is added.
        if (!int.TryParse(drpEStil.SelectedValue, out sablonID))
            errors += "Şablon seçiniz<br>";

        // Approver ids are parsed only when the approval block is shown, so for eotp 1 onayUsrID
        // stays -1 and kayitTuru stays -1.
        if (onayBlg.Visible)
        {
            nsStcCls.StcCls.getIDs2(drpOnayci.SelectedValue, ref onayUsrID, ref onayUsrID2, -1, false);
            int.TryParse(drpKayitTuru.SelectedValue, out kayitTuru);
            // An id of -100 or below is kept as users2AID, and the current user becomes the
            // approver; -105 gives users2AID -105.
            if (onayUsrID <= -100)
            {
                users2AID = onayUsrID;
                onayUsrID = uinf.UserID;
            }
            if (onayUsrID == -1)
                errors += "Onaylayıcı Kullanıcı geçersiz<br>";
        }

        // Single quotes become spaces and the fields are trimmed; the cleaned text is written
        // back, so it is also what the form shows if validation fails.
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtkonusu_ex.Text = txtkonusu_ex.Text.Replace('\'', ' ').Trim();
        txtilgi.Text = txtilgi.Text.Replace('\'', ' ').Trim();
        txtekler.Text = txtekler.Text.Replace('\'', ' ').Trim();
        txtaciklama.Text = txtaciklama.Text.Replace('\'', ' ').Trim();
        txtDagitim.Text = txtDagitim.Text.Replace('\'', ' ').Trim();
        txtBilgi.Text = txtBilgi.Text.Replace('\'', ' ').Trim();

        if (txtkonusu.Value == string.Empty)
            errors += "Dosya Planı<br>";
        if (txtRecipients.Value == string.Empty)
            errors += "Evrağın gideceği yer belirtilmemiş<br>";

        // Returning here happens before any database write.
        if (errors != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = errors;
            return;
        }

        // An empty extended subject takes the plain subject; a selected template value of -1 is
        // stored as 0.
        if (txtkonusu_ex.Text == "")
            txtkonusu_ex.Text = txtkonusu.Value;
        if (sablonID == -1)
            sablonID = 0;

        // Signing is only offered when the user approves their own record with kayitTuru 1 and the
        // visible checkbox is ticked; both signature texts come from config.
        if (uinf.UserID == onayUsrID && kayitTuru == 1 && chkDigitalSignature.Visible && chkDigitalSignature.Checked)
        {
            digitalSign = true;
            digiText = nsStcCls.StcCls.getWebConfigValue("digitext");
            digiTextNoParam = nsStcCls.StcCls.getWebConfigValue("digitext_no_param");
        }

        // Text typed without picker ids is collapsed into one name and given the single id "+0;",
        // which keeps the id and name lists the same length for the checks below.
        if (txtRecipients.Value != string.Empty && idRecipients.Value == string.Empty)
        {
            txtRecipients.Value = txtRecipients.Value.Replace(";", "").Trim() + " ; ";
            idRecipients.Value = "+0;";
        }

        // All three lists end with ";", so each split has an empty last element.
        string[] recipientIDs = idRecipients.Value.Split(';');
        string[] recipientNames = txtRecipients.Value.Split(';');
        string[] removedIDs = idRemove.Value.Split(';');

        if (recipientIDs == null || recipientNames == null)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        // Names and ids are paired by index in the insert loop, so the two lists must have the
        // same number of parts.
        if (recipientIDs.Length != recipientNames.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        if (recipientIDs.Length == 0 || recipientNames.Length == 0)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [0]  ";
            return;
        }

        // When either text box is empty, it is built from the recipients' kinds: "G" adds the name
        // to dagitim, "B" to bilgi, and "GB" to both. A text box the user filled in is not
        // overwritten.
        if (txtDagitim.Text.Trim() == "" || txtBilgi.Text.Trim() == "")
        {
            string dagitim = "";
            string bilgi = "";
            foreach (string name in recipientNames)
            {
                // gidenevrakGidisTuru returns at least four strings here: index 0 is the kind, 1
                // and 2 are the SMS and email flags, and 3 is the destination name.
                string[] gidis = nsStcCls.StcCls.gidenevrakGidisTuru(name.TrimStart(), "");
                if (gidis[0] == "G")
                {
                    dagitim = dagitim + nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n";
                }
                else if (gidis[0] == "B")
                {
                    bilgi = bilgi + nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n";
                }
                else if (gidis[0] == "GB")
                {
                    dagitim = dagitim + nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n";
                    bilgi = bilgi + nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n";
                }
            }
            if (txtDagitim.Text.Trim() == "")
                txtDagitim.Text = dagitim;
            if (txtBilgi.Text.Trim() == "")
                txtBilgi.Text = bilgi;
        }

        nsAlnovia.gdba db = new nsAlnovia.gdba();
        nsAlnovia.ExType result;

        // Removed entries are deleted through dGiden2Sube before new ones are inserted. An entry
        // whose id cannot be parsed, or a failed delete, stops the save with a message.
        if (removedIDs != null && removedIDs.Length > 0)
        {
            foreach (string removed in removedIDs)
            {
                if (removed == string.Empty)
                    continue;

                string prefix = "";
                int? refID = null;
                nsStcCls.StcCls.JSsPicker1ID(removed.Trim(), ref prefix, ref refID);
                if (!refID.HasValue)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Gönderilecek yer iptal işlemi için geçerli bir referans numarası bekleniyordu!";
                    return;
                }

                db.ClearParams();
                db.NewParam("@gisbID", refID, "");
                db.NewParam("@giEvrakID", mrid, "");
                if (!db.ExcQuery("dGiden2Sube", nsAlnovia.SQLReturnType.NoReturn, 1).NoError)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Gönderilecek yer iptali başarısız!";
                    return;
                }
            }
        }

        // Stopping at Length - 1 skips the empty element after the final ";". Only entries with
        // the prefix "+", "#" or "?" are inserted; others are left as they are.
        for (int idx = 0; idx < recipientIDs.Length - 1; idx++)
        {
            if (recipientIDs[idx].Length <= 0)
                continue;

            string prefix = "";
            int? yerID = null;
            nsStcCls.StcCls.JSsPicker1ID(recipientIDs[idx].Trim(), ref prefix, ref yerID);
            if (!(prefix == "+") && !(prefix == "#") && !(prefix == "?"))
                continue;

            string[] gidis = new string[4];
            // iletiTipi is 1 by default and becomes 2, 3 or 4 for the kinds "G", "B" and "GB".
            short iletiTipi = 1;
            if (!yerID.HasValue)
                continue;

            gidis = nsStcCls.StcCls.gidenevrakGidisTuru(recipientNames[idx].TrimStart(), prefix);
            if (gidis[0] == "G")
                iletiTipi = 2;
            else if (gidis[0] == "B")
                iletiTipi = 3;
            else if (gidis[0] == "GB")
                iletiTipi = 4;

            db.ClearParams();
            db.NewParam("@giEvrakID", mrid, "");
            // "?" entries use gTipi 3 with their id. Id 0, as with the "+0" placeholder, uses
            // gTipi 2 and sends only the name. A negative id uses gTipi 1 and a positive id gTipi
            // 0, with @grpIns added when the raw entry starts with "#".
            if (prefix == "?")
            {
                db.NewParam("@gTipi", 3, "");
                db.NewParam("@gYerID", yerID.Value, "");
            }
            else if (yerID.Value == 0)
            {
                db.NewParam("@gTipi", 2, "");
            }
            else if (yerID.Value < 0)
            {
                db.NewParam("@gTipi", 1, "");
                db.NewParam("@gYerID", yerID.Value, "");
            }
            else
            {
                db.NewParam("@gTipi", 0, "");
                db.NewParam("@gYerID", yerID.Value, "");
                if (recipientIDs[idx][0] == '#')
                    db.NewParam("@grpIns", true, "");
            }
            // The name, message type and the SMS and email flags ("1" means on) come from
            // gidenevrakGidisTuru for this entry.
            db.NewParam("@gYer", gidis[3].Trim(), "");
            db.NewParam("@iletiTipi", iletiTipi, "");
            db.NewParam("@sndSms", gidis[1] == "1", "");
            db.NewParam("@sndEml", gidis[2] == "1", "");
            // A failed insert names the recipient in the message and stops before the record
            // itself is updated.
            if (!db.ExcQuery("iGiden2Sube", nsAlnovia.SQLReturnType.NoReturn, 1).NoError)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Evrak gönderilemedi:" + recipientNames[idx].Trim();
                return;
            }
        }

        db.ClearParams();

        // Only editable templates have a body to save; a read-only body keeps its existing file.
        if (_formID > -1)
        {
            // An empty editor is stored as "&nbsp;", so the body file is never zero-length.
            if (FCKeditor1.Text == "")
                FCKeditor1.Text = "&nbsp;";

            // The text is encoded with the load's code page and hashed before ixe, so an unedited
            // body reproduces htmlFileHash; then no new file is written and htmlRefID takes the
            // old htmlFileID.
            byte[] body = Encoding.GetEncoding(28599).GetBytes(FCKeditor1.Text);
            string bodyHash = fscls.ixfx.Str2SHA2(ref body);
            if (bodyHash != htmlFileHash)
            {
                db.ClearParams();
                // A new file id comes from getRef_gxDosyaEkleri. The file name is the id, Str2SHA1
                // of the id plus a fixed suffix, and ".ix"; id 812 gives "812" + hash + ".ix".
                // Every generated file below is named the same way.
                result = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.ReturnValue, 1);
                if (!result.NoError || result.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yazı için referans numarası alınamadı!";
                    return;
                }
                htmlRefID = result.ReturnVal;

                string bodyFileName = htmlRefID.ToString() + fscls.ixfx.Str2SHA1(htmlRefID.ToString() + "FILE_NAME_SALT") + ".ix";
                string fileDir = nsStcCls.StcCls.getWebConfigValue("EDir");
                if (body.Length > 0)
                {
                    // The bytes go through ixe in place before writing, and @dosyaBoyut is read
                    // afterwards, so it records the length of the array as written.
                    fscls.ixfx.ixe(ref body);
                    if (!SaveFile(ref body, fileDir + bodyFileName))
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Yazı gövdesi kayıt edilemedi!";
                        return;
                    }
                }

                // igxDosyaEkleri registers the new body file for the record with svtp 3, passing
                // the replaced file's id as @oldFileID.
                db.ClearParams();
                db.NewParam("@svtp", 3, "");
                db.NewParam("@oldFileID", htmlFileID, "");
                db.NewParam("@ekID", htmlRefID, "");
                db.NewParam("@gxEvrakID", mrid, "");
                db.NewParam("@dosyaAdi", "anayazi.htm", "");
                db.NewParam("@dosyaAciklama", "", "");
                db.NewParam("@dosyaUzanti", "htm", "");
                db.NewParam("@dosyaBoyut", body.Length, "");
                db.NewParam("@dosyaAdiMD5", bodyFileName, "");
                db.NewParam("@dosyaHtml", true, "");
                db.NewParam("@usrID", uinf.UserID, "");
                db.NewParam("@userIP", Request.UserHostAddress, "");
                if (!db.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType.NoReturn, 1).NoError)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Yazı gövdesi için dosya tablo kaydı başarısız!";
                    return;
                }
            }
            else
            {
                htmlRefID = htmlFileID;
            }
        }

        // For eotp other than 1 the update goes through uGidenEvrak2, which also receives
        // approver, kayitTuru, vklusr and the second description; eotp 1 takes the shorter
        // uGidenEvrak3 branch at the end.
        if (eotp != 1)
        {
            db.ClearParams();
            db.NewParam("@giEvrakID", mrid, "");
            db.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue), "");
            db.NewParam("@gEvrakKonusu", txtkonusu.Value, "");
            db.NewParam("@konuID", konuID, "");
            db.NewParam("@gEvrakIlgi", txtilgi.Text, "");
            db.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue), "");
            db.NewParam("@ekler", txtekler.Text, "");
            db.NewParam("@aciklama", txtaciklama.Text, "");
            db.NewParam("@aciklama2", txtaciklama2.Text, "");
            db.NewParam("@to_usr_id", onayUsrID, "");
            db.NewParam("@otp", kayitTuru, "");
            db.NewParam("@usr_id", uinf.UserID, "");
            db.NewParam("@vklusr", vklusr, "");
            db.NewParam("@usr_id2", onayUsrID2, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            db.NewParam("@sablonID", sablonID, "");
            db.NewParam("@kurumsal", chkKurumsal.Checked, "");
            db.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue), "");
            db.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue), "");
            // The date parameter is sent only when checkDate2 accepts the text; otherwise it is
            // left out of the call.
            if (nsStcCls.StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
                db.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text), "");
            db.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue), "");
            db.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked, "");
            db.NewParam("@dagitim", txtDagitim.Text, "");
            db.NewParam("@bilgi", txtBilgi.Text, "");
            db.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text, "");
            nsAlnovia.ExType updateResult = db.ExcQuery("uGidenEvrak2", nsAlnovia.SQLReturnType.ReturnValue, 1);
            // -1 or an error, and -3, each stop with their own message; any other return value
            // continues.
            if (!updateResult.NoError || updateResult.ReturnVal == -1)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Evrak kaydı başarısız !";
                return;
            }
            if (updateResult.ReturnVal == -3)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Seçtiğiniz konu tanımsız !";
                return;
            }

            db.ClearParams();
            // Self-approval runs only when the user is the approver, kayitTuru is 1, eotp is 5 and
            // the second approver id is 0.
            if (uinf.UserID == onayUsrID && kayitTuru == 1 && eotp == 5 && onayUsrID2 == 0)
            {
                db.NewParam("@UserID", uinf.UserID, "");
                db.NewParam("@KalemID", cikisBrm, "");
                // When cnewrcID returns 0 and vklusr is 0, the user's unit membership is checked:
                // anakalemID for UserType 1, subekalemID otherwise. newRecID is then set to 0 to
                // ask for a new reference number; in all other cases it stays -1.
                int newRecCheck = db.ExcQuery("cnewrcID", nsAlnovia.SQLReturnType.ReturnValue, 1).ReturnVal;
                db.ClearParams();
                if (newRecCheck == 0 && vklusr == 0)
                {
                    if (uinf.UserType == 1)
                    {
                        if (uinf.anakalemID == -1)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Ana kalem ID geçersiz!";
                            return;
                        }
                    }
                    else if (uinf.subekalemID == -1)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Aktif kullanıcının kalem üyeliği bulunamadı!";
                        return;
                    }
                    newRecID = 0;
                }

                if (newRecID == 0)
                {
                    db.ClearParams();
                    // getRef_GidenEvrak supplies the new record id; -1 or an error stops the save.
                    result = db.ExcQuery("getRef_GidenEvrak", nsAlnovia.SQLReturnType.ReturnValue, 1);
                    if (!result.NoError || result.ReturnVal == -1)
                    {
                        formstatus.Value = "1";
                        db.Dispose();
                        lblerrr.Text = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
                        return;
                    }
                    newRecID = result.ReturnVal;
                }

                // igi2onay2 records the approval for this record, passing newRecID, which is -1
                // when no new number was requested.
                db.ClearParams();
                db.NewParam("@giEvrakID", mrid, "");
                db.NewParam("@usr_id", uinf.UserID, "");
                db.NewParam("@to_usr_id", onayUsrID, "");
                db.NewParam("@aciklama", "Evrak Onaylandı", "");
                db.NewParam("@otp", 2, "");
                db.NewParam("@motp", 1, "");
                db.NewParam("@sube_ID", cikisBrm, "");
                db.NewParam("@sube_vl", "", "");
                db.NewParam("@newrcID", newRecID, "");
                // The membership id sent is chosen by UserType in the same way as the check above.
                if (uinf.UserType == 1)
                    db.NewParam("@subekalemID", uinf.anakalemID, "");
                else
                    db.NewParam("@subekalemID", uinf.subekalemID, "");
                db.NewParam("@grp_id", grp_id, "");
                db.NewParam("@userIP", HttpContext.Current.Request.UserHostName, "");
                db.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue), "");
                // users2AID is sent only when the approver list is visible and a value of -100 or
                // below was selected.
                if (drpOnayci.Visible && users2AID != 0)
                    db.NewParam("@Users2A_ID", users2AID, "");
                result = db.ExcQuery("igi2onay2", nsAlnovia.SQLReturnType.ReturnValue, 1);
                // -1 or an error, and -2, disable the save button and stop with a message.
                if (!result.NoError || result.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    db.Dispose();
                    btnkaydet.Enabled = false;
                    lblerrr.Text = "Giden Evrak kaydı onay işlemi başarısız !";
                    return;
                }
                if (result.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    db.Dispose();
                    btnkaydet.Enabled = false;
                    lblerrr.Text = "İşlem başarısız! Giden evrak numarası alınamadı !";
                    return;
                }

                // kayitTuru is reset to 0 after approval; this 0 is what the final redirect and
                // its hash carry.
                kayitTuru = 0;
                // Files are generated only when igi2onay2 returns 1.
                if (result.ReturnVal == 1)
                {
                    DataTable targets = new DataTable();
                    DataTable newTargets = new DataTable();
                    object[] evrakBilgi = new object[30];
                    DataTable parafs = new DataTable();

                    db.ClearParams();
                    db.NewParam("@giID1", mrid, "");
                    db.NewParam("@giID2", newRecID, "");
                    db.NewParam("@blgusrID", uinf.UserID, "");
                    // Indexes into evrakBilgi follow this column list, for example 11 tgevrakyazi,
                    // 13 tgEvrakTarihi1, 21 tgiAnayazihtm2, 24 and 25 subeid1 and evrakno1.
                    db.GetValues("getEBlg", "dagitim, bilgi, tsayfasonu, namesurname, title, phone, mail, tonynamesurname1, tonytitle1, tonynamesurname2, tonytitle2, tgevrakyazi, tgEvrakKonusu, tgEvrakTarihi1, tgEvrakTarihi2, tgEvrakIlgi, tekler, tgieKonu1, tgieKonu2, tgituru, tgieSayix, tgiAnayazihtm2, tonay1tarih, tsayfasonu2, subeid1, evrakno1, subeid2, evrakno2, ekBilgi, ekBilgi2", ref evrakBilgi, nsAlnovia.SQLObjectType.Procedure);

                    db.FillObj<DataTable>(ref parafs, "sgi2usr2onay2x", "", false, new nsAlnovia.NewSqlParam[]
                    {
                        new nsAlnovia.NewSqlParam("@giEvrakID", SqlDbType.Int, mrid)
                    });
                    db.FillObj<DataTable>(ref targets, "sGiden2Sube4", "", false, new nsAlnovia.NewSqlParam[]
                    {
                        new nsAlnovia.NewSqlParam("@giID", SqlDbType.Int, mrid)
                    });
                    if (newRecID > 0)
                    {
                        db.FillObj<DataTable>(ref newTargets, "sGiden2Sube4", "", false, new nsAlnovia.NewSqlParam[]
                        {
                            new nsAlnovia.NewSqlParam("@giID", SqlDbType.Int, newRecID)
                        });
                    }

                    // The checks run after all fetches. The original record must have at least one
                    // recipient row, and so must the new record when newRecID is positive.
                    if (targets == null)
                    {
                        formstatus.Value = "1";
                        db.Dispose();
                        lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                        return;
                    }
                    if (targets.Rows.Count == 0)
                    {
                        formstatus.Value = "1";
                        db.Dispose();
                        lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                        return;
                    }
                    if (evrakBilgi == null || evrakBilgi.Length != 30)
                    {
                        formstatus.Value = "1";
                        db.Dispose();
                        lblerrr.Text = "Geçersiz değer döndü. Evrak bilgileri bekleniyordu!";
                        return;
                    }
                    if (newRecID > 0)
                    {
                        if (newTargets == null)
                        {
                            formstatus.Value = "1";
                            db.Dispose();
                            lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                            return;
                        }
                        if (newTargets.Rows.Count == 0)
                        {
                            formstatus.Value = "1";
                            db.Dispose();
                            lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                            return;
                        }
                    }

                    // One creator instance is filled with the document fields and then reused for
                    // every file below; only its barcode changes for the new record.
                    createGiEvrak1 creator = new createGiEvrak1();
                    string targetFileName = string.Empty;
                    string targetName = ". . . . .";
                    string targetAddress = "";
                    nsTmpTbl.ParafBlg[] parafList = null;
                    int targetFileID = -1;
                    long targetFileSize = -1L;
                    string barImage = string.Empty;
                    string barValue = string.Empty;

                    creator.giEvrAnaYaziDsy = evrakBilgi[11].ToString();
                    creator.blgnmsrname = evrakBilgi[3].ToString();
                    creator.blgtitle = evrakBilgi[4].ToString();
                    creator.blgphone = evrakBilgi[5].ToString();
                    creator.blgmail = evrakBilgi[6].ToString();
                    creator.ekler = evrakBilgi[16].ToString();
                    creator.dagitim = evrakBilgi[0].ToString();
                    creator.bilgi = evrakBilgi[1].ToString();
                    creator.gEvrakIlgi = evrakBilgi[15].ToString();
                    creator.gEvrakKonusu = evrakBilgi[12].ToString();
                    creator.gituru = evrakBilgi[19].ToString();
                    creator.onynamesurname1 = evrakBilgi[7].ToString();
                    creator.onynamesurname2 = evrakBilgi[9].ToString();
                    creator.onytitle1 = evrakBilgi[8].ToString();
                    creator.onytitle2 = evrakBilgi[10].ToString();
                    creator.onyekbilgi1 = evrakBilgi[28].ToString();
                    creator.onyekbilgi2 = evrakBilgi[29].ToString();
                    if (evrakBilgi[22] != DBNull.Value)
                        creator.onay1tarih = Convert.ToDateTime(evrakBilgi[22]).ToString("dd.MM.yyyy");
                    else
                        creator.onay1tarih = "";

                    // The barcode is built from the two-digit year of evrakBilgi[13] and the unit
                    // and number in indexes 24 and 25.
                    nsStcCls.StcCls.getBarcodeForGidenEvrak(Convert.ToDateTime(evrakBilgi[13]).ToString("yy"), evrakBilgi[24].ToString(), evrakBilgi[25].ToString(), ref barValue, ref barImage);
                    creator.strbarValue = barValue;
                    creator.strbarImg64 = barImage;
                    // The base files must load before any createHtmlFiles call; a failure stops
                    // here.
                    if (!creator.loadxFiles())
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Evrak temel dosyaları yüklenemedi!";
                        db.Dispose();
                        return;
                    }

                    // The paraf list stays null when sgi2usr2onay2x returns no rows.
                    if (parafs != null && parafs.Rows.Count > 0)
                    {
                        parafList = new nsTmpTbl.ParafBlg[parafs.Rows.Count];
                        for (int idx = 0; idx < parafs.Rows.Count; idx++)
                        {
                            nsTmpTbl.ParafBlg paraf = new nsTmpTbl.ParafBlg();
                            paraf.adisoyadi = parafs.Rows[idx][0].ToString();
                            paraf.unvani = parafs.Rows[idx][1].ToString();
                            paraf.tarih = Convert.ToDateTime(parafs.Rows[idx][2]).ToString("dd.MM.yyyy");
                            parafList[idx] = paraf;
                        }
                    }
                    creator.htmlParaf = parafList;

                    // The copy file gets its id from getRef_gxDosyaEkleri and its name from the
                    // same naming scheme as the other files.
                    db.ClearParams();
                    result = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.ReturnValue, 1);
                    copyFileID = result.ReturnVal;
                    copyFileName = copyFileID.ToString() + fscls.ixfx.Str2SHA1(copyFileID.ToString() + "FILE_NAME_SALT") + ".ix";
                    // With exactly one recipient, its name and address appear on the copy;
                    // otherwise the placeholder ". . . . ." and an empty address are used.
                    if (targets.Rows.Count == 1)
                    {
                        targetName = targets.Rows[0][1].ToString();
                        targetAddress = targets.Rows[0][3].ToString();
                    }
                    // The copy is written once, with the copy file name and the signature text
                    // without parameters, before the per-recipient files.
                    creator.createHtmlFiles(true, evrakBilgi[11].ToString(), targetName, targetAddress, Convert.ToDateTime(evrakBilgi[13]), evrakBilgi[17].ToString(), true, evrakBilgi[2].ToString(), copyFileName, digiTextNoParam, null);

                    // Each recipient row gets its own file id and name. createHtmlFiles returns
                    // the file size, and uGiden2Sube stores the name, id and size on the row with
                    // id target[0]. The signature text is passed only when digitalSign is set.
                    foreach (DataRow target in targets.Rows)
                    {
                        db.ClearParams();
                        result = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.ReturnValue, 1);
                        if (!result.NoError || result.ReturnVal == -1)
                        {
                            formstatus.Value = "1";
                            db.Dispose();
                            lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                            return;
                        }
                        targetFileID = result.ReturnVal;
                        targetFileName = targetFileID.ToString() + fscls.ixfx.Str2SHA1(targetFileID.ToString() + "FILE_NAME_SALT") + ".ix";
                        targetFileSize = creator.createHtmlFiles(false, targetFileName, target[1].ToString(), target[3].ToString(), Convert.ToDateTime(evrakBilgi[13]), evrakBilgi[17].ToString(), false, evrakBilgi[2].ToString(), "", digitalSign ? digiText : "", null);
                        db.ClearParams();
                        db.NewParam("@gisbID", Convert.ToInt32(target[0]), "");
                        db.NewParam("@edosyaAdiMD5", targetFileName, "");
                        db.NewParam("@edosyaID", targetFileID, "");
                        db.NewParam("@edosyaSz", targetFileSize, "");
                        db.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.NoReturn, 1);
                    }

                    // For a new record, the barcode is rebuilt from indexes 26 and 27. Its main
                    // file reuses the id in evrakBilgi[21] and is updated through ugiDosyaEkleri,
                    // and its recipients get files dated from evrakBilgi[14].
                    if (newRecID > 0)
                    {
                        nsStcCls.StcCls.getBarcodeForGidenEvrak(Convert.ToDateTime(evrakBilgi[13]).ToString("yy"), evrakBilgi[26].ToString(), evrakBilgi[27].ToString(), ref barValue, ref barImage);
                        creator.strbarValue = barValue;
                        creator.strbarImg64 = barImage;
                        targetFileID = Convert.ToInt32(evrakBilgi[21]);
                        targetFileName = targetFileID.ToString() + fscls.ixfx.Str2SHA1(targetFileID.ToString() + "FILE_NAME_SALT") + ".ix";
                        targetFileSize = creator.createHtmlFiles(false, targetFileName, targetName, targetAddress, Convert.ToDateTime(evrakBilgi[14]), evrakBilgi[18].ToString(), true, evrakBilgi[23].ToString(), "", digiTextNoParam, null);
                        db.ClearParams();
                        db.NewParam("@ekID", targetFileID, "");
                        db.NewParam("@dosyaAdiMD5", targetFileName, "");
                        db.NewParam("@dosyaBoyut", targetFileSize, "");
                        db.ExcQuery("ugiDosyaEkleri", nsAlnovia.SQLReturnType.NoReturn, 1);

                        foreach (DataRow target in newTargets.Rows)
                        {
                            db.ClearParams();
                            result = db.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.ReturnValue, 1);
                            if (!result.NoError || result.ReturnVal == -1)
                            {
                                formstatus.Value = "1";
                                db.Dispose();
                                lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                                return;
                            }
                            targetFileID = result.ReturnVal;
                            targetFileName = targetFileID.ToString() + fscls.ixfx.Str2SHA1(targetFileID.ToString() + "FILE_NAME_SALT") + ".ix";
                            targetFileSize = creator.createHtmlFiles(false, targetFileName, target[1].ToString(), target[3].ToString(), Convert.ToDateTime(evrakBilgi[14]), evrakBilgi[18].ToString(), false, evrakBilgi[23].ToString(), "", digiText, null);
                            db.ClearParams();
                            db.NewParam("@gisbID", Convert.ToInt32(target[0]), "");
                            db.NewParam("@edosyaAdiMD5", targetFileName, "");
                            db.NewParam("@edosyaID", targetFileID, "");
                            db.NewParam("@edosyaSz", targetFileSize, "");
                            db.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.NoReturn, 1);
                        }
                    }

                    // igi2onay2x gets the new record id when one exists, otherwise mrid, with mrid
                    // always as @giEvrakID2. The copy file parameters are added when copyFileID is
                    // above -1.
                    db.ClearParams();
                    if (newRecID > 0)
                        db.NewParam("@giEvrakID", newRecID, "");
                    else
                        db.NewParam("@giEvrakID", mrid, "");
                    db.NewParam("@giEvrakID2", mrid, "");
                    db.NewParam("@usr_id", uinf.UserID, "");
                    if (copyFileID > -1)
                    {
                        db.NewParam("@gxFileIDCopy", copyFileID, "");
                        db.NewParam("@flmd5Copy", copyFileName, "");
                        db.NewParam("@userIP", Request.UserHostAddress, "");
                    }
                    db.ExcQuery("igi2onay2x", nsAlnovia.SQLReturnType.NoReturn, 1);
                }
            }
        }
        else
        {
            // For eotp 1 only the document fields are updated through uGidenEvrak3; no approver or
            // approval step runs.
            db.ClearParams();
            db.NewParam("@giEvrakID", mrid, "");
            db.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue), "");
            db.NewParam("@gEvrakKonusu", txtkonusu.Value, "");
            db.NewParam("@konuID", konuID, "");
            db.NewParam("@gEvrakIlgi", txtilgi.Text, "");
            db.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue), "");
            db.NewParam("@ekler", txtekler.Text, "");
            db.NewParam("@aciklama", txtaciklama.Text, "");
            db.NewParam("@usr_id", uinf.UserID, "");
            db.NewParam("@userIP", Request.UserHostAddress, "");
            db.NewParam("@sablonID", sablonID, "");
            db.NewParam("@kurumsal", chkKurumsal.Checked, "");
            db.NewParam("@doclangId", Convert.ToInt16(drpLanguages.SelectedValue), "");
            db.NewParam("@bilgiEdinme", Convert.ToInt16(drpbilgiEdinme.SelectedValue), "");
            if (nsStcCls.StcCls.checkDate2(txtguvenlikKdGecerlilik.Text))
                db.NewParam("@guvenlikKdGecerlilik", Convert.ToDateTime(txtguvenlikKdGecerlilik.Text), "");
            db.NewParam("@arsivFormati", Convert.ToInt16(drparsivFormati.SelectedValue), "");
            db.NewParam("@tekifHaklariKanunu", chktekifHaklariKanunu.Checked, "");
            db.NewParam("@dagitim", txtDagitim.Text, "");
            db.NewParam("@bilgi", txtBilgi.Text, "");
            db.NewParam("@gEvrakKonusu_Ex", txtkonusu_ex.Text, "");
            if (!db.ExcQuery("uGidenEvrak3", nsAlnovia.SQLReturnType.NoReturn, 1).NoError)
            {
                formstatus.Value = "1";
                db.Dispose();
                lblerrr.Text = "Evrak kaydı başarısız !";
                return;
            }
        }

        // This is the last database use on the success path; both redirects below come after it.
        db.Dispose();

        TimeSpan elapsed = DateTime.Now - startTime;

        // Signing goes to signxFiles.aspx with its own session-bound hash, and skips the result
        // page.
        if (digitalSign)
        {
            string signUrl = "signxFiles.aspx?@=" + mrid.ToString() + "&@@=3&@@@=1&@@@@="
                + fscls.ixfx.Str2SHA("1" + mrid.ToString() + "3" + uinf.sesID + ";G*8;sX@_1");
            Response.Redirect(signUrl);
            return;
        }

        // The file reference is the new body id if one was written, otherwise the loaded one. The
        // hash covers kayitTuru, mrid, that reference and the session id; tt1 carries the elapsed
        // TimeSpan text, such as "00:00:01.2500000".
        string fileRef = htmlRefID == -1 ? htmlFileID.ToString() : htmlRefID.ToString();
        Response.Redirect("gidenevrak_son.aspx?@=" + kayitTuru.ToString() + "&@@=" + mrid.ToString()
            + "&@@@=" + fileRef + "&@@@@="
            + fscls.ixfx.Str2SHA(kayitTuru.ToString() + mrid.ToString() + fileRef + uinf.sesID + "G8;sX@_1")
            + "&tt1=" + elapsed.ToString());
    }

    /// <summary>
    /// Runs on an approver change when AutoPostBack was enabled on load. It hides and unchecks the
    /// signature checkbox, then shows it again with the digiCheck default only when the chosen
    /// approver is the user or a value of -100 or below, and the user's signing flags and the
    /// SignatureOn config all allow it. btnkaydet_Click reads the visibility set here.
    /// </summary>
    protected void drpOnayci_SelectedIndexChanged(object sender, EventArgs e)
    {
        int onayUsrID = -1;
        int onayUsrID2 = -1;
        nsStcCls.StcCls.getIDs2(drpOnayci.SelectedValue, ref onayUsrID, ref onayUsrID2, -1, false);
        chkDigitalSignature.Visible = false;
        chkDigitalSignature.Checked = false;
        if (onayUsrID == uinf.UserID || onayUsrID <= -100)
        {
            if (uinf.UsrESigOn && uinf.UsrLoginWithESign && nsStcCls.StcCls.getWebConfigValue("SignatureOn") == "1")
            {
                chkDigitalSignature.Visible = true;
                chkDigitalSignature.Checked = uinf.digiCheck;
            }
        }
    }
}
