/*
 * Adds a "from text file" entry to the host's main menu and context menu and runs the decode in
 * the background. A click lets the user pick a .txt file, disables both menus, starts a two-second
 * timer and shows a modal progress form. The timer tick starts the BackgroundWorker, which reads
 * and decodes the file. The completion handler closes the progress form, shows any captured error
 * and hands a successful DecodeResultInfo to the host form. Closing the form re-enables the menus
 * through FormClosed. The chosen file name, the progress form and the error message are fields
 * shared by these handlers.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Library;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardTextDecoderMainFormInit : MainFormInitializationBase
    {
        private frmProgress __progressBarForm;
        private Timer __tmrTextDecode = new Timer();
        private OpenFileDialog __ofdOpentextFile = new OpenFileDialog();

        public RegistrationCardTextDecoderMainFormInit()
        {
            // These 2000 ms are the window after the progress form opens in which cancelling can
            // still stop the decode before it starts.
            this.__tmrTextDecode.Interval = 2000;
            this.__tmrTextDecode.Tick += new EventHandler(__tmrTextDecode_Tick);

            this.__bwTextDecode.WorkerSupportsCancellation = true;
            this.__bwTextDecode.DoWork += new DoWorkEventHandler(__bwTextDecode_DoWork);
            this.__bwTextDecode.RunWorkerCompleted += new RunWorkerCompletedEventHandler(__bwTextDecode_RunWorkerCompleted);
        }

        private Objects.MainFormInitialization.MainFormLoadingParam __MethodParam;
        public override void MainFormLoading(Objects.MainFormInitialization.MainFormLoadingParam param)
        {
            __MethodParam = param;

            // Fixed positions: the casts throw InvalidCastException unless MainMenu item 1 and
            // MainContextMenu item 2 are ToolStripMenuItem instances.
            ToolStripMenuItem ddmenu = (ToolStripMenuItem)param.MainMenu.Items[1];
            ToolStripMenuItem ctxmenu = (ToolStripMenuItem)param.MainContextMenu.Items[2];

            ToolStripMenuItem tsmiMM_Dekodowanie_ZPliku = new ToolStripMenuItem("Z pliku tekstowego");
            tsmiMM_Dekodowanie_ZPliku.Click += new EventHandler(__tsmiMM_Dekodowanie_ZPliku_Click);
            ddmenu.DropDownItems.Add(tsmiMM_Dekodowanie_ZPliku);

            // The context-menu copy reuses the text and the same click handler, so both entries
            // start the same flow.
            ToolStripMenuItem tsmiMM_Dekodowanie_ZPliku_CM = new ToolStripMenuItem(tsmiMM_Dekodowanie_ZPliku.Text);
            tsmiMM_Dekodowanie_ZPliku_CM.Click += new EventHandler(__tsmiMM_Dekodowanie_ZPliku_Click);
            ctxmenu.DropDownItems.Add(tsmiMM_Dekodowanie_ZPliku_CM);

        }

        void __tsmiMM_Dekodowanie_ZPliku_Click(object sender, EventArgs e)
        {
            this.__ofdOpentextFile.Filter = @"Pliki tekstowe (*.txt)|*.txt";

            if (this.__ofdOpentextFile.ShowDialog() == DialogResult.OK)
            {
                this.__progressBarForm =
                        new frmProgress(__OnTextDecodeCancel);

                this.__progressBarForm.FormClosed += __progressBarForm_FormClosed;
                this.__progressBarForm.SetProgressInfo(@"Trwa dekodowanie pliku tekstowego...");
                __OnDecodeStart(false);
                this.__tmrTextDecode.Start();
                // Blocks here while the modal loop keeps delivering timer ticks and worker events.
                // It returns once the completion handler closes the form, and the form is then
                // disposed.
                this.__progressBarForm.ShowDialog();
                this.__progressBarForm.Dispose();
            }
        }

        void __progressBarForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            __OnDecodeStart(true);
        }

        private void __OnDecodeStart(bool value)
        {
            // One chained assignment sets both menu entries: false while a decode is pending, true
            // once the progress form closes.
            this.__MethodParam.MainMenu.Items[1].Enabled =
                            this.__MethodParam.MainContextMenu.Items[2].Enabled = value;
        }

        void __tmrTextDecode_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick fires only once per click. Cancel is disabled from here
            // because stopping the timer no longer matters. DoEvents lets the form repaint before
            // the work starts.
            this.__tmrTextDecode.Stop();
            this.__progressBarForm.CancelButtonEnabled = false;
            System.Windows.Forms.Application.DoEvents();

            if (!this.__bwTextDecode.IsBusy)
            {
                // Cleared before each run so a message from an earlier decode is not shown again.
                this.__errorMsg = null;
                this.__bwTextDecode.RunWorkerAsync();
            }
            else
            {
                this.__bwTextDecode.CancelAsync();
            }
        }

        #region Backgroundowy dekoder

        private BackgroundWorker __bwTextDecode = new BackgroundWorker();
        private String __errorMsg;
        private void __bwTextDecode_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Cancel == true)
            {
                return;
            }

            RegistrationCardTextDecoder decoder = new RegistrationCardTextDecoder();
            MivoTia.RegistrationCard oDR = null;

            try
            {
                String textToDecode = System.IO.File.ReadAllText(this.__ofdOpentextFile.FileName);
                oDR = decoder.Decode(textToDecode);
            }
            catch (Exception ex)
            {
                // Any read or decode exception ends here, including the ApplicationException that
                // Decode throws for an invalid card. Only its message is kept, and e.Result stays
                // null.
                this.__errorMsg = ex.Message;
                return;
            }

            if (oDR != null && oDR.isValid())
            {
                Common.Decoding.DecodeResultInfo drInfo = RegistrationCardTextDecoder.GetFromZetoRegistrationCard(oDR);
                e.Result = drInfo;
            }
            else
            {
                e.Result = null;
            }
        }

        private void __bwTextDecode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.__progressBarForm.Visible)
            {
                // Closing raises FormClosed, which re-enables the menus, and ends the ShowDialog
                // call in the click handler.
                this.__progressBarForm.Close();
            }

            if (this.__errorMsg != null)
            {
                Common.Environment.ShowAppErrorOkMessageBox(__errorMsg);
            }

            // A null result means the decode failed, and its error has already been shown above.
            if (e.Result == null)
            {
                return;
            }

            IHost oMainForm = this.__MethodParam.Form;
            oMainForm.SetRegistrationCardData(e.Result as Common.Decoding.DecodeResultInfo);
        }
        #endregion

        /// <summary>
        /// Passed to frmProgress as the cancel callback. Stopping the timer before its first tick
        /// means the worker is never started.
        /// </summary>
        private void __OnTextDecodeCancel()
        {
            this.__tmrTextDecode.Stop();
        }
    }
}
