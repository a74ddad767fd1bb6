/*
 * Shows decoded registration-card data in read-only text boxes, lets plugins extend the form and
 * its menus, and offers saving as XML, printing a screen capture and clearing the screen. The
 * constructor clears all boxes and disables the action buttons. Load then initialises plugins,
 * wires the splash form's close request and notifies plugins again; the form stays invisible at
 * opacity 0 until the splash asks to close. SetRegistrationCardData fills the boxes and stores the
 * result in __decodeResult, which the save button reads. Closing the window only hides it to the
 * tray icon unless exit was confirmed through a Zakończ command.
 */
using System;
using System.Windows.Forms;
using Environment = Studio.Projects.ALBEVO.Cacadu.Common.Environment;
using BL = Studio.Projects.ALBEVO.Cacadu.BL;
using Studio.Projects.ALBEVO.Cacadu.Common;
using System.Drawing;
using Studio.Projects.ALBEVO.Cacadu.Common.Decoding;
using Studio.Projects.ALBEVO.Cacadu.Plugin;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;
using Util = Studio.Reflection;

namespace Studio.Projects.ALBEVO.Cacadu.GUI {
    public partial class frmApplication : Studio.Projects.ALBEVO.Cacadu.Common.GUI.frmBase, IHost {
        /// <summary>
        /// Validate throws a LicenseException when no valid license exists for Program, so the form
        /// is never built without one. InitializeComponent must run before __SetDecodeResult, which
        /// walks the created controls.
        /// </summary>
        public frmApplication( frmSplashSceen splashForm ) {
            System.ComponentModel.LicenseManager.Validate ( typeof ( Program ) );
            InitializeComponent ();
            __splashForm = splashForm;

            //ustawienia kontrolek
            __SetDecodeResult ( null, false, true );

            // The product name from assembly info becomes both the window title and the tray icon
            // tooltip.
            Util.AssemblyInfoReaderResult assemblyInfo = Environment.GetAssemblyInfo ();
            base.Text = assemblyInfo.Product;
            this.niContextMenuNotifyIcon.Text = assemblyInfo.Product;
        }


        #region Private & Protected Fields

        /// <summary>
        /// Set to true only after the user confirms exit; frmApplication_FormClosing cancels every
        /// close while it is false.
        /// </summary>
        private bool __isClosingApp;
        /// <summary>
        /// Latest screen capture, drawn by pdDokumntWydruku_PrintPage; each new capture disposes
        /// the previous bitmap.
        /// </summary>
        private Bitmap __memoryImage;
        private frmSplashSceen __splashForm;
        /// <summary>
        /// Result currently on screen, or null after clearing; btnZapiszWynik_Click saves it.
        /// </summary>
        private DecodeResultInfo __decodeResult;

        #endregion


        #region Frame Events


        /// <summary>
        /// Plugins must be loaded before MainFormLoaded is raised, and the splash handler is
        /// attached in between so the form can be revealed.
        /// </summary>
        private void frmApplication_Load( object sender, EventArgs e ) {
            __LoadPlugins ();

            __splashForm.SplashCloseRequested +=
                new frmSplashSceen.OnSplashCloseRequested(
                    __splashForm_SplashCloseRequested );

            __PluginMethod_MainFormLoaded ();
        }

        private void pokazAplikacje_Click( object sender, EventArgs e ) {
            this.Show ();
        }

        /// <summary>
        /// Title-bar close or Alt+F4 while __isClosingApp is false cancels the close and hides the
        /// window; the tray icon click or "Pokaż program" shows it again.
        /// </summary>
        private void frmApplication_FormClosing( object sender, FormClosingEventArgs e ) {
            e.Cancel = !__isClosingApp;
            if ( e.Cancel ) {
                this.Hide ();
            }
        }

        private void zamknijAplikacje_Click( object sender, EventArgs e ) {
            // On Yes the flag is raised first, so the Close call that follows passes the
            // FormClosing check.
            if ( Environment.ShowAppQuestionYesNoMessageBox ( Properties.Resources.CZY_ZAKONCZYC_PRACE_Z_PROGRAMEM ) == DialogResult.Yes ) {
                this.__isClosingApp = true;
                this.Close ();
            }
        }

