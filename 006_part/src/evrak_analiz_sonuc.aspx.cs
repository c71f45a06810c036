/*
 * Turns three signed, posted parameter strings into a filtered query and renders its rows as an
 * HTML table. The parameter strings name a database object, the columns to show, and the filter
 * conditions. Page_Load checks the user and the page permission, then checks each string against a
 * signature tied to the session. It parses the strings into column and condition lists, fills each
 * condition from the form or from the user's info, and joins the condition texts from
 * prepareCondition and pText with AND. For type "1" it runs the object through gdba.FillObj, and
 * btnReport1_Click later exports the rendered ltrx text. getElementVal reads and type-checks
 * single form fields and reports any failure as the marker "#null".
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;

using nsAlnovia;
using nsStcCls;
using fscls;
using nsErr;
using nsUser;
using nsLog;

public partial class evrak_analiz_sonuc : System.Web.UI.Page
{
    /// <summary>
    /// Set at the start of every request in Page_Load. getElementVal reads its sesID to check
    /// dropdown signatures, so it must be assigned before any form value is read.
    /// </summary>
    UserInf uinf;

    protected void Page_Load(object sender, EventArgs e)
    {

        // Response.Redirect(string) ends the response, so a null user never reaches the permission
        // lookup below.
        uinf = GetUserInf.GetUsrInf();

        if (uinf == null)
        {
             Response.Redirect("ivldusr.aspx");
        }

        // Cleared on every request; it is refilled only further down, when the SQL preview
        // conditions all hold.
        lblSQL.Text = "";

        PgScrt akp = new PgScrt();
        // Permissions are looked up under the analysis page's name, not this page's, so both pages
        // share one permission set. idEnter gates entry here; idDetail and idPageLog later gate
        // the SQL preview.
        nsTmpTbl.PagePermission2User pageSettings = akp.getPagePermissions("evrak_analiz.aspx", uinf.UserID, uinf.usrGropPermsId);

        
        if (!pageSettings.idEnter)
        {
            Response.Redirect("timeout.aspx?@=4");
        }


        // All the work runs only on the first request. On a postback such as the report buttons,
        // btnReport1_Click reads ltrx.Text, so it depends on the table rendered here being kept.
        if (!IsPostBack)
        {
            string tblNamex = "";
            string tipx = "";
            string colTitlex = "";

            // The six hidden fields come in pairs: _hdn1_, _hdn3_ and _hdn5_ carry the values, and
            // the next field of each pair carries that value's signature.
            string s1 = Request.Form["_hdn1_"].ToString();
            string s1x = Request.Form["_hdn2_"].ToString();
            string s2 = Request.Form["_hdn3_"].ToString();
            string s2x = Request.Form["_hdn4_"].ToString();
            string s3 = Request.Form["_hdn5_"].ToString();
            string s3x = Request.Form["_hdn6_"].ToString();

            // All six fields must be non-empty; otherwise the else branch at the end shows the
            // could-not-read message.
            if ((!string.IsNullOrEmpty(s1)) && (!string.IsNullOrEmpty(s1x)) && (!string.IsNullOrEmpty(s2)) &&
                (!string.IsNullOrEmpty(s2x)) && (!string.IsNullOrEmpty(s3)) && (!string.IsNullOrEmpty(s3x)))
            {
                // Each value is re-signed with the session id, a fixed suffix and ixfx.lnk, then
                // compared with the posted signature. Each of the three fields uses a different
                // suffix, so a signature from one field or from another session does not match.
                if (fscls.ixfx.Str2SHA(s1 + uinf.sesID + "a_0N?x9" + fscls.ixfx.lnk) != s1x)
                {
                    ltrx.Text = "Doğrulama hatalı";
                    return;
                }

                if (fscls.ixfx.Str2SHA(s2 + uinf.sesID + "q?0n_X9" + fscls.ixfx.lnk) != s2x)
                {
                    ltrx.Text = "Doğrulama hatalı";
                    return;
                }

                if (fscls.ixfx.Str2SHA(s3 + uinf.sesID + "q70W-b?" + fscls.ixfx.lnk) != s3x)
                {
                    ltrx.Text = "Doğrulama hatalı";
                    return;
                }

                // Replacement runs only after the signatures are checked, because the signatures
                // cover the raw posted text. Running it earlier could change that text and fail
                // the comparison.
                s1 = StcCls.ReplaceExSQL(s1);
                s2 = StcCls.ReplaceExSQL(s2);
                s3 = StcCls.ReplaceExSQL(s3);
     
                string buttonTxt = s1;

                // s1 holds the conditions, s2 holds exactly three parts (object name, query type,
                // parameter mode), and s3 holds the display columns. Every list is separated by
                // ';'.
                string[] elements = buttonTxt.Split(';');
                string[] colNames = s2.Split(';');
                string[] inColDetail = s3.Split(';');

                bool isErrorx = false;

              

                // A trailing ';' leaves an empty last piece, so one real entry still gives a
                // length of 2. For example "X;" splits into "X" and "". The loops below stop at
                // Length - 1 to skip that piece.
                if ((elements == null) || (elements.Length < 2))
                {
                    ltrx.Text = "Değer bekleniyordu (1)!";
                    return;
                }


                if ((colNames == null) || (colNames.Length != 3))
                {
                    ltrx.Text = "Değer bekleniyordu (2)!";
                    return;
                }

                if ((inColDetail == null) || (inColDetail.Length < 2))
                {
                    ltrx.Text = "Değer bekleniyordu (3)!";
                    return;
                }

                tblNamex = colNames[0];
                tipx = colNames[1];
                colTitlex = colNames[2];

                // The object name must contain "anlz" somewhere. Any other name is refused before
                // it reaches FillObj.
                if (tblNamex.IndexOf("anlz") == -1)
                {
                    ltrx.Text = "Erişilecek nesne geçersiz!";
                    return;
                }




                // Each condition entry must be at least 10 characters long and loses its first and
                // last character. A 10-character entry therefore becomes 8 characters. Any short
                // entry stops parsing with a parameter error.
                for (int i = 0; i < elements.Length - 1; i++)
                {
                    if (elements[i].Length < 10)
                    {
                        isErrorx = true; 
                        break;
                    }
                    elements[i] = elements[i].Substring(1, elements[i].Length - 2);
                }

                // Column entries need at least 3 characters and are trimmed in the same way, so
                // the shortest entry keeps one character.
                for (int i = 0; i < inColDetail.Length - 1; i++)
                {
                    if (inColDetail[i].Length < 3)
                    {
                        isErrorx = true;
                        break;
                    }
                    inColDetail[i] = inColDetail[i].Substring(1, inColDetail[i].Length - 2);
                }



                
                if (isErrorx)
                {
                    ltrx.Text = "Parametreler geçerli değer içermiyor!";
                    return;
                }


                List<analizColumns> analizCol = new List<analizColumns>();
                List<analizCnd> analizCond = new List<analizCnd>();



                // Each column entry is "name,title". The name is used later to look up cells in
                // the result rows, and the title becomes a header cell; clType stays empty.
                isErrorx = false;
                for (int i = 0; i < inColDetail.Length - 1; i++)
                {

                    string[] cx = inColDetail[i].Split(',');

                    if (cx[0].Length < 1)
                    {
                        isErrorx = true;
                        break;
                    }
                    analizCol.Add(new analizColumns { clName = cx[0], clTitle = cx[1], clType = "" });
                }
                if (isErrorx)
                {
                    ltrx.Text = "Alanlar geçerli uzunlukta değil!";
                    return;
                }


                                                                                            //1 nesne tipi : pmt-drp-edt
                                                                                            //2 sqlparamname
                                                                                            //3 alan tipi : string-date-int-double
                                                                                            //4 zorunlu : 0/1
                                                                                            //5 post id
                                                                                            //6 operator
                                                                                            //7 ikili alan : 0/1

                //aradaki ',' karakterlerinin '#' karakterlerine dönük şekilde degiştirilmesi 
                //switch between ',' character to '#' character
                //ex : dbo.fn_selectedResult(/i/p,/r/r) => dbo.fn_selectedResult(/i/p#/r/r)

                isErrorx = false;
                // Each condition must split into exactly eight parts. cx[0] is the control id,
                // optionally prefixed with '+', and cx[1] to cx[7] follow the numbered legend
                // above in order; any other count stops with an error.
                for (int i = 0; i < elements.Length-1; i++)
                {
                    string[] cx = elements[i].Split(',');

                    if (cx.Length == 8)
                    {
                        // '#' is turned back into ',' only after the split, so a parameter text
                        // that holds commas does not change the eight-part count.
                        cx[2] = cx[2].Replace("#", ",");

                        // A '+' prefix marks a pair of controls. For "+abc" the controls are
                        // "abc1" and "abc2", and a name text "x/y" gives sqlparamName1 "x" and
                        // sqlparamName2 "y".
                        if (cx[0][0] == '+')
                        {
                            string[] sqlParameters = cx[2].Split('/');
                            if ((sqlParameters == null) || (sqlParameters.Length <1))
                            {
                                isErrorx = true;
                                break;
                            }
                            if (sqlParameters.Length == 1)
                            {
                                // When there is no '/', the one name serves both ends of the pair.
                                // Any names after the second are ignored.
                                sqlParameters = new string[] { cx[2], cx[2] };
                            }

                            analizCond.Add(new analizCnd { alanTipi = cx[3], nesneID1 = cx[0].Substring(1) + "1", nesneHID = cx[5], nesneHIDVal = "",
                                                            nesneID1Val = "", nesneID2 = cx[0].Substring(1) + "2", nesneID2Val = "", nesneTipi = cx[1],
                                                            sqlparamName1 = sqlParameters[0], sqlparamName2 = sqlParameters[1], zorunlu = cx[4],
                                                            drpopr = cx[6], drpoprVal = "",ikiliAlan = cx[7]});
                        }
                        else
                        {
                            // A single control leaves nesneID2 empty, so no second value is ever
                            // read for it.
                            analizCond.Add(new analizCnd { alanTipi = cx[3], nesneID1 = cx[0], nesneHID = cx[5], nesneHIDVal = "",
                                                            nesneID1Val = "", nesneID2 = "", nesneID2Val = "", nesneTipi = cx[1],
                                                            sqlparamName1 = cx[2], sqlparamName2 = "", zorunlu = cx[4], drpopr = cx[6], drpoprVal = "",
                                                            ikiliAlan = cx[7] });
                        }


                        


                    }
                    else
                    {
                        isErrorx = true;
                        break;
                    }
                }


               

                if (isErrorx)
                {
                    ltrx.Text = "İç parametreler geçerli uzunlukta değil!";
                    return;
                }

                isErrorx = false;

                if (analizCond.Count == 0)
                {
                    ltrx.Text = "Değer bekleniyordu!";
                    return;
                }


                // Each condition gets its value from one of three sources. A set nesneHID means a
                // hidden or fixed source; otherwise the value comes from the control itself, with
                // a second read for edit pairs. Any "#null" result stops the loop.
                for (int i = 0; i < analizCond.Count; i++)
                {

                    if (analizCond[i].nesneHID != "")
                    {

                        // For "hprmt" a key starting with '%' selects a field of the current user,
                        // and any other text is used as the literal value. Clearing nesneHID sends
                        // the condition into the plain nesneID1Val branch of prepareCondition.
                        if (analizCond[i].nesneTipi == "hprmt")
                        {
                           
                            if (analizCond[i].nesneHID == "%urid")
                            {
                                analizCond[i].nesneID1Val = uinf.UserID.ToString();
                            }
                            else if (analizCond[i].nesneHID == "%sbID")
                            {
                                analizCond[i].nesneID1Val = uinf.sb_ID.ToString();
                            }
                            else if (analizCond[i].nesneHID == "%kalemID")
                            {
                                analizCond[i].nesneID1Val = uinf.subekalemID.ToString();
                            }
                            else if (analizCond[i].nesneHID == "%anakalemID")
                            {
                                analizCond[i].nesneID1Val = uinf.anakalemID.ToString();
                            }
                            else if (analizCond[i].nesneHID == "%kurumID")
                            {
                                analizCond[i].nesneID1Val = uinf.KurumID.ToString();
                            }
                            else if (analizCond[i].nesneHID == "%usrtype")
                            {
                                analizCond[i].nesneID1Val = uinf.UserType.ToString();
                            }
                            else
                            {
                                analizCond[i].nesneID1Val = analizCond[i].nesneHID;
                            }
                            
                            analizCond[i].nesneHID = "";
                            // The operator text is taken as a literal code here. Clearing drpopr
                            // keeps the step at the drpopr check from reading it again as a form
                            // dropdown.
                            analizCond[i].drpoprVal = analizCond[i].drpopr;
                            analizCond[i].drpopr ="";

                        }
                        else if (analizCond[i].nesneTipi == "prmt")
                        {
                            // The posted field named by nesneHID is read as not required, so an
                            // empty field yields "" rather than "#null".
                            analizCond[i].nesneHIDVal = getElementVal(analizCond[i].nesneHID, 
                                                                        analizCond[i].alanTipi, 
                                                                        analizCond[i].nesneTipi, "0");
                            
                            if (analizCond[i].nesneHIDVal == "#null")
                            {
                                isErrorx = true;
                                break;
                            }
                        }
                        else
                        {
                            // Other types also read the nesneHID field with the default required
                            // flag "0".
                            analizCond[i].nesneHIDVal = getElementVal(analizCond[i].nesneHID, analizCond[i].alanTipi, analizCond[i].nesneTipi);
                           
                            if (analizCond[i].nesneHIDVal == "#null")
                            {
                                isErrorx = true;
                                break;
                            }
                        }     
                    }
                    else
                    {
                        // Here the control's own required flag is passed on. A required field that
                        // fails conversion returns "#null".
                        analizCond[i].nesneID1Val = getElementVal(analizCond[i].nesneID1,
                                                                    analizCond[i].alanTipi,
                                                                    analizCond[i].nesneTipi, analizCond[i].zorunlu);

                        if (analizCond[i].nesneID1Val == "#null")
                        {
                            isErrorx = true;
                            break;
                        }

                        // The second value is read only for "edt" pairs; other pair types keep
                        // nesneID2Val empty.
                        if ((analizCond[i].nesneID2 != "") && (analizCond[i].nesneTipi == "edt"))
                        {
                            analizCond[i].nesneID2Val = getElementVal(analizCond[i].nesneID2, 
                                                                        analizCond[i].alanTipi, 
                                                                        analizCond[i].nesneTipi,
                                                                        analizCond[i].zorunlu);
                            
                            if (analizCond[i].nesneID2Val == "#null")
                            {
                                isErrorx = true;
                                break;
                            }
                        }
                    }

                    if (analizCond[i].drpopr != "")
                    {
                        // The operator comes from a signed dropdown holding an integer code, which
                        // pText later maps to a comparison.
                        analizCond[i].drpoprVal = getElementVal(analizCond[i].drpopr, "int", "drp","0");

                        if (analizCond[i].drpoprVal == "#null")
                        {
                            isErrorx = true;
                            break;
                        }
                    }
                    



                    // Required checks. A dropdown counts as empty when its value is "" or "-1". An
                    // edit field fails when its own value is empty without a hidden source, or
                    // when its hidden source gave "". A pair needs both values.
                    if (analizCond[i].zorunlu == "1")
                    {
                        if (analizCond[i].ikiliAlan == "0")
                        {
                            if (analizCond[i].nesneTipi == "drp")
                            {
                                if ((analizCond[i].nesneID1Val == "") || (analizCond[i].nesneID1Val == "-1"))
                                {
                                    isErrorx = true;
                                    break;
                                }

                            }

                            if ((analizCond[i].nesneTipi == "edt") && 
                                (analizCond[i].nesneID1Val == "") && (analizCond[i].nesneHID == ""))
                            {
                                isErrorx = true;
                                break;
                            }

                            if ((analizCond[i].nesneTipi == "edt") && (analizCond[i].nesneHID != "") && (analizCond[i].nesneHIDVal == ""))
                            {
                                isErrorx = true;
                                break;
                            }





                        }
                        else //ikili alan
                        {
                            if ((analizCond[i].nesneID1Val == "") || (analizCond[i].nesneID2Val == ""))
                            {
                                isErrorx = true;
                                break;
                            }
                        }
                    }
                }

                if (isErrorx)
                {
                    ltrx.Text = "Geçersiz değer veya değer içermiyor!";
                    return;
                }


                if ((analizCond == null) || (analizCond.Count == 0))
                {
                    ltrx.Text = "Veri bekleniyordu!";
                    return;
                }



                // Only type "1" runs a query. Type "2" shows a placeholder message, and any other
                // type leaves ltrx unchanged.
                if (tipx == "1") //tabloyu direk almak için
                {
                    using (gdba ccls = new gdba())
                    {
                        NewSqlParam[] tPrm = null;
                        string prmSQL = string.Empty;
                        int prmSQLCounter = 0;

                        // colTitlex picks how values reach the database. With "1", one @SQuery
                        // parameter carries the whole condition text. With "2", each non-empty
                        // value becomes its own typed parameter. Any other value leaves a single
                        // unfilled slot.
                        if (colTitlex == "1")
                        {
                            tPrm = new NewSqlParam[1];
                        }
                        else if (colTitlex == "2")
                        {

                            // Counts one slot per non-empty value. For example, conditions with
                            // values ("a","b") and ("c","") give 3 slots.
                            foreach (analizCnd itemCnd in analizCond)
                            {
                                if ((itemCnd.nesneID1Val != "") && (itemCnd.nesneID2Val != ""))
                                {
                                    prmSQLCounter = prmSQLCounter + 2;
                                }
                                else if ((itemCnd.nesneID1Val != "") || (itemCnd.nesneID2Val != ""))
                                {
                                    prmSQLCounter = prmSQLCounter + 1;
                                }

                            }

                            tPrm = new NewSqlParam[prmSQLCounter];
                        }
                        else
                        {
                            tPrm = new NewSqlParam[1];
                        }

                        prmSQLCounter = 0;
                        // Each call to prepareCondition returns either "" or a condition followed
                        // by " AND ", so prmSQL grows as a chain of conditions.
                        for (int i = 0; i < analizCond.Count; i++)
                        {
                            prmSQL = prmSQL + prepareCondition(analizCond[i]);

                            if (colTitlex == "2")
                            {
                                if (analizCond[i].alanTipi == "date")
                                {
                                    if (analizCond[i].nesneID1Val != "")
                                    {
                                        // The parameter name is "@" plus the control id, so the
                                        // database object must declare parameters under those
                                        // names.
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID1, SqlDbType.DateTime, Convert.ToDateTime(analizCond[i].nesneID1Val));
                                        prmSQLCounter++;
                                    }
                                    if ((analizCond[i].nesneID2 != "") && (analizCond[i].nesneID2Val != ""))
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID2, SqlDbType.DateTime, Convert.ToDateTime(analizCond[i].nesneID2Val));
                                        prmSQLCounter++;
                                    }
                                }
                                else if (analizCond[i].alanTipi == "int")
                                {
                                    if (analizCond[i].nesneID1Val != "")
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID1, SqlDbType.Int, Convert.ToInt32(analizCond[i].nesneID1Val));
                                        prmSQLCounter++;
                                    }
                                    if ((analizCond[i].nesneID2 != "") && (analizCond[i].nesneID2Val != ""))
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID2, SqlDbType.Int, Convert.ToInt32(analizCond[i].nesneID2Val));
                                        prmSQLCounter++;
                                    }
                                }
                                else if (analizCond[i].alanTipi == "double")
                                {
                                    if (analizCond[i].nesneID1Val != "")
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID1, SqlDbType.Float, Convert.ToDouble(analizCond[i].nesneID1Val));
                                        prmSQLCounter++;
                                    }
                                    if ((analizCond[i].nesneID2 != "") && (analizCond[i].nesneID2Val != ""))
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID2, SqlDbType.Float, Convert.ToDouble(analizCond[i].nesneID2Val));
                                        prmSQLCounter++;
                                    }
                                }
                                else if (analizCond[i].alanTipi == "string")
                                {
                                    // For string and bool types only the first value becomes a
                                    // parameter.
                                    if (analizCond[i].nesneID1Val != "")
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID1, SqlDbType.VarChar, analizCond[i].nesneID1Val);
                                        prmSQLCounter++;
                                    }
                                }
                                else if (analizCond[i].alanTipi == "bool")
                                {
                                    if (analizCond[i].nesneID1Val != "")
                                    {
                                        tPrm[prmSQLCounter] = new NewSqlParam("@" + analizCond[i].nesneID1, SqlDbType.Bit, (analizCond[i].nesneID1Val.ToLower() == "true"));
                                        prmSQLCounter++;
                                    }
                                }
                            }
                        }

                        // Removes the last 4 characters of the trailing " AND ". For example "(a =
                        // 1) AND " becomes "(a = 1) ", and the leftover space is ignored by the
                        // Trim check below. Text of 4 characters or fewer is cleared.
                        if (prmSQL.Length > 4)
                        {
                            prmSQL = prmSQL.Substring(0, prmSQL.Length - 4);
                        }
                        else
                        {
                            prmSQL = "";
                        }

                        // The SQL preview appears only when the web.config key analizSQL is "1"
                        // and the user has both the detail and page-log permissions.
                        if ((StcCls.getWebConfigValue("analizSQL") == "1") &&
                            (pageSettings.idDetail) && (pageSettings.idPageLog))
                        {
                            lblSQL.Text = "<b>SQL:</b> " + prmSQL;
                        }

                        // When no condition produced any text, nothing is run, whatever the
                        // parameter mode.
                        if (prmSQL.Trim() != "")
                        {

                            if (colTitlex == "1")
                            {
                                tPrm[0] = new NewSqlParam("@SQuery", SqlDbType.VarChar, prmSQL);
                            }

                            
                            DataTable analizCol1 = new DataTable();
                            // The result table is passed by ref, so FillObj may replace it; the
                            // null check below covers that case.
                            ccls.FillObj<DataTable>(ref analizCol1, tblNamex, "", false, tPrm);

                            if (analizCol1 == null)
                            {
                                ltrx.Text = "Hata oluştu !";
                            }
                            else if (analizCol1.Rows.Count == 0)
                            {
                                ltrx.Text = "Kayıt bulunamadı !";
                            }
                            else if (analizCol1.Columns.Count != analizCol.Count)
                            {
                                ltrx.Text = "Dönen alanlar ve dönmesi beklenen alanlar farklı !";
                            }
                            else
                            {


                                ltrx.Text = @"<table rules=""all"" border=""1""><tr>";

                                foreach (analizColumns item in analizCol)
                                {
                                    ltrx.Text += String.Format("<th scope=\"col\">{0}</th>", item.clTitle);
                                }

                                ltrx.Text += "</tr>";

                                foreach (DataRow arow in analizCol1.Rows)
                                {

                                    ltrx.Text += "<tr>";

                                    int counter = 0;
                                    // counter walks the declared columns in step with i, so cell
                                    // order follows the s3 list rather than the result's own
                                    // column order. A declared name missing from the result makes
                                    // the DataRow indexer throw.
                                    for (int i = 0; i < analizCol1.Columns.Count; i++)
                                    {
                                        ltrx.Text += String.Format("<td>{0}</td>", Server.HtmlEncode(arow[analizCol[counter].clName].ToString()));
                                        counter++;
                                    }

                                    ltrx.Text += "</tr>\r\n";
                                }

                                ltrx.Text += "</table>";

                            }
                        }
                        else
                        {
                            ltrx.Text = "Sorgu geçersiz!";
                        }
                    }
                  
                }
                else if (tipx == "2") //stk ile rapor almak için
                {
                    ltrx.Text = "yapım aşamasında";
                    return;
                }

                







            }
            else
            {
                ltrx.Text = "Değerlere erişilemedi";
            }
        }
    }




    /// <summary>
    /// Builds one comparison text for a single value. When the name starts with "dbo.", it is
    /// treated as a template and %val and %op are substituted. Otherwise it gives "(name op
    /// value)", with the operator chosen by code: "0", "1" or "" give =, "2" &lt;&gt;, "3" &gt;,
    /// "4" &lt;, "5" &gt;=, "6" &lt;=, and "7", "8", "9" give prefix, suffix and contains LIKE. For
    /// example pText("5","int","3","col") returns "(col &gt; 5)".
    /// </summary>
    private string pText(string Valx , string ValType, string Oprt, string sqlparamNamex)
    {
        string prmtr = string.Empty;


        // The length check keeps Substring(0, 4) from throwing on short names. For example,
        // template "dbo.f(%val,%op)" with value "a'b" and code "3" gives "dbo.f(a''b,3)". An empty
        // value gives "", so the condition is dropped.
        if ((sqlparamNamex.Length > 3) && (sqlparamNamex.Substring(0, 4) == "dbo."))
        {
            if (Valx != "")
            {
                return sqlparamNamex.Replace("%val", Valx.Replace("'", "''")).Replace("%op", Oprt);
            }
            else
            {
                return "";
            }
            
        }
        else
        {

            if ((Oprt == "1") || (Oprt == "0") || (Oprt == ""))
            {

                // Quotes go around the value for string, date and untyped values; int, double and
                // bool values are inserted bare.
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} = '{1}')";
                }
                else
                {
                    prmtr = "({0} = {1})";
                }
            }
            else if (Oprt == "2")
            {
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} <> '{1}')";
                }
                else
                {
                    prmtr = "({0} <> {1})";
                }
            }
            else if (Oprt == "3")
            {
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} > '{1}')";
                }
                else
                {
                    prmtr = "({0} > {1})";
                }
            }
            else if (Oprt == "4")
            {
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} < '{1}')";
                }
                else
                {
                    prmtr = "({0} < {1})";
                }
            }
            else if (Oprt == "5")
            {
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} >= '{1}')";
                }
                else
                {
                    prmtr = "({0} >= {1})";
                }
            }
            else if (Oprt == "6")
            {
                if ((ValType == "string") || (ValType == "date") || (ValType == ""))
                {
                    prmtr = "({0} <= '{1}')";
                }
                else
                {
                    prmtr = "({0} <= {1})";
                }
            }
            else if (Oprt == "7")
            {
                

                // LIKE is used only for string or untyped values. Dates fall back to quoted
                // equality and other types to bare equality, and the same rule holds for codes "8"
                // and "9".
                if ((ValType == "string") || (ValType == ""))
                {
                    prmtr = "({0} LIKE '{1}%')";
                }
                else if (ValType == "date")
                {
                    prmtr = "({0} = '{1}')";
                }
                else
                {
                    prmtr = "({0} = {1})";
                }
            }
            else if (Oprt == "8")
            {


                if ((ValType == "string") || (ValType == ""))
                {
                    prmtr = "({0} LIKE '%{1}')";
                }
                else if (ValType == "date")
                {
                    prmtr = "({0} = '{1}')";
                }
                else
                {
                    prmtr = "({0} = {1})";
                }
            }
            else if (Oprt == "9")
            {
                

                if ((ValType == "string") || (ValType == ""))
                {
                    prmtr = "({0} LIKE '%{1}%')";
                }
                else if (ValType == "date")
                {
                    prmtr = "({0} = '{1}')";
                }
                else
                {
                    prmtr = "({0} = {1})";
                }
            }
            else
            {
                // An unknown operator code falls back to quoted equality.
                prmtr = "({0} = '{1}')";
            }

        }



        // A null value or the text "NULL" puts the word NULL into the format. With a quoting
        // format the result is "(col = 'NULL')".
        if ((Valx == null) || (Valx == "NULL"))
        {
            return String.Format(prmtr, sqlparamNamex, "NULL");
        }
        else if (Valx == "")
        {
            // An empty value gives "", so prepareCondition adds nothing for this condition.
            return "";
        }


        // Each type is formatted differently. Strings get single quotes doubled, dates are parsed
        // and written as yyyy-MM-dd, and bools become "1" for "1" or "true" and "0" otherwise.
        // Doubles turn ',' into '.', so "3,5" becomes "3.5". Unknown types have quotes replaced by
        // spaces.
        if (ValType == "string")
        {
            return String.Format(prmtr, sqlparamNamex, Valx.ToString().Replace("'", "''"));
        }
        else if (ValType == "int")
        {
            return String.Format(prmtr, sqlparamNamex, Valx.ToString());
        }
        else if (ValType == "date")
        {
            return String.Format(prmtr, sqlparamNamex, Convert.ToDateTime(Valx).ToString("yyyy-MM-dd"));
        }
        else if (ValType == "bool")
        {
            return String.Format(prmtr, sqlparamNamex, ((Valx == "1") || (Valx.ToLower() == "true")) ? "1" : "0");
        }
        else if (ValType == "double")
        {
            return String.Format(prmtr, sqlparamNamex, Valx.ToString().Replace(',', '.'));
        }
        else
        {
            return String.Format(prmtr, sqlparamNamex, Valx.ToString().Replace("'", " "));
        }


    } 

    /// <summary>
    /// Returns one condition's text followed by " AND ", or "" when the condition adds nothing. For
    /// a pair with values 10 and 20 and names a and b, it gives "(a &gt;= 10) AND (b &lt;= 20) AND
    /// ".
    /// </summary>
    private string prepareCondition(analizCnd valx)
    {
        string param = string.Empty;



        if (valx.ikiliAlan == "1")
        {
            if ((valx.nesneID1Val != "") && (valx.nesneID2Val != ""))
            {
                param = pText(valx.nesneID1Val, valx.alanTipi, "5", valx.sqlparamName1) + " AND " +
                          pText(valx.nesneID2Val, valx.alanTipi, "6", valx.sqlparamName2);
            }
            else if ((valx.nesneID1Val != "") || (valx.nesneID2Val != ""))
            {
                // When only one end of a pair is filled, that value is compared with sqlparamName1
                // using the chosen operator, even if it came from the second control.
                string tdtx = string.Empty;

                if (valx.nesneID1Val != "")
                {
                    tdtx = valx.nesneID1Val;
                }
                else
                {
                    tdtx = valx.nesneID2Val;
                }

                param = pText(tdtx, valx.alanTipi, valx.drpoprVal, valx.sqlparamName1);
            }




            
        }
        else if (valx.nesneTipi == "drp")
        {
            // A dropdown always uses equality and is skipped when nothing is selected ("" or
            // "-1").
            if ((valx.nesneID1Val.Trim().Length > 0) && (valx.nesneID1Val != "-1"))
            {
                param = pText(valx.nesneID1Val, valx.alanTipi, "1", valx.sqlparamName1);
            }
        }
        else if ((valx.nesneHID != "") && (valx.nesneHIDVal != "") )
        {
            // Conditions whose value came from a posted hidden field compare that value. "hprmt"
            // conditions had nesneHID cleared and so fall through to the next branch.
            param = pText(valx.nesneHIDVal, valx.alanTipi, valx.drpoprVal, valx.sqlparamName1);
        }
        else if (valx.nesneID1Val != "")
        {
            param = pText(valx.nesneID1Val, valx.alanTipi, valx.drpoprVal,  valx.sqlparamName1);
        }



        if (param.Trim() != "")
        {
            param = param + " AND ";
        }

        return param;
    }


    /// <summary>
    /// Reads one posted field and returns its text, "" for an optional empty field, or "#null" on
    /// any failure. A missing field makes the ToString call throw, and the catch turns that into
    /// "#null".
    /// </summary>
    private string getElementVal (string objName, string alanTipi, string  nesneTipi, string _zorunlu="0")
    {
        string dtx = string.Empty;

        try
        {
            dtx = Request.Form[objName].ToString();

            // A dropdown value must look like "value;signature". The signature must equal the
            // value re-signed with the session id, a fixed suffix and ixfx.lnk, and the value must
            // parse as an integer. Any malformed shape that throws is also caught as "#null".
            if (nesneTipi == "drp")
            {
                string[] elements = dtx.Split(';');
                bool isCorrect = true;

                if ((elements == null) || (elements.Length != 2))
                {
                    isCorrect = false;
                }

                if (elements[1] != fscls.ixfx.Str2SHA(elements[0] + uinf.sesID + "d_R0x?" + fscls.ixfx.lnk))
                {
                    isCorrect = false;
                }

                if (!IsInteger(elements[0]))
                {
                    isCorrect = false;
                }

                if (isCorrect)
                {
                    dtx = elements[0];
                }
                else
                {
                    dtx = "#null";
                }
            }

            // The conversions only test the value, and their results are discarded; an exception
            // means "#null". Because required fields are always tested, a required empty int fails
            // here. A required empty string passes here and is caught later by the required checks
            // in Page_Load.
            if ((_zorunlu != "0") || (dtx.Trim() != ""))
            {
                if (alanTipi == "int")
                {
                    Convert.ToInt32(dtx);
                }
                else if (alanTipi == "double")
                {
                    Convert.ToDouble(dtx);
                }
                else if (alanTipi == "float")
                {
                    Convert.ToDouble(dtx);
                }
                else if (alanTipi == "string")
                {
                    Convert.ToString(dtx);
                }
                else if (alanTipi == "date")
                {
                    Convert.ToDateTime(dtx);
                }
                else if (alanTipi == "bool")
                {
                    Convert.ToBoolean(dtx);
                }
                else
                {
                    // Any type name not listed, such as an empty one, counts as invalid whenever
                    // the value is tested.
                    dtx = "#null";
                }
            }
        }
        catch
        {
            dtx = "#null";
        }

        return dtx;

    }


    /// <summary>
    /// True when Convert.ToInt32 succeeds. A null string converts to 0 and counts as an integer,
    /// while overflow or non-numeric text returns false.
    /// </summary>
    private bool IsInteger(string theValue)
    {
        try
        {
            Convert.ToInt32(theValue);
            return true;
        }
        catch
        {
            return false;
        }
    } 



    /// <summary>
    /// One handler serves several image buttons. Sender ID "btnReport1" gives the non-PDF export,
    /// and any other ID gives PDF. Either way the current ltrx HTML is passed to ppDynamicReport.
    /// </summary>
    protected void btnReport1_Click(object sender, ImageClickEventArgs e)
    {
        bool isPdftype = ((sender as ImageButton).ID == "btnReport1") ? false : true;
        ppDynamicReport ppdrep = new ppDynamicReport();
        ppdrep.prepareHtml2xRep(Response, ltrx.Text, isPdftype, true);
    }
   
}
