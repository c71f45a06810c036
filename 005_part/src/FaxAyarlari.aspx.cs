/*
 * Lists, adds and deletes fax settings entries keyed by user id, with each action gated by the
 * current user's permissions for this page. Page_Load loads the user and permission record into
 * fields on every request, and the click and row-command handlers read those fields afterwards.
 * After each successful change the grid is refilled from "sFaxCnf", and status text goes into
 * lblerr.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

    public partial class FaxAyarlari : System.Web.UI.Page
    {
        nsUser.UserInf uinf; nsTmpTbl.PagePermission2User pp2u;
        protected void Page_Load(object sender, EventArgs e)
        {
            uinf = nsUser.GetUserInf.GetUsrInf();
            // Response.Redirect(string) ends the response, so a missing user never reaches the
            // uinf.UserID access below.
            if (uinf == null) Response.Redirect("ivldusr.aspx");            
            pp2u = new nsUser.PgScrt().getPagePermissions("FaxAyarlari.aspx", uinf.UserID, uinf.usrGropPermsId);
            if (!pp2u.idEnter) Response.Redirect("timeout.aspx?@=4");
            // Cleared on every request so a message from an earlier postback is not shown again.
            lblerr.Value = "";
            // The insert button state and the first grid fill happen only on the initial GET.
            if (!IsPostBack)
            {
                btnInsert.Enabled = pp2u.idIns;
                using (nsAlnovia.gdba fx = new nsAlnovia.gdba())
                {
                    fx.FillObj(ref GridView1, "sFaxCnf", "", false);
                }
            }
            
        }


        protected void btnyenile_Click(object sender, EventArgs e)
        {
            using (nsAlnovia.gdba fx = new nsAlnovia.gdba())
            {
                fx.FillObj(ref GridView1, "sFaxCnf", "", false);
            }
        }


        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "sil")
            {
                if (!pp2u.idDel)
                {
                    lblerr.Value = "Yetkiniz yok ";
                    return;
                }
                // The command argument carries the row's user id; Convert.ToInt32 throws if it is
                // not numeric.
                object rid = e.CommandArgument;
                if (rid != null)
                {
                    var op3 = false;
                    var sfx = new nsAlnovia.gdba();
                    sfx.NewParam("@usrid", Convert.ToInt32(rid));
                    sfx.NewParam("@usrid2", uinf.UserID);
                    sfx.NewParam("@userIP", Request.UserHostAddress);

                    // The grid is reloaded only when the delete reports no error.
                    op3 = sfx.ExcQuery("dFaxCnf", nsAlnovia.SQLReturnType.BOOLEAN, 1).NoError;
                    if (!op3)
                        lblerr.Value = "Kayıt silinemedi. Hata oluştu!";
                    else
                    {
                        lblerr.Value = "Kayıt listeden silindi.";

                        // Drops the three delete parameters so the select procedure is called
                        // without them.
                        sfx.ClearParams();
                        sfx.FillObj(ref GridView1, "sFaxCnf", "", false);
                    }
                    sfx.Dispose();
                }
            }
        }

        protected void btnInsert_Click(object sender, ImageClickEventArgs e)
        {
            string hata = string.Empty;
            if (!pp2u.idIns)
            {
                hata += "Yetkiniz yok ";
            }
            if (hata != string.Empty)
            {
                
                lblerr.Value = hata;
                return;
            }
            // Holds the selected user ids, each followed by a semicolon, such as "12;34;".
            string eklr1 = idtxtusers.Value;
            string[] spl;
            // Rejects an empty value or a lone character, which cannot hold an id plus its
            // separator.
            if (eklr1.Length < 2)
            {
                lblerr.Value = "Geçerli bir kullanıcı seçiniz.";
                return;
            }
            else
                spl = eklr1.Split(new char[] { ';' });

            if (spl == null || spl.Length < 1)
            {
                lblerr.Value = "Geçerli bir kullanıcı seçiniz.";
                return;
            }

            
            using (nsAlnovia.gdba fx = new nsAlnovia.gdba())
            {
                // Stops before the last element because the trailing semicolon leaves an empty
                // one: "12;34;" splits into "12", "34" and "", so two inserts run.
                for (int ix = 0; ix < spl.Length - 1; ix++)
                {
                    int uid = -1;
                    // Non-numeric and non-positive entries are skipped without any message.
                    if (int.TryParse(spl[ix], out uid))
                    {
                        if (uid > 0)
                        {
                            // Reset on each pass so every insert sends only its own three
                            // parameters.
                            fx.ClearParams();
                            fx.NewParam("@usrid", uid);
                            fx.NewParam("@usrid2", uinf.UserID);
                            fx.NewParam("@userIP", Request.UserHostAddress);

                            fx.ExcQuery("iFaxCnf", nsAlnovia.SQLReturnType.BOOLEAN, 1);
                        }
                    }

                }

                fx.ClearParams();
                fx.FillObj(ref GridView1, "sFaxCnf", "", false);
            }

            // Clears both the id list and the visible names so the next insert starts from an
            // empty selection.
            idtxtusers.Value = string.Empty;
            txtusers.Value = string.Empty;

            lblerr.Value = "İşlem tamamlandı...";
        }
    }
