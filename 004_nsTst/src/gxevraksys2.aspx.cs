/*
 * A document search page with two search forms, chosen by a dropdown through a MultiView. On the
 * search button it trims the active form's inputs and checks its date ranges. It then joins the
 * non-empty fields into one SQL condition string of AND-ed terms. That string and the current
 * user's id go to a stored procedure that fills the form's grid. Page_Load must set the user info
 * first, because the search reads its UserID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class gxEvrakAraSys : System.Web.UI.Page
{
    /// <summary>
    /// Set again on every request by Page_Load; Button3_Click reads UserID from it.
    /// </summary>
    private nsUser.UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }
    }
    protected void drpGxType_SelectedIndexChanged(object sender, EventArgs e) {
        // The dropdown's item order must match the view order, since the index is copied directly.
        MultiView1.ActiveViewIndex = drpGxType.SelectedIndex;
    }

    /// <summary>
    /// Builds one condition term ending in " AND ", or an empty string when value is empty; single
    /// quotes are doubled. Example: value O'Neil, field gYer and useLike give "(gYer LIKE
    /// '%O''Neil%') AND ".
    /// </summary>
    private string prepareSs(string value, string field, bool useLike = false)
    {
        string ss = "";
        string sv = (value ?? "").Replace("'", "''");
        if (useLike) {
            if ((value != "")) { ss = "(" + field + " LIKE '%" + sv + "%') AND "; }
        } else {
            if ((value != "")) { ss = "(" + field + " = '" + sv + "') AND "; }
        }
        return ss;
    }

    protected void Button3_Click(object sender, EventArgs e) {
        string ss = string.Empty;
        // The value "0" selects the first form; any other value falls to the second.
        if (drpGxType.SelectedValue == "0") {
            txtGelenEvrakId0.Text = txtGelenEvrakId0.Text.Trim();
            txtEvrakNo0.Text = txtEvrakNo0.Text.Trim();
            txtEvrakKayitNo0.Text = txtEvrakKayitNo0.Text.Trim();
            txtEvrakTarihiba0.Text = txtEvrakTarihiba0.Text.Trim();
            txtEvrakTarihibi0.Text = txtEvrakTarihibi0.Text.Trim();
            txtEvrakKayitTarba0.Text = txtEvrakKayitTarba0.Text.Trim();
            txtEvrakKayitTarbi0.Text = txtEvrakKayitTarbi0.Text.Trim();
            txtGeldigiYer0.Text = txtGeldigiYer0.Text.Trim();
            txtKonusu0.Text = txtKonusu0.Text.Trim();

            // An empty end date takes the start date, so a single date searches one day.
            if (txtEvrakTarihibi0.Text == "") { txtEvrakTarihibi0.Text = txtEvrakTarihiba0.Text; }
            if (txtEvrakKayitTarbi0.Text == "") { txtEvrakKayitTarbi0.Text = txtEvrakKayitTarba0.Text; }
            // If either date fails to parse, both are cleared, so that range is dropped rather
            // than half-applied; empty text also throws and stays empty.
            try { Convert.ToDateTime(txtEvrakKayitTarba0.Text); Convert.ToDateTime(txtEvrakKayitTarbi0.Text); } catch { txtEvrakKayitTarba0.Text = ""; txtEvrakKayitTarbi0.Text = ""; }
            try { Convert.ToDateTime(txtEvrakTarihiba0.Text); Convert.ToDateTime(txtEvrakTarihibi0.Text); } catch { txtEvrakTarihiba0.Text = ""; txtEvrakTarihibi0.Text = ""; }

            ss += prepareSs(txtGelenEvrakId0.Text, "geEvrakID"); ss += prepareSs(txtEvrakNo0.Text, "gEvrakNo"); ss += prepareSs(txtEvrakKayitNo0.Text, "EvrakKayitNo");
            ss += prepareSs(txtGeldigiYer0.Text, "gYer", true); ss += prepareSs(txtKonusu0.Text, "gEvrakKonusu_Ex", true);
            // Dates enter the condition as typed, only after the parse check above.
            if (txtEvrakTarihiba0.Text != "") { ss += "(gEvrakTarihi BETWEEN '" + txtEvrakTarihiba0.Text + "' AND '" + txtEvrakTarihibi0.Text + "') AND "; }
            if (txtEvrakKayitTarba0.Text != "") { ss += "(EvrakKayitTarihi BETWEEN '" + txtEvrakKayitTarba0.Text + "' AND '" + txtEvrakKayitTarbi0.Text + "') AND "; }

            // With no criteria nothing is queried and the grid keeps its old rows; otherwise the
            // trailing " AND " (5 characters) is cut, e.g. "(a = '1') AND " becomes "(a = '1')".
            if (ss.Trim() == "") { return; } ss = ss.Substring(0, ss.Length - 5);
            // The condition and user id go as parameters to sGelenEvrakSys, with grd0 passed by
            // ref.
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            { dba.FillObj(ref grd0, "sGelenEvrakSys", "", false, new nsAlnovia.NewSqlParam("@SCondom", System.Data.SqlDbType.NVarChar, ss), new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID)); }
        }
        else {
            // Same steps as the first form with fewer fields; column names are qualified with
            // GidenEvrak.
            txtGelenEvrakId3.Text = txtGelenEvrakId3.Text.Trim();
            txtEvrakKayitNo3.Text = txtEvrakKayitNo3.Text.Trim();
            txtEvrakTarihiba3.Text = txtEvrakTarihiba3.Text.Trim();
            txtEvrakTarihibi3.Text = txtEvrakTarihibi3.Text.Trim();
            txtKonusu3.Text = txtKonusu3.Text.Trim();

            if (txtEvrakTarihibi3.Text == "") { txtEvrakTarihibi3.Text = txtEvrakTarihiba3.Text; }
            try { Convert.ToDateTime(txtEvrakTarihiba3.Text); Convert.ToDateTime(txtEvrakTarihibi3.Text); } catch { txtEvrakTarihiba3.Text = ""; txtEvrakTarihibi3.Text = ""; }

            ss += prepareSs(txtGelenEvrakId3.Text, "GidenEvrak.giEvrakID");
            ss += prepareSs(txtEvrakKayitNo3.Text, "GidenEvrak.gEvrakNo");
            ss += prepareSs(txtKonusu3.Text, "GidenEvrak.gEvrakKonusu_Ex", useLike: true);
            if (txtEvrakTarihiba3.Text != "") { ss += "(GidenEvrak.gEvrakTarihi BETWEEN '" + txtEvrakTarihiba3.Text + "' AND '" + txtEvrakTarihibi3.Text + "') AND "; }

            // The same empty check and trailing-AND trim as the first form, feeding sGidenEvrakSys
            // and grd3.
            if (ss.Trim() == "") { return; } ss = ss.Substring(0, ss.Length - 5);
            using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
            { dba.FillObj(ref grd3, "sGidenEvrakSys", "", false, new nsAlnovia.NewSqlParam("@SCondom", System.Data.SqlDbType.NVarChar, ss), new nsAlnovia.NewSqlParam("@usrid", System.Data.SqlDbType.Int, uinf.UserID)); }
        }
    }
}
