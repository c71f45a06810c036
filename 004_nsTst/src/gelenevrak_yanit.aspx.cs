/*
 * Prepares a reply to the incoming document whose id arrives in the @ query value. On first load
 * it rejects user type 6 and checks the @@ token against Str2SHA of the id, the session id and a
 * fixed suffix. It then shows the document's fields and builds the list of reply targets.
 * btnkaydet_Click passes the id and both list selections on to gidenevrak_yeni.aspx with a new
 * token, built the same way but with a different suffix.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using nsUser;
using nsStcCls;
using nsTmpTbl;

using nsAlnovia;
using fscls;

public partial class gelenevrak_yanit : System.Web.UI.Page
{
    /// <summary>
    /// Holds the document id in ViewState across postbacks. It returns -1 when nothing was stored.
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

    private UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (uinf.UserType == 6)
            Response.Redirect("timeout.aspx?@=4");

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

            string hval = Request.QueryString["@@"].ToString();

            if (hval == "")
                Response.Redirect("timeout.aspx?@=6");

            if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "G2_g=") != hval)
                Response.Redirect("timeout.aspx?@=5");

            object[] ogelenevrak = new object[5];

            using (gdba maest = new gdba())
            {
                maest.NewParam("@geEvrakID", mrid);

                maest.GetValues("sGelenEvrak3", "EvrakKayitNo,EvrakKayitTarihi,gEvrakKonusu,gYer,gEvrakKonusu_Ex", ref ogelenevrak, SQLObjectType.spParam);
            }

            // Anything other than five returned values sends the user to error code 8.
            if (ogelenevrak == null || ogelenevrak.Length != 5)
                Response.Redirect("timeout.aspx?@=8");
            else
            {
                Label4.Text = HttpUtility.HtmlEncode(ogelenevrak[0].ToString());
                Label3.Text = Convert.ToDateTime(ogelenevrak[1]).ToString("dd.MM.yyyy");
                Label1.Text = HttpUtility.HtmlEncode(ogelenevrak[4].ToString()) + "  [ <i>" + HttpUtility.HtmlEncode(ogelenevrak[2].ToString()) + "</i> ]";
                // Every '++' in the sender text becomes a space, both here and in the list item
                // built below.
                Label2.Text = HttpUtility.HtmlEncode(ogelenevrak[3].ToString().Replace("++", " "));
            }

            using (gdba maest = new gdba())
            {

                object[] alst = new object[2];
                maest.NewParam("@sbid", uinf.sb_ID);
                maest.GetValues("getUstSb", "sbid, sbblg", ref alst, SQLObjectType.spParam);

                if (alst != null && alst.Length == 2)
                {
                    // A first value of 0 adds no item. Any other value becomes the item's value
                    // with its sign flipped, so 12 is stored as "-12".
                    int atx = Convert.ToInt32(alst[0]);
                    if (atx != 0)
                    {
                        rbList1.Items.Add(new ListItem(HttpUtility.HtmlEncode(alst[1].ToString()), Convert.ToString(atx * -1)));
                    }
                }

                rbList1.Items.Add(new ListItem("Gönderen Kişi veya Kurum - (" + HttpUtility.HtmlEncode(ogelenevrak[3].ToString().Replace("++", " ")) + ")", mrid.ToString()));

                rbList1.Items.Add(new ListItem("Diğer", "0"));
            }

            // The first item is preselected: the negated unit when one was added, otherwise the
            // sender item.
            rbList1.SelectedIndex = 0;
        }
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {

        // The token suffix differs from the one checked on load, so the hash this page accepts is
        // not the one produced for the next page.
        Response.Redirect("gidenevrak_yeni.aspx?@=" + mrid.ToString() + "&@@=" + rbList1.SelectedValue +
                                                                   "&@@@=" + rbList2.SelectedValue +
                                                                   "&@@@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "6Z-p0"));

    }
}
