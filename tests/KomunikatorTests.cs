/*
 * Drives the komunikator message form against a MariaDB table. Each form run seeds zl_komunikator,
 * fills in the form through its controls, and then reads back the stored row through one-shot
 * scalar queries. A message is stored only when a ping gets an answer. So the tests that expect a
 * stored row keep the Python responder process alive for the whole form run, and the offline case
 * runs without it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// komunikator against MariaDB, in the network namespace that run-tests.sh makes for it (kernel echo
    /// replies off, so only the ping responder stand-in answers the form's ping).
    /// </summary>
    [Trait("siec", "przestrzen")]
    public class KomunikatorTests
    {
        const string Connection = "Server=127.0.0.1;Port=13306;Database=nex;Uid=nex;Pwd=nex;SslMode=None;CharSet=utf8mb4";

        /// <summary>
        /// Opens a new connection on every call and returns only the first column of the first row.
        /// DELETE and INSERT statements also go through here, and their scalar result is ignored.
        /// </summary>
        static object Query(string sql)
        {
            using (var connection = new MySqlConnection(Connection))
            {
                connection.Open();
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>The ping responder stand-in, stopped when disposed.</summary>
        sealed class Responder : IDisposable
        {
            readonly Process process = Process.Start(new ProcessStartInfo("python3", "\"" + System.IO.Path.Combine(Device.Repo, "stubs", "ping-responder", "ping_responder.py") + "\" --delay-ms 5") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });

            /// <summary>
            /// Blocks until the script writes its first line of output, so the test only goes on
            /// once the script has got that far.
            /// </summary>
            public Responder() { process.StandardOutput.ReadLine(); }

            /// <summary>
            /// Kills the script only if it is still running, then waits for it to exit so the next
            /// test starts with nothing answering pings.
            /// </summary>
            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Resets the table to four rows with no content: three for client K1, where one sender
        /// appears twice, and one for K2. This lets the recipient list show both deduplication and
        /// the client filter. The 100 ms pump lets the form's load code fill its controls before
        /// the caller asserts.
        /// </summary>
        static komunikator.wiadomosc Open(string recipient)
        {
            Query("delete from zl_komunikator");
            Query("insert into zl_komunikator (wia_od, wia_klient) values ('Zenon', 'K1'), ('Anna', 'K1'), ('Anna', 'K1'), ('Obcy', 'K2')");
            var form = new komunikator.wiadomosc { connwww = new MySqlConnection(Connection), podmiot = "K1", user = "Nadawca", wia_do = recipient };
            form.Show();
            Gui.Pump(100);
            return form;
        }

        static ComboBox Recipients(Form form) { return Gui.Field<ComboBox>(form, "cbOdbiorcy"); }

        [Fact]
        public void Recipients_ListBroadcastFirstThenSenders()
        {
            Gui.Run(() =>
            {
                var form = Open("");
                ComboBox recipients = Recipients(form);
                // The broadcast entry comes first, followed by each K1 sender once in alphabetical
                // order. The K2 sender is absent, and the repeated sender appears only once.
                Assert.Equal(new[] { " (Wszyscy)", "Anna", "Zenon" }, recipients.Items.Cast<System.Data.DataRowView>().Select(r => (string)r["wia_od"]).ToArray());
                // Each selection of a sender appends that name followed by "; ", so picking index
                // 1 and then 2 gives both names in list order.
                recipients.SelectedIndex = 1;
                recipients.SelectedIndex = 2;
                Assert.Equal("Anna; Zenon; ", form.textDo.Text);
                Gui.Call(form, "pbWyczysc_Click", form, EventArgs.Empty);
                Assert.Equal("", form.textDo.Text);
                form.Close();
            });
        }

        [Fact]
        public void Broadcast_NeedsValidityAndIsStored()
        {
            using (new Responder())
                Gui.Run(() =>
                {
                    var form = Open("");
                    Recipients(form).SelectedIndex = 1;
                    // Choosing the broadcast entry after a sender replaces the text of textDo
                    // instead of appending to it, and locks the field.
                    Recipients(form).SelectedIndex = 0;
                    Assert.Equal("(Wszyscy);", form.textDo.Text);
                    Assert.False(form.textDo.Enabled);
                    Gui.DialogSeen refused = Gui.OnNextMessageBox("OK");
                    form.btWyslij.PerformClick();
                    // The seeded rows have no wia_tresc, so a zero count proves the refused send
                    // inserted nothing.
                    Assert.Equal("Podaj ważność w godzinach wiadomości zbiorczej.", refused.Message);
                    Assert.Equal(0L, Convert.ToInt64(Query("select count(*) from zl_komunikator where wia_tresc is not null")));

                    Gui.Field<NumericUpDown>(form, "nrWaznosc").Value = 5;
                    form.textTemat.Text = "Zebranie";
                    form.textWiadomosc.Text = "Jutro o 9:00";
                    form.btWyslij.PerformClick();
                    Assert.True(form.IsDisposed);
                    // The stored topic has the validity line appended after a CRLF. The validity
                    // is checked as the minutes until wia_waznosc divided by 60 and rounded, so
                    // 299 minutes still reads as 5.
                    Assert.Equal("1|(Wszyscy);|Zebranie\r\n- Ważność 5 godz.|Nadawca|K1|5",
                        Query("select concat_ws('|', wia_zbiorcza, wia_do, wia_temat, wia_od, wia_klient, round(timestampdiff(minute, now(), wia_waznosc) / 60)) from zl_komunikator where wia_tresc = 'Jutro o 9:00'"));
                });
        }

        [Fact]
        public void DirectMessage_IsStoredAndOfflineIsRefused()
        {
            Gui.Run(() =>
            {
                // With no responder running the ping goes unanswered, so the form refuses the
                // send, stays open and stores nothing.
                var form = Open("Anna; ");
                form.textWiadomosc.Text = "Bez sieci";
                Gui.DialogSeen offline = Gui.OnNextMessageBox("OK");
                form.btWyslij.PerformClick();
                Assert.Equal("Brak dostępu do internetu.", offline.Message);
                Assert.False(form.IsDisposed);
                Assert.Equal(0L, Convert.ToInt64(Query("select count(*) from zl_komunikator where wia_tresc is not null")));
            });
            using (new Responder())
                Gui.Run(() =>
                {
                    var form = Open("Anna; ");
                    Assert.True(form.textDo.Enabled);
                    Assert.Same(form.textWiadomosc, form.ActiveControl);
                    form.textWiadomosc.Text = "Proszę o kontakt";
                    form.btWyslij.PerformClick();
                    Assert.True(form.IsDisposed);
                    // A direct message is stored with wia_zbiorcza 0 and with wia_do exactly as
                    // preset, including the trailing separator.
                    Assert.Equal("0|Anna; ", Query("select concat_ws('|', wia_zbiorcza, wia_do) from zl_komunikator where wia_tresc = 'Proszę o kontakt'"));
                });
        }
    }
}
