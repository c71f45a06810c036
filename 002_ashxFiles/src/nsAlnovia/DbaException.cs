/*
 * Records errors through the iExceptions stored procedure over the dbConn connection string,
 * tagged with the current user, sb_ID and client host name. If that insert fails, WriteExc instead
 * appends two lines, the insert error and the original record, to a monthly text file in the
 * ExcDir folder. WriteLog appends free-form lines to a separate monthly file and ignores any
 * failure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web;
using nsStcCls;
using nsUser;

namespace nsAlnovia
{
    /// <summary>
    /// This class is used for databases to call  Exc class
    /// </summary>
    public static class DbaException
    {
        /// <summary>
        /// Needs a current HTTP request because it reads HttpContext.Current; when no user is
        /// signed in, a new UserInf supplies its default ids.
        /// </summary>
        public static void WriteExc(String exProc, int exCode, String exMsg, String exDetail, ExRecordType recordType = ExRecordType.Hata)
        {
            String conStr = ConfigurationManager.ConnectionStrings["dbConn"].ConnectionString;
            UserInf userInf = GetUserInf.GetUsrInf();
            String wHostName = HttpContext.Current.Request.UserHostName;
            if(userInf==null)
            {
               userInf=new UserInf();

            }

            //add code to the exc
            SqlConnection cn = new SqlConnection(conStr);

            SqlCommand cmd1 = new SqlCommand("iExceptions", cn);
            cmd1.CommandType = CommandType.StoredProcedure;

            cmd1.Parameters.Add("@userID",SqlDbType.Int).Value=userInf.UserID;
            cmd1.Parameters.Add("@sb_ID",SqlDbType.Int).Value=userInf.sb_ID;
            cmd1.Parameters.Add("@userIP", SqlDbType.VarChar, 40).Value = wHostName;
            cmd1.Parameters.Add("@exProc", SqlDbType.VarChar, 50).Value = exProc;
            cmd1.Parameters.Add("@exCode", SqlDbType.Int).Value = exCode;
            // A size of -1 maps message and detail to varchar(max), so long texts are not cut.
            cmd1.Parameters.Add("@exMsg", SqlDbType.VarChar, -1).Value = exMsg;
            cmd1.Parameters.Add("@exDetail", SqlDbType.VarChar, -1).Value = exDetail;
            cmd1.Parameters.Add("@recordType", SqlDbType.SmallInt).Value = (Int16)recordType;

            try
            {
                cn.Open();
                cmd1.ExecuteNonQuery();
                cn.Close();
                cmd1.Dispose();
                cn.Dispose();

            }
            catch (Exception eCnn)
            {
                cn.Close();
                cmd1.Dispose();
                cn.Dispose();

                // The file name comes from the two-digit month and year, so each month's fallback
                // entries collect in one file, opened for append with code page 28599.
                string filepath = StcCls.getWebConfigValue("ExcDir") + "Edys_" + DateTime.Today.Date.ToString("MMyy") + ".txt";
                using (StreamWriter sw = new StreamWriter(filepath, true, Encoding.GetEncoding(28599)))
                {
                    sw.WriteLine(DateTime.Now.ToString() + "|" + userInf.UserID.ToString() + "|" + wHostName + "|WriteExc|" + "-1" + "|" + eCnn.Message  + "|Asagidaki Hata kaydi Exceptions tablosuna yapilamadi\n");
                    sw.WriteLine(DateTime.Now.ToString() + "|" + userInf.UserID.ToString() + "|" + wHostName + "|" + exProc + "|" + exCode + "|" + exMsg + "|" + exDetail + "\n");
                }

            }

        }

        public static void WriteLog(String logProc, String logMsg)
        {
            try
            {
                // Uses the same monthly naming with an Edys_Log_ prefix; any write error is
                // swallowed so that logging never fails the caller.
                string filepath = StcCls.getWebConfigValue("ExcDir") + "Edys_Log_" + DateTime.Today.Date.ToString("MMyy") + ".txt";
                using (StreamWriter sw = new StreamWriter(filepath, true, Encoding.GetEncoding(28599)))
                {
                    sw.WriteLine(DateTime.Now.ToString() + "|" + logProc + "|" + logMsg + "\n");
                }

            }
            catch (Exception)
            {
            }

        }

    }

}
