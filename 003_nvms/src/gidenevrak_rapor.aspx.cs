/*
 * Builds and runs a report on outgoing documents from a search form. Page_Load sends users without
 * session info or without both the enter and report permissions to other pages, and on first load
 * it fills the unit list and sets a default date range. yenikl_Click cleans every text criterion
 * and checks the unit and the date span. It then joins one condition per filled field with " AND "
 * and adds a scope clause. It passes the result to ppDynamicReport.prepareGridRep, which writes
 * the output to Response. yenidl_Click resets most of the form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;
using nsAlnovia;//db objects
using nsUser;
using nsStcCls;
using nsTmpTbl;
using fscls;

public partial class gidenevrak_rapor : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Set again on every request in Page_Load; yenikl_Click reads its UserType and UserID to pick
    /// the scope clause and the stored procedure.
    /// </summary>
    private UserInf uinf;
    PagePermission2User pp2u;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");
        // Rights are read under the key "gidenevrak.aspx", not under this page's own name, and
        // both idEnter and idReport must be true.
        pp2u = (new PgScrt()).getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idReport)
            Response.Redirect("timeout.aspx?@=4");

        lblerrr.Text = "";
        if (!IsPostBack)
        {
            using (gdba _gdba = new gdba())
            {
                // The unit list comes from "sEvrakCikisKalemi" filtered by the current user id;
                // yenikl_Click treats a selected value of "-1" as no unit chosen.
                _gdba.FillObj<DropDownList>(ref this.drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
            }
            // Two items means the leading prompt plus one unit, so that unit is preselected.
            if (this.drpBirim.Items.Count == 2)
            { this.drpBirim.SelectedIndex = 1; }
            // This is the same match-mode index that yenidl_Click restores.
            this.DropDownList3.SelectedIndex = 2;
            // The default range runs from the first day of the current year to today, both as
            // dd.MM.yyyy text.
            this.TextBox2.Text = "01.01." + DateTime.Today.Year.ToString();
            this.TextBox3.Text = DateTime.Today.ToString("dd.MM.yyyy");
        }
    }
    /// <summary>
    /// Leaves drpBirim, DropDownList1, DropDownList4 and txtKonusu_Ex as they were.
    /// </summary>
    protected void yenidl_Click(Object sender, System.EventArgs e)
    {
        this.TextBox1.Text = "";
        this.TextBox2.Text = "";
        this.TextBox3.Text = "";
        this.txtkonusu.Value = "";
        this.TextBox8.Text = "";
        this.TextBox9.Text = "";
        this.DropDownList3.SelectedIndex = 2;
        this.TextBox1.Focus();
    }
    protected void yenikl_Click(Object sender, System.EventArgs e)
    {
        string dyquery = string.Empty;
        // Apostrophes become spaces and the cleaned values are written back, so the form shows
        // exactly what was searched.
        this.TextBox1.Text = this.TextBox1.Text.Replace('\'', ' ').Trim();
        this.TextBox2.Text = this.TextBox2.Text.Replace('\'', ' ').Trim();
        this.TextBox3.Text = this.TextBox3.Text.Replace('\'', ' ').Trim();

        this.txtkonusu.Value = this.txtkonusu.Value.Replace('\'', ' ').Trim();

        this.TextBox8.Text = this.TextBox8.Text.Replace('\'', ' ').Trim();
        this.TextBox9.Text = this.TextBox9.Text.Replace('\'', ' ').Trim();

        // Every rejection on this page sets formstatus to "1" together with the error text.
        if (this.drpBirim.SelectedValue == "-1")
        {
            formstatus.Value = "1";
            lblerrr.Text = "Birim seçiniz!";
            return;
        }

        string pDT1 = "";
        string pDT2 = "";
        // checkDate writes the two normalized date strings into pDT1 and pDT2, which are then
        // parsed with Convert.ToDateTime.
        StcCls.checkDate(this.TextBox2.Text, this.TextBox3.Text, ref pDT1, ref pDT2, true);
        this.TextBox2.Text = pDT1;
        this.TextBox3.Text = pDT2;

        // Only the text boxes are swapped, so the BETWEEN clause below, which reads the boxes,
        // gets the earlier date first.
        if (Convert.ToDateTime(pDT1) > Convert.ToDateTime(pDT2))
        {
            this.TextBox2.Text = pDT2;
            this.TextBox3.Text = pDT1;
        }

        TimeSpan ts1 = Convert.ToDateTime(pDT2) - Convert.ToDateTime(pDT1);
        // A span of exactly 366 days still passes; 367 is rejected.
        if (ts1.Days > 366)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Tarihsel aralığınız bir yılı geçemez !";
            return;
        }

        // A document number that is not an integer is dropped quietly instead of being reported.
        if (this.TextBox1.Text.Length > 0)
        {
            try
            { Convert.ToInt32(this.TextBox1.Text); }
            catch
            { this.TextBox1.Text = ""; }
        }
        // Each fragment ends in " AND "; an exception from any Convert call inside the block is
        // shown as an invalid-form message.
        try
        {
            if (this.TextBox1.Text != "")
                dyquery += StcCls.prepareDynamicQuery("dbo.GidenEvrak.gEvrakNo", this.TextBox1.Text, SQLReturnType.RecCount);

            // With both dates a BETWEEN in yyyy-MM-dd is used; a single date goes through
            // prepareDynamicQuery as a Date.
            if (this.TextBox2.Text != "" && this.TextBox3.Text != "")
                dyquery += "(dbo.GidenEvrak.EvrakKayitTarihi BETWEEN '" + Convert.ToDateTime(this.TextBox2.Text).ToString("yyyy-MM-dd") + "' AND '" + Convert.ToDateTime(this.TextBox3.Text).ToString("yyyy-MM-dd") + "') AND ";
            else if (this.TextBox2.Text != "")
                dyquery += StcCls.prepareDynamicQuery("dbo.GidenEvrak.EvrakKayitTarihi", this.TextBox2.Text, SQLReturnType.Date);
            else if (this.TextBox3.Text != "")
                dyquery += StcCls.prepareDynamicQuery("dbo.GidenEvrak.EvrakKayitTarihi", this.TextBox3.Text, SQLReturnType.Date);

            if (this.DropDownList1.SelectedValue != "-1")
                dyquery += "(dbo.GidenEvrak.gSekli=" + Convert.ToInt32(this.DropDownList1.SelectedValue).ToString() + ") AND ";

            if (txtkonusu.Value != "")
            {
                // Match mode "0" is exact, "1" is a prefix, and "2" is contains; any other value
                // adds no subject condition.
                if (this.DropDownList3.SelectedValue == "0")
                    dyquery += "(dbo.GidenEvrak.gEvrakKonusu='" + StcCls.ReplaceExSQL(txtkonusu.Value) + "') AND ";
                else if (this.DropDownList3.SelectedValue == "1")
                    dyquery += "(dbo.GidenEvrak.gEvrakKonusu Like '" + StcCls.ReplaceExSQL(txtkonusu.Value) + "%') AND ";
                else if (this.DropDownList3.SelectedValue == "2")
                    dyquery += "(dbo.GidenEvrak.gEvrakKonusu Like '%" + StcCls.ReplaceExSQL(txtkonusu.Value) + "%') AND ";
            }
            if (this.txtKonusu_Ex.Text.Trim() != "")
            {
                dyquery += "(dbo.GidenEvrak.gEvrakKonusu_Ex Like '%" + StcCls.ReplaceExSQL(this.txtKonusu_Ex.Text.Trim().Replace('\'', ' ')) + "%') AND ";
            }

            if (this.DropDownList4.SelectedValue != "-1")
                dyquery += "(dbo.GidenEvrak.evrakturu=" + Convert.ToInt32(this.DropDownList4.SelectedValue).ToString() + ") AND ";

            if (this.TextBox8.Text != "")
                dyquery += StcCls.prepareDynamicQuery("dbo.GidenEvrak.aciklama", this.TextBox8.Text, SQLReturnType.Text);

            if (this.TextBox9.Text != "")
                dyquery += StcCls.prepareDynamicQuery("dbo.Giden2Sube.gYer", this.TextBox9.Text, SQLReturnType.Text);
        }
        catch
        {
            formstatus.Value = "1";
            lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
            return;
        }

        if (dyquery != "")
        {
            // Both branches require ebitti = 1. UserType 5 is limited to rows joined to this user
            // through gi2usr2onay2, and everyone else to the selected unit.
            if (uinf.UserType == 5)
                dyquery += "(dbo.GidenEvrak.ebitti = 1) AND (dbo.gi2usr2onay2.usr_id = " + uinf.UserID.ToString() + ") AND ";
            else
            {
                int birimId;
                if (!int.TryParse(this.drpBirim.SelectedValue, out birimId))
                {
                    formstatus.Value = "1";
                    lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
                    return;
                }
                dyquery += "(dbo.GidenEvrak.ebitti = 1) AND (dbo.GidenEvrak.sube_ID = " + birimId.ToString() + ") AND ";
            }
            // The last fragment added is always one of the two scope clauses above, which end in "
            // AND ", so cutting five characters removes exactly that suffix.
            dyquery = dyquery.Substring(0, dyquery.Length - 5);
            // The limit applies to the finished condition text after trimming.
            if (dyquery.Length > 500)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Sorgu kriterlerinizi azaltınız. Katakter aşımı!";
                return;
            }

            // Only the button with ID "btnReport1" leaves isxl false; any other sender sets it.
            bool isxl = (((Button)sender).ID == "btnReport1" ? false : true);
            string subj = "Giden Evrak Rapor";
            ppDynamicReport ppDRep = new ppDynamicReport();
            // Both stored procedures get the same condition and the same ten column headings; only
            // the name changes with UserType.
            if (uinf.UserType == 5)
                ppDRep.prepareGridRep("sGidenEvrakRapor", dyquery, new string[] { "Evrak No", "Evrak Tarihi", "Evrak Saati", "Gönderildiği Yer", "Konusu", "İlgi", "Ekler", "Açıklama", "Evrak Türü", "Kayıt Yapan" }, Response, isxl, subj);
            else
                ppDRep.prepareGridRep("sGidenEvrakRapor2", dyquery, new string[] { "Evrak No", "Evrak Tarihi", "Evrak Saati", "Gönderildiği Yer", "Konusu", "İlgi", "Ekler", "Açıklama", "Evrak Türü", "Kayıt Yapan" }, Response, isxl, subj);
        }
        else
            lblerrr.Text = "En az bir kriter bilgisini giriniz!";
    }
}
