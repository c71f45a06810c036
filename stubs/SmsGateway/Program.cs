// Stand-in for the SMS gateway that sendSms.smsFnc.sndSMS posts to (a host that can't be had here).
// Listens on http://127.0.0.1:<port>/ (default 8091), takes the form POST usr, pwd, orginator, gsm, msg,
// appends each message as one tab-separated line (time, usr, orginator, gsm, msg) to the --out file
// (default sms.log) and answers "OK <n>"; a message without user, password, number or text is
// refused with "#ERR <field>", which the callers read as a failed send.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

int port = 8091; string outFile = "sms.log";
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    if (args[i] == "--out") outFile = args[i + 1];
}
var http = new HttpListener();
http.Prefixes.Add("http://127.0.0.1:" + port + "/");
http.Start();
Console.WriteLine("SMS gateway stand-in on 127.0.0.1:" + port + ", messages to " + Path.GetFullPath(outFile));
int n = 0;
while (true)
{
    var ctx = http.GetContext();
    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
    var f = HttpUtility.ParseQueryString(body);
    string answer = null;
    foreach (var k in new[] { "usr", "pwd", "gsm", "msg" })
        if (answer == null && string.IsNullOrWhiteSpace(f[k])) answer = "#ERR " + k;
    if (answer == null)
    {
        string Clean(string s) => (s ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        File.AppendAllText(outFile, string.Join("\t", DateTime.Now.ToString("s"), Clean(f["usr"]), Clean(f["orginator"]), Clean(f["gsm"]), Clean(f["msg"])) + "\n");
        answer = "OK " + (++n);
    }
    byte[] b = Encoding.UTF8.GetBytes(answer);
    ctx.Response.ContentType = "text/plain; charset=utf-8";
    ctx.Response.OutputStream.Write(b, 0, b.Length);
    ctx.Response.Close();
}
