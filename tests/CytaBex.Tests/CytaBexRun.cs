using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Security;

namespace CytaBex.Tests
{
    /// <summary>
    /// Runs CytaBex.exe as the calling program does: writes a parameter file, starts the process, reads the result file.
    /// </summary>
    static class CytaBexRun
    {
        /// <summary>A new, empty data folder for the stand-in service; the stand-in seeds it on first use.</summary>
        public static string NewDataFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "cytabex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Parameters are name/value pairs; "res_file" is added. Returns the result file's text.</summary>
        public static string Run(params string[] nameValues)
        {
            var work = Path.Combine(Path.GetTempPath(), "cytabex-run-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            var resFile = Path.Combine(work, "res.xml");
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><root><head/><body>");
            for (int i = 0; i < nameValues.Length; i += 2)
                sb.AppendFormat("<{0}>{1}</{0}>", nameValues[i], SecurityElement.Escape(nameValues[i + 1]));
            sb.AppendFormat("<res_file>{0}</res_file></body></root>", SecurityElement.Escape(resFile));
            var paramFile = Path.Combine(work, "params.xml");
            File.WriteAllText(paramFile, sb.ToString());
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CytaBex.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + paramFile + "\"") { UseShellExecute = false, WorkingDirectory = work };
            using (var p = Process.Start(psi))
            {
                p.WaitForExit(120000);
            }
            return File.Exists(resFile) ? File.ReadAllText(resFile, Encoding.Default) : null;
        }
    }
}
