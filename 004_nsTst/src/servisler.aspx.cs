/*
 * Shows the status of ten background services and lets a user with edit rights send start, stop or
 * restart to one of them. Page_Load checks the session user and entry right, and hides the control
 * buttons when the user lacks the edit right. On first load it calls get_Status, which queries
 * every service through EServices1 and writes each status text to its label. btn3_Click maps the
 * radio choice and the service dropdown to command and service values. It sends the command only
 * when the typed credentials match web.config settings, then refreshes every label.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class servisler : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u1;


    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        // The entry right gates the page; the edit right read here is checked again in btn3_Click,
        // so a postback without it is refused.
        pp2u1 = new nsUser.PgScrt().getPagePermissions("servisler.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (pp2u1.idEnter == false)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        // Cleared on every request so an earlier error does not stay visible.
        lblerrr.Text = "";
        if (!IsPostBack)
        {
            // The buttons are hidden only on the first load; their visibility carries through
            // postbacks in ViewState.
            if (!pp2u1.idEdt)
            {
                ImageButton1.Visible = false;
                ImageButton2.Visible = false;
                ImageButton3.Visible = false;
                ImageButton4.Visible = false;
                ImageButton5.Visible = false;
                ImageButton6.Visible = false;
                ImageButton7.Visible = false;
                ImageButton8.Visible = false;
                ImageButton9.Visible = false;
                ImageButton10.Visible = false;
            }

            get_Status();
        }
    }

    /// <summary>
    /// Each status query builds EServices1 with empty credentials. Labels lbl1 to lbl10 follow the
    /// same service order as dropdown values 1 to 10 in btn3_Click.
    /// </summary>
    private void get_Status()
    {
        lbl1.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EASrv_dosyaAlma, EdysServices.CommandName.getStatus).getStatusText();
        lbl2.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EDSTBA_dosyaAlma, EdysServices.CommandName.getStatus).getStatusText();
        lbl3.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EDSTPROXY, EdysServices.CommandName.getStatus).getStatusText();
        lbl4.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EIB_GEKATB, EdysServices.CommandName.getStatus).getStatusText();
        lbl5.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EIB_GidatB, EdysServices.CommandName.getStatus).getStatusText();
        lbl6.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EIB_GKTA, EdysServices.CommandName.getStatus).getStatusText();
        lbl7.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.HUBSRV, EdysServices.CommandName.getStatus).getStatusText();
        lbl8.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.HUBSRV1, EdysServices.CommandName.getStatus).getStatusText();
        lbl9.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.RecMessages, EdysServices.CommandName.getStatus).getStatusText();
        lbl10.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.EASrv_SetCreds, EdysServices.CommandName.getStatus).getStatusText();
    }

    /// <summary>
    /// Re-reads all ten statuses without sending any command.
    /// </summary>
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        get_Status();
    }

    protected void btn3_Click(object sender, EventArgs e)
    {
        if (!pp2u1.idEdt)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Yetkiniz yetersiz.";
            return;
        }
        else
        {
            // Start and EDSTPROXY are the defaults, used when the radio list or the dropdown holds
            // a value not matched below.
            EdysServices.CommandName cName = EdysServices.CommandName.Start;
            EdysServices.ServiceName sName = EdysServices.ServiceName.EDSTPROXY;
            if (RadioButtonList1.SelectedValue == "1")
            {
                cName = EdysServices.CommandName.Restart;
            }
            else if (RadioButtonList1.SelectedValue == "2")
            {
                cName = EdysServices.CommandName.Stop;
            }
            else if (RadioButtonList1.SelectedValue == "3")
            {
                cName = EdysServices.CommandName.Start;
            }

            if (drpServices.SelectedValue == "1")
            {
                sName = EdysServices.ServiceName.EASrv_dosyaAlma;
            }
            else if (drpServices.SelectedValue == "2")
            {
                sName = EdysServices.ServiceName.EDSTBA_dosyaAlma;
            }
            else if (drpServices.SelectedValue == "3")
            {
                sName = EdysServices.ServiceName.EDSTPROXY;
            }
            else if (drpServices.SelectedValue == "4")
            {
                sName = EdysServices.ServiceName.EIB_GEKATB;
            }
            else if (drpServices.SelectedValue == "5")
            {
                sName = EdysServices.ServiceName.EIB_GidatB;
            }
            else if (drpServices.SelectedValue == "6")
            {
                sName = EdysServices.ServiceName.EIB_GKTA;
            }
            else if (drpServices.SelectedValue == "7")
            {
                sName = EdysServices.ServiceName.HUBSRV;
            }
            else if (drpServices.SelectedValue == "8")
            {
                sName = EdysServices.ServiceName.HUBSRV1;
            }
            else if (drpServices.SelectedValue == "9")
            {
                sName = EdysServices.ServiceName.RecMessages;
            }
            else if (drpServices.SelectedValue == "10")
            {
                sName = EdysServices.ServiceName.EASrv_SetCreds;
            }


            new EdysServices.xRecvPackage();
            // The command is sent only when the typed user name and password equal the SrvCntUsrnm
            // and SrvCntUsrpwd settings. On a mismatch nothing is sent and no message is shown;
            // only the status refresh runs.
            if (nsStcCls.StcCls.getWebConfigValue("SrvCntUsrnm") == txtUsername.Text && nsStcCls.StcCls.getWebConfigValue("SrvCntUsrpwd") == txtPwd.Text)
            {
                EdysServices.EServices1 EEx = new EdysServices.EServices1(txtUsername.Text, txtPwd.Text);
                EEx.setCommand(sName, cName);
                // Waits four seconds after sending, so get_Status below reads the services only
                // after the command has had that time.
                System.Threading.Thread.Sleep(4000);
               
            }
        }
        get_Status();
    }
}
