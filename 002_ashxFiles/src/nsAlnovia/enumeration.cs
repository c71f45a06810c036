using System;
using System.Collections.Generic;

namespace nsAlnovia
{
    /// <summary>
    /// Hata is pinned to 1, so the other members follow at 2 to 6; no member has the value 0, so a
    /// default ExRecordType matches none of them.
    /// </summary>
    public enum ExRecordType
    { Hata = 1, Ciddi_Hata, Kullanici_Tanimli_Hata, Dikkat, Bilgi, Uyari,
        // Names the callers use, by meaning.
        Error = Hata, _Exlix = Hata, BLOCK = Hata, Max1record = Hata, Record = Hata, InsertingError = Hata,
        Cls = Hata, DbExc = Hata, Duyuru = Hata, ERT_UNDEFINED = Hata, gFatal = Ciddi_Hata,
        Arb = Kullanici_Tanimli_Hata, Free = Kullanici_Tanimli_Hata }
}

namespace nsAlnovia
{
    /// <summary>
    /// Bir <b>Web Method</b>'un hayat döngüsü içerisinde USER SIDE'da yapmış olduğu
    /// işlemin sonucu, <b>Error, Warning, Info</b> ya da <b>no problem</b> olarak 
    /// dönüş yapılacaktır.
    /// <b>ExWebReturnType Enum</b> da bu bilgileri tutmaktadır.
    /// </summary>
    /// <remarks>
    /// ExWebReturnType Enum
    /// </remarks>
    public enum ExWebReturnType
    {
        /// <summary>
        /// Istisna yok.
        /// </summary>
        _Ex_None=0,
        _Ex_Error=1,
        _Ex_Warning=2,
        _Ex_Info=3,
        _Ex_NoProblem=4 
    };

    /// <summary>
    /// Cache member Grid Buttonlarının arrowları
    /// </summary>
    public enum GridPage
    {
        /// <summary>
        /// The name _firs is used as written elsewhere, so renaming it changes every use.
        /// </summary>
        _firs=0,
        _prior=1,
        _next=2,
        _last=3,
        Home = _firs, First = _firs, Prior = _prior, Next = _next
    } 

    /// <summary>
    /// Dictionary ExtensionType nin karşılığı.
    /// </summary>
    public enum FileType1
    {
        /// <summary>
        /// Values run implicitly from 0, with _notFound last at 6; a default FileType1 is therefore
        /// _text, not _notFound.
        /// </summary>
        _text,
        _spreadsheet,
        _presentation,
        _drawing,
        _video,
        _tiffGz,
        _notFound
    }
    

}

namespace EdysServices
{
    /// <summary>
    /// Members carry no explicit values, so their numbers are their positions, as the trailing
    /// comments show; inserting or reordering a member shifts every number after it.
    /// </summary>
    public enum ServiceName
    {
        EdysBackup,         // 0
        EdysMailSender,     // 1
        EdysSmsSender,      // 2
        EdysMailReceiver,   // 3
        EdysLiquidation,    // 4
        EdysIndex,          // 5
        EdysJConverter,     // 6
        EdysImzaController, // 7
        EdysImzaTakip,      // 8
        EdysFax,            // 9
        /// <summary>
        /// The member all is 10, after the ten services above; the services the status pages name follow it.
        /// </summary>
        all,                // 10
        // Names the pages use: the backup, mail, SMS and disposal service pages name the services above;
        // the status lights of mmenu and servisler name services of their own, which follow from 11.
        Edys = EdysBackup, emailService = EdysMailSender, SmsAndEMail = EdysMailReceiver, sender2Sms = EdysSmsSender, TasfiyeServisi = EdysLiquidation,
        SVC_CHECK = 11, SVC_WFNW, SVC_DWF2X, SV_DW2OLD, SVC_MAILS, SV_CHKR2OLD, SV_VTRNS, SV_DWN2V, SVC_BLGEAS, SVC_TSCHK,
        EASrv_dosyaAlma, EDSTBA_dosyaAlma, EDSTPROXY, EIB_GEKATB, EIB_GidatB, EIB_GKTA, HUBSRV, HUBSRV1, RecMessages, EASrv_SetCreds
    };

    public enum CommandName
    {
        log,
        start,
        status,
        restart,
        stop,
        // Names the pages use.
        Start = start, Restart = restart, Stop = stop,
        getStatus = status, X_STATUS = status, getServiceStat = status, State_Get = status, str_getStatusText = status, EmailWs = status
    };
}


