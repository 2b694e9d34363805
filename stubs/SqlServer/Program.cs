// Stand-in for SQL Server: a small TDS server handing each statement to SQLite.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

string port = "14330", file = "shop.sqlite";
var inits = new List<string>();
for (int i = 0; i + 1 < args.Length; i += 2)
    if (args[i] == "--port") port = args[i + 1];
    else if (args[i] == "--db") file = args[i + 1];
    else if (args[i] == "--init") inits.Add(args[i + 1]);
var cs = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString();
using (var c = new SqliteConnection(cs))
{
    c.Open();
    foreach (var f in inits)
    {
        using var cmd = c.CreateCommand();
        cmd.CommandText = File.ReadAllText(f);
        cmd.ExecuteNonQuery();
    }
}
var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, cs).Run()) { IsBackground = true }.Start();
}

class Session(TcpClient client, string cs)
{
    const int I4 = 0, I8 = 1, Bit = 2, Flt = 3, Dt = 4, Str = 5, Max = 6;
    static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Regex Top = new(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*([^()\s]+)\s*\)|(\d+))", RegexOptions.IgnoreCase);
    static readonly Regex Start = new(@"\G(SELECT|INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase);
    // EF's "CASE ... THEN cast(1 as bit) ... END AS [C1]": the alias of an expression holding a cast to bit
    static readonly Regex BitCast = new(@"as\s+bit\s*\)(?:(?!\bAS\s+\[).)*?\bAS\s+\[(\w+)\]", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    readonly NetworkStream ns = client.GetStream();
    readonly SqliteConnection db = new(cs);
    long tran, lastTran; // transaction descriptor, 0 outside a transaction

    public void Run()
    {
        try
        {
            db.Open();
            Exec("PRAGMA busy_timeout = 30000");
            while (Read(out var type, out var status) is { } d)
            {
                var o = new MemoryStream();
                var w = new BinaryWriter(o);
                try
                {
                    if ((status & 0x08) != 0 && tran != 0) { tran = 0; Exec("ROLLBACK"); } // pooled connection reused
                    switch (type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: Login(w, d); break;
                        case 0x01: Run(w, Encoding.Unicode.GetString(d, Skip(d), d.Length - Skip(d)), new(), false); break;
                        case 0x03: Rpc(w, d); break;
                        case 0x0E: Tm(w, d); break;
                        case 0x06: Done(w, 0xFD, 0x20, 0, 0); break;
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"error: {e.Message}");
                    o.SetLength(0);
                    Error(w, e.Message);
                    Done(w, 0xFD, 2, 0, 0);
                }
                Send(o.ToArray());
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException) { }
        finally { db.Dispose(); client.Dispose(); }
    }

    byte[] Read(out byte type, out byte status)
    {
        var m = new MemoryStream();
        type = status = 0;
        for (bool first = true; ; first = false)
        {
            var h = new byte[8];
            if (!Fill(h)) return null;
            if (first) { type = h[0]; status = h[1]; }
            var b = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Fill(b)) return null;
            m.Write(b);
            if ((h[1] & 1) != 0) return m.ToArray();
        }
    }

    bool Fill(byte[] b)
    {
        try { ns.ReadExactly(b); return true; } catch (EndOfStreamException) { return false; }
    }

    void Send(byte[] data) // reply packets of at most 4096 bytes
    {
        int off = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(4096 - 8, data.Length - off);
            var pk = new byte[n + 8];
            pk[0] = 4; pk[1] = (byte)(off + n == data.Length ? 1 : 0); pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8); pk[6] = id++;
            Array.Copy(data, off, pk, 8, n);
            ns.Write(pk);
            off += n;
        } while (off < data.Length);
    }

    static int Skip(byte[] d) => BitConverter.ToInt32(d, 0); // ALL_HEADERS

    void Exec(string sql)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        c.ExecuteNonQuery();
    }

    static void PreLogin(BinaryWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off)
        w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 4, 4, 0, 38, 0, 1, 0xFF });
        w.Write(new byte[] { 9, 0, 0x13, 0x88, 0, 0, 2, 0, 0, 0, 0, 0, 0 });
    }

    static void Login(BinaryWriter w, byte[] d)
    {
        int ib = BitConverter.ToUInt16(d, 68), cch = BitConverter.ToUInt16(d, 70);
        string name = cch > 0 ? Encoding.Unicode.GetString(d, ib, cch * 2) : "master";
        Tok(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x72, 0x09, 0x00, 0x02 }); BVar(t, "Microsoft SQL Server"); t.Write(new byte[] { 9, 0, 0x13, 0x88 }); });
        Tok(w, 0xE3, t => { t.Write((byte)1); BVar(t, name); BVar(t, "master"); });
        Tok(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Coll); t.Write((byte)0); });
        Tok(w, 0xE3, t => { t.Write((byte)4); BVar(t, "4096"); BVar(t, "4096"); });
        Done(w, 0xFD, 0, 0, 0);
    }

    void Tm(BinaryWriter w, byte[] d) // transaction manager: 5 begin, 7 commit, 8 rollback
    {
        int type = BitConverter.ToUInt16(d, Skip(d));
        if (type == 5)
        {
            Exec("BEGIN IMMEDIATE");
            tran = ++lastTran;
            Tok(w, 0xE3, t => { t.Write((byte)8); t.Write((byte)8); t.Write(tran); t.Write((byte)0); });
        }
        else if (type == 7 || type == 8)
        {
            long old = tran;
            tran = 0;
            if (type == 7) Exec("COMMIT");
            else try { Exec("ROLLBACK"); } catch (SqliteException) { }
            Tok(w, 0xE3, t => { t.Write((byte)(type == 7 ? 9 : 10)); t.Write((byte)0); t.Write((byte)8); t.Write(old); });
        }
        Done(w, 0xFD, 0, 0, 0);
    }

    void Rpc(BinaryWriter w, byte[] d) // sp_executesql: statement, declarations, then the named values
    {
        int p = Skip(d), nameLen = BitConverter.ToUInt16(d, p);
        p += 2 + (nameLen == 0xFFFF ? 2 : nameLen * 2) + 2;
        string sql = null;
        var ps = new Dictionary<string, object>();
        for (int n = 0; p < d.Length; n++)
        {
            string name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
            p += 1 + d[p] * 2 + 1;
            var v = Value(d, ref p);
            if (n == 0) sql = (string)v;
            else if (n > 1) ps[name] = v;
        }
        Run(w, sql, ps, true);
    }

    static object Value(byte[] d, ref int p)
    {
        byte t = d[p++];
        int len, s;
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24: // INTN BITN FLTN DATETIMN MONEYN GUID
                p++; len = d[p++]; s = p; p += len;
                if (len == 0) return null;
                return t switch
                {
                    0x26 => len switch { 1 => (object)(long)d[s], 2 => (long)BitConverter.ToInt16(d, s), 4 => (long)BitConverter.ToInt32(d, s), _ => BitConverter.ToInt64(d, s) },
                    0x68 => d[s] != 0 ? 1L : 0L,
                    0x6D => len == 4 ? BitConverter.ToSingle(d, s) : BitConverter.ToDouble(d, s),
                    0x6F => Iso(len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, s)).AddMinutes(BitConverter.ToUInt16(d, s + 2))
                                         : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, s)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, s + 4) * 10 / 3.0))),
                    0x6E => (len == 4 ? BitConverter.ToInt32(d, s) : (long)BitConverter.ToInt32(d, s) << 32 | BitConverter.ToUInt32(d, s + 4)) / 10000.0,
                    _ => (object)new Guid(d.AsSpan(s, 16)).ToString(),
                };
            case 0x6A: case 0x6C: // DECIMALN NUMERICN
                int scale = d[p + 2];
                p += 3; len = d[p++]; s = p; p += len;
                if (len == 0) return null;
                return (d[s] == 1 ? 1 : -1) * (double)new BigInteger(d.AsSpan(s + 1, len - 1), true) / Math.Pow(10, scale);
            case 0x28: case 0x2A: // DATEN DATETIME2N
                int sc = t == 0x2A ? d[p++] : 0;
                len = d[p++]; s = p; p += len;
                if (len == 0) return null;
                long Le(int at, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = v << 8 | d[at + i]; return v; }
                var day = new DateTime(1, 1, 1).AddDays(Le(s + len - 3, 3));
                return Iso(t == 0x28 ? day : day.AddTicks(Le(s, len - 3) * (long)Math.Pow(10, 7 - sc)));
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // NVARCHAR NCHAR VARCHAR CHAR VARBINARY BINARY
                int max = BitConverter.ToUInt16(d, p);
                p += t == 0xA5 || t == 0xAD ? 2 : 7;
                byte[] b;
                if (max == 0xFFFF) b = Plp(d, ref p);
                else
                {
                    len = BitConverter.ToUInt16(d, p); p += 2;
                    b = len == 0xFFFF ? null : d[p..(p + len)];
                    if (b != null) p += len;
                }
                return b == null ? null : t == 0xA5 || t == 0xAD ? b : t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            case 0x63: case 0x23: case 0x22: // NTEXT TEXT IMAGE
                p += t == 0x22 ? 4 : 9;
                len = BitConverter.ToInt32(d, p); p += 4;
                if (len < 0) return null;
                var bytes = d[p..(p + len)]; p += len;
                return t == 0x63 ? Encoding.Unicode.GetString(bytes) : t == 0x23 ? Encoding.Latin1.GetString(bytes) : bytes;
            default: throw new NotSupportedException($"parameter type 0x{t:X2}");
        }
    }

    static byte[] Plp(byte[] d, ref int p)
    {
        ulong total = BitConverter.ToUInt64(d, p);
        p += 8;
        if (total == ulong.MaxValue) return null;
        var m = new MemoryStream();
        for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += n) { p += 4; m.Write(d, p, n); }
        p += 4;
        return m.ToArray();
    }

    static string Iso(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    void Run(BinaryWriter w, string sql, Dictionary<string, object> ps, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        long last = -1;
        try
        {
            foreach (var st in Split(Rewrite(sql)))
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = Limit(st);
                foreach (var (k, v) in ps) cmd.Parameters.AddWithValue(k, v ?? DBNull.Value);
                using var r = cmd.ExecuteReader();
                var word = st.TrimStart().Split(' ', '\t', '\r', '\n')[0].ToUpperInvariant();
                ushort cur = word switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
                long count = 0;
                if (r.FieldCount > 0) { count = Result(w, r, BitCast.Matches(st).Select(m => m.Groups[1].Value).ToHashSet()); cur = 0xC1; }
                else if (cur != 0) count = r.RecordsAffected;
                last = w.BaseStream.Position;
                Done(w, done, (ushort)(cur != 0 ? 0x11 : 0x01), cur, count);
            }
            if (rpc) { w.Write((byte)0x79); w.Write(0); Done(w, 0xFE, 0, 0, 0); }
            else if (last < 0) Done(w, 0xFD, 0, 0, 0);
            else ((MemoryStream)w.BaseStream).GetBuffer()[last + 1] &= 0xFE; // the batch's last DONE ends the reply
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"error: {e.Message}\n{sql}");
            Error(w, e.Message);
            Done(w, rpc ? (byte)0xFE : (byte)0xFD, 2, 0, 0);
        }
    }

    static string Rewrite(string s)
    {
        const RegexOptions I = RegexOptions.IgnoreCase;
        s = Regex.Replace(s, @"\[dbo\]\.|\bdbo\.", "", I);
        s = Regex.Replace(s, @"(?<![\w'])[Nn]'", "'");
        s = Regex.Replace(s, @"\bINSERT(?>\s+)(?!INTO\b)", "INSERT INTO ", I);
        s = Regex.Replace(s, @"\bDELETE(?>\s+)(?!FROM\b)", "DELETE FROM ", I);
        s = Regex.Replace(s, @"\bscope_identity\(\s*\)|@@IDENTITY\b", "last_insert_rowid()", I);
        return Regex.Replace(s, @"@@ROWCOUNT\b", "changes()", I);
    }

    // Statements end at ';' or at a newline followed by SELECT/INSERT/UPDATE/DELETE, outside quotes and parentheses.
    static List<string> Split(string s)
    {
        var list = new List<string>();
        int start = 0, depth = 0;
        char q = '\0';
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (q != '\0') { if (c == q) q = '\0'; }
            else if (c == '\'' || c == '"') q = c;
            else if (c == '[') q = ']';
            else if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (depth == 0 && (c == ';' || c == '\n' && Start.IsMatch(s, i + 1))) { list.Add(s[start..i]); start = i + 1; }
        }
        list.Add(s[start..]);
        return list.Where(x => x.Trim().Length > 0).ToList();
    }

    // SELECT TOP (n) ... -> SELECT ... LIMIT n, placed at the end of that select (before the ')' closing a subquery).
    static string Limit(string s)
    {
        for (Match m; (m = Top.Matches(s).LastOrDefault()) != null;)
        {
            s = s.Remove(m.Index, m.Length).Insert(m.Index, "SELECT" + m.Groups[1].Value);
            int i = m.Index, depth = 0;
            char q = '\0';
            for (; i < s.Length; i++)
            {
                char c = s[i];
                if (q != '\0') { if (c == q) q = '\0'; }
                else if (c == '\'') q = c;
                else if (c == '(') depth++;
                else if (c == ')' && --depth < 0) break;
            }
            s = s.Insert(i, " LIMIT " + (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) + " ");
        }
        return s;
    }

    static long Result(BinaryWriter w, SqliteDataReader r, HashSet<string> bits)
    {
        int n = r.FieldCount;
        var types = new string[n];
        for (int i = 0; i < n; i++) try { types[i] = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                if (types[i] == null || types[i] == "BLOB") types[i] = r.GetDataTypeName(i);
            }
            rows.Add(row);
        }
        var kinds = new int[n];
        w.Write((byte)0x81);
        w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            kinds[i] = Kind((types[i] ?? "").ToLowerInvariant(), rows.Select(x => x[i]), bits.Contains(r.GetName(i)));
            w.Write(0);
            w.Write((ushort)1); // nullable
            switch (kinds[i])
            {
                case I4: w.Write(new byte[] { 0x26, 4 }); break;
                case I8: w.Write(new byte[] { 0x26, 8 }); break;
                case Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case Flt: w.Write(new byte[] { 0x6D, 8 }); break;
                case Dt: w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write((byte)0xE7); w.Write((ushort)(kinds[i] == Max ? 0xFFFF : 8000)); w.Write(Coll); break;
            }
            BVar(w, r.GetName(i));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++) Val(w, kinds[i], row[i]);
        }
        return rows.Count;
    }

    static int Kind(string t, IEnumerable<object> vals, bool bitCast)
    {
        if (bitCast && (t == "integer" || t == "blob" || t == "")) return Bit; // computed, cast to bit
        if (t.Contains("bigint")) return I8;
        if (t.Contains("int")) return vals.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue)) ? I8 : I4;
        if (t.Contains("bit") || t.Contains("bool")) return Bit;
        if (t.Contains("float") || t.Contains("real") || t.Contains("double")) return Flt;
        if (t.Contains("date")) return Dt;
        return vals.Any(v => v is string s && s.Length > 4000) ? Max : Str;
    }

    static void Val(BinaryWriter w, int k, object v)
    {
        if (k == Str || k == Max)
        {
            var b = v == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, Inv));
            if (k == Str) { w.Write((ushort)(b == null ? 0xFFFF : b.Length)); if (b != null) w.Write(b); }
            else if (b == null) w.Write(ulong.MaxValue);
            else { w.Write((ulong)b.Length); if (b.Length > 0) { w.Write(b.Length); w.Write(b); } w.Write(0); }
            return;
        }
        if (v == null) { w.Write((byte)0); return; }
        switch (k)
        {
            case I4: w.Write((byte)4); w.Write(Convert.ToInt32(v, Inv)); break;
            case I8: w.Write((byte)8); w.Write(Convert.ToInt64(v, Inv)); break;
            case Bit: w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, Inv) != 0 ? 1 : 0)); break;
            case Flt: w.Write((byte)8); w.Write(Convert.ToDouble(v, Inv)); break;
            default: // datetime: days since 1900-01-01 and 1/300 seconds since midnight
                var t = DateTime.Parse(Convert.ToString(v, Inv), Inv);
                int days = (t.Date - new DateTime(1900, 1, 1)).Days;
                long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks >= 25920000) { days++; ticks = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                break;
        }
    }

    static void Tok(BinaryWriter w, byte type, Action<BinaryWriter> body)
    {
        var m = new MemoryStream();
        body(new BinaryWriter(m));
        w.Write(type);
        w.Write((ushort)m.Length);
        w.Write(m.ToArray());
    }

    static void BVar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    static void Done(BinaryWriter w, byte token, ushort status, ushort cmd, long rows) { w.Write(token); w.Write(status); w.Write(cmd); w.Write(rows); }

    static void Error(BinaryWriter w, string msg) => Tok(w, 0xAA, t =>
    {
        t.Write(50000); t.Write((byte)1); t.Write((byte)16);
        t.Write((ushort)msg.Length); t.Write(Encoding.Unicode.GetBytes(msg));
        BVar(t, "sqlite"); BVar(t, ""); t.Write(1);
    });
}
