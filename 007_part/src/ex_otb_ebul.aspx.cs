/*
 * Lets a visitor look up a record on one of three tabs and get per-row download links. Page_Load
 * sets the title and shows the image check when the imgValidator_ebul setting is "1". Each Find
 * button clears both grids, passes chkCaptia, cleans its inputs and fills one grid, while the New
 * buttons only reset their tab's inputs. Tab 1 decrypts the typed key and fills GridView2 through
 * csdisi_evrakbul2 only when its number matches the typed one; tabs 2 and 3 send the cleaned
 * inputs to csdisi_evrakbul with @evtturu 0 or 1. The RowDataBound handlers encrypt row IDs with a
 * session-bound key into links to sdisi_evrak_indir.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using fscls;
using nsUser;

public partial class ebul : System.Web.UI.Page
{
    /// <summary>
    /// Instance fields, so values assigned to them last only for the current request.
    /// </summary>
    private string _txtbarnum = string.Empty;
    private string _txtkrksnum = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Runs only on the first load; the grids stay hidden until a Find button makes one
            // visible.
            lblTitle.Text = "<<< " + nsStcCls.StcCls.getWebConfigValue("company") + " Evrak Sorgula >>>";

            GridView1.Visible = false;
            GridView2.Visible = false;

            if (nsStcCls.StcCls.getWebConfigValue("imgValidator_ebul") == "1")
            {
                loginvalidator.Visible = true;
                img1.ImageUrl = "ImageValidator.ashx";
            }
            else
                loginvalidator.Visible = false;
        }
    }

    /// <summary>
    /// Returns true without checking when the setting is not "1". Otherwise it compares the typed
    /// text with Session["vld"], ignoring case, so "aB3x" matches "AB3X". The session value is
    /// removed and the box cleared before comparing, so each code can be tried only once. A missing
    /// session value throws on ToString and yields false with no message set.
    /// </summary>
    private bool chkCaptia()
    {
        bool sonuc = false;
        if (nsStcCls.StcCls.getWebConfigValue("imgValidator_ebul") == "1")
        {
            try
            {
                string _s = Session["vld"].ToString();
                Session.Remove("vld");
                string _s2 = txtvalidator.Text;
                txtvalidator.Text = "";
                if (String.Compare(_s, _s2, true) != 0)
                {
                    sonuc = false;
                    lblerrr.Text = "Doğrulama Geçersiz!";
                    formstatus.Value = "1";
                }
                else
                    sonuc = true;
            }
            catch
            {
                sonuc = false;            
            }
        }
        else        
            sonuc = true;
    
        return sonuc;
    }

    /// <summary>
    /// Each New button clears its tab's two inputs and records that tab's index, 0 to 2, in
    /// activeTab.
    /// </summary>
    protected void btnYeni1_Click(object sender, System.EventArgs e)
    {
        txtbarnum1.Text = "";
        txtkrksnum1.Text = "";
        
        txtbarnum1.Focus();
        activeTab.Value = "0";
    }

    protected void btnYeni2_Click(object sender, System.EventArgs e)
    {
        txtbarnum2.Text = "";
        txtkrksnum2.Text = "";

        txtbarnum2.Focus();
        activeTab.Value = "1";
    }

    protected void btnYeni3_Click(object sender, System.EventArgs e)
    {
        txtbarnum3.Text = "";
        txtkrksnum3.Text = "";

        txtbarnum3.Focus();
        activeTab.Value = "2";
    }

    protected void btnBul1_Click(object sender, System.EventArgs e)
    {
        activeTab.Value = "0";

        // Both grids are emptied before the image check, so a failed check or bad input leaves no
        // earlier results on screen.
        GridView1.Visible = false;
        GridView2.Visible = true;

        GridView1.DataSource = null;
        GridView1.DataBind();
        GridView2.DataSource = null;
        GridView2.DataBind();
     
        if (!chkCaptia())
            return;

        // Apostrophes become spaces and the ends are trimmed, so "12'3 " becomes "12 3".
        string tstnum = txtbarnum1.Text.Replace('\'', ' ').Trim();
        string key = txtkrksnum1.Text.Replace('\'', ' ').Trim();

        if (!nsStcCls.StcCls.checkInt(tstnum))
        {
            lblerrr.Text = "Evrak No geçersiz. Sayısal değer olmalı!";
            formstatus.Value = "1";
            return;
        }


        string vl = "";

        int yl = 0;
        int kln = 0;
        int nmr = 0;
        bool err = false;

        try
        {
            // The key goes through Base64StringToStr and then DecryptString with ixfx.sdeb; any
            // failure here or in the parsing below lands in the catch with message (1).
            vl = ixfx.Base64StringToStr(key);
            vl = ixfx.DecryptString(vl, ixfx.sdeb);

            string[] p = vl.Split(' ');
            // The plaintext must have exactly two space-separated parts. In the first part,
            // characters 1 and 2 give the year after 2000 and the rest from index 3 gives kln, so
            // "X24117" yields 2024 and 117; the second part is the number.
            if ((p != null) && (p.Length == 2))
            {
                //--yyyyKalem(11)
                yl = Convert.ToInt32(p[0].Substring(1, 2)) + 2000;
                kln = Convert.ToInt32(p[0].Substring(3));
                nmr = Convert.ToInt32(p[1]);

                // err ends true only on a match, compared as text after int parsing, so a typed
                // "0123" fails against 123 because "123" differs.
                if (nmr.ToString() == tstnum)
                    err = true;
            }            
        }
        catch (Exception)
        {
            lblerrr.Text = "Evrak Parametresi geçersiz (1) !";
            formstatus.Value = "1";
            return;
        }
        
        // Only the decrypted year, kln and number plus the client address go to csdisi_evrakbul2;
        // the typed key itself is not sent.
        if (err)
        {
            _txtbarnum = txtbarnum1.Text;
            _txtkrksnum = txtkrksnum1.Text;

            using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
            {
               
                dx.FillObj(ref GridView2,
                    "csdisi_evrakbul2", "",
                    false,
                    new nsAlnovia.NewSqlParam("@yil", System.Data.SqlDbType.Int, yl),
                    new nsAlnovia.NewSqlParam("@kalem", System.Data.SqlDbType.Int, kln),
                    new nsAlnovia.NewSqlParam("@evrakno", System.Data.SqlDbType.Int, nmr),
                    new nsAlnovia.NewSqlParam("@userIP", System.Data.SqlDbType.VarChar, Request.UserHostAddress));
            }
        }
        else
        {
            // Reached when the plaintext does not split into two parts or its number differs from
            // the typed one.
            lblerrr.Text = "Evrak Parametresi geçersiz (2) !";
            formstatus.Value = "1";
        }
    }

    protected void btnBul2_Click(object sender, System.EventArgs e)
    {
        activeTab.Value = "1";

        GridView1.Visible = true;
        GridView2.Visible = false;

        GridView1.DataSource = null;
        GridView1.DataBind();
        GridView2.DataSource = null;
        GridView2.DataBind();

        if (!chkCaptia())
            return;

        lblerrr.Text = "";

        // The cleaned values are written back into the text boxes, so the search uses, and the
        // user sees, the same text.
        txtbarnum2.Text = txtbarnum2.Text.Replace('\'', ' ').Trim();
        txtkrksnum2.Text = txtkrksnum2.Text.Replace('\'', ' ').Trim();

        // Both inputs are required; either one empty after trimming stops the search with a
        // message.
        if ((txtbarnum2.Text.Length == 0) || (txtkrksnum2.Text.Length == 0))
        {
            lblerrr.Text = "Arama kriterleri veri içermeli!";
            formstatus.Value = "1";
            return;
        }

        _txtbarnum = txtbarnum2.Text;
        _txtkrksnum = txtkrksnum2.Text;

        using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
        {
            // Tab 2 sends @evtturu 0; btnBul3 runs the same path with 1.
            dx.FillObj(ref GridView1,
                        "csdisi_evrakbul", "",
                        false,
                        new nsAlnovia.NewSqlParam("@evtturu", System.Data.SqlDbType.SmallInt, 0),
                        new nsAlnovia.NewSqlParam("@userIP", System.Data.SqlDbType.VarChar, Request.UserHostAddress),
                        new nsAlnovia.NewSqlParam("@pibar", System.Data.SqlDbType.VarChar, txtbarnum2.Text),
                        new nsAlnovia.NewSqlParam("@krksnum", System.Data.SqlDbType.VarChar, txtkrksnum2.Text));
        }
    }

    protected void btnBul3_Click(object sender, System.EventArgs e)
    {
        activeTab.Value = "2";

        GridView1.Visible = true;
        GridView2.Visible = false;

        GridView1.DataSource = null;
        GridView1.DataBind();
        GridView2.DataSource = null;
        GridView2.DataBind();

        if (!chkCaptia())
            return;

        lblerrr.Text = "";

        txtbarnum3.Text = txtbarnum3.Text.Replace('\'', ' ').Trim();
        txtkrksnum3.Text = txtkrksnum3.Text.Replace('\'', ' ').Trim();

        if ((txtbarnum3.Text.Length == 0) || (txtkrksnum3.Text.Length == 0))
        {
            lblerrr.Text = "Arama kriterleri veri içermeli!";
            formstatus.Value = "1";
            return;
        }

        _txtbarnum = txtbarnum3.Text;
        _txtkrksnum = txtkrksnum3.Text;

        using (nsAlnovia.gdba dx = new nsAlnovia.gdba())
        {
            // Same as btnBul2 apart from @evtturu 1 and the tab 3 inputs.
            dx.FillObj(ref GridView1,
                        "csdisi_evrakbul", "",
                        false,
                        new nsAlnovia.NewSqlParam("@evtturu", System.Data.SqlDbType.SmallInt, 1),
                        new nsAlnovia.NewSqlParam("@userIP", System.Data.SqlDbType.VarChar, Request.UserHostAddress),
                        new nsAlnovia.NewSqlParam("@pibar", System.Data.SqlDbType.VarChar, txtbarnum3.Text),
                        new nsAlnovia.NewSqlParam("@krksnum", System.Data.SqlDbType.VarChar, txtkrksnum3.Text));
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object gxEvrakID = DataBinder.Eval(e.Row.DataItem, "gxEvrakID");
            object gisb = DataBinder.Eval(e.Row.DataItem, "gisbID");
            object rtx = DataBinder.Eval(e.Row.DataItem, "rc_type");

            HtmlImage fl = e.Row.Cells[0].FindControl("flGoster") as HtmlImage;

            // A link is added only when all three columns and the image are found. The plaintext
            // joins the values with "#", for example "10#5#2", and the key appends
            // Session.SessionID to ixfx.sdeb, tying the token to the current session ID.
            if ((gxEvrakID != null) && (gisb != null) && (rtx != null) && (fl != null))
            {
                string sr = ixfx.StrToBase64String(ixfx.EncryptString(gxEvrakID.ToString() + "#"
                    + gisb.ToString() + "#" + rtx.ToString(), ixfx.sdeb + Session.SessionID)); 
                fl.Attributes.Add("onclick", "javascript:OpenPageX('sdisi_evrak_indir.aspx?@=" + sr + "','zipx',200,350)");
            }
        }
    }

    protected void GridView2_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object gxEvrakID = DataBinder.Eval(e.Row.DataItem, "giEvrakID");
            object gisb = DataBinder.Eval(e.Row.DataItem, "gisbID");

            HtmlImage fl = e.Row.Cells[0].FindControl("flGoster2") as HtmlImage;

            // Same token shape as GridView1, but the ID comes from giEvrakID and the third part is
            // always "3", for example "10#5#3".
            if ((gxEvrakID != null) && (gisb != null) && (fl != null))
            {
                string sr = ixfx.StrToBase64String(ixfx.EncryptString(gxEvrakID.ToString() + "#"
                    + gisb.ToString() + "#" + "3", ixfx.sdeb + Session.SessionID));
                fl.Attributes.Add("onclick", "javascript:OpenPageX('sdisi_evrak_indir.aspx?@=" + sr + "','zipx',200,350)");
            }
        }
    }
    /// <summary>
    /// Sends the visitor to elogin.aspx.
    /// </summary>
    protected void btnAnaSayfa_Click(object sender, EventArgs e)
    {
        Response.Redirect("elogin.aspx");
    }
}
