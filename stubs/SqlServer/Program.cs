// Stand-in for SQL Server, which can't be had on these machines: a small TDS 7.4 listener on 127.0.0.1
// ports 24500 and 1433 that hands each statement to MariaDB (root over its unix socket), after the few
// rewrites that the project's T-SQL needs. It speaks only what Mono's SqlClient sends for the project's
// jobs: no TLS, no MARS, no login check. At start it creates each missing database NAME from NAME.sql
// in the folder given as its argument (statements split at GO lines).
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

foreach (var file in Directory.GetFiles(args[0], "*.sql"))
{
    var name = Path.GetFileNameWithoutExtension(file);
    using var c = new MySqlConnection(Session.Maria);
    c.Open();
    var exists = new MySqlCommand("SELECT 1 FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @name", c);
    exists.Parameters.AddWithValue("@name", name);
    if (exists.ExecuteScalar() != null) continue;
    new MySqlCommand($"CREATE DATABASE `{name}` CHARACTER SET utf8mb4", c).ExecuteNonQuery();
    c.ChangeDatabase(name);
    foreach (var sql in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        if (sql.Trim().Length > 0) new MySqlCommand(Session.Rewrite(sql), c).ExecuteNonQuery();
}
foreach (var port in new[] { 24500, 1433 })
{
    var listener = new TcpListener(IPAddress.Loopback, port);
    listener.Start();
    new Thread(() => { while (true) { var s = listener.AcceptTcpClient(); new Thread(() => new Session(s.GetStream()).Run()).Start(); } }).Start();
}
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:24500 and :1433");

class Session(NetworkStream io)
{
    public const string Maria = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root";
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    readonly MemoryStream o = new();
    MySqlConnection db;
    int size = 4096;
    bool fmt;
    (byte type, int len, int scale)[] cols;

    BinaryWriter W => new(o, Encoding.Unicode, true);
    static int U16(byte[] m, int p) => m[p] | m[p + 1] << 8;

    public void Run()
    {
        try
        {
            for (var h = new byte[8]; ;)
            {
                var m = new MemoryStream();
                io.ReadExactly(h);
                int type = h[0], status = h[1];
                for (; ; io.ReadExactly(h))
                {
                    var b = new byte[(h[2] << 8 | h[3]) - 8];
                    io.ReadExactly(b);
                    m.Write(b);
                    if ((h[1] & 1) != 0) break;
                }
                if ((status & 8) != 0) { fmt = false; new MySqlCommand("ROLLBACK", db).ExecuteNonQuery(); }
                var msg = m.ToArray();
                if (type == 0x12) W.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 12, 0, 0, 0, 0, 0, 2 });
                else if (type == 0x10) Login(msg);
                else if (type == 1) Exec(Encoding.Unicode.GetString(msg, BitConverter.ToInt32(msg), msg.Length - BitConverter.ToInt32(msg)), [], false);
                else if (type == 3) Rpc(msg);
                else if (type == 0x0E) Transaction(U16(msg, BitConverter.ToInt32(msg)));
                Flush();
            }
        }
        catch (Exception e) { if (e is not IOException) Console.Error.WriteLine(e); }
        finally { db?.Dispose(); io.Dispose(); }
    }

    void Flush()
    {
        var d = o.ToArray();
        o.SetLength(0);
        for (int i = 0, n; ; i += n)
        {
            n = Math.Min(size - 8, d.Length - i);
            var last = i + n == d.Length;
            io.Write([4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0]);
            io.Write(d, i, n);
            if (last) break;
        }
    }

    void Login(byte[] m)
    {
        size = BitConverter.ToInt32(m, 8);
        db = new MySqlConnection(new MySqlConnectionStringBuilder(Maria) { Database = Encoding.Unicode.GetString(m, U16(m, 68), U16(m, 70) * 2) }.ConnectionString);
        db.Open();
        Env(7, [9, 4, 0xD0, 0, 0x34], []);
        var w = W;
        w.Write((byte)0xAD); w.Write((ushort)24); w.Write((byte)1); w.Write([0x74, 0, 0, 4]);
        w.Write((byte)7); w.Write(Encoding.Unicode.GetBytes("MariaDB")); w.Write([12, 0, 0, 0]);
        Done(0xFD, 0, 0);
    }

    void Env(byte type, byte[] now, byte[] old)
    {
        var w = W;
        w.Write((byte)0xE3); w.Write((ushort)(3 + now.Length + old.Length)); w.Write(type);
        w.Write((byte)now.Length); w.Write(now); w.Write((byte)old.Length); w.Write(old);
    }

    void Done(byte token, ushort status, long count)
    {
        var w = W;
        w.Write(token); w.Write(status); w.Write((ushort)0); w.Write(count);
    }

    void Transaction(int request)
    {
        // Any transaction request other than begin (5) and commit (7) is run here as ROLLBACK. A
        // save-transaction request therefore rolls back the whole transaction, where SQL Server
        // would only set a save point.
        new MySqlCommand(request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : "ROLLBACK", db).ExecuteNonQuery();
        // The transaction descriptor sent to the client is always 1, unlike SQL Server, which
        // gives each transaction its own descriptor.
        var descriptor = BitConverter.GetBytes(1L);
        if (request == 5) Env(8, descriptor, []);
        else Env((byte)(request == 7 ? 9 : 10), [], descriptor);
        Done(0xFD, 0, 0);
    }

    void Rpc(byte[] m)
    {
        int p = BitConverter.ToInt32(m);
        p += (U16(m, p) == 0xFFFF ? 4 : 2 + U16(m, p) * 2) + 2;
        var ps = new List<MySqlParameter>();
        while (p < m.Length)
        {
            var name = Encoding.Unicode.GetString(m, p + 1, m[p] * 2);
            p += m[p] * 2 + 2;
            ps.Add(new MySqlParameter(name, Value(m, ref p)));
        }
        Exec((string)ps[0].Value, ps.Skip(2), true);
    }

    static object Value(byte[] m, ref int p)
    {
        byte t = m[p++];
        if (t == 0xE7)
        {
            int max = U16(m, p);
            p += 7;
            if (max != 0xFFFF)
            {
                int n = U16(m, p);
                p += 2;
                return n == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(m, (p += n) - n, n);
            }
            if (BitConverter.ToInt64(m, p) == -1) { p += 8; return DBNull.Value; }
            var s = new MemoryStream();
            for (p += 8; BitConverter.ToInt32(m, p) > 0; p += 4 + BitConverter.ToInt32(m, p)) s.Write(m, p + 4, BitConverter.ToInt32(m, p));
            p += 4;
            return Encoding.Unicode.GetString(s.ToArray());
        }
        int scale = t == 0x6A || t == 0x6C ? m[p + 2] : 0;
        p += t == 0x6A || t == 0x6C ? 3 : 1;
        int len = m[p++];
        var v = m[p..(p += len)];
        if (len == 0) return DBNull.Value;
        return t switch
        {
            0x26 => len == 8 ? BitConverter.ToInt64(v) : len == 4 ? BitConverter.ToInt32(v) : len == 2 ? BitConverter.ToInt16(v) : v[0],
            0x6A or 0x6C => (v[0] == 1 ? 1 : -1) * (decimal)new BigInteger(v.AsSpan(1), true) / (decimal)BigInteger.Pow(10, scale),
            0x6D => len == 8 ? BitConverter.ToDouble(v) : BitConverter.ToSingle(v),
            0x6F => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v)).AddMilliseconds(BitConverter.ToUInt32(v, 4) / 0.3),
            _ => v[0] != 0,
        };
    }

    void Exec(string sql, IEnumerable<MySqlParameter> ps, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        var lead = Regex.Match(sql, @"^(\s*SET\s+\w+\s+O(N|FF)\b\s*;?)*", I);
        var trail = Regex.Match(sql = sql[lead.Length..], @"(\s*SET\s+\w+\s+O(N|FF)\b\s*;?)*\s*$", I);
        sql = sql[..trail.Index];
        Fmt(lead.Value);
        try
        {
            using var cmd = new MySqlCommand(Rewrite(sql), db);
            cmd.Parameters.AddRange(ps.ToArray());
            // Under SET FMTONLY ON the statement is still run on MariaDB and only its rows are
            // held back. SQL Server would return just the column metadata without running it.
            using var r = sql.Trim().Length > 0 ? cmd.ExecuteReader() : null;
            do
                if (r?.FieldCount > 0)
                {
                    Columns(r);
                    long n = 0;
                    for (; !fmt && r.Read(); n++) Row(r);
                    Done(done, 0x11, n);
                }
            while (r?.NextResult() == true);
            r?.Close();
            Done(done, (ushort)(r?.RecordsAffected >= 0 ? 0x10 : 0), Math.Max(r?.RecordsAffected ?? 0, 0));
        }
        catch (MySqlException e)
        {
            var text = Encoding.Unicode.GetBytes(e.Message);
            var w = W;
            // The error number and message come from MariaDB, not SQL Server, so client code that
            // tests SQL Server error numbers sees different values.
            w.Write((byte)0xAA); w.Write((ushort)(14 + text.Length)); w.Write(e.Number); w.Write((byte)1); w.Write((byte)16);
            w.Write((ushort)(text.Length / 2)); w.Write(text); w.Write((byte)0); w.Write((byte)0); w.Write(0);
            Done(done, 2, 0);
        }
        Fmt(trail.Value);
        if (rpc) { W.Write((byte)0x79); W.Write(0); Done(0xFE, 0, 0); }
    }

    void Fmt(string sets)
    {
        foreach (Match s in Regex.Matches(sets, @"FMTONLY\s+(ON|OFF)", I)) fmt = s.Groups[1].Value.ToUpper() == "ON";
    }

    void Columns(MySqlDataReader r)
    {
        var w = W;
        w.Write((byte)0x81); w.Write((ushort)r.FieldCount);
        // Integer columns of four bytes or fewer are all described as 4-byte INTN, so smallint and
        // tinyint columns reach the client as int, and unsigned int as bigint. SQL Server keeps
        // each column's own width.
        cols = r.GetColumnSchema().Select(c => c.DataType switch
        {
            var t when t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(ushort) => ((byte)0x26, 4, 0),
            var t when t == typeof(long) || t == typeof(uint) || t == typeof(ulong) => ((byte)0x26, 8, 0),
            var t when t == typeof(decimal) => ((byte)0x6A, Math.Min(c.NumericPrecision ?? 38, 38), c.NumericScale ?? 0),
            var t when t == typeof(double) || t == typeof(float) => ((byte)0x6D, 8, 0),
            var t when t == typeof(DateTime) => c.DataTypeName == "DATE" ? ((byte)0x28, 0, 0) : ((byte)0x6F, 8, 0),
            _ => ((byte)0xE7, 8000, 0),
        }).ToArray();
        for (int i = 0; i < cols.Length; i++)
        {
            var (t, len, scale) = cols[i];
            w.Write(0); w.Write((ushort)9); w.Write(t);
            if (t == 0x6A) w.Write([17, (byte)len, (byte)scale]);
            else if (t == 0xE7) { w.Write((ushort)len); w.Write([9, 4, 0xD0, 0, 0x34]); }
            else if (t != 0x28) w.Write((byte)len);
            w.Write((byte)r.GetName(i).Length); w.Write(Encoding.Unicode.GetBytes(r.GetName(i)));
        }
    }

    void Row(MySqlDataReader r)
    {
        var w = W;
        w.Write((byte)0xD1);
        for (int i = 0; i < cols.Length; i++)
        {
            var (t, len, scale) = cols[i];
            var v = r.GetValue(i);
            if (v is DBNull) { if (t == 0xE7) w.Write((ushort)0xFFFF); else w.Write((byte)0); continue; }
            if (t == 0x26) { w.Write((byte)len); if (len == 4) w.Write(Convert.ToInt32(v)); else w.Write(Convert.ToInt64(v)); }
            else if (t == 0x6A)
            {
                var n = new BigInteger(Math.Abs((decimal)v) * (decimal)BigInteger.Pow(10, scale)).ToByteArray(true);
                w.Write((byte)17); w.Write((byte)((decimal)v < 0 ? 0 : 1)); w.Write(n); w.Write(new byte[16 - n.Length]);
            }
            else if (t == 0x6D) { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
            else if (t == 0x28) { w.Write((byte)3); w.Write(BitConverter.GetBytes(((DateTime)v - DateTime.MinValue).Days), 0, 3); }
            else if (t == 0x6F)
            {
                var d = (DateTime)v;
                w.Write((byte)8); w.Write((d.Date - new DateTime(1900, 1, 1)).Days); w.Write((uint)(d.TimeOfDay.TotalMilliseconds * 0.3));
            }
            else { var s = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)); w.Write((ushort)s.Length); w.Write(s); }
        }
    }

    public static string Rewrite(string s)
    {
        s = Regex.Replace(s, @"\[(\w+)\]", "`$1`").Replace("`dbo`.", "");
        s = Regex.Replace(s, @"CONVERT\s*\(\s*DATE\s*,\s*(\w+)\s*,\s*\d+\s*\)", "CAST($1 AS DATE)", I);
        s = Regex.Replace(s, @"DATEADD\s*\(\s*Day\s*,([^,]+),\s*GETDATE\s*\(\s*\)\s*\)", "DATE_ADD(NOW(), INTERVAL $1 DAY)", I);
        s = Regex.Replace(s, @"^\s*Exec\s+(\w+)\s+(.*?)\s*$", "CALL $1($2)", I);
        var top = Regex.Match(s, @"TOP\s*\(\s*(\d+)\s*\)", I);
        if (top.Success) s = s.Remove(top.Index, top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
        return Regex.Replace(s, @"CREATE\s+PROCEDURE\s+(\S+)\s+@(\w+)\s+(\w+)\s+AS\s+(.*)",
            m => $"CREATE PROCEDURE {m.Groups[1]} (p_{m.Groups[2]} {m.Groups[3]}) " + m.Groups[4].Value.Replace("@" + m.Groups[2], "p_" + m.Groups[2]), I);
    }
}
