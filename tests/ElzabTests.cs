using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using pl.pelromex.PosnetThermalLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests of elzab's form, driven in process, and of the Posnet library it prints with.
    /// </summary>
    public class ElzabTests
    {
        static ApplicationSettingsBase Settings
        {
            // The settings class is reached by reflection; Reset and Reload below act on its
            // Default instance.
            get { return (ApplicationSettingsBase)typeof(elzab.Form1).Assembly.GetType("elzab.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>
        /// The form shown. The test runner's own arguments stand where the connection and the id go, so
        /// the document's two queries fail and say so.
        /// </summary>
        static elzab.Form1 Open()
        {
            var form = new elzab.Form1();
            // The hook is armed before Show, since both failing queries report while the form
            // opens. It closes the first box and arms the answer for the second. The filter leaves
            // other dialogs alone.
            Gui.OnNextDialog(box => { Gui.OnNextMessageBox("OK"); Gui.Click(box, "OK"); }, f => f.GetType().Name == "MessageBoxForm");
            form.Show();
            return form;
        }

        /// <summary>The form as started with id 0: the test document in both grids, no delay before the close.</summary>
        static elzab.Form1 TestDocument(string com)
        {
            var form = Open();
            // This fills both tables with the built-in test document; the grids are then bound to
            // them by hand.
            Gui.Call(form, "tabeleId0");
            Gui.Field<DataGridView>(form, "dgvNaglowek").DataSource = Gui.Field(form, "tabelaNaglowek");
            Gui.Field<DataGridView>(form, "dgvPozycje").DataSource = Gui.Field(form, "tabelaPozycje");
            Gui.SetField(form, "id", "0");
            Gui.SetField(form, "automat", "0");
            Gui.SetField(form, "inicjaly", "AB");
            Gui.Field<NumericUpDown>(form, "nrCzasOpoznienia").Value = 0;
            Gui.Field<TextBox>(form, "textComIP").Text = com;
            Gui.Pump(100);
            return form;
        }

        static void Test(Form form) { Gui.Field<Button>(form, "btTest").PerformClick(); }

        [Fact]
        public void Settings_LoadIntoTheFormAndSave()
        {
            Gui.Run(() =>
            {
                // Reset writes the defaults back, so the test starts from the same settings
                // whatever an earlier one saved.
                Settings.Reset();
                var form = Open();
                Assert.Equal("Połączenie przez COM/USB", Gui.Field<ComboBox>(form, "cbRodzaj").Text);
                Assert.Equal("23%", Gui.Field<ComboBox>(form, "vatA").Text);
                Assert.Equal("Kodowanie - Mazovia", Gui.Field<ComboBox>(form, "cbKodowanie").Text);
                Gui.Field<TextBox>(form, "textComIP").Text = "7";
                Gui.Field<ComboBox>(form, "cbKodowanie").Text = "Kodowanie - CP1250";
                Gui.Field<ComboBox>(form, "vatG").Text = "N/U";
                // Saving also closes the form, hence the disposed check.
                Gui.Field<Button>(form, "btZapiszIZamknij").PerformClick();
                Assert.True(form.IsDisposed);

                // Reload reads back the values just saved.
                Settings.Reload();
                var again = Open();
                Assert.Equal("7", Gui.Field<TextBox>(again, "textComIP").Text);
                Assert.Equal("Kodowanie - CP1250", Gui.Field<ComboBox>(again, "cbKodowanie").Text);
                Assert.Equal("N/U", Gui.Field<ComboBox>(again, "vatG").Text);
                again.Close();
                // This restores the defaults so later tests do not inherit "7", CP1250 and N/U.
                Settings.Reset();
            });
        }

        [Fact]
        public void TestReceipt_PrintsOnThePosnetPrinterInMazovia()
        {
            // The log is deleted first, so the connect message found below comes from this run.
            File.Delete(Path.Combine(Path.GetTempPath(), "PosnetThermal.log"));
            using (Device printer = Device.Posnet(7))
                Gui.Run(() =>
                {
                    Settings.Reset();
                    var form = TestDocument("7");
                    Test(form);
                    string frames = printer.Received;
                    Assert.Contains("-> 0;1$h#PA 123456/MAGaa/13/1900 - AB[CR]", frames);
                    // The value 1.38 is 1.123 × 1.23 = 1.38129, rounded to two places.
                    Assert.Contains("-> 1;$l TowarTestowy_A ąęśćółżź[CR]1.123 szt.[CR]A/1.23/1.38/0/", frames);
                    Assert.Contains(" $N 9999999999 [CR] ", frames);
                    // The closing frame carries the initials after the document number.
                    Assert.Contains("2;0;0;0;0;1;0;0;0;0;0$x - AB[CR]#PA 123456/MAGaa/13/1900 - AB", frames);
                    Assert.Contains("paragon zamknięty, razem 1.38", frames);
                    Assert.DoesNotContain("ODRZUCONO", frames);
                    Assert.EndsWith("dodano: TowarTestowy_A ąęśćółżź\r\nkończenie paragonu\r\nkoniec\r\n", Gui.Field<Control>(form, "laWynik").Text);
                    Assert.Contains("UDANE PODŁĄCZENIE DO PORTU", File.ReadAllText(Path.Combine(Path.GetTempPath(), "PosnetThermal.log")));
                    form.Close();
                });
        }

        [Fact]
        public void TestReceipt_InCp1250WithoutUnitsAndPaymentForms()
        {
            using (Device printer = Device.Posnet(7, false))
                Gui.Run(() =>
                {
                    Settings.Reset();
                    var form = TestDocument("7");
                    Gui.Field<ComboBox>(form, "cbKodowanie").Text = "Kodowanie - CP1250";
                    Gui.Field<CheckBox>(form, "chInicjaly").Checked = false;
                    Gui.Field<ComboBox>(form, "cbDodawaniePozycji").Text = "Bez jednostki miary";
                    Gui.Field<ComboBox>(form, "cbZapisParagonu").Text = "Bez form płatności (zawsze gotówka)";
                    Test(form);
                    string frames = printer.Received;
                    // With initials off, the header has no " - AB". Without units, "1.123" has
                    // none and no space precedes the name.
                    Assert.Contains("-> 0;1$h#PA 123456/MAGaa/13/1900[CR]", frames);
                    Assert.Contains("1$lTowarTestowy_A ąęśćółżź[CR]1.123[CR]A/1.23/1.38/", frames);
                    // Without payment forms, the close goes through $e, with 1.38 as both figures.
                    Assert.Contains("1;0$e [CR]1.38/1.38/", frames);
                    Assert.DoesNotContain("ODRZUCONO", frames);
                    form.Close();
                });
        }

        [Fact]
        public void TestReceipt_RefusalsFromPortAndPrinter()
        {
            Gui.Run(() =>
            {
                Settings.Reset();
                // An empty port is refused before any printer is reached. Port 8 has no printer
                // and is reported as disconnected.
                var form = TestDocument("");
                Gui.DialogSeen empty = Gui.OnNextMessageBox("OK");
                Test(form);
                Assert.StartsWith("Błąd Port: ", empty.Message);

                Gui.Field<TextBox>(form, "textComIP").Text = "8";
                Gui.DialogSeen off = Gui.OnNextMessageBox("OK");
                Test(form);
                Assert.Equal("Drukarka odłączona!", off.Message);
                form.Close();
            });
            using (Device printer = Device.Posnet(7))
                Gui.Run(() =>
                {
                    var form = TestDocument("7");
                    var lines = (System.Data.DataTable)Gui.Field(form, "tabelaPozycje");
                    // A zero price is refused by the printer (error 19). No close is sent and the
                    // started receipt is cancelled.
                    lines.Rows[0]["cena"] = 0.0;
                    Gui.DialogSeen refused = Gui.OnNextMessageBox("OK");
                    Test(form);
                    Assert.StartsWith("Dodawanie pozycji 1, cena i ilość nie może być zero\r\nBłąd wartości CENA", refused.Message);
                    Assert.DoesNotContain("$x", printer.Received);
                    Assert.Contains("ODRZUCONO (błąd 19)", printer.Received);
                    // The cancel can arrive after Test returns, so the test waits for it.
                    Assert.True(Gui.WaitFor(() => printer.Received.Contains("paragon anulowany")), printer.Received);

                    // an error while printing (an empty quantity) cancels the started receipt too
                    File.WriteAllText(printer.Log, "");
                    lines.Rows[0]["cena"] = 1.0;
                    // A null quantity throws inside the click handler after $h was sent, and the
                    // begun receipt is cancelled too.
                    lines.Rows[0]["ilosc"] = DBNull.Value;
                    Gui.DialogSeen error = Gui.OnNextMessageBox("OK");
                    Test(form);
                    Assert.StartsWith("błąd Test_Click: ", error.Message);
                    Assert.Contains("$h", printer.Received);
                    Assert.True(Gui.WaitFor(() => printer.Received.Contains("paragon anulowany")), printer.Received);
                    form.Close();
                });
        }

        [Fact]
        public void TestReceipt_NipRules()
        {
            using (Device printer = Device.Posnet(7))
                Gui.Run(() =>
                {
                    var form = TestDocument("7");
                    var header = (System.Data.DataTable)Gui.Field(form, "tabelaNaglowek");
                    // This NIP has ten digits, yet it is neither printed nor asked about.
                    header.Rows[0]["adr_nip"] = "111-111-11-11";
                    Test(form);
                    Assert.DoesNotContain("$N", printer.Received);

                    // Spaces are removed first, so "123 45" is asked about as "12345", which is
                    // five digits.
                    header.Rows[0]["adr_nip"] = "123 45";
                    Gui.DialogSeen question = Gui.OnNextMessageBox("No");
                    Test(form);
                    Assert.Equal("Nip: 12345 ma nieprawidłową długość\r\nCzy wprowadzić na paragon?", question.Message);
                    Assert.DoesNotContain("$N", printer.Received);

                    // After Yes, the short NIP is printed without its space.
                    Gui.OnNextMessageBox("Yes");
                    Test(form);
                    Assert.Contains(" $N 12345 [CR] ", printer.Received);
                    form.Close();
                });
        }

        [Fact]
        public void PosnetThermal_ChecksumAndErrorReplies()
        {
            var posnet = new PosnetThermal(PosnetThermal.KodowanieZnakow.std_CP1250, false);
            // These are fixed checksums for a frame starting with ESC P and for one holding a
            // CP1250 letter.
            Assert.Equal("9F", posnet.sumaKontrolna("\x1bP0#s"));
            Assert.Equal("25", posnet.sumaKontrolna("\x1bP1$lŁ"));
            using (Device printer = Device.Posnet(7))
            {
                posnet.podlaczDoPortu("COM7", 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.Two);
                Assert.True(posnet.locCzyPortOtwarty);
                // The stop bits given to podlaczDoPortu reach the serial port unchanged.
                Assert.Equal(System.IO.Ports.StopBits.Two, Gui.Field<System.IO.Ports.SerialPort>(posnet, "sp").StopBits);
                posnet.rozpocznijParagon(PosnetThermal.TrybDzialania.onLine, 5, "X");
                Assert.True(posnet.dle_OnLine && !posnet.dle_BrakPapieru && !posnet.dle_BladMechanizmuSterownika);
                posnet.sprzedajTowar(1, "Kawa", "szt", 2, "A", 10, 10);
                Assert.True(posnet.enq_RozkazPoprawny);
                // An empty VAT rate is refused, and the last error status then reads 18.
                posnet.sprzedajTowar(2, "Herbata", "szt", 1, "", 5, 0);
                Assert.False(posnet.enq_RozkazPoprawny);
                Assert.StartsWith("Błędne oznaczenie stawki PTU", posnet.bladRozkazu);
                Assert.Equal(18, posnet.odczytajStatusOstatniegoBledu());
                // the refused line still counts in the library's total, so the printer refuses the close
                posnet.zakonczParagon(" AB", "X");
                Assert.False(posnet._transakcjaOk);
                // deposits and a discount on the whole receipt go with dots; an issued deposit counts in the close
                posnet.rozpocznijParagon(PosnetThermal.TrybDzialania.onLine, 5, "Y");
                posnet.obsluzOpakowania(PosnetThermal.TrybyKaucji.kaucjaWydana, "Butelka", 2.5, 0.5);
                posnet.zakonczParagon(2.5, 0, " AB", 1, 0, 0, 0, "Y", "");
                posnet.zamknijPort();
                Assert.Contains("-> 10$l1[CR]2.5[CR]P/0.5/0/", printer.Received);
                // The issued deposit of 2.5 × 0.5 = 1.25 appears in the close.
                Assert.Contains("[CR]0.00/2.5/0.00/0/0/0/0/1.25/0/", printer.Received);
                Assert.Contains("-> 0;1$h#X[CR]FF", printer.Received);
                // The gap between TOTAL 23.00 and the printer's 18.00 is the refused Herbata at 1
                // × 5 = 5.00.
                Assert.Contains("ODRZUCONO (błąd 27): TOTAL 23.00, suma pozycji 18.00", printer.Received);
            }
            // a printer that is switched off: the reads time out and the receipt is not confirmed
            using (Device printer = Device.Posnet(8, switchedOff: true))
            {
                posnet.podlaczDoPortu("COM8", 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                posnet.rozpocznijParagon(PosnetThermal.TrybDzialania.onLine, 5, "Z");
                // With no reply every read times out, and the status flags report the time-out.
                Assert.True(posnet.dle_PrzekroczonyCzasOdczytu);
                posnet.sprzedajTowar(1, "Kawa", "szt", 1, "A", 10, 0);
                Assert.True(posnet.enq_timeOut);
                posnet.zakonczParagon(" AB", "Z");
                // Without a confirmation, the receipt counts as not completed.
                Assert.False(posnet._transakcjaOk);
                posnet.zamknijPort();
            }
        }
    }
}