        private void btnZapiszWynik_Click( object sender, EventArgs e ) {
            // With nothing stored, the screen is reset to its empty, disabled state and no dialog
            // appears.
            if ( __decodeResult == null ) {
                __SetDecodeResult ( null, false, true );
                return;
            }

            if ( this.sfdSaveXmlFile.ShowDialog () == DialogResult.OK ) {
                // The stored result writes itself to the chosen path; a cancelled dialog saves
                // nothing.
                __decodeResult.WriteXml ( this.sfdSaveXmlFile.FileName );
                Environment.ShowAppInformationOkMessageBox ( Properties.Resources.DANE_ZOSTALY_ZAPISANE );
            }
        }

        #endregion


        #region Indyvidual Methods


        /// <summary>
        /// Uses the bundled no-image picture when no photo is supplied.
        /// </summary>
        public void SetRegistrationCardData( DecodeResultInfo decodeResult ) {
            SetRegistrationCardData ( decodeResult, Properties.Resources.image_no_image_100x100 );
        }

        /// <summary>
        /// Clears the screen, copies every field of decodeResult into its box, shows the image,
        /// then enables boxes and buttons and stores the result. If assigning the image throws, the
        /// method returns early: boxes keep their text but stay disabled, the buttons stay off and
        /// __decodeResult stays null.
        /// </summary>
        public void SetRegistrationCardData( DecodeResultInfo decodeResult, Bitmap image ) {
            this.__SetDecodeResult ( null, false, true );

            // decodeResult must not be null; its properties are read directly.
            this.txtRodzajPojazdu.Text = decodeResult.RodzajPojazdu;
            this.txtPrzeznaczenie.Text = decodeResult.Przeznaczenie;
            this.txtRokProdukcji.Text = decodeResult.RokProdukcji;
            this.txtDopuszczalnaLadownosc.Text = decodeResult.DopuszczalnaLadownosc;
            this.txtNajwiekszyDopuszczalnyNacisk.Text = decodeResult.NajwiekszyDopuszczalnyNaciskNaOs;
            this.txtNumerKartyPojazdu.Text = decodeResult.NumerKartyPojazdu;
            this.txtC1_1.Text = decodeResult.C11;
            this.txtC1_2.Text = decodeResult.C12;
            this.txtC1_3.Text = decodeResult.C13;
            this.txtC2_1.Text = decodeResult.C21;
            this.txtC2_2.Text = decodeResult.C22;
            this.txtC2_3.Text = decodeResult.C23;
            this.txtF1.Text = decodeResult.F1;
            this.txtF2.Text = decodeResult.F2;
            this.txtF3.Text = decodeResult.F3;
            this.txtG.Text = decodeResult.G;
            this.txtJ.Text = decodeResult.J;
            this.txtK.Text = decodeResult.K;
            this.txtL.Text = decodeResult.L;
            this.txtO1.Text = decodeResult.O1;
            this.txtO2.Text = decodeResult.O2;
            this.txtP1.Text = decodeResult.P1;
            this.txtP2.Text = decodeResult.P2;
            this.txtP3.Text = decodeResult.P3;
            this.txtQ.Text = decodeResult.Q;
            this.txtS1.Text = decodeResult.S1;
            this.txtS2.Text = decodeResult.S2;
            this.txtOrganWydajacy.Text = decodeResult.OrganWydajacy;
            this.txtA.Text = decodeResult.A;
            this.txtD.Text = decodeResult.D;
            this.txtE.Text = decodeResult.E;
            this.txtB.Text = decodeResult.B;
            this.txtI.Text = decodeResult.I;
            this.txtH.Text = decodeResult.H;


            // The same NumerDR value is shown in three boxes.
            this.txtNumerDR1.Text = decodeResult.NumerDR;
            this.txtNumerDR2.Text = this.txtNumerDR1.Text;
            this.txtNumerDR3.Text = this.txtNumerDR1.Text;

            //Wyswietlenie zdjecia
            try {
                this.pbImage.Image = image;
            } catch ( Exception ) {
                //błąd podczas dekodowania zdjęcia
                return;
            }

            //Aktywacja przyciskow, kontrolek
            this.__SetDecodeResult ( decodeResult, true, false );
        }


