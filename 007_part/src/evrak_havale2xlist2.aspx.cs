/*
 * Shows a grid of rows for one record id passed in the query string. On first load it checks the
 * user, reads "@" as the id, and compares "@@" with the value Str2SHA returns for the id, the
 * user's session id and a fixed suffix. Only then does it fill gw1 from "sgeHavale3". The id is
 * kept in view state so it survives postbacks.
 */
using nsAlnovia;
using nsUser;
using System;
using System.Data;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class evrak_havale2xlist2 : Page, IRequiresSessionState
{
  private UserInf uinf;
  protected HiddenField formstatus;
  protected Literal lblerrr;
  protected Button btnClose;
  protected GridView gw1;
  protected HtmlForm form1;

  /// <summary>
  /// Returns -1 until an id has been stored, which happens only on the first, non-postback load.
  /// </summary>
  private int mrid
  {
    get
    {
      if (this.ViewState["mrid"] == null)
        return -1;
      return Convert.ToInt32(this.ViewState["mrid"]);
    }
    set
    {
      this.ViewState["mrid"] = (object) value;
    }
  }

  protected void Page_Load(object sender, EventArgs e)
  {
    this.uinf = GetUserInf.GetUsrInf();
    if (this.uinf == null)
      this.Response.Redirect("ivldusr.aspx");
    if (this.uinf.UserType == 6)
      this.Response.Redirect("timeout2.aspx?@=4");
    if (this.IsPostBack)
      return;
    string[] strArray = this.Request.QueryString.AllKeys;
    // Exactly two query keys, "@" and "@@", are expected; any other count redirects.
    if (strArray == null || strArray.Length != 2)
      this.Response.Redirect("timeout.aspx?@=6");
    try
    {
      // A missing or non-numeric "@" throws, and the catch redirects instead.
      this.mrid = Convert.ToInt32(this.Request.QueryString["@"].ToString());
    }
    catch
    {
      this.Response.Redirect("timeout.aspx?@=7");
    }
    string str = this.Request.QueryString["@@"].ToString();
    if (str == "")
      this.Response.Redirect("timeout.aspx?@=6");
    // The token binds the id to this user's session, so a changed id or another session's token
    // gives a mismatch and a redirect.
    if (fscls.ixfx.Str2SHA(this.mrid.ToString() + this.uinf.sesID + "h_8*G") != str)
      this.Response.Redirect("timeout.aspx?@=5");
    using (gdba gdba = new gdba())
    {
      NewSqlParam[] NSP = new NewSqlParam[1];
      NSP[0] = new NewSqlParam("@gehid1", SqlDbType.Int, (object) this.mrid);
      gdba.FillObj < System.Web.UI.WebControls.GridView > (ref this.gw1, "sgeHavale3", "", false, NSP);
    }
  }

  protected new DefaultProfile Profile
  {
    get
    {
      return (DefaultProfile) this.Context.Profile;
    }
  }

  protected System.Web.HttpApplication ApplicationInstance
  {
    get
    {
      return this.Context.ApplicationInstance;
    }
  }
}
