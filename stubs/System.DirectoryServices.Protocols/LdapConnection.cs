// Stand-in for the LDAP client of System.DirectoryServices.Protocols that FormsAuth.LdapAuthentication
// uses (Mono's copy throws NotImplementedException on Bind). Bind sends an LDAPv3 simple bind
// request (RFC 4511, BER-encoded) to the directory and throws LdapException unless it answers success.
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.DirectoryServices.Protocols
{
    public enum AuthType { Basic = 1 }

    public class LdapDirectoryIdentifier
    {
        // "host" or "host:port"
        public LdapDirectoryIdentifier(string server) { Server = server; }
        internal string Server { get; }
    }

    public class LdapSessionOptions
    {
        public bool SecureSocketLayer { get; set; }
        public int ProtocolVersion { get; set; } = 3;
    }

    public class LdapException : Exception
    {
        public LdapException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }

    // The callers set the credential through this base type.
    public abstract class DirectoryConnection
    {
        public NetworkCredential Credential { protected get; set; }
    }

    public class LdapConnection : DirectoryConnection
    {
        private readonly LdapDirectoryIdentifier directory;

        public LdapConnection(LdapDirectoryIdentifier identifier) { directory = identifier; }

        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();
        /// <summary>
        /// Defaults to Basic here, where the library defaults to Negotiate. Bind never reads it and
        /// always sends a simple bind, whereas the library picks the bind mechanism from it.
        /// </summary>
        public AuthType AuthType { get; set; } = AuthType.Basic;

        public void Bind()
        {
            string server = directory.Server;
            int port = SessionOptions.SecureSocketLayer ? 636 : 389;
            int colon = server.LastIndexOf(':');
            if (colon > 0)
            {
                port = int.Parse(server.Substring(colon + 1));
                server = server.Substring(0, colon);
            }
            // A domain is put before the name as DOMAIN\name.
            string name = Credential == null ? "" : Credential.Domain == "" ? Credential.UserName : Credential.Domain + "\\" + Credential.UserName;
            string password = Credential == null ? "" : Credential.Password;

            // An unreachable server surfaces here as a SocketException, where the library throws
            // LdapException with error code 81 (server unavailable).
            using (var client = new TcpClient(server, port))
            {
                Stream stream = client.GetStream();
                if (SessionOptions.SecureSocketLayer)
                {
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsClient(server);
                    stream = ssl;
                }
                // BindRequest ::= [APPLICATION 0] SEQUENCE { version INTEGER, name LDAPDN, simple [0] OCTET STRING }
                byte[] bind = Tlv(0x60, Concat(Tlv(0x02, new[] { (byte)SessionOptions.ProtocolVersion }),
                    Tlv(0x04, Encoding.UTF8.GetBytes(name)), Tlv(0x80, Encoding.UTF8.GetBytes(password))));
                byte[] request = Tlv(0x30, Concat(Tlv(0x02, new byte[] { 1 }), bind));
                stream.Write(request, 0, request.Length);

                // LDAPMessage { messageID, BindResponse [APPLICATION 1] { resultCode ENUMERATED, matchedDN, diagnosticMessage, ... } }
                var reader = new BinaryReader(stream);
                byte[] message = Read(reader, 0x30);
                int at = 0;
                Next(message, ref at, 0x02);
                byte[] response = Next(message, ref at, 0x61);
                at = 0;
                byte[] code = Next(response, ref at, 0x0A);
                Next(response, ref at, 0x04);
                string diagnostic = Encoding.UTF8.GetString(Next(response, ref at, 0x04));
                int result = 0;
                foreach (byte b in code) result = (result << 8) | b;

                // Bind sends an unbind and closes the socket before it returns, so nothing stays
                // bound. The library keeps the connection bound for later requests on the same
                // LdapConnection.
                byte[] unbind = Tlv(0x30, Concat(Tlv(0x02, new byte[] { 2 }), new byte[] { 0x42, 0x00 }));
                stream.Write(unbind, 0, unbind.Length);
                if (result != 0)
                {
                    throw new LdapException(result, result == 49 ? "The supplied credential is invalid." : "The LDAP server answered " + result + ". " + diagnostic);
                }
            }
        }

        private static byte[] Concat(params byte[][] parts)
        {
            var all = new MemoryStream();
            foreach (byte[] part in parts) all.Write(part, 0, part.Length);
            return all.ToArray();
        }

        private static byte[] Tlv(byte tag, byte[] value)
        {
            byte[] length;
            if (value.Length < 0x80) length = new[] { (byte)value.Length };
            else length = new byte[] { 0x84, (byte)(value.Length >> 24), (byte)(value.Length >> 16), (byte)(value.Length >> 8), (byte)value.Length };
            return Concat(new[] { tag }, length, value);
        }

        private static int Length(Func<byte> next)
        {
            int first = next();
            if (first < 0x80) return first;
            int length = 0;
            for (int i = 0; i < (first & 0x7F); i++) length = (length << 8) | next();
            return length;
        }

        private static byte[] Read(BinaryReader reader, byte tag)
        {
            if (reader.ReadByte() != tag) throw new LdapException(82, "Unexpected answer from the LDAP server.");
            return reader.ReadBytes(Length(reader.ReadByte));
        }

        private static byte[] Next(byte[] data, ref int at, byte tag)
        {
            int i = at;
            if (data[i++] != tag) throw new LdapException(82, "Unexpected answer from the LDAP server.");
            int length = Length(() => data[i++]);
            byte[] value = new byte[length];
            Array.Copy(data, i, value, 0, length);
            at = i + length;
            return value;
        }
    }
}
