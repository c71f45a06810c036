/*
 * Edits one barcode label layout record and the text items placed on it. On first load the record
 * id comes from the query string with a hash, and the hash must match one recomputed from the id
 * and the session. An id of -1 opens an empty form for a new record; any other id loads the
 * layout's 22 fields and its text-item grid. btnKaydet_Click checks the numeric fields and saves
 * through one procedure that inserts or updates, then keeps the returned id in view state. The
 * test print button and the grid and item handlers then work against that id, and each reloads the
 * grid after a successful change.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class BarkodAyarlari_edit : System.Web.UI.Page
{
    /// <summary>
    /// Client script template for the test print button: placeholder 0 takes the record id, 1 the
    /// Base64 sample data, 2 a hash over both plus the session, and 3 a fixed flag; prepareTestBar
    /// fills it.
    /// </summary>
    private string _prx = "OpenPageX('BarkodAyarlari_yazdir.aspx?@={0}&@@={1}&@@@={2}&@@@@={3}','PrintBar',600, 800); return false;";
    private nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    #region << soft methodes>>
    /// <summary>
    /// Current layout record id, kept in view state so it survives postbacks; -1 means there is no
    /// saved record yet. btnKaydet_Click replaces it with the id returned by the save.
    /// </summary>
    private int rid
    {
        get { return (ViewState["rid"] == null) ? -1 : Convert.ToInt32(ViewState["rid"]); }
        set { ViewState["rid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, so the user and permission checks are
        // repeated each time.
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect ends the response by default, so uinf is not dereferenced below when
        // it is null.
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        // Permissions are read for BarkodAyarlari.aspx rather than this page, so this page uses
        // that page's rights; idEnter gates any access, and idIns and idEdt gate the new and edit
        // modes below.
        pp2u = new nsUser.PgScrt().getPagePermissions("BarkodAyarlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");

        // Both error labels are cleared on every request, so a message shows only for the postback
        // that set it.
        lblerrr.Text = "";
        lblerrr0.Text = "";

        if (!IsPostBack)
        {
            string SECURITY_SHA = string.Empty;
            // Exactly two query keys are expected: @ for the record id and @@ for its hash.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 2) Response.Redirect("timeout.aspx?@=6");

            // A missing key yields null, so ToString throws, and a non-numeric id makes Convert
            // throw; both cases end in the catch.
            try
            {
                rid = Convert.ToInt32(Request.QueryString["@"].ToString());
                SECURITY_SHA = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            // The hash covers the id, the session id and a fixed suffix, so a link only matches
            // for the session that produced it, and a changed id fails the comparison.
            if (fscls.ixfx.Str2SHA(rid.ToString() + uinf.sesID + "+i?H1*0x") != SECURITY_SHA)
                Response.Redirect("timeout.aspx?@=5");

            // A new record needs insert permission; the test button and item panel stay hidden
            // because items need a saved layout id.
            if (rid == -1)
            {
                if(!pp2u.idIns) Response.Redirect("timeout.aspx?@=4");

                btnBarTest.Visible = false;
                pnl1.Visible = false;
                lttmp1.Visible = true;

                using (nsAlnovia.gdba q = new nsAlnovia.gdba())
                {
                    nsAlnovia.NewSqlParam[] prms = 
                        {
                            new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), 
                            new nsAlnovia.NewSqlParam("@kalemIdmi", SqlDbType.Bit, false)
                        };

                    // Index 1 is chosen only when more than one item exists, which skips the first
                    // entry (the call is given the text 'Şube seçiniz' for it).
                    q.FillObj(ref drpSubeId, "sUsers2Dep4", "Şube seçiniz", false, prms);
                    if (drpSubeId.Items.Count > 1) drpSubeId.SelectedIndex = 1;
                }
            }
            else
            {
                // An existing record needs edit permission, and its branch list is locked so the
                // branch cannot change after creation.
                if (!pp2u.idEdt) Response.Redirect("timeout.aspx?@=4");

                btnBarTest.Visible = true;
                lttmp1.Visible = false;
                pnl1.Visible = true;
                drpSubeId.Enabled = false;
                prepareTestBar();

                // Sized to the 22 columns requested from sBarcodeCnf3; the length check below
                // catches a failed or short read.
                object[] objValues = new object[22];
                using (nsAlnovia.gdba q1 = new nsAlnovia.gdba())
                {
                    nsAlnovia.NewSqlParam[] prms = 
                        {
                            new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), 
                            new nsAlnovia.NewSqlParam("@kalemIdmi", SqlDbType.Bit, false)
                        };

                    q1.FillObj(ref drpSubeId, "sUsers2Dep4", "Şube seçiniz", false, prms);
                    if (drpSubeId.Items.Count > 1) drpSubeId.SelectedIndex = 1;

                    // Loads the text items that belong to this layout into the grid.
                    q1.FillObj(ref gw1, "sBarcodeCnfTanim2", "", false, new nsAlnovia.NewSqlParam("@cnfID", SqlDbType.Int, rid));

                    q1.NewParam("@rid", rid);
                    // The order of this column list fixes the objValues indexes used below, e.g.
                    // index 20 is subeID and 21 is isQRCode; change both together when adding a
                    // column.
                    q1.GetValues("sBarcodeCnf3"
                             , "recordTitle, pageSizeX, pageSizeY, pageSatir, pageSutun, pageLeftMargin, pageRightMargin, pageTopMargin, pageBottomMargin"
                            + ", isEtiketSizeAuto, etiketSizeX, etiketSizeY, etiketlerArasiBoslukX, etiketlerArasiBoslukY, barcodePositionX, barcodePositionY, barcodeSizeX, barcodeSizeY, barcodeShowText, isDefault, subeID, isQRCode"
                             , ref objValues);


                    if (objValues != null && objValues.Length == (short)22)
                    {
                        txtrecordTitle.Text = objValues[0].ToString();
                        txtpageSizeX.Text = objValues[1].ToString();
                        txtpageSizeY.Text = objValues[2].ToString();
                        txtpageSatir.Text = objValues[3].ToString();
                        txtpageSutun.Text = objValues[4].ToString();
                        txtpageLeftMargin.Text = objValues[5].ToString();
                        txtpageRightMargin.Text = objValues[6].ToString();
                        txtpageTopMargin.Text = objValues[7].ToString();
                        txtpageBottomMargin.Text = objValues[8].ToString();
                        chkisEtiketSizeAuto.Checked = Convert.ToBoolean(objValues[9]);
                        txtetiketSizeX.Text = objValues[10].ToString();
                        txtetiketSizeY.Text = objValues[11].ToString();
                        txtetiketlerArasiBoslukX.Text = objValues[12].ToString();
                        txtetiketlerArasiBoslukY.Text = objValues[13].ToString();
                        txtbarcodePositionX.Text = objValues[14].ToString();
                        txtbarcodePositionY.Text = objValues[15].ToString();
                        txtbarcodeSizeX.Text = objValues[16].ToString();
                        txtbarcodeSizeY.Text = objValues[17].ToString();
                        chkbarcodeShowText.Checked = Convert.ToBoolean(objValues[18]);
                        chkisDefault.Checked = Convert.ToBoolean(objValues[19]);
                        // The stored value has to be one of the items filled above; a DropDownList
                        // rejects a value it does not contain.
                        drpSubeId.SelectedValue = objValues[20].ToString();
                        chkisQRCode.Checked = Convert.ToBoolean(objValues[21]);
                    }
                }

                // This check sits outside the using block, so the connection is released before
                // the redirect when the record could not be read.
                if (objValues == null || objValues.Length != (short)22)
                {
                    Response.Redirect("timeout.aspx?@=8");
                    return;
                }
                objValues = null;
            }
        }
    }

    /// <summary>
    /// Builds the client script for the test print button: fixed sample data is Base64-encoded and
    /// hashed together with the id and the session. It is called whenever rid becomes a valid id.
    /// </summary>
    private void prepareTestBar()
    {
        // Sample data: five values before the first '|', then groups of empty ';'-separated
        // fields.
        string ldata = "P010312000001;P010312000002;P010312000003;P010312000004;P010312000005|;;;;|;;;;|;;;;|;;;;|;;;;";

        string ddata = fscls.ixfx.StrToBase64String(ldata);
        // The hash uses its own suffix, different from the one checked in Page_Load, and is formed
        // over the id, the encoded data and the session id.
        btnBarTest.OnClientClick = string.Format(
                                    _prx
                                    , rid.ToString()
                                    , ddata
                                    , fscls.ixfx.Str2SHA(rid.ToString() + ddata + uinf.sesID + "-R?_1*@0x")
                                    , "1"
                                );
    }

    /// <summary>
    /// Validates every numeric layout field, treating an empty box as 0, then saves. All checks run
    /// before anything is reported, so one message covers any number of bad fields.
    /// </summary>
    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        bool isinputError = false;
        int subeid = -1;

        // The title is the only required text; every numeric box may be left blank.
        if (txtrecordTitle.Text.Trim() == "") isinputError = true;

        // This pattern repeats for each field: a non-empty value must parse as Int32 ('12' passes,
        // while '1.5' or '99999999999' fails). An empty one is written back as '0', so the Convert
        // calls in the save cannot fail.
        if (txtpageSizeX.Text != "")
        {
            try { Convert.ToInt32(txtpageSizeX.Text); }
            catch { isinputError = true; }
        }
        else txtpageSizeX.Text = "0";

        if (txtpageSizeY.Text != "")
        {
            try { Convert.ToInt32(txtpageSizeY.Text); }
            catch { isinputError = true; }
        }
        else txtpageSizeY.Text = "0";

        if (txtpageSatir.Text != "")
        {
            try { Convert.ToInt32(txtpageSatir.Text); }
            catch { isinputError = true; }
        }
        else txtpageSatir.Text = "0";

        if (txtpageSutun.Text != "")
        {
            try { Convert.ToInt32(txtpageSutun.Text); }
            catch { isinputError = true; }
        }
        else txtpageSutun.Text = "0";

        if (txtpageLeftMargin.Text != "")
        {
            try { Convert.ToInt32(txtpageLeftMargin.Text); }
            catch { isinputError = true; }
        }
        else txtpageLeftMargin.Text = "0";

        if (txtpageRightMargin.Text != "")
        {
            try { Convert.ToInt32(txtpageRightMargin.Text); }
            catch { isinputError = true; }
        }
        else txtpageRightMargin.Text = "0";

        if (txtpageTopMargin.Text != "")
        {
            try { Convert.ToInt32(txtpageTopMargin.Text); }
            catch { isinputError = true; }
        }
        else txtpageTopMargin.Text = "0";

        if (txtpageBottomMargin.Text != "")
        {
            try { Convert.ToInt32(txtpageBottomMargin.Text); }
            catch { isinputError = true; }
        }
        else txtpageBottomMargin.Text = "0";

        if (txtetiketSizeX.Text != "")
        {
            try { Convert.ToInt32(txtetiketSizeX.Text); }
            catch { isinputError = true; }
        }
        else txtetiketSizeX.Text = "0";

        if (txtetiketSizeY.Text != "")
        {
            try { Convert.ToInt32(txtetiketSizeY.Text); }
            catch { isinputError = true; }
        }
        else txtetiketSizeY.Text = "0";

        if (txtetiketlerArasiBoslukX.Text != "")
        {
            try { Convert.ToInt32(txtetiketlerArasiBoslukX.Text); }
            catch { isinputError = true; }
        }
        else txtetiketlerArasiBoslukX.Text = "0";

        if (txtetiketlerArasiBoslukY.Text != "")
        {
            try { Convert.ToInt32(txtetiketlerArasiBoslukY.Text); }
            catch { isinputError = true; }
        }
        else txtetiketlerArasiBoslukY.Text = "0";

        if (txtbarcodePositionX.Text != "")
        {
            try { Convert.ToInt32(txtbarcodePositionX.Text); }
            catch { isinputError = true; }
        }
        else txtbarcodePositionX.Text = "0";

        if (txtbarcodePositionY.Text != "")
        {
            try { Convert.ToInt32(txtbarcodePositionY.Text); }
            catch { isinputError = true; }
        }
        else txtbarcodePositionY.Text = "0";

        if (txtbarcodeSizeX.Text != "")
        {
            try { Convert.ToInt32(txtbarcodeSizeX.Text); }
            catch { isinputError = true; }
        }
        else txtbarcodeSizeX.Text = "0";

        if (txtbarcodeSizeY.Text != "")
        {
            try { Convert.ToInt32(txtbarcodeSizeY.Text); }
            catch { isinputError = true; }
        }
        else txtbarcodeSizeY.Text = "0";

        // A selected value that does not parse as an integer counts as an input error.
        try { subeid = Convert.ToInt32(drpSubeId.SelectedValue); }
        catch { subeid = -1; isinputError = true; }

        if (isinputError)
        {
            // formstatus is set to 1 on every path that shows an error message.
            formstatus.Value = "1";
            lblerrr.Text = "Tüm alanları doldurunuz";
            return;
        }

        using (nsAlnovia.gdba q = new nsAlnovia.gdba())
        {
            q.NewParam("@rid", rid); /* if rid==-1 insert else update */
            q.NewParam("@usrid", uinf.UserID);
            q.NewParam("@subeID", subeid);
            q.NewParam("@recordTitle", txtrecordTitle.Text);
            q.NewParam("@pageSizeX", Convert.ToInt32(txtpageSizeX.Text));
            q.NewParam("@pageSizeY", Convert.ToInt32(txtpageSizeY.Text));
            q.NewParam("@pageSatir", Convert.ToInt32(txtpageSatir.Text));
            q.NewParam("@pageSutun", Convert.ToInt32(txtpageSutun.Text));
            q.NewParam("@pageLeftMargin", Convert.ToInt32(txtpageLeftMargin.Text));
            q.NewParam("@pageRightMargin", Convert.ToInt32(txtpageRightMargin.Text));
            q.NewParam("@pageTopMargin", Convert.ToInt32(txtpageTopMargin.Text));
            q.NewParam("@pageBottomMargin", Convert.ToInt32(txtpageBottomMargin.Text));
            q.NewParam("@isEtiketSizeAuto", chkisEtiketSizeAuto.Checked);
            q.NewParam("@etiketSizeX", Convert.ToInt32(txtetiketSizeX.Text));
            q.NewParam("@etiketSizeY", Convert.ToInt32(txtetiketSizeY.Text));
            q.NewParam("@etiketlerArasiBoslukX", Convert.ToInt32(txtetiketlerArasiBoslukX.Text));
            q.NewParam("@etiketlerArasiBoslukY", Convert.ToInt32(txtetiketlerArasiBoslukY.Text));
            q.NewParam("@barcodePositionX", Convert.ToInt32(txtbarcodePositionX.Text));
            q.NewParam("@barcodePositionY", Convert.ToInt32(txtbarcodePositionY.Text));
            q.NewParam("@barcodeSizeX", Convert.ToInt32(txtbarcodeSizeX.Text));
            q.NewParam("@barcodeSizeY", Convert.ToInt32(txtbarcodeSizeY.Text));
            q.NewParam("@barcodeShowText", chkbarcodeShowText.Checked);
            q.NewParam("@isDefault", chkisDefault.Checked);
            q.NewParam("@isQRCode", chkisQRCode.Checked);

            // The integer result is read as -1 for failure and -2 for an existing record; any
            // other value is taken as the saved record id.
            nsAlnovia.ExType excd = q.ExcQuery("iBarcodeCnf3", nsAlnovia.SQLReturnType.Integer, (short)1);
            if (!excd.NoError || excd.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt başarısız !";
            }
            else if (excd.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt tanımlı !";
            }
            else
            {
                /* all ok */
                btnBarTest.Visible = true;
                // Storing the returned id moves later postbacks into edit mode, so a second save
                // passes this id instead of -1, and the item grid and test button use it.
                rid = excd.ReturnVal;
                lttmp1.Visible = false;
                pnl1.Visible = true;
                prepareTestBar();
            }
        }
    }
    #endregion

    #region << Grid area >>
    /// <summary>
    /// Loads the selected text item into the item editor and switches the buttons from insert to
    /// save/cancel; the grid's SelectedValue is the item id.
    /// </summary>
    protected void gw1_SelectedIndexChanged(object sender, EventArgs e)
    {
        int recId = -1;

        lblerrr0.Text = "";
        btnInsert.Visible = false;
        btnCancel.Visible = true;
        btnSave.Visible = true;
        recId = Convert.ToInt32(gw1.SelectedValue.ToString());

        using (nsAlnovia.gdba q = new nsAlnovia.gdba())
        {
            nsAlnovia.ExType excd = new nsAlnovia.ExType();
            object[] objValues = new object[9];
            q.NewParam("@rid", recId);
            // The objValues indexes follow this column list, so recordTitle is at 8 and the three
            // style flags are at 3 to 5.
            q.GetValues("sBarcodeCnfTanim3", "textValue, fontName, fontSize, bold, undeline, italic, positionX, positionY, recordTitle", ref objValues);

            if (objValues == null || objValues.Length != (short)9)
            {
                lblerrr0.Text = "İşlem gerçekleştirilemedi!";
            }
            else
            {
                txtrecordTitle2.Text = objValues[8].ToString();
                txttextValue.Text = objValues[0].ToString();
                txtfontName.Text = objValues[1].ToString();
                txtfontSize.Text = objValues[2].ToString();
                txtpositionX.Text = objValues[6].ToString();
                txtpositionY.Text = objValues[7].ToString();
                chkbold.Checked = Convert.ToBoolean(objValues[3]);
                chkundeline.Checked = Convert.ToBoolean(objValues[4]);
                chkitalic.Checked = Convert.ToBoolean(objValues[5]);
            }
        }
    }

    /// <summary>
    /// Deletes a text item on the 'dlt' command. Any other command, or a missing delete permission,
    /// shows the permission message instead.
    /// </summary>
    protected void gw1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object o1 = e.CommandArgument;
        if (o1 == null) return;

        if (e.CommandName == "dlt" && pp2u.idDel)
        {
            using (nsAlnovia.gdba q = new nsAlnovia.gdba())
            {
                nsAlnovia.ExType excd = new nsAlnovia.ExType();
                q.NewParam("@rid", Convert.ToInt32(o1));
                // The current layout id is passed along with the item id.
                q.NewParam("@cnfID", rid);

                // A return of 0 is reported as not found, and -1 or an error as failure; any other
                // value reloads the grid and puts the buttons back into insert mode.
                excd = q.ExcQuery("dBarcodeCnfTanim2", nsAlnovia.SQLReturnType.Integer, (short)1);
                if (!excd.NoError || excd.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem gerçekleştirilemedi!";
                }
                else if (excd.ReturnVal == 0)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı !";
                }
                else
                {
                    q.FillObj(ref gw1, "sBarcodeCnfTanim2", "", false, new nsAlnovia.NewSqlParam("@cnfID", SqlDbType.Int, rid));
                    btnSave.Visible = false;
                    btnCancel.Visible = false;
                    btnInsert.Visible = true;
                }
            }
        }
        else
        {
            formstatus.Value = "1";
            lblerrr.Text = "Yetkiniz yetersiz !";
        }
    }

    /// <summary>
    /// Clears the selection and the item text boxes and returns the buttons to insert mode; the
    /// three check boxes keep their state.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        gw1.SelectedIndex = -1;
        btnInsert.Visible = true;
        btnSave.Visible = false;
        btnCancel.Visible = false;

        txttextValue.Text = "";
        txtfontName.Text = "";
        txtfontSize.Text = "";
        txtpositionX.Text = "";
        txtpositionY.Text = "";
        txtrecordTitle2.Text = "";
    }

    /// <summary>
    /// Shared handler for insert and save: the sender's ID decides whether recID stays -1 (insert)
    /// or takes the selected grid item's id (update).
    /// </summary>
    protected void btnInsert_Click(object sender, EventArgs e)
    {
        bool isinputError = false;
        int recID = -1;

        lblerrr0.Text = "";

        /* check */
        if (rid == -1) isinputError = true;

        // The text and font name are required; a blank font size defaults to 8, and blank
        // positions default to 0.
        if (txttextValue.Text.Trim() == "") isinputError = true;
        if (txtfontName.Text.Trim() == "") isinputError = true;

        if (txtfontSize.Text != "")
        {
            try { Convert.ToInt32(txtfontSize.Text); }
            catch { isinputError = true; }
        }
        else txtfontSize.Text = "8";

        if (txtpositionX.Text != "")
        {
            try { Convert.ToInt32(txtpositionX.Text); }
            catch { isinputError = true; }
        }
        else txtpositionX.Text = "0";

        if (txtpositionY.Text != "")
        {
            try { Convert.ToInt32(txtpositionY.Text); }
            catch { isinputError = true; }
        }
        else txtpositionY.Text = "0";

        if (txtrecordTitle2.Text.Trim() == "") isinputError = true;

        if (isinputError)
        {
            lblerrr0.Text = "Tüm alanları doldurunuz";
            return;
        }

        // Sizes below 5 are raised to 5, so '3' or '-2' is saved as 5.
        if (Convert.ToInt32(txtfontSize.Text) < 5)
        {
            txtfontSize.Text = "5";
        }

        // Only btnSave leads to an update, and it needs a selected row whose value parses as an
        // int.
        if ((sender as LinkButton).ID == "btnSave")
        {
            if (gw1.SelectedIndex == -1 || gw1.SelectedValue==null)
            {
                lblerrr0.Text = "Kayıt seçimi yapınız";
                return;
            }
            if (!int.TryParse(gw1.SelectedValue.ToString(), out recID))
            {
                lblerrr0.Text = "Tip dönüşüm hatası.";
                return;
            }
        }

        using (nsAlnovia.gdba q = new nsAlnovia.gdba())
        {
            q.NewParam("@rid", recID); /* if rid==-1 insert else update */
            q.NewParam("@cnfID", Convert.ToInt32(rid));
            q.NewParam("@textValue", txttextValue.Text);
            q.NewParam("@fontName", txtfontName.Text);
            q.NewParam("@fontSize", Convert.ToInt32(txtfontSize.Text));
            q.NewParam("@bold", chkbold.Checked);
            q.NewParam("@undeline", chkundeline.Checked);
            q.NewParam("@italic", chkitalic.Checked);
            q.NewParam("@positionX", Convert.ToInt32(txtpositionX.Text));
            q.NewParam("@positionY", Convert.ToInt32(txtpositionY.Text));
            q.NewParam("@recordTitle", txtrecordTitle2.Text);

            // Called with SQLReturnType.Zero, unlike the layout save, but ReturnVal is checked
            // against -1 and -2 in the same way.
            nsAlnovia.ExType excd = q.ExcQuery("iBarcodeCnfTanim2", nsAlnovia.SQLReturnType.Zero, (short)1);
            if (!excd.NoError || excd.ReturnVal == -1)
            {
                lblerrr0.Text = "Kayıt başarısız !";
            }
            else if (excd.ReturnVal == -2)
            {
                lblerrr0.Text = "Kayıt tanımlı !";
            }
            else
            {
                // The selection is reset before rebinding so no row stays selected, then the
                // editor is cleared for the next item.
                gw1.SelectedIndex = -1;
                q.FillObj(ref gw1, "sBarcodeCnfTanim2", "", false, new nsAlnovia.NewSqlParam("@cnfID", SqlDbType.Int, rid));
                btnSave.Visible = false;
                btnCancel.Visible = false;
                btnInsert.Visible = true;

                txttextValue.Text = "";
                txtfontName.Text = "";
                txtfontSize.Text = "";
                txtpositionX.Text = "";
                txtpositionY.Text = "";
                txtrecordTitle2.Text = "";
            }
        }
    }
    #endregion


}
