/*
 * Builds a criteria form for analyses defined in the edys_analiz.xml file under the "xFiles"
 * folder. On first load it lists the analyses allowed for the user's type. Each option value is
 * "id;hash", where the hash covers the id, the session ID, a fixed suffix and ixfx.lnk. When the
 * selection changes, the handler checks that hash and reads the chosen analysis node. It fills
 * hidden fields with the procedure data, the result columns and one descriptor per criterion, and
 * signs each of them with a hash using its own suffix. It also writes an HTML table of inputs,
 * using prepareDrpBx for each criterion's operator select.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Xml;
using System.Xml.Linq;
using fscls;
using nsStcCls;
using nsAlnovia;

public partial class evrak_analiz : System.Web.UI.Page
{
    /// <summary>
    /// The array index equals the operator code placed before the semicolon; {0} is filled with the
    /// hash of that code.
    /// </summary>
    private readonly string[] DrpOptions = new string[10] {"<option value=\"0;{0}\">Arasında</option>\r\n", "<option value=\"1;{0}\">Eşit</option>\r\n", "<option value=\"2;{0}\">Eşit Değil</option>\r\n",
                                                            "<option value=\"3;{0}\">Büyük</option>\r\n", "<option value=\"4;{0}\">Küçük</option>\r\n", "<option value=\"5;{0}\">Büyük Eşit</option>\r\n",
                                                            "<option value=\"6;{0}\">Küçük Eşit</option>\r\n", "<option value=\"7;{0}\">İle Biter</option>\r\n", "<option value=\"8;{0}\">İle Başlar</option>\r\n", "<option value=\"9;{0}\">İçerir</option>\r\n"};

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    nsUser.UserInf uinf = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        uinf = nsUser.GetUserInf.GetUsrInf();
        // Response.Redirect(string) ends the response, so uinf is non-null for the code below and
        // for the change handler.
        if (uinf == null) Response.Redirect("ivldusr.aspx");

        nsUser.PgScrt PS = new nsUser.PgScrt();
        nsTmpTbl.PagePermission2User pg = PS.getPagePermissions("evrak_analiz.aspx", uinf.UserID, uinf.usrGropPermsId);
        // Users without the enter permission for this page are sent to the timeout page.
        if (pg.idEnter == false) Response.Redirect("timeout.aspx?@=4");

        // The analysis list is built only on the first request; postbacks reuse the existing
        // items.
        if (!IsPostBack)
        {
            // The config value is concatenated directly with the file name, so it must end with a
            // path separator.
            XDocument xd = XDocument.Load(StcCls.getWebConfigValue("xFiles") + "edys_analiz.xml");
            XElement xe = xd.Root;

            string _uType = uinf.UserType.ToString();
            foreach (XElement _Analiz in xe.Elements())
            {
                // analizTipi is a comma list of user types: "2,3" shows the analysis to UserType 2
                // or 3, and a "0" entry shows it to every user.
                string _analizTipi = _Analiz.Attribute("analizTipi").Value;
                string[] _aTArr = _analizTipi.Split(',');
                bool _uTypeOk = false;
                if (_aTArr != null && _aTArr.Length > 0)
                {
                    foreach (string dtip in _aTArr)
                    {
                        if (_uType == dtip || dtip == "0")
                        {
                            _uTypeOk = true;
                            break;
                        }
                    }
                }//koşulsuz buradan geçecektir ...

                // The value is "id;hash", where hash is Str2SHA of id + session ID + the fixed
                // suffix + ixfx.lnk. The change handler recomputes the hash, so the suffix must stay the same
                // in both places.
                if (_uTypeOk)
                    drpAnalizler.Items.Add(new System.Web.UI.WebControls.ListItem(_Analiz.Attribute("tanim").Value, _Analiz.Attribute("analizId").Value + ";" + (_Analiz.Attribute("analizId").Value + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()));
            }
            // The placeholder uses id -1 with the same hash scheme, so it passes the handler's
            // check, and the handler then builds nothing because -1 is not above 0.
            drpAnalizler.Items.Insert(0, new System.Web.UI.WebControls.ListItem("Analiz seçiniz", "-1;" + ("-1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()));
        }
    }

    /// <summary>
    /// Analiz kriterleri için gerekli kriterin <select> elementini üretiyor.
    /// Örn. Olası Değerler: 'Arasında','Eşit','Büyük','Küçük','Büyük Eşit','Küçük Eşit' / 'Eşit','Büyük','Küçük','Büyük Eşit','Küçük Eşit'
    /// </summary>
    /// <param name="alanTipi">Oluşturulacak select'in kriteri (bool,string,int,float,date).</param>
    /// <param name="defoprt">Varsayılan opr (0-9 arası rakam, = Arasında, Eşit, Eşit Değil, Büyük, Küçük, Büyük Eşit, Küçük Eşit triming, bitiş, içerir).</param>
    /// <returns>Olası kriterlerden oluşan <select> elementi HTML olarak geri döndürülüyor.</returns>
    private string prepareDrpBx(string alanTipi, string nesneID, string defoprt)
    {
        string shtml = String.Empty;
        // sdefoprt stays -1 unless defoprt parses to a number from 0 to 9.
        short sdefoprt = -1;        
        string drpOpText = "<option value=\"-1;{0}\">-------------</option>\r\n";

        // A valid default operator is emitted first, followed by a "-1" dashed separator, so it is
        // the option the browser shows initially. For example, defoprt "3" with "int" gives 3, -1,
        // then 1 to 6, so code 3 appears twice.
        if (defoprt != "" && short.TryParse(defoprt, out sdefoprt) && sdefoprt >= 0 && sdefoprt <= 9)//<-----opDef
        {
            shtml += String.Format(DrpOptions[sdefoprt], (Convert.ToString(sdefoprt) + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(drpOpText, ("-1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());
        }

        // Code sets by type: int, float and date get 1–6; bool gets 1–2; string gets 1, 2, 7, 8
        // and 9; any other type gets only 1.
        if (alanTipi == "int" || alanTipi == "float" || alanTipi == "date")
        {
            shtml = shtml + String.Format(DrpOptions[1], ("1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA())
                    + String.Format(DrpOptions[2], ("2" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[3], ("3" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[4], ("4" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA())
                    + String.Format(DrpOptions[5], ("5" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[6], ("6" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());            
        }
        else if (alanTipi == "bool")
        {
            shtml = shtml + String.Format(DrpOptions[1], ("1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA())
                    + String.Format(DrpOptions[2], ("2" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());
        }
        else if (alanTipi == "string")
        {
            shtml = shtml + String.Format(DrpOptions[1], ("1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[2], ("2" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA())
                    + String.Format(DrpOptions[7], ("7" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[8], ("8" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA()) + String.Format(DrpOptions[9], ("9" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());
        }
        else {
            shtml += String.Format(DrpOptions[1], ("1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());
        }

        // nesneID must be non-empty. A leading '+' marks a range criterion: code 0 is appended and
        // the '+' is dropped from the select's name and id.
        if (nesneID[0] == '+')
        {
            shtml += String.Format(DrpOptions[0], ("0" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA());
            // For example, "+tarih" yields name and id "drpopr_tarih", which matches the select
            // name recorded in that criterion's _hdn1_ descriptor.
            shtml = "<select name=\"drpopr_" + nesneID.Substring(1) + "\" id=\"drpopr_" + nesneID.Substring(1) + "\">" + shtml + "</select>";
        }
        else
        {
            shtml = "<select name=\"drpopr_" + nesneID + "\" id=\"drpopr_" + nesneID + "\">" + shtml + "</select>";
        }

        return shtml;
    }

    protected void drpAnalizler_SelectedIndexChanged(object sender, EventArgs e)
    {
        string drpSelVal = drpAnalizler.SelectedValue;
        string[] drpSelValArr = drpSelVal.Split(';');
        int aID = -1; //analiz ID
        // All outputs and hidden fields are cleared first, so any early return leaves an empty
        // form instead of criteria from the previous selection.
        dvAnalizHtm.InnerHtml = "";
        lblInfo.Text = "";
        _hdn1_.Value = "";
        _hdn2_.Value = "";
        _hdn3_.Value = "";
        _hdn4_.Value = "";
        _hdn5_.Value = "";
        _hdn6_.Value = "";
        _hdnx_.Value = "";
        // The value must split into exactly two parts; any extra ';' makes it fail here.
        if (drpSelValArr == null || drpSelValArr.Length != 2)
        {
            lblerr.Text = "Beklenmeyen değer! [e-anlz-1]";
            return;
        }
        // The hash is recomputed with the current session ID, so a value whose id was altered, or
        // which was issued in another session, is rejected.
        if (drpSelValArr[1] != (drpSelValArr[0] + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA())
        {
            lblerr.Text = "Doğrulama başarısız! [e-anlz-2]";
            return;
        }//Eğer selectedValue = "-1" dönerse script taraflı güvenlik gereği işlem iptal dikiliyor, çünkü -1 seçilmişse zaten işlem olmaz.
        aID = Convert.ToInt32(drpSelValArr[0]);
        // An id of zero or less, such as the -1 placeholder, leaves the form empty.
        if (aID > 0)//aID geçerli bir analiz id sine sahipse ...
        {
            dvAnalizHtm.InnerHtml = "<br /><b>Analiz Kriterleri:</b><br /><table>";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(StcCls.getWebConfigValue("xFiles") + "edys_analiz.xml");
            // This XPath selects the root analizler element only when it has an analiz child with
            // this id. For aID 7 it is "analizler[analiz/@analizId=7]", giving one node if the id
            // exists and none otherwise. The later queries then look for the matching analiz
            // beneath that root.
            XmlNodeList analizList = xmlDoc.SelectNodes("analizler[analiz/@analizId=" + aID + "]");

            if (analizList == null)
            {
                lblerr.Text = "Beklenmeyen değer![e-anlz-3]";
                return;
            }
            if (analizList.Count != 1)
            {
                lblerr.Text = "Bir değer bekleniyordu![e-anlz-4]";
                return;
            }

            // _hdn3_ holds "procName;procType;paramType", and _hdn4_ signs it with its own suffix,
            // which any code checking it must reproduce.
            _hdn3_.Value = analizList[0].SelectSingleNode("analiz[@analizId=" + aID + "]/procName").InnerText + ";" + analizList[0].SelectSingleNode("analiz[@analizId=" + aID + "]/procType").InnerText
                            + ";" + analizList[0].SelectSingleNode("analiz[@analizId=" + aID + "]/paramType").InnerText;
            _hdn4_.Value = (_hdn3_.Value + uinf.sesID + "q?0n_X9" + fscls.ixfx.lnk).Str2SHA();

            lblInfo.Text = analizList[0].SelectSingleNode("analiz[@analizId=" + aID + "]/analizAciklama").InnerText;

            XmlNodeList tmpList = null;
            tmpList = analizList[0].SelectNodes("analiz[@analizId=" + aID + "]/geriyeDonecekAlanlar/alan");
            foreach (XmlNode alan in tmpList)
            {
                // Each returned column adds "[gercek,gorunen];", for example
                // "[ad,Adı];[tarih,Tarih];".
                _hdn5_.Value = _hdn5_.Value + "[" + alan.Attributes["gercek"].Value + "," + alan.Attributes["gorunen"].Value + "];";
            }
            // _hdn6_ signs the complete column list with a separate suffix.
            _hdn6_.Value = (_hdn5_.Value + uinf.sesID + "q70W-b?" + fscls.ixfx.lnk).Str2SHA();

            tmpList = analizList[0].SelectNodes("analiz[@analizId=" + aID + "]/sorgulanabilirAlanlar/salan");
            foreach (XmlNode salan in tmpList)
            {
                // The doldur and dProc attributes and every child element read below must exist; a
                // missing one throws a NullReferenceException on .Value or .InnerText.
                string _bDoldur = salan.Attributes["doldur"].Value;
                string _dProc = salan.Attributes["dProc"].Value;
                
                string _etiket = salan["etiket"].InnerText;
                string _alanTipi = salan["alanTipi"].InnerText;
                string _nesneTipi = salan["nesneTipi"].InnerText;
                string _nesneUzunluk = salan["nesneUzunluk"].InnerText;                
                string _nesneID = salan["nesneID"].InnerText;
                string _nesneDefVal = salan["nesneDefVal"].InnerText;
                string _oprDefVal = salan["oprtDefVal"].InnerText;
                string _nesneReadOnly = salan["nesneReadOnly"].InnerText;
                string _nesneHID = salan["nesneHID"].InnerText;

                string _sqlparamName = salan["sqlparamName"].InnerText;
                string _listPage = salan["listPage"].InnerText;
                string _zorunlu = salan["zorunlu"].InnerText;

                string _hiddns = "";
                string _listIcon = "";
                string _dYtarih = "", _dSTarih = ""; int _gunFark = 0;
                //Analizin dolduracağı drop down için SelectedValue değerleri taşınıyor.
                if (!String.IsNullOrEmpty(_dProc) && !String.IsNullOrEmpty(_bDoldur) && _bDoldur == "1")
                {
                    if (_dProc.IndexOf("anlz") > -1)
                    {
                        string _dddVal = salan.Attributes["dVal"].Value;
                        string _dddText = salan.Attributes["dText"].Value;
                        string _dDefText = salan.Attributes["dDefText"].Value;
                        string _dParams = salan.Attributes["dParams"].Value; //Prosedüre parametre gerekirse virgül ile ayrılmış pID,evSahibiID,5, vb gibi gelebilir, gelen paramların hepsini nullable geçebilirsin.

                        string[] _dsplArr = null;
                        // dParams is a comma list in which only %urid, %subeID, %kalemID and
                        // %anakalemID map to values from uinf; any other token leaves its slot in
                        // newParams null.
                        if (_dParams.Trim() != "") _dsplArr = _dParams.Split(',');

                        NewSqlParam[] newParams = null;
                        if (_dsplArr != null)
                        {
                            newParams = new NewSqlParam[_dsplArr.Length];

                            for (int l = 0; l < _dsplArr.Length; l++)
                            {
                                if (_dsplArr[l] == "%urid")
                                    newParams[l] = new NewSqlParam("urid", SqlDbType.Int, uinf.UserID);
                                else if (_dsplArr[l] == "%subeID")
                                    newParams[l] = new NewSqlParam("subeID", SqlDbType.Int, uinf.sb_ID);
                                else if (_dsplArr[l] == "%kalemID")
                                    newParams[l] = new NewSqlParam("kalemID", SqlDbType.Int, uinf.subekalemID);
                                else if (_dsplArr[l] == "%anakalemID") 
                                    newParams[l] = new NewSqlParam("anakalemID", SqlDbType.Int, uinf.anakalemID);
                            }
                        }

                        // From here _bDoldur changes from a flag into the option HTML; the default
                        // option carries the hashed -1 value, like the analysis placeholder.
                        if (_dDefText != "") _bDoldur = "<option value=\"-1;" + ("-1" + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA() + "\">" + _dDefText + "</option>";
                        using (gdba tmpdbs = new gdba())
                        {
                            DataTable _dtDoldur = new DataTable();
                            if (_dsplArr != null)
                                tmpdbs.FillObj<DataTable>(ref _dtDoldur, _dProc, "", false, newParams);
                            else
                                tmpdbs.FillObj<DataTable>(ref _dtDoldur, _dProc, "", false, new NewSqlParam[0]);

                            if (_dtDoldur != null)
                            {
                                foreach (DataRow dr in _dtDoldur.Rows)
                                {
                                    // Each row becomes an option whose value is "dVal;hash" and
                                    // whose text is taken from the dText column.
                                    _bDoldur = _bDoldur + "<option value=\"" + dr[_dddVal] + ";" + (dr[_dddVal].ToString() + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk).Str2SHA() + "\">" + dr[_dddText] + "</option>";
                                }
                                _dtDoldur.Dispose();
                            }
                        }//using last//
                    }
                    else _bDoldur = ""; 
                }
                else _bDoldur = "";

                // The hidden input gives the list page a separate target when nesneHID is set.
                if (!String.IsNullOrEmpty(_nesneHID)) _hiddns = "<input id=\"" + _nesneHID + "\" type=\"hidden\" />";
                if (!String.IsNullOrEmpty(_listPage))
                {
                    // The list icon opens listPage and targets the hidden input if there is one,
                    // otherwise the visible input.
                    if (_nesneHID == "")
                        _listIcon = "<label onclick=\"_openXPage('" + _nesneID + "','" + _listPage + "');\">&nbsp;....</label>";
                    else
                        _listIcon = "<label onclick=\"_openXPage('" + _nesneHID + "','" + _listPage + "');\">&nbsp;....</label>";
                }
                if (_nesneReadOnly == "1") _nesneReadOnly = "readonly=\"readonly\"";
                else _nesneReadOnly = "";

                if (_nesneTipi == "edt")
                {
                    // The default is either a literal value, which goes into the first box, or
                    // "%tarihN", which sets a date range. A value starting with '%' but without
                    // "%tarih" leaves both boxes empty.
                    if (_nesneDefVal != "") /// # (tarih veya diğer defval) ya da %tarih+5 %tarih-5 ...
                    {
                        if (_nesneDefVal[0] == '%')
                        {
                            if (_nesneDefVal.IndexOf("%tarih") > -1)
                            {
                                // Substring(6) skips "%tarih". "-5" puts today minus five days in
                                // the first box and today in the second, and "+5" gives today and
                                // today plus five. Unparseable text leaves 0, so both boxes get
                                // today.
                                int.TryParse(_nesneDefVal.Substring(6), out _gunFark);
                                if (_gunFark < 0)
                                {
                                    _dYtarih = DateTime.Now.Date.AddDays(_gunFark).ToString("dd.MM.yyyy");
                                    _dSTarih = DateTime.Now.Date.ToString("dd.MM.yyyy");
                                }
                                else if (_gunFark > 0)
                                {
                                    _dYtarih = DateTime.Now.Date.ToString("dd.MM.yyyy");
                                    _dSTarih = DateTime.Now.Date.AddDays(_gunFark).ToString("dd.MM.yyyy");
                                }
                                else
                                {
                                    _dYtarih = DateTime.Now.Date.ToString("dd.MM.yyyy");
                                    _dSTarih = DateTime.Now.Date.ToString("dd.MM.yyyy");
                                }
                            }
                        }
                        else _dYtarih = _nesneDefVal; //#Varsayılan tarih#
                    }

                    // A leading '+' marks a range with two text boxes, whose ids end in 1 and 2.
                    // The descriptor's last field is 1 for a range and 0 otherwise.
                    if (_nesneID[0] == '+')
                    {
                        // The descriptor layout is
                        // [nesneID,nesneTipi,sqlparamName,alanTipi,zorunlu,nesneHID,operator
                        // select name,range flag];.
                        _hdn1_.Value = _hdn1_.Value + "[" + _nesneID + "," + _nesneTipi + "," + _sqlparamName + "," + _alanTipi + "," + _zorunlu + "," + _nesneHID + ",drpopr_" + _nesneID.Substring(1) + ",1];";
                        dvAnalizHtm.InnerHtml += "<tr><td>" + _etiket + "</td><td>:</td><td>" + _hiddns + "<input name=\"" + _nesneID.Substring(1) + "1\" id=\"" + _nesneID.Substring(1) + "1\" " + _nesneReadOnly + "type=\"text\" value=\"" + _dYtarih + "\" style=\"width:" + _nesneUzunluk + "\" /><input name=\"" + _nesneID.Substring(1) + "2\" id=\"" + _nesneID.Substring(1) + "2\" " + _nesneReadOnly + "type=\"text\" value=\"" + _dSTarih + "\" style=\"width:" + _nesneUzunluk + "\" />" +
                            _listIcon + "&nbsp;" + prepareDrpBx(_alanTipi, _nesneID, _oprDefVal) + "</td></tr>\r\n";
                        // _hdnx_ collects the ids of date inputs, each followed by ';', so a date
                        // range adds both box ids.
                        if (_alanTipi == "date") _hdnx_.Value = _hdnx_.Value + _nesneID.Substring(1) + "1;" + _nesneID.Substring(1) + "2;";
                    }
                    else
                    {
                        _hdn1_.Value = _hdn1_.Value + "[" + _nesneID + "," + _nesneTipi + "," + _sqlparamName + "," + _alanTipi + "," + _zorunlu + "," + _nesneHID + ",drpopr_" + _nesneID + ",0];";
                        dvAnalizHtm.InnerHtml += "<tr><td>" + _etiket + "</td><td>:</td><td>" + _hiddns + "<input name=\"" + _nesneID + "\" id=\"" + _nesneID + "\" " + _nesneReadOnly + "type=\"text\" value=\"" + _dYtarih + "\" style=\"width:" + _nesneUzunluk + "\" />" +
                            _listIcon + "&nbsp;" + prepareDrpBx(_alanTipi, _nesneID, _oprDefVal) + "</td></tr>\r\n";
                        if (_alanTipi == "date") _hdnx_.Value = _hdnx_.Value + _nesneID + ";";
                    }
                }
                else if (_nesneTipi == "chk")
                {
                    // Checkboxes get no operator select, so the select-name slot in the descriptor
                    // is empty.
                    _hdn1_.Value = _hdn1_.Value + "[" + _nesneID + "," + _nesneTipi + "," + _sqlparamName + "," + _alanTipi + "," + _zorunlu + "," + _nesneHID + ",,0];";
                    dvAnalizHtm.InnerHtml += "<tr><td>" + _etiket + "</td><td>:</td><td>" + _hiddns + "<input name=\"" + _nesneID + "\" id=\"" + _nesneID + "\" type=\"checkbox\" style=\"width:" + _nesneUzunluk + "\" />" + _listIcon + "</td><td>&nbsp;</td></tr>\r\n";
                }
                else if (_nesneTipi == "drp" && _bDoldur != "")
                {
                    _hdn1_.Value = _hdn1_.Value + "[" + _nesneID + "," + _nesneTipi + "," + _sqlparamName + "," + _alanTipi + "," + _zorunlu + "," + _nesneHID + ",,0];";
                    dvAnalizHtm.InnerHtml += "<tr><td>" + _etiket + "</td><td>:</td><td>" + _hiddns + "<select name=\"" + _nesneID + "\" id=\"" + _nesneID + "\" style=\"width:" + _nesneUzunluk + "\">" + _bDoldur + "</select>" + _listIcon + "</td><td>&nbsp;</td></tr>\r\n";
                }
                else if (_nesneTipi == "hprmt")
                {
                    // An hprmt criterion renders no HTML. Its descriptor carries the default value
                    // and the default operator in the slots other types use for nesneHID and the
                    // select name.
                    _hdn1_.Value = _hdn1_.Value + "[" + _nesneID + "," + _nesneTipi + "," + _sqlparamName + "," + _alanTipi + "," + _zorunlu + "," + _nesneDefVal + "," + _oprDefVal + ",0];";
                }
                
            }//foreach ilk//
            // _hdn2_ signs the whole criteria descriptor list with its own suffix, after every
            // criterion has been appended.
            _hdn2_.Value = (_hdn1_.Value + uinf.sesID + "a_0N?x9" + fscls.ixfx.lnk).Str2SHA();

            // The table is closed and a submit button is added that posts the filled criteria.
            dvAnalizHtm.InnerHtml += "</table><br /><input id=\"Submit1\" class=\"prbtn\" type=\"submit\" value=\"Analiz Hazırla\" />";
        }//if //xml doc//
    }
}
