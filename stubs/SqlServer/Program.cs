// SQL Server stand-in: a small TDS 7.4 server that hands stored-procedure calls on to MariaDB (test/dev host only).
// Usage: SqlServer [listen-address:port] [mariadb-host:port]   (defaults 127.0.0.1:1433 127.0.0.1:13306)
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;
using static SqlServerStandIn.Tokens;

namespace SqlServerStandIn;

static class Program
{
    static void Main(string[] args)
    {
        var listen = IPEndPoint.Parse(args.Length > 0 ? args[0] : "127.0.0.1:1433");
        string maria = args.Length > 1 ? args[1] : "127.0.0.1:13306";
        int colon = maria.LastIndexOf(':');
        string host = colon < 0 ? maria : maria[..colon];
        uint port = colon < 0 ? 3306 : uint.Parse(maria[(colon + 1)..]);

        var listener = new TcpListener(listen);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on {listen}, MariaDB at {host}:{port}");
        int spid = 50;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            var session = new Session(client, host, port, (ushort)Interlocked.Increment(ref spid));
            new Thread(session.Run) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One client connection: one TDS session on top of one MariaDB session.</summary>
sealed class Session(TcpClient tcp, string host, uint port, ushort spid)
{
    static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1";
    const int PacketSize = 4096; // size of the packets this server sends (any size up to the negotiated one is valid)

    readonly NetworkStream net = tcp.GetStream();
    MySqlConnection db;
    MySqlTransaction tx;
    long txId;
    byte packetId;
    string user = "", loginDatabase = "";

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, body) = ReadMessage();
                if (body == null) break;
                if (Trace) Console.Error.WriteLine($"[{spid}] in type={type} status={status:X2} len={body.Length}: {Convert.ToHexString(body.AsSpan(0, Math.Min(body.Length, 256)))}");
                var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                if ((status & 0x18) != 0 && type != 0x06) ResetSession(w, keepTransaction: (status & 0x08) == 0);
                bool keepOpen = true;
                switch (type)
                {
                    case 0x12: Prelogin(w); break;
                    case 0x10: keepOpen = Login(body, w); break;
                    case 0x03: Rpc(body, w); break;
                    case 0x01: Batch(body, w); break;
                    case 0x0E: TransactionManager(body, w); break;
                    case 0x06: DoneToken(w, Done, Attention, 0, 0); break;
                    default: throw new InvalidDataException($"unsupported packet type {type}");
                }
                Send(w);
                if (!keepOpen) break;
            }
        }
        catch (Exception e)
        {
            if (Trace || e is not (IOException or SocketException or ObjectDisposedException))
                Console.Error.WriteLine($"[{spid}] connection ended: {e.GetType().Name}: {e.Message}");
        }
        finally
        {
            try { db?.Dispose(); } catch (Exception) { }
            tcp.Dispose();
        }
    }

    // ---- packets ----

    (int type, int status, byte[] body) ReadMessage()
    {
        var header = new byte[8];
        var body = new MemoryStream();
        int type = -1, status = 0;
        while (true)
        {
            if (!ReadFull(header, type < 0)) return (0, 0, null);
            int length = (header[2] << 8) | header[3];
            if (length < 8) throw new InvalidDataException("bad packet length");
            if (type < 0) { type = header[0]; status = header[1]; }
            status |= header[1] & 0x02;
            var chunk = new byte[length - 8];
            if (!ReadFull(chunk, false)) return (0, 0, null);
            body.Write(chunk);
            if ((header[1] & 0x01) == 0) continue;
            if ((status & 0x02) == 0) return (type, status, body.ToArray());
            type = -1; body.SetLength(0); // the client dropped this message part-way ("ignore" bit): nothing to answer
        }
    }

    bool ReadFull(byte[] buffer, bool eofAllowed)
    {
        for (int got = 0; got < buffer.Length;)
        {
            int n = net.Read(buffer, got, buffer.Length - got);
            if (n == 0)
            {
                if (got == 0 && eofAllowed) return false;
                throw new IOException("client closed the connection mid-packet");
            }
            got += n;
        }
        return true;
    }

    void Send(BinaryWriter w)
    {
        w.Flush();
        var data = ((MemoryStream)w.BaseStream).ToArray();
        if (Trace) Console.Error.WriteLine($"[{spid}] out len={data.Length}: {Convert.ToHexString(data.AsSpan(0, Math.Min(data.Length, 256)))}");
        int offset = 0;
        do
        {
            int n = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + n == data.Length;
            var packet = new byte[n + 8];
            packet[0] = 0x04; // tabular result
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8); packet[3] = (byte)(n + 8);
            packet[4] = (byte)(spid >> 8); packet[5] = (byte)spid;
            packet[6] = ++packetId;
            Buffer.BlockCopy(data, offset, packet, 8, n);
            net.Write(packet);
            offset += n;
        } while (offset < data.Length);
    }

    // ---- login ----

    void Prelogin(BinaryWriter w)
    {
        // Options: VERSION, ENCRYPTION (2 = ENCRYPT_NOT_SUP), INSTOPT (0 = ok), THREADID (empty), MARS (0 = off).
        (byte token, byte[] data)[] options =
        [
            (0x00, [15, 0, 0x07, 0xD0, 0, 0]), (0x01, [0x02]), (0x02, [0x00]), (0x03, []), (0x04, [0x00]),
        ];
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.Write(token); w.Write((byte)(offset >> 8)); w.Write((byte)offset); w.Write((byte)0); w.Write((byte)data.Length);
            offset += data.Length;
        }
        w.Write((byte)0xFF);
        foreach (var (_, data) in options) w.Write(data);
    }

    bool Login(byte[] p, BinaryWriter w)
    {
        int requestedPacketSize = BitConverter.ToInt32(p, 8);
        string Field(int at, bool password = false)
        {
            int offset = BitConverter.ToUInt16(p, at), chars = BitConverter.ToUInt16(p, at + 2);
            var b = p.AsSpan(offset, chars * 2).ToArray();
            if (password) // undo the LOGIN7 password scrambling: XOR 0xA5, then swap nibbles
                for (int i = 0; i < b.Length; i++) { int x = b[i] ^ 0xA5; b[i] = (byte)((x << 4) | (x >> 4)); }
            return Encoding.Unicode.GetString(b);
        }
        user = Field(40);
        loginDatabase = Field(68);
        var csb = new MySqlConnectionStringBuilder
        {
            Server = host, Port = port, UserID = user, Password = Field(44, true), Database = loginDatabase,
            AllowUserVariables = true, GuidFormat = MySqlGuidFormat.None, ConvertZeroDateTime = true,
            Pooling = false, DefaultCommandTimeout = 0,
        };
        try
        {
            db = new MySqlConnection(csb.ConnectionString);
            db.Open();
        }
        catch (Exception e)
        {
            string reason = e is MySqlException { ErrorCode: MySqlErrorCode.AccessDenied } ? "" : " Reason: " + e.Message;
            Console.Error.WriteLine($"[{spid}] login failed for '{user}': {e.Message}");
            Error(w, 18456, 14, $"Login failed for user '{user}'.{reason}");
            DoneToken(w, Done, HasError, 0, 0);
            return false;
        }
        EnvChange(w, 1, db.Database ?? "", "master");
        EnvChange(w, 7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, []);
        LoginAck(w);
        int size = requestedPacketSize is >= 512 and <= 32767 ? requestedPacketSize : 4096;
        EnvChange(w, 4, size.ToString(), "4096");
        DoneToken(w, Done, 0, 0, 0);
        return true;
    }

    void ResetSession(BinaryWriter w, bool keepTransaction)
    {
        if (!keepTransaction && tx != null) { try { tx.Rollback(); } catch (Exception) { } tx.Dispose(); tx = null; }
        if (db != null && !string.IsNullOrEmpty(loginDatabase) && db.Database != loginDatabase) db.ChangeDatabase(loginDatabase);
        EnvChange(w, 18, [], []); // reset-connection acknowledgement
    }

    MySqlCommand Command(string sql)
    {
        var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        cmd.Transaction = tx;
        return cmd;
    }

    // ---- RPC: stored procedure calls ----

    sealed record Param(string Name, byte Status, TypeInfo Type, object Value)
    {
        public bool ByRef => (Status & 0x01) != 0;
        public bool Default => (Status & 0x02) != 0;
    }

    void Rpc(byte[] body, BinaryWriter w)
    {
        var r = new Reader(body);
        r.SkipAllHeaders();
        while (true)
        {
            string name;
            var ps = new List<Param>();
            try
            {
                ushort len = r.U16();
                if (len == 0xFFFF) throw new TdsError(2812, $"The stand-in does not support special procedure id {r.U16()}.");
                name = r.Str(len);
                r.U16(); // option flags
                while (r.More && r.Peek < 0xFE)
                {
                    string pname = r.BVar();
                    byte status = r.U8();
                    var type = TypeInfo.Read(r);
                    ps.Add(new Param(pname, status, type, type.ReadValue(r)));
                }
            }
            catch (TdsError e)
            {
                Error(w, e.Number, 16, e.Message);
                DoneToken(w, DoneProc, HasError, 0, 0);
                return;
            }
            bool more = r.More;
            if (more) r.U8(); // batch separator between RPCs
            Call(name, ps, w, more ? More : (ushort)0);
            if (!more) break;
        }
    }

    void Call(string requested, List<Param> ps, BinaryWriter w, ushort more)
    {
        string proc = requested.Split('.')[^1].Trim('[', ']', '"');
        try
        {
            var (realName, declared) = LookUp(proc);
            var values = new object[declared.Count];
            var slot = new int[ps.Count]; // declared position of each parameter sent
            for (int i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                int j = p.Name.Length == 0 ? (i < declared.Count ? i : -1) // unnamed: by position
                    : declared.FindIndex(d => d.Name.Equals(p.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                if (j < 0)
                    throw ps.Count > declared.Count || p.Name.Length == 0
                        ? new TdsError(8144, $"Procedure or function {proc} has too many arguments specified.")
                        : new TdsError(8145, $"{p.Name} is not a parameter for procedure {proc}.");
                values[j] = p.Default ? null : p.Value;
                slot[i] = j;
            }

            // INOUT/OUT arguments go through session variables; IN arguments are bound directly.
            using var set = Command("");
            using var call = Command("");
            var sets = new List<string>();
            var args = new List<string>();
            for (int j = 0; j < declared.Count; j++)
            {
                if (declared[j].Mode == "IN")
                {
                    args.Add("@p" + j);
                    call.Parameters.AddWithValue("@p" + j, values[j] ?? DBNull.Value);
                }
                else
                {
                    args.Add("@_tds_out" + j);
                    sets.Add($"@_tds_out{j} = @p{j}");
                    set.Parameters.AddWithValue("@p" + j, values[j] ?? DBNull.Value);
                }
            }
            if (sets.Count > 0) { set.CommandText = "SET " + string.Join(", ", sets); set.ExecuteNonQuery(); }
            call.CommandText = $"CALL `{realName.Replace("`", "``")}`({string.Join(", ", args)})";
            using (var reader = call.ExecuteReader())
                WriteResults(reader, w, DoneInProc);

            w.Write((byte)0x79); w.Write(0); // RETURNSTATUS 0
            for (int i = 0; i < ps.Count; i++)
            {
                if (!ps[i].ByRef) continue;
                int j = slot[i];
                object value = values[j];
                Col col;
                if (declared[j].Mode == "IN")
                    col = Col.For(ps[i].Name, value?.GetType() ?? typeof(string), "", null);
                else
                {
                    using var get = Command($"SELECT @_tds_out{j}");
                    using var rd = get.ExecuteReader();
                    rd.Read();
                    col = Col.For(ps[i].Name, rd.GetFieldType(0), rd.GetDataTypeName(0), rd.GetColumnSchema()[0]);
                    value = rd.GetValue(0);
                }
                if (value is decimal dv) col = col with { Prec = 38, Scale = (byte)dv.Scale }; // one value: keep its own scale
                var rv = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                ReturnValue(rv, i, ps[i].Name, col, value);
                rv.Flush();
                w.Write(((MemoryStream)rv.BaseStream).ToArray());
            }
            DoneToken(w, DoneProc, more, 0, 0);
        }
        catch (Exception e)
        {
            SendError(w, e, proc);
            DoneToken(w, DoneProc, (ushort)(more | HasError), 0, 0);
        }
    }

    (string name, List<(string Name, string Mode)> parameters) LookUp(string proc)
    {
        using var cmd = Command(
            "SELECT ROUTINE_NAME FROM information_schema.ROUTINES " +
            "WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND ROUTINE_NAME = @name; " +
            "SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS " +
            "WHERE SPECIFIC_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND SPECIFIC_NAME = @name " +
            "AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION");
        cmd.Parameters.AddWithValue("@name", proc);
        using var r = cmd.ExecuteReader();
        if (!r.Read()) throw new TdsError(2812, $"Could not find stored procedure '{proc}'.");
        string name = r.GetString(0);
        var list = new List<(string, string)>();
        r.NextResult();
        while (r.Read()) list.Add((r.GetString(0), r.GetString(1).ToUpperInvariant()));
        return (name, list);
    }

    /// <summary>Every result set as COLMETADATA + ROWs + a DONE token with its row count.</summary>
    static void WriteResults(MySqlDataReader reader, BinaryWriter w, byte doneToken)
    {
        var row = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
        do
        {
            if (reader.FieldCount == 0) continue;
            var schema = reader.GetColumnSchema();
            var cols = new Col[reader.FieldCount];
            for (int i = 0; i < cols.Length; i++)
                cols[i] = Col.For(reader.GetName(i), reader.GetFieldType(i), reader.GetDataTypeName(i), schema[i]);
            ColMetadata(w, cols);
            var values = new object[cols.Length];
            long count = 0;
            while (reader.Read())
            {
                reader.GetValues(values);
                var ms = (MemoryStream)row.BaseStream;
                ms.SetLength(0);
                row.Write((byte)0xD1); // ROW
                for (int i = 0; i < cols.Length; i++) cols[i].WriteValue(row, values[i]);
                row.Flush();
                w.Write(ms.GetBuffer(), 0, (int)ms.Length);
                count++;
            }
            DoneToken(w, doneToken, More | Count, 0xC1, count); // 0xC1 = SELECT
        } while (reader.NextResult());
        if (reader.RecordsAffected > 0) DoneToken(w, doneToken, More | Count, 0xC3, reader.RecordsAffected);
    }

    void SendError(BinaryWriter w, Exception e, string proc)
    {
        int number = e switch
        {
            TdsError t => t.Number,
            MySqlException { Number: 1644 } => 50000, // SIGNAL SQLSTATE '45000' ~ RAISERROR/THROW
            MySqlException m => m.Number,
            _ => 50000,
        };
        if (e is not TdsError) Console.Error.WriteLine($"[{spid}] {proc}: {e.Message}");
        Error(w, number, 16, e.Message, proc);
    }

    // ---- SQL batch: passed on as it is ----

    void Batch(byte[] body, BinaryWriter w)
    {
        var r = new Reader(body);
        r.SkipAllHeaders();
        string sql = Encoding.Unicode.GetString(body, r.Pos, body.Length - r.Pos);
        try
        {
            using var cmd = Command(sql);
            using var reader = cmd.ExecuteReader();
            WriteResults(reader, w, Done);
            DoneToken(w, Done, 0, 0, 0);
        }
        catch (Exception e)
        {
            SendError(w, e, "");
            DoneToken(w, Done, HasError, 0, 0);
        }
    }

    // ---- transaction manager requests ----

    void TransactionManager(byte[] body, BinaryWriter w)
    {
        var r = new Reader(body);
        r.SkipAllHeaders();
        ushort request = r.U16();
        try
        {
            switch (request)
            {
                case 5: // TM_BEGIN_XACT
                    Begin(r.U8(), w);
                    break;
                case 7: // TM_COMMIT_XACT
                case 8: // TM_ROLLBACK_XACT
                    {
                        string name = r.BVar();
                        byte flags = r.More ? r.U8() : (byte)0;
                        if (name.Length > 0) throw new TdsError(6401, "The stand-in does not support savepoints.");
                        var old = BitConverter.GetBytes(txId);
                        if (tx != null) { if (request == 7) tx.Commit(); else tx.Rollback(); tx.Dispose(); tx = null; }
                        EnvChange(w, (byte)(request == 7 ? 9 : 10), [], old);
                        if ((flags & 0x01) != 0) { byte iso = r.U8(); r.BVar(); Begin(iso, w); }
                        break;
                    }
                default:
                    throw new TdsError(8525, $"The stand-in does not support transaction manager request {request}.");
            }
            DoneToken(w, Done, 0, 0, 0);
        }
        catch (Exception e)
        {
            SendError(w, e, "");
            DoneToken(w, Done, HasError, 0, 0);
        }
    }

    void Begin(byte isolation, BinaryWriter w)
    {
        var level = isolation switch
        {
            1 => IsolationLevel.ReadUncommitted, 2 => IsolationLevel.ReadCommitted,
            3 => IsolationLevel.RepeatableRead, 4 => IsolationLevel.Serializable,
            5 => IsolationLevel.Snapshot, _ => IsolationLevel.Unspecified,
        };
        tx = db.BeginTransaction(level);
        EnvChange(w, 8, BitConverter.GetBytes(++txId), []);
    }
}
