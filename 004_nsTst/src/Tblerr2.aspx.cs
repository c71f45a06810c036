/*
 * Lists the file names in the folder set by the ExcDir config value and shows the text of the file
 * the user picks. Page_Load checks the session user and enter permission, then fills eFileList on
 * first load only. eFileList_SelectedIndexChanged joins the folder path and the selected name and
 * reads the file with code page 28599.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Web.UI.HtmlControls;


using System.IO;
using System.Text;

using nsUser;
using nsStcCls;
using nsTmpTbl;
using nsAlnovia;

public partial class Tblerr2 : System.Web.UI.Page
{
    private PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        // Permissions are looked up for Tblerr.aspx, not for this page, so this page follows that
        // page's enter right.
        pp2u = new PgScrt().getPagePermissions("Tblerr.aspx", uinf.UserID, uinf.usrGropPermsId);

        if (!pp2u.idEnter)
            Response.Redirect("timeout.aspx?@=4");


        if (!IsPostBack)
        {
            string bulDir = StcCls.getWebConfigValue("ExcDir");


            foreach (string fld in Directory.GetFiles(bulDir))
            {
                FileInfo fi = new FileInfo(fld);

                eFileList.Items.Add(fi.Name);
            }
        }
    }
    protected void eFileList_SelectedIndexChanged(object sender, EventArgs e)
    {
        string bulDir = StcCls.getWebConfigValue("ExcDir");
        txtDetail.Text = File.ReadAllText(bulDir + eFileList.SelectedValue, Encoding.GetEncoding(28599));
    }
}
