/*
 * Edits which sube entries are linked to one user, whose ID is taken from the "@" query value and
 * checked against a hash in "@@". On first load ListBox1 is filled from sSube for the logged-in
 * user and ListBox2 from ssbsys for the target user. The two buttons add the selected ListBox1
 * items or remove the selected ListBox2 items, one stored-procedure call per item, and then reload
 * ListBox2. Choosing a ListBox1 item shows a looked-up value in lblinfo. The target ID is kept in
 * ViewState as mrid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.Sql;
using System.Data.SqlClient;

using fscls;
using nsTmpTbl;
using nsAlnovia;
using nsUser;

public partial class kullanici2Sube : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;
    /// <summary>
    /// ID of the user being edited. It reads as -1 until the first load stores the query value.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null) return -1;
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        PgScrt pUtl = new PgScrt();
        // Rights are checked under the kullanicilar.aspx page entry, and enter, detail and edit
        // rights are all required. Insert and delete rights control only whether the buttons are
        // shown.
        pp2u = pUtl.getPagePermissions("kullanicilar.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (pp2u.idEnter == false
            || pp2u.idDetail == false
            || pp2u.idEdt == false)
            Response.Redirect("timeout.aspx?@=4");

        if (!IsPostBack)
        {
            Button1.Visible = pp2u.idIns;
            Button2.Visible = pp2u.idDel;

            String SHA = String.Empty;
            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                SHA = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            // The "@@" value must equal the ixfx.Str2SHA hash of mrid, the session ID and a fixed
            // string; otherwise the request is redirected.
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "*[r#_t9?x.") != SHA)
                Response.Redirect("timeout.aspx?@=5");

            using (gdba tmp = new gdba())
            {
                tmp.FillObj(ref ListBox1, "sSube",
                    "", false,
                    new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                tmp.FillObj(ref ListBox2, "ssbsys",
                    "", false,
                    new NewSqlParam("@UsrID", SqlDbType.Int, mrid));

            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {

        if (ListBox1.Items.Count > 0)
        {
            // Each selected ListBox1 index becomes one isbsys call, which records the current user
            // and client IP with the link.
            int[] sel = ListBox1.GetSelectedIndices();
            if (sel != null && sel.Length > 0)
            {
                using (gdba tmp = new gdba())
                {
                    foreach (int row in sel)
                    {
                        tmp.ClearParams();
                        tmp.NewParam("@urid", mrid);
                        tmp.NewParam("@sbId", Convert.ToInt32(ListBox1.Items[row].Value));
                        tmp.NewParam("@urid2", uinf.UserID);
                        tmp.NewParam("@userIP", Request.UserHostAddress);
                        tmp.ExcQuery("isbsys");

                    }
                    // Only ListBox2 is reloaded after adding, so ListBox1 keeps its items and
                    // selection.
                    tmp.FillObj(ref ListBox2, "ssbsys",
                    "", false,
                    new NewSqlParam("@UsrID", SqlDbType.Int, mrid));
                }
            }
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        if (ListBox2.Items.Count > 0)
        {
            int[] sel = ListBox2.GetSelectedIndices();
            if (sel != null && sel.Length > 0)
            {
                using (gdba tmp = new gdba())
                {
                    // Each selected ListBox2 item is removed by its value through dsbsys, and the
                    // list is then reloaded so removed items disappear.
                    foreach (int row in sel)
                    {
                        tmp.ClearParams();
                        tmp.NewParam("@urid", mrid);
                        tmp.NewParam("@sbId", Convert.ToInt32(ListBox2.Items[row].Value));
                        tmp.NewParam("@urid2", uinf.UserID);
                        tmp.NewParam("@userIP", Request.UserHostAddress);
                        tmp.ExcQuery("dsbsys");

                    }
                    tmp.FillObj(ref ListBox2, "ssbsys",
                    "", false,
                    new NewSqlParam("@UsrID", SqlDbType.Int, mrid));
                }
            }
        }
    }
    protected void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ListBox1.SelectedIndex > -1)
        {
            using (gdba tmp = new gdba())
            {
                tmp.NewParam("@sbId", Convert.ToInt32(ListBox1.SelectedValue));
                // The lookup result comes back in ReturnVal2. An error, null or DBNull gives one
                // message, an empty string gives a second, and any other value is HTML-encoded and
                // shown.
                ExType res = tmp.ExcQuery("ssbsysUsrID", SQLReturnType.ScalarReader, 161);
                if (!res.NoError
                    || res.ReturnVal2 == DBNull.Value
                    || res.ReturnVal2 == null)
                    lblinfo.Text = "Veri okunamadı";
                else if (res.ReturnVal2.ToString() == "")
                    lblinfo.Text = "Aktif şubeye sistem kullanıcısı atanmamış";
                else
                    lblinfo.Text = "Aktif şubenin sistem kullanıcısı: " + HttpUtility.HtmlEncode(res.ReturnVal2.ToString());
            }
        }
    }
}
