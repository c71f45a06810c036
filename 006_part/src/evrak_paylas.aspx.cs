/*
 * Lets a signed-in user share one document with users and user groups and shows the current shares
 * as an HTML grid. Page_Load checks the user and page permissions, runs any pending removal posted
 * in hf01x (single share) or hf02x (group share), and on first load validates the query-string
 * token for the document kind and fills the header labels. mrid and eturu are kept in ViewState,
 * so every later postback reuses the document id and kind accepted on first load. btnkaydet_Click
 * inserts new shares from two parallel semicolon lists, and prepareHtmlGrid rebuilds the grid,
 * writing the id;token pairs that the removal handlers later check against the current session id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using System.Data.SqlClient;

using fscls;
using nsAlnovia;
using nsUser;
using nsTmpTbl;

public partial class evrak_paylas : System.Web.UI.Page
{
    #region "variable declarations"

    /// <summary>
    /// Set at the start of every Page_Load; the button handlers and prepareHtmlGrid depend on it,
    /// which works because ASP.NET raises control events after Load.
    /// </summary>
    UserInf uinf;
    PagePermission2User pp2u;

    #endregion

    #region properties

    /// <summary>
    /// Document id taken from the "@" query value on first load; reads as 0 when ViewState holds
    /// nothing.
    /// </summary>
    private int mrid
    {
        get
        { return ViewState["mrid"] == null ? 0 : Convert.ToInt32(ViewState["mrid"]); }
        set
        { ViewState["mrid"] = value; }
    }
    /// <summary>
    /// Document kind from the "@@@" query value; reads as -1 when unset, and only 0 to 3 pass the
    /// first-load check, each selecting its own token suffix and stored procedure.
    /// </summary>
    private short eturu
    {
        get
        { return ViewState["eturu"] == null ? (short)-1 : Convert.ToInt16(ViewState["eturu"].ToString()); }
        set
        { ViewState["eturu"] = value; }
    }

    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        // Permissions are read for the listing page's name, not this page, and both the enter and
        // insert flags must be set.
        pp2u = new PgScrt().getPagePermissions("evrak_paylasim_liste.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns) { Response.Redirect("timeout.aspx?@=4"); }

        /*
         * PRC ı hf0_1x
         * SİL ı hf0_2x
         */

        if (hf01x.Value != "")
        {
            // The value must be exactly "id;token"; any other part count is ignored without a
            // message. The field is cleared first so the same removal is not repeated on the next
            // postback.
            string[] DataPRC = hf01x.Value.Split(';');
            hf01x.Value = "";

            if ((DataPRC != null) && (DataPRC.Length == 2))
            {
                // The token is rebuilt from the posted id, this session's sesID and the same
                // suffix prepareHtmlGrid used, so a value rendered for another session or for the
                // group handler does not match.
                if (DataPRC[1] == ixfx.Str2SHA(DataPRC[0] + uinf.sesID + ";HF0_1X"))
                {
                    using (gdba dal = new gdba())
                    {
                        dal.NewParam("@rid", Convert.ToInt32(DataPRC[0]));
                        dal.NewParam("@u_rid", uinf.UserID);
                        dal.NewParam("@rc_type", eturu);
                        dal.NewParam("@userIP", Request.UserHostAddress);
                        dal.ExcQuery("dEvrakPaylas", SQLReturnType.JustDoIt, 1);
                    }
                    // Rebuilt so the removed share disappears from the grid.
                    prepareHtmlGrid();
                }//P 2
            }//P 1
        }//hf1
        else if (hf02x.Value != "")
        {
            string[] DataPRC = hf02x.Value.Split(';');
            hf02x.Value = "";

            if ((DataPRC != null) && (DataPRC.Length == 2))
            {
                if (DataPRC[1] == ixfx.Str2SHA(DataPRC[0] + uinf.sesID + ";HF0_2X"))
                {
                    using (gdba dal = new gdba())
                    {
                        dal.NewParam("@musrid", uinf.UserID);
                        // @gxId comes from ViewState, tying the group removal to the document
                        // opened on first load.
                        dal.NewParam("@gxId", mrid);
                        dal.NewParam("@grpid", Convert.ToInt32(DataPRC[0]));
                        dal.NewParam("@u_rid", uinf.UserID);
                        dal.NewParam("@rc_type", eturu);
                        dal.NewParam("@userIP", Request.UserHostAddress);
                        dal.ExcQuery("dEvrakPaylasGrup", SQLReturnType.JustDoIt, 1);
                    }
                    prepareHtmlGrid();
                }//P 2
            }//P 1
        }//hf2

        if (!IsPostBack)
        {
            string[] qs_keys = Request.QueryString.AllKeys;
            // Exactly three keys ("@", "@@" and "@@@") are accepted; an extra or missing parameter
            // redirects.
            if ((qs_keys == null) || (qs_keys.Length != 3)) { Response.Redirect("timeout.aspx?@=6"); }
            try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }


            string SHApar = string.Empty;
            try
            {
                SHApar = Request.QueryString["@@"].ToString();
                eturu = Convert.ToInt16(Request.QueryString["@@@"].ToString());
            }
            catch { Response.Redirect("timeout.aspx?@=6"); }

            if (SHApar == "") { Response.Redirect("timeout.aspx?@=6"); }

            // The expected token is built from mrid, sesID and a suffix that differs per kind, so
            // a link made for one kind fails when its "@@@" value is changed to another.
            if (eturu == 0)
            {
                #region "gelen evrak"
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "Q*U1_3") != SHApar)
                { Response.Redirect("timeout.aspx?@=5"); }
                #endregion
            }//P 0
            else if (eturu == 1)
            {
                #region "arşiv"
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "_xA=1*9") != SHApar)
                { Response.Redirect("timeout.aspx?@=5"); }
                #endregion
            }//P 1
            else if (eturu == 2)
            {
                #region "imza ı giden"
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "+_v*1@9") != SHApar)
                { Response.Redirect("timeout.aspx?@=5"); }
                #endregion
            }//P 2
            else if (eturu == 3)
            {
                #region "imza sonrası giden"
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "Xv=1u9") != SHApar)
                { Response.Redirect("timeout.aspx?@=5"); }
                #endregion
            }//P 3
            else
            { Response.Redirect("timeout.aspx?@=6"); }

            #region "build page"
            // Receives six columns in the order named in the GetValues call: number, date,
            // subject, subject id, branch number, and a sixth column that differs by kind.
            object[] o = new object[6];
            string refno = string.Empty;

            // Not in a using block, so it is disposed explicitly before the redirect after
            // getKonuNo and at the end of the region.
            gdba dal = new gdba();

            dal.NewParam("@gxEvrakID", mrid);

            if (eturu == 0) // gelen evrak
            {
                dal.GetValues("sGelenEvrak2", "gEvrakNo,gEvrakTarihi,gEvrakKonusu_Ex,konuID,sbno,tmpf1", ref o, SQLObjectType.SP_func);
                { if ((o == null) || (o.Length != 6)) { Response.Redirect("timeout.aspx?@=8"); } }
            }
            else if (eturu == 1) // gelen evrak > arşiv
            {
                dal.GetValues("sGelenEvrak2_a", "gEvrakNo,gEvrakTarihi,gEvrakKonusu_Ex,konuID,sbno,tmpf1", ref o, SQLObjectType.SP_func);
                { if ((o == null) || (o.Length != 6)) { Response.Redirect("timeout.aspx?@=8"); } }
            }
            else if (eturu == 2)  // imza ı giden
            {
                // For the outgoing kinds the sixth column is onay_tip_id, and the page only
                // continues when it equals 2.
                dal.GetValues("sGidenEvrak5_a", "gEvrakNo,gEvrakTarihi,gEvrakKonusu_Ex,konuID,sbno,onay_tip_id", ref o, SQLObjectType.SP_func);
                { if ((o == null) || (o.Length != 6)) { Response.Redirect("timeout.aspx?@=8"); } }
                { if (Convert.ToInt16(o[5]) != 2) { Response.Redirect("timeout.aspx?@=39"); } }
            }
            else if (eturu == 3) // imza sonrası giden
            {
                dal.GetValues("sGidenEvrak5", "gEvrakNo,gEvrakTarihi,gEvrakKonusu_Ex,konuID,sbno,onay_tip_id", ref o, SQLObjectType.SP_func);
                { if ((o == null) || (o.Length != 6)) { Response.Redirect("timeout.aspx?@=8"); } }
                { if (Convert.ToInt16(o[5]) != 2) { Response.Redirect("timeout.aspx?@=39"); } }
            }

            prepareHtmlGrid();

            dal.ClearParams();
            // o[3] is the konuID column, used to look up the subject number placed in the
            // reference.
            dal.NewParam("@RCID", Convert.ToInt32(o[3]));
            nsAlnovia.ExType exd = dal.ExcQuery("getKonuNo", SQLReturnType.Decimal, 50);
            { if (!exd.NoError || exd.ReturnVal2 == null) { dal.Dispose(); Response.Redirect("timeout.aspx?@=17"); } }

            // The reference joins branch, subject number and document number with hyphens; for
            // example sbno "A", subject number 12 and gEvrakNo 345 give "A-12-345", and an empty
            // sbno gives "12-345".
            if (o[4] != DBNull.Value && o[4].ToString() != "") { refno = o[4].ToString() + "-"; }
            if (exd.ReturnVal2 != DBNull.Value) { refno += exd.ReturnVal2.ToString(); }
            if (o[0] != DBNull.Value) { refno += "-" + o[0].ToString(); }
            // Label.Text is rendered without encoding, so the values from the database are
            // HTML-encoded here.
            if (refno != string.Empty) { Label1.Text = HttpUtility.HtmlEncode(refno); } else { Label1.Text = "---"; }
            if (o[1] != DBNull.Value) { Label2.Text = Convert.ToDateTime(o[1]).ToString("dd.MM.yyyy"); } else { Label2.Text = "---"; }
            Label3.Text = HttpUtility.HtmlEncode(o[2].ToString());

            dal.Dispose();
            #endregion
        }
    }
    /// <summary>
    /// Shares the document with every id in idtxtusers, using the matching entry of txtusers only
    /// in messages; both lists must have the same entry count.
    /// </summary>
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Each entry ends with ';', so "5;#7;" splits into "5", "#7" and a trailing empty string;
        // this is why fewer than two parts means nothing was chosen and the loop stops one short
        // of Length.
        string[] ppl2send = idtxtusers.Value.Split(';');
        string[] ppl2sendStr = txtusers.Value.Split(';');

        // An empty date box leaves this null, and the @toxDate parameter is then not added at all.
        DateTime? dttxt=new DateTime?();
        if (txttarih.Text != "") {
            // Convert.ToDateTime parses with the current culture; a failure shows the expected
            // format and stops before any insert.
            try { dttxt = Convert.ToDateTime(txttarih.Text) ; }
            catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Tarih formatı geçersiz: gg.aa.yyyy ss:dd";
                return;
            }
        } else { dttxt = null; }

        if ((ppl2send == null) || (ppl2sendStr == null))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        if (ppl2send.Length != ppl2sendStr.Length)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        if (ppl2send.Length < 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Değer belirtilmemiş!";
            return;
        }

        lblerrr.Text = "";
        if (ppl2send.Length > 1)
        {
            gdba dal = new gdba();
            bool issue = false;
            for (int i = 0; i < (ppl2send.Length - 1); i++)
            {
                int tmpval = -1;
                bool utype = false, utypeshared = false;
                // Blank entries are skipped; a leading '#' marks a group id and is stripped before
                // parsing.
                string node = ppl2send[i].Trim();
                if (node != string.Empty)
                {
                    if (node[0] == '#') { utypeshared = true; node = node.Substring(1); }
                    if (ppl2sendStr[i][0] == '+') { utype = true; }  else { utype = false; }
                    // Entries that are not integers are skipped without a message.
                    if (int.TryParse(node, out tmpval))
                    {
                        // One gdba instance serves the whole loop, so the previous entry's
                        // parameters are cleared first.
                        dal.ClearParams();
                        dal.NewParam("@u_rid", uinf.UserID);
                        dal.NewParam("@targetID", tmpval);
                        dal.NewParam("@rc_type", eturu);
                        dal.NewParam("@evrakID", mrid);
                        dal.NewParam("@userIP", Request.UserHostAddress);
                        if (dttxt != null) dal.NewParam("@toxDate", dttxt.Value);

                        ExType exd;
                        if (utypeshared)
                        {
                            // Group shares also pass the user's sb_ID and go to iEvrakPaylasGroup,
                            // while single users go to iEvrakPaylas.
                            dal.NewParam("@sbID", uinf.sb_ID);
                            exd=dal.ExcQuery("iEvrakPaylasGroup", SQLReturnType.JustDoIt, 1);
                        }
                        else
                        {
                            exd=dal.ExcQuery("iEvrakPaylas", SQLReturnType.Integer, 1);
                        }
                        
                        // A failed call or -1 replaces the message text and ends the loop; -2 (own
                        // user), -3 (locked source share) and any positive value (already sent)
                        // append a message and continue with the next entry.
                        if (!exd.NoError || exd.ReturnVal == -1)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text = "Paylaşım esnasında hata oluştu! " + HttpUtility.HtmlEncode(ppl2sendStr[i]) + "<br>";
                            issue = true;
                            break;
                        }
                        else if (exd.ReturnVal == -2)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text += "Evrağı kendinizle paylaşamazsınız! " + HttpUtility.HtmlEncode(ppl2sendStr[i]) + "<br>";
                            issue = true;
                        }
                        else if (exd.ReturnVal == -3)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text += "Kilitli paylaşımdan gelen evrak paylaştırılamaz ! " + HttpUtility.HtmlEncode(ppl2sendStr[i]) + "<br>";
                            issue = true;
                        }
                        else if (exd.ReturnVal > 0)
                        {
                            formstatus.Value = "1";
                            lblerrr.Text += "Gönderilmiş:" + HttpUtility.HtmlEncode(ppl2sendStr[i]) + "<br>";
                            issue = true;
                        }
                    }//P 3
                }//P 2
            }//FOR
            dal.Dispose();
            // Inputs are cleared only when every entry succeeded, so failed entries stay in the
            // boxes for correction.
            if (!issue)
            {
                idtxtusers.Value = "";
                txtusers.Value = "";
                txttarih.Text = "";
            }
            // Refreshed even after errors so shares inserted before a failure appear.
            prepareHtmlGrid();
        }//P 1
    }
    /// <summary>
    /// Reads the shares of the current document from sEvrakPaylas and writes them into Literal1.
    /// Column 6 holds a group id, or -1 for a share made directly to a user; consecutive rows with
    /// the same group id are placed in one nested table under a group header with its own remove
    /// icon.
    /// </summary>
    private void prepareHtmlGrid()
    {
        string RTNvalue1;
        using (gdba db = new gdba())
        {
            DataTable dt = new DataTable();
            NewSqlParam[] pl = 
            { 
                new NewSqlParam("@usrid",SqlDbType.Int,uinf.UserID), new NewSqlParam("@mrid",SqlDbType.Int,mrid),new NewSqlParam("@rc_type",SqlDbType.TinyInt,eturu) 
            };
            // The DataTable is filled by the sEvrakPaylas procedure using the user, document and
            // kind parameters built above.
            db.FillObj<DataTable>(ref dt, "sEvrakPaylas", "", false, pl);

            if (dt != null && dt.Rows.Count > 0)
            {

                string HTMLtable = "<table width=\"100%\" class=\"gridtable\"><tr><th colspan=\"6\">Paylaşılmış Kullanıcı ve Kullanıcı Grupları</th></tr>" +
                                   "<tr><th>Kullanıcı Şubesi</th><th>Paylaşılan Kullanıcı</th><th>Paylaşım Tarihi</th><th>Okunma Tarihi</th><th>Son Kull.Trh.</th><th>&nbsp;</th></tr>";
                string HTMLrow = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td>" +
                                "<td><img src=\"images/btn110.png\" onclick=\"dltrow('{5}')\" /></td>" +
                                "</tr>";
                string HTMLgroup = "<tr><td colspan=\"6\"><b>{0}</b>&nbsp;<img src=\"images/btn49.png\" onclick=\"dltgroup('{1}')\" /></td></tr>" +
                                   "<tr><td colspan=\"6\"><div><table style=\"width:100%\">";

                string HTMLhtml = "";

                int cnt = 0;
                int firstid = -1;

                foreach (DataRow dr in dt.Rows)
                {
                    // Counts rows so the last row can close an open group table.
                    cnt++;

                    // Direct share: the row's remove token uses the ";HF0_1X" suffix that
                    // Page_Load checks for hf01x.
                    if (Convert.ToInt32(dr[6]) == -1)
                    {
                        #region "free user"
                        RTNvalue1 = dr[0].ToString() + ";" + ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";HF0_1X");
                        // The columns follow the header: branch, user, share date, read date and
                        // last-use date; the two dates show as "dd.MM.yyyy HH:mm", or "---" when
                        // null.
                        HTMLhtml += (string.Format(HTMLrow, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()),
                            dr[3].ToString(),
                            dr[4] == DBNull.Value ? "---" : Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"),
                            dr[5] == DBNull.Value ? "---" : Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"),
                            RTNvalue1));
                        #endregion
                    }
                    else
                    {
                        // The group id changed from the previous row, so the previous group's
                        // nested table is closed before a new one starts.
                        if ((firstid != -1) && (firstid != Convert.ToInt32(dr[6])))
                        {
                            #region "next group"
                            HTMLhtml += "</table></div>";// grid ve div kapanıyor

                            firstid = -1;
                            #endregion
                        }//P >3

                        // First row of a group: the header gets the group id with the ";HF0_2X"
                        // token checked by the hf02x handler, followed by this row.
                        if ((firstid == -1) && (Convert.ToInt32(dr[6]) != -1))
                        {
                            #region "first group"

                            RTNvalue1 = dr[6].ToString() + ";" + ixfx.Str2SHA(dr[6].ToString() + uinf.sesID + ";HF0_2X");

                            db.ClearParams();

                            object[] ol = new object[1];
                            db.NewParam("@rid", Convert.ToInt32(dr[6]));
                            // Looks up the group name; when no single value comes back a
                            // placeholder name is shown instead.
                            db.GetValues("sUserGroups4", "groupName", ref ol, SQLObjectType.SP_func);
                            if (ol == null || ol.Length != 1)
                            {
                                HTMLhtml += (string.Format(HTMLgroup, "#Tanımsız grup", RTNvalue1));
                            }
                            else
                            {
                                HTMLhtml += (string.Format(HTMLgroup, HttpUtility.HtmlEncode(ol[0].ToString()), RTNvalue1));
                            }

                            RTNvalue1 = dr[0].ToString() + ";" + ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";HF0_1X");

                            HTMLhtml += (string.Format(HTMLrow, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()),
                                dr[3].ToString(),
                                dr[4] == DBNull.Value ? "---" : Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"),
                                dr[5] == DBNull.Value ? "---" : Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"),
                                RTNvalue1));
                            #endregion

                            // Closes the nested table when this opening row is also the last row.
                            // For group ids -1, 7, 7, 9 the rows go: direct row, open group 7, add
                            // to 7, close 7 and open 9, then close 9 as the last row.
                            if (cnt == dt.Rows.Count)
                            {
                                HTMLhtml += "</table></div>";// grid ve div kapanıyor                            
                            }
                        }//P >1
                        else if ((firstid != -1) && (firstid == Convert.ToInt32(dr[6])))
                        {
                            #region "different user"
                            RTNvalue1 = dr[0].ToString() + ";" + ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";HF0_1X");
                            HTMLhtml += (string.Format(HTMLrow, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()),
                                dr[3].ToString(),
                                dr[4] == DBNull.Value ? "---" : Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"),
                                dr[5] == DBNull.Value ? "---" : Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"),
                                RTNvalue1));

                            if (cnt == dt.Rows.Count)
                            {
                                HTMLhtml += "</table></div>";// grid ve div kapanıyor                            
                            }
                            #endregion
                        }//P >2
                    }// >else
                    // Remembers this row's group id, including -1 after a direct row, so the next
                    // row can tell whether it continues a group.
                    firstid = Convert.ToInt32(dr[6]);
                }//foreach

                // Only the outer table is closed here; nested group tables were closed inside the
                // loop.
                Literal1.Text = HTMLtable + HTMLhtml + "</table>";
            }//p1
            else
            {
                // Shown when the procedure returns no rows or no table.
                Literal1.Text = "<div><b>Kayıt bulunamadı.</b></div>";
            }
        }//gdba
    }
    /// <summary>
    /// Rebuilds the grid from the database without changing any share.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        prepareHtmlGrid();
    }
}
