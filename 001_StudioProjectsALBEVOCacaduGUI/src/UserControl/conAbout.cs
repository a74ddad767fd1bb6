using System;
using System.Drawing;
using System.Windows.Forms;
using Studio.Reflection;
using Environment = Studio.Projects.ALBEVO.Cacadu.Common.Environment;

namespace Studio.Projects.ALBEVO.Cacadu.GUI.UserControl
{
    /// <summary>
    /// Informacje o programie (produkt, wersja, firma, prawa autorskie) na tle obrazka; używane na
    /// ekranie powitalnym i w oknie "O programie".
    /// </summary>
    public class conAbout : System.Windows.Forms.UserControl
    {
        private Label lblInfo = new Label();
        private Button btnZamknij = new Button();

        public conAbout()
        {
            this.Size = new Size(435, 325);
            this.lblInfo.AutoSize = true;
            this.lblInfo.BackColor = Color.Transparent;
            this.lblInfo.Location = new Point(48, 120);
            this.btnZamknij.Text = "Zamknij";
            this.btnZamknij.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnZamknij.Location = new Point(340, 290);
            this.btnZamknij.Visible = false;
            this.btnZamknij.Click += new EventHandler(btnZamknij_Click);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnZamknij);
            this.Load += new EventHandler(conAbout_Load);
        }

        /// <summary>
        /// Czy pokazać przycisk zamykający okno, w którym leży kontrolka.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return this.btnZamknij.Visible; }
            set { this.btnZamknij.Visible = value; }
        }

        /// <summary>
        /// Czy pokazać przycisk zmiany rejestracji; program nie ma okna rejestracji, więc pozostaje ukryty.
        /// </summary>
        public bool ShowChangeRegistrationButton { get; set; }

        private void conAbout_Load(object sender, EventArgs e)
        {
            AssemblyInfoReaderResult info = Environment.GetAssemblyInfo();
            this.lblInfo.Text = info.Product + "\n" +
                                "Wersja: " + info.FileVersion + "\n" +
                                info.Description + "\n" +
                                info.Company + "\n" +
                                info.Copyright;
        }

        private void btnZamknij_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }
    }
}
