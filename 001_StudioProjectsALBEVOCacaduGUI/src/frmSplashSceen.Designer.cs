namespace Studio.Projects.ALBEVO.Cacadu.GUI
{
    partial class frmSplashSceen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplashSceen));
            this.tmrCzasomierz = new System.Windows.Forms.Timer(this.components);
            this.conAbout1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conAbout();
            this.lblEnvLoadProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tmrCzasomierz
            // 
            this.tmrCzasomierz.Enabled = true;
            this.tmrCzasomierz.Interval = 2000;
            this.tmrCzasomierz.Tick += new System.EventHandler(this.tmrCzasomierz_Tick);
            // 
            // conAbout1
            // 
            this.conAbout1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("conAbout1.BackgroundImage")));
            this.conAbout1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conAbout1.Location = new System.Drawing.Point(0, 0);
            this.conAbout1.Name = "conAbout1";
            this.conAbout1.Size = new System.Drawing.Size(435, 325);
            this.conAbout1.ShowChangeRegistrationButton = false;
            this.conAbout1.ShowCloseButton = false;
            this.conAbout1.TabIndex = 20;
            // 
            // lblEnvLoadProgress
            // 
            this.lblEnvLoadProgress.AutoSize = true;
            this.lblEnvLoadProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblEnvLoadProgress.Location = new System.Drawing.Point(48, 32);
            this.lblEnvLoadProgress.Name = "lblEnvLoadProgress";
            this.lblEnvLoadProgress.Size = new System.Drawing.Size(108, 13);
            this.lblEnvLoadProgress.TabIndex = 21;
            this.lblEnvLoadProgress.Text = "Ładuję: plugn tessiort";
            // 
            // frmSplashSceen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 325);
            this.ControlBox = false;
            this.Controls.Add(this.lblEnvLoadProgress);
            this.Controls.Add(this.conAbout1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSplashSceen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer tmrCzasomierz;
        private GUI.UserControl.conAbout conAbout1;
        private System.Windows.Forms.Label lblEnvLoadProgress;
    }
}
