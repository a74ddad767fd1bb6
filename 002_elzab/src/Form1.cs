/*
 * Loads a sales document from SQL Server, or a built-in sample when there is none, into two grids
 * (header and lines) and prints it as a fiscal receipt through the PosnetThermal class over a COM
 * port. Form1_Load reads the command-line arguments into the shared fields connectstring, id,
 * automat and inicjaly, then fills the grids and may start printing at once by calling
 * btTest_Click. btTest_Click checks the port and passes the cleaned buyer NIP to paragon_com.
 * paragon_com takes every printing option from the controls and the saved settings, drives the
 * printer, and in automatic mode sets dok_DF = 1 on the document and closes the form.
 * btZapisz_Click stores the option controls in Properties.Settings, which Form1_Load reads back on
 * the next start.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using pl.pelromex.PosnetThermalLibrary;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Threading;

namespace elzab
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sample receipt lines built by tabeleId0. They are bound to dgvPozycje only when no real
        /// document is loaded.
        /// </summary>
        DataTable tabelaPozycje;
        /// <summary>
        /// Sample receipt header built by tabeleId0. It has one row with the columns that
        /// paragon_com reads from dgvNaglowek.
        /// </summary>
        DataTable tabelaNaglowek;



        /// <summary>
        /// SQL Server connection string, taken from command-line argument 1. It is used for both
        /// SELECTs and for the dok_DF update.
        /// </summary>
        string connectstring = "";
        /// <summary>
        /// Document id from command-line argument 2. "0" means the sample tables are used, and the
        /// database is never updated.
        /// </summary>
        string id = "";
        /// <summary>
        /// "1" (from argument 3) prints the receipt as soon as the form loads and closes the form
        /// after a successful print. Any other value shows the form and waits for the user. A
        /// failed query also resets it to "0".
        /// </summary>
        string automat = "0";
        /// <summary>
        /// Operator initials from argument 4, printed after the header and in the closing lines
        /// when chInicjaly is checked. paragon_com may overwrite this field with its text stripped
        /// of Polish letters.
        /// </summary>
        string inicjaly = "AB";


        /// <summary>
        /// Native export from elzabdr.dll. It writes the text for an error number into the caller's
        /// StringBuilder.
        /// </summary>
        [DllImport("elzabdr.dll", CallingConvention = CallingConvention.StdCall)]
        public extern static int pErrMessage(int Number, StringBuilder Message);


        public Form1()
        {
            InitializeComponent();

        }

    

        /// <summary>
        /// Shows the text for a driver error number in a message box and in the log box, then
        /// restores the window. The restore matters because in automatic mode the form starts
        /// minimized.
        /// </summary>
        private void szczegoly_bledu(int numer)
        {
            // The capacity of 255 sets how much room the native call gets for the message text.
            StringBuilder emes = new StringBuilder(255);

            pErrMessage(numer, emes);

            MessageBox.Show(emes.ToString());
            laWynik.Text = laWynik.Text + "   " + emes.ToString() + "\r\n";
            this.WindowState = FormWindowState.Normal;
        }


        /// <summary>
        /// Replaces the nine Polish diacritic letters, lower and upper case, with their plain Latin
        /// base letters. For example "Łódź" becomes "Lodz". All other characters pass through
        /// unchanged.
        /// </summary>
        private string bezPolskich(string wartosc)
        {
            wartosc = wartosc.Replace("ó", "o").Replace("Ó", "O");
            wartosc = wartosc.Replace("ę", "e").Replace("Ę", "E");
            wartosc = wartosc.Replace("ś", "s").Replace("Ś", "S");
            wartosc = wartosc.Replace("ą", "a").Replace("Ą", "A");
            wartosc = wartosc.Replace("ż", "z").Replace("Ż", "Z");
            wartosc = wartosc.Replace("ź", "z").Replace("Ź", "Z");
            wartosc = wartosc.Replace("ć", "c").Replace("Ć", "C");
            wartosc = wartosc.Replace("ń", "n").Replace("Ń", "N");
            wartosc = wartosc.Replace("ł", "l").Replace("Ł", "L");
            return wartosc;
        }



        /// <summary>
        /// Restores the saved settings into the controls, reads the command-line arguments, and
        /// fills the two grids either from the database or with sample data. The designer starts
        /// the form minimized, so every path that does not start automatic printing sets the window
        /// state back to Normal.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            laCOM.Text = "";
            textComIP.Visible = false;
            laPort.Text = "";
            textPort.Visible = false;
            cbRodzaj.Text = Properties.Settings.Default.rodzajPolaczenia;
            vatA.Text = "N/U";
            vatB.Text = "N/U";
            vatC.Text = "N/U";
            vatD.Text = "N/U";
            vatE.Text = "N/U";
            vatF.Text = "N/U";
            vatG.Text = "N/U";
            // The saved rate texts (for example "23%") are the values that paragon_com later
            // compares with each line's stawka column to choose the printer's VAT letter A–G.
            vatA.Text = Properties.Settings.Default.stawkaA;
            vatB.Text = Properties.Settings.Default.stawkaB;
            vatC.Text = Properties.Settings.Default.stawkaC;
            vatD.Text = Properties.Settings.Default.stawkaD;
            vatE.Text = Properties.Settings.Default.stawkaE;
            vatF.Text = Properties.Settings.Default.stawkaF;
            vatG.Text = Properties.Settings.Default.stawkaG;
            chNipNaParagon.Checked = Properties.Settings.Default.nipOdbiorcy;
            chSzuflada.Checked = Properties.Settings.Default.otworzSzuflade;
            chInicjaly.Checked = Properties.Settings.Default.inicjaly;
            chBezPolskichZnakow.Checked = Properties.Settings.Default.bezPolskichZnakow;
            nrCzasOpoznienia.Value = Properties.Settings.Default.czasOczekiwanie;
            cbKodowanie.Text = Properties.Settings.Default.kodowanieZnaki;
            cbObslugaBledow.Text = Properties.Settings.Default.obslugaBledow;
            cbDodawaniePozycji.Text = Properties.Settings.Default.dodawaniePozycji;
            cbZapisParagonu.Text = Properties.Settings.Default.zapisParagonu;

            // The connection type is forced to COM/USB and the box is locked, whatever was saved.
            // Setting the text selects that item, so cbRodzaj_SelectedIndexChanged shows the COM
            // box and fills it with the saved COM number.
            cbRodzaj.Text = "Połączenie przez COM/USB";
            cbRodzaj.Enabled = false;
            // Argument 0 is the program path. The caller passes connection string, document id,
            // automat flag and initials in that order, for example: "Server=...;Database=..." 42 1
            // XY.
            String[] cmdarr = System.Environment.GetCommandLineArgs();
            if (cmdarr.Length > 1)
            {
                int licznik1 = 0;
                // licznik1 is the position of each argument. Missing trailing arguments leave the
                // field defaults in place: automat "0" and inicjaly "AB".
                foreach (var cmd in System.Environment.GetCommandLineArgs())
                {
                    if (licznik1 == 1)
                    {
                        connectstring = cmd;
                    }
                    if (licznik1 == 2)
                    {
                        id = cmd;
                        this.Text = this.Text+" id: "+ id;
                    }
                    if (licznik1 == 3)
                    {
                        automat = cmd;
                    }
                    if (licznik1 == 4)
                    {
                        inicjaly = cmd;
                    }
                    licznik1 = licznik1 + 1;
                }

                // The id "0" selects the built-in sample document instead of querying the
                // database.
                if (id == "0")
                {
                    tabeleId0();

                    dgvNaglowek.DataSource = tabelaNaglowek;
                    dgvPozycje.DataSource = tabelaPozycje;
                }
                else
                {
                    try
                    {
                        // Header query for one document, joined with the customer. The outer *
                        // brings in dok_mnem, dok_nrpelny and dok_zaplaconoForma, and the inner
                        // query renames kh_nip to adr_nip; paragon_com and btTest_Click read these
                        // columns. The amounts go through str(x,18,2) with the dot removed. For
                        // example, 12.50 becomes "1250" with leading spaces.
                        string selectt = "select  replace(str(dok_zaplaconoKarta,18,2),'.','') zapKarta , replace(str(dok_zaplaconoGotowka,18,2),'.','') zapGotowka , dok_id,dok_nrpelny Numer,dok_dataWystawienia , dok_dataOtrzymania ,Klient,dok_wartoscUslugiN [Usługi Netto],dok_wartoscUslugiB [Usługi Brutto],dok_wartoscTowaryN [Towary Netto],dok_wartoscTowaryB [Towary Brutto],[dok_wartoscNetto] [Razem Netto],[dok_wartoscBrutto] [Razem Brutto],dok_wartoscKosztN Koszt,* from (select  kh_nazwa Klient   ,kh_NazwaPelna+ CHAR(13)+CHAR(10) +kh_kod+' '+kh_miasto+ ', ' +kh_Ulica +' '+ kh_NrDomu + case when kh_NrLokalu <>'' then '/'+kh_NrLokalu else '' end + CHAR(13)+CHAR(10) +kh_Telefon as [Nazwa Pełna],kh_kod+' '+kh_miasto Miejscowosc,kh_Ulica +' '+ kh_NrDomu + case when kh_NrLokalu <>'' then '/'+kh_NrLokalu else '' end Ulica,kh_nazwa adr_nazwa,kh_nazwapelna adr_nazwapelna,kh_nip adr_nip,*from nex_wyp_dokumenty left join  nex_wyp__kontrahenci on kh_Id=dok_khid ) as faktury    where dok_id=@id";

                        SqlDataAdapter MyDataAdapter = new SqlDataAdapter(selectt, connectstring);
                        MyDataAdapter.SelectCommand.Parameters.AddWithValue("@id", id);
                        DataTable Tabela = new DataTable();
                        MyDataAdapter.Fill(Tabela);
                        dgvNaglowek.DataSource = Tabela;
                    }
                    catch (Exception ex)
                    {
                        // Without the document nothing is printed on its own; the user sees why.
                        MessageBox.Show(ex.Message);
                        // With no header nothing can be printed automatically, so automatic mode
                        // is turned off and the window is shown.
                        automat = "0";
                    }
                    try
                    {
                        // Line query. The name is dokp_nazwa for lines of kind 'J' and the product
                        // name otherwise. vat_symbol becomes stawka, a missing unit becomes
                        // 'szt.', and cena is the gross unit price. A null VAT id is joined as
                        // 1000. Lines with a non-empty dokp_Material are left out. The order by
                        // dokp_lp sets the printed line numbers.
                        string selectt2 = "select case when dokp_rodzaj='J' then dokp_nazwa else tw_Nazwa end nazwa,  vat_symbol stawka, 0 komunikat,dokp_ilosc ilosc, 3 MP,isnull(tw_jm,'szt.') jm, dokp_cenaBruttoPo cena from nex_wyp_dokumentyPozycje left join nex_wyp__towary on tw_Id=dokp_twid   left join nex_wyp__sl_vat on isnull(dokp_vatid,1000)=vat_id  left join nex_wyp__towaryParametry wl on dokp_twid=wl.twp_twid where  ISNULL(dokp_Material,'')='' and dokp_dokid=@id order by dokp_lp, dokp_rodzaj,tw_Symbol";
                        SqlDataAdapter MyDataAdapter = new SqlDataAdapter(selectt2, connectstring);
                        MyDataAdapter.SelectCommand.Parameters.AddWithValue("@id", id);
                        DataTable Tabela = new DataTable();
                        MyDataAdapter.Fill(Tabela);
                        dgvPozycje.DataSource = Tabela;

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        // A failed line query also blocks automatic printing, so an incomplete
                        // receipt is never sent unattended.
                        automat = "0";
                    }
                }
                // Automatic printing runs only for a real document whose queries succeeded. The
                // window stays minimized unless paragon_com shows a problem.
                if (automat == "1" && id != "0")
                {
                    btTest_Click(null, null);
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                }
            }
            else
            {
                // Started without arguments, the form works on the sample tables so settings can
                // be tried with a test print.
                tabeleId0();

                dgvNaglowek.DataSource = tabelaNaglowek;
                dgvPozycje.DataSource = tabelaPozycje;
                this.WindowState = FormWindowState.Normal;
            }
        }
        /// <summary>
        /// Shows the address boxes for the chosen connection type and fills them from the saved
        /// settings. Any other text clears both boxes.
        /// </summary>
        private void cbRodzaj_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbRodzaj.Text == "Połączenie przez COM/USB")
            {
                laCOM.Text = "Nr portu COM";
                textComIP.Visible = true;
                laPort.Text = "";
                textPort.Visible = false;
                textComIP.Text = Properties.Settings.Default.com;
            }
            else
            {
                if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
                {
                    laCOM.Text = "IP drukarki";
                    textComIP.Visible = true;
                    laPort.Text = "Port drukarki";
                    textPort.Visible = true;
                    textComIP.Text = Properties.Settings.Default.ip;
                    textPort.Text = Properties.Settings.Default.port;
                }
                else
                {
                    textComIP.Text = "";
                    textPort.Text = "";
                }
            }
        }
        /// <summary>
        /// Builds a one-row header and a one-line receipt with the same column names as the SQL
        /// queries, so paragon_com runs unchanged on them. The line name contains Polish letters to
        /// test the chosen encoding and the "Bez polskich znaków" option.
        /// </summary>
        private void tabeleId0()
        {

            tabelaNaglowek = new DataTable();
            tabelaNaglowek.Columns.Add("adr_nip", typeof(string));
            tabelaNaglowek.Columns.Add("zapGotowka", typeof(string));
            tabelaNaglowek.Columns.Add("zapKarta", typeof(string));
            tabelaNaglowek.Columns.Add("dok_zaplaconoForma", typeof(string));
            tabelaNaglowek.Columns.Add("dok_mnem", typeof(string));
            tabelaNaglowek.Columns.Add("dok_nrpelny", typeof(string));
            // Values in column order: buyer NIP, cash and card amounts, payment form ("Karta
            // płatnicza" leads to card payment), document prefix and full number.
            tabelaNaglowek.Rows.Add("9999999999", "123", "123", "Karta płatnicza", "PA", "123456/MAGaa/13/1900");
            tabelaPozycje = new DataTable();
            tabelaPozycje.Columns.Add("nazwa", typeof(string));
            tabelaPozycje.Columns.Add("stawka", typeof(string));
            tabelaPozycje.Columns.Add("komunikat", typeof(int));
            tabelaPozycje.Columns.Add("ilosc", typeof(double));
            tabelaPozycje.Columns.Add("mp", typeof(int));
            tabelaPozycje.Columns.Add("jm", typeof(string));
            tabelaPozycje.Columns.Add("cena", typeof(double));
            tabelaPozycje.Rows.Add("TowarTestowy_A ąęśćółżź", "23%", 0, 1.123, 3, "szt.", 1.23);
        }

        /// <summary>
        /// Prints the document in dgvNaglowek and the lines in pozycje on the printer at COM{port}.
        /// Output goes step by step to the log box laWynik. On success licznikBledow becomes 0, and
        /// in automatic mode the document is then marked as fiscalised in the database.
        /// </summary>
        private void paragon_com(string ip, int port, string nip, DataGridView pozycje)
        {
            // Stays 1 unless the printer confirms the whole transaction. The database update at
            // the end runs only when it is 0.
            int licznikBledow = 1;

            if (Convert.ToString(port) == "")
            {
                MessageBox.Show("Wypełnij nr portu");
            }
            else
            {
                
                        laWynik.Text = "Wynik: \r\n";
                        // The log text is repainted now, because the serial calls that follow
                        // block the UI thread.
                        this.Refresh();
                        licznikBledow = 1;
                        PosnetThermal posnetTh = null;


                        // The library encodes text in Mazovia only for that exact choice. Any
                        // other choice, including an empty box, uses CP1250.
                        if (cbKodowanie.Text == "Kodowanie - Mazovia")
                        {
                            laWynik.Text = laWynik.Text + "Mazowia" + "\r\n";
                            posnetTh = new PosnetThermal(PosnetThermal.KodowanieZnakow.std_Mazovia, true);
                        }
                        else
                        {
                            laWynik.Text = laWynik.Text + "CP1250" + "\r\n";
                            posnetTh = new PosnetThermal(PosnetThermal.KodowanieZnakow.std_CP1250, true);

                        }
                        laWynik.Text = laWynik.Text + "COM" + port + "\r\n";

                        // Fixed line settings: 9600 baud, no parity, 8 data bits, one stop bit.
                        posnetTh.podlaczDoPortu("COM" + port, 9600, Parity.None, 8, StopBits.One);
                        if (posnetTh.locCzyPortOtwarty == true)
                        {
                          try
                          {

                            // Chooses one of three error-handling modes in the library. "Brak" or
                            // any unmatched text sets none.
                            if (cbObslugaBledow.Text == "Obsługa błądów Innova")
                            {
                                laWynik.Text = laWynik.Text + cbObslugaBledow.Text + "\r\n";
                                posnetTh.ustawObslugeBledowInnova();
                            }
                            else
                            {
                                if (cbObslugaBledow.Text == "Obsługa błądów versja 1")
                                {
                                    laWynik.Text = laWynik.Text + cbObslugaBledow.Text + "\r\n";
                                    posnetTh.ustawObslugeBledow();
                                }
                                else
                                {
                                    if (cbObslugaBledow.Text == "Obsługa błądów versja 2")
                                    {
                                        laWynik.Text = laWynik.Text + cbObslugaBledow.Text + "\r\n";
                    
                                        posnetTh.ustawObslugeBledow2();
                                        }
                                }
                            }

                            // A drawer that fails to open is ignored, so the receipt is still
                            // printed.
                            try
                            {
                                if (chSzuflada.Checked == true)
                                {
                                    posnetTh.OtworzSzuflade();
                                }
                            }
                            catch
                            {

                            }
                            laWynik.Text = laWynik.Text + "Nagłówek" + "\r\n";
                            // The NIP goes on the receipt only when the option is checked and the
                            // NIP is not empty, "1111111111" or "0000000000". A length other than
                            // 10, such as a 9-digit value, needs the user's consent first.
                            if (chNipNaParagon.Checked == true && (nip!="" && nip != "1111111111") && nip != "0000000000")
                            {
                                if (nip.Length!=10)
                                {
                                    if (DialogResult.Yes == MessageBox.Show("Nip: "+nip+" ma nieprawidłową długość\r\nCzy wprowadzić na paragon?", "Nieprawidłowy NIP", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                                    {
                                        posnetTh.ustawNipOdbiorcy(nip);
                                    }
                                }
                                else
                                {
                                    posnetTh.ustawNipOdbiorcy(nip);
                                }
                                    }

                            // Needs at least one header row. For example, "PA" and
                            // "123456/MAGaa/13/1900" give "PA 123456/MAGaa/13/1900". A null cell
                            // throws here and reaches the catch below.
                            string naglowekParagonu = dgvNaglowek.Rows[0].Cells["dok_mnem"].Value.ToString() + " " + dgvNaglowek.Rows[0].Cells["dok_nrpelny"].Value.ToString();
                            if(chBezPolskichZnakow.Checked==true)
                            {
                                naglowekParagonu = bezPolskich(dgvNaglowek.Rows[0].Cells["dok_mnem"].Value.ToString() + " " + dgvNaglowek.Rows[0].Cells["dok_nrpelny"].Value.ToString());
                                // This overwrites the inicjaly field itself, so the stripped form
                                // is kept for any later print in the same session.
                                inicjaly = bezPolskich(inicjaly);
                            }
                            // "AB" becomes " - AB", or "" when initials are off. The same text is
                            // appended to the header and to the closing lines.
                            string inicjalyParagonu = " - " + inicjaly;
                            if(chInicjaly.Checked==false)
                            {
                                inicjalyParagonu = "";
                            }


                            // The line count comes from the grid. dgvPozycje does not allow
                            // user-added rows, so no empty new row is counted.
                            posnetTh.rozpocznijParagon(PosnetThermal.TrybDzialania.offLine, dgvPozycje.Rows.Count, naglowekParagonu + inicjalyParagonu);

                            // The printer must be online, have paper and report no mechanism
                            // fault. Otherwise no lines are sent and the port is closed.
                            if (posnetTh.dle_OnLine == true && posnetTh.dle_BrakPapieru == false && posnetTh.dle_BladMechanizmuSterownika == false)
                            {

                                foreach (System.Windows.Forms.DataGridViewRow r in dgvPozycje.Rows)
                                {

                                    Double ilosc;
                                    Double cena;
                                    ilosc = Convert.ToDouble(r.Cells["ilosc"].Value.ToString());
                                    cena = Convert.ToDouble(r.Cells["cena"].Value.ToString());
                                    // The first saved rate whose text equals the line's stawka
                                    // wins, so two letters set to the same rate always give the
                                    // earlier letter. For example, with stawkaB = "8%", a line
                                    // with "8%" is sold under "B". With no match, vaty stays
                                    // empty.
                                    string vaty = "";
                                    if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaA)
                                    {
                                        vaty = "A";
                                    }
                                    else
                                    {
                                        if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaB)
                                        {
                                            vaty = "B";
                                        }
                                        else
                                        {
                                            if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaC)
                                            {
                                                vaty = "C";
                                            }
                                            else
                                            {
                                                if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaD)
                                                {
                                                    vaty = "D";
                                                }
                                                else
                                                {
                                                    if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaE)
                                                    {
                                                        vaty = "E";
                                                    }
                                                    else
                                                    {
                                                        if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaF)
                                                        {
                                                            vaty = "F";
                                                        }
                                                        else
                                                        {
                                                            if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaG)
                                                            {
                                                                vaty = "G";
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    string nazwaPozycji = r.Cells["nazwa"].Value.ToString();
                                    // Names longer than 39 characters are cut to their first 39
                                    // characters before being sent.
                                    if (r.Cells["nazwa"].Value.ToString().Length > 39)
                                    {
                                        nazwaPozycji = r.Cells["nazwa"].Value.ToString().Substring(0, 39);
                                    }
                                    // The letters are stripped after the cut, and the replacements
                                    // are one character each, so the length stays at most 39.
                                    if (chBezPolskichZnakow.Checked == true)
                                    {
                                        nazwaPozycji = bezPolskich(nazwaPozycji);
                                    }
                                    // Three ways to send a line: without a unit, the Innova call
                                    // with unit, or the standard call with unit. Each uses the
                                    // grid row index + 1 as the line number.
                                    if(cbDodawaniePozycji.Text== "Bez jednostki miary")
                                    {

                                posnetTh.sprzedajTowarBezRabatu(r.Index + 1, nazwaPozycji, ilosc, vaty, cena);
                                    laWynik.Text = laWynik.Text+"dodano: " + nazwaPozycji + "\r\n";
                                    }
                                    else
                                    {
                                        if (cbDodawaniePozycji.Text == "Tryb Innova")
                                        {
                                            posnetTh.sprzedajTowarInnova(r.Index + 1, nazwaPozycji, r.Cells["jm"].Value.ToString(), ilosc, vaty, cena, 0);
                                            laWynik.Text = laWynik.Text+"dodano: " + nazwaPozycji + "\r\n";
                                        }
                                        else
                                        {
                                            posnetTh.sprzedajTowar(r.Index + 1, nazwaPozycji, r.Cells["jm"].Value.ToString(), ilosc, vaty, cena, 0);
                                            laWynik.Text = laWynik.Text + "dodano: " + nazwaPozycji + "\r\n";



                                        }
                                    }
                                     // When the printer rejects a line, the receipt is cancelled, the
                                     // port is closed and the method returns. licznikBledow stays 1,
                                     // so the document is not marked as fiscalised.
                                     if (posnetTh.enq_RozkazPoprawny == false)
                                        {
                                            MessageBox.Show("Dodawanie pozycji " + (r.Index + 1).ToString() + ", cena i ilość nie może być zero" + "\r\n" + posnetTh.bladRozkazu + "\r\n Pozycja: " + nazwaPozycji + " cena: " + cena + " ilość: " + ilosc);

                                        laWynik.Text = laWynik.Text+"Dodawanie pozycji " + (r.Index + 1).ToString() + ", cena i ilość nie może być zero" + "\r\n" + posnetTh.bladRozkazu + "\r\n Pozycja: " + nazwaPozycji + " cena: " + cena + " ilość: " + ilosc + "\r\n";
                                        this.WindowState = FormWindowState.Normal;
                                            posnetTh.anulujParagon();
                                            posnetTh.zamknijPort();
                                            return;
                                        }


                                    }
                                // Waits the set number of seconds (0–10, default 3) before closing
                                // the receipt. The UI thread is blocked meanwhile.
                                System.Threading.Thread.Sleep(Convert.ToInt16(nrCzasOpoznienia.Value) * 1000);
                                laWynik.Text = laWynik.Text + "kończenie paragonu\r\n";
                                // Each flag is 0 or 1. Cheque and voucher are never set here.
                                int jestGotowka=0, jestKarta=0, jestCzek = 0, jestBon=0;
                                // Only the exact text "Karta płatnicza" marks payment by card
                                // (jestKarta). Every other form, transfers included, goes to jestGotowka.
                                if (dgvNaglowek.Rows[0].Cells["dok_zaplaconoForma"].Value.ToString() == "Karta płatnicza")
                                {
                                    jestKarta = 1;
                                }
                                else
                                {
                                    if (dgvNaglowek.Rows[0].Cells["dok_zaplaconoForma"].Value.ToString().Contains("Przelew"))
                                    {
                                        jestGotowka = 1;
                                    }
                                    else
                                    {
                                        jestGotowka = 1;
                                    }
                                }
                                // In this mode the closing call gets only the initials and the
                                // header text, with no payment flags.
                                if(cbZapisParagonu.Text == "Bez form płatności (zawsze gotówka)")
                                {
                                    posnetTh.zakonczParagon(" " + inicjalyParagonu, naglowekParagonu + inicjalyParagonu);
                                }
                                else
                                {
                                    // The other closing call passes the payment flags, with the
                                    // header text and initials as the closing text.
                                    posnetTh.zakonczParagon(0, 0, inicjalyParagonu, jestGotowka, jestKarta, jestCzek, jestBon, naglowekParagonu + inicjalyParagonu, "");
                                }

                                // Only a confirmed transaction clears licznikBledow. Otherwise the
                                // open receipt is cancelled.
                                if (posnetTh._transakcjaOk == true)
                                    {
                                    licznikBledow = 0;
                                }
                                    else
                                    {
                                        MessageBox.Show("Błąd transakcji");
                                    laWynik.Text = laWynik.Text + "Błąd transakcji" + "\r\n";
                                    posnetTh.anulujParagon();
                                    }
                                laWynik.Text = laWynik.Text + "koniec\r\n";
                                posnetTh.zamknijPort();
                            }
                            else
                            {
                                // Printer status was bad after the receipt was started. The port
                                // is closed quietly, and licznikBledow stays 1.
                                MessageBox.Show("Błąd działania drukarki.\nSprawdź papier i połączenie z komputerem!");
                            laWynik.Text = laWynik.Text + "Błąd działania drukarki.\nSprawdź papier i połączenie z komputerem!" + "\r\n";
                            this.WindowState = FormWindowState.Normal;
                            try
                                {
                                    posnetTh.zamknijPort();
                                }
                                catch
                                {

                                }
                            }
                          }
                          catch
                          {
                            // An error while printing cancels the started receipt and frees the
                            // port; the caller reports it.
                            try { posnetTh.anulujParagon(); } catch { }
                            // The port is closed before the exception is rethrown.
                            posnetTh.zamknijPort();
                            throw;
                          }



                        }
                        else
                        {
                            // The port did not open, for example because the COM number is wrong
                            // or the device is unplugged.
                            MessageBox.Show("Drukarka odłączona!");
                        laWynik.Text = laWynik.Text + "Drukarka odłączona!" + "\r\n";
                        this.WindowState = FormWindowState.Normal;
                        try
                            {
                                posnetTh.zamknijPort();
                            }
                            catch
                            {

                            }
                        }
            try
            {
                // The update runs only after a confirmed print, only in automatic mode, and only
                // for a real document, so the sample print never touches the database.
                if (licznikBledow == 0)
                {
                    if (automat == "1" && id != "0")
                    {
                        try
                        {
                            using (SqlConnection MyConnection = new SqlConnection(connectstring))
                            {
                            // dok_DF = 1 marks the document as fiscalised. The id is passed as a
                            // parameter.
                            String sql1 = " update nex_wyp_dokumenty set dok_DF = 1 where dok_id= @id";

                            SqlCommand MyCommand2 = new SqlCommand(sql1, MyConnection);
                            MyCommand2.Parameters.AddWithValue("@id", id);
                            MyConnection.Open();
                            MyCommand2.ExecuteNonQuery();
                            MyConnection.Close();
                            }
                            // The form closes only when both the print and the update succeeded. A
                            // failed update leaves the window open with a message.
                            this.Close();
                        }
                        catch
                        {
                            MessageBox.Show("Nie zaktualizowano statusu fiskalizacji");
                            laWynik.Text = laWynik.Text + "Nie zaktualizowano statusu fiskalizacji" + "\r\n";
                            this.WindowState = FormWindowState.Normal;
                        }
                    }
                    
                    
                }
            }
            catch (Exception edd)
            {
                MessageBox.Show("Błąd e1: " + edd.Message);
                laWynik.Text = laWynik.Text + "Błąd e1: " + edd.Message + "\r\n";
                this.WindowState = FormWindowState.Normal;
            }
         
        
            }
        }

        /// <summary>
        /// Saves every option control to Properties.Settings. The connection type decides which
        /// address settings are written; any other type clears all three.
        /// </summary>
        private void btZapisz_Click(object sender, EventArgs e)
        {
            if (cbRodzaj.Text == "Połączenie przez COM/USB")
            {
                Properties.Settings.Default.com = textComIP.Text;
            }
            else
            {
                if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
                {
                    Properties.Settings.Default.ip = textComIP.Text;
                    Properties.Settings.Default.port = textPort.Text;
                }
                else
                {
                    Properties.Settings.Default.ip = "";
                    Properties.Settings.Default.port = "";
                    Properties.Settings.Default.com = "";
                }
            }
            Properties.Settings.Default.rodzajPolaczenia = cbRodzaj.Text;
            Properties.Settings.Default.stawkaA = vatA.Text;
            Properties.Settings.Default.stawkaB = vatB.Text;
            Properties.Settings.Default.stawkaC = vatC.Text;
            Properties.Settings.Default.stawkaD = vatD.Text;
            Properties.Settings.Default.stawkaE = vatE.Text;
            Properties.Settings.Default.stawkaF = vatF.Text;
            Properties.Settings.Default.stawkaG = vatG.Text;
            Properties.Settings.Default.nipOdbiorcy = chNipNaParagon.Checked;
            Properties.Settings.Default.otworzSzuflade = chSzuflada.Checked;
            Properties.Settings.Default.inicjaly = chInicjaly.Checked;
            Properties.Settings.Default.bezPolskichZnakow = chBezPolskichZnakow.Checked;
            // The spinner is limited to 0–10, so the value always fits in Int16.
            Properties.Settings.Default.czasOczekiwanie = Convert.ToInt16(nrCzasOpoznienia.Value);
            Properties.Settings.Default.kodowanieZnaki = cbKodowanie.Text;
            Properties.Settings.Default.obslugaBledow = cbObslugaBledow.Text;
            Properties.Settings.Default.dodawaniePozycji = cbDodawaniePozycji.Text;
            Properties.Settings.Default.zapisParagonu = cbZapisParagonu.Text;
            // Without Save the changes would last only until the program exits.
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Starts a print of whatever the grids hold. Form1_Load also calls it, with null
        /// arguments, in automatic mode.
        /// </summary>
        private void btTest_Click(object sender, EventArgs e)
        {
            try
            {
                // textComIP must parse as an Int32. Empty or non-numeric text throws, and the
                // catch shows the message and stops before any printing.
                if (Convert.ToString(Convert.ToInt32(textComIP.Text)) == "")
                {
                    MessageBox.Show("Wypełnij nr portu");
                    return;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Błąd Port: " + ex.Message);
                return;
            }


            if (cbRodzaj.Text == "Połączenie przez COM/USB")
            {
                try
                {
                    // Dashes and spaces are removed from the NIP, so "123-456-78-90" becomes
                    // "1234567890" and passes the 10-character check in paragon_com. Errors
                    // rethrown by paragon_com are shown here.
                    paragon_com("", Convert.ToInt32(textComIP.Text), dgvNaglowek.Rows[0].Cells["adr_nip"].FormattedValue.ToString().Replace("-", "").Replace(" ", ""), dgvPozycje);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("błąd Test_Click: " + ex.Message);
                }
            }
            else
            {
                if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
                {
                    try
                    {
                        paragon_com(textComIP.Text, Convert.ToInt32(textPort.Text), dgvNaglowek.Rows[0].Cells["adr_nip"].FormattedValue.ToString().Replace("-", "").Replace(" ", ""), dgvPozycje);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("błąd Test_Click: " + ex.Message);
                    }
                }

            }




        }

        /// <summary>
        /// Saves the settings first, so they are stored before the form closes.
        /// </summary>
        private void btZapiszIZamknij_Click(object sender, EventArgs e)
        {
            btZapisz_Click(null, null);
            Close();
        }








    }
}
