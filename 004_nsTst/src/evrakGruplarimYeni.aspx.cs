/*
 * Shows a form for creating or renaming one of the user's document groups, and keeps the edited
 * record id in ViewState between postbacks. A link with exactly two query values ("@" record id,
 * "@@" hash) opens an existing group, but only if the hash matches the one computed for the
 * current session; the group name is then read from a stored procedure. Saving sends the id (-1
 * for a new group) and the trimmed name to an update procedure. Its return value is either a
 * negative error code or the id of the saved record, which becomes the new mrid.
 */
using nsAlnovia;
using nsUser;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using fscls;

public partial class evrakGruplarimYeni : System.Web.UI.Page
{
    protected HiddenField formstatus;
    protected Literal lblerrr;
    protected Button btnyeni;
    protected Button btnkaydet;
    protected TextBox TextBox1;
    protected HtmlForm form1;
    private UserInf uinf;
    /// <summary>
    /// Record id being edited; -1 (also the value when ViewState has none) means the next save
    /// creates a new group, and a successful save replaces it with the returned id so later saves
    /// update that same record.
    /// </summary>
    private int mrid
    {
        set { ViewState["mrid"] = value; }
        get {
            if (ViewState["mrid"] == null)
                return -1;
            else
                return Convert.ToInt32(ViewState["mrid"]);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Cleared on every request so a message from an earlier postback is not shown again.
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            // Only a link with exactly two query keys is treated as an edit request; any other
            // shape opens an empty form for a new group.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string str = String.Empty;
                try
                {
                    // A missing key makes ToString() throw on null and a non-numeric id throws in
                    // Convert; both land in the catch and redirect.
                    mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                    str = Request.QueryString["@@"].ToString();
                }
                catch
                {
                    Response.Redirect("timeout.aspx?@=7");
                }
                // The "@@" value must equal the hash of the id, the current session id and a fixed
                // suffix, so an edit link only works in the session that produced it.
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "@r_t*x") != str)
                    Response.Redirect("timeout.aspx?@=5");
                using (gdba dba = new gdba())
                {
                    dba.NewParam("@rid", mrid);
                    dba.NewParam("@usrid", uinf.UserID);
                    object[] rtrn = new object[1];
                    // Exactly one value, the group name, is expected; anything else redirects.
                    dba.GetValues("sTakipEttigimEvrGruplari2", "evrakgrubu", ref rtrn, SQLObjectType.ReturnExObj);
                    if (rtrn == null || rtrn.Length != 1)
                    { Response.Redirect("timeout.aspx?@=8"); }
                    else
                        TextBox1.Text = rtrn[0].ToString();
                }
            }
            else
            {
                mrid = -1;
                TextBox1.Text = "";
            }
            TextBox1.Focus();
        }
    }
    /// <summary>
    /// Resets to "new group" mode: with mrid back at -1 the next save inserts instead of updating.
    /// </summary>
    protected void btnyeni_Click(object sender, EventArgs e)
    {
        TextBox1.Text = "";
        TextBox1.Focus();
        mrid = -1;
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Trimmed first so a name made only of spaces is rejected as empty.
        TextBox1.Text = TextBox1.Text.Trim();
        if (TextBox1.Text == "")
        {
            lblerrr.Text = "Grup adı giriniz";
            return;
        }
        using (gdba dba = new gdba())
        {
            dba.NewParam("@rid", mrid);
            dba.NewParam("@usrid", uinf.UserID);
            dba.NewParam("@evrakgrubu", TextBox1.Text);
            // Return codes: -1 (or a database error) is a general failure, -2 means the record was
            // not found, -3 means the name already exists; any other value is taken as the saved
            // record's id.
            ExType et = dba.ExcQuery("uTakipEttigimEvrGruplari", SQLReturnType.ReturnVal);
            if (!et.NoError || et.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız";
            }
            else if (et.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Kayıt bulunamadı!";
            }
            else if (et.ReturnVal == -3)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Grup adı tanımlı!";
            }
            else
                mrid = et.ReturnVal;
        }
    }
}
