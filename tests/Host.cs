using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace RyanaTests
{
    /// <summary>Runs the host (example/) as the program starts, one process a scenario, with typed commands.</summary>
    public static class Host
    {
        /// <summary>This test run's own loopback address for the XTrace viewer (the game's port 27027 there may be taken by another program).</summary>
        public static readonly string ViewerAddress = "127.0.0." + (2 + Environment.ProcessId % 250);

        public static string Run(string commands, string prefs = null, IDictionary<string, string> env = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Ryana.dll") + "\"" + " --seed 7" + (prefs != null ? " --prefs \"" + prefs + "\"" : ""))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["LANG"] = "en_US.UTF-8";
            psi.Environment["XTRACE_SERVER_IP"] = ViewerAddress;
            if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
            using Process p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "host did not end");
            Assert.Equal(0, p.ExitCode);
            return output;
        }

        /// <summary>Runs the host while the XTrace viewer stand-in listens on <see cref="ViewerAddress"/>:27027 (the game's port) and returns
        /// what the viewer printed once it holds <paramref name="awaited"/>.</summary>
        public static string WithViewer(string commands, string prefs, string awaited, out string output)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "XTraceServer.dll") + "\" 27027")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["XTRACE_SERVER_IP"] = ViewerAddress;
            StringBuilder traces = new StringBuilder();
            using ManualResetEventSlim listening = new ManualResetEventSlim();
            using Process viewer = Process.Start(psi);
            viewer.OutputDataReceived += (_, e) => { lock (traces) traces.AppendLine(e.Data); };
            viewer.ErrorDataReceived += (_, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.Set(); };
            viewer.BeginOutputReadLine();
            viewer.BeginErrorReadLine();
            try
            {
                for (int i = 0; !listening.Wait(100); i++)
                    Assert.False(viewer.HasExited || i > 300, "the viewer did not start listening on " + ViewerAddress + ":27027");
                output = Run(commands, prefs);
                for (int i = 0; i < 100; i++, Thread.Sleep(100))
                    lock (traces) if (traces.ToString().Contains(awaited)) break;
            }
            finally
            {
                if (!viewer.HasExited) viewer.Kill();
                viewer.WaitForExit();
            }
            lock (traces) return traces.ToString();
        }

        /// <summary>A prefs file for the host, with the given saved values (name=int).</summary>
        public static string Prefs(params string[] values)
        {
            string path = Path.GetTempFileName();
            List<string> lines = new List<string>();
            foreach (string v in values) { string[] kv = v.Split('='); lines.Add("int\t" + kv[0] + "\t" + kv[1]); }
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