        #endregion


        #region Print & Image Methods & Events

        /// <summary>
        /// The form is captured before the preview dialog opens, so the bitmap holds the form's own
        /// contents rather than the dialog.
        /// </summary>
        private void btnDrukujEkran_Click( object sender, EventArgs e ) {
            this.__CaptureScreen ();

            try {
                // Zoom 1 previews at 100 percent in a fixed 850 by 650 window.
                this.ppdPodgladWydruku.PrintPreviewControl.Zoom = 1;
                this.ppdPodgladWydruku.Width = 850;
                this.ppdPodgladWydruku.Height = 650;

                if ( this.ppdPodgladWydruku.ShowDialog () == DialogResult.OK ) {
                    Environment.ShowAppInformationOkMessageBox ( Properties.Resources.DANE_ZOSTALY_PRZESLANE_DO_DRUKARKI );
                }
            } catch ( Exception ex ) {
                // Any failure while preparing or showing the preview is reported with its message
                // instead of propagating.
                Environment.ShowAppErrorOkMessageBox ( ex.Message );
            }

        }

        /// <summary>
        /// Draws the capture at the page's top-left corner; HasMorePages is left false, so the
        /// document has one page.
        /// </summary>
        private void pdDokumntWydruku_PrintPage( object sender, System.Drawing.Printing.PrintPageEventArgs e ) {
            e.Graphics.DrawImage ( this.__memoryImage, 0, 0 );
        }

        private void __CaptureScreen() {
            Graphics myGraphics = this.CreateGraphics ();
            Size s = this.Size;
            // The bitmap is as big as the whole window, but BitBlt copies only the client
            // rectangle, so the right and bottom margins stay blank. The previous capture goes.
            if ( this.__memoryImage != null ) {
                this.__memoryImage.Dispose ();
            }
            this.__memoryImage = new Bitmap ( s.Width, s.Height, myGraphics );
            Graphics memoryGraphics = Graphics.FromImage ( this.__memoryImage );

            // Device contexts are held only for the BitBlt call and released before each Graphics
            // is disposed.
            IntPtr dc1 = myGraphics.GetHdc ();
            IntPtr dc2 = memoryGraphics.GetHdc ();

            BL.WinAPI.BitBlt (
              dc2, 0, 0,
              this.ClientRectangle.Width,
              this.ClientRectangle.Height,
            dc1, 0, 0,
            BL.WinAPI.SRCCOPY );

            myGraphics.ReleaseHdc ( dc1 );
            memoryGraphics.ReleaseHdc ( dc2 );
            memoryGraphics.Dispose ();
            myGraphics.Dispose ();
        }

        #endregion


        #region Splash Sceen Methods

        /// <summary>
        /// Agreeing to the close request and raising Opacity from its designer value of 0 reveals
        /// the main form as the splash goes away.
        /// </summary>
        private void __splashForm_SplashCloseRequested( object sender, SplashSreen.SplashCloseRequestEventArgs e ) {
            e.Close = true;
            this.Opacity = 100.0;
        }

        #endregion


        #region Plugins
        /// <summary>
        /// Loads plugins from the plugin directory, registers them with the static PluginManager,
        /// reports the count from GetPlugins(true) on the splash, then raises MainFormLoading.
        /// </summary>
        private void __LoadPlugins() {

            Plugin.Manager.PluginManager pm =
                new Plugin.Manager.PluginManager ();

            // Both handlers only forward progress text to the splash form while loading runs.
            pm.PluginAssemblyLoading += new Plugin.Manager.PluginManager.PluginAssemblyLoadingHandler ( __PluginManager_PluginAssemblyLoading );
            pm.PluginAdded += new Plugin.Manager.PluginManager.PluginAddedHandler ( __PluginManager_PluginAdded );

            System.Collections.Generic.List<Plugin.Manager.PluginInfo> plugins =
                pm.LoadPlugins ( Environment.GetPluginDirectory () );

            Plugin.Manager.PluginManager.SetPlugins ( plugins );

            System.Collections.Generic.List<Plugin.Manager.PluginInfo> actPlugins =
                Plugin.Manager.PluginManager.GetPlugins ( true );

            this.__splashForm.SetEvProgressText (
                "liczba wtyczek zainicjowanych: " +
                actPlugins.Count.ToString () );

            __PluginMethod_MainFormLoading ();
        }