namespace nsAlnovia
{
    // SQLServer Object Type (Tablo, Prosedur, Fonksiyon vs.)
    public enum SQLObjectType
    {
        // Object Tipi
        OBJ_TABLE,
        /// <summary>
        /// Members have implicit values from 0 in declaration order, so OBJ_TABLE is the default.
        /// </summary>
        OBJ_PROCEDURE,
        OBJ_FUNCTION,
        // SELECT fields FROM dbo.TableName WHERE (Param Condition value) AND ... (gdba.GetValues)
        OBJ_SELECT,
        // Names the callers use: a procedure name with a field list that is only a comment, or a function/view.
        RT_INT = OBJ_PROCEDURE, StoredProcedure = OBJ_PROCEDURE, Table = OBJ_PROCEDURE, table = OBJ_PROCEDURE, Procedure = OBJ_PROCEDURE,
        SProcedure = OBJ_PROCEDURE, SP = OBJ_PROCEDURE, NewObject = OBJ_PROCEDURE, spParam = OBJ_PROCEDURE, StoreddProc = OBJ_PROCEDURE,
        StoreProcedure = OBJ_PROCEDURE, PROC = OBJ_PROCEDURE, SPr = OBJ_PROCEDURE, SQL_TABLE = OBJ_PROCEDURE, ByQuery = OBJ_PROCEDURE,
        Free = OBJ_PROCEDURE, PlainSQL = OBJ_PROCEDURE, Regular = OBJ_PROCEDURE, ReturnExObj = OBJ_PROCEDURE, ROW = OBJ_PROCEDURE,
        SCALAR = OBJ_PROCEDURE, SPRC = OBJ_PROCEDURE, SQLText = OBJ_PROCEDURE, Text = OBJ_PROCEDURE, Untyped = OBJ_PROCEDURE,
        SP_func = OBJ_FUNCTION, Function = OBJ_FUNCTION, tFunc = OBJ_FUNCTION, NewProcedure = OBJ_FUNCTION, UdffScalar = OBJ_FUNCTION,
        Vw = OBJ_FUNCTION, View = OBJ_FUNCTION, fn = OBJ_FUNCTION, RT_VDU = OBJ_FUNCTION, Object = OBJ_FUNCTION
    }

