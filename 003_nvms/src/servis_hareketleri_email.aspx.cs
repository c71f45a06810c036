/*
 * Lists records for the selected email configuration in a GridView paged 20 rows at a time, after
 * checking the user's entry permission. rcc counts rows through rcSmsEmail2Email for the current
 * list type and cnfId, resets start and binds page one. FillDgGrid binds any offset through
 * sSmsEmail2Email with the same filters and refreshes the service status label. Paging buttons
 * move start, and a reNew row command resets one record and reloads the list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using nsAlnovia;
using nsUser;
using nsTmpTbl;
using nsStcCls;
using EdysServices;

public partial class servis_hareketleri_email : System.Web.UI.Page
{
	private nsUser.UserInf uinf;
	private PagePermission2User pp2u;
	private int max
	{
		get
		{
			if (ViewState["max"] != null)
				return Convert.ToInt32(ViewState["max"]);
			else
				return -1;
		}
		set
		{
			ViewState["max"] = value;
		}
	}
	private int start
	{
		get
		{
			if (ViewState["start"] != null)
				return Convert.ToInt32(ViewState["start"]);
			else
				return 0;
		}
		set
		{
			ViewState["start"] = value;
		}
	}

	private int cnfId
	{
		get
		{
			if (ViewState["cnfId"] == null)
				return -1;
			else
				return Convert.ToInt32(ViewState["cnfId"]);
		}
		set
		{
			ViewState["cnfId"] = value;
		}
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		uinf = GetUserInf.GetUsrInf();
		if (uinf == null)
			Response.Redirect("ivldusr.aspx");

		// bulunan sayfaya gönderilecek yetki listesi...
		pp2u = new PgScrt().getPagePermissions("servis_hareketleri_giden_eml.aspx", uinf.UserID, uinf.usrGropPermsId);

		// Permissions come from the entry for servis_hareketleri_giden_eml.aspx; without idEnter
		// the user is sent to timeout.aspx?@=4.
		if (!pp2u.idEnter)
			Response.Redirect("timeout.aspx?@=4");
		lblerrr.Text = "";

		if (!IsPostBack)
		{
			using (gdba G = new gdba())
			{
				G.FillObj<DropDownList>(ref drpemlcnf, "SmsEmailCnf2List", "", false);
			}

			// The placeholder value -1 keeps the parse below numeric when no configurations exist.
			if (drpemlcnf.Items.Count == 0)
				drpemlcnf.Items.Add(new ListItem("(Tanım Yok)", "-1"));

			try
			{
				cnfId = Convert.ToInt32(drpemlcnf.SelectedValue);
			}
			catch
			{ cnfId = -1; }

			get_Status();

			drpListeTuru.Focus();
		}

		if (max == -1)
			rcc();
	}

	private void rcc()
	{
		max = -1;
		start = 0;

		using (gdba G = new gdba())
		{
			// Type 2 asks for @recdisable false with @emlOk true; any other type sends @emlOk
			// false and @recdisable true unless the type is 0, so type 1 gives true.
			if (drpListeTuru.SelectedValue == "2")
			{
				G.NewParam("@recdisable", false);
				G.NewParam("@emlOk", true);
				G.NewParam("@cnfId", cnfId);
			}
			else
			{
				G.NewParam("@recdisable", ((drpListeTuru.SelectedValue == "0" ? 0 : 1) == 1));
				G.NewParam("@emlOk", false);
				G.NewParam("@cnfId", cnfId);
			}

			ExType X = G.ExcQuery("rcSmsEmail2Email", SQLReturnType.Scalar);

			max = X.ReturnVal;
		}
		FillDgGrid(0);
		objstatus();

		// Runs after objstatus, so a single page of 20 or fewer rows has every paging button off.
		if (max <= 20)
		{
			btnfirst.Enabled = false;
			btnprior.Enabled = false;
			btnnext.Enabled = false;
			btnlast.Enabled = false;
			btngo.Enabled = false;
		}
	}

	private void FillDgGrid(int iprm)
	{
		get_Status();
		NewSqlParam[] np;
		if (drpListeTuru.SelectedValue == "2")
		{
			np = new NewSqlParam[]{					
			                        new NewSqlParam("@recdisable",SqlDbType.Bit ,false),
			                        new NewSqlParam("@emlOk",SqlDbType.Bit ,true),
			                        new NewSqlParam("@cnfId",SqlDbType.Int ,cnfId),
			                        new NewSqlParam("@iprm",SqlDbType.Int ,iprm)
		                        };
		}
		else
		{
			np = new NewSqlParam[]{					
			                        new NewSqlParam("@recdisable",SqlDbType.Bit ,((drpListeTuru.SelectedValue == "0" ? 0 : 1) == 1)),
			                        new NewSqlParam("@emlOk",SqlDbType.Bit ,false),
			                        new NewSqlParam("@cnfId",SqlDbType.Int ,cnfId),
			                        new NewSqlParam("@iprm",SqlDbType.Int ,iprm)
		                        };
		}
		using (gdba G = new gdba())
			G.FillObj<GridView>(ref GridView1, "sSmsEmail2Email", "", false, np);
	}
	protected void btnfirst_Click(object sender, ImageClickEventArgs e)
	{
		start = 0;
		FillDgGrid(0);
		objstatus();
	}
	protected void btnprior_Click(object sender, ImageClickEventArgs e)
	{

		if (start - 20 < 0)
		{
			start = 0;
			FillDgGrid(0);
		}
		else
		{
			FillDgGrid(start - 20);
			start = start - 20;
		}
		objstatus();
	}
	/// <summary>
	/// Past the end it shows the last 20 rows: with max 45, start 40 gives 61 &gt; 45, so start
	/// becomes 25.
	/// </summary>
	protected void btnnext_Click(object sender, ImageClickEventArgs e)
	{
		if (start + 20 + 1 > max)
		{
			start = max - 20;
			FillDgGrid(start);
		}
		else
		{
			FillDgGrid(start + 20);
			start = start + 20;
		}
		objstatus();
	}
	/// <summary>
	/// max 45 leaves remainder 5, so start is 40; max 40 leaves 0, so start is 20.
	/// </summary>
	protected void btnlast_Click(object sender, ImageClickEventArgs e)
	{
		int i = max % 20;
		if (i == 0)
			i = max - 20;
		else
			i = max - i;

		start = i;
		FillDgGrid(start);
		objstatus();
	}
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
		}
		else
			if (start + 20 >= max)
			{
				btnnext.Enabled = false;
				btnlast.Enabled = false;
			}
	}
	/// <summary>
	/// Page 3 in txtGo becomes offset 40; offsets above max go to the last page, and unparsable or
	/// non-positive input goes to the first.
	/// </summary>
	protected void btngo_Click(object sender, ImageClickEventArgs e)
	{
		int xt = -1;
		try
		{
			xt = Convert.ToInt32(txtGo.Text);
		}
		catch
		{ }

		if (xt - 1 > -1)
		{
			xt = 20 * (xt - 1);
			if (xt > max)
			{
				btnlast_Click(btnlast, null);
				return;
			}
			FillDgGrid(xt);
			start = xt;
			objstatus();
		}
		else
		{
			txtGo.Text = "";
			btnfirst_Click(btnfirst, null);
		}
	}
	/// <summary>
	/// Asks the EServices1 email command for its status text; FillDgGrid calls this too, so the
	/// label is refreshed on each redraw.
	/// </summary>
	private void get_Status()
	{
		lblStatus.Text = new EdysServices.EServices1("", "").setCommand(
			EdysServices.ServiceName.SmsAndEMail, EdysServices.CommandName.EmailWs).getStatusText();
	}

	protected void drpListeTuru_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		rcc();
	}
	protected void btnyenile_Click(object sender, EventArgs e)
	{
		rcc();
	}
	/// <summary>
	/// The argument must be two comma-separated numbers, master ID then record ID, and other shapes
	/// are ignored. The scalar from uSmsEmail2Email picks the message: an error or -1 fails, 0
	/// means a scheduled record that cannot be reset, and anything else succeeds and reloads.
	/// </summary>
	protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
	{
		if (e.CommandName == "reNew")
		{
			string rntx = e.CommandArgument.ToString();
			string[] _rnx = rntx.Split(',');
			if (_rnx != null && _rnx.Length == 2)
			{
				using (gdba G = new gdba())
				{
					G.NewParam("@master_id", Convert.ToInt32(_rnx[0]));
					G.NewParam("@recordID", Convert.ToInt32(_rnx[1]));
					ExType X = G.ExcQuery("uSmsEmail2Email", SQLReturnType.Scalar);

					if (!X.NoError || X.ReturnVal == -1)
					{
						formstatus.Value = "1";
						lblerrr.Text = "İşlem gerçekleştirilemedi!";
					}
					else if (X.ReturnVal == 0)
					{
						formstatus.Value = "1";
						lblerrr.Text = "Programlanmış kayıt sıfırlanamaz !";
					}
					else
					{
						formstatus.Value = "2";
						lblerrr.Text = "Seçtiğiniz kayıt sıfırlandı.";
						rcc();
					}
				}
			}
		}
	}

	/// <summary>
	/// A new configuration reparses cnfId, falling back to -1, and recounts the list.
	/// </summary>
	protected void drpemlcnf_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		try
		{
			cnfId = Convert.ToInt32(drpemlcnf.SelectedValue);
		}
		catch
		{ cnfId = -1; }
		rcc();
	}
}
