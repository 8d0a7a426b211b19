// Stand-in for SQL Server (not the real server): the TDS side. One Session per client
// connection: PRELOGIN (no encryption), LOGIN7 (any SQL login is accepted), SQL batches,
// RPC (sp_executesql), transaction requests.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        string pgcs = "Host=127.0.0.1;Port=5433;Username=postgres;Database=aws_v5", scripts = null;
        int port = 1433;
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--pg": pgcs = args[i + 1]; break;
                case "--scripts": scripts = args[i + 1]; break;
                case "--port": port = int.Parse(args[i + 1]); break;
            }
        scripts ??= FindScripts();
        Engine.PgConnString = pgcs + ";Search Path=public,tsql;Options=-c DateStyle=ISO,MDY;No Reset On Close=true";
        Engine.Start(scripts);
        var l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
        while (true)
        {
            var c = l.AcceptTcpClient();
            new Thread(() => new Session(c).Run()) { IsBackground = true }.Start();
        }
    }

    static string FindScripts()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Database"))) return Path.Combine(d.FullName, "Database");
        return "Database";
    }
}

sealed class Session : ISink
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly MemoryStream o = new();   // the reply being built
    readonly Engine engine = new();
    int packetSize = 4096;
    bool rpc;                          // inner DONEs are DONEINPROC
    long txId;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public Session(TcpClient c) { client = c; net = c.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                if (type < 0) break;
                if ((status & 0x08) != 0 && engine.InTransaction) engine.Rollback(); // pooled connection reset
                o.SetLength(0);
                rpc = false; lastDone = -1;
                try
                {
                    switch (type)
                    {
                        case 18: Prelogin(); break;
                        case 16: Login(payload); break;
                        case 1: Batch(payload); break;
                        case 3: Rpc(payload); break;
                        case 14: Transaction(payload); break;
                        case 6: DoneToken(0xFD, 0x20, 0, 0); break;
                        default: throw new TsqlError("The SQL Server stand-in does not take TDS packets of type " + type + ".", 50003);
                    }
                }
                catch (Exception ex)
                {
                    var (num, msg) = ex switch
                    {
                        TsqlError t => (t.Number, t.Message),
                        Npgsql.PostgresException p => (Number(p.SqlState), p.MessageText),
                        _ => (50000, "SQL Server stand-in: " + ex.Message)
                    };
                    if (ex is not TsqlError && ex is not Npgsql.PostgresException) Console.WriteLine(ex);
                    Error(num, msg);
                    DoneToken(0xFD, 0x02, 0, 0);
                }
                Send();
                engine.Idle();
            }
        }
        catch (IOException) { }
        catch (Exception ex) { Console.WriteLine(ex); }
        finally { engine.Dispose(); client.Dispose(); }
    }

    static int Number(string state) => state switch
    {
        "23505" => 2627, "42P01" => 208, "42703" => 207, "23502" => 515, "23503" => 547,
        "22P02" or "22007" or "22008" => 241, "22003" => 8115, "22012" => 8134, "42601" => 102,
        _ => 50000
    };

    // ---------------------------------------------------------------- framing
    (int, int, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        var h = new byte[8];
        int type, status;
        do
        {
            if (!ReadFull(h)) return (-1, 0, null);
            type = h[0]; status = h[1];
            int len = BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2));
            var b = new byte[len - 8];
            if (!ReadFull(b)) return (-1, 0, null);
            body.Write(b);
        } while ((status & 0x01) == 0);
        return (type, status, body.ToArray());
    }

    bool ReadFull(byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
            int r = net.Read(b, n, b.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    void Send()
    {
        var data = o.ToArray();
        int max = packetSize - 8, pos = 0;
        byte id = 1;
        do
        {
            int len = Math.Min(max, data.Length - pos);
            var h = new byte[8];
            h[0] = 4; h[1] = (byte)(pos + len >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(h.AsSpan(2), (ushort)(len + 8));
            h[6] = id++;
            net.Write(h);
            net.Write(data, pos, len);
            pos += len;
        } while (pos < data.Length);
        net.Flush();
    }

    // ---------------------------------------------------------------- writing tokens
    void B(int b) => o.WriteByte((byte)b);
    void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); o.Write(s); }
    void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); o.Write(s); }
    void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); o.Write(s); }
    void Bytes(byte[] b) => o.Write(b);
    void BVarChar(string s) { B(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token with a UInt16 length: writes the type, reserves the length, fills it in.</summary>
    void Token(int type, Action body)
    {
        B(type);
        long at = o.Position; U16(0);
        body();
        long end = o.Position;
        o.Position = at; U16((int)(end - at - 2)); o.Position = end;
    }

    void DoneToken(int token, int status, int curcmd, long count) { B(token); U16(status); U16(curcmd); I64(count); }

    void Error(int number, string msg) => Token(0xAA, () =>
    {
        I32(number); B(1); B(16); UsVarChar(msg); BVarChar("SQLSTANDIN"); BVarChar(""); I32(1);
    });

    void EnvChange(int type, string nv, string ov) => Token(0xE3, () => { B(type); BVarChar(nv); BVarChar(ov); });

    // ---------------------------------------------------------------- login
    void Prelogin() => Bytes(new byte[] {
        0x00, 0x00, 0x1a, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01, 0x02, 0x00, 0x21, 0x00, 0x01,
        0x03, 0x00, 0x22, 0x00, 0x00, 0x04, 0x00, 0x22, 0x00, 0x01, 0xff,
        0x0f, 0x00, 0x07, 0xd0, 0x00, 0x00, 0x02, 0x00, 0x00 });

    void Login(byte[] p)
    {
        int size = BinaryPrimitives.ReadInt32LittleEndian(p.AsSpan(8));
        int dbOff = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(68)), dbLen = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(70));
        string db = dbLen > 0 ? Encoding.Unicode.GetString(p, dbOff, dbLen * 2) : "AWS_V5";
        EnvChange(1, db, "master");
        EnvChange(2, "us_english", "");
        Token(0xE3, () => { B(7); B(5); Bytes(Collation); B(0); });
        int ps = size is >= 512 and <= 32767 ? size : 4096;
        EnvChange(4, ps.ToString(), "4096");
        Token(0xAD, () => { B(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); BVarChar("Microsoft SQL Server"); Bytes(new byte[] { 0x0f, 0x00, 0x07, 0xd0 }); });
        DoneToken(0xFD, 0, 0, 0);
        packetSize = ps;
    }

    // ---------------------------------------------------------------- requests
    static int SkipHeaders(byte[] p) => BinaryPrimitives.ReadInt32LittleEndian(p);

    void Batch(byte[] p)
    {
        int at = SkipHeaders(p);
        string sql = Encoding.Unicode.GetString(p, at, p.Length - at);
        Run(() => engine.RunBatch(sql, null, this));
    }

    /// <summary>Runs a request; an error stops it and goes into the reply after what was sent so far.</summary>
    void Run(Action a)
    {
        a();
        if (rpc) { B(0x79); I32(0); DoneToken(0xFE, 0, 0, 0); }
        else FinalDone();
    }

    /// <summary>Clears the MORE bit of the last DONE, or adds a DONE when nothing was written.</summary>
    void FinalDone()
    {
        if (lastDone >= 0 && lastDone == o.Length - 13)
        {
            o.Position = lastDone + 1;
            int st = o.ReadByte() & ~0x01;
            o.Position = lastDone + 1; U16(st); o.Position = o.Length;
        }
        else DoneToken(0xFD, 0, 0, 0);
    }

    long lastDone = -1;

    int Inner => rpc ? 0xFF : 0xFD;

    public void Done() { lastDone = o.Length; DoneToken(Inner, 0x01, 0, 0); }
    public void Count(long n) { lastDone = o.Length; DoneToken(Inner, 0x11, 0xC5, n); }

    public void Result(Col[] cols, List<object[]> rows)
    {
        long start = o.Length;
        try { ResultTokens(cols, rows); }
        catch { o.SetLength(start); throw; } // the reply stays well-formed: the error follows what went before
    }

    void ResultTokens(Col[] cols, List<object[]> rows)
    {
        B(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            I32(0); U16(0x0001 | 0x0008); // nullable, updatable-unknown
            TypeInfo(c);
            BVarChar(c.Name);
        }
        foreach (var r in rows)
        {
            B(0xD1);
            for (int i = 0; i < cols.Length; i++) Value(cols[i], r[i]);
        }
        lastDone = o.Length;
        DoneToken(Inner, 0x11, 0xC1, rows.Count);
    }

    void TypeInfo(Col c)
    {
        switch (c.Type)
        {
            case TT.Int: B(0x26); B(c.Size); break;
            case TT.Float: B(0x6D); B(c.Size); break;
            case TT.Decimal: B(0x6A); B(17); B(c.Prec); B(c.Scale); break;
            case TT.DateTime: B(0x6F); B(8); break;
            default: B(0xE7); U16(c.Size == -1 ? 0xFFFF : 8000); Bytes(Collation); break;
        }
    }

    void Value(Col c, object v)
    {
        if (v == null)
        {
            if (c.Type == TT.NVarChar) { if (c.Size == -1) I64(-1); else U16(0xFFFF); }
            else B(0);
            return;
        }
        switch (c.Type)
        {
            case TT.Int:
                B(c.Size);
                if (c.Size == 4) I32((int)v); else I64((long)v);
                break;
            case TT.Float:
                B(c.Size);
                if (c.Size == 8) I64(BitConverter.DoubleToInt64Bits((double)v)); else I32(BitConverter.SingleToInt32Bits((float)v));
                break;
            case TT.Decimal:
                var d = (decimal)v;
                B(17); B(d < 0 ? 0 : 1); Bytes(Engine.Unscaled(Math.Abs(d), c.Scale));
                break;
            case TT.DateTime:
                var t = (DateTime)v;
                int days = (int)(t.Date - new DateTime(1900, 1, 1)).TotalDays;
                long ticks = (long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3, MidpointRounding.AwayFromZero);
                if (ticks >= 25920000) { days++; ticks = 0; }
                B(8); I32(days); I32((int)ticks);
                break;
            default:
                var s = Encoding.Unicode.GetBytes((string)v);
                if (c.Size == -1) { I64(s.Length); if (s.Length > 0) { I32(s.Length); Bytes(s); } I32(0); }
                else { U16(s.Length); Bytes(s); }
                break;
        }
    }

    // ---------------------------------------------------------------- RPC
    void Rpc(byte[] p)
    {
        int at = SkipHeaders(p);
        int nameLen = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at)); at += 2;
        if (nameLen != 0xFFFF || BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at)) != 10)
            throw new TsqlError("The SQL Server stand-in runs only sp_executesql as an RPC.", 50003);
        at += 4; // procedure id 10, option flags
        var args = new List<(string name, object value)>();
        while (at < p.Length)
        {
            int n = p[at++];
            string pn = Encoding.Unicode.GetString(p, at, n * 2); at += n * 2;
            at++; // status
            args.Add((pn.Length == 0 ? null : pn, ReadValue(p, ref at)));
        }
        rpc = true;
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase); // sp_executesql @stmt, @params, @p1...
        for (int i = 2; i < args.Count; i++) values[args[i].name] = args[i].value;
        Run(() => engine.RunBatch((string)args[0].value, values, this));
    }

    object ReadValue(byte[] p, ref int at)
    {
        int type = p[at++];
        switch (type)
        {
            case 0xE7: // NVARCHAR
            {
                int max = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at)); at += 2 + 5;
                byte[] raw;
                if (max == 0xFFFF)
                {
                    long total = BinaryPrimitives.ReadInt64LittleEndian(p.AsSpan(at)); at += 8;
                    if (total == -1) return DBNull.Value;
                    var ms = new MemoryStream();
                    while (true)
                    {
                        int cl = BinaryPrimitives.ReadInt32LittleEndian(p.AsSpan(at)); at += 4;
                        if (cl == 0) break;
                        ms.Write(p, at, cl); at += cl;
                    }
                    raw = ms.ToArray();
                }
                else
                {
                    int len = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at)); at += 2;
                    if (len == 0xFFFF) return DBNull.Value;
                    raw = p.AsSpan(at, len).ToArray(); at += len;
                }
                return Encoding.Unicode.GetString(raw);
            }
            case 0x26: case 0x6F: // INTN (int) DATETIMN (datetime)
            {
                at++; // max length
                int len = p[at++];
                if (len == 0) return DBNull.Value;
                var s = p.AsSpan(at, len); at += len;
                if (type == 0x26) return BinaryPrimitives.ReadInt32LittleEndian(s);
                return new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadInt32LittleEndian(s)).AddMilliseconds(Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(s.Slice(4)) * 10 / 3.0));
            }
            case 0x6C: // NUMERICN (decimal)
            {
                at++; at++; int scale = p[at++];
                int len = p[at++];
                if (len == 0) return DBNull.Value;
                bool pos = p[at] == 1;
                var m = new System.Numerics.BigInteger(p.AsSpan(at + 1, len - 1), isUnsigned: true);
                at += len;
                decimal d = (decimal)m / (decimal)System.Numerics.BigInteger.Pow(10, scale);
                return pos ? d : -d;
            }
            default: throw new TsqlError("The SQL Server stand-in does not take parameters of TDS type 0x" + type.ToString("X2") + ".", 50003);
        }
    }

    // ---------------------------------------------------------------- transactions
    void Transaction(byte[] p)
    {
        int at = SkipHeaders(p);
        int req = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at));
        byte[] Id() => BitConverter.GetBytes(txId);
        switch (req)
        {
            case 5: // begin (read committed)
                engine.Begin();
                txId++;
                Token(0xE3, () => { B(8); B(8); Bytes(Id()); B(0); });
                break;
            case 7: // commit
                engine.Commit();
                Token(0xE3, () => { B(9); B(0); B(8); Bytes(Id()); });
                break;
            case 8: // rollback
                engine.Rollback();
                Token(0xE3, () => { B(10); B(0); B(8); Bytes(Id()); });
                break;
            default: throw new TsqlError("The SQL Server stand-in does not take transaction request " + req + ".", 50003);
        }
        DoneToken(0xFD, 0, 0, 0);
    }
}
