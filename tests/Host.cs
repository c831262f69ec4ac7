using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RyanaTests
{
    /// <summary>Runs the host (example/) as the program starts, one process a scenario, with typed commands.</summary>
    public static class Host
    {
        public static string Run(string commands, string prefs = null, IDictionary<string, string> env = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Ryana.dll") + "\"" + (prefs != null ? " --prefs \"" + prefs + "\"" : ""))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["LANG"] = "en_US.UTF-8";
            if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
            using Process p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "host did not end");
            return output;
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
