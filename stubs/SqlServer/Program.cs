// The SQL Server stand-in: a TDS front for PostgreSQL, replacing SQL Server which can't be had here.
// Usage: dotnet SqlServer.dll [--port 1433] [--pg-port 5433]
// Listens on 127.0.0.1 and hands every connection to a Session (Translator.cs) with its own PostgreSQL connection.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433, pgPort = 5433;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--pg-port") pgPort = int.Parse(args[i + 1]);
            else { Console.Error.WriteLine($"unknown option {args[i]}; usage: SqlServer [--port 1433] [--pg-port 5433]"); return 2; }
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client, pgPort).Run()) { IsBackground = true }.Start();
        }
    }
}
