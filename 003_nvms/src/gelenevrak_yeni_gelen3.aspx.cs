/*
 * Shows the records tied to the current user's ID as a list paged 20 rows at a time, switching
 * between two sets by a read flag kept in ViewState. rcc fetches the total from rcKalem2User into
 * max, resets start and draws page one. FillDBGrid renders any offset from sKalem2User as
 * hand-built HTML in dvRecList. The paging and go buttons move start and redraw, then objstatus
 * sets which buttons are enabled. IDs posted in srcx can be updated in bulk through uKalem2User,
 * after which the list is rebuilt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using nsAlnovia;
using fscls;
using nsStcCls;

public partial class gelenevrak_yeni_gelen3 : System.Web.UI.Page
{
    // isOk true,false : okunanlar, okunmayanlar
    private bool _isOk
    {
        // With no ViewState entry the getter yields false, the same value Page_Load sets on the
        // first request.
        get
        {
            if (ViewState["ok1"] != null)
                return Convert.ToBoolean(ViewState["ok1"]);
            else
                return false;
        }
        set
        {
            ViewState["ok1"] = value;
        }
    }
    /// <summary>
    /// -1 means no count yet; Page_Load calls rcc whenever it sees -1, and ViewState carries the
    /// count across postbacks so paging reuses it.
    /// </summary>
    private int max
    {
        get
        {
            if (ViewState["max"] != null)
                return Convert.ToInt32(ViewState["max"]);
            else
                return -1;
        }
        set
        {
            ViewState["max"] = value;
        }
    }
    private int start
    {
        get
        {
            if (ViewState["start"] != null)
                return Convert.ToInt32(ViewState["start"]);
            else
                return 0;
        }
        set
        {
            ViewState["start"] = value;
        }
    }

    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect with only a URL ends the request, so later code does not run with a
        // null uinf.
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (!IsPostBack)
        {
            _isOk = false; //  okunmamışları gösterecek.
        }

        if (max == -1)
            rcc();
    }

    private void rcc()
    {
        dvRecList.InnerHtml = "";
        using (gdba G = new gdba())
        {
            max = -1;
            start = 0;

            G.NewParam("@u_rid", uinf.UserID);
            G.NewParam("@Okundu", _isOk);

            ExType X = G.ExcQuery("rcKalem2User", SQLReturnType.Scalar);

            max = X.ReturnVal;
        }

        FillDBGrid(0);
        objstatus();

        // This runs after objstatus so these disables win: with max 15, objstatus at start 0
        // leaves next and last enabled, and this turns them off.
        if (max <= 20)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            btngo.Enabled = false;

            if (max == 0)
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }
    }
    /// <summary>
    /// Rebuilds dvRecList from scratch: opens a table, appends one row per record that sKalem2User
    /// returns for offset iprm, closes the table and writes the status text.
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        dvRecList.InnerHtml = "<table id=\"tblRecList\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\" >";
        using (gdba G = new gdba())
        {
            DataTable dt = new DataTable();

            NewSqlParam[] pr =
				                {
					                new NewSqlParam("@u_rid",SqlDbType.Int ,uinf.UserID),
                                    new NewSqlParam("@Okundu",SqlDbType.Bit ,this._isOk),
                                    new NewSqlParam("@srec",SqlDbType.Int ,iprm)
				                };

            G.FillObj<DataTable>(ref dt, "sKalem2User", "", false, pr);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Flips on each row so that rows alternate between the srowLeftMenu1 and
                // srowLeftMenu2 classes.
                bool tc = false;

                foreach (DataRow r in dt.Rows)
                {
                    string href = string.Empty;
                    string fntw = "";
                    string strstyle = "";
                    // A false column 7 makes the row bold; fntw then also decides the link below,
                    // giving @@@=-1 when column 7 is true and @@@=0 when it is false.
                    if (!Convert.ToBoolean(r[7]))
                    {
                        fntw = " style=\"font-weight:bold;\" ";
                    }
                    // The cell text is the formatted date from column 4 followed by the
                    // HTML-encoded columns 2 and 5 on two lines.
                    string _cnts = r[4].prepareDate("") + "&nbsp;&nbsp;&nbsp;" + HttpUtility.HtmlEncode(r[2].ToString()) +
                            "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(r[5].ToString());

                    // Rows whose column 9 equals 1 are wrapped in red text.
                    if (Convert.ToInt16(r[9]) == 1)
                    {
                        _cnts = "<span style=\"color:red;\">" + _cnts + "</span>";
                    }
                    if (fntw == "")
                    {
                        // @@ carries Str2SHA of the record ID, uinf.sesID and a constant joined
                        // together, so the link value changes with the session.
                        href = "gelenevrak_detay.aspx?@=" + r[1].ToString() + "&@@=" + (r[1].ToString() + uinf.sesID + "Ge@9_x01").Str2SHA() + "&@@@=-1";
                    }
                    else
                    {
                        href = "gelenevrak_detay.aspx?@=" + r[1].ToString() + "&@@=" + (r[1].ToString() + uinf.sesID + "Ge@9_x01").Str2SHA() + "&@@@=0";
                    }

                    // When _isOk is false each row gets a checkbox whose click passes the record
                    // ID plus a trailing comma to the client-side rcChk.
                    if (!_isOk)
                    {

                        if (!Convert.ToBoolean(r[7]))
                        {
                            strstyle = "style=\"font-weight:bold;\"";
                        }

                        string imgK = "<input id=\"rx{0}\" type=\"checkbox\" onclick=\"rcChk('{1}');\"  />";
                        if (tc == false)
                        {
                            dvRecList.InnerHtml += "<tr><td width=\"20px\">" + string.Format(imgK, r[1].ToString(), r[1].ToString() + ",") + "</td>" +
                                    "<td " + strstyle + " class=\"srowLeftMenu1\" title=\"Evrak No: " + HttpUtility.HtmlEncode(r[3].ToString()) + " - Okuma Tarihi :" + r[6].prepareDateFull() + "\"" +
                                    " onclick=\"rdit(this); GoIFrame2(this,'" + href + "');\">" + _cnts + "</td></tr>";
                            tc = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<tr><td width=\"20px\">" + string.Format(imgK, r[1].ToString(), r[1].ToString() + ",") + "</td>" +
                                   "<td " + strstyle + " class=\"srowLeftMenu2\" title=\"Evrak No: " + HttpUtility.HtmlEncode(r[3].ToString()) + " - Okuma Tarihi :" + r[6].prepareDateFull() + "\"" +
                                   " onclick=\"rdit(this); GoIFrame2(this,'" + href + "');\">" + _cnts + "</td></tr>";
                            tc = false;
                        }
                    }
                    else
                    {
                        // Otherwise a fixed image replaces the checkbox and no bold style is put
                        // on the cell.
                        if (tc == false)
                        {
                            dvRecList.InnerHtml += "<tr><td width=\"20px\"><img src=\"images/btn134.png\" /></td>" +
                                    "<td class=\"srowLeftMenu1\" title=\"Evrak No: " + HttpUtility.HtmlEncode(r[3].ToString()) + " - Okuma Tarihi :" + r[6].prepareDateFull() + "\"" +
                                    " onclick=\"rdit(this); GoIFrame2(this,'" + href + "');\">" + _cnts + "</td></tr>";
                            tc = true;
                        }
                        else
                        {
                            dvRecList.InnerHtml += "<tr><td width=\"20px\"><img src=\"images/btn134.png\" /></td>" +
                                   "<td class=\"srowLeftMenu2\" title=\"Evrak No: " + HttpUtility.HtmlEncode(r[3].ToString()) + " - Okuma Tarihi :" + r[6].prepareDateFull() + "\"" +
                                   " onclick=\"rdit(this); GoIFrame2(this,'" + href + "');\">" + _cnts + "</td></tr>";
                            tc = false;
                        }
                    }
                }
            }
            else
                dvRecList.InnerHtml += "<tr><td><b>Kayıt bulunamadı.</b></td></tr>";
        }
        dvRecList.InnerHtml += "</table>";

        // The range always spans 20: max 45 at offset 40 shows 45 with range 41 - 60.
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";
    }

    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }
    /// <summary>
    /// Clamps at zero: from start 10 it shows offset 0, and from start 40 it shows offset 20.
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {

        if (start - 20 < 0)
        {
            start = 0;
            FillDBGrid(0);
        }
        else
        {
            FillDBGrid(start - 20);
            start = start - 20;
        }
        objstatus();
    }
    /// <summary>
    /// Past the end it aligns the page to the last 20 rows: with max 45, start 20 moves to 40, and
    /// from 40 (61 &gt; 45) start becomes 25.
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        if (start + 20 + 1 > max)
        {
            start = max - 20;
            FillDBGrid(start);
        }
        else
        {
            start = start + 20;
            FillDBGrid(start);
        }
        objstatus();
    }
    /// <summary>
    /// Start of the final block: max 45 gives 45 % 20 = 5, so start 40; max 60 gives remainder 0,
    /// so start 40.
    /// </summary>
    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int i = max % 20;
        if (i == 0)
            i = max - 20;
        else
            i = max - i;

        start = i;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// Turns every button on, then disables first and prior on page one, or next and last when the
    /// page reaches max; because of the else, a one-page list keeps next and last enabled, which
    /// rcc then turns off.
    /// </summary>
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        btngo.Enabled = true;

        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
        }
        else
            if (start + 20 >= max)
            {
                btnnext.Enabled = false;
                btnlast.Enabled = false;
            }
    }
    /// <summary>
    /// Treats txtGo as a 1-based page number: page 3 becomes offset 40, an offset above max goes to
    /// the last page, and zero, negative or unparsable input goes to the first.
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int xt = -1;
        try
        {
            // Empty or non-numeric text throws here and is swallowed, leaving xt at -1.
            xt = Convert.ToInt32(txtGo.Text);
        }
        catch
        { }

        if (xt - 1 > -1)
        {
            xt = 20 * (xt - 1);
            if (xt > max)
            {
                btnlast_Click(btnlast, null);
                return;
            }

            start = xt;

            FillDBGrid(xt);
            objstatus();
        }
        else
        {
            txtGo.Text = "";
            btnfirst_Click(btnfirst, null);
        }
    }
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        rcc();
    }
    /// <summary>
    /// Value 0 clears _isOk and shows the bulk select and confirm buttons; any other value sets
    /// _isOk and hides them, then rcc recounts under the new flag.
    /// </summary>
    protected void drpSubeSec6_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (drpSubeSec6.SelectedValue == "0")
        {
            _isOk = false;
            btnTumunuSec.Visible = true;
            btnTopluOnay.Visible = true;

        }
        else
        {
            _isOk = true;
            btnTumunuSec.Visible = false;
            btnTopluOnay.Visible = false;
        }
        rcc();
    }
    /// <summary>
    /// Does nothing when srcx is empty; otherwise its IDs go with the user ID and client IP to
    /// uKalem2User, then the field and preview frame are reset and the list is recounted.
    /// </summary>
    protected void btnTopluOnay_Click(object sender, EventArgs e)
    {
        if (this.srcx.Value != "")
        {
            using (gdba D = new gdba())
            {
                D.NewParam("@urid", uinf.UserID);
                D.NewParam("@recIds", this.srcx.Value);
                D.NewParam("@userIP", Request.UserHostAddress);

                D.ExcQuery("uKalem2User", SQLReturnType.NonQuery);
            }
            srcx.Value = "";

            this.ifrmPreview.Attributes["src"] = "htmlfl/NoMessage.htm";
            rcc();
        }
    }
}
