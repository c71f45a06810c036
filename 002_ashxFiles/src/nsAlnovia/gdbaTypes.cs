using System;
using System.Data;

namespace nsAlnovia
{
    /// <summary>
    /// gdba.ExcQuery sonucu: NoError işlem başarılıysa true; ReturnVal prosedürün RETURN değeri,
    /// ReturnVal2 @RETURN_VALUE2 OUTPUT parametresinin değeri.
    /// </summary>
    public class ExType
    {
        public bool NoError { get; set; }
        public int ReturnVal { get; set; }
        public object ReturnVal2 { get; set; }
    }

    /// <summary>
    /// gdba.NewParam ile eklenen parametre: ad, değer ve (OBJ_SELECT için) koşul işleci.
    /// </summary>
    public class SQLParam
    {
        public string Param { get; private set; }
        public object Value { get; private set; }
        public string Condition { get; private set; }

        public SQLParam(string Param, object Value, string Condition)
        {
            this.Param = Param;
            this.Value = Value;
            this.Condition = Condition ?? string.Empty;
        }
    }

    /// <summary>
    /// gdba.FillObj parametresi: ad, SqlDbType ve değer.
    /// </summary>
    public class NewSqlParam
    {
        public string _PName { get; private set; }
        public SqlDbType _PTp { get; private set; }
        public object _PVal { get; private set; }

        public NewSqlParam(string PName, SqlDbType PTp, object PVal)
        {
            _PName = PName;
            _PTp = PTp;
            _PVal = PVal;
        }
    }
}
