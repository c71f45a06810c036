/*
 * Shows and edits one task record. The first load checks the login and a query-string token tied
 * to the session, then reads the task's eleven fields through gdba. It looks up display names for
 * the owner and the shared user, fills the priority and status lists and the notes grid, and
 * copies the fields into the form. The task id and owner id live in ViewState, so the update,
 * delete and add-note handlers can use them on postbacks. Only the owner gets editable title,
 * detail, warning, start and end dates, priority and delete; status, completion date and notes
 * stay open to every viewer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using nsAlnovia;
using nsUser;
using fscls;

public partial class gorevdetay : System.Web.UI.Page
{
    /// <summary>
    /// Page_Load sets this on every request, and Page_Load runs before the click handlers. That is
    /// how btnsil_Click and btnAciklama_Click read the current user from it.
    /// </summary>
    UserInf uinf;

    /// <summary>
    /// Holds the task id from the @ query value across postbacks. -1 means it was never set, and
    /// the update and delete handlers then return without acting.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] != null) return Convert.ToInt32(ViewState["mrid"]);
            else return -1;
        }
        set { ViewState["mrid"] = value; }
    }

    /// <summary>
    /// Holds the id of the user the task is shared with, taken from the last field. It is -1 when
    /// unset.
    /// </summary>
    private int susrid
    {
        get
        {
            if (ViewState["susrid"] != null) return Convert.ToInt32(ViewState["susrid"]);
            else return -1;
        }
        set { ViewState["susrid"] = value; }
    }

    /// <summary>
    /// Holds the owner's id from the first field, which decides read-only mode and delete rights.
    /// If that field is null it stays -1, so the owner check fails for any user whose id is not -1.
    /// </summary>
    private int iusrid
    {
        get
        {
            if (ViewState["iusrid"] != null) return Convert.ToInt32(ViewState["iusrid"]);
            else return -1;
        }
        set { ViewState["iusrid"] = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // Cleared on each request so that a message from an earlier postback does not carry over.
        lblerrr.Text = "";

        if (!IsPostBack)
        {
            string[] keys;
            string gtgoh;
            keys = Request.QueryString.AllKeys;
            // Exactly two keys are accepted: @ for the task id and @@ for the token. Anything else
            // redirects with code 6.
            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
            }
            try
            {
                gtgoh = Request.QueryString["@@"].ToString();
                if (gtgoh == "")
                {
                    Response.Redirect("timeout.aspx?@=6");
                }
                // The token must equal Str2SHA of the task id, the session id and a fixed suffix,
                // joined in that order. A link opened under another session, or with a changed id,
                // therefore redirects with code 5.
                if (ixfx.Str2SHA(mrid.ToString() + uinf.sesID + "*g?=1") != gtgoh)
                {
                    Response.Redirect("timeout.aspx?@=5");
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
            }
            // flds receives the eleven columns in the order requested below: 0 owner, 1 title, 2
            // detail, 3 record date, 4 warning date, 5 priority, 6 status, 7 start, 8 end, 9
            // completion, 10 shared user. val receives the single name value from each lookup.
            object[] flds = new object[11], val = new object[1];

            using (gdba ag = new gdba())
            {
                ag.NewParam("@gorevID", mrid);
                ag.GetValues("sgorevler2",
                    "u_rid,gorevbaslik,gorevdetay,kayittarihi,uyaritarihi,oncelik_id,durum_id,baslama_trh,bitis_trh,bitirilis_trh,paylas_u_rid",
                    ref flds);
                // The name lookups run only when all eleven values came back. Otherwise Label2 and
                // Label3 are left as they were, and the check after this block redirects.
                if (flds != null && flds.Length == 11)
                {
                    if (flds[0] != System.DBNull.Value)
                    {
                        iusrid = Convert.ToInt32(flds[0]);
                        // The same gdba instance is reused, so clearing here keeps the @gorevID
                        // added for sgorevler2 out of the getUserNameTitle call.
                        ag.ClearParams();
                        ag.NewParam("@urid", Convert.ToInt32(flds[0]));
                        ag.GetValues("getUserNameTitle", "", ref val);
                        if (val != null && val.Length == 1)
                        {
                            Label2.Text = val[0].ToString();
                        }
                        else
                        {
                            Label2.Text = "---";
                        }
                    }
                    else
                    {
                        Label2.Text = "---";
                    }

                    if (flds[10] != System.DBNull.Value)
                    {
                        susrid = Convert.ToInt32(flds[10]);
                        // A stored -1 shows the same unshared text as a null value, so both mean
                        // the task is not shared.
                        if (susrid != -1)
                        {
                            ag.ClearParams();
                            ag.NewParam("@urid", Convert.ToInt32(flds[10]));
                            ag.GetValues("getUserNameTitle", "", ref val);
                            if (val != null && val.Length == 1)
                            {
                                Label3.Text = val[0].ToString();
                            }
                            else
                            {
                                Label3.Text = "---";
                            }
                        }
                        else
                        {
                            Label3.Text = "Paylaştırılmamış";
                        }
                    }
                    else
                    {
                        Label3.Text = "Paylaştırılmamış";
                    }
                }

                // The lists are filled before SelectedValue is set from flds[5] and flds[6]
                // further down, so those stored ids have items to match.
                ag.FillObj(ref drpOncelik, "sislemOnceligi");
                ag.FillObj(ref drpIslemDrm, "sislemDurumu");
                ag.FillObj(ref GridView1, "sgorevler_detay", "", false,
                    new NewSqlParam("@gorev_ID", SqlDbType.Int, mrid));
            }

            // This check runs after the database block, so the lists and grid are already filled.
            // A missing or short result redirects with code 17 before any flds index is read.
            if (flds == null || flds.Length != 11)
            {
                Response.Redirect("timeout.aspx?@=17");
            }

            // Non-owners get read-only title, detail, warning, start and end fields, plus a
            // disabled priority list and delete button. The completion date, the status list and
            // the save button stay usable for them.
            if (iusrid != uinf.UserID)
            {
                btnsil.Enabled = false;
                TextBox1.ReadOnly = true;
                TextBox2.ReadOnly = true;
                TextBox3.ReadOnly = true;
                TextBox4.ReadOnly = true;
                TextBox5.ReadOnly = true;
                drpOncelik.Enabled = false;
            }
            
            TextBox1.Text = flds[1].ToString();
            TextBox2.Text = flds[2].ToString();
            if (flds[3] != System.DBNull.Value)
            {
                // The record date is shown as day, full month name, year, weekday and time, using
                // the current culture. Editable dates use dd.MM.yyyy; a null date leaves its box
                // empty, and the save handler treats an empty box as no value.
                Label1.Text = Convert.ToDateTime(flds[3]).ToString("dd MMMM yyyy dddd HH:mm");
            }
            else
            {
                Label1.Text = "---";
            }
            if (flds[4] != System.DBNull.Value)
            {
                TextBox3.Text = Convert.ToDateTime(flds[4]).ToString("dd.MM.yyyy");
            }
            if (flds[7] != System.DBNull.Value)
            {
                TextBox4.Text = Convert.ToDateTime(flds[7]).ToString("dd.MM.yyyy");
            }
            if (flds[8] != System.DBNull.Value)
            {
                TextBox5.Text = Convert.ToDateTime(flds[8]).ToString("dd.MM.yyyy");
            }
            if (flds[9] != System.DBNull.Value)
            {
                TextBox6.Text = Convert.ToDateTime(flds[9]).ToString("dd.MM.yyyy");
            }
            
            drpOncelik.SelectedValue = flds[5].ToString();
            drpIslemDrm.SelectedValue = flds[6].ToString();
            TextBox1.Focus();
        }
    }
    /// <summary>
    /// Validates the form and sends ugorevler the task id, the cleaned text, any non-empty dates
    /// and both list ids. On success it locks the form. formstatus.Value is set to 1 on any error
    /// and to 2 on success.
    /// </summary>
    protected void btnduzelt_Click(object sender, EventArgs e)
    {
        if (mrid == -1) return;

        // Apostrophes become spaces and the text is trimmed again. For example, it's becomes it s,
        // and a value made only of apostrophes and spaces ends up empty and fails the required
        // check below.
        TextBox1.Text = TextBox1.Text.Trim().Replace('\'', ' ').Trim();
        TextBox2.Text = TextBox2.Text.Trim().Replace('\'', ' ').Trim();
        string err = "";
        if (TextBox1.Text == "")
        {
            err = err + "Görev başlığı<br>";
        }
        if (TextBox2.Text == "")
        {
            err = err + "Görev detayı<br>";
        }
        // Each date box is optional. A non-empty value that Convert.ToDateTime cannot parse under
        // the current culture adds its label to err, so all bad fields are reported together, each
        // followed by a line break tag.
        if (TextBox3.Text != "")
        {
            try
            {
                Convert.ToDateTime(TextBox3.Text);
            }
            catch
            {
                err = err + "Uyarı tarihi<br>";
            }
        }
        if (TextBox4.Text != "")
        {
            try
            {
                Convert.ToDateTime(TextBox4.Text);
            }
            catch
            {
                err = err + "Başlama tarihi<br>";
            }
        }
        if (TextBox5.Text != "")
        {
            try
            {
                Convert.ToDateTime(TextBox5.Text);
            }
            catch
            {
                err = err + "Bitiş tarihi<br>";
            }
        }
        if (TextBox6.Text != "")
        {
            try
            {
                Convert.ToDateTime(TextBox6.Text);
            }
            catch
            {
                err = err + "Tamamlanma tarihi<br>";
            }
        }

        if (err != "")
        {
            formstatus.Value = "1";
            lblerrr.Text = err;
            return;
        }

        ExType isOK;

        using (gdba ag = new gdba())
        {
            ag.NewParam("@gorevID", mrid);
            ag.NewParam("@gorevbaslik", TextBox1.Text);
            ag.NewParam("@gorevdetay", TextBox2.Text);
            // An empty date box adds no parameter, so ugorevler receives only the dates the user
            // filled in.
            if (TextBox3.Text != string.Empty)
            {
                ag.NewParam("@uyaritarihi", Convert.ToDateTime(TextBox3.Text));
            }
            if (TextBox4.Text != string.Empty)
            {
                ag.NewParam("@baslama_trh", Convert.ToDateTime(TextBox4.Text));
            }
            if (TextBox5.Text != string.Empty)
            {
                ag.NewParam("@bitis_trh", Convert.ToDateTime(TextBox5.Text));    
            }
            if (TextBox6.Text != string.Empty)
            {
                ag.NewParam("@bitirilis_trh", Convert.ToDateTime(TextBox6.Text));            
            }
            ag.NewParam("@oncelik_id", Convert.ToInt32(drpOncelik.SelectedValue));
            ag.NewParam("@durum_id", Convert.ToInt32(drpIslemDrm.SelectedValue));
            isOK = ag.ExcQuery("ugorevler");
        }

        // isOK is the ExType result of ExcQuery. When NoError is false, the form stays editable
        // and shows a failure message with formstatus set to 1.
        if (!isOK.NoError)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt başarısız";
            return;
        }

        // After a successful save, every input and the save button are disabled, so a second edit
        // needs a fresh load of the page.
        TextBox1.Enabled = false;
        TextBox2.Enabled = false;
        TextBox3.Enabled = false;
        TextBox4.Enabled = false;
        TextBox5.Enabled = false;
        TextBox6.Enabled = false;

        drpOncelik.Enabled = false;
        drpIslemDrm.Enabled = false;

        btnduzelt.Enabled = false;

        formstatus.Value = "2";
        lblerrr.Text = "Kayıt değiştirildi!";

    }
    protected void btnsil_Click(object sender, EventArgs e)
    {
        // Deletion needs a known task id and an owner id, read from ViewState, that equals the
        // current user. If either check fails, the handler returns without a message.
        if (mrid == -1) return;
        if (iusrid != uinf.UserID) return;
        ExType isOK;

        using (gdba ag = new gdba())
        {
            ag.NewParam("@gorevID", mrid);
            isOK = ag.ExcQuery("dgorevler");
        }

        if (!isOK.NoError)
        {
            formstatus.Value = "1";
            lblerrr.Text = "Kayıt silinemedi!";
            return; 
        }
        // After a successful delete the user goes to gorevler.aspx with @=1. A failure stays on
        // this page with code 1 in formstatus.
        Response.Redirect("gorevler.aspx?@=1");
    }
    /// <summary>
    /// Adds a note as the current user through igorevler_detay. It then clears the box and reloads
    /// GridView1 from sgorevler_detay, using the mrid kept in ViewState.
    /// </summary>
    protected void btnAciklama_Click(object sender, EventArgs e)
    {
        TextBox7.Text = TextBox7.Text.Trim().Replace('\'', ' ').Trim();
        using (gdba ag = new gdba())
        {
            ag.NewParam("@gorev_ID", mrid);
            ag.NewParam("@aciklama", TextBox7.Text);
            ag.NewParam("@u_rid", uinf.UserID);
            ag.ExcQuery("igorevler_detay");
            TextBox7.Text = "";
            ag.FillObj(ref GridView1, "sgorevler_detay", "", false,
                    new NewSqlParam("@gorev_ID", SqlDbType.Int, mrid));
        }
    }
}
