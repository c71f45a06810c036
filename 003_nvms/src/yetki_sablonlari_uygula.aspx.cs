/*
 * Applies one permission template, whose id comes from the query string, to a user group chosen
 * from a list. Page_Load checks rights for "yetki_sablonlari.aspx", verifies the "@" id against
 * the "@@" token and fills ListBox1 with groups. btnApply_Click splits the selected value back
 * into its two ids and sends them, with the template id held in mrid, to "uUserPermsFromTemplate".
 * formstatus and lblerrr carry the outcome to the page: "2" for errors and "1" for success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class yetki_sablonlari_uygula : System.Web.UI.Page
{
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Template id from query "@", kept in ViewState for btnApply_Click; -1 when unset.
    /// </summary>
    int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(ViewState["mrid"]);
            }
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }


        pp2u = new nsUser.PgScrt().getPagePermissions("yetki_sablonlari.aspx", uinf.UserID, uinf.usrGropPermsId);

        // The user needs both enter and edit rights.
        if (!pp2u.idEnter || !pp2u.idEdt)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!Page.IsPostBack)
        {
            string sbirim = "";
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 2)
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


            try
            {
                sbirim = Request.QueryString["@@"].ToString();

                // An empty token redirects with code 6. The catch below catches the redirect's
                // thread abort and redirects again with the same code.
                if (sbirim == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            // The token must match the Str2SHA result of the id, the session id and a fixed
            // string; otherwise the page redirects with code 5.
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "_@r_t?x;")
                != sbirim)
            {
                Response.Redirect("timeout.aspx?@=5");
            }
            DataTable dt = new DataTable();
            using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
            {
                gd.FillObj<DataTable>(ref dt, "sPermissionTemplates2UserGroups", "", false,
                    new nsAlnovia.NewSqlParam("@PermsId", SqlDbType.Int, mrid));

            }

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Only groups whose count in column 4 is above zero are listed. The text shows
                    // column 0, the count and column 1, and the value joins column 2 and column 3
                    // with ";".
                    if (Convert.ToInt32(dr[4]) > 0)
                    {
                        ListBox1.Items.Add(new ListItem(dr[0].ToString() + " << " + dr[4].ToString() +
                            " Kullanıcı >> " + dr[1].ToString(), dr[2].ToString() + ";" + dr[3].ToString()));
                    }
                }
                dt.Dispose();
            }
        }
    }

    /// <summary>
    /// Only checks that both parts of the selected value are integers and shows an error if not;
    /// nothing is stored. With no selection, SelectedValue is "", Split gives one part, and the
    /// method returns.
    /// </summary>
    protected void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        string s = ListBox1.SelectedValue;

        string[] values = s.Split(';');
        if (values == null || values.Length != 2) return;

        try
        {
            Convert.ToInt32(values[1]);
            Convert.ToInt32(values[0]);
        }
        catch
        {
            formstatus.Value = "2";
            lblerrr.Text = "Seçimlerinizi kontrol ediniz.";
        }
        return;
    }
    protected void btnApply_Click(object sender, EventArgs e)
    {
        int iSbId = -1;
        int iGroupId= -1;
        string s = ListBox1.SelectedValue;

        string[] values = s.Split(';');
        if (values == null || values.Length != 2) return;

        try
        {
            // The part after ";" is the unit id and the part before it is the group id, matching
            // the value built in Page_Load.
            iSbId = Convert.ToInt32(values[1]);
            iGroupId= Convert.ToInt32(values[0]);
        }
        catch
        {
            formstatus.Value = "2";
            lblerrr.Text = "Seçimlerinizi kontrol ediniz.";
            return;
        }
        nsAlnovia.ExType ext = new nsAlnovia.ExType();

        using (nsAlnovia.gdba gd = new nsAlnovia.gdba())
        {            
            gd.NewParam("@PermsId", mrid);
            gd.NewParam("@SbId",iSbId);
            gd.NewParam("@GroupId", iGroupId);
            gd.NewParam("@urid",uinf.UserID);
            // chk1 is sent as @multigrp.
            gd.NewParam("@multigrp", chk1.Checked);
            gd.NewParam("@userIP", Request.UserHostAddress);

            ext = gd.ExcQuery("uUserPermsFromTemplate", nsAlnovia.SQLReturnType.int32);
        }

        // A return of -1 or an error means failure, -2 means the template is missing or passive,
        // and -3 means the group record is missing or passive; any other value counts as done.
        if (!ext.NoError || ext.ReturnVal == -1)
        {
            formstatus.Value = "2";
            lblerrr.Text = "İşlem başarısız.";
            return;
        }
        if (ext.ReturnVal == -2)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Yetki şablonu bulunamadı veya kayıt durumu pasif.";
            return;
        }
        if (ext.ReturnVal == -3)
        {
            formstatus.Value = "2";
            lblerrr.Text = "Kullanıcı grup kaydı bulunamadı veya kayıt durumu pasif.";
            return;
        }
        formstatus.Value = "1";
        lblerrr.Text = "İşlem tamamlandı.";
    }

}
