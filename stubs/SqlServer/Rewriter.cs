// Stand-in for SQL Server (not the real server): turns the T-SQL the project sends into
// PostgreSQL SQL. Identifiers: PostgreSQL keeps every plain name in lower case (unquoted words
// fold, [plain] names become "lower"); a [name] with other characters keeps its exact text.
// Result column names get their case back from the statement's text or the CREATE TABLE names.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum K { Word, QId, Str, Num, Param, Op, Raw }

sealed class Tok
{
    public K K; public string T;
    public Tok(K k, string t) { K = k; T = t; }
    public bool Is(string w) => K == K.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => K == K.Op && T == o;
    public bool IsName => K == K.Word || K == K.QId;
    public override string ToString() => T;
}

/// <summary>An error the client gets as a SqlException.</summary>
sealed class TsqlError : Exception
{
    public int Number;
    public TsqlError(string m, int number = 50000) : base(m) { Number = number; }
}

enum SK { Sql, Noop, Exec, CreateProc, DropProc }

/// <summary>One statement ready to run.</summary>
sealed class Stmt
{
    public SK Kind;
    public string Sql;                       // PostgreSQL text (Kind Sql)
    public List<string> Params = new();      // @names bound to $1, $2, ... (Kind Sql)
    public bool Counted;                     // INSERT/UPDATE/DELETE: reply with a row count
    public bool Ddl;                         // CREATE/ALTER/DROP TABLE: bit-column cache is stale
    public Dictionary<string, string> Names = new(); // lower -> as written, for result names
    public List<(string table, List<string> cols)> Created = new();
    public string ProcName;                  // Exec/CreateProc/DropProc
    public List<List<Tok>> Args;             // Exec
}

