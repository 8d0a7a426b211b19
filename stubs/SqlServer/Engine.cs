// Stand-in for SQL Server (not the real server): runs the rewritten statements of one client
// connection on PostgreSQL (one PostgreSQL connection each), keeps its transaction, runs the
// stored procedures, and types the result columns the way SQL Server would send them.
using System.Collections.Concurrent;
using System.Numerics;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

enum TT { Int, Float, Decimal, DateTime, NVarChar }

sealed class Col
{
    public string Name; public TT Type; public int Size; public byte Prec, Scale;
}

/// <summary>Where results go (the TDS reply, or nowhere for the database scripts).</summary>
interface ISink
{
    void Result(Col[] cols, List<object[]> rows);
    void Count(long n);
    void Done();
}

sealed class NullSink : ISink
{
    public void Result(Col[] cols, List<object[]> rows) { }
    public void Count(long n) { }
    public void Done() { }
}

sealed class Engine : IDisposable
{
    public static string PgConnString;
    static readonly ConcurrentDictionary<string, string> Catalog = new();   // lower -> name as CREATE TABLE wrote it
    static readonly ConcurrentDictionary<string, string> Procs = new();     // lower -> CREATE PROCEDURE text

    NpgsqlConnection pg;
    NpgsqlTransaction tx;

    NpgsqlConnection Conn
    {
        get
        {
            if (pg == null) { pg = new NpgsqlConnection(PgConnString); pg.Open(); }
            return pg;
        }
    }

    public void Dispose() { try { tx?.Rollback(); } catch { } pg?.Dispose(); }

    /// <summary>Between requests outside a transaction the PostgreSQL connection goes back to the pool.</summary>
    public void Idle()
    {
        if (tx == null && pg != null) { pg.Dispose(); pg = null; }
    }

