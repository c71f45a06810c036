/*
 * Shows the detail view of one outgoing record whose id comes from the "@" query value, after
 * checking the user, page permissions, a hash over the id and session in "@@", and a cTopicPerms
 * stored-procedure check. On first load it reads the record fields, its destination rows and its
 * file attachments through one gdba instance, then fills labels and builds links and client-side
 * button handlers. Each link carries the id plus a Str2SHA value over the id, session id and a
 * per-target constant. The id is kept in ViewState so postbacks skip the query-string checks, and
 * the load time is shown as a tooltip.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class gidenevrak_detay_a : System.Web.UI.Page
{
    /// <summary>
    /// Set on every load; Page_Load redirects before any use if no user is returned.
    /// </summary>
    private nsUser.UserInf uinf;
    /// <summary>
    /// Holds the archive page permissions first, then is overwritten with the Evrak2Klasor.aspx
    /// permissions that drive btnsaklamakonumu.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;

    private int mrid
    {
        // Returns -1 until a value is stored; being in ViewState, the id set on first load
        // survives postbacks.
        get { return ((this.ViewState["mrid"] == null) ? -1 : Convert.ToInt32(this.ViewState["mrid"])); }
        set { this.ViewState["mrid"] = value; } 
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        DateTime t1 = DateTime.Now;

        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak_arsiv.aspx", uinf.UserID, uinf.usrGropPermsId);
        // The user needs both enter and detail rights on the archive page; either one missing ends
        // the request.
        if ((false == pp2u.idEnter) || (false == pp2u.idDetail)) { Response.Redirect("timeout.aspx?@=4"); }

        if (!IsPostBack)
        {
            String[] qsAllKeys = Request.QueryString.AllKeys;
            string sHshStr = string.Empty;

            if (qsAllKeys == null) { Response.Redirect("timeout.aspx?@=6"); }
            // Only two or three keys are accepted: "@" and "@@", plus the optional "@@@".
            if (qsAllKeys.Length < 2 || qsAllKeys.Length > 3) { Response.Redirect("timeout.aspx?@=6"); }

            // A missing or non-numeric "@" throws, and the catch turns that into a redirect.
            try { mrid = Convert.ToInt32(Request.QueryString["@"].ToString()); }
            catch { Response.Redirect("timeout.aspx?@=7"); }

            sHshStr = Request.QueryString["@@"].ToString(); if (sHshStr == "") { Response.Redirect("timeout.aspx?@=6"); }

            int id = mrid;
            // The "@@" value must equal Str2SHA over the id, the session id and a fixed suffix, so
            // a link is only valid for the session it was built in.
            if (fscls.ixfx.Str2SHA(id.ToString() + uinf.sesID + "Gi_9@0x1_a") != sHshStr) { Response.Redirect("timeout.aspx?@=5"); }

            pp2u = new nsUser.PgScrt().getPagePermissions("Evrak2Klasor.aspx", uinf.UserID, uinf.usrGropPermsId);
            btnsaklamakonumu.Visible = pp2u.idDetail;

            nsAlnovia.gdba dba = new nsAlnovia.gdba();
            dba.NewParam("@recID", mrid);
            dba.NewParam("@usrID", uinf.UserID);
            dba.NewParam("@aciklama", "gidenevrak_detay_a.aspx");
            dba.NewParam("@userIP", Request.UserHostAddress);
            dba.NewParam("@rc_type", 2);
            nsAlnovia.ExType gex = dba.ExcQuery("cTopicPerms", nsAlnovia.SQLReturnType.Single, 1);
            // Error or -1 means the check failed; 0 sends the user to a page carrying the id, and
            // any other value lets loading continue.
            if (false == gex.NoError || gex.ReturnVal == -1) { dba.Dispose(); Response.Redirect("timeout.aspx?@=34"); }
            else if (gex.ReturnVal == 0) { dba.Dispose(); Response.Redirect("timeout.aspx?@=33&@@=2&@@@=" + mrid); }

            nsTmpTbl.PagePermission2User k_pp2u = new nsUser.PgScrt().getPagePermissions("kilitledigimevraklar_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
            // Locking needs both detail and insert rights on the lock list page; otherwise the
            // button is hidden rather than disabled.
            if (!k_pp2u.idDetail || !k_pp2u.idIns) { btnLock.Visible = false; }
            else { btnLock.OnClientClick = "javascript:eDialog('Kilitli Evrak',750, 520,'kilitledigim_evraklar_kayit.aspx?@@=2&@=" + mrid + "&@@@=" + fscls.ixfx.Str2SHA(mrid + "2" + uinf.sesID + ")@I+_?9") + "'); return false;"; }

            k_pp2u = new nsUser.PgScrt().getPagePermissions("email_giden.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!k_pp2u.idEnter || !k_pp2u.idIns) { btnsndeml.Visible = false; }
            else { btnsndeml.OnClientClick = "javascript:eDialog('Evrak E-Posta Gönder',750, 520,'gxevrak2email.aspx?@@=2&@=" + mrid + "&@@@=" + fscls.ixfx.Str2SHA(mrid + "2" + uinf.sesID + ";)@I+_?9") + "'); return false;"; }

            btnfvr.OnClientClick = "javascript:eDialog('Sık Kullandığım Evraklar',520, 130, 'skullandigim_evraklar_kayit.aspx?@@=2&@=" + mrid + "&@@@=" + fscls.ixfx.Str2SHA(mrid + "2" + uinf.sesID + "*@TgI=?x*") + "'); return false;";

            btnKayitHareket.OnClientClick = "javascript:OpenPageX('x_evrak_hareket.aspx?@=" + mrid + "&@@=" + fscls.ixfx.Str2SHA(mrid + uinf.sesID + "1a;_Px912") + "&@@@=12','x_evrak_hareket',400,950); return false;";
            btnOnayBlg.OnClientClick = "javascript:WOnayHareket('" + mrid + "&@@@=1&@@=" + fscls.ixfx.Str2SHA(mrid + uinf.sesID + "*@c?Q8") + "'); return false;";

            //0-id, 1-kayitbrm, 2-usrblg, 3-EvrakKayitTarihi, 4-EvrakKayitSaati, 5-eiptal, 6-gSekli, 7-evrakturu, 8-aciklama, 9-onay_tip_id, 10-dosyaAdiMD5, 11-ekID, 12-gEvrakNo, 13-konu, 14-dlang, 15-kurumsal, 16-tasfiyeTarihi
            object[] objs = new object[17]; DataTable tbl_dlr = new DataTable(), tbl_sbs = new DataTable();
            string erType = string.Empty;

            btnsaklamakonumu.OnClientClick = "javascript:OpenPageX('Evrak2Depo.aspx?@=" + mrid + "&@@=2&@@@=" + fscls.ixfx.Str2SHA(mrid + uinf.sesID + "?g*E,7?+") + "','docstore',500,780); return false;";

            string rinf = "<a href=\"#\" onclick=\"javascript:OpenPageX('gidenevrak_onizle.aspx?@@@@@@=7&@={0}&@@={1}&@@@=1&@@@@@={2}','giOnizle',600,790);\">{3}</a>&nbsp;<b> ; </b>&nbsp;";

            // When "@@@" is "1", uEvrakPaylas runs before the record is read, so its effect is in
            // place for the queries below.
            if (Request.QueryString["@@@"] != null && Request.QueryString["@@@"].ToString() == "1")
            {
                dba.ClearParams(); //Evraka yönlendirmeden geliniyor ise mutlak açılıyor demektir
                dba.NewParam("@u_rid", uinf.UserID);
                dba.NewParam("@rc_type", 2);
                dba.NewParam("@evrakID", mrid);
                dba.ExcQuery("uEvrakPaylas", nsAlnovia.SQLReturnType.NoReturn, 1);
            }

            // d4a, d4a_ and d4a_b are the same object as dba, so ClearParams on dba also clears
            // d4a before "@rid" is added, and the single Dispose below covers all three.
            nsAlnovia.gdba d4a = dba;
            dba.ClearParams();
            d4a.NewParam("@rid", mrid);
            d4a.GetValues("sGidenEvrak4_a", "giEvrakID, kayitbrm, usrblg, EvrakKayitTarihi, EvrakKayitSaati, eiptal, gSekli, evrakturu, aciklama, onay_tip_id, dosyaAdiMD5, ekID, gEvrakNo, gEvrakKonusu, dlang, kurumsal, tasfiyeTarihi", ref objs, nsAlnovia.SQLObjectType.Untyped);

            nsAlnovia.gdba d4a_ = dba;
            d4a_.FillObj(ref tbl_dlr, "sgiDosyaEkleri_a", "", false, new nsAlnovia.NewSqlParam("@gxID", System.Data.SqlDbType.Int, mrid));

            nsAlnovia.gdba d4a_b = dba;
            d4a_b.FillObj(ref tbl_sbs, "sGiden2Sube1_a", "", false, new nsAlnovia.NewSqlParam("@giID", System.Data.SqlDbType.Int, mrid));

            dba.Dispose();

            // GetValues must leave 17 slots, matching the index list above; later code reads up to
            // index 16.
            if (objs == null || objs.Length != 17) { Response.Redirect("timeout.aspx?@=8"); }
            if (tbl_sbs == null) { Response.Redirect("timeout.aspx?@=8"); }

            btnPaylas.OnClientClick = "javascript:eDialog('Evrak Paylaş',825, 520,'evrak_paylas.aspx?@=" + mrid + "&@@=" + fscls.ixfx.Str2SHA(mrid + uinf.sesID + "+_v*1@9") + "&@@@=2'); return false;";

            // Index 11 is the ekID column; it becomes both part of the preview hash and the last
            // query value of the preview frame.
            erType = objs[11].ToString();
            frmonizle.Attributes["src"] = "gidenevrak_onizle.aspx?@@@@@@=7&@=" + mrid + "&@@=" + fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + erType + "e=O1_" + fscls.ixfx.lnk) + "&@@@@@=" + erType;

            // Each destination row adds an entry to lblgiyer; the heading switches to plural when
            // there is more than one row.
            if (tbl_sbs != null && tbl_sbs.Rows.Count > 0)
            {
                if (tbl_sbs.Rows.Count == 1) { litlbl1.Text = "Gittiği Yer"; }
                else { litlbl1.Text = "Gittiği Yerler"; }

                foreach (DataRow gy in tbl_sbs.Rows)
                {
                    string str_adc = ""; //E-Posta & Sms durumu

                    if (gy[4] != System.DBNull.Value && gy[4].ToString().Length > 0) //Sms
                    { str_adc = "<label title=\"SMS:" + nsStcCls.StcCls.mixStr(gy[4].ToString()) + "\">S</label>,"; }

                    if (gy[3] != System.DBNull.Value && gy[3].ToString().Length > 0) // E-posta
                    { str_adc = str_adc + "<label title=\"E-Posta:" + HttpUtility.HtmlEncode(gy[3].ToString()) + "\">E</label>"; }

                    if (str_adc != "")
                    {
                        // With SMS only the text is "S,", so the trailing comma is cut to give
                        // "(S)&nbsp;"; with both it is "S,E", giving "(S,E)&nbsp;".
                        if (str_adc.EndsWith(","))
                        { str_adc = "(" + str_adc.Substring(0, str_adc.Length - 1) + ")&nbsp;"; }
                        else { str_adc = "(" + str_adc + ")&nbsp;"; }
                    }

                    // Rows whose column 5 is 0 or 3 get a bold asterisk; a null there gives no
                    // mark.
                    string str_adc2 = (gy[5] != System.DBNull.Value && (Convert.ToInt16(gy[5]) == 0 || Convert.ToInt16(gy[5]) == 3)) ? "&nbsp;<b>*</b>&nbsp;" : "";

                    if (gy[2] != System.DBNull.Value)
                    {
                        // When column 2 has a value the destination becomes a preview link,
                        // filling rinf with the id, a hash that includes the row id, the row id
                        // and the encoded name.
                        lblgiyer.Text = lblgiyer.Text + str_adc + str_adc2 + string.Format(rinf, mrid.ToString(), fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + gy[0].ToString() + "e=O1_" + fscls.ixfx.lnk), gy[0].ToString(), HttpUtility.HtmlEncode(gy[1].ToString()));
                    }
                    else
                    {
                        // Without column 2 the name is shown as plain text after _prepareGyer,
                        // with the same separator as the link form.
                        lblgiyer.Text = lblgiyer.Text + str_adc + str_adc2 + nsStcCls.StcCls._prepareGyer(HttpUtility.HtmlEncode(gy[1].ToString())) + "&nbsp;<b> ; </b>&nbsp;";
                    }
                }
            }
            else
            {
                lblgiyer.Text = "#Gönderildiği yer bulunamadı!";
            }

            if (tbl_dlr != null && tbl_dlr.Rows.Count > 0)
            {
                if (tbl_dlr.Rows.Count == 1) { litlbl2.Text = "Dosya Eki"; }
                else { litlbl2.Text = "Dosya Ekleri"; }
                // Slot 0 and slot 3 take the same script; slot 3 is the variant with "ex=1&" after
                // "ashx?" for the download icon.
                string inf = "<a href=\"#\" onclick=\"{0}\" title=\"{1}\">{2}</a><img style=\"cursor:pointer;\" onclick=\"{3}\" src=\"images/dwn.png\" />&nbsp;;&nbsp;";

                //0-id, 1-dosyaAdi, 2-dosyaAdiUzanti
                foreach (DataRow dr in tbl_dlr.Rows)
                {
                    // Column 0 is the attachment id; the returned script text is also used as the
                    // link's onclick.
                    string tid = nsStcCls.StcCls.ppareFileScript(7, mrid, Convert.ToInt32(dr[0]), uinf.sesID);
                    ge_dosya_ekleri.Text = ge_dosya_ekleri.Text + string.Format(inf, tid, HttpUtility.HtmlEncode(dr[2].ToString()), HttpUtility.HtmlEncode(dr[1].ToString()), tid.Replace("ashx?", "ashx?ex=1&"));
                }
            }
            else
            {
                ge_dosya_ekleri.Text = "---";
            }

            lblImha.Text = objs[16].ToString();
            lblRefno.Text = mrid.ToString();
            lblkonu.Text = HttpUtility.HtmlEncode(objs[13].ToString());
            // A null record number shows as "---".
            if (objs[12] == System.DBNull.Value || objs[12] == null) { lblkayitNo.Text = "---"; } else { lblkayitNo.Text = objs[12].ToString(); }
            lblkayitbrm.Text = objs[1].ToString();
            lblusr.Text = objs[2].ToString();
            // The date is shown as day.month.year, for example "05.03.2021".
            if (objs[3] != DBNull.Value) { lblkayitTar.Text = Convert.ToDateTime(objs[3]).ToString("dd.MM.yyyy"); } else { lblkayitTar.Text = "---"; }
            lblkayitSaat.Text = objs[4].ToString();
            // objs[5] false means active and true means cancelled.
            if (!Convert.ToBoolean(objs[5])) { lblkayitdrm.Text = "Aktif"; }
            else { lblkayitdrm.Text = "İptal"; }
            lblgidissekl.Text = nsStcCls.StcCls.Gelissekli(Convert.ToInt16(objs[6]));
            lblevrakturu.Text = nsStcCls.StcCls.Evrakturu(Convert.ToInt16(objs[7]));
            if (objs[8].ToString() == "") { lblaciklama.Text = "---"; } else { lblaciklama.Text = HttpUtility.HtmlEncode(objs[8].ToString()); }
            lblkayitony.Text = nsStcCls.StcCls.Onaydurumu(Convert.ToInt32(objs[9]));

            lbldigerblg.Text = "";
            // The earlier blank assignment is overwritten here; index 15 then appends the
            // institutional-document note.
            lbldigerblg.Text = objs[14].ToString();
            if (Convert.ToBoolean(objs[15])) { lbldigerblg.Text += " / Kurumsal Resmi Belge"; }
        }

        // Measured on every request, postbacks included, from the start of Page_Load.
        DateTime t2 = DateTime.Now; TimeSpan tm = t2 - t1;
        lblRefno.ToolTip = "Yüklenme süresi: " + tm;
    }
}
