using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The database work of elzab and novitus, run as their users run them (the exe with its
    /// arguments), against the SQL Server stand-in and the printer stand-ins.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// This must match the port in Connection.
        /// </summary>
        const int SqlPort = 14331;
        internal const string Connection = "Data Source=127.0.0.1,14331;Initial Catalog=nex;User ID=sa;Password=nex";

        /// <summary>The SQL Server stand-in over the shipped schema and data.</summary>
        internal static Process SqlServer()
        {
            string database = Path.Combine(Device.Repo, "database");
            // The schema file is passed before the data file.
            var server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Device.Repo, "stubs", "sqlserver", "tds_server.py") + "\" --port " + SqlPort
                + " --log /dev/null \"" + Path.Combine(database, "nex_wyp.sql") + "\" \"" + Path.Combine(database, "nex_wyp_data.sql") + "\"") { UseShellExecute = false });
            // The loop waits up to 10 s, trying a TCP connect every 100 ms. The process is
            // returned even if it never accepted a connection, and the first query then fails.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                try { new TcpClient("127.0.0.1", SqlPort).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            return server;
        }

        internal static object Scalar(string sql)
        {
            // Pooling is off so that disposing really closes the connection. No connection is kept
            // across the server being killed and started again by another test.
            using (var connection = new SqlConnection(Connection + ";Pooling=false"))
            {
                connection.Open();
                // dok_DF comes back as a long, hence the 1L and 0L in the assertions. For
                // statements with no result set, this returns null.
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs a program of the test folder, as a user who saved the given settings (its user.config, where
        /// Mono's settings provider keeps it, under a home folder of its own), and waits for it to end.
        /// </summary>
        static int RunProgram(string exe, string settings, int seconds, params string[] args)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
            string home = Path.Combine(Path.GetTempPath(), "home-" + Guid.NewGuid());
            string hash = BitConverter.ToString(System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("file://" + path))).Replace("-", "").ToLowerInvariant();
            // For elzab.exe this gives <home>/.local/share/elzab/elzab.exe_Url_<hash>/user.config.
            string folder = Path.Combine(home, ".local", "share", Path.GetFileNameWithoutExtension(exe), exe + "_Url_" + hash);
            // This must name the program's settings class, e.g. "elzab.Properties.Settings", or
            // the saved values are not read.
            string section = Path.GetFileNameWithoutExtension(exe) + ".Properties.Settings";
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "user.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration><configSections>"
                + "<sectionGroup name=\"userSettings\" type=\"System.Configuration.UserSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\">"
                + "<section name=\"" + section + "\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" requirePermission=\"false\" />"
                + "</sectionGroup></configSections><userSettings><" + section + ">" + settings + "</" + section + "></userSettings></configuration>");
            string arguments = "\"" + path + "\"";
            foreach (string arg in args) arguments += " \"" + arg + "\"";
            var start = new ProcessStartInfo("mono", arguments) { UseShellExecute = false };
            // A new HOME per run keeps one run's saved settings away from other runs and from the
            // real user's.
            start.EnvironmentVariables["HOME"] = home;
            using (Process program = Process.Start(start))
            {
                // On timeout the program is killed and -1 is returned; the error-path test expects
                // exactly that.
                if (!program.WaitForExit(seconds * 1000)) { program.Kill(); return -1; }
                return program.ExitCode;
            }
        }

        /// <summary>
        /// The value goes in as is, without escaping, so it must already be valid XML text.
        /// </summary>
        static string Setting(string name, string value) { return "<setting name=\"" + name + "\" serializeAs=\"String\"><value>" + value + "</value></setting>"; }

        [Fact]
        public void Elzab_PrintsADocumentAndMarksItFiscalised()
        {
            using (Process sql = SqlServer())
            using (Device printer = Device.Posnet(7))
            {
                try
                {
                    // The arguments are the connection, document 101, "1", and the initials AB,
                    // which end the header frame.
                    Assert.Equal(0, RunProgram("elzab.exe", Setting("com", "7") + Setting("czasOczekiwanie", "0"), 60, Connection, "101", "1", "AB"));
                    string frames = printer.Received;
                    Assert.Contains("-> 0;3$h#PA 101/WYP/2026 - AB[CR]", frames);
                    int first = frames.IndexOf("-> 1;$l Wynajem Skoda Octavia WX 12345[CR]3 doba[CR]A/50/150/0/");
                    int second = frames.IndexOf("-> 2;$l Paliwo ON[CR]20 l[CR]A/6.5/130/0/");
                    int third = frames.IndexOf("-> 3;$l Fotelik dziecięcy[CR]1 szt.[CR]F/31.5/31.5/0/");
                    // Each IndexOf is -1 when its line is missing, so this also proves all three
                    // lines were sent, in this order.
                    Assert.True(first > 0 && second > first && third > second, frames);
                    Assert.DoesNotContain("Opony", frames);
                    Assert.Contains(" $N 1234567890 [CR] ", frames);
                    // 3 × 50 + 20 × 6.5 + 1 × 31.5 = 150 + 130 + 31.5 = 311.50.
                    Assert.Contains("paragon zamknięty, razem 311.50", frames);
                    Assert.Equal(1L, Scalar("select dok_DF from nex_wyp_dokumenty where dok_id = 101"));
                    // Only the printed document is marked; 102 stays 0 for the second part.
                    Assert.Equal(0L, Scalar("select dok_DF from nex_wyp_dokumenty where dok_id = 102"));

                    // when the document's lines cannot be read, nothing is printed or marked: the form
                    // shows the error and waits for the user (ended here after a while)
                    Scalar("alter table nex_wyp__sl_vat rename to nex_wyp__sl_vat_x");
                    // The form stays open, so the run hits the 8 s limit and returns -1.
                    Assert.Equal(-1, RunProgram("elzab.exe", Setting("com", "7") + Setting("czasOczekiwanie", "0"), 8, Connection, "102", "1", "AB"));
                    Assert.DoesNotContain("102/WYP", printer.Received);
                    Assert.Equal(0L, Scalar("select dok_DF from nex_wyp_dokumenty where dok_id = 102"));
                }
                finally { sql.Kill(); }
            }
        }

        [Fact]
        public void Novitus_PrintsADocumentAndRunsTheDailyReport()
        {
            using (Process sql = SqlServer())
            using (Device printer = Device.Novitus(6101, 9))
            {
                try
                {
                    string settings = Setting("rodzajPolaczenia", "Połączenie przez IP (sieć)") + Setting("ip", "127.0.0.1") + Setting("port", "6101");
                    Assert.Equal(0, RunProgram("novitus.exe", settings, 60, Connection, "102", "1", "XY"));
                    Assert.Contains("<pozycja nazwa=\"Wynajem samochodu - doba\" ilosc=\"1\" jednostka=\"doba\" stawka=\"A\" cena=\"123\" akcja=\"sprzedaz\" />", printer.Received);
                    Assert.Contains("<platnosc typ=\"gotowka\" akcja=\"dodaj\" wartosc=\"123\">", printer.Received);
                    Assert.Contains("paragon PA 102/WYP/2026 zamknięty, razem 123.00, kasjer XY", printer.Received);
                    Assert.Equal(1L, Scalar("select dok_DF from nex_wyp_dokumenty where dok_id = 102"));

                    // "RD" in the document id's place runs the daily report for today's date.
                    Assert.Equal(0, RunProgram("novitus.exe", settings, 60, Connection, "RD", "1", "XY"));
                    Assert.Contains("raport dobowy za " + DateTime.Now.ToString("dd-MM-yyyy"), printer.Received);
                }
                finally { sql.Kill(); }
            }
        }
    }
}
