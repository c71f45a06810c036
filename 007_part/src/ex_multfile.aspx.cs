/*
 * Shows the attachment list for one record chosen by query string, in one of four modes, and lets
 * the user run a per-row command on it. On the first request, Page_Load reads the record value,
 * the mode and a flag from the query string. It checks them against the Str2SHA digest passed in
 * "@@" and stores them in view state through tmpIDx, svtp and fldlt, so postbacks reuse them
 * without the query string. The grid is filled only while Hidden1 holds "1". GridView1_RowCommand
 * reruns the same fill after its command, and GridView1_RowDataBound sets up each row's image and
 * button from the same view-state values.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using nsUser;

public partial class multifileTmp : System.Web.UI.Page
{
    /// <summary>
    /// Loaded anew in every Page_Load, which runs before the grid event handlers, because page
    /// fields do not survive between requests.
    /// </summary>
    private UserInf uinf = null;

    /// <summary>
    /// Value of the "@" query key, kept in view state across postbacks; reads -1 until Page_Load
    /// stores it.
    /// </summary>
    private int tmpIDx
    {
        get
        {
            if (ViewState["tmpIDx"] == null)
                return -1;
            return Convert.ToInt32(ViewState["tmpIDx"]);
        }
        set
        {
            ViewState["tmpIDx"] = value;
        }
    }

    /// <summary>
    /// Value of the "@@@" query key, from 1 to 4 once Page_Load accepts it; reads -1 when nothing
    /// has been stored.
    /// </summary>
    private short svtp
    {
        get
        {
            if (ViewState["svtp"] == null)
                return -1;
            return Convert.ToInt16(ViewState["svtp"]);
        }
        set
        {
            ViewState["svtp"] = value;
        }
    }

    /// <summary>
    /// Flag string, set to "1" or "0" by Page_Load; it defaults to "1" when view state holds
    /// nothing. "1" lets GridView1_RowCommand act and keeps the row button visible.
    /// </summary>
    private string fldlt
    {
        get
        {
            if (ViewState["fldlt"] == null)
                return "1";
            return ViewState["fldlt"].ToString();
        }
        set
        {
            ViewState["fldlt"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        // Checked on every request, postbacks included, since uinf is rebuilt each time and later
        // code dereferences it.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        if (!IsPostBack)
        {
            string[] rqs = Request.QueryString.AllKeys;
            string d5 = string.Empty;

            // More than four query keys is rejected outright; the page reads only "@", "@@", "@@@"
            // and "@@@@".
            if ((rqs == null) || (rqs.Length > 4))
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            try
            {
                // A missing "@" makes ToString throw on null and a non-numeric one makes Convert
                // throw; both end in the catch.
                tmpIDx = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
                return;
            }

            try
            {
                svtp = Convert.ToInt16(Request.QueryString["@@@"].ToString());
                if ((svtp < 1) || (svtp > 4))
                {
                    Response.Redirect("timeout.aspx?@=7");
                    return;
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
                return;
            }

            // Only the exact text "1" gives "1"; any other value, such as "0" or "yes", gives "0",
            // and an absent key gives "1".
            if (Request.QueryString["@@@@"] != null)
            {
                if (Request.QueryString["@@@@"].ToString() == "1")
                    fldlt = "1";
                else
                    fldlt = "0";
            }
            else
                fldlt = "1";

            // A missing "@@" key throws into the catch, and an empty one is rejected just below,
            // before any digest comparison.
            try
            {
                d5 = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            if (d5 == "")
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }
            
            // Each mode appends its own suffix to tmpIDx and the session ID before hashing, so a
            // digest made for another mode or session fails. For example, tmpIDx 42 in mode 2
            // needs "@@" to equal Str2SHA of "42" + sesID + the mode-2 suffix.
            if (svtp == 1)
            {
                if (fscls.ixfx.Str2SHA(tmpIDx.ToString() + uinf.sesID + "1F?x") != d5)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 2)
            {
                if (fscls.ixfx.Str2SHA(tmpIDx.ToString() + uinf.sesID + "1_fY-") != d5)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 3)
            {
                if (fscls.ixfx.Str2SHA(tmpIDx.ToString() + uinf.sesID + "1_Fx*") != d5)
                {
                    Response.Redirect("timeout.aspx?@=5");
                    return;
                }
            }
            else if (svtp == 4)
            {
                // Only mode 4 picks its suffix by fldlt, so here the digest also fixes the flag;
                // for modes 1 to 3 the "@@@@" value is not part of the hash.
                if (fldlt == "1")
                {
                    if (fscls.ixfx.Str2SHA(tmpIDx.ToString() + uinf.sesID + "1_@X*") != d5)
                    {
                        Response.Redirect("timeout.aspx?@=5");
                        return;
                    }
                }
                else
                {
                    if (fscls.ixfx.Str2SHA(tmpIDx.ToString() + uinf.sesID + "1=Wq?") != d5)
                    {
                        Response.Redirect("timeout.aspx?@=5");
                        return;
                    }
                }
            }
        }

        // Sits outside the IsPostBack check, so it also fires on postbacks while Hidden1 is "1".
        // Setting "2" afterwards keeps later postbacks from refilling unless Hidden1 is set back
        // to "1".
        if (Hidden1.Value == "1")
        {
            using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
            {
                // The mode picks which name FillObj receives, and all four pass tmpIDx as @gxID.
                // Since svtp was limited to 1 to 4, exactly one branch runs.
                if (svtp == 1)
                {
                    dx.FillObj(ref GridView1,
                        "sgxDosyaEkleriTmp", "",
                        false, 
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                }
                else if(svtp == 2)
                {
                    dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri0", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                }
                else if (svtp == 3)
                {
                    dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri1", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                }
                else if (svtp == 4)
                {
                    dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri2", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                }
            }
            Hidden1.Value = "2";
        }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "sec")
        {
            object x = e.CommandArgument;

            // The command is ignored when fldlt is "0", matching RowDataBound hiding the button
            // then. A null argument is ignored too, while a non-numeric one makes Convert.ToInt32
            // throw.
            if ((x != null) && (fldlt == "1"))
            {
                using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
                {
                    // Sends the mode, the row's ekID, tmpIDx, the user ID and the client address
                    // to dgxDosyaEkleri in one ExcQuery call.
                    dx.NewParam("@svtp", svtp, "");
                    dx.NewParam("@ekID", Convert.ToInt32(x), "");
                    dx.NewParam("@gxEvrakID", tmpIDx, "");
                    dx.NewParam("@usrID", uinf.UserID, "");
                    dx.NewParam("@userIP", Request.UserHostAddress, "");

                    dx.ExcQuery("dgxDosyaEkleri");
                }

                // A second gdba instance rebinds the grid with the same per-mode names as
                // Page_Load, so the list is reloaded after the call above.
                using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
                {
                    if (svtp == 1)
                    {
                        dx.FillObj(ref GridView1,
                        "sgxDosyaEkleriTmp", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                    }
                    else if (svtp == 2)
                    {
                        dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri0", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                    }
                    else if (svtp == 3)
                    {
                        dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri1", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                    }
                    else if (svtp == 4)
                    {
                        dx.FillObj(ref GridView1,
                        "sgxDosyaEkleri2", "",
                        false,
                        new nsAlnovia.NewSqlParam("@gxID", SqlDbType.Int, tmpIDx));
                    }
                }
            }
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // ekID feeds the row's click script below; Convert.ToInt32 throws on a DBNull value.
            int ekID = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "ekID"));

            HtmlImage Image2 = e.Row.Cells[3].FindControl("flGoster") as HtmlImage;

            // Hides the row's command button in cell 2 when fldlt is "0", in line with RowCommand
            // refusing the command then.
            if(fldlt == "0")
                (e.Row.Cells[2].FindControl("lnksbSec") as System.Web.UI.WebControls.ImageButton).Visible = false;

            // The click script comes from ppareFileScript with mode, tmpIDx, ekID and session ID,
            // so each row's image is tied to its own ekID and the current session.
            if (Image2 != null)
            {
                Image2.Attributes.Add("onclick", (
                    nsStcCls.StcCls.ppareFileScript(svtp, tmpIDx, ekID, uinf.sesID)));
            }
        }
    }
}
