// Stand-in for the mail server (SMTP host) that System.Net.Mail.SmtpClient sends to: StcCls.sndEML with the
// branch's e-mail settings and yenifikir with web.config's mailSettings (a host that can't be had here).
// Listens on 127.0.0.1:<port> (default 2525), speaks plain SMTP (EHLO/HELO, AUTH LOGIN/PLAIN taking any
// account, MAIL FROM, RCPT TO, DATA with dot-unstuffing, RSET, NOOP, QUIT; no TLS) and appends each message
// to the --out file (default mail.log): a line "=== time  from <..>  to <..>  subject: ..." then the raw message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

int port = 2525; string outFile = "mail.log";
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    if (args[i] == "--out") outFile = args[i + 1];
}
var lockObj = new object();
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("Mail server stand-in on 127.0.0.1:" + port + ", messages to " + Path.GetFullPath(outFile));
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => { try { using (client) Serve(client.GetStream()); } catch (Exception ex) { Console.WriteLine(ex.Message); } });
}

void Serve(Stream s)
{
    var latin = Encoding.Latin1;   // bytes kept as they came; the message is decoded only for the log line
    var r = new StreamReader(s, latin); var w = new StreamWriter(s, latin) { NewLine = "\r\n", AutoFlush = true };
    string from = null; var to = new List<string>();
    w.WriteLine("220 127.0.0.1 ESMTP mail server stand-in");
    string line;
    while ((line = r.ReadLine()) != null)
    {
        string cmd = line.Split(' ')[0].ToUpperInvariant(), arg = line.Length > cmd.Length ? line.Substring(cmd.Length).Trim() : "";
        if (cmd == "EHLO") { w.WriteLine("250-127.0.0.1 hello " + arg); w.WriteLine("250-AUTH LOGIN PLAIN"); w.WriteLine("250 8BITMIME"); }
        else if (cmd == "HELO") w.WriteLine("250 127.0.0.1 hello " + arg);
        else if (cmd == "AUTH")
        {
            var a = arg.Split(' ');
            if (a[0].ToUpperInvariant() == "LOGIN")
            {
                if (a.Length < 2) { w.WriteLine("334 VXNlcm5hbWU6"); r.ReadLine(); }
                w.WriteLine("334 UGFzc3dvcmQ6"); r.ReadLine();
            }
            else if (a[0].ToUpperInvariant() == "PLAIN" && a.Length < 2) { w.WriteLine("334 "); r.ReadLine(); }
            else if (a[0].ToUpperInvariant() != "PLAIN") { w.WriteLine("504 unrecognized authentication type"); continue; }
            w.WriteLine("235 authentication successful");
        }
        else if (cmd == "MAIL" && arg.ToUpperInvariant().StartsWith("FROM:")) { from = Addr(arg.Substring(5)); to.Clear(); w.WriteLine("250 OK"); }
        else if (cmd == "RCPT" && arg.ToUpperInvariant().StartsWith("TO:"))
        {
            if (from == null) w.WriteLine("503 need MAIL command"); else { to.Add(Addr(arg.Substring(3))); w.WriteLine("250 OK"); }
        }
        else if (cmd == "DATA")
        {
            if (to.Count == 0) { w.WriteLine("503 need RCPT command"); continue; }
            w.WriteLine("354 end data with <CR><LF>.<CR><LF>");
            var msg = new StringBuilder();
            while ((line = r.ReadLine()) != null && line != ".") msg.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
            if (line == null) break;
            string raw = msg.ToString();
            var subj = Regex.Match(raw.Split("\r\n\r\n")[0].Replace("\r\n ", " ").Replace("\r\n\t", " "), @"(?im)^Subject:\s*(.*)$");
            lock (lockObj)
                File.AppendAllText(outFile, "=== " + DateTime.Now.ToString("s") + "  from <" + from + ">  to <" + string.Join(">, <", to) + ">  subject: "
                    + Words(subj.Success ? subj.Groups[1].Value.Trim() : "") + "\n" + raw + "\n", new UTF8Encoding(false));
            from = null; to.Clear();
            w.WriteLine("250 OK queued");
        }
        else if (cmd == "RSET") { from = null; to.Clear(); w.WriteLine("250 OK"); }
        else if (cmd == "NOOP") w.WriteLine("250 OK");
        else if (cmd == "QUIT") { w.WriteLine("221 bye"); break; }
        else w.WriteLine("502 command not implemented");
    }
}

static string Addr(string s) { s = s.Trim(); int a = s.IndexOf('<'), b = s.IndexOf('>'); return a >= 0 && b > a ? s.Substring(a + 1, b - a - 1) : s.Split(' ')[0]; }

// RFC 2047 encoded words (=?charset?B|Q?text?=) of a header, decoded for the log line.
static string Words(string h) => Regex.Replace(Regex.Replace(h, @"\?=\s+=\?", "?==?"), @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
{
    var enc = Encoding.GetEncoding(m.Groups[1].Value);
    if (m.Groups[2].Value.ToUpperInvariant() == "B") return enc.GetString(Convert.FromBase64String(m.Groups[3].Value));
    var bytes = new List<byte>(); string q = m.Groups[3].Value.Replace('_', ' ');
    for (int i = 0; i < q.Length; i++)
        if (q[i] == '=' && i + 2 < q.Length) { bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16)); i += 2; } else bytes.Add((byte)q[i]);
    return enc.GetString(bytes.ToArray());
});