static class Rewriter
{
    // ---------------------------------------------------------------- tokens
    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            char d = i + 1 < n ? s[i + 1] : '\0';
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && d == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? n : e + 2; continue;
            }
            if ((c == 'N' || c == 'n') && d == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c;
                var sb = new StringBuilder();
                i++;
                while (true)
                {
                    if (i >= n) throw new TsqlError("Unclosed quotation mark after the character string '" + sb + "'.", 105);
                    if (s[i] == close)
                    {
                        if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                        i++; break;
                    }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(c == '\'' ? K.Str : K.QId, sb.ToString()));
                continue;
            }
            if (c == '@' || c == '#' || char.IsLetter(c) || c == '_')
            {
                int st = i; i++;
                if (c == '@' && d == '@') i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                var w = s.Substring(st, i - st);
                r.Add(new Tok(c == '@' && !w.StartsWith("@@") ? K.Param : K.Word, w));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
            {
                int st = i;
                if (c == '0' && (d == 'x' || d == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                }
                r.Add(new Tok(K.Num, s.Substring(st, i - st)));
                continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<>" or "!=" or ">=" or "<=" or "!<" or "!>" or "||" or "::") { r.Add(new Tok(K.Op, two)); i += 2; continue; }
            r.Add(new Tok(K.Op, c.ToString())); i++;
        }
        return r;
    }

    /// <summary>Index of the ")" that closes the "(" at open.</summary>
    public static int Close(List<Tok> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) depth++;
            else if (t[i].IsOp(")") && --depth == 0) return i;
        }
        throw new TsqlError("Incorrect syntax: missing ')'.", 102);
    }

    /// <summary>Splits t[from..to) at top-level commas.</summary>
    public static List<List<Tok>> SplitCommas(List<Tok> t, int from, int to)
    {
        var r = new List<List<Tok>> { new() };
        int depth = 0;
        for (int i = from; i < to; i++)
        {
            if (t[i].IsOp("(")) depth++;
            if (t[i].IsOp(")")) depth--;
            if (depth == 0 && t[i].IsOp(",")) { r.Add(new()); continue; }
            r[^1].Add(t[i]);
        }
        if (r.Count == 1 && r[0].Count == 0) r.Clear();
        return r;
    }

    // ---------------------------------------------------------------- batches and statements
    static readonly HashSet<string> Starters = new(StringComparer.OrdinalIgnoreCase)
    { "select", "insert", "update", "delete", "create", "alter", "drop", "exec", "execute", "truncate",
      "declare", "set", "if", "while", "begin", "commit", "rollback", "use", "print", "return", "with", "merge", "grant", "go" };

    /// <summary>Splits a batch into statements: at ';' and where a new statement keyword starts at depth 0.</summary>
    public static List<List<Tok>> SplitStatements(List<Tok> t)
    {
        var r = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0;
        bool insertOpen = false; // INSERT whose SELECT/VALUES has not come yet
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.IsOp("(")) depth++;
            if (k.IsOp(")")) depth--;
            if (depth == 0 && k.IsOp(";")) { if (cur.Count > 0) r.Add(cur); cur = new(); insertOpen = false; continue; }
            if (depth == 0 && cur.Count > 0 && k.K == K.Word && Starters.Contains(k.T)
                && !(k.Is("with") && !(i + 1 < t.Count && t[i + 1].IsName)))   // WITH (options) is not a CTE
            {
                var first = cur[0]; var prev = cur[^1];
                string w = k.T.ToLowerInvariant();
                int p = cur.Count > 2 && cur[1].Is("or") ? 3 : 1;
                bool body = (first.Is("create") || first.Is("alter")) && cur.Count > p
                    && (cur[p].Is("proc") || cur[p].Is("procedure") || cur[p].Is("view") || cur[p].Is("function") || cur[p].Is("trigger"));
                bool split = !body;
                if (w == "select" && (prev.Is("union") || prev.Is("all") || prev.Is("except") || prev.Is("intersect") || insertOpen || first.Is("with"))) split = false;
                if (w == "set" && first.Is("update")) split = false;
                if ((w == "delete" || w == "update") && prev.Is("on")) split = false;
                if ((w == "drop" || w == "alter") && first.Is("alter") && cur.Count > 1 && cur[1].Is("table")) split = false;
                if ((w == "exec" || w == "execute") && insertOpen) split = false;
                if (split) { r.Add(cur); cur = new(); insertOpen = false; }
                else if (w == "select" && insertOpen) insertOpen = false;
            }
            if (cur.Count == 0 && k.Is("insert")) insertOpen = true;
            if (insertOpen && depth == 0 && k.Is("values")) insertOpen = false;
            cur.Add(k);
        }
        if (cur.Count > 0) r.Add(cur);
        return r;
    }

    /// <summary>Splits a script at lines that hold only GO.</summary>
    public static List<string> SplitGo(string script)
    {
        var r = new List<string>(); var sb = new StringBuilder();
        foreach (var line in script.Replace("\r", "").Split('\n'))
        {
            if (Regex.IsMatch(line, @"^\s*go\s*(--.*)?$", RegexOptions.IgnoreCase)) { r.Add(sb.ToString()); sb.Clear(); }
            else sb.AppendLine(line);
        }
        r.Add(sb.ToString());
        return r.Where(b => b.Trim().Length > 0).ToList();
    }

    // ---------------------------------------------------------------- one statement
    static readonly HashSet<string> Procedural = new(StringComparer.OrdinalIgnoreCase)
    { "declare", "if", "while", "begin", "print", "return", "goto", "commit", "rollback", "merge", "grant" };

    /// <summary>Rewrites one statement. paramTypes: @name -> PostgreSQL type to cast to (procedure parameters).</summary>
    public static Stmt Rewrite(List<Tok> t, Dictionary<string, string> paramTypes = null)
    {
        t = StripSchemas(t);
        var s = new Stmt { Kind = SK.Sql };
        CollectNames(t, s.Names);
        var first = t[0];
        string w = first.K == K.Word ? first.T.ToLowerInvariant() : "";

        if (w == "set")
        {
            if (t.Count > 1 && t[1].K == K.Param) throw Unsupported("SET of a variable");
            return new Stmt { Kind = SK.Noop }; // NOCOUNT, ANSI_NULLS, QUOTED_IDENTIFIER, XACT_ABORT ...: session options
        }
        if (Procedural.Contains(w)) throw Unsupported(first.T.ToUpperInvariant() + " (procedural T-SQL)");
        if (w == "use") throw Unsupported("USE (the stand-in has one database)");
        if ((w == "create" || w == "alter" || w == "drop") && t.Count > 1 && t[1].Is("database")) throw Unsupported(w.ToUpperInvariant() + " DATABASE");
        foreach (var k in t)
        {
            if (k.K == K.Word && k.T.StartsWith("#")) throw Unsupported("temporary tables (" + k.T + ")");
            if (k.IsName && (k.T.Equals("sys", StringComparison.OrdinalIgnoreCase) || k.T.Equals("information_schema", StringComparison.OrdinalIgnoreCase)
                || k.T.StartsWith("sysobjects", StringComparison.OrdinalIgnoreCase) || k.T.Equals("syscolumns", StringComparison.OrdinalIgnoreCase)
                || k.Is("object_id") || k.Is("db_id")))
                throw Unsupported("the system catalogues (" + k.T + ")");
        }

        if (w == "exec" || w == "execute")
        {
            if (t.Count < 2) throw new TsqlError("Incorrect syntax near 'EXEC'.", 102);
            int p = 1;
            if (t.Count > 3 && t[1].K == K.Param && t[2].IsOp("=")) throw Unsupported("EXEC @result = procedure");
            if (t[1].K == K.Param || t[1].IsOp("(")) throw Unsupported("EXEC of a variable (dynamic SQL)");
            string name = t[p].T;
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) throw Unsupported("EXEC sp_executesql (dynamic SQL)");
            return new Stmt { Kind = SK.Exec, ProcName = name, Args = SplitCommas(t, p + 1, t.Count), Names = s.Names };
        }
        if ((w == "create" || w == "alter") && t.Count > 2)
        {
            int p = 1;
            if (t[1].Is("or") && t[2].Is("alter")) p = 3;
            if (t[p].Is("proc") || t[p].Is("procedure"))
                return new Stmt { Kind = SK.CreateProc, ProcName = t[p + 1].T };
            if (t[p].Is("view") || t[p].Is("function") || t[p].Is("trigger")) throw Unsupported("CREATE " + t[p].T.ToUpperInvariant());
        }
        if (w == "drop" && t.Count > 2 && (t[1].Is("proc") || t[1].Is("procedure")))
            return new Stmt { Kind = SK.DropProc, ProcName = t[^1].T };

        var ctx = new Ctx { Types = paramTypes, S = s };
        if (w == "create" && t[1].Is("table")) { s.Ddl = true; s.Sql = CreateTable(t, ctx); return s; }
        if (w == "alter" && t[1].Is("table")) { s.Ddl = true; s.Sql = AlterTable(t, ctx); return s; }
        if (w == "create" && (t[1].Is("index") || t[1].Is("unique") || t[1].Is("clustered") || t[1].Is("nonclustered")))
        {
            t = t.Where(k => !k.Is("clustered") && !k.Is("nonclustered")).ToList();
            int open = t.FindIndex(k => k.IsOp("("));
            s.Sql = Emit(t.GetRange(0, Close(t, open) + 1), ctx); return s;
        }
        if (w == "drop" || w == "truncate") s.Ddl = w == "drop";
        s.Counted = w is "insert" or "update" or "delete";
        if (w == "update" || w == "delete")
            if (t.Count > 1 && t[1].Is("top")) throw Unsupported(w.ToUpperInvariant() + " TOP");
        t = Pivot(t);
        t = Top(t);
        s.Sql = Emit(t, ctx);
        return s;
    }

    public static TsqlError Unsupported(string what) =>
        new("The SQL Server stand-in does not run " + what + ".", 50001);

    /// <summary>[AWS_V5].[dbo].[t], PMS..t, LineInventory.dbo.t, dbo.t -> t (one database, one schema).</summary>
    static List<Tok> StripSchemas(List<Tok> t)
    {
        static bool Dbo(Tok k) => k.IsName && k.T.Equals("dbo", StringComparison.OrdinalIgnoreCase);
        var r = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            bool dotNext = i + 1 < t.Count && t[i + 1].IsOp(".");
            if (t[i].IsName && dotNext && (Dbo(t[i]) || i + 2 < t.Count && (t[i + 2].IsOp(".") || Dbo(t[i + 2]) && i + 3 < t.Count && t[i + 3].IsOp("."))))
            {
                i++;                                                   // the name and its dot
                if (i + 1 < t.Count && t[i + 1].IsOp(".")) i++;        // db..t
                continue;
            }
            r.Add(t[i]);
        }
        return r;
    }

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
    { "select","from","where","and","or","not","null","is","in","like","between","case","when","then","else","end","join","left","right",
      "inner","outer","full","cross","on","group","by","order","having","distinct","top","union","all","as","asc","desc","insert","into",
      "values","update","set","delete","exists","over","partition","pivot","for","with","nolock","create","table","alter","drop","add",
      "constraint","primary","key","default","identity","exec","execute","procedure","proc","percent","int","bigint","smallint","tinyint",
      "bit","decimal","numeric","float","real","datetime","date","varchar","nvarchar","char","nchar","text","ntext","money","uniqueidentifier",
      "max","collate","clustered","nonclustered","unique","index","foreign","references","check","ties","truncate","escape","output","out" };

    /// <summary>Names as the statement writes them (not keywords, not function names), for result column names.</summary>
    public static void CollectNames(List<Tok> t, Dictionary<string, string> names)
    {
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.K == K.QId || k.K == K.Word && !Keywords.Contains(k.T) && !(i + 1 < t.Count && t[i + 1].IsOp("(")))
                names.TryAdd(k.T.ToLowerInvariant(), k.T);
        }
    }

    // ---------------------------------------------------------------- emission
    sealed class Ctx
    {
        public Dictionary<string, string> Types; // procedure parameter -> PostgreSQL type
        public Stmt S;
        public string Param(string name)
        {
            int i = S.Params.FindIndex(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) { S.Params.Add(name); i = S.Params.Count - 1; }
            string r = "$" + (i + 1);
            return Types != null && Types.TryGetValue(name, out var ty) ? "CAST(" + r + " AS " + ty + ")" : r;
        }
    }

    // plain names on SQL Server that PostgreSQL reserves
    static readonly HashSet<string> PgReserved = new(StringComparer.OrdinalIgnoreCase)
    { "limit", "offset", "window", "analyse", "analyze", "array", "both", "do", "leading", "trailing", "only", "verbose", "freeze",
      "ilike", "notnull", "similar", "overlaps", "collation", "lateral", "returning", "variadic", "binary", "symmetric", "asymmetric",
      "placing", "concurrently", "tablesample" };

    static readonly Regex Plain = new("^[A-Za-z_][A-Za-z0-9_]*$");

    public static string Ident(string name) =>
        Plain.IsMatch(name) ? "\"" + name.ToLowerInvariant() + "\"" : "\"" + name.Replace("\"", "\"\"") + "\"";

    public static string Literal(string s) => "'" + s.Replace("'", "''") + "'";

    static string Emit(List<Tok> t, Ctx ctx)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            bool call = i + 1 < t.Count && t[i + 1].IsOp("(");
            if (k.K == K.Word && call)
            {
                string f = k.T.ToLowerInvariant();
                if (f == "isnull") { sb.Append("COALESCE"); continue; }
                if (f == "replicate") { sb.Append("repeat"); continue; }
                if (f == "cast" || f == "convert" || f == "try_cast" || f == "try_convert")
                {
                    int close = Close(t, i + 1);
                    sb.Append(Cast(t, i, close, ctx)).Append(' ');
                    i = close; continue;
                }
                if (f == "scope_identity" || f == "ident_current") { sb.Append("lastval"); continue; }
                if (f == "count" || f == "count_big")
                {   // COUNT is int on SQL Server (bigint on PostgreSQL)
                    int close = Close(t, i + 1);
                    if (close + 1 < t.Count && t[close + 1].Is("over")) { sb.Append("count"); continue; }
                    sb.Append("CAST(count(").Append(Emit(t.GetRange(i + 2, close - i - 2), ctx)).Append(f == "count" ? ") AS integer) " : ") AS bigint) ");
                    i = close; continue;
                }
                if (f == "charindex") { // CHARINDEX(a, b) -> strpos(b, a)
                    int close = Close(t, i + 1);
                    var a = SplitCommas(t, i + 2, close);
                    if (a.Count != 2) throw Unsupported("CHARINDEX with a start position");
                    sb.Append("strpos(").Append(Emit(a[1], ctx)).Append(", ").Append(Emit(a[0], ctx)).Append(") ");
                    i = close; continue;
                }
            }
            if (k.Is("like")) { sb.Append("ILIKE "); continue; }  // SQL Server compares case-insensitively
            if (k.K == K.Word && !call && PgReserved.Contains(k.T)) { sb.Append(Ident(k.T)).Append(' '); continue; }
            if (k.Is("@@identity")) { sb.Append("lastval() "); continue; }
            if (k.Is("@@rowcount") || k.Is("@@error") || k.Is("@@trancount")) throw Unsupported(k.T);
            sb.Append(k.K switch
            {
                K.QId => Ident(k.T),
                K.Str => Literal(k.T),
                K.Param => ctx.Param(k.T),
                K.Op when k.T == "!<" => ">=",
                K.Op when k.T == "!>" => "<=",
                _ => k.T
            }).Append(' ');
        }
        return sb.ToString().TrimEnd();
    }

    static readonly Dictionary<int, string> Styles = new()
    {
        [20] = "YYYY-MM-DD HH24:MI:SS", [120] = "YYYY-MM-DD HH24:MI:SS", [21] = "YYYY-MM-DD HH24:MI:SS.MS", [121] = "YYYY-MM-DD HH24:MI:SS.MS",
        [23] = "YYYY-MM-DD", [102] = "YYYY.MM.DD", [111] = "YYYY/MM/DD", [112] = "YYYYMMDD", [108] = "HH24:MI:SS", [8] = "HH24:MI:SS",
        [126] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS", [101] = "MM/DD/YYYY", [103] = "DD/MM/YYYY", [110] = "MM-DD-YYYY", [114] = "HH24:MI:SS:MS",
    };

    /// <summary>CAST(x AS type) and CONVERT(type, x[, style]) with the type mapped; t[i] is the function name, t[close] its ")".</summary>
    static string Cast(List<Tok> t, int i, int close, Ctx ctx)
    {
        List<Tok> expr, type; int? style = null;
        if (t[i].Is("cast") || t[i].Is("try_cast"))
        {
            int depth = 0, asAt = -1;
            for (int j = i + 1; j < close; j++)
            {
                if (t[j].IsOp("(")) depth++;
                if (t[j].IsOp(")")) depth--;
                if (depth == 1 && t[j].Is("as")) asAt = j;
            }
            if (asAt < 0) throw new TsqlError("Incorrect syntax near 'CAST'.", 102);
            expr = t.GetRange(i + 2, asAt - i - 2);
            type = t.GetRange(asAt + 1, close - asAt - 1);
        }
        else
        {
            var a = SplitCommas(t, i + 2, close);
            if (a.Count < 2) throw new TsqlError("Incorrect syntax near 'CONVERT'.", 102);
            type = a[0]; expr = a[1];
            if (a.Count > 2) style = int.Parse(a[2][0].T, CultureInfo.InvariantCulture);
        }
        string pg = MapType(type);
        string e = Emit(expr, ctx);
        if (pg == "tsql.tbit") return "(CAST(" + e + " AS integer) <> 0)"; // a bit value reads back as bool
        bool toText = pg.StartsWith("varchar") || pg.StartsWith("char") || pg == "text";
        if (style != null && toText && Styles.TryGetValue(style.Value, out var fmt))
            return "CAST(to_char(" + e + ", '" + fmt + "') AS " + pg + ")";
        if (style != null && !toText && Styles.ContainsKey(style.Value) && (pg.StartsWith("timestamp") || pg == "date"))
        {   // text in a known style -> datetime
            string f = Styles[style.Value];
            return "CAST(to_timestamp(" + e + ", '" + f.Replace(".MS", "") + "') AS " + pg + ")";
        }
        return "CAST(" + e + " AS " + pg + ")";
    }

    /// <summary>A T-SQL type (name and optional arguments) as a PostgreSQL type.</summary>
    public static string MapType(List<Tok> type)
    {
        if (type.Count == 0) throw new TsqlError("Incorrect syntax: missing type.", 102);
        string name = type[0].T.ToLowerInvariant();
        var args = type.Skip(1).Where(k => k.K == K.Num || k.Is("max")).Select(k => k.T.ToLowerInvariant()).ToList();
        string a0 = args.Count > 0 ? args[0] : null;
        switch (name)
        {
            case "nvarchar": case "varchar": case "sysname":
                return a0 == null ? "varchar" : a0 == "max" ? "text" : "varchar(" + a0 + ")";
            case "nchar": case "char":
                return a0 == null ? "varchar" : "char(" + a0 + ")";
            case "ntext": case "text": case "xml": case "sql_variant": return "text";
            case "datetime": case "smalldatetime": case "datetime2": return "timestamp(3)";
            case "datetimeoffset": return "timestamptz";
            case "date": return "date";
            case "time": return "time";
            case "bit": return "tsql.tbit";
            case "tinyint": case "smallint": return "smallint";
            case "int": case "integer": return "integer";
            case "bigint": return "bigint";
            case "decimal": case "numeric": case "dec":
                return args.Count == 0 ? "numeric(18,0)" : "numeric(" + string.Join(",", args) + ")";
            case "float": return a0 != null && int.Parse(a0) <= 24 ? "real" : "double precision";
            case "real": return "real";
            case "money": return "numeric(19,4)";
            case "smallmoney": return "numeric(10,4)";
            case "uniqueidentifier": return "uuid";
            case "binary": case "varbinary": case "image": case "rowversion": return "bytea";
            default: return string.Join(" ", type.Select(k => k.T));
        }
    }

    // ---------------------------------------------------------------- TOP n -> LIMIT n
    static List<Tok> Top(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("top") || i == 0 || !(t[i - 1].Is("select") || t[i - 1].Is("distinct"))) continue;
            List<Tok> n; int end;
            if (t[i + 1].IsOp("(")) { int c = Close(t, i + 1); n = t.GetRange(i + 1, c - i); end = c + 1; }
            else { n = new() { t[i + 1] }; end = i + 2; }
            if (end < t.Count && t[end].Is("percent")) throw Unsupported("TOP ... PERCENT");
            if (end + 1 < t.Count && t[end].Is("with") && t[end + 1].Is("ties")) throw Unsupported("TOP ... WITH TIES");
            // the statement or the enclosing (subquery) ends where the depth drops below TOP's
            int depth = 0, stop = t.Count;
            for (int j = end; j < t.Count; j++)
            {
                if (t[j].IsOp("(")) depth++;
                if (t[j].IsOp(")") && --depth < 0) { stop = j; break; }
            }
            var r = new List<Tok>(t.GetRange(0, i));
            r.AddRange(t.GetRange(end, stop - end));
            r.Add(new Tok(K.Raw, "LIMIT")); r.AddRange(n);
            r.AddRange(t.GetRange(stop, t.Count - stop));
            t = r;
        }
        return t;
    }

    // ---------------------------------------------------------------- PIVOT
    /// <summary>
    /// ( sub ) p PIVOT ( agg ( v ) FOR k IN ( [a], [b] ) ) [AS] pvt  ->
    /// ( SELECT g.., agg(CASE WHEN k = 'a' THEN v END) AS [a], .. FROM ( sub ) p GROUP BY g.. ) AS pvt
    /// where g.. are the columns of sub's select list other than k and v.
    /// </summary>
    static List<Tok> Pivot(List<Tok> t)
    {
        int pv;
        while ((pv = t.FindIndex(k => k.Is("pivot"))) >= 0)
        {
            if (t[pv + 1].IsOp("(") == false) throw new TsqlError("Incorrect syntax near 'PIVOT'.", 102);
            int alias = pv - 1;
            if (alias < 1 || !t[alias].IsName) throw Unsupported("PIVOT without an alias for its source");
            int subClose = t[alias - 1].Is("as") ? alias - 2 : alias - 1;
            if (!t[subClose].IsOp(")")) throw Unsupported("PIVOT over a table (only over a (subquery))");
            int subOpen = subClose;
            for (int depth = 0; subOpen >= 0; subOpen--)
            {
                if (t[subOpen].IsOp(")")) depth++;
                if (t[subOpen].IsOp("(") && --depth == 0) break;
            }
            int pClose = Close(t, pv + 1);
            // agg ( v ) FOR k IN ( items )
            int aggOpen = pv + 3, aggClose = Close(t, aggOpen);
            var agg = t[pv + 2];
            var val = t.GetRange(aggOpen + 1, aggClose - aggOpen - 1);
            if (!t[aggClose + 1].Is("for")) throw new TsqlError("Incorrect syntax near 'PIVOT'.", 102);
            int inAt = t.FindIndex(aggClose, k => k.Is("in"));
            var key = t.GetRange(aggClose + 2, inAt - aggClose - 2);
            int inClose = Close(t, inAt + 1);
            var items = SplitCommas(t, inAt + 2, inClose).Select(x => x[0].T).ToList();
            int after = pClose + 1;
            if (after < t.Count && t[after].Is("as")) after++;
            var pvtAlias = after < t.Count && t[after].IsName ? t[after] : new Tok(K.Word, "pvt");
            if (after < t.Count && t[after].IsName) after++;

            // output names of the subquery's select list
            var sub = t.GetRange(subOpen + 1, subClose - subOpen - 1);
            var cols = SelectNames(sub);
            string kn = key[^1].T, vn = val[^1].T;
            var groups = cols.Where(c => !c.T.Equals(kn, StringComparison.OrdinalIgnoreCase) && !c.T.Equals(vn, StringComparison.OrdinalIgnoreCase)).ToList();

            var r = new List<Tok>(t.GetRange(0, subOpen));
            var src = t[alias];
            r.Add(new Tok(K.Op, "(")); r.Add(new Tok(K.Word, "SELECT"));
            foreach (var g in groups) { r.Add(src); r.Add(new Tok(K.Op, ".")); r.Add(g); r.Add(new Tok(K.Op, ",")); }
            for (int j = 0; j < items.Count; j++)
            {
                r.Add(agg); r.Add(new Tok(K.Op, "(")); r.Add(new Tok(K.Word, "CASE")); r.Add(new Tok(K.Word, "WHEN"));
                r.AddRange(key); r.Add(new Tok(K.Op, "=")); r.Add(new Tok(K.Str, items[j])); r.Add(new Tok(K.Word, "THEN"));
                r.AddRange(val); r.Add(new Tok(K.Word, "END")); r.Add(new Tok(K.Op, ")"));
                r.Add(new Tok(K.Word, "AS")); r.Add(new Tok(K.QId, items[j]));
                if (j < items.Count - 1) r.Add(new Tok(K.Op, ","));
            }
            r.Add(new Tok(K.Word, "FROM"));
            r.AddRange(t.GetRange(subOpen, subClose - subOpen + 1)); r.Add(src);
            if (groups.Count > 0)
            {
                r.Add(new Tok(K.Word, "GROUP")); r.Add(new Tok(K.Word, "BY"));
                for (int j = 0; j < groups.Count; j++)
                { if (j > 0) r.Add(new Tok(K.Op, ",")); r.Add(src); r.Add(new Tok(K.Op, ".")); r.Add(groups[j]); }
            }
            r.Add(new Tok(K.Op, ")")); r.Add(new Tok(K.Word, "AS")); r.Add(pvtAlias);
            r.AddRange(t.GetRange(after, t.Count - after));
            t = r;
        }
        return t;
    }

    /// <summary>The output names of a SELECT's select list (alias, or the last part of a column name).</summary>
    static List<Tok> SelectNames(List<Tok> sel)
    {
        int st = sel.FindIndex(k => k.Is("select")) + 1;
        if (st < sel.Count && sel[st].Is("distinct")) st++;
        int depth = 0, from = sel.Count;
        for (int i = st; i < sel.Count; i++)
        {
            if (sel[i].IsOp("(")) depth++;
            if (sel[i].IsOp(")")) depth--;
            if (depth == 0 && sel[i].Is("from")) { from = i; break; }
        }
        var r = new List<Tok>();
        foreach (var item in SplitCommas(sel, st, from))
        {
            if (item.Count == 1 && item[0].IsOp("*") || item.Count > 1 && item[^1].IsOp("*"))
                throw Unsupported("PIVOT over a SELECT * (name the source's columns)");
            if (item.Count > 2 && item[1].IsOp("=") && item[0].IsName) { r.Add(item[0]); continue; } // alias = expr
            var last = item[^1];
            if (!last.IsName) throw Unsupported("PIVOT over an unnamed expression");
            r.Add(last);
        }
        return r;
    }

    // ---------------------------------------------------------------- tables
    static string CreateTable(List<Tok> t, Ctx ctx)
    {
        int open = t.FindIndex(k => k.IsOp("("));
        int close = Close(t, open);
        var name = t[open - 1];
        var cols = new List<string>();
        var items = SplitCommas(t, open + 1, close).Select(it => ColumnOrConstraint(it, ctx, cols)).ToList();
        ctx.S.Created.Add((name.T, cols));
        return "CREATE TABLE " + Emit(t.GetRange(2, open - 2), ctx) + " (\n  " + string.Join(",\n  ", items) + "\n)";
    }

    static readonly HashSet<string> ConstraintStart = new(StringComparer.OrdinalIgnoreCase)
    { "constraint", "primary", "unique", "foreign", "check", "index" };

    /// <summary>A column definition or a table constraint of CREATE/ALTER TABLE.</summary>
    static string ColumnOrConstraint(List<Tok> it, Ctx ctx, List<string> cols)
    {
        var o = new List<Tok>();
        int i = 0;
        bool column = !(it[0].K == K.Word && ConstraintStart.Contains(it[0].T));
        string type = null;
        if (column)
        {
            cols.Add(it[0].T);
            o.Add(it[0]);
            int te = 2;
            if (it.Count > 2 && it[2].IsOp("(")) te = Close(it, 2) + 1;
            if (it.Count > 1 && it[1].Is("as")) throw Unsupported("computed columns");
            type = MapType(it.GetRange(1, te - 1));
            o.Add(new Tok(K.Raw, type));
            i = te;
        }
        for (; i < it.Count; i++)
        {
            var k = it[i];
            if (k.Is("clustered") || k.Is("nonclustered") || k.Is("asc") || k.Is("desc") || k.Is("rowguidcol") || k.Is("sparse")) continue;
            if (k.Is("collate")) { i++; continue; }
            if (k.Is("not") && i + 1 < it.Count && it[i + 1].Is("for")) { i += 2; continue; } // NOT FOR REPLICATION
            if (k.Is("with") && i + 1 < it.Count && it[i + 1].IsOp("(")) { i = Close(it, i + 1); continue; }
            if (k.Is("on") && i + 1 < it.Count && !(it[i + 1].Is("delete") || it[i + 1].Is("update"))) { i++; continue; } // ON [PRIMARY]
            if (k.Is("identity"))
            {
                string seed = "1", inc = "1";
                if (i + 1 < it.Count && it[i + 1].IsOp("("))
                {
                    int c = Close(it, i + 1);
                    var a = SplitCommas(it, i + 2, c);
                    if (a.Count == 2) { seed = string.Concat(a[0].Select(x => x.T)); inc = string.Concat(a[1].Select(x => x.T)); }
                    i = c;
                }
                if (type != "integer" && type != "bigint" && type != "smallint") o[1] = new Tok(K.Raw, "bigint");
                o.Add(new Tok(K.Raw, $"GENERATED BY DEFAULT AS IDENTITY (START WITH {seed} INCREMENT BY {inc})"));
                continue;
            }
            o.Add(k);
        }
        return Emit(o, ctx);
    }

    static string AlterTable(List<Tok> t, Ctx ctx)
    {
        // ALTER TABLE t ADD [CONSTRAINT c] DEFAULT (x) FOR col  -> ALTER COLUMN col SET DEFAULT (x)
        int add = t.FindIndex(k => k.Is("add"));
        string head = "ALTER TABLE " + Emit(t.GetRange(2, Math.Max(add, 3) - 2), ctx);
        if (add < 0)
        {
            int alt = t.FindIndex(3, k => k.Is("alter"));
            if (alt > 0 && t[alt + 1].Is("column"))
            {   // ALTER COLUMN c type [NULL|NOT NULL]
                var rest = t.GetRange(alt + 3, t.Count - alt - 3);
                int nn = rest.FindIndex(k => k.Is("null") || k.Is("not"));
                var type = nn < 0 ? rest : rest.GetRange(0, nn);
                string col = Emit(new() { t[alt + 2] }, ctx);
                string r = "ALTER TABLE " + Emit(t.GetRange(2, alt - 2), ctx) + " ALTER COLUMN " + col + " TYPE " + MapType(type);
                if (nn >= 0) r += ", ALTER COLUMN " + col + (rest[nn].Is("not") ? " SET NOT NULL" : " DROP NOT NULL");
                return r;
            }
            return Emit(t, ctx);
        }
        var items = SplitCommas(t, add + 1, t.Count);
        var parts = new List<string>();
        var cols = new List<string>();
        foreach (var it in items)
        {
            int def = it.FindIndex(k => k.Is("default"));
            int forAt = it.FindIndex(k => k.Is("for"));
            if (def >= 0 && forAt > def && (it[0].Is("constraint") || it[0].Is("default")))
                parts.Add("ALTER COLUMN " + Emit(it.GetRange(forAt + 1, 1), ctx) + " SET DEFAULT " + Emit(it.GetRange(def + 1, forAt - def - 1), ctx));
            else if (it[0].K == K.Word && ConstraintStart.Contains(it[0].T))
                parts.Add("ADD " + ColumnOrConstraint(it, ctx, cols));
            else
                parts.Add("ADD COLUMN " + ColumnOrConstraint(it, ctx, cols));
        }
        if (cols.Count > 0) ctx.S.Created.Add((t[add - 1].T, cols));
        return head + " " + string.Join(", ", parts);
    }

    // ---------------------------------------------------------------- procedures
    public sealed class Proc
    {
        public string Name;
        public List<(string name, string type, List<Tok> def)> Params = new();
        public List<Tok> Body;
    }

    /// <summary>CREATE [OR ALTER] PROC[EDURE] name [(] @a type [= default] [OUTPUT], ... [)] AS body.</summary>
    public static Proc ParseProc(string text)
    {
        var t = StripSchemas(Tokenize(text));
        int p = t.FindIndex(k => k.Is("proc") || k.Is("procedure"));
        var proc = new Proc { Name = t[p + 1].T };
        int asAt = -1, depth = 0;
        for (int i = p + 2; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) depth++;
            if (t[i].IsOp(")")) depth--;
            if (depth == 0 && t[i].Is("as")) { asAt = i; break; }
        }
        if (asAt < 0) throw new TsqlError("Incorrect syntax: CREATE PROCEDURE without AS.", 102);
        int ps = p + 2, pe = asAt;
        if (ps < pe && t[ps].IsOp("(") && Close(t, ps) == pe - 1) { ps++; pe--; }
        int with = t.FindIndex(ps, pe - ps, k => k.Is("with"));
        if (with >= 0) pe = with;
        foreach (var it in SplitCommas(t, ps, pe))
        {
            if (it.Count < 2 || it[0].K != K.Param) throw new TsqlError("Incorrect syntax in the parameters of " + proc.Name + ".", 102);
            int eq = it.FindIndex(k => k.IsOp("="));
            int te = eq >= 0 ? eq : it.Count;
            var type = it.GetRange(it[1].Is("as") ? 2 : 1, te - (it[1].Is("as") ? 2 : 1)).Where(k => !k.Is("output") && !k.Is("out") && !k.Is("readonly") && !k.Is("varying")).ToList();
            var def = eq >= 0 ? it.GetRange(eq + 1, it.Count - eq - 1).Where(k => !k.Is("output") && !k.Is("out")).ToList() : null;
            proc.Params.Add((it[0].T, MapType(type), def));
        }
        var body = t.GetRange(asAt + 1, t.Count - asAt - 1);
        if (body.Count > 1 && body[0].Is("begin") && !(body[1].Is("tran") || body[1].Is("transaction")) && body[^1].Is("end"))
            body = body.GetRange(1, body.Count - 2);
        proc.Body = body;
        return proc;
    }
}
