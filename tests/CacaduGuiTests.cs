/*
 * Tests the Cacadu desktop program: the product name taken from the app config, the licence check
 * on Program, DecodeResultInfo's joined fields and XML, and the main window's splash, menus, tray
 * icon, result display, saving, clearing, screen capture, about box and exit. Window tests run
 * inside Gui.Run, build the form with Gui.MainWindow and reach private controls and fields by name
 * through Gui.Field, Gui.SetField and Gui.Call. Dialogs and message boxes are answered in advance
 * with Gui.OnNextDialog and Gui.OnNextMessageBox. A plain Close only hides the main window, so
 * tests set __isClosingApp before closing it or exit through the tray menu.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.Decoding;
using Studio.Projects.ALBEVO.Cacadu.GUI;
using Xunit;

namespace Tests
{
    public class CacaduGuiTests
    {
        /// <summary>
        /// OrganWydajacy2 is empty and OrganWydajacy4 is null, so the joined field has to skip
        /// both; the method is internal so that other test classes can reuse it.
        /// </summary>
        internal static DecodeResultInfo SampleResult()
        {
            return new DecodeResultInfo
            {
                NumerDR = "AB1234567", RodzajPojazdu = "SAMOCHÓD OSOBOWY", RokProdukcji = "2015",
                OrganWydajacy1 = "PREZYDENT M.ST. WARSZAWY", OrganWydajacy2 = "", OrganWydajacy3 = "UL. TESTOWA 1", OrganWydajacy4 = null,
                D1 = "SKODA", D2 = "1Z", D3 = "OCTAVIA", A = "WX 12345"
            };
        }

        static string EntryProduct
        {
            // Under a test runner the entry assembly is the runner, so expected titles are read
            // from it rather than written as a fixed string.
            get { return System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false).Cast<System.Reflection.AssemblyProductAttribute>().Single().Product; }
        }

        [Fact]
        public void AssemblyInfo_AddsTheConfiguredEnvironmentName()
        {
            // This test edits the real app config file and writes the original text back in
            // finally.
            string config = Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAppConfigFilePath();
            string original = File.ReadAllText(config);
            try
            {
                File.WriteAllText(config, original.Replace("<app_name></app_name>", "<app_name> QA </app_name>"));
                // The configured value " QA " shows up after the product name as one space
                // followed by QA.
                Assert.Equal(EntryProduct + " QA", Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAssemblyInfo().Product);
                // Without the config file, the bare product name is returned, so a missing file is
                // not an error.
                File.Delete(config);
                // The results for the edited file and for the deleted file differ, which shows the
                // config is read again on each call.
                Assert.Equal(EntryProduct, Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAssemblyInfo().Product);
            }
            finally { File.WriteAllText(config, original); }
            Assert.Equal(EntryProduct, Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAssemblyInfo().Product);
        }

        [Fact]
        public void Gui_StopsAtTheLicenceCheck()
        {
            Type program = typeof(frmApplication).Assembly.GetType("Studio.Projects.ALBEVO.Cacadu.GUI.Program");
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(program));
        }

        [Fact]
        public void DecodeResultInfo_JoinsMultiPartFieldsAndWritesXml()
        {
            DecodeResultInfo result = SampleResult();
            // Only the non-empty parts are joined, with \r\n: parts 1 and 3 here.
            Assert.Equal("PREZYDENT M.ST. WARSZAWY\r\nUL. TESTOWA 1", result.OrganWydajacy);
            // D joins D1, D2 and D3 in the same way.
            Assert.Equal("SKODA\r\n1Z\r\nOCTAVIA", result.D);
            string path = Path.GetTempFileName();
            result.WriteXml(path);
            string xml = File.ReadAllText(path);
            Assert.Contains("<NumerDR>AB1234567</NumerDR>", xml);
            Assert.Contains("<RodzajPojazdu>SAMOCHÓD OSOBOWY</RodzajPojazdu>", xml);
            Assert.Contains("<D3>OCTAVIA</D3>", xml);
        }

        [Fact]
        public void MainWindow_StartsWithSplashMenusAndTray()
        {
            Gui.Run(() =>
            {
                var splash = new frmSplashSceen();
                splash.Show();
                frmApplication form = Gui.MainWindow(splash);
                form.Show();
                Gui.Pump();
                // The splash's progress label reports how many plugins were initialised.
                Label progress = Gui.Field<Label>(splash, "lblEnvLoadProgress");
                Assert.StartsWith("liczba wtyczek zainicjowanych: ", progress.Text);
                // the splash closes itself once its time has passed, and the main window becomes opaque
                Assert.True(Gui.WaitFor(() => splash.IsDisposed, 6000));
                Assert.Equal(1.0, form.Opacity);
                MenuStrip menu = Gui.Field<MenuStrip>(form, "msMainMenu");
                Assert.Equal(new[] { "Plik", "Dekodowanie", "Pomoc" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // the title is the entry assembly's product (under the test runner, the runner's)
                Assert.Equal(EntryProduct, form.Text);
                Assert.Equal(EntryProduct, Gui.Field<NotifyIcon>(form, "niContextMenuNotifyIcon").Text);
                // Without this flag Close would only hide the form (see
                // MainWindow_AboutTrayAndExit), and the window would outlive the test.
                Gui.SetField(form, "__isClosingApp", true);
                form.Close();
            });
        }

        [Fact]
        public void MainWindow_ShowsSavesAndClearsAResult()
        {
            Gui.Run(() =>
            {
                frmApplication form = Gui.MainWindow(new frmSplashSceen());
                form.Show();
                form.SetRegistrationCardData(SampleResult());
                // The same DR number is shown in more than one text box, and the fields and the
                // print button become enabled.
                Assert.Equal("AB1234567", Gui.Field<TextBox>(form, "txtNumerDR3").Text);
                Assert.Equal("AB1234567", Gui.Field<TextBox>(form, "txtNumerDR2").Text);
                Assert.Equal("SKODA\r\n1Z\r\nOCTAVIA", Gui.Field<TextBox>(form, "txtD").Text);
                Assert.True(Gui.Field<TextBox>(form, "txtA").Enabled);
                Assert.True(Gui.Field<Button>(form, "btnDrukujEkran").Enabled);

                string path = Path.Combine(Path.GetTempPath(), "cacadu-zapis-" + Guid.NewGuid() + ".xml");
                Gui.DialogSeen saved = null;
                // The handler for the confirmation message box is set up only once the save dialog
                // appears; the dialog is then answered with path, and saved records the message
                // that follows.
                Gui.OnNextDialog(dialog => { saved = Gui.OnNextMessageBox("OK"); Gui.ChooseFile(dialog, path); });
                Gui.Field<Button>(form, "btnZapiszWynik").PerformClick();
                Assert.Contains("<NumerDR>AB1234567</NumerDR>", File.ReadAllText(path));
                Assert.Equal("Dane zostały zapisane.", saved.Message);

                // Clearing empties the fields and disables them, and the save button with them.
                Gui.Field<Button>(form, "btnCzyscEkran").PerformClick();
                Assert.Equal("", Gui.Field<TextBox>(form, "txtNumerDR1").Text);
                Assert.False(Gui.Field<TextBox>(form, "txtA").Enabled);
                Assert.False(Gui.Field<Button>(form, "btnZapiszWynik").Enabled);
                Gui.SetField(form, "__isClosingApp", true);
                form.Close();
            });
        }

        [Fact]
        public void MainWindow_CapturesItsClientAreaForPrinting()
        {
            Gui.Run(() =>
            {
                frmApplication form = Gui.MainWindow(new frmSplashSceen());
                // This test does not wait for the splash, after which the window turns opaque by
                // itself, so opacity is set to 1 here before the capture.
                form.Opacity = 1;
                form.Show();
                form.SetRegistrationCardData(SampleResult());
                // Pumps messages for 300 ms so the filled form is painted before it is captured.
                Gui.Pump(300);
                Gui.Call(form, "__CaptureScreen");
                var captured = Gui.Field<System.Drawing.Bitmap>(form, "__memoryImage");
                TextBox box = Gui.Field<TextBox>(form, "txtA");
                // A point 5 px inside txtA's bottom-right corner must have the box's colour in the
                // capture, and a point outside the box must not. So the image shows the controls
                // in place.
                System.Drawing.Point inside = new System.Drawing.Point(box.Right - 5, box.Bottom - 5);
                Assert.Equal(box.BackColor.ToArgb(), captured.GetPixel(inside.X, inside.Y).ToArgb());
                Assert.NotEqual(box.BackColor.ToArgb(), captured.GetPixel(box.Right + 30, box.Bottom + 12).ToArgb());
                Gui.SetField(form, "__isClosingApp", true);
                form.Close();
            });
        }

        [Fact]
        public void MainWindow_AboutTrayAndExit()
        {
            Gui.Run(() =>
            {
                frmApplication form = Gui.MainWindow(new frmSplashSceen());
                form.Show();
                Gui.Call(form, "oProgramie_Click", form, EventArgs.Empty);
                Gui.Pump();
                frmAbout about = Application.OpenForms.OfType<frmAbout>().Single();
                string version = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false).Cast<System.Reflection.AssemblyFileVersionAttribute>().Single().Version;
                // The about form's first child holds the product line, then "Wersja: " with the
                // file version.
                Assert.Contains(EntryProduct + "\nWersja: " + version + "\n", string.Join("\n", about.Controls[0].Controls.Cast<Control>().Select(c => c.Text)));
                // GetAssemblyInfo's Version is the assembly version, unlike the file version shown
                // in the about box.
                Assert.Equal(System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(), Studio.Projects.ALBEVO.Cacadu.Common.Environment.GetAssemblyInfo().Version);
                Button zamknij = about.Controls[0].Controls.OfType<Button>().Single();
                // The close button must be visible and lie inside the about form's client area.
                Assert.True(zamknij.Visible && about.ClientRectangle.Contains(about.RectangleToClient(zamknij.RectangleToScreen(zamknij.ClientRectangle))));
                zamknij.PerformClick();
                Gui.Pump();
                Assert.True(about.IsDisposed);

                // A plain Close hides the window but does not dispose it; pokazAplikacje_Click
                // shows it again.
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
                Gui.Call(form, "pokazAplikacje_Click", form, EventArgs.Empty);
                Assert.True(form.Visible);

                // Answering No to the exit question leaves the form alive; answering Yes disposes
                // it.
                Gui.DialogSeen question = Gui.OnNextMessageBox("No");
                Gui.Field<ToolStripMenuItem>(form, "tsmiCM_Zakoncz").PerformClick();
                Assert.Equal("Czy zakończyć pracę z programem?", question.Message);
                Assert.False(form.IsDisposed);
                Gui.OnNextMessageBox("Yes");
                Gui.Field<ToolStripMenuItem>(form, "tsmiCM_Zakoncz").PerformClick();
                Assert.True(form.IsDisposed);
            });
        }
    }
}
