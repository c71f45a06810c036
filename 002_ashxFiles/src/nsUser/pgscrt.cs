/*
 * Looks up one user's rights on a named page through the sUserPerms stored procedure and returns
 * them as a PagePermission2User. The connection string is the dbConn entry in config. The first
 * row's eight columns are read by position into flags for entering, detail, report, insert, edit,
 * delete, search and page logging.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;

namespace nsUser
{
    public class PgScrt
    {
        public PgScrt(){}
        /// <summary>
        /// Allow To User İd and Page and Clientİd
        /// </summary>
        /// <returns>0-GirşYok,1-idGiriş,2-idDettay,3-Rporlay,4-Ekle,5-Düzelt,6-Sil,7-Ara,8-PageLog</returns>
        public nsTmpTbl.PagePermission2User getPagePermissions(string PgName, int userID, int usrGroupPermsId)
        {
            // An empty page name, no returned row, and a SqlException all return the object as
            // newly constructed. SQL errors are logged with the page name and error number. Other
            // exceptions, such as Convert.ToBoolean on a DBNull column, are not caught here.
            nsTmpTbl.PagePermission2User pgxs = new nsTmpTbl.PagePermission2User();
            if (PgName == string.Empty) { return pgxs; }
            string connString = ConfigurationManager.ConnectionStrings["dbConn"].ConnectionString;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                IDataReader recReader = null;
                SqlCommand cmd = new SqlCommand("sUserPerms", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@UserID", SqlDbType.Int).Value = userID;
                cmd.Parameters.Add("@grpPrmId", SqlDbType.Int).Value = usrGroupPermsId;
                // The page name is sent as VarChar of size 75, so a longer name is cut to its
                // first 75 characters.
                cmd.Parameters.Add("@PageName", SqlDbType.VarChar, 75).Value = PgName;
                try
                {
                    conn.Open();
                    recReader = cmd.ExecuteReader();
                    if (recReader != null)
                    {
                        if (recReader.Read())
                        {
                            // The procedure must return the eight flags in exactly this column
                            // order; any rows after the first are ignored.
                            pgxs.idEnter = Convert.ToBoolean(recReader[0]);
                            pgxs.idDetail = Convert.ToBoolean(recReader[1]);
                            pgxs.idReport = Convert.ToBoolean(recReader[2]);
                            pgxs.idIns = Convert.ToBoolean(recReader[3]);
                            pgxs.idEdt = Convert.ToBoolean(recReader[4]);
                            pgxs.idDel = Convert.ToBoolean(recReader[5]);
                            pgxs.idSearch = Convert.ToBoolean(recReader[6]);
                            pgxs.idPageLog = Convert.ToBoolean(recReader[7]);
                        }
                    }
                }
                catch (SqlException errx)
                {
                    nsAlnovia.DbaException.WriteExc(PgName,errx.Number, "OpenPage:Yetki kontrol başarısız", errx.Message, nsAlnovia.ExRecordType.Hata);
                }
                finally
                {
                    // Runs whether or not the query succeeded, releasing the command, the reader
                    // if one was opened, and the connection.
                    cmd.Dispose();
                    if (recReader != null) { recReader.Dispose(); }
                    conn.Close();
                }
            }
            return pgxs;
        }
    }
}
