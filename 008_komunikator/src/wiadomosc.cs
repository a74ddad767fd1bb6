namespace komunikator
{
    using MySql.Data.MySqlClient;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Net.NetworkInformation;
    using System.Windows.Forms;

    public class wiadomosc : Form
    {
        /// <summary>
        /// This must be assigned before Load. Every use closes it again.
        /// </summary>
        public MySqlConnection connwww;
        private IContainer components;
        public string podmiot = "";
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel1;
        private Label label1;
        private ComboBox comboBox1;
        private PictureBox pictureBox1;
        public TextBox textDo;
        private Panel panel2;
        public Button btWyslij;
        public TextBox textTemat;
        public TextBox textWiadomosc;
        public string user = "";
        private Label laWaznosc;
        private NumericUpDown nrWaznosc;
        public string wia_do = "";

        public wiadomosc()
        {
            this.InitializeComponent();
        }

        private void btWyslij_Click(object sender, EventArgs e)
        {
            this.wyslijWiadomosc();
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBox1.Text != "")
            {
                TextBox box = this.textDo;
                box.Text = box.Text + this.comboBox1.Text + "; ";
                this.comboBox1.Text = "";
            }
        }

        private bool czyJestInternet()
        {
            try
            {
                PingReply reply = new Ping().Send(Properties.Settings.Default.adresTestuInternetu);
                // RoundtripTime is in milliseconds, so only a reply within 1–4999 ms counts as
                // online. A failed ping reports 0 and so counts as offline.
                if ((reply.RoundtripTime > 0L) && (reply.RoundtripTime < 0x1388L))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.textTemat = new TextBox();
            this.textWiadomosc = new TextBox();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.comboBox1 = new ComboBox();
            this.textDo = new TextBox();
            this.panel2 = new Panel();
            this.btWyslij = new Button();
            this.pictureBox1 = new PictureBox();
            this.nrWaznosc = new NumericUpDown();
            this.laWaznosc = new Label();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.nrWaznosc).BeginInit();
            this.SuspendLayout();
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Controls.Add(this.textTemat, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.textWiadomosc, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 63f));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 63f));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 41f));
            this.tableLayoutPanel2.Size = new Size(0x3b3, 570);
            this.tableLayoutPanel2.TabIndex = 3;
            this.textTemat.Dock = DockStyle.Fill;
            this.textTemat.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0xee);
            this.textTemat.ForeColor = Color.Navy;
            this.textTemat.Location = new Point(3, 0x42);
            this.textTemat.Multiline = true;
            this.textTemat.Name = "textTemat";
            this.textTemat.ScrollBars = ScrollBars.Both;
            this.textTemat.Size = new Size(0x3ad, 0x39);
            this.textTemat.TabIndex = 1;
            this.textWiadomosc.Dock = DockStyle.Fill;
            this.textWiadomosc.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0xee);
            this.textWiadomosc.Location = new Point(3, 0x81);
            this.textWiadomosc.Multiline = true;
            this.textWiadomosc.Name = "textWiadomosc";
            this.textWiadomosc.ScrollBars = ScrollBars.Both;
            this.textWiadomosc.Size = new Size(0x3ad, 0x18d);
            this.textWiadomosc.TabIndex = 2;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.textDo);
            this.panel1.Controls.Add(this.laWaznosc);
            this.panel1.Controls.Add(this.nrWaznosc);
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x3ad, 0x39);
            this.panel1.TabIndex = 8;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 0x1d);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x18, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Do:";
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(6, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(0x11a, 0x15);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.textDo.Location = new Point(0x21, 0x1a);
            this.textDo.Multiline = true;
            this.textDo.Name = "textDo";
            this.textDo.ScrollBars = ScrollBars.Both;
            this.textDo.Size = new Size(0xff, 0x1f);
            this.textDo.TabIndex = 0;
            this.textDo.TextChanged += new EventHandler(this.textDo_TextChanged);
            this.panel2.Controls.Add(this.btWyslij);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 0x214);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x3ad, 0x23);
            this.panel2.TabIndex = 4;
            this.btWyslij.BackColor = Color.FromArgb(0xc2, 0xd9, 240);
            this.btWyslij.FlatStyle = FlatStyle.Flat;
            this.btWyslij.Location = new Point(3, 7);
            this.btWyslij.Name = "btWyslij";
            this.btWyslij.Size = new Size(0x4b, 0x17);
            this.btWyslij.TabIndex = 3;
            this.btWyslij.Text = "Wyślij";
            this.btWyslij.UseVisualStyleBackColor = false;
            this.btWyslij.Click += new EventHandler(this.btWyslij_Click);
            this.pictureBox1.Image = Properties.Resources.x003;
            this.pictureBox1.Location = new Point(910, 0x1a);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x1c, 0x1f);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            this.nrWaznosc.Location = new Point(0x126, 0x1f);
            this.nrWaznosc.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.nrWaznosc.Name = "nrWaznosc";
            this.nrWaznosc.Size = new Size(0x26, 20);
            this.nrWaznosc.TabIndex = 4;
            this.laWaznosc.AutoSize = true;
            this.laWaznosc.Location = new Point(0x152, 0x21);
            this.laWaznosc.Name = "laWaznosc";
            this.laWaznosc.Size = new Size(0xc2, 13);
            this.laWaznosc.TabIndex = 5;
            this.laWaznosc.Text = "Ważnośc wiadomości zbiorczej w godz.";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x3b3, 570);
            base.Controls.Add(this.tableLayoutPanel2);
            base.Name = "wiadomosc";
            this.Text = "wiadomosc";
            base.Load += new EventHandler(this.wiadomosc_Load);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.nrWaznosc).EndInit();
            this.ResumeLayout(false);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.textDo.Text = "";
        }

        private void textDo_TextChanged(object sender, EventArgs e)
        {
            this.comboBox1.Text = "";
            if (this.textDo.Text.Contains("(Wszyscy)"))
            {
                // Any recipient list containing "(Wszyscy)" collapses to this single entry. A
                // disabled textDo is the broadcast flag that wyslijWiadomosc reads.
                this.textDo.Text = "(Wszyscy);";
                this.textDo.Enabled = false;
                this.nrWaznosc.Visible = true;
                // The validity resets to 0 on every switch, and sending refuses 0 for broadcasts,
                // so hours must be chosen afterwards.
                this.nrWaznosc.Value = 0M;
                this.laWaznosc.Visible = true;
                // The box is narrowed so it ends at 0x21 + 0xff = 288 px, which clears nrWaznosc
                // at 0x126 = 294 px.
                this.textDo.Width = 0xff;
            }
            else
            {
                this.textDo.Enabled = true;
                this.nrWaznosc.Visible = false;
                this.nrWaznosc.Value = 0M;
                this.laWaznosc.Visible = false;
                this.textDo.Width = 0x367;
            }
        }

        private void wiadomosc_Load(object sender, EventArgs e)
        {
            // The leading space in ' (Wszyscy)' sorts it ahead of the sender names. The Contains
            // check in textDo_TextChanged still matches it.
            MySqlDataAdapter adapter = new MySqlDataAdapter(" Select ' (Wszyscy)' wia_od union all  SELECT wia_od FROM `zl_komunikator` where wia_klient = @klient group by wia_od order by wia_od", this.connwww);
            adapter.SelectCommand.Parameters.AddWithValue("@klient", this.podmiot);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            this.connwww.Close();
            this.comboBox1.DataSource = dataTable;
            this.comboBox1.DisplayMember = "wia_od";
            if (this.wia_do == "")
            {
                this.comboBox1.Text = "";
                this.textDo.Text = "";
                this.textDo.Select();
            }
            else
            {
                // This assignment raises textDo_TextChanged, which sets broadcast or direct mode.
                this.textDo.Text = this.wia_do;
                this.textWiadomosc.Select(0, 0);
                this.textWiadomosc.Select();
            }
        }

        private void wyslijWiadomosc()
        {
            if (!this.czyJestInternet())
            {
                MessageBox.Show("Brak dostępu do internetu.");
            }
            else if ((this.nrWaznosc.Value == 0M) && !this.textDo.Enabled)
            {
                MessageBox.Show("Podaj ważność w godzinach wiadomości zbiorczej.");
            }
            else
            {
                // This becomes wia_zbiorcza, and it is "1" only for a broadcast with at least one
                // hour.
                string str = "0";
                string temat = this.textTemat.Text;
                if ((this.nrWaznosc.Value > 0M) && !this.textDo.Enabled)
                {
                    str = "1";
                    temat = temat + "\r\n- Ważność " + this.nrWaznosc.Value.ToString("n0") + " godz.";
                }
                MySqlCommand command = new MySqlCommand("", this.connwww);
                try
                {
                    this.connwww.Open();
                    string[] strArray = new string[5];
                    strArray[0] = "INSERT INTO `zl_komunikator`(`wia_odczyt`, `wia_data`, `wia_czas`, `wia_od`, `wia_do`, `wia_tresc`, `wia_klient`, `wia_temat`,`wia_zbiorcza`,`wia_waznosc`) VALUES (0,CURDATE(),CURTIME(),@od,@do,@tresc,@klient,@temat,";
                    strArray[1] = str;
                    strArray[2] = ",NOW()+INTERVAL ";
                    // The value is a whole number from 0 to 200, so "n0" never adds a group
                    // separator. For example, 24 gives "NOW()+INTERVAL 24 HOUR". Direct messages
                    // store NOW().
                    strArray[3] = this.nrWaznosc.Value.ToString("n0");
                    strArray[4] = " HOUR)";
                    command = new MySqlCommand(string.Concat(strArray), this.connwww);
                    command.Parameters.AddWithValue("@od", this.user.ToString());
                    command.Parameters.AddWithValue("@do", this.textDo.Text.ToString());
                    command.Parameters.AddWithValue("@tresc", this.textWiadomosc.Text.ToString());
                    command.Parameters.AddWithValue("@klient", this.podmiot.ToString());
                    command.Parameters.AddWithValue("@temat", temat);
                    command.ExecuteNonQuery();
                    this.connwww.Close();
                    // The form closes only after a successful insert. On an error it stays open
                    // with its text intact.
                    base.Close();
                }
                catch (Exception exception)
                {
                    MessageBox.Show("Błąd dodania wiadomosci: \r\n" + exception.Message);
                }
                finally
                {
                    this.connwww.Close();
                }
            }
        }
    }
}
