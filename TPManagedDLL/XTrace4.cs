/*
 * Sends trace lines over TCP to an XTrace viewer on port 27027, at the address from
 * XTRACE_SERVER_IP. Without a connection, lines fall back to the Unity console in the editor.
 * Awake connects synchronously; on success it sends the app name, writes a banner and starts a
 * receive that only watches for the server closing. The static XTRACEX and XTRACEF entry points go
 * through the shared Instance and pack each line into a binary message. Static flags turn tracing
 * off globally or stop it once the object is destroyed.
 */
using System;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using UnityEngine;


namespace TPManagedDLL
{
    /**
     * This is a C# version of XTrace 4.
     * Works just like XTrace3.cs, but for C# and Unity targets.
     * (and documentation follows that from XTrace3.cs)
     */
    public class XTrace4 : Singleton<XTrace4>
    {
        // Attributes
        private enum XTRACEMSG
        {
            /// <summary>
            /// Members are cast to ushort as command codes, so their order fixes the values sent:
            /// APPNAME is 0, NEWMESSAGE 2, NEWTABMESSAGE 3 and NEWTABMESSAGEPREFIX 4.
            /// </summary>
            APPNAME,
            NEWTAB,
            NEWMESSAGE,
            NEWTABMESSAGE,
            NEWTABMESSAGEPREFIX,
            INCTABINDENT,
            DECTABINDENT,
            NEWLIVEVAR,
            UPDATELIVEVAR,
            SETTHREADNAME
        }

        /// <summary>
        /// Only Connected lets a line go to the socket; every other state sends lines to the
        /// console fallback or drops them.
        /// </summary>
        public enum EConnectionState
        {
            NotConnected,
            AttemptingConnect,
            Connected
        }

        /// <summary>
        /// Lower values are more severe. A leveled XTRACEX call is sent when its level is at or
        /// below g_iVerbosityLevel. With a threshold of Warning (3), an Error (2) line passes and a
        /// Display (4) line is dropped.
        /// </summary>
        public enum EVerbosity
        {
            NoLogging = 0,
            Fatal = 1,
            Error = 2,
            Warning = 3,
            Display = 4,
            Log = 5,
            Verbose = 6,
            VeryVerbose = 7
        }

        /// <summary>
        /// Static so it stays set after the instance is destroyed. Awake and every static entry
        /// point check it, so tracing stops for good once OnDestroy has run.
        /// </summary>
        private static bool m_bApplicationIsQuitting = false;

        /// <summary>
        /// Receive buffer; incoming bytes are never read, it only keeps a receive pending so a
        /// server close is noticed.
        /// </summary>
        private const int READBUFFER_SIZE = 4098;
        private const int iXTraceServerPort = 27027;
        /// <summary>
        /// Read once per instance from the environment, defaulting to the loopback address.
        /// </summary>
        private string sXTraceServerIP = Environment.GetEnvironmentVariable("XTRACE_SERVER_IP") ?? "127.0.0.1";
        private const string m_sAppName = "TP";
        private const string m_sXTPrefix = "XTrace";

        private bool m_bRunning;
        private Socket m_clientSocket;
        /// <summary>
        /// Written by the connect, receive and send paths and read by every AddNewLine variant to
        /// choose between socket and console.
        /// </summary>
        private EConnectionState eConnectState;
        /// <summary>
        /// UTF-16 little-endian. Every string length below adds 2 bytes so a zero character, left
        /// by Array.Clear, terminates it in the message.
        /// </summary>
        private UnicodeEncoding m_encoding;
        private byte[] m_readBuffer;
        private DateTime m_timeStartTime;
        /// <summary>
        /// Stopwatch tick base that XTraceGetTime subtracts, so timestamps count from construction
        /// of the instance.
        /// </summary>
        private long m_lStartTimeStamp;

        /// <summary>
        /// Static and true by default; InitializeXTrace must set it before Awake runs for a
        /// disabled setup to skip the connection.
        /// </summary>
        private static bool m_bUseXTrace = true;

        /** Set here to your default verbosity */
        public EVerbosity g_iVerbosityLevel = EVerbosity.VeryVerbose;

        protected XTrace4()
        {
            // Timestamps sent with each line are measured relative to these values taken here.
            m_timeStartTime = DateTime.Now;
            m_lStartTimeStamp = System.Diagnostics.Stopwatch.GetTimestamp();
        }

