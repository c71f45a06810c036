/*
 * Creates a task record from a form. Page_Load checks the user and, on first load, fills the
 * priority and status lists. btnkaydet_Click gathers every missing or unparsable field into one
 * message and allows at most one shared user taken from idtxtusers. It then calls "igorevler",
 * adding date parameters only for filled boxes, and locks the form on success. btnkaydetyeni_Click
 * unlocks and clears the form for a new entry.
 */
using nsAlnovia;
using nsUser;
using System;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class gorevyeni : Page, IRequiresSessionState
{
  private UserInf uinf;
  protected Button btnxfocus;
  protected ScriptManager ScriptManager1;
  protected HiddenField idRemove;
  protected HiddenField idRemovekonu;
  protected HiddenField idRemoveusr;
  protected HiddenField idtxtusers;
  protected HiddenField idRecipients;
  protected HiddenField idkonusu;
  protected HiddenField formstatus;
  protected Literal lblerrr;
  protected Button btnkaydet;
  protected Button btnkaydetyeni;
  protected TextBox TextBox1;
  protected TextBox TextBox2;
  protected HtmlInputText txtusers;
  protected TextBox TextBox3;
  protected TextBox TextBox4;
  protected TextBox TextBox5;
  protected TextBox TextBox6;
  protected DropDownList drpOncelik;
  protected DropDownList drpIslemDrm;
  protected HtmlForm form1;

  protected void Page_Load(object sender, EventArgs e)
  {
    this.uinf = GetUserInf.GetUsrInf();
    if (this.uinf == null)
      this.Response.Redirect("ivldusr.aspx");
    this.lblerrr.Text = "";
    if (this.IsPostBack)
      return;
    this.TextBox1.Focus();
    using (gdba gdba = new gdba())
    {
      gdba.FillObj < System.Web.UI.WebControls.DropDownList > (ref this.drpOncelik, "sislemOnceligi", "", false, new NewSqlParam[0]);
      gdba.FillObj < System.Web.UI.WebControls.DropDownList > (ref this.drpIslemDrm, "sislemDurumu", "", false, new NewSqlParam[0]);
    }
  }

  protected void btnkaydet_Click(object sender, EventArgs e)
  {
    // Stays -1 and is sent as @paylasid when no user is shared.
    int num = -1;
    // Only the title and detail have quotes replaced; the date boxes are checked by parsing
    // instead.
    this.TextBox1.Text = this.TextBox1.Text.Replace('\'', ' ').Trim();
    this.TextBox2.Text = this.TextBox2.Text.Replace('\'', ' ').Trim();
    // Each failing field adds one line ending in <br>, so all problems show together in lblerrr.
    string str = "";
    if (this.TextBox1.Text == "")
      str += "Görev başlığı<br>";
    if (this.TextBox2.Text == "")
      str += "Görev detayı<br>";
    // Dates are optional: empty boxes are skipped, and filled ones must parse with
    // Convert.ToDateTime under the current culture.
    if (this.TextBox3.Text != "")
    {
      try
      {
        Convert.ToDateTime(this.TextBox3.Text);
      }
      catch
      {
        str += "Uyarı tarihi<br>";
      }
    }
    if (this.TextBox4.Text != "")
    {
      try
      {
        Convert.ToDateTime(this.TextBox4.Text);
      }
      catch
      {
        str += "Başlama tarihi<br>";
      }
    }
    if (this.TextBox5.Text != "")
    {
      try
      {
        Convert.ToDateTime(this.TextBox5.Text);
      }
      catch
      {
        str += "Bitiş tarihi<br>";
      }
    }
    if (this.TextBox6.Text != "")
    {
      try
      {
        Convert.ToDateTime(this.TextBox6.Text);
      }
      catch
      {
        str += "Tamamlanma tarihi<br>";
      }
    }
    if (str != "")
    {
      this.formstatus.Value = "1";
      this.lblerrr.Text = str;
    }
    else
    {
      // "12;" splits to ["12",""], length 2, one user; "" gives [""], length 1, none; "12;15;"
      // gives length 3 and is rejected.
      string[] strArray = this.idtxtusers.Value.Split(';');
      if (strArray != null && strArray.Length >= 3)
      {
        this.formstatus.Value = "1";
        this.lblerrr.Text = "Görevi bir kullanıcı ile paylaşabilirsiniz !";
      }
      else
      {
        // With one user, the first part must be an integer id, or the save stops with a message.
        if (strArray != null && strArray.Length == 2)
        {
          try
          {
            num = Convert.ToInt32(strArray[0]);
          }
          catch
          {
            this.formstatus.Value = "1";
            this.lblerrr.Text = "Geçerli bir kullanıcı seçiniz.";
            return;
          }
        }
        bool flag;
        using (gdba gdba = new gdba())
        {
          gdba.NewParam("@u_rid", (object) this.uinf.UserID, "");
          gdba.NewParam("@gorevbaslik", (object) this.TextBox1.Text, "");
          gdba.NewParam("@gorevdetay", (object) this.TextBox2.Text, "");
          // Each date parameter is added only when its box is filled, so empty dates send no value
          // for that parameter.
          if (this.TextBox3.Text != string.Empty)
            gdba.NewParam("@uyaritarihi", (object) Convert.ToDateTime(this.TextBox3.Text), "");
          if (this.TextBox4.Text != string.Empty)
            gdba.NewParam("@baslama_trh", (object) Convert.ToDateTime(this.TextBox4.Text), "");
          if (this.TextBox5.Text != string.Empty)
            gdba.NewParam("@bitis_trh", (object) Convert.ToDateTime(this.TextBox5.Text), "");
          if (this.TextBox6.Text != string.Empty)
            gdba.NewParam("@bitirilis_trh", (object) Convert.ToDateTime(this.TextBox6.Text), "");
          // Both list values are converted to int, so they must be numeric.
          gdba.NewParam("@oncelik_id", (object) Convert.ToInt32(this.drpOncelik.SelectedValue), "");
          gdba.NewParam("@durum_id", (object) Convert.ToInt32(this.drpIslemDrm.SelectedValue), "");
          gdba.NewParam("@paylasid", (object) num, "");
          // Only NoError from the result is used as the success flag.
          flag = gdba.ExcQuery("igorevler", SQLReturnType.nsBool, (short) 1).NoError;
        }
        if (!flag)
        {
          this.formstatus.Value = "1";
          this.lblerrr.Text = "Kayıt başarısız!";
        }
        else
        {
          // After a successful save the inputs stay disabled until btnkaydetyeni_Click re-enables
          // them.
          this.TextBox1.Enabled = false;
          this.TextBox2.Enabled = false;
          this.TextBox3.Enabled = false;
          this.TextBox4.Enabled = false;
          this.TextBox5.Enabled = false;
          this.TextBox6.Enabled = false;
          this.drpOncelik.Enabled = false;
          this.drpIslemDrm.Enabled = false;
          this.txtusers.Disabled = true;
        }
      }
    }
  }

  /// <summary>
  /// txtusers, idtxtusers and the two list selections keep their values; only the six text boxes
  /// are emptied.
  /// </summary>
  protected void btnkaydetyeni_Click(object sender, EventArgs e)
  {
    this.TextBox1.Enabled = true;
    this.TextBox2.Enabled = true;
    this.TextBox3.Enabled = true;
    this.TextBox4.Enabled = true;
    this.TextBox5.Enabled = true;
    this.TextBox6.Enabled = true;
    this.txtusers.Disabled = false;
    this.drpOncelik.Enabled = true;
    this.drpIslemDrm.Enabled = true;
    this.TextBox1.Text = "";
    this.TextBox2.Text = "";
    this.TextBox3.Text = "";
    this.TextBox4.Text = "";
    this.TextBox5.Text = "";
    this.TextBox6.Text = "";
    this.TextBox1.Focus();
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
