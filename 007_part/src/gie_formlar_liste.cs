/*
 * Shows the forms available to the signed-in user as a two-column grid of clickable HTML blocks,
 * filtered by the title typed into txtValue. On the first request it reads a group id and a hash
 * from the query string. It redirects to a timeout page when that hash differs from one rebuilt
 * from the id, the session id and a fixed suffix. The group id is kept in ViewState, so a later
 * search postback still has it. Every rendered link carries the group id with a fresh hash over
 * the id, the row keys and the session id.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class gie_formlar_liste : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox txtValue;
    protected Button btnFind;
    protected Literal xForms;
    protected HtmlForm form1;
    private nsUser.UserInf uinf;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected new System.Web.HttpApplication ApplicationInstance
    {
        get
        { return this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Backed by ViewState so the value read on first load survives postbacks; reads 0 when never
    /// set.
    /// </summary>
    private int FileGrpID
    {
        get
        {
            if (ViewState["grpID"] == null)
                return 0;
            else
                return Convert.ToInt32(ViewState["grpID"]);
        }
        set
        {
            ViewState["grpID"] = value;
        }
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect with a single argument ends the request, so nothing below runs without
        // user info.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        if (!IsPostBack)
        {
            // With any other query-string shape no hash check runs and FileGrpID stays 0.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string k = "";
                try
                {
                    FileGrpID = Convert.ToInt32(Request.QueryString["@"]);
                    k = Request.QueryString["@@"].ToString();
                }
                catch (Exception)
                {
                    // A missing or non-numeric id lands here, leaving -1 and an empty expected
                    // hash for the comparison below.
                    FileGrpID = -1;
                    k = "";
                }

                if (fscls.ixfx.Str2SHA(FileGrpID.ToString() + this.uinf.sesID + "?0*WZ?+X0") != k)
                    Response.Redirect("timeout.aspx?@=5");
            }
            this.prepareList1();
            this.txtValue.Focus();
        }
    }

    private void prepareList1()
    {
        DataTable drows = new DataTable();
        txtValue.Text = txtValue.Text.Trim();
        using (nsAlnovia.gdba sq = new nsAlnovia.gdba())
        {
            sq.FillObj(ref drows, "sDocumentForms2Sube", "",
                false, new nsAlnovia.NewSqlParam("@usrId", System.Data.SqlDbType.Int, uinf.UserID),
                new nsAlnovia.NewSqlParam("@FormTitle", System.Data.SqlDbType.VarChar, txtValue.Text));
        }
        
        // An empty result replaces the whole list with a single message.
        if (drows == null || drows.Rows.Count == 0)
        {
            xForms.Text = "Form bulunamadı";
            return;
        }

        string xtem = "<table id=\"tbl1\" style=\"border-style: none; border-width: thin; border-color:gray; cursor:pointer; width:450px;\" border=\"0\" onclick=\"chooseForm('{0}');\" onmouseover=\"this.style.borderStyle='solid';\" onmouseout=\"this.style.borderStyle='none';\"><tr><td rowspan=\"3\" valign=\"top\" style=\"width:50px;\"><img src=\"images/form_4.png\" alt=\"Form\" /></td><td style=\"font-size:16pt;\">{1}</td></tr><tr><td style=\"font-style:italic;color:green;font-size:11pt;\">{2}</td></tr><tr><td style=\"font-style:italic;color:gray;\">{3}</td></tr></table>";
        StringBuilder sb = new StringBuilder();
        // Alternates between 1 and 2 to put two forms in each row; with three forms, the third
        // opens a row and leaves ctrl at 2, so the closing step adds an empty cell.
        short ctrl = 1;
        sb.Append("<table>");
        foreach (DataRow dr in drows.Rows)
        {
            // The link uses the row's first two columns as keys and fills the {0} slot of xtem
            // inside the chooseForm call, while columns 2 to 4 are HTML-encoded into the title,
            // green and gray lines.
            string curpx = "gidenevrak_yeni_form.aspx?p=1&@=" + dr[0].ToString() + "&@@=" + dr[1].ToString() + "&@@@=" + fscls.ixfx.Str2SHA(FileGrpID.ToString() + dr[0].ToString() + dr[1].ToString() + this.uinf.sesID + "gEx_f+*5") + "&@@@@=" + FileGrpID.ToString();
            if (ctrl == 1)
            {
                sb.Append("<tr><td>");
                sb.Append(string.Format(xtem, curpx, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[3].ToString()), HttpUtility.HtmlEncode(dr[4].ToString())));
                sb.Append("</td>");
                ctrl++;
            }
            else
            {
                sb.Append("<td>");
                sb.Append(string.Format(xtem, curpx, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[3].ToString()), HttpUtility.HtmlEncode(dr[4].ToString())));
                sb.Append("</td></tr>");
                ctrl = 1;
            }
        }
        if (ctrl == 2)
        {
            sb.Append("<td>&nbsp;</td></tr>");
        }
        sb.Append("</table>");
        xForms.Text = sb.ToString();
    }
    protected void btnFind_Click(object sender, EventArgs e)
    {
        this.prepareList1();
        this.txtValue.Focus();
    }

    
}
