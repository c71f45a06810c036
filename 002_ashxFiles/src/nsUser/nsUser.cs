/*
 * Two serializable data holders for user information. SUsrInf carries a few fields and UserInf
 * carries the full set. UserInf's constructor sets its main identifiers to -1 and digiPIN to an
 * empty string. Its other fields keep the default values of their types.
 */
using System;
using System.Security.Cryptography;

namespace nsUser
{
    /// <summary>
    /// [Serializable] lets the runtime's binary serializers store and restore instances of this
    /// class.
    /// </summary>
    [Serializable]
    public class SUsrInf
    {
        public int UserID { get; set; }
        public int KurumID { get; set; }
        public int sb_ID { get; set; }
        public bool anaKalemUyesi { get; set; }
        public SUsrInf()
        {
        }
    }
    [Serializable]
    public class UserInf
    {
        public int UserID { get; set; }
        public int KurumID { get; set; }
        public int sb_ID { get; set; }
        public int UserType { get; set; }
        public int anakalemID { get; set; }
        public int subekalemID { get; set; }
        public string NameSurname { get; set; }
        public string UTitle { get; set; }
        public string UserName { get; set; }
        public bool anaKalemUyesi { get; set; }
        public string LastLoginDt { get; set; }
        public string SHAVL { get; set; }
        public int vrsbrm { get; set; }
        public string sesID { get; set; }
        public short menuStyle { get; set; }
        public bool list_only { get; set; }
        public short gievrnos { get; set; }
        public bool digiCheck { get; set; }
        public bool UsrESigOn { get; set; }
        public string digiPIN { get; set; }

        public int usrGropId { get; set; }
        public int usrGropPermsId { get; set; }
        public bool digiSignPopupOn { get; set; }
        public bool autoPreviewOn { get; set; }
        public bool UsrLoginWithESign { get; set; }

        public UserInf()
        {
            // These identifiers start at -1 instead of the int default 0. The other int and short
            // fields stay 0 and the bools stay false.
            UserID = -1;
            KurumID = -1;
            sb_ID = -1;
            vrsbrm = -1;
            usrGropId = -1;
            usrGropPermsId = -1;

            // Only digiPIN is given an empty string; the other string properties start as null.
            digiPIN = "";
        }
    }
}
