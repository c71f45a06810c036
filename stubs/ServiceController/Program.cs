// Stand-in for the background service controller that EdysServices.EServices1 talks to (a host that can't be
// had here; the mail, SMS, fax, backup, index, disposal and conversion services themselves are not here either).
// Listens on 127.0.0.1:<Port2> and reads "user|password|command service#", the form EServices1.setCommand
// sends; answers "true|<text>#" or "false|<text>#". Commands: status (any caller) answers the service's state,
// 0 stopped, 1 running, 2 no such service; start, stop and restart (user and password must be the
// SrvCntUsrnm/SrvCntUsrpwd settings) change the state and answer the new one; log answers the last change.
// Every service starts stopped. Port and credentials come from the site's web.config (--config, default
// web/web.config) or --port/--user/--password; each accepted command is appended to --log (default services.log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

string config = "web/web.config", logFile = "services.log", user = null, pwd = null; int port = 0;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--config") config = args[i + 1];
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    if (args[i] == "--user") user = args[i + 1];
    if (args[i] == "--password") pwd = args[i + 1];
    if (args[i] == "--log") logFile = args[i + 1];
}
if (File.Exists(config))
{
    var set = XDocument.Load(config).Descendants("appSettings").Elements("add")
        .ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
    if (port == 0 && set.TryGetValue("Port2", out var p)) port = int.Parse(p);
    if (user == null && set.TryGetValue("SrvCntUsrnm", out var u)) user = u;
    if (pwd == null && set.TryGetValue("SrvCntUsrpwd", out var w)) pwd = w;
}
if (port == 0) port = 9102;
user ??= ""; pwd ??= "";

// The service names EdysServices.ServiceName declares (the names EServices1 sends).
var state = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
foreach (var s in ("EdysBackup EdysMailSender EdysSmsSender EdysMailReceiver EdysLiquidation EdysIndex EdysJConverter EdysImzaController " +
    "EdysImzaTakip EdysFax all SVC_CHECK SVC_WFNW SVC_DWF2X SV_DW2OLD SVC_MAILS SV_CHKR2OLD SV_VTRNS SV_DWN2V SVC_BLGEAS SVC_TSCHK " +
    "EASrv_dosyaAlma EDSTBA_dosyaAlma EDSTPROXY EIB_GEKATB EIB_GidatB EIB_GKTA HUBSRV HUBSRV1 RecMessages EASrv_SetCreds").Split(' '))
    state[s] = "0";
var last = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

string Answer(string msg)
{
    string[] f = msg.Split('|');
    if (f.Length != 3) return "false|Geçersiz istek";
    string[] c = f[2].Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (c.Length != 2) return "false|Geçersiz komut";
    string verb = c[0].ToLowerInvariant(), svc = c[1];
    if (!state.ContainsKey(svc)) return verb == "status" ? "true|2" : "false|Servis yok";
    if (verb == "status") return "true|" + state[svc];
    if (verb == "log") return "true|" + (last.TryGetValue(svc, out var l) ? l : "Kayıt yok");
    if (f[0] != user || f[1] != pwd) return "false|Yetkisiz";
    string now;
    if (verb == "start" || verb == "restart") now = "1";
    else if (verb == "stop") now = "0";
    else return "false|Geçersiz komut";
    var targets = svc == "all" ? state.Keys.ToList() : new List<string> { svc };
    foreach (var t in targets) { state[t] = now; last[t] = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " " + verb; }
    File.AppendAllText(logFile, DateTime.Now.ToString("s") + "\t" + verb + "\t" + svc + "\t" + f[0] + Environment.NewLine);
    return "true|" + now;
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("Service controller stand-in on 127.0.0.1:" + port);
while (true)
{
    using var client = listener.AcceptTcpClient();
    try
    {
        var stream = client.GetStream();
        stream.ReadTimeout = 5000;
        var buf = new List<byte>();
        int b;
        while ((b = stream.ReadByte()) != -1 && b != '#') buf.Add((byte)b);
        string reply = Answer(Encoding.UTF8.GetString(buf.ToArray())).Replace("#", "") + "#";
        byte[] o = Encoding.UTF8.GetBytes(reply);
        stream.Write(o, 0, o.Length);
    }
    catch (Exception e) { Console.WriteLine(e.Message); }
}
