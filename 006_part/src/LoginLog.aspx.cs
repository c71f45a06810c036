/*
 * Searches the login log by branch, date range and user name, and pages through the results twenty
 * rows at a time. LinkButton1_Click turns the filters into a condition string kept in ViewState as
 * SCondom, resets max and start, and calls FillDgGrid. FillDgGrid counts the matching rows once
 * per search and loads one page starting at a given row. The paging buttons move start, call
 * FillDgGrid, and call objstatus, which sets button states from start and max. The same condition
 * feeds the report export and the row command that opens the password reset page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Splitter;
using fscls;
using nsAlnovia;
using nsUser;

public partial class LoginLog : System.Web.UI.Page
{
  nsTmpTbl.PagePermission2User pp2u;
  nsUser.UserInf uinf;

  #region SAYFA DEGISKENLERI

  /// <summary>
  /// olusturlan sql sorgusunu txt icinde sayfalar arasi tasinmasi
  /// </summary>
  private string SCondom
  {
    get
    {
      if (ViewState["SCondom"] == null)
        return "";
      return ViewState["SCondom"].ToString();
    }
    set { ViewState["SCondom"] = value; }
  }

  private Int16 prm
  {
    get
    {
      if (ViewState["prm"] == null)
        return -1;

      return Convert.ToInt16(ViewState["prm"]);
    }
    set { ViewState["prm"] = value; }
  }

  /// <summary>
  /// Total row count for the current condition: -1 means not counted yet, which makes FillDgGrid
  /// run the count query, and 0 means nothing matched.
  /// </summary>
  private Int32 max
  {
    get
    {
      if (ViewState["max"] == null)
        return -1;
      return Convert.ToInt32(ViewState["max"]);
    }
    set { ViewState["max"] = value; }
  }

  /// <summary>
  /// Zero-based index of the first row on the current page, kept in ViewState across paging
  /// postbacks.
  /// </summary>
  private Int32 start
  {
    get
    {
      if (ViewState["start"] == null)
        return 0;
      return Convert.ToInt32(ViewState["start"]);
    }
    set { ViewState["start"] = value; }
  }

  #endregion

  protected void Page_Load(object sender, EventArgs e)
  {
    uinf = GetUserInf.GetUsrInf();
    if (uinf == null)
    { Response.Redirect("ivldusr.aspx"); }

    //pagepermision
    nsUser.PgScrt pagevalidation = new nsUser.PgScrt();
    pp2u = pagevalidation.getPagePermissions("LoginLog.aspx", uinf.UserID, uinf.usrGropPermsId);
    if (!pp2u.idEnter)
    { Response.Redirect("timeout.aspx?@=4"); }

    lblerrr.Text = "";

    if (!Page.IsPostBack)
    {
      using (var temp1 = new gdba())
        temp1.FillObj<DropDownList>(ref drpSube, "sSube", "İşlem Şubesi", false, new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

      if (drpSube.Items.Count > 1)
      {
        drpSube.SelectedIndex = 1;
      }

      TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
      TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");

      // With exactly one query string value, that value (quotes removed) becomes the user-name
      // filter and both dates are cleared, so the first search has no date limit.
      if (Request.QueryString.AllKeys != null)
      {
        if (Request.QueryString.AllKeys.Length == 1)
        {
          TextBox2.Value = Request.QueryString[0].ToString().Replace("'", "").Trim();
          TextBox3.Value = "";
          TextBox4.Value = "";
        }
      }
      LinkButton1_Click(LinkButton1, null);
    }
  }

  protected void LinkButton1_Click(object sender, EventArgs e)
  {
    btnRapx.Visible = false;
    btnRapy.Visible = false;

    TextBox2.Value = TextBox2.Value.Replace('\'', ' ').Trim();
    TextBox3.Value = TextBox3.Value.Replace('\'', ' ').Trim();
    TextBox4.Value = TextBox4.Value.Replace('\'', ' ').Trim();

    DateTime dt1 = DateTime.Now;
    DateTime dt2 = DateTime.Now;
    try
    {
      // The value is converted only to check that it is numeric; a non-numeric branch stops the
      // search with a message.
      Convert.ToInt32(drpSube.SelectedValue);
    }
    catch
    {
      formstatus.Value = "1";
      lblerrr.Text = "Sayısal değer bekleniyordu !";
      return;
    }

    // A date that fails to parse clears its box, and the range condition needs both boxes
    // non-empty, so one bad date drops the whole date filter rather than falling back to
    // DateTime.Now.
    if (TextBox3.Value != "" && TextBox3.Value != "İşlem Tarihi")
    {
      try
      {
        dt1 = Convert.ToDateTime(TextBox3.Value);
      }
      catch
      {
        TextBox3.Value = "";
      }
    }

    if (TextBox4.Value != "" && TextBox4.Value != "İşlem Tarihi")
    {
      try
      {
        dt2 = Convert.ToDateTime(TextBox4.Value);
      }
      catch
      {
        TextBox4.Value = "";
      }
    }

    string sart = string.Empty;

    // Every condition ends with " and " (five characters), which is cut off below; -1 in the
    // branch list adds no branch condition.
    if (drpSube.SelectedValue != "-1")
      sart = sart + "(sb_ID = " + drpSube.SelectedValue + ") and ";

    if (TextBox3.Value != "" && TextBox4.Value != "")
      sart = sart + "(LoginDt BETWEEN '" + dt1.ToString("yyyy-MM-dd") + "' and '" + dt2.ToString("yyyy-MM-dd") + "') and ";


    // "Kullanıcı Adı" is the placeholder set by Button3x_Click and counts as empty; the login name
    // is resolved to an id, and a failed lookup or -1 ends the search.
    if (TextBox2.Value != "" && TextBox2.Value != "Kullanıcı Adı")
    {
      ExType ex;
      using (var alnovia = new gdba())
      {
        alnovia.NewParam("@LoginName", TextBox2.Value, "");
        ex = alnovia.ExcQuery("getUserID", SQLReturnType.RowCount, 1);
      }

      if (!ex.NoError || ex.ReturnVal == -1)
      {
        formstatus.Value = "1";
        lblerrr.Text = "Kullanıcı bulunamadı!";
        return;
      }

      sart = sart + "(userID = " + ex.ReturnVal.ToString() + ") and ";
    }

    // Example: branch 3 and user 17 give "(sb_ID = 3) and (userID = 17) and ", which is stored as
    // "(sb_ID = 3) and (userID = 17)"; a search with no filter at all is refused.
    if (sart != "")
    {
      SCondom = sart.Substring(0, sart.Length - 5);
      max = -1;
      start = 0;

      FillDgGrid(0);
      objstatus();

      // Twenty rows or fewer fit on one page, so every paging button is disabled; objstatus leaves
      // next and last enabled whenever start is 0.
      if (max <= 20)
      {
        btnfirst.Enabled = false;
        btnprior.Enabled = false;
        btnnext.Enabled = false;
        btnlast.Enabled = false;
        btngo.Enabled = false;

        if (max == 0)
        {
          grdDetay.DataSource = null;
          grdDetay.DataBind();

          status.Text = "&nbsp;";
          formstatus.Value = "2";
          lblerrr.Text = "Kayıt bulunamadı.";

          return;
        }
      }
    }
    else
    {
      formstatus.Value = "1";
      lblerrr.Text = "Geçerli bir sorgu giriniz!";
    }
  }

  /// <summary>
  /// Loads the page starting at row iprm of the SCondom result into grdDetay. The count query runs
  /// only while max is -1, so paging postbacks reuse the stored total. The status line shows iprm+1
  /// to iprm+20, for example 21 - 40 for iprm 20.
  /// </summary>
  private void FillDgGrid(Int32 iprm)
  {
    using (var dba = new gdba())
    {
      if (max == -1)
      {
        dba.NewParam("@SCondom", SCondom, "");
        ExType ex = dba.ExcQuery("rcLoginLog", SQLReturnType.RowCount, 1);

        if (!ex.NoError || ex.ReturnVal == -1)
        {
          formstatus.Value = "1";
          lblerrr.Text = "Sorgu çalıştırılamadı !";
        }

        // A count below 1 empties the grid; a count of 0 sets max to 0, a failure leaves it
        // unchanged (-1 on a new search). The status line is still written below.
        if (!ex.NoError || ex.ReturnVal < 1)
        {
          dba.Dispose();
          grdDetay.DataSource = null;
          grdDetay.DataBind();
          if (ex.NoError && ex.ReturnVal == 0) max = 0;
          return;
        }

        max = ex.ReturnVal;
      }

      if (max > 0)
      {
        btnRapx.Visible = true;
        btnRapy.Visible = true;
      }

      NewSqlParam[] par;
      par = new NewSqlParam[] { 
                new NewSqlParam("@SCondom", SqlDbType.NVarChar, SCondom),
                new NewSqlParam("@srec", SqlDbType.Int, iprm)
            };

      dba.FillObj<GridView>(ref grdDetay, "sLoginLog", "", false, par);
    }

    status.Text = "&nbsp;Kayıt sayısı: <strong>" + max.ToString() + " </strong>" +
        ", Kayıt aralığınız: <strong>" + (iprm + 1).ToString() + "</strong>" +
        " - <strong>" + (iprm + 20).ToString() + "</strong>";
  }

  protected void btnfirst_Click(object sender, ImageClickEventArgs e)
  {
    start = 0;
    FillDgGrid(0);
    objstatus();
  }

  protected void btnprior_Click(object sender, ImageClickEventArgs e)
  {
    // Moves back one page, clamped at row 0.
    if ((start - 20) < 0)
    {
      start = 0;
      FillDgGrid(0);
    }
    else
    {
      FillDgGrid(start - 20);
      start -= 20;
    }

    objstatus();
  }

  protected void btnnext_Click(object sender, ImageClickEventArgs e)
  {
    // Near the end, start is set so that the page ends at max: with max 53 and start 40, 61 > 53,
    // so start becomes 33 and the page shows rows 34-53.
    if ((start + 20 + 1) > max)
    {
      start = max - 20;
      FillDgGrid(start);
    }
    else
    {
      start += 20;
      FillDgGrid(start);
    }

    objstatus();
  }

  protected void btnlast_Click(object sender, ImageClickEventArgs e)
  {
    // The last page starts at the largest multiple of 20 below max: max 53 gives 53 - 13 = 40, and
    // max 60 gives 60 - 20 = 40.
    Int32 kalan = max % 20;
    if (kalan == 0)
    {
      kalan = max - 20;
    }
    else
    {
      kalan = max - kalan;
    }

    start = kalan;
    FillDgGrid(start);

    objstatus();
  }

  /// <summary>
  /// Clears the jump box and sets the button states again: first and prior are off on the first
  /// page, and next and last are off once start + 20 reaches max. The early return for start 0
  /// skips the second check.
  /// </summary>
  private void objstatus()
  {
    txtGo.Text = "";

    btnfirst.Enabled = true;
    btnprior.Enabled = true;
    btnnext.Enabled = true;
    btnlast.Enabled = true;
    btngo.Enabled = true;

    if (start == 0)
    {
      btnfirst.Enabled = false;
      btnprior.Enabled = false;
      return;
    }

    if ((start + 20) >= max)
    {
      btnnext.Enabled = false;
      btnlast.Enabled = false;
    }
  }

  /// <summary>
  /// Page numbers are one-based, so "3" gives row 40. Non-numeric or non-positive input goes to the
  /// first page, and a page at or past max goes to the last page.
  /// </summary>
  protected void btngo_Click(object sender, ImageClickEventArgs e)
  {
    Int32 stayspage = -1;

    try
    {
      stayspage = Convert.ToInt32(txtGo.Text);
    }
    catch
    { }

    if ((stayspage - 1) > -1)
    {
      stayspage = 20 * (stayspage - 1);

      if (stayspage >= max)
      {
        btnlast_Click(btnlast, null);
        return;
      }

      start = stayspage;
      FillDgGrid(stayspage);
      objstatus();
      return;
    }

    txtGo.Text = "";
    btnfirst_Click(btnfirst, null);
  }
  protected void grdDetay_RowCommand(object sender, GridViewCommandEventArgs e)
  {
    // The command argument is taken as a user id; a missing or non-numeric argument leaves 0, and
    // nothing happens.
    if (e.CommandName == "sec")
    {
      Int32 usrID = 0;

      if (e.CommandArgument != null)
      {
        Int32.TryParse(e.CommandArgument.ToString(), out usrID);
      }

      if (usrID != 0)
      {
        // The reset page receives the user id and a hash of the id, the session id and a fixed
        // suffix.
        Response.Redirect("kullanici_parola_sifirla.aspx?@=" + usrID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(usrID.ToString() + uinf.sesID + "p_R1*"));
      }
    }
  }
  protected void btnRapx_Click(object sender, EventArgs e)
  {
    // Reports are refused when nothing matched or when more than 1000 rows would be included.
    if (max == 0)
    {
      formstatus.Value = "2";
      lblerrr.Text = "Belirlediğiniz kriterlere uyan kayıt bulunamadı!";
      return;
    }
    else if (max > 1000)
    {
      formstatus.Value = "2";
      lblerrr.Text = "Kayıt sayısı 1000 üzeri. Arama kriterlerinizi kontrol ediniz !";
      return;
    }

    // btnRapx passes false and any other button wired to this handler passes true; the eight
    // header labels go with SCondom to prepareGridRep, which writes to Response.
    bool repx = (((sender as Button).ID == "btnRapx") ? false : true);

    ppDynamicReport px = new ppDynamicReport();
    px.prepareGridRep("sLoginLogRep", SCondom, new string[8] { "", "IP Adresi", "İşlem Tarihi", "Kullanıcı Adı", "Şube", "Giriş Durumu", "Açıklama", "" }, Response, repx);
  }
  protected void Button3x_Click(object sender, EventArgs e)
  {
    // Resets the dates to today and the user name to its placeholder, then runs the search again
    // with the branch selection unchanged.
    TextBox3.Value = DateTime.Today.ToString("dd.MM.yyyy");
    TextBox4.Value = DateTime.Today.ToString("dd.MM.yyyy");
    TextBox2.Value = "Kullanıcı Adı";
    LinkButton1_Click(null, null);
  }
}
