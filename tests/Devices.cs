using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Starts a device stand-in from stubs/ (a Python script) for one test and stops it after.
    /// </summary>
    sealed class Device : IDisposable
    {
        readonly Process process;
        public readonly string Log = Path.GetTempFileName();

        public static string Repo
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..")); }
        }

        public Device(string script, string arguments, Func<bool> ready)
        {
            var start = new ProcessStartInfo("python3", "\"" + Path.Combine(Repo, "stubs", script) + "\" " + arguments + " --log \"" + Log + "\"") { UseShellExecute = false };
            process = Process.Start(start);
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!ready() && DateTime.Now < end) Thread.Sleep(50);
        }

        /// <summary>A Posnet printer on a pty linked as COM{number} in the working folder.</summary>
        public static Device Posnet(int number)
        {
            string link = Path.Combine(Directory.GetCurrentDirectory(), "COM" + number);
            if (File.Exists(link)) File.Delete(link);
            return new Device(Path.Combine("posnet-printer", "posnet_printer.py"), "--mazovia --link \"" + link + "\"", () => File.Exists(link));
        }

        /// <summary>A Novitus printer on TCP 127.0.0.1:{port} and on a pty linked as COM{number} in the working folder.</summary>
        public static Device Novitus(int port, int number)
        {
            string link = Path.Combine(Directory.GetCurrentDirectory(), "COM" + number);
            if (File.Exists(link)) File.Delete(link);
            var device = new Device(Path.Combine("novitus-printer", "novitus_printer.py"), "--port " + port + " --link \"" + link + "\"", () => File.Exists(link));
            Thread.Sleep(300);
            return device;
        }

        public string Received { get { return File.ReadAllText(Log); } }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }
}