        private void OnDestroy()
        {
            // Set first, so any trace call made during or after teardown returns early instead of
            // touching the closed socket.
            m_bApplicationIsQuitting = true;

            if (m_clientSocket != null)
            {
                m_clientSocket.Close();
                m_clientSocket = null;
            }
            eConnectState = EConnectionState.NotConnected;
        }

        /// <summary>
        /// Init XTrace also allowing to release it if no XTrace is wanted
        /// </summary>
        /// <param name="bUseXTrace"></param>
        public static void InitializeXTrace(bool bUseXTrace)
        {
            // Passing false makes every entry point return at once. If this happens before Awake,
            // no buffer, encoding or socket is created.
            m_bUseXTrace = bUseXTrace;
        }

        private void Awake()
        {
            // After OnDestroy the static flag stays set, so a later instance never connects.
            if (m_bApplicationIsQuitting)
                return;
            eConnectState = EConnectionState.NotConnected;

            if (m_bUseXTrace)
            {
                m_readBuffer = new byte[READBUFFER_SIZE];
                m_encoding = new UnicodeEncoding();
                // Blocks for up to 10 seconds while connecting; on success the state is Connected
                // before Awake returns.
                ConnectToXTraceServer();
            }

            enabled = true;
            m_bRunning = true;
        }


        private double XTraceGetTime()
        {
            // Converts Stopwatch ticks to microseconds. With a frequency of 10,000,000 ticks per
            // second, a delta of 25,000 ticks gives 2,500 microseconds.
            long tickDelta = System.Diagnostics.Stopwatch.GetTimestamp() - m_lStartTimeStamp;
            double microsecs = tickDelta * 1000000.0 / System.Diagnostics.Stopwatch.Frequency;

            return microsecs;
        }

        /// <summary>
        /// Send the application name to XTrace, which opens a new window with it
        /// </summary>
        private void SendAppName()
        {
            // Message layout: six ushort header fields (12 bytes), then the app name as
            // zero-terminated UTF-16. For "TP", 2 characters give 4 bytes plus 2 for the
            // terminator, so totalByteCount is 12 + 6 = 18.
            byte[] msgArray = new byte[512];
            ushort[] uHeader = new ushort[32];
            int sAppNameByteCount = m_encoding.GetByteCount(m_sAppName) + 2;
            int totalByteCount = 12 + sAppNameByteCount;

            // Initialize the Buffer with zeroes
            Array.Clear(msgArray, 0, totalByteCount + 2);
            uHeader[0] = (ushort)(totalByteCount);
            uHeader[1] = (ushort)0;                     // version
            uHeader[2] = (ushort)XTRACEMSG.APPNAME;            // XTrace command (XTASK_APPNAME)
            uHeader[3] = (ushort)1;                     // Unityinsert
            uHeader[4] = (ushort)3;                     // AGENT   2-DISTRIBUTED   3-CONTROL
            uHeader[5] = (ushort)7;                     // remote app
            // Copies the first six header ushorts (12 bytes); the remaining header entries are not
            // sent.
            Buffer.BlockCopy(uHeader, 0, msgArray, 0, 12);
            m_encoding.GetBytes(m_sAppName, 0, m_sAppName.Length, msgArray, 12);
            // Sends no state check of its own, so EndConnect calls it while the state is still
            // AttemptingConnect.
            XTraceSendMessage(msgArray, totalByteCount);
        }