    /// <summary>
    /// Execute SQL cümlelinin sonucu olarak metçalıştırılan cümlelerin SQLServer'a gönderdiği Return değerleri
    /// Zengin çeşitlilikte yada no record based result ...
    /// </summary>
    public enum SQLReturnType
    { RETURN_VALUE_NO=0, RETURN_VALUE_INT, RETURN_VALUE_FLOAT, RETURN_VALUE_VARCHAR, 
        /// <summary>
        /// Only RETURN_VALUE_NO is pinned to 0; the rest follow in order up to RETURN_VALUE_TEXT at
        /// 10, so inserting a member renumbers those after it.
        /// </summary>
        RETURN_VALUE_DATE, RETURN_VALUE_TIME, RETURN_VALUE_DATETIME, RETURN_VALUE_XML_TEXT, 
        RETURN_VALUE_BINARY,RETURN_VALUE_BIGINT,RETURN_VALUE_TEXT,
        // Names the callers use: each is the member whose result its callers read (ReturnVal = RETURN code;
        // ReturnVal2 = the @RETURN_VALUE2 OUTPUT of that type; nothing read = RETURN_VALUE_NO).
        ReturnValue = RETURN_VALUE_INT, Scalar = RETURN_VALUE_INT, RowCount = RETURN_VALUE_INT, NonQuery = RETURN_VALUE_INT, Integer = RETURN_VALUE_INT, RecordCount = RETURN_VALUE_INT,
        RT_INT = RETURN_VALUE_INT, ExecuteNonQuery = RETURN_VALUE_INT, ReturnVal = RETURN_VALUE_INT, ScalarInt = RETURN_VALUE_INT, Int = RETURN_VALUE_INT, DataSet = RETURN_VALUE_INT,
        ID = RETURN_VALUE_INT, Value = RETURN_VALUE_INT, SingleRecord = RETURN_VALUE_INT, RETURNVALUE = RETURN_VALUE_INT, Null = RETURN_VALUE_INT, Ext = RETURN_VALUE_INT,
        int32 = RETURN_VALUE_INT, After = RETURN_VALUE_INT, RETURN = RETURN_VALUE_INT, True = RETURN_VALUE_INT, RowsAffected = RETURN_VALUE_INT, IntegerVal = RETURN_VALUE_INT,
        _SqlInt = RETURN_VALUE_INT, RetunsRowCount = RETURN_VALUE_INT, integer = RETURN_VALUE_INT, AnyPosNegResponse = RETURN_VALUE_INT, nonRetVal = RETURN_VALUE_INT, returnInteger = RETURN_VALUE_INT,
        Iconversion = RETURN_VALUE_INT, RecCount = RETURN_VALUE_INT, RetValue = RETURN_VALUE_INT, BitResult = RETURN_VALUE_INT, ntBool = RETURN_VALUE_INT, Count = RETURN_VALUE_INT,
        ExecScalar = RETURN_VALUE_INT, toSingle = RETURN_VALUE_INT, single = RETURN_VALUE_INT, RetVal = RETURN_VALUE_INT, RecordInserted = RETURN_VALUE_INT, ExQueryVal = RETURN_VALUE_INT,
        Integer01 = RETURN_VALUE_INT, INTSCALAR = RETURN_VALUE_INT, Whoami = RETURN_VALUE_INT, FieldValue = RETURN_VALUE_INT, UserDefined = RETURN_VALUE_INT, Zero = RETURN_VALUE_INT,
        RetunsIDInOutputParam = RETURN_VALUE_INT, OneVal = RETURN_VALUE_INT, Procedure = RETURN_VALUE_INT, Int32 = RETURN_VALUE_INT, READER = RETURN_VALUE_INT, IntegerT = RETURN_VALUE_INT,
        RETURN_VALUE = RETURN_VALUE_INT, IntValue = RETURN_VALUE_INT, Single = RETURN_VALUE_INT,
        String = RETURN_VALUE_VARCHAR, myString = RETURN_VALUE_VARCHAR, Text = RETURN_VALUE_VARCHAR, AnyResponse2 = RETURN_VALUE_VARCHAR, DATA_READER = RETURN_VALUE_VARCHAR, DataReader = RETURN_VALUE_VARCHAR,
        Decimal = RETURN_VALUE_VARCHAR, Ext2 = RETURN_VALUE_VARCHAR, HasRows = RETURN_VALUE_VARCHAR, Object = RETURN_VALUE_VARCHAR, Object2String = RETURN_VALUE_VARCHAR, RT_STRING = RETURN_VALUE_VARCHAR,
        RawValue = RETURN_VALUE_VARCHAR, RetValAndRetVal2 = RETURN_VALUE_VARCHAR, RetValNVarChar = RETURN_VALUE_VARCHAR, ReturnVal2 = RETURN_VALUE_VARCHAR, SQLExDecValue = RETURN_VALUE_VARCHAR, ScalarReader = RETURN_VALUE_VARCHAR,
        StringVal = RETURN_VALUE_VARCHAR, Table = RETURN_VALUE_VARCHAR, Uniqueidentifier = RETURN_VALUE_VARCHAR, o = RETURN_VALUE_VARCHAR, returnObject = RETURN_VALUE_VARCHAR,
        Reader = RETURN_VALUE_XML_TEXT, ReturnValue2 = RETURN_VALUE_XML_TEXT, Val = RETURN_VALUE_XML_TEXT, ReturnValueAndList = RETURN_VALUE_XML_TEXT, XmlForm = RETURN_VALUE_XML_TEXT,
        RT_OBJECT = RETURN_VALUE_NO, NoReturn = RETURN_VALUE_NO, What = RETURN_VALUE_NO, None = RETURN_VALUE_NO, Void = RETURN_VALUE_NO, OnlyCheck = RETURN_VALUE_NO,
        False = RETURN_VALUE_NO, BOOLEAN = RETURN_VALUE_NO, Execute = RETURN_VALUE_NO, Non = RETURN_VALUE_NO, JustDoIt = RETURN_VALUE_NO, Boolean = RETURN_VALUE_NO,
        TransactionOrNone = RETURN_VALUE_NO, nsBool = RETURN_VALUE_NO, SQLNonExc = RETURN_VALUE_NO, nothing = RETURN_VALUE_NO, NoError = RETURN_VALUE_NO, _NonQuery = RETURN_VALUE_NO,
        ReturnExObj = RETURN_VALUE_NO, NotReturnObject = RETURN_VALUE_NO, Transaction = RETURN_VALUE_NO, ExNonQuery = RETURN_VALUE_NO, boolean = RETURN_VALUE_NO, ExecuteScalar = RETURN_VALUE_NO,
        RETNONE = RETURN_VALUE_NO,
        Date = RETURN_VALUE_DATE, myDateTime = RETURN_VALUE_DATETIME, DateTimeLes = RETURN_VALUE_DATETIME, nsLong = RETURN_VALUE_BIGINT
    }

    /// <summary>
    /// SQL Parametrelerinin Value Tiplerini Tanımlar.
    /// </summary>
    public enum TVarDataType
    {
        /// <summary>
        /// The values are set explicitly, so they stay the same if the members are reordered.
        /// </summary>
        _normalVariable = 0
        ,_textVariable  = 1
        ,_xmlVariable   = 2
    }

    /// <summary>
    /// Browser cinsleri
    /// </summary>
    public enum MyBrowser
    {
        /// <summary>
        /// Diğer
        /// </summary>
        Undefined,
        /// <summary>
        /// Opera tarayıcısı
        /// </summary>
        Opera,
        /// <summary>
        /// Yandex tarayıcısı
        /// </summary>
        Yandex,
        /// <summary>
        /// Microsft Edge tarayıcısı
        /// </summary>
        Edge,
        /// <summary>
        /// Microsft Internet Explorer
        /// </summary>
        IExplorer,
        /// <summary>
        /// Microsft Internet Explorer Mobile
        /// </summary>
        IEMobile,
        /// <summary>
        /// Firefox tarayıcısı
        /// </summary>
        FireFox,
        /// <summary>
        /// Chrome tarayıcısı
        /// </summary>
        Chrome,
        /// <summary>
        /// Safari tarayıcısı
        /// </summary>
        Safari
    }

    
}