        private void __PluginManager_PluginAssemblyLoading( object sender, Plugin.Manager.PluginAssemblyLoadingEventArgs e ) {
            this.__splashForm.SetEvProgressText (
                "inicjacja pliku wtyczki: " +
                e.FileInfo.Name );
        }

        private void __PluginManager_PluginAdded( object sender, Plugin.Manager.PluginAddedEventArgs e ) {
            // Only plugins marked Visible are reported as initialised.
            if ( e.Plugin.Visible ) {
                this.__splashForm.SetEvProgressText (
                    "wtyczka: " +
                    e.Plugin.FileInfo.Name +
                    " została zainicjowana" );
            }
        }

        /// <summary>
        /// Each Visible plugin gets a fresh parameter object carrying this form and both menus, so
        /// it can add items before the form is shown.
        /// </summary>
        private void __PluginMethod_MainFormLoading() {
            System.Collections.Generic.List<Plugin.Manager.PluginInfo> plugins =
                Plugin.Manager.PluginManager.GetPlugins ();

            MainFormLoadingParam param;

            foreach ( Plugin.Manager.PluginInfo plugin in plugins ) {
                if ( plugin.Visible ) {
                    param = new MainFormLoadingParam ();
                    param.Form = this;
                    param.MainContextMenu = this.cmsContextMenuStrip;
                    param.MainMenu = this.msMainMenu;
                    try {
                        // Exceptions are swallowed so one failing plugin does not stop the others
                        // or the form's startup.
                        plugin.Plugin.MainFormInitialization.MainFormLoading ( param );
                    } catch ( Exception ) { }
                }
            }
        }

        /// <summary>
        /// Same loop as __PluginMethod_MainFormLoading, raised from Load after the splash handler
        /// is attached.
        /// </summary>
        private void __PluginMethod_MainFormLoaded() {
            System.Collections.Generic.List<Plugin.Manager.PluginInfo> plugins =
                Plugin.Manager.PluginManager.GetPlugins ();

            MainFormLoadedParam param;

            foreach ( Plugin.Manager.PluginInfo plugin in plugins ) {
                if ( plugin.Visible ) {
                    param = new MainFormLoadedParam ();
                    param.Form = this;
                    param.MainContextMenu = this.cmsContextMenuStrip;
                    param.MainMenu = this.msMainMenu;
                    try {
                        plugin.Plugin.MainFormInitialization.MainFormLoaded ( param );
                    } catch ( Exception ) { }
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores data, sets the three action buttons to controlStatus and walks the form's
        /// top-level controls; those that are TextBox are optionally emptied and enabled or
        /// disabled. Calls with (null, false, true) reset the screen; pbImage is not touched, so a
        /// shown photo stays.
        /// </summary>
        private void __SetDecodeResult( DecodeResultInfo data, bool controlStatus, bool cleanTextBox ) {
            this.__decodeResult = data;

            this.btnCzyscEkran.Enabled =
            this.btnDrukujEkran.Enabled =
            this.btnZapiszWynik.Enabled = controlStatus;

            foreach ( Control cnt in base.Controls ) {
                if ( cnt is TextBox ) {
                    if ( cleanTextBox ) {
                        ( ( TextBox )cnt ).Text = string.Empty;
                    }
                    ( ( TextBox )cnt ).Enabled = controlStatus;
                }
            }

        }

        /// <summary>
        /// Clears the stored result, empties the boxes and disables the buttons.
        /// </summary>
        private void btnCzyscEkran_Click( object sender, EventArgs e ) {
            __SetDecodeResult ( null, false, true );
        }

        /// <summary>
        /// Opens a new modeless About window on each click.
        /// </summary>
        private void oProgramie_Click( object sender, EventArgs e ) {
            frmAbout about = new frmAbout ();
            about.Show ();
        }
    }
}
