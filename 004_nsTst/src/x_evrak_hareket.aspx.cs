/*
 * Shows the movement log of one record in one table, filtered by user, movement type and date
 * range. Page_Load checks the user and a hashed query string (record id, hash, table id, optional
 * default movement type), writes an audit entry, maps the table id to a page name, requires the
 * log right on that page, and fills the grid. _FillDBGrid builds a SQL condition from the filters,
 * keeps it in SCondom for the report buttons, and binds grdHareketler2 through sxHareket. For
 * tables 1 and 2 a second grid shows the record's history with file links, and two buttons switch
 * between the views.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class x_evrak_hareket : System.Web.UI.Page
{
    /// <summary>
    /// Created in Page_Load for the table check; on postbacks the field starts out null and row
    /// binding creates it when needed.
    /// </summary>
    private nsAlnovia.gdba edbs2;

    #region "EnChangeLogin"
    private nsUser.UserInf uinf;
    #endregion

    #region "ViewState"
    /// <summary>
    /// Holds the last condition without its trailing " and ", so the report buttons can reuse it on
    /// later postbacks.
    /// </summary>
    private string SCondom
    {
        get
        {
            if (ViewState["SCondom"] == null)
                return "";

            return ViewState["SCondom"].ToString();
        }
        set { ViewState["SCondom"] = value; }
    }
    
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;

            return Convert.ToInt32(ViewState["mrid"]);
        }
        set { ViewState["mrid"] = value; }
    }
    
    /// <summary>
    /// The table id; values 1 and 2 enable the history view and its file links.
    /// </summary>
    private short prmt
    {
        get
        {
            if (ViewState["prmt"] == null)
                return -1;

            return Convert.ToInt16(ViewState["prmt"]);
        }
        set { ViewState["prmt"] = value; }
    }

    /// <summary>
    /// The movement type preselected in the dropdown, 6 unless a fourth query key supplies another.
    /// </summary>
    private short sRow1
    {
        get
        {
            if (ViewState["sRow1"] == null)
                return 6;

            return Convert.ToInt16(ViewState["sRow1"]);
        }
        set { ViewState["sRow1"] = value; }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        if (!IsPostBack)
        {
            #region "ParamChk"
            string tbSha = "";
            if (!Request.QueryString.HasKeys())
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try
            {
                // Here "@@" carries the hash and "@@@" the table id, the reverse of the email
                // page's order.
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                tbSha = Request.QueryString["@@"].ToString();
                prmt = Convert.ToInt16(Request.QueryString["@@@"].ToString());
                // The fourth key is read only when exactly four keys are present.
                if (Request.QueryString.Count == 4)
                {
                    sRow1 = Convert.ToInt16(Request.QueryString["@@@@"].ToString());
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            
            // For example, record 42 in table 1 hashes "42", then the session id, the suffix and
            // "1".
            if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1a;_Px9" + prmt.ToString()) != tbSha)
            {
                Response.Redirect("timeout.aspx?@=5");
            }
            #endregion

            #region "islem_gunlugu"
            // The view is logged before the table permission check below, so denied attempts are
            // logged as well.
            using (nsAlnovia.gdba ig = new nsAlnovia.gdba())
            {
                ig.NewParam("@DetailID", mrid);
                ig.NewParam("@usrID", uinf.UserID);
                ig.NewParam("@aciklama", "x_evrak_hareket.aspx");
                ig.NewParam("@userIP", Request.UserHostAddress);
                //------------------------inserting log
                ig.NewParam("@htur", 15);//isleme_bak=15
                ig.NewParam("@tbltp", prmt);
                ig.ExcQuery("ipgx", nsAlnovia.SQLReturnType.Void, 1);
            }
            #endregion

            #region "evrak_gecmisi"
            if (prmt == 1 || prmt == 2)
            {
                BtnEvrakGecmisi.Visible = true;
            }
            else
            {
                BtnEvrakGecmisi.Visible = false;
            }
            #endregion
            //---------------------default tarihler---------------------------
            TextBox3.Value = System.DateTime.Today.AddDays(-15).ToString("dd.MM.yyyy");
            // Together with the line above, the default range covers the 15 days up to and
            // including today.
            TextBox4.Value = System.DateTime.Today.ToString("dd.MM.yyyy");

            #region "rctbl_chk"
            nsAlnovia.ExType exChk = new nsAlnovia.ExType();

            edbs2 = new nsAlnovia.gdba();
            edbs2.NewParam("@rcid", prmt);
            // Maps the table id to the page name whose permissions govern this log.
            exChk = edbs2.ExcQuery("sHareketTablolari", nsAlnovia.SQLReturnType.StringVal, 75);

            if (!(exChk.NoError && exChk.ReturnVal2 != null && exChk.ReturnVal2 != DBNull.Value))
            {
                // The object is disposed before redirecting because Redirect ends the request and
                // skips any later cleanup.
                edbs2.Dispose();
                Response.Redirect("timeout.aspx?@=8");
            }

            nsUser.PgScrt ps = new nsUser.PgScrt();
            nsTmpTbl.PagePermission2User pp2u = ps.getPagePermissions(exChk.ReturnVal2.ToString(), uinf.UserID, uinf.usrGropPermsId);

            // Only the page-log right on the mapped page is required.
            if (!pp2u.idPageLog)
            {
                edbs2.Dispose();
                Response.Redirect("timeout.aspx?@=4");
            }
            #endregion

            _FillDBGrid(true);
        }
    }

    /// <summary>
    /// Rebuilds the condition from the current filters and rebinds the grid; fdrpx also refills the
    /// movement-type dropdown.
    /// </summary>
    private void _FillDBGrid(bool fdrpx)
    {
        SCondom = "";

        using (nsAlnovia.gdba yedbs = new nsAlnovia.gdba())
        {
            string cond = "";

            nsAlnovia.ExType exChk;

            // These defaults matter only if a box is non-empty but skipped parsing, and the date
            // clause needs both boxes.
            DateTime dttm1 = DateTime.Now;
            DateTime dttm2 = DateTime.Now;

            if (TextBox3.Value != "")
            {
                // An unparsable date clears its box, which drops the date clause below.
                try { dttm1 = Convert.ToDateTime(TextBox3.Value); }
                catch { TextBox3.Value = ""; }
            }
            if (TextBox4.Value != "")
            {
                try { dttm2 = Convert.ToDateTime(TextBox4.Value); }
                catch { TextBox4.Value = ""; }
            }

            // The dropdown is filled only on the first load, so postbacks keep the user's choice.
            if (fdrpx)
            {
                yedbs.FillObj(ref drpHTuru, "sHareketTurleri", "Hareket Türleri", false);
                if (drpHTuru.Items.Count > 1)
                {
                    drpHTuru.SelectedValue = sRow1.ToString();
                }
            }

            //-------------maddeler-------------
            cond = "(TabloHareketleri.DetailID = " + mrid.ToString() + ") and ";
            // Every clause ends with " and " (5 characters), so the final one can be cut off with
            // Length - 5.
            cond += "(TabloHareketleri.HareketTabloId = " + prmt.ToString() + ") and ";
            //----------------------

            //--islemci--
            if (TextBox2.Value != string.Empty && TextBox2.Value != "Kullanıcı Adı")
            {
                // The placeholder text "Kullanıcı Adı" counts as no user filter.
                yedbs.NewParam("@LoginName", TextBox2.Value);
                exChk = yedbs.ExcQuery("getUserID", nsAlnovia.SQLReturnType.IntegerVal, 1);

                // An unknown login name stops here with a message and the grid keeps its old rows;
                // SCondom keeps only the record and table filter.
                if (!exChk.NoError || (Convert.ToInt32(exChk.ReturnVal) == -1))
                {
                    lblerrr.Text = "Kullanıcı bulunamadı!";
                    // An unknown login leaves SCondom with only the record and table clauses.
                    SCondom = cond.Substring(0, cond.Length - 5);
                    return;
                }

                cond += "(TabloHareketleri.HareketKullaniciID = " + exChk.ReturnVal + ") and ";
            }
            //-----------

            //-----hareket_tipi
            int hTuru;
            // "-1" means all types, and a non-numeric value is ignored.
            if (drpHTuru.SelectedValue != "-1" && int.TryParse(drpHTuru.SelectedValue, out hTuru))
                cond += "(TabloHareketleri.HareketTuru = " + hTuru.ToString() + ") and ";

            // The date clause ends with "AND ", also 5 characters, so the same trim works.
            if (TextBox3.Value != "" && TextBox4.Value != "")
                cond = cond + "(TabloHareketleri.HareketTarihi BETWEEN '" + dttm1.ToString("yyyy-MM-dd") + "' and '" + dttm2.ToString("yyyy-MM-dd") + "') AND ";

            //--------------------------------------------------------
            if (cond != "")
            {
                // For example, "(A) and (B) and " becomes "(A) and (B)".
                SCondom = cond.Substring(0, cond.Length - 5);
                yedbs.ClearParams();
                nsAlnovia.NewSqlParam[] param = {
                                                new nsAlnovia.NewSqlParam ("@SCondom", SqlDbType.NVarChar, SCondom)
                                            };

                // The whole condition is passed as one NVarChar parameter.
                yedbs.FillObj(ref grdHareketler2, "sxHareket", "", false, param);
            }
        }
    }
    protected void drpHTuru_SelectedIndexChanged(object sender, EventArgs e)
    {
        _FillDBGrid(false);
    }
    protected void grdHareketler2_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only table 1 with movement type 7 turns the command label into a file link.
        if ((e.Row.RowType == DataControlRowType.DataRow) && (prmt == 1) && (drpHTuru.SelectedValue == "7"))
        {
            int xID = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "hareketID"));

            Label hc = e.Row.Cells[4].FindControl("lblcmd") as Label;

            // On postbacks the field starts out null, so it is created here once and reused for
            // every row.
            if (edbs2 == null)
                edbs2 = new nsAlnovia.gdba();

            edbs2.ClearParams();
            edbs2.NewParam("@tblId", prmt);
            edbs2.NewParam("@rcID", xID);

            // Reads the movement's XML, from which the file key "ekID" is taken.
            nsAlnovia.ExType exChk = edbs2.ExcQuery("sxHareketXml", nsAlnovia.SQLReturnType.XmlForm, 1);
            if (!(exChk.NoError && exChk.ReturnVal2 != null && exChk.ReturnVal2 != DBNull.Value))
            {
                hc.ToolTip = "Veri okunamadı.";
                return;
            }

            using (xDataTable dt = new xDataTable(exChk.ReturnVal2.ToString(), "tbl"))
            {
                string fileFKey = dt.getXmlVal("ekID");

                hc.Attributes.Add("onclick", nsStcCls.StcCls.ppareFileScript(3, mrid, Convert.ToInt32(fileFKey), Session.SessionID));
                hc.Font.Underline = true;
            }
        }
    }
    protected void btnRapx_Click(object sender, EventArgs e)
    {
        ppDynamicReport dzn = new ppDynamicReport();
        // One handler serves both report buttons; the last argument is false for btnRapx and true
        // for any other button.
        dzn.prepareGridRep("sxHareket", SCondom, new string[] { "", "IP Adresi", "İşlem Tarihi", "Kullanıcı", "Hareket Türü", "Açıklama" }, Response, ((sender as Button).ID == "btnRapx" ? false : true));
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        _FillDBGrid(false);
    }
    //------------------default_buttons-------------
    protected void Button3x_Click(object sender, EventArgs e)
    {
        // Resets both dates to today, not to the 15-day default, and clears the user filter.
        TextBox3.Value = System.DateTime.Today.ToString("dd.MM.yyyy");
        TextBox4.Value = System.DateTime.Today.ToString("dd.MM.yyyy");
        TextBox2.Value = "Kullanıcı Adı";
        drpHTuru.SelectedIndex = 0;
        _FillDBGrid(false);
    }
    //-------------evrak_gecmisi------------------------
    protected void BtnEvrakGecmisi_Click(object sender, EventArgs e)
    {
        // Hides the log view and its controls; btnGeriye_Click restores them.
        tblGrdHdr.Visible = false;
        grdHareketler2.Visible = false;
        btnRefresh.Visible = false;
        Button3x.Visible = false;
        btnRapx.Visible = false;
        btnRapy.Visible = false;

        btnGeriye.Visible = true;
        grdHareketler3.Visible = true;
        using (nsAlnovia.gdba gct = new nsAlnovia.gdba())
        {
            nsAlnovia.NewSqlParam[] param = {
                                            new nsAlnovia.NewSqlParam("@GxEvrakID", SqlDbType.Int, mrid)
                                            ,new nsAlnovia.NewSqlParam("@HareketTabloId", SqlDbType.TinyInt, prmt)
                                        };

            gct.FillObj(ref grdHareketler3, "sGxTabloHareketleri", "", false, param);
        }
    }
    protected void btnGeriye_Click(object sender, EventArgs e)
    {
        tblGrdHdr.Visible = true;
        grdHareketler2.Visible = true;
        btnRefresh.Visible = true;
        Button3x.Visible = true;
        btnRapx.Visible = true;
        btnRapy.Visible = true;
        btnGeriye.Visible = false;
        grdHareketler3.Visible = false;
    }
    protected void grdHareketler3_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Table 1 uses script mode 3 and table 2 mode 2; other tables get no click handler.
            int xID = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "dosyaID"));
            HtmlImage hc = (e.Row.Cells[4].FindControl("flGoster") as System.Web.UI.HtmlControls.HtmlImage);

            if (hc != null)
            {
                if (prmt == 1)
                {
                    hc.Attributes.Add("onclick", nsStcCls.StcCls.ppareFileScript(3, mrid, xID, uinf.sesID));
                }
                else if (prmt == 2)
                {
                    hc.Attributes.Add("onclick", nsStcCls.StcCls.ppareFileScript(2, mrid, xID, uinf.sesID));
                }
            }
        }
    }
}
