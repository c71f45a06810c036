/*
 * An ASP.NET page for listing, adding and deleting title assignments for users. Page_Load looks up
 * the current user, loads this page's permission flags and, on the first request only, fills
 * GridView1 with the query named "sUser2A". The grid's "sil" row command runs "dUser2A", and the
 * insert button runs "iUser2A". Each of these reloads the grid afterwards.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Splitter;
using Yazilar;
using nsUser;
using nsAlnovia;

public partial class ek_unvan_atamalari : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Both fields are set in every Page_Load, which ASP.NET runs before the postback event
    /// handlers, so those handlers can read pp2u.
    /// </summary>
    nsUser.UserInf uinf = null;
    nsTmpTbl.PagePermission2User pp2u = null;

    protected void Page_Load(object sender, EventArgs e)
    {

        uinf = nsUser.GetUserInf.GetUsrInf();
         if (uinf == null)
                {
                    Response.Redirect("ivldusr.aspx");
                }
            // The flags are resolved from the user ID and the group permission id: idEnter gates
            // the page, idIns covers inserts and idDel covers deletes.
            pp2u = new nsUser.PgScrt().getPagePermissions("ek_unvan_atamalari.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");
        

        btnInsert.Visible = pp2u.idIns;
        // Reset on every request so that only messages from the current postback are shown.
        lblerr.Value = "";
        if (!IsPostBack)
        {
            // The grid is bound only on the first load; later postbacks keep the earlier rows
            // unless a handler reloads them.
            btnInsert.Enabled = pp2u.idIns;

              using (nsAlnovia.gdba _gdba = new nsAlnovia.gdba())
    {
    _gdba.FillObj(ref GridView1, "sUser2A");
    }
        
        }
    }
    protected void btnyenile_Click(object sender, EventArgs e)
    {
        using (nsAlnovia.gdba _gdba = new nsAlnovia.gdba())
        {
            _gdba.FillObj(ref GridView1, "sUser2A");
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {

        // The command argument carries the row id that is passed as @refID.
        if (e.CommandName == "sil")
        {
            if (!pp2u.idDel)
            {
                lblerr.Value = "Kayıt silme yetkiniz yok!";
                return;
            }
            Object _commandArgument = e.CommandArgument;
        
            if (_commandArgument != null)
            {
                bool _saved = false;
                using (gdba _gdba = new gdba())
                {
                    _gdba.NewParam("@refID", Convert.ToInt32(_commandArgument));
                    // The NoError flag of the result decides whether an error message is shown or
                    // the grid is reloaded.
                    _saved = _gdba.ExcQuery("dUser2A", SQLReturnType.NoError, 1).NoError;
                    if (!_saved)
                    {
                        lblerr.Value = "Kayıt silinemedi. Hata oluştu!";
                    }
                    else
                    {
                        // Clears @refID so it is not sent with the select.
                        _gdba.ClearParams();
                        _gdba.FillObj(ref GridView1, "sUser2A");
                    }
                }
            }
        }
    }
    protected void btnInsert_Click(object sender, ImageClickEventArgs e)
    {

        string _msg = string.Empty;
        if (!pp2u.idIns) _msg += "Yetkiniz yok ";

        if (_msg != string.Empty)
        {


            lblerr.Value = _msg;
            return;
        }
        
        string jsfTmp = idtxtusers.Value;
        // The value must split into exactly two parts on ';', for example "12;x". Only the first
        // part is used as the user id.
        string[] vals = jsfTmp.Split(';');
        if (vals == null || vals.Length != 2)
        {
            lblerr.Value = "Geçerli bir kullanıcı seçiniz.";
            return;
        }
        
        // The trimmed title is written back, so the trimmed value is what gets checked and stored.
        txtTitle.Text = txtTitle.Text.Trim();

        if (txtTitle.Text == "")
        {
            lblerr.Value = "Geçerli bir ünvan giriniz.";
            return;
        }
       
        using (gdba _gdba = new gdba())
        {

            int vUserID = -1;
            // A non-numeric id, or one that is zero or less, skips the insert without a message,
            // but the grid is still reloaded and the inputs are cleared.
            if (Int32.TryParse(vals[0], out vUserID) && vUserID>0)
            {
                _gdba.ClearParams();
                _gdba.NewParam("@toUserID", vUserID);
                _gdba.NewParam("@title", txtTitle.Text);
                _gdba.ExcQuery("iUser2A", SQLReturnType.NoError, 1);
            }
            
                _gdba.ClearParams();
                _gdba.FillObj(ref GridView1, "sUser2A");
   
        }
        idtxtusers.Value = "";
        txtusers.Value = "";
        txtTitle.Text = "";
    }
}
