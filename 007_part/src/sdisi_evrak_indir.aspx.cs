/*
 * Builds a zip download for a document on the first request. It decrypts the single query-string
 * value with a key tied to the current session and expects three '#'-separated numbers. A stored
 * procedure turns those numbers into a list of files, and each file is read from one of two
 * configured folders and added to an in-memory archive. The archive is then written to the
 * response with caching disabled. Any exception ends with its message shown in lbl1.
 */
using System.Web.Caching;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Timers;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Ionic.Zip;





public partial class sdisi_evrak_indir : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            try
            {
                // Takes the first query-string value by position, whatever its key is named.
                string indrj = Request.QueryString[0].ToString();
                // The key joins a fixed value with Session.SessionID, so a link only decrypts in
                // the session that produced it.
                string ap = fscls.ixfx.DecryptString(fscls.ixfx.Base64StringToStr(indrj), fscls.ixfx.sdeb + Session.SessionID);
                string[] arr = ap.Split('#');
                // For example "15#3#1" gives document 15, ID 3 and type 1; non-numeric parts make
                // the Convert calls below throw into the catch.
                if (arr == null || arr.Length != 3) { throw new Exception("Parametre uzunluğu geçersiz."); }

                DataTable dt = new DataTable();
                ZipFile z = new ZipFile();

                string edir = nsStcCls.StcCls.getWebConfigValue("EDir");
                string sgndir = nsStcCls.StcCls.getWebConfigValue("Signatures");

                using (nsAlnovia.gdba dba = new nsAlnovia.gdba())
                {
                    nsAlnovia.NewSqlParam[] nsp = new nsAlnovia.NewSqlParam[]{  new nsAlnovia.NewSqlParam("@gxEvrakID" , SqlDbType.Int , Convert.ToInt32(arr[0])),
                                                                        new nsAlnovia.NewSqlParam("@gisbID" , SqlDbType.Int , Convert.ToInt32(arr[1])),
                                                                        new nsAlnovia.NewSqlParam("@rc_type" , SqlDbType.SmallInt , Convert.ToInt16(arr[2])), 
                                                                        new nsAlnovia.NewSqlParam("@userIP" , SqlDbType.VarChar , Request.UserHostAddress),
                                                                    };

                    dba.FillObj<DataTable>(ref dt, "csdisi_evrakbul3", "", false, nsp);
                }
                
                // Column 0 is a relative file path, column 1 the entry name and column 2 a flag
                // that selects a signature file.
                foreach (DataRow dr in dt.Rows)
                {
                    if (!Convert.ToBoolean(dr[2]))
                    {
                        byte[] arvijzp = System.IO.File.ReadAllBytes(edir + dr[0].ToString());
                        // Document files are transformed in place by ixd before they are zipped;
                        // signature files are added unchanged.
                        fscls.ixfx.ixd(ref arvijzp);
                        z.AddEntry(dr[1].ToString(), arvijzp);
                    }
                    else
                    {
                        byte[] arvijzp = System.IO.File.ReadAllBytes(sgndir + dr[0].ToString());
                        z.AddEntry("imza-" + dr[1].ToString(), arvijzp);
                    }
                }

                // The whole archive is saved to memory before any headers are sent, so a failure
                // while reading files leaves the response untouched.
                MemoryStream mmr = new MemoryStream();
                z.Save(mmr);
                z.Dispose();

                // Clear discards any page markup already buffered, so only the zip bytes are sent.
                Response.Clear();
                Response.Cache.SetNoStore();
                Response.BufferOutput = true;
                Response.AddHeader("Expires", "0");
                Response.AddHeader("Pragma", "no-cache");
                Response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");

                Response.AddHeader("Content-Disposition", "filename=Evrak.zip");

                Response.ContentType = "application/zip";
                Response.BinaryWrite(mmr.ToArray());

                //Close the output stream
                Response.End();
                mmr.Dispose();

                lbl1.Text = "İşlem tamamlandı...";
            }
            catch (Exception ex)
            {
                lbl1.Text = "Hata: " + ex.Message;
            }
        }
    }
    
}
