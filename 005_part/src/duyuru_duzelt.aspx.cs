/*
 * Loads one announcement for editing and saves the changes back. Page_Load checks the user and
 * edit rights. On the first request it verifies the id and signed token in the query string, reads
 * the record's date, title and stored file name, and fills the related grid. It then loads the
 * announcement body from a file under the configured folder. The record id is kept in view state,
 * so btnkaydet_Click can write the edited body to a file named from that id on a later postback,
 * then update the record with the title and that file name.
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
using nsStcCls;
using nsTmpTbl;

public partial class duyuru_duzelt : System.Web.UI.Page
{
    UserInf uinf;
    gdba edbs;
    PagePermission2User pp2u;


    /// <summary>
    /// Record id carried across postbacks in view state. It reads as -1 until Page_Load stores the
    /// query-string value, so the save handler depends on a first load that got this far.
    /// </summary>
    private int fe1
    {
        get
        {
            if (ViewState["fe1"] == null)
            {
                return -1;
            }
            return Convert.ToInt32(ViewState["fe1"]);
        }
        set
        {
            ViewState["fe1"] = value;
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

        // Rights are looked up for the announcements list page, and this edit page needs both its
        // enter and edit flags.
        pp2u = new PgScrt().getPagePermissions("duyurular.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idEdt))
        {
            Response.Redirect("timeout.aspx?@=4"); //sayfaya girmeye izni yok
            return;
        }

        lblerrr.Text = "";
        if (!IsPostBack)
        {
            string[] keys = Request.QueryString.AllKeys;
            // Exactly two keys are accepted. If "@" is then absent, calling ToString on null
            // throws; if it is not an integer, Convert throws. In both cases the catch redirects
            // with code 7.
            if (keys == null || keys.Length != 2)
            {
                Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                return;
            }

            try
            {
                fe1 = Convert.ToInt32(Request.QueryString["@"].ToString());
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
            }
            catch
            {
                Response.Redirect("timeout.aspx?@=6");
                return;
            }
            if (g0 == "")
            {
                Response.Redirect("timeout.aspx?@=6"); //hatalı parametre işareti
                return;
            }

            // The token must equal the hash of the id, the session id and a fixed suffix, so a
            // link built for another record or another session does not match.
            if (ixfx.Str2SHA(fe1.ToString() + uinf.sesID + "_t*x") != g0)
            {
                Response.Redirect("timeout.aspx?@=5"); //s1:csrf saldırısı
                return;
            }

            if (edbs == null)
                edbs = new gdba();
            //-------------------
            edbs.NewParam("rid", fe1, "="); //query up

            object[] o = new object[4];
            // The column order fixes the indexes read below: o[0] is the date, o[1] the title and
            // o[2] the stored file name.
            edbs.GetValues("sduyurular3", "kayittarihi,baslik,dosyaAdiMD5,iptal", ref o, SQLObjectType.NewObject);

            //-------- liste çek ----------
            edbs.FillObj<GridView>(ref GridView1, "sduyurular2x", "", false, new NewSqlParam[] { new NewSqlParam("@masterID", SqlDbType.Int, fe1) });
            //-------fin --------- liste çek ------
            edbs.Dispose();

            // The gdba instance is already disposed here, so this check only inspects the array it
            // filled.
            if (o == null || o.Length != 4)
            {
                Response.Redirect("timeout.aspx?@=8");
                return;
            }

            TextBox1.Text = o[1].ToString();
            Label1.Text = o[0].ToString();
            

            string w2strPath = string.Empty;
            // The stored name is concatenated straight onto the configured folder value, so that
            // value has to end with a path separator.
            w2strPath = StcCls.getWebConfigValue("NtfDir") + o[2].ToString();

            
            // When the file is missing, the page still shows the date and title. Saving and the
            // title box are disabled, and formstatus is set to "1" with the error text.
            if (System.IO.File.Exists(w2strPath))
            {
                ((TextBox)htmlEditor1).Text = System.IO.File.ReadAllText(w2strPath, System.Text.Encoding.GetEncoding(28599));
            }
            else
            {
                btnkaydet.Enabled = false; //butonu pasif yap;
                TextBox1.Enabled = false;

                formstatus.Value = "1"; //hata
                lblerrr.Text = "Duyuru dosyası bulunamadı !";
            }
        }
    }

    protected void btnkaydet_Click(object sender, EventArgs e)
    {        
        // Apostrophes become spaces before the emptiness check; for example " A'b " ends up as "A
        // b".
        TextBox1.Text = TextBox1.Text.Trim().Replace('\'', ' ').Trim();
        string strMsg = "";

        if (TextBox1.Text == "")
            strMsg += "-Duyuru başlığı<br>";
        if (((TextBox)htmlEditor1).Text == "")
            strMsg += "-Duyuru detayı<br>";

        //-----
        if (strMsg != "")
        {
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Alanlar boş bırakılamaz :<br>" + strMsg;
            return;
        }

        //
        gdba edbs = new gdba();

        string sFileName;
        string strPath;

        // The name depends only on the record id, so every save of the same record writes to the
        // same file. The same name is also sent as @dosyaAdiMD5.
        sFileName = fe1.ToString() + ixfx.Str2SHA1(fe1.ToString() + "*u0htm;") + ".hx";
        strPath = StcCls.getWebConfigValue("NtfDir") + sFileName;
        try
        {
            // Written with the same code page used for reading in Page_Load, so stored characters
            // come back unchanged. The record update below runs only after this write has
            // succeeded.
            System.IO.File.WriteAllText(strPath, ((TextBox)htmlEditor1).Text, System.Text.Encoding.GetEncoding(28599));
        }
        catch (Exception ex)
        {
            DbaException.WriteExc("duyuru_duzelt", -1, "Duyuru dosyası diske kayıt yapılamadı", ex.Message, ExRecordType.Duyuru);
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Dosya kaydı yapılamadı!";
            return;
        }

        edbs.NewParam("@rid", fe1, "");
        edbs.NewParam("@kayitUsrID", uinf.UserID, "");
        edbs.NewParam("@baslik", TextBox1.Text, "");
        edbs.NewParam("@dosyaAdiMD5", sFileName, "");
        edbs.NewParam("@userIP", Request.UserHostAddress, "");

        // Any error flag from the update shows a message and keeps the user on the page; success
        // leaves for the main menu.
        if (!(edbs.ExcQuery("uduyurular", SQLReturnType.NonQuery, 1).NoError))
        {
            formstatus.Value = "1"; //hata
            lblerrr.Text = "Duyuru kaydı başarısız!";
            return;
        }
        //------------Kendi sayfamıza yönlendiriyoruz.----

        Response.Redirect("mmenu.aspx");
    }
    
}
