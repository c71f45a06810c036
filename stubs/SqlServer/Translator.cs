// The SQL Server stand-in: a TDS front for PostgreSQL, replacing SQL Server which can't be had here.
// A Session serves one TDS connection with one PostgreSQL connection: the login, procedure calls (RPC) as
// "SELECT * FROM dbo.name(a => $1, ...)", sp_executesql and batch text with @names turned into $n, and
// PostgreSQL errors as TDS errors. It does no work of its own beyond translating.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServer;

sealed class Session
{
    readonly TcpClient client;
    readonly TdsChannel io;
    readonly int pgPort;
    readonly BlockingCollection<TdsMessage> inbox = new();
    NpgsqlConnection pg;
    string database;
    uint tdsVersion;
    volatile NpgsqlCommand running;

    /// <summary>What a function returns, by database, schema and name: read from pg_proc once.</summary>
    sealed class FunctionInfo
    {
        public string Kind;                       // "set", "scalar" or "void"
        public bool IntegerResult;                // a scalar smallint/integer/bigint: answered as the return status
        public Dictionary<string, string> Args;   // input argument name -> type, null when the name is overloaded
    }
    static readonly ConcurrentDictionary<string, FunctionInfo> catalogue = new();

    public Session(TcpClient client, int pgPort)
    {
        this.client = client;
        this.pgPort = pgPort;
        io = new TdsChannel(client.GetStream());
    }

    public void Run()
    {
        new Thread(ReadLoop) { IsBackground = true }.Start();
        try
        {
            foreach (var msg in inbox.GetConsumingEnumerable())
                if (!Handle(msg)) break;
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine($"connection closed after error: {e}"); }
        finally
        {
            pg?.Dispose();
            client.Close();
        }
    }

    /// <summary>Reads messages as they come, so an ATTENTION can cancel the statement that is running.</summary>
    void ReadLoop()
    {
        try
        {
            for (var msg = io.Read(); msg != null; msg = io.Read())
            {
                if (msg.Type == TdsMessage.Attention)
                    try { running?.Cancel(); } catch (Exception) { }
                inbox.Add(msg);
            }
        }
        catch (Exception) { }
        finally
        {
            inbox.CompleteAdding();
            try { running?.Cancel(); } catch (Exception) { } // the client has gone: stop its statement
        }
    }

    bool Handle(TdsMessage msg)
    {
        var w = new TdsWriter();
        // Only the reset acknowledgement is sent. The PostgreSQL connection keeps its session
        // state (settings, temporary tables, an open transaction), while SQL Server resets the
        // session when it sees this flag.
        if (msg.ResetConnection) w.EnvChange(18, Array.Empty<byte>());
        bool keep = true;
        switch (msg.Type)
        {
            case TdsMessage.PreLogin: PreLogin(w); break;
            case TdsMessage.Login7: keep = Login(msg.Data, w); break;
            case TdsMessage.SqlBatch: keep = Batch(msg.Data, w); break;
            case TdsMessage.Rpc: keep = Rpc(msg.Data, w); break;
            case TdsMessage.Attention: w.DoneToken(TdsWriter.Done, TdsWriter.DoneAttn); break;
            // Transaction manager requests (begin, commit, rollback from a client's transaction
            // API) are always refused with an error, unlike SQL Server, which carries them out.
            case TdsMessage.TransactionManager:
                w.Message(0xAA, 50000, 16, "transactions are not supported by the SQL Server stand-in", "SqlServer");
                w.DoneToken(TdsWriter.Done, TdsWriter.DoneError);
                break;
            default:
                Console.Error.WriteLine($"unknown TDS message type 0x{msg.Type:X2}; closing the connection");
                return false;
        }
        io.Send(TdsMessage.Reply, w.ToArray());
        return keep;
    }