        /// <summary>
        /// Add a new line of text to XTrace
        /// </summary>
        /// <param name="sTraceLine"></param>
        private void AddNewLine(string sPrefix, string sTraceLine)
        {
            // Without a live connection, or with tracing disabled, the raw line (without prefix)
            // is echoed to the Unity console in the editor and dropped in a player.
            if (m_bApplicationIsQuitting || eConnectState != EConnectionState.Connected || !m_bUseXTrace)
            {
                if (Application.isEditor)
                    Debug.Log(sTraceLine);
                return;
            }

            ushort[] uHeader = new ushort[32];
            int sPrefixByteCount = m_encoding.GetByteCount(sPrefix) + 2;
            int sTraceByteCount = m_encoding.GetByteCount(sTraceLine) + 2;
            // Fixed part is 22 bytes: three ushorts (6), the thread id (8) and the timestamp (8).
            // For prefix "XTrace" (12+2 bytes) and line "----------" (20+2 bytes), the total is 22
            // + 14 + 22 = 58.
            int totalByteCount = 22 + sPrefixByteCount + sTraceByteCount;
            // The buffer holds two bytes beyond the length that is sent.
            byte[] msgArray = new byte[totalByteCount + 2];
            // Only the first element of each array is copied (8 bytes each); the second stays
            // unsent.
            ulong[] uID = new ulong[2];
            double[] uTimeStamp = new double[2];

            // Identifies the calling managed thread, so lines from different threads carry
            // different ids.
            uID[0] = (ulong)System.Threading.Thread.CurrentThread.ManagedThreadId;
            uTimeStamp[0] = XTraceGetTime();
            uTimeStamp[1] = 0;

            // Initialize the Buffer with zeroes
            Array.Clear(msgArray, 0, totalByteCount +  2);
            uHeader[0] = (ushort)(totalByteCount);
            uHeader[1] = (ushort)XTRACEMSG.NEWMESSAGE;                     // XTrace command (XTASK_NEWMESSAGE)
            uHeader[2] = (ushort)4;                     // newmessage no tabname
            Buffer.BlockCopy(uHeader, 0, msgArray, 0, 6);
            Buffer.BlockCopy(uID, 0, msgArray, 6, 8);
            Buffer.BlockCopy(uTimeStamp, 0, msgArray, 14, 8);
            // The prefix starts at byte 22 and the line right after the prefix's terminator; both
            // terminators are the zeros left by Array.Clear.
            m_encoding.GetBytes(sPrefix, 0, sPrefix.Length, msgArray, 22);
            m_encoding.GetBytes(sTraceLine, 0, sTraceLine.Length, msgArray, 22 + sPrefixByteCount);
            XTraceSendMessage(msgArray, totalByteCount);
        }

        /// <summary>
        /// Add a new tab (window) in XTrace, and a new line to it
        /// </summary>
        /// <param name="sTabName"></param>
        /// <param name="sTraceLine"></param>
        private void AddNewLineTab(string sTabName, string sTraceLine)
        {
            // Unlike AddNewLine, this variant writes nothing to the console when tracing is
            // disabled.
            if (!m_bUseXTrace)
                return;

            if (m_bApplicationIsQuitting || eConnectState != EConnectionState.Connected)
            {
                if (Application.isEditor)
                {
                    string color = "";
                    // Lines starting with '#' plus a marker character get Unity rich-text color in
                    // the console, e.g. "#!..." shows red and "#>..." dark blue; any other line is
                    // logged plain.
                    if(sTraceLine.Length > 1 && sTraceLine[0] == '#')
                    {
                        if (sTraceLine[1] == '>')
                            color = "darkblue";
                        else if (sTraceLine[1] == '-')
                            color = "green";
                        else if (sTraceLine[1] == '?')
                            color = "purple";
                        else if (sTraceLine[1] == '!')
                            color = "red";
                        else if (sTraceLine[1] == '=')
                            color = "maroon";
                        else if (sTraceLine[1] == '@')
                            color = "#006000ff";
                        else if (sTraceLine[1] == '#')
                            color = "#606000ff";
                    }
                    // An empty color means no marker matched, so the line is logged without color
                    // tags.
                    if (color.Length > 1)
                    {
                        Debug.Log(sTabName + ": <color=" + color + ">" + sTraceLine + "</color>");
                    }
                    else
                        Debug.Log(sTabName + ": " + sTraceLine);
                }
                return;
            }

            ushort[] uHeader = new ushort[32];
            int sTabByteCount = m_encoding.GetByteCount(sTabName) + 2;
            int sTraceByteCount = m_encoding.GetByteCount(sTraceLine) + 2;
            // Same layout as AddNewLine, with the tab name in place of the prefix at byte 22.
            int totalByteCount = 22 + sTabByteCount + sTraceByteCount;
            byte[] msgArray = new byte[totalByteCount + 2];
            ulong[] uID = new ulong[2];
            double[] uTimeStamp = new double[2];

            uID[0] = (ulong)System.Threading.Thread.CurrentThread.ManagedThreadId;
            uTimeStamp[0] = XTraceGetTime();
            uTimeStamp[1] = 0;

            // Initialize the Buffer with zeroes
            Array.Clear(msgArray, 0, totalByteCount + 2);
            uHeader[0] = (ushort)(totalByteCount);
            uHeader[1] = (ushort)XTRACEMSG.NEWTABMESSAGE;                     // XTrace command (XTASK_NEWTABMESSSAGE)
            uHeader[2] = (ushort)4;                     // newmessage no tabname
            Buffer.BlockCopy(uHeader, 0, msgArray, 0, 6);
            Buffer.BlockCopy(uID, 0, msgArray, 6, 8);
            Buffer.BlockCopy(uTimeStamp, 0, msgArray, 14, 8);
            m_encoding.GetBytes(sTabName, 0, sTabName.Length, msgArray, 22);
            m_encoding.GetBytes(sTraceLine, 0, sTraceLine.Length, msgArray, 22 + sTabByteCount);
            XTraceSendMessage(msgArray, totalByteCount);
        }

