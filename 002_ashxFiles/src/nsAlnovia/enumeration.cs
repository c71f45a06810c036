using System;
using System.Collections.Generic;

namespace nsAlnovia
{
    /// <summary>
    /// Hata is pinned to 1, so the other members follow at 2 to 6; no member has the value 0, so a
    /// default ExRecordType matches none of them.
    /// </summary>
    public enum ExRecordType
    { Hata = 1, Ciddi_Hata, Kullanici_Tanimli_Hata, Dikkat, Bilgi, Uyari }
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
        _last=3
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
        /// The member all comes last, at 10, after every single service.
        /// </summary>
        all                 // 10
    };

    public enum CommandName
    {
        log,
        start,
        status,
        restart,
        stop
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
        OBJ_FUNCTION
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
        RETURN_VALUE_BINARY,RETURN_VALUE_BIGINT,RETURN_VALUE_TEXT}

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
