/*
 * Tests the registration-card scanner plugin on a serial port: the saved port setting, the
 * translation of serial errors, the decoding of scanned text, the mode that writes a card to a
 * file, the main window's scan menu and the port settings dialog. Each test that reads a card
 * starts the scanner device from Device and saves its port with SavePort before the code under
 * test is created. It then sends card files with Send and raises the port's DataReceived by hand
 * through RaiseDataReceived. Card files come from TextDecodingTests.Data. Non-public constructors,
 * fields and handlers are reached by reflection.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.Decoding;
using Studio.Projects.ALBEVO.Cacadu.GUI;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Library;
using Xunit;

namespace Tests
{
    public class ScannerTests
    {
        /// <summary>
        /// Matches public and non-public instance members, which covers the private fields and
        /// protected methods reached below.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Mono never raises SerialPort.DataReceived: once the bytes wait on the port, raise it through
        /// the port's own OnDataReceived, from a worker thread as a serial port does.
        /// </summary>
        internal static void RaiseDataReceived(SerialPort port, int expectedBytes)
        {
            // Polls every 50 ms for up to 10 seconds. If time runs out, the event is raised anyway
            // with whatever bytes have arrived.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (port.BytesToRead < expectedBytes && DateTime.Now < end) Thread.Sleep(50);
            // SerialDataReceivedEventArgs has no public constructor, so its first declared
            // constructor is invoked with SerialData.Chars.
            var args = (SerialDataReceivedEventArgs)typeof(SerialDataReceivedEventArgs).GetConstructors(Any)[0].Invoke(new object[] { SerialData.Chars });
            // The Wait blocks the caller until every handler has run, so values set by the
            // handlers can be asserted right after this call.
            Task.Run(() => typeof(SerialPort).GetMethod("OnDataReceived", Any, null, new[] { typeof(SerialDataReceivedEventArgs) }, null).Invoke(port, new object[] { args })).Wait();
        }

        /// <summary>
        /// The byte length of a data file, used as the count that RaiseDataReceived waits for.
        /// </summary>
        static int Size(string name) { return (int)new FileInfo(TextDecodingTests.Data(name)).Length; }

        [Fact]
        public void PortConfig_RoundTripAndValidation()
        {
            string config = Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetPluginConfigFilePath(typeof(RegistrationCardScannerDecoderConfig));
            // With the plugin's config file deleted, the saved port reads as an empty string.
            File.Delete(config);
            Assert.Equal(string.Empty, RegistrationCardScannerDecoder.GetSavedPort());
            RegistrationCardScannerDecoder.SavePort("/dev/ttyS3");
            Assert.Equal("/dev/ttyS3", RegistrationCardScannerDecoder.GetSavedPort());
            // The port is stored as a port_name element in that config file.
            Assert.Contains("<port_name>/dev/ttyS3</port_name>", File.ReadAllText(config));

            // ValidatePort throws for a device path that does not exist. For an existing path it
            // returns the port without leaving it open.
            Assert.ThrowsAny<Exception>(() => RegistrationCardScannerDecoder.ValidatePort("/dev/ttyNIEMA"));
            using (Device scanner = Device.Scanner())
            {
                Assert.True(RegistrationCardScannerDecoder.IsPortAvailable(Device.ScannerPort));
                SerialPort port = RegistrationCardScannerDecoder.ValidatePort(Device.ScannerPort);
                Assert.False(port.IsOpen);
            }
        }

        [Fact]
        public void SerialErrors_AreTranslated()
        {
            Func<SerialError, string> translate = error =>
            {
                // The error args are built through their non-public constructor and then wrapped
                // in the plugin's own args type, which is what TranslateSerialRecivedError takes.
                var e = (SerialErrorReceivedEventArgs)typeof(SerialErrorReceivedEventArgs).GetConstructors(Any)[0].Invoke(new object[] { error });
                return RegistrationCardScannerDecoder.TranslateSerialRecivedError(new RegistrationCardScannerDecoderErrorSerialRecivedEventArgs(e));
            };
            Assert.Equal("The hardware detected a framing error.", translate(SerialError.Frame));
            Assert.Equal("The hardware detected a parity error.", translate(SerialError.RXParity));
            Assert.Equal("The application tried to transmit a character, but the output buffer was full.", translate(SerialError.TXFull));
        }

        [Fact]
        public void ScannedText_IsDecodedOrRefused()
        {
            using (Device scanner = Device.Scanner())
            {
                // The scanner's port is saved before the decoder is created, so the decoder reads
                // from the device.
                RegistrationCardScannerDecoder.SavePort(Device.ScannerPort);
                var decoder = new RegistrationCardScannerDecoder();
                DecodeResultInfo result = null;
                string error = null;
                decoder.RegistrationCardReciveCompleted += (s, e) => result = e.Data;
                decoder.RegistrationCardErrorDataRecived += (s, e) => error = e.ErrorMessage;
                decoder.DecodeAsynchronously();
                // The decoder's private port is taken out so the test can raise DataReceived on
                // it.
                var port = (SerialPort)Gui.Field(decoder, "__port");

                scanner.Send(TextDecodingTests.Data("card.txt"));
                RaiseDataReceived(port, Size("card.txt"));
                Assert.Equal("BA 1234567", result.NumerDR);

                // a card whose second half comes a moment after the first is read whole
                string text = File.ReadAllText(TextDecodingTests.Data("card.txt")), first = Path.GetTempFileName(), second = Path.GetTempFileName();
                // The card text is split into a 100-character head and the rest, written to two
                // temp files, and sent separately.
                File.WriteAllText(first, text.Substring(0, 100));
                File.WriteAllText(second, text.Substring(100));
                result = null;
                scanner.Send(first);
                // Waiting until exactly the head is buffered means the event below fires while
                // only 100 bytes are waiting.
                Assert.True(Gui.WaitFor(() => port.BytesToRead == 100));
                // The raise runs on its own task and returns once 100 bytes are there, and the
                // tail follows 40 ms later. Ending with no error and the full number shows that
                // the half card was not decoded on its own.
                Task read = Task.Run(() => RaiseDataReceived(port, 100));
                Thread.Sleep(40);
                scanner.Send(second);
                read.Wait();
                Assert.Null(error);
                Assert.Equal("BA 1234567", result.NumerDR);

                scanner.Send(TextDecodingTests.Data("card_damaged.txt"));
                RaiseDataReceived(port, Size("card_damaged.txt"));
                // A damaged card reaches the error event with the decompression message instead of
                // a result. Cancel then closes the port.
                Assert.Equal("Błąd dekompresji danych kodu AZTEC", error);
                decoder.Cancel();
                Assert.False(port.IsOpen);
            }
        }

        [Fact]
        public void Ssdm_WaitsForTheCardAndWritesIt()
        {
            using (Device scanner = Device.Scanner())
            {
                RegistrationCardScannerDecoder.SavePort(Device.ScannerPort);
                // A unique file name for each run, so an XML file left from an earlier run cannot
                // satisfy the check.
                string output = Path.Combine(Path.GetTempPath(), "ssdm-" + Guid.NewGuid() + ".xml");
                var mode = new Studio.Projects.ALBEVO.Cacadu.Plugin.Library.ExecuterMode.RegistrationCardScannerDecoderExecuterModeSD();
                Task run = Task.Run(() => mode.Run(new[] { output }));
                // Run blocks until a card or an error arrives, so it must still be running after
                // one second.
                Assert.False(run.Wait(1000));
                // the mode keeps its decoder to itself, so its port's DataReceived cannot be raised from
                // here: hand the mode the result that the decoder reports for a scanned card
                var card = new RegistrationCardTextDecoder().Decode(File.ReadAllText(TextDecodingTests.Data("card.txt")));
                // Wraps the converted card in the completed-event args and calls the mode's
                // private handler directly. Run then returns within 10 seconds, and its file holds
                // the card number.
                var received = new RegistrationCardScannerDecoderReciveCompletedEventArgs(RegistrationCardTextDecoder.GetFromZetoRegistrationCard(card));
                Gui.Call(mode, "__Scanner_RegistrationCardReciveCompleted", null, received);
                Assert.True(run.Wait(10000));
                Assert.Contains("<NumerDR>BA 1234567</NumerDR>", File.ReadAllText(output));

                // a serial error ends the wait with its message, thrown on the caller's thread
                Task failed = Task.Run(() => mode.Run(new[] { output }));
                Assert.False(failed.Wait(1000));
                var frame = (SerialErrorReceivedEventArgs)typeof(SerialErrorReceivedEventArgs).GetConstructors(Any)[0].Invoke(new object[] { SerialError.Frame });
                // The handler is called from a pool thread while Run waits on another. The
                // exception from Run reaches the test wrapped in the AggregateException that
                // Task.Wait raises, with the translated message inside.
                Task.Run(() => Gui.Call(mode, "__ScannerDecoder_RegistrationCardErrorRecived", null, new RegistrationCardScannerDecoderErrorSerialRecivedEventArgs(frame))).Wait();
                Assert.Equal("The hardware detected a framing error.", Assert.Throws<AggregateException>(() => failed.Wait(10000)).InnerException.Message);
                // so does text the decoder refuses
                Task refused = Task.Run(() => mode.Run(new[] { output }));
                Assert.False(refused.Wait(1000));
                // A data error follows the same path: the decoder's message becomes the exception
                // from Run.
                Task.Run(() => Gui.Call(mode, "__ScannerDecoder_RegistrationCardErrorDataRecived", null, new RegistrationCardErrorDataRecivedEventArgs("Błąd dekompresji danych kodu AZTEC"))).Wait();
                Assert.Equal("Błąd dekompresji danych kodu AZTEC", Assert.Throws<AggregateException>(() => refused.Wait(10000)).InnerException.Message);
            }
        }

        [Fact]
        public void MainWindow_ScansACard()
        {
            using (Device scanner = Device.Scanner())
                Gui.Run(() =>
                {
                    RegistrationCardScannerDecoder.SavePort(Device.ScannerPort);
                    frmApplication form = Gui.MainWindow(new frmSplashSceen());
                    form.Show();
                    Gui.Pump();
                    // The second top-level menu holds the Ze skanera item. Its first child starts
                    // a scan and its second cancels it.
                    var fromScanner = (ToolStripMenuItem)((ToolStripMenuItem)Gui.Field<MenuStrip>(form, "msMainMenu").Items[1]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Ze skanera");
                    ToolStripItem scan = fromScanner.DropDownItems[0], cancel = fromScanner.DropDownItems[1];
                    Assert.True(scan.Enabled && !cancel.Enabled);

                    bool scanning = false;
                    // The scan click shows a progress dialog and returns only after that dialog
                    // closes, so all work during the scan happens in this callback. The callback
                    // records the menu state and finds the plugin decoder's port through the
                    // plugin manager. It then sends the card and raises DataReceived on a task
                    // that is not waited on, so the dialog keeps running while the handler works.
                    Gui.OnNextDialog(progress =>
                    {
                        scanning = !scan.Enabled && cancel.Enabled;
                        var plugin = Studio.Projects.ALBEVO.Cacadu.Plugin.Manager.PluginManager.GetPluginByAssemblyName("CacaduScannerDecoder").Plugin.MainFormInitialization;
                        var port = (SerialPort)Gui.Field(Gui.Field(plugin, "__scannerDecoder"), "__port");
                        scanner.Send(TextDecodingTests.Data("card.txt"));
                        Task.Run(() => RaiseDataReceived(port, Size("card.txt")));
                    });
                    scan.PerformClick();
                    Assert.True(scanning);
                    // The scanned DR number appears in the form's first DR text box, and the
                    // scanner menu is enabled again.
                    Assert.Equal("BA 1234567", Gui.Field<TextBox>(form, "txtNumerDR1").Text);
                    Assert.True(menuEnabled(form));
                    // after a scan the port waits for the next card until Anuluj
                    Assert.True(cancel.Enabled);
                    // Cancel returns the two items to their idle state.
                    cancel.PerformClick();
                    Assert.True(scan.Enabled && !cancel.Enabled);

                    // Pressing Anuluj in the progress dialog stops a scan that has no card and
                    // leaves the menu as it was before.
                    Gui.OnNextDialog(progress => progress.Controls.OfType<Button>().Single(b => b.Text == "Anuluj").PerformClick());
                    scan.PerformClick();
                    Assert.True(scan.Enabled && !cancel.Enabled);
                    Gui.SetField(form, "__isClosingApp", true);
                    form.Close();
                });
        }

        [Fact]
        public void SettingsDialog_ListsChecksAndSavesAPort()
        {
            const string broken = "/dev/ttyUSB8";
            using (Device scanner = Device.Scanner())
                Gui.Run(() =>
                {
                    RegistrationCardScannerDecoder.SavePort(Device.ScannerPort);
                    // A dangling symlink gives the dialog a port name that exists but cannot be
                    // opened. The -sfn options replace a link left by an earlier run.
                    System.Diagnostics.Process.Start("ln", "-sfn /nonexistent-port " + broken).WaitForExit();
                    try
                    {
                        var settings = new frmScannerSettings();
                        settings.Show();
                        var ports = Gui.Field<ComboBox>(settings, "cmbAvailableCOMPorts");
                        // The list starts with a placeholder entry, and the saved scanner port is
                        // preselected.
                        Assert.Equal("Wybierz port z listy", ports.Items[0]);
                        Assert.Equal(Device.ScannerPort, ports.SelectedItem);
                        var accept = Gui.Field<Button>(settings, "btnZatwierdz");

                        // Accepting the placeholder shows a prompt instead of saving anything.
                        ports.SelectedIndex = 0;
                        Gui.DialogSeen pick = Gui.OnNextMessageBox("OK");
                        accept.PerformClick();
                        Assert.Equal("Wybierz port z listy", pick.Message);
                        // The broken port is refused with an error message, and the saved port
                        // stays the scanner's.
                        ports.SelectedItem = broken;
                        Gui.DialogSeen error = Gui.OnNextMessageBox("OK");
                        accept.PerformClick();
                        Assert.False(string.IsNullOrEmpty(error.Message));
                        Assert.Equal(Device.ScannerPort, RegistrationCardScannerDecoder.GetSavedPort());

                        // A different port is saved first, so the final check proves that the
                        // dialog itself wrote the scanner's port.
                        RegistrationCardScannerDecoder.SavePort("/dev/ttyS0");
                        ports.SelectedItem = Device.ScannerPort;
                        accept.PerformClick();
                        Assert.Equal(DialogResult.OK, settings.DialogResult);
                        Assert.Equal(Device.ScannerPort, RegistrationCardScannerDecoder.GetSavedPort());
                    }
                    finally { File.Delete(broken); }
                });
        }

        /// <summary>
        /// True when the second top-level menu item, the one that holds the scanner entries, is
        /// enabled.
        /// </summary>
        static bool menuEnabled(Form form) { return Gui.Field<MenuStrip>(form, "msMainMenu").Items[1].Enabled; }
    }
}
