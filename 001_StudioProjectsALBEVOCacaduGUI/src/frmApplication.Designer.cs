namespace Studio.Projects.ALBEVO.Cacadu.GUI {

	partial class frmApplication {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary> 
        /// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if ( disposing && (components != null) ) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmApplication));
            this.cmsContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mniCM_PokazAplikacje = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCM_Dekodowanie = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCM_OProgramie = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCM_Zakoncz = new System.Windows.Forms.ToolStripMenuItem();
            this.niContextMenuNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.msMainMenu = new System.Windows.Forms.MenuStrip();
            this.tsmiMM_Plik = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMM_Zakoncz = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMM_Dekodowanie = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMM_Pomoc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMM_OProgramie = new System.Windows.Forms.ToolStripMenuItem();
            this.picBackground = new System.Windows.Forms.PictureBox();
            this.txtRodzajPojazdu = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtPrzeznaczenie = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtRokProdukcji = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtDopuszczalnaLadownosc = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtNajwiekszyDopuszczalnyNacisk = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtNumerKartyPojazdu = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC1_1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC1_2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC1_3 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC2_1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC2_2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtC2_3 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtF1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtF2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtF3 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtG = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtJ = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtK = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtL = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtO1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtO2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtP1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtP2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtP3 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtQ = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtS1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtS2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtE = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtB = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtI = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtH = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtD = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtA = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtOrganWydajacy = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.btnZapiszWynik = new System.Windows.Forms.Button();
            this.btnZakoncz = new System.Windows.Forms.Button();
            this.btnCzyscEkran = new System.Windows.Forms.Button();
            this.btnDrukujEkran = new System.Windows.Forms.Button();
            this.sfdSaveXmlFile = new System.Windows.Forms.SaveFileDialog();
            this.pdDokumntWydruku = new System.Drawing.Printing.PrintDocument();
            this.ppdPodgladWydruku = new System.Windows.Forms.PrintPreviewDialog();
            this.txtNumerDR2 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtNumerDR1 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.txtNumerDR3 = new Studio.Projects.ALBEVO.Cacadu.GUI.UserControl.conTextBox();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.cmsContextMenuStrip.SuspendLayout();
            this.msMainMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // cmsContextMenuStrip
            // 
            this.cmsContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniCM_PokazAplikacje,
            this.toolStripMenuItem1,
            this.tsmiCM_Dekodowanie,
            this.toolStripMenuItem2,
            this.tsmiCM_OProgramie,
            this.tsmiCM_Zakoncz});
            this.cmsContextMenuStrip.Name = "cmsContextMenuStrip";
            this.cmsContextMenuStrip.Size = new System.Drawing.Size(157, 104);
            // 
            // mniCM_PokazAplikacje
            // 
            this.mniCM_PokazAplikacje.Name = "mniCM_PokazAplikacje";
            this.mniCM_PokazAplikacje.Size = new System.Drawing.Size(156, 22);
            this.mniCM_PokazAplikacje.Text = "Pokaż program";
            this.mniCM_PokazAplikacje.Click += new System.EventHandler( this.pokazAplikacje_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(153, 6);
            // 
            // tsmiCM_Dekodowanie
            // 
            this.tsmiCM_Dekodowanie.Name = "tsmiCM_Dekodowanie";
            this.tsmiCM_Dekodowanie.Size = new System.Drawing.Size(156, 22);
            this.tsmiCM_Dekodowanie.Text = "Dekodowanie";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(153, 6);
            // 
            // tsmiCM_OProgramie
            // 
            this.tsmiCM_OProgramie.Name = "tsmiCM_OProgramie";
            this.tsmiCM_OProgramie.Size = new System.Drawing.Size(156, 22);
            this.tsmiCM_OProgramie.Text = "O programie";
            this.tsmiCM_OProgramie.Click += new System.EventHandler(this.oProgramie_Click);
            // 
            // tsmiCM_Zakoncz
            // 
            this.tsmiCM_Zakoncz.Name = "tsmiCM_Zakoncz";
            this.tsmiCM_Zakoncz.Size = new System.Drawing.Size(156, 22);
            this.tsmiCM_Zakoncz.Text = "Zakończ";
            this.tsmiCM_Zakoncz.Click += new System.EventHandler( this.zamknijAplikacje_Click);
            // 
            // niContextMenuNotifyIcon
            // 
            this.niContextMenuNotifyIcon.ContextMenuStrip = this.cmsContextMenuStrip;
            this.niContextMenuNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("niContextMenuNotifyIcon.Icon")));
            this.niContextMenuNotifyIcon.Visible = true;
            this.niContextMenuNotifyIcon.Click += new System.EventHandler( this.pokazAplikacje_Click);
            // 
            // msMainMenu
            // 
            this.msMainMenu.BackColor = System.Drawing.Color.White;
            this.msMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMM_Plik,
            this.tsmiMM_Dekodowanie,
            this.tsmiMM_Pomoc});
            this.msMainMenu.Location = new System.Drawing.Point(0, 0);
            this.msMainMenu.Name = "msMainMenu";
            this.msMainMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.msMainMenu.Size = new System.Drawing.Size(773, 24);
            this.msMainMenu.TabIndex = 1;
            // 
            // tsmiMM_Plik
            // 
            this.tsmiMM_Plik.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMM_Zakoncz});
            this.tsmiMM_Plik.Name = "tsmiMM_Plik";
            this.tsmiMM_Plik.Size = new System.Drawing.Size(34, 20);
            this.tsmiMM_Plik.Text = "Plik";
            // 
            // tsmiMM_Zakoncz
            // 
            this.tsmiMM_Zakoncz.Name = "tsmiMM_Zakoncz";
            this.tsmiMM_Zakoncz.Size = new System.Drawing.Size(124, 22);
            this.tsmiMM_Zakoncz.Text = "Zakończ";
            this.tsmiMM_Zakoncz.Click += new System.EventHandler( this.zamknijAplikacje_Click);
            // 
            // tsmiMM_Dekodowanie
            // 
            this.tsmiMM_Dekodowanie.Name = "tsmiMM_Dekodowanie";
            this.tsmiMM_Dekodowanie.Size = new System.Drawing.Size( 83, 20);
            this.tsmiMM_Dekodowanie.Text = "Dekodowanie";
            // 
            // tsmiMM_Pomoc
            // 
            this.tsmiMM_Pomoc.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMM_OProgramie});
            this.tsmiMM_Pomoc.Name = "tsmiMM_Pomoc";
            this.tsmiMM_Pomoc.Size = new System.Drawing.Size(50, 20);
            this.tsmiMM_Pomoc.Text = "Pomoc";
            // 
            // tsmiMM_OProgramie
            // 
            this.tsmiMM_OProgramie.Name = "tsmiMM_OProgramie";
            this.tsmiMM_OProgramie.Size = new System.Drawing.Size(144, 22);
            this.tsmiMM_OProgramie.Text = "O programie";
            this.tsmiMM_OProgramie.Click += new System.EventHandler(this.oProgramie_Click);
            // 
            // picBackground
            // 
            this.picBackground.Dock = System.Windows.Forms.DockStyle.Top;
            this.picBackground.Image = global::Studio.Projects.ALBEVO.Cacadu.Properties.Resources.application;
            this.picBackground.Location = new System.Drawing.Point(0, 24);
            this.picBackground.Name = "picBackground";
            this.picBackground.Size = new System.Drawing.Size(773, 438);
            this.picBackground.TabIndex = 2;
            this.picBackground.TabStop = false;
            // 
            // txtRodzajPojazdu
            // 
            this.txtRodzajPojazdu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtRodzajPojazdu.CausesValidation = false;
            this.txtRodzajPojazdu.Enabled = false;
            this.txtRodzajPojazdu.Location = new System.Drawing.Point(32, 43);
            this.txtRodzajPojazdu.Multiline = true;
            this.txtRodzajPojazdu.Name = "txtRodzajPojazdu";
            this.txtRodzajPojazdu.Size = new System.Drawing.Size(141, 45);
            this.txtRodzajPojazdu.TabIndex = 3;
            // 
            // txtPrzeznaczenie
            // 
            this.txtPrzeznaczenie.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtPrzeznaczenie.CausesValidation = false;
            this.txtPrzeznaczenie.Enabled = false;
            this.txtPrzeznaczenie.Location = new System.Drawing.Point(32, 107);
            this.txtPrzeznaczenie.Multiline = true;
            this.txtPrzeznaczenie.Name = "txtPrzeznaczenie";
            this.txtPrzeznaczenie.Size = new System.Drawing.Size(141, 44);
            this.txtPrzeznaczenie.TabIndex = 4;
            // 
            // txtRokProdukcji
            // 
            this.txtRokProdukcji.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtRokProdukcji.CausesValidation = false;
            this.txtRokProdukcji.Enabled = false;
            this.txtRokProdukcji.Location = new System.Drawing.Point(88, 156);
            this.txtRokProdukcji.Multiline = true;
            this.txtRokProdukcji.Name = "txtRokProdukcji";
            this.txtRokProdukcji.Size = new System.Drawing.Size(78, 24);
            this.txtRokProdukcji.TabIndex = 5;
            // 
            // txtDopuszczalnaLadownosc
            // 
            this.txtDopuszczalnaLadownosc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtDopuszczalnaLadownosc.CausesValidation = false;
            this.txtDopuszczalnaLadownosc.Enabled = false;
            this.txtDopuszczalnaLadownosc.Location = new System.Drawing.Point(92, 188);
            this.txtDopuszczalnaLadownosc.Multiline = true;
            this.txtDopuszczalnaLadownosc.Name = "txtDopuszczalnaLadownosc";
            this.txtDopuszczalnaLadownosc.Size = new System.Drawing.Size(78, 24);
            this.txtDopuszczalnaLadownosc.TabIndex = 6;
            // 
            // txtNajwiekszyDopuszczalnyNacisk
            // 
            this.txtNajwiekszyDopuszczalnyNacisk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtNajwiekszyDopuszczalnyNacisk.CausesValidation = false;
            this.txtNajwiekszyDopuszczalnyNacisk.Enabled = false;
            this.txtNajwiekszyDopuszczalnyNacisk.Location = new System.Drawing.Point(92, 219);
            this.txtNajwiekszyDopuszczalnyNacisk.Multiline = true;
            this.txtNajwiekszyDopuszczalnyNacisk.Name = "txtNajwiekszyDopuszczalnyNacisk";
            this.txtNajwiekszyDopuszczalnyNacisk.Size = new System.Drawing.Size(78, 24);
            this.txtNajwiekszyDopuszczalnyNacisk.TabIndex = 7;
            // 
            // txtNumerKartyPojazdu
            // 
            this.txtNumerKartyPojazdu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtNumerKartyPojazdu.CausesValidation = false;
            this.txtNumerKartyPojazdu.Enabled = false;
            this.txtNumerKartyPojazdu.Location = new System.Drawing.Point(67, 251);
            this.txtNumerKartyPojazdu.Multiline = true;
            this.txtNumerKartyPojazdu.Name = "txtNumerKartyPojazdu";
            this.txtNumerKartyPojazdu.Size = new System.Drawing.Size(103, 24);
            this.txtNumerKartyPojazdu.TabIndex = 8;
            // 
            // txtC1_1
            // 
            this.txtC1_1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC1_1.CausesValidation = false;
            this.txtC1_1.Enabled = false;
            this.txtC1_1.Location = new System.Drawing.Point(242, 30);
            this.txtC1_1.Multiline = true;
            this.txtC1_1.Name = "txtC1_1";
            this.txtC1_1.Size = new System.Drawing.Size(213, 24);
            this.txtC1_1.TabIndex = 11;
            // 
            // txtC1_2
            // 
            this.txtC1_2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC1_2.CausesValidation = false;
            this.txtC1_2.Enabled = false;
            this.txtC1_2.Location = new System.Drawing.Point(242, 56);
            this.txtC1_2.Multiline = true;
            this.txtC1_2.Name = "txtC1_2";
            this.txtC1_2.Size = new System.Drawing.Size(213, 24);
            this.txtC1_2.TabIndex = 12;
            // 
            // txtC1_3
            // 
            this.txtC1_3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC1_3.CausesValidation = false;
            this.txtC1_3.Enabled = false;
            this.txtC1_3.Location = new System.Drawing.Point(242, 81);
            this.txtC1_3.Multiline = true;
            this.txtC1_3.Name = "txtC1_3";
            this.txtC1_3.Size = new System.Drawing.Size(213, 35);
            this.txtC1_3.TabIndex = 13;
            // 
            // txtC2_1
            // 
            this.txtC2_1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC2_1.CausesValidation = false;
            this.txtC2_1.Enabled = false;
            this.txtC2_1.Location = new System.Drawing.Point(242, 118);
            this.txtC2_1.Multiline = true;
            this.txtC2_1.Name = "txtC2_1";
            this.txtC2_1.Size = new System.Drawing.Size(213, 24);
            this.txtC2_1.TabIndex = 14;
            // 
            // txtC2_2
            // 
            this.txtC2_2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC2_2.CausesValidation = false;
            this.txtC2_2.Enabled = false;
            this.txtC2_2.Location = new System.Drawing.Point(242, 142);
            this.txtC2_2.Multiline = true;
            this.txtC2_2.Name = "txtC2_2";
            this.txtC2_2.Size = new System.Drawing.Size(213, 24);
            this.txtC2_2.TabIndex = 15;
            // 
            // txtC2_3
            // 
            this.txtC2_3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtC2_3.CausesValidation = false;
            this.txtC2_3.Enabled = false;
            this.txtC2_3.Location = new System.Drawing.Point(260, 168);
            this.txtC2_3.Multiline = true;
            this.txtC2_3.Name = "txtC2_3";
            this.txtC2_3.Size = new System.Drawing.Size(195, 44);
            this.txtC2_3.TabIndex = 16;
            // 
            // txtF1
            // 
            this.txtF1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtF1.CausesValidation = false;
            this.txtF1.Enabled = false;
            this.txtF1.Location = new System.Drawing.Point(237, 221);
            this.txtF1.Multiline = true;
            this.txtF1.Name = "txtF1";
            this.txtF1.Size = new System.Drawing.Size(54, 24);
            this.txtF1.TabIndex = 17;
            // 
            // txtF2
            // 
            this.txtF2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtF2.CausesValidation = false;
            this.txtF2.Enabled = false;
            this.txtF2.Location = new System.Drawing.Point(319, 221);
            this.txtF2.Multiline = true;
            this.txtF2.Name = "txtF2";
            this.txtF2.Size = new System.Drawing.Size(54, 24);
            this.txtF2.TabIndex = 18;
            // 
            // txtF3
            // 
            this.txtF3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtF3.CausesValidation = false;
            this.txtF3.Enabled = false;
            this.txtF3.Location = new System.Drawing.Point(402, 221);
            this.txtF3.Multiline = true;
            this.txtF3.Name = "txtF3";
            this.txtF3.Size = new System.Drawing.Size(54, 24);
            this.txtF3.TabIndex = 19;
            // 
            // txtG
            // 
            this.txtG.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtG.CausesValidation = false;
            this.txtG.Enabled = false;
            this.txtG.Location = new System.Drawing.Point(258, 251);
            this.txtG.Multiline = true;
            this.txtG.Name = "txtG";
            this.txtG.Size = new System.Drawing.Size(103, 24);
            this.txtG.TabIndex = 20;
            // 
            // txtJ
            // 
            this.txtJ.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtJ.CausesValidation = false;
            this.txtJ.Enabled = false;
            this.txtJ.Location = new System.Drawing.Point(394, 250);
            this.txtJ.Multiline = true;
            this.txtJ.Name = "txtJ";
            this.txtJ.Size = new System.Drawing.Size(63, 24);
            this.txtJ.TabIndex = 21;
            // 
            // txtK
            // 
            this.txtK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtK.CausesValidation = false;
            this.txtK.Enabled = false;
            this.txtK.Location = new System.Drawing.Point(252, 280);
            this.txtK.Multiline = true;
            this.txtK.Name = "txtK";
            this.txtK.Size = new System.Drawing.Size(203, 24);
            this.txtK.TabIndex = 22;
            // 
            // txtL
            // 
            this.txtL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtL.CausesValidation = false;
            this.txtL.Enabled = false;
            this.txtL.Location = new System.Drawing.Point(227, 310);
            this.txtL.Multiline = true;
            this.txtL.Name = "txtL";
            this.txtL.Size = new System.Drawing.Size(72, 24);
            this.txtL.TabIndex = 23;
            // 
            // txtO1
            // 
            this.txtO1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtO1.CausesValidation = false;
            this.txtO1.Enabled = false;
            this.txtO1.Location = new System.Drawing.Point(323, 310);
            this.txtO1.Multiline = true;
            this.txtO1.Name = "txtO1";
            this.txtO1.Size = new System.Drawing.Size(50, 24);
            this.txtO1.TabIndex = 24;
            // 
            // txtO2
            // 
            this.txtO2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtO2.CausesValidation = false;
            this.txtO2.Enabled = false;
            this.txtO2.Location = new System.Drawing.Point(406, 310);
            this.txtO2.Multiline = true;
            this.txtO2.Name = "txtO2";
            this.txtO2.Size = new System.Drawing.Size(50, 24);
            this.txtO2.TabIndex = 25;
            // 
            // txtP1
            // 
            this.txtP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtP1.CausesValidation = false;
            this.txtP1.Enabled = false;
            this.txtP1.Location = new System.Drawing.Point(235, 339);
            this.txtP1.Multiline = true;
            this.txtP1.Name = "txtP1";
            this.txtP1.Size = new System.Drawing.Size(90, 24);
            this.txtP1.TabIndex = 26;
            // 
            // txtP2
            // 
            this.txtP2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtP2.CausesValidation = false;
            this.txtP2.Enabled = false;
            this.txtP2.Location = new System.Drawing.Point(361, 340);
            this.txtP2.Multiline = true;
            this.txtP2.Name = "txtP2";
            this.txtP2.Size = new System.Drawing.Size(95, 24);
            this.txtP2.TabIndex = 27;
            // 
            // txtP3
            // 
            this.txtP3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtP3.CausesValidation = false;
            this.txtP3.Enabled = false;
            this.txtP3.Location = new System.Drawing.Point(233, 368);
            this.txtP3.Multiline = true;
            this.txtP3.Name = "txtP3";
            this.txtP3.Size = new System.Drawing.Size(95, 24);
            this.txtP3.TabIndex = 28;
            // 
            // txtQ
            // 
            this.txtQ.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtQ.CausesValidation = false;
            this.txtQ.Enabled = false;
            this.txtQ.Location = new System.Drawing.Point(360, 368);
            this.txtQ.Multiline = true;
            this.txtQ.Name = "txtQ";
            this.txtQ.Size = new System.Drawing.Size(95, 24);
            this.txtQ.TabIndex = 29;
            // 
            // txtS1
            // 
            this.txtS1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtS1.CausesValidation = false;
            this.txtS1.Enabled = false;
            this.txtS1.Location = new System.Drawing.Point(239, 398);
            this.txtS1.Multiline = true;
            this.txtS1.Name = "txtS1";
            this.txtS1.Size = new System.Drawing.Size(95, 24);
            this.txtS1.TabIndex = 30;
            // 
            // txtS2
            // 
            this.txtS2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtS2.CausesValidation = false;
            this.txtS2.Enabled = false;
            this.txtS2.Location = new System.Drawing.Point(363, 398);
            this.txtS2.Multiline = true;
            this.txtS2.Name = "txtS2";
            this.txtS2.Size = new System.Drawing.Size(95, 24);
            this.txtS2.TabIndex = 31;
            //
            // txtE
            // 
            this.txtE.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtE.CausesValidation = false;
            this.txtE.Enabled = false;
            this.txtE.Location = new System.Drawing.Point(539, 363);
            this.txtE.Multiline = true;
            this.txtE.Name = "txtE";
            this.txtE.Size = new System.Drawing.Size(178, 24);
            this.txtE.TabIndex = 34;
            // 
            // txtB
            // 
            this.txtB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtB.CausesValidation = false;
            this.txtB.Enabled = false;
            this.txtB.Location = new System.Drawing.Point(516, 397);
            this.txtB.Multiline = true;
            this.txtB.Name = "txtB";
            this.txtB.Size = new System.Drawing.Size(66, 24);
            this.txtB.TabIndex = 35;
            // 
            // txtI
            // 
            this.txtI.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtI.CausesValidation = false;
            this.txtI.Enabled = false;
            this.txtI.Location = new System.Drawing.Point(597, 397);
            this.txtI.Multiline = true;
            this.txtI.Name = "txtI";
            this.txtI.Size = new System.Drawing.Size(62, 24);
            this.txtI.TabIndex = 36;
            // 
            // txtH
            // 
            this.txtH.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtH.CausesValidation = false;
            this.txtH.Enabled = false;
            this.txtH.Location = new System.Drawing.Point(685, 396);
            this.txtH.Multiline = true;
            this.txtH.Name = "txtH";
            this.txtH.Size = new System.Drawing.Size(61, 24);
            this.txtH.TabIndex = 37;
            // 
            // txtD
            // 
            this.txtD.AcceptsTab = true;
            this.txtD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtD.CausesValidation = false;
            this.txtD.Enabled = false;
            this.txtD.Location = new System.Drawing.Point(541, 279);
            this.txtD.Multiline = true;
            this.txtD.Name = "txtD";
            this.txtD.Size = new System.Drawing.Size(202, 78);
            this.txtD.TabIndex = 38;
            // 
            // txtA
            // 
            this.txtA.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtA.CausesValidation = false;
            this.txtA.Enabled = false;
            this.txtA.Location = new System.Drawing.Point(541, 244);
            this.txtA.Multiline = true;
            this.txtA.Name = "txtA";
            this.txtA.Size = new System.Drawing.Size(199, 24);
            this.txtA.TabIndex = 39;
            // 
            // txtOrganWydajacy
            // 
            this.txtOrganWydajacy.AcceptsTab = true;
            this.txtOrganWydajacy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtOrganWydajacy.CausesValidation = false;
            this.txtOrganWydajacy.Enabled = false;
            this.txtOrganWydajacy.Location = new System.Drawing.Point(514, 145);
            this.txtOrganWydajacy.Multiline = true;
            this.txtOrganWydajacy.Name = "txtOrganWydajacy";
            this.txtOrganWydajacy.Size = new System.Drawing.Size(228, 78);
            this.txtOrganWydajacy.TabIndex = 40;
            // 
            // btnZapiszWynik
            // 
            this.btnZapiszWynik.Enabled = false;
            this.btnZapiszWynik.Location = new System.Drawing.Point(240, 480);
            this.btnZapiszWynik.Name = "btnZapiszWynik";
            this.btnZapiszWynik.Size = new System.Drawing.Size(102, 23);
            this.btnZapiszWynik.TabIndex = 41;
            this.btnZapiszWynik.Text = "Zapisz wynik";
            this.btnZapiszWynik.UseVisualStyleBackColor = true;
            this.btnZapiszWynik.Click += new System.EventHandler(this.btnZapiszWynik_Click);
            // 
            // btnZakoncz
            // 
            this.btnZakoncz.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnZakoncz.Location = new System.Drawing.Point(686, 480);
            this.btnZakoncz.Name = "btnZakoncz";
            this.btnZakoncz.Size = new System.Drawing.Size(75, 23);
            this.btnZakoncz.TabIndex = 42;
            this.btnZakoncz.Text = "Zakończ";
            this.btnZakoncz.UseVisualStyleBackColor = true;
            this.btnZakoncz.Click += new System.EventHandler(this.zamknijAplikacje_Click);
            // 
            // btnCzyscEkran
            // 
            this.btnCzyscEkran.Enabled = false;
            this.btnCzyscEkran.Location = new System.Drawing.Point(12, 480);
            this.btnCzyscEkran.Name = "btnCzyscEkran";
            this.btnCzyscEkran.Size = new System.Drawing.Size(102, 23);
            this.btnCzyscEkran.TabIndex = 43;
            this.btnCzyscEkran.Text = "Wyczyśc ekran";
            this.btnCzyscEkran.UseVisualStyleBackColor = true;
            this.btnCzyscEkran.Click += new System.EventHandler(this.btnCzyscEkran_Click);
            // 
            // btnDrukujEkran
            // 
            this.btnDrukujEkran.Enabled = false;
            this.btnDrukujEkran.Location = new System.Drawing.Point(126, 480);
            this.btnDrukujEkran.Name = "btnDrukujEkran";
            this.btnDrukujEkran.Size = new System.Drawing.Size(102, 23);
            this.btnDrukujEkran.TabIndex = 44;
            this.btnDrukujEkran.Text = "Drukuj ekran";
            this.btnDrukujEkran.UseVisualStyleBackColor = true;
            this.btnDrukujEkran.Click += new System.EventHandler(this.btnDrukujEkran_Click);
            // 
            // sfdSaveXmlFile
            // 
            this.sfdSaveXmlFile.DefaultExt = "xml";
            this.sfdSaveXmlFile.Filter = "Pliki xml (*.xml)|*.xml";
            // 
            // pdDokumntWydruku
            // 
            this.pdDokumntWydruku.PrintPage += new System.Drawing.Printing.PrintPageEventHandler (this.pdDokumntWydruku_PrintPage);
            // 
            // ppdPodgladWydruku
            // 
            this.ppdPodgladWydruku.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.ppdPodgladWydruku.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.ppdPodgladWydruku.ClientSize = new System.Drawing.Size(400, 300);
            this.ppdPodgladWydruku.Document = this.pdDokumntWydruku;
            this.ppdPodgladWydruku.Enabled = true;
            this.ppdPodgladWydruku.Icon = ((System.Drawing.Icon)(resources.GetObject("ppdPodgladWydruku.Icon")));
            this.ppdPodgladWydruku.Name = "ppdPodgladWydruku";
            this.ppdPodgladWydruku.Visible = false;
            // 
            // txtNumerDR2
            // 
            this.txtNumerDR2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtNumerDR2.CausesValidation = false;
            this.txtNumerDR2.Enabled = false;
            this.txtNumerDR2.Location = new System.Drawing.Point(323, 428);
            this.txtNumerDR2.Multiline = true;
            this.txtNumerDR2.Name = "txtNumerDR2";
            this.txtNumerDR2.Size = new System.Drawing.Size(86, 23);
            this.txtNumerDR2.TabIndex = 45;
            // 
            // txtNumerDR1
            // 
            this.txtNumerDR1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtNumerDR1.CausesValidation = false;
            this.txtNumerDR1.Enabled = false;
            this.txtNumerDR1.Location = new System.Drawing.Point(67, 428);
            this.txtNumerDR1.Multiline = true;
            this.txtNumerDR1.Name = "txtNumerDR1";
            this.txtNumerDR1.Size = new System.Drawing.Size(86, 23);
            this.txtNumerDR1.TabIndex = 47;
            // 
            // txtNumerDR3
            // 
            this.txtNumerDR3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.txtNumerDR3.CausesValidation = false;
            this.txtNumerDR3.Enabled = false;
            this.txtNumerDR3.Location = new System.Drawing.Point(602, 428);
            this.txtNumerDR3.Multiline = true;
            this.txtNumerDR3.Name = "txtNumerDR3";
            this.txtNumerDR3.Size = new System.Drawing.Size(86, 23);
            this.txtNumerDR3.TabIndex = 48;
            // 
            // pbImage
            // 
            this.pbImage.Image = global::Studio.Projects.ALBEVO.Cacadu.Properties.Resources.image_no_image_100x100;
            this.pbImage.Location = new System.Drawing.Point(35, 289);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(126, 134);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 49;
            this.pbImage.TabStop = false;
            // 
            // frmApplication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this.btnZakoncz;
            this.ClientSize = new System.Drawing.Size(773, 522);
            this.ContextMenuStrip = this.cmsContextMenuStrip;
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.txtNumerDR3);
            this.Controls.Add(this.txtNumerDR1);
            this.Controls.Add(this.txtNumerDR2);
            this.Controls.Add(this.txtRodzajPojazdu);
            this.Controls.Add(this.btnDrukujEkran);
            this.Controls.Add(this.btnCzyscEkran);
            this.Controls.Add(this.btnZakoncz);
            this.Controls.Add(this.btnZapiszWynik);
            this.Controls.Add(this.txtOrganWydajacy);
            this.Controls.Add(this.txtA);
            this.Controls.Add(this.txtD);
            this.Controls.Add(this.txtH);
            this.Controls.Add(this.txtI);
            this.Controls.Add(this.txtB);
            this.Controls.Add(this.txtE);
            this.Controls.Add(this.txtS2);
            this.Controls.Add(this.txtS1);
            this.Controls.Add(this.txtQ);
            this.Controls.Add(this.txtP3);
            this.Controls.Add(this.txtP2);
            this.Controls.Add(this.txtP1);
            this.Controls.Add(this.txtO2);
            this.Controls.Add(this.txtO1);
            this.Controls.Add(this.txtL);
            this.Controls.Add(this.txtK);
            this.Controls.Add(this.txtJ);
            this.Controls.Add(this.txtG);
            this.Controls.Add(this.txtF3);
            this.Controls.Add(this.txtF2);
            this.Controls.Add(this.txtF1);
            this.Controls.Add(this.txtC2_3);
            this.Controls.Add(this.txtC2_2);
            this.Controls.Add(this.txtC2_1);
            this.Controls.Add(this.txtC1_3);
            this.Controls.Add(this.txtC1_2);
            this.Controls.Add(this.txtC1_1);
            this.Controls.Add(this.txtNumerKartyPojazdu);
            this.Controls.Add(this.txtNajwiekszyDopuszczalnyNacisk);
            this.Controls.Add(this.txtDopuszczalnaLadownosc);
            this.Controls.Add(this.txtRokProdukcji);
            this.Controls.Add(this.txtPrzeznaczenie);
            this.Controls.Add(this.picBackground);
            this.Controls.Add(this.msMainMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMainMenu;
            this.MaximizeBox = false;
            this.Name = "frmApplication";
            this.Opacity = 0D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmApplication_FormClosing);
            this.Load += new System.EventHandler(this.frmApplication_Load);
            this.cmsContextMenuStrip.ResumeLayout(false);
            this.msMainMenu.ResumeLayout(false);
            this.msMainMenu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip cmsContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem mniCM_PokazAplikacje;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiCM_Dekodowanie;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem tsmiCM_OProgramie;
        private System.Windows.Forms.ToolStripMenuItem tsmiCM_Zakoncz;
        private System.Windows.Forms.NotifyIcon niContextMenuNotifyIcon;
        private System.Windows.Forms.MenuStrip msMainMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiMM_Dekodowanie;
        private System.Windows.Forms.ToolStripMenuItem tsmiMM_Plik;
        private System.Windows.Forms.ToolStripMenuItem tsmiMM_Zakoncz;
        private System.Windows.Forms.ToolStripMenuItem tsmiMM_Pomoc;
        private System.Windows.Forms.ToolStripMenuItem tsmiMM_OProgramie;
        private System.Windows.Forms.PictureBox picBackground;
        private UserControl.conTextBox txtRodzajPojazdu;
        private UserControl.conTextBox txtPrzeznaczenie;
        private UserControl.conTextBox txtRokProdukcji;
        private UserControl.conTextBox txtDopuszczalnaLadownosc;
        private UserControl.conTextBox txtNajwiekszyDopuszczalnyNacisk;
        private UserControl.conTextBox txtNumerKartyPojazdu;
        private UserControl.conTextBox txtC1_1;
        private UserControl.conTextBox txtC1_2;
        private UserControl.conTextBox txtC1_3;
        private UserControl.conTextBox txtC2_1;
        private UserControl.conTextBox txtC2_2;
        private UserControl.conTextBox txtC2_3;
        private UserControl.conTextBox txtF1;
        private UserControl.conTextBox txtF2;
        private UserControl.conTextBox txtF3;
        private UserControl.conTextBox txtG;
        private UserControl.conTextBox txtJ;
        private UserControl.conTextBox txtK;
        private UserControl.conTextBox txtL;
        private UserControl.conTextBox txtO1;
        private UserControl.conTextBox txtO2;
        private UserControl.conTextBox txtP1;
        private UserControl.conTextBox txtP2;
        private UserControl.conTextBox txtP3;
        private UserControl.conTextBox txtQ;
        private UserControl.conTextBox txtS1;
        private UserControl.conTextBox txtS2;
        private UserControl.conTextBox txtE;
        private UserControl.conTextBox txtB;
        private UserControl.conTextBox txtI;
        private UserControl.conTextBox txtH;
        private UserControl.conTextBox txtD;
        private UserControl.conTextBox txtA;
        private UserControl.conTextBox txtOrganWydajacy;
        private System.Windows.Forms.Button btnZapiszWynik;
        private System.Windows.Forms.Button btnZakoncz;
        private System.Windows.Forms.Button btnCzyscEkran;
        private System.Windows.Forms.Button btnDrukujEkran;
        private System.Windows.Forms.SaveFileDialog sfdSaveXmlFile;
        private System.Drawing.Printing.PrintDocument pdDokumntWydruku;
        private System.Windows.Forms.PrintPreviewDialog ppdPodgladWydruku;
        private UserControl.conTextBox txtNumerDR2;
        private UserControl.conTextBox txtNumerDR1;
        private UserControl.conTextBox txtNumerDR3;
        private System.Windows.Forms.PictureBox pbImage;     
	}
}
