/*
 * Builds a filtered report of incoming document records. Page_Load checks the user and the enter
 * and report rights, then on first load fills the unit list and defaults the date range to the
 * current year up to today. yenidl_Click resets the criteria. yenikl_Click cleans the inputs and
 * normalizes the dates, then appends one "(...) AND " clause per filled field. It adds the unit
 * and eiptal filters, trims the trailing AND, and hands the where clause to prepareGridRep.
 */
using nsAlnovia;
using nsStcCls;
using nsTmpTbl;
using nsUser;
using System;
using System.Data;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class gelenevrak_rapor : Page, IRequiresSessionState
{
  private UserInf uinf;
  private PagePermission2User pp2u;
  protected HiddenField formstatus;
  protected Literal lblerrr;
  protected Button btnxfocus;
  protected ScriptManager ScriptManager1;
  protected HiddenField idRemove;
  protected HiddenField idRemovekonu;
  protected HiddenField idRemoveusr;
  protected HiddenField idtxtusers;
  protected HiddenField idRecipients;
  protected HiddenField idkonusu;
  protected Button yenidl;
  protected Button btnReport1;
  protected Button btnReport2;
  protected Button btnHelp1;
  protected DropDownList drpBirim;
  protected TextBox TextBox1;
  protected DropDownList drpTarihx;
  protected TextBox TextBox2;
  protected TextBox TextBox3;
  protected DropDownList DropDownList1;
  protected TextBox TextBox4;
  protected HtmlInputText txtkonusu;
  protected DropDownList DropDownList3;
  protected DropDownList DropDownList4;
  protected TextBox TextBox8;
  protected TextBox TextBox9;
  protected HtmlForm form1;

  protected void Page_Load(object sender, EventArgs e)
  {
    this.uinf = GetUserInf.GetUsrInf();
    if (this.uinf == null)
      this.Response.Redirect("ivldusr.aspx");
    // Rights are read for gelenevrak.aspx rather than this page, and both enter and report rights
    // are required to stay.
    this.pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", this.uinf.UserID, this.uinf.usrGropPermsId);
    if (!this.pp2u.idEnter || !this.pp2u.idReport)
      this.Response.Redirect("timeout.aspx?@=4");
    // Cleared on every request so an earlier error does not linger after a postback.
    this.lblerrr.Text = "";
    if (this.IsPostBack)
      return;
    using (gdba gdba = new gdba())
    {
      NewSqlParam[] NSP = new NewSqlParam[1];
      NSP[0] = new NewSqlParam("@urid", SqlDbType.Int, (object) this.uinf.UserID);
      gdba.FillObj < System.Web.UI.WebControls.DropDownList > (ref this.drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", false, NSP);
    }
    // When the list holds exactly two items, the second is selected automatically, so a user with
    // one real choice need not pick it.
    if (this.drpBirim.Items.Count == 2)
      this.drpBirim.SelectedIndex = 1;
    // Defaults the subject match mode to the third item; yenidl_Click restores the same default.
    this.DropDownList3.SelectedIndex = 2;
    // In any year Y, the default range runs from 01.01.Y to today in dd.MM.yyyy.
    this.TextBox2.Text = "01.01." + DateTime.Today.Year.ToString();
    this.TextBox3.Text = DateTime.Today.ToString("dd.MM.yyyy");
  }

  /// <summary>
  /// Clears the text criteria but leaves drpBirim, drpTarihx, DropDownList1 and DropDownList4 as
  /// they are.
  /// </summary>
  protected void yenidl_Click(object sender, EventArgs e)
  {
    this.TextBox1.Text = "";
    this.TextBox2.Text = "";
    this.TextBox3.Text = "";
    this.TextBox4.Text = "";
    this.txtkonusu.Value = "";
    this.TextBox8.Text = "";
    this.TextBox9.Text = "";
    this.DropDownList3.SelectedIndex = 2;
    this.TextBox1.Focus();
  }

  /// <summary>
  /// The sender must be a Button, because its ID chooses the report's output mode further down.
  /// </summary>
  protected void yenikl_Click(object sender, EventArgs e)
  {
    string str1 = string.Empty;
    // Single quotes become spaces, because several clauses below embed this text inside quoted SQL
    // literals.
    this.TextBox1.Text = this.TextBox1.Text.Replace('\'', ' ').Trim();
    this.TextBox2.Text = this.TextBox2.Text.Replace('\'', ' ').Trim();
    this.TextBox3.Text = this.TextBox3.Text.Replace('\'', ' ').Trim();
    this.TextBox4.Text = this.TextBox4.Text.Replace('\'', ' ').Trim();
    this.txtkonusu.Value = this.txtkonusu.Value.Replace('\'', ' ').Trim();
    this.TextBox8.Text = this.TextBox8.Text.Replace('\'', ' ').Trim();
    this.TextBox9.Text = this.TextBox9.Text.Replace('\'', ' ').Trim();
    if (this.drpBirim.SelectedValue == "-1")
    {
      this.formstatus.Value = "1";
      this.lblerrr.Text = "Birim seçiniz!";
    }
    else
    {
      string startdate = "";
      string enddate = "";
      // The values checkDate returns through startdate and enddate replace the box texts, so the
      // user sees the normalized dates.
      StcCls.checkDate(this.TextBox2.Text, this.TextBox3.Text, ref startdate, ref enddate, true);
      this.TextBox2.Text = startdate;
      this.TextBox3.Text = enddate;
      // Reversed dates are swapped in the boxes, and the BETWEEN clause reads the boxes, so it
      // always receives the earlier date first.
      if (Convert.ToDateTime(startdate) > Convert.ToDateTime(enddate))
      {
        this.TextBox2.Text = enddate;
        this.TextBox3.Text = startdate;
      }
      // A span of 367 days or more is rejected; a full year such as 01.01.Y to 01.01.Y+1 is 365 or
      // 366 days and passes.
      if ((Convert.ToDateTime(enddate) - Convert.ToDateTime(startdate)).Days > 366)
      {
        this.formstatus.Value = "1";
        this.lblerrr.Text = "Tarihsel aralığınız bir yılı geçemez !";
      }
      else
      {
        string dateFieldName;
        // Value "0" filters on EvrakKayitTarihi; any other value filters on gEvrakTarihi.
        if (this.drpTarihx.SelectedValue == "0")
          dateFieldName = "EvrakKayitTarihi";
        else
          dateFieldName = "gEvrakTarihi";
        // Any conversion failure while building clauses lands in the catch with one generic
        // message and no report.
        try
        {
          if (this.TextBox1.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery("EvrakKayitNo", this.TextBox1.Text, SQLReturnType.nsLong, false);
          // With both dates, boxes 05.03.Y and 20.03.Y give "(field BETWEEN 'Y-03-05' AND
          // 'Y-03-20') AND ". With only one date, prepareDynamicQuery builds the condition
          // instead.
          if (this.TextBox2.Text != "" && this.TextBox3.Text != "")
            str1 = str1 + "(" + dateFieldName + " BETWEEN '" + Convert.ToDateTime(this.TextBox2.Text).ToString("yyyy-MM-dd") + "' AND '" + Convert.ToDateTime(this.TextBox3.Text).ToString("yyyy-MM-dd") + "') AND ";
          else if (this.TextBox2.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery(dateFieldName, this.TextBox2.Text, SQLReturnType.myDateTime, false);
          else if (this.TextBox3.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery(dateFieldName, this.TextBox3.Text, SQLReturnType.myDateTime, false);
          // Convert.ToInt32 keeps only a number in the clause; a non-numeric value throws into the
          // catch.
          if (this.DropDownList1.SelectedValue != "-1")
            str1 = str1 + "(gSekli=" + Convert.ToInt32(this.DropDownList1.SelectedValue).ToString() + ") AND ";
          if (this.TextBox4.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery("gEvrakNo", this.TextBox4.Text, SQLReturnType.myString, false);
          if (this.txtkonusu.Value != "")
          {
            // "0" matches the subject exactly, "1" as a prefix and "2" anywhere in it;
            // ReplaceExSQL is applied to the text first.
            if (this.DropDownList3.SelectedValue == "0")
              str1 = str1 + "(gEvrakKonusu='" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "') AND ";
            else if (this.DropDownList3.SelectedValue == "1")
              str1 = str1 + "(gEvrakKonusu Like '" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%') AND ";
            else if (this.DropDownList3.SelectedValue == "2")
              str1 = str1 + "(gEvrakKonusu Like '%" + StcCls.ReplaceExSQL(this.txtkonusu.Value) + "%') AND ";
          }
          if (this.DropDownList4.SelectedValue != "-1")
            str1 = str1 + "(evrakturu=" + Convert.ToInt32(this.DropDownList4.SelectedValue).ToString() + ") AND ";
          if (this.TextBox8.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery("aciklama", this.TextBox8.Text, SQLReturnType.myString, false);
          if (this.TextBox9.Text != "")
            str1 = str1 + StcCls.prepareDynamicQuery("gYer", this.TextBox9.Text, SQLReturnType.myString, false);
        }
        catch
        {
          this.formstatus.Value = "1";
          this.lblerrr.Text = "Sorgu formu geçersiz değer içeriyor !";
          return;
        }
        // str1 is empty only when no criterion was filled, since the unit and eiptal conditions
        // are added afterwards and do not count. prepareGridRep then gets the twelve column
        // headers, and a flag that is true unless btnReport1 raised the event.
        if (str1 != "")
        {
          int birimId;
          int.TryParse(this.drpBirim.SelectedValue, out birimId);
          // If the selected value is not numeric, TryParse leaves birimId at 0.
          string str2 = str1 + "(sube_ID = " + birimId.ToString() + ") AND (eiptal = 0) AND ";
          // Drops the final " AND " (5 characters), so "(a) AND (b) AND " becomes "(a) AND (b)".
          string whereC = str2.Substring(0, str2.Length - 5);
          // The 500-character limit covers the whole clause, including the unit and eiptal parts.
          if (whereC.Length > 500)
          {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Sorgu kriterlerinizi azaltınız. Katakter aşımı!";
          }
          else
            new ppDynamicReport().prepareGridRep("sGelenEvrakRapor", whereC, new string[12]{ "Kayıt No", "Kayıt Tarihi", "Kayıt Saati", "Gelen Evrak No", "Tarihi", "Geldiği Yer", "Konusu", "İlgi", "Ekler", "Açıklama", "Evrak Türü", "Kayıt Yapan" }, this.Response, (sender as Button).ID != "btnReport1", "Gelen Evrak Rapor", "", new NewSqlParam[0]);
        }
        else
        {
          this.formstatus.Value = "1";
          this.lblerrr.Text = "En az bir kriter bilgisini giriniz!";
        }
      }
    }
  }

  protected new DefaultProfile Profile
  {
    get
    {
      return (DefaultProfile) this.Context.Profile;
    }
  }

  protected System.Web.HttpApplication ApplicationInstance
  {
    get
    {
      return this.Context.ApplicationInstance;
    }
  }
}
