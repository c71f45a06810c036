/*
 * A SQL Server data-access helper for web pages. The constructor reads the connection string and
 * the command timeout from configuration. Callers queue parameters with NewParam and then call one
 * operation. ExcQuery runs a stored procedure and returns a status and an optional result in an
 * ExType. GetValues reads the first row of a procedure, function or table into an object array.
 * FillObj fills a DropDownList, ListBox, GridView or DataTable from a stored procedure. ExcQuery,
 * GetValues and FillObj share one connection, opened through Connect2DB and closed in their
 * finally blocks. The parameter queue is never emptied by an operation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

namespace nsAlnovia
{
    /// <summary>
    /// Veri Tabanı Sınıfı
    /// </summary>
    public class gdba : IDisposable
    {
        /// <summary>
        /// The one connection object reused by every operation of this instance; Connect2DB creates
        /// it on first use and Dispose releases it and sets it back to null.
        /// </summary>
        SqlConnection scon;
        /// <summary>
        /// Parameters queued by NewParam, in call order, for ExcQuery, GetValues and
        /// prepareSQLExec; FillObj ignores them and uses its own argument array instead.
        /// </summary>
        IList<SQLParam> Params;
        string STRCon = string.Empty;
        /// <summary>
        /// The 120 here is always overwritten by the constructor, so it never reaches a command.
        /// </summary>
        int SqlCmTimeout = 120;

        public gdba()
        {
            Params = new List<SQLParam>();
            // If no "dbConn" entry exists, the indexer returns null and reading ConnectionString
            // throws, so the instance cannot be built.
            STRCon = System.Configuration.ConfigurationManager.ConnectionStrings["dbConn"].ConnectionString;
            // Convert.ToInt32 turns a missing setting (null) into 0, which SqlCommand treats as no
            // time limit; a non-numeric value throws FormatException here.
            SqlCmTimeout = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["SqlCmTimeout"]);
        }

        /// <summary>
        /// SQLParam yapısını boşaltır.
        /// </summary>
        public void ClearParams()
        {
            // Needed between operations on the same instance: without it, the parameters of an
            // earlier call are sent again with the new ones.
            Params.Clear();
        }
        /// <summary>
        /// Otomatiki parametre ekle
        /// </summary>
        /// <param name="Param">Parametre Adı</param>
        /// <param name="Value">Parametre değeri</param>
        public void NewParam(string Param, object Value, string Condition = "")
        {
            // Duplicate names are not checked. Condition is read only by GetValues in OBJ_SELECT
            // mode, where it is the operator text placed between the column and the value.
            Params.Add(new SQLParam(Param, Value, Condition));
        }

        /// <summary>
        /// Bağlantı fonksiyonu
        /// </summary>
        /// <returns>Bağlantı var ise TRUE yok ise FALSE</returns>
        bool Connect2DB()
        {
            // Returns true only when the shared connection is open; on failure it logs the error
            // and returns false, and each caller then skips its command.
            if (scon == null)
            {
                scon = new SqlConnection(this.STRCon);
            }
            else
            {
                // The string is assigned again on every call, so the same object is reused after
                // an earlier operation has closed it.
                scon.ConnectionString = this.STRCon;
            }

            try
            {
                // An already open connection is left as it is rather than opened twice, which
                // would throw.
                if (scon.State != ConnectionState.Open)
                    scon.Open();
                return true;
            }
            catch (SqlException SqlExc)
            {
                // Only SqlException is caught here; other exceptions from Open reach the caller.
                if (scon != null) scon.Dispose();
                DbaException.WriteExc("Connect2DB", SqlExc.Number, "SQL Server ile baglanti kurulamadi", SqlExc.Message, ExRecordType.Hata);
                return false;
            }
        }
        /// <summary>
        /// SPL dönüşlü sorgu
        /// </summary>
        /// <param name="Procedure">Prosedür Adı</param>
        /// <param name="rettp">Geri dönüş tipi</param>
        /// <param name="SQLVCharLen">Distinc tipi VARCHAR seçiliyse bunun uzunluğu girilmeli default 1</param>
        /// <returns>Hata Yapısı</returns>
        public ExType ExcQuery(string Procedure, SQLReturnType rettp = SQLReturnType.RETURN_VALUE_NO, short SQLVCharLen = 1)
        {
            // ext is returned as constructed when the connection fails or the procedure throws;
            // only a successful run sets NoError.
            ExType ext = new ExType();


            if (Connect2DB())
            {
                SqlCommand scom = new SqlCommand(Procedure, scon);
                scom.CommandType = CommandType.StoredProcedure;
                scom.CommandTimeout = this.SqlCmTimeout;

                // The SQL type comes from the value's runtime type, for example int 5 becomes Int
                // and long becomes BigInt. A type with no branch, such as decimal, is sent as
                // VarChar text from ToString, which follows the current culture. Strings go as
                // VarChar, not NVarChar.
                if (Params.Count > 0)
                {
                    foreach (SQLParam param in Params)
                    {
                        // A null value is sent as DBNull.Value with no type, so the procedure
                        // receives SQL NULL.
                        if (param.Value == null)
                        {
                            scom.Parameters.AddWithValue(param.Param, DBNull.Value);
                            continue;
                        }
                        else if (param.Value is string)
                            scom.Parameters.Add(param.Param, SqlDbType.VarChar).Value = param.Value;
                        else if (param.Value is DateTime)
                            scom.Parameters.Add(param.Param, SqlDbType.DateTime).Value = param.Value;
                        else if (param.Value is long)
                            scom.Parameters.Add(param.Param, SqlDbType.BigInt).Value = param.Value;
                        else if (param.Value is int)
                            scom.Parameters.Add(param.Param, SqlDbType.Int).Value = param.Value;
                        else if (param.Value is short)
                            scom.Parameters.Add(param.Param, SqlDbType.SmallInt).Value = param.Value;
                        else if (param.Value is bool)
                            scom.Parameters.Add(param.Param, SqlDbType.Bit).Value = param.Value;
                        else if (param.Value is TimeSpan)
                            scom.Parameters.Add(param.Param, SqlDbType.Time).Value = param.Value;
                        else if (param.Value is float || param.Value is double)
                            scom.Parameters.Add(param.Param, SqlDbType.Float).Value = param.Value;
                        else if (param.Value is StringBuilder)
                            scom.Parameters.Add(param.Param, SqlDbType.Text).Value = (param.Value as StringBuilder).ToString();
                        else if (param.Value is System.Xml.XmlNode)
                            scom.Parameters.Add(param.Param, SqlDbType.Xml).Value = (param.Value as System.Xml.XmlNode).OuterXml;
                        else if (param.Value is byte[])
                            scom.Parameters.Add(param.Param, SqlDbType.Binary).Value = param.Value;
                        else
                            scom.Parameters.Add(param.Param, SqlDbType.VarChar).Value = param.Value.ToString();
                    }
                }

                // RETURN_VALUE_INT reads the procedure's RETURN value. Every other choice adds an
                // output parameter named "@RETURN_VALUE2", which the procedure must declare as
                // OUTPUT. RETURN_VALUE_NO adds nothing.
                if (rettp == SQLReturnType.RETURN_VALUE_INT)
                    scom.Parameters.Add("@RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                else if (rettp == SQLReturnType.RETURN_VALUE_BIGINT)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.BigInt).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_DATE)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.Date).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_DATETIME)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.DateTime).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_FLOAT)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.Float).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_TIME)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.Time).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_VARCHAR)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.VarChar, SQLVCharLen).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_XML_TEXT)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.Xml).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_BINARY)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.VarBinary, -1).Direction = ParameterDirection.Output;
                else if (rettp == SQLReturnType.RETURN_VALUE_TEXT)
                    scom.Parameters.Add("@RETURN_VALUE2", SqlDbType.Text).Direction = ParameterDirection.Output;

                // Holds the raw return or output value; it is read only after ExecuteNonQuery has
                // finished, since output values are filled in only then.
                object ro;

                try
                {
                    scom.ExecuteNonQuery();

                    if (rettp != SQLReturnType.RETURN_VALUE_NO)
                    {
                        ro = null;
                        // The value is read from the same parameter name that was added above for
                        // the chosen return type.
                        if (rettp == SQLReturnType.RETURN_VALUE_INT)
                            ro = scom.Parameters["@RETURN_VALUE"].Value;
                        else
                            ro = scom.Parameters["@RETURN_VALUE2"].Value;

                        if (ro == null)
                        {
                            // A null result is reported as ReturnVal -1 with no ReturnVal2.
                            ext.ReturnVal = -1;
                            ext.ReturnVal2 = null;
                        }
                        else if (rettp == SQLReturnType.RETURN_VALUE_INT)
                        {
                            // Example: a procedure ending in RETURN 7 gives ReturnVal 7 and
                            // ReturnVal2 null.
                            ext.ReturnVal = Convert.ToInt32(ro);
                            ext.ReturnVal2 = null;
                        }
                        else
                        {
                            // For output types, ReturnVal is 0 and the boxed value goes to
                            // ReturnVal2; the caller casts it to the type it asked for.
                            ext.ReturnVal = 0;
                            ext.ReturnVal2 = ro;
                        }
                    }

                    // Reached only when execution and reading the result raised nothing, so
                    // NoError is true only on success.
                    ext.NoError = true;
                }
                catch (SqlException SqlExc)
                {
                    // The error is logged with the procedure name and not rethrown, so callers
                    // must check NoError.
                    DbaException.WriteExc(Procedure, SqlExc.Number, "ExcQuery:Prosedür çalıştırılamadı.", SqlExc.Message, ExRecordType.Hata);
                }
                finally
                {
                    if (scom != null) scon.Dispose();
                    // Closing here returns the shared connection to its closed state whether the
                    // procedure succeeded or failed.
                    if (scon != null)
                        scon.Close();
                }
            }

            // Returned on every path, including a failed connection.
            return ext;
        }
        /// <summary>
        /// Geriye SQL Exec Cümlesi Döndürür.
        /// </summary>
        /// <param name="Procedure">Prosedür Adı</param>
        public string prepareSQLExec(string Procedure)
        {
            // Builds text only: no connection is opened and Params is neither used for a command
            // nor cleared.
            string _retString = "";
            if (Params.Count > 0)
            {
                foreach (SQLParam param in Params)
                {
                    if (param.Value == null)
                    {
                        // Each entry ends with ",\r\n" and the last one is removed before
                        // returning. For example, @a=5 and @b="x" give "EXEC dbo.P @a = 5,\r\n@b =
                        // 'x'".
                        _retString += param.Param + " = null,\r\n";
                        continue;
                    }
                    else if (param.Value is string)
                        _retString += param.Param + " = '" + param.Value.ToString().Replace("'", "''") + "',\r\n";
                    else if (param.Value is DateTime)
                        _retString += param.Param + " = '" + Convert.ToDateTime(param.Value).ToString("yyyy-MM-dd") + "',\r\n";
                    else if (param.Value is long)
                        _retString += param.Param + " = " + param.Value.ToString() + ",\r\n";
                    else if (param.Value is int)
                        _retString += param.Param + " = " + param.Value.ToString() + ",\r\n";
                    else if (param.Value is short)
                        _retString += param.Param + " = " + param.Value.ToString() + ",\r\n";
                    else if (param.Value is bool)
                    {
                        // Booleans are written as 1 or 0, the T-SQL bit literals.
                        if (Convert.ToBoolean(param.Value) == true)
                            _retString += param.Param + " = 1,\r\n";
                        else
                            _retString += param.Param + " = 0,\r\n";
                    }
                    else if (param.Value is TimeSpan)
                        _retString += param.Param + " = '" + param.Value + "',\r\n";
                    else if (param.Value is float || param.Value is double)
                        _retString += param.Param + " = " + param.Value.ToString() + ",\r\n";
                    else
                        _retString += param.Param + " = '" + param.Value.ToString().Replace("'", "''") + "',\r\n";
                }
            }

            // Removes the separator after the last parameter. With no parameters the result is
            // "EXEC dbo.P " with a trailing space.
            if (_retString.EndsWith(",\r\n"))
                _retString = _retString.Remove(_retString.Length - 3);
            return ("EXEC dbo." + Procedure + " " + _retString);
        }
        /// <summary>
        /// Prosedür veya function hücresindeki kayıtı PARAM ve ObjectType e göre Object Array ine doldurur.
        /// Eğer prosedürdeki alıan sayısı ile array array uzunluğu tutmuyorsa function NULL döner.
        /// </summary>
        /// <param name="TableName">SP,FNC,TBLNAME</param>
        /// <param name="TableFields">SELECT edilecek alan isimleri, PROSEURDE BOŞ GEÇİLECEK</param>
        /// <param name="RetValues">Dönüş değer array ext bvstr_ea = new object[14];</param>
        /// <param name="oType">Procedurede parametrik yolla veri okunur | Funcionda xy tabanlı</param>
        public void GetValues(string TableName, string TableFields, ref object[] RetValues, SQLObjectType oType = SQLObjectType.OBJ_PROCEDURE)
        {
            // Callers must size RetValues to the expected column count beforehand. On a failed
            // connection, a missing row, a count mismatch or any error, RetValues is set to null.
            if (Connect2DB())
            {
                // Collects the function argument list or the WHERE clause, depending on oType.
                string sbSZ = string.Empty;
                // Created with empty text; the text and command type are set after the parameters
                // are known.
                SqlCommand scom = new SqlCommand("", scon);
                IDataReader sdr = null;
                // Running counter for the "@gvp" placeholder names made by AddValueParam, so each
                // name is unique within this command.
                int valIndex = 0;

                foreach (SQLParam param in Params)
                {
                    // Same type mapping as ExcQuery, except that XmlNode and byte[] values fall to
                    // the VarChar ToString branch.
                    if (oType == SQLObjectType.OBJ_PROCEDURE)
                    {
                        if (param.Value == null)
                        {
                            scom.Parameters.AddWithValue(param.Param, DBNull.Value);
                            continue;
                        }
                        else if (param.Value is string)
                            scom.Parameters.Add(param.Param, SqlDbType.VarChar).Value = param.Value;
                        else if (param.Value is DateTime)
                            scom.Parameters.Add(param.Param, SqlDbType.DateTime).Value = param.Value;
                        else if (param.Value is long)
                            scom.Parameters.Add(param.Param, SqlDbType.BigInt).Value = param.Value;
                        else if (param.Value is int)
                            scom.Parameters.Add(param.Param, SqlDbType.Int).Value = param.Value;
                        else if (param.Value is short)
                            scom.Parameters.Add(param.Param, SqlDbType.SmallInt).Value = param.Value;
                        else if (param.Value is bool)
                            scom.Parameters.Add(param.Param, SqlDbType.Bit).Value = param.Value;
                        else if (param.Value is TimeSpan)
                            scom.Parameters.Add(param.Param, SqlDbType.Time).Value = param.Value;
                        else if (param.Value is float || param.Value is double)
                            scom.Parameters.Add(param.Param, SqlDbType.Float).Value = param.Value;
                        else if (param.Value is StringBuilder)
                            scom.Parameters.Add(param.Param, SqlDbType.Text).Value = (param.Value as StringBuilder).ToString();
                        else
                            scom.Parameters.Add(param.Param, SqlDbType.VarChar).Value = param.Value.ToString();
                    }
                    else if (oType == SQLObjectType.OBJ_FUNCTION)
                        sbSZ += (AddValueParam(scom, param.Value, ref valIndex) + " , ");
                    else if (oType == SQLObjectType.OBJ_SELECT)
                    {
                        // Only parameters with a Condition join the WHERE clause. Example: Param
                        // "Ad", Condition "=", Value "x" adds "(Ad = @gvp0) AND ". A null value is
                        // written as the literal NULL.
                        if (param.Condition != string.Empty)
                            sbSZ += ("(" + param.Param + " " + param.Condition + " " + AddValueParam(scom, param.Value, ref valIndex) + ") AND ");
                    }
                }

                if (oType == SQLObjectType.OBJ_PROCEDURE)
                {
                    scom.CommandType = CommandType.StoredProcedure;
                    scom.CommandText = TableName;
                }
                else
                {
                    scom.CommandType = CommandType.Text;

                    if (oType == SQLObjectType.OBJ_FUNCTION)
                    {
                        // Drops the last " , ". Example: values 5 and "x" give "SELECT dbo.F
                        // (@gvp0 , @gvp1)" for a scalar call, or "SELECT a,b FROM dbo.F (@gvp0 ,
                        // @gvp1)" when TableFields is given.
                        if (sbSZ.Length >= 3)
                            sbSZ = sbSZ.Remove(sbSZ.Length - 3, 3);
                        if (TableFields == string.Empty)
                            sbSZ = "SELECT dbo." + TableName + " (" + sbSZ + ")";
                        else
                            sbSZ = "SELECT " + TableFields + " FROM dbo." + TableName + " (" + sbSZ + ")";
                    }
                    else if (oType == SQLObjectType.OBJ_SELECT)
                        sbSZ = "SELECT " + TableFields + " FROM dbo." + TableName + (sbSZ.Length >= 5 ? " WHERE " + sbSZ.Remove(sbSZ.Length - 5, 5) : "");

                    // For OBJ_SELECT the last " AND " (5 characters) was removed above. With no
                    // conditions the text has no WHERE, for example "SELECT a FROM dbo.T".
                    scom.CommandText = sbSZ;
                }

                try
                {
                    // This command gets no CommandTimeout, so SqlCommand's default applies rather
                    // than the configured value.
                    sdr = scom.ExecuteReader();
                    if (sdr != null)
                    {
                        // Only the first row is read; any later rows are ignored.
                        if (sdr.Read() == true)
                        {
                            // The array must match the column count exactly. Example: new
                            // object[3] with a three-column row gets all three values, and DBNull
                            // values are copied as they are.
                            if (RetValues.Length == sdr.FieldCount)
                            {
                                for (int i = 0; i < sdr.FieldCount; i++)
                                    RetValues[i] = sdr[i];
                            }
                            else
                                RetValues = null;
                        }
                        else
                            RetValues = null;
                    }
                    else
                        RetValues = null;
                }
                catch (Exception GenExc)
                {
                    // Any exception, not only SqlException, ends with a null array and a log entry
                    // whose number is -1.
                    RetValues = null;
                    DbaException.WriteExc(TableName, -1, "GetValues:Veriler okunamadı.", GenExc.Message, ExRecordType.Hata);
                }
                finally
                {
                    if (scom != null) scon.Dispose();

                    // The reader is closed so the connection can be closed and reused by the next
                    // call.
                    if (sdr != null)
                    {
                        sdr.Close();
                        sdr.Dispose();
                        sdr = null;
                    }

                    if (scon != null)
                        scon.Close();
                }
            }
            else
                RetValues = null;
        }
        /// <summary>
        /// Liste doldurucu sadece DropDownList || ListBox || GridView || DataTable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tobj">DropDownList || ListBox || GridView || DataTable (ref)</param>
        /// <param name="SQuery">SELECT * FROM TABLE e.g</param>
        /// <param name="dfRow">Default row</param>
        /// <param name="ID2">ID + Val2 değeri mi atansın</param>
        /// <param name="parameters">Prosedür okuyorsa Parametreleri buraya atayınız. Prosedür okumuyorsa boş</param>
        public void FillObj<T>(ref T tobj, string SQuery, string dfRow = "", bool ID2 = false, params NewSqlParam[] parameters)
        {
            // When the connection fails, a list gets a single "-1" item and a GridView is bound to
            // nothing; a DataTable is left unchanged.
            if (!Connect2DB())
            {
                if (tobj is DropDownList)
                {
                    ListItemCollection licoc = (tobj as DropDownList).Items;
                    licoc.Clear();
                    licoc.Add(new ListItem("-1", "-1"));
                }
                else if (tobj is ListBox)
                {
                    ListItemCollection licoc = (tobj as ListBox).Items;
                    licoc.Clear();
                    licoc.Add(new ListItem("-1", "-1"));
                }
                else if (tobj is GridView)
                {
                    GridView gv = tobj as GridView;
                    gv.DataSource = null;
                    gv.DataBind();
                }
                return;
            }

            // SQuery is run as a stored procedure name, since the command type is StoredProcedure.
            SqlCommand scomfill = new SqlCommand(SQuery, scon);
            scomfill.CommandTimeout = this.SqlCmTimeout;
            scomfill.CommandType = CommandType.StoredProcedure;
            IDataReader tmpDr = null;
            SqlDataAdapter tmpda = null;
            // Only the parameters argument is sent; anything queued with NewParam is not used
            // here.
            if (parameters.Length > 0)
            {
                foreach (NewSqlParam param in parameters)
                {
                    // Each NewSqlParam gives its name, explicit SQL type and value.
                    scomfill.Parameters.Add(param._PName, param._PTp).Value = param._PVal;
                }
            }
            try
            {
                if (tobj is GridView)
                {
                    // The rows are loaded into a table before binding: Mono's GridView generates
                    // no columns from an open reader.
                    tmpDr = scomfill.ExecuteReader();
                    GridView gv = tobj as GridView;
                    DataTable gvt = new DataTable();
                    gvt.Load(tmpDr);
                    gv.DataSource = gvt;
                    gv.DataBind();
                }
                else if (tobj is DropDownList || tobj is ListBox)
                {
                    tmpDr = scomfill.ExecuteReader();
                    // Column 0 is the item value, column 1 the text, and column 2 the second value
                    // when ID2 is set. Example: row (12, "Ankara", 6) with ID2 gives text "Ankara"
                    // and value "12;6".
                    ListItemCollection licoc = tobj is DropDownList ? (tobj as DropDownList).Items : (tobj as ListBox).Items;
                    // Existing items are removed first, so a refill replaces the list instead of
                    // adding to it.
                    licoc.Clear();

                    // The optional default item goes first, with value "-1", or "-1;-1" when ID2
                    // is set.
                    if (dfRow != string.Empty)
                    {
                        if (ID2 == true)
                            licoc.Add(new ListItem(dfRow, "-1;-1"));
                        else
                            licoc.Add(new ListItem(dfRow, "-1"));
                    }

                    while (tmpDr.Read())
                    {
                        if (ID2 == true)
                            licoc.Add(new ListItem(tmpDr[1].ToString(), tmpDr[0].ToString() + ";" + tmpDr[2].ToString()));
                        else
                            licoc.Add(new ListItem(tmpDr[1].ToString(), tmpDr[0].ToString()));
                    }
                }
                else if (tobj is DataTable)
                {
                    // Fill appends rows to the given table without clearing it, so rows already in
                    // it are kept.
                    tmpda = new SqlDataAdapter(scomfill);
                    DataTable dt = tobj as DataTable;
                    tmpda.Fill(dt);
                }
            }
            catch (SqlException SqlExc)
            {
                // Only SqlException is handled; it resets the control the same way as a failed
                // connection and is then logged with the query name.
                if (tobj is DropDownList)
                {
                    ListItemCollection licoc = (tobj as DropDownList).Items;
                    licoc.Clear();
                    licoc.Add(new ListItem("-1", "-1"));
                }
                else if (tobj is ListBox)
                {
                    ListItemCollection licoc = (tobj as ListBox).Items;
                    licoc.Clear();
                    licoc.Add(new ListItem("-1", "-1"));
                }
                else if (tobj is GridView)
                {
                    GridView gv = tobj as GridView;
                    gv.DataSource = null;
                    gv.DataBind();
                }
                DbaException.WriteExc("FillObj", SqlExc.Number, SqlExc.Message, SQuery, ExRecordType.Hata);
            }
            finally
            {
                // Command, reader and adapter are released and the shared connection is closed on
                // every path. For a T that is none of the four handled types, nothing is run.
                if (scomfill != null) { scomfill.Dispose(); scomfill = null; }

                if (tmpDr != null)
                {
                    tmpDr.Dispose();
                    tmpDr = null;
                }

                if (tmpda != null)
                {
                    tmpda.Dispose();
                    tmpda = null;
                }
                if (scon != null)
                    scon.Close();
            }
        }


        /// <summary>
        /// FillObj without ID2: the parameters follow the default row (callers name them prm).
        /// </summary>
        public void FillObj<T>(ref T tobj, string SQuery, string dfRow, params NewSqlParam[] prm)
        {
            // Forwards to the main overload with ID2 set to false.
            FillObj(ref tobj, SQuery, dfRow, false, prm);
        }

        private static string AddValueParam(SqlCommand scom, object value, ref int index)
        {
            if (value == null || value == DBNull.Value)
                return "NULL";

            string name = "@gvp" + index++;
            if (value is string)
                scom.Parameters.Add(name, SqlDbType.VarChar).Value = value;
            else if (value is DateTime)
                scom.Parameters.Add(name, SqlDbType.DateTime).Value = value;
            else if (value is long)
                scom.Parameters.Add(name, SqlDbType.BigInt).Value = value;
            else if (value is int)
                scom.Parameters.Add(name, SqlDbType.Int).Value = value;
            else if (value is short)
                scom.Parameters.Add(name, SqlDbType.SmallInt).Value = value;
            else if (value is bool)
                scom.Parameters.Add(name, SqlDbType.Bit).Value = value;
            else if (value is TimeSpan)
                scom.Parameters.Add(name, SqlDbType.Time).Value = value;
            else if (value is float || value is double)
                scom.Parameters.Add(name, SqlDbType.Float).Value = value;
            else
                scom.Parameters.Add(name, SqlDbType.VarChar).Value = value.ToString();
            return name;
        }

        public void Dispose()
        {
            // The connection is released now, and the runtime is told no finalization pass is
            // needed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check means a second Dispose call does nothing to the connection.
            if (scon != null)
            {
                scon.Close();
                scon.Dispose();
                scon = null;
            }

            // After this the instance cannot be reused: NewParam and the operations would hit the
            // null list or connection string.
            Params = null;
            STRCon = null;
        }
    }
}
