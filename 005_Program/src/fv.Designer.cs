namespace Program
{
    partial class fv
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
            this.lbDokument = new System.Windows.Forms.Label();
            this.lbUmowa = new System.Windows.Forms.Label();
            this.dgvPozycje = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbRazem = new System.Windows.Forms.Label();
            this.btZapisz = new System.Windows.Forms.Button();
            this.btAnuluj = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPozycje)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbDokument
            // 
            this.lbDokument.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbDokument.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lbDokument.Name = "lbDokument";
            this.lbDokument.Size = new System.Drawing.Size(784, 28);
            this.lbDokument.Text = "Dokument";
            this.lbDokument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbUmowa
            // 
            this.lbUmowa.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbUmowa.Name = "lbUmowa";
            this.lbUmowa.Size = new System.Drawing.Size(784, 20);
            // 
            // dgvPozycje
            // 
            this.dgvPozycje.AllowUserToAddRows = false;
            this.dgvPozycje.AllowUserToDeleteRows = false;
            this.dgvPozycje.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPozycje.Name = "dgvPozycje";
            this.dgvPozycje.ReadOnly = true;
            this.dgvPozycje.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lbRazem);
            this.panel1.Controls.Add(this.btZapisz);
            this.panel1.Controls.Add(this.btAnuluj);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 40);
            // 
            // lbRazem
            // 
            this.lbRazem.AutoSize = true;
            this.lbRazem.Location = new System.Drawing.Point(12, 13);
            this.lbRazem.Name = "lbRazem";
            // 
            // btZapisz
            // 
            this.btZapisz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btZapisz.Location = new System.Drawing.Point(616, 8);
            this.btZapisz.Name = "btZapisz";
            this.btZapisz.Size = new System.Drawing.Size(75, 24);
            this.btZapisz.TabIndex = 1;
            this.btZapisz.Text = "Zapisz";
            this.btZapisz.Click += new System.EventHandler(this.btZapisz_Click);
            // 
            // btAnuluj
            // 
            this.btAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btAnuluj.Location = new System.Drawing.Point(697, 8);
            this.btAnuluj.Name = "btAnuluj";
            this.btAnuluj.Size = new System.Drawing.Size(75, 24);
            this.btAnuluj.TabIndex = 2;
            this.btAnuluj.Text = "Anuluj";
            // 
            // fv
            // 
            this.CancelButton = this.btAnuluj;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.dgvPozycje);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbUmowa);
            this.Controls.Add(this.lbDokument);
            this.Name = "fv";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sprzedaż";
            this.Load += new System.EventHandler(this.fv_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPozycje)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.Label lbDokument;
        private System.Windows.Forms.Label lbUmowa;
        private System.Windows.Forms.DataGridView dgvPozycje;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbRazem;
        private System.Windows.Forms.Button btZapisz;
        private System.Windows.Forms.Button btAnuluj;
    }
}
