/*
 * Builds a PDF preview of an outgoing document from values the browser posts in hidden fields and
 * streams it back inline. Page_Load checks the user, restores three checkbox states from cookies
 * on first load, and when hfx is "1" stores the "@" query value in hfy and calls preparePreview;
 * the preview button calls the same method. preparePreview branches on previewType: "1" saves the
 * checkbox states to cookies, reads sender, approver and document-number data from a stored
 * procedure, fills a createGiEvrak1 instance and renders into a MemoryStream. "2", "3" and "4"
 * render the posted HTML with most fields blank, or convert it directly when hf3 is "-1".
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

public class gidenevrak_onizle_tmp : System.Web.UI.Page
{
    /// <summary>
    /// Filled at the start of every request in Page_Load, so it is already set when the click
    /// handler reaches preparePreview, which reads UserID, subekalemID, NameSurname and UTitle from
    /// it.
    /// </summary>
    private nsUser.UserInf uinf = null;

    protected ImageButton btnPreview2;
    protected CheckBox chkNoGetir;
    protected CheckBox chkParaf;
    protected CheckBox chkOnayci;
    protected Button btnNextStep;
    protected Button btnClose;
    protected ScriptManager ScriptManager1;
    protected HiddenField selectedItemValId;
    protected HiddenField previewType;
    protected HiddenField hfx;
    protected HiddenField hfy;
    protected HiddenField hf0;
    protected HiddenField hf1;
    protected HiddenField hf2;
    protected HiddenField hf2x;
    protected HiddenField hf3;
    protected HiddenField hf4;
    protected HiddenField hf5;
    protected HiddenField hf6;
    protected HiddenField hf7;
    protected HiddenField hf8;
    protected HiddenField hf9;
    protected HiddenField hf10;
    protected HiddenField hf11;
    protected HiddenField hf12;
    protected HiddenField hf13;
    protected HiddenField hf14;
    protected HiddenField hf15;
    protected HiddenField hf16;
    protected HiddenField hf17;
    protected HiddenField hf18;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect with only a URL ends the response, so the code below does not run for
        // a request without user info.
        if (uinf == null)
        {
            Response.Redirect("ivldusr.aspx");
        }

        // The states are restored only on first load so that a postback keeps the user's current
        // choices. A missing cookie makes .Value throw, the empty catch swallows it, and any later
        // checkbox in the list is then not restored either.
        if (!IsPostBack)
        {
            try
            {
                if (Request.Cookies["edys_chkNoGetir"].Value != null && Request.Cookies["edys_chkNoGetir"].Value == "1")
                {
                    chkNoGetir.Checked = true;
                }
                if (Request.Cookies["edys_chkParaf"].Value != null && Request.Cookies["edys_chkParaf"].Value == "1")
                {
                    chkParaf.Checked = true;
                }
                if (Request.Cookies["edys_chkOnayci"].Value != null && Request.Cookies["edys_chkOnayci"].Value == "1")
                {
                    chkOnayci.Checked = true;
                }
            }
            catch { }
        }

        if (hfx.Value == "1") // resim x,y koordinatları alındıysa
        {
            // hfy gets the "@" query value when the query string has any key, else "0", and the
            // preview is built right here during load rather than waiting for a click event.
            if (Request.QueryString.HasKeys())
            {
                hfy.Value = Request.QueryString["@"].ToString(); // resimdeki ilk imzanın sayfadaki y ekseni
            }
            else
            {
                hfy.Value = "0";
            }
            preparePreview();
        }
    }

    private void preparePreview()
    {
        // Receives the PDF written by createHtmlFiles on the previewType "1" path and the general
        // "2" to "4" path; the hf3 "-1" path writes its own byte array instead.
        MemoryStream ms = new MemoryStream();
        createGiEvrak1 cf = new createGiEvrak1();
        string onayci1 = "";
        string onayci2 = "";

        string oncatxt = "";

        // The initials checkbox state is handed straight to createHtmlFiles on the previewType "1"
        // path.
        bool pars = chkParaf.Checked;

        // hf1 holds HTML-encoded content posted by the client; it is decoded once and used both by
        // loadxFiles and by the direct HTML-to-PDF path.
        string strHtmlFiles = HttpUtility.HtmlDecode(hf1.Value);

        // Receives the eleven columns named in the GetValues call in that order: 0 to 3 sender
        // name, title, phone and mail, 5 to 8 the two approvers' names and titles, 9 the document
        // number, 10 the short name for the initials block.
        object[] pps = new object[11];
        int gdbrm = 0;
        int vklsbeid = 0;
        int konuId = 0;
        bool bisinanadan = false;

        // getIDs2 parses hf8 and fills gdbrm and vklsbeid through ref; they are then sent as the
        // issuing unit, the registering unit and the entering user.
        nsStcCls.StcCls.getIDs2(hf8.Value, ref gdbrm, ref vklsbeid, -1, false);

        object[] otmp2 = new object[1];

        string digitextfirmasi = "";

        // The digitext setting reaches createHtmlFiles only when hf18 is "1"; otherwise an empty
        // string is passed.
        if (hf18.Value == "1")
        {
            digitextfirmasi = nsStcCls.StcCls.getWebConfigValue("digitext");
        }

        if (previewType.Value == "1")
        {
            try
            {
                // Each checkbox state is stored as "1" or "0" for 90 days so the next first load
                // can read it back.
                HttpCookie aCookie = new HttpCookie("edys_chknogetir");
                aCookie.Value = (chkNoGetir.Checked ? "1" : "0");
                aCookie.Expires = DateTime.Now.AddDays(90);
                Response.Cookies.Add(aCookie);

                HttpCookie aCookie2 = new HttpCookie("edys_chkparaf");
                aCookie2.Value = (chkParaf.Checked ? "1" : "0");
                aCookie2.Expires = DateTime.Now.AddDays(90);
                Response.Cookies.Add(aCookie2);

                HttpCookie aCookie3 = new HttpCookie("edys_chkOnayci");
                aCookie3.Value = (chkOnayci.Checked ? "1" : "0");
                aCookie3.Expires = DateTime.Now.AddDays(90);
                Response.Cookies.Add(aCookie3);
            }
            catch { }

            // konuId falls back to 0 when hf15 is empty or not a number.
            try { konuId = Convert.ToInt32(hf15.Value); }
            catch { konuId = 0; }

            using (nsAlnovia.gdba udb = new nsAlnovia.gdba())
            {
                udb.NewParam("@urid", uinf.UserID); // kim onaylacak
                udb.NewParam("@cikisbrm", gdbrm); // hangi birimden çıkacak
                udb.NewParam("@kayitbrm", gdbrm); // hangi birimden kaydedilecek                    
                udb.NewParam("@konuId", konuId);
                udb.NewParam("@vklusr", vklsbeid); // evrakı giriş yapan                    

                // @evrnogtr is added only when the box is checked; otherwise the procedure
                // receives no such parameter.
                if (chkNoGetir.Checked)
                {
                    udb.NewParam("@evrnogtr", true); //evrak numarası getirme seçeneği seçiliyse
                }

                udb.GetValues("sGidenEvrakOnizle", "namesurname, title, phone, mail, dosyaAdiMD5, namesurname2, title2, namesurname3, title3, evrakNo, shortnamesurname", ref pps, nsAlnovia.SQLObjectType.SProcedure);

                // hf2 is trimmed and one trailing ";" is removed before any looked-up text is
                // appended, e.g. "A;B; " becomes "A;B".
                hf2.Value = hf2.Value.Trim();

                if (hf2.Value.EndsWith(";"))
                {
                    hf2.Value = hf2.Value.Substring(0, hf2.Value.Length - 1);
                }

                // The prefix picks the lookup: "+-12" queries id 12 with rcType1 1 and appends the
                // result to hf2, "+12" uses rcType1 2 and "?12" uses rcType1 3, both replacing
                // hf2. The "+-" test must come first, or the '+' branch would parse "-12" as id
                // -12. Any other value leaves hf2 as it is.
                string vlItemVl = selectedItemValId.Value;
                if (vlItemVl.Length > 2 && vlItemVl[0] == '+' && vlItemVl[1] == '-')
                {
                    udb.ClearParams();
                    udb.NewParam("@sdbID", Convert.ToInt32(vlItemVl.Substring(2)));
                    udb.NewParam("@rcType1", 1);
                    udb.GetValues("ssDisiBirimDetay4", "alt_bilgi", ref otmp2, nsAlnovia.SQLObjectType.SProcedure);
                    // The lookup result is used only when exactly one non-null value came back.
                    if (otmp2 != null && otmp2.Length == 1 && otmp2[0] != null)
                    {
                        hf2.Value += otmp2[0].ToString();
                    }
                }
                else if (vlItemVl.Length > 1 && vlItemVl[0] == '+')
                {
                    udb.ClearParams();
                    udb.NewParam("@sdbID", Convert.ToInt32(vlItemVl.Substring(1)));
                    udb.NewParam("@rcType1", 2);
                    udb.GetValues("ssDisiBirimDetay4", "alt_bilgi", ref otmp2, nsAlnovia.SQLObjectType.SProcedure);
                    if (otmp2 != null && otmp2.Length == 1 && otmp2[0] != null)
                    {
                        hf2.Value = otmp2[0].ToString();
                    }
                }
                else if (vlItemVl.Length > 1 && vlItemVl[0] == '?')
                {
                    udb.ClearParams();
                    udb.NewParam("@sdbID", Convert.ToInt32(vlItemVl.Substring(1)));
                    udb.NewParam("@rcType1", 3);
                    udb.GetValues("ssDisiBirimDetay4", "alt_bilgi", ref otmp2, nsAlnovia.SQLObjectType.SProcedure);
                    if (otmp2 != null && otmp2.Length == 1 && otmp2[0] != null)
                    {
                        hf2.Value = otmp2[0].ToString();
                    }
                }

            }

            // When pps does not hold eleven values, the user is sent to timeout2.aspx and no PDF
            // is produced.
            if (pps != null && pps.Length == 11)
            {
                // The document number's tail from its last '-', dash included, goes to gi2bar with
                // the two-digit year and the user's subekalemID; "ABC-123" gives "-123", and a
                // number with no '-' after position 0 gives an empty string. strbarValue keeps
                // gi2bar's value and strbarImg64 the converted barcode.
                if (pps[9] != DBNull.Value && pps[9].ToString() != "")
                {
                    int tr = pps[9].ToString().LastIndexOf("-");
                    string binarySAveSyno = "";
                    if (tr > 0)
                    {
                        binarySAveSyno = pps[9].ToString().Substring(tr);
                    }

                    string evbarcodeValue = string.Empty;

                    DateTime gunMevcut = DateTime.Today;
                    gunMevcut = gunMevcut.Date;

                    string giorBarval = nsStcCls.StcCls.gi2bar(gunMevcut.ToString("yy"), uinf.subekalemID.ToString(), binarySAveSyno);
                    cf.strbarValue = giorBarval;
                    evbarcodeValue = nsStcCls.StcCls.getBarcodeForGidenEvrak_2(giorBarval);

                    cf.strbarImg64 = evbarcodeValue;
                }

                if (chkOnayci.Checked)
                {
                    // The placeholder text means no approver was chosen. A value starting with "{"
                    // and containing "}" is split on '[' into two parts, and the text after the
                    // last '(' in each becomes a username, dropping the last two characters of the
                    // first part and the last three of the second.
                    if (hf0.Value != "Kullanıcı seçiniz")
                    {
                        try
                        {
                            string username1fhtx = "";
                            string username2fhtx = "";

                            if (hf0.Value.IndexOf("{") == 0 && hf0.Value.IndexOf("}") > 0)
                            {
                                string[] kuds = hf0.Value.Split('[');

                                if (kuds != null && kuds.Length == 2)
                                {
                                    int p0;

                                    p0 = kuds[0].LastIndexOf('(');
                                    username1fhtx = kuds[0].Substring(p0 + 1, kuds[0].Length - p0 - 3).Trim();

                                    p0 = kuds[1].LastIndexOf('(');
                                    username2fhtx = kuds[1].Substring(p0 + 1, kuds[1].Length - p0 - 4).Trim();
                                }

                                int pp1,pp3;
                                
                                pp1 = hf0.Value.LastIndexOf('(');
                                pp3 = hf0.Value.LastIndexOf(" >> ");
                                if (pp3 > 0)
                                {
                                    oncatxt = hf0.Value.Substring(pp3+4,pp1-pp3-4).Trim();
                                }
                            }
                            else
                            {
                                // Plain form, e.g. "X >> Y (u1)": the username is the text between
                                // the last '(' and the final character, "u1", and oncatxt is the
                                // trimmed text between the last " >> " and that '(', "Y".
                                int pp1,pp2;
                                
                                pp1 = hf0.Value.LastIndexOf('(');
                                pp2 = hf0.Value.LastIndexOf(" >> ");
                                username1fhtx = hf0.Value.Substring(pp1 + 1, hf0.Value.Length - pp1 - 2).Trim();
                                if (pp2 > 0)
                                {
                                    oncatxt = hf0.Value.Substring(pp2 + 4, pp1 - pp2 - 4).Trim();
                                }
                            }

                            // sUsers20's varchar result is used only when it splits on ';' into
                            // exactly two parts. Any parsing or query exception is swallowed,
                            // leaving onayci1 empty, so the approver from pps is used further
                            // down.
                            using (nsAlnovia.gdba alnovia2 = new nsAlnovia.gdba())
                            {
                                alnovia2.NewParam("@username1", username1fhtx);
                                alnovia2.NewParam("@username2", username2fhtx);
                                nsAlnovia.ExType et2 = alnovia2.ExcQuery("sUsers20", nsAlnovia.SQLReturnType.RETURN_VALUE_VARCHAR, 110);
                                if (et2.NoError && et2.ReturnVal2!=null)
                                {
                                    string[] wds = et2.ReturnVal2.ToString().Split(';');
                                    if (wds != null && wds.Length == 2)
                                    {
                                        onayci1 = wds[0];
                                        onayci2 = wds[1];   
                                    }
                                }
                            }
                        }
                        catch { }
                    }

                }

                // The sender block comes from pps columns 0 to 3.
                cf.blgnmsrname = pps[0].ToString();
                cf.blgtitle = pps[1].ToString();
                cf.blgphone = pps[2].ToString();
                cf.blgmail = pps[3].ToString();

                // The single initials entry combines the short name, the sender title and today's
                // date in dd.MM.yyyy form.
                nsTmpTbl.ParafBlg[] pb = new nsTmpTbl.ParafBlg[1];
                pb[0] = new nsTmpTbl.ParafBlg();
                pb[0].adisoyadi = pps[10].ToString();
                pb[0].unvani = pps[1].ToString();
                pb[0].tarih = DateTime.Today.Date.ToString("dd.MM.yyyy");

                cf.gEvrakIlgi = hf5.Value;
                cf.gEvrakKonusu = hf6.Value;
                cf.giEvrAnaYaziDsy = ""; // bu alan editörün üstündeki Konu alanında kullanılıyordu 

                cf.gituru = nsStcCls.StcCls.Evrakturu2(Convert.ToInt16(hf7.Value));

                cf.onay1tarih = DateTime.Today.Date.ToString("dd.MM.yyyy");

                // An hf14 value longer than three characters that starts with "(T)" clears the
                // initials, attachments and both approver blocks; dagitim and bilgi are not
                // assigned in that branch.
                if (hf14.Value.Length > 3 && hf14.Value.Substring(0, 3) == "(T)")
                {
                    bisinanadan = true;
                }

                if (!bisinanadan)
                {
                    cf.htmlParaf = pb;
                    cf.ekler = hf4.Value;
                    cf.dagitim = hf16.Value;
                    cf.bilgi = hf17.Value;
                    // With the checkbox on and both parts found, approver 1's name is onayci1. Its
                    // title is onayci2, unless an oncatxt was parsed, in which case oncatxt
                    // becomes the title and onayci2 goes to onyekbilgi1. Otherwise pps columns 5
                    // and 6 are used.
                    if (chkOnayci.Checked && onayci1 != "" && onayci2 != "")
                    {
                        if (oncatxt == "")
                        {
                            cf.onynamesurname1 = onayci1;
                            cf.onytitle1 = onayci2;
                        }
                        else
                        {
                            cf.onynamesurname1 = onayci1;
                            cf.onytitle1 = oncatxt; // Şef
                            cf.onyekbilgi1 = onayci2;
                        }
                    }
                    else
                    {
                        cf.onynamesurname1 = pps[5].ToString();
                        cf.onytitle1 = pps[6].ToString();
                    }
                    cf.onynamesurname2 = pps[7].ToString();
                    cf.onytitle2 = pps[8].ToString();
                }
                else
                {
                    cf.htmlParaf = null;
                    cf.ekler = "";
                    cf.onynamesurname1 = "";
                    cf.onytitle1 = "";
                    cf.onynamesurname2 = "";
                    cf.onytitle2 = "";                        
                }

                // loadxFiles receives the decoded HTML first; createHtmlFiles then writes the PDF
                // into ms using hf2's address text, the document number from pps[9], the initials
                // flag and hf3.
                cf.loadxFiles(strHtmlFiles);
                cf.createHtmlFiles(true, "GidenEvrakOnizle.pdf", hf2.Value, "", DateTime.Today.Date, pps[9].ToString(), pars, hf3.Value, "", digitextfirmasi, ms);

                // The buffer is cleared and caching is disabled through several headers so every
                // preview is fetched anew; the PDF is shown inline as PrintPreview.pdf.
                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                Response.AddHeader("Expires", "0"); // a good idea
                Response.AddHeader("Pragma", "no-cache");
                Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                Response.AddHeader("Content-Disposition", "inline; filename=" + "PrintPreview.pdf");
                Response.ContentType = "application/pdf";

                Response.BinaryWrite(ms.ToArray());
                // Response.End stops page processing here, so the later previewType check is not
                // reached.
                Response.End();
                ms.Dispose();
                return;
            }
            else
            {
                Response.Redirect("timeout2.aspx?@=8");
            }
        }

        // Types "2", "3" and "4" share one path and are not told apart further in this method.
        if (previewType.Value == "2" || previewType.Value == "3" || previewType.Value == "4")
        {
            // For hf3 "-1" the decoded HTML is round-tripped through code page 28599, so any
            // character that code page cannot represent comes back as '?'. html2Pdf then returns
            // the PDF bytes, which are written directly.
            if (hf3.Value == "-1") 
            {
                byte[] d = System.Text.Encoding.GetEncoding(28599).GetBytes(strHtmlFiles);//Latin5 bytes
                string ss = System.Text.Encoding.GetEncoding(28599).GetString(d);
                createGiEvrak1 cf2 = new createGiEvrak1();
                d = cf2.html2Pdf(ss,10,10,10,10, 0, false, 0, "");

                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                Response.AddHeader("Expires", "0"); // a good idea
                Response.AddHeader("Pragma", "no-cache");
                Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
                Response.AddHeader("Content-Disposition", "inline; filename=" + "PrintPreview.pdf");
                Response.ContentType = "application/pdf";

                Response.BinaryWrite(d);
                Response.End();
                ms.Dispose();
                return;
            }

            nsAlnovia.ExType et = new nsAlnovia.ExType();
            // Every letterhead, approver and barcode field is blanked and the sender comes from
            // the current user, so only the posted HTML content is rendered, with today's date, no
            // document number and initials off.
            cf.giEvrAnaYaziDsy = "";
            cf.blgnmsrname = uinf.NameSurname;
            cf.blgtitle = uinf.UTitle;
            cf.blgphone = "";
            cf.blgmail = "";
            cf.ekler = "";
            cf.dagitim = "";
            cf.bilgi = "";
            cf.gEvrakIlgi = "";
            cf.gEvrakKonusu = "";
            cf.gituru = "";
            cf.onynamesurname1 = "";
            cf.onynamesurname2 = "";
            cf.onytitle1 = "";
            cf.onytitle2 = "";
            cf.onay1tarih = "";
            cf.strbarImg64 = "";

            cf.loadxFiles(strHtmlFiles);
            cf.createHtmlFiles(true, "GidenEvrakOnizle.pdf", "", "", DateTime.Today, "", false, hf3.Value, "", digitextfirmasi, ms);

            Response.Clear();
            Response.Cache.SetNoStore();
            Response.BufferOutput = true;
            Response.AddHeader("Expires", "0"); // a good idea
            Response.AddHeader("Pragma", "no-cache");
            Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
            Response.AddHeader("Content-Disposition", "inline; filename=" + "PrintPreview.pdf");
            Response.ContentType = "application/pdf";

            Response.BinaryWrite(ms.ToArray());
            Response.End();
            ms.Dispose();
        }
    }

    /// <summary>
    /// When Page_Load has already rendered a PDF and ended the response (hfx "1"), this handler
    /// does not run.
    /// </summary>
    protected void btnPreview2_Click(object sender, ImageClickEventArgs e)
    {
        preparePreview();
    }
}
