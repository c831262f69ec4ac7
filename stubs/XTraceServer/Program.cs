// Stand-in of the XTrace viewer (the trace window that XTrace4 connects to).
// Written from the client's framing in TPManagedDLL/XTrace4.cs, not from the real viewer:
//   every message starts with a ushort (little endian) = total bytes of the message, header included.
//   APPNAME (SendAppName): 12-byte header, ushorts [len, 0 (version), 0 (APPNAME), 1, 3, 7],
//     then the UTF-16LE app name, null terminated.
//   AddNewLine / AddNewLineTab / AddNewLineTabPrefix: 22-byte header, ushorts [len, cmd, 4],
//     ulong thread id, double timestamp; then null-terminated UTF-16LE strings:
//     cmd 2: prefix, text   cmd 3: tab, text   cmd 4: tab, prefix, text.
// Listens on port 27027 (first argument: another port) at the address in XTRACE_SERVER_IP
// (127.0.0.1 when unset, as for the game), any number of clients, and prints
// one line per message to stdout: "tab | prefix | text" (a missing part is left empty, e.g.
// "app | | TP" for the app name, "| XTrace | text" for a line with no tab).
// Notes on connections and unknown frames go to stderr.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace XTraceServer
{
    public static class Program
    {
        private const int DefaultPort = 27027;
        private static readonly object s_outLock = new object();

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port <= 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: XTraceServer [port]   (default " + DefaultPort + ")");
                return 2;
            }

            string address = Environment.GetEnvironmentVariable("XTRACE_SERVER_IP") ?? "127.0.0.1";
            TcpListener listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Console.Error.WriteLine("XTraceServer listening on " + address + ":" + port);

            int clientNumber = 0;
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                int id = ++clientNumber;
                Task.Run(() => ServeClient(client, id));
            }
        }

        private static void ServeClient(TcpClient client, int id)
        {
            Note("client " + id + " connected from " + client.Client.RemoteEndPoint);
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] lenBytes = new byte[2];
                    while (true)
                    {
                        if (!ReadAll(stream, lenBytes, 0, 2, true))
                            break;                                  // clean end between messages
                        int total = BitConverter.ToUInt16(lenBytes, 0);
                        if (total < 2)
                        {
                            Note("client " + id + ": bad message length " + total + ", closing");
                            break;
                        }
                        byte[] msg = new byte[total];
                        msg[0] = lenBytes[0];
                        msg[1] = lenBytes[1];
                        ReadAll(stream, msg, 2, total - 2, false);
                        HandleMessage(msg, id);
                    }
                }
                Note("client " + id + " disconnected");
            }
            catch (Exception e)
            {
                Note("client " + id + " dropped: " + e.Message);
            }
        }

        /// Reads exactly count bytes. Returns false on end of stream before the first byte when
        /// allowEnd is set; throws EndOfStreamException on an end in the middle.
        private static bool ReadAll(Stream stream, byte[] buffer, int offset, int count, bool allowEnd)
        {
            int got = 0;
            while (got < count)
            {
                int n = stream.Read(buffer, offset + got, count - got);
                if (n <= 0)
                {
                    if (got == 0 && allowEnd)
                        return false;
                    throw new EndOfStreamException("connection closed in the middle of a message");
                }
                got += n;
            }
            return true;
        }

        private static void HandleMessage(byte[] msg, int id)
        {
            int total = msg.Length;
            ushort h1 = total >= 4 ? BitConverter.ToUInt16(msg, 2) : (ushort)0xFFFF;
            ushort h2 = total >= 6 ? BitConverter.ToUInt16(msg, 4) : (ushort)0xFFFF;

            if (h1 == 0 && h2 == 0 && total >= 12)
            {
                int pos = 12;
                string app = ReadString(msg, ref pos);
                Print("app", "", app);
                return;
            }
            if ((h1 == 2 || h1 == 3 || h1 == 4) && total >= 22)
            {
                int pos = 22;
                string tab = "", prefix = "", text;
                if (h1 == 2)
                {
                    prefix = ReadString(msg, ref pos);
                }
                else if (h1 == 3)
                {
                    tab = ReadString(msg, ref pos);
                }
                else
                {
                    tab = ReadString(msg, ref pos);
                    prefix = ReadString(msg, ref pos);
                }
                text = ReadString(msg, ref pos);
                Print(tab, prefix, text);
                return;
            }
            Note("client " + id + ": unknown message (" + h1 + ", " + h2 + "), " + total + " bytes");
        }

        /// A UTF-16LE string ending at a null char (or at the end of the message).
        private static string ReadString(byte[] msg, ref int pos)
        {
            int start = pos;
            int end = start;
            while (end + 1 < msg.Length && (msg[end] != 0 || msg[end + 1] != 0))
                end += 2;
            string s = end > start ? Encoding.Unicode.GetString(msg, start, end - start) : "";
            pos = Math.Min(end + 2, msg.Length);
            return s;
        }

        private static void Print(string tab, string prefix, string text)
        {
            StringBuilder sb = new StringBuilder(tab);
            foreach (string field in new[] { prefix, text })
            {
                sb.Append(" |");
                if (field.Length > 0)
                    sb.Append(' ').Append(field);
            }
            string line = sb.ToString();
            if (tab.Length == 0)
                line = line.Substring(1);                          // "| prefix | text"
            lock (s_outLock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        private static void Note(string line)
        {
            lock (s_outLock)
            {
                Console.Error.WriteLine("[XTraceServer] " + line);
                Console.Error.Flush();
            }
        }
    }
}
