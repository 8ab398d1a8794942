// Stand-in for SQL Server: speaks just enough of the TDS protocol for System.Data.SqlClient to log
// in and run plain `EXECUTE name args` batches, which the Warehouse answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SqlServerStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 and answers each connection's PRELOGIN, LOGIN7 and SQL batch messages.
    /// Any login is accepted; encryption is not supported.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Warehouse _warehouse;

        /// <summary>
        /// The port the server listens on; the one asked for, or a free one when 0 was asked for.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Loads the documents file and starts listening on 127.0.0.1 at the given port.
        /// </summary>
        public static TdsServer Start(int port, string documentsFile)
        {
            return new TdsServer(port, Warehouse.Load(documentsFile));
        }

        private TdsServer(int port, Warehouse warehouse)
        {
            _warehouse = warehouse;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    while (true)
                    {
                        byte type;
                        byte[] message = ReadMessage(stream, out type);
                        byte[] reply = type == 0x12 ? PreLogin() : type == 0x10 ? LoginAck() : Batch(message);
                        WriteMessage(stream, reply);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    // The client closed the connection.
                }
            }
        }

        /// <summary>
        /// Reads the packets of one message up to the one with the end-of-message status bit.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                stream.ReadExactly(header, 0, 8);
                byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
                stream.ReadExactly(payload, 0, payload.Length);
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            type = header[0];
            return message.ToArray();
        }

        /// <summary>
        /// Sends a reply as packets of type 0x04 of at most 4096 bytes each.
        /// </summary>
        private static void WriteMessage(Stream stream, byte[] reply)
        {
            int offset = 0;
            for (byte packetId = 1; ; packetId++)
            {
                int size = Math.Min(4096 - 8, reply.Length - offset);
                bool last = offset + size == reply.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId;
                Buffer.BlockCopy(reply, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
                if (last)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Options VERSION, ENCRYPTION (0x02: not supported), INSTOPT, THREADID and MARS, then their data.
        /// </summary>
        private static byte[] PreLogin()
        {
            return new byte[]
            {
                0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF,
                15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00
            };
        }

        private static byte[] LoginAck()
        {
            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            byte[] program = Encoding.Unicode.GetBytes("Stand-in SQL Server");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + program.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(program.Length / 2));
            writer.Write(program);
            writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            Done(writer, 0x00, 0x00, 0);
            return reply.ToArray();
        }

        /// <summary>
        /// Runs a SQL batch: skips ALL_HEADERS, reads the text and answers the procedure's rows as
        /// one NVARCHAR column Msg, or an error when the text is no known EXECUTE.
        /// </summary>
        private byte[] Batch(byte[] message)
        {
            int headersLength = BitConverter.ToInt32(message, 0);
            string text = Encoding.Unicode.GetString(message, headersLength, message.Length - headersLength);
            List<string> call = ParseExecute(text);
            List<string> rows = call == null ? null : _warehouse.Execute(call[0], call.GetRange(1, call.Count - 1));

            MemoryStream reply = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(reply);
            if (rows == null)
            {
                string strMsg = call == null ? "Only EXECUTE procedure arguments is understood: " + text : "Could not find stored procedure '" + call[0] + "'.";
                byte[] msg = Encoding.Unicode.GetBytes(strMsg);
                byte[] server = Encoding.Unicode.GetBytes("stand-in");
                writer.Write((byte)0xAA);
                writer.Write((ushort)(4 + 1 + 1 + 2 + msg.Length + 1 + server.Length + 1 + 4));
                writer.Write(call == null ? 102 : 2812);
                writer.Write((byte)1);
                writer.Write((byte)16);
                writer.Write((ushort)strMsg.Length);
                writer.Write(msg);
                writer.Write((byte)(server.Length / 2));
                writer.Write(server);
                writer.Write((byte)0);
                writer.Write(1);
                Done(writer, 0x02, 0x00, 0);
            }
            else
            {
                writer.Write((byte)0x81);
                writer.Write((ushort)1);
                writer.Write(0u);
                writer.Write((ushort)1);
                writer.Write((byte)0xE7);
                writer.Write((ushort)8000);
                writer.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                writer.Write((byte)3);
                writer.Write(Encoding.Unicode.GetBytes("Msg"));
                foreach (string row in rows)
                {
                    byte[] value = Encoding.Unicode.GetBytes(row);
                    writer.Write((byte)0xD1);
                    writer.Write((ushort)value.Length);
                    writer.Write(value);
                }
                Done(writer, 0x10, 0xC1, rows.Count);
            }
            return reply.ToArray();
        }

        private static void Done(BinaryWriter writer, ushort status, ushort command, long rowCount)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }

        /// <summary>
        /// Splits `EXECUTE name arg, 'quoted ''arg''', ...` into the name and its arguments, or
        /// answers null for any other text.
        /// </summary>
        private static List<string> ParseExecute(string text)
        {
            // Quoted tokens keep a leading ' as a mark; a bare comma stands alone.
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                }
                else if (text[i] == ',')
                {
                    tokens.Add(",");
                    i++;
                }
                else if (text[i] == '\'')
                {
                    StringBuilder value = new StringBuilder("'");
                    for (i++; i < text.Length && (text[i] != '\'' || (i + 1 < text.Length && text[i + 1] == '\'')); i++)
                    {
                        value.Append(text[i]);
                        i += text[i] == '\'' ? 1 : 0;
                    }
                    if (i++ >= text.Length)
                    {
                        return null;
                    }
                    tokens.Add(value.ToString());
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != ',' && text[i] != '\'')
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
            }

            if (tokens.Count < 2 || !tokens[0].Equals("EXECUTE", StringComparison.OrdinalIgnoreCase) || tokens[1] == "," || tokens[1].StartsWith("'") || (tokens.Count > 2 && tokens.Count % 2 == 0))
            {
                return null;
            }
            List<string> call = new List<string> { tokens[1] };
            for (int t = 2; t < tokens.Count; t++)
            {
                if ((tokens[t] == ",") != (t % 2 == 1))
                {
                    return null;
                }
                if (t % 2 == 0)
                {
                    call.Add(tokens[t].StartsWith("'") ? tokens[t].Substring(1) : tokens[t]);
                }
            }
            return call;
        }
    }
}
