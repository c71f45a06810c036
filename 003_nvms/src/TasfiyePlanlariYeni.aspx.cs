/*
 * Lets a user create or edit one record made of a unit and a description, using the permissions of
 * "TasfiyePlanlari.aspx". On first load, Page_Load picks the mode. A query string with "@" and
 * "@@" opens an existing record once its token is verified; anything else starts a new record. The
 * record id is kept in ViewState through mrid, so Page_Load, btnyeni_Click and btnkaydet_Click
 * share one value across postbacks. Saving sends that id to "iTasfiyePlanlari" and keeps the id
 * the call returns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class TasfiyePlanlariYeni : System.Web.UI.Page
{
    #region references
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    #endregion
    #region properies

    int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["mrid"]);
            }
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect ends the request here, so the code below never dereferences a null
        // uinf.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = new nsUser.PgScrt().getPagePermissions("TasfiyePlanlari.aspx", uinf.UserID, uinf.usrGropPermsId);
        lblerrr.Text = "&nbsp;";

        // The user needs edit or insert rights, or both, to stay on the page.
        if (!pp2u.idEdt && !pp2u.idIns){ Response.Redirect("timeout.aspx?@=4"); }

        if (!Page.IsPostBack)
        {
        
            btnyeni.Visible = pp2u.idIns;

            // Edit mode needs exactly two keys. If "@" is missing, Convert.ToInt32 of null gives
            // 0, then reading "@@" throws, and the catch redirects with code 7.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string s = string.Empty;
                try
                {
                    mrid = Convert.ToInt32(Request.QueryString["@"]);
                    s = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }

                // The "@@" value must equal the Str2SHA result of the id, the session id and a
                // fixed string, which ties the link to the session that built it; a mismatch
                // redirects with code 5.
                if (fscls.ixfx.Str2SHA(mrid + uinf.sesID + "!:+@r_M*x")
                    != s)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }

                using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
                {
                    gd.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi3", "Birim seçiniz", false,
                        new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                    gd.NewParam("@tasfiyeID", mrid);
                    object[] vals = new object[2];
                    gd.GetValues("sTasfiyePlanlari2", "tasfiyeAciklama, sbId",ref vals);

                    if (vals == null || vals.Length != 2)
                    {
                        Response.Redirect("timeout.aspx?@=8");
                    }
                    else
                    {
                        // The unit comes from the stored record and the list is disabled, so in
                        // edit mode only the description can change.
                        drpBirim.SelectedValue = vals[1].ToString();
                        drpBirim.Enabled = false;
                        TextBox1.Text = vals[0].ToString();
                    }



                }
                btnkaydet.Visible = pp2u.idEdt;
            }
            else
            {
                using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
                {
                    gd.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi3", "Birim seçiniz", false,
                        new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                    // The user's own unit is preselected only when the list holds more than the
                    // placeholder entry.
                    if (drpBirim.Items.Count > 1)
                    {
                        drpBirim.SelectedValue = uinf.sb_ID.ToString();
                    }
                }
                mrid = -1;
                TextBox1.Text = "";
                btnkaydet.Visible = pp2u.idIns;
            }
            TextBox1.Focus();
        }
    }
    protected void btnyeni_Click(object sender, EventArgs e)
    {

        TextBox1.Text = "";
        TextBox1.Focus();
        mrid = -1;
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        TextBox1.Text = TextBox1.Text.Trim();
        
        if (TextBox1.Text == "")
        {
            lblerrr.Text = "Açıklama giriniz";
            return;
        }
        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {
            gd.NewParam("@id", mrid);
            gd.NewParam("@sbId", Convert.ToInt32(drpBirim.SelectedValue));
            gd.NewParam("@rcval", TextBox1.Text);
            gd.NewParam("@usrid", uinf.UserID);
            gd.NewParam("@userIP", Request.UserHostAddress);

            // A return of -1 or any error means failure, -2 means not found and -3 means already
            // defined; any other value is taken as the record id. formstatus is set to "1" only
            // for these errors; on success lblerrr keeps the blank that Page_Load set.
            nsAlnovia.ExType ext = gd.ExcQuery("iTasfiyePlanlari", nsAlnovia.SQLReturnType.int32);

            if (!ext.NoError || ext.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız";
            }
            else
            {
                if (ext.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt bulunamadı!";
                }
                else if (ext.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Kayıt tanımlı!";
                }
                else
                {
                    // Because the returned id is stored, a second save on the same page sends that
                    // id instead of -1.
                    mrid = ext.ReturnVal;
                }
            }
        }

    }
}
