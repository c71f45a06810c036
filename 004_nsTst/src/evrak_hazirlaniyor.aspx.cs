/*
 * Lists documents for the signed-in user in grdListe from sOnayBekleyenler3, and reloads them when
 * the refresh button is pressed. A row's "detay" command becomes a redirect to one of two edit
 * pages, each carrying a session-bound hash.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using fscls;
using nsAlnovia;
using nsStcCls;
using System.Web.UI.HtmlControls;
using nsUser;
using nsConstans;
using nsTmpTbl;
using System.Web.UI.DataVisualization.Charting;

public partial class evrak_hazirlaniyor : System.Web.UI.Page
{

    /// <summary>
    /// Set in Page_Load, which runs before the click and row handlers that read it in the same
    /// request.
    /// </summary>
    UserInf uinf;
     

    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

  

        if (!IsPostBack)
        {
            using (gdba dbase = new gdba())
            {
                dbase.FillObj(ref grdListe, "sOnayBekleyenler3", "", false, new NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
            }
        }

    
    }
 
    
    protected void grdListe_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object argname = e.CommandArgument;
        if (argname != null)
        {
            // CommandArgument is expected as "gid,sbid"; any other shape is ignored.
            string[] arg = argname.ToString().Split(',');
            if (e.CommandName == "detay")
            {
                if (arg != null && arg.Length == 2)
                {
                    int gid = Convert.ToInt32(arg[0]);
                    int sbid = Convert.ToInt32( arg[1]);
                    // A positive sbid opens gidenevrak_duzelt. Zero or negative sends its absolute
                    // value, e.g. -3 becomes 3, to gidenevrak_yeni_form, hashed together with gid
                    // and the session id.
                    if (sbid>0)
                        Response.Redirect("gidenevrak_duzelt.aspx?@=" + gid.ToString() + "&@@=" + ixfx.Str2SHA(gid.ToString() + uinf.sesID + "g*I_1?"));
                    else
                        Response.Redirect("gidenevrak_yeni_form.aspx?p=2&@=" + gid.ToString() + "&@@=" + Math.Abs(sbid).ToString() + "&@@@=" + ixfx.Str2SHA(gid.ToString() + Math.Abs(sbid) + uinf.sesID + "dF*m_9+"));

                }
            }  


        }
    }
     
     
    protected void btnyenile_Click(object sender, EventArgs e)
    {        
         // Rebinds with the same query and user parameter as the first load.
         using (gdba dbase = new gdba())
         {

             dbase.FillObj(ref grdListe, "sOnayBekleyenler3", "", false, new NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID));
         }
    }

}
