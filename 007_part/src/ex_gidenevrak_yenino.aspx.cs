/*
 * Reserves outgoing document numbers for the logged-in user and prepares barcode printing for
 * them. Page_Load checks the session and page rights. On the first load it fills the output-unit
 * list, the user's reservation grid and the barcode-definition list, then either prefills fields
 * from a signed Base64 XML query string (two keys) or switches to barcode mode (one key).
 * btn1_Click and btn3_Click call getgiEvraknoRezerv, split the returned text into the hidden enox
 * and the visible number, and reload the grid. Grid events renew reservations and wire per-row
 * barcode dialogs, and btnYazdir_Click writes a signed print URL into a hidden field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using nsUser;
using nsTmpTbl;
using System.Data;
using nsAlnovia;
using fscls;
using nsStcCls;

public partial class ex_gidenevrak_yenino : System.Web.UI.Page
{
    /// <summary>
    /// Filled in btnYazdir_Click with the barcode definition value, the Base64 payload, a SHA hash
    /// of both plus the session id, and "0".
    /// </summary>
    string _prx = "BarkodAyarlari_yazdir.aspx?@={0}&@@={1}&@@@={2}&@@@@={3}";
    /// <summary>
    /// Set only in the first-load prefill branch; getXmlVal must not be called before it is loaded.
    /// </summary>
    XmlDocument xdoc;
    UserInf uinf;
    PagePermission2User pp2u;
    string getXmlVal(string path)
    {
        // Returns the text of the first child of the node at path, or "" when the node is missing
        // or has no children; e.g. "root/a" on <root><a>5</a></root> gives "5".
        string retx = "";
        XmlNode uxq = xdoc.SelectSingleNode(path);
        if (uxq != null && uxq.HasChildNodes) retx = uxq.FirstChild.Value;
        return retx;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = GetUserInf.GetUsrInf();
        if (uinf == null)
        {
            // Response.Redirect(string) ends the response, so the code below runs only with a
            // non-null uinf.
            Response.Redirect("ex_elogin.aspx");
        }
        // Rights are checked against gidenevrak.aspx, and both enter and insert rights are
        // required.
        pp2u = new PgScrt().getPagePermissions("gidenevrak.aspx", uinf.UserID, uinf.usrGropPermsId);
        if (!pp2u.idEnter || !pp2u.idIns)
        {
            Response.Redirect("timeout2.aspx?@=4");
        }

        // Cleared on every request, so messages set by event handlers last for one round trip
        // only.
        lblerr.Text = "&nbsp;";
        if (!IsPostBack)
        {
            using (gdba gd = new gdba())
            {
                gd.ClearParams();
                NewSqlParam par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
                NewSqlParam par2 = new NewSqlParam("@lstvkl", SqlDbType.Bit, (object)true);
                NewSqlParam[] ary = new NewSqlParam[2] { par1, par2 };
                gd.FillObj<DropDownList>(ref drpBirim, "sEvrakCikisKalemi", "Birim seçiniz", true, ary);

                par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
                NewSqlParam[] ary2 = new NewSqlParam[1] { par1 };
                gd.FillObj<GridView>(ref GridView1, "sgiEvraknoRezerv", "", prm: ary2);



                par1 = new NewSqlParam("@subeID", SqlDbType.Int, (object)uinf.sb_ID);
                NewSqlParam[] ary3 = new NewSqlParam[1] { par1 };
                gd.FillObj<DropDownList>(ref drpBars, "sBarcodeCnf4", "Tanım Seçiniz",
                    prm: ary3);


                // Index 0 is the placeholder item, so index 1 selects the first real entry when at
                // least one exists.
                if (drpBirim.Items.Count > 1)
                {
                    drpBirim.SelectedIndex = 1;
                }
                if (drpBars.Items.Count > 1)
                {
                    drpBars.SelectedIndex = 1;
                }
            }
            // Called directly with null arguments so the recipient picker's onclick matches the
            // default unit on first load.
            drpBirim_SelectedIndexChanged(null, null);


            // Two keys mean prefill mode: "@" is Base64 XML, and "@@" must equal the SHA of "@"
            // plus today's date as dd-MM-yy. A link therefore only validates on the day it was
            // made.
            if (Request.QueryString.HasKeys() && Request.QueryString.Count == 2)
            {
                string q1 = "";
                string q2 = "";
                if (Request.QueryString["@"] != null)
                    q1 = Request.QueryString["@"].ToString();
                if (Request.QueryString["@@"] != null)
                    q2 = Request.QueryString["@@"].ToString();

                if (ixfx.Str2SHA(q1 + DateTime.Today.ToString("dd-MM-yy")) != q2)
                {
                    Response.Redirect("timeout2.aspx?@=5");
                }
                xdoc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities.
                xdoc.XmlResolver = null;
                try
                {
                    q1 = ixfx.Base64StringToStr(q1);
                    xdoc.LoadXml(q1);
                }
                catch { }
                if (xdoc != null && xdoc.DocumentElement != null)
                {
                    string konu = getXmlVal("root/a");
                    string konun = getXmlVal("root/b");
                    string gnl_c = getXmlVal("root/c");
                    string tanim = getXmlVal("root/d");
                    string maskx = getXmlVal("root/e");
                    string masky = getXmlVal("root/f");
                    string vkl = getXmlVal("root/g");
                    string vkln = getXmlVal("root/h");
                    string digsi = getXmlVal("root/l");
                    string digsi2 = getXmlVal("root/m");
                    string etur = getXmlVal("root/o");
                    string konu2 = getXmlVal("root/p");


                    txtturu.SelectedValue = etur;
                    // The signature pair is accepted only when Base64-decoding digsi and
                    // decrypting it with ixfx.w2e yields digsi2. A decryption error leaves dg
                    // empty, which cannot match the non-empty digsi2.
                    if (digsi != "" && digsi2 != "")
                    {
                        string dg = "";
                        try
                        {
                            dg = ixfx.DecryptString(ixfx.Base64StringToStr(digsi), ixfx.w2e);
                        }
                        catch
                        { }
                        if (dg == digsi2)
                        {
                            dsi.Value = digsi;
                            dsih.Value = digsi2;
                        }
                    }
                    // Subject id and subject name are copied only as a pair.
                    if (konun != "" && konu != "")
                    {
                        idkonusu.Value = konu;
                        txtkonusu.Value = konun;
                    }
                    txtkonusu_ex.Text = konu2;
                    if (vkl != "" && vkln != "")
                    {
                        // Ensures the recipient name list ends with a ";" separator; e.g. "Ali"
                        // becomes "Ali ; ".
                        if (!vkln.Trim().EndsWith(";"))
                            vkln = vkln.Trim() + " ; ";
                        idRecipients.Value = vkl;
                        txtRecipients.Value = vkln;
                    }
                    if (gnl_c != "")
                    {
                        drpBirim.SelectedValue = gnl_c;
                    }
                    // Number text and both hidden mask values are applied only when all three are
                    // present.
                    if (tanim != "" && maskx != "" && masky != "")
                    {
                        txtEvrakNo.Text = tanim;
                        enox.Value = maskx;
                        enoy.Value = masky;
                    }
                }
            }
            else if (Request.QueryString.HasKeys() && Request.QueryString.Count == 1)
            {
                // A single query key selects barcode mode: the toolbar is hidden and the barcode
                // reservation button, definition list and print button are shown.
                dvToolbar.Visible = false;
                btn3.Visible = true;
                drpBars.Visible = true;
                btnYazdir.Visible = true;
            }
        }

        // Runs on every request, postbacks included.
        lblInfo.Text = uinf.NameSurname + " (" + uinf.UserName + ")";
        uls.Value = DateTime.Today.Year.ToString();
    }
    /// <summary>
    /// Handles both btn1 and btn2, told apart by the sender's ID. getIDs2 splits the selected unit
    /// value into cikisbrm and vklusr.
    /// </summary>
    protected void btn1_Click(object sender, EventArgs e)
    {
        int cikisbrm = 0, vklusr = -1;
        int kod = 0, reno = -1;
        StcCls.getIDs2(drpBirim.SelectedValue, ref cikisbrm, ref vklusr, -1, false);

        if ((sender as LinkButton).ID == "btn2")
        {
            // btn2 asks for a specific number, taken after the last '-'; e.g. "ABC-17" gives 17
            // and "17" gives 17. A '-' at index 0 falls to the whole-text parse, so "-5" gives -5.
            // For btn1, reno stays -1.
            int cq = txtEvrakNo.Text.LastIndexOf('-');

            try
            {
                if (cq > 0)
                    reno = Convert.ToInt32(txtEvrakNo.Text.Substring(cq + 1));
                else
                    reno = Convert.ToInt32(txtEvrakNo.Text);
            }
            catch
            {
                // Non-numeric input is marked in the field itself and nothing is reserved.
                txtEvrakNo.Text = "#Geçersiz:" + txtEvrakNo.Text;
                txtEvrakNo.Focus();
                return;
            }
        }

        // The subject is optional; kod stays 0 when none is chosen.
        if (idkonusu.Value != "")
        {
            try
            {
                kod = Convert.ToInt32(idkonusu.Value);
            }
            catch
            {
                txtEvrakNo.Text = "#Konu geçersiz !";
                return;
            }
        }

        // Requires a positive unit and a resolved vklusr.
        if (cikisbrm < 1 || vklusr == -1)
        {
            txtEvrakNo.Text = "#Çıkış birimi geçersiz";
            return;
        }

        using (gdba gd = new gdba())
        {
            gd.ClearParams();
            gd.NewParam("@cikisbrm", cikisbrm, "");
            gd.NewParam("@kayitbrm", cikisbrm, "");
            gd.NewParam("@urid", uinf.UserID, "");
            gd.NewParam("@konuID", kod, "");
            gd.NewParam("@vklusr", vklusr, "");
            gd.NewParam("@kontrol", false, "");
            gd.NewParam("@rezervno", reno, "");
            gd.NewParam("@userIP", Request.UserHostAddress, "");
            // The number comes back as text in ReturnVal2; an error or an empty or null value is
            // reported in the number field.
            ExType ext = gd.ExcQuery("getgiEvraknoRezerv", SQLReturnType.RetValAndRetVal2, SQLVCharLen: 165);
            if (!ext.NoError || ext.ReturnVal2 == null || ext.ReturnVal2 == DBNull.Value || ext.ReturnVal2.ToString() == "")
            {
                txtEvrakNo.Text = "Evrak numarası alınamadı.";
            }
            else
            {
                string result = ext.ReturnVal2.ToString();
                // enoy always gets the current year on success.
                enoy.Value = DateTime.Today.Year.ToString();
                // "X;Y" puts X in enox and Y in the field; e.g. "123;O 123" gives enox "123" and
                // text "O 123". A result with no ';' or a leading one fills both with the whole
                // string.
                if (result.IndexOf(';') > 0)
                {
                    enox.Value = result.Substring(0, result.IndexOf(';'));
                    txtEvrakNo.Text = result.Substring(result.IndexOf(';') + 1);
                }
                else
                {
                    enox.Value = result;
                    txtEvrakNo.Text = result;
                }

                // The grid is reloaded only after a successful reservation.
                gd.ClearParams();
                NewSqlParam par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
                NewSqlParam[] ary = new NewSqlParam[1] { par1 };
                gd.FillObj<GridView>(ref GridView1, "sgiEvraknoRezerv", "", prm: ary);
            }
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        Object o = e.CommandArgument;
        // Only the "renew" command is handled; its argument is the reservation id passed as @rid.
        if (o != null && e.CommandName == "renew")
        {
            using (gdba gd = new gdba())
            {
                gd.ClearParams();
                gd.NewParam("@rid", Convert.ToInt32(o), "");
                gd.NewParam("@usrid", uinf.UserID, "");
                gd.NewParam("@userIP", Request.UserHostAddress, "");
                ExType ext = gd.ExcQuery("ugiEvraknoRezerv", SQLReturnType.RetVal, SQLVCharLen: 1);
                // Maps return codes -1 to -7 to messages; any other value leaves the label as the
                // blank set in Page_Load.
                if (!ext.NoError || ext.ReturnVal == -1)
                {
                    lblerr.Text = "Yenileme işlemi başarısız";
                }
                else if (ext.ReturnVal == -2)
                {
                    lblerr.Text = "Kayıt bulunamadı.";
                }
                else if (ext.ReturnVal == -3)
                {
                    lblerr.Text = "Bağıntı kurulmuş giden evrak kaydı bulunamadı.";
                }
                else if (ext.ReturnVal == -4)
                {
                    lblerr.Text = "İşlemi devam eden bağıntılı rezerv numarası geriye döndürülemez.";
                }
                else if (ext.ReturnVal == -5)
                {
                    lblerr.Text = "Onaydan geçmiş evrak kaydına ait rezerv numarası geriye döndürülemez.";
                }
                else if (ext.ReturnVal == -6)
                {
                    lblerr.Text = "Giden evrak bağıntılı kayıt bekleniyordu !";
                }
                else if (ext.ReturnVal == -7)
                {
                    lblerr.Text = "Kullanılmış rezerv numarası geriye döndürülemez.";
                }

                // The grid is reloaded whatever the renewal result.
                gd.ClearParams();
                NewSqlParam par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
                NewSqlParam[] ary = new NewSqlParam[1] { par1 };
                gd.FillObj<GridView>(ref GridView1, "sgiEvraknoRezerv", "", prm: ary);
            }
        }
    }
    protected void btn3_Click(object sender, EventArgs e)
    {
        int cikisbrm = 0, vklusr = -1;
        int kod = 0, reno = -1;
        StcCls.getIDs2(drpBirim.SelectedValue, ref cikisbrm, ref vklusr, -1, false);

        if (cikisbrm < 1 || vklusr == -1)
        {
            txtEvrakNo.Text = "#Çıkış birimi geçersiz";
            return;
        }

        using (gdba gd = new gdba())
        {
            gd.ClearParams();
            gd.NewParam("@cikisbrm", cikisbrm, "");
            gd.NewParam("@kayitbrm", cikisbrm, "");
            gd.NewParam("@urid", uinf.UserID, "");
            gd.NewParam("@konuID", kod, "");
            gd.NewParam("@vklusr", vklusr, "");
            gd.NewParam("@kontrol", false, "");
            gd.NewParam("@rezervno", reno, "");
            gd.NewParam("@userIP", Request.UserHostAddress, "");
            gd.NewParam("@ibarkod", true, "");
            ExType ext = gd.ExcQuery("getgiEvraknoRezerv", SQLReturnType.RetValAndRetVal2, SQLVCharLen: 165);
            if (!ext.NoError || ext.ReturnVal2 == null || ext.ReturnVal2 == DBNull.Value || ext.ReturnVal2.ToString() == "")
            {
                txtEvrakNo.Text = "Evrak numarası alınamadı.";
            }
            else
            {
                string result = ext.ReturnVal2.ToString();
                enoy.Value = DateTime.Today.Year.ToString();
                if (result.IndexOf(';') > 0)
                {
                    enox.Value = result.Substring(0, result.IndexOf(';'));
                    txtEvrakNo.Text = result.Substring(result.IndexOf(';') + 1);
                }
                else
                {
                    enox.Value = result;
                    txtEvrakNo.Text = result;
                }

                gd.ClearParams();
                NewSqlParam par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
                NewSqlParam[] ary = new NewSqlParam[1] { par1 };
                gd.FillObj<GridView>(ref GridView1, "sgiEvraknoRezerv", "", prm: ary);
            }
        }
    }
    /// <summary>
    /// Only reloads the reservation grid for the current user.
    /// </summary>
    protected void btn4_Click(object sender, EventArgs e)
    {
        using (gdba gd = new gdba())
        {
            NewSqlParam par1 = new NewSqlParam("@urid", SqlDbType.Int, (object)uinf.UserID);
            NewSqlParam[] ary = new NewSqlParam[1] { par1 };
            gd.FillObj<GridView>(ref GridView1, "sgiEvraknoRezerv", "", prm: ary);
        }
    }
    protected void btnYazdir_Click(object sender, EventArgs e)
    {
        // Needs a real barcode definition ("-1" is excluded) and a non-empty number, which also
        // keeps m[0] in range.
        if (drpBars.SelectedValue != "-1" && txtEvrakNo.Text != "")
        {


            String m = txtEvrakNo.Text;
            String x = "";


            // For numbers starting with 'O' and having a space after index 1, x is the part after
            // the space normalized through int; e.g. "O 0042" gives "42". A parse failure leaves x
            // empty.
            if (m[0] == 'O')
            {
                try
                {
                    int y = m.IndexOf(' ');
                    if (y > 1)
                    {
                        x = Convert.ToString(Convert.ToInt32(m.Substring(y + 1)));
                    }
                }
                catch
                {
                    x = "";
                }
            }


            // The payload is "number||x|||", Base64-encoded. The hash also covers the session id,
            // binding the print URL to this session, and the client reads it from barprnCmd.
            String d_dosyano = m + "||" + x + "|||";
            string dfrmt = ixfx.StrToBase64String(d_dosyano);
            barprnCmd.Value = string.Format(_prx, drpBars.SelectedValue, dfrmt,
                    ixfx.Str2SHA(drpBars.SelectedValue + dfrmt + uinf.sesID + "-R?_1*@0x"), "0");
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Year, unit and reserved number are read as ints and combined by
            // prepareBarxFromRezerv into the barcode string for the row.
            int lnc = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "yil"));
            int lnc2 = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "cikisbrm"));
            int lnc3 = Convert.ToInt32(DataBinder.Eval(e.Row.DataItem, "rezerv_evrak_no"));

            // Cell 5 must hold an HtmlImage named btnBar1; its onclick opens the barcode dialog
            // with empty number, date, time and file parameters.
            HtmlImage h5 = (e.Row.Cells[5].FindControl("btnBar1") as HtmlImage);
            string barORD = StcCls.prepareBarxFromRezerv(lnc.ToString(), lnc2.ToString(), lnc3.ToString());
            h5.Attributes.Add("onclick", string.Format("privateDialogTop('Barkod Yazdır',450,170,'BarkodAyarlari_yazdir3.aspx?bar={0}&evrakno={1}&tarih={2}&saat={3}&dosyano={4}','');", barORD, "", "", "", ""));
        }
    }
    protected void drpBirim_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Splits the selected unit value into unit and user ids; a unit of -1 is sent to the
        // picker as 0.
        int brm=0; int usr=0;
        StcCls.getIDs2(drpBirim.SelectedValue, ref brm, ref usr, -1, false);
        if(brm== -1)
        {
            brm = 0;
        }
        string stp = "sPicker(1,this,'{0}',null,null,'{1}')";
        // The encoded user id is passed only when positive, otherwise an empty string is passed
        // and the picker gets the unit alone.
        if (usr > 0)
        {
            txtRecipients.Attributes["onclick"] =
            string.Format(stp, StcCls.e_vcx(usr.ToString()), StcCls.e_vcx(brm.ToString()));
        }
        else
        {
            txtRecipients.Attributes["onclick"] =
            string.Format(stp, "", StcCls.e_vcx(brm.ToString()));
        }
    }
}
