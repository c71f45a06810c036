/*
 * Ends the user's session. If a user is found, it first runs "uKlasorler2" with the user's id. It
 * then clears the session user, abandons and empties the session, and redirects to elogin.aspx.
 */
using nsAlnovia;
using nsUser;
using System;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class logout : Page, IRequiresSessionState
{
  protected HtmlForm form1;

  protected void Page_Load(object sender, EventArgs e)
  {
    UserInf usrInf = GetUserInf.GetUsrInf();
    if (usrInf != null)
    {
      using (gdba gdba = new gdba())
      {
        gdba.NewParam("@urid", (object) usrInf.UserID, "");
        gdba.ExcQuery("uKlasorler2", SQLReturnType.nsBool, (short) 1);
      }
    }
    // Abandon ends the session only after the request, so clearing the entry and RemoveAll empty
    // it immediately for the rest of this request.
    this.Session["UserInf"] = (object) null;
    this.Session.Abandon();
    this.Session.RemoveAll();
    this.Response.Redirect("elogin.aspx");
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
