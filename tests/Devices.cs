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
        public const string ScannerPort = "/dev/ttyUSB9";
        readonly Process process;
        public readonly string Log = Path.GetTempFileName();

        public static string Repo
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..")); }
        }

        /// <summary>Starts the script; "{log}" in the arguments stands for this device's log file.</summary>
        Device(string script, string arguments, string readyPath)
        {
            if (File.Exists(readyPath)) File.Delete(readyPath);
            var start = new ProcessStartInfo("python3", "\"" + Path.Combine(Repo, "stubs", script) + "\" " + arguments.Replace("{log}", Log))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            process = Process.Start(start);
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!File.Exists(readyPath) && DateTime.Now < end) Thread.Sleep(50);
            Thread.Sleep(200);
        }

        static string Com(int number) { return Path.Combine(Directory.GetCurrentDirectory(), "COM" + number); }

        /// <summary>A Posnet printer (or one switched off) on a pty linked as COM{number} in the working folder; its log shows Mazovia or Windows-1250 letters.</summary>
        public static Device Posnet(int number, bool mazovia = true, bool switchedOff = false)
        {
            return new Device(Path.Combine("posnet-printer", "posnet_printer.py"), (mazovia ? "--mazovia " : "") + (switchedOff ? "--wylaczona " : "") + "--link \"" + Com(number) + "\" --log \"{log}\"", Com(number));
        }

        /// <summary>A Novitus printer on TCP 127.0.0.1:{port} and on a pty linked as COM{number} in the working folder, answering the error query after delay seconds.</summary>
        public static Device Novitus(int port, int number, double delay = 0)
        {
            return new Device(Path.Combine("novitus-printer", "novitus_printer.py"), "--zwloka " + delay.ToString(System.Globalization.CultureInfo.InvariantCulture) + " --port " + port + " --link \"" + Com(number) + "\" --log \"{log}\"", Com(number));
        }

        /// <summary>The card scanner on a pty linked as /dev/ttyUSB9.</summary>
        public static Device Scanner()
        {
            return new Device(Path.Combine("scanner", "scanner.py"), "--link " + ScannerPort, ScannerPort);
        }

        /// <summary>Makes the scanner send the file's content.</summary>
        public void Send(string path)
        {
            process.StandardInput.WriteLine(path);
            process.StandardInput.Flush();
        }

        public string Received { get { return File.ReadAllText(Log); } }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }
}
