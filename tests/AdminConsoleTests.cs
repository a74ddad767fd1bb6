/*
 * Tests the Cacadu plugin administration console: parsing of name=value arguments, the choice of
 * running option, the run option's checks, decoding a card text file to XML in the tfsdm mode, and
 * refusal of a second process. The program's Main stops at a licence check, so RunBehindLicence
 * performs the steps that follow that check, with Console.Out redirected, and each test reads the
 * console text it returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Admin;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.ArgumentOption;
using Xunit;

namespace Tests
{
    public class AdminConsoleTests
    {
        /// <summary>
        /// Resolved by name from PluginArgument's assembly; it is used for the licence check and to
        /// create the instance that Gui.Call is given, together with the method name
        /// __DisplayError.
        /// </summary>
        static readonly Type Program = typeof(PluginArgument).Assembly.GetType("Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.Program");

        /// <summary>What Main does after its licence check, with the console captured.</summary>
        static string RunBehindLicence(params string[] args)
        {
            var output = new StringWriter();
            // The previous writer is kept so the finally block restores it even when the run
            // throws; otherwise later tests would keep writing into this StringWriter.
            TextWriter original = Console.Out;
            Console.SetOut(output);
            try
            {
                PluginArgument plugins = null;
                // Any constructor exception counts as bad arguments: only the help text is
                // printed, with neither the start banner nor the end banner.
                try { plugins = new PluginArgument(args); } catch (Exception) { }
                if (plugins == null)
                {
                    Console.Write(PluginArgument.GetArgumentHelpString());
                    return output.ToString();
                }
                Console.Write("Program został uruchomiony!\n\n");
                try { plugins.RunningOption.Run(plugins.GetAdditionalArgumentList()); }
                catch (Exception ex) { Gui.Call(Activator.CreateInstance(Program, true), "__DisplayError", ex, plugins.RunningOption); }
                Console.Write("Program zakończył działanie!");
            }
            finally { Console.SetOut(original); }
            return output.ToString();
        }

        [Fact]
        public void Admin_StopsAtTheLicenceCheck()
        {
            // LicenseManager.Validate throws LicenseException when no licence can be granted for
            // the type, which is why the other tests run the steps after the check themselves.
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(Program));
        }

        [Fact]
        public void ArgumentInfo_SplitsNameAndValue()
        {
            ArgumentInfo arg = ArgumentInfo.ToArgument("n=wtyczka");
            Assert.Equal("n", arg.Name);
            Assert.Equal("wtyczka", arg.Value);
            // ToString joins the arguments as name=value pairs separated by one space.
            Assert.Equal("n=wtyczka m=x", ArgumentInfo.ToString(new[] { arg, new ArgumentInfo("m", "x") }));
            // A missing '=', an empty name or a second '=' each throw ArgumentException.
            Assert.Throws<ArgumentException>(() => ArgumentInfo.ToArgument("n"));
            Assert.Throws<ArgumentException>(() => ArgumentInfo.ToArgument("=x"));
            Assert.Throws<ArgumentException>(() => ArgumentInfo.ToArgument("a=b=c"));
        }

        [Fact]
        public void PluginArgument_AcceptsOnlyTheRunOption()
        {
            // The o=run pair selects PluginArgumentOptionRun and is removed; the remaining pairs
            // come back in their original order as the additional arguments.
            var run = new PluginArgument(new[] { "o=run", "n=x", "m=y" });
            Assert.IsType<PluginArgumentOptionRun>(run.RunningOption);
            Assert.Equal(new[] { "n=x", "m=y" }, run.GetAdditionalArgumentList());
            Assert.Empty(new PluginArgument(new[] { "o=run" }).GetAdditionalArgumentList());
            // An empty list, an unknown option value and a wrong option name each throw, and each
            // gives the option help. The help's example line names xunit.console.exe, the
            // executable that runs these tests.
            foreach (var bad in new[] { new string[0], new[] { "o=xyz" }, new[] { "x=run" } })
            {
                Assert.Throws<ArgumentException>(() => new PluginArgument(bad));
                string help = RunBehindLicence(bad);
                Assert.Contains("Dostępne opcje programu:", help);
                Assert.Contains("1. o=run", help);
                Assert.Contains("*** Umożliwia wywołanie określonej wtyczki ***", help);
                Assert.Contains("- Przykład zastosowania opcji: xunit.console.exe o=run n=jakas_wtyczka", help);
            }
        }

        [Fact]
        public void Run_ChecksPluginModeAndArgumentCount()
        {
            var run = new PluginArgumentOptionRun();
            // The argument count is checked first; the message gives the minimum of 2.
            Assert.Equal("Wymagana minimalna liczba argumentów wynosi: 2", Assert.Throws<ArgumentException>(() => run.Run(new[] { "n=CacaduTextDecoder" })).Message);
            // Order matters: n has to come before m, so this swapped pair is rejected.
            Assert.Throws<ArgumentException>(() => run.Run(new[] { "m=tfsdm", "n=CacaduTextDecoder" }));
            Assert.Contains("Ściezka wtyczek to: " + Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetPluginDirectory(),
                Assert.Throws<Exception>(() => run.Run(new[] { "n=Brak", "m=tfsdm" })).Message);
            Assert.StartsWith("Błęda nazwa argumentu. Musi być: m", Assert.Throws<ArgumentException>(() => run.Run(new[] { "n=CacaduTextDecoder", "x=tfsdm" })).Message);
            // tfsdm needs exactly two further arguments, the input and output paths; one extra
            // argument is rejected with the required count.
            Assert.Contains("(wymagana liczba: 2)", Assert.Throws<ArgumentException>(() => run.Run(new[] { "n=CacaduTextDecoder", "m=tfsdm", "a.txt" })).Message);
            Assert.Equal("Tryb cichego wywołania dekodowania tekstu", run.GetDescription(false));
        }

        [Fact]
        public void Tfsdm_DecodesATextFileToXml()
        {
            // A GUID in the name keeps repeated or parallel runs from reading each other's output.
            string output = Path.Combine(Path.GetTempPath(), "tfsdm-" + Guid.NewGuid() + ".xml");
            string console = RunBehindLicence("o=run", "n=CacaduTextDecoder", "m=tfsdm", TextDecodingTests.Data("card.txt"), output);
            Assert.Equal("Program został uruchomiony!\n\nProgram zakończył działanie!", console);
            string expected = Path.GetTempFileName();
            // The expected XML is written by calling the decoder library directly, so the console
            // mode must produce text identical to it.
            var card = new Studio.Projects.ALBEVO.Cacadu.Plugin.Library.RegistrationCardTextDecoder().Decode(File.ReadAllText(TextDecodingTests.Data("card.txt")));
            Studio.Projects.ALBEVO.Cacadu.Plugin.Library.RegistrationCardTextDecoder.GetFromZetoRegistrationCard(card).WriteXml(expected);
            Assert.Equal(File.ReadAllText(expected), File.ReadAllText(output));
            Assert.Contains("<NumerDR>BA 1234567</NumerDR>", File.ReadAllText(output));

            // a bare file name is written to the working folder
            string folder = Directory.GetCurrentDirectory();
            // The working folder is process-wide, so it is restored in finally for the tests that
            // follow.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try
            {
                // The file is deleted first so the comparison can only see a file written by this
                // run.
                File.Delete("tfsdm-wynik.xml");
                Assert.Equal("Program został uruchomiony!\n\nProgram zakończył działanie!", RunBehindLicence("o=run", "n=CacaduTextDecoder", "m=tfsdm", TextDecodingTests.Data("card.txt"), "tfsdm-wynik.xml"));
                Assert.Equal(File.ReadAllText(expected), File.ReadAllText("tfsdm-wynik.xml"));
            }
            finally { Directory.SetCurrentDirectory(folder); }
        }

        [Fact]
        public void Tfsdm_ReportsMissingFilesWithBothHelps()
        {
            // A missing input file, a missing output folder and too few paths are each reported as
            // "Wystąpił błąd:", followed by the general help and the help for the current call.
            // That call is echoed with the plugin name given as CacaduTextDecoder.dll.
            string missingInput = RunBehindLicence("o=run", "n=CacaduTextDecoder", "m=tfsdm", "/nie/ma/karty.txt", "/tmp/x.xml");
            Assert.Contains("Wystąpił błąd: Plik: /nie/ma/karty.txt nie istnieje!", missingInput);
            Assert.Contains("Dostępne opcje programu:", missingInput);
            Assert.Contains("--- AKTUALNE WYWOŁANIE WTYCZKI ---", missingInput);
            Assert.Contains("*** Tryb cichego wywołania dekodowania tekstu ***", missingInput);
            Assert.Contains("n=CacaduTextDecoder.dll m=tfsdm /nie/ma/karty.txt /tmp/x.xml", missingInput);
            string missingFolder = RunBehindLicence("o=run", "n=CacaduTextDecoder", "m=tfsdm", TextDecodingTests.Data("card.txt"), "/nie/ma/wynik.xml");
            Assert.Contains("Wystąpił błąd: Katalog: /nie/ma nie istnieje!", missingFolder);
            string tooFew = RunBehindLicence("o=run", "n=CacaduTextDecoder", "m=tfsdm");
            Assert.Contains("Wystąpił błąd: Przekazano zbyt małą liczbę", tooFew);
        }

        [Fact]
        public void Admin_RefusesASecondInstance()
        {
            // The admin executable is expected next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cacadu.Plugin.Admin.exe");
            // the running instance's hold on its lock file, as the first Cacadu.Plugin.Admin process takes it
            using (var first = new FileStream(Path.Combine(Path.GetTempPath(), "Cacadu.Plugin.Admin.instance"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                first.Lock(0, 1);
                // The second process is started under mono with its output redirected.
                var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
                using (Process second = Process.Start(start))
                {
                    // Standard input is closed at once, so any read from it in the child ends
                    // instead of blocking.
                    second.StandardInput.Close();
                    // All output is read before WaitForExit, so a full pipe cannot stall the
                    // child.
                    string output = second.StandardOutput.ReadToEnd();
                    second.WaitForExit();
                    Assert.StartsWith("Program jest już uruchomiony.", output);
                }
            }
        }
    }
}