        /// <summary>
        /// Add a new tab (window) in XTrace with WHERE prefix, and a new line to it
        /// </summary>
        /// <param name="sTabName"></param>
        /// <param name="sTraceLine"></param>
        private void AddNewLineTabPrefix(string sTabName, string sPrefix, string sTraceLine)
        {
            // Tracing disabled means silence here, even in the editor.
            if(!m_bUseXTrace)
                return;
            
            if (m_bApplicationIsQuitting || eConnectState != EConnectionState.Connected)
            {
                if (Application.isEditor)
                {
                    string color = "";
                    if (sTraceLine.Length > 1 && sTraceLine[0] == '#')
                    {
                        if (sTraceLine[1] == '>')
                            color = "darkblue";
                        else if (sTraceLine[1] == '-')
                            color = "green";
                        else if (sTraceLine[1] == '?')
                            color = "purple";
                        else if (sTraceLine[1] == '!')
                            color = "red";
                        else if (sTraceLine[1] == '=')
                            color = "maroon";
                        else if (sTraceLine[1] == '@')
                            color = "#006000ff";
                        else if (sTraceLine[1] == '#')
                            color = "#606000ff";
                    }
                    if (color.Length > 1)
                    {
                        // The console fallback shows tab and line but omits the prefix.
                        Debug.Log(sTabName + ": <color=" + color + ">" + sTraceLine + "</color>");
                    }
                    else
                        Debug.Log(sTabName + ": " + sTraceLine);
                }
                return;
            }

            ushort[] uHeader = new ushort[32];
            int sTabByteCount = m_encoding.GetByteCount(sTabName) + 2;
            int sPrefixByteCount = m_encoding.GetByteCount(sPrefix) + 2;
            int sTraceByteCount = m_encoding.GetByteCount(sTraceLine) + 2;
            // Three zero-terminated strings follow the 22-byte fixed part in the order tab,
            // prefix, line. With tab "TPMngd" (12+2), prefix "PMUtils" (14+2) and line "ok" (4+2),
            // the total is 22 + 14 + 16 + 6 = 58.
            int totalByteCount = 22 + sTabByteCount + sPrefixByteCount + sTraceByteCount;
            byte[] msgArray = new byte[totalByteCount + 2];
            ulong[] uID = new ulong[2];
            double[] uTimeStamp = new double[2];

            uID[0] = (ulong)System.Threading.Thread.CurrentThread.ManagedThreadId;
            uTimeStamp[0] = XTraceGetTime();
            uTimeStamp[1] = 0;

            // Initialize the Buffer with zeroes
            Array.Clear(msgArray, 0, totalByteCount + 2);
            uHeader[0] = (ushort)(totalByteCount);
            uHeader[1] = (ushort)XTRACEMSG.NEWTABMESSAGEPREFIX;                     // XTrace command (XTASK_NEWTABPREFIX)
            uHeader[2] = (ushort)4;                     // newmessage no tabname
            Buffer.BlockCopy(uHeader, 0, msgArray, 0, 6);
            Buffer.BlockCopy(uID, 0, msgArray, 6, 8);
            Buffer.BlockCopy(uTimeStamp, 0, msgArray, 14, 8);
            m_encoding.GetBytes(sTabName, 0, sTabName.Length, msgArray, 22);
            m_encoding.GetBytes(sPrefix, 0, sPrefix.Length, msgArray, 22 + sTabByteCount);
            m_encoding.GetBytes(sTraceLine, 0, sTraceLine.Length, msgArray, 22 + sTabByteCount + sPrefixByteCount);
            XTraceSendMessage(msgArray, totalByteCount);
        }

