// Stand-in for SQL Server: a small TDS server on 127.0.0.1 that hands every statement
// the site's System.Data.SqlClient sends (SQL batch, RPC sp_executesql) to SQLite through
// Microsoft.Data.Sqlite, and sends back SQLite's rows, row counts and errors.
// Usage: SqlServer <port> <database file>; a missing database file is made from the
// schema.sql beside it.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

var port = int.Parse(args[0]);
var file = Path.GetFullPath(args[1]);
var fresh = !File.Exists(file);
var db = new SqliteConnection("Data Source=" + file);
db.Open();
if (fresh)
{
    using var schema = db.CreateCommand();
    schema.CommandText = File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "schema.sql"));
    schema.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", database " + file);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Tds(client, db).Serve()) { IsBackground = true }.Start();
}

class Tds
{
    const int PacketSize = 4096;
    readonly TcpClient client;
    readonly SqliteConnection db;
    MemoryStream reply = new MemoryStream();
    BinaryWriter w;

    public Tds(TcpClient client, SqliteConnection db)
    {
        this.client = client;
        this.db = db;
        w = new BinaryWriter(reply);
    }

    public void Serve()
    {
        using var stream = client.GetStream();
        try
        {
            while (true)
            {
                var (type, message) = Read(stream);
                if (message == null) return;
                reply.SetLength(0);
                try
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(); break;
                        // Batch text and sp_executesql text go to SQLite unchanged, so statements
                        // run with SQLite's syntax and rules, not T-SQL's as on SQL Server.
                        case 0x01: Run(Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message)), new List<(string, object)>()); break;
                        case 0x03: Rpc(message); break;
                        case 0x06: Done(0x20, 0); break;
                        // Other requests, such as the transaction manager request that
                        // SqlConnection.BeginTransaction sends, get an error here, where SQL
                        // Server would carry them out.
                        default: throw new NotSupportedException("TDS message type " + type);
                    }
                }
                catch (NotSupportedException e)
                {
                    reply.SetLength(0);
                    Error(e.Message);
                }
                Send(stream);
            }
        }
        catch (IOException) { }
        finally { client.Close(); }
    }

    // A message is one or more packets; the last has the end-of-message bit in its status.
    static (byte, byte[]) Read(NetworkStream stream)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        byte type = 0;
        while (true)
        {
            if (!Fill(stream, header)) return (0, null);
            type = header[0];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(stream, body)) return (0, null);
            message.Write(body);
            if ((header[1] & 1) != 0) return (type, message.ToArray());
        }
    }

    static bool Fill(NetworkStream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    void Send(NetworkStream stream)
    {
        var data = reply.ToArray();
        byte id = 1;
        for (int offset = 0; offset < data.Length || offset == 0; offset += PacketSize - 8)
        {
            int length = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + length >= data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 });
            stream.Write(data, offset, length);
            if (last) break;
        }
    }

    static int Headers(byte[] message) => BitConverter.ToInt32(message, 0);

    void PreLogin()
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT, MARS (off)
        var options = new (byte, byte[])[] { (0, new byte[] { 15, 0, 7, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.Write(token);
            w.Write(new byte[] { (byte)(offset >> 8), (byte)offset, 0, (byte)data.Length });
            offset += data.Length;
        }
        w.Write((byte)0xFF);
        foreach (var (_, data) in options) w.Write(data);
    }

    void Login()
    {
        // Any login is accepted: the login message is never read, so user name and password go
        // unchecked, unlike SQL Server.
        EnvChange(1, BVarChar(Path.GetFileNameWithoutExtension(db.DataSource)), BVarChar("master"));
        EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
        EnvChange(4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
        var name = BVarChar("SQL Server stand-in");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + name.Length + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0, 0, 4 }); // TDS 7.4
        w.Write(name);
        w.Write(new byte[] { 15, 0, 7, 0xD0 });
        Done(0, 0);
    }

    void EnvChange(byte type, byte[] value, byte[] old)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + value.Length + old.Length));
        w.Write(type);
        w.Write(value);
        w.Write(old);
    }

    static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

    void Done(ushort status, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(count);
    }

    void Error(string message)
    {
        var text = Encoding.Unicode.GetBytes(message);
        var server = BVarChar("stand-in");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
        // Every failure, whatever its cause, is reported as error number 50000, state 1, severity
        // 16, where SQL Server gives each error its own number.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(text);
        w.Write(server);
        w.Write((byte)0);
        w.Write(1);
        Done(0x02, 0);
    }

    // RPC: sp_executesql (by id 10 or by name) with @stmt, @params, then the values.
    void Rpc(byte[] m)
    {
        int pos = Headers(m);
        int nameLength = BitConverter.ToUInt16(m, pos);
        pos += 2;
        string proc = "sp_executesql";
        if (nameLength == 0xFFFF)
        {
            if (BitConverter.ToUInt16(m, pos) != 10) proc = "procedure " + BitConverter.ToUInt16(m, pos);
            pos += 2;
        }
        else
        {
            proc = Encoding.Unicode.GetString(m, pos, nameLength * 2);
            pos += nameLength * 2;
        }
        pos += 2;
        // Only sp_executesql is run; SQL Server would also run other stored procedures called by
        // RPC.
        if (proc != "sp_executesql")
        {
            Error(proc + " is not supported");
            return;
        }
        var values = new List<(string, object)>();
        while (pos < m.Length)
        {
            var name = Encoding.Unicode.GetString(m, pos + 1, m[pos] * 2);
            pos += 1 + m[pos] * 2 + 1;
            values.Add((name, Value(m, ref pos)));
        }
        Run((string)values[0].Item2, values.Skip(2).ToList());
    }

    static object Value(byte[] m, ref int pos)
    {
        byte type = m[pos++];
        switch (type)
        {
            case 0x26: // INTN
            case 0x68: // BITN
            case 0x6D: // FLTN
                pos++;
                int n = m[pos++];
                pos += n;
                if (n == 0) return null;
                if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(m, pos - n) : BitConverter.ToDouble(m, pos - n);
                return n == 1 ? m[pos - 1] : n == 2 ? BitConverter.ToInt16(m, pos - n) : n == 4 ? BitConverter.ToInt32(m, pos - n) : BitConverter.ToInt64(m, pos - n);
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
            case 0xA7: // VARCHAR
            case 0xAF: // CHAR
                int max = BitConverter.ToUInt16(m, pos);
                pos += 2 + 5;
                var bytes = max == 0xFFFF ? Plp(m, ref pos) : Short(m, ref pos);
                if (bytes == null) return null;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            // Parameters of any other type, such as dates or decimals, are refused here, though
            // SQL Server accepts them.
            default:
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    static byte[] Short(byte[] m, ref int pos)
    {
        int length = BitConverter.ToUInt16(m, pos);
        pos += 2;
        if (length == 0xFFFF) return null;
        pos += length;
        return m[(pos - length)..pos];
    }

    static byte[] Plp(byte[] m, ref int pos)
    {
        ulong total = BitConverter.ToUInt64(m, pos);
        pos += 8;
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (int chunk; (chunk = BitConverter.ToInt32(m, pos)) != 0; pos += chunk)
        {
            pos += 4;
            data.Write(m, pos, chunk);
        }
        pos += 4;
        return data.ToArray();
    }

    void Run(string sql, List<(string, object)> values)
    {
        try
        {
            // All clients share one SQLite connection and run one statement at a time, with none
            // of the per-connection sessions or concurrency of SQL Server.
            lock (db)
            {
                using var command = db.CreateCommand();
                command.CommandText = sql;
                foreach (var (name, value) in values) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount > 0) Rows(reader);
                } while (reader.NextResult());
                Done((ushort)(reader.RecordsAffected >= 0 ? 0x10 : 0), Math.Max(reader.RecordsAffected, 0));
            }
        }
        catch (SqliteException e)
        {
            reply.SetLength(0);
            Error(e.Message);
        }
    }

    // Each column goes out as bigint, float or nvarchar(max), from the values SQLite holds in it.
    void Rows(SqliteDataReader reader)
    {
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new byte[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < types.Length; i++)
        {
            var present = rows.Select(r => r[i]).Where(v => v is not DBNull).ToList();
            bool integer = present.Count > 0 ? present.All(v => v is long) : reader.GetDataTypeName(i).Contains("INT", StringComparison.OrdinalIgnoreCase);
            // An integer column that SQL Server would send as int, smallint or bit arrives here as
            // bigint.
            types[i] = integer ? (byte)0x26 : present.Count > 0 && present.All(v => v is long || v is double) ? (byte)0x6D : (byte)0xE7;
            w.Write(0);
            w.Write((ushort)1);
            w.Write(types[i]);
            if (types[i] == 0xE7) w.Write(new byte[] { 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 });
            else w.Write((byte)8);
            w.Write(BVarChar(reader.GetName(i)));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++)
            {
                var value = row[i];
                if (types[i] == 0xE7)
                {
                    if (value is DBNull) { w.Write(ulong.MaxValue); continue; }
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    w.Write((ulong)text.Length);
                    if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
                    w.Write(0);
                }
                else if (value is DBNull) w.Write((byte)0);
                else
                {
                    w.Write((byte)8);
                    if (types[i] == 0x26) w.Write((long)value); else w.Write(Convert.ToDouble(value));
                }
            }
        }
        Done(0x11, rows.Count);
    }
}
