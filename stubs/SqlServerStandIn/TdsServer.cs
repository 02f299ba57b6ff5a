// SQL Server stand-in (not SQL Server): a small TDS server for ConnectSQLDB's SqlClient, run under Mono.
// It loads a SQL script into an in-memory SQLite database (Mono.Data.Sqlite), runs each SQL batch
// there and streams the result back as TDS tokens; an SQLite failure goes back as a TDS ERROR.
// Usage: mono TdsServer.exe <port> <script.sql>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static SqliteConnection db;

        public static void Main(string[] args)
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            // The script runs through SQLite into a database held only in memory, so its contents
            // last only as long as the process, unlike SQL Server's stored databases.
            using (SqliteCommand load = new SqliteCommand(File.ReadAllText(args[1]), db))
                load.ExecuteNonQuery();

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in on port " + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    // Only PRELOGIN, LOGIN7 and SQL batch messages get a reply. Any other type,
                    // such as the RPC requests SqlClient sends for parameterized commands, is read
                    // and dropped without a response, whereas SQL Server answers them.
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        if (type == 0x12) Send(stream, new byte[] { 0x01, 0, 6, 0, 1, 0xFF, 2 }); // PRELOGIN: encryption not supported
                        else if (type == 0x10) Send(stream, LoginReply());
                        else if (type == 0x01) Send(stream, RunBatch(message));
                    }
                }
                catch (IOException) { }
            }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFull(stream, header)) return null;
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(stream, body)) return null;
                message.Write(body, 0, body.Length);
            } while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
                if ((n = stream.Read(buffer, done, buffer.Length - done)) <= 0) return false;
            return true;
        }

        static void Send(Stream stream, byte[] data)
        {
            byte id = 1;
            int offset = 0;
            do
            {
                int size = Math.Min(4088, data.Length - offset);
                byte[] packet = new byte[size + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + size == data.Length ? 1 : 0);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = id++;
                Array.Copy(data, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < data.Length);
        }

        /// <summary>
        /// The login is accepted without checking its user name or password, unlike SQL Server,
        /// which authenticates it.
        /// </summary>
        static byte[] LoginReply()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); // ENVCHANGE: collation
            w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
            byte[] name = Encoding.Unicode.GetBytes("StandIn");
            w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length)); // LOGINACK
            w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
            w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 1, 0, 0, 0 });
            Done(w, 0, 0);
            return ms.ToArray();
        }

        static byte[] RunBatch(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            // The batch text goes to SQLite unchanged, so it must be SQLite syntax, whereas SQL
            // Server parses T-SQL.
            string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            try
            {
                lock (db)
                    using (SqliteCommand command = new SqliteCommand(sql, db))
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount == 0) continue;
                            List<object[]> rows = new List<object[]>();
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rows.Add(row);
                            }
                            WriteResult(w, reader, rows);
                        } while (reader.NextResult());
                        Done(w, 0x10, Math.Max(0, reader.RecordsAffected));
                    }
            }
            catch (Exception ex)
            {
                ms.SetLength(0);
                byte[] text = Encoding.Unicode.GetBytes(ex.Message);
                w.Write((byte)0xAA); w.Write((ushort)(15 + text.Length)); // ERROR
                // Every failure is sent as error 50000, state 1, severity 16 with SQLite's
                // message, where SQL Server gives each error its own number.
                w.Write(50000); w.Write((byte)1); w.Write((byte)16);
                w.Write((ushort)(text.Length / 2)); w.Write(text);
                w.Write((byte)0); w.Write((byte)0); w.Write(0);
                Done(w, 0x02, 0);
            }
            return ms.ToArray();
        }

        // One type letter a column: b bit, i bigint, f float, x varbinary(max), s nvarchar(max)
        static char Kind(string declared, List<object[]> rows, int column)
        {
            declared = (declared ?? "").ToUpperInvariant();
            if (declared.Contains("BOOL") || declared.Contains("BIT")) return 'b';
            foreach (object[] row in rows)
            {
                if (row[column] is DBNull) continue;
                if (row[column] is byte[]) return 'x';
                switch (Type.GetTypeCode(row[column].GetType()))
                {
                    case TypeCode.Boolean: return 'b';
                    case TypeCode.Int16: case TypeCode.Int32: case TypeCode.Int64: case TypeCode.Byte: return 'i';
                    case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return 'f';
                    default: return 's';
                }
            }
            return 's';
        }

        static void WriteResult(BinaryWriter w, SqliteDataReader reader, List<object[]> rows)
        {
            char[] kinds = new char[reader.FieldCount];
            w.Write((byte)0x81); w.Write((ushort)kinds.Length); // COLMETADATA
            for (int i = 0; i < kinds.Length; i++)
            {
                // Each column gets one of five kinds, taken from SQLite's declared type or its
                // first non-null value, rather than a declared SQL Server type.
                kinds[i] = Kind(reader.GetDataTypeName(i), rows, i);
                w.Write(0); w.Write((ushort)1);
                switch (kinds[i])
                {
                    case 'b': w.Write((byte)0x68); w.Write((byte)1); break;
                    case 'i': w.Write((byte)0x26); w.Write((byte)8); break;
                    case 'f': w.Write((byte)0x6D); w.Write((byte)8); break;
                    case 'x': w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
                }
                byte[] name = Encoding.Unicode.GetBytes(reader.GetName(i));
                w.Write((byte)(name.Length / 2)); w.Write(name);
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1); // ROW
                for (int i = 0; i < kinds.Length; i++)
                {
                    object value = row[i];
                    bool isNull = value is DBNull;
                    if (kinds[i] == 'b' || kinds[i] == 'i' || kinds[i] == 'f')
                    {
                        w.Write((byte)(isNull ? 0 : kinds[i] == 'b' ? 1 : 8));
                        if (isNull) continue;
                        if (kinds[i] == 'b') w.Write(Convert.ToBoolean(value));
                        else if (kinds[i] == 'i') w.Write(Convert.ToInt64(value));
                        else w.Write(Convert.ToDouble(value));
                    }
                    else if (isNull) w.Write(ulong.MaxValue);
                    else
                    {
                        byte[] data = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                        w.Write((ulong)data.Length); // PLP: one chunk, then the terminator
                        if (data.Length > 0) { w.Write(data.Length); w.Write(data); }
                        w.Write(0);
                    }
                }
            }
            Done(w, 0x11, rows.Count);
        }

        static void Done(BinaryWriter w, ushort status, long count)
        {
            w.Write((byte)0xFD); w.Write(status); w.Write((ushort)0); w.Write(count);
        }
    }
}
