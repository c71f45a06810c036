/*
 * Shows one incoming document's details. Every request checks the user and the enter/detail rights
 * of gelenevrak_arsiv.aspx. On first load it validates the "@" id and "@@" hash, optionally
 * records a share, and asks cTopicPerms whether this user may view the record. It then wires each
 * toolbar button to a dialog or popup URL carrying its own hash, and loads the record fields and
 * attachment list into the labels. mrid lives in ViewState so it survives postbacks, and the load
 * time goes onto lblRefno's tooltip on every request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using fscls;
using nsConstans;
using nsAlnovia;
using nsStcCls;
using System.Web.UI.HtmlControls;
using nsUser;
using nsTmpTbl;


public partial class gelenevrak_detay_a : System.Web.UI.Page
{
    UserInf uinf;
        /// <summary>
        /// Rights for the archive page, looked up under that page's name, so this page follows the
        /// archive page's enter and detail rights.
        /// </summary>
        private PagePermission2User pp2u;

    /// <summary>
    /// Reads -1 until assigned; once assigned it is kept in ViewState across postbacks.
    /// </summary>
    private int mrid 
    {
        get 
        {
            return this.ViewState["mrid"] == null ? -1 : Convert.ToInt32(this.ViewState["mrid"]);
        }

        set
        {
            this.ViewState["mrid"] = value;
        }

    }

    /// <summary>
    /// Same ViewState pattern as mrid, defaulting to -1.
    /// </summary>
    private int sbID
    {
        get
        {
            return this.ViewState["sbID"] == null ? -1 : Convert.ToInt32(this.ViewState["sbID"]);
        }

        set
        {
            this.ViewState["sbID"] = value;
        }

    }

    private int gYerID
    {
        get
        {
            return this.ViewState["gYerID"] == null ? -1 : Convert.ToInt32(this.ViewState["gYerID"]);
        }

        set
        {
            this.ViewState["gYerID"] = value;
        }

    }


    protected void Page_Load(object sender, EventArgs e)
    {
       
        // Start time for the duration shown in the tooltip at the end.
        DateTime tstart = DateTime.Now;
        
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }
        
        pp2u = new PgScrt().getPagePermissions("gelenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter ||
            !pp2u.idDetail)
        {
            Response.Redirect("timeout.aspx?@=4");
        }

        if (!IsPostBack)
        {

            string[] keys = Request.QueryString.AllKeys;
            string prm2check = string.Empty;
            if (keys == null)
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            // Between two and four keys are accepted; "@" and "@@" are read below, and "@@@" is
            // optional.
            if (keys.Length < 2 || keys.Length > 4)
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
            
            prm2check = Request.QueryString["@@"].ToString();

            if (prm2check == "")
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // The hash uses this page's own suffix, so a hash built for another target page or
            // another session fails here.
            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "Ge@9_x01_a") != prm2check)
            {
                Response.Redirect("timeout.aspx?@=5");
            }

            PagePermission2User pp2uF = new PgScrt().getPagePermissions("Evrak2Klasor.aspx", uinf.UserID, uinf.usrGropPermsId);
            btnsaklamakonumu.Visible = pp2uF.idDetail;

            // Not wrapped in using; Dispose is called before each redirect below and again once
            // the permission check passes.
            gdba dbase = new gdba();
            Object[] retVals = new object[17];


            System.Data.DataTable dtEks = new DataTable();
            
            // When "@@@" is "1", uEvrakPaylas runs first; ClearParams keeps its parameters out of
            // the cTopicPerms call that follows.
            if (Request.QueryString["@@@"]!=null &&
                Request.QueryString["@@@"].ToString() == "1")
            {

                dbase.NewParam("@u_rid", uinf.UserID);
                dbase.NewParam("@rc_type", 1);
                dbase.NewParam("@evrakID", mrid);
                dbase.ExcQuery("uEvrakPaylas", SQLReturnType.NonQuery);
                dbase.ClearParams();
                
            }
                           


            dbase.NewParam("@recID", mrid);
            dbase.NewParam("@usrID", uinf.UserID);
            dbase.NewParam("@aciklama", "gelenevrak_detay_a.aspx");
            dbase.NewParam("@userIP", Request.UserHostAddress);
            dbase.NewParam("@rc_type", 1);
            // cTopicPerms returns an int. An error or -1 goes to one timeout code, 0 goes to
            // another that carries the id back, and any other value lets the page continue.
            ExType rtRec = dbase.ExcQuery("cTopicPerms", SQLReturnType.IntValue);
            if (!rtRec.NoError || rtRec.ReturnVal==-1)
            {
                dbase.Dispose();
                Response.Redirect("timeout.aspx?@=32");
            }
            else if (rtRec.ReturnVal == 0)
            {
                dbase.Dispose();
                Response.Redirect("timeout.aspx?@=33&@@=1&@@@=" + mrid);
            }
            


            dbase.Dispose();

            PagePermission2User pp2uLock = new PgScrt().getPagePermissions("kilitledigimevraklar_gelen.aspx", uinf.UserID, uinf.usrGropPermsId);
            // The lock button needs both detail and insert rights on
            // kilitledigimevraklar_gelen.aspx and is hidden otherwise.
            if (!(pp2uLock.idDetail &&
                    pp2uLock.idIns))
            {
                btnLock.Visible = false;
            }
            else
            {
                // Each popup URL carries a hash of the id, "1", the session id and a suffix for
                // that target page, so the target can check it the same way this page checks "@@".
                btnLock.OnClientClick = "javascript:eDialog('Kilitli Evrak',750, 520,'kilitledigim_evraklar_kayit.aspx?@@=1&@=" + mrid +
                    "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "1" + uinf.sesID + "!*gI=_?9") + "'); return false;";

            }



            PagePermission2User pp2uMail = new PgScrt().getPagePermissions("email_gelen.aspx",
                uinf.UserID, uinf.usrGropPermsId);
            // The mail button needs both enter and insert rights on email_gelen.aspx.
            if (!(pp2uMail.idEnter &&
                    pp2uMail.idIns))
            {
                btnsndeml.Visible = false;
            }
            else
            {
                btnsndeml.OnClientClick = "javascript:eDialog('Evrak E-Posta Gönder',750, 520,'gxevrak2email.aspx?@@=1&@=" + mrid +
                    "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "1" + uinf.sesID + ";!*gI=_?9") + "'); return false;";

            }


            // The favourites, history, share and storage buttons are always wired; they differ
            // only in hash layout. For example, the history hash omits "1" while its URL passes
            // @@@=13.
            btnfvr.OnClientClick = "javascript:eDialog('Sık Kullandığım Evraklar',520, 130, 'skullandigim_evraklar_kayit.aspx?@@=1&@=" + mrid +
                "&@@@=" + ixfx.Str2SHA(mrid.ToString() + "1" + uinf.sesID + "+@fgI,_?x*") + "'); return false;";

            btnHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "1a;_Px913") + "&@@@=13','x_evrak_hareket',400,950); return false;";

            btnPaylas.OnClientClick = "javascript:eDialog('Evrak Paylaş',825, 520,'evrak_paylas.aspx?@=" + mrid + "&@@="+
                                        ixfx.Str2SHA(mrid.ToString()+ uinf.sesID + "_xA=1*9") + "&@@@=1'); return false;";


            btnsaklamakonumu.OnClientClick = "javascript:OpenPageX('Evrak2Depo.aspx?@=" + mrid + "&@@=1&@@@=" + 
                                             ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "?G?r=7*+") +
                                             "','docstore',500,780); return false;";


            // The preview hash puts fscls.ixfx.lnk between two suffix parts, and the print hash
            // appends it at the end.
            frmonizle.Attributes["src"] = "gelenevrak_onizle.aspx?@@@@@@=6&@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "Ge=o7+" + fscls.ixfx.lnk + "_a");

            btnPrintAll.OnClientClick = "javascript:OpenPageX('printAll.aspx?@=" + mrid + "&@@=1&@@@=" + ixfx.Str2SHA(mrid.ToString() + "1" + uinf.sesID + "Gx?9@0x1" + fscls.ixfx.lnk) + "','gxPrint',600,790); return false;";

            
            using (gdba dba = new gdba())
            {
                dba.NewParam("@rid", mrid);
                // The slots follow the 17-column list order: slot 12 is gYer and slot 16 is
                // tasfiyeTarihi. Attachments for the same id come from sgeDosyaEkleri_a.
                dba.GetValues("sGelenEvrak4_a", "kayitbrm, usrblg, EvrakKayitNo, EvrakKayitTarihi, EvrakKayitSaati, eiptal, gSekli, evrakturu, aciklama, gYerID, sd_erisim_no, pibar, gYer, gEvrakKonusu, dlang, kurumsal, tasfiyeTarihi", ref retVals, SQLObjectType.Vw);
                dba.FillObj<System.Data.DataTable>(ref dtEks, "sgeDosyaEkleri_a", "", false, new NewSqlParam("@gxID", SqlDbType.Int, mrid));

            }
            
            if (retVals == null && retVals.Length != 17)
            {
                Response.Redirect("timeout.aspx?@=8");
            }



            if (dtEks!=null && dtEks.Rows.Count>0)
            {
                // Placeholders: {0} is the script that opens the file, {1} is the title from
                // column 2, {2} is the link text from column 1, and {3} is the same script with
                // "ex=1&" inserted after "ashx?" for the download icon.
                string ge_dosya_exp = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />,&nbsp;&nbsp;";

                ge_dosya_ekleri.Text = "<b>&nbsp;Dosya Ekleri</b>:&nbsp;";

                foreach (DataRow dr in dtEks.Rows)
                {
                    // The script is built from type 6, the record id, the attachment id in column
                    // 0 and the session id.
                    string href = StcCls.ppareFileScript(
                        (short)6,
                        mrid,
                        Convert.ToInt32(dr[0]),
                        uinf.sesID);

                    ge_dosya_ekleri.Text += String.Format(ge_dosya_exp, href, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()), href.Replace("ashx?", "ashx?ex=1&")); 
                }

                dtEks.Dispose();
            }
            else
            {
                ge_dosya_ekleri.Text = "&nbsp;";
            }
         

            // tasfiyeTarihi is shown as stored, without HTML encoding.
            lblImha.Text = retVals[16].ToString();
            lblgeldigiyer.Text = HttpUtility.HtmlEncode(retVals[12].ToString());
            lblkonu.Text = HttpUtility.HtmlEncode(retVals[13].ToString());
            lblRefno.Text = mrid.ToString();
            lblkayitbrm.Text = HttpUtility.HtmlEncode(retVals[0].ToString());
            lblkayitusr.Text = HttpUtility.HtmlEncode(retVals[1].ToString());

            // A null registration date shows "---"; otherwise it is formatted as two-digit day and
            // month with a four-digit year.
            if (retVals[3] != DBNull.Value)
            {
                lblkayitTar.Text = Convert.ToDateTime(retVals[3]).ToString("dd.MM.yyyy");
            }
            else
            {
                lblkayitTar.Text = "---";
            }

            if (retVals[10] == DBNull.Value || retVals[10].ToString()=="")
            {
                lblkayiterisimno.Text = "---";
            }
            else
            {
                lblkayiterisimno.Text = retVals[10].ToString();
            }

            if (retVals[11] != DBNull.Value)
            {
                lblbarno.Text = retVals[11].ToString();
            }
            else
            {
                lblbarno.Text = "---";
            }

            lblkayitsaat.Text = retVals[4].ToString();

            

            // eiptal false shows "Aktif" and true shows "İptal".
            if (!Convert.ToBoolean(retVals[5]))
            {
                lblkayitdrm.Text = "Aktif";
            }
            else
            {
                lblkayitdrm.Text = "İptal";
            }

            // gSekli and evrakturu are numeric codes turned into text by the StcCls helpers.
            lblgelissekli.Text = StcCls.Gelissekli(Convert.ToInt16(retVals[6]));
            lblevrakturu.Text = StcCls.Evrakturu(Convert.ToInt16(retVals[7]));


            if (String.IsNullOrEmpty(retVals[8].ToString()))
            {
                lblaciklama.Text = "---";
            }
            else
            {
                lblaciklama.Text = HttpUtility.HtmlEncode(retVals[8].ToString());
            }

            lblkayitNo.Text = retVals[2].ToString() == "" ? "---" : retVals[2].ToString();
            lbldigerblg.Text = "";
            // This overwrites the empty value set just above; " / Kurumsal Resmi Belge" is
            // appended when kurumsal is true.
            lbldigerblg.Text = retVals[14].ToString();
            if (Convert.ToBoolean(retVals[15]))
            {
                lbldigerblg.Text += " / Kurumsal Resmi Belge";
            }

        }

        // Runs on postbacks too, so the tooltip shows this request's duration in default TimeSpan
        // form, e.g. "00:00:00.1250000".
        DateTime tend = DateTime.Now;
        TimeSpan diff = tend - tstart;
        this.lblRefno.ToolTip = "Yüklenme süresi: " + diff;
    }
  

    
}