        /// <summary>
        /// Connect to the XTrace server running on this machine
        /// </summary>
        private void ConnectToXTraceServer()
        {
            // Connects only from NotConnected; in any other state the call does nothing.
            if (eConnectState == EConnectionState.NotConnected)
            {
                // Create the client
                m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    // EndConnect is called right here instead of from a callback, so trace lines
                    // issued just after Awake already go over the socket.
                    eConnectState = EConnectionState.AttemptingConnect;
                    // EndConnect aqui mismo: las trazas de justo despues ya van conectadas
                    IAsyncResult oConnect = m_clientSocket.BeginConnect(sXTraceServerIP, iXTraceServerPort, null, null);
                    // Waits at most 10 seconds for the connect; on timeout the socket is closed
                    // and a warning logged.
                    if (!oConnect.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10)))
                    {
                        m_clientSocket.Close();
                        UnityEngine.Debug.LogWarning(string.Format("Client unable to connect. Failed"));
                    }
                    else
                        EndConnect(oConnect);
                }
                catch (Exception e)
                {
                    // Any exception from starting the connect leaves the state NotConnected, so
                    // later lines fall back to the console.
                    eConnectState = EConnectionState.NotConnected;
                    UnityEngine.Debug.LogWarning(string.Format("Client exception on beginconnect: {0} {1}", e.Message, sXTraceServerIP));
                }
            }
        }

        /// <summary>
        /// Successfully connected to  XTrace server.
        /// Sends application name, opens up first tab and logs
        /// </summary>
        /// <param name="iar"></param>
        private void EndConnect(IAsyncResult iar)
        {
            try
            {
                // Rethrows a connect failure, which is caught below and turns into a warning.
                m_clientSocket.EndConnect(iar);
            }
            catch (Exception e)
            {
                eConnectState = EConnectionState.NotConnected;
                UnityEngine.Debug.LogWarning(string.Format("Client exception on endconnect: {0} {1}", e.Message, sXTraceServerIP));
                return;
            }
            // Turns off Nagle batching so each small trace message is sent without delay.
            m_clientSocket.NoDelay = true;
            Debug.Log("XTrace4 connected");
            SendAppName();

            // Must follow SendAppName and precede the banner: AddNewLine drops lines unless the
            // state is Connected, while SendAppName does not check it.
            eConnectState = EConnectionState.Connected;
            // Ten separator lines, then a banner with local time, OS version and app name mark the
            // start of this session in the viewer.
            for (int i = 0; i < 10; i++)
                AddNewLine(m_sXTPrefix, @"----------");
            AddNewLine(m_sXTPrefix, @"#>---------------------------------------------------------------");
            DateTime dNow = System.DateTime.Now;
            AddNewLine(m_sXTPrefix,      @"#>   " + dNow.ToString());
            AddNewLine(m_sXTPrefix,      @"#>   " + Environment.OSVersion.ToString());
            AddNewLine(m_sXTPrefix,      @"#>   " + m_sAppName);
            AddNewLine(m_sXTPrefix,      @"#>---------------------------------------------------------------");
            // Keeps one receive pending so a server close or socket error reaches LoseConnection.
            BeginReceiveData();
        }

        /// <summary>
        /// Begins the asynchronous receive of data
        /// </summary>
        private void BeginReceiveData()
        {
            // Every receive reuses the same buffer; its contents are ignored.
            m_clientSocket.BeginReceive(m_readBuffer, 0, m_readBuffer.Length, SocketFlags.None, new AsyncCallback(EndReceiveData), null);
        }

        /// <summary>
        /// Finish asynchronous read. Data ignored
        /// </summary>
        /// <param name="iar"></param>
        private void EndReceiveData(IAsyncResult iar)
        {
            try
            {
                // EndReceive returns 0 when the server closes the connection gracefully; any
                // positive count just re-arms the receive.
                if (m_clientSocket.EndReceive(iar) > 0)
                {
                    BeginReceiveData();
                    return;
                }
                LoseConnection("closed by the server");
            }
            catch (Exception e)
            {
                LoseConnection(e.Message);
            }
        }

        /// <summary>
        /// The XTrace server went away: later trace lines are dropped, as when there was no server
        /// </summary>
        private void LoseConnection(string sReason)
        {
            // Guard so that several failing sends or receives report and close only once.
            if (eConnectState == EConnectionState.NotConnected)
                return;
            eConnectState = EConnectionState.NotConnected;
            UnityEngine.Debug.LogWarning(string.Format("Client connection lost: {0} {1}", sReason, sXTraceServerIP));
            m_clientSocket.Close();
        }

        // Start of preparing XTrace functions

        public static void XTRACEX(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine)
        {
            // Reads Instance only after both static checks, so a disabled or destroyed tracer is
            // never touched.
            if (!m_bUseXTrace || m_bApplicationIsQuitting)
                return;
            // Example: with the default threshold VeryVerbose (7), every level passes.
            if (eVerboseLevel <= Instance.g_iVerbosityLevel)
                Instance.AddNewLineTabPrefix(sTabName, sPrefix, strLine);
        }

        public static void XTRACEX(string sTabName, string sPrefix, string strLine)
        {
            if (!m_bUseXTrace || m_bApplicationIsQuitting)
                return;
            // No verbosity filter: these lines are always sent.
            Instance.AddNewLineTabPrefix(sTabName, sPrefix, strLine);
        }

        public static void XTRACEX(string strLine)
        {
            if (!m_bUseXTrace || m_bApplicationIsQuitting)
                return;
            // Goes to the untabbed message with the fixed prefix "XTGlobal"; the editor console
            // fallback still applies.
            Instance.AddNewLine("XTGlobal", strLine);
        }


        private void XTraceSendMessage(byte[] msgArray, int len)
        {
            try
            {
                // Asynchronous: the call returns before the bytes are written, and a failure to
                // start the send drops the connection.
                m_clientSocket.BeginSend(msgArray, 0, len, SocketFlags.None, new AsyncCallback(EndSend), msgArray);
            }
            catch (Exception e)
            {
                LoseConnection(e.Message);
            }
        }

        private void EndSend(IAsyncResult iar)
        {
            try
            {
                // A failed send also drops the connection, so later lines go to the console
                // fallback.
                m_clientSocket.EndSend(iar);
            }
            catch (Exception e)
            {
                LoseConnection(e.Message);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (m_bRunning)
            {
            }
        }

        /// <summary>
        /// Basic XTRACEF tab, fileprefix and string 
        /// Trace to all tabs with no separator
        /// </summary>
        public static void XTRACEF(string sTabName, string sPrefix, string strLine)
        {
            // Checked here as well as in XTRACEX, so a disabled tracer returns before any
            // formatting.
            if (!m_bUseXTrace)
                return;
            XTRACEX(sTabName, sPrefix, strLine);
        }

        public static void XTRACEF(string sTabName, string sPrefix, string strLine, System.Object oParam1)
        {
            if (!m_bUseXTrace)
                return;
            // The string is formatted before XTRACEX checks the quitting flag. A format string
            // with more placeholders than arguments, such as "{0} {1}" here, throws
            // FormatException.
            XTRACEX(sTabName, sPrefix, String.Format(strLine, oParam1));
        }

        public static void XTRACEF(string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(sTabName, sPrefix, String.Format(strLine, oParam1, oParam2));
        }

        public static void XTRACEF(string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3));
        }

        public static void XTRACEF(string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3, System.Object oParam4)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3, oParam4));
        }

        public static void XTRACEF(string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3, System.Object oParam4, System.Object oParam5)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3, oParam4, oParam5));
        }

        // Leveled verbose logs

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine)
        {
            if (!m_bUseXTrace)
                return;
            // Leveled versions defer the verbosity check to XTRACEX, which reads it from the
            // shared instance.
            XTRACEX(eVerboseLevel, sTabName, sPrefix, strLine);
        }

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine, System.Object oParam1)
        {
            if (!m_bUseXTrace)
                return;
            // Formatting happens before the verbosity check, so its cost is paid even for lines
            // that are then dropped.
            XTRACEX(eVerboseLevel, sTabName, sPrefix, String.Format(strLine, oParam1));
        }

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(eVerboseLevel, sTabName, sPrefix, String.Format(strLine, oParam1, oParam2));
        }

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(eVerboseLevel, sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3));
        }

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3, System.Object oParam4)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(eVerboseLevel, sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3, oParam4));
        }

        public static void XTRACEF(EVerbosity eVerboseLevel, string sTabName, string sPrefix, string strLine, System.Object oParam1, System.Object oParam2, System.Object oParam3, System.Object oParam4, System.Object oParam5)
        {
            if (!m_bUseXTrace)
                return;
            XTRACEX(eVerboseLevel, sTabName, sPrefix, String.Format(strLine, oParam1, oParam2, oParam3, oParam4, oParam5));
        }
    }
}
