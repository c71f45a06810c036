/*
 * Edits a document form template: its title, explanation, topic, document-number flag, page
 * margins, orientation and footer settings live in a database record, and its body and footer HTML
 * live in two files named after that record's id in the folder given by the "Forms" config value.
 * Page_Load checks the user and page rights, then either loads an existing record, whose id
 * arrives signed in the query string, or only lists the user's branches for a new form. The
 * ViewState-backed rcid carries the record id across postbacks, and -1 makes the next save an
 * insert. btnKaydet_Click validates, writes the record, then the files and branch links. The other
 * buttons reset rcid or swap between the editor and preview panels.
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
using System.Web.Profile;
using System.IO;
using nsTmpTbl;
using nsStcCls;
using nsUser;
using fscls;
using nsAlnovia;

public partial class gie_formlar_yeni : System.Web.UI.Page
{
    #region Degiskenler ve Ozellikler
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    UserInf uinf;
    PagePermission2User pp2u;

    #endregion

    /// <summary>
    /// Id of the form being edited, kept in ViewState so it survives postbacks; -1, also returned
    /// when nothing is stored, means no record exists yet and the next save inserts one.
    /// </summary>
    int rcid
    {
        get
        {
            if (ViewState["rcid"] == null) return -1;
            else
                return Convert.ToInt32(ViewState["rcid"]);
        }
        set { ViewState["rcid"] = value; }
    }

    #region Sayfa yukleme
    protected void Page_Load(object sender, EventArgs e)
    {
        
        // Response.Redirect ends the response, so neither a missing user nor a refused permission
        // reaches the code below.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        // Permissions are looked up under the name "gie_formlar.aspx", not this page's own name.
        pp2u = new PgScrt().getPagePermissions("gie_formlar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            CheckBoxList1.Items.Clear();
            txtFormTitle.Focus();

            // Edit mode needs exactly two query keys: "@" carrying the numeric form id and "@@"
            // carrying its hash; any other query shape falls to the new-form branch.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string ffxd = string.Empty;
                try
                {
                    rcid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    ffxd = Request.QueryString["@@"].ToString();
                }
                catch { Response.Redirect("timeout.aspx?@=7"); }
                // The hash covers the id, the current session id and a fixed suffix, so a link
                // made for one session or altered by hand is sent to timeout.aspx.
                if (ixfx.Str2SHA(rcid.ToString() + uinf.sesID + "-*@G_f?*+") != ffxd) Response.Redirect("timeout.aspx?@=5");

                gdba dbx = new gdba();
                try
                {
                    dbx.NewParam("@FormId", rcid, string.Empty);
                    object[] obj = new object[12];
                    // The twelve columns come back in this order, and the obj indices below depend
                    // on it.
                    dbx.GetValues("sDocumentForms2", "FormTitle, FormExplain, TopicID, TopicText, DocumentNoDisable, top_margin, left_margin, right_margin, bottom_margin, page_orientation, showPageFooter, footer_height", ref obj, SQLObjectType.Table);
                    if (obj == null || obj.Length != 12) Response.Redirect("timeout.aspx?@=8");

                    txtFormTitle.Text = obj[0].ToString();
                    txtFormExplain.Text = obj[1].ToString();
                    idkonusu.Value = obj[2].ToString();
                    txtkonusu.Value = obj[3].ToString();
                    if (Convert.ToBoolean(obj[4]))
                        CheckBox1.Checked = true;
                    else
                        CheckBox1.Checked = false;

                    txt_top_margin.Text = obj[5].ToString();
                    txt_left_margin.Text = obj[6].ToString();
                    txt_right_margin.Text = obj[7].ToString();
                    txt_bottom_margin.Text = obj[8].ToString();
                    drp_page_orientation.SelectedValue = obj[9].ToString();
                    // Indices 10 and 11 are assigned out of order: obj[11] is footer_height and
                    // obj[10] is showPageFooter.
                    txt_footer_height.Text = obj[11].ToString();
                    chk_showPageFooter.Checked = Convert.ToBoolean(obj[10]);

                    DataTable dt = new DataTable();
                    NewSqlParam[] prm = new NewSqlParam[2] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false) };
                    // Lists the branches visible to the user; column 0 is the branch id, used as
                    // the item value, and column 1 is its display text.
                    dbx.FillObj(ref dt, "sUsers2Dep4", string.Empty, false, prm);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            dbx.ClearParams();
                            dbx.NewParam("@sbID", Convert.ToInt32(dr[0]), string.Empty);
                            dbx.NewParam("@FormId", rcid, string.Empty);
                            // cDocumentForms2Sube returns 1 when this branch is already linked to
                            // the form, which pre-checks its item; every branch is listed either
                            // way.
                            int rintq = dbx.ExcQuery("cDocumentForms2Sube", SQLReturnType.BitResult).ReturnVal;
                            if (rintq == 1)
                            {
                                CheckBoxList1.Items.Add(new System.Web.UI.WebControls.ListItem(dr[1].ToString(), dr[0].ToString()));
                                CheckBoxList1.Items[CheckBoxList1.Items.Count - 1].Selected = true;
                            }
                            else
                                CheckBoxList1.Items.Add(new System.Web.UI.WebControls.ListItem(dr[1].ToString(), dr[0].ToString()));
                        }
                    }
                    
                    // Body and footer files are named from the record id, e.g. id 42 gives "42.ix"
                    // and "42_footer.ix" in the configured folder.
                    string frms = StcCls.getWebConfigValue("Forms") + rcid.ToString() + ".ix";
                    string frmf = StcCls.getWebConfigValue("Forms") + rcid.ToString() + "_footer.ix";
                    try
                    {
                        string fff = File.ReadAllText(frms, System.Text.Encoding.GetEncoding(28599));
                        // Saving turns name attributes into id attributes, and this reverses it
                        // for the editor, e.g. stored ` id="x"` shows as ` name="x"`.
                        FCKeditor1.Text = fff.Replace(" id=\"", " name=\"");
                        // The footer file is optional, so a form saved without one still loads its
                        // body.
                        if (File.Exists(frmf))
                            FCKeditor2.Text = File.ReadAllText(frmf, System.Text.Encoding.GetEncoding(28599));
                    }
                    catch (Exception exx)
                    {
                        // A failed read leaves the database fields already filled in and only
                        // reports the error with formstatus "1".
                        DbaException.WriteExc("loadGieForm", -1, "Giden evrak form kaydı okunamadi!", exx.Message, ExRecordType.Record);
                        formstatus.Value = "1";
                        lblerrr.Text = "Form kaydı okunmadı !";
                    }
                }
                finally { if (dbx != null) dbx.Dispose(); }
            }
            else
            {
                // New form: every branch is listed unchecked and rcid stays -1.
                gdba dbx = new gdba();
                try
                {
                    DataTable dt = new DataTable();
                    NewSqlParam[] prm = new NewSqlParam[2] { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new NewSqlParam("@kalemIdmi", SqlDbType.Bit, false) };
                    dbx.FillObj(ref dt, "sUsers2Dep4", string.Empty, false, prm);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            CheckBoxList1.Items.Add(new System.Web.UI.WebControls.ListItem(dr[1].ToString(), dr[0].ToString()));
                        }
                    }
                }
                finally { if (dbx != null) dbx.Dispose(); }
            }
        }
    }
    #endregion

    #region Dugmeler
    /// <summary>
    /// Starts a new form. Only the explanation, body editor, topic and document-number flag are
    /// reset; title, footer editor, margins and branch choices keep their current values.
    /// </summary>
    protected void btnYeni_Click(object sender, EventArgs e)
    {
        rcid = -1;
        txtFormExplain.Text = "";
        txtFormTitle.Focus();
        FCKeditor1.Text = "";
        CheckBox1.Checked = true;
        txtkonusu.Value = "";
        idkonusu.Value = "";
        txtFormTitle.Focus();
    }

    /// <summary>
    /// Saves the form. It normalises the numeric fields, validates, and then inserts or updates
    /// depending on rcid. Body and footer files are written only after the database step succeeds.
    /// </summary>
    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        string err = ""; bool isexst = false;
        txtFormTitle.Text = txtFormTitle.Text.Trim();
        // Any margin that is not an integer is replaced with 20, and the footer height with 40, so
        // the Convert.ToInt32 calls below get parseable text.
        if (!nsStcCls.StcCls.checkInt(txt_bottom_margin.Text)) txt_bottom_margin.Text = "20";
        if (!nsStcCls.StcCls.checkInt(txt_left_margin.Text)) txt_left_margin.Text = "20";
        if (!nsStcCls.StcCls.checkInt(txt_right_margin.Text)) txt_right_margin.Text = "20";
        if (!nsStcCls.StcCls.checkInt(txt_top_margin.Text)) txt_top_margin.Text = "20";
        if (!nsStcCls.StcCls.checkInt(txt_footer_height.Text)) txt_footer_height.Text = "40";

        if (txtFormTitle.Text == "") err += "Form adı giriniz.<br>";
        if (idkonusu.Value == "" || idkonusu.Value == "-1") err += "Form Konu Grubu belirtiniz.<br>";
        
        // At least one branch is required only when creating a form; on update, clearing every box
        // is allowed and unlinks them all.
        if (rcid == -1)
        {
            for (int a = 0; a < CheckBoxList1.Items.Count; a++)
            {
                if (CheckBoxList1.Items[a].Selected)
                {
                    isexst = true;
                    break;
                }
            }
            if (!isexst) err += "Bağlantı için enaz bir şube seçiniz.<br>";
        }

        // Validation messages are joined with <br> and shown together with formstatus "2", and
        // nothing is saved.
        if (err != "")
        {
            formstatus.Value = "2";
            lblerrr.Text = err;
            return;
        }

        if (rcid == -1)
        {
            using (gdba dbx = new gdba())
            {
                dbx.NewParam("@urid", uinf.UserID, "");
                dbx.NewParam("@FormTitle", txtFormTitle.Text, "");
                dbx.NewParam("@FormExplain", txtFormExplain.Text, "");
                dbx.NewParam("@TopicID", Convert.ToInt32(idkonusu.Value), "");
                dbx.NewParam("@TopicText", txtkonusu.Value, "");
                dbx.NewParam("@DocumentNoDisable", CheckBox1.Checked, "");
                dbx.NewParam("@top_margin", Convert.ToInt32(txt_top_margin.Text), "");
                dbx.NewParam("@left_margin", Convert.ToInt32(txt_left_margin.Text), "");
                dbx.NewParam("@right_margin", Convert.ToInt32(txt_right_margin.Text), "");
                dbx.NewParam("@bottom_margin", Convert.ToInt32(txt_bottom_margin.Text), "");
                dbx.NewParam("@page_orientation", Convert.ToInt32(drp_page_orientation.SelectedValue), "");
                dbx.NewParam("@showPageFooter", chk_showPageFooter.Checked, "");
                dbx.NewParam("@footer_height", Convert.ToInt32(txt_footer_height.Text), "");
                // With BitResult, ReturnVal carries the new form id, and -1 or an error flag means
                // the insert failed.
                ExType ext = dbx.ExcQuery("iDocumentForms", nsAlnovia.SQLReturnType.BitResult);

                if (!ext.NoError || ext.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                }
                else
                {
                    rcid = ext.ReturnVal;
                    string frms = StcCls.getWebConfigValue("Forms") + ext.ReturnVal.ToString() + ".ix";
                    string frmf = StcCls.getWebConfigValue("Forms") + ext.ReturnVal.ToString() + "_footer.ix";
                    string frm = "";
                    
                    // IndexOf below 1 covers both a missing marker (-1) and one at position 0. In
                    // that case the body is wrapped in a PrivateForm01 div and ` name="` becomes `
                    // id="`, e.g. `<input name="a">` becomes `<div id="PrivateForm01"><input
                    // id="a"></div>`; otherwise every `name="` is replaced, including ones with no
                    // leading space.
                    if(FCKeditor1.Text.IndexOf("name=\"PrivateForm01\"")<1)
                        frm="<div id=\"PrivateForm01\">" + FCKeditor1.Text.Replace(" name=\"", " id=\"") + "</div>";
                    else
                        frm = FCKeditor1.Text.Replace("name=\"", "id=\"");

                    try
                    {
                        File.WriteAllText(frms, frm, System.Text.Encoding.GetEncoding(28599));
                        File.WriteAllText(frmf, FCKeditor2.Text, System.Text.Encoding.GetEncoding(28599));
                    }
                    catch (Exception exx)
                    {
                        DbaException.WriteExc("saveGieForm", -1, "Giden evrak form dosya kaydı yapılamadı!", exx.Message, ExRecordType.Record);
                        formstatus.Value = "1";
                        lblerrr.Text = "Form dosya kaydı yapılamadı!";
                        // If either file cannot be written, the new record is deleted again
                        // through dForms and rcid goes back to -1. This prevents a database row
                        // without its file, skips the branch links below, and makes the next save
                        // insert again.
                        dbx.ClearParams();
                        dbx.NewParam("@FormId", rcid, string.Empty);
                        dbx.NewParam("@urid", uinf.UserID, string.Empty);
                        dbx.NewParam("@userIP", Request.UserHostAddress, string.Empty);
                        dbx.ExcQuery("dForms", SQLReturnType.RowsAffected);
                        rcid = -1;
                    }
                    
                    // Branch links are inserted only for checked items, and only after both files
                    // were written.
                    if (rcid != -1)
                    {
                        for (int a = 0; a < CheckBoxList1.Items.Count; a++)
                        {
                            if (CheckBoxList1.Items[a].Selected)
                            {
                                dbx.ClearParams();
                                dbx.NewParam("@sbID", Convert.ToInt32(CheckBoxList1.Items[a].Value), string.Empty);
                                dbx.NewParam("@FormId", rcid, string.Empty);
                                dbx.ExcQuery("iDocumentForms2Sube", SQLReturnType.RowsAffected);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            gdba dbx = new gdba();
            try
            {
                dbx.NewParam("@urid", uinf.UserID, "");
                dbx.NewParam("@FormId", rcid, "");
                dbx.NewParam("@FormTitle", txtFormTitle.Text, "");
                dbx.NewParam("@FormExplain", txtFormExplain.Text, "");
                dbx.NewParam("@TopicID", Convert.ToInt32(idkonusu.Value), "");
                dbx.NewParam("@TopicText", txtkonusu.Value, "");
                dbx.NewParam("@DocumentNoDisable", CheckBox1.Checked, "");
                dbx.NewParam("@top_margin", Convert.ToInt32(txt_top_margin.Text), "");
                dbx.NewParam("@left_margin", Convert.ToInt32(txt_left_margin.Text), "");
                dbx.NewParam("@right_margin", Convert.ToInt32(txt_right_margin.Text), "");
                dbx.NewParam("@bottom_margin", Convert.ToInt32(txt_bottom_margin.Text), "");
                dbx.NewParam("@page_orientation", Convert.ToInt32(drp_page_orientation.SelectedValue), "");
                dbx.NewParam("@showPageFooter", chk_showPageFooter.Checked, "");
                dbx.NewParam("@footer_height", Convert.ToInt32(txt_footer_height.Text), "");
                // Update reports through RowsAffected; an error or -1 is treated as failure, and
                // then no branch links or files are touched.
                ExType ext = dbx.ExcQuery("uDocumentForms", nsAlnovia.SQLReturnType.RowsAffected);

                if (!ext.NoError || ext.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                }
                else
                {
                    // Every listed branch is sent with its checked state, so the procedure can
                    // both add and remove links in one pass.
                    for (int a = 0; a < CheckBoxList1.Items.Count; a++)
                    {
                        dbx.ClearParams();
                        dbx.NewParam("@sbID", Convert.ToInt32(CheckBoxList1.Items[a].Value), string.Empty);
                        dbx.NewParam("@FormId", rcid, string.Empty);
                        dbx.NewParam("@isChecked", CheckBoxList1.Items[a].Selected, string.Empty);
                        dbx.ExcQuery("uDocumentForms2Sube", SQLReturnType.RowsAffected);
                    }

                    string frms = StcCls.getWebConfigValue("Forms") + rcid.ToString() + ".ix";
                    string frmf = StcCls.getWebConfigValue("Forms") + rcid.ToString() + "_footer.ix";
                    string frm = "";

                    if (FCKeditor1.Text.IndexOf("name=\"PrivateForm01\"") < 1)
                        frm = "<div id=\"PrivateForm01\">" + FCKeditor1.Text.Replace(" name=\"", " id=\"") + "</div>";
                    else
                        frm = FCKeditor1.Text.Replace("name=\"", "id=\"");

                    try
                    {
                        File.WriteAllText(frms, frm, System.Text.Encoding.GetEncoding(28599));
                        File.WriteAllText(frmf, FCKeditor2.Text, System.Text.Encoding.GetEncoding(28599));
                    }
                    catch (Exception exx)
                    {
                        DbaException.WriteExc("saveGieForm", -1, "Giden evrak form dosya kaydı yapılamadı!", exx.Message, ExRecordType.Record);
                        formstatus.Value = "1";
                        lblerrr.Text = "Giden evrak form dosya kaydı yapılamadı!";
                    }
                }
            }
            finally { if (dbx != null) dbx.Dispose(); }
        }
    }

    /// <summary>
    /// Copies the current form: clearing rcid makes the next save insert a new record with the same
    /// title, body and settings, with only the explanation emptied.
    /// </summary>
    protected void btnKopyala_Click(object sender, EventArgs e)
    {
        rcid = -1;
        txtFormExplain.Text = "";
        txtFormTitle.Focus();
    }

    protected void btnFormOnizle_Click(object sender, EventArgs e)
    {
        // Preview shows the editor HTML as it stands, with name attributes, not the id-converted
        // text that saving writes.
        Literal1.Text = FCKeditor1.Text;
        pnlForm.Visible = true;
        pnlMaster.Visible = false;
    }

    /// <summary>
    /// Clears the preview literal and brings the editor panel back.
    /// </summary>
    protected void btnGeriyeDon_Click(object sender, EventArgs e)
    {
        Literal1.Text = "&nbsp;";
        pnlForm.Visible = false;
        pnlMaster.Visible = true;
    }
    #endregion
}
