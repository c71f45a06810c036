/*
 * Shows the number, date, subject and attachments of one document record, and builds a link for
 * copying it into a new incoming or outgoing document. On first load, Page_Load reads the record
 * id and type from a three-key query string and checks the third key against a digest of the id,
 * the session id and a constant chosen by type. It then fills the labels, an attachment checklist
 * and a body-text drop-down from stored procedures. The id and type stay in ViewState so the copy
 * handler, which runs on postback, can encode the user's choices and put the target URL into hf1.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

    public partial class gxEvrak2GxEvrak : System.Web.UI.Page
    {
        nsUser.UserInf uinf;
        /// <summary>
        /// Reads as -1 until the first load sets it from the query string, and survives postbacks
        /// through ViewState.
        /// </summary>
        private int mrid { get { return (ViewState["mrid"] == null) ? -1 : Convert.ToInt32(ViewState["mrid"]); } set { ViewState["mrid"] = value; } }
        private Int16 etp { get { return (ViewState["etp"] == null) ? (short)-1 : Convert.ToInt16(ViewState["etp"]); } set { ViewState["etp"] = value; } }
        /// <summary>
        /// Runs on every request, so uinf is set again before btnCopy1_Click runs, and that handler
        /// needs its session id.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            if (uinf == null)            
                Response.Redirect("ivldusr.aspx");
            if (uinf.UserType == 6)
                Response.Redirect("timeout2.aspx?@=4");
            if (!IsPostBack)
            {                
                {
                    string qs_spx = "";
                    // The query string must have exactly three keys; any other count ends the
                    // request with a redirect.
                    if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
                        Response.Redirect("timeout.aspx?@=6");
                    // A missing key makes ToString throw, and a non-numeric id or type makes
                    // Convert throw; both reach the catch redirect.
                    try
                    {
                        mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
                        etp = Convert.ToInt16(Request.QueryString["@@"].ToString());
                        qs_spx = Request.QueryString["@@@"].ToString();
                    }
                    catch
                    {
                        Response.Redirect("timeout.aspx?@=7");
                    }
                    if (etp == 0)
                    {
                        // The third key must equal the digest of the id, the session id and the
                        // constant for this type, so the link works only for the session that made
                        // it and the id it names.
                        if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "@W?*1_") != qs_spx) { Response.Redirect("timeout.aspx?@=5"); }
                        Label4.Text = "Gelen Evrak Bilgileri";
                    }
                    else if (etp == 3)//Giden Evrak
                    {
                        if (fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "OUTGOING_LINK_SALT") != qs_spx) { Response.Redirect("timeout.aspx?@=5"); }
                        Label4.Text = "Giden Evrak Bilgileri";
                    }
                    else
                        Response.Redirect("timeout.aspx?@=7");

                    DataTable dt = new DataTable();
                    var fxx = new nsAlnovia.gdba();
                    var lavs = new object[3];
                    fxx.ClearParams();
                    fxx.NewParam("@gxId", mrid);
                    fxx.NewParam("@rc_type", etp);
                    // Reads the record's number, date and subject into lavs, in that order.
                    fxx.GetValues("sgxEvrakBilgi3", "evrakno,evraktarihi,gEvrakKonusu_Ex", ref lavs, nsAlnovia.SQLObjectType.SQL_TABLE);
                    // Anything other than exactly three values ends the request with a redirect.
                    if (lavs == null || lavs.Length != 3) { fxx.Dispose(); Response.Redirect("timeout.aspx?@=8"); return; }
                    Label1.Text = lavs[0].ToString();
                    Label2.Text = Convert.ToDateTime(lavs[1]).ToString("dd.MM.yyyy");
                    Label3.Text = lavs[2].ToString();

                    fxx.ClearParams();
                    // This one parameter array is passed to both fill calls below.
                    var xpars = new nsAlnovia.NewSqlParam[] { 
                        new nsAlnovia.NewSqlParam ("@gxId",SqlDbType.Int,mrid), 
                        new nsAlnovia.NewSqlParam("@rc_type",  SqlDbType.TinyInt,etp)
                    };

                    fxx.FillObj(ref dt, "sgxDosyaEkleri3", "", false, xpars);
                    fxx.FillObj(ref DropDownList1, "sgxDosyaEkleri3x", "Gövde Yazısı Seçiniz", false, xpars);

                    foreach (DataRow drx in dt.Rows)
                    {
                        // Column 1 is the shown text and column 0 the value, which btnCopy1_Click
                        // later collects from the selected items.
                        CheckBoxList1.Items.Add(new ListItem(drx[1].ToString(), drx[0].ToString()));
                    }
                    fxx.Dispose();                    
                }                
            }
        }

        /// <summary>
        /// Handles both copy buttons, and the sender's ID picks the target page.
        /// </summary>
        protected void btnCopy1_Click(object sender, EventArgs e)
        {
            string nq = ""; 
            string eklr1 = "";

            // Packs the choices as type|body value|flag|ids;|. For example, type 3, body 12, box
            // checked and attachments 5 and 7 give 3|12|1|5;7;| before Base64 encoding.
            nq += etp.ToString() + "|";
            nq += DropDownList1.SelectedValue + "|";
            if (CheckBox1.Checked)
                nq += "1|";
            else
                nq += "0|";

            foreach (ListItem lt in CheckBoxList1.Items)
            {
                if (lt.Selected)
                {
                    eklr1 += lt.Value + ";";
                }
            }

            nq += eklr1 + "|";
            nq = fscls.ixfx.StrToBase64String(nq);

            if ((sender as Button).ID == "btnCopy1")
            {
                // The digest covers the id, the session id and the encoded choices, which ties the
                // link to all three.
                string anaq = string.Format("gidenevrak_yeni.aspx?pt=1&@={0}&@@={1}&@@@={2}", mrid,nq, fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + nq + "6Z-p0"));
                hf1.Value = anaq;
            }
            else
            {
                string anaq = string.Format("gelenevrak_yeni.aspx?pt=1&@={0}&@@={1}&@@@={2}", mrid, nq, fscls.ixfx.Str2SHA(mrid.ToString() + uinf.sesID + nq + "6Z-p0"));
                hf1.Value = anaq;
            }
        }
    }
