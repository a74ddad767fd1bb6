/*
 * Tests run the registration card text decoder from start to finish. They cover the decoder
 * turning fixture text into a MivoTia card and then a flat result, its error reporting and length
 * limits, the validity flags of the byte-level decoder, the plugin manager's loading and
 * config-driven visibility, and the main window's text-file menu path. Fixtures come from a data
 * folder beside the test binaries through Data. The UI tests run inside Gui.Run and queue dialog
 * answers with Gui.OnNextDialog and Gui.OnNextMessageBox, so each handler must be registered
 * before the click that opens its window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyBuilderAccess = System.Reflection.Emit.AssemblyBuilderAccess;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;
using Studio.Projects.ALBEVO.Cacadu.GUI;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Library;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Manager;
using Xunit;

namespace Tests
{
    public class TextDecodingTests
    {
        /// <summary>
        /// Resolves against the AppDomain base directory rather than the working directory, so any
        /// runner finds the fixtures; Data("card.txt") gives &lt;base&gt;\data\card.txt.
        /// </summary>
        internal static string Data(string name) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name); }

        [Fact]
        public void TextDecoder_DecodesTheCardFixture()
        {
            // Decode yields the raw card, and GetFromZetoRegistrationCard maps it to the flat
            // result whose properties are checked below.
            MivoTia.RegistrationCard card = new RegistrationCardTextDecoder().Decode(File.ReadAllText(Data("card.txt")));
            var result = RegistrationCardTextDecoder.GetFromZetoRegistrationCard(card);
            Assert.Equal("BA 1234567", result.NumerDR);
            Assert.Equal("SAMOCHÓD OSOBOWY", result.RodzajPojazdu);
            Assert.Equal("KOWALSKI JAN", result.C11);
            Assert.Equal("UL. POLNA 3, 00-950 TESTOWO", result.C23);
            // Multi-part fields keep CRLF between their parts, so expected values must use "\r\n",
            // not "\n".
            Assert.Equal("PREZYDENT MIASTA\r\nTESTOWO\r\nUL. PRÓBNA 7\r\n00-001 TESTOWO", result.OrganWydajacy);
            Assert.Equal("SKODA\r\n1Z\r\nAMBIENTE\r\nOCTAVIA\r\n1.6 TDI", result.D);
            Assert.Equal("TMBAA21Z0F1234567", result.E);
            // The purpose code is read from the card itself, not from the mapped result.
            Assert.Equal("3", card.Przeznaczenie_pojazdu_kod_ITS());
        }

        [Fact]
        public void TextDecoder_RefusesBadTextWithTheDecodersMessage()
        {
            // One decoder instance is reused through the whole test, so its last-error state
            // carries from call to call.
            var decoder = new RegistrationCardTextDecoder();
            var damaged = Assert.Throws<ApplicationException>(() => decoder.Decode(File.ReadAllText(Data("card_damaged.txt"))));
            Assert.Equal("Błąd dekompresji danych kodu AZTEC", damaged.Message);
            // After a throw the decoder also records the failure, and GetLastDecodeError returns
            // exactly the exception's message.
            Assert.True(decoder.HasLastDecodeError());
            Assert.Equal(damaged.Message, decoder.GetLastDecodeError());
            Assert.StartsWith("Nieprawidłowe dane wejściowe", Assert.Throws<ApplicationException>(() => decoder.Decode("abcde")).Message);
            // Length checks raise ArgumentOutOfRangeException instead of ApplicationException:
            // empty input is below the minimum.
            Assert.Contains("Minimalna jego długość to: 1 bajt.", Assert.Throws<ArgumentOutOfRangeException>(() => decoder.Decode("")).Message);
            // 2992 characters is one past the stated maximum of 2991, the smallest input that must
            // be refused.
            Assert.Contains("Maksymalna jego długość to: 2991 bajtów.", Assert.Throws<ArgumentOutOfRangeException>(() => decoder.Decode(new string('A', 2992))).Message);
            // A CRLF inserted at position 40 of the good fixture must not stop decoding, and this
            // successful call clears the error flag left by the failures above.
            decoder.Decode(File.ReadAllText(Data("card.txt")).Insert(40, "\r\n"));
            Assert.False(decoder.HasLastDecodeError());
        }

        [Fact]
        public void RegistrationCard_MarksMissingFieldsAndCrashesInvalid()
        {
            // a card of two fields ("BA 1|X"): decoded, but the other elements are missing
            var shortCard = new MivoTia.RegistrationCardDecoder().DecodeData(System.Text.Encoding.ASCII.GetBytes("#1 :\n" + "DAAAAP9CAEEAIAAxAPB8AFgAkkkkkqD/"));
            // DecodeData reports failure through isValid and getErrorMessage instead of throwing,
            // so results are checked by return value.
            Assert.False(shortCard.isValid());
            Assert.Equal("Wystąpił nieprzewidziany błąd przy próbie odczytu kodu AZTEC", shortCard.getErrorMessage());
            // Input of only two bytes gets the distinct "krytyczny" message, while the short card
            // above gets the general one.
            var tooShort = new MivoTia.RegistrationCardDecoder().DecodeData(new byte[] { 1, 2 });
            Assert.False(tooShort.isValid());
            Assert.Equal("Wystąpił nieprzewidziany krytyczny błąd przy próbie odczytu kodu AZTEC", tooShort.getErrorMessage());
        }

        [Fact]
        public void PluginManager_CreatesMissingFolderAndSkipsHiddenPlugins()
        {
            // plugins create their menu components, which belong on the UI thread
            Gui.Run(() =>
            {
                // A GUID-named folder that does not exist yet; LoadPlugins is expected to return
                // nothing and create the folder.
                string missing = Path.Combine(Path.GetTempPath(), "cacadu-plugins-" + Guid.NewGuid());
                Assert.Empty(new PluginManager().LoadPlugins(missing));
                Assert.True(Directory.Exists(missing));

                // PluginObjectActivateType.All instantiates each plugin's objects, so the
                // ExecuterMode type can be asserted.
                var loaded = new PluginManager().LoadPlugins(Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetPluginDirectory(), PluginManager.PluginObjectActivateType.All);
                PluginInfo text = loaded.Single(p => p.FileAssembly.GetName().Name == "CacaduTextDecoder");
                Assert.True(text.Visible);
                Assert.IsType<RegistrationCardTextDecoderExecuterModeTFSDM>(text.ExecuterMode);

                // The app config is shared with the application; its text is kept so finally
                // restores it even when an assertion fails.
                string config = Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAppConfigFilePath();
                string original = File.ReadAllText(config);
                try
                {
                    // Replace needs the exact "\n    " between name and visible; if the file is
                    // formatted differently nothing changes and the visibility asserts fail. The
                    // second Replace adds a hidden entry for the dotted assembly before the root's
                    // closing tag.
                    File.WriteAllText(config, original.Replace("<name>CacaduTextDecoder</name>\n    <visible>true</visible>", "<name>CacaduTextDecoder</name>\n    <visible>false</visible>")
                        .Replace("</AppConfig>", "<Plugin><name>Cacadu.Dotted.Plugin</name><visible>false</visible></Plugin></AppConfig>"));
                    // a plugin whose assembly name holds dots is found in the config under its whole name
                    string dotted = Path.Combine(Path.GetTempPath(), "cacadu-dotted-" + Guid.NewGuid());
                    // AssemblyBuilderAccess.Save with a directory writes a real DLL, so the
                    // manager loads it from disk like any plugin.
                    var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Cacadu.Dotted.Plugin"), AssemblyBuilderAccess.Save, Directory.CreateDirectory(dotted).FullName);
                    // A public type deriving from the decoder's executer mode gives IExecuterMode
                    // activation something to pick up.
                    builder.DefineDynamicModule("Cacadu.Dotted.Plugin", "Cacadu.Dotted.Plugin.dll").DefineType("Mode", TypeAttributes.Public, typeof(RegistrationCardTextDecoderExecuterModeTFSDM)).CreateType();
                    builder.Save("Cacadu.Dotted.Plugin.dll");
                    // Single requires exactly one plugin; Visible false shows the config entry
                    // matched the full dotted name.
                    Assert.False(new PluginManager().LoadPlugins(dotted, PluginManager.PluginObjectActivateType.IExecuterMode).Single().Visible);
                    // SetPlugins fills the static list that GetPluginByAssemblyName and GetPlugins
                    // read, now under the rewritten config.
                    PluginManager.SetPlugins(new PluginManager().LoadPlugins(Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetPluginDirectory()));
                    Assert.False(PluginManager.GetPluginByAssemblyName("CacaduTextDecoder").Visible);
                    Assert.DoesNotContain(PluginManager.GetPlugins(true), p => p.FileAssembly.GetName().Name == "CacaduTextDecoder");
                }
                finally { File.WriteAllText(config, original); }
            });
        }

        [Fact]
        public void MainWindow_DecodesAChosenTextFile()
        {
            Gui.Run(() =>
            {
                // Pump after Show processes pending messages so the menus exist before they are
                // searched.
                frmApplication form = Gui.MainWindow(new frmSplashSceen());
                form.Show();
                Gui.Pump();
                // Menus are private fields read by name through reflection, so renaming them in
                // the form breaks these tests.
                MenuStrip menu = Gui.Field<MenuStrip>(form, "msMainMenu");
                ContextMenuStrip tray = Gui.Field<ContextMenuStrip>(form, "cmsContextMenuStrip");
                // Item 1 of the main menu and item 2 of the tray menu hold the decode submenus;
                // both must offer the text-file entry.
                var fromFile = ((ToolStripMenuItem)menu.Items[1]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Z pliku tekstowego");
                Assert.Contains(((ToolStripMenuItem)tray.Items[2]).DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Z pliku tekstowego");

                bool menusOffWhileDecoding = false;
                string progressText = null;
                // The outer handler answers the file dialog and, before choosing the file, queues
                // the inner one for the progress window that decoding opens next.
                Gui.OnNextDialog(dialog =>
                {
                    Gui.OnNextDialog(progress =>
                    {
                        progressText = progress.Controls.OfType<Label>().First().Text;
                        menusOffWhileDecoding = !menu.Items[1].Enabled && !tray.Items[2].Enabled;
                    });
                    Gui.ChooseFile(dialog, Data("card.txt"));
                });
                // The assertions below rely on PerformClick returning only after the queued
                // dialogs have run.
                fromFile.PerformClick();
                Assert.Equal("Trwa dekodowanie pliku tekstowego...", progressText);
                Assert.True(menusOffWhileDecoding);
                // Once decoding ends both menus are enabled again and no frmProgress stays open.
                Assert.True(menu.Items[1].Enabled && tray.Items[2].Enabled);
                Assert.False(Application.OpenForms.OfType<frmProgress>().Any());
                Assert.Equal("BA 1234567", Gui.Field<TextBox>(form, "txtNumerDR1").Text);
                Assert.Equal("KOWALSKI JAN", Gui.Field<TextBox>(form, "txtC1_1").Text);
                Assert.Equal("SKODA\r\n1Z\r\nAMBIENTE\r\nOCTAVIA\r\n1.6 TDI", Gui.Field<TextBox>(form, "txtD").Text);

                Gui.DialogSeen error = null;
                // The message-box answer is queued before choosing the damaged file, since the
                // error box appears during the decode ChooseFile starts.
                Gui.OnNextDialog(dialog => { error = Gui.OnNextMessageBox("OK"); Gui.ChooseFile(dialog, Data("card_damaged.txt")); });
                fromFile.PerformClick();
                Assert.Equal("Błąd dekompresji danych kodu AZTEC", error.Message);
                // A failed decode leaves the earlier result in the form's fields.
                Assert.Equal("BA 1234567", Gui.Field<TextBox>(form, "txtNumerDR1").Text);
                // The private __isClosingApp flag is set through reflection before Close is
                // called.
                Gui.SetField(form, "__isClosingApp", true);
                form.Close();
            });
        }
    }
}
