/*
 * Shows and edits one user's lock record on a single document, and lists the users and user groups
 * the document is shared with. The first GET checks the hashed query string and loads the lock
 * through cLockedDocuments. Later postbacks read gxid, eturu and mrid back from ViewState. Every
 * request repeats the page-permission check that the button handlers rely on through pp2u. Delete
 * links in the grid carry an id plus a session-bound hash, which Page_Load checks in hf01x or
 * hf02x before it removes a share. prepareHtmlGrid rebuilds the share table after every change.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

public partial class kilitledigim_evraklar_kayit : System.Web.UI.Page
{
    /// <summary>
    /// Loaded on every request; the early redirect means the rest of Page_Load only runs for a
    /// known session user.
    /// </summary>
    nsUser.UserInf uinf;
    /// <summary>
    /// Set near the end of each Page_Load, so the click handlers, which run after Page_Load, always
    /// see this request's rights.
    /// </summary>
    nsTmpTbl.PagePermission2User pp2u;
    /// <summary>
    /// Lock record id kept across postbacks; -1 when unset or after release, 0 from the load query
    /// when no lock exists, otherwise the id used by update and delete.
    /// </summary>
    private int mrid
    {
        set { this.ViewState["mrid"] = value; }
        get { return this.ViewState["mrid"] == null ? -1 : Convert.ToInt32(this.ViewState["mrid"]); }
    }

    /// <summary>
    /// Document id taken from the "@" query value on first load and reused on postbacks for every
    /// share and lock query.
    /// </summary>
    private int gxid
    {
        set { this.ViewState["gxid"] = value; }
        get { return this.ViewState["gxid"] == null ? -1 : Convert.ToInt32(this.ViewState["gxid"]); }
    }

    //0: Giden Yolla, 1: Gelen Yolla, 2: Gelen Dilekçe Yolla, 3: Giden-Dilekçe Yolla
    private short eturu
    {
        set { this.ViewState["eturu"] = value; }
        get { return this.ViewState["eturu"] == null ? (short)-1 : Convert.ToInt16(this.ViewState["eturu"]); }
    }

    /// <summary>
    /// Order matters: pending share deletions run first, then the first-load validation and lock
    /// lookup, and permissions are resolved last so pp2u is ready for the click handlers.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        lblerrr.Text = "&nbsp;";
        // Runs on postbacks, before the IsPostBack block, so eturu and gxid come from ViewState
        // here; only one of the two hidden fields is handled per request.
        if (hf01x.Value!="")
        {
            // Expected form "id;hash"; the field is cleared at once so a later postback does not
            // repeat the deletion.
            string[] tckvs =hf01x.Value.Split(';');
            //tckv[0] hash'lenecek id
            //tckv[1] eş olması gereken hash
            hf01x.Value = "";
            // Recomputes the hash the grid built for this row with the current sesID, so a token
            // from another session or an edited id fails, and the user also needs enter and delete
            // rights.
            if (tckvs!=null && tckvs.Length == 2 && tckvs[1] == fscls.ixfx.Str2SHA(tckvs[0] + uinf.sesID + ";" + "HF0_1X") && hasDelPerm())
            {
                   using(nsAlnovia.gdba g=new nsAlnovia.gdba())
                   {
                       g.NewParam("@rid", Convert.ToInt32(tckvs[0]), "");
                       g.NewParam("@u_rid", uinf.UserID, "");
                       g.NewParam("@rc_type", this.eturu, "");
                       g.NewParam("@userIP", Request.UserHostAddress, "");
                        g.ExcQuery("dEvrakPaylas", nsAlnovia.SQLReturnType.False);
                   }
                    prepareHtmlGrid();
            }
        }
        else if (hf02x.Value != "")
        {
            // Same scheme as hf01x, but the id is a group id and the hash uses the group tag that
            // prepareHtmlGrid puts on group headers.
            string[] tckvs = hf02x.Value.Split(';');
            //tckv[0] hash'lenecek id
            //tckv[1] eş olması gereken hash
            hf02x.Value = "";
            if (tckvs != null && tckvs.Length == 2 && tckvs[1] == fscls.ixfx.Str2SHA(tckvs[0] + uinf.sesID + ";" + "HF0_2X") && hasDelPerm())
            {
                using (nsAlnovia.gdba g = new nsAlnovia.gdba())
                {
                    g.NewParam("@musrid", this.uinf.UserID, "");
                    g.NewParam("@gxId", this.gxid, "");
                    g.NewParam("@grpid", Convert.ToInt32(tckvs[0]), "");
                    g.NewParam("@u_rid", uinf.UserID, "");
                    g.NewParam("@rc_type", this.eturu, "");
                    g.NewParam("@userIP", Request.UserHostAddress, "");
                    g.ExcQuery("dEvrakPaylasGrup", nsAlnovia.SQLReturnType.False);
                }
                prepareHtmlGrid();
            }
        }

        if (!IsPostBack)
        {
             string vlds;
            nsAlnovia.ExType et;
            #region Önceki Sayfa Kontrolü
            vlds = "";
            // Exactly three query values (@, @@, @@@) are required; any other count redirects.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
            {
                Response.Redirect("timeout2.aspx?@=6");
            }
            try
            {
                gxid = Convert.ToInt32(Request.QueryString["@"].ToString());// giden ya da gelen evrak
                eturu = Convert.ToInt16(Request.QueryString["@@"].ToString());
                vlds = Request.QueryString["@@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            // Each document type has its own fixed suffix in the hash, so a link made for one
            // eturu does not validate for another with the same gxid and session.
            if (eturu == 0)// Giden yolla
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + "*" + "gE" + "=_" + "?" + "*") != vlds)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 1)// Gelen yolla
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + "!" + "*" + "gI" + "=_" + "?" + "9") != vlds)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 2)//Gelen Yolla Dilekçe
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + ")" + "@" + "I" + "+" + "_" + "?" + "9") != vlds)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else if (eturu == 3)//Giden Yolla Dilekçe
            {
                if (fscls.ixfx.Str2SHA(gxid.ToString() + eturu.ToString() + uinf.sesID + "!" + "gI" + ";" + "_" + "?" + "9") != vlds)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            else{
                    Response.Redirect("timeout.aspx?@=7");
            }

            #endregion

            et = new nsAlnovia.ExType();
            string rdr = "";
            using (nsAlnovia.gdba g = new nsAlnovia.gdba())
            {
                g.NewParam("@usrid", uinf.UserID, "");
                g.NewParam("@gxEvrakID", gxid, "");
                g.NewParam("@rc_type", this.eturu, "");
                // The single returned value is expected as "lockId;description", for example
                // "12;text" gives mrid 12 and fills txtaciklama with "text".
                et = g.ExcQuery("cLockedDocuments", nsAlnovia.SQLReturnType.Object, 120);//2 dakika süre anlamına gelir
                // An error, a null or a DB null all lead to redirect code 8, the same as a
                // malformed reply further down.
                if (!et.NoError ||et.ReturnVal2==null || et.ReturnVal2==DBNull.Value)
                {
                    //Nscrt Sayfa Time Out
                    rdr = "8";
                }
                else
                {
                    string[] eserv =et.ReturnVal2.ToString().Split(';');
                    if (eserv == null || eserv.Length != 2)
                    {
                        rdr = "8";
                    }
                    else
                    {
                        try
                        {
                            mrid = Convert.ToInt32(eserv[0]);//mrid, 0: Kilitlenmemiş 1-2-3-4-5-...-n: kilitli
                            txtaciklama.Text = eserv[1];
                            // A lock id of 0 means no lock yet: only the add button is offered and
                            // the share area stays hidden.
                            if (mrid == 0)
                            {
                                txtaciklama.Text ="";
                                btnKaydet.Visible = false;
                                btnEkle.Visible = true;
                                btnCikart.Visible = false;
                                dvDetail.Visible = false;
                            }
                            else
                            {
                                // An existing lock shows save and release, plus the current share
                                // table.
                                prepareHtmlGrid();
                                btnKaydet.Visible = true;
                                btnEkle.Visible = false;
                                btnCikart.Visible = true;
                                dvDetail.Visible = true;
                            }
                        }
                        catch
                        {
                            rdr = "8";
                        }
                    }
                }
            }
            // Redirects happen after the using block, so the database object is disposed first.
            if (rdr != "")
            {
                Response.Redirect("timeout.aspx?@=" + rdr);
            }
        }//---

        #region Sayfa Yetki Kontrolü
        // Types 0 and 1 take their rights from one page entry, types 2 and 3 from another;
        // hasDelPerm uses the same mapping.
        if (eturu == 0 || eturu == 1)//Gelen Giden Evrak
        {
            this.pp2u = (new nsUser.PgScrt()).getPagePermissions("kilitledigimevraklar_gelen.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!this.pp2u.idEnter)
            {
              Response.Redirect("timeout.aspx?@=4");
              return; 
            }
        }
        else if ( eturu == 3 || eturu == 2)//Gelen - Giden Evrak Dilekçe
        {
            this.pp2u = (new nsUser.PgScrt()).getPagePermissions("kilitledigimevraklar_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!this.pp2u.idEnter)
            {
                Response.Redirect("timeout.aspx?@=4");
                return;
            }
        }
        else
        {
            Response.Redirect("timeout.aspx?@=4");
        }
     
        #endregion
    }

    /// <summary>
    /// Saves a new description for the existing lock (mrid) through uLockedDocuments; it needs edit
    /// rights.
    /// </summary>
    protected void btnKaydet_Click(object sender, EventArgs e)
    {
        if (!this.pp2u.idEdt)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Kayıt Güncelleme Yetkiniz Yok"; return;
        }

        // Apostrophes are stripped and the text trimmed before saving; the cleaned text is also
        // what the box shows afterwards.
        txtaciklama.Text = txtaciklama.Text.Replace("'", "").Trim();
        nsAlnovia.ExType et=new nsAlnovia.ExType();
        //Header Insert Updates
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            g.NewParam("@rcid", this.mrid, "");
            g.NewParam("@aciklama", this.txtaciklama.Text, "");
            g.NewParam("@usrid", uinf.UserID, "");
            g.NewParam("@userIP", Request.UserHostAddress, "");
            et=g.ExcQuery("uLockedDocuments", nsAlnovia.SQLReturnType.True);
        }
        // -1 or an error means a general failure and -2 means the record is unknown; any other
        // value leaves the form as it was, with no message.
        if (!et.NoError || et.ReturnVal==-1)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "İşlem başarısız !"; return;
        }
        else if (et.ReturnVal == -2)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "İşlem başarısız ! Kayıt tanımsız."; return;
        }
    }

    /// <summary>
    /// Creates the lock for this document and type; on success the id returned by iLockedDocuments
    /// becomes mrid and the page switches to the locked layout.
    /// </summary>
    protected void btnEkle_Click(object sender, EventArgs e)
    {
        if (!this.pp2u.idIns)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Kayıt Ekleme Yetkiniz Yok"; return;
        }

        txtaciklama.Text = txtaciklama.Text.Replace("'", "").Trim();
        nsAlnovia.ExType et = new nsAlnovia.ExType();
        //Header Insert Updates
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            g.NewParam("@rc_type", this.eturu, "");// 0: Giden Yolla, 1: Gelen Yolla
            g.NewParam("@gxEvrakID", this.gxid, "");
            g.NewParam("@usrid", uinf.UserID, "");
            g.NewParam("@aciklama", this.txtaciklama.Text, "");
            g.NewParam("@userIP", Request.UserHostAddress, "");
            et = g.ExcQuery("iLockedDocuments", nsAlnovia.SQLReturnType.True);
            // -2 is reported as the document already being locked; no state changes in that case.
            if (!et.NoError || et.ReturnVal == -1)
            {
                this.formstatus.Value = "1";
                this.lblerrr.Text = "İşlem başarısız !"; return;
            }
            else if (et.ReturnVal == -2)
            {
                this.formstatus.Value = "1";
                this.lblerrr.Text = "Aktif evrak kaydı kilitli"; return;
            }
            mrid = et.ReturnVal;//Başarıyla eklenen kaydın id döndürdü
            btnKaydet.Visible = true;
            btnEkle.Visible = false;
            btnCikart.Visible = true;
            dvDetail.Visible = true;
            this.formstatus.Value = "0";//Kayıt İşlemi tamamladı. No HataVar
            lblerrr.Text = "";//Hatayı temizle

            prepareHtmlGrid();
        }
    }

    /// <summary>
    /// Removes the lock through dLockedDocuments; only a return of 1 resets the page to the
    /// unlocked layout.
    /// </summary>
    protected void btnCikart_Click(object sender, EventArgs e)
    {
        if (!this.pp2u.idDel)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Kayıt Silme Yetkiniz Yok"; return;
        }

        nsAlnovia.ExType et=new nsAlnovia.ExType();
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            g.NewParam("@rcid", this.mrid, "");
            g.NewParam("@usrid", uinf.UserID, "");
            g.NewParam("@userIP", Request.UserHostAddress, "");
            et = g.ExcQuery("dLockedDocuments", nsAlnovia.SQLReturnType.True);
        }
        if (!et.NoError || et.ReturnVal==-1)
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "İşlem başarısız !"; return;
        }
        else if (et.ReturnVal == 1)
        {
            // Back to -1 rather than 0; later save or delete calls would then pass -1 as the
            // record id.
            mrid = -1;//Kilit fiziksel olarak kalkmıştır.
            txtaciklama.Text = "";
            btnKaydet.Visible = false;
            btnEkle.Visible = true;
            btnCikart.Visible = false;
            dvDetail.Visible = false;
            // The share table is emptied on screen without a new query.
            this.Literal1.Text = "&nbsp;"; // Tüm paylaşımlar temizlenir
            // formstatus 2 marks a successful release, against 1 for errors and 0 for a successful
            // add.
            this.formstatus.Value = "2";
            lblerrr.Text = "Kiliti Evrak serbest bırakıldı.";
        }
        else
        {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Kayıt bulunamadı.";
        }
    }

    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {
        string errs = string.Empty;
        DateTime? zmn = new DateTime?();
        // An empty date box is allowed and leaves zmn null; text that does not parse adds an error
        // message.
        if (txttarih.Text != "")
        {
            try
            {
                zmn = Convert.ToDateTime(this.txttarih.Text);
            }
            catch
            {
                errs += "Tarih formatı geçersiz: gg.aa.yyyy ss:dd"+"<br>";
            }
        }
        else
        {
            zmn = new DateTime?();
        }

        if (!this.pp2u.idIns)
        {
            errs += "Yetkiniz yok"+"<br>";
        }


        if (errs != string.Empty)
        {
            formstatus.Value = "1";
            lblerrr.Text = errs;
            return;
        }
        // Each entry is expected to end with ';', so the last split element is ignored; for
        // example "4;#7;" gives user 4 and group 7, and a single value with no ';' is rejected.
        string[] arrs = idtxtusers.Value.Split(';');
        if (arrs == null || arrs.Length < 2)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Geçerli bir kullanıcı seçiniz.";
            return;
        }
        // One connection serves every entry, so ClearParams runs at the start of each pass to drop
        // the previous entry's parameters.
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            for (int i = 0; i < arrs.Length - 1; i++)
            {
                int tmpi = -1;
                bool group = false;
                string vas = arrs[i];
                // A leading '#' marks a group id; the rest must parse to a positive number or the
                // entry is skipped.
                if (vas[0] == '#')
                {
                    group = true;
                    vas = arrs[i].Substring(1);
                }
                if (Int32.TryParse(vas, out tmpi) && tmpi > 0)
                {
                    g.ClearParams();
                    g.NewParam("@u_rid", uinf.UserID, "");
                    g.NewParam("@targetID", tmpi, "");
                    g.NewParam("@rc_type", this.eturu, "");// 0: Giden Yolla, 1: Gelen Yolla, 2: Gelen-Dilekçe Yolla, 3: Giden-Dilekçe Yolla
                    g.NewParam("@evrakID", gxid, "");
                    g.NewParam("@userIP", Request.UserHostAddress, "");
                    // The date parameter is sent only when a date was entered.
                    if (zmn != null)
                        g.NewParam("@toxDate", zmn, "");
                    g.NewParam("@rclockId", this.mrid, "");

                    if (group)
                    {
                        // Group shares also pass the user's sb_ID and use a separate procedure.
                        g.NewParam("@sbID", this.uinf.sb_ID, "");
                        g.ExcQuery("iEvrakPaylasGroup", nsAlnovia.SQLReturnType.False);
                    }
                    else
                    {
                        g.ExcQuery("iEvrakPaylas", nsAlnovia.SQLReturnType.False);
                    }
                }
            }
        }//---
        // The inputs are cleared even when some entries were skipped.
        prepareHtmlGrid();
        idtxtusers.Value = "";
        txttarih.Text = "";
        txtusers.Value = "";
    }

    private void prepareHtmlGrid()
    {
        using (nsAlnovia.gdba g = new nsAlnovia.gdba())
        {
            DataTable dt = new DataTable();
            g.FillObj<DataTable>(ref dt, "sEvrakPaylas", "", false,
            new nsAlnovia.NewSqlParam("@usrid", SqlDbType.Int, this.uinf.UserID),
            new nsAlnovia.NewSqlParam("@mrid", SqlDbType.Int, gxid),
            new nsAlnovia.NewSqlParam("@rc_type", SqlDbType.TinyInt, this.eturu));
            if (dt != null && dt.Rows.Count > 0)
            {
                // st0 is the outer table head, st1 one share row with its delete token, and st2 a
                // group header that opens a nested table for that group's rows.
                string st0 = "<table width=\"100%\" class=\"gridtable\"><tr><th colspan=\"6\">Paylaşılmış " + "Kullanıcı ve Kullanıcı Grupları" + "</th></tr>" +
                "<tr><th>" + "Kullanıcı Şubesi" + "</th><th>" + "Paylaşılan Kullanıcı" + "</th><th>" + "Paylaşım Tarihi" + "</th><th>"+"Okunma Tarihi"+"</th><th>"+"Son Kull.Trh."+"</th><th>&nbsp;</th></tr>";
                string st1 = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td>" +
                "<td><img src=\"images/btn110.png\" onclick=\"dltrow('{5}')\" /></td></tr>";
                string st2 = "<tr><td colspan=\"6\"><b>{0}</b>&nbsp;<img src=\"images/btn49.png\" onclick=\"dltgroup('{1}')\" /></td></tr>" +
                    "<tr><td colspan=\"6\"><div><table style=\"width:100%\">";
                string st3 = string.Empty;
                int i=0;
                int grp = -1;
                // Rows of one group must come one after another, since only a change in column 6
                // closes a group. For example, column 6 values -1, 5, 5, 7 give a plain row, then
                // group 5's header and two rows, then a close, then group 7's header and row,
                // closed because it is the last row.
                foreach (DataRow dr in dt.Rows)
                {
                    i++;

                    // A row outside the current group closes the group's inner table first.
                    if (grp != -1 && grp != Convert.ToInt32(dr[6]))
                    {
                        st3 += "</table></div>";
                        grp = -1;
                    }

                    // Rows with group -1 are individual shares and go straight into the outer
                    // table.
                    if (Convert.ToInt32(dr[6]) == -1)
                    {
                        // The token has the "id;hash" form that Page_Load expects in hf01x, tied
                        // to this session's sesID.
                        string tckvs = dr[0].ToString() + ";" + fscls.ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";" + "HF0_1X");
                        
                        // Text columns are HTML-encoded because they are placed in markup; empty
                        // dates show as "---".
                        st3 += string.Format(st1, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[3].ToString()),
                             dr[4]==DBNull.Value? "---" :Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"), //Son okuma
                             dr[5]==DBNull.Value? "---":Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"), // Tavsik edilen tarih
                             tckvs);
                    }
                    else if (grp == -1 && Convert.ToInt32(dr[6]) != -1)
                    {

                        // The group header token uses the group id and the tag Page_Load checks
                        // for hf02x, so deleting it removes the whole group share.
                        string tckvs0 = dr[6].ToString() + ";" + fscls.ixfx.Str2SHA(dr[6].ToString() + uinf.sesID + ";" + "HF0_2X");
                        g.ClearParams();
                        // Starts as a one-element array; if GetValues leaves anything other than
                        // exactly one value, a fixed placeholder label is shown.
                        object[] objArr ={ "-1" };
                        {
                            g.NewParam("@rid", Convert.ToInt32(dr[6]), "");
                            g.GetValues("sUserGroups4", "groupName", ref objArr, nsAlnovia.SQLObjectType.Object);
                        }
                        if (objArr == null || objArr.Length != 1)
                        {
                            st3 += string.Format(st2, "#" + "Tanımsız grup", tckvs0);
                        }
                        else
                        {
                            st3 += string.Format(st2, HttpUtility.HtmlEncode(objArr[0].ToString()), tckvs0);
                        }
                        string tckvs = dr[0].ToString() + ";" + fscls.ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";" + "HF0_1X");

                        st3 += string.Format(st1, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[3].ToString()),
                            dr[4] == DBNull.Value ? "---" : Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"), //Son okuma
                             dr[5]==DBNull.Value? "---":Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"), // Tavsik edilen tarih
                            tckvs);

                        // If the group's first row is also the table's last row, the nested table
                        // is closed here because no later row will do it.
                        if (i == dt.Rows.Count)
                        {
                            
                            st3 += "</table></div>";
                        }
                    }
                    else if (grp == Convert.ToInt32(dr[6]))
                    {

                        string tckvs = dr[0].ToString() + ";" + fscls.ixfx.Str2SHA(dr[0].ToString() + uinf.sesID + ";" + "HF0_1X");
                        
                        st3 += string.Format(st1, HttpUtility.HtmlEncode(dr[1].ToString()), HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[3].ToString()),
                            dr[4] == DBNull.Value ? "---" : Convert.ToDateTime(dr[4]).ToString("dd.MM.yyyy HH:mm"), //Son okuma
                             dr[5]==DBNull.Value? "---":Convert.ToDateTime(dr[5]).ToString("dd.MM.yyyy HH:mm"), // Tavsik edilen tarih
                            tckvs);


                        if (i == dt.Rows.Count)
                        {
                            st3 += "</table></div>";
                        }

                    }
                    // Remembers this row's group so the next row can tell whether it continues the
                    // group.
                    grp = Convert.ToInt32(dr[6]);
                }
                Literal1.Text = st0 + st3 + "</table>";
            }
            else
            {
                this.Literal1.Text = "<div><b>" + "Kayıt bulunamadı." + "</b></div>";
            }
        }//---    
    }

    /// <summary>
    /// Checked again at delete time, separate from pp2u, using the same eturu-to-page mapping as
    /// Page_Load; unknown types give false.
    /// </summary>
    private bool hasDelPerm()
    {
        string pg = (eturu == 0 || eturu == 1) ? "kilitledigimevraklar_gelen.aspx" : (eturu == 2 || eturu == 3) ? "kilitledigimevraklar_giden.aspx" : null;
        if (pg == null) return false;
        var p = (new nsUser.PgScrt()).getPagePermissions(pg, uinf.UserID, uinf.usrGropPermsId);
        return p != null && p.idEnter && p.idDel;
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        prepareHtmlGrid();
    }
}
