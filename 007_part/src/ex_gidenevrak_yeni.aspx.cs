/*
 * Prepares the form for a new outgoing document. After login and permission checks, the first load
 * fills the unit and approver lists and can prefill fields from a query-string payload. That
 * payload is accepted only when its @@ value equals Str2SHA of the @ value plus today's date; it
 * is then Base64-decoded into XML whose root/a to root/p elements feed the controls. Changing the
 * unit rebuilds the recipient picker's onclick script and reloads the approver list, and Page_Load
 * calls that handler itself after setting a unit.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

public partial class ex_gidenevrak_yeni : System.Web.UI.Page
{
    /// <summary>
    /// xdoc is set only when the query string has keys, and getXmlVal reads from it.
    /// </summary>
    XmlDocument xdoc;
    nsUser.UserInf uinf;
    nsTmpTbl.PagePermission2User pp2u;

    /// <summary>
    /// Returns the value of the first child of the node at path, or an empty string when the node
    /// is missing or has no children; for &lt;b&gt;x&lt;/b&gt; under root it returns "x".
    /// </summary>
    private string getXmlVal(string path)
    {
        string s = "";
        XmlNode n = xdoc.SelectSingleNode(path);
        if (n != null)
        {
            if (n.HasChildNodes)
            {
                s = n.FirstChild.Value;
            }
        }

        return s;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();

        if (uinf is null)
        {
            Response.Redirect("ex_elogin.aspx");
        }

        // Permissions are looked up for gidenevrak.aspx, and both entering and inserting must be
        // allowed.
        pp2u = new nsUser.PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!(pp2u.idEnter && pp2u.idIns))
        {
            Response.Redirect("timeout2.aspx?@=4");
        }

        if (!IsPostBack)
        {
            using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
            {
                bs.ClearParams();

                nsAlnovia.NewSqlParam[] psBrm = new nsAlnovia.NewSqlParam[] { new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID), new nsAlnovia.NewSqlParam("@lstvkl", SqlDbType.Bit, true) };
                bs.FillObj(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, psBrm);

                bs.FillObj(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));

                // With more than one unit item, index 1 is selected and the handler runs, so the
                // approver list and the recipient picker match that unit from the start.
                if (drpBirim.Items.Count > 1)
                {
                    drpBirim.SelectedIndex = 1;
                    drpBirim_SelectedIndexChanged(drpBirim, null);
                }

                if (drpOnayci.Items.Count > 1)
                {
                    drpOnayci.SelectedIndex = 1;
                }

                bs.Dispose();
            }

            // The document type defaults to "3" and is overwritten only when a payload supplies
            // w5.
            txtturu.SelectedValue = "3";

            if (Request.QueryString.HasKeys())
            {
                string viv = "";
                string viy = "";

                if (Request.QueryString["@"] != null) { viv = Request.QueryString["@"].ToString(); }
                if (Request.QueryString["@@"] != null) { viy = Request.QueryString["@@"].ToString(); }
                // The compared value includes DateTime.Today formatted as dd-MM-yy, so an @/@@
                // pair matches only on the calendar day it was made for; on the next day the
                // values differ and the user is sent to timeout2.aspx?@=5.
                if (fscls.ixfx.Str2SHA(viv + DateTime.Today.ToString("dd-MM-yy")) != viy)
                {
                    Response.Redirect("timeout2.aspx?@=5");
                }

                xdoc = new XmlDocument();
                // A payload that fails to decode or parse is ignored; xdoc then has no
                // DocumentElement, and no field is prefilled.
                try
                {
                    viv = fscls.ixfx.Base64StringToStr(viv);
                    xdoc.LoadXml(viv);
                }
                catch { }
                if (xdoc != null)
                {
                    if (xdoc.DocumentElement != null)
                    {
                        string v1 = getXmlVal("root/a");
                        string v2 = getXmlVal("root/b");
                        string v3 = getXmlVal("root/c");
                        string v4 = getXmlVal("root/d");
                        string v5 = getXmlVal("root/e");
                        string v6 = getXmlVal("root/f");
                        string v7 = getXmlVal("root/g");
                        string v8 = getXmlVal("root/h");
                        string v9 = getXmlVal("root/i");
                        string w0 = getXmlVal("root/j");
                        string w1 = getXmlVal("root/k");
                        string w2 = getXmlVal("root/l");
                        string w3 = getXmlVal("root/m");
                        string w4 = getXmlVal("root/n");
                        string w5 = getXmlVal("root/o");
                        string w6 = getXmlVal("root/p");
                        txtgidissekli.SelectedValue = w4;
                        txtturu.SelectedValue = w5;

                        // The hidden dsi/dsih values and the three pobj controls are set only when
                        // w2, Base64-decoded and decrypted with fscls.ixfx.w2e, equals w3; a
                        // decryption error leaves s empty, which cannot match the non-empty w3.
                        if (w2 != "" && w3 != "")
                        {
                            string s = "";
                            try
                            {
                                s = fscls.ixfx.DecryptString(fscls.ixfx.Base64StringToStr(w2), fscls.ixfx.w2e);
                            }
                            catch { s = ""; }

                            if (s == w3)
                            {
                                dsi.Value = w2;
                                dsih.Value = w3;
                                pobj1.Visible = true;
                                pobj2.Visible = true;
                                pobj3.Visible = true;
                            }
                        }

                        // The subject is filled only when both its id and its text are present.
                        if (v2 != "" && v1 != "")
                        {
                            idkonusu.Value = v1;
                            txtkonusu.Value = v2;
                        }

                        txtkonusu_ex.Text = w6;


                        if (v3 != "")
                        {
                            drpBirim.SelectedValue = v3;
                            // The handler runs with a null sender so the approvers and the picker
                            // follow the unit from the payload; a non-empty v9 below can still
                            // change the selected approver.
                            drpBirim_SelectedIndexChanged(null, null);
                        }
                        // The document number text and the hidden enox/enoy values are set
                        // together, and only when all three are non-empty.
                        if (v4 != "" && v5 != "" && v6 != "")
                        {
                            txtEvrakNo.Text = v4;
                            enox.Value = v5;
                            enoy.Value = v6;
                        }
                        if (v7 != "" && v8 != "")
                        {
                            // Ensures the recipient text ends with a semicolon; for example, "X"
                            // becomes "X ; ".
                            if (!v8.Trim().EndsWith(";")){ v8 = v8.Trim() + " ; "; }
                            idRecipients.Value = v7;
                            txtRecipients.Value = v8;
                        }
                        if (v9 != "")
                        {
                            drpOnayci.SelectedValue = v9;
                        }
                        if (w0 != "")
                        {
                            txtaciklama.Text = w0;
                        }
                        if (w1!="")
                        {
                            txtaciklama2.Text = w1;
                        }

                    }
                }

            }
        }
        // These two lines run on every request, postbacks included.
        lblInfo.Text = uinf.NameSurname + " (" + uinf.UserName + ")";
        uls.Value = DateTime.Today.Year.ToString();
    }

    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        int uid = 0;
        int onciid = 0;
        // getIDs2 fills uid and onciid by reference from the selected unit value, and a uid of -1
        // is treated as 0.
        nsStcCls.StcCls.getIDs2(drpBirim.SelectedValue, ref uid, ref onciid);
        if (uid == -1) { uid = 0; }
        string s33 = "sPicker(1,this,'{0}',null,null,'{1}')";
        // The picker receives the e_vcx form of onciid only when onciid is positive, otherwise an
        // empty first argument; the e_vcx form of uid is passed in both cases.
        if (onciid > 0)
        { txtRecipients.Attributes["onclick"] = string.Format(s33, nsStcCls.StcCls.e_vcx(onciid.ToString()), nsStcCls.StcCls.e_vcx(uid.ToString())); }
        else
        { txtRecipients.Attributes["onclick"] = string.Format(s33, "", nsStcCls.StcCls.e_vcx(uid.ToString())); }

        if (uid > 0)
        {
            using (nsAlnovia.gdba bs = new nsAlnovia.gdba())
            {
                // Approvers are loaded for onciid when it is positive, otherwise for the current
                // user, and index 1 is selected when the list has more than one item.
                if (onciid>0)
                {
                    bs.FillObj(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, onciid));
                }
                else
                {
                    bs.FillObj(ref drpOnayci, "sEvrakOnaycilar", "Kullanıcı seçiniz", true, new nsAlnovia.NewSqlParam("@urid", SqlDbType.Int, uinf.UserID));
                }
                if (drpOnayci.Items.Count > 1)
                {
                    drpOnayci.SelectedIndex = 1;
                }
            }
        }
        else
        {
            // When no unit id is found, the approver list keeps only a prompt whose value is
            // "-1;0".
            drpOnayci.Items.Clear();
            drpOnayci.Items.Add(new ListItem("Kullanıcı seçiniz", "-1;0"));
        }
    }
}
