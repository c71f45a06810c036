/*
 * Adds or renames a user type. Page_Load checks the user and the edit and insert rights read for
 * KullaniciTipleri.aspx. With exactly two query keys it checks the hash in @@, then loads the
 * record whose id is in @; otherwise it starts a new entry with mrid set to -1. btnkaydet sends
 * mrid and the text to uUserTypes2 and turns the return value into a message or a new mrid, so
 * later saves update that record.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsAlnovia;

public partial class KullaniciTipleriYeni : System.Web.UI.Page
{
    /// <summary>
    /// Holds the id of the record being edited, kept in ViewState across postbacks. A value of -1
    /// means a new record.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) { return -1; }
            else { return Convert.ToInt32(ViewState["mrid"]); }
        }
        set { ViewState["mrid"] = value; }
    }
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        // Rights are read for the list page, so this page shares them. A user with neither edit
        // nor insert rights is redirected away.
        pp2u = new nsUser.PgScrt().getPagePermissions("KullaniciTipleri.aspx", uinf.UserID, uinf.usrGropPermsId);
        lblerrr.Text = "&nbsp;";
        if (!pp2u.idEdt && !pp2u.idIns)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        if (!IsPostBack)
        {
            this.btnyeni.Visible = pp2u.idIns;

            #region
            // HasKeys together with Count == 2 requires exactly two keys, whose values are then
            // read as @ and @@.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string kyt = string.Empty;

                try
                {
                    mrid = Convert.ToInt32(Request.QueryString["@"]);
                    kyt = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // The hash must equal the one built from the id, the session id, this page's
                // suffix and ixfx.lnk, or the request is rejected.
                if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + ":+@r_M*x" + fscls.ixfx.lnk) != kyt)
                {
                    Response.Redirect("timeout.aspx?@=5"); return;
                }

                using (nsAlnovia.gdba g = new nsAlnovia.gdba())
                {
                    g.NewParam("@id", mrid);
                    // GetValues is expected to fill o with exactly one TValue. Anything else
                    // redirects with code 8.
                    object[] o = new object[1];
                    g.GetValues("sUserTypes4", "TValue", ref o, SQLObjectType.PlainSQL);
                    if (o == null || o.Length != 1)
                    {
                        Response.Redirect("timeout.aspx?@=8");
                    }
                    else
                    {
                        this.TextBox1.Text = o[0].ToString();
                    }
                }
                // An existing record can be saved only with edit rights, and a new one only with
                // insert rights.
                this.btnkaydet.Visible = pp2u.idEdt;
            }
            else
            {
                mrid = -1;
                this.TextBox1.Text = "";
                this.btnkaydet.Visible = pp2u.idIns;
            }
            #endregion
            this.TextBox1.Focus();
        }
    }
    /// <summary>
    /// Returns to insert mode: resetting mrid to -1 makes the next save create a record.
    /// </summary>
    protected void btnyeni_Click(object sender, EventArgs e)
    {
        this.TextBox1.Text = "";
        this.TextBox1.Focus();
        mrid = -1;
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        this.TextBox1.Text = this.TextBox1.Text.Trim();
        if (this.TextBox1.Text == "")
        {
            lblerrr.Text = "Açıklama giriniz";
            return;
        }
        using (nsAlnovia.gdba git = new nsAlnovia.gdba())
        {
            #region
            git.NewParam("@id", mrid);
            git.NewParam("@rcval", this.TextBox1.Text);
            ExType ert = git.ExcQuery("uUserTypes2", nsAlnovia.SQLReturnType.ReturnVal);
            // A call error or -1 means failure, -2 means the record was not found and -3 means the
            // value is already defined. Any other value is the record id, which is stored in mrid
            // so a second click updates the record instead of inserting another. An empty
            // formstatus marks success.
            if (!ert.NoError || ert.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız";
            }
            else if (ert.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt bulunamadı!";
            }
            else if (ert.ReturnVal == -3)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt tanımlı!";
            }
            else
            {
                formstatus.Value = "";
                mrid = ert.ReturnVal;
            }
            #endregion
        }
    }
}
