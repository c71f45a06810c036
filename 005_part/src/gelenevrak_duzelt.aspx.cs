/*
 * Edits the registration details of one incoming document. On the first request Page_Load checks
 * the user, edit rights, the signed id in the query string and record-level access. It refuses
 * records that carry a gYerID value or already have forwarding rows, then fills read-only labels
 * and editable fields from the 18 returned columns. It also points the attachment frame and upload
 * button at pages signed with the record id and session. The id lives in view state, so
 * btnkaydet_Click can validate the edited fields and send them to the update query on postback.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using nsUser;
using nsAlnovia;
using nsData;
using nsTmpTbl;
using nsPageControl;
using fs_TmpTbl;
using fscls;


public partial class gelenevrak_duzelt : System.Web.UI.Page
{
    UserInf uinf;
    PagePermission2User pp2u;


    /// <summary>
    /// Holds column 0 (geEvrakID) of the loaded row and is stored only after every access check
    /// passes. It reads as 0 before that.
    /// </summary>
    private int grpID
    {
        get
        {
            if (ViewState["grpID"] == null)
            {
                return 0;
            }
            return Convert.ToInt32(ViewState["grpID"]);
        }
        set
        {
            ViewState["grpID"] = value;
        }
    }


    /// <summary>
    /// Document id from the query string, kept in view state so the save handler updates the same
    /// record. It reads as 0 when unset.
    /// </summary>
    private int mrid
    {
        get
        {
            if (ViewState["mrid"] == null)
            {
                return 0;
            }
            return Convert.ToInt32(ViewState["mrid"]);
        }
        set
        {
            ViewState["mrid"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
            return;
        }

        // Rights come from the incoming-documents list page, and both enter and edit flags are
        // needed.
        pp2u = new PgScrt().getPagePermissions("gelenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idEdt))
        {
            Response.Redirect("timeout.aspx?@=4"); //sayfaya girmeye izni yok
            return;
        }

        if (!IsPostBack)
        {
            string[] keys = Request.QueryString.AllKeys;
            // Exactly two keys are accepted. A missing or non-numeric "@" makes ToString or
            // Convert throw, and the catch redirects with code 7.
            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                return;
            }

            try
            {
                mrid = Convert.ToInt32(Request.QueryString["@"].ToString());
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=7");
                return;
            }

            string g0;
            try
            {
                g0 = Request.QueryString["@@"].ToString();
                if (g0 == "")
                {
                    Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                    return;
                }
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }

            int TmpInt;

            TmpInt = mrid;
            // The token is the hash of the id, the session id and a suffix used only here. Tokens
            // built for other pages' links therefore do not match.
            if (ixfx.Str2SHA(TmpInt.ToString() + uinf.sesID + "gE?1_") != g0)
            {
                Response.Redirect("timeout.aspx?@=5"); //s1:csrf saldırısı
                return;
            }

            //-------------------------------
            gdba edbs = new gdba();
            object[] x0 = new object[18];
            object[] x1 = new object[1];

            object[] x2 = new object[1];

            edbs.NewParam("@recID", mrid, "");
            edbs.NewParam("@usrID", uinf.UserID, "");
            edbs.NewParam("@aciklama", "gelenevrak_duzelt.aspx", "");
            edbs.NewParam("@userIP", Request.UserHostAddress, "");
            edbs.NewParam("@rc_type", 0, ""); //0:query-down, 1:query-up
            ExType ext0;
            // The record-count result decides access to this record. An error flag or -1 stops
            // with code 32, 0 stops with code 33, and any positive count lets the edit continue.
            ext0 = edbs.ExcQuery("cTopicPerms", SQLReturnType.RecordCount, 1);

            if (!ext0.NoError || ext0.ReturnVal == -1)
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=32");
                return;
            }
            else if (ext0.ReturnVal == 0)
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=33");
                return;
            }

            // Parameters are cleared between calls because the same gdba instance runs several
            // queries in turn.
            edbs.ClearParams();
            edbs.NewParam("@geEvrakID", mrid, "");
            // Column order in this list fixes every x0 index used below. For example, x0[7] is
            // EvrakKayitNo, x0[10] is ekleyenKullaniciID and x0[11] is eiptal.
            edbs.GetValues("sGelenEvrak9", "geEvrakID,sube_ID,gEvrakNo,gEvrakTarihi,gEvrakSaati,gYer,gYerID,EvrakKayitNo,EvrakKayitTarihi,EvrakKayitSaati,ekleyenKullaniciID,eiptal,gSekli,gEvrakKonusu,gEvrakIlgi,evrakturu,ekler,aciklama", ref x0, SQLObjectType.NewObject);
            if (x0 == null || x0.Length != 18)
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=8");
                return;
            }

            // Only records whose gYerID is null go on; any stored value redirects with code 22.
            if (x0[6] != DBNull.Value) //gYerID
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=22");
                return;
            }
            edbs.ClearParams();
            edbs.NewParam("@geEvrakID", mrid, ""); //cgeHavale3
            // A count above zero means forwarding rows already exist, and editing is blocked with
            // code 38; a count of 0 lets the page load.
            ext0 = edbs.ExcQuery("cgeHavale3", SQLReturnType.RecordCount, 1);
            if (!ext0.NoError || ext0.ReturnVal == -1) //Hata varsa
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=32"); //hata varsa, kayıt yetkisi olmadığı kabul edilip geri dönülüyor
                return;
            }
            else if (ext0.ReturnVal > 0) //havale yapılmış...
            {
                edbs.Dispose();
                Response.Redirect("timeout.aspx?@=38");
                return;
            }
            //
            grpID = Convert.ToInt32(x0[0]);

            edbs.ClearParams();
            // x0[1] (sube_ID) feeds the lookup shown in Label5, and x0[10] feeds the user lookup
            // shown in Label16. Each result is displayed only when its array has exactly one
            // element.
            edbs.NewParam("@uID", Convert.ToInt32(x0[1]), "");
            edbs.GetValues("getItemVal2", "", ref x1, SQLObjectType.NewProcedure);

            edbs.ClearParams();
            edbs.NewParam("@urid", Convert.ToInt32(x0[10]), "");
            edbs.GetValues("getUserNameTitle", "", ref x2, SQLObjectType.NewProcedure);

            edbs.Dispose();

            //--------------------            
            Label1.Text = x0[7].ToString(); //EvrakKayıtNo
            // Null dates and times show "---" instead of being passed to Convert.
            if (x0[8] != DBNull.Value)
                Label2.Text = Convert.ToDateTime(x0[8]).ToString("dd.MM.yyyy"); //EvrakKayıtrTarihi
            else
                Label2.Text = "---";

            if (x0[9] != DBNull.Value) //EvrakKayitSaati
                Label3.Text = x0[9].ToString();
            else
                Label3.Text = "---";

            // eiptal false means the record is active; true shows it as cancelled.
            if (!(Convert.ToBoolean(x0[11]))) //eiptal, TRUE-iptal, FALSE-aktif
                Label4.Text = "Aktif";
            else
                Label4.Text = "İptal";

            if (x1 != null && x1.Length == 1)
                Label5.Text = x1[0].ToString(); //ekleyen kurum
            else
                Label5.Text = "<Okunamadı!>"; //ekleyen kurum

            if (x2 != null && x2.Length == 1)
                Label16.Text = x2[0].ToString();
            else
                Label16.Text = "---";


            txtevrakno.Text = x0[2].ToString();

            if (x0[3] != DBNull.Value)
                txttarih.Text = Convert.ToDateTime(x0[3]).ToString("dd.MM.yyyy");
            else
                txttarih.Text = "";

            // The stored codes select the matching dropdown entries, and the save handler turns
            // the selected values back into Int16.
            txtgelissekli.SelectedValue = x0[12].ToString();
            txtturu.SelectedValue = x0[15].ToString();
            txtkonusu.Value = x0[13].ToString();
            txtilgi.Text = x0[14].ToString();
            txtRecipients.Value = x0[5].ToString();
            txtekler.Text = x0[16].ToString();
            txtaciklama.Text = x0[17].ToString();

            //------Upload dosyalarımız için yerleşimi hazırlıyoruz--------
            tmpFile.Attributes["src"] = "multifileTmp.aspx?@=" + x0[0].ToString() + "&@@=" + ixfx.Str2SHA(x0[0].ToString()+uinf.sesID+"1_fY-")  + "&@@@=2";
            // The upload popup gets its own token, made from the record id, the session id and a
            // different suffix. The trailing "return false" stops the button from posting back.
            btnekle.OnClientClick = "javascript:OPageWJx('multifileUpload.aspx?@=" + x0[0].ToString() + "&@@=" + ixfx.Str2SHA(x0[0].ToString() + uinf.sesID + "M2_w1") + "&@@@=2'); return false;";
            //------
            txtRecipients.Focus();
        }
    }
    protected void btnkaydet_Click(object sender, EventArgs e)
    {
        // Every field has apostrophes turned into spaces and is trimmed before validation, and the
        // cleaned values are written back into the controls.
        txtRecipients.Value = txtRecipients.Value.Replace('\'', ' ').Trim();
        txtevrakno.Text = txtevrakno.Text.Replace('\'', ' ').Trim();
        txttarih.Text = txttarih.Text.Replace('\'', ' ').Trim();
        txtkonusu.Value = txtkonusu.Value.Replace('\'', ' ').Trim();
        txtilgi.Text = txtilgi.Text.Replace('\'', ' ').Trim();
        txtekler.Text = txtekler.Text.Replace('\'', ' ').Trim();
        txtaciklama.Text = txtaciklama.Text.Replace('\'', ' ').Trim();

        string TmpStrMsg = "";

        DateTime geEvrakTarihi;

        // TryParse uses the server's current culture. An empty box also fails here, so it yields
        // both the invalid-date line and the required-field line.
        if (!DateTime.TryParse(txttarih.Text, out geEvrakTarihi))
        {
            TmpStrMsg += "Evrak tarihi geçersiz<br>";
        }

        if (txtRecipients.Value == string.Empty)
            TmpStrMsg += "*Evrak'ın geldiği yer<br>";

        if (txtevrakno.Text == string.Empty)
            TmpStrMsg += "*Evrak No<br>";

        if (txttarih.Text == string.Empty)
            TmpStrMsg += "*Evrak Tarihi<br>";

        if (txtkonusu.Value == string.Empty)
            TmpStrMsg += "*Evrak Konusu<br>";

        // All messages are gathered first, so the user sees every problem at once; nothing is sent
        // while any remain.
        if (TmpStrMsg != string.Empty)
        {
            formstatus.Value = "1"; //hata
            lblerrr.Text = TmpStrMsg;
            return;
        }
        //
        gdba edbs = new gdba();
        edbs.ClearParams();

        edbs.NewParam("@geEvrakID", mrid, "");
        edbs.NewParam("@gEvrakNo", txtevrakno.Text, "");
        // geEvrakTarihi is read only after every check has passed, so it holds the successfully
        // parsed value.
        edbs.NewParam("@gEvrakTarihi", geEvrakTarihi, "");
        edbs.NewParam("@gYer", txtRecipients.Value, "");
        edbs.NewParam("@gSekli", Convert.ToInt16(txtgelissekli.SelectedValue), "");
        edbs.NewParam("@gEvrakKonusu", txtkonusu.Value, "");
        edbs.NewParam("@gEvrakIlgi", txtilgi.Text, "");
        edbs.NewParam("@evrakturu", Convert.ToInt16(txtturu.SelectedValue), "");
        edbs.NewParam("@ekler", txtekler.Text, "");
        edbs.NewParam("@aciklama", txtaciklama.Text, "");
        edbs.NewParam("@UsrID", uinf.UserID, "");
        edbs.NewParam("@userIP", Request.UserHostAddress, "");

        // An error flag or -1 means the update failed and the page stays open. Any other count is
        // treated as success and leads to the recent-documents page.
        ExType ext = edbs.ExcQuery("uGelenEvrak", SQLReturnType.RecordCount, 1);

        if (!ext.NoError || ext.ReturnVal == -1) //Hata varsa
        {
            edbs.Dispose();
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Gelen Evrak Kaydı Yapılamadı! (e:ug)"; //sorgu başarısız..
            return;
        }
        edbs.Dispose();

        //-----------------------
        Response.Redirect("gelenevrak_son2.aspx");
    }

}
