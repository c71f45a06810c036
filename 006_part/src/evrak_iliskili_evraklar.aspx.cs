/*
 * Shows the records linked to one record and lets the user add a new link. Page_Load runs its
 * setup only on the first request. It reads the record id, its kind (0 to 3) and a hash from the
 * query string, loads the record's header into the labels, checks the hash against the session,
 * and binds the grid through fillGrdCnt. The id and kind are kept in ViewState, so the refresh and
 * confirm buttons reuse them on postback. GridView1_RowDataBound adds an info line, a kind icon
 * and a hashed link to each row, and btnTamam_Click validates the form, inserts the link and
 * rebinds the grid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Configuration;
using System.Net.Mail;
using System.Xml.Xsl;
using System.Data;
using System.Data.SqlClient;
using nsUser;

/// <summary>
/// Implements IRequiresSessionState so the page runs with session state available.
/// </summary>
public class evrak_iliskili_evraklar : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
   /// <summary>
   /// Loaded at the start of every request, postbacks included. Its UserID and sesID go into every
   /// query and hash on the page.
   /// </summary>
   private nsUser.UserInf uinf;

   /// <summary>
   /// Set to "1", together with a message in lblerrr, whenever btnTamam_Click rejects input or the
   /// insert fails. No code in this class sets it back.
   /// </summary>
   protected HiddenField formstatus;
   protected Literal lblerrr;
   protected DropDownList DropDownList1;
   protected TextBox TextBox1;
   protected TextBox TextBox2;
   protected TextBox TextBox3;
   protected Button btnTamam;
   protected Button btnIptal;
   protected Button btnKapat;
   protected Button btnOrj;
   protected Button btnRefresh;
   protected Button btnInsert;
   protected Label Label4;
   protected Label Label1;
   protected Label Label2;
   protected Label Label3;
   protected GridView GridView1;
   protected HtmlForm form1;
   
   /// <summary>
   /// The record id survives postbacks in ViewState under "mrid". It reads as -1 until Page_Load
   /// stores the query-string value.
   /// </summary>
   private int gxeID
   {
       get
       {
           if (ViewState["mrid"] == null) return -1;
           else return System.Convert.ToInt32(ViewState["mrid"]);
       }
       set { ViewState["mrid"] = value; }
   }
   
   /// <summary>
   /// The record kind is kept in ViewState under "dtype" and reads as -1 when unset. Page_Load
   /// accepts only 0 to 3.
   /// </summary>
   private short gxType
   {
       get
       {
           if (ViewState["dtype"] == null) return -1;
           else return System.Convert.ToInt16(ViewState["dtype"]);
       }
       set { ViewState["dtype"] = value; }
   }

   protected void Page_Load(object sender, EventArgs e)
   {
       // Response.Redirect(url) ends the response, so nothing after a failed check runs for this
       // request.
       uinf = nsUser.GetUserInf.GetUsrInf();
       if (uinf == null) Response.Redirect("ivldusr.aspx");

        
        // Postbacks skip all of this setup and depend on the ViewState values and the control
        // state saved on the first request.
        if (!IsPostBack)
        {

            string hagx = String.Empty;

            // The query string must hold exactly three keys: "@" for the id, "@@" for the kind and
            // "@@@" for the hash. An empty query string fails HasKeys().
            if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
                Response.Redirect("timeout.aspx?@=6");
            try
            {
                // A missing key throws on ToString() and a non-numeric value throws on Convert.
                // Both cases land in the catch and redirect with code 7.
                gxeID = System.Convert.ToInt32(Request.QueryString["@"].ToString());
                gxType = System.Convert.ToInt16(Request.QueryString["@@"].ToString());
                hagx = Request.QueryString["@@@"].ToString();
            }
            catch {
                Response.Redirect("timeout.aspx?@=7"); 
            }

            if (hagx == "") Response.Redirect("timeout.aspx?@=6");


            using (nsAlnovia.gdba dbsnc = new nsAlnovia.gdba())
            {
                // GetValues fills the three slots in the order of the column list: number, date,
                // subject.
                object[] gxinfo = new object[3]; 
                dbsnc.ClearParams(); dbsnc.NewParam("@gxId", (object)(gxeID), ""); dbsnc.NewParam("@rc_type", (object)(gxType), "");
                dbsnc.GetValues("sgxEvrakBilgi3", "evrakno,evraktarihi,gEvrakKonusu_Ex", ref gxinfo, nsAlnovia.SQLObjectType.PROC);
                

                // Any result other than exactly three values is treated as "record not found" and
                // redirects with code 8.
                if (gxinfo == null || gxinfo.Length != 3)
                {
                    dbsnc.Dispose();
                    Response.Redirect("timeout.aspx?@=8");
                }
                else
                {
                    Label1.Text = gxinfo[0].ToString();
                    // The date column is converted and shown as day.month.year, for example
                    // 05.03.2021.
                    Label2.Text = Convert.ToDateTime(gxinfo[1]).ToString("dd.MM.yyyy");
                    Label3.Text = gxinfo[2].ToString();
                }
            }

            // A kind other than 0 to 3 is rejected before the grid is filled.
            if (gxType == 0 || gxType == 1)
            {
                // The expected hash is Str2SHA over the id, the session id and a fixed suffix, so
                // a link works only within the session it was made for. For id 42 the input is
                // "42" followed by sesID and the suffix. Kinds 0 and 1 share one suffix here.
                if (fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "G?r=7*") != hagx)  Response.Redirect("timeout.aspx?@=5");
                
                if (gxType == 0)
                {
                    Label4.Text = "Gelen Evrak Bilgileri:";
                    Title = "Gelen Evrak Bağıntı Listesi";
                    // The button opens the record's own detail page through the client function
                    // opnorjevr. It passes a new hash built with the suffix that page expects,
                    // which differs by kind.
                    btnOrj.OnClientClick = "javascript:opnorjevr('gelenevrak_detay.aspx?@="
                        + gxeID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "Ge@9_x01") + "')";
                }
                else
                {
                    Label4.Text = "Arşiv Gelen Evrak Bilgileri:";
                    Title = "Arşiv Gelen Evrak Bağıntı Listesi";
                    btnOrj.OnClientClick = "javascript:opnorjevr('gelenevrak_detay_a.aspx?@="
                        + gxeID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "Ge@9_x01_a") + "')";
                }
            }
            else if (gxType == 3 || gxType == 2)
            {
                // Kinds 2 and 3 are checked against their own suffix, so a hash made for kinds 0
                // or 1 does not pass here.
                if (fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "g*E,7?") != hagx)  Response.Redirect("timeout.aspx?@=5");
                
                if (gxType == 3)
                {
                    Label4.Text = "Giden Evrak Bilgileri:";
                    Title = "Giden Evrak Bağıntı Listesi";
                    btnOrj.OnClientClick = "javascript:opnorjevr('gidenevrak_detay.aspx?@="
                        + gxeID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "Gi_9@0x1") + "')";
                }
                else
                {
                    Label4.Text = "Arşiv Giden Evrak Bilgileri:";
                    Title = "Arşiv Giden Evrak Bağıntı Listesi";
                    btnOrj.OnClientClick = "javascript:opnorjevr('gidenevrak_detay_a.aspx?@="
                        + gxeID.ToString() + "&@@=" + fscls.ixfx.Str2SHA(gxeID.ToString() + uinf.sesID + "Gi_9@0x1_a") + "')";
                }
            }
            else Response.Redirect("timeout.aspx?@=5");

            // Runs only after the hash check succeeded, because every failing branch above
            // redirects first.
            fillGrdCnt();
        }
    }


   /// <summary>
   /// Runs once per bound grid row. Only data rows are handled, so header and footer rows are left
   /// as they are.
   /// </summary>
   protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
   {
       if (e.Row.RowType == DataControlRowType.DataRow)
       {
           // The row normally points at its own master record. The popup image in cell 3 is
           // required, and without it the row gets no info text, icon or link.
           HtmlImage popImg = e.Row.Cells[3].FindControl("flGoster") as HtmlImage;
           int rId = System.Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "masterRecordId"));
           short rMType = System.Convert.ToInt16(DataBinder.Eval(e.Row.DataItem, "masterType"));
           short rType = System.Convert.ToInt16(DataBinder.Eval(e.Row.DataItem, "relationType"));
           int rRecordID = System.Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "relatedRecordID"));

           if (popImg != null)
           {
               // For the listed relation types the row points at the related record instead. For
               // example, relationType 13 sets the kind to 1 and the id to relatedRecordID. Any
               // other relation type keeps masterRecordId and masterType.
               if (rType == 6 || rType == 9 || rType == 18 || rType == 21)
               {
                   rMType = 0;
                   rId = rRecordID;
                   
               }
               else if (rType == 10 || rType == 13 || rType == 14 || rType == 17)
               {
                   rMType = 1;
                   rId = rRecordID;
               }
               else if (rType == 11 || rType == 12 || rType == 15 || rType == 16)
               {
                   rMType = 2;
                   rId = rRecordID;
               }
               else if (rType == 7 || rType == 8 || rType == 19 || rType == 20)
               {
                   rMType = 3;
                   rId = rRecordID;
               }
           
               // One getGxInfo query runs per data row. Its ReturnVal2 becomes the text of the
               // lblinfo label in cell 0.
               using (nsAlnovia.gdba db = new nsAlnovia.gdba())
               {
                   db.NewParam("@gxeID", (object)(rId), "");
                   db.NewParam("@gxType", (object)(rMType), "");

                   nsAlnovia.ExType rdr = db.ExcQuery("getGxInfo", nsAlnovia.SQLReturnType.DATA_READER, 255);

                   ((Label)e.Row.Cells[0].FindControl("lblinfo")).Text = rdr.ReturnVal2.ToString();
               }


               // The kind chooses the icon img/N.png and the hash suffix for the popup link. These
               // suffixes are the same ones Page_Load uses for btnOrj, so each link carries the
               // hash the matching detail page expects.
               if (rMType == 0)
               {
                   ((Image)e.Row.Cells[2].FindControl("dtype")).ImageUrl = "img/0.png";
                   popImg.Attributes.Add("onclick",
                       "javascript:opnnwEvr(0,'@=" + rId.ToString() + "&@@="
                       + fscls.ixfx.Str2SHA(rId.ToString() + uinf.sesID + "Ge@9_x01") + "')");
               }
               else if (rMType == 1)
               {
                   ((Image)e.Row.Cells[2].FindControl("dtype")).ImageUrl = "img/1.png";
                   popImg.Attributes.Add("onclick",
                     "javascript:opnnwEvr(1,'@=" + rId.ToString() + "&@@="
                      + fscls.ixfx.Str2SHA(rId.ToString() + uinf.sesID + "Ge@9_x01_a") + "')");
               }
               else if (rMType == 2)
               {
                   ((Image)e.Row.Cells[2].FindControl("dtype")).ImageUrl = "img/2.png";
                   popImg.Attributes.Add("onclick",
                       "javascript:opnnwEvr(2,'@=" + rId.ToString() + "&@@="
                       + fscls.ixfx.Str2SHA(rId.ToString() + uinf.sesID + "Gi_9@0x1_a") + "')");
               }
               else if (rMType == 3)
               {
                   ((Image)e.Row.Cells[2].FindControl("dtype")).ImageUrl = "img/3.png";
                   popImg.Attributes.Add("onclick",
                       "javascript:opnnwEvr(3,'@=" + rId.ToString() + "&@@="
                      + fscls.ixfx.Str2SHA(rId.ToString() + uinf.sesID + "Gi_9@0x1") + "')");
               }
           }


       }

   }

   /// <summary>
   /// Binds GridView1 to sgxEvrakBaginti for the current record, kind and user. It is used on first
   /// load and by the refresh button, and btnTamam_Click repeats the same binding inline.
   /// </summary>
   private void fillGrdCnt()
   {
       using (nsAlnovia.gdba db = new nsAlnovia.gdba())
       {
           nsAlnovia.NewSqlParam[] oSqlParam = new nsAlnovia.NewSqlParam[3]{
                               new nsAlnovia.NewSqlParam("@gxeID",SqlDbType.Int,gxeID),
                             new nsAlnovia.NewSqlParam("@gxType",SqlDbType.SmallInt,gxType),
                             new nsAlnovia.NewSqlParam("@usrId",SqlDbType.Int,uinf.UserID)};

           db.FillObj(ref GridView1, "sgxEvrakBaginti", "", false, oSqlParam);
       }
   }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        fillGrdCnt();
    }
    /// <summary>
    /// Adds a link either by reference number (TextBox3) or by record number plus date (TextBox1
    /// and TextBox2). A non-empty reference takes precedence and the other two boxes are then
    /// ignored.
    /// </summary>
    protected void btnTamam_Click(object sender, EventArgs e)
    {
        int gxRef = -1; 
        // gxRef stays -1 when the reference box is empty, and that value later selects the
        // number-and-date parameters.
        if (TextBox3.Text != "")
        {
            try { gxRef = System.Convert.ToInt32(TextBox3.Text); }
             catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Referans no sayısal değer içermeli !";
                return;
            }
        }
        else
        {
             if (TextBox1.Text == "")
            {
                formstatus.Value = "1";
                lblerrr.Text = "Evrak Kayıt No bir sayısal değer içermeli !";
                return;
            }
            // The record number only has to parse as an integer here. It is still sent to the
            // database as the typed text.
            try { System.Convert.ToInt32(TextBox1.Text); }
             catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Evrak Kayıt No sayısal değer içermeli !";
                return;
            }

            // Convert.ToDateTime parses with the current culture. The same conversion is repeated
            // when the parameter is built.
            try { System.Convert.ToDateTime(TextBox2.Text); }
              catch
            {
                formstatus.Value = "1";
                lblerrr.Text = "Tarih formatı geçersiz. Geçerli format: gg.aa.yyyy";
                return;
            }
        }

        using (nsAlnovia.gdba db = new nsAlnovia.gdba())
        {
            db.NewParam("@masterRecordId", (object)(gxeID), "");
            db.NewParam("@masterType", (object)(gxType), "");
            db.NewParam("@usrId", (object)(uinf.UserID), "");
            // Exactly one of the two lookups is sent: number and date, or the reference.
            if (gxRef == -1)
            {
                db.NewParam("@gEvrakNo", (object)(TextBox1.Text), "");
                db.NewParam("@gEvrakTarihi", (object)(Convert.ToDateTime(TextBox2.Text)), "");
            }
            else
            {
                db.NewParam("@gEvrakRef", (object)(gxRef), "");
            }
            // The link type comes from the drop-down's selected value, which must be numeric and
            // fit in Int16 or the conversion throws.
            db.NewParam("@detailType", (object)(System.Convert.ToInt16(DropDownList1.SelectedValue)), "");
            db.NewParam("@userIP",(object)(Request.UserHostAddress),"");

            nsAlnovia.ExType rdr = db.ExcQuery("igxEvrakBaginti", nsAlnovia.SQLReturnType.READER, 1);

            // The procedure's return value is mapped to messages: -1 or a call error is a general
            // failure, and -2 to -6 are specific refusals. Any other value counts as success and
            // falls through to the rebind.
            if (!rdr.NoError || rdr.ReturnVal == -1)
            {
                formstatus.Value = "1";
                lblerrr.Text = "İşlem başarısız. Hata oluştu";
                return;
            }
            else if (rdr.ReturnVal == -2)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Evrak kaydı bulunamadı";
                return;
            }
            else if (rdr.ReturnVal == -3)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Seçtiğiniz Evrak, daha önce aktif evrak kaydına bağlanmış !";
                return;
            }
            else if (rdr.ReturnVal == -4)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Tip dönüşümü geçersiz !";
                return;
            }
            else if (rdr.ReturnVal == -5)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Ana kayıt bulunamadı !";
                return;
            }
            else if (rdr.ReturnVal == -6)
            {
                formstatus.Value = "1";
                lblerrr.Text = "Detay kayıt bulunamadı !";
                return;
            }
            
            // Rebinds the grid on the same connection with the same parameters as fillGrdCnt, so
            // the new link shows up right away.
            nsAlnovia.NewSqlParam[] oSqlParam = new nsAlnovia.NewSqlParam[3]{
                                new nsAlnovia.NewSqlParam("@gxeID",SqlDbType.Int,gxeID),
                              new nsAlnovia.NewSqlParam("@gxType",SqlDbType.SmallInt,gxType),
                              new nsAlnovia.NewSqlParam("@usrId",SqlDbType.Int,uinf.UserID)};

            db.FillObj(ref GridView1, "sgxEvrakBaginti", "", false, oSqlParam);

        }
    }

    
    /// <summary>
    /// Gives typed access to the request's profile by casting Context.Profile to DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Returns the HttpApplication handling the current request.
    /// </summary>
    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
   
   
}
