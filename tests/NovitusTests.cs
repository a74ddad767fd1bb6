/*
 * Exercises the fiscal-printer form: its saved connection settings, the XML receipt packet it
 * builds, its parsing of printer error replies, and full receipts and daily reports sent over TCP
 * and over a serial port to the printer device started by Device. Every form starts from reset
 * application settings, which are reached by reflection. Most forms are prepared by TestDocument,
 * which calls the form's private setup for document id 0 and then fills its private fields and
 * connection controls. Outcomes are read from the result label, from message boxes answered before
 * the click, and from the log of what the device received.
 */
using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class NovitusTests
    {
        const int Port = 6101, Com = 9;

        static ApplicationSettingsBase Settings
        {
            // Reads the static Default instance of the form assembly's Settings class by
            // reflection. That instance is shared by every form in the process, so a Reset or
            // Reload here changes what the next form loads.
            get { return (ApplicationSettingsBase)typeof(novitus.Form1).Assembly.GetType("novitus.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>The form as started with id 0, set to the given connection.</summary>
        static novitus.Form1 TestDocument(bool tcp)
        {
            // Starting from defaults keeps a value saved by another test, such as the unchecked
            // shortening box, from changing the packet.
            Settings.Reset();
            var form = new novitus.Form1();
            form.Show();
            // tabeleId0 fills the private tables with the id-0 document. Binding them to the grids
            // afterwards lets code that reads the grids see those rows.
            Gui.Call(form, "tabeleId0");
            Gui.Field<DataGridView>(form, "dgvNaglowek").DataSource = Gui.Field(form, "tabelaNaglowek");
            Gui.Field<DataGridView>(form, "dgvPozycje").DataSource = Gui.Field(form, "tabelaPozycje");
            // These private fields are set as strings. XY is the cashier that the receipts below
            // are expected to carry.
            Gui.SetField(form, "id", "0");
            Gui.SetField(form, "automat", "0");
            Gui.SetField(form, "inicjaly", "XY");
            // The connection kind is chosen by its exact combo text. For TCP, textComIP holds the
            // address, and for serial it holds COM number 9. textPort holds 6101 in both cases.
            Gui.Field<ComboBox>(form, "cbRodzaj").Text = tcp ? "Połączenie przez IP (sieć)" : "Połączenie przez COM/USB";
            Gui.Field<TextBox>(form, "textComIP").Text = tcp ? "127.0.0.1" : Com.ToString();
            Gui.Field<TextBox>(form, "textPort").Text = Port.ToString();
            Gui.Pump(100);
            return form;
        }

        static string Result(Form form) { return Gui.Field<Control>(form, "laWynik").Text; }

        [Fact]
        public void Settings_LoadAndSave()
        {
            Gui.Run(() =>
            {
                Settings.Reset();
                var form = new novitus.Form1();
                form.Show();
                Assert.Equal("Kodowanie - CP1250", Gui.Field<ComboBox>(form, "cbKodowanie").Text);
                Assert.True(Gui.Field<CheckBox>(form, "chSkracaj").Checked);
                Gui.Field<ComboBox>(form, "cbRodzaj").Text = "Połączenie przez IP (sieć)";
                Gui.Field<TextBox>(form, "textComIP").Text = "127.0.0.1";
                Gui.Field<TextBox>(form, "textPort").Text = "6001";
                Gui.Field<CheckBox>(form, "chSkracaj").Checked = false;
                Gui.Call(form, "btZapisz_Click", null, null);
                form.Close();
                // Reload drops the in-memory values and rereads the saved ones. The second form
                // therefore proves that the save reached storage, not just the shared instance.
                Settings.Reload();
                var again = new novitus.Form1();
                again.Show();
                Assert.Equal("Połączenie przez IP (sieć)", Gui.Field<ComboBox>(again, "cbRodzaj").Text);
                Assert.Equal("127.0.0.1", Gui.Field<TextBox>(again, "textComIP").Text);
                Assert.Equal("6001", Gui.Field<TextBox>(again, "textPort").Text);
                Assert.False(Gui.Field<CheckBox>(again, "chSkracaj").Checked);
                again.Close();
                // Restores the defaults so the saved TCP address and the unchecked shortening box
                // do not carry over into later tests.
                Settings.Reset();
            });
        }

        [Fact]
        public void Receipt_PacketRules()
        {
            Gui.Run(() =>
            {
                var form = TestDocument(true);
                var lines = (DataTable)Gui.Field(form, "tabelaPozycje");
                // The columns are name, rate, an unasserted value, quantity, another unasserted
                // value, unit and price. This 41-character name later appears cut to 39
                // characters, while the 40-character name below stays whole.
                lines.Rows.Add(new string('x', 41), "8%", 0, 2m, 3, "kg", 0.5m);
                lines.Rows.Add(new string('y', 40), "ue", 0, 1m, 3, "szt.", 1m);
                lines.Rows.Add("Bez \"stawki\"", "7%", 0, 1m, 3, "szt.", 1m);
                lines.Rows.Add("Olej & płyn <5W>", "23%", 0, 1m, 3, "szt.", 1m);
                var grid = Gui.Field<DataGridView>(form, "dgvPozycje");
                // With this box checked, Polish letters are replaced in every item name, including
                // the row that tabeleId0 loaded.
                Gui.Field<CheckBox>(form, "chBezPolskichZnakow").Checked = true;
                // The arguments are the system number, cashier, NIP, a flag that is set here (the
                // packet then ends with the drawer command), the grid, and three amounts. With
                // only the second amount at 2.5, the packet holds one card payment of 2.5, no cash
                // payment, and kwota 2.5.
                string packet = (string)Gui.Call(form, "wygeneruj_paragon", "PA 1", "XY", "1234567890", true, grid, 0.0, 2.5, 0.0);
                Assert.StartsWith("<pakiet><paragon akcja=\"poczatek\" tryb=\"offline\" apteczny=\"nie\"></paragon>", packet);
                Assert.Contains("<pozycja nazwa=\"TowarTestowy_A aescolzz\" ilosc=\"1.5678\" jednostka=\"szt.\" stawka=\"A\" cena=\"1.23\" akcja=\"sprzedaz\" />", packet);
                // Quantity 2m prints as 2 and price 0.5m as 0.5, so trailing zeros are dropped.
                // Rate 8% maps to letter B, just as ue maps to G and 23% maps to A.
                Assert.Contains("nazwa=\"" + new string('x', 39) + "\" ilosc=\"2\" jednostka=\"kg\" stawka=\"B\" cena=\"0.5\"", packet);
                Assert.Contains("nazwa=\"" + new string('y', 40) + "\"", packet);
                Assert.Contains("stawka=\"G\"", packet);
                // Double quotes in a name become two apostrophes, and a rate with no letter, such
                // as 7%, leaves stawka empty.
                Assert.Contains("nazwa=\"Bez ''stawki''\" ilosc=\"1\" jednostka=\"szt.\" stawka=\"\"", packet);
                Assert.Contains("nazwa=\"Olej &amp; plyn &lt;5W&gt;\"", packet);
                Assert.Contains("<platnosc typ=\"karta\" akcja=\"dodaj\" wartosc=\"2.5\"></platnosc>", packet);
                Assert.DoesNotContain("typ=\"gotowka\"", packet);
                Assert.EndsWith("<paragon akcja=\"zamknij\" numer_systemowy=\"PA 1\" kasjer=\"XY\" kwota=\"2.5\" nip=\"1234567890\" ></paragon><sterowanie akcja=\"szuflada\"></sterowanie></pakiet>", packet);

                Gui.Field<CheckBox>(form, "chInicjaly").Checked = false;
                // With the initials box off, the kasjer attribute disappears. The ten-zero NIP is
                // left out without a question, so kwota follows straight after the system number.
                Assert.Contains("numer_systemowy=\"PA 1\" kwota=\"0\" >", (string)Gui.Call(form, "wygeneruj_paragon", "PA 1", "XY", "0000000000", false, grid, 0.0, 0.0, 0.0));
                Gui.DialogSeen question = Gui.OnNextMessageBox("No");
                // A three-digit NIP has the wrong length, so the form asks first. Answering No
                // leaves nip out, and Yes keeps it exactly as typed.
                Assert.DoesNotContain("nip=", (string)Gui.Call(form, "wygeneruj_paragon", "PA 1", "XY", "123", false, grid, 1.0, 0.0, 0.0));
                Assert.Equal("Nip: 123 ma nieprawidłową długość\r\nCzy wprowadzić na paragon?", question.Message);
                Gui.OnNextMessageBox("Yes");
                Assert.Contains("nip=\"123\"", (string)Gui.Call(form, "wygeneruj_paragon", "PA 1", "XY", "123", false, grid, 1.0, 0.0, 0.0));
                form.Close();
            });
        }

        [Fact]
        public void ErrorReply_Parsing()
        {
            Gui.Run(() =>
            {
                var form = TestDocument(true);
                // blad_novitus returns true when the reply reports an error or cannot be read.
                // wartosc 0 means success and gives false.
                Assert.False((bool)Gui.Call(form, "blad_novitus", "<pakiet><blad wartosc=\"0\"/></pakiet>"));
                // an empty or cut reply confirms nothing
                foreach (string reply in new[] { "", "<pakiet><blad wart" })
                {
                    Gui.DialogSeen unread = Gui.OnNextMessageBox("OK");
                    // An unreadable reply is also treated as an error and is shown behind a fixed
                    // prefix.
                    Assert.True((bool)Gui.Call(form, "blad_novitus", reply));
                    Assert.StartsWith("Błąd odpowiedzi drukarki: ", unread.Message);
                }
                Gui.DialogSeen shown = Gui.OnNextMessageBox("OK");
                Assert.True((bool)Gui.Call(form, "blad_novitus", "<pakiet><blad wartosc=\"18\"/></pakiet>"));
                Assert.Equal("Nieprawidłowa stawka PTU towaru", shown.Message);
                form.Close();
            });
        }

        [Fact]
        public void Receipt_OverTcpAndCom()
        {
            // The device takes both TCP port 6101 and COM 9, so one instance serves both passes of
            // the loop.
            using (Device printer = Device.Novitus(Port, Com))
                Gui.Run(() =>
                {
                    foreach (bool tcp in new[] { true, false })
                    {
                        var form = TestDocument(tcp);
                        Gui.Field<Button>(form, "btTest").PerformClick();
                        Assert.Contains("Wynik:True", Result(form));
                        form.Close();
                    }
                    string received = printer.Received;
                    // Without the replacing box, the item name reaches the printer with its Polish
                    // letters intact.
                    Assert.Contains("<pozycja nazwa=\"TowarTestowy_A ąęśćółżź\" ilosc=\"1.5678\" jednostka=\"szt.\" stawka=\"A\" cena=\"1.23\" akcja=\"sprzedaz\" />", received);
                    Assert.Contains("<platnosc typ=\"przelew\" akcja=\"dodaj\" wartosc=\"1.93\">", received);
                    // Splitting on the closing line and subtracting one counts how often it
                    // occurs: one receipt per connection kind makes two.
                    Assert.Equal(2, received.Split(new[] { "paragon PA 123456/MAGaa/13/1900 zamknięty, razem 1.93, kasjer XY, NIP 9999999999" }, StringSplitOptions.None).Length - 1);
                    Assert.DoesNotContain("ODRZUCONO", received);
                });
        }

        [Fact]
        public void Receipt_RefusedByThePrinterIsCancelled()
        {
            // a busy printer: its error reply comes after the program's pauses
            using (Device printer = Device.Novitus(Port, Com, 1.5))
                Gui.Run(() =>
                {
                    // The first line's rate is changed to 7%, which has no letter, so the printer
                    // refuses the receipt with error 18.
                    var form = TestDocument(true);
                    ((DataTable)Gui.Field(form, "tabelaPozycje")).Rows[0]["stawka"] = "7%";
                    Gui.DialogSeen shown = Gui.OnNextMessageBox("OK");
                    Gui.Field<Button>(form, "btTest").PerformClick();
                    Assert.Equal("Nieprawidłowa stawka PTU towaru", shown.Message);
                    // After the refusal the form reports false and sends a cancel for the open
                    // receipt, which the device logs next to the rejection.
                    Assert.Contains("Wynik:False", Result(form));
                    Assert.Contains("ODRZUCONO (błąd 18)", printer.Received);
                    Assert.Contains("<paragon akcja=\"anuluj\"></paragon>", printer.Received);
                    form.Close();
                });
        }

        [Fact]
        public void DailyReport_OverTcpAndCom()
        {
            using (Device printer = Device.Novitus(Port, Com))
                Gui.Run(() =>
                {
                    foreach (bool tcp in new[] { true, false })
                    {
                        var form = TestDocument(tcp);
                        Gui.Field<Button>(form, "btDobowy").PerformClick();
                        Assert.EndsWith("True", Result(form));
                        form.Close();
                    }
                    string today = DateTime.Now.ToString("dd-MM-yyyy");
                    // Each report is logged with today's date in dd-MM-yyyy, so one report per
                    // connection kind gives two matches.
                    Assert.Equal(2, printer.Received.Split(new[] { "raport dobowy za " + today }, StringSplitOptions.None).Length - 1);
                });
        }

        [Fact]
        public void Connection_ErrorsAreShown()
        {
            Gui.Run(() =>
            {
                // No printer device is started here, so both the TCP connection and the serial
                // port fail, and each pass expects the connection-error message.
                foreach (bool tcp in new[] { true, false })
                {
                    var form = TestDocument(tcp);
                    Gui.DialogSeen shown = Gui.OnNextMessageBox("OK");
                    Gui.Field<Button>(form, "btTest").PerformClick();
                    Assert.StartsWith("Błąd połączenia\r\n", shown.Message);
                    form.Close();
                }
            });
        }
    }
}
