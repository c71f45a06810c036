/*
 * Defines the data classes for signature packages and the helpers that build and read a signed,
 * encrypted token. EDYSPACKAGE1 nests EDYSXDOCUMENTS, which nest EDYSXFILES, which nest
 * XFILESIGRANUTES. Each byte array sits beside an int named for its CRC32 and ids beside hash
 * strings; nothing here computes or checks those values. aspx2applet_encrypted_text produces a
 * token that aspx2applet_decrypted_text turns back into a DECRYPTEDCLASS; both depend on the
 * current date, so a token parses only on the day it was made. MsgPackage is a message holder
 * whose constructors fill omitted fields with "?" or null.
 */
using System;
using fscls;
using nsAlnovia;

namespace esgntr
{
    public class EDYSXFILESRETURN
    {               //imzalama xml i döner
        public int RETURNID
        { get; set; }
        public string RETURNMESSAGE
        { get; set; }
        public string FILEIDS
        { get; set; }
        public string xDocNumbers { get; set; }

    }
    //xWS de kullanılıyor //bilgi paketi nesnesi
    public class EDYSPACKAGE1
    {
        public byte[] LICENCEXML { get; set; }

        public int LICENCEXML_CRC32 { get; set; }

        public int ID1 { get; set; }

        public string ID1HASH { get; set; }

        public EDYSXDOCUMENTS[] XDOCUMENTS
        { get; set; }
        public int RETURNID { get; set; }
        //EXML5-Calling-Hatalar
        public string RETURNMESSAGE { get; set; }
    }


    //xWS de kullanılıyor 
    public class EDYSXDOCUMENTS
    {               //her bir bilgi doküman paketinin sınıf nesnesi
        public int MASTERID1 { get; set; }
        public string MASTERID1HASH { get; set; }
        public EDYSXFILES[] XFILES
        { get; set; }

    }

    //xWS de kullanılıyor //her bir dosya paketinin nesnesi
    public class EDYSXFILES
    {
        public int MASTERID2 { get; set; }

        public string MASTERID2HASH { get; set; }

        public byte[] XFILE { get; set; }

        public int XFILE_CRC32 { get; set; }

        //bir dosyaya ait imzalar
        public XFILESIGRANUTES[] XSIGRANUTES
        { get; set; }
    }

    //xWS de kullanılıyor //dosyanın imza bilgisi
    public class XFILESIGRANUTES
    {
        public byte[] SIGRANUTES { get; set; }

        public int SIGRANUTES_CRC32 { get; set; }

        public int RECORDSTATUS { get; set; }
    }

    /// <summary>
    /// Holds the five parsed token fields; when a check fails they keep their defaults: null
    /// strings, zero numbers and null GXIDS.
    /// </summary>
    public class DECRYPTEDCLASS
    {
        public string UNIQUEIDENTIFIER { get; set; }
        public Int32 USERID { get; set; }
        public Int16 RECORDTYPE { get; set; }
        public Int32[] GXIDS { get; set; }
        public Int32 ES_XDOCUMENTS_TMP_ID { get; set; }
    }

