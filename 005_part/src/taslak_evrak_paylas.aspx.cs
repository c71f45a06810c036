/*
 * Lets the user share a draft document with chosen users. Page_Load checks the signed query string
 * with the same scheme as the other pages and loads the draft's subject, description and state.
 * Only state "0" loads the list of candidate users; states "1" and "2" disable sharing and show a
 * message. btnShare_Click turns the checked grid rows into one iTaslak2User call per user, and at
 * most one user may be given edit permission. btnAllOf_Click replaces the grid rows with a wider
 * user list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using nsTmpTbl;
using nsStcCls;
using fscls;
using nsAlnovia;
using nsUser;

public partial class taslak_evrak_paylas : System.Web.UI.Page
{
    private nsUser.UserInf uinf;
    private int tmpID
    {
        get
        {
            return ViewState["tmpID"] == null ? -1 : Convert.ToInt32(ViewState["tmpID"]);
        }
        set
        {
            ViewState["tmpID"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        if (uinf == null) Response.Redirect("ivldusr.aspx");
        if (!IsPostBack)
        {
            #region URL PARAM
            /*******************************************************************************************/
            string[] qkeys = Request.QueryString.AllKeys;
            if (qkeys == null || qkeys.Length != 2)
                Response.Redirect("timeout.aspx?@=6");

            try
            {
                tmpID = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }

            string ax = "";
            try
            {
                ax = Request.QueryString["@@"].ToString();
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }

            if (ax == "")
                Response.Redirect("timeout.aspx?@=6");

            // The token suffix differs from the one used on the forwarding page, so a token made
            // for another page does not match here.
            string delchk = fscls.ixfx.Str2SHA(tmpID.ToString() +
                      uinf.sesID + "T2s#R");
            if (delchk != ax)
                Response.Redirect("timeout.aspx?@=5");
            /*******************************************************************************************/
            #endregion

            #region EVRAK BİLGİLERİ
            object[] values = new object[3];
            using (gdba db = new gdba())
            {
                db.NewParam("@ekID", tmpID, "");
                // Values arrive in the order gEvrakKonusu, Aciklama, TaslakDrm. Label1 shows the
                // description and Label2 the subject.
                db.GetValues("sTaslakEvrak7", "gEvrakKonusu,Aciklama,TaslakDrm", ref values);
            }
            if (values == null || values.Length != 3)
            {
                Response.Redirect("timeout.aspx?@=8");
                return;
            }
            Label1.Text = HttpUtility.HtmlEncode(values[1].ToString());
            Label2.Text = HttpUtility.HtmlEncode(values[0].ToString());

            // A state other than "0", "1" or "2" leaves the grid empty and both buttons enabled,
            // with no message.
            if (values[2].ToString() == "0")// 0 : Henüz düzenlenmemiş
            {
                #region HAVALE LISTESI
                /*******************************************************************************************/
                using (gdba db = new gdba())
                {
                    db.FillObj<GridView>(ref grdHavaleUsr, "sEvrakOnaycilar", "", false,
                        new NewSqlParam("@urid", SqlDbType.Int, uinf.UserID),
                        new NewSqlParam("imyself", SqlDbType.Bit, false));
                }

                formstatus.Value = "";
                /*******************************************************************************************/
                #endregion
            }
            else if (values[2].ToString() == "1")
            {
                formstatus.Value = "1";
                btnShare.Enabled = false;
                btnAllOf.Enabled = false;
                lblerrr.Text = "Seçtiğiniz taslak evrak kapalı konumda. Paylaşılamaz!";
            }
            else if (values[2].ToString() == "2")
            {
                formstatus.Value = "1";
                btnShare.Enabled = false;
                btnAllOf.Enabled = false;
                lblerrr.Text = "Seçtiğiniz taslak evrak iptal edilmiş. Paylaşılamaz!";
            }
            #endregion 
        }

    }
    #region PAYLAS
    protected void btnShare_Click(object sender, EventArgs e)
    {
        IList<HavaleInf> recp = new List<HavaleInf>();
        int sConut = 0;
        foreach (GridViewRow row in grdHavaleUsr.Rows)
        {
            if ((row.Cells[0].FindControl("shvl") as CheckBox).Checked)
            {
                bool chkSms = (row.Cells[1].FindControl("ssms") as CheckBox).Checked;
                recp.Add(new HavaleInf()
                {
                    rID = Convert.ToInt32((row.Cells[0].FindControl("rid") as HiddenField).Value),
                    rID2 = Convert.ToInt32((row.Cells[0].FindControl("rid2") as HiddenField).Value),
                    valx = "",
                    ssms = chkSms,
                    ugsm = ""
                });
                if (chkSms)
                    sConut++;
            }
        }

        if (sConut > 1)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Düzeltme yetkisi bir kullanıcıya verebilirsiniz.!";
        }
        else if (!(recp.Count > 0))
        {
            formstatus.Value = "1";
            lblerrr.Text = "Paylaşım yapılacak kullanıcı seçimi yapınız!";
        }
        else
        {
            // Shares are inserted one per recipient. The first failure stops the loop and leaves
            // the earlier inserts in place, and the success message shows only when the last call
            // had no error.
            ExType ex = new ExType();
            using (gdba db = new gdba())
            {
                foreach (HavaleInf r in recp)
                {
                    db.ClearParams();
                    db.NewParam("@u_rid", r.rID, "");
                    db.NewParam("@PaylasanUsr", uinf.UserID, "");
                    db.NewParam("@ekID", tmpID, "");
                    db.NewParam("@usrEdt", r.ssms, "");
                    ex = db.ExcQuery("iTaslak2User");
                    if (!ex.NoError)
                    {
                        formstatus.Value = "1";
                        lblerrr.Text = "Paylaşım başarısız!";
                        break;
                    }
                }
            }

            if (ex.NoError)
            {
                formstatus.Value = "2";
                lblerrr.Text = "Taslak evrak paylaşımı tamamlandı.";
            }
        }
    }
    #endregion
    /// <summary>
    /// Leaves for the draft list without saving anything.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("taslak_evrak.aspx");
    }
    /// <summary>
    /// Rebinds grdHavaleUsr with the users for the caller's sb_ID. btnShare_Click then reads
    /// whichever rows are bound at its postback.
    /// </summary>
    protected void btnAllOf_Click(object sender, EventArgs e)
    {
        using (gdba db = new gdba())
        {
            db.FillObj<GridView>(ref grdHavaleUsr, "sUsers9", "",false, new NewSqlParam("@sbid", SqlDbType.Int, uinf.sb_ID));
        }
    }
}
