/*
 * Lets the signed-in user create, update or finish their follow-up record for one incoming
 * document, and share it with other users. The first load checks the query string: it must have
 * exactly two keys, and the check key must match the hash of the document id and the session id.
 * It then fills the group, priority and user lists and reads any existing record for this user and
 * document. Two ViewState values carry state across postbacks: geEvrakId, the validated document
 * id, and mrid, the record id. The save handler sets mrid from the stored procedure's return
 * value, and the finish handler resets it to -1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nsUser;
using nsAlnovia;
using fscls;
using nsTmpTbl;

public partial class evrak_takip_yapilan : System.Web.UI.Page
{
    UserInf uinf;
    /// <summary>
    /// Stored in ViewState so the button handlers reuse the id that was checked on the first load;
    /// reads -1 before it is set.
    /// </summary>
    private int geEvrakId
    {
        get { return ViewState["geEvrakId"] == null ? -1 : Convert.ToInt32(ViewState["geEvrakId"]); }
        set { ViewState["geEvrakId"] = value; }
    }
    private int mrid
    {
        get
        {
            return ViewState["mrid"] == null ? -1 : Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        // The one-argument Response.Redirect ends the response, so a missing user never reaches
        // the code below.
        if (uinf == null)
            Response.Redirect("ivldusr.aspx");

        if (IsPostBack == false)
        {
            drpOncelik.SelectedIndex = 0;

            string[] prmky = Request.QueryString.AllKeys;
            string skey = "";
            // Any other key count, such as an extra parameter, sends the user away before anything
            // is parsed.
            if (prmky == null || prmky.Length != 2)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                // Non-numeric text makes Convert.ToInt32 throw, and the catch redirects. A missing
                // key converts to 0 instead.
                geEvrakId = Convert.ToInt32(Request.QueryString["@"]);
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            try
            {
                skey = Request.QueryString["@@"];
                if (skey == "")
                    Response.Redirect("timeout.aspx?@=6");
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            // The key must equal Str2SHA of the id text, the session id and a fixed text. For id
            // 42 the input starts with "42", so a link built for another document or session fails
            // here.
            if (ixfx.Str2SHA(geEvrakId.ToString() + uinf.sesID + "p1C=") != skey)
                Response.Redirect("timeout.aspx?@=5");

            gdba gda = new gdba();
            try
            {
                // Sized to the five columns named in GetValues; the length check below relies on
                // that count.
                object[] rsltv = new object[5];
                gda.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz", false,
                    new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
                gda.FillObj<ListBox>(ref drpOncelik, "sislemOnceligi", "", false);
                DataTable dtblusr = new DataTable();
                NewSqlParam[] prmtrs2 = { new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                                          new NewSqlParam("@sb_ID", SqlDbType.Int, uinf.sb_ID)
                                        };
                gda.FillObj<DataTable>(ref dtblusr, "sUsers5", "", false, prmtrs2);
                if (dtblusr != null && dtblusr.Rows.Count > 0)
                {
                    // Column 0 of each row becomes the item value (a user id) and column 1 the
                    // shown text.
                    foreach (DataRow drow in dtblusr.Rows)
                        drpUsr1.Items.Add(new ListItem(drow[1].ToString(), drow[0].ToString()));
                    dtblusr.Dispose();
                }
                else
                {
                    // The placeholder value "-1" and the disabled list make btnkaydet skip the
                    // user loop and leave out @toUsers.
                    drpUsr1.Items.Add(new ListItem("Paylaşım için kullanıcı bulunamadı", "-1"));
                    drpUsr1.Enabled = false;
                }

                gda.NewParam("@u_rid", uinf.UserID);
                gda.NewParam("@geEvrakID", geEvrakId);
                gda.GetValues("sTakipEttigimEvr3", "rid, oncelik, uyaritarihi, Aciklama, grupid", ref rsltv);
                drpOncelik.SelectedIndex = 0;
                if (rsltv != null && rsltv.Length == 5)
                {
                    mrid = Convert.ToInt32(rsltv[0]);
                    // A returned rid of -1 means there is no record yet, so the finish and share
                    // buttons stay hidden.
                    if (mrid != -1)
                    {
                        txtTakipAciklama.Text = rsltv[3].ToString();
                        if (rsltv[2] != DBNull.Value)
                            txtUyariTarihi.Text = (Convert.ToDateTime(rsltv[2])).ToString("dd.MM.yyyy");
                        drpOncelik.SelectedValue = rsltv[1].ToString();
                        drpEvrakGruplari.SelectedValue = rsltv[4].ToString();
                        btnbitti.Visible = true;
                        btnPaylasimDetay.Visible = true;
                        // This must run after mrid is assigned, because the dialog link is built
                        // from it.
                        prepareShareDetail();
                    }
                    else
                    {
                        btnbitti.Visible = false;
                        btnPaylasimDetay.Visible = false;
                    }
                }
                else
                {
                    btnbitti.Visible = false;
                    btnPaylasimDetay.Visible = false;
                }
            }
            finally
            {
                if (gda != null)
                    gda.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds the client-side click for the share button. It opens a dialog on the detail page,
    /// passing mrid and a check key hashed from mrid, the session id and a different fixed text.
    /// The key depends on mrid, so it is rebuilt after every save.
    /// </summary>
    private void prepareShareDetail()
    {
        string ocmd = "javascript:privateDialog('Paylaşım Detayları',400,300,'" +
                      "evrak_takip_paylasim_detay.aspx?@=" + mrid + "&@@=" + ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "t2+UsR=@?") + "',''); return false;";
        btnPaylasimDetay.OnClientClick = ocmd;
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Single quotes become spaces and the text is trimmed before it is sent. The cleaned text
        // is also shown back in the box.
        txtTakipAciklama.Text = txtTakipAciklama.Text.Replace('\'', ' ').Trim();
        string Users = "";
        bool oTarih = false;
        DateTime uTarih = DateTime.Now;
        // An empty box or unparsable text leaves oTarih false, so @uyaritarihi is not sent. The
        // DateTime.Now start value is never used.
        if (txtUyariTarihi.Text != string.Empty)
            oTarih = DateTime.TryParse(txtUyariTarihi.Text, out uTarih);

        if (drpUsr1.Enabled == true)
        {
            // Builds a comma-terminated id list. Selecting users 3 and 7 gives "3,7,".
            for (int gk = 0; gk < drpUsr1.Items.Count; gk++)
            {
                if (drpUsr1.Items[gk].Selected == true && drpUsr1.Items[gk].Value != "-1")
                    Users = Users + Convert.ToInt32(drpUsr1.Items[gk].Value) + ",";
            }
        }
        gdba gda = new gdba();
        gda.NewParam("@rid", mrid);
        gda.NewParam("@u_rid", uinf.UserID);
        gda.NewParam("@geEvrakID", geEvrakId);
        gda.NewParam("@oncelik", Convert.ToInt32(drpOncelik.SelectedValue));
        if (oTarih == true)
            gda.NewParam("@uyaritarihi", uTarih);
        gda.NewParam("@Aciklama", txtTakipAciklama.Text);
        gda.NewParam("@grupid", Convert.ToInt32(drpEvrakGruplari.SelectedValue));

        // SelectedValue is the first selected item. With nothing selected it is empty, so an empty
        // Users string is still sent.
        if (drpUsr1.SelectedValue != "-1")
            gda.NewParam("@toUsers", Users);
        ExType rslt = gda.ExcQuery("iTakipEttigimEvr", SQLReturnType.Integer);
        // A failed call or -1 is a general failure, and -2 to -5 map to specific messages. Any
        // other value is taken as the record id.
        if (rslt.NoError == false || rslt.ReturnVal == -1)
        {
            gda.Dispose();
            lblerr.Text = "Kayıt başarısız!";
        }
        else if (rslt.ReturnVal == -2)
        {
            gda.Dispose();
            lblerr.Text = "Aktif evrak, takip ettiğiniz evraklar arasındadır.";
        }
        else if (rslt.ReturnVal == -3)
        {
            gda.Dispose();
            lblerr.Text = "Evrak bilgilerine ulaşılamadı !";
        }
        else if (rslt.ReturnVal == -4)
        {
            gda.Dispose();
            lblerr.Text = "Kayıt bulunamadı !";
        }
        else if (rslt.ReturnVal == -5)
        {
            gda.Dispose();
            lblerr.Text = "Grup belirtilmemiş !";
        }
        else
        {
            // Later saves and the finish button now target the returned record.
            mrid = rslt.ReturnVal;
            lblerr.Text = "İşlem kayıt edildi.";
            gda.Dispose();
            btnPaylasimDetay.Visible = true;
            prepareShareDetail();
        }
    }
    protected void btnbitti_Click(object sender, EventArgs e)
    {
        // Finishing needs an existing record; with mrid -1 nothing happens.
        if (mrid != -1)
        {
            bool rslt = false;
            using (gdba gda = new gdba())
            {
                gda.NewParam("@rid", mrid);
                rslt = gda.ExcQuery("uTakipEttigimEvr", SQLReturnType.boolean).NoError;
            }
            // On failure the page state is kept as it was, so the user can press the button again.
            if (rslt == false)
                return;
            mrid = -1;
            txtTakipAciklama.Text = "";
            txtUyariTarihi.Text = "";
            btnbitti.Visible = false;
        }
    }
    /// <summary>
    /// Reloads the group list from the same procedure and with the same placeholder as the first
    /// load.
    /// </summary>
    protected void btngrpedt_Click(object sender, ImageClickEventArgs e)
    {
        using (gdba gda = new gdba())
        {
            gda.FillObj<DropDownList>(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz", false,
                     new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
        }
    }
}
