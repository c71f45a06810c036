/*
 * Lists the havale records of one document whose id comes in the query string, and lets a row be
 * cancelled. The first request checks the session, turns away user type 6, requires exactly two
 * query keys, parses the id and compares a SHA of id, session id and a fixed suffix with the "@@"
 * value. The id is kept in view state through mrid so postback handlers can reuse it. The dropdown
 * change, the refresh button and a successful delete all reload the grid through
 * drpBirim_SelectedIndexChanged.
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
using nsUser;
using nsTmpTbl;
using nsAlnovia;
using nsStcCls;
using nsEnm;
using fscls;
using System.Resources;

public class evrak_havale2xlist : System.Web.UI.Page
{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnYenile;
    protected Button btnClose;
    protected DropDownList drpBirim;
    protected GridView gw1;
    protected HtmlForm form1;

    UserInf uinf;

    /// <summary>
    /// Reads -1 until the first request stores the parsed id. After that it survives postbacks in
    /// view state.
    /// </summary>
    private int mrid
    {
        get { return ViewState["mrid"] == null ? -1 : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }
        if (uinf.UserType == 6)
        {
            Response.Redirect("timeout2.aspx?@=4"); // external user
        }
        if (!IsPostBack)
        {
            string[] l_qrr = Request.QueryString.AllKeys;
            // Only two keys are accepted, "@" for the id and "@@" for the hash. A request with
            // more or fewer keys is redirected before anything is parsed.
            if (l_qrr == null || l_qrr.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            string l_sha = Request.QueryString["@@"].ToString();
            if (l_sha == "") Response.Redirect("timeout.aspx?@=6");
            // The hash binds the link to the current session. Changing the id, or opening the link
            // in another session, produces a different SHA. For example, for id 42 the value
            // compared is Str2SHA("42" + sesID + suffix).
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "h+8?G") != l_sha)
            {
                Response.Redirect("timeout.aspx?@=5"); // unathorized user
            }
            using (gdba db = new gdba())
            {
                // User types below 5 get both entries with "1" preselected, so sgeHavale2,
                // filtered only by the document, loads first. Other users get only "-1" and
                // sgeHavale4, which also filters by their user id.
                if (uinf.UserType < 5)
                {
                    drpBirim.Items.Clear();
                    drpBirim.Items.Add(new ListItem("Kişisel Havale Detayları", "-1"));
                    drpBirim.Items.Add(new ListItem("Kurumsal Havale Detayları", "1"));
                    drpBirim.SelectedIndex = 1;
                }
                else
                {
                    drpBirim.Items.Clear();
                    drpBirim.Items.Add(new ListItem("Kişisel Havale Detayları", "-1"));
                    drpBirim.SelectedIndex = 0;
                }
                if (drpBirim.SelectedValue == "-1")
                {
                    db.FillObj(ref gw1, "sgeHavale4", "", false, new NewSqlParam[] { new NewSqlParam("@geEvrakID", SqlDbType.Int, mrid), new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID) });
                }
                else
                {
                    db.FillObj(ref gw1, "sgeHavale2", "", false, new NewSqlParam[] { new NewSqlParam("@geEvrakID", SqlDbType.Int, mrid) });
                }
            }
        }
    }
    protected void btnYenile_Click(object sender, EventArgs e)
    {
        // Nulls are passed because the handler reads only the dropdown and never its arguments.
        drpBirim_SelectedIndexChanged(null, null);
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // The value is parsed only to reject a non-numeric selection. The number itself is not
            // used afterwards.
            int birimid = Convert.ToInt32(drpBirim.SelectedValue);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir birim seçiniz!";
            return;
        }
        using (gdba db = new gdba())
        {
            if (drpBirim.SelectedValue == "-1")
            {
                db.FillObj(ref gw1, "sgeHavale4", "", false, new NewSqlParam[] { new NewSqlParam("@geEvrakID", SqlDbType.Int, mrid), new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID) });
            }
            else
            {
                db.FillObj(ref gw1, "sgeHavale2", "", false, new NewSqlParam[] { new NewSqlParam("@geEvrakID", SqlDbType.Int, mrid) });
            }
        }
    }
    protected void gw1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object args = e.CommandArgument;
        if (args != null)
        {
            if (e.CommandName == "dlt")
            {
                ExType excc = new ExType();
                using (gdba db = new gdba())
                {
                    db.NewParam("@gehid2", Convert.ToInt32(args));
                    db.NewParam("@usrId", uinf.UserID);
                    db.NewParam("@userIP", Request.UserHostAddress);
                    // The integer result chooses the outcome. A failed call or -1 shows the
                    // general failure text, and -2, -3 and -4 each show their own message. Any
                    // other value counts as success and reloads the grid.
                    excc = db.ExcQuery("dgeHavale", SQLReturnType.integer, 1);
                }
                if (!excc.NoError || excc.ReturnVal == -1)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "İşlem başarısız";
                    return;
                }
                if (excc.ReturnVal == -2)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Havale kaydı bulunamadı";
                    return;
                }
                if (excc.ReturnVal == -3)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Havale üst kaydı bulunamadı";
                    return;
                }
                if (excc.ReturnVal == -4)
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Şubeye gönderilen havale kaydı işlem görmüş. İptal edilemez !";
                    return;
                }
                drpBirim_SelectedIndexChanged(null, null);   // reload dbgrid
            }
        }
    }
}
