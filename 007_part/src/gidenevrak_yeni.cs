/*
 * Serves the form that creates a new document record. On the first request, Page_Load checks the
 * user and rights for the page, reserves a temporary attachment group, and picks one query-string
 * mode from the keys. That mode pre-fills the form from a pt=1 record, a pt=2 form file, a TEvrID
 * record or a GeYanitId record. The ViewState-backed properties carry the ids chosen there into
 * later postbacks, where drpBirim_SelectedIndexChanged and drpOnayci_SelectedIndexChanged rebuild
 * the dependent lists and the signature box. btnkaydet_Click validates, inserts the record and its
 * recipient rows, stores the body file under EDir and attaches FileGrpID's files; when the current
 * user is the drpOnayci choice, it also runs igi2onay2 and builds HTML copies, then redirects.
 * Each query-string mode redirects away unless a Str2SHA hash that includes the session id matches
 * the hash value sent with the link.
 */
#pragma warning disable 1591

using System;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CKEditor.NET;


/// <summary>
/// IRequiresSessionState makes session state available to the page, and uinf.sesID from the user
/// info feeds every link hash the page builds or checks. The two private fields are rebuilt on each
/// request, while ids that must survive postbacks live in the ViewState properties below.
/// </summary>
public class gidenevrak_yeni : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Loaded by Page_Load on every request, including postbacks, before any event handler runs, so
    /// the click and selection handlers read it without checks; when it is null Page_Load redirects
    /// before anything uses it.
    /// </summary>
    private nsUser.UserInf uinf;
    
    /// <summary>
    /// Rights are read for the page key "gidenevrak.aspx" rather than for this page's own name, and
    /// Page_Load demands both idEnter and idIns from them.
    /// </summary>
    private nsTmpTbl.PagePermission2User pp2u;
    
    protected global::System.Web.UI.WebControls.Button btnxfocus;
    
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    protected global::System.Web.UI.WebControls.HiddenField hffx;
    
    protected global::System.Web.UI.WebControls.HiddenField idRemove;
    
    protected global::System.Web.UI.WebControls.HiddenField idRemovekonu;
    
    protected global::System.Web.UI.WebControls.HiddenField idRemoveusr;
    
    protected global::System.Web.UI.WebControls.HiddenField idtxtusers;
    
    /// <summary>
    /// Holds the ids that pair with the names in txtRecipients: both are ';'-separated and entry i
    /// of one belongs to entry i of the other. A prefilled entry looks like "+15;" next to the name
    /// text "X ; ", and a name without an id gets "+0;".
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField idRecipients;
    
    protected global::System.Web.UI.WebControls.HiddenField idkonusu;
    
    /// <summary>
    /// Written by the save handler: "1" whenever it stops with a message in lblerrr, "2" when its
    /// processing finished.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField formstatus;
    
    /// <summary>
    /// Receives HTML, since the messages join lines with &lt;br&gt;; recipient names put into it go
    /// through HtmlEncode first.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal lblerrr;
    
    protected global::System.Web.UI.WebControls.Button btnkaydet;
    
    protected global::System.Web.UI.WebControls.Button btnkaydetgonder;
    
    protected global::System.Web.UI.WebControls.Button btnekle;
    
    protected global::System.Web.UI.WebControls.Button btnekle2x;
    
    protected global::System.Web.UI.WebControls.Button btnekle2;
    
    protected global::System.Web.UI.WebControls.Button btnekle2y;
    
    /// <summary>
    /// Its selected value is split by nsStcCls.StcCls.getIDs2 into two ids (kalemid and usrid in
    /// drpBirim_SelectedIndexChanged, kID and altKalemid in the save handler); the code treats
    /// index 0 as the caption item.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpBirim;
    
    /// <summary>
    /// Split by getIDs2 like drpBirim; "-1;0" is the caption value used when the drpBirim choice
    /// has no positive kalemid, and a first id of -100 or below is handled specially by both the
    /// save handler and drpOnayci_SelectedIndexChanged.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpOnayci;
    
    /// <summary>
    /// Only drpOnayci_SelectedIndexChanged makes it visible; the save handler honours it only while
    /// it is both visible and checked, and ASP.NET keeps the Visible setting in view state across
    /// postbacks.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkDigitalSignature;
    
    /// <summary>
    /// Plain HTML input whose text is a ';'-separated list ending in " ; "; Page_Load makes it
    /// read-only in the browser when it prefills a recipient, and drpBirim_SelectedIndexChanged
    /// sets its onclick script.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtRecipients;
    
    protected global::System.Web.UI.HtmlControls.HtmlInputText txtkonusu;
    
    protected global::System.Web.UI.WebControls.TextBox txtkonusu_ex;
    
    protected global::System.Web.UI.WebControls.TextBox txtilgi;
    
    protected global::System.Web.UI.WebControls.DropDownList txtgelissekli;
    
    protected global::System.Web.UI.WebControls.DropDownList txtturu;
    
    /// <summary>
    /// Each value must parse as an int for the save to pass; "-1" stands for no template and is
    /// turned into 0, and in form mode the single item carries the negated _formID.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList drpEStil;
    
    /// <summary>
    /// Hidden in form mode (pt=2), where the save handler takes the body from the FormTmp file
    /// instead of from this editor.
    /// </summary>
    protected global::CKEditor.NET.CKEditorControl FCKeditor1;
    
    /// <summary>
    /// Visible only in form mode, where it shows the FormTmp file text after HtmlForm2Text.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal FCKeditor1x;
    
    protected global::System.Web.UI.WebControls.TextBox txtekler;
    
    protected global::System.Web.UI.WebControls.TextBox txtDagitim;
    
    protected global::System.Web.UI.WebControls.TextBox txtBilgi;
    
    protected global::System.Web.UI.WebControls.TextBox txtaciklama;
    
    protected global::System.Web.UI.WebControls.TextBox txtaciklama2;
    
    protected global::System.Web.UI.WebControls.DropDownList drpbilgiEdinme;
    
    protected global::System.Web.UI.WebControls.TextBox txtguvenlikKdGecerlilik;
    
    protected global::System.Web.UI.WebControls.DropDownList drpLanguages;
    
    protected global::System.Web.UI.WebControls.DropDownList drparsivFormati;
    
    protected global::System.Web.UI.WebControls.CheckBox chkKurumsal;
    
    protected global::System.Web.UI.WebControls.CheckBox chktekifHaklariKanunu;
    
    /// <summary>
    /// Its src attribute is set on first load to the multifileTmp.aspx link for FileGrpID.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl tmpFile;
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Id of the record named by a pt=1 link, -1 when absent; together with RelatedType it decides
    /// whether the save sends relation parameters. It lives in ViewState so the value set on first
    /// load is still there when the save button posts back.
    /// </summary>
    private int RelatedGxId {
        get {
            if ((this.ViewState["cpGxId"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["cpGxId"]);
            }
        }
        set {
            this.ViewState["cpGxId"] = value;
        }
    }
    
    /// <summary>
    /// Record type from field 0 of the pt=1 payload, -1 when absent; the save maps type 0 to
    /// relation type 2 and type 3 to relation type 3.
    /// </summary>
    private short RelatedType {
        get {
            if ((this.ViewState["rc_type"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt16(this.ViewState["rc_type"]);
            }
        }
        set {
            this.ViewState["rc_type"] = value;
        }
    }
    
    private int RelatedGroup {
        get {
            if ((this.ViewState["rgroup"] == null)) {
                return 0;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["rgroup"]);
            }
        }
        set {
            this.ViewState["rgroup"] = value;
        }
    }
    
    /// <summary>
    /// Temporary attachment group reserved by getRef_gxGrupID on first load. Every upload link,
    /// every copy of existing attachments and the final itmp2real call use this one id, so it must
    /// stay the same from first load to save. It reads as 0 only before that first load has run.
    /// </summary>
    private int FileGrpID {
        get {
            if ((this.ViewState["grpID"] == null)) {
                return 0;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["grpID"]);
            }
        }
        set {
            this.ViewState["grpID"] = value;
        }
    }
    
    /// <summary>
    /// Id read from "@" in the four-key query. Values above 0 trigger prefilling, and any value
    /// above -1 is sent to the save as the related record with relation type 0 unless a pt=1
    /// relation applies.
    /// </summary>
    private int GeYanitId {
        get {
            if ((this.ViewState["GEvrID"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["GEvrID"]);
            }
        }
        set {
            this.ViewState["GEvrID"] = value;
        }
    }
    
    private int TEvrID {
        get {
            if ((this.ViewState["TEvrID"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["TEvrID"]);
            }
        }
        set {
            this.ViewState["TEvrID"] = value;
        }
    }
    
    /// <summary>
    /// File id from the pt=2 link. At -1 the save handler reserves a new body file id; any other
    /// value is reused, and the body is read from the FormTmp folder.
    /// </summary>
    private int _gxFileID {
        get {
            if ((this.ViewState["gxFileID"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["gxFileID"]);
            }
        }
        set {
            this.ViewState["gxFileID"] = value;
        }
    }
    
    /// <summary>
    /// Form id from the pt=2 link. While it is -1, drpBirim_SelectedIndexChanged may replace the
    /// drpEStil items; otherwise the single form item added by Page_Load is kept.
    /// </summary>
    private int _formID {
        get {
            if ((this.ViewState["formID"] == null)) {
                return -1;
            }
            else {
                return global::System.Convert.ToInt32(this.ViewState["formID"]);
            }
        }
        set {
            this.ViewState["formID"] = value;
        }
    }
    
    /// <summary>
    /// Set from the third column of sDocumentForms3 in form mode, and reset to false at the start
    /// of every first load.
    /// </summary>
    private bool DocumentNoDisable {
        get {
            if ((this.ViewState["DocumentNoDisable"] == null)) {
                return false;
            }
            else {
                return global::System.Convert.ToBoolean(this.ViewState["DocumentNoDisable"]);
            }
        }
        set {
            this.ViewState["DocumentNoDisable"] = value;
        }
    }
    
    /// <summary>
    /// Runs on every request and redirects away users without info, without enter and insert
    /// rights, of type 6, or of type 5 without vrsbrm. Only on the first request does it reserve
    /// FileGrpID, apply one query-string mode, fill the lists and build the client links.
    /// Response.Redirect with one argument ends the request, so no line after a failed check runs.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e) {
        this.uinf = nsUser.GetUserInf.GetUsrInf();
        if ((this.uinf == null)) {
            this.Response.Redirect("ivldusr.aspx");
        }
        this.pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", this.uinf.UserID, this.uinf.usrGropPermsId);
        if (((this.pp2u.idEnter == false) 
                    || (this.pp2u.idIns == false))) {
            this.Response.Redirect("timeout.aspx?@=4");
        }
        if ((this.uinf.UserType == 6)) {
            this.Response.Redirect("timeout.aspx?@=4");
        }
        if (((this.uinf.UserType == 5) 
                    && (this.uinf.vrsbrm == -1))) {
            this.Response.Redirect("timeout.aspx?@=29");
        }
        // Postbacks skip this block: the form keeps its posted values, and the ViewState
        // properties keep the ids set here.
        if ((this.IsPostBack == false)) {
            nsAlnovia.gdba baglan = new nsAlnovia.gdba();
            nsAlnovia.ExType ExQu;
            // Stays -3 unless the GeYanitId mode reads it; in that mode its sign picks how the
            // recipient is prefilled.
            int vrsbrm = -3;
            short isRejected = 0;
            nsAlnovia.SQLReturnType retType;
            short retWho;
            this.DocumentNoDisable = false;
            // Reserves the attachment group before any mode runs, because the modes copy
            // attachments into it; an error or -1 disposes the connection and goes to the error
            // page.
            ExQu = baglan.ExcQuery("getRef_gxGrupID", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
            if (((ExQu.NoError == false) 
                        || (ExQu.ReturnVal == -1))) {
                baglan.Dispose();
                this.Response.Redirect("timeout.aspx?@=18");
            }
            this.FileGrpID = ExQu.ReturnVal;
            // Mode choice: with a "pt" key, "1" needs exactly four keys and "2" exactly five;
            // without it, two keys select the TEvrID mode and four keys the GeYanitId mode. Any
            // other shape leaves the form unfilled, and only the defaults below apply.
            if (this.Request.QueryString.HasKeys()) {
                string DecQr;
                DecQr = string.Empty;
                if ((this.Request.QueryString["pt"] != null)) {
                    if (((this.Request.QueryString["pt"].ToString() == "1") 
                                && (this.Request.QueryString.Count == 4))) {
                        string PostObj;
                        string[] Parmtrs;
                        PostObj = "";
                        Parmtrs = null;
                        // A key that is not a number makes Convert throw, and the catch sends the
                        // user to the error page.
                        try {
                            this.RelatedGxId = global::System.Convert.ToInt32(this.Request.QueryString["@"]);
                            PostObj = this.Request.QueryString["@@"];
                            DecQr = this.Request.QueryString["@@@"];
                        }
                        catch {
                            this.Response.Redirect("timeout.aspx?@=7");
                        }
                        // The "@@@" value must equal Str2SHA over RelatedGxId, the session id, the
                        // still-encoded payload and a fixed suffix. Because the session id is part
                        // of it, a link only passes in the session that produced it.
                        if ((fscls.ixfx.Str2SHA((this.RelatedGxId.ToString() 
                                        + (this.uinf.sesID + (PostObj + "6Z-p0")))) != DecQr)) {
                            this.Response.Redirect("timeout.aspx?@=5");
                        }
                        // The payload is Base64 text with five '|'-separated fields. Field 0 is
                        // the record type, field 1 an attachment id whose content seeds the body
                        // or "-1", field 2 "1" to copy all attachments, and field 3 a
                        // ';'-separated id list to copy otherwise. For example "0|-1|1||" copies
                        // every attachment and leaves the body alone.
                        PostObj = fscls.ixfx.Base64StringToStr(PostObj);
                        Parmtrs = PostObj.Split(new char[] {
                                    '|'});
                        if (((Parmtrs == null) 
                                    || (Parmtrs.Length != 5))) {
                            this.Response.Redirect("timeout.aspx?@=7");
                        }
                        this.RelatedType = global::System.Convert.ToInt16(Parmtrs[0]);
                        object[] veri22 = new object[11];
                        baglan.ClearParams();
                        baglan.NewParam("@gxId", this.RelatedGxId, "");
                        baglan.NewParam("@rc_type", this.RelatedType, "");
                        // The eleven columns land in veri22 in the listed order, so index 2 is
                        // gEvrakKonusu, 3 konuID, 9 grp_id and 10 gEvrakKonusu_Ex; a wrong count
                        // disposes the connection and redirects.
                        baglan.GetValues("sgxEvrakBilgi3x", "evrakno,evraktarihi,gEvrakKonusu, konuID, gEvrakIlgi, gSekli,evrakturu, ekler, aciklama, grp_id, gEvrakKonusu_Ex", ref veri22, nsAlnovia.SQLObjectType.RT_INT);
                        if (((veri22 == null) 
                                    || (veri22.Length != 11))) {
                            baglan.Dispose();
                            this.Response.Redirect("timeout.aspx?@=18");
                        }
                        else {
                            this.txtkonusu_ex.Text = veri22[10].ToString();
                            this.txtkonusu.Value = veri22[2].ToString();
                            this.idkonusu.Value = veri22[3].ToString();
                            this.txtilgi.Text = veri22[4].ToString();
                            // Setting SelectedValue to a value the list lacks throws, so these
                            // codes must exist in the drop-downs; the user settings read further
                            // down may overwrite both choices.
                            this.txtgelissekli.SelectedValue = veri22[5].ToString();
                            this.txtturu.SelectedValue = veri22[6].ToString();
                            this.txtekler.Text = veri22[7].ToString();
                            this.txtaciklama.Text = veri22[8].ToString();
                            this.RelatedGroup = global::System.Convert.ToInt32(veri22[9]);
                            System.Data.DataTable dt;
                            nsAlnovia.NewSqlParam[] nprm4;
                            dt = new System.Data.DataTable();
                            nprm4 = new nsAlnovia.NewSqlParam[2];
                            nprm4[0] = new nsAlnovia.NewSqlParam("@gxId", System.Data.SqlDbType.Int, this.RelatedGxId);
                            nprm4[1] = new nsAlnovia.NewSqlParam("@rc_type", System.Data.SqlDbType.TinyInt, this.RelatedType);
                            // Lists the related record's attachments. Each row's column 0 is an
                            // attachment id that igx2gx3 copies into FileGrpID, so it joins the
                            // temporary group that the save attaches to the new record.
                            baglan.FillObj<System.Data.DataTable>(ref dt, "sgx2gx3", "", false, nprm4);
                            if (((dt != null) 
                                        && (dt.Rows.Count > 0))) {
                                // Field 2 equal to "1" copies every row; otherwise only rows whose
                                // id appears in field 3 are copied, and an empty field 3 copies
                                // none.
                                if ((Parmtrs[2] == "1")) {
                                    foreach (System.Data.DataRow drw in dt.Rows) {
                                        baglan.ClearParams();
                                        baglan.NewParam("@gxId", this.RelatedGxId, "");
                                        baglan.NewParam("@rc_type", this.RelatedType, "");
                                        baglan.NewParam("@grpID", this.FileGrpID, "");
                                        baglan.NewParam("@ekID", global::System.Convert.ToInt32(drw[0]), "");
                                        baglan.ExcQuery("igx2gx3", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                                    }
                                }
                                else {
                                    if ((Parmtrs[3] != "")) {
                                        foreach (System.Data.DataRow drw in dt.Rows) {
                                            // The id is searched between separators, so "2;" does
                                            // not match inside "12;".
                                            if (((";" + Parmtrs[3]).IndexOf((";" + drw[0].ToString() + ";")) > -1)) {
                                                baglan.ClearParams();
                                                baglan.NewParam("@gxId", this.RelatedGxId, "");
                                                baglan.NewParam("@rc_type", this.RelatedType, "");
                                                baglan.NewParam("@grpID", this.FileGrpID, "");
                                                baglan.NewParam("@ekID", global::System.Convert.ToInt32(drw[0]), "");
                                                baglan.ExcQuery("igx2gx3", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                                            }
                                        }
                                    }
                                }
                            }
                            // Field 1 other than "-1" names an attachment whose text is loaded
                            // into the editor. sgxDosyaAdi3 returns it as "file;extension", and a
                            // result that does not split into exactly two parts shows a fixed
                            // message instead.
                            if ((Parmtrs[1] != "-1")) {
                                baglan.ClearParams();
                                baglan.NewParam("@gxId", this.RelatedGxId, "");
                                baglan.NewParam("@rc_type", this.RelatedType, "");
                                baglan.NewParam("@ekID", global::System.Convert.ToInt32(Parmtrs[1]), "");
                                object objFile;
                                objFile = baglan.ExcQuery("sgxDosyaAdi3", nsAlnovia.SQLReturnType.RT_STRING, ((short)(91))).ReturnVal2;
                                if ((objFile != null)) {
                                    string[] strFile;
                                    strFile = objFile.ToString().Split(new char[] {
                                                ';'});
                                    if (((strFile == null) 
                                                || (strFile.Length != 2))) {
                                        this.FCKeditor1.Text = "<p>Veri okunamadi...</p>";
                                    }
                                    else {
                                        // For "pdf" the stored file under EDir is read and run
                                        // through ixd in place, then iTextSharp extracts its text
                                        // page by page, counting pages from 1. Newlines become <br
                                        // /> inside one paragraph. Extensions other than pdf and
                                        // htm leave the editor unchanged.
                                        if ((strFile[1] == "pdf")) {
                                            byte[] fl;
                                            fl = global::System.IO.File.ReadAllBytes((nsStcCls.StcCls.getWebConfigValue("EDir") + strFile[0]));
                                            fscls.ixfx.ixd(ref fl);
                                            string s;
                                            iTextSharp.text.pdf.PdfReader oPdfReader;
                                            int i;
                                            s = "";
                                            oPdfReader = new iTextSharp.text.pdf.PdfReader(fl);
                                            for (i = 1; (i <= oPdfReader.NumberOfPages); i = (i + 1)) {
                                                s = (s + iTextSharp.text.pdf.parser.PdfTextExtractor.GetTextFromPage(oPdfReader, i));
                                            }
                                            oPdfReader.Close();
                                            fl = null;
                                            this.FCKeditor1.Text = ("<p>" 
                                                        + (s.Replace("\n", "<br />") + "</p>"));
                                        }
                                        else {
                                            if ((strFile[1] == "htm")) {
                                                byte[] fl;
                                                string s;
                                                int iStartPos;
                                                int iEndPos;
                                                fl = global::System.IO.File.ReadAllBytes((nsStcCls.StcCls.getWebConfigValue("EDir") + strFile[0]));
                                                fscls.ixfx.ixd(ref fl);
                                                // HTML files are decoded with code page 28599, the
                                                // same code page the save handler uses when it
                                                // writes a body.
                                                s = System.Text.Encoding.GetEncoding(28599).GetString(fl);
                                                fl = null;
                                                // For an HTML body, the text starts 18 characters
                                                // after the marker. The scan then walks forward
                                                // past at most 100 inner "<td>...</td>" cells to find
                                                // the first "</td>" that closes before the next opening.
                                                // If none is found, the editor keeps its previous
                                                // text.
                                                iStartPos = s.IndexOf("htmldocumentbody");
                                                iEndPos = 0;
                                                if ((iStartPos > -1)) {
                                                    // The marker "htmldocumentbody" is 16 characters
                                                    // long, so adding 18 starts the copy two characters
                                                    // past its end.
                                                    iStartPos = (iStartPos + 18);
                                                    int iStartPos2;
                                                    int iEndPos2;
                                                    int iEndPos_try;
                                                    int iEndPos_try_Count;
                                                    bool endFound;
                                                    iStartPos2 = iStartPos;
                                                    iEndPos2 = 0;
                                                    iEndPos_try = 0;
                                                    iEndPos_try_Count = 0;
                                                    endFound = false;
                                                    // Example relative to the start: in
                                                    // "A<td>x</td>B</td>" the first pass finds "<td>" at
                                                    // 1 before "</td>" at 6, so the scan moves on to 11.
                                                    // The second pass finds no "<td>" and takes the
                                                    // "</td>" at 12, so the copied body is
                                                    // "A<td>x</td>B".
                                                    while ((iEndPos_try_Count < 100)) {
                                                        iEndPos2 = s.IndexOf("<td>", iStartPos2);
                                                        iEndPos_try = s.IndexOf("</td>", iStartPos2);
                                                        if (((iEndPos2 == -1) 
                                                                    || (iEndPos2 > iEndPos_try))) {
                                                            iEndPos = iEndPos_try;
                                                            endFound = true;
                                                            break;
                                                        }
                                                        else {
                                                            iStartPos2 = (iEndPos_try + 5);
                                                        }
                                                        iEndPos_try_Count = (iEndPos_try_Count + 1);
                                                    }
                                                    if ((endFound == false)) {
                                                        s = "";
                                                    }
                                                    // A body that ends where it starts, or an end of -1,
                                                    // leaves the editor text as it was.
                                                    if (((s != "") 
                                                                && (iEndPos > iStartPos))) {
                                                        this.FCKeditor1.Text = s.Substring(iStartPos, (iEndPos - iStartPos));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else {
                        // Form mode: the editor is swapped for the literal, and drpEStil is cut
                        // down to one item whose value is the negated form id. Form 7, for
                        // example, gives "-7", which the save parses into sablonID.
                        if (((this.Request.QueryString["pt"].ToString() == "2") 
                                    && (this.Request.QueryString.Count == 5))) {
                            string frmNo;
                            this.FCKeditor1.Visible = false;
                            this.FCKeditor1x.Visible = true;
                            this._gxFileID = global::System.Convert.ToInt32(this.Request.QueryString["@"]);
                            frmNo = this.Request.QueryString["@@"].ToString();
                            this._formID = global::System.Convert.ToInt32(this.Request.QueryString["@@@"]);
                            DecQr = this.Request.QueryString["@@@@"].ToString();
                            this.drpEStil.Items.Clear();
                            this.drpEStil.Items.Add(new System.Web.UI.WebControls.ListItem("Şablon Uygulama", (-this._formID).ToString()));
                            this.drpEStil.SelectedIndex = 0;
                            string docTxt;
                            string docfile;
                            // Builds the same file name the save handler derives in its form
                            // branch: the id, Str2SHA1 of the id plus a fixed suffix, and ".ix".
                            // The literal reads this name under FormTmp, and the save reads the
                            // same file again from there.
                            docTxt = (this._gxFileID.ToString() 
                                        + (fscls.ixfx.Str2SHA1((this._gxFileID.ToString() + "*u0dcm;")) + ".ix"));
                            // Checked before the file is read. The hash covers frmNo, the form id,
                            // the file id, the user id, the session id and a fixed suffix, so a
                            // change to any of them redirects; frmNo is read only for this check.
                            if ((DecQr != fscls.ixfx.Str2SHA((frmNo 
                                            + (this._formID.ToString() 
                                            + (this._gxFileID.ToString() 
                                            + (this.uinf.UserID.ToString() 
                                            + (this.uinf.sesID + "?giX_f+*5")))))))) {
                                this.Response.Redirect("timeout.aspx?@=5");
                            }
                            docfile = (nsStcCls.StcCls.getWebConfigValue("FormTmp") + docTxt);
                            this.FCKeditor1x.Text = nsStcCls.StcCls.HtmlForm2Text(global::System.IO.File.ReadAllText(docfile, System.Text.Encoding.GetEncoding(28599)));
                            baglan.ClearParams();
                            object[] fVeri = new object[3];
                            baglan.NewParam("@FormId", this._formID, "");
                            // When sDocumentForms3 returns three values, the form's topic id and
                            // text replace the topic fields.
                            baglan.GetValues("sDocumentForms3", "TopicID, TopicText, DocumentNoDisable", ref fVeri, nsAlnovia.SQLObjectType.RT_INT);
                            baglan.ClearParams();
                            if (((fVeri != null) 
                                        && (fVeri.Length == 3))) {
                                this.idkonusu.Value = fVeri[0].ToString();
                                this.txtkonusu.Value = fVeri[1].ToString();
                                this.DocumentNoDisable = global::System.Convert.ToBoolean(fVeri[2]);
                            }
                        }
                    }
                }
                else {
                    // TEvrID mode: "@" is the record id and "@@" its hash. A missing key throws in
                    // ToString and is caught, and an empty hash is refused before any comparison.
                    if ((this.Request.QueryString.Count == 2)) {
                        try {
                            this.TEvrID = global::System.Convert.ToInt32(this.Request.QueryString["@"].ToString());
                        }
                        catch {
                            this.Response.Redirect("timeout.aspx?@=7");
                        }
                        try {
                            DecQr = this.Request.QueryString["@@"].ToString();
                        }
                        catch {
                            this.Response.Redirect("timeout.aspx?@=6");
                        }
                        if ((DecQr == "")) {
                            this.Response.Redirect("timeout.aspx?@=6");
                        }
                        // The hash covers TEvrID, the session id and a fixed suffix.
                        if ((fscls.ixfx.Str2SHA((this.TEvrID.ToString() + (this.uinf.sesID + "c75(X"))) != DecQr)) {
                            this.Response.Redirect("timeout.aspx?@=5");
                        }
                    }
                    else {
                        // GeYanitId mode: "@" is the record id, "@@" the vrsbrm value whose sign
                        // picks the recipient prefill, "@@@" the isRejected flag that decides
                        // attachment copying, and "@@@@" the hash.
                        if ((this.Request.QueryString.Count == 4)) {
                            try {
                                this.GeYanitId = global::System.Convert.ToInt32(this.Request.QueryString["@"].ToString());
                            }
                            catch {
                                this.Response.Redirect("timeout.aspx?@=7");
                            }
                            try {
                                vrsbrm = global::System.Convert.ToInt32(this.Request.QueryString["@@"].ToString());
                            }
                            catch {
                                this.Response.Redirect("timeout.aspx?@=7");
                            }
                            try {
                                isRejected = global::System.Convert.ToInt16(this.Request.QueryString["@@@"].ToString());
                            }
                            catch {
                                this.Response.Redirect("timeout.aspx?@=7");
                            }
                            try {
                                DecQr = this.Request.QueryString["@@@@"].ToString();
                            }
                            catch {
                                this.Response.Redirect("timeout.aspx?@=6");
                            }
                            if ((DecQr == "")) {
                                this.Response.Redirect("timeout.aspx?@=6");
                            }
                            // Only GeYanitId enters this hash, together with the session id and a
                            // fixed suffix.
                            if ((fscls.ixfx.Str2SHA((this.GeYanitId.ToString() + (this.uinf.sesID + "6Z-p0"))) != DecQr)) {
                                this.Response.Redirect("timeout.aspx?@=5");
                            }
                        }
                    }
                }
            }
            // Runs after the mode prefill, so the user's stored defaults for the two drop-downs
            // win over values taken from a related record; DBNull columns leave the current
            // choice.
            baglan.ClearParams();
            object[] settings = new object[2];
            baglan.NewParam("@urid", this.uinf.UserID, "");
            baglan.GetValues("sUserSettings_gie", "gie_gisek, gie_etur", ref settings, nsAlnovia.SQLObjectType.RT_INT);
            if (((settings != null) 
                        && (settings.Length == 2))) {
                if ((settings[0] != global::System.DBNull.Value)) {
                    this.txtgelissekli.SelectedValue = settings[0].ToString();
                }
                if ((settings[1] != global::System.DBNull.Value)) {
                    this.txtturu.SelectedValue = settings[1].ToString();
                }
            }
            baglan.ClearParams();
            nsAlnovia.NewSqlParam[] nprm;
            nprm = new nsAlnovia.NewSqlParam[2];
            nprm[0] = new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, this.uinf.UserID);
            nprm[1] = new nsAlnovia.NewSqlParam("@lstvkl", System.Data.SqlDbType.Bit, true);
            // FillObj loads each list from its procedure. The code below treats index 0 of
            // drpBirim and drpOnayci as the caption and selects index 1 when a real item exists.
            baglan.FillObj<System.Web.UI.WebControls.DropDownList>(ref this.drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, nprm);
            baglan.FillObj<System.Web.UI.WebControls.DropDownList>(ref this.drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, this.uinf.UserID), new nsAlnovia.NewSqlParam("@useUser2A", System.Data.SqlDbType.Bit, true));
            baglan.FillObj<System.Web.UI.WebControls.DropDownList>(ref this.drpLanguages, "sdocumentLanguages", "", false, new nsAlnovia.NewSqlParam[0]);
            // Calling the handler directly sets the recipient picker script, the attachment link,
            // the template list and a fresh drpOnayci list for the preselected drpBirim item. That
            // refill is why drpOnayci is selected only afterwards.
            if ((this.drpBirim.Items.Count > 1)) {
                this.drpBirim.SelectedIndex = 1;
                this.drpBirim_SelectedIndexChanged(this.drpBirim, null);
            }
            if ((this.drpOnayci.Items.Count > 1)) {
                this.drpOnayci.SelectedIndex = 1;
            }
            // With signatures on in config and for the user, the drpOnayci handler runs once to
            // show or hide the signature box. Otherwise AutoPostBack is turned off, so changing
            // drpOnayci no longer posts back.
            if (((nsStcCls.StcCls.getWebConfigValue("SignatureOn") == "1") 
                        && (this.uinf.UsrESigOn == true))) {
                this.drpOnayci_SelectedIndexChanged(this.drpOnayci, null);
            }
            else {
                this.drpOnayci.AutoPostBack = false;
            }
            // Outside TEvrID mode, the editor gets a justified empty paragraph unless a pt=1
            // source already filled it.
            if ((this.TEvrID == -1)) {
                if ((this.FCKeditor1.Text == "")) {
                    this.FCKeditor1.Text = "<p style=\"text-align: justify;\"> </p>";
                }
                // GeYanitId prefill: a vrsbrm above 0 takes the recipient from a record, a vrsbrm
                // below 0 uses its absolute value as a recipient id, and 0 prefills nothing here.
                if ((this.GeYanitId > 0)) {
                    if ((vrsbrm > 0)) {
                        object[] veri;
                        object[] veri22;
                        string fnc;
                        string AutReplIla;
                        veri = new object[9];
                        veri22 = new object[2];
                        fnc = string.Empty;
                        // The reference text comes from the giEvrak_ilgi setting. %tarih is
                        // replaced by the record date as dd.MM.yyyy and %sayi by the composed
                        // number.
                        AutReplIla = nsStcCls.StcCls.getWebConfigValue("giEvrak_ilgi");
                        if ((AutReplIla == "")) {
                            AutReplIla = "%tarih tarihli %sayi sayılı yazı.";
                        }
                        baglan.ClearParams();
                        baglan.NewParam("@geEvrakID", this.GeYanitId, "");
                        baglan.GetValues("sGelenEvrak8", ("gEvrakNo, gEvrakTarihi, gYer, gYerID, gEvrakKonusu, konuID, grp_id, sbno," +
                                    " gEvrakKonusu_Ex"), ref veri, nsAlnovia.SQLObjectType.RT_INT);
                        if (((veri == null) 
                                    || (veri.Length != 9))) {
                            baglan.Dispose();
                            this.Response.Redirect("timeout.aspx?@=18");
                        }
                        // When vrsbrm equals GeYanitId, the recipient is the record's own gYer and
                        // gYerID; otherwise both come from record vrsbrm through sGelenEvrak7.
                        if ((vrsbrm == this.GeYanitId)) {
                            veri22[0] = veri[2];
                            veri22[1] = veri[3];
                        }
                        else {
                            baglan.ClearParams();
                            baglan.NewParam("@geEvrakID", vrsbrm, "");
                            baglan.GetValues("sGelenEvrak7", "gYer, gYerID", ref veri22, nsAlnovia.SQLObjectType.RT_INT);
                            if (((veri22 == null) 
                                        || (veri22.Length != 2))) {
                                baglan.Dispose();
                                this.Response.Redirect("timeout.aspx?@=18");
                            }
                        }
                        // With a record number present, %sayi becomes sbno, the getKonuNo result
                        // and the number joined by '-'. "A", "B" and "42" give "A-B-42"; an empty
                        // sbno gives "B-42", and a DBNull getKonuNo result gives "A--42". Without
                        // a number, %sayi becomes "---".
                        if (((veri[0] != global::System.DBNull.Value) 
                                    && (veri[0].ToString() != string.Empty))) {
                            baglan.ClearParams();
                            baglan.NewParam("@RCID", global::System.Convert.ToInt32(veri[5]), "");
                            retType = nsAlnovia.SQLReturnType.RT_STRING;
                            retWho = 50;
                            // getKonuNo is looked up by the topic id in column 5; an error or a
                            // null result ends at the error page.
                            ExQu = baglan.ExcQuery("getKonuNo", retType, retWho);
                            if (((ExQu.NoError == false) 
                                        || (ExQu.ReturnVal2 == null))) {
                                baglan.Dispose();
                                this.Response.Redirect("timeout.aspx?@=17");
                            }
                            if (((veri[7] != global::System.DBNull.Value) 
                                        && (veri[7].ToString() != ""))) {
                                fnc = (veri[7].ToString() + "-");
                            }
                            if ((ExQu.ReturnVal2 != global::System.DBNull.Value)) {
                                fnc = (fnc + ExQu.ReturnVal2.ToString());
                            }
                            if ((veri[0] != global::System.DBNull.Value)) {
                                fnc = (((fnc + "-") 
                                            + veri[0].ToString()));
                            }
                            this.txtilgi.Text = AutReplIla.Replace("%tarih", global::System.Convert.ToDateTime(veri[1]).ToString("dd.MM.yyyy")).Replace("%sayi", fnc);
                        }
                        else {
                            this.txtilgi.Text = AutReplIla.Replace("%tarih", global::System.Convert.ToDateTime(veri[1]).ToString("dd.MM.yyyy")).Replace("%sayi", "---");
                        }
                        // The recipient name gets the " ; " ending the save expects, and the id
                        // list gets "+id;", or "+0;" when the id is DBNull, so both later split
                        // into the same number of entries.
                        this.txtRecipients.Value = (veri22[0].ToString() + " ; ");
                        if ((veri22[1] != global::System.DBNull.Value)) {
                            this.idRecipients.Value = ("+" + (veri22[1].ToString() + ";"));
                        }
                        else {
                            this.idRecipients.Value = "+0;";
                        }
                        this.txtkonusu_ex.Text = veri[8].ToString();
                        this.txtkonusu.Value = veri[4].ToString();
                        this.idkonusu.Value = veri[5].ToString();
                        this.RelatedGroup = global::System.Convert.ToInt32(veri[6]);
                        // readOnly only affects the browser box; the save still uses the value
                        // that is posted.
                        this.txtRecipients.Attributes.Add("readOnly", "true");
                    }
                    else {
                        // vrsbrm below 0: its absolute value is the recipient id. For example, -15
                        // reads item 15 through getItemVal2 and stores "+15;".
                        if ((vrsbrm < 0)) {
                            object[] veri;
                            object[] veri22;
                            veri = new object[4];
                            veri22 = new object[1];
                            baglan.ClearParams();
                            baglan.NewParam("@geEvrakID", this.GeYanitId, "");
                            baglan.GetValues("sGelenEvrak10", "gEvrakKonusu, konuID, grp_id, gEvrakKonusu_Ex", ref veri, nsAlnovia.SQLObjectType.RT_INT);
                            if (((veri == null) 
                                        || (veri.Length != 4))) {
                                baglan.Dispose();
                                this.Response.Redirect("timeout.aspx?@=18");
                            }
                            baglan.ClearParams();
                            baglan.NewParam("uID", global::System.Math.Abs(vrsbrm), "");
                            baglan.GetValues("getItemVal2", "", ref veri22, nsAlnovia.SQLObjectType.RT_VDU);
                            if (((veri22 == null) 
                                        || (veri22.Length != 1))) {
                                baglan.Dispose();
                                this.Response.Redirect("timeout.aspx?@=18");
                            }
                            this.txtRecipients.Value = (veri22[0].ToString() + " ; ");
                            this.idRecipients.Value = ("+" + (global::System.Math.Abs(vrsbrm).ToString() + ";"));
                            this.txtkonusu_ex.Text = veri[3].ToString();
                            this.txtkonusu.Value = veri[0].ToString();
                            this.idkonusu.Value = veri[1].ToString();
                            this.RelatedGroup = global::System.Convert.ToInt32(veri[2]);
                            this.txtRecipients.Attributes.Add("readOnly", "true");
                        }
                    }
                    // isRejected 1 or 2 copies the GeYanitId record's files into FileGrpID through
                    // iEvrakEkleri, with @eklermi true or false; any other value copies nothing.
                    if ((isRejected == 1)) {
                        baglan.ClearParams();
                        baglan.NewParam("@geEvrakID", this.GeYanitId, "");
                        baglan.NewParam("@grpID", this.FileGrpID, "");
                        baglan.NewParam("@eklermi", true, "");
                        baglan.ExcQuery("iEvrakEkleri", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    }
                    else {
                        if ((isRejected == 2)) {
                            baglan.ClearParams();
                            baglan.NewParam("@geEvrakID", this.GeYanitId, "");
                            baglan.NewParam("@grpID", this.FileGrpID, "");
                            baglan.NewParam("@eklermi", false, "");
                            baglan.ExcQuery("iEvrakEkleri", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                        }
                    }
                }
            }
            else {
                // TEvrID mode: the record's attachments are copied into FileGrpID first, then its
                // subject and stored body are loaded.
                System.Data.DataTable dt;
                dt = new System.Data.DataTable();
                baglan.FillObj<System.Data.DataTable>(ref dt, "sTaslakDosyaEkleri", "", false, new nsAlnovia.NewSqlParam("gxEvrakID", System.Data.SqlDbType.Int, this.TEvrID));
                if (((dt != null) 
                            && (dt.Rows.Count > 0))) {
                    foreach (System.Data.DataRow drw in dt.Rows) {
                        baglan.ClearParams();
                        baglan.NewParam("@ekID", global::System.Convert.ToInt32(drw[0]), "");
                        baglan.NewParam("@grpID", this.FileGrpID, "");
                        baglan.ExcQuery("iTaslakFl2TmlFl", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    }
                }
                object[] Obs;
                Obs = new object[4];
                baglan.ClearParams();
                baglan.NewParam("@ekID", this.TEvrID, "");
                baglan.GetValues("sTaslakEvrak6", "dosyaAdiMD5,gEvrakKonusu,konuID, gEvrakKonusu_Ex", ref Obs, nsAlnovia.SQLObjectType.RT_INT);
                if (((Obs != null) 
                            && (Obs.Length == 4))) {
                    int konuId;
                    konuId = 0;
                    // A topic id that is missing or does not parse leaves konuId at 0, and the
                    // topic fields then stay as they were.
                    int.TryParse(Obs[2].ToString(), out konuId);
                    if ((konuId > 0)) {
                        this.idkonusu.Value = konuId.ToString();
                        this.txtkonusu.Value = Obs[1].ToString();
                    }
                    this.txtkonusu_ex.Text = Obs[3].ToString();
                    string gExFle;
                    // The body file is found under EDir by its stored name and run through ixd
                    // before decoding; a missing file puts a notice into the editor.
                    gExFle = (nsStcCls.StcCls.getWebConfigValue("EDir") + Obs[0].ToString());
                    if (global::System.IO.File.Exists(gExFle)) {
                        byte[] fl;
                        fl = global::System.IO.File.ReadAllBytes(gExFle);
                        fscls.ixfx.ixd(ref fl);
                        this.FCKeditor1.Text = System.Text.Encoding.GetEncoding(28599).GetString(fl);
                    }
                    else {
                        this.FCKeditor1.Text = "Yazı gövde dosyası bulunamadı !";
                    }
                }
                else {
                    baglan.Dispose();
                    this.Response.Redirect("timeout.aspx?@=8");
                }
            }
            baglan.Dispose();
            // Each link carries FileGrpID and a Str2SHA hash over FileGrpID, the session id and a
            // suffix that differs per target page.
            this.tmpFile.Attributes["src"] = ("multifileTmp.aspx?@=" 
                        + (this.FileGrpID + ("&@@=" 
                        + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "1F?x"))) + "&@@@=1"))));
            this.btnekle.OnClientClick = ("javascript:OPageWJx2(\'multifileUpload.aspx?@=" 
                        + (this.FileGrpID + ("&@@=" 
                        + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "mF2*"))) + "&@@@=1\'); return false;"))));
            // On first load, this replaces the OPageWJx2 link that the drpBirim handler set above
            // with a _NewDoc call; after a later drpBirim change, the handler's OPageWJx2 form is
            // used again. The link also carries the selected drpBirim value.
            this.btnekle2.OnClientClick = ("javascript:_NewDoc(\'dosya_eki_olustur.aspx?@=" 
                        + (this.FileGrpID + ("&@@@=" 
                        + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "6;Z?-p0"))) + ("&@@=" 
                        + (this.drpBirim.SelectedValue + "\'); return false;"))))));
            // The scanner link uses FileGrpID, like the other upload links.
            this.btnekle2x.OnClientClick = ("javascript:openScannerDialog(\'scanner_applet.aspx?@=" 
                        + (this.FileGrpID + ("&@@=" 
                        + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "+6;Z#p0"))) + "\'); return false;"))));
            this.btnekle2y.OnClientClick = ("openNewFormDialog(\'gie_formlar_liste.aspx?@=" 
                        + (this.FileGrpID + ("&@@=" 
                        + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "?0*WZ?+X0"))) + "\'); return false;"))));
            this.txtRecipients.Focus();
        }
    }
    
    /// <summary>
    /// Rebuilds everything that depends on the drpBirim choice: the attachment-creation link, the
    /// recipient picker script, the drpOnayci list and, outside form mode, the template list.
    /// Page_Load calls it directly on first load, and it also serves as the list's change handler.
    /// </summary>
    protected void drpBirim_SelectedIndexChanged(object sender, System.EventArgs e) {
        int kalemid;
        int usrid;
        kalemid = 0;
        usrid = 0;
        this.btnekle2.OnClientClick = ("javascript:OPageWJx2(\'dosya_eki_olustur.aspx?@=" 
                    + (this.FileGrpID + ("&@@@=" 
                    + (fscls.ixfx.Str2SHA((this.FileGrpID + (this.uinf.sesID + "6;Z?-p0"))) + ("&@@=" 
                    + (this.drpBirim.SelectedValue + "\'); return false;"))))));
        // kalemid and usrid come from the selected value. A kalemid of -1 is treated as 0, which
        // leads to the caption-only drpOnayci list below.
        nsStcCls.StcCls.getIDs2(this.drpBirim.SelectedValue, ref kalemid, ref usrid, -1, false);
        // Outside form mode, the template list is cleared so the refill below starts empty; in
        // form mode, its single form item is kept.
        if ((this._formID == -1)) {
            this.drpEStil.Items.Clear();
        }
        if ((kalemid == -1)) {
            kalemid = 0;
        }
        string donJSx;
        donJSx = "sPicker(1,this,\'{0}\',null,null,\'{1}\')";
        if ((usrid > 0)) {
            // e_vcx is applied to both ids before they go into the sPicker call; without a usrid,
            // the first argument is empty.
            this.txtRecipients.Attributes["onclick"] = string.Format(donJSx, nsStcCls.StcCls.e_vcx(usrid.ToString()), nsStcCls.StcCls.e_vcx(kalemid.ToString()));
        }
        else {
            this.txtRecipients.Attributes["onclick"] = string.Format(donJSx, "", nsStcCls.StcCls.e_vcx(kalemid.ToString()));
        }
        if ((0 < kalemid)) {
            using (nsAlnovia.gdba dbaCntrl = new nsAlnovia.gdba()) {
                // drpOnayci is reloaded for usrid when one is set, otherwise for the current user.
                // Because this runs for every positive kalemid, an earlier drpOnayci choice is
                // replaced.
                dbaCntrl.FillObj<System.Web.UI.WebControls.DropDownList>(ref this.drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam("@urid", System.Data.SqlDbType.Int, ((usrid > 0) ? usrid : this.uinf.UserID)), new nsAlnovia.NewSqlParam("@useUser2A", System.Data.SqlDbType.Bit, true));
                if ((this._formID == -1)) {
                    dbaCntrl.FillObj<System.Web.UI.WebControls.DropDownList>(ref this.drpEStil, "sEvrakSablonlari4", "Şablon Uygulama", false, new nsAlnovia.NewSqlParam("@kalem_id", System.Data.SqlDbType.Int, kalemid));
                }
            }
            if ((this.drpOnayci.Items.Count > 1)) {
                this.drpOnayci.SelectedIndex = 1;
            }
        }
        else {
            this.drpOnayci.Items.Clear();
            this.drpOnayci.Items.Add(new System.Web.UI.WebControls.ListItem("Kullanıcı seçiniz", "-1;0"));
        }
        // After the refill, an empty template list gets a "-1" item so the save's int parse still
        // succeeds, and a list of more than one item selects index 1.
        if ((this._formID == -1)) {
            if ((0 == this.drpEStil.Items.Count)) {
                this.drpEStil.Items.Add(new System.Web.UI.WebControls.ListItem("Şablon Uygulama", "-1"));
            }
            else {
                if ((this.drpEStil.Items.Count > 1)) {
                    this.drpEStil.SelectedIndex = 1;
                }
            }
        }
    }
    
    /// <summary>
    /// Writes the bytes to a new file and reports success. FileMode.CreateNew makes it fail when
    /// the name already exists. Open and write failures are both logged with DbaException.WriteExc
    /// and return false, and a failed write closes the stream first. The array is left unchanged.
    /// </summary>
    private bool SaveFile(ref byte[] FileData, string fileName) {
        System.IO.FileStream objFileStrem;
        try {
            objFileStrem = new System.IO.FileStream(fileName, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
        }
        catch (System.Exception ioExc) {
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Yeni giden evrak dosya kaydı yapılamadı (1)", ioExc.Message, nsAlnovia.ExRecordType.ERT_UNDEFINED);
            return false;
        }
        try {
            objFileStrem.Write(FileData, 0, FileData.Length);
        }
        catch (System.Exception ioExc) {
            if ((objFileStrem != null)) {
                objFileStrem.Close();
            }
            nsAlnovia.DbaException.WriteExc("SaveFile", -1, "Yeni giden evrak dosya kaydı yapılamadı (2)", ioExc.Message, nsAlnovia.ExRecordType.ERT_UNDEFINED);
            return false;
        }
        objFileStrem.Close();
        return true;
    }
    
    /// <summary>
    /// Shared click handler: a sender with ID btnkaydet gives otp 1, any other sender otp 5. It
    /// validates the form, reserves a record id, inserts the record and one row per recipient,
    /// writes and registers the body file and moves FileGrpID's attachments. Failures from the
    /// recipient rows through the attachment move call iGidenEvrakRollback. When the current user
    /// is the drpOnayci choice, with otp 1 and vrsbrm 0, it also runs igi2onay2 and builds HTML
    /// copies before redirecting.
    /// </summary>
    protected void btnkaydet_Click(object sender, System.EventArgs e) {
        System.DateTime dt;
        dt = System.DateTime.Now;
        string err;
        int kID = -1;
        int vID = -1;
        int vrsbrm = -1;
        int otp = -1;
        int giEvrakID = -1;
        int retVal = -1;
        int yzGvId = -1;
        int gxFid = -1;
        int onay_vbrm = 0;
        string sFile;
        int altKalemid = -1;
        int sablonID = -1;
        int newDocNo = -1;
        string docFileName = string.Empty;
        bool digitalSignature;
        string digTxt;
        string digTxtParNo;
        // When the selected type occurs anywhere in the gi_etur_oto_kilitle setting (an IndexOf
        // substring match), drpbilgiEdinme is forced to "1".
        if ((nsStcCls.StcCls.getWebConfigValue("gi_etur_oto_kilitle").IndexOf(this.txtturu.SelectedValue) >= 0)) {
            this.drpbilgiEdinme.SelectedValue = "1";
        }
        err = "";
        // vID and vrsbrm come from drpOnayci, kID and altKalemid from drpBirim. A vID of -100 or
        // below is kept in onay_vbrm, which is later sent as @Users2A_ID, and the current user
        // becomes vID.
        nsStcCls.StcCls.getIDs2(this.drpOnayci.SelectedValue, ref vID, ref vrsbrm, -1, false);
        nsStcCls.StcCls.getIDs2(this.drpBirim.SelectedValue, ref kID, ref altKalemid, -1, false);
        if ((vID <= -100)) {
            onay_vbrm = vID;
            vID = this.uinf.UserID;
        }
        // A missing or non-numeric topic id leaves retVal at 0 and fails the check below.
        int.TryParse(this.idkonusu.Value, out retVal);
        if (((sender as System.Web.UI.WebControls.Button).ID == "btnkaydet")) {
            otp = 1;
        }
        else {
            otp = 5;
        }
        // Each failed check appends a line, so all problems are shown together and nothing is
        // written.
        if ((retVal < 1)) {
            err = (err + "Dosya Planı belirtilmemiş<br>");
        }
        if ((nsStcCls.StcCls.chkEvrakKayitDosyaPlaniOK(this.idkonusu.Value) == false)) {
            err = (err + "Seçtiğiniz Dosya Planı yeni kayıt işlemlerinde kullanılamaz.<br>");
        }
        if (((kID < 1) 
                    || (altKalemid == -1))) {
            err = (err + "Çıkış birimi geçersiz<br>");
        }
        if (((vID == -1) 
                    || (vrsbrm == -1))) {
            err = (err + "Onaylayıcı Kullanıcı geçersiz<br>");
        }
        if ((otp < 1)) {
            err = (err + "Kayıt Türü geçersiz<br>");
        }
        // No selection, or a value that is not an int, fails here; "-1" passes and is turned into
        // 0 further down.
        if (((this.drpEStil.SelectedIndex == -1) 
                    || ((int.TryParse(this.drpEStil.SelectedValue, out sablonID) == false)))) {
            err = (err + "Şablon seçiniz<br>");
        }
        // Apostrophes become spaces and the fields are trimmed. The cleaned text is written back
        // to the controls, so it is what a redisplayed form shows and what is saved.
        this.txtkonusu.Value = this.txtkonusu.Value.Replace('\'', ' ').Trim();
        this.txtkonusu_ex.Text = this.txtkonusu_ex.Text.Replace('\'', ' ').Trim();
        this.txtilgi.Text = this.txtilgi.Text.Replace('\'', ' ').Trim();
        this.txtaciklama.Text = this.txtaciklama.Text.Replace('\'', ' ').Trim();
        this.txtaciklama2.Text = this.txtaciklama2.Text.Replace('\'', ' ').Trim();
        this.txtekler.Text = this.txtekler.Text.Replace('\'', ' ').Trim();
        this.txtDagitim.Text = this.txtDagitim.Text.Replace('\'', ' ').Trim();
        this.txtBilgi.Text = this.txtBilgi.Text.Replace('\'', ' ').Trim();
        // An empty extended subject takes the subject text.
        if ((this.txtkonusu_ex.Text == "")) {
            this.txtkonusu_ex.Text = this.txtkonusu.Value;
        }
        if ((this.txtRecipients.Value == string.Empty)) {
            err = (err + "Evrağın gideceği yer belirtilmemiş<br>");
        }
        if ((err != string.Empty)) {
            this.formstatus.Value = "1";
            this.lblerrr.Text = err;
            return;
        }
        if ((sablonID == -1)) {
            sablonID = 0;
        }
        // The signature path needs all four conditions: the user is the drpOnayci choice, the
        // button is btnkaydet, and the box is visible and checked. Only then are the digitext
        // texts read from config for the HTML copies, and the final redirect goes to
        // signxFiles.aspx.
        if ((((this.uinf.UserID == vID) 
                    && ((otp == 1) 
                    && (this.chkDigitalSignature.Visible == true)))
                    && (this.chkDigitalSignature.Checked == true))) {
            digitalSignature = true;
            digTxt = nsStcCls.StcCls.getWebConfigValue("digitext");
            digTxtParNo = nsStcCls.StcCls.getWebConfigValue("digitext_no_param");
        }
        else {
            digitalSignature = false;
            digTxt = "";
            digTxtParNo = "";
        }
        // Typed text without a picked id gets a matching pair: ';' removed, " ; " appended, and
        // "+0;". For example, "X" becomes "X ; " and "+0;", and each splits into two entries.
        if ((this.txtRecipients.Value != string.Empty)) {
            if ((this.idRecipients.Value == string.Empty)) {
                this.txtRecipients.Value = (this.txtRecipients.Value.Replace(";", "").Trim() + " ; ");
                this.idRecipients.Value = "+0;";
            }
        }
        string[] verenDeger1;
        string[] verenDeger2;
        verenDeger1 = this.idRecipients.Value.Split(new char[] {
                    ';'});
        verenDeger2 = this.txtRecipients.Value.Split(new char[] {
                    ';'});
        if (((verenDeger1 == null) 
                    || (verenDeger2 == null))) {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [Null]  ";
            return;
        }
        // The two lists pair by position, so differing counts stop the save.
        if ((verenDeger1.Length != verenDeger2.Length)) {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [!=]  ";
            return;
        }
        if (((verenDeger1.Length == 0) 
                    || (verenDeger2.Length == 0))) {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Beklenmeyen değer [0]  ";
            return;
        }
        sFile = nsStcCls.StcCls.getWebConfigValue("EDir");
        nsAlnovia.gdba baglan;
        baglan = new nsAlnovia.gdba();
        nsAlnovia.ExType ExQu;
        ExQu = new nsAlnovia.ExType();
        int i;
        err = "";
        // Each entry of the form "+number" is checked with chkgYerID_GiEvrak against kID and must
        // return 1. Entries without '+', entries that are not numeric, and entries of one
        // character or less, such as the empty tail, are skipped. All refused names are listed,
        // HTML-encoded.
        for (i = 0; (i < verenDeger1.Length); i = (i + 1)) {
            string fx;
            fx = verenDeger1[i];
            if ((fx.Length > 1)) {
                if ((fx[0] == '+')) {
                    string str;
                    str = fx.Substring(1);
                    if (nsStcCls.StcCls.checkInt(str)) {
                        baglan.ClearParams();
                        baglan.NewParam("@gxEvrakCikisBirimId", kID, "");
                        baglan.NewParam("@gYerID", global::System.Convert.ToInt32(str), "");
                        ExQu = baglan.ExcQuery("chkgYerID_GiEvrak", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
                        if ((ExQu.ReturnVal != 1)) {
                            err = (err + ("Yetki hatası: " 
                                        + (System.Web.HttpUtility.HtmlEncode(verenDeger2[i]) + "<br>")));
                        }
                    }
                }
            }
        }
        if ((err != string.Empty)) {
            this.formstatus.Value = "1";
            this.lblerrr.Text = err;
            return;
        }
        baglan.ClearParams();
        // When the distribution or info text is empty, it is built from the recipient names: type
        // "G" goes to distribution, "B" to info and "GB" to both, one name per line. A field the
        // user filled is kept.
        if (((this.txtDagitim.Text.Trim() == "") 
                    || (this.txtBilgi.Text.Trim() == ""))) {
            string sgny;
            string sbny;
            sgny = "";
            sbny = "";
            foreach (string strigie in verenDeger2) {
                string[] gidis;
                // TrimStart with an empty array trims white space.
                gidis = nsStcCls.StcCls.gidenevrakGidisTuru(strigie.TrimStart(new char[0]), "");
                if ((gidis[0] == "G")) {
                    sgny = (sgny 
                                + (nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n"));
                }
                else {
                    if ((gidis[0] == "B")) {
                        sbny = (sbny 
                                    + (nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n"));
                    }
                    else {
                        if ((gidis[0] == "GB")) {
                            sgny = (sgny 
                                        + (nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n"));
                            sbny = (sbny 
                                        + (nsStcCls.StcCls.getSubeAdi(gidis[3]) + "\r\n"));
                        }
                    }
                }
            }
            if ((this.txtDagitim.Text.Trim() == "")) {
                this.txtDagitim.Text = sgny;
            }
            if ((this.txtBilgi.Text.Trim() == "")) {
                this.txtBilgi.Text = sbny;
            }
        }
        // The new record id is reserved before the insert, so the recipient rows and files below
        // can refer to it.
        ExQu = baglan.ExcQuery("getRef_GidenEvrak", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
        if (((ExQu.NoError == false) 
                    || (ExQu.ReturnVal == -1))) {
            this.formstatus.Value = "1";
            baglan.Dispose();
            this.lblerrr.Text = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
            return;
        }
        giEvrakID = ExQu.ReturnVal;
        baglan.NewParam("@giEvrakID", giEvrakID, "");
        baglan.NewParam("@cikisbrm", kID, "");
        // Type 5 users with an altKalemid of 0 register under their own vrsbrm; everyone else
        // registers under kID.
        if (((this.uinf.UserType == 5) 
                    && (altKalemid == 0))) {
            baglan.NewParam("@kayitbrm", this.uinf.vrsbrm, "");
        }
        else {
            baglan.NewParam("@kayitbrm", kID, "");
        }
        baglan.NewParam("@usr_id", this.uinf.UserID, "");
        baglan.NewParam("@gSekli", global::System.Convert.ToInt16(this.txtgelissekli.SelectedValue), "");
        baglan.NewParam("@gEvrakKonusu", this.txtkonusu.Value, "");
        baglan.NewParam("@konuID", retVal, "");
        baglan.NewParam("@gEvrakIlgi", this.txtilgi.Text, "");
        baglan.NewParam("@evrakturu", global::System.Convert.ToInt16(this.txtturu.SelectedValue), "");
        baglan.NewParam("@ekler", this.txtekler.Text, "");
        baglan.NewParam("@aciklama", this.txtaciklama.Text, "");
        baglan.NewParam("@taslakid", this.TEvrID, "");
        baglan.NewParam("@to_usr_id", vID, "");
        baglan.NewParam("@otp", otp, "");
        baglan.NewParam("@onayUsr2", vrsbrm, "");
        baglan.NewParam("@vklusr", altKalemid, "");
        baglan.NewParam("@gbaciklama", this.txtaciklama2.Text, "");
        baglan.NewParam("@userIP", this.Request.UserHostAddress, "");
        baglan.NewParam("@sablonID", sablonID, "");
        // A pt=1 link relates the record to RelatedGxId, with relation type 2 for record type 0
        // and 3 for type 3; other types send no @relationType. Otherwise, a set GeYanitId relates
        // it with type 0.
        if (((this.RelatedGxId > -1) 
                    && (this.RelatedType > -1))) {
            baglan.NewParam("@relatedRecordID", this.RelatedGxId, "");
            if ((this.RelatedType == 0)) {
                baglan.NewParam("@relationType", 2, "");
            }
            else {
                if ((this.RelatedType == 3)) {
                    baglan.NewParam("@relationType", 3, "");
                }
            }
            baglan.NewParam("@relatedGroupId", this.RelatedGroup, "");
        }
        else {
            if ((this.GeYanitId > -1)) {
                baglan.NewParam("@relatedRecordID", this.GeYanitId, "");
                baglan.NewParam("@relationType", 0, "");
                baglan.NewParam("@relatedGroupId", this.RelatedGroup, "");
            }
        }
        baglan.NewParam("@kurumsal", this.chkKurumsal.Checked, "");
        baglan.NewParam("@doclangId", global::System.Convert.ToInt16(this.drpLanguages.SelectedValue), "");
        baglan.NewParam("@bilgiEdinme", global::System.Convert.ToInt16(this.drpbilgiEdinme.SelectedValue), "");
        // The validity date is sent only when checkDate2 accepts the text; otherwise the parameter
        // is left out.
        if ((nsStcCls.StcCls.checkDate2(this.txtguvenlikKdGecerlilik.Text) == true)) {
            baglan.NewParam("@guvenlikKdGecerlilik", global::System.Convert.ToDateTime(this.txtguvenlikKdGecerlilik.Text), "");
        }
        baglan.NewParam("@arsivFormati", global::System.Convert.ToInt16(this.drparsivFormati.SelectedValue), "");
        baglan.NewParam("@tekifHaklariKanunu", this.chktekifHaklariKanunu.Checked, "");
        baglan.NewParam("@dagitim", this.txtDagitim.Text, "");
        baglan.NewParam("@bilgi", this.txtBilgi.Text, "");
        baglan.NewParam("@gEvrakKonusu_Ex", this.txtkonusu_ex.Text, "");
        // iGidenEvrak results: an error or -1, and the codes -2, -3 and -4, stop with their own
        // messages; any other value continues.
        ExQu = baglan.ExcQuery("iGidenEvrak", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
        if (((ExQu.NoError == false) 
                    || (ExQu.ReturnVal == -1))) {
            this.formstatus.Value = "1";
            baglan.Dispose();
            this.lblerrr.Text = "Giden Evrak kaydı yapılamadı! (e:igie)";
            return;
        }
        else {
            if ((ExQu.ReturnVal == -2)) {
                this.formstatus.Value = "1";
                baglan.Dispose();
                this.lblerrr.Text = "Vekalet yaptığınız kullanıcı adına yeni giden evrak oluşturma yetkiniz yok!";
                return;
            }
            else {
                if ((ExQu.ReturnVal == -3)) {
                    this.formstatus.Value = "1";
                    baglan.Dispose();
                    this.lblerrr.Text = "Seçtiğiniz konu tanımsız !";
                    return;
                }
                else {
                    if ((ExQu.ReturnVal == -4)) {
                        this.formstatus.Value = "1";
                        baglan.Dispose();
                        this.lblerrr.Text = "Vekil atayan kullanıcı için herhangi bir birim ataması yapılmamış !";
                        return;
                    }
                }
            }
        }
        // The last entry is skipped because the lists end with ';' and leave an empty tail.
        // "+5;+0;" splits into "+5", "+0" and "", so only indexes 0 and 1 are inserted.
        for (i = 0; (i < (verenDeger1.Length - 1)); i = (i + 1)) {
            if ((verenDeger1[i].Length > 0)) {
                string[] gidisbilgi;
                string yID;
                int? yerid;
                short sendingType;
                gidisbilgi = new string[4];
                yID = "";
                yerid = default(int?);
                sendingType = 1;
                // JSsPicker1ID reads yID and yerid from the entry; an entry without a yerid
                // inserts no row.
                nsStcCls.StcCls.JSsPicker1ID(verenDeger1[i].Trim(), ref yID, ref yerid);
                if (yerid.HasValue) {
                    gidisbilgi = nsStcCls.StcCls.gidenevrakGidisTuru(verenDeger2[i].TrimStart(new char[0]), yID);
                    // Sending type defaults to 1 and becomes 2 for "G", 3 for "B" and 4 for "GB".
                    // Fields 1 and 2 of the same result set the SMS and e-mail flags when they are
                    // "1", and field 3 is the place name.
                    if ((gidisbilgi[0] == "G")) {
                        sendingType = 2;
                    }
                    else {
                        if ((gidisbilgi[0] == "B")) {
                            sendingType = 3;
                        }
                        else {
                            if ((gidisbilgi[0] == "GB")) {
                                sendingType = 4;
                            }
                        }
                    }
                    baglan.ClearParams();
                    baglan.NewParam("@giEvrakID", giEvrakID, "");
                    // @gTipi: a yID of "?" gives 3, a yerid of 0 gives 2 with no @gYerID, a
                    // negative yerid gives 1 and a positive one gives 0. For a positive yerid, an
                    // untrimmed entry starting with '#' also sends @grpIns.
                    if ((yID == "?")) {
                        baglan.NewParam("@gTipi", 3, "");
                        baglan.NewParam("@gYerID", yerid.Value, "");
                    }
                    else {
                        if ((yerid.Value == 0)) {
                            baglan.NewParam("@gTipi", 2, "");
                        }
                        else {
                            if ((yerid.Value < 0)) {
                                baglan.NewParam("@gTipi", 1, "");
                                baglan.NewParam("@gYerID", yerid.Value, "");
                            }
                            else {
                                baglan.NewParam("@gTipi", 0, "");
                                baglan.NewParam("@gYerID", yerid.Value, "");
                                if ((verenDeger1[i][0] == '#')) {
                                    baglan.NewParam("@grpIns", true, "");
                                }
                            }
                        }
                    }
                    baglan.NewParam("@gYer", gidisbilgi[3].Trim(), "");
                    baglan.NewParam("@iletiTipi", sendingType, "");
                    baglan.NewParam("@sndSms", (gidisbilgi[1] == "1"), "");
                    baglan.NewParam("@sndEml", (gidisbilgi[2] == "1"), "");
                    ExQu = baglan.ExcQuery("iGiden2Sube", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    // A failed recipient row undoes the record with iGidenEvrakRollback for
                    // giEvrakID and kID, and names the entry in the message.
                    if ((ExQu.NoError == false)) {
                        baglan.ClearParams();
                        baglan.NewParam("@giEvrakID", giEvrakID, "");
                        baglan.NewParam("@cikisbrm", kID, "");
                        baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                        baglan.Dispose();
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = ("Evrak gönderilemedi:" + System.Web.HttpUtility.HtmlEncode(verenDeger2[i].Trim()));
                        return;
                    }
                }
            }
        }
        baglan.ClearParams();
        byte[] FileContent;
        FileContent = null;
        // Body file: without a form file, a new id is reserved and the editor text is written; in
        // form mode, _gxFileID is reused and the FormTmp file is copied. Either way, the name is
        // the id, Str2SHA1 of the id plus a fixed suffix, and ".ix".
        if ((this._gxFileID == -1)) {
            ExQu = baglan.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
            if (((ExQu.NoError == false) 
                        || (ExQu.ReturnVal == -1))) {
                baglan.ClearParams();
                baglan.NewParam("@giEvrakID", giEvrakID, "");
                baglan.NewParam("@cikisbrm", kID, "");
                baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                baglan.Dispose();
                this.formstatus.Value = "1";
                this.lblerrr.Text = "Yazı için referans numarası alınamadı!";
                return;
            }
            yzGvId = ExQu.ReturnVal;
            gxFid = ExQu.ReturnVal;
            docFileName = (yzGvId.ToString() 
                        + (fscls.ixfx.Str2SHA1((yzGvId.ToString() + "*u0dcm;")) + ".ix"));
            // An empty body is stored as "&nbsp;", so the encoded content is never zero bytes and
            // the file is always written.
            if ((this.FCKeditor1.Text == "")) {
                this.FCKeditor1.Text = "&nbsp;";
            }
            // The text is encoded with code page 28599 and passed through ixe in place before
            // SaveFile writes it under EDir; a failed write rolls back the record.
            FileContent = System.Text.Encoding.GetEncoding(28599).GetBytes(this.FCKeditor1.Text);
            if ((FileContent.Length > 0)) {
                fscls.ixfx.ixe(ref FileContent);
                if ((this.SaveFile(ref FileContent, (sFile + docFileName)) == false)) {
                    baglan.ClearParams();
                    baglan.NewParam("@giEvrakID", giEvrakID, "");
                    baglan.NewParam("@cikisbrm", kID, "");
                    baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    baglan.Dispose();
                    this.formstatus.Value = "1";
                    this.lblerrr.Text = "Yazı gövdesi kayıt edilemedi!";
                    FileContent = null;
                    return;
                }
            }
        }
        else {
            yzGvId = this._gxFileID;
            gxFid = this._gxFileID;
            string FormTmpPath;
            string filecontent;
            FormTmpPath = nsStcCls.StcCls.getWebConfigValue("FormTmp");
            docFileName = (yzGvId.ToString() 
                        + (fscls.ixfx.Str2SHA1((yzGvId.ToString() + "*u0dcm;")) + ".ix"));
            filecontent = global::System.IO.File.ReadAllText((FormTmpPath + docFileName), System.Text.Encoding.GetEncoding(28599));
            FileContent = System.Text.Encoding.GetEncoding(28599).GetBytes(filecontent);
            if ((FileContent.Length > 0)) {
                fscls.ixfx.ixe(ref FileContent);
                if ((this.SaveFile(ref FileContent, (sFile + docFileName)) == false)) {
                    baglan.ClearParams();
                    baglan.NewParam("@giEvrakID", giEvrakID, "");
                    baglan.NewParam("@cikisbrm", kID, "");
                    baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    baglan.Dispose();
                    this.formstatus.Value = "1";
                    this.lblerrr.Text = "Yazı gövdesi kayıt edilemedi!";
                    FileContent = null;
                    return;
                }
                // Delete errors are ignored because the body is already stored under EDir.
                try {
                    global::System.IO.File.Delete((FormTmpPath + docFileName));
                }
                catch {
                }
            }
        }
        // Registers the stored body as file yzGvId of the record, named anayazi.htm, with the size
        // of the bytes as written after ixe.
        baglan.NewParam("@svtp", 3, "");
        baglan.NewParam("@ekID", yzGvId, "");
        baglan.NewParam("@gxEvrakID", giEvrakID, "");
        baglan.NewParam("@dosyaAdi", "anayazi.htm", "");
        baglan.NewParam("@dosyaAciklama", "", "");
        baglan.NewParam("@dosyaUzanti", "htm", "");
        baglan.NewParam("@dosyaBoyut", FileContent.Length, "");
        baglan.NewParam("@dosyaAdiMD5", docFileName, "");
        baglan.NewParam("@dosyaHtml", true, "");
        baglan.NewParam("@usrID", this.uinf.UserID, "");
        baglan.NewParam("@userIP", this.Request.UserHostAddress, "");
        // The size was already taken as a parameter above, so the buffer can be released before
        // the database call.
        FileContent = null;
        ExQu = baglan.ExcQuery("igxDosyaEkleri", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
        if ((ExQu.NoError == false)) {
            baglan.ClearParams();
            baglan.NewParam("@giEvrakID", giEvrakID, "");
            baglan.NewParam("@cikisbrm", kID, "");
            baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
            baglan.Dispose();
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Yazı gövdesi için dosya tablo kaydı başarısız!";
            return;
        }
        baglan.ClearParams();
        baglan.NewParam("@svtp", 3, "");
        baglan.NewParam("@grupID", this.FileGrpID, "");
        baglan.NewParam("@gxEvrakID", giEvrakID, "");
        baglan.NewParam("@usrID", this.uinf.UserID, "");
        baglan.NewParam("@userIP", this.Request.UserHostAddress, "");
        // itmp2real runs with FileGrpID and the new record id; its failure rolls back the record.
        if ((baglan.ExcQuery("itmp2real", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1))).NoError == false)) {
            baglan.ClearParams();
            baglan.NewParam("@giEvrakID", giEvrakID, "");
            baglan.NewParam("@cikisbrm", kID, "");
            baglan.ExcQuery("iGidenEvrakRollback", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
            baglan.Dispose();
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Evrak dosya kaydı başarısız! (e:gxf)";
            return;
        }
        // A TEvrID record gets TaslakDrm 1 and a note carrying the new record id.
        if ((this.TEvrID != -1)) {
            baglan.ClearParams();
            baglan.NewParam("@ekID", this.TEvrID, "");
            baglan.NewParam("@aciklama", ("Taslak evrak giden evraka donustu. geID:" + giEvrakID.ToString()), "");
            baglan.NewParam("@insUsrID", this.uinf.UserID, "");
            baglan.NewParam("@TaslakDrm", 1, "");
            baglan.NewParam("@userIP", this.Request.UserHostAddress, "");
            baglan.ExcQuery("uTaslakEvrak2", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
        }
        baglan.ClearParams();
        // Immediate path: the current user is the drpOnayci choice, otp is 1 and vrsbrm is 0.
        // newDocNo stays -1 unless cnewrcID returns 0 with an altKalemid of 0 and the user's kalem
        // id is valid; in that case a second record id is reserved.
        if (((this.uinf.UserID == vID) 
                    && ((otp == 1) 
                    && (vrsbrm == 0)))) {
            baglan.NewParam("@UserID", this.uinf.UserID, "");
            baglan.NewParam("@KalemID", kID, "");
            // retVal is reused here; its topic id was already sent to iGidenEvrak.
            retVal = baglan.ExcQuery("cnewrcID", nsAlnovia.SQLReturnType.RT_INT, ((short)(1))).ReturnVal;
            baglan.ClearParams();
            if (((retVal == 0) 
                        && (altKalemid == 0))) {
                if ((this.uinf.UserType == 1)) {
                    if ((this.uinf.anakalemID == -1)) {
                        this.btnkaydet.Enabled = false;
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Ana kalem ID geçersiz!";
                        return;
                    }
                }
                else {
                    if ((this.uinf.subekalemID == -1)) {
                        this.btnkaydet.Enabled = false;
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Aktif kullanıcının kalem üyeliği bulunamadı!";
                        return;
                    }
                }
                newDocNo = 0;
            }
            if ((newDocNo == 0)) {
                ExQu = baglan.ExcQuery("getRef_GidenEvrak", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
                if (((ExQu.NoError == false) 
                            || (ExQu.ReturnVal == -1))) {
                    this.btnkaydet.Enabled = false;
                    baglan.Dispose();
                    this.formstatus.Value = "1";
                    this.lblerrr.Text = "Giden Evrak Referans Numarası alınamadı! (e:gxref)";
                    return;
                }
                newDocNo = ExQu.ReturnVal;
            }
            baglan.ClearParams();
            baglan.NewParam("@giEvrakID", giEvrakID, "");
            baglan.NewParam("@usr_id", this.uinf.UserID, "");
            baglan.NewParam("@to_usr_id", vID, "");
            baglan.NewParam("@usr_id2", vrsbrm, "");
            baglan.NewParam("@onayUsr2", altKalemid, "");
            baglan.NewParam("@aciklama", "Evrak Onaylandı", "");
            baglan.NewParam("@otp", 2, "");
            baglan.NewParam("@motp", 1, "");
            baglan.NewParam("@sube_ID", kID, "");
            baglan.NewParam("@sube_vl", "", "");
            baglan.NewParam("@newrcID", newDocNo, "");
            // Type 1 users send anakalemID and others subekalemID, matching the checks above.
            if ((this.uinf.UserType == 1)) {
                baglan.NewParam("@subekalemID", this.uinf.anakalemID, "");
            }
            else {
                baglan.NewParam("@subekalemID", this.uinf.subekalemID, "");
            }
            baglan.NewParam("@grp_id", this.RelatedGroup, "");
            baglan.NewParam("@userIP", System.Web.HttpContext.Current.Request.UserHostName, "");
            baglan.NewParam("@bilgiEdinme", global::System.Convert.ToInt16(this.drpbilgiEdinme.SelectedValue), "");
            // The -100-or-below drpOnayci value kept earlier is sent only when one was chosen.
            if ((onay_vbrm != 0)) {
                baglan.NewParam("@Users2A_ID", onay_vbrm, "");
            }
            // igi2onay2 results: an error or -1, and -2, stop with messages and disable btnkaydet;
            // 1 builds the HTML copies; any other value skips them. In every case that does not
            // stop, otp becomes 0 below.
            ExQu = baglan.ExcQuery("igi2onay2", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
            if (((ExQu.NoError == false) 
                        || (ExQu.ReturnVal == -1))) {
                baglan.Dispose();
                this.btnkaydet.Enabled = false;
                this.formstatus.Value = "1";
                this.lblerrr.Text = "İşlem başarısız!";
                return;
            }
            if ((ExQu.ReturnVal == -2)) {
                baglan.Dispose();
                this.btnkaydet.Enabled = false;
                this.formstatus.Value = "1";
                this.lblerrr.Text = "İşlem başarısız! Giden evrak numarası alınamadı !";
                return;
            }
            if ((ExQu.ReturnVal == 1)) {
                if ((this.uinf.UserID == vID)) {
                    System.Data.DataTable sgD2;
                    System.Data.DataTable sgD3;
                    object[] mailVeri;
                    System.Data.DataTable tmpParaf;
                    nsAlnovia.gdba bqry;
                    sgD2 = new System.Data.DataTable();
                    sgD3 = new System.Data.DataTable();
                    mailVeri = new object[30];
                    tmpParaf = new System.Data.DataTable();
                    // A separate connection, disposed in finally, reads the 30 getEBlg values, the
                    // sgi2usr2onay2x rows, and the recipient rows of the record, plus those of the
                    // second record when newDocNo is above 0.
                    bqry = new nsAlnovia.gdba();
                    try {
                        bqry.NewParam("@giID1", giEvrakID, "");
                        bqry.NewParam("@giID2", newDocNo, "");
                        bqry.NewParam("@blgusrID", this.uinf.UserID, "");
                        bqry.GetValues("getEBlg", ("dagitim, bilgi, tsayfasonu, namesurname, title, phone, mail, tonynamesurname1, t" +
                                    "onytitle1, tonynamesurname2, tonytitle2, tgevrakyazi, tgEvrakKonusu, tgEvrakTarih" +
                                    "i1, tgEvrakTarihi2, tgEvrakIlgi, tekler, tgieKonu1, tgieKonu2, tgituru, tgieSayix" +
                                    ", tgiAnayazihtm2, tonay1tarih, tsayfasonu2, subeid1, evrakno1, subeid2, evrakno2" +
                                    ", ekBilgi, ekBilgi2"), ref mailVeri, nsAlnovia.SQLObjectType.RT_INT);
                        bqry.FillObj<System.Data.DataTable>(ref tmpParaf, "sgi2usr2onay2x", "", false, new nsAlnovia.NewSqlParam("@giEvrakID", System.Data.SqlDbType.Int, giEvrakID));
                        bqry.FillObj<System.Data.DataTable>(ref sgD2, "sGiden2Sube4", "", false, new nsAlnovia.NewSqlParam("@giID", System.Data.SqlDbType.Int, giEvrakID));
                        if ((newDocNo > 0)) {
                            bqry.FillObj<System.Data.DataTable>(ref sgD3, "sGiden2Sube4", "", false, new nsAlnovia.NewSqlParam("@giID", System.Data.SqlDbType.Int, newDocNo));
                        }
                    }
                    finally {
                        if ((bqry != null)) {
                            ((System.IDisposable)(bqry)).Dispose();
                        }
                    }
                    // The copies need exactly 30 values and at least one recipient row for each
                    // record they are built for.
                    if ((sgD2 == null)) {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                        return;
                    }
                    if ((sgD2.Rows.Count == 0)) {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                        return;
                    }
                    if ((mailVeri == null)) {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Geçersiz değer döndü. Evrak bilgileri bekleniyordu!";
                        return;
                    }
                    else {
                        if ((mailVeri.Length != 30)) {
                            this.formstatus.Value = "1";
                            this.lblerrr.Text = "Geçersiz değer döndü. Evrak bilgileri bekleniyordu!";
                            return;
                        }
                    }
                    if ((newDocNo > 0)) {
                        if ((sgD3 == null)) {
                            this.formstatus.Value = "1";
                            this.lblerrr.Text = "Geçersiz değer döndü. Evrak gönderilen yerler bekleniyordu!";
                            return;
                        }
                        if ((sgD3.Rows.Count == 0)) {
                            this.formstatus.Value = "1";
                            this.lblerrr.Text = "Aktif evrak için gönderilen yer bulunamadı!";
                            return;
                        }
                    }
                    createGiEvrak1 yzz;
                    nsTmpTbl.ParafBlg[] htmlParafs;
                    long fszx;
                    string barImg64;
                    string barVal;
                    string imzakey;
                    string adUnv;
                    int ekfileId;
                    string ekFileName;
                    int anaFileId;
                    string anaFileName;
                    yzz = new createGiEvrak1();
                    htmlParafs = null;
                    fszx = -1;
                    barImg64 = string.Empty;
                    barVal = string.Empty;
                    imzakey = ". . . . .";
                    adUnv = "";
                    ekfileId = -1;
                    ekFileName = string.Empty;
                    // mailVeri indexes follow the getEBlg column list: 0 dagitim, 1 bilgi, 3-6 the
                    // user's name, title, phone and mail, 7-10 the tonynamesurname and tonytitle
                    // pairs, 11 the body file, 12 the subject, 15 the reference, 16 the
                    // attachments, 19 the type and 28-29 the extra info.
                    yzz.giEvrAnaYaziDsy = mailVeri[11].ToString();
                    yzz.blgnmsrname = mailVeri[3].ToString();
                    yzz.blgtitle = mailVeri[4].ToString();
                    yzz.blgphone = mailVeri[5].ToString();
                    yzz.blgmail = mailVeri[6].ToString();
                    yzz.ekler = mailVeri[16].ToString();
                    yzz.dagitim = mailVeri[0].ToString();
                    yzz.bilgi = mailVeri[1].ToString();
                    yzz.gEvrakIlgi = mailVeri[15].ToString();
                    yzz.gEvrakKonusu = mailVeri[12].ToString();
                    yzz.gituru = mailVeri[19].ToString();
                    yzz.onynamesurname1 = mailVeri[7].ToString();
                    yzz.onynamesurname2 = mailVeri[9].ToString();
                    yzz.onytitle1 = mailVeri[8].ToString();
                    yzz.onytitle2 = mailVeri[10].ToString();
                    yzz.onyekbilgi1 = mailVeri[28].ToString();
                    yzz.onyekbilgi2 = mailVeri[29].ToString();
                    // A DBNull tonay1tarih gives an empty date; otherwise the date is formatted
                    // dd.MM.yyyy.
                    if ((mailVeri[22] != global::System.DBNull.Value)) {
                        yzz.onay1tarih = global::System.Convert.ToDateTime(mailVeri[22]).ToString("dd.MM.yyyy").ToString();
                    }
                    else {
                        yzz.onay1tarih = "";
                    }
                    // The barcode uses the two-digit year of tgEvrakTarihi1 with subeid1 and
                    // evrakno1; barVal and barImg64 are filled by reference and copied to yzz.
                    nsStcCls.StcCls.getBarcodeForGidenEvrak(global::System.Convert.ToDateTime(mailVeri[13]).ToString("yy"), mailVeri[24].ToString(), mailVeri[25].ToString(), ref barVal, ref barImg64);
                    yzz.strbarValue = barVal;
                    yzz.strbarImg64 = barImg64;
                    // If loadxFiles fails, the copies stop here; the record itself is already
                    // stored.
                    if ((yzz.loadxFiles() == false)) {
                        this.formstatus.Value = "1";
                        this.lblerrr.Text = "Evrak temel dosyaları yüklenemedi!";
                        baglan.Dispose();
                        return;
                    }
                    // One ParafBlg per sgi2usr2onay2x row, with name, title and a dd.MM.yyyy date;
                    // with no rows, htmlParaf stays null.
                    if (((tmpParaf != null) 
                                && (0 < tmpParaf.Rows.Count))) {
                        htmlParafs = new nsTmpTbl.ParafBlg[tmpParaf.Rows.Count];
                        for (i = 0; (i < tmpParaf.Rows.Count); i = (i + 1)) {
                            htmlParafs[i] = new nsTmpTbl.ParafBlg {
                                adisoyadi = tmpParaf.Rows[i][0].ToString(), 
                                unvani = tmpParaf.Rows[i][1].ToString(), 
                                tarih = global::System.Convert.ToDateTime(tmpParaf.Rows[i][2]).ToString("dd.MM.yyyy").ToString()};
                        }
                    }
                    yzz.htmlParaf = htmlParafs;
                    baglan.ClearParams();
                    // Reserves the id for the main copy; when it comes back -1, the copy
                    // parameters of igi2onay2x are left out.
                    ExQu = baglan.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
                    anaFileId = ExQu.ReturnVal;
                    anaFileName = (anaFileId.ToString() 
                                + (fscls.ixfx.Str2SHA1((anaFileId.ToString() + "*u0dcm;")) + ".ix"));
                    // With exactly one recipient, its column 1 and column 3 values go into the
                    // main copy; with several, the main copy keeps ". . . . ." and an empty name.
                    if ((sgD2.Rows.Count == 1)) {
                        imzakey = sgD2.Rows[0][1].ToString();
                        adUnv = sgD2.Rows[0][3].ToString();
                    }
                    // A first argument of true builds the main copy under anaFileName, using
                    // digTxtParNo.
                    yzz.createHtmlFiles(true, mailVeri[11].ToString(), imzakey, adUnv, global::System.Convert.ToDateTime(mailVeri[13]), mailVeri[17].ToString(), true, mailVeri[2].ToString(), anaFileName, digTxtParNo, null);
                    // Each recipient row gets its own file: a fresh id, a copy built from the
                    // row's columns 1 and 3 with digTxt, and a uGiden2Sube call that stores the
                    // name, id and returned size against the row id in column 0. A failed id
                    // reservation stops with a message.
                    foreach (System.Data.DataRow drw in sgD2.Rows) {
                        baglan.ClearParams();
                        ExQu = baglan.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
                        if (((ExQu.NoError == false) 
                                    || (ExQu.ReturnVal == -1))) {
                            baglan.Dispose();
                            this.formstatus.Value = "1";
                            this.lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                            return;
                        }
                        ekfileId = ExQu.ReturnVal;
                        ekFileName = (ekfileId.ToString() 
                                    + (fscls.ixfx.Str2SHA1((ekfileId.ToString() + "*u0dcm;")) + ".ix"));
                        fszx = yzz.createHtmlFiles(false, ekFileName, drw[1].ToString(), drw[3].ToString(), global::System.Convert.ToDateTime(mailVeri[13]), mailVeri[17].ToString(), false, mailVeri[2].ToString(), "", digTxt, null);
                        baglan.ClearParams();
                        baglan.NewParam("@gisbID", global::System.Convert.ToInt32(drw[0]), "");
                        baglan.NewParam("@edosyaAdiMD5", ekFileName, "");
                        baglan.NewParam("@edosyaID", ekfileId, "");
                        baglan.NewParam("@edosyaSz", fszx, "");
                        baglan.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    }
                    // For a second record, the same steps repeat with its own values: barcode
                    // fields 26 and 27 instead of 24 and 25, tgEvrakTarihi2, tgieKonu2 and
                    // tsayfasonu2. Its main file id from column 21 is updated through
                    // ugiDosyaEkleri, and one file is built per sgD3 row.
                    if ((newDocNo > 0)) {
                        nsStcCls.StcCls.getBarcodeForGidenEvrak(global::System.Convert.ToDateTime(mailVeri[13]).ToString("yy"), mailVeri[26].ToString(), mailVeri[27].ToString(), ref barVal, ref barImg64);
                        yzz.strbarValue = barVal;
                        yzz.strbarImg64 = barImg64;
                        ekfileId = global::System.Convert.ToInt32(mailVeri[21]);
                        ekFileName = (ekfileId.ToString() 
                                    + (fscls.ixfx.Str2SHA1((ekfileId.ToString() + "*u0dcm;")) + ".ix"));
                        fszx = -1;
                        fszx = yzz.createHtmlFiles(false, ekFileName, imzakey, adUnv, global::System.Convert.ToDateTime(mailVeri[14]), mailVeri[18].ToString(), true, mailVeri[23].ToString(), "", digTxtParNo, null);
                        baglan.ClearParams();
                        baglan.NewParam("@ekID", ekfileId, "");
                        baglan.NewParam("@dosyaAdiMD5", ekFileName, "");
                        baglan.NewParam("@dosyaBoyut", fszx, "");
                        baglan.ExcQuery("ugiDosyaEkleri", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                        foreach (System.Data.DataRow drw in sgD3.Rows) {
                            baglan.ClearParams();
                            ExQu = baglan.ExcQuery("getRef_gxDosyaEkleri", nsAlnovia.SQLReturnType.RT_INT, ((short)(1)));
                            if (((ExQu.NoError == false) 
                                        || (ExQu.ReturnVal == -1))) {
                                baglan.Dispose();
                                this.formstatus.Value = "1";
                                this.lblerrr.Text = "Dosya Referans Numarası alınamadı!";
                                return;
                            }
                            ekfileId = ExQu.ReturnVal;
                            ekFileName = (ekfileId.ToString() 
                                        + (fscls.ixfx.Str2SHA1((ekfileId.ToString() + "*u0dcm;")) + ".ix"));
                            fszx = yzz.createHtmlFiles(false, ekFileName, drw[1].ToString(), drw[3].ToString(), global::System.Convert.ToDateTime(mailVeri[14]), mailVeri[18].ToString(), false, mailVeri[23].ToString(), "", digTxt, null);
                            baglan.ClearParams();
                            baglan.NewParam("@gisbID", global::System.Convert.ToInt32(drw[0]), "");
                            baglan.NewParam("@edosyaAdiMD5", ekFileName, "");
                            baglan.NewParam("@edosyaID", ekfileId, "");
                            baglan.NewParam("@edosyaSz", fszx, "");
                            baglan.ExcQuery("uGiden2Sube", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                        }
                    }
                    // igi2onay2x gets newDocNo when a second record exists, else giEvrakID, plus
                    // giEvrakID as @giEvrakID2. The main-copy parameters are sent only when an id
                    // was reserved, and @esig only on the signature path.
                    baglan.ClearParams();
                    if ((newDocNo > 0)) {
                        baglan.NewParam("@giEvrakID", newDocNo, "");
                    }
                    else {
                        baglan.NewParam("@giEvrakID", giEvrakID, "");
                    }
                    baglan.NewParam("@giEvrakID2", giEvrakID, "");
                    baglan.NewParam("@usr_id", this.uinf.UserID, "");
                    if ((anaFileId > -1)) {
                        baglan.NewParam("@gxFileIDCopy", anaFileId, "");
                        baglan.NewParam("@flmd5Copy", anaFileName, "");
                        baglan.NewParam("@userIP", this.Request.UserHostAddress, "");
                    }
                    if ((digitalSignature == true)) {
                        baglan.NewParam("@esig", true, "");
                    }
                    baglan.ExcQuery("igi2onay2x", nsAlnovia.SQLReturnType.RT_OBJECT, ((short)(1)));
                    baglan.Dispose();
                    this.formstatus.Value = "2";
                    this.lblerrr.Text = "Evrak Kayıt İşlemi Tamamlandı.";
                }
                else {
                    this.formstatus.Value = "2";
                    this.lblerrr.Text = "İşlem tamamlandı!";
                }
            }
            // After this path, the redirect carries otp 0 instead of 1 or 5.
            otp = 0;
        }
        baglan.Dispose();
        System.DateTime dtFin;
        System.TimeSpan tms;
        dtFin = System.DateTime.Now;
        tms = (dtFin - dt);
        // On the signature path, the user goes to signxFiles.aspx with the record id, the fixed
        // values 3 and 1, and a hash over "1", the id, "3", the session id and a fixed suffix.
        if ((digitalSignature == true)) {
            string RdrctParam;
            RdrctParam = "";
            RdrctParam = ("signxFiles.aspx?@=" 
                        + (giEvrakID + ("&@@=3&@@@=1&@@@@=" 
                        + fscls.ixfx.Str2SHA(("1" 
                                        + (giEvrakID.ToString() 
                                        + ("3" 
                                        + (this.uinf.sesID + ";G*8;sX@_1"))))))));
            this.Response.Redirect((RdrctParam + "&pop=0"));
            return;
        }
        // Otherwise, gidenevrak_son.aspx receives otp (1, 5 or 0), the record id, the body file
        // id, their hash with the session id, and the handler's elapsed time as TimeSpan text. Two
        // and a half seconds, for example, gives "00:00:02.5000000".
        this.Response.Redirect(("gidenevrak_son.aspx?@=" 
                        + (otp + ("&@@=" 
                        + (giEvrakID + ("&@@@=" 
                        + (gxFid + ("&@@@@=" 
                        + (fscls.ixfx.Str2SHA(otp.ToString() 
                                        + (giEvrakID.ToString() 
                                        + (gxFid.ToString() 
                                        + (this.uinf.sesID + "G8;sX@_1"))))) + ("&tt1=" 
                                        + tms.ToString())))))))));
    }
    
    /// <summary>
    /// Hides and unchecks the signature box first, so it shows only under all of these conditions:
    /// the drpOnayci choice is the current user or a value of -100 or below, the user has
    /// signatures on, the user logged in with e-sign, and SignatureOn is "1". Its initial tick then
    /// follows uinf.digiCheck.
    /// </summary>
    protected void drpOnayci_SelectedIndexChanged(object sender, System.EventArgs e) {
        int kalemid;
        int usrid;
        kalemid = -1;
        usrid = -1;
        nsStcCls.StcCls.getIDs2(this.drpOnayci.SelectedValue, ref kalemid, ref usrid, -1, false);
        this.chkDigitalSignature.Visible = false;
        this.chkDigitalSignature.Checked = false;
        if (((kalemid == this.uinf.UserID) 
                    || (kalemid <= -100))) {
            if (((this.uinf.UsrESigOn == true) 
                        && ((this.uinf.UsrLoginWithESign == true) 
                        && (nsStcCls.StcCls.getWebConfigValue("SignatureOn") == "1")))) {
                this.chkDigitalSignature.Visible = true;
                this.chkDigitalSignature.Checked = this.uinf.digiCheck;
            }
        }
    }
    
    /// <summary>
    /// Casts Context.Profile to DefaultProfile, so the getter throws if the configured profile is
    /// of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
}
