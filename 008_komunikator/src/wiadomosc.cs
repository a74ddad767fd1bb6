/*
 * Composes a message and stores it as one row in the zl_komunikator table over a MySQL connection
 * that the caller supplies. The caller sets connwww, podmiot and user, and optionally wia_do,
 * before showing the form. On load, the recipient list is filled from past senders for the client
 * plus a broadcast entry. Picking recipients fills textDo, and textDo_TextChanged switches
 * broadcast mode on or off. Sending checks connectivity and the validity hours, then inserts the
 * row and closes the form.
 */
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
        public MySqlConnection connwww;
        private IContainer components;
        public string podmiot = "";
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel1;
        private Label label1;
        private ComboBox cbOdbiorcy;
        private PictureBox pbWyczysc;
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

        private void cbOdbiorcy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each pick appends "name; " and clears the combo, so recipients build up: picking A
            // then B gives "A; B; ". The guard skips empty text.
            if (this.cbOdbiorcy.Text != "")
            {
                this.textDo.Text += this.cbOdbiorcy.Text + "; ";
                this.cbOdbiorcy.Text = "";
            }
        }

        private bool czyJestInternet()
        {
            try
            {
                PingReply reply = new Ping().Send(Properties.Settings.Default.adresTestuInternetu);
                // A failed ping reports a round trip of 0, so it counts as offline, and so does a
                // 0 ms reply. Replies of 5000 ms or more and any exception also return false.
                if ((reply.RoundtripTime > 0L) && (reply.RoundtripTime < 5000L))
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
            this.cbOdbiorcy = new ComboBox();
            this.textDo = new TextBox();
            this.panel2 = new Panel();
            this.btWyslij = new Button();
            this.pbWyczysc = new PictureBox();
            this.nrWaznosc = new NumericUpDown();
            this.laWaznosc = new Label();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)this.pbWyczysc).BeginInit();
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
            this.tableLayoutPanel2.Size = new Size(947, 570);
            this.tableLayoutPanel2.TabIndex = 3;
            this.textTemat.Dock = DockStyle.Fill;
            this.textTemat.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 238);
            this.textTemat.ForeColor = Color.Navy;
            this.textTemat.Location = new Point(3, 66);
            this.textTemat.Multiline = true;
            this.textTemat.Name = "textTemat";
            this.textTemat.ScrollBars = ScrollBars.Both;
            this.textTemat.Size = new Size(941, 57);
            this.textTemat.TabIndex = 1;
            this.textWiadomosc.Dock = DockStyle.Fill;
            this.textWiadomosc.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.textWiadomosc.Location = new Point(3, 129);
            this.textWiadomosc.Multiline = true;
            this.textWiadomosc.Name = "textWiadomosc";
            this.textWiadomosc.ScrollBars = ScrollBars.Both;
            this.textWiadomosc.Size = new Size(941, 397);
            this.textWiadomosc.TabIndex = 2;
            this.panel1.Controls.Add(this.pbWyczysc);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.cbOdbiorcy);
            this.panel1.Controls.Add(this.textDo);
            this.panel1.Controls.Add(this.laWaznosc);
            this.panel1.Controls.Add(this.nrWaznosc);
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(941, 57);
            this.panel1.TabIndex = 8;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 29);
            this.label1.Name = "label1";
            this.label1.Size = new Size(24, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Do:";
            this.cbOdbiorcy.FormattingEnabled = true;
            this.cbOdbiorcy.Location = new Point(6, 3);
            this.cbOdbiorcy.Name = "cbOdbiorcy";
            this.cbOdbiorcy.Size = new Size(282, 21);
            this.cbOdbiorcy.TabIndex = 4;
            this.cbOdbiorcy.SelectedIndexChanged += new EventHandler(this.cbOdbiorcy_SelectedIndexChanged);
            this.textDo.Location = new Point(33, 26);
            this.textDo.Multiline = true;
            this.textDo.Name = "textDo";
            this.textDo.ScrollBars = ScrollBars.Both;
            this.textDo.Size = new Size(255, 31);
            this.textDo.TabIndex = 0;
            this.textDo.TextChanged += new EventHandler(this.textDo_TextChanged);
            this.panel2.Controls.Add(this.btWyslij);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(3, 532);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(941, 35);
            this.panel2.TabIndex = 4;
            this.btWyslij.BackColor = Color.FromArgb(194, 217, 240);
            this.btWyslij.FlatStyle = FlatStyle.Flat;
            this.btWyslij.Location = new Point(3, 7);
            this.btWyslij.Name = "btWyslij";
            this.btWyslij.Size = new Size(75, 23);
            this.btWyslij.TabIndex = 3;
            this.btWyslij.Text = "Wyślij";
            this.btWyslij.UseVisualStyleBackColor = false;
            this.btWyslij.Click += new EventHandler(this.btWyslij_Click);
            this.pbWyczysc.Image = Properties.Resources.wyczysc;
            this.pbWyczysc.Location = new Point(910, 26);
            this.pbWyczysc.Name = "pbWyczysc";
            this.pbWyczysc.Size = new Size(28, 31);
            this.pbWyczysc.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbWyczysc.TabIndex = 6;
            this.pbWyczysc.TabStop = false;
            this.pbWyczysc.Click += new EventHandler(this.pbWyczysc_Click);
            this.nrWaznosc.Location = new Point(294, 31);
            this.nrWaznosc.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.nrWaznosc.Name = "nrWaznosc";
            this.nrWaznosc.Size = new Size(38, 20);
            this.nrWaznosc.TabIndex = 4;
            this.laWaznosc.AutoSize = true;
            this.laWaznosc.Location = new Point(338, 33);
            this.laWaznosc.Name = "laWaznosc";
            this.laWaznosc.Size = new Size(194, 13);
            this.laWaznosc.TabIndex = 5;
            this.laWaznosc.Text = "Ważnośc wiadomości zbiorczej w godz.";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(947, 570);
            base.Controls.Add(this.tableLayoutPanel2);
            base.Name = "wiadomosc";
            this.Text = "wiadomosc";
            base.Load += new EventHandler(this.wiadomosc_Load);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)this.pbWyczysc).EndInit();
            ((ISupportInitialize)this.nrWaznosc).EndInit();
            this.ResumeLayout(false);
        }

        private void pbWyczysc_Click(object sender, EventArgs e)
        {
            this.textDo.Text = "";
        }

        private void textDo_TextChanged(object sender, EventArgs e)
        {
            // The combo's text is cleared on every edit of the recipients box.
            this.cbOdbiorcy.Text = "";
            // Any text containing the broadcast marker becomes just "(Wszyscy);" and is locked, so
            // named recipients cannot be mixed with a broadcast. The hours value is reset to 0,
            // which makes the user choose a value before sending.
            if (this.textDo.Text.Contains("(Wszyscy)"))
            {
                this.textDo.Text = "(Wszyscy);";
                this.textDo.Enabled = false;
                this.nrWaznosc.Visible = true;
                this.nrWaznosc.Value = 0M;
                this.laWaznosc.Visible = true;
                // The box is narrowed so it ends at 33 + 255 = 288 px, which clears nrWaznosc
                // at 294 px.
                this.textDo.Width = 255;
            }
            else
            {
                this.textDo.Enabled = true;
                this.nrWaznosc.Visible = false;
                this.nrWaznosc.Value = 0M;
                this.laWaznosc.Visible = false;
                // Leaving broadcast mode restores full width and resets hours to 0, so ordinary
                // messages store an interval of 0.
                this.textDo.Width = 871;
            }
        }

        private void wiadomosc_Load(object sender, EventArgs e)
        {
            // A trailing ORDER BY in a MySQL UNION sorts the whole result. The leading space in '
            // (Wszyscy)' places it ahead of names that start with letters or digits.
            MySqlDataAdapter adapter = new MySqlDataAdapter(" Select ' (Wszyscy)' wia_od union all  SELECT wia_od FROM `zl_komunikator` where wia_klient = @klient group by wia_od order by wia_od", this.connwww);
            adapter.SelectCommand.Parameters.AddWithValue("@klient", this.podmiot);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            // The connection is left closed, which wyslijWiadomosc needs because it calls Open
            // itself.
            this.connwww.Close();
            this.cbOdbiorcy.DataSource = dataTable;
            this.cbOdbiorcy.DisplayMember = "wia_od";
            // An empty wia_do starts a new message with focus on the recipients box. Otherwise the
            // recipients are prefilled and the caret goes to the start of the body.
            if (this.wia_do == "")
            {
                this.cbOdbiorcy.Text = "";
                this.textDo.Text = "";
                this.textDo.Select();
            }
            else
            {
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
                string zbiorcza = "0";
                string temat = this.textTemat.Text;
                // For example, subject "Zebranie" with 24 hours is stored as "Zebranie\r\n-
                // Ważność 24 godz." and wia_zbiorcza is set to 1.
                if ((this.nrWaznosc.Value > 0M) && !this.textDo.Enabled)
                {
                    zbiorcza = "1";
                    temat = temat + "\r\n- Ważność " + this.nrWaznosc.Value.ToString("n0") + " godz.";
                }
                MySqlCommand command;
                try
                {
                    this.connwww.Open();
                    // The maximum of 200 keeps the "n0" text free of group separators. A
                    // non-broadcast message gets wia_waznosc equal to the current time.
                    command = new MySqlCommand("INSERT INTO `zl_komunikator`(`wia_odczyt`, `wia_data`, `wia_czas`, `wia_od`, `wia_do`, `wia_tresc`, `wia_klient`, `wia_temat`,`wia_zbiorcza`,`wia_waznosc`) VALUES (0,CURDATE(),CURTIME(),@od,@do,@tresc,@klient,@temat,"
                        + zbiorcza + ",NOW()+INTERVAL " + this.nrWaznosc.Value.ToString("n0") + " HOUR)", this.connwww);
                    command.Parameters.AddWithValue("@od", this.user);
                    command.Parameters.AddWithValue("@do", this.textDo.Text);
                    command.Parameters.AddWithValue("@tresc", this.textWiadomosc.Text);
                    command.Parameters.AddWithValue("@klient", this.podmiot);
                    command.Parameters.AddWithValue("@temat", temat);
                    command.ExecuteNonQuery();
                    this.connwww.Close();
                    // The form closes only after a successful insert. On error a message is shown
                    // and the typed text stays, and finally closes the connection either way.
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
