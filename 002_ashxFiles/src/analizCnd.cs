/*
 * Plain holder of string properties: paired identifiers with their values, a type, two parameter
 * names and several flag-like fields. It has no logic of its own, and every member is a settable
 * string.
 */
using System.Web;

public class analizCnd
{
    public string nesneID1 { get; set; }
    public string nesneID2 { get; set; }

    public string nesneID1Val { get; set; }
    public string nesneID2Val { get; set; }

    public string nesneTipi { get; set; }
    public string sqlparamName1 { get; set; }
    public string sqlparamName2 { get; set; }

    public string alanTipi { get; set; }
    public string zorunlu { get; set; }
    public string nesneHID { get; set; }
    public string nesneHIDVal { get; set; }
    public string drpopr { get; set; }
    public string drpoprVal { get; set; }
    public string ikiliAlan { get; set; }


    public analizCnd()
    {
      
    }
}