    //imza kısmında kullanılan global metodlar
    public static class esig_global
    {
        /// <summary>
        /// Expects "&lt;hash&gt;_&lt;Base64 ciphertext&gt;". The first '_' must lie past index 10,
        /// and the hash must equal the SHA of the ciphertext plus today's date as dd.MM,yy.
        /// Otherwise the default object comes back without any decryption.
        /// </summary>
        public static DECRYPTEDCLASS aspx2applet_decrypted_text(string _text)
        {
            DECRYPTEDCLASS res = new DECRYPTEDCLASS();

            int yy = _text.IndexOf('_');
            if (yy > 10)
            {
                string y1 = _text.Substring(0, yy);
                string y2 = _text.Substring(yy + 1);

                if (ixfx.Str2SHA(y2 + DateTime.Today.ToString("dd.MM,yy")) == y1)
                {
                    // Reverses aspx2applet_encrypted_text by Base64 decoding and then decrypting
                    // with ixfx.dsg, which gives uniqueId;userId;recordType;gxIds;tmpId.
                    y2 = ixfx.DecryptString(ixfx.Base64StringToStr(y2), ixfx.dsg);
                    string[] y3 = y2.Split(new char[] { ';' });
                    // Only a five-field payload is accepted. For example, "u1;12;3;5,8;0" yields
                    // USERID 12, RECORDTYPE 3, GXIDS [5, 8] and tmp id 0. A non-numeric field
                    // throws from Convert and propagates to the caller.
                    if (y3 != null && y3.Length == 5)
                    {
                        res.UNIQUEIDENTIFIER = y3[0];
                        res.USERID = Convert.ToInt32(y3[1]);
                        res.RECORDTYPE = Convert.ToInt16(y3[2]);
                        res.ES_XDOCUMENTS_TMP_ID = Convert.ToInt32(y3[4]);

                        string[] yy1 = y3[3].Split(new char[] { ',' });
                        if (yy1 != null && yy1.Length > 0)
                        {
                            int[] yy2 = new int[yy1.Length];
                            for (int u = 0; u < yy1.Length; u++)
                            {
                                yy2[u] = Convert.ToInt32(yy1[u]);
                            }
                            res.GXIDS = yy2;
                        }
                        else
                        {
                            res.UNIQUEIDENTIFIER = "";
                            res.USERID = -1;
                            res.RECORDTYPE = -1;
                            res.ES_XDOCUMENTS_TMP_ID = 0;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Joins gxId with commas and fetches the unique id from ies_xParameters by uha, as a
        /// varchar return of up to 40 characters. It then builds the token that
        /// aspx2applet_decrypted_text reads. Returns an empty string when gxId is null or empty,
        /// the query fails, or no value comes back.
        /// </summary>
        public static string aspx2applet_encrypted_text(Int32 userId, Int16 recordType, Int32[] gxId, string uha, Int32 es_xdocuments_tmp_id = 0)
        {
            string gxIds = "";
            string esTxtSSS = "";

            if (gxId != null && gxId.Length > 0)
            {
                foreach (int x in gxId)
                {
                    gxIds += x.ToString() + ",";
                }

                // Drops the trailing comma, so [5, 8] becomes "5,8".
                gxIds = gxIds.Substring(0, gxIds.Length - 1);

                //uniq id değerini db den bulma
                ExType te = new ExType();

                using (gdba ga = new gdba())
                {
                    ga.NewParam("@record_type", 1, "");
                    ga.NewParam("@uha", uha, "");

                    te = ga.ExcQuery("ies_xParameters", SQLReturnType.RETURN_VALUE_VARCHAR, 40);
                }

                if (te.NoError && te.ReturnVal2 != null)
                {
                    string esTxt = te.ReturnVal2.ToString() + ";" + userId.ToString() + ";" + recordType.ToString() + ";" + gxIds + ";" + es_xdocuments_tmp_id;
                    string esTxt2 = ixfx.StrToBase64String(ixfx.EncryptString(esTxt, ixfx.dsg));
                    // Prefixes the ciphertext with a date-bound SHA and '_', the exact layout the
                    // decrypting method splits and checks.
                    esTxtSSS = ixfx.Str2SHA(esTxt2 + DateTime.Today.ToString("dd.MM,yy")) + "_" + esTxt2;
                }
            }


            return esTxtSSS;
        }

    }


    //xml iş bölümleri için kullanılacak message paketi
    public class MsgPackage
    {
        //msgType 0-XML,1-ZIP,2-LOG,3-ERROR
        public int protoType { get; set; }
        public string msg { get; set; }
        public string tcKimlikNo { get; set; }
        public byte[] bytes { get; set; }
        public byte[] bytes2 { get; set; }

        /// <summary>
        /// The constructors differ only in which fields they receive: omitted strings become "?"
        /// and omitted byte arrays become null.
        /// </summary>
        public MsgPackage(int protoType, string msg, string tcKimlikNo, byte[] bytes, byte[] bytes2)
        {
            this.protoType = protoType;
            this.msg = msg;
            this.tcKimlikNo = tcKimlikNo;
            this.bytes = bytes;
            this.bytes2 = bytes2;
        }
        public MsgPackage(int protoType, byte[] bytes, byte[] bytes2)
        {
            this.protoType = protoType;
            this.msg = "?";
            this.tcKimlikNo = "?";
            this.bytes = bytes;
            this.bytes2 = bytes2;
        }
        public MsgPackage(int protoType, string msg, string tcKimlikNo, byte[] bytes)
        {
            this.protoType = protoType;
            this.msg = msg;
            this.tcKimlikNo = tcKimlikNo;
            this.bytes = bytes;
            this.bytes2 = null;
        }
        public MsgPackage(int protoType, string msg, byte[] bytes)
        {
            this.protoType = protoType;
            this.msg = msg;
            this.tcKimlikNo = "?";
            this.bytes = bytes;
            this.bytes2 = null;
        }
        public MsgPackage(int protoType, byte[] bytes)
        {
            this.protoType = protoType;
            this.msg = "?";
            this.tcKimlikNo = "?";
            this.bytes = bytes;
            this.bytes2 = null;
        }
        public MsgPackage(int protoType)
        {
            this.protoType = protoType;
            this.msg = "?";
            this.tcKimlikNo = "?";
            this.bytes = null;
            this.bytes2 = null;
        }
        public MsgPackage(int protoType, string msg)
        {
            this.protoType = protoType;
            this.msg = msg;
            this.tcKimlikNo = "?";
            this.bytes = null;
            this.bytes2 = null;
        }
    }




}