    // ---------------------------------------------------------------- start-up
    const string Bootstrap = @"
CREATE SCHEMA tsql;
CREATE TABLE tsql.names (lname text PRIMARY KEY, name text NOT NULL);
CREATE TABLE tsql.procs (name text PRIMARY KEY, body text NOT NULL);
CREATE FUNCTION tsql.getdate() RETURNS timestamp(3) LANGUAGE sql VOLATILE AS 'SELECT localtimestamp(3)';
CREATE OPERATOR tsql.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
CREATE FUNCTION tsql.tn_eq(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric = $2';
CREATE FUNCTION tsql.nt_eq(numeric, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = $2::numeric';
CREATE FUNCTION tsql.tn_ne(text, numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1::numeric <> $2';
CREATE FUNCTION tsql.nt_ne(numeric, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> $2::numeric';
CREATE OPERATOR tsql.= (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql.tn_eq);
CREATE OPERATOR tsql.= (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql.nt_eq);
CREATE OPERATOR tsql.<> (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql.tn_ne);
CREATE OPERATOR tsql.<> (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql.nt_ne);
";

    /// <summary>Creates the database when it is missing and applies Database/*.sql to it; loads names and procedures.</summary>
    public static void Start(string scripts)
    {
        var b = new NpgsqlConnectionStringBuilder(PgConnString);
        string db = b.Database;
        b.Database = "postgres";
        bool created = false;
        using (var c = new NpgsqlConnection(b.ConnectionString))
        {
            c.Open();
            using var q = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = $1", c);
            q.Parameters.Add(new NpgsqlParameter { Value = db });
            if (q.ExecuteScalar() == null)
            {
                new NpgsqlCommand("CREATE DATABASE \"" + db + "\" TEMPLATE template0 ENCODING 'UTF8'", c).ExecuteNonQuery();
                created = true;
            }
        }
        if (created)
        {
            using (var c = new NpgsqlConnection(PgConnString)) { c.Open(); new NpgsqlCommand(Bootstrap, c).ExecuteNonQuery(); }
            Console.WriteLine("created database " + db);
        }
        Load();
        if (!created) return;
        using var e = new Engine();
        foreach (var f in Directory.GetFiles(scripts, "*.sql").OrderBy(x => Path.GetFileName(x), StringComparer.Ordinal))
        {
            int n = 0, bad = 0;
            foreach (var batch in Rewriter.SplitGo(File.ReadAllText(f)))
            {
                n++;
                try { e.RunBatch(batch, null, new NullSink()); }
                catch (Exception ex) { bad++; Console.WriteLine($"script error: {Path.GetFileName(f)} batch {n}: {ex.Message}"); }
            }
            Console.WriteLine($"applied {Path.GetFileName(f)}: {n} batches, {bad} failed");
        }
    }

    static void Load()
    {
        using var c = new NpgsqlConnection(PgConnString);
        c.Open();
        using (var rd = new NpgsqlCommand("SELECT lname, name FROM tsql.names", c).ExecuteReader())
            while (rd.Read()) Catalog[rd.GetString(0)] = rd.GetString(1);
        using (var rd = new NpgsqlCommand("SELECT name, body FROM tsql.procs", c).ExecuteReader())
            while (rd.Read()) Procs[rd.GetString(0)] = rd.GetString(1);
    }

    // ---------------------------------------------------------------- requests
    /// <summary>Runs a batch; values holds the @parameters of sp_executesql (or null).</summary>
    public void RunBatch(string text, Dictionary<string, object> values, ISink sink)
    {
        foreach (var st in Rewriter.SplitStatements(Rewriter.Tokenize(text)))
        {
            var s = Rewriter.Rewrite(st);
            switch (s.Kind)
            {
                case SK.Noop: break;
                // Arguments go by position only. A named argument such as @p = 'x' binds by where
                // it stands, and Value reads only its last token, whereas SQL Server matches it to
                // @p by name. Value also accepts only strings and whole numbers.
                case SK.Exec: RunProc(s.ProcName, s.Args.Select(Value).ToList(), sink); break;
                case SK.CreateProc: SaveProc(st, sink); break;
                default: Execute(s, values, sink); break;
            }
        }
    }

    void SaveProc(List<Tok> st, ISink sink)
    {
        string text = string.Join(" ", st.Select(Tsql));
        var p = Rewriter.ParseProc(text); // checks it parses
        Execute("INSERT INTO tsql.procs (name, body) VALUES ($1, $2)", p.Name.ToLowerInvariant(), text);
        Procs[p.Name.ToLowerInvariant()] = text;
        sink.Done();
    }

    static string Tsql(Tok k) => k.K switch
    {
        K.Str => "N'" + k.T.Replace("'", "''") + "'",
        K.QId => "[" + k.T.Replace("]", "]]") + "]",
        _ => k.T
    };

    /// <summary>A procedure argument: a string or a (negative) whole number.</summary>
    static object Value(List<Tok> a) =>
        a[^1].K == K.Str ? a[^1].T : int.Parse((a[0].IsOp("-") ? "-" : "") + a[^1].T, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Runs a stored procedure (EXEC p ...) with its arguments in order.</summary>
    void RunProc(string name, List<object> args, ISink sink)
    {
        string key = name.Split('.').Last().Trim('[', ']').ToLowerInvariant();
        if (!Procs.TryGetValue(key, out var text))
            throw new TsqlError($"Could not find stored procedure '{name}'.", 2812);
        var p = Rewriter.ParseProc(text);
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < p.Params.Count; i++)
        {
            var (pn, ty) = p.Params[i];
            // A call with fewer arguments than parameters stops here with an index error, not SQL
            // Server's error 201. Extra arguments are dropped without the error SQL Server raises.
            values[pn] = args[i];
            types[pn] = ty;
        }
        foreach (var st in Rewriter.SplitStatements(p.Body)) // Database/60_procedures.sql: one SELECT each
            Execute(Rewriter.Rewrite(st, types), values, sink);
    }

    // ---------------------------------------------------------------- transactions
    public void Begin() => tx = Conn.BeginTransaction();
    public void Commit() { tx?.Commit(); tx = null; }
    public void Rollback() { try { tx?.Rollback(); } catch (NpgsqlException) { } tx = null; }

    // ---------------------------------------------------------------- statements
    void Execute(string sql, params object[] args)
    {
        using var cmd = new NpgsqlCommand(sql, Conn, tx);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = a });
        cmd.ExecuteNonQuery();
    }

    void Execute(Stmt s, Dictionary<string, object> values, ISink sink)
    {
        using var cmd = new NpgsqlCommand(s.Sql, Conn, tx);
        foreach (var p in s.Params)
        {
            if (values == null || !values.TryGetValue(p, out var v))
                throw new TsqlError($"Must declare the scalar variable \"{p}\".", 137);
            cmd.Parameters.Add(ToPg(v));
        }
        try
        {
            using var rd = cmd.ExecuteReader();
            do
            {
                if (rd.FieldCount > 0) ReadResult(rd, s, sink);
                else if (s.Counted) sink.Count(rd.RecordsAffected);
                else sink.Done();
            } while (rd.NextResult());
        }
        catch (PostgresException e)
        {
            Console.WriteLine("statement failed: " + e.MessageText + "\n  T-SQL rewritten: " + s.Sql);
            throw;
        }
        foreach (var (table, cols) in s.Created)
            foreach (var n in cols.Prepend(table))
                if (Catalog.TryAdd(n.ToLowerInvariant(), n))
                    Execute("INSERT INTO tsql.names (lname, name) VALUES ($1, $2) ON CONFLICT DO NOTHING", n.ToLowerInvariant(), n);
    }

    static NpgsqlParameter ToPg(object v) => v switch
    {
        null or DBNull => new NpgsqlParameter { Value = DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown },
        string s => new NpgsqlParameter { Value = s, NpgsqlDbType = NpgsqlDbType.Unknown }, // PostgreSQL infers the type from the use
        DateTime d => new NpgsqlParameter { Value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified), NpgsqlDbType = NpgsqlDbType.Timestamp },
        _ => new NpgsqlParameter { Value = v }
    };

    static readonly HashSet<string> ExprNames = new(StringComparer.OrdinalIgnoreCase)
    { "count", "sum", "max", "min", "coalesce", "case", "numeric", "int4", "float8", "float4", "varchar", "right", "dense_rank" };

    static string ColName(string pg, Dictionary<string, string> names)
    {
        if (pg == "?column?") return "";
        string low = pg.ToLowerInvariant();
        if (names.TryGetValue(low, out var w)) return w;
        if (Catalog.TryGetValue(low, out w)) return w;
        return ExprNames.Contains(low) ? "" : pg;
    }

    static void ReadResult(NpgsqlDataReader rd, Stmt s, ISink sink)
    {
        int n = rd.FieldCount;
        var schema = rd.GetColumnSchema();
        var cols = new Col[n];
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
            }
            rows.Add(row);
        }
        for (int i = 0; i < n; i++)
        {
            var c = cols[i] = new Col { Name = ColName(rd.GetName(i), s.Names) };
            var sc = schema[i];
            uint oid = rd.GetDataTypeOID(i);
            switch (oid)
            {
                case 23: case 20: c.Type = TT.Int; break; // 20: SUM of ints, int as on SQL Server
                case 1700:
                    c.Type = TT.Decimal;
                    if (sc.NumericPrecision is > 0 && sc.NumericScale != null) { c.Prec = (byte)sc.NumericPrecision; c.Scale = (byte)sc.NumericScale; }
                    else { c.Prec = 38; c.Scale = (byte)rows.Select(r => r[i] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max(); }
                    break;
                case 701: c.Type = TT.Float; c.Size = 8; break;
                case 700: c.Type = TT.Float; c.Size = 4; break;
                case 1114: c.Type = TT.DateTime; c.Size = 8; break;
                default: c.Type = TT.NVarChar; break;
            }
            foreach (var r in rows)
            {
                if (r[i] == null) continue;
                r[i] = c.Type switch
                {
                    TT.Int => Convert.ToInt32(r[i]),
                    TT.Float => c.Size == 8 ? Convert.ToDouble(r[i]) : (object)Convert.ToSingle(r[i]),
                    TT.NVarChar => r[i] is string ? r[i] : Convert.ToString(r[i], System.Globalization.CultureInfo.InvariantCulture),
                    _ => r[i]
                };
                if (c.Type == TT.NVarChar && ((string)r[i]).Length > 4000) c.Size = -1;
            }
        }
        sink.Result(cols, rows);
    }

    /// <summary>The unscaled magnitude of d at the given scale, as 16 little-endian bytes.</summary>
    public static byte[] Unscaled(decimal d, int scale)
    {
        int[] bits = decimal.GetBits(d);
        var m = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
        int s = (bits[3] >> 16) & 0xFF;
        m *= BigInteger.Pow(10, scale - s); // a value's scale is at most its column's
        var r = new byte[16];
        var b = m.ToByteArray(isUnsigned: true, isBigEndian: false);
        Array.Copy(b, r, Math.Min(16, b.Length));
        return r;
    }
}
