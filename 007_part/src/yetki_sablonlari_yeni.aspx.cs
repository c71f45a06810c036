/*
 * Creates or edits one permission template, keeping the record id in ViewState as mrid across
 * postbacks. On first load, a query string with exactly two keys selects edit mode. That mode
 * needs idEdt, parses @ and @@, checks the hash against the list page's link and loads name,
 * explanation and the on flag through sPermissionTemplates2. Any other query string selects new
 * mode, which needs idIns. Saving trims the inputs, requires a name, calls uPermissionTemplates
 * and maps its return codes to messages. On success it stores the returned value in mrid, so the
 * next save sends that id.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using iTextSharp.text;
using iTextSharp.text.pdf;
using evohtmltopdf;

public partial class yetki_sablonlari_yeni : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    private int mrid
    {
        get { if (ViewState["mrid"] == null) { return -1; } else { return Convert.ToInt32(ViewState["mrid"]); } }
        set { ViewState["mrid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        // Checked against the list page's name, so the same rights govern both pages.
        pp2u = new nsUser.PgScrt().getPagePermissions("yetki_sablonlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) { Response.Redirect("timeout.aspx?@=4"); }

        lblerrr.Text = "&nbsp;";

        if (!IsPostBack)
        {

            // One or three keys fall through to the new branch.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {//edit
                if (!pp2u.idEdt) { Response.Redirect("timeout.aspx?@=4"); }

                btnyeni.Visible = pp2u.idIns;

                string rqsha = String.Empty;
                try
                {
                    mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    rqsha = Request.QueryString["@@"].ToString();
                }
                catch { Response.Redirect("timeout.aspx?@=7"); }

                if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "SALT_TEMPLATE_EDIT") != rqsha) { Response.Redirect("timeout.aspx?@=5"); }

                using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
                {
                    dba_.NewParam("@rid", mrid);
                    object[] objs = new object[3];
                    dba_.GetValues("sPermissionTemplates2", "PermsName, PermsExplain, PermsOn", ref objs, nsAlnovia.SQLObjectType.SP);
                    // Redirects when the stored procedure does not yield all three values.
                    if (objs == null || objs.Length != 3) { Response.Redirect("timeout.aspx?@=8"); }

                    TextBox1.Text = objs[0].ToString();
                    TextBox2.Text = objs[1].ToString();
                    CheckBox1.Checked = System.Convert.ToBoolean(objs[2]);
                    
                }
            }
            else
            {
                //new
                if (!pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); }

                mrid = -1;

                
                TextBox1.Text = "";
                TextBox2.Text = "";
            }

            TextBox1.Focus();
        }
    }

    protected void btnyeni_Click(object sender, EventArgs e)
    {
        TextBox1.Text = "";
        TextBox2.Text = "";
        

        TextBox1.Focus();
        mrid = -1;
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        TextBox1.Text = TextBox1.Text.Trim();
        TextBox2.Text = TextBox2.Text.Trim();

        // An all-space name becomes empty after the trim above and is stopped before any database
        // call.
        if (TextBox1.Text == "") { formstatus.Value = "1"; lblerrr.Text = "Şablon adı giriniz"; return; }
       
        using (nsAlnovia.gdba dba_ = new nsAlnovia.gdba())
        {
            dba_.NewParam("@rid", mrid);
            dba_.NewParam("@usrid", uinf.UserID);
            dba_.NewParam("@PermsName", TextBox1.Text);
            dba_.NewParam("@PermsExplain", TextBox2.Text);

            dba_.NewParam("@PermsOn", CheckBox1.Checked);
            dba_.NewParam("@userIP", Request.UserHostAddress);


            nsAlnovia.ExType e_ = dba_.ExcQuery("uPermissionTemplates", nsAlnovia.SQLReturnType.ReturnValue, 1);
            if (!e_.NoError || e_.ReturnVal == -1)
            {
                formstatus.Value = "1"; lblerrr.Text = "İşlem başarısız";
            }
            else
            {
                // -2 and -3 get their own messages; any other value is taken as the record id.
                if (e_.ReturnVal == -2) { formstatus.Value = "1"; lblerrr.Text = "Kayıt bulunamadı!"; }
                else if (e_.ReturnVal == -3) { formstatus.Value = "1"; lblerrr.Text = "Yetki şablonu tanımlı!"; }
                else
                {
                            formstatus.Value = "";
                            // If the procedure returns 12, mrid becomes 12 and a second click on
                            // Save sends @rid = 12 instead of -1.
                            mrid = e_.ReturnVal;
                }
               
            }
        }
       

    }
   

   
    
}
