/*
 * Shows the details of the draft document whose id arrives in the @ query value. It uses the same
 * two-key and @@ token check as the other pages, built from the id, the session id and a fixed
 * suffix. It then fills one grid from sTaslakEvrak3, a second from sxHareket filtered to this
 * record, and two labels with the record's date, time and user text. All work happens on first
 * load; postbacks rely on ViewState.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;

using nsStcCls;
using nsTmpTbl;
using nsUser;
using nsAlnovia;
using fscls;

public partial class taslak_evrak_pdetay : System.Web.UI.Page
{

    /// <summary>
    /// Holds the draft id in ViewState. It returns -1 when nothing was stored.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
                return -1;

            return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        UserInf uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");


        if (!IsPostBack)
        {
            string[] akeys = Request.QueryString.AllKeys;
            if (akeys == null || akeys.Length != 2)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch (Exception)
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            string hval = "";
            try
            {
                hval = Request.QueryString["@@"].ToString();
            }
            catch (Exception)
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            if (hval == "")
                Response.Redirect("timeout.aspx?@=6");

            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "s7?E_") != hval)
                Response.Redirect("timeout.aspx?@=5");


            object[] owr = new object[3];
            using (gdba maest = new gdba())
            {
                maest.FillObj<GridView>(ref grdHareketler, "sTaslakEvrak3", "", false, new NewSqlParam("@ekID", SqlDbType.Int, mrid));

                string condom = "";
                // The filter is built as SQL text and passed as one parameter. For id 57 it reads
                // (TabloHareketleri.DetailID = 57) and (TabloHareketleri.HareketTabloId = 3).
                condom = "(TabloHareketleri.DetailID = " + mrid.ToString() + ") and (TabloHareketleri.HareketTabloId = 3)";
                NewSqlParam[] prms = { new NewSqlParam ("@SCondom", SqlDbType.NVarChar, condom) };

                maest.FillObj<GridView>(ref grdHareketler2, "sxHareket", "", false, prms);
                // Clearing the parameters before adding @ekID keeps earlier ones out of the
                // sTaslakEvrak5 call.
                maest.ClearParams();

                maest.NewParam("@ekID", mrid);
                maest.GetValues("sTaslakEvrak5", "EvrakKayitTarihi,EvrakKayitSaati,usrblg", ref owr, SQLObjectType.spParam);
            }

            if (owr != null && owr.Length == 3)
            {
                // The date is formatted as day.month.year and followed by the time value as
                // stored.
                Label2.Text = Convert.ToDateTime(owr[0]).ToString("dd.MM.yyyy") + "  " + owr[1].ToString();

                Label1.Text = owr[2].ToString();
            }
            else
            {
                // Without exactly three values both labels show ---, and the page still loads.
                Label1.Text = "---";
                Label2.Text = "---";
            }

        }
    }
}
