/*
 * Sends a start/stop-style control command to a TCP listener on localhost and turns its reply into
 * status text or image markup for a page. EServices1 holds the credentials. setCommand builds the
 * command text from enum names, connects on the configured Port2, and passes the stream to
 * sendMessage. sendMessage writes one request in the form username|password|command# and reads the
 * reply up to its terminator. A reply must be a boolean and a message separated by '|'.
 * xRecvPackage maps that pair to the text or img markup shown to the user.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Net.Sockets;

namespace EdysServices {
    public class EServices1 {

        string Username { get; set; }
        string Password { get; set; }

        /// <summary>
        /// If either argument is the empty string, both credentials come from config, so a given
        /// username is never paired with the config password. A null argument is not treated as
        /// empty and is stored as given.
        /// </summary>
        public EServices1(string Username, string Password) {
            if (Username == "" || Password == "") {
                this.Username = nsStcCls.StcCls.getWebConfigValue("SrvCntUsrnm");
                this.Password = nsStcCls.StcCls.getWebConfigValue("SrvCntUsrpwd");
            } else {
                this.Username = Username;
                this.Password = Password;
            }
        }

        /// <summary>
        /// The command is the command name, one space, then the service name. Any exception from
        /// connecting or talking is swallowed, and the default package is returned with isOK false
        /// and msg null. A malformed reply makes sendMessage return null, and that null is returned
        /// as is.
        /// </summary>
        public xRecvPackage setCommand(ServiceName snm, CommandName cmdName) {
            xRecvPackage result = new xRecvPackage();
            string cmd = declaredName(cmdName) + " " + declaredName(snm);
            try {
                using (TcpClient tcpClient = new TcpClient()) {
                    tcpClient.Connect("localhost", Convert.ToInt32(nsStcCls.StcCls.getWebConfigValue("Port2")));
                    result = sendMessage(tcpClient.GetStream(), new xSendPackage(Username, Password, cmd));
                }
            } catch {
            }
            return result;
        }
        /// <summary>
        /// The name declared first for the value: the pages also name some services and commands by
        /// other names of the same value, and ToString may give any of them.
        /// </summary>
        static string declaredName(Enum e) {
            // Finds the first public static field of the enum type whose value equals e; the
            // fields are searched in declaration order, so among aliases the first declared name
            // wins. A value with no declared field, such as a cast integer, makes Find return null
            // and .Name throw. The call sits outside setCommand's try, so that exception reaches
            // the caller.
            return Array.Find(e.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static), f => f.GetValue(null).Equals(e)).Name;
        }
        private xRecvPackage sendMessage(NetworkStream networkStream, xSendPackage xp) {
            Int32 data = 0;
            List<byte> xslist = new List<byte>();
            // '#' and '|' are stripped from each field so no field can split the request or end it
            // early; for example, user "a|b" is sent as "ab".
            string sendString = xp.username.Replace("#", "").Replace("|", "") + '|' + xp.password.Replace("#", "").Replace("|", "") + '|' + xp.cmd.Replace("#", "").Replace("|", "")+'#';
            byte[] sendData = System.Text.Encoding.UTF8.GetBytes(sendString);
            networkStream.Write(sendData, 0, sendData.Length);
            // Stops at the terminator or at end of stream (-1), and the terminator is not kept.
            // Decoding happens only after the loop, so a multi-byte UTF-8 character is never
            // split.
            while ((data = networkStream.ReadByte()) != 35 && data != -1) {// Çıkış operatörü #
                xslist.Add((byte)data);
            }
            byte[] rxx = xslist.ToArray();
            String responseData = System.Text.Encoding.UTF8.GetString(rxx);
            string[] rxQ = responseData.Split('|');
            // A reply such as "True|1" gives isOK true and msg "1". Text without exactly one '|',
            // or whose first part bool.TryParse rejects, yields null.
            if (rxQ.Length != 2) {
                return null;
            }
            bool tb = true;
            if (!bool.TryParse(rxQ[0], out tb)) {
                return null;
            }
            return new xRecvPackage(tb, rxQ[1]);
        }
    }


    class xSendPackage {
        public string username { get; set; }
        public string password { get; set; }
        public string cmd { get; set; }
        public xSendPackage(string username, string password, string cmd) {
            this.username = username;
            this.password = password;
            this.cmd = cmd;
        }
        public xSendPackage() {

        }
    }
    public class xRecvPackage {
        public bool isOK { get; set; }
        public string msg { get; set; }
        public xRecvPackage() {

        }
        public xRecvPackage(bool isOK, string msg) {
            this.isOK = isOK;
            this.msg = msg;
        }
        /// <summary>
        /// A failed call and an unknown code both produce texts starting with '#'; "0", "1" and "2"
        /// are the only codes recognised. getStatusImg maps the same cases to images, using s2 for
        /// both failure and unknown.
        /// </summary>
        public string getStatusText() {
            if (!isOK) {
                return "#Bağlantı Hatası";
            }
            if (msg == "0") {
                return "Çalışmıyor";
            }
            if (msg == "1") {
                return "Çalışıyor";
            }
            if (msg == "2") {
                return "#Servis Yok";
            }
            return "#Beklenmeyen Değer";
        }
        public string getStatusImg() {
            if (!isOK) {
                return "<img src='img/s2.png' />";
            }
            if (msg == "0") {
                return "<img src='img/s0.png' />";
            }
            if (msg == "1") {
                return "<img src='img/s1.png' />";
            }
            if (msg == "2") {
                return "<img src='img/s3.png' />";
            }
            return "<img src='img/s2.png' />";
        }
    }
}
