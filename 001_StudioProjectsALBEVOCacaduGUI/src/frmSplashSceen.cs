/*
 * Shows a borderless, topmost splash with a progress label and keeps it up for at least one timer
 * interval (2000 ms as designed). After that first tick the timer polls as fast as it can, asking
 * subscribers of SplashCloseRequested whether to close, and closes only when a handler sets Close.
 */
using System;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;
using Studio.Projects.ALBEVO.Cacadu.GUI;
using Studio.Projects.ALBEVO.Cacadu.GUI.SplashSreen;

namespace Studio.Projects.ALBEVO.Cacadu.GUI
{
    public partial class frmSplashSceen : frmBase
    {
        public delegate void OnSplashCloseRequested(object sender, SplashCloseRequestEventArgs e);
        public event OnSplashCloseRequested SplashCloseRequested;

        bool __isReqTimePassed = false;

        public frmSplashSceen()
            :base()
        {
            this.InitializeComponent();
            // Clears the placeholder text the designer puts in the label.
            this.SetEvProgressText(string.Empty);
        }

        public void SetEvProgressText(string text)
        {
            // The text is trimmed first, so whitespace-only input clears the label; Refresh
            // repaints at once so the new text shows.
            if (!string.IsNullOrEmpty(text = text.Trim()))
            {
                this.lblEnvLoadProgress.Text = text;
                this.Refresh();
            }
            else
            {
                this.lblEnvLoadProgress.Text = string.Empty;
            }
        }

        private void tmrCzasomierz_Tick(object sender, EventArgs e)
        {
            // The first tick only marks that the minimum display time has passed.
            if (!this.__isReqTimePassed)
            {
                this.__isReqTimePassed = true;
                this.tmrCzasomierz.Interval = 1;
            }
            else
            {
                // With no subscriber, the timer keeps ticking and the splash never closes itself.
                if (this.SplashCloseRequested != null)
                {
                    SplashCloseRequestEventArgs args = new SplashCloseRequestEventArgs();
                    this.SplashCloseRequested(this, args);
                    if (args.Close)
                    {
                        this.Close();
                    }
                }
            }
        }
    }
}
