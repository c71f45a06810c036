/*
 * Shows and maintains the notes attached to one record, identified by gxid and eturu, for the
 * signed-in user. On first load it reads three query-string values and compares the third with
 * Str2SHA of the first two plus the session id and a constant chosen by record type, redirecting
 * when they differ. The ids are then held in ViewState, so every later postback reuses them
 * without checking the link again. ref_id tracks the note picked in the grid, and every add, edit,
 * delete or cancel ends by calling loadNotes to rebuild the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsUser;
using nsAlnovia;

public partial class gxEvrak_Notlari : System.Web.UI.Page {
    #region members
    private UserInf uinf;
    /// <summary>
    /// Backed by ViewState so the value survives postbacks; reads return -1 until the first set.
    /// </summary>
    private int gxid { get { return this.ViewState["gxid"] == null ? -1 : Convert.ToInt32(this.ViewState["gxid"]); } set { this.ViewState["gxid"] = value; } }
    private short eturu { get { return this.ViewState["eturu"] == null ? (short)-1 : Convert.ToInt16(this.ViewState["eturu"]); } set { this.ViewState["eturu"] = value; } }
    /// <summary>
    /// -1 means no note is selected; edit and delete return early unless this is at least 1.
    /// </summary>
    private int ref_id { get { return this.ViewState["ref_id"] == null ? -1 : Convert.ToInt32(this.ViewState["ref_id"]); } set { this.ViewState["ref_id"] = value; } }
    #endregion

    protected void Page_Load(object sender, EventArgs e) {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
        lblerrr.Text = "&nbsp;";
        if (!IsPostBack) {
            String vkey = "";
            // The link must carry exactly three query-string keys, otherwise the user is sent away
            // before any parsing.
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3) { Response.Redirect("timeout2.aspx?@=6"); }
            try {
                // A missing key or a non-numeric value throws here and lands in the catch, which
                // redirects with code 7.
                gxid = Convert.ToInt32(Request.QueryString["@"].ToString());
                eturu = Convert.ToInt16(Request.QueryString["@@"].ToString());
                vkey = Request.QueryString["@@@"].ToString();
            } catch { Response.Redirect("timeout.aspx?@=7"); }
            // Only types 0 and 3 are accepted, each with its own constant in the hashed text; gxid
            // + string concatenates, so gxid 12 and eturu 0 start the text as "120".
            if (eturu == 0) {
                if (fscls.ixfx.Str2SHA(gxid + eturu.ToString() + uinf.sesID + "f;GeN?_x+*") != vkey) { Response.Redirect("timeout.aspx?@=5"); }
            } else if (eturu == 3) {
                if (fscls.ixfx.Str2SHA(gxid + eturu.ToString() + uinf.sesID + "SALT_PLACEHOLDER_B") != vkey) { Response.Redirect("timeout.aspx?@=5"); }
            } else { Response.Redirect("timeout.aspx?@=7"); }
            loadNotes();
            txtNotes.Focus();
        }
    }

    /// <summary>
    /// Clears the selected-note marker first, then refills gw1 from sgxEvrakNotlari for this record
    /// type, record and user.
    /// </summary>
    private void loadNotes() {
        ref_id = -1;
        using (gdba dba = new gdba()) {
            NewSqlParam[] prs = new NewSqlParam[3];
            prs[0] = new NewSqlParam("@rc_type", SqlDbType.TinyInt, eturu);
            prs[1] = new NewSqlParam("@gxEvrakID", SqlDbType.Int, gxid);
            prs[2] = new NewSqlParam("@UserID", SqlDbType.Int, uinf.UserID);
            dba.FillObj(ref gw1, "sgxEvrakNotlari", "", false, prs);
        }
    }
    protected void gw1_SelectedIndexChanged(object sender, EventArgs e) {
        int refid = 0;
        txtNotes.Text = ""; chkP.Checked = false; btnSil.Visible = false; btnDuzelt.Visible = false;
        // The grid key must parse as an int; otherwise the form is flagged and nothing is loaded.
        if (!int.TryParse(gw1.SelectedValue.ToString(), out refid)) { formstatus.Value = "1"; lblerrr.Text = "Tip dönüşüm hatası."; return; }
        ref_id = refid;
        btnVazgec.Visible = true;
        btnEkle.Visible = false;
        using (gdba dba = new gdba()) {
            object[] vl = new object[3];
            dba.NewParam("@ref_id", refid);
            dba.NewParam("@rc_type", eturu);
            dba.NewParam("@gxEvrakID", gxid);
            // Fills vl with the note's owner id, private flag and text, in that order.
            dba.GetValues("sgxEvrakNotlari2", "UserID, PrivateNote, GxNote", ref vl);
            if (vl != null && vl.Length == 3) {
                // Edit and delete are offered only when the current user owns the note; others can
                // view it but not change it.
                if (Convert.ToInt32(vl[0]) == uinf.UserID) { btnSil.Visible = true; btnDuzelt.Visible = true; }
                chkP.Checked = Convert.ToBoolean(vl[1]); txtNotes.Text = vl[2].ToString();
            }
        }
    }
    protected void btnEkle_Click(object sender, EventArgs e) {
        txtNotes.Text = txtNotes.Text.Trim();
        // Whitespace-only input is ignored without a message.
        if (txtNotes.Text == "") { return; }
        using (gdba dba = new gdba()) {
            dba.NewParam("@rc_type", eturu);
            dba.NewParam("@gxEvrakID", gxid);
            dba.NewParam("@UserID", uinf.UserID);
            dba.NewParam("@PrivateNote", chkP.Checked);
            dba.NewParam("@GxNote", txtNotes.Text.Trim());
            dba.ExcQuery("igxEvrakNotlari", SQLReturnType.RowCount);
        }
        // Resets the form and reloads so the new note appears in the grid.
        txtNotes.Text = "";chkP.Checked = false;txtNotes.Focus();
        loadNotes();
    }
    protected void btnDuzelt_Click(object sender, EventArgs e) {
        txtNotes.Text = txtNotes.Text.Trim();
        if (txtNotes.Text == "") { return; }
        // Edit needs a note picked through gw1_SelectedIndexChanged.
        if (ref_id < 1) { return; }
        using (gdba dba = new gdba()) {
            dba.NewParam("@ref_id", ref_id);
            dba.NewParam("@rc_type", eturu);
            dba.NewParam("@gxEvrakID", gxid);
            dba.NewParam("@UserID", uinf.UserID);
            dba.NewParam("@PrivateNote", chkP.Checked);
            dba.NewParam("@GxNote", txtNotes.Text.Trim());
            dba.ExcQuery("ugxEvrakNotlari", SQLReturnType.RowCount);
        }
        txtNotes.Text = "";chkP.Checked = false;txtNotes.Focus();
        btnSil.Visible = false; btnDuzelt.Visible = false;
        btnVazgec.Visible = false;
        btnEkle.Visible = true;
        // Returns the page to add mode so a later edit or delete cannot hit the old note.
        ref_id = -1; 
        loadNotes();
    }
    protected void btnSil_Click(object sender, EventArgs e) {
        if (ref_id < 1) { return; }
        using (gdba dba = new gdba()) {
            dba.NewParam("@ref_id", ref_id);
            dba.NewParam("@rc_type", eturu);
            dba.NewParam("@gxEvrakID", gxid);
            dba.NewParam("@UserID", uinf.UserID);
            dba.ExcQuery("dgxEvrakNotlari", SQLReturnType.RowCount);
        }
        txtNotes.Text = "";chkP.Checked = false;txtNotes.Focus();
        btnSil.Visible = false; btnDuzelt.Visible = false;
        btnVazgec.Visible = false;
        btnEkle.Visible = true;
        ref_id = -1;
        loadNotes();
    }
    /// <summary>
    /// Drops the current selection and restores add mode without writing anything.
    /// </summary>
    protected void btnVazgec_Click(object sender, EventArgs e) {
        btnSil.Visible = false; btnDuzelt.Visible = false; 
        btnVazgec.Visible = false;
        btnEkle.Visible = true; 
        ref_id = -1;
        txtNotes.Text = "";
        loadNotes();
    }
    protected void btnYenile_Click(object sender, EventArgs e) { loadNotes(); }
}
