/*
 * Shows a paged list of records for the signed-in user, 20 at a time, drawn from stored procedures
 * and filtered by unit, year, subject and pin. Filter choices and paging position are kept in
 * ViewState, so they survive postbacks. A query string value of 2 for "@" switches every procedure
 * name and detail link to the "_a" variants. rcc counts the matching rows and shows the first
 * page. The paging buttons set start and call FillDBGrid. Each of these paths ends in objstatus,
 * which enables or disables the navigation buttons.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsTmpTbl;
using nsUser;
using nsAlnovia;
using nsStcCls;

public partial class gelenevrak : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected new System.Web.HttpApplication ApplicationInstance
    {
       get
       {
           return this.Context.ApplicationInstance;
       }
    }

    /// <summary>
    /// Procedure and page-name suffix: empty normally, "_a" once the query string selects it;
    /// stored in ViewState, so it stays in force on later postbacks.
    /// </summary>
    private string _tblx
    {
        get
        {
            if (this.ViewState["tblx"] == null)
                return "";
            else
                return this.ViewState["tblx"].ToString();
        }
        set
        {
            this.ViewState["tblx"] = value;
        }
    }

    /// <summary>
    /// Subject filter read from idkonusu in rcc; 0 when not set or not numeric.
    /// </summary>
    private int _sKonuID
    {
        get
        {
            if (this.ViewState["sKonuID"] == null)
                return 0;
            else
                return Convert.ToInt32(this.ViewState["sKonuID"]);
        }
        set
        {
            this.ViewState["sKonuID"] = value;
        }
    }

    private short prm
    {
        get
        {
            if (this.ViewState["prm"] == null)
                return -1;
            else
                return Convert.ToInt16(this.ViewState["prm"]);
        }
        set
        {
            this.ViewState["prm"] = value;
        }
    }

    /// <summary>
    /// Total matching row count returned by the count procedure; -1 means no count is loaded yet,
    /// which makes Page_Load call rcc.
    /// </summary>
    private int max
    {
        get
        {
            if (this.ViewState["max"] == null)
                return -1;
            else
                return Convert.ToInt32(this.ViewState["max"]);
        }
        set
        {
            this.ViewState["max"] = value;
        }
    }
    
    /// <summary>
    /// Zero-based offset of the first row on the current page; it moves in steps of 20.
    /// </summary>
    private int start
    {
        get
        {
            if (this.ViewState["start"] == null)
                return 0;
            else
                return Convert.ToInt32(this.ViewState["start"]);
        }
        set
        {
            this.ViewState["start"] = value;
        }
    }

    
    
    private int sbID
    { //subeid
        get
        {
            if (this.ViewState["sbID"] == null)
                return -1;
            else
                return Convert.ToInt32(this.ViewState["sbID"]);
        }
        set
        {
            this.ViewState["sbID"] = value;
        }
    }

    private int yil
    { //yil value
        get
        {
            if (this.ViewState["yil"] == null)
                return -1;
            else
                return Convert.ToInt32(this.ViewState["yil"]);
        }
        set
        {
            this.ViewState["yil"] = value;
        }
    }

    private UserInf uinf;
    private nsTmpTbl.PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The user info is needed by every query below for the user ID, type and session ID.
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        if (Request.QueryString.HasKeys())
        {
            try
            {
                // A missing "@" key or a non-numeric value throws, and the empty catch ignores it,
                // so _tblx keeps whatever ViewState already holds.
                short iprm = Convert.ToInt16(Request.QueryString["@"].ToString());
                if (iprm == 2)
                {
                    _tblx = "_a";
                }
            }
            catch
            {
            }
        }

        if (_tblx == "")
        {
            btnRefresh2.ToolTip = "Gelen Evrakları Yeniden Yükle";
            // Permissions are looked up by page name, so the "_a" mode is checked against the
            // archive page's rights.
            pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        else
        {
            btnRefresh2.ToolTip = "Arşiv Gelen Evrakları Yeniden Yükle";
            pp2u = new PgScrt().getPagePermissions("gelenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        }
        
            
        // The user needs both enter and search rights on the chosen page; lacking either one
        // redirects them.
        if (!pp2u.idEnter || !pp2u.idSearch)
        {
            Response.Redirect("timeout.aspx?@=4");
        }
        
       
        
        if(!IsPostBack)
        {
            if (_tblx == "")
            {
                // The picker call differs by mode. The box is made read-only below, so the subject
                // can only be set through the picker, which fills idkonusu.
                txtkonusu.Attributes["onclick"] = "sPicker(2,this,'',1);";
            }
            else
            {
                txtkonusu.Attributes["onclick"] = "sPicker(10,this,'',1);";
            }

            txtkonusu.Attributes["readonly"] = "readonly";


            // Loads the pin dialog template and fills its placeholders: each "%title" plus a flag
            // ID from sgxEvrak_Flags_Title becomes that row's HTML-encoded title.
            string sFlgPn = System.IO.File.ReadAllText(Request.MapPath("htmlfl/") + "pinDialog.html");
            sFlgPn = sFlgPn.Replace("%changeGxflagxx", "changeGxflag");

            using (gdba d = new gdba())
            {
                DataTable dt0 = new DataTable();
                d.FillObj(ref dt0, "sgxEvrak_Flags_Title", "", false, new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID));
                if (dt0 != null)
                {
                    foreach (DataRow dr in dt0.Rows)
                    {
                        sFlgPn = sFlgPn.Replace("%title" + dr[0].ToString(), HttpUtility.HtmlEncode(dr[1].ToString()));
                    }
                }
                dt0.Dispose();
                dynamicDiv1.Text = sFlgPn;



                d.ClearParams();
                {
                    DataTable dt = new DataTable();

                    if (_tblx == "")
                        d.FillObj(ref dt, "sGelenEvrakYil","",false);
                    else
                        d.FillObj(ref dt, "sGelenEvrakYil_a", "", false);

                    // When no years come back, the list gets only the current year, so drpYil
                    // always has a value.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            drpYil.Items.Add(new ListItem(dr[0].ToString(), dr[0].ToString()));
                        }
                        dt.Dispose();
                    }
                    else
                        drpYil.Items.Add(new ListItem(DateTime.Today.Year.ToString(), DateTime.Today.Year.ToString()));

                    {
                        // Users of type 5 get one entry per sUsers2Dep3 row, each with the user's
                        // own ID as its value, and the first real entry is preselected. Other
                        // users get the sEvrakCikisKalemi list with their subekalemID selected.
                        if (uinf.UserType == 5)
                        {
                            //BirimAmiri olarak girmis ona bagli tum evraklarin ID sini getirir
                            DataTable dtme2 = new DataTable();
                            d.FillObj(ref dtme2, "sUsers2Dep3","",false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                            drpBirim.Items.Clear();
                            drpBirim.Items.Add(new ListItem("Birim seçiniz", "-1"));
                            
                            foreach (DataRow dr in dtme2.Rows) {drpBirim.Items.Add(new ListItem(dr[1].ToString(), uinf.UserID.ToString()));}
                            if (drpBirim.Items.Count > 1) drpBirim.SelectedIndex = 1;
                        }
                        else 
                        {
                            //Yonetici - Tum evraklari ile Demirbas Birim Amiri vb.
                            d.FillObj(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                            drpBirim.SelectedValue = uinf.subekalemID.ToString();
                        }
                    }
                }
            }

            // A non-numeric selection leaves sbID at -1, which rcc treats as no unit.
            sbID = -1;
            try
            {
                sbID = Convert.ToInt32(drpBirim.SelectedValue);
            }
            catch
            {
            }

            try
            {
                // If no year can be parsed, the current year is used.
                yil = Convert.ToInt32(drpYil.SelectedValue);
            }
            catch
            {
                yil = DateTime.Today.Year;
            }

            // This entry is added after sbID is read, so it never becomes the initial selection.
            // Its value "0" selects the 11-series procedures in rcc and FillDBGrid.
            drpBirim.Items.Add(new ListItem("* Vekil Konumunda Kayıt Ettiğim Evraklar", "0"));
        }

        // Runs on the first load and on any postback where no count is stored, for example after
        // an earlier rcc that stopped on sbID -1.
        if (max == -1)
        {
            rcc();
        }

    }

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        sbID = -1;
        
        try
        {
            sbID = Convert.ToInt32(drpBirim.SelectedValue);
            // The "0" entry is sent to the database as the user's own ID. rcc still tests the
            // dropdown value "0" to pick the procedure.
            if (sbID == 0) //0 ikinci - elektronik sube
            {
                sbID = uinf.UserID;
            }
        }
        catch
        {
        }

        rcc();

    }
    /// <summary>
    /// ReCount&FillDBGrid : function: Re - calculateRecordCount
    /// </summary>
    private void rcc()
    {
        // With no unit, it resets paging, disables navigation and shows the empty message without
        // querying.
        if (sbID == -1)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            btnnext.Enabled = false;
            btnlast.Enabled = false;
            start = 0;
            max = -1;
            dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            return;
        }

        try
        {
            // Reads the hidden subject ID set by the picker; empty or invalid input becomes 0,
            // meaning no subject filter.
            _sKonuID = Convert.ToInt32(idkonusu.Value);
        }
        catch
        {
            _sKonuID = 0;
        }


        using (gdba d = new gdba())
        {
            max = -1;
            start = 0;
            d.ClearParams();
            d.NewParam("@sbID", sbID);
            d.NewParam("@yil", yil);
            d.NewParam("@konuID", _sKonuID);
            d.NewParam("@usrid", uinf.UserID);
            d.NewParam("@list_only", uinf.list_only);
            // A non-numeric pin value is sent as 0.
            d.NewParam("@sPinID", StcCls.Str2Int16(sPinID.Value, 0));

            ExType excvl;
            // The count procedure is chosen by the same three cases FillDBGrid uses. Keep the two
            // in step, or the total will not match the listed rows.
            if (drpBirim.SelectedValue == "0")
            {
                excvl = d.ExcQuery("rcGelenEvrak11" + _tblx, SQLReturnType.RETURNVALUE, 1);
            }
            else if (uinf.UserType == 5)
            {
                excvl = d.ExcQuery("rcGelenEvrak12" + _tblx, SQLReturnType.RETURNVALUE, 1);
            }
            else
            {
                excvl = d.ExcQuery("rcGelenEvrak" + _tblx, SQLReturnType.RETURNVALUE, 1);
            }

            max = excvl.ReturnVal; 
        }

        // objstatus enables next and last whenever start is 0. The check below therefore has to
        // come after it to disable navigation when everything fits on one page.
        FillDBGrid(0);
        objstatus();
        btngo.Enabled = true;

        // With max 20 or less there is only one page, so every paging control, including the go
        // button, is disabled.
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
                return;
            }
        }
    }
    /// <summary>
    /// FillDBGrid
    /// </summary>
    private void FillDBGrid(int iprm)
    {
        DateTime n1 = DateTime.Now;

        dvRecList.InnerHtml = "";

        using (gdba d = new gdba())
        {
            DataTable dt = new DataTable();
            // iprm is passed as @srec, the zero-based offset of the first row the procedure
            // returns.
            NewSqlParam[] np = new NewSqlParam[7]
                    {
                            new NewSqlParam("@sbID",SqlDbType.Int,sbID),
                            new NewSqlParam("@yil",SqlDbType.Int,yil),
                            new NewSqlParam("@srec",SqlDbType.Int,iprm),
                            new NewSqlParam("@konuID",SqlDbType.Int,_sKonuID),
                            new NewSqlParam("@usrid", SqlDbType.Int,uinf.UserID),
                            new NewSqlParam("@list_only", SqlDbType.Bit,uinf.list_only),
                            new NewSqlParam("@sPinID", SqlDbType.SmallInt, StcCls.Str2Int16(sPinID.Value, 0))
                    };
          
            if(drpBirim.SelectedValue == "0")
            {
                
                d.FillObj(ref dt, "sGelenEvrak11" + _tblx, "", false, np);
            }
           
            else if (uinf.UserType == 5)
            {
                
                d.FillObj(ref dt, "sGelenEvrak12" + _tblx, "", false, np);
            }

            else
            {
               
                d.FillObj(ref dt, "sGelenEvrak" + _tblx, "", false, np);
            }

            // Columns used from each row: 1 is the record ID, 2 and 5 are display texts, 4 is a
            // date, 6 is a boolean that adds the "* " prefix, and 7 is the pin image number.
            if (dt != null && dt.Rows.Count > 0)
            {
                string sClass = "1";
                int k = 0;
                // Flag that is passed to EncryptGxEvrakID to tell the normal list from the "_a"
                // list.
                string _lv = _tblx == "" ? "0" : "1";
                foreach (DataRow dr in dt.Rows)
                {
                    // The detail link carries the record ID plus a Str2SHA hash of the ID, session
                    // ID, a fixed string and the suffix, which ties the link to this session.
                    string sldurl = "gelenevrak_detay" + _tblx + ".aspx?@=" + dr[1].ToString() + "&@@=" + fscls.ixfx.Str2SHA(dr[1].ToString() + uinf.sesID + "Ge@9_x01" + _tblx);
                    string spcvrk = (Convert.ToBoolean(dr[6]) == true) ? "* " : "";

                    // The row markup uses k for unique element IDs and alternates the
                    // srowLeftMenu1 and srowLeftMenu2 classes. Row texts are HTML-encoded before
                    // they are inserted.
                    dvRecList.InnerHtml = dvRecList.InnerHtml + "<div><span class=\"srowLeftMenuPin\"><img id=\"fimg" + k.ToString() + "\" onclick=\"showflagChangerDlg(this,'" + StcCls.EncryptGxEvrakID(dr[1].ToString(), _lv, uinf.sesID) + "');\" src=\"images/pin" + dr[7].ToString() + ".png\" /></span><span id=\"gxRow" + k.ToString() + "\" class=\"srowLeftMenu" + sClass + "\" onclick=\"GoIFrame_v2(this,'" + sldurl + "');\">" + spcvrk + StcCls.prepareDate(dr[4], "") + "&nbsp;&nbsp;&nbsp;" + StcCls._prepareGyer(HttpUtility.HtmlEncode(dr[2].ToString())) + "<br />&nbsp;&nbsp;" + HttpUtility.HtmlEncode(dr[5].ToString()) + "</span></div>";

                    if (sClass == "1")
                        sClass = "2";
                    else
                        sClass = "1";

                    k++;
                }
            }
            else
            {
                dvRecList.InnerHtml = "<b>Kayıt bulunamadı.</b>";
            }
        }

        // Shows the total and the page window. For iprm 20 the window is "[21 - 40]", even when
        // fewer rows remain.
        status.Text = "&nbsp;" + max.ToString() + "&nbsp;[" + (iprm + 1).ToString() + "&nbsp;-&nbsp;" + (iprm + 20).ToString() + "]";


        // The load time goes into the refresh tooltip and replaces the tooltip set in Page_Load.
        DateTime n2 = DateTime.Now; TimeSpan difs = n2 - n1;
        btnRefresh2.ToolTip = "Gelen Evrakları Yeniden Yükle ( Süre: " + difs + " )";
    }

    /// <summary>
    /// btnfirst_Click
    /// </summary>
    protected void btnfirst_Click(object sender, ImageClickEventArgs e)
    {
        start = 0;
        FillDBGrid(0);
        objstatus();
    }

    /// <summary>
    /// btnprior_Click
    /// </summary>
    protected void btnprior_Click(object sender, ImageClickEventArgs e)
    {
        // Steps back 20 but not below 0. For example, start 30 goes to 10, and start 10 goes to 0.
        if ((start - 20) < 0)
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
    /// btnnext_Click
    /// </summary>
    protected void btnnext_Click(object sender, ImageClickEventArgs e)
    {
        // If the next page would begin past the total, it shows the last 20 rows instead. For
        // example, with start 40 and max 45 the test 61 > 45 holds and start becomes 25.
        if (((start + 20) + 1) > max)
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
    /// btnlast_Click
    /// </summary>

    protected void btnlast_Click(object sender, ImageClickEventArgs e)
    {
        int kme;
        // Aligns start to the last full multiple of 20. For example, max 45 gives remainder 5 and
        // start 40; max 40 gives remainder 0 and start 20.
        kme = (max % 20);
        if (kme == 0)
        {
            kme = max - 20;
        }
        else
        {
            kme = max - kme;
        }
        start = kme;
        FillDBGrid(start);
        objstatus();
    }

    /// <summary>
    /// objstatus
    /// </summary>
    private void objstatus()
    {
        txtGo.Text = "";
        btnfirst.Enabled = true;
        btnprior.Enabled = true;
        btnnext.Enabled = true;
        btnlast.Enabled = true;
        // The return skips the end-of-list check, so on the first page next and last stay enabled.
        // rcc disables them when there is only one page.
        if (start == 0)
        {
            btnfirst.Enabled = false;
            btnprior.Enabled = false;
            return;
        }
        // Next and last are disabled once the current page reaches the total. For example, start
        // 40 with max 45 gives 60 >= 45.
        if ((start + 20) >= max)
        {
            btnnext.Enabled = false;
            btnlast.Enabled = false;
        }
    }

    /// <summary>
    /// btngo_Click
    /// </summary>
    protected void btngo_Click(object sender, ImageClickEventArgs e)
    {
        int kme = -1;
        try
        {
            kme = Convert.ToInt32(txtGo.Text);
        }
        catch
        {
        }
        // Page numbers are one-based: input 3 becomes offset 40. Input of 0, a negative number or
        // a non-number goes to the first page. An offset at or beyond max goes to the last page.
        if ((kme - 1) > -1)
        {
            kme = 20 * (kme - 1);
            if (kme >= max)
            {
                btnlast_Click(btnlast, null);
                return;
            }
            start = kme;
            FillDBGrid(kme);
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
        // Refreshing recounts with the current filters and returns to the first page.
        rcc();
    }

    //view with yil
    protected void drpYil_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            yil = Convert.ToInt32(drpYil.SelectedValue);
            // A selected value that is not a four-digit year is replaced by the current year
            // before recounting.
            if (yil.ToString().Length != 4)
            {
                yil = DateTime.Today.Year;
            }
        }
        catch
        {
            yil = DateTime.Today.Year;
        }

        rcc();
    }
}
