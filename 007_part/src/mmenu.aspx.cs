/*
 * Builds the home page on the first request. It shows a greeting with the last login and, for
 * users allowed into servisler.aspx, the service status icons. It then loads seven tables from
 * named data sources: tasks, overdue tasks, two followed-document lists, alerts, and two
 * announcement lists. Each table is rendered as HTML rows into a label, and any section whose
 * table comes back empty is hidden. Announcement rows that fail to convert are skipped.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using nsStcCls;


public partial class mmenu : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        nsUser.UserInf uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            // An empty LastLoginDt selects the first-login greeting. The day and month names in
            // the date follow the current thread culture.
            if (uinf.LastLoginDt != String.Empty)
                lblinfx.Text = "<p style=\"font-family: Verdana, Arial, sans-serif; font-size: 11px; color: #CAC9C1;font-weight: normal;\"><b>Sn. " + HttpUtility.HtmlEncode(uinf.NameSurname) + " ( " + HttpUtility.HtmlEncode(uinf.UserName) + " )</b>, Sistemi en son ziyaretiniz <b>" + uinf.LastLoginDt + "</b>. Bugün <b>" + DateTime.Today.ToString("dd MMMM yyyy dddd") + "</b></p>";
            else
                lblinfx.Text = "<p style=\"font-family: Verdana, Arial, sans-serif; font-size: 11px; color: #CAC9C1;font-weight: normal;\"><b>Sn. " + HttpUtility.HtmlEncode(uinf.NameSurname) + " ( " + HttpUtility.HtmlEncode(uinf.UserName) + " )</b>, Sisteme ilk girişiniz. Bugün <b>" + DateTime.Today.ToString("dd MMMM yyyy dddd") + "</b></p>";


            // The permission check for the services page also decides whether this page shows the
            // service status panel.
            nsTmpTbl.PagePermission2User pp2u = new nsUser.PgScrt().getPagePermissions("servisler.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (pp2u.idEnter)
            {
                // When the master service is running, each label gets a status image from an
                // X_STATUS command for one service. Otherwise all ten labels get the same fixed
                // image.
                if (nsStcCls.StcCls.isStartedMasterService())
                {
                    this.lbl1.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_CHECK, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl2.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_WFNW, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl3.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_DWF2X, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl4.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SV_DW2OLD, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl5.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_MAILS, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl6.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SV_CHKR2OLD, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl7.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SV_VTRNS, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl8.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SV_DWN2V, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl9.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_BLGEAS, EdysServices.CommandName.X_STATUS).getStatusImg();
                    this.lbl10.Text = new EdysServices.EServices1("", "").setCommand(EdysServices.ServiceName.SVC_TSCHK, EdysServices.CommandName.X_STATUS).getStatusImg();
                }
                else
                {
                    this.lbl1.Text = "<img src='img/s2.png' />";
                    this.lbl2.Text = "<img src='img/s2.png' />";
                    this.lbl3.Text = "<img src='img/s2.png' />";
                    this.lbl4.Text = "<img src='img/s2.png' />";
                    this.lbl5.Text = "<img src='img/s2.png' />";
                    this.lbl6.Text = "<img src='img/s2.png' />";
                    this.lbl7.Text = "<img src='img/s2.png' />";
                    this.lbl8.Text = "<img src='img/s2.png' />";
                    this.lbl9.Text = "<img src='img/s2.png' />";
                    this.lbl10.Text = "<img src='img/s2.png' />";
                }

                // The panel stays visible only inside the idEnter branch.
                this.servicesStatus.Visible = true;
            }
            

            using (nsAlnovia.gdba mydba = new nsAlnovia.gdba())
            {
                DataTable evrakD = new DataTable();
                DataTable uyarilarD = new DataTable();
                DataTable takipD = new DataTable();
                DataTable gorevD = new DataTable();
                DataTable xgorevD = new DataTable();
                DataTable xtakipD = new DataTable();

                // duyurular 2
                DataTable duyurularxD = new DataTable();

                String dcn = String.Empty;

                // One parameter array (user id and user type) is shared by five of the fills. The
                // two announcement sources take only @usrID.
                nsAlnovia.NewSqlParam[] sqlP = { new nsAlnovia.NewSqlParam("@u_rid", System.Data.SqlDbType.Int, uinf.UserID), new nsAlnovia.NewSqlParam("@utp", System.Data.SqlDbType.Int, uinf.UserType) };
                mydba.FillObj(ref xgorevD, "sgorevler1x", "", false, sqlP);
                mydba.FillObj(ref gorevD, "sgorevler1", "", false, sqlP);
                mydba.FillObj(ref takipD, "sTakipEttigimEvrGrp1", "", false, sqlP);
                mydba.FillObj(ref uyarilarD, "getUyarilar", "", false, sqlP);

                // duyurular
                mydba.FillObj(ref evrakD, 
                    "sDuyurular", 
                    "", 
                    false, 
                    new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@usrID", System.Data.SqlDbType.Int, uinf.UserID) });

                mydba.FillObj(ref xtakipD, "sTakipEttigimEvrGrp1x", "", false, sqlP);

                // duyurular 2
                mydba.FillObj(ref duyurularxD,
                    "sDuyurular4",
                    "",
                    false,
                    new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@usrID", System.Data.SqlDbType.Int, uinf.UserID) });

                #region Görevler
                if (gorevD != null)
                {
                    if (gorevD.Rows.Count > 0)
                    {
                        // Exactly ten rows adds a "first 10" note to the heading. Nine or eleven
                        // rows leave the heading unchanged.
                        if (gorevD.Rows.Count == 10)
                            this.spGorevler.InnerHtml = "&nbsp;Görevlerim (ilk 10)";

                        this.gorevlerim.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        for (int xy = 0; xy < gorevD.Rows.Count; xy++)
                        {
                            // Columns used are 0 for the link text, 1 for the detail, 2 for the
                            // due date or DBNull, 3 for the id, 4 for the day count and 5 for the
                            // icon name.
                            String ss = "gorevdetay.aspx?@=" + gorevD.Rows[xy][3].ToString().ToString()
                                + "&@@=" + fscls.ixfx.Str2SHA(gorevD.Rows[xy][3].ToString().ToString() + uinf.sesID + "*g?=1");
                            // With no due date the row shows only column 1. Otherwise it shows the
                            // date, the remaining days and then column 1.
                            if (gorevD.Rows[xy][2] == DBNull.Value)
                                this.gorevlerim.Text += String.Format("<tr><td><img alt=\"\" src=\"images/{3}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}</td></tr>",
                                    ss, HttpUtility.HtmlEncode(gorevD.Rows[xy][0].ToString()), HttpUtility.HtmlEncode(gorevD.Rows[xy][1].ToString()), gorevD.Rows[xy][5].ToString());
                            else
                                this.gorevlerim.Text += String.Format("<tr><td><img alt=\"\" src=\"images/{4}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}&nbsp;-&nbsp;{3}</td></tr>",
                                    ss, HttpUtility.HtmlEncode(gorevD.Rows[xy][0].ToString()), Convert.ToDateTime(gorevD.Rows[xy][2]).ToString("dd.MM.yy") + " (Son <b>" + gorevD.Rows[xy][4].ToString() + "</b> Gün)", HttpUtility.HtmlEncode(gorevD.Rows[xy][1].ToString()), gorevD.Rows[xy][5].ToString());
                        }
                        this.gorevlerim.Text = this.gorevlerim.Text + "</table>";

                        // After the table is built, a day count of 0 is rewritten to the "today is
                        // last" wording. Text taken from the encoded columns cannot match because
                        // its <b> would appear as &lt;b&gt;.
                        this.gorevlerim.Text = this.gorevlerim.Text.Replace("(Son <b>0</b> Gün)", "(Bugün son)");
                    }
                    else this.dvGorevler.Visible = false;
                }
                else this.dvGorevler.Visible = false;

                if (xgorevD != null)
                {
                    if (xgorevD.Rows.Count > 0)
                    {
                        // Same ten-row heading rule as the current tasks.
                        if (xgorevD.Rows.Count == 10)
                            this.spGorevlerx.InnerHtml = "&nbsp;Süresi Geçen Görevlerim (ilk 10)";

                        this.gorevlerimx.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        for (int xy = 0; xy < xgorevD.Rows.Count; xy++) 
                        {
                            String ss = "gorevdetay.aspx?@=" + xgorevD.Rows[xy][3].ToString().ToString()
                                + "&@@=" + fscls.ixfx.Str2SHA(xgorevD.Rows[xy][3].ToString().ToString() + uinf.sesID + "*g?=1");
                            // Every overdue row shows its date and the number of days passed,
                            // taken from column 4.
                            this.gorevlerimx.Text += String.Format("<tr><td><img alt=\"\" src=\"images/{4}.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a><br>&nbsp;&nbsp;{2}&nbsp;-&nbsp;{3}</td></tr>",
                                   ss, HttpUtility.HtmlEncode(xgorevD.Rows[xy][0].ToString()), Convert.ToDateTime(xgorevD.Rows[xy][2]).ToString("dd.MM.yy") + " (<b>" + xgorevD.Rows[xy][4].ToString() + "</b> Gün Geçti)", HttpUtility.HtmlEncode(xgorevD.Rows[xy][1].ToString()), xgorevD.Rows[xy][5].ToString());

                        }
                        this.gorevlerimx.Text = this.gorevlerimx.Text + "</table>";
                    }
                    else this.dvGorevlerx.Visible = false; 
                }
                else this.dvGorevlerx.Visible = false;
                #endregion

                #region Takip
                if (takipD != null)
                {
                    if (takipD.Rows.Count > 0)
                    {
                        // The hidden field holds the row count for the page's script.
                        this.hf1.Value = takipD.Rows.Count.ToString();
                        this.takipEvrak.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        // Row xy gets the ids evr{xy}, evr{xy}y and evr{xy}x; for example, row 2
                        // gets evr2, evr2y and evr2x. The click passes the column 0 value to
                        // expandDetail, which fills the hidden div.
                        for (int xy = 0; xy < takipD.Rows.Count; xy++)
                            this.takipEvrak.Text += String.Format("<tr><td <td style=\"cursor:pointer;\"><span id=\"evr{0}\" onclick=\"expandDetail(this,{1});\"><label id=\"evr{0}y\"><b>+</b></label>&nbsp;{2} ( {3} Evrak )&nbsp;</span><div id=\"evr{0}x\" style=\"padding:5px 5px 5px 20px; display:none;\"></div></td></tr>",
                                xy, takipD.Rows[xy][0].ToString(), HttpUtility.HtmlEncode(takipD.Rows[xy][1].ToString()), takipD.Rows[xy][2].ToString());
                        this.takipEvrak.Text = this.takipEvrak.Text + "</table>";
                    }
                    else this.dvTakip.Visible = false;
                }
                else this.dvTakip.Visible = false;

                if (xtakipD != null)
                {
                    if (xtakipD.Rows.Count > 0)
                    {
                        this.hf1x.Value = xtakipD.Rows.Count.ToString();
                        this.takipEvrakx.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        // The evrx prefix and expandDetailx keep these ids distinct from the first
                        // followed list on the same page.
                        for (int xy = 0; xy < xtakipD.Rows.Count; xy++)
                            this.takipEvrakx.Text += String.Format("<tr><td <td style=\"cursor:pointer;\"><span id=\"evrx{0}\" onclick=\"expandDetailx(this,{1});\"><label id=\"evrx{0}y\"><b>+</b></label>&nbsp;{2} ( {3} Evrak )&nbsp;</span><div id=\"evrx{0}x\" style=\"padding:5px 5px 5px 20px; display:none;\"></div></td></tr>",
                                xy, xtakipD.Rows[xy][0].ToString(), HttpUtility.HtmlEncode(xtakipD.Rows[xy][1].ToString()), xtakipD.Rows[xy][2].ToString());

                        this.takipEvrakx.Text = this.takipEvrakx.Text + "</table>";
                    }
                    else this.dvTakipx.Visible = false;
                }
                else this.dvTakipx.Visible = false;
                #endregion

                #region Yönlendirilen Evraklar
                if (uyarilarD != null)
                {
                    if (uyarilarD.Rows.Count > 0)
                    {
                        this.todolist.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        // Column 1 becomes the link target and column 0 becomes the link text.
                        for (int xy = 0; xy < uyarilarD.Rows.Count; xy++)
                            this.todolist.Text += String.Format("<tr><td><img alt=\"\" src=\"images/goo.png\" style=\"border-width: 0px\" /></td><td><a href=\"{0}\">{1}</a></td></tr>",
                                uyarilarD.Rows[xy][1].ToString(), uyarilarD.Rows[xy][0].ToString());
                        this.todolist.Text = this.todolist.Text + "</table>";
                    }
                    else this.dvEvrakDuyuru.Visible = false;
                }
                else this.dvEvrakDuyuru.Visible = false;
                #endregion

                #region Duyurular
                if (evrakD != null)
                {
                    if (evrakD.Rows.Count > 0)
                    {
                        // These variables are declared outside the loop and reassigned for each
                        // row.
                        int dyid = 0; DateTime dytr; String dytx = String.Empty; // duyuru iç, açıklama ve tarih
                        this.krmDyr.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        for (short dy = 0; dy < evrakD.Rows.Count; dy++)
                        {
                            try
                            {
                                // A row whose values cannot convert is dropped by the empty catch.
                                // For example, a DBNull date makes Convert.ToDateTime throw, and
                                // dcn keeps only the earlier rows.
                                dyid = Convert.ToInt32(evrakD.Rows[dy][0]);
                                dytr = Convert.ToDateTime(evrakD.Rows[dy][1]);
                                dytx = HttpUtility.HtmlEncode(evrakD.Rows[dy][2].ToString());

                                // dcn grows only after all conversions and the hash succeed, so a
                                // failing row leaves no partial markup. The link opens the
                                // announcement detail page in an 800 by 600 window named
                                // DuyuruDetay.
                                dcn = dcn + "<tr><td><a  class=\"pnLink\" href=\"#\" onclick=\"OpenPageX('duyurudetaygoster.aspx?@=" + dyid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(dyid.ToString() + uinf.sesID + "+n?c*") + "','DuyuruDetay',600,800);\">" + dytr.ToString("dd.MM.yy") + " - " + dytx + "</a></td></tr>";
                            }
                            catch { }
                        }
                        // The collected rows are appended in one step after the loop.
                        krmDyr.Text += dcn + "</table>";
                    }
                    else dvKurumsal.Visible = false;
                }

                // Clearing dcn keeps the first list's rows out of the second list.
                dcn = "";

                if (duyurularxD != null)
                {
                    if (duyurularxD.Rows.Count > 0)
                    {
                        int dyid = 0; DateTime dytr; String dytx = String.Empty; // duyuru iç, açıklama ve tarih
                        this.kssDyr.Text = "<table cellpadding=\"3\" cellspacing=\"3\">";
                        for (short dy = 0; dy < duyurularxD.Rows.Count; dy++)
                        {
                            try
                            {
                                dyid = Convert.ToInt32(duyurularxD.Rows[dy][0]);
                                dytr = Convert.ToDateTime(duyurularxD.Rows[dy][1]);
                                dytx = HttpUtility.HtmlEncode(duyurularxD.Rows[dy][2].ToString());

                                dcn = dcn + "<tr><td><a  class=\"pnLink\" href=\"#\" onclick=\"OpenPageX('duyurudetaygoster.aspx?@=" + dyid.ToString() + "&@@=" + fscls.ixfx.Str2SHA(dyid.ToString() + uinf.sesID + "+n?c*") + "','DuyuruDetay',600,800);\">" + dytr.ToString("dd.MM.yy") + " - " + dytx + "</a></td></tr>";
                            }
                            catch { }
                        }
                        // Personal announcements use the same row format and detail page as the
                        // corporate list.
                        kssDyr.Text += dcn + "</table>";
                    }
                    else dvKisisel.Visible = false;
                }
                #endregion
            }
        }
    }

    protected void btn_settings_Click(object sender, ImageClickEventArgs e)
    {
        Response.Redirect("WebAppSettings.aspx");
    }
}
