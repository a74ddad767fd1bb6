/*
 * Shows a progress window for a running operation, with its layout built in code: a text label, a
 * marquee bar and a Cancel button. The caller updates the text through SetProgressInfo and can
 * block cancelling through CancelButtonEnabled. The window has no control box, so Cancel is its
 * only close control. Cancel runs the caller's callback first and then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Common.GUI
{
    /// <summary>
    /// Okno postępu trwającej operacji; przycisk Anuluj wywołuje metodę anulowania podaną przez
    /// wywołującego i zamyka okno.
    /// </summary>
    public class frmProgress : frmBase
    {
        private Label lblProgressInfo = new Label();
        private ProgressBar pbProgress = new ProgressBar();
        private Button btnAnuluj = new Button();
        private Action __cancelMethod;

        public frmProgress(Action cancelMethod)
        {
            __cancelMethod = cancelMethod;

            this.lblProgressInfo.Location = new Point(12, 12);
            this.lblProgressInfo.Size = new Size(316, 32);
            this.pbProgress.Location = new Point(12, 50);
            this.pbProgress.Size = new Size(316, 20);
            // Marquee animates on its own, so the caller never has to supply a progress value.
            this.pbProgress.Style = ProgressBarStyle.Marquee;
            this.btnAnuluj.Location = new Point(253, 80);
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.Click += new EventHandler(btnAnuluj_Click);
            this.Controls.Add(this.lblProgressInfo);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnAnuluj);

            this.ClientSize = new Size(340, 115);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Environment.GetAssemblyInfo().Product;
        }

        public void SetProgressInfo(string info)
        {
            this.lblProgressInfo.Text = info;
            // Repaints the label at once, so new text appears even while the caller keeps the UI
            // thread busy.
            this.lblProgressInfo.Refresh();
        }

        public bool CancelButtonEnabled
        {
            get { return this.btnAnuluj.Enabled; }
            set { this.btnAnuluj.Enabled = value; }
        }

        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            __cancelMethod();
            // The callback may already have closed or hidden the form. In that case the second
            // Close is skipped.
            if (this.Visible)
                this.Close();
        }
    }
}
