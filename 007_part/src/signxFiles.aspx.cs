/*
 * Prepares digital signing for one or more documents whose ids arrive as a comma-separated query
 * value. After checking the session and the user's e-signature flag, the first request needs
 * exactly five query keys. It reads ids, type, page and hash, then verifies the hash against the
 * session. Each listed id is looked up with sGxEvrakSub, and a positive result is appended to the
 * list. The ids are then either queued through ies_xdocuments_tmp with autoTrigger set, or the
 * signing HTML from prepareJarHtml_Document is placed in literalSign. The refresh button rebuilds
 * that HTML from view state.
 */
using System;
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

public class signxFiles : System.Web.UI.Page
{
    protected HiddenField _xpage;
    protected HiddenField _xpop;
    protected HiddenField autoTrigger;
    protected Button btnRefreshx;
    protected Literal literalSign;
    protected HtmlForm form1;

    UserInf uinf;

    /// <summary>
    /// Comma-separated document ids, extended with sub-document ids during the first request. It is
    /// kept in view state so btnRefresh_Click can reuse it.
    /// </summary>
    private string ids
    {
        get { return ViewState["ids"] == null ? "" : ViewState["ids"].ToString(); }
        set { ViewState["ids"] = value; }
    }

    private short etype
    {
        get { return ViewState["etype"] == null ? (short)-1 : Convert.ToInt16(ViewState["etype"].ToString()); }
        set { ViewState["etype"] = value; }
    }

    private short xpage
    {
        get { return ViewState["xpage"] == null ? (short)-1 : Convert.ToInt16(ViewState["xpage"].ToString()); }
        set { ViewState["xpage"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx"); // invalid user access
        }
        if (!uinf.UsrESigOn)
        {
            Response.Redirect("timeout.aspx?@=4"); // digital signature is off
        }
        if (!IsPostBack)
        {
            if (Request.QueryString.HasKeys())
            {
                // Five keys are required, although only four are read below.
                if (Request.QueryString.Count == 5)
                {
                    string sha = "";
                    try
                    {
                        ids = Request.QueryString["@"].ToString();
                        etype = Convert.ToInt16(Request.QueryString["@@"]);
                        _xpop.Value = "0";
                        xpage = Convert.ToInt16(Request.QueryString["@@@"]);
                        sha = Request.QueryString["@@@@"].ToString();
                    }
                    catch
                    {
                        Response.Redirect("timeout.aspx?@=7"); // error in url
                    }
                    _xpage.Value = xpage.ToString();
                    if (ixfx.Str2SHA(xpage.ToString() + ids + etype.ToString() + uinf.sesID + ";G*8;sX@_1") != sha)
                    {
                        Response.Redirect("timeout.aspx?@=5"); // unathorized user
                    }
                    // The list is split before the loop, so ids appended inside it are not looked
                    // up again. Example: for "5,7", if 5 returns 9 and 7 returns 0, ids becomes
                    // "5,7,9".
                    string[] arrv = ids.Split(new char[] { ',' });

                    using (gdba db = new gdba())
                    {
                        ExType exc;
                        foreach (string s in arrv)
                        {
                            // Parameters are cleared on each pass so every call carries a single
                            // @GXEID. A non-numeric piece of the list throws at the conversion.
                            db.ClearParams();
                            db.NewParam("@GXEID", Convert.ToInt32(s));   // root evrak id items are merged with file/sub evrak
                            exc = db.ExcQuery("sGxEvrakSub", SQLReturnType.integer, 1);
                            if (exc.NoError && exc.ReturnVal > 0)
                            {
                                ids += "," + exc.ReturnVal.ToString();
                            }
                        }
                    }
                    // automatic signature

                    string pwss = uinf.digiPIN;
                    // If LSIG was never set, the null converts to DateTime.MinValue, so the PIN
                    // counts as expired and an empty one is used. Otherwise the stored PIN is
                    // reused and LSIG is renewed, which restarts the window.
                    if (pinExpired())
                    {
                        pwss = "";
                    }
                    else
                    {
                        Session["LSIG"] = DateTime.Now;
                    }
                    // The automatic path needs the config switch set to "1" and a non-empty PIN.
                    // It returns before any signing HTML is built.
                    if (StcCls.getWebConfigValue("AutoSingnatureOn") == "1" && pwss!="" )
                    {
                        using (gdba db = new gdba())
                        {
                            db.NewParam("@gxEvrakIds", ids);
                            db.NewParam("@urid", uinf.UserID);
                            db.NewParam("@uha", Request.UserHostAddress);
                            db.ExcQuery("ies_xdocuments_tmp", SQLReturnType.nothing, 1);
                        }
                        autoTrigger.Value = "1";
                        return;
                    }

                    // Manual path: the PIN passed here is empty whenever it has expired.
                    literalSign.Text = StcCls.prepareJarHtml_Document(Request.Url, uinf.UserID, etype, ids, pwss, Request.UserHostAddress);
                    btnRefreshx.Visible = true;
                }
            }
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Builds the signing page again; the stored PIN is passed only inside the reuse window.
        literalSign.Text = StcCls.prepareJarHtml_Document(Request.Url, uinf.UserID, etype, ids, pinExpired() ? "" : uinf.digiPIN, Request.UserHostAddress);
    }

    /// <summary>True when more than digiPwdTimeout minutes have passed since the last signature.</summary>
    private bool pinExpired()
    {
        return (DateTime.Now - Convert.ToDateTime(Session["LSIG"])).TotalMinutes > Convert.ToInt32(StcCls.getWebConfigValue("digiPwdTimeout"));
    }
}
