/*
 * Adds a scanner submenu with scan, cancel and settings entries to the host's main menu (item 1)
 * and context menu (item 2), and runs a scan session behind a modal progress form. Starting a scan
 * disables both parent menu items, creates a decoder, wires its completion and two error events,
 * starts asynchronous decoding and shows the progress dialog. Decoder events arrive off the UI
 * thread and are marshalled to the host form with Invoke. On the UI thread they close or update
 * the progress form, hand the data to the host, or reset the scan and cancel items.
 * MainFormLoading must run first, because it sets the loading parameter and menu item fields that
 * every other method uses.
 */
using System;
using System.Xml.Serialization;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Library;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;
using System.IO.Ports;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;
using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    /// <summary>
    /// Odczytuje dowód rejestracyjny z podłączonego skanera
    /// </summary>
    public class RegistrationCardScannerDecoderMainFormInit : MainFormInitializationBase
    {
        #region Field Members

        /// <summary>
        /// Progress dialog of the current scan; each new scan disposes the previous one and creates
        /// a fresh instance.
        /// </summary>
        private frmProgress __progressBarForm;
        private MainFormLoadingParam __MethodParam;
        /// <summary>
        /// Decoder of the most recent scan; cancelling calls Cancel on it.
        /// </summary>
        private RegistrationCardScannerDecoder __scannerDecoder;
        /// <summary>
        /// Scan and cancel items of the main menu; they are enabled and disabled together with
        /// their context-menu copies.
        /// </summary>
        private ToolStripMenuItem __FromScannerDoScannMenuItem, __FromScannerCancelScannMenuItem;
        private ToolStripMenuItem __FromScannerDoScannContextMenuItem, __FromScannerCancelContextMenuItem;

        #endregion

        #region Constructor

        public RegistrationCardScannerDecoderMainFormInit() { }

        #endregion

        public override void MainFormLoading(MainFormLoadingParam param)
        {
            __MethodParam = param;
            // The second main menu item must be a ToolStripMenuItem, otherwise the cast throws
            // InvalidCastException.
            ToolStripMenuItem tsmiGuiMenu = (ToolStripMenuItem)param.MainMenu.Items[1];
            ToolStripMenuItem tsmiFromScanner = new ToolStripMenuItem("Ze skanera");
            __FromScannerDoScannMenuItem = new ToolStripMenuItem("Skanuj");
            __FromScannerCancelScannMenuItem = new ToolStripMenuItem("Anuluj");
            ToolStripSeparator toolStripSeparator = new ToolStripSeparator();
            ToolStripMenuItem tsmiSettings = new ToolStripMenuItem("Ustawienia");

            #region MainMenu

            __FromScannerDoScannMenuItem.Click += __TsmiMM_Dekodowanie_ZeSkanera_Skanuj_Click;
            __FromScannerCancelScannMenuItem.Click += __TsmiMM_Dekodowanie_ZeSkanera_Anuluj_Click;
            tsmiSettings.Click += __TsmiMM_Dekodowanie_ZeSkanera_Ustawienia_Click;

            tsmiFromScanner.DropDownItems.AddRange(new ToolStripItem[] {
                __FromScannerDoScannMenuItem,
                __FromScannerCancelScannMenuItem,
                toolStripSeparator, 
                tsmiSettings});
            tsmiGuiMenu.DropDownItems.Add(tsmiFromScanner);

            #endregion

            #region ContextMenu

            ToolStripMenuItem tsmiGuiContextMenu = (ToolStripMenuItem)param.MainContextMenu.Items[2];
            // The context menu gets separate item instances that reuse the texts, because a
            // ToolStripItem added to another collection is removed from the first.
            ToolStripMenuItem tsmiFromScannerContext = new ToolStripMenuItem(tsmiFromScanner.Text);
            __FromScannerDoScannContextMenuItem = new ToolStripMenuItem(__FromScannerDoScannMenuItem.Text);
            __FromScannerCancelContextMenuItem = new ToolStripMenuItem(__FromScannerCancelScannMenuItem.Text);
            ToolStripSeparator toolStripSeparatorContext = new ToolStripSeparator();
            ToolStripMenuItem tsmiSettingsContext = new ToolStripMenuItem(tsmiSettings.Text);

            __FromScannerDoScannContextMenuItem.Click += __TsmiMM_Dekodowanie_ZeSkanera_Skanuj_Click;
            __FromScannerCancelContextMenuItem.Click += __TsmiMM_Dekodowanie_ZeSkanera_Anuluj_Click;
            tsmiSettingsContext.Click += __TsmiMM_Dekodowanie_ZeSkanera_Ustawienia_Click;

            tsmiFromScannerContext.DropDownItems.AddRange(new ToolStripItem[] {
                __FromScannerDoScannContextMenuItem,
                __FromScannerCancelContextMenuItem,
                toolStripSeparatorContext,
                tsmiSettingsContext});
            tsmiGuiContextMenu.DropDownItems.Add(tsmiFromScannerContext);

            #endregion

            // Initial state: scan entries enabled, cancel entries disabled.
            __ToogleMenuScannState(false);
        }

        #region MainMenu Events

        private void __TsmiMM_Dekodowanie_ZeSkanera_Skanuj_Click(object sender, EventArgs e)
        {
            __StartScanningProcess();
        }
        private void __StartScanningProcess()
        {
            //Start od pobrania danych ze skanera i wywoałania odpowiedniej metody aktualizacji danych formularza
            if (__progressBarForm != null)
            {
                __progressBarForm.Dispose();
            }
            // Hands __CancelScanningProcess to the progress form as its callback.
            __progressBarForm = new frmProgress(__CancelScanningProcess);
            __progressBarForm.FormClosed += __progressBarForm_FormClosed;
            __progressBarForm.SetProgressInfo("Rozpocznij skanowanie dowodu rejestracyjnego!");
            // Disables both parent menu items for the duration of the scan; they are re-enabled
            // when the progress form closes or when a failed start is abandoned.
            __OnDecodeStart(false);

            __scannerDecoder = new RegistrationCardScannerDecoder();
            __scannerDecoder.RegistrationCardErrorSerialRecived += __ScannerDecoder_RegistrationCardSerialErrorRecived;
            __scannerDecoder.RegistrationCardReciveCompleted += __ScannerDecoder_RegistrationCardReciveCompleted;
            __scannerDecoder.RegistrationCardErrorDataRecived += __ScannerDecoder_RegistrationCardErrorDataRecived;
            try
            {
                __scannerDecoder.DecodeAsynchronously();
            }
            catch (Exception ex)
            {
                // If starting the decode throws, the error is shown followed by the settings
                // dialog. OK retries from the top with a new progress form and decoder; any other
                // result re-enables the parent menus.
                Studio.Projects.ALBEVO.Cacadu.Common.Environment.ShowAppErrorOkMessageBox(ex.Message);
                frmScannerSettings frm = new frmScannerSettings();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    __StartScanningProcess();
                }
                else
                {
                    __OnDecodeStart(true);
                }
                return;
            }
            // Cancel entries become usable only once decoding has started, so a progress form
            // always exists when __CancelScanningProcess runs from the menu.
            __ToogleMenuScannState(true);
            // Blocks here modally until the form is closed by cancel, by a completed result, or by
            // the user.
            __progressBarForm.ShowDialog();
        }
        private void __TsmiMM_Dekodowanie_ZeSkanera_Anuluj_Click(object sender, EventArgs e)
        {
            __CancelScanningProcess();
        }
        private void __CancelScanningProcess()
        {
            //Zatrzymanie skannowania od pobrania danych ze skanera i wywoałania odpowiedniej metody aktualizacji danych formularza
            __progressBarForm.SetProgressInfo("Anuluję proces skanowania...");
            // Closing a visible form raises FormClosed, which re-enables the parent menu items.
            if (__progressBarForm.Visible)
            {
                __progressBarForm.Close();
            }
            if (__scannerDecoder != null)
            {
                __scannerDecoder.Cancel();
            }
            __ToogleMenuScannState(false);
        }
        /// <summary>
        /// For example, true enables both cancel items and disables both scan items; false does the
        /// reverse.
        /// </summary>
        private void __ToogleMenuScannState(bool isScanning)
        {
            __FromScannerCancelScannMenuItem.Enabled = isScanning;
            __FromScannerCancelContextMenuItem.Enabled = isScanning;

            __FromScannerDoScannMenuItem.Enabled = !isScanning;
            __FromScannerDoScannContextMenuItem.Enabled = !isScanning;
        }
        private void __ScannerDecoder_RegistrationCardReciveCompleted(object sender, RegistrationCardScannerDecoderReciveCompletedEventArgs e)
        {
            if (e != null)
            {
                // The host passed in MainFormLoading must be a Form for this cast to succeed; it
                // is also used as an IHost when the data is delivered.
                Form formByUser = (Form)__MethodParam.Form;
                // Decoder events are expected on a non-UI thread. Invoke runs the handler
                // synchronously on the form's thread, and a call already on the UI thread throws
                // ApplicationException.
                if (formByUser.InvokeRequired)
                {
                    RegistrationCardScannerDecoder.RegistrationCardReciveCompletedEventHandler __AssignDataEventHandler = new RegistrationCardScannerDecoder.RegistrationCardReciveCompletedEventHandler(__OnRegistrationCardReciveCompleted);
                    formByUser.Invoke(__AssignDataEventHandler, new object[] { this, e });
                }
                else
                {
                    throw new ApplicationException();
                }
            }
        }
        private void __OnRegistrationCardReciveCompleted(object sender, RegistrationCardScannerDecoderReciveCompletedEventArgs e)
        {
            if (__progressBarForm.Visible)
            {
                __progressBarForm.SetProgressInfo("Trwa odbieranie danych ze skanera...");
                // Closing here raises FormClosed, which re-enables the parent menus before the
                // host receives the data.
                __progressBarForm.Close();
            }
            IHost formByUser = __MethodParam.Form;
            formByUser.SetRegistrationCardData(e.Data);
        }
        private void __ScannerDecoder_RegistrationCardSerialErrorRecived(object sender, RegistrationCardScannerDecoderErrorSerialRecivedEventArgs e)
        {
            Form formByUser = (Form)__MethodParam.Form;
            if (formByUser.InvokeRequired)
            {
                RegistrationCardScannerDecoder.RegistrationCardErrorSerialRecivedEventHandler __AssignErrorEventHandler = new RegistrationCardScannerDecoder.RegistrationCardErrorSerialRecivedEventHandler(__OnRegistrationCardErrorRecived);
                formByUser.Invoke(__AssignErrorEventHandler, new object[] { this, e });
            }
            else
            {
                throw new ApplicationException();
            }
        }
        private void __OnRegistrationCardErrorRecived(object sender, RegistrationCardScannerDecoderErrorSerialRecivedEventArgs e)
        {
            string errMsg = RegistrationCardScannerDecoder.TranslateSerialRecivedError(e);
            // With errMsg "timeout" the text ends in ": (timeout)"; with a null or empty errMsg it
            // ends in "...".
            string msg = "Wystapił błąd w komunkacji z portem szeregowym" + (!string.IsNullOrEmpty(errMsg) ? ": (" + errMsg + ")" : "...");
            // While the progress dialog is open, the error is shown in it and the dialog stays
            // open; otherwise a message box is used.
            if (__progressBarForm.Visible)
            {
                __progressBarForm.SetProgressInfo(msg);
            }
            else
            {
                Studio.Projects.ALBEVO.Cacadu.Common.Environment.ShowAppErrorOkMessageBox(msg);
            }
            // Re-enables the scan entries so the user can retry while the progress form still
            // shows the error.
            __ToogleMenuScannState(false);
        }
        private void __ScannerDecoder_RegistrationCardErrorDataRecived(object sender, RegistrationCardErrorDataRecivedEventArgs e)
        {
            Form formByUser = (Form)__MethodParam.Form;
            if (formByUser.InvokeRequired)
            {
                RegistrationCardScannerDecoder.RegistrationCardErrorDataRecivedEventHandler __AssignErrorEventHandler = new RegistrationCardScannerDecoder.RegistrationCardErrorDataRecivedEventHandler(__OnRegistrationCardErrorDataRecived);
                formByUser.Invoke(__AssignErrorEventHandler, new object[] { this, e });
            }
            else
            {
                throw new ApplicationException();
            }
        }
        private void __OnRegistrationCardErrorDataRecived(object sender, RegistrationCardErrorDataRecivedEventArgs e)
        {
            // Data errors carry their own ready message, so unlike serial errors no translation
            // step is needed.
            string errMsg = e.ErrorMessage;
            if (__progressBarForm.Visible)
            {
                __progressBarForm.SetProgressInfo(errMsg);
            }
            else
            {
                Studio.Projects.ALBEVO.Cacadu.Common.Environment.ShowAppErrorOkMessageBox(errMsg);
            }
            __ToogleMenuScannState(false);
        }
        private void __TsmiMM_Dekodowanie_ZeSkanera_Ustawienia_Click(object sender, EventArgs e)
        {
            // Opens the settings dialog modally and ignores its result; changed settings apply to
            // the next decoder created.
            frmScannerSettings frm = new frmScannerSettings();
            frm.ShowDialog();
        }


        #endregion

        /// <summary>
        /// Any close of the progress form re-enables the parent menu items, including success,
        /// cancel and the user's own close.
        /// </summary>
        private void __progressBarForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            __OnDecodeStart(true);
        }
        private void __OnDecodeStart(bool value)
        {
            // The indices must match those used in MainFormLoading, since these are the items that
            // hold the scanner submenus.
            __MethodParam.MainMenu.Items[1].Enabled = value;
            __MethodParam.MainContextMenu.Items[2].Enabled = value;
        }
    }
}
