/*
 * Adds a document to the current user's frequently used documents, or updates or removes it there,
 * with a note and a document group. The first load needs three query values: the document id, a
 * type from 0 to 3, and a hash. That hash is checked against the id, type and session id using a
 * suffix chosen by the type. A lookup then returns any existing favorite record, and its id
 * decides whether only the add button or the save and remove buttons are shown. The document id,
 * type and record id stay in ViewState so the click handlers reuse them; add stores the new record
 * id, and remove resets it to -1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using nsUser;
using nsAlnovia;
using fscls;
using nsTmpTbl;

public partial class skullandigim_evraklar_kayit : System.Web.UI.Page
{
    UserInf uinf;
    
    /// <summary>
    /// Favorite record id: the lookup returns 0 when the document is not in the list, and it
    /// becomes -1 after a removal.
    /// </summary>
    private int mrid
    {
        get { return (ViewState["mrid"] == null) ? (-1) : Convert.ToInt32(ViewState["mrid"]); }
        set { ViewState["mrid"] = value; }
    }

     /// <summary>
     /// Document id taken from the "@" query value.
     /// </summary>
     private int gxid
    {
        get { return (ViewState["gxid"] == null) ? (-1) : Convert.ToInt32(ViewState["gxid"]); }
        set { ViewState["gxid"] = value; }
    }

     /// <summary>
     /// Document type taken from the "@@" query value; only 0 to 3 pass the checks below.
     /// </summary>
     private Int16 eturu
     {
         get { return (ViewState["eturu"] == null) ? ((Int16)(-1)) : Convert.ToInt16(ViewState["eturu"]); }
         set { ViewState["eturu"] = value; }
     }

     protected void Page_Load(object sender, EventArgs e)
     {
         uinf = GetUserInf.GetUsrInf();
         if (uinf == null)
             Response.Redirect("ivldusr.aspx");

         // The page needs both the edit and the insert right on the listing page.
         PagePermission2User pp2u = new PgScrt().getPagePermissions("skullandigim_evraklar.aspx", uinf.UserID, uinf.usrGropPermsId);
         if (!pp2u.idEdt || !pp2u.idIns)
             Response.Redirect("timeout2.aspx?@=4");

         lblerrr.Text = "&nbsp;";
         if (!IsPostBack)
         {
             string hSha = "";
             // Exactly three query keys are required: "@", "@@" and "@@@".
             if (!Request.QueryString.HasKeys() || Request.QueryString.Count != 3)
                 Response.Redirect("timeout2.aspx?@=6");

             try
             {
                 gxid = Convert.ToInt32(Request.QueryString["@"].ToString());
                 eturu = Convert.ToInt16(Request.QueryString["@@"].ToString());
                 hSha = Request.QueryString["@@@"].ToString();
             }
             catch { Response.Redirect("timeout.aspx?@=7"); }

             // Each type has its own hash suffix, so a link made for one type fails if only the
             // type value is changed; any other type value is rejected.
             if (eturu == 0)
             {
                 Int32 _rid = this.gxid;
                 if (ixfx.Str2SHA(_rid.ToString() + eturu.ToString() + uinf.sesID + "fGE?_x*") != hSha)
                     Response.Redirect("timeout.aspx?@=5");
             }
             else if (eturu == 1)
             {
                 Int32 _rid = this.gxid;
                 if (ixfx.Str2SHA(_rid.ToString() + eturu.ToString() + uinf.sesID + "+@fgI,_?x*") != hSha)
                     Response.Redirect("timeout.aspx?@=5");
             }
             else if (eturu == 2)
             {
                 Int32 _rid = this.gxid;
                 if (ixfx.Str2SHA(_rid.ToString() + eturu.ToString() + uinf.sesID + "*@TgI=?x*") != hSha)
                     Response.Redirect("timeout.aspx?@=5");
             }
             else if (eturu == 3)
             {
                 Int32 _rid = this.gxid;
                 if (ixfx.Str2SHA(_rid.ToString() + eturu.ToString() + uinf.sesID + "QS_SALT_PLACEHOLDER_TYPE3") != hSha)
                     Response.Redirect("timeout.aspx?@=5");
             }
             else
             {
                 Response.Redirect("timeout.aspx?@=7");
             }

             ExType ext = new ExType();
             gdba gd = new gdba();
             {
                 try
                 {
                     // The group list is filled first so the stored group can be selected after
                     // the lookup.
                     gd.FillObj(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz", false, new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
                     gd.NewParam("@usrid", uinf.UserID);
                     gd.NewParam("@gxEvrakID", gxid);
                     gd.NewParam("@rc_type", eturu);
                     // The lookup returns one value shaped "recordId;note;groupId"; the first and last
                     // parts are ids and everything between them is the note, which may contain ';'.
                     ext = gd.ExcQuery("cFavoriEvraklarim", SQLReturnType.Table, 140);
                 }
                 finally
                 {
                     if (gd != null)
                         gd.Dispose();
                 }
             }

             if (!ext.NoError || ext.ReturnVal2 == null || ext.ReturnVal2 == DBNull.Value)
                 Response.Redirect("timeout.aspx?@=8");

             // For example, "12;a;b;7" splits into four parts: record 12, note "a;b" (joined from
             // index 1 with a count of length minus 2, here 2), and group "7".
             string[] r = ext.ReturnVal2.ToString().Split(';');
             if (r == null || r.Length < 3)
                 Response.Redirect("timeout.aspx?@=8");

             // A non-numeric record id or a group value that cannot be selected is caught and sent
             // to the error page.
             try
             {
                 mrid = Convert.ToInt32(r[0]);
                 txtaciklama.Text = string.Join(";", r, 1, r.Length - 2);
                 drpEvrakGruplari.SelectedValue = r[r.Length - 1];
             }
             catch { Response.Redirect("timeout.aspx?@=8"); }

             // Record id 0 means the document is not yet a favorite, so only adding is offered and
             // the note starts empty.
             if (mrid == 0)
             {
                 txtaciklama.Text = "";
                 btnKaydet.Visible = false;
                 btnEkle.Visible = true;
                 btnCikart.Visible = false;
             }
             else
             {
                 btnKaydet.Visible = true;
                 btnEkle.Visible = false;
                 btnCikart.Visible = true;
             }
         }
     }

     /// <summary>
     /// Updates the note and group of the existing favorite record; a group must be chosen and
     /// apostrophes are stripped from the note.
     /// </summary>
     protected void btnKaydet_Click(object sender, EventArgs e)
     {
         if (drpEvrakGruplari.SelectedValue == "-1")
         {
             lblerrr.Text = "Grup seçiniz !";
             return;
         }
         txtaciklama.Text = txtaciklama.Text.Replace("'", "").Trim() ;
         ExType ext = new ExType();
         using (gdba gd = new gdba())
         {
             gd.NewParam("@rcid", mrid);
             gd.NewParam("@aciklama", txtaciklama.Text);
             gd.NewParam("@usrid", uinf.UserID);
             gd.NewParam("@grupId", Convert.ToInt32(drpEvrakGruplari.SelectedValue));
             gd.NewParam("@userIP", Request.UserHostAddress);
             ext = gd.ExcQuery("uFavoriEvraklarim", SQLReturnType.Value);
         }
         // A return of -1 means failure, and -2 means the record no longer exists.
         if (!ext.NoError || ext.ReturnVal == -1)
         {
             lblerrr.Text = "İşlem başarısız !";
             return;
         }
         else if (ext.ReturnVal == -2)
         {
             lblerrr.Text = "İşlem başarısız ! Kayıt tanımsız.";
             return;
         }

         lblerrr.Text = "Kayıt işlemi tamamlandı.";
     }
     /// <summary>
     /// Inserts the document as a favorite; a return of -2 means it is already defined, and any
     /// other non-failing value is the new record id.
     /// </summary>
     protected void btnEkle_Click(object sender, EventArgs e)
     {
         if (drpEvrakGruplari.SelectedValue == "-1")
         {
             lblerrr.Text = "Grup seçiniz !";
             return;
         }
         txtaciklama.Text = txtaciklama.Text.Replace("'", "").Trim();

         ExType ext = new ExType();
         using (gdba gd = new gdba())
         {
             gd.NewParam("@rc_type", eturu);
             gd.NewParam("@gxEvrakID", gxid);
             gd.NewParam("@usrid", uinf.UserID);
             gd.NewParam("@aciklama", txtaciklama.Text);
             gd.NewParam("@grupId", Convert.ToInt32(drpEvrakGruplari.SelectedValue));
             gd.NewParam("@userIP", Request.UserHostAddress);
             ext = gd.ExcQuery("iFavoriEvraklarim", SQLReturnType.Value);
         }
         if (!ext.NoError || ext.ReturnVal == -1)
         {
             lblerrr.Text = "İşlem başarısız !";
             return;
         }
         else if (ext.ReturnVal == -2)
         {
             lblerrr.Text = "İşlem başarısız ! Kayıt tanımlı.";
             return;
         }

         // Keeping the new id lets save and remove act on this record without a reload.
         mrid = ext.ReturnVal;
         btnKaydet.Visible = true;
         btnEkle.Visible = false;
         btnCikart.Visible = true;
         lblerrr.Text = "Evrak Sık Kullanılan Evraklarınıza EKLENDİ";

     }
     /// <summary>
     /// Removes the favorite record; a return of 1 means it was removed, and any other non-failing
     /// value means it was not found.
     /// </summary>
     protected void btnCikart_Click(object sender, EventArgs e)
     {
         ExType ext = new ExType();
         using (gdba gd = new gdba())
         {
             gd.NewParam("@rcid", mrid);
             gd.NewParam("@usrid", uinf.UserID);
             gd.NewParam("@userIP", Request.UserHostAddress);
             ext = gd.ExcQuery("dFavoriEvraklarim", SQLReturnType.Value);
         }
         if (!ext.NoError || ext.ReturnVal == -1)
         {
             lblerrr.Text = "İşlem başarısız !";
             return;
         }
         else if (ext.ReturnVal == 1 )
         {
             // Puts the page back in its not-a-favorite state so it can be added again.
             mrid = -1;
             txtaciklama.Text = "";
             btnKaydet.Visible = false;
             btnEkle.Visible = true;
             btnCikart.Visible = false;
             lblerrr.Text = "Evrak Sık Kullanılan Evraklarınızdan Çıkartıldı !";
             return;
         }
         else
         {
             lblerrr.Text = "Kayıt bulunamadı.";
             return;
         }
     }

     /// <summary>
     /// Refills the group list for the current user, so groups changed elsewhere appear without
     /// reloading the page.
     /// </summary>
     protected void btngrpedt_Click(object sender, ImageClickEventArgs e)
     {
         using (gdba gd = new gdba())
         {
             gd.FillObj(ref drpEvrakGruplari, "sTakipEttigimEvrGruplari", "Evrak Grubu Seçiniz", false, new NewSqlParam("@usrid", SqlDbType.Int, uinf.UserID));
         }
     }
}
