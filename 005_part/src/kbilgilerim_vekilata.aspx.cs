/*
 * Lets the signed-in user name a proxy who acts for them. Page_Load enables the two
 * document-rights checkboxes from the user's insert rights on the incoming and outgoing document
 * pages, then runs the ipgx query and verifies the signed query string. After that it fills the
 * candidate list and shows the user's name, title and username, plus links to pending approvals.
 * The dropdown's extra "0" entry switches to a free-text user search, and btnguncelle_Click reads
 * that choice's id from a hidden field. A successful proxy update ends with a redirect to logout.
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
using nsTmpTbl;
using nsUser;
using nsAlnovia;
using fscls;


public partial class kbilgilerim_vekilata : System.Web.UI.Page
{
    UserInf uinf;

    /// <summary>
    /// Id from the query string, stored once it parses; it reads as -1 until then.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
            {
                return -1;
            }
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        // Everything below runs on the first request only; on postbacks the controls keep their
        // state through view state.
        if (!IsPostBack)
        {
            //----------
            string[] keys = Request.QueryString.AllKeys;

            PagePermission2User pp2u;
            pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
            // Each checkbox is enabled only if the user may insert on the matching document page,
            // so a proxy can receive only rights the user holds.
            pxusr_yge_evr.Enabled = pp2u.idIns;
            pp2u = new PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
            pxusr_ygi_ev.Enabled = pp2u.idIns;


            gdba edbs2 = new gdba();
            edbs2.NewParam("@DetailID", uinf.UserID, "");
            edbs2.NewParam("@usrID", uinf.UserID, "");
            edbs2.NewParam("@aciklama", "kbilgilerim_vekilata.aspx", "");
            edbs2.NewParam("@userIP", Request.UserHostAddress, "");
            edbs2.NewParam("@tbltp", 4, "");
            // This call runs before the query string is checked, so it also happens for requests
            // that are then redirected.
            edbs2.ExcQuery("ipgx", SQLReturnType.NonQuery, 1);

            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                return;
            }

            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
                return;
            }

            string g1;
            try
            {
                g1 = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }
              
            if (g1 == "")
            {
                Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                return;
            }

            // The token must equal the hash of the id, the session id and this page's suffix; any
            // mismatch redirects with code 5.
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "C=j-x1") != g1)
            {
                Response.Redirect("timeout.aspx?@=5"); //s1:csrf saldırısı
                return;
            }

            //----------
            NewSqlParam[] sp;

            using (gdba edbs = new gdba())
            {
                sp = new NewSqlParam[2];
                sp[0] = new NewSqlParam("@urid", System.Data.SqlDbType.Int, uinf.UserID);
                sp[1] = new NewSqlParam("@sb_ID", System.Data.SqlDbType.Int, uinf.sb_ID);

                // The list comes from sUsers5 for this user and branch. Two entries are then
                // appended: "-1" as a visual separator, which the save handler rejects, and "0",
                // which switches to the search box.
                edbs.FillObj<DropDownList>(ref drpUsr1, "sUsers5", "Atanabilir Kullanıcılar", false, sp);
                drpUsr1.Items.Add(new ListItem("----------------", "-1"));
                drpUsr1.Items.Add(new ListItem("Tüm kullanıcıları listele", "0"));
            }
            //----------


            //------Tablo kullanıcı id'sinden username,namesurname,title bilgilerini çek-----
            edbs2.ClearParams();
            edbs2.NewParam("@urid", uinf.UserID, "");
            edbs2.NewParam("@chkOnayEvrak", true, "");

            object[] o = new object[6];
            // o[4] and o[5] hold counts of outgoing documents and forwardings awaiting this user's
            // approval. The warning header is set once even when both counts are positive, and the
            // spacer appears only when the first link is shown.
            edbs2.GetValues("sUsers10", "namesurname,title,gsm,username, onyEvrak, onyHavale", ref o, SQLObjectType.NewObject);
            edbs2.Dispose();
            if (o == null || o.Length != 6)
            {
                Response.Redirect("timeout.aspx?@=8");
                return;
            }

            Label1.Text = o[0].ToString();
            Label2.Text = o[1].ToString();
            Label3.Text = o[3].ToString();

            latt.Text = "";
            if (Convert.ToInt32(o[4]) > 0) //onayEvrak()
            {
                latt.Text = "<b>!!! Dikkat !!!</b><br>";
                
                LinkButton1.Visible = true;
                LinkButton1.Text = "Onayınızı bekleyen " + o[4].ToString() + " adet GİDEN EVRAK var !";

                lnbsp.Text = "&nbsp;&nbsp;&nbsp;&nbsp;";

            }
            if (Convert.ToInt32(o[5]) > 0) //onayHavale()
            {
                if (latt.Text == "")
                    latt.Text = "<b>!!! Dikkat !!!</b><br>";

                LinkButton2.Visible = true;
                LinkButton2.Text = "Onayınızı bekleyen " + o[5].ToString() + " adet HAVALE EVRAK var !";
            }
        }
    }

    protected void btnguncelle_Click(object sender, EventArgs e)
    {
        int proxId = -1;
        if (drpUsr1.SelectedValue == "0")
        {
            // The hidden field is expected as "id;text", so "42;x" gives 42. A value without
            // exactly one ';' is refused, and a non-numeric id falls to -1.
            string[] tmp = idtxtusers.Value.Split(';');
            if (tmp == null || tmp.Length != 2)
            {
                formstatus.Value = "1"; //hata
                lblerrr.Text = "Geçerli bir kullanıcı seçiniz.";
                return;
            }

            try
            {
                proxId = Convert.ToInt32(tmp[0]);
            }
            catch 
            {
                proxId = -1;
            }
        }
        else
        {
            try
            {
                proxId = Convert.ToInt32(drpUsr1.SelectedValue);
            }
            catch 
            {
                proxId = -1;
            }
        }

        // This check covers parse failures, the "-1" separator entry and choosing oneself, so only
        // ids of 1 or more that differ from the user's own reach the query.
        if (proxId < 1 || proxId == uinf.UserID)
        {
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Geçerli bir kullanıcı seçiniz !";
            return;
        }

        //-----Sorgu----

        ExType t;
        using (gdba edbs2 = new gdba())
        {
            edbs2.NewParam("@urid", uinf.UserID, "");
            edbs2.NewParam("@proxyusrid", proxId, "");
            edbs2.NewParam("@pxusr_hvlevr_bk", pxusr_hvlevr_bk.Checked, "");
            edbs2.NewParam("@pxusr_yge_evr", pxusr_yge_evr.Checked, "");
            edbs2.NewParam("@pxusr_ygi_ev", pxusr_ygi_ev.Checked, "");
            edbs2.NewParam("@userIP", HttpContext.Current.Request.UserHostName, "");


            // Return codes are read below: an error flag or -1 means failure, -3 means
            // self-assignment and -2 means the chosen user is not eligible. Any other value counts
            // as success and sends the user to logout.
            t = edbs2.ExcQuery("uUsers6", SQLReturnType.RecordCount, 1);
        }
        //--------------------
        if(!t.NoError || t.ReturnVal==-1){
            formstatus.Value = "1"; //hata
            lblerrr.Text = "İşlem başarısız!";
            return;
        }

        if (t.ReturnVal == -3){
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Kendinizi vekil atayamazsınız!";
            return;
        }

        if (t.ReturnVal == -2){
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Belirlediğiniz kullanıcı, açık, vekil atamamış ve izinli olmamalı!";
            return;
        }

        //---Logout---
        Response.Redirect("logout.aspx");
    }
    protected void btngeriyedon_Click(object sender, EventArgs e)
    {
        //-- kbilgilerim.aspx sayfasına geri dönüyoruz--
        Response.Redirect("kbilgilerim.aspx");
    }
    protected void drpUsr1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Value "0" is the appended list-all-users entry and shows the search label and box; every
        // other selection hides them.
        if (drpUsr1.SelectedValue == "0")
        {
            lblusrs.Visible = true;
            txtusers.Visible = true;
        }
        else {
            lblusrs.Visible = false;
            txtusers.Visible = false;
        }
    }

    protected void LinkButton1_Click(object sender, EventArgs e) {
        Response.Redirect("evrak_onaylayacaklarim.aspx");
    }
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        Response.Redirect("evrak_havale_onayla.aspx");
    }
}
