// Stand-in for the signature helper service that EdysDgtalSgnatures (getXLs2, CheckSingnature) reaches over TCP on
// the Port1 setting (a host program that can't be had here). Listens on 127.0.0.1:<port> (default 9101); one message a
// connection, framed as sendMessage writes and reads it: "protoType|msg|tcKimlikNo|len1|len2#" then len1 + len2 bytes.
// Signatures are CMS/PKCS#7 SignedData (detached) carrying the signer's certificate; the national id is the
// certificate subject's serialNumber (2.5.4.5).
//   protoType 2, bytes = signature:             the certificate is read and must be within its validity period.
//   protoType 1, bytes = data, bytes2 = signature: the signature over the data is verified.
// The answer is "protoType|+OK|<national id>|0|0#", or "protoType|-ERR <reason>|?|0|0#".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.Pkcs;
using System.Text;
using System.Threading.Tasks;

int port = 9101;
for (int i = 0; i + 1 < args.Length; i++)
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("signature helper stand-in on 127.0.0.1:" + port);
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => Serve(client));
}

static void Serve(TcpClient client)
{
    using (client)
    {
        try
        {
            var ns = client.GetStream();
            var head = new StringBuilder();
            int c;
            while ((c = ns.ReadByte()) != '#') { if (c < 0) return; head.Append((char)c); }
            string[] h = head.ToString().Split('|');
            int proto = int.Parse(h[0]);
            byte[] b1 = Read(ns, int.Parse(h[3])), b2 = Read(ns, int.Parse(h[4]));
            string msg, tc = "?";
            try
            {
                SignedCms cms;
                if (proto == 1) { cms = new SignedCms(new ContentInfo(b1), true); cms.Decode(b2); cms.CheckSignature(true); }
                else if (proto == 2)
                {
                    cms = new SignedCms(); cms.Decode(b1);
                    var cert = cms.SignerInfos[0].Certificate ?? throw new Exception("no certificate");
                    if (DateTime.Now < cert.NotBefore || DateTime.Now > cert.NotAfter) throw new Exception("certificate out of its validity period");
                }
                else throw new Exception("unknown protoType " + proto);
                tc = NationalId(cms.SignerInfos[0].Certificate) ?? throw new Exception("no serialNumber in the certificate subject");
                msg = "+OK";
            }
            catch (Exception ex) { msg = "-ERR " + ex.Message.Replace("|", " ").Replace("#", " "); tc = "?"; }
            Console.WriteLine(DateTime.Now.ToString("s") + " protoType " + proto + ": " + msg + " " + tc);
            byte[] answer = Encoding.ASCII.GetBytes(proto + "|" + msg + "|" + tc + "|0|0#");
            ns.Write(answer, 0, answer.Length);
        }
        catch (Exception ex) { Console.WriteLine("bad message: " + ex.Message); }
    }
}

static byte[] Read(Stream s, int n)
{
    byte[] b = new byte[n];
    for (int got = 0, r; got < n; got += r)
        if ((r = s.Read(b, got, n - got)) <= 0) throw new EndOfStreamException();
    return b;
}

static string NationalId(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
{
    if (cert == null) return null;
    foreach (var rdn in cert.SubjectName.EnumerateRelativeDistinguishedNames())
        if (rdn.GetSingleElementType().Value == "2.5.4.5") return rdn.GetSingleElementValue();
    return null;
}
