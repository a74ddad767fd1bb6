namespace Program
{
    partial class Umowy
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tbtWypiszSI = new System.Windows.Forms.ToolStripButton();
            this.tbtWypiszZk = new System.Windows.Forms.ToolStripButton();
            this.dgvUmowy = new System.Windows.Forms.DataGridView();
            this.dgvNaglowekWyposazenie = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btOdswiez = new System.Windows.Forms.Button();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUmowy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNaglowekWyposazenie)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtWypiszSI,
            this.tbtWypiszZk});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(884, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // tbtWypiszSI
            // 
            this.tbtWypiszSI.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbtWypiszSI.Name = "tbtWypiszSI";
            this.tbtWypiszSI.Text = "Wypisz SI";
            this.tbtWypiszSI.ToolTipText = "Sprzedaż inna do umowy";
            this.tbtWypiszSI.Click += new System.EventHandler(this.tbtWypiszSI_Click);
            // 
            // tbtWypiszZk
            // 
            this.tbtWypiszZk.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbtWypiszZk.Name = "tbtWypiszZk";
            this.tbtWypiszZk.Text = "Wypisz ZK";
            this.tbtWypiszZk.ToolTipText = "Zamówienie od klienta do umowy";
            this.tbtWypiszZk.Click += new System.EventHandler(this.tbtWypiszZk_Click);
            // 
            // dgvUmowy
            // 
            this.dgvUmowy.AllowUserToAddRows = false;
            this.dgvUmowy.AllowUserToDeleteRows = false;
            this.dgvUmowy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvUmowy.MultiSelect = false;
            this.dgvUmowy.Name = "dgvUmowy";
            this.dgvUmowy.ReadOnly = true;
            this.dgvUmowy.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvUmowy.TabIndex = 1;
            // 
            // dgvNaglowekWyposazenie
            // 
            this.dgvNaglowekWyposazenie.AllowUserToAddRows = false;
            this.dgvNaglowekWyposazenie.Name = "dgvNaglowekWyposazenie";
            this.dgvNaglowekWyposazenie.Size = new System.Drawing.Size(240, 150);
            this.dgvNaglowekWyposazenie.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btOdswiez);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(884, 36);
            this.panel1.TabIndex = 2;
            // 
            // btOdswiez
            // 
            this.btOdswiez.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btOdswiez.Location = new System.Drawing.Point(797, 6);
            this.btOdswiez.Name = "btOdswiez";
            this.btOdswiez.Size = new System.Drawing.Size(75, 24);
            this.btOdswiez.TabIndex = 0;
            this.btOdswiez.Text = "Odśwież";
            this.btOdswiez.Click += new System.EventHandler(this.btOdswiez_Click);
            // 
            // Umowy
            // 
            this.ClientSize = new System.Drawing.Size(884, 461);
            this.Controls.Add(this.dgvUmowy);
            this.Controls.Add(this.dgvNaglowekWyposazenie);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "Umowy";
            this.Text = "Umowy";
            this.Load += new System.EventHandler(this.Umowy_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUmowy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNaglowekWyposazenie)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tbtWypiszSI;
        private System.Windows.Forms.ToolStripButton tbtWypiszZk;
        private System.Windows.Forms.DataGridView dgvNaglowekWyposazenie;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btOdswiez;
    }
}
