/*
 * Tests drive the contracts form Program.Umowy against a local SQL Server process that
 * DatabaseTests.SqlServer starts for each test and finally kills. Open reloads the program's
 * settings, points them at that server, applies per-test overrides and shows the form. Click
 * selects a grid row and presses a toolbar button. OnSalesWindow and Gui.OnNextDialog queue
 * handlers for windows the click will open, so they are registered before Click. Results are then
 * checked with SQL through Scalar. Settings are static, so values changed mid-test persist until
 * the next Open reloads them.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The contracts form against the SQL Server stand-in: Wypisz SI and Wypisz ZK through the built-in
    /// sales window, and Wypisz SI through enova's add-on stand-in.
    /// </summary>
    public class UmowyTests
    {
        static ApplicationSettingsBase Settings
        {
            // The settings class is found by type name through reflection on the Umowy assembly,
            // so the test never references it directly.
            get { return (ApplicationSettingsBase)typeof(Program.Umowy).Assembly.GetType("Program.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>The form on a fresh database, with the given settings over the SQL ones; row 0 is the WAW contract, row 1 KRK.</summary>
        static Program.Umowy Open(params object[] settings)
        {
            // Reload drops values an earlier test set before the connection values are applied.
            Settings.Reload();
            Settings["sqlSerwer"] = "127.0.0.1,14331";
            Settings["sqlPass"] = "nex";
            Settings["ProgramSymbolZlec"] = "WAW";
            // Overrides come as name/value pairs: Open("a", 1, "b", true) sets a to 1, then b to
            // true; an odd count indexes past the end.
            for (int i = 0; i < settings.Length; i += 2)
                Settings[(string)settings[i]] = settings[i + 1];
            // Clearing the pools drops connections to the previous test's server process, which
            // has been killed.
            SqlConnection.ClearAllPools();
            var form = new Program.Umowy();
            form.Show();
            // Pumping lets the form fill its grid before Click indexes its rows.
            Gui.Pump(100);
            return form;
        }

        static void Click(Form form, string button, int row)
        {
            var grid = ((Program.Umowy)form).dgvUmowy;
            // The toolbar action works on the current row, so CurrentCell chooses the contract.
            grid.CurrentCell = grid.Rows[row].Cells[0];
            Gui.Field<ToolStripButton>(form, button).PerformClick();
        }

        /// <summary>When the sales window opens: its title, lines and total, then the given button.</summary>
        static Gui.DialogSeen OnSalesWindow(string button)
        {
            // The returned object is filled only when the window opens during the click; before
            // that its fields are empty.
            var seen = new Gui.DialogSeen();
            Gui.OnNextDialog(window =>
            {
                // Packs caption, document label and line count, e.g. "Inny|Inny|3" for a
                // three-line document.
                seen.Title = window.Text + "|" + ((Program.fv)window).lbDokument.Text + "|" + Gui.Field<DataGridView>(window, "dgvPozycje").Rows.Count;
                seen.Message = Gui.Field<Label>(window, "lbRazem").Text;
                Gui.Field<Button>(window, button).PerformClick();
            }, f => f is Program.fv);
            return seen;
        }

        static object Scalar(string sql) { return DatabaseTests.Scalar(sql); }

        [Fact]
        public void WypiszSI_SavesLinksSetsStatusPrintsAndRefusesASecond()
        {
            // Kill in finally stops the server even if an assertion throws; using then disposes
            // the Process handle.
            using (Process sql = DatabaseTests.SqlServer())
                try
                {
                    Gui.Run(() =>
                    {
                        // Print-after-save is on, so saving opens the Drukuj preview handled
                        // below.
                        var form = Open("rezerwacjeStatusPoSprzedaz", 5, "OknoSprzedazFVDrukujPoZapisie", true);
                        Gui.DialogSeen window = OnSalesWindow("btZapisz");
                        string[] printed = null;
                        // Copies the printed lines from the preview's private wiersze list, then
                        // closes it.
                        Gui.DialogSeen preview = Gui.OnNextDialog(d => { printed = Gui.Field<System.Collections.Generic.List<string>>(d, "wiersze").ToArray(); d.Close(); }, f => f is Program.Drukuj);
                        Click(form, "tbtWypiszSI", 0);
                        Assert.Equal("Inny|Inny|3", window.Title);
                        Assert.Equal("Razem brutto: 558,00", window.Message);
                        Assert.Equal("Sprzedaż - Sprzedaż inna", preview.Title);
                        // The expected number includes the current year, so it follows the clock.
                        string number = "SI 104/" + DateTime.Now.Year;
                        Assert.Equal(new[] { "Numer: " + number, "Nabywca: Jan Kowalski Usługi", "do umowy nr: UM/1/WAW/2026",
                            "1. Wynajem samochodu - doba   3 x 150,00 = 450,00", "2. Fotelik dziecięcy   3 x 10,00 = 30,00", "3. Paliwo ON   12 x 6,50 = 78,00", "Razem brutto: 558,00" },
                            printed.Where(l => l != "" && !l.StartsWith("Data")).ToArray());
                        Assert.Equal("104", form.dgvUmowy.Rows[0].Cells["umof_idfv"].FormattedValue);
                        // Checks type, mnemonic, contractor, gross value and line count of
                        // document 104 in one concatenated string.
                        Assert.Equal("19|SI|1|558|3", Scalar("select cast(dok_typ as varchar) + '|' + dok_mnem + '|' + cast(dok_khid as varchar) + '|' + cast(dok_wartoscBrutto as varchar)"
                            + " + '|' + cast((select count(*) from nex_wyp_dokumentyPozycje where dokp_dokid = 104) as varchar) from nex_wyp_dokumenty where dok_id = 104"));
                        Assert.Equal(2L, Scalar("select count(*) from nex_wyp__rezerwacje where rez_status = 5"));
                        // Reservation 20 is expected to keep status 2.
                        Assert.Equal(2L, Scalar("select rez_status from nex_wyp__rezerwacje where rez_id = 20"));

                        Gui.DialogSeen refused = Gui.OnNextMessageBox("OK");
                        Click(form, "tbtWypiszSI", 0);
                        Assert.Equal("Do umowy UM/1/WAW/2026 wystawiono już dokument " + number, refused.Message);
                        // max(dok_id) still 104 proves the refused second issue saved nothing.
                        Assert.Equal(104L, Scalar("select max(dok_id) from nex_wyp_dokumenty"));

                        // an update after the save that fails (here the status column is gone) is reported
                        Scalar("alter table nex_wyp__rezerwacje rename column rez_status to rez_stan");
                        Gui.DialogSeen linkError = null;
                        Settings["programUzytkownikNazwiskoImie"] = "Kowalski Jan";
                        // Row 1 is the KRK contract while ProgramSymbolZlec is WAW, so the
                        // other-branch question appears and is answered Yes.
                        Gui.OnNextMessageBox("Yes");
                        // The error-box answer is queued inside the sales window handler, just
                        // before saving, because the link error follows the save.
                        Gui.OnNextDialog(w => { linkError = Gui.OnNextMessageBox("OK"); Gui.Field<Button>(w, "btZapisz").PerformClick(); }, f => f is Program.fv);
                        // Print-after-save is still on, so the preview opened after saving is
                        // closed.
                        Gui.OnNextDialog(d => d.Close(), f => f is Program.Drukuj);
                        Click(form, "tbtWypiszSI", 1);
                        Assert.StartsWith("Błąd powiązania dokumentu z umową: \r\n", linkError.Message);
                        form.Close();
                    });
                }
                finally { sql.Kill(); }
        }

        [Fact]
        public void WypiszZK_OtherBranchNeedsPermissionThenYesAndCancelLinksNothing()
        {
            using (Process sql = DatabaseTests.SqlServer())
                try
                {
                    Gui.Run(() =>
                    {
                        // This user is refused the other-branch issue outright.
                        var form = Open("programUzytkownikNazwiskoImie", "Nowak Anna");
                        Gui.DialogSeen refused = Gui.OnNextMessageBox("OK");
                        Click(form, "tbtWypiszZk", 1);
                        Assert.Equal("Uwaga wystawiasz Dokument z innego oddziału niż Umowa (KRK)\r\n\r\nNie masz uprawnień do tej czynności. Zmień oddział", refused.Message);

                        Settings["programUzytkownikNazwiskoImie"] = "Kowalski Jan";
                        // Answering No ends the action, so no sales window handler is queued for
                        // this click.
                        Gui.OnNextMessageBox("No");
                        Click(form, "tbtWypiszZk", 1);
                        Gui.OnNextMessageBox("Yes");
                        Gui.DialogSeen cancelled = OnSalesWindow("btAnuluj");
                        // btAnuluj cancels the window; max(dok_id) staying at 103 shows nothing
                        // was saved.
                        Click(form, "tbtWypiszZk", 1);
                        Assert.Equal("Zamówienie od klienta|Zamówienie od klienta|1", cancelled.Title);
                        Assert.Equal(103L, Scalar("select max(dok_id) from nex_wyp_dokumenty"));

                        Gui.OnNextMessageBox("Yes");
                        // Saving links the new ZK document to contract 2; print-after-save is off
                        // here, so no Drukuj preview remains.
                        OnSalesWindow("btZapisz");
                        Click(form, "tbtWypiszZk", 1);
                        Assert.Equal("2010|ZK 104/" + DateTime.Now.Year + "|2|324", Scalar("select cast(dok_typ as varchar) + '|' + dok_nrpelny + '|' + cast(dok_khid as varchar)"
                            + " + '|' + cast(dok_wartoscBrutto as varchar) from nex_wyp_dokumenty join nex_wyp_umowyFv on umof_idfv = dok_id where umof_id = 2"));
                        Assert.Equal(2L, Scalar("select rez_status from nex_wyp__rezerwacje where rez_id = 20"));
                        Assert.False(Application.OpenForms.OfType<Program.Drukuj>().Any());
                        form.Close();
                    });
                }
                finally { sql.Kill(); }
        }

        [Fact]
        public void WypiszSI_ThroughEnovaNeedsItsOperatorLinksAndIssuesOnce()
        {
            using (Process sql = DatabaseTests.SqlServer())
                try
                {
                    Gui.Run(() =>
                    {
                        // With enovaMagazynId and enovaPodmiot set, issuing takes the add-on path,
                        // which first demands an operator.
                        var form = Open("enovaMagazynId", 1, "enovaPodmiot", "Firma");
                        Gui.DialogSeen refused = Gui.OnNextMessageBox("OK");
                        Click(form, "tbtWypiszSI", 0);
                        Assert.Equal("Wypełnij operatora enova w ustawieniach.", refused.Message);

                        Settings["enovaOperator"] = "Administrator";
                        // With the operator set, the click issues with no dialogs to answer.
                        Click(form, "tbtWypiszSI", 0);
                        // A new session finds the issued document by type and contract number.
                        SferaEnova.Dokument issued = new SferaEnova.Sesja("Firma", "Administrator").ZnajdzDokument("SI", "UM/1/WAW/2026");
                        Assert.Equal("SI 1/" + DateTime.Now.Year + "|ZO|1|1|True", issued.NumerPelny + "|" + issued.TypZrodla + "|" + issued.MagazynId + "|" + issued.KontrahentId + "|" + issued.Zatwierdzony);
                        // ToString("0.##") uses the current culture, so the expected "6,5" assumes
                        // a comma decimal separator.
                        Assert.Equal(new[] { "Wynajem samochodu - doba 3 x 150", "Fotelik dziecięcy 3 x 10", "Paliwo ON 12 x 6,5" }, issued.Pozycje.Select(p => p.Nazwa + " " + p.Ilosc.ToString("0.##") + " x " + p.CenaBrutto.ToString("0.##")));
                        // The contract row stores the external document's id and full number.
                        Assert.Equal(issued.Id + "|" + issued.NumerPelny, Scalar("select cast(umof_idfv as varchar) + '|' + umof_fvnumerpelny from nex_wyp_umowyFv where umof_id = 1"));
                        // No local document is created: max(dok_id) stays at 103.
                        Assert.Equal(103L, Scalar("select max(dok_id) from nex_wyp_dokumenty"));

                        // enova holds the document: with the link gone, a second Wypisz SI issues and links nothing
                        Scalar("update nex_wyp_umowyFv set umof_idfv = null, umof_fvnumerpelny = null where umof_id = 1");
                        Click(form, "tbtWypiszSI", 0);
                        // The cleared link stays null, so the second click linked nothing.
                        Assert.Equal(DBNull.Value, Scalar("select umof_idfv from nex_wyp_umowyFv where umof_id = 1"));
                        form.Close();
                    });
                }
                finally { sql.Kill(); }
        }
    }
}
