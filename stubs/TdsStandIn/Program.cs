// SQL Server stand-in (not SQL Server): a TDS listener on 127.0.0.1 that takes what
// System.Data.SqlClient sends for a stored procedure call (PRELOGIN, LOGIN7, RPC requests) and
// hands each procedure call on to MariaDB as a CALL of the procedure of that name. No SQL
// batches, no TLS, no MARS, no login check.
// Usage: TdsStandIn <port> <MariaDB connection string without a database>; the database is the
// one the client's login names.
using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsSession(client, args[1]).Serve());
}

/// <summary>One client connection, from its PRELOGIN until the client closes it.</summary>
class TdsSession
{
    const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, TabularResult = 0x04;
    const byte VarCharType = 0xA7, NVarCharType = 0xE7, IntNType = 0x26;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
    static readonly Encoding VarCharEncoding = Encoding.GetEncoding(1252);

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string mariaDb;
    MySqlConnection database;
    byte packetId;

    public TdsSession(TcpClient client, string mariaDb)
    {
        this.client = client;
        stream = client.GetStream();
        this.mariaDb = mariaDb;
    }

    public void Serve()
    {
        try
        {
            while (ReadMessage(out byte type, out byte[] message))
            {
                if (type == PreLogin) Send(PreLoginResponse());
                else if (type == Login7) Send(Login(message));
                else if (type == Rpc) Send(Call(message));
                else break;
            }
        }
        catch (IOException) { }
        finally
        {
            database?.Dispose();
            client.Dispose();
        }
    }

    /// <summary>Reads the packets of one message until the one marked end of message.</summary>
    bool ReadMessage(out byte type, out byte[] message)
    {
        var body = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (!ReadExactly(header)) { message = null; return false; }
            type = header[0];
            byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadExactly(data)) { message = null; return false; }
            body.Write(data);
        } while ((header[1] & 0x01) == 0);
        message = body.ToArray();
        return true;
    }

    bool ReadExactly(byte[] buffer)
    {
        try { stream.ReadExactly(buffer); return true; }
        catch (EndOfStreamException) { return false; }
    }

    /// <summary>Sends a response as tabular result packets of at most 4096 bytes, the client's default size.</summary>
    void Send(byte[] payload)
    {
        int offset = 0;
        do
        {
            int size = Math.Min(payload.Length - offset, 4096 - 8);
            bool last = offset + size == payload.Length;
            byte[] packet = new byte[size + 8];
            packet[0] = TabularResult;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)(packet.Length >> 8);
            packet[3] = (byte)packet.Length;
            packet[6] = ++packetId;
            Array.Copy(payload, offset, packet, 8, size);
            stream.Write(packet);
            offset += size;
        } while (offset < payload.Length);
    }

    /// <summary>VERSION, ENCRYPTION (not supported), INSTOPT and MARS (off).</summary>
    static byte[] PreLoginResponse()
    {
        byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, null, new byte[] { 0x00 } };
        var head = new List<byte>();
        var data = new List<byte>();
        int offset = options.Count(option => option != null) * 5 + 1;
        for (byte token = 0; token < options.Length; token++)
        {
            if (options[token] == null) continue;
            head.AddRange(new[] { token, (byte)((offset + data.Count) >> 8), (byte)(offset + data.Count), (byte)0, (byte)options[token].Length });
            data.AddRange(options[token]);
        }
        head.Add(0xFF);
        head.AddRange(data);
        return head.ToArray();
    }

    /// <summary>Accepts any login and opens MariaDB on the database that the login names.</summary>
    byte[] Login(byte[] login)
    {
        string name = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), 2 * BitConverter.ToUInt16(login, 70));
        database = new MySqlConnection(new MySqlConnectionStringBuilder(mariaDb) { Database = name }.ConnectionString);
        database.Open();

        var tokens = new Tokens();
        tokens.EnvChange(1, Tokens.BVarChar(name), Tokens.BVarChar(""));
        tokens.EnvChange(7, new byte[] { 5 }.Concat(Tokens.Collation).ToArray(), new byte[] { 0 });
        byte[] progName = Tokens.BVarChar("TdsStandIn");
        tokens.Byte(0xAD);
        tokens.UShort((ushort)(1 + 4 + progName.Length + 4));
        tokens.Bytes(1, 0x74, 0x00, 0x00, 0x04);
        tokens.Bytes(progName);
        tokens.Bytes(11, 0, 0, 0);
        tokens.Done(0xFD, 0, 0);
        return tokens.ToArray();
    }

    /// <summary>
    /// Runs one RPC request as a CALL on MariaDB. Each parameter that the procedure declares is
    /// bound by name (without '@') to the request's parameter of that name, or to NULL when the
    /// request leaves it out.
    /// </summary>
    byte[] Call(byte[] request)
    {
        int pos = BitConverter.ToInt32(request, 0);
        int nameLength = BitConverter.ToUInt16(request, pos);
        string procedure = Encoding.Unicode.GetString(request, pos + 2, 2 * nameLength);
        pos += 2 + 2 * nameLength + 2;

        var sent = new List<(string Name, bool Output, object Value)>();
        while (pos < request.Length)
        {
            string name = Encoding.Unicode.GetString(request, pos + 1, 2 * request[pos]);
            pos += 1 + 2 * request[pos];
            bool output = (request[pos++] & 0x01) != 0;
            byte type = request[pos++];
            // A parameter of any other type throws NotSupportedException, which Serve does not
            // catch, so the connection is simply closed; SQL Server takes integer, date and other
            // typed parameters.
            if (type != VarCharType && type != NVarCharType) throw new NotSupportedException($"parameter type 0x{type:X2}");
            pos += 2 + 5;
            int length = BitConverter.ToUInt16(request, pos);
            pos += 2;
            object value = DBNull.Value;
            if (length != 0xFFFF)
            {
                value = (type == VarCharType ? VarCharEncoding : Encoding.Unicode).GetString(request, pos, length);
                pos += length;
            }
            sent.Add((name, output, value));
        }

        var tokens = new Tokens();
        using var command = new MySqlCommand(procedure, database) { CommandType = CommandType.StoredProcedure };
        try
        {
            MySqlCommandBuilder.DeriveParameters(command);
            foreach (MySqlParameter parameter in command.Parameters)
            {
                var match = sent.FirstOrDefault(p => SameName(p.Name, parameter.ParameterName));
                // Parameters that the request names but the procedure lacks are ignored, and
                // missing ones become NULL; SQL Server instead raises an error for an unknown
                // parameter name and for a missing one that has no default.
                parameter.Value = match.Name == null ? DBNull.Value : match.Value;
            }
            using (var reader = command.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount > 0) Results(reader, tokens);
                } while (reader.NextResult());
            }
            tokens.Byte(0x79);
            // The return status is always 0, where SQL Server sends the value the procedure
            // returned.
            tokens.Int(0);
            for (int i = 0; i < sent.Count; i++)
            {
                if (!sent[i].Output) continue;
                var parameter = command.Parameters.Cast<MySqlParameter>().FirstOrDefault(p => SameName(p.ParameterName, sent[i].Name));
                tokens.Byte(0xAC);
                tokens.UShort((ushort)i);
                tokens.Bytes(Tokens.BVarChar(sent[i].Name));
                tokens.Byte(0x01);
                tokens.TextColumnType();
                tokens.Text(parameter?.Value);
            }
            tokens.Done(0xFE, 0, 0);
        }
        catch (MySqlException e)
        {
            // The error number is MariaDB's and the severity is fixed at 16, so
            // SqlException.Number carries MariaDB codes rather than SQL Server's.
            tokens.Error(e.Number, e.Message, procedure);
            tokens.Done(0xFE, DoneError, 0);
        }
        return tokens.ToArray();
    }

    static bool SameName(string a, string b) => string.Equals(a.TrimStart('@'), b.TrimStart('@'), StringComparison.OrdinalIgnoreCase);

    /// <summary>One result set: COLMETADATA, a ROW for each row and DONEINPROC with the count.</summary>
    static void Results(MySqlDataReader reader, Tokens tokens)
    {
        int[] intSize = new int[reader.FieldCount];
        tokens.Byte(0x81);
        tokens.UShort((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            Type type = reader.GetFieldType(i);
            intSize[i] = type == typeof(long) || type == typeof(uint) || type == typeof(ulong) ? 8
                : type == typeof(int) || type == typeof(short) || type == typeof(ushort) || type == typeof(sbyte) || type == typeof(byte) ? 4 : 0;
            // Every column that is not an integer is described as NVARCHAR(4000) and sent as
            // invariant text, unlike SQL Server, which sends dates, decimals and bits in their own
            // types; a DataSet filled through this listener holds strings for them.
            if (intSize[i] == 0) tokens.TextColumnType();
            else
            {
                tokens.Int(0);
                tokens.UShort(0x0001);
                tokens.Bytes(IntNType, (byte)intSize[i]);
            }
            tokens.Bytes(Tokens.BVarChar(reader.GetName(i)));
        }
        long rows = 0;
        while (reader.Read())
        {
            tokens.Byte(0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object value = reader.GetValue(i);
                if (intSize[i] == 0) tokens.Text(value);
                else if (value is DBNull) tokens.Byte(0);
                else
                {
                    tokens.Byte((byte)intSize[i]);
                    tokens.Bytes(intSize[i] == 8 ? BitConverter.GetBytes(Convert.ToInt64(value)) : BitConverter.GetBytes(Convert.ToInt32(value)));
                }
            }
            rows++;
        }
        tokens.Done(0xFF, DoneMore | DoneCount, rows);
    }
}