    static void PreLogin(TdsWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator
        (byte token, byte[] data)[] options =
        {
            (0x00, new byte[] { 16, 0, 0x10, 0, 0, 0 }), (0x01, new byte[] { 0x02 }), (0x02, new byte[] { 0 }),
            (0x03, Array.Empty<byte>()), (0x04, new byte[] { 0 }),
        };
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.Byte(token); w.Byte((byte)(offset >> 8)); w.Byte((byte)offset); w.Byte(0); w.Byte((byte)data.Length);
            offset += data.Length;
        }
        w.Byte(0xFF);
        foreach (var (_, data) in options) w.Bytes(data);
    }

    bool Login(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data, 4);
        tdsVersion = r.UInt32();
        int packetSize = r.Int32();
        string Field(int at)
        {
            int off = BitConverter.ToUInt16(data, at), len = BitConverter.ToUInt16(data, at + 2);
            return Encoding.Unicode.GetString(data, off, len * 2);
        }
        string user = Field(40), db = Field(68);
        int pwOff = BitConverter.ToUInt16(data, 44), pwLen = BitConverter.ToUInt16(data, 46);
        var pw = new byte[pwLen * 2];
        for (int i = 0; i < pw.Length; i++)
        {
            byte b = (byte)(data[pwOff + i] ^ 0xA5);
            pw[i] = (byte)((b << 4) | (b >> 4));
        }
        var csb = new NpgsqlConnectionStringBuilder
        {
            Host = "127.0.0.1", Port = pgPort, Username = user, Password = Encoding.Unicode.GetString(pw),
            Database = db == "" ? user : db, Pooling = false, CommandTimeout = 0,
        };
        try
        {
            pg = new NpgsqlConnection(csb.ConnectionString);
            pg.Open();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"login of {user} to {csb.Database} failed: {e.Message}");
            w.Message(0xAA, 18456, 14, $"Login failed for user '{user}'. {(e as PostgresException)?.MessageText ?? e.Message}", "SqlServer");
            w.DoneToken(TdsWriter.Done, TdsWriter.DoneError);
            return false;
        }
        database = csb.Database;
        if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
        w.EnvChange(1, database, "master");
        w.EnvChange(7, TdsType.DefaultCollation);
        w.EnvChange(2, "us_english", "");
        w.LoginAck(tdsVersion);
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.DoneToken(TdsWriter.Done, 0);
        io.PacketSize = packetSize;
        return true;
    }

    /// <summary>TDS 7.2 and later put ALL_HEADERS (transaction descriptor etc.) before a batch or RPC.</summary>
    void SkipHeaders(TdsReader r, byte[] data)
    {
        if (tdsVersion >= 0x72000000) r.Pos = BitConverter.ToInt32(data, 0);
    }

    bool Batch(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        SkipHeaders(r, data);
        string text = Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos);
        string t = text.TrimStart();
        // Any batch starting with SET is acknowledged with a plain DONE and never run, so its
        // option has no effect, unlike SQL Server, which applies it.
        if (t.Length == 0 || t.StartsWith("SET ", StringComparison.OrdinalIgnoreCase))
        {
            w.DoneToken(TdsWriter.Done, 0);
            return true;
        }
        return Call("batch", w, TdsWriter.Done, () =>
        {
            RunText(w, Rewrite(text, new Dictionary<string, int>()), new List<NpgsqlParameter>(), TdsWriter.Done);
            w.DoneToken(TdsWriter.Done, 0);
        });
    }

    sealed class RpcParam
    {
        public string Name;
        public byte Status;
        public TdsType Type;
        public object Value;
        public bool Output => (Status & 0x01) != 0;
        public bool Default => (Status & 0x02) != 0;
    }

    bool Rpc(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data);
        SkipHeaders(r, data);
        while (!r.End)
        {
            int nameLen = r.UInt16();
            string name = null;
            int procId = 0;
            if (nameLen == 0xFFFF) procId = r.UInt16(); else name = r.Unicode(nameLen);
            r.UInt16(); // option flags
            var ps = new List<RpcParam>();
            while (!r.End && r.Peek() != 0xFF && r.Peek() != 0xFE && r.Peek() != 0x80)
            {
                var p = new RpcParam { Name = r.BVarChar(), Status = r.Byte() };
                p.Type = TdsType.Read(r);
                p.Value = p.Type.ReadValue(r);
                ps.Add(p);
            }
            if (!r.End) r.Byte(); // batch separator
            bool more = !r.End;
            // Among the procedures called by number, only 10 (sp_executesql) is served. Other
            // numbered system procedures that SQL Server runs, such as sp_prepexec or
            // sp_cursoropen, get an error.
            if (procId == 10 || name != null && Name(name).name == "sp_executesql")
            {
                if (!Call("sp_executesql", w, TdsWriter.DoneProc, () => ExecuteSql(w, ps, more))) return false;
            }
            else if (name == null)
            {
                w.Message(0xAA, 50000, 16, $"system procedure {procId} is not supported by the SQL Server stand-in", "SqlServer");
                w.DoneToken(TdsWriter.DoneProc, TdsWriter.DoneError | (more ? TdsWriter.DoneMore : 0));
            }
            else if (!Call(name, w, TdsWriter.DoneProc, () => Procedure(w, name, ps, more))) return false;
        }
        return true;
    }

    /// <summary>Runs one call; a failure becomes an ERROR token and a DONE with the error flag. False when the PostgreSQL connection is lost.</summary>
    bool Call(string what, TdsWriter w, byte doneToken, Action action)
    {
        long start = w.Buf.Length;
        try
        {
            action();
            return true;
        }
        catch (Exception e)
        {
            w.Buf.SetLength(start);
            string message = (e as PostgresException)?.MessageText ?? e.Message;
            Console.Error.WriteLine($"{what}: {message}");
            catalogue.Clear();
            bool lost = pg.State != System.Data.ConnectionState.Open;
            // The error number is always 50000 and the class 16, or 20 when the PostgreSQL
            // connection is gone. SQL Server would report the specific number and severity of the
            // failure.
            w.Message(0xAA, 50000, (byte)(lost ? 20 : 16), message, "SqlServer");
            w.DoneToken(doneToken, TdsWriter.DoneError);
            return !lost;
        }
        finally { running = null; }
    }

    /// <summary>"dbo.Name", "[dbo].[Name]" or "Name" -> schema and name, folded to lower case as PostgreSQL folds unquoted names.</summary>
    static (string schema, string name) Name(string procedure)
    {
        var parts = procedure.Replace("[", "").Replace("]", "").Split('.');
        string name = Fold(parts[^1]);
        int semi = name.IndexOf(';');
        if (semi >= 0) name = name.Substring(0, semi);
        return (parts.Length > 1 ? Fold(parts[^2]) : "dbo", name);
    }

    static string Fold(string s)
    {
        var sb = new StringBuilder(s.Length);
        foreach (char c in s) sb.Append(c >= 'A' && c <= 'Z' ? (char)(c + 32) : c);
        return sb.ToString();
    }

    static string Quote(string ident) => "\"" + ident.Replace("\"", "\"\"") + "\"";

    FunctionInfo Lookup(string schema, string name)
    {
        string key = database + "|" + schema + "|" + name;
        if (catalogue.TryGetValue(key, out var info)) return info;
        const string sql = @"SELECT p.proretset, p.prorettype = 'void'::regtype, t.typtype = 'c' OR p.prorettype = 'record'::regtype,
                p.prorettype IN ('smallint'::regtype, 'integer'::regtype, 'bigint'::regtype),
                coalesce(p.proargnames, '{}'), coalesce(p.proargmodes::text[], '{}'),
                ARRAY(SELECT format_type(a.t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY AS a(t, i) ORDER BY a.i)
            FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace JOIN pg_type t ON t.oid = p.prorettype
            WHERE n.nspname = $1 AND p.proname = $2";
        using var cmd = new NpgsqlCommand(sql, pg);
        cmd.Parameters.Add(new NpgsqlParameter { Value = schema });
        cmd.Parameters.Add(new NpgsqlParameter { Value = name });
        var found = new List<FunctionInfo>();
        using (var rd = cmd.ExecuteReader())
            while (rd.Read())
            {
                var f = new FunctionInfo
                {
                    Kind = rd.GetBoolean(0) || rd.GetBoolean(2) ? "set" : rd.GetBoolean(1) ? "void" : "scalar",
                    IntegerResult = rd.GetBoolean(3),
                    Args = new Dictionary<string, string>(),
                };
                var names = rd.GetFieldValue<string[]>(4);
                var modes = rd.GetFieldValue<string[]>(5);
                var types = rd.GetFieldValue<string[]>(6);
                for (int i = 0; i < types.Length && i < names.Length; i++)
                    if (modes.Length == 0 || modes[i] is "i" or "b" or "v")
                        f.Args[names[i]] = types[i];
                found.Add(f);
            }
        if (found.Count == 0) return null;
        info = found[0];
        if (found.Count > 1) info.Args = null; // overloaded: PostgreSQL picks by the parameter types
        catalogue[key] = info;
        return info;
    }

    /// <summary>EXEC name @a=.., @b=.. -> SELECT * FROM dbo.name(a => $1, b => $2); output parameters are answered from the result.</summary>
    void Procedure(TdsWriter w, string procedure, List<RpcParam> ps, bool more)
    {
        var (schema, name) = Name(procedure);
        var info = Lookup(schema, name);
        var args = new List<string>();
        var values = new List<NpgsqlParameter>();
        foreach (var p in ps)
        {
            if (p.Output || p.Default) continue;
            values.Add(PgParam(p.Type, p.Value));
            string arg = "$" + values.Count;
            string argName = Fold(p.Name.TrimStart('@'));
            if (info?.Args != null && info.Args.TryGetValue(argName, out var type)) arg += "::" + type;
            args.Add(argName == "" ? arg : Quote(argName) + " => " + arg);
        }
        string sql = $"SELECT * FROM {Quote(schema)}.{Quote(name)}({string.Join(", ", args)})";
        using var cmd = Command(sql, values);
        object v = null;
        if (info == null || info.Kind == "set")
        {
            using var rd = cmd.ExecuteReader();
            WriteResults(w, rd, TdsWriter.DoneInProc);
        }
        else if (info.Kind == "void") cmd.ExecuteNonQuery();
        else v = cmd.ExecuteScalar() is var s && s is not DBNull ? s : null;
        // The return status is the function's integer scalar result. For a set-returning, void or
        // non-integer function it is 0, whereas in SQL Server it comes from the procedure's RETURN
        // statement.
        w.ReturnStatus(info != null && info.IntegerResult && v != null ? (int)Convert.ToInt64(v) : 0);
        for (int i = 0; i < ps.Count; i++)
        {
            if (!ps[i].Output) continue;
            var type = ps[i].Type.AsReplyType();
            w.Byte(0xAC); w.UInt16(i); w.BVarChar(ps[i].Name); w.Byte(0x01); w.Int32(0); w.UInt16(0x0001);
            type.Write(w);
            // Every output parameter is answered with the same single scalar result, converted to
            // its declared type. A set-returning or void function leaves them all NULL, while SQL
            // Server returns each parameter's own value.
            type.WriteValue(w, ToType(v, type));
        }
        w.DoneToken(TdsWriter.DoneProc, more ? TdsWriter.DoneMore : 0);
    }

    /// <summary>sp_executesql @stmt, @params, @gvp0.. : the statement with each @name as $n.</summary>
    void ExecuteSql(TdsWriter w, List<RpcParam> ps, bool more)
    {
        string text = ps.Count > 0 ? ps[0].Value as string ?? "" : "";
        int first = ps.Count > 1 && (ps[1].Name == "" || ps[1].Name.Equals("@params", StringComparison.OrdinalIgnoreCase)) ? 2 : 1;
        var names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        var values = new List<NpgsqlParameter>();
        for (int i = first; i < ps.Count; i++)
        {
            // Output and defaulted parameters of sp_executesql are neither passed nor answered,
            // and the return status is always 0.
            if (ps[i].Output || ps[i].Default) continue;
            values.Add(PgParam(ps[i].Type, ps[i].Value));
            names[ps[i].Name.TrimStart('@')] = values.Count;
        }
        RunText(w, Rewrite(text, names), values, TdsWriter.DoneInProc);
        w.ReturnStatus(0);
        w.DoneToken(TdsWriter.DoneProc, more ? TdsWriter.DoneMore : 0);
    }

    void RunText(TdsWriter w, string sql, List<NpgsqlParameter> values, byte doneToken)
    {
        using var cmd = Command(sql, values);
        using var rd = cmd.ExecuteReader();
        WriteResults(w, rd, doneToken);
    }

    NpgsqlCommand Command(string sql, List<NpgsqlParameter> values)
    {
        var cmd = new NpgsqlCommand(sql, pg);
        cmd.Parameters.AddRange(values.ToArray());
        running = cmd;
        return cmd;
    }

    /// <summary>@name -> $n for the given parameters, [ident] -> ident; quoted text is left alone.</summary>
    static string Rewrite(string text, Dictionary<string, int> names)
    {
        var sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\'' || c == '"')
            {
                int end = text.IndexOf(c, i + 1);
                while (end > 0 && end + 1 < text.Length && text[end + 1] == c) end = text.IndexOf(c, end + 2);
                if (end < 0) end = text.Length - 1;
                sb.Append(text, i, end - i + 1);
                i = end;
            }
            else if (c == '[' || c == ']') { }
            else if (c == '@')
            {
                int j = i + 1;
                while (j < text.Length && (char.IsLetterOrDigit(text[j]) || text[j] == '_' || text[j] == '@' || text[j] == '#' || text[j] == '$')) j++;
                string name = text.Substring(i + 1, j - i - 1);
                if (names.TryGetValue(name, out int n)) { sb.Append('$').Append(n); i = j - 1; }
                else sb.Append(c);
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>A typed PostgreSQL parameter for a TDS value. Character values go untyped, so PostgreSQL reads them as the type the place needs, as SQL Server converts varchar.</summary>
    static NpgsqlParameter PgParam(TdsType t, object v)
    {
        NpgsqlDbType type = v switch
        {
            string => NpgsqlDbType.Unknown,
            byte[] => NpgsqlDbType.Bytea,
            short => NpgsqlDbType.Smallint,
            int => NpgsqlDbType.Integer,
            long => NpgsqlDbType.Bigint,
            bool => NpgsqlDbType.Boolean,
            float => NpgsqlDbType.Real,
            double => NpgsqlDbType.Double,
            decimal => NpgsqlDbType.Numeric,
            DateTime => t.Type == TdsType.DateN ? NpgsqlDbType.Date : NpgsqlDbType.Timestamp,
            TimeSpan => NpgsqlDbType.Time,
            DateTimeOffset => NpgsqlDbType.TimestampTz,
            Guid => NpgsqlDbType.Uuid,
            _ => t.Type switch
            {
                TdsType.IntN or 0x30 or 0x34 or 0x38 or 0x7F => t.MaxLen switch { 1 or 2 => NpgsqlDbType.Smallint, 4 => NpgsqlDbType.Integer, _ => NpgsqlDbType.Bigint },
                TdsType.BitN or 0x32 => NpgsqlDbType.Boolean,
                TdsType.FltN or 0x3B or 0x3E => t.MaxLen == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double,
                TdsType.DecimalN or TdsType.NumericN or TdsType.MoneyN or 0x3C or 0x7A => NpgsqlDbType.Numeric,
                TdsType.DateTimeN or TdsType.DateTime2N or 0x3A or 0x3D => NpgsqlDbType.Timestamp,
                TdsType.DateN => NpgsqlDbType.Date,
                TdsType.TimeN => NpgsqlDbType.Time,
                TdsType.DateTimeOffsetN => NpgsqlDbType.TimestampTz,
                TdsType.Guid => NpgsqlDbType.Uuid,
                TdsType.BigVarBinary or TdsType.BigBinary or TdsType.Image => NpgsqlDbType.Bytea,
                _ => NpgsqlDbType.Unknown,
            },
        };
        return new NpgsqlParameter { NpgsqlDbType = type, Value = v ?? DBNull.Value };
    }

    /// <summary>Each result of the reader as COLMETADATA, ROWs and a DONE token with the row count.</summary>
    static void WriteResults(TdsWriter w, NpgsqlDataReader rd, byte doneToken)
    {
        do
        {
            if (rd.FieldCount == 0)
            {
                w.DoneToken(doneToken, TdsWriter.DoneMore | (rd.RecordsAffected >= 0 ? TdsWriter.DoneCount : 0), Math.Max(rd.RecordsAffected, 0));
                continue;
            }
            var oids = new uint[rd.FieldCount];
            for (int i = 0; i < oids.Length; i++) oids[i] = rd.GetDataTypeOID(i);
            var rows = new List<object[]>();
            while (rd.Read())
            {
                var row = new object[oids.Length];
                for (int i = 0; i < row.Length; i++) row[i] = ColumnValue(rd, i, oids[i]);
                rows.Add(row);
            }
            w.Byte(0x81); w.UInt16(oids.Length);
            var types = new TdsType[oids.Length];
            for (int i = 0; i < oids.Length; i++)
            {
                types[i] = ColumnType(oids[i], rows, i);
                w.Int32(0); w.UInt16(0x0001);
                types[i].Write(w);
                string name = rd.GetName(i);
                // PostgreSQL's placeholder name for an unnamed expression becomes an empty column
                // name, and longer names are cut to 128 characters.
                w.BVarChar(name == "?column?" ? "" : name.Length > 128 ? name.Substring(0, 128) : name);
            }
            foreach (var row in rows)
            {
                w.Byte(0xD1);
                for (int i = 0; i < row.Length; i++) types[i].WriteValue(w, row[i]);
            }
            w.DoneToken(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, rows.Count);
        } while (rd.NextResult());
    }

    /// <summary>The TDS column type of a PostgreSQL type (by type oid); anything else goes as nvarchar(max) text.</summary>
    static TdsType ColumnType(uint oid, List<object[]> rows, int col) => oid switch
    {
        16 => new TdsType { Type = TdsType.BitN, MaxLen = 1 },
        21 => new TdsType { Type = TdsType.IntN, MaxLen = 2 },
        23 => new TdsType { Type = TdsType.IntN, MaxLen = 4 },
        20 or 26 => new TdsType { Type = TdsType.IntN, MaxLen = 8 },
        700 => new TdsType { Type = TdsType.FltN, MaxLen = 4 },
        701 => new TdsType { Type = TdsType.FltN, MaxLen = 8 },
        1700 or 790 => new TdsType
        {
            Type = TdsType.DecimalN, MaxLen = 17, Precision = 38,
            Scale = (byte)rows.Select(r => r[col] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max(),
        },
        1082 => new TdsType { Type = TdsType.DateN },
        1083 => new TdsType { Type = TdsType.TimeN, Scale = 7 },
        1114 or 1184 => new TdsType { Type = TdsType.DateTime2N, Scale = 7 },
        17 => new TdsType { Type = TdsType.BigVarBinary, MaxLen = 0xFFFF },
        2950 => new TdsType { Type = TdsType.Guid, MaxLen = 16 },
        _ => new TdsType { Type = TdsType.NVarChar, MaxLen = 0xFFFF },
    };

    static object ColumnValue(NpgsqlDataReader rd, int i, uint oid)
    {
        if (rd.IsDBNull(i)) return null;
        switch (oid)
        {
            case 16: case 21: case 23: case 20: case 700: case 701: case 1700: case 790: case 1114: case 17: case 2950:
                return rd.GetValue(i);
            case 1082: return rd.GetFieldValue<DateTime>(i);
            case 1083: return rd.GetFieldValue<TimeSpan>(i);
            case 26: return (long)(uint)rd.GetValue(i);
            // timestamptz values are shifted to the machine's local time and sent as datetime2
            // without their offset.
            case 1184: return rd.GetDateTime(i).ToLocalTime();
        }
        return Text(rd.GetValue(i));
    }

    /// <summary>A result value converted to the type the client declared for an output parameter.</summary>
    static object ToType(object v, TdsType t)
    {
        if (v == null) return null;
        if (v is DateOnly d0) v = d0.ToDateTime(TimeOnly.MinValue);
        if (v is TimeOnly t0) v = t0.ToTimeSpan();
        var inv = CultureInfo.InvariantCulture;
        switch (t.Type)
        {
            case TdsType.IntN: return v is bool b ? (b ? 1L : 0L) : Convert.ToInt64(v, inv);
            case TdsType.BitN: return v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v, inv);
            case TdsType.FltN: return Convert.ToDouble(v, inv);
            case TdsType.DecimalN: case TdsType.NumericN: case TdsType.MoneyN: return Convert.ToDecimal(v, inv);
            case TdsType.DateTimeN: case TdsType.DateTime2N: case TdsType.DateN:
                return v is DateTimeOffset o ? o.LocalDateTime : v is DateTime dt && dt.Kind == DateTimeKind.Utc ? dt.ToLocalTime() : Convert.ToDateTime(v, inv);
            case TdsType.TimeN: return v is TimeSpan ts ? ts : v is DateTime dt2 ? dt2.TimeOfDay : TimeSpan.Parse(v.ToString(), inv);
            case TdsType.DateTimeOffsetN: return v is DateTimeOffset dto ? dto : new DateTimeOffset(Convert.ToDateTime(v, inv));
            case TdsType.Guid: return v is Guid g ? g : Guid.Parse(v.ToString());
        }
        if (t.IsBinary) return v as byte[] ?? Encoding.UTF8.GetBytes(Text(v));
        return Text(v);
    }

    static string Text(object v) => v switch
    {
        string s => s,
        bool b => b ? "1" : "0",
        DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        byte[] a => "0x" + Convert.ToHexString(a),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };
}
