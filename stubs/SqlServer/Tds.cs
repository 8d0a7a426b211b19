// Stand-in for SQL Server (not the real server): the TDS side. One Session per client
// connection: PRELOGIN (no encryption), LOGIN7 (any SQL login is accepted), SQL batches,
// RPC (sp_executesql), transaction requests.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// The SPID bytes 4 and 5 of every reply header stay zero, and replies are split at the fixed
/// PacketSize. SQL Server puts the session's SPID there and splits replies at the packet size
/// agreed at login.
/// </summary>
static class Program
{
    /// <summary>Arguments: the PostgreSQL connection string, the folder of the database scripts (Database/).</summary>
    static int Main(string[] args)
    {
        Engine.PgConnString = args[0] + ";Search Path=public,tsql;Options=-c DateStyle=ISO,MDY;No Reset On Close=true";
        Engine.Start(args[1]);
        var l = new TcpListener(IPAddress.Loopback, 1433);
        l.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
        while (true)
        {
            var c = l.AcceptTcpClient();
            new Thread(() => new Session(c).Run()) { IsBackground = true }.Start();
        }
    }
}

sealed class Session : ISink
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly MemoryStream o = new();   // the reply being built
    readonly Engine engine = new();
    const int PacketSize = 4096;       // the client takes replies in packets up to its own size (8000)
    long txId;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public Session(TcpClient c) { client = c; net = c.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, payload) = ReadMessage();
                if (type < 0) break;
                o.SetLength(0);
                try
                {
                    switch (type)
                    {
                        case 18: Prelogin(); break;
                        case 16: Login(); break;
                        case 1: Batch(payload); break;
                        case 3: Rpc(payload); break;
                        case 14: Transaction(payload); break;
                        default: throw new TsqlError("The SQL Server stand-in does not take TDS packets of type " + type + ".", 50003);
                    }
                }
                catch (Exception ex)
                {
                    var (num, msg) = ex switch
                    {
                        TsqlError t => (t.Number, t.Message),
                        Npgsql.PostgresException p => (50000, p.MessageText),
                        _ => (50000, "SQL Server stand-in: " + ex.Message)
                    };
                    if (ex is not TsqlError && ex is not Npgsql.PostgresException) Console.WriteLine(ex);
                    Error(num, msg);
                    DoneToken(0x02, 0, 0);
                }
                Send();
                engine.Idle();
            }
        }
        catch (IOException) { }
        catch (Exception ex) { Console.WriteLine(ex); }
        finally { engine.Dispose(); client.Dispose(); }
    }

    // ---------------------------------------------------------------- framing
    (int, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        var h = new byte[8];
        do
        {
            if (!ReadFull(h)) return (-1, null);
            int len = BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2));
            var b = new byte[len - 8];
            if (!ReadFull(b)) return (-1, null);
            body.Write(b);
        } while ((h[1] & 0x01) == 0);
        return (h[0], body.ToArray());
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
        int max = PacketSize - 8, pos = 0;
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

    void DoneToken(int status, int curcmd, long count) { B(0xFD); U16(status); U16(curcmd); I64(count); }

    void Error(int number, string msg) => Token(0xAA, () =>
    {
        I32(number); B(1); B(16); UsVarChar(msg); BVarChar("SQLSTANDIN"); BVarChar(""); I32(1);
    });

    // ---------------------------------------------------------------- login
    void Prelogin() => Bytes(new byte[] {
        0x00, 0x00, 0x1a, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01, 0x02, 0x00, 0x21, 0x00, 0x01,
        0x03, 0x00, 0x22, 0x00, 0x00, 0x04, 0x00, 0x22, 0x00, 0x01, 0xff,
        0x0f, 0x00, 0x07, 0xd0, 0x00, 0x00, 0x02, 0x00, 0x00 });

    /// <summary>The collation (string parameters need it), LOGINACK and DONE: what the client needs.</summary>
    void Login()
    {
        Token(0xE3, () => { B(7); B(5); Bytes(Collation); B(0); });
        Token(0xAD, () => { B(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); BVarChar("Microsoft SQL Server"); Bytes(new byte[] { 0x0f, 0x00, 0x07, 0xd0 }); });
        DoneToken(0, 0, 0);
    }

    // ---------------------------------------------------------------- requests
    static int SkipHeaders(byte[] p) => BinaryPrimitives.ReadInt32LittleEndian(p);

    void Batch(byte[] p)
    {
        // Only the ALL_HEADERS length is read, so any transaction descriptor the client sends is
        // ignored. SQL Server uses that descriptor to tie the request to a transaction.
        int at = SkipHeaders(p);
        string sql = Encoding.Unicode.GetString(p, at, p.Length - at);
        Run(() => engine.RunBatch(sql, null, this));
    }

    /// <summary>Runs a request; each statement's DONE has the MORE bit, a last DONE ends the reply.
    /// An error stops it and goes into the reply after what was sent so far.</summary>
    void Run(Action a)
    {
        a();
        DoneToken(0, 0, 0);
    }

    public void Done() => DoneToken(0x01, 0, 0);
    public void Count(long n) => DoneToken(0x11, 0xC5, n);

    public void Result(Col[] cols, List<object[]> rows)
    {
        B(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            // Every column is announced as nullable with user type 0, whatever its source. SQL
            // Server reports each column's real nullability.
            I32(0); U16(0x0001 | 0x0008); // nullable, updatable-unknown
            TypeInfo(c);
            BVarChar(c.Name);
        }
        foreach (var r in rows)
        {
            B(0xD1);
            for (int i = 0; i < cols.Length; i++) Value(cols[i], r[i]);
        }
        DoneToken(0x11, 0xC1, rows.Count);
    }

    void TypeInfo(Col c)
    {
        switch (c.Type)
        {
            case TT.Int: B(0x26); B(4); break;
            case TT.Float: B(0x6D); B(c.Size); break;
            // Decimal columns always declare 17 bytes. SQL Server sizes them by precision: 5, 9,
            // 13 or 17.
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
            case TT.Int: B(4); I32((int)v); break;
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
        // The procedure is assumed to be given by ID, the first parameter is taken as the
        // statement and the second is dropped, and status flags are not read. SQL Server also
        // takes procedures by name and sends output parameters back.
        int at = SkipHeaders(p) + 6; // FFFF, procedure id 10 (sp_executesql: all the project's commands with parameters), option flags
        var args = new List<(string name, object value)>();
        while (at < p.Length)
        {
            int n = p[at++];
            string pn = Encoding.Unicode.GetString(p, at, n * 2); at += n * 2;
            at++; // status
            args.Add((pn.Length == 0 ? null : pn, ReadValue(p, ref at)));
        }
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
            // Only these four parameter types are read. SQL Server accepts parameters of every TDS
            // data type.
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
            // The isolation level carried in the request is not read. SQL Server starts the
            // transaction at the level the client asks for.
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
        DoneToken(0, 0, 0);
    }
}
