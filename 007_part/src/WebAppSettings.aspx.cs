/*
 * Shows and edits application settings kept in the appSettings section of the site's web.config,
 * and adds a read-only report of the server's disk drives and database files. Page_Load checks the
 * user and page permissions, rebuilds the system report on every request, and fills the form from
 * configuration only on the first load, so that posted edits reach the save handler. Saving opens
 * the configuration, writes the form values back under the same keys and calls Save. Boolean
 * settings are stored as "0" or "1" strings through the two converters. The directory paths are
 * shown in labels but never written back.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using System.Reflection;
using System.IO;
using System.Collections;

public partial class WebAppSettings : System.Web.UI.Page
{
  /// <summary>
  /// Set at the start of each Page_Load; a null result sends the visitor away before anything else
  /// runs.
  /// </summary>
  nsUser.UserInf uinf;
  /// <summary>
  /// Permission flags for this page. ASP.NET runs Page_Load before postback click handlers, so the
  /// handlers can rely on this being set.
  /// </summary>
  nsTmpTbl.PagePermission2User pp2u;
  protected void Page_Load(object sender, EventArgs e)
  {
    // Resolves the current user; the early return stops the rest of the page logic after the
    // redirect.
    uinf = nsUser.GetUserInf.GetUsrInf();
    if (uinf == null) { Response.Redirect("ivldusr.aspx"); return; }

    // Looks up the flags for this page name using both the user id and the user's group permission
    // id.
    pp2u = new nsUser.PgScrt().getPagePermissions("WebAppSettings.aspx", uinf.UserID, uinf.usrGropPermsId);
    // Viewing needs both the enter and the detail permission. Edit permission controls
    // whether the save button is visible and whether saving is allowed.
    if (pp2u.idEnter == false || pp2u.idDetail == false)
    { Response.Redirect("timeout.aspx?@=4"); return; }

    // Sits outside the IsPostBack test, so the drive and database report is rebuilt on every
    // request, including save clicks.
    getSysInfo();

    if (!IsPostBack)
    {
      // Runs only on the first GET. Reloading on postback would overwrite the user's edits with
      // the stored values before btnKaydet_Click could read them.
      load_settings();
      // The button is hidden without edit permission, and btnKaydet_Click also tests idEdt
      // itself.
      btnKaydet.Visible = pp2u.idEdt;
      // Only the SQLServer session mode gets the reassuring text; any other mode, not only InProc,
      // gets the warning, because saving web.config restarts the application and drops in-process
      // sessions.
      if (this.Session.Mode == System.Web.SessionState.SessionStateMode.SQLServer)
        lblInfo.Text = "Session.Mode = SQLServer : Bu sayfada yapacağınız değişiklikler oturumları sonlandırmayacaktır.";
      else
        lblInfo.Text = "Session.Mode = InProc : <b>DİKKAT ! ! !</b> Bu sayfada yapacağınız değişiklikler oturumları SONLANDIRACAKTIR !";
    }
  }

  /// <summary>
  /// Maps a checkbox state to the string form stored in appSettings: true becomes "1" and false
  /// becomes "0".
  /// </summary>
  private string convert_bool2str(bool valx)
  {
    if (valx == false) return "0";
    else return "1";
  }

  /// <summary>
  /// Only the exact string "1" counts as true; "true", " 1", "0" or "" all give false.
  /// </summary>
  private bool convert_str2bool(string valx)
  {
    if (valx == "1") return true;
    else return false;
  }

  /// <summary>
  /// Every key read here must exist in appSettings. A missing key returns null, and the ToString
  /// call then throws, so the page fails on first load.
  /// </summary>
  private void load_settings()
  {
    // The stored value must match one of the dropdown's item values for the selection to take.
    pdfCompressionLevel.SelectedValue = System.Web.Configuration.WebConfigurationManager.AppSettings["PdfCompressionLevel"].ToString();
    autoSingnatureOn.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["AutoSingnatureOn"].ToString());
    txt_EvrKytDsyPlaniKpt.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["EvrKytDsyPlaniKpt"].ToString();
    qr_hvl_all_usr.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["ge_hvl2usr_tum_subeler"].ToString());
    chk_analiz_sql.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["analizSQL"].ToString());
    e_imza.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["SignatureOn"].ToString());
    e_imza_log.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["Signature_Log_On"].ToString());
    bagintili_konulari_ara.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["knBagintiliAra"].ToString());
    icerisinde_ara.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["defSearchOpIsLike"].ToString());

    Bar_FontName.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["BarFontName"].ToString();
    Bar_FontSize.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["BarFontSize"].ToString();
    Bar_ImgHeight.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["BarImgHeight"].ToString();
    Bar_ImgWidth.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["BarImgWidth"].ToString();
    image_Validator.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["imgValidator"].ToString());

    txt_e_imza.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["digitext"].ToString();
    txt_e_imza_no_param.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["digitext_no_param"].ToString();
    xlsTOpdf.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["xls2pdf"].ToString());
    chk_bilgi_edinme.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["drpbilgiEdinmeAktif"].ToString());

    txt_ekler_etiket.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["ekler_etiket"].ToString();
    txt_dagitim_etiket.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["dagitim_etiket"].ToString();
    txt_bilgi_etiket.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["bilgi_etiket"].ToString();
    ebul_imgValidator.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["imgValidator_ebul"].ToString());
    ge_EvrakArama_TarihKisitla.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["geEvrakArama_TarihKisitla"].ToString());
    gi_EvrakArama_TarihKisitla.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["giEvrakArama_TarihKisitla"].ToString());
    txt_ilgi.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["giEvrak_ilgi"].ToString();
    gi_etur_oto_kilitle.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["gi_etur_oto_kilitle"].ToString();
    ge_etur_oto_kilitle.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["ge_etur_oto_kilitle"].ToString();
    e_imza_sure_asimi.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["digiPwdTimeout"].ToString();
    ldap_aktif.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["LDAP_ON"].ToString());
    qr_aktif.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["gidenEvrak_barcode_qr_on"].ToString());
    login_on.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["login_on"].ToString());

    txt_allow_begin_IP_with.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["allow_begin_IP_with_x"].ToString();
    txt_imgValidator_begin_IP_with.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["imgValidator_not_begin_IP_with_x"].ToString();
    imgValidatorLen.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["imgValidator_len"].ToString();
    geBar_TrhNo_Kayit_blg.Checked = convert_str2bool(System.Web.Configuration.WebConfigurationManager.AppSettings["ge_bar_TrhNo_Kayit_blg"].ToString());



    // The directory and service settings from here to the end are only displayed in labels;
    // save_settings writes none of them back.
    lblscannerFiles.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["scannerFiles"].ToString();
    lblSignatures.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["Signatures"].ToString();
    lblSignatureStore.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["SignatureStore"].ToString();

    lblmasterService.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["masterService"].ToString();
    lblForms.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["Forms"].ToString();
    lblFormTmp.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["FormTmp"].ToString();
    lblImgDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["ImgDir"].ToString();
    lblNtfDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["NtfDir"].ToString();
    lblEDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["EDir"].ToString();
    lblEmlDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["EmlDir"].ToString();
    lblgiStl.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["giStl"].ToString();
    lblusrTemplates.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["usrTemplates"].ToString();
    lblTmpDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["TmpDir"].ToString();
    lblTmpDir2.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["TmpDir2"].ToString();
    lblExcDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["ExcDir"].ToString();
    lblRepDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["RepDir"].ToString();
    lblxFiles.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["xFiles"].ToString();
    lblFaxDir.Text = System.Web.Configuration.WebConfigurationManager.AppSettings["FaxDir"].ToString();
  }

  /// <summary>
  /// Writes directly to the root web.config. Nothing reaches the file until wc.Save() runs, so an
  /// exception on any key leaves the file unchanged.
  /// </summary>
  private void save_settings()
  {
    // The "~" path opens the configuration of the application root.
    System.Configuration.Configuration wc = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");

    // Normalizes the list in place, so the textbox also shows the cleaned value after saving. For
    // example, "a; b" becomes "a;b;" and "x;" stays "x;".
    txt_EvrKytDsyPlaniKpt.Text = txt_EvrKytDsyPlaniKpt.Text.Replace(" ", "").Trim();
    // The empty check guards the last-character index; an empty list stays empty instead of
    // becoming ";".
    if ((txt_EvrKytDsyPlaniKpt.Text != "") && (txt_EvrKytDsyPlaniKpt.Text[txt_EvrKytDsyPlaniKpt.Text.Length - 1] != ';'))
        txt_EvrKytDsyPlaniKpt.Text += ";";

    // Each Settings[key] must already exist, because the indexer returns null for a missing key
    // and setting Value on it throws. New keys are never added here.
    wc.AppSettings.Settings["PdfCompressionLevel"].Value = pdfCompressionLevel.SelectedValue;
    wc.AppSettings.Settings["AutoSingnatureOn"].Value = convert_bool2str(autoSingnatureOn.Checked);
    wc.AppSettings.Settings["EvrKytDsyPlaniKpt"].Value = txt_EvrKytDsyPlaniKpt.Text;
    wc.AppSettings.Settings["ge_hvl2usr_tum_subeler"].Value = convert_bool2str(qr_hvl_all_usr.Checked);
    wc.AppSettings.Settings["analizSQL"].Value = convert_bool2str(chk_analiz_sql.Checked);
    wc.AppSettings.Settings["SignatureOn"].Value = convert_bool2str(e_imza.Checked);
    wc.AppSettings.Settings["Signature_Log_On"].Value = convert_bool2str(e_imza_log.Checked);
    wc.AppSettings.Settings["knBagintiliAra"].Value = convert_bool2str(bagintili_konulari_ara.Checked);
    wc.AppSettings.Settings["defSearchOpIsLike"].Value = convert_bool2str(icerisinde_ara.Checked);

    wc.AppSettings.Settings["BarFontName"].Value = Bar_FontName.Text;
    wc.AppSettings.Settings["BarFontSize"].Value = Bar_FontSize.Text;
    wc.AppSettings.Settings["BarImgHeight"].Value = Bar_ImgHeight.Text;
    wc.AppSettings.Settings["BarImgWidth"].Value = Bar_ImgWidth.Text;
    wc.AppSettings.Settings["imgValidator"].Value = convert_bool2str(image_Validator.Checked);
    
    wc.AppSettings.Settings["digitext"].Value = txt_e_imza.Text;
    wc.AppSettings.Settings["digitext_no_param"].Value = txt_e_imza_no_param.Text;
    wc.AppSettings.Settings["xls2pdf"].Value = convert_bool2str(xlsTOpdf.Checked);
    wc.AppSettings.Settings["drpbilgiEdinmeAktif"].Value = convert_bool2str(chk_bilgi_edinme.Checked);

    wc.AppSettings.Settings["ekler_etiket"].Value = txt_ekler_etiket.Text;
    wc.AppSettings.Settings["dagitim_etiket"].Value = txt_dagitim_etiket.Text;
    wc.AppSettings.Settings["bilgi_etiket"].Value = txt_bilgi_etiket.Text;
    wc.AppSettings.Settings["imgValidator_ebul"].Value = convert_bool2str(ebul_imgValidator.Checked);
    wc.AppSettings.Settings["geEvrakArama_TarihKisitla"].Value = convert_bool2str(ge_EvrakArama_TarihKisitla.Checked);
    wc.AppSettings.Settings["giEvrakArama_TarihKisitla"].Value = convert_bool2str(gi_EvrakArama_TarihKisitla.Checked);
    wc.AppSettings.Settings["giEvrak_ilgi"].Value = txt_ilgi.Text;
    wc.AppSettings.Settings["gi_etur_oto_kilitle"].Value = gi_etur_oto_kilitle.Text;
    wc.AppSettings.Settings["ge_etur_oto_kilitle"].Value = ge_etur_oto_kilitle.Text;
    wc.AppSettings.Settings["digiPwdTimeout"].Value = e_imza_sure_asimi.Text;
    wc.AppSettings.Settings["LDAP_ON"].Value = convert_bool2str(ldap_aktif.Checked);
    wc.AppSettings.Settings["gidenEvrak_barcode_qr_on"].Value = convert_bool2str(qr_aktif.Checked);
    wc.AppSettings.Settings["login_on"].Value = convert_bool2str(login_on.Checked);

    wc.AppSettings.Settings["allow_begin_IP_with_x"].Value = txt_allow_begin_IP_with.Text;
    wc.AppSettings.Settings["imgValidator_not_begin_IP_with_x"].Value = txt_imgValidator_begin_IP_with.Text;
    wc.AppSettings.Settings["imgValidator_len"].Value = imgValidatorLen.Text;
    wc.AppSettings.Settings["ge_bar_TrhNo_Kayit_blg"].Value = convert_bool2str(geBar_TrhNo_Kayit_blg.Checked);
    
    // Persists every assignment above in one write; the change to web.config then restarts the
    // application.
    wc.Save();
  }

  /// <summary>
  /// Repeats the edit check from Page_Load, so a postback that fires this event without edit
  /// permission saves nothing.
  /// </summary>
  protected void btnKaydet_Click(object sender, EventArgs e)
  { if (pp2u == null || pp2u.idEdt == false) return; save_settings();  }




  /// <summary>
  /// Builds HTML in sysinfox.Text: first a table of drives, then, if the database query returns
  /// rows, the database block appended after it.
  /// </summary>
  private void getSysInfo()
  {
    // The table gets the Name and Value columns that Assign fills.
    DataTable Systbl01 = GenerateDataTable("tbl01");
    GetSystemStorageInfo_DriveInfo(Systbl01);
    
    sysinfox.Text = "<table><tr><td><b>Disk Bilgisi</b></td><td>:</td><td>&nbsp;</td></tr>";
    foreach (DataRow dr in Systbl01.Rows)
    { sysinfox.Text += String.Format("<tr><td>{0}</td><td>:</td><td>{1}</td></tr>", dr[0].ToString(), dr[1].ToString()); }
    sysinfox.Text += "</table>";


    {// VT TBL 03 bilgi
      DataTable Systbl03 = new DataTable();
      {
        using (nsAlnovia.gdba sqlCmd = new nsAlnovia.gdba())
        { sqlCmd.FillObj<DataTable>(ref Systbl03, "getDatabaseInfo", "", false, new nsAlnovia.NewSqlParam[0]); }

        // With no rows or a null table, only the drive report is shown.
        if ((Systbl03 != null) && (Systbl03.Rows.Count > 0))
        {
          {// log tbl data
            String RowTblLogParts = "";
            // Starts with the header row; each data row is then appended by formatting the
            // accumulated string back into itself.
            String RowPartsInfoC = String.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>", "<b>usage</b>", "<b>filegroup</b>", "<b>size</b>", "<b>maxsize</b>", "<b>growth</b>");
            foreach (DataRow drc in Systbl03.Rows)
            {
              // Reassigned for each row, so only the value of column 5 from the last row appears
              // above the table.
              RowTblLogParts = drc[5].ToString();
              RowPartsInfoC = String.Format("{0}" + "<tr><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>"
                 , RowPartsInfoC, drc[0].ToString()
                 , drc[1] == DBNull.Value ? "NULL" : drc[1].ToString()
                 , drc[2].ToString(), drc[3].ToString(), drc[4].ToString());
            }
            RowPartsInfoC = String.Format("<table>{0}</table>", RowPartsInfoC);
            sysinfox.Text = String.Format("{0}<br><br><table><tr><td><b>Veri Tabanı Bilgisi:</b><br>{1}</td></tr></table><br>{2}", sysinfox.Text, RowTblLogParts, RowPartsInfoC);
          }
          Systbl03.Dispose();
          Systbl03 = null;
        }
      }
    }
  }

  // proc
  private void GetSystemStorageInfo_DriveInfo(DataTable table)
  {
    try {
      Type DriveInfoType = Type.GetType("System.IO.DriveInfo");
      MethodInfo GetDrivesMethod = DriveInfoType.GetMethod("GetDrives");
      Object drives = GetDrivesMethod.Invoke(null, null);
      foreach (Object drive in (IEnumerable)drives)
      {
        // This catch is per drive, so a drive that throws is skipped and the loop continues with
        // the next one.
        try {
          PropertyInfo[] properties = DriveInfoType.GetProperties();
          // Read first because VolumeLabel, DriveFormat and the two space properties are only read
          // when the drive is ready.
          bool IsReady = (Boolean)DriveInfoType.GetProperty("IsReady").GetValue(drive, null);

          String Name = String.Empty;
          String VolumeLabel = String.Empty;
          String DriveFormat = String.Empty;
          String DriveType = String.Empty;
          UInt64 TotalFreeSpace = 0;
          UInt64 TotalSize = 0;

          foreach (PropertyInfo property in properties)
          {
            switch (property.Name)
            {
              case "Name": Name = (String)property.GetValue(drive, null); break;
              case "VolumeLabel": if (IsReady) { VolumeLabel = (String)property.GetValue(drive, null); } break;
              case "DriveFormat": if (IsReady) { DriveFormat = (String)property.GetValue(drive, null); } break;
              case "DriveType": DriveType = property.GetValue(drive, null).ToString(); break;
              // The boxed value is a long, so it must be unboxed as Int64 before it is converted
              // to UInt64.
              case "TotalFreeSpace": if (IsReady) { TotalFreeSpace = (UInt64)(Int64)property.GetValue(drive, null); } break;
              case "TotalSize": if (IsReady) { TotalSize = (UInt64)(Int64)property.GetValue(drive, null); } break;
            }
          }

          string diskName = String.Empty;
          string driveValues = String.Empty;

          if (IsReady)
          {
            // The {3,-10} pads the drive type to 10 characters, left aligned, so a ready drive
            // gives something like "C:\ - <label> [NTFS] - Fixed     ".
            diskName = String.Format("{0} - <{1}> [{2}] - {3,-10}", Name, VolumeLabel, DriveFormat, DriveType);
            // Sizes of zero, UInt64.MaxValue or Int32.MaxValue leave driveValues empty, so only
            // the drive name row appears.
            if (TotalSize > 0 && TotalSize != UInt64.MaxValue && TotalSize != Int32.MaxValue)
            { driveValues = String.Format("Free {0} / Total {1}", FormatNumber(TotalFreeSpace), FormatNumber(TotalSize)); }
          }
          else { diskName = String.Format("{0} {1,-10}", Name, DriveType); }

          Assign(table, diskName, driveValues);
        }
        catch (Exception) { }
      }
    }
    catch (Exception) { }
  }

  /// <summary>
  /// Relies on the Name and Value columns that GenerateDataTable creates; any other table throws on
  /// these assignments.
  /// </summary>
  private void Assign(DataTable table, String name, String value)
  {
    DataRow row = table.NewRow();

    row["Name"] = name;
    row["Value"] = value;

    table.Rows.Add(row);
  }

  private DataTable GenerateDataTable(String name)
  {
    DataTable table = new DataTable(name);

    table.Columns.Add("Name", typeof(String));
    table.Columns.Add("Value", typeof(String));

    return table;
  }

  /// <summary>
  /// Picks a unit by powers of two, and each unit covers 1024 times the range of the one before it.
  /// For example, 3000 gives "3000 Bytes", 10000 gives "9.77 KB", and 5,000,000 gives "4.77 MB".
  /// "N" formats with two decimals in the current culture.
  /// </summary>
  private String FormatNumber(UInt64 value)
  {

    // The cutoff is 4096 bytes, not 1024, so values up to four units are kept in the smaller unit.
    if (value < Math.Pow(2, 12)) { return String.Format("{0} Bytes", value); }
    if (value < Math.Pow(2, 22)) { return String.Format("{0} KB", ((Double)value / Math.Pow(2, 10)).ToString("N")); }
    if (value < Math.Pow(2, 32)) { return String.Format("{0} MB", ((Double)value / Math.Pow(2, 20)).ToString("N")); }
    if (value < Math.Pow(2, 42)) { return String.Format("{0} GB", ((Double)value / Math.Pow(2, 30)).ToString("N")); }
    // Anything from 2^42 bytes upward is shown in TB, with no larger unit.
    return String.Format("{0} TB", ((Double)value / Math.Pow(2, 40)).ToString("N"));
  }

  /// <summary>
  /// Page_Load still runs first on this postback, so the enter and detail permission checks apply
  /// before the redirect.
  /// </summary>
  protected void btnPrivateSearch_Click(object sender, EventArgs e)
  { Response.Redirect("gxEvrakAraSys.aspx"); }

}
