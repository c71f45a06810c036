/*
 * Shows the status text of the TasfiyeServisi service and the list of jobs from
 * sTasfiyePlanlariProgram3, and lets the user download each job's report files. Page_Load checks
 * the user and the page permission, reads the report folder from configuration, and on first load
 * fills the status label and the grid; the refresh button and the list dropdown rebuild both. Row
 * binding reveals a download button for each report file found on disk, and RowCommand streams the
 * chosen file back.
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
using EdysServices;

public partial class servis_hareketleri_tasfiye : System.Web.UI.Page
{
    #region << private methodes >>
    /// <summary>
    /// Folder prefix from the RepDir config value, read on every request. File names are joined to
    /// it by plain concatenation, so any path separator has to be part of the config value.
    /// </summary>
    private string _repdir = "";

    nsUser.UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        pp2u = new nsUser.PgScrt().getPagePermissions("servis_hareketleri_tasfiye.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");
        lblerrr.Text = "";

        _repdir = nsStcCls.StcCls.getWebConfigValue("RepDir");

        if (!IsPostBack)
        {
            get_Status();
            FillDgGrid();
        }
    }

    private void get_Status()
    {
        EServices1 serv = new EServices1("", "");
        lblStatus.Text = serv.setCommand(ServiceName.TasfiyeServisi, CommandName.str_getStatusText).getStatusText();
    }

    private void FillDgGrid()
    {
        // Refreshes the status label along with the grid.
        get_Status();
        using (nsAlnovia.gdba q = new nsAlnovia.gdba())
        {
            q.FillObj(ref GridView1, "sTasfiyePlanlariProgram3");
        }
    }

    protected void drpListeTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        FillDgGrid();
    }

    protected void btnyenile_Click(object sender, EventArgs e)
    {
        FillDgGrid();
    }

    #region << Grid methodes >>
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        object o1 = e.CommandArgument;
        // log1 sends the job's report as stored; log2 sends the companion file whose name replaces
        // '.html' with '.del.txt'.
        if (e.CommandName == "log1" || e.CommandName == "log2")
        {
            if (o1 != null)
            {
                string reportPath = "";

                using (nsAlnovia.gdba q = new nsAlnovia.gdba())
                {
                    q.NewParam("@recid", Convert.ToInt32(o1));
                    // ReturnVal2 carries the report file name for the record; nothing is sent when
                    // it is null or the file is not on disk.
                    nsAlnovia.ExType excd = q.ExcQuery("sTasfiyePlanlariProgram4", nsAlnovia.SQLReturnType.ReturnVal2, (short)80);
                    if (excd.ReturnVal2 != null)
                    {
                        if (e.CommandName == "log1")
                            reportPath = (excd.ReturnVal2).ToString();
                        else
                            reportPath = (excd.ReturnVal2).ToString().Replace(".html", ".del.txt");

                        if (System.IO.File.Exists(_repdir + reportPath))
                        {
                            // The file is read with code page 28599 and written out as
                            // windows-1254.
                            string Ridx2 = System.IO.File.ReadAllText(_repdir + reportPath, System.Text.Encoding.GetEncoding(28599));
                            Response.Clear();
                            Response.AppendHeader("Content-Type", "html/text");
                            Response.ContentEncoding = System.Text.Encoding.GetEncoding("windows-1254");
                            Response.Charset = "windows-1254";
                            Response.Write(Ridx2);
                            Response.AppendHeader("Content-disposition", "attachment; filename=" + reportPath);
                            // End stops page processing, so only the file content reaches the
                            // client.
                            Response.End();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wires the users dialog link for each data row, signed with the record id and session, and
    /// shows each download button only when its file exists.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string ReportFile = DataBinder.Eval(e.Row.DataItem, "ReportFileName").ToString();
            string DelReportFile = ReportFile.Replace(".html", ".del.txt");

            int rid = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "recid"));
            // The hash ties the record id to the current session, in the same way as the links
            // this page's code checks.
            string uRL = "privateDialog('Tasfiye Onay Hareketleri',750,500,'TasfiyeIslemleriOnayKullanicilar.aspx?@="+ rid +"&@@="+ fscls.ixfx.Str2SHA(rid.ToString()+uinf.sesID+";Tx*P=w?1") +"',''); return false;";
            (e.Row.Cells[10].FindControl("btnUsers") as ImageButton).OnClientClick = uRL;

            if (ReportFile != "")
            {
                if (System.IO.File.Exists(_repdir + ReportFile))
                    (e.Row.Cells[11].FindControl("btnlog1") as System.Web.UI.WebControls.ImageButton).Visible = true;
                
                if (System.IO.File.Exists(_repdir + DelReportFile))
                    (e.Row.Cells[12].FindControl("btnlog2") as System.Web.UI.WebControls.ImageButton).Visible = true;
            }
        }
    }

    #endregion

}
