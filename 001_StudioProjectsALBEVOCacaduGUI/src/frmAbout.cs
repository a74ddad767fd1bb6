/*
 * Builds the About dialog around one conAbout control that fills the client area. The control
 * shows the application image as its background, and its close button is visible; that button
 * closes this form.
 */
using System.Drawing;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.GUI;

namespace Studio.Projects.ALBEVO.Cacadu.GUI
{
    /// <summary>
    /// Okno "O programie".
    /// </summary>
    public class frmAbout : frmBase
    {
        public frmAbout()
        {
            UserControl.conAbout about = new UserControl.conAbout();
            about.Dock = DockStyle.Fill;
            about.BackgroundImage = Properties.Resources.application;
            about.ShowCloseButton = true;
            this.Controls.Add(about);
            // Matches the 435x325 size that conAbout sets for itself, so the docked control keeps
            // its designed layout.
            this.ClientSize = new Size(435, 325);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "O programie";
        }
    }
}
