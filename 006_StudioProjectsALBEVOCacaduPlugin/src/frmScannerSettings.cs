/*
 * Dialog for choosing the scanner's serial port. The combo box is rebuilt from the decoder's port
 * list when the dialog opens and on each refresh. A prompt entry sits at index 0, and the saved
 * port is preselected when it is still listed. Confirming validates and then saves the choice
 * through the decoder's static methods and closes with OK. An error keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class frmScannerSettings : Common.GUI.frmBase
    {
        // ---- Private

        private System.ComponentModel.IContainer components = null;
        private Label lblAvailablecOMPorts;
        private ComboBox cmbAvailableCOMPorts;
        private Button btnZatwierdz;
        private Button btnAnuluj;
        private Button btnRefreshList;
        private ToolTip toolTip1;
        private PictureBox picBgLeft;
        private PictureBox picBgRight;

        // ---- Dispose ----------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        // ---- Initialize Component ---------------------------------------------
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmScannerSettings));
            this.lblAvailablecOMPorts = new System.Windows.Forms.Label();
            this.cmbAvailableCOMPorts = new System.Windows.Forms.ComboBox();
            this.btnZatwierdz = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.btnRefreshList = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.picBgLeft = new System.Windows.Forms.PictureBox();
            this.picBgRight = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picBgLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBgRight)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAvailablecOMPorts
            // 
            this.lblAvailablecOMPorts.AutoSize = true;
            this.lblAvailablecOMPorts.Location = new System.Drawing.Point(21, 19);
            this.lblAvailablecOMPorts.Name = "lblAvailablecOMPorts";
            this.lblAvailablecOMPorts.Size = new System.Drawing.Size(133, 13);
            this.lblAvailablecOMPorts.TabIndex = 0;
            this.lblAvailablecOMPorts.Text = "Dostępne porty szeregowe";
            // 
            // cmbAvailableCOMPorts
            // 
            this.cmbAvailableCOMPorts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.cmbAvailableCOMPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAvailableCOMPorts.FormattingEnabled = true;
            this.cmbAvailableCOMPorts.Location = new System.Drawing.Point(24, 38);
            this.cmbAvailableCOMPorts.Name = "cmbAvailableCOMPorts";
            this.cmbAvailableCOMPorts.Size = new System.Drawing.Size(220, 21);
            this.cmbAvailableCOMPorts.TabIndex = 1;
            // 
            // btnZatwierdz
            // 
            this.btnZatwierdz.Location = new System.Drawing.Point(111, 75);
            this.btnZatwierdz.Name = "btnZatwierdz";
            this.btnZatwierdz.Size = new System.Drawing.Size(75, 23);
            this.btnZatwierdz.TabIndex = 3;
            this.btnZatwierdz.Text = "Zatwierdź";
            this.btnZatwierdz.UseVisualStyleBackColor = true;
            this.btnZatwierdz.Click += new System.EventHandler(this.btnZatwierdz_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Location = new System.Drawing.Point(196, 75);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(75, 23);
            this.btnAnuluj.TabIndex = 2;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            // 
            // btnRefreshList
            // 
            this.btnRefreshList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRefreshList.BackgroundImage")));
            this.btnRefreshList.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnRefreshList.Location = new System.Drawing.Point(250, 38);
            this.btnRefreshList.Name = "btnRefreshList";
            this.btnRefreshList.Size = new System.Drawing.Size(23, 23);
            this.btnRefreshList.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnRefreshList, "Odśwież listę portów");
            this.btnRefreshList.UseVisualStyleBackColor = true;
            this.btnRefreshList.Click += new System.EventHandler(this.btnRefreshList_Click);
            // 
            // picBgLeft
            // 
            this.picBgLeft.Image = ((System.Drawing.Image)(resources.GetObject("picBgLeft.Image")));
            this.picBgLeft.Location = new System.Drawing.Point(0, 0);
            this.picBgLeft.Name = "picBgLeft";
            this.picBgLeft.Size = new System.Drawing.Size(64, 23);
            this.picBgLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBgLeft.TabIndex = 9;
            this.picBgLeft.TabStop = false;
            // 
            // picBgRight
            // 
            this.picBgRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picBgRight.Image = ((System.Drawing.Image)(resources.GetObject("picBgRight.Image")));
            this.picBgRight.Location = new System.Drawing.Point(120, 0);
            this.picBgRight.Name = "picBgRight";
            this.picBgRight.Size = new System.Drawing.Size(176, 80);
            this.picBgRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBgRight.TabIndex = 10;
            this.picBgRight.TabStop = false;
            // 
            // frmScannerSettings
            // 
            this.AcceptButton = this.btnZatwierdz;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new System.Drawing.Size(296, 110);
            this.Controls.Add(this.btnRefreshList);
            this.Controls.Add(this.btnZatwierdz);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.cmbAvailableCOMPorts);
            this.Controls.Add(this.lblAvailablecOMPorts);
            this.Controls.Add(this.picBgLeft);
            this.Controls.Add(this.picBgRight);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScannerSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ustawienia";
            ((System.ComponentModel.ISupportInitialize)(this.picBgLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBgRight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        // ---- Constructor ------------------------------------------------------
        public frmScannerSettings()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates the combo box being filled.
            this.__ReloadPortList();
        }

        // ---- Actions ---------------------------------------------------------
        private void btnRefreshList_Click(object sender, EventArgs e)
        {
            this.__ReloadPortList();
        }
        private void __ReloadPortList()
        {
            // Clearing first stops repeated refreshes from appending the same ports again.
            cmbAvailableCOMPorts.Items.Clear();
            List<string> availablePorts = Plugin.Library.RegistrationCardScannerDecoder.GetAvailablePortList();
            string savedPort = Plugin.Library.RegistrationCardScannerDecoder.GetSavedPort();

            // Index 0 is a prompt, not a port. btnZatwierdz_Click relies on this by accepting only
            // indexes above 0.
            cmbAvailableCOMPorts.Items.Add("Wybierz port z listy");

            foreach (string port in availablePorts)
                cmbAvailableCOMPorts.Items.Add(port);

            // Falls back to the prompt when nothing was saved or the saved port is no longer
            // present, e.g. a saved COM3 after that port disappears.
            if (String.IsNullOrEmpty(savedPort) || !cmbAvailableCOMPorts.Items.Contains(savedPort))
                cmbAvailableCOMPorts.SelectedIndex = 0;
            else
                cmbAvailableCOMPorts.SelectedItem = savedPort;
        }

        // ---- BtnZatwierdz -----------------------------------------------------
        private void btnZatwierdz_Click(object sender, EventArgs e)
        {
            if (cmbAvailableCOMPorts.SelectedIndex > 0)
            {
                string selectedPort = cmbAvailableCOMPorts.SelectedItem as string;

                try
                {
                    // SavePort is reached only if ValidatePort returns without throwing, so a
                    // rejected port is never stored.
                    Plugin.Library.RegistrationCardScannerDecoder.ValidatePort(selectedPort);
                    Plugin.Library.RegistrationCardScannerDecoder.SavePort(selectedPort);

                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
                catch (Exception ex)
                {
                    // Shows the exception text and leaves the dialog open so another port can be
                    // chosen.
                    Common.Environment.ShowAppErrorOkMessageBox(ex.Message);
                }
            }
            else
                Common.Environment.ShowAppErrorOkMessageBox("Wybierz port z listy");
        }
    }
}
