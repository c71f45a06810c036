using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace sendSms
{
    /// <summary>
    /// Sends one SMS through the HTTP gateway that the SMS settings name (Smspostadress):
    /// a form POST of user, password, originator, number and text. Returns the gateway's reply;
    /// a reply holding '#' is a failed send ("#" + the error when the gateway can't be reached).
    /// </summary>
    public static class smsFnc
    {
        public static string sndSMS(string gsm, string msg, string usr, string pwd, string postAdress, string orginator)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    NameValueCollection nv = new NameValueCollection();
                    nv["usr"] = usr; nv["pwd"] = pwd; nv["orginator"] = orginator; nv["gsm"] = gsm; nv["msg"] = msg;
                    return Encoding.UTF8.GetString(wc.UploadValues(postAdress, "POST", nv)).Trim();
                }
            }
            catch (Exception ex)
            {
                return "#" + ex.Message;
            }
        }
    }
}
