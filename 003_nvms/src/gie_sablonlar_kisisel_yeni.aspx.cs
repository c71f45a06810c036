/*
 * Creates or edits a user's personal document template. Its title and style id are kept in the
 * database, while the editor body is a separate .ix file named after the record id under the
 * usrTemplates setting. rcid drives both paths: -1 means a new template, and any other value is
 * the record being edited. A first load with exactly two query values checks the id against a
 * session-bound hash, then loads the title, style and file text. The save button then inserts or
 * updates the record and writes the file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Text;

using nsUser;
using fscls;
using nsAlnovia;
using nsStcCls;

public partial class gie_sablonlar_kisisel_yeni : System.Web.UI.Page
{
    UserInf uinf;
    
    /// <summary>
    /// Id of the template being edited, kept in ViewState across postbacks; -1 when unset or after
    /// New, which makes the next save insert instead of update.
    /// </summary>
    int rcid
    {
        get { return (ViewState["rcid"] == null ? -1 : Convert.ToInt32(ViewState["rcid"])); }
        set { ViewState["rcid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        if (!IsPostBack)
        {
            using (gdba dba = new gdba())
            {
                dba.FillObj<DropDownList>(ref drpEStil, "sEvrakSablonlari3", "Şablon Uygulama", false,
                   new NewSqlParam("@sb_id", SqlDbType.Int, uinf.sb_ID));
            }
            // With no items, a single "-1" item is added so that SelectedValue still converts to
            // an int on save; with two or more items, the second one is preselected.
            if (drpEStil.Items.Count == 0)
            { drpEStil.Items.Add(new ListItem("Seçim Yapınız", "-1")); }
            else if(drpEStil.Items.Count >= 2) { drpEStil.SelectedIndex = 1; }
            txtDosyaAdi.Focus();
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string idf = string.Empty;
                try
                {
                    // A missing or non-numeric value throws here and redirects; Response.Redirect
                    // ends the response, so the code below never runs with unparsed values.
                    rcid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    idf = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // The hash covers the id, the session id and a fixed suffix, so an id edited in
                // the URL or a link from another session redirects away.
                if (ixfx.Str2SHA(rcid.ToString() + uinf.sesID + "*@u_T?x+") != idf)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                using (gdba dba = new gdba())
                {
                    dba.NewParam("@urid", uinf.UserID);
                    dba.NewParam("@templateId", rcid);

                    object[] cyrk = new object[2];
                    dba.GetValues("sUserDocumentTemplates2", "rectitle, styleId", ref cyrk, SQLObjectType.ROW);
                    // The row must come back with both columns, title and styleId, or the request
                    // is redirected.
                    if (cyrk == null || cyrk.Length != 2)
                    {
                        Response.Redirect("timeout.aspx?@=8");
                    }
                    else
                    {
                        txtDosyaAdi.Text = cyrk[0].ToString();
                        // The stored styleId is selected only if it is still in the drop-down list.
                        if (drpEStil.Items.FindByValue(cyrk[1].ToString()) != null) { drpEStil.SelectedValue = cyrk[1].ToString(); }
                        string iakf = nsStcCls.StcCls.getWebConfigValue("usrTemplates") + rcid.ToString() + ".ix";
                        try
                        {
                            // The file is read with code page 28599, the same encoding the save
                            // paths write with, so both sides must keep the same code page.
                            FCKeditor1.Text = File.ReadAllText(iakf, System.Text.Encoding.GetEncoding(28599));
                        }
                        catch (Exception xr2)
                        {
                            // A read failure is logged and shown, but the title and style already
                            // filled in stay on the form.
                            DbaException.WriteExc("load2usertemplate", -1, "Kullanici sablon kaydı okunamadi!", xr2.Message, ExRecordType.BLOCK);
                            formstatus.Value = "1";
                            lblerrr.Text = "Şablon kaydı okunmadı !";
                        }
                    }
                }
            }
        }
    }
    protected void btnYeni_Click(object sender, EventArgs e)
    {
        txtDosyaAdi.Text = "";
        FCKeditor1.Text = "";
        txtDosyaAdi.Focus();
        rcid = -1;
    }
    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        // The trimmed title is written back to the box so the saved and displayed names match; an
        // empty title sets formstatus to "2" rather than "1".
        txtDosyaAdi.Text = txtDosyaAdi.Text.Trim();
        if (txtDosyaAdi.Text == "")
        {
            formstatus.Value = "2";
            lblerrr.Text = "Şablon adı giriniz!";
            return;
        }

        if (rcid == -1)
        {
            using (gdba dba = new gdba())
            {
                dba.NewParam("@urid", uinf.UserID);
                dba.NewParam("@rectitle", txtDosyaAdi.Text);
                dba.NewParam("@sablonID", Convert.ToInt32(drpEStil.SelectedValue));
                // iUserDocumentTemplates returns the new record id; -1 means failure and -2 a
                // title that is already in use.
                ExType xty = dba.ExcQuery("iUserDocumentTemplates", SQLReturnType.RETURN, 1);
                if (!xty.NoError || xty.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                    return;
                }
                else if (xty.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Şablon adı tanımlı.";
                    return;
                }
                // rcid is set before the file is written, so later saves on this page update the
                // same record.
                rcid = xty.ReturnVal;
                string slr = nsStcCls.StcCls.getWebConfigValue("usrTemplates") + xty.ReturnVal.ToString() + ".ix";
                try
                {
                    System.IO.File.WriteAllText(slr, FCKeditor1.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (Exception xr2)
                {
                    DbaException.WriteExc("save2usertemplate", -1, "Dosya kaydı yapılamadı!", xr2.Message, ExRecordType.BLOCK);
                    formstatus.Value = "1";
                    lblerrr.Text = "Dosya kaydı yapılamadı !";
                    // The insert parameters are still on this gdba, so they are cleared before the
                    // record just created is deleted; rcid then returns to -1 and the next save
                    // inserts again.
                    dba.ClearParams();
                    dba.NewParam("@urid", uinf.UserID);
                    dba.NewParam("@recID", rcid);
                    dba.NewParam("@userIP", Request.UserHostAddress);
                    dba.ExcQuery("dUserDocumentTemplates", SQLReturnType.NoReturn);
                    rcid = -1;
                }
            }
        }
        else
        {
            using (gdba dba = new gdba())
            {
                dba.NewParam("@templateId", rcid);
                dba.NewParam("@urid", uinf.UserID);
                dba.NewParam("@rectitle", txtDosyaAdi.Text);
                dba.NewParam("@styleId", Convert.ToInt32(drpEStil.SelectedValue));
                // uUserDocumentTemplates also returns -3 for a record that is not found; -1 and -2
                // mean the same as for the insert.
                ExType xty = dba.ExcQuery("uUserDocumentTemplates", SQLReturnType.RETURN, 1);
                if (!xty.NoError || xty.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                    return;
                }
                else if (xty.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Şablon adı tanımlı.";
                    return;
                }
                else if (xty.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı.";
                    return;
                }
                // The record update has already run at this point; a failure to write the file is
                // logged and shown with no change to the database.
                string slr = nsStcCls.StcCls.getWebConfigValue("usrTemplates") + rcid.ToString() + ".ix";
                try
                {
                    File.WriteAllText(slr, FCKeditor1.Text, System.Text.Encoding.GetEncoding(28599));
                }
                catch (Exception xr2)
                {
                    DbaException.WriteExc("save2usertemplate", -1, "Dosya kaydı yapılamadı!", xr2.Message, ExRecordType.BLOCK);
                    formstatus.Value = "1";
                    lblerrr.Text = "Dosya kaydı yapılamadı !";
                }
            }
        }
    }
}