/// <summary>A response's token stream, little-endian as TDS writes it.</summary>
class Tokens
{
    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, ignore case, kana and width; sort id 52 (code page 1252).
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream buffer = new MemoryStream();

    public void Byte(byte value) => buffer.WriteByte(value);
    public void Bytes(params byte[] values) => buffer.Write(values);
    public void UShort(ushort value) => Bytes(BitConverter.GetBytes(value));
    public void Int(int value) => Bytes(BitConverter.GetBytes(value));
    public byte[] ToArray() => buffer.ToArray();

    public static byte[] BVarChar(string text) => new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UShort((ushort)(1 + newValue.Length + oldValue.Length));
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void Done(byte token, ushort status, long rows)
    {
        Byte(token);
        UShort(status);
        UShort(0);
        Bytes(BitConverter.GetBytes(rows));
    }

    /// <summary>UserType, nullable flag and TYPE_INFO of NVARCHAR(4000), for every value that is not an integer.</summary>
    public void TextColumnType()
    {
        Int(0);
        UShort(0x0001);
        Bytes(0xE7, 0x40, 0x1F);
        Bytes(Collation);
    }

    public void Text(object value)
    {
        if (value == null || value is DBNull) { UShort(0xFFFF); return; }
        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
        UShort((ushort)text.Length);
        Bytes(text);
    }

    public void Error(int number, string message, string procedure)
    {
        byte[] text = Encoding.Unicode.GetBytes(message);
        byte[] server = BVarChar("TdsStandIn"), proc = BVarChar(procedure);
        Byte(0xAA);
        UShort((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + proc.Length + 4));
        Int(number);
        Bytes(1, 16);
        UShort((ushort)message.Length);
        Bytes(text);
        Bytes(server);
        Bytes(proc);
        Int(0);
    }
}
