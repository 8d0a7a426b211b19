// Stand-in for SQL Server (not the real server): turns the T-SQL the project sends into
// PostgreSQL SQL. Identifiers: PostgreSQL keeps every plain name in lower case (unquoted words
// fold, [plain] names become "lower"); a [name] with other characters keeps its exact text.
// Result column names get their case back from the statement's text or the CREATE TABLE names.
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
}

/// <summary>An error the client gets as a SqlException.</summary>
sealed class TsqlError : Exception
{
    public int Number;
    public TsqlError(string m, int number = 50000) : base(m) { Number = number; }
}

enum SK { Sql, Noop, Exec, CreateProc }

/// <summary>One statement ready to run.</summary>
sealed class Stmt
{
    public SK Kind;
    public string Sql;                       // PostgreSQL text (Kind Sql)
    public List<string> Params = new();      // @names bound to $1, $2, ... (Kind Sql)
    public bool Counted;                     // INSERT/UPDATE/DELETE: reply with a row count
    public Dictionary<string, string> Names = new(); // lower -> as written, for result names
    public List<(string table, List<string> cols)> Created = new();
    public string ProcName;                  // Exec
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
            if ((c == 'N' || c == 'n') && d == '\'') { i++; c = '\''; }
            // A double-quoted name becomes single-character operator tokens here, not a quoted
            // identifier as under SQL Server's QUOTED_IDENTIFIER ON.
            if (c == '\'' || c == '[')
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
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                r.Add(new Tok(c == '@' ? K.Param : K.Word, s.Substring(st, i - st)));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
            {
                int st = i;
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                r.Add(new Tok(K.Num, s.Substring(st, i - st)));
                continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<>" or "!=" or ">=" or "<=") { r.Add(new Tok(K.Op, two)); i += 2; continue; }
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
    { "select", "insert", "update", "delete", "create", "exec", "declare", "set", "if", "use" };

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
            if (depth == 0 && cur.Count > 0 && k.K == K.Word && Starters.Contains(k.T))
            {
                var prev = cur[^1];
                string w = k.T.ToLowerInvariant();
                bool split = !(cur[0].Is("create") && cur.Count > 1 && cur[1].Is("procedure")); // a procedure's body
                if (w == "select" && (prev.Is("union") || prev.Is("all") || insertOpen)) split = false;
                if (w == "set" && cur[0].Is("update")) split = false;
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
    static readonly HashSet<string> Procedural = new(StringComparer.OrdinalIgnoreCase) { "declare", "if" };

    /// <summary>Rewrites one statement. paramTypes: @name -> PostgreSQL type to cast to (procedure parameters).</summary>
    public static Stmt Rewrite(List<Tok> t, Dictionary<string, string> paramTypes = null)
    {
        t = StripSchemas(t);
        var s = new Stmt { Kind = SK.Sql };
        CollectNames(t, s.Names);
        var first = t[0];
        string w = first.K == K.Word ? first.T.ToLowerInvariant() : "";

        // Every SET is dropped, unlike on SQL Server. So SET NOCOUNT ON does not stop the row
        // counts of later statements, and SET @variable = ... assigns nothing.
        if (w == "set") return new Stmt { Kind = SK.Noop }; // NOCOUNT, ANSI_NULLS, QUOTED_IDENTIFIER, XACT_ABORT: session options
        if (Procedural.Contains(w)) throw Unsupported(first.T.ToUpperInvariant() + " (procedural T-SQL)");
        if (w == "use") throw Unsupported("USE (the stand-in has one database)");
        if (t.Any(k => k.IsName && k.T.Equals("sys", StringComparison.OrdinalIgnoreCase)))
            throw Unsupported("the system catalogues (sys)");

        if (w == "exec") return new Stmt { Kind = SK.Exec, ProcName = t[1].T, Args = SplitCommas(t, 2, t.Count) };
        if (w == "create" && t[1].Is("procedure")) return new Stmt { Kind = SK.CreateProc };

        var ctx = new Ctx { Types = paramTypes, S = s };
        if (w == "create" && t[1].Is("table")) { s.Sql = CreateTable(t, ctx); return s; }
        s.Counted = w is "insert" or "update" or "delete";
        s.Sql = Emit(Pivot(t), ctx);
        return s;
    }

    public static TsqlError Unsupported(string what) =>
        new("The SQL Server stand-in does not run " + what + ".", 50001);

    /// <summary>[AWS_V5].[dbo].[t], LineInventory.dbo.t, dbo.t -> t (one database, one schema).</summary>
    static List<Tok> StripSchemas(List<Tok> t)
    {
        static bool Dbo(Tok k) => k.IsName && k.T.Equals("dbo", StringComparison.OrdinalIgnoreCase);
        var r = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].IsName && i + 1 < t.Count && t[i + 1].IsOp(".") && (Dbo(t[i]) || i + 3 < t.Count && Dbo(t[i + 2]) && t[i + 3].IsOp(".")))
            {
                i++; // the name and its dot
                continue;
            }
            r.Add(t[i]);
        }
        return r;
    }

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
    { "select","from","where","and","or","not","null","is","in","like","between","case","when","then","else","end","join","left","right",
      "inner","on","group","by","order","distinct","union","all","as","asc","desc","insert","into","values","update","set","delete","over",
      "pivot","for","with","create","table","alter","drop","add","constraint","primary","key","default","identity","exec","procedure",
      "percent","int","bigint","bit","decimal","float","real","datetime","varchar","nvarchar","text","max","clustered","truncate" };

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
                // SQL Server's ISNULL takes the type of its first argument. The COALESCE it
                // becomes here takes the highest-precedence type of all its arguments.
                if (f == "isnull") { sb.Append("COALESCE"); continue; }
                if (f == "cast" || f == "convert")
                {
                    int close = Close(t, i + 1);
                    sb.Append(Cast(t, i, close, ctx)).Append(' ');
                    i = close; continue;
                }
                if (f == "count")
                {   // COUNT is int on SQL Server (bigint on PostgreSQL)
                    int close = Close(t, i + 1);
                    sb.Append("CAST(count(").Append(Emit(t.GetRange(i + 2, close - i - 2), ctx)).Append(") AS integer) ");
                    i = close; continue;
                }
            }
            if (k.Is("like")) { sb.Append("ILIKE "); continue; }  // SQL Server compares case-insensitively
            sb.Append(k.K switch
            {
                K.QId => Ident(k.T),
                K.Str => Literal(k.T),
                K.Param => ctx.Param(k.T),
                _ => k.T
            }).Append(' ');
        }
        return sb.ToString().TrimEnd();
    }

    /// <summary>CAST(x AS type) and CONVERT(type, x[, 120]) with the type mapped; t[i] is the function name, t[close] its ")".</summary>
    static string Cast(List<Tok> t, int i, int close, Ctx ctx)
    {
        List<Tok> expr, type; bool style = false;
        if (t[i].Is("cast"))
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
            // Any third argument gets the style-120 text here, whereas SQL Server formats each
            // style number its own way.
            style = a.Count > 2; // 120: yyyy-mm-dd hh:mi:ss
        }
        string pg = MapType(type), e = Emit(expr, ctx);
        return style ? "CAST(to_char(" + e + ", 'YYYY-MM-DD HH24:MI:SS') AS " + pg + ")" : "CAST(" + e + " AS " + pg + ")";
    }

    /// <summary>A T-SQL type (name and optional arguments) as a PostgreSQL type: int, decimal(p,s), float
    /// and real are PostgreSQL's too.</summary>
    public static string MapType(List<Tok> type)
    {
        string name = type[0].T.ToLowerInvariant();
        string a0 = type.Skip(1).FirstOrDefault(k => k.K == K.Num || k.Is("max"))?.T.ToLowerInvariant();
        switch (name)
        {
            case "nvarchar": case "varchar":
                // A bare nvarchar or varchar becomes unbounded varchar here. SQL Server gives it
                // length 30 in CAST and CONVERT and length 1 elsewhere.
                return a0 == null ? "varchar" : a0 == "max" ? "text" : "varchar(" + a0 + ")";
            // timestamp(3) keeps whole milliseconds, while SQL Server's datetime rounds to steps
            // of .000, .003 and .007 seconds.
            case "datetime": return "timestamp(3)";
            default: return string.Join(" ", type.Select(k => k.T));
        }
    }

    // ---------------------------------------------------------------- PIVOT
    /// <summary>
    /// ( sub ) p PIVOT ( agg ( v ) FOR k IN ( [a], [b] ) ) AS pvt  ->
    /// ( SELECT g.., agg(CASE WHEN k = 'a' THEN v END) AS [a], .. FROM ( sub ) p GROUP BY g.. ) AS pvt
    /// where g.. are the columns of sub's select list other than k and v.
    /// </summary>
    static List<Tok> Pivot(List<Tok> t)
    {
        int pv;
        while ((pv = t.FindIndex(k => k.Is("pivot"))) >= 0)
        {
            int alias = pv - 1, subClose = alias - 1, subOpen = subClose;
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
            int inAt = t.FindIndex(aggClose, k => k.Is("in"));
            var key = t.GetRange(aggClose + 2, inAt - aggClose - 2);
            int inClose = Close(t, inAt + 1);
            var items = SplitCommas(t, inAt + 2, inClose).Select(x => x[0].T).ToList();
            var pvtAlias = t[pClose + 2];
            int after = pClose + 3;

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
        int depth = 0, from = sel.Count;
        for (int i = st; i < sel.Count; i++)
        {
            if (sel[i].IsOp("(")) depth++;
            if (sel[i].IsOp(")")) depth--;
            if (depth == 0 && sel[i].Is("from")) { from = i; break; }
        }
        return SplitCommas(sel, st, from).Select(item => item[^1]).ToList();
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

    /// <summary>A column definition or a CONSTRAINT of CREATE TABLE.</summary>
    static string ColumnOrConstraint(List<Tok> it, Ctx ctx, List<string> cols)
    {
        var o = new List<Tok>();
        int i = 0;
        if (!it[0].Is("constraint"))
        {
            cols.Add(it[0].T);
            o.Add(it[0]);
            int te = 2;
            if (it.Count > 2 && it[2].IsOp("(")) te = Close(it, 2) + 1;
            o.Add(new Tok(K.Raw, MapType(it.GetRange(1, te - 1))));
            i = te;
        }
        for (; i < it.Count; i++)
        {
            var k = it[i];
            if (k.Is("clustered") || k.Is("asc")) continue;
            if (k.Is("identity"))
            {   // IDENTITY(seed, increment)
                // IDENTITY must come with (seed, increment) here, while SQL Server also takes a
                // bare IDENTITY as (1, 1).
                int c = Close(it, i + 1);
                var a = SplitCommas(it, i + 2, c);
                o.Add(new Tok(K.Raw, $"GENERATED BY DEFAULT AS IDENTITY (START WITH {a[0][0].T} INCREMENT BY {a[1][0].T})"));
                i = c;
                continue;
            }
            o.Add(k);
        }
        return Emit(o, ctx);
    }

    // ---------------------------------------------------------------- procedures
    public sealed class Proc
    {
        public string Name;
        public List<(string name, string type)> Params = new();
        public List<Tok> Body;
    }

    /// <summary>CREATE PROCEDURE name @a type, ... AS body.</summary>
    public static Proc ParseProc(string text)
    {
        var t = StripSchemas(Tokenize(text));
        int p = t.FindIndex(k => k.Is("procedure"));
        var proc = new Proc { Name = t[p + 1].T };
        int asAt = -1, depth = 0;
        for (int i = p + 2; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) depth++;
            if (t[i].IsOp(")")) depth--;
            if (depth == 0 && t[i].Is("as")) { asAt = i; break; }
        }
        if (asAt < 0) throw new TsqlError("Incorrect syntax: CREATE PROCEDURE without AS.", 102);
        foreach (var it in SplitCommas(t, p + 2, asAt))
        {
            if (it.Count < 2 || it[0].K != K.Param) throw new TsqlError("Incorrect syntax in the parameters of " + proc.Name + ".", 102);
            // A parameter default such as @a int = 0 is not recognised. MapType's fallback turns
            // it into the type text "int = 0", while SQL Server accepts it as a default value.
            proc.Params.Add((it[0].T, MapType(it.GetRange(1, it.Count - 1))));
        }
        proc.Body = t.GetRange(asAt + 1, t.Count - asAt - 1);
        return proc;
    }
}
