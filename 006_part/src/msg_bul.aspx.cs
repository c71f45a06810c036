/*
 * Code-behind for a page that searches the current user's incoming or outgoing messages by message
 * type, date range and a text pattern, and shows the results in a grid. Page_Load loads the user,
 * sets default dates and fills the type list, and can start a search from the query string.
 * btnBul_Click validates the inputs, builds the pattern and binds gw1 from one of two stored
 * procedures. gw1_RowDataBound then reads the direction stored in armKnm during that same request
 * to build each row's detail link.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using nsAlnovia;
using fscls;
using nsUser;

public partial class msg_bul : System.Web.UI.Page
{
    #region "variable declarations"

    UserInf uinf;
    /// <summary>
    /// Not kept between requests: it resets to -1 each time and is set only by btnBul_Click.
    /// </summary>
    short armKnm = -1;  // -1 hiçbiri
    // 0 gelen
    // 1 giden

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so nothing below runs when there is no
        // user.
        if (uinf == null) { Response.Redirect("ivldusr.aspx"); }

        lblerrr.Text = "";

        if (!IsPostBack)
        {
            // Sets the default range from January 1 of this year to today, in dd.MM.yyyy format.
            txtbaslangic.Text = "01.01." + DateTime.Today.Date.Year.ToString();
            txtbitis.Text = DateTime.Today.Date.ToString("dd.MM.yyyy");
            using (gdba db = new gdba())
            {
                db.FillObj<DropDownList>(ref drpMesajTipi, "smsgtypes", "<Mesaj Türü>", false, new NewSqlParam[0]);
            }//db null

            #region "digerinden gelen otomatik sorgu"
            // Searches automatically only when the query string has exactly two keys, "@" for the
            // direction and "@@" for the search text.
            if ((Request.QueryString.HasKeys()) && (Request.QueryString.Count == 2))
            {
                drpAramaKonumu.SelectedValue = Request.QueryString["@"].ToString();
                txtAranan.Text = Request.QueryString["@@"].ToString();
                btnBul_Click(null, null);
            }

            #endregion

            txtAranan.Focus();
        }//p1
    }
    protected void btnYeni_Click(object sender, EventArgs e)
    {
        txtbaslangic.Text = "01.01." + DateTime.Today.Date.Year.ToString();
        txtbitis.Text = DateTime.Today.Date.ToString("dd.MM.yyyy");
        txtAranan.Text = "";

        gw1.DataSource = null;
        gw1.DataBind();
        txtAranan.Focus();
    }
    protected void btnBul_Click(object sender, EventArgs e)
    {
        short msgtype = -1;
        string aranan = "";

        // Single quotes become spaces and "--" is removed before trimming, so the length check
        // sees the cleaned text: for example, "ab--cd" becomes "abcd", which passes with four
        // characters.
        txtAranan.Text = txtAranan.Text.Replace('\'', ' ').Replace("--", "").Trim();

        #region "checks"

        if (short.TryParse(drpAramaKonumu.SelectedValue, out armKnm) == false)
        {
            // On every failed check, formstatus is set to "1" and a message is shown, and the
            // method returns before querying.
            formstatus.Value = "1";
            lblerrr.Text = "Arama konumu geçersiz !";
            return;
        }
        if (short.TryParse(drpMesajTipi.SelectedValue, out msgtype) == false)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Mesaj türü geçersiz !";
            return;
        }
        // Only message type 13 skips the four-character minimum, so an empty pattern can reach the
        // "%" branch only for that type.
        if ((msgtype != 13) && (txtAranan.Text.Length < 4)) { formstatus.Value = "1"; lblerrr.Text = "Aranan değer en az dört karakter olmalı.";txtAranan.Focus(); return; }
        #endregion

        if (txtAranan.Text == "") { aranan = "%"; }
        else
        {
            // For drpSart, 0 means contains, 1 starts with, 2 ends with, and any other value an
            // exact match; for example, "abcd" with 0 gives "%abcd%".
            if (drpSart.SelectedValue == "0") { aranan = "%" + txtAranan.Text + "%"; }
            else if (drpSart.SelectedValue == "1") { aranan = txtAranan.Text + "%"; }
            else if (drpSart.SelectedValue == "2") { aranan = "%" + txtAranan.Text; }
            else { aranan = txtAranan.Text; }
        }

        string trhbsl = "", trhbts = "";
        // checkDate returns the dates through ref arguments, and these are written back to the
        // boxes before being parsed for the parameters.
        nsStcCls.StcCls.checkDate( txtbaslangic.Text, txtbitis.Text, ref trhbsl, ref trhbts, true);
        txtbaslangic.Text = trhbsl;
        txtbitis.Text = trhbts;

        using (gdba db = new gdba())
        {
            NewSqlParam[] pl = 
            { 
                new NewSqlParam("@usrID",SqlDbType.Int,uinf.UserID) , 
                new NewSqlParam("@msgTuru",SqlDbType.SmallInt,msgtype) ,
                new NewSqlParam("@bsl",SqlDbType.DateTime,Convert.ToDateTime(trhbsl)), 
                new NewSqlParam("@bts",SqlDbType.DateTime,Convert.ToDateTime(trhbts)), 
                new NewSqlParam("@aranan",SqlDbType.VarChar,aranan)
            };

            // If armKnm is neither 0 nor 1, gw1 is not rebound.
            if (armKnm == 0)
            {
                //gelen
                db.FillObj<GridView>(ref gw1, "susrmsg_gelen", "", false, pl);
            }
            else if (armKnm == 1)
            {
                //giden
                db.FillObj<GridView>(ref gw1, "susrmsg_giden", "", false, pl);
            }
        }
    }
    protected void gw1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            object mymessageid = DataBinder.Eval(e.Row.DataItem, "msgID");
            HtmlImage mpck = e.Row.Cells[0].FindControl("btndetail") as HtmlImage;
            if ((mymessageid != null) && (mpck != null))
            {
                if (armKnm == 0)
                {
                    // The popup query carries the direction, the message id, and the result of
                    // Str2SHA applied to the id, the session id and a constant that differs for
                    // each direction.
                    mpck.Attributes.Add("onclick", "javascript:ppForm('@=0&@@=" + mymessageid.ToString() + 
                                                            "&@@@=" + ixfx.Str2SHA(mymessageid.ToString() + uinf.sesID + "m5@9_?05") + "')");
                }//p 0
                else { 
                    mpck.Attributes.Add("onclick", "javascript:ppForm('@=1&@@="+mymessageid.ToString()+
                                                            "&@@@="+ixfx.Str2SHA(mymessageid.ToString()+uinf.sesID+"m5*9_=2#")+"')");
                }//p1
            }//P mpck!=null
            else { mpck.Disabled = true; }//P mpck==null
        }//p
    }//end of gw1_RowDataBound
}
