/*
 * Holds the result of a web-service call: a numeric code, a text message, two string values, a
 * byte payload and a return type. The constructor starts every instance at code -1 with empty
 * strings, null bytes and _Ex_None.
 */
using System;
using System.Web;
using System.Web.Services;

namespace nsStcCls
{    
    public class ExWebservReturn
    {
        public int returnCode { get; set; }
        public String returnText { get; set; }
        public String returnVariable1 { get; set; }
        public String returnVariablex { get; set; }
        public nsAlnovia.ExWebReturnType returnType { get; set; }
        public Byte[] returnVariable2 { get; set; }
       
        
        public ExWebservReturn()
        {
            this.returnCode = -1;
            this.returnText = "";
            this.returnVariable1 = "";
            this.returnVariablex = "";
            this.returnVariable2 = null;
            this.returnType = nsAlnovia.ExWebReturnType._Ex_None;
        }



    }

}
