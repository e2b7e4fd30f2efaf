// SQL Server stand-in: not SQL Server. A small server for running BaseServlet (Tellevia.Common)
// on a machine without SQL Server. It listens on localhost:1433, speaks the part of TDS 7.4 that
// BaseServlet's calls use (PRELOGIN without encryption, LOGIN7 taking any user, SQL batches, RPC
// for sp_executesql and the Qms procedures GetRecordFromPage and GetLocation) and runs the
// statements on one in-memory SQLite database, created by Qms.sql at start.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

var db = new SqliteConnection("Data Source=:memory:");
db.Open();
using (var create = db.CreateCommand())
{
    create.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Qms.sql"));
    create.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in on localhost:1433");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client.GetStream(), db).Serve()).Start();
}

class Session(Stream stream, SqliteConnection db)
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream output = new();
    BinaryWriter w;

    public void Serve()
    {
        w = new BinaryWriter(output, Encoding.Unicode);
        try
        {
            while (true)
            {
                var (type, data) = Receive();
                output.SetLength(0);
                if (type == 0x12) PreLogin();
                else if (type == 0x10) Login();
                else Request(type, data);
                Send(output.ToArray());
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException)
        {
            stream.Dispose();
        }
    }

    // A SQL batch (0x01) or an RPC (0x03), run on the one database; a failure answers as an ERROR token.
    void Request(byte type, byte[] data)
    {
        lock (db)
        {
            try
            {
                if (type == 0x01) Batch(data);
                else Rpc(new BinaryReader(new MemoryStream(data), Encoding.Unicode));
            }
            catch (Exception e)
            {
                output.SetLength(0);
                Error(e.Message);
            }
        }
    }

    (byte, byte[]) Receive()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            stream.ReadExactly(header);
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            stream.ReadExactly(body);
            message.Write(body);
            if ((header[1] & 1) != 0) return (header[0], message.ToArray());
        }
    }

    // A tabular result (0x04) in packets of at most 4096 bytes, the size that Login sets.
    void Send(byte[] data)
    {
        int offset = 0;
        byte packet = 1;
        do
        {
            int n = Math.Min(4088, data.Length - offset);
            var header = new byte[8];
            header[0] = 0x04;
            header[1] = (byte)(offset + n == data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), (ushort)(n + 8));
            header[6] = packet++;
            stream.Write(header);
            stream.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
    }

    // Options VERSION, ENCRYPTION (0x02: not supported, so no TLS), INSTOPT and MARS, then their values.
    void PreLogin() => w.Write(new byte[] {
        0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
        11, 0, 0, 0, 0, 0, 0x02, 0x00, 0x00 });

    /// <summary>
    /// Any login is accepted, and the reply always names Qms as the current database. SQL Server
    /// would check the credentials and use the database that the login asks for.
    /// </summary>
    void Login()
    {
        Token(0xAD, () =>
        {
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar("SQL Server stand-in");
            w.Write(new byte[] { 11, 0, 0, 0 });
        });
        Token(0xE3, () => { w.Write((byte)1); BVarChar("Qms"); BVarChar(""); });
        Token(0xE3, () => { w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); });
        Token(0xE3, () => { w.Write((byte)4); BVarChar("4096"); BVarChar("4096"); });
        Done(0xFD, 0, 0, 0);
    }

    void Batch(byte[] data)
    {
        int headers = BitConverter.ToInt32(data, 0);
        Execute(Translate(Encoding.Unicode.GetString(data, headers, data.Length - headers)), new(), 0xFD);
        Done(0xFD, 0, 0, 0);
    }

    void Rpc(BinaryReader r)
    {
        r.BaseStream.Position = r.ReadInt32();
        int nameLength = r.ReadUInt16();
        string proc = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : new string(r.ReadChars(nameLength));
        r.ReadUInt16();
        var parameters = new List<(string Name, bool Output, byte Length, object Value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = new string(r.ReadChars(r.ReadByte()));
            bool isOutput = (r.ReadByte() & 1) != 0;
            var (length, value) = ReadValue(r);
            parameters.Add((name, isOutput, length, value));
        }
        var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in parameters) args[p.Name] = p.Value;
        string Arg(string name) => Convert.ToString(args[name]) ?? "";
        var outputs = new Dictionary<string, long>();
        // sp_executesql, sent by its procedure id: the statement, the declarations, then the values.
        if (proc == "#10")
        {
            Execute(Translate((string)parameters[0].Value), parameters.Skip(2).ToDictionary(p => p.Name, p => p.Value), 0xFF);
        }
        // Page @PageIndex (from 1) of @PageSize rows, by @Order as given or else by @PrimaryKey
        // (descending when @SortType is 1); the counts of matching rows and of pages come back as outputs.
        else if (proc.Equals("GetRecordFromPage", StringComparison.OrdinalIgnoreCase))
        {
            string from = " FROM " + Arg("@TableName") + (Arg("@Where").Trim() != "" ? " WHERE " + Arg("@Where") : "");
            string order = Arg("@Order").Trim() != "" ? Arg("@Order") : Arg("@PrimaryKey") + (Arg("@SortType") == "1" ? " DESC" : "");
            long size = Convert.ToInt64(args["@PageSize"]), index = Convert.ToInt64(args["@PageIndex"]);
            Execute("SELECT " + Arg("@FieldList") + from + " ORDER BY " + order + " LIMIT @Size OFFSET @Skip",
                new() { ["@Size"] = size, ["@Skip"] = (index - 1) * size }, 0xFF);
            using var count = db.CreateCommand();
            count.CommandText = "SELECT COUNT(*)" + from;
            long total = (long)count.ExecuteScalar();
            outputs["@TotalCount"] = total;
            outputs["@TotalPageCount"] = (total + size - 1) / size;
        }
        // The IPLocation row whose range holds the IPv4 address, read as a 32-bit number.
        else if (proc.Equals("GetLocation", StringComparison.OrdinalIgnoreCase))
        {
            long ip = IPAddress.TryParse(Arg("@IP"), out var address) && address.AddressFamily == AddressFamily.InterNetwork
                ? BinaryPrimitives.ReadUInt32BigEndian(address.GetAddressBytes()) : -1;
            Execute("SELECT country, local FROM IPLocation WHERE StartIP <= @IP AND EndIP >= @IP LIMIT 1", new() { ["@IP"] = ip }, 0xFF);
        }
        else throw new InvalidOperationException("Could not find stored procedure '" + proc + "'.");
        w.Write((byte)0x79);
        w.Write(0);
        for (int i = 0; i < parameters.Count; i++)
        {
            if (!parameters[i].Output) continue;
            w.Write((byte)0xAC);
            w.Write((ushort)i);
            BVarChar(parameters[i].Name);
            w.Write((byte)1);
            w.Write(0);
            w.Write((ushort)1);
            w.Write((byte)0x26);
            w.Write(parameters[i].Length);
            WriteInt(outputs.TryGetValue(parameters[i].Name, out var v) ? v : null, parameters[i].Length);
        }
        Done(0xFE, 0, 0, 0);
    }

    // The parameter types SqlClient sends for BaseServlet's calls: INTN and NVARCHAR (PLP when max).
    static (byte, object) ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0x26)
        {
            byte length = r.ReadByte();
            byte n = r.ReadByte();
            object value = n switch { 0 => null, 1 => (long)r.ReadByte(), 2 => (long)r.ReadInt16(), 4 => (long)r.ReadInt32(), _ => r.ReadInt64() };
            return (length, value);
        }
        if (type != 0xE7) throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
        ushort max = r.ReadUInt16();
        r.ReadBytes(5);
        if (max != 0xFFFF)
        {
            ushort n = r.ReadUInt16();
            return (0, n == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(n)));
        }
        if (r.ReadUInt64() == ulong.MaxValue) return (0, null);
        var text = new MemoryStream();
        for (int chunk; (chunk = r.ReadInt32()) != 0;) text.Write(r.ReadBytes(chunk));
        return (0, Encoding.Unicode.GetString(text.ToArray()));
    }

    // T-SQL that BaseServlet writes, as SQLite takes it.
    static string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"SELECT\s+@@IDENTITY\s+as\s+'ID'", ";SELECT last_insert_rowid() AS ID", RegexOptions.IgnoreCase);
        var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return top.Success ? "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value : sql;
    }

    // Each result set as COLMETADATA, ROWs and a DONE; then the count of changed rows.
    void Execute(string sql, Dictionary<string, object> args, byte done)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        foreach (var arg in args) cmd.Parameters.AddWithValue(arg.Key, arg.Value ?? DBNull.Value);
        using var reader = cmd.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0) continue;
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            // Column types: bigint when every value is an integer, else nvarchar(max).
            var types = new byte[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)types.Length);
            for (int c = 0; c < types.Length; c++)
            {
                var values = rows.Select(row => row[c]).Where(v => v is not DBNull).ToList();
                // SQL Server describes each column by its declared type. Here the type comes from
                // the values actually read, so a column with no rows, or with only NULLs, is
                // reported as nvarchar(max).
                types[c] = values.Count > 0 && values.All(v => v is long) ? (byte)0x26 : (byte)0xE7;
                w.Write(0);
                w.Write((ushort)1);
                w.Write(types[c]);
                if (types[c] == 0xE7) { w.Write((ushort)0xFFFF); w.Write(Collation); }
                else w.Write((byte)8);
                BVarChar(reader.GetName(c));
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < types.Length; c++)
                {
                    object v = row[c] is DBNull ? null : row[c];
                    if (types[c] == 0x26) WriteInt((long?)v, 8);
                    else if (v == null) w.Write(ulong.MaxValue);
                    else
                    {
                        var bytes = Encoding.Unicode.GetBytes(Convert.ToString(v));
                        w.Write((ulong)bytes.Length);
                        if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                        w.Write(0);
                    }
                }
            }
            Done(done, 0x11, 0xC1, rows.Count);
        } while (reader.NextResult());
        if (reader.RecordsAffected >= 0) Done(done, 0x11, 0xC5, reader.RecordsAffected);
    }

    void WriteInt(long? value, byte length)
    {
        w.Write((byte)(value == null ? 0 : length));
        if (value == null) return;
        if (length == 4) w.Write((int)value);
        else w.Write(value.Value);
    }

    /// <summary>
    /// Every failure goes out as error number 50000, state 1, severity 16, carrying the exception's
    /// message. SQL Server would send the engine's own error number for the statement that failed.
    /// </summary>
    void Error(string message)
    {
        Token(0xAA, () =>
        {
            w.Write(50000);
            w.Write((byte)1);
            w.Write((byte)16);
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            BVarChar("localhost");
            BVarChar("");
            w.Write(1);
        });
        Done(0xFD, 0x02, 0, 0);
    }

    void Done(byte token, ushort status, ushort command, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    void BVarChar(string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }

    // A token whose body starts with its length in bytes.
    void Token(byte token, Action body)
    {
        w.Write(token);
        long start = output.Position;
        w.Write((ushort)0);
        body();
        long end = output.Position;
        output.Position = start;
        w.Write((ushort)(end - start - 2));
        output.Position = end;
    }
}
