/*
 * Turns a sales document into a receipt on a fiscal printer by building an XML command packet and
 * sending it over a serial port or a TCP socket. At start-up Form1_Load restores settings from
 * Properties.Settings.Default, reads a connection string, document id, automatic flag and initials
 * from the command line, and fills the header and item grids either from SQL Server or from sample
 * rows. paragonNovitus then reads payment and items from those grids, has wygeneruj_paragon build
 * the packet, and passes it to the open, send and close methods of the chosen transport, whose
 * replies go through blad_novitus. Each operation opens its own connection and closes it before
 * returning, and in automatic mode a successful print marks the document as fiscalized and closes
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace novitus
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Transport state shared by the open, send and close methods: the open method replaces it
        /// and the close method nulls it, so a send must come between an open that returned true
        /// and the matching close.
        /// </summary>
        private SerialPort SP_Novitus;
        private TcpClient TCP_Novitus;
        private NetworkStream Stream_Novitus;

        /// <summary>
        /// Maps printer error codes from the reply's wartosc attribute to Polish descriptions;
        /// blad_novitus looks codes up here, and a code with no entry yields a null description, so
        /// an empty line is logged and an empty message box shown.
        /// </summary>
        private static Dictionary<int, string> lista_bledow = new Dictionary<int, string>()
        {
            {1,"Nie zainicjowany zegar RTC"},
            {2,"Nieprawidłowy bajt kontrolny"},
            {3,"Nieprawidłowa ilość parametrów"},
            {4,"Nieprawidłowy parametr"},
            {5,"Błąd operacji z zegarem RTC"},
            {6,"Błąd operacji z modułem fiskalnym"},
            {7,"Nieprawidłowa data"},
            {8,"Błąd operacji – niezerowe totalizery"},
            {9,"Błąd operacji wejścia/wyjścia"},
            {11,"Nieprawidłowa ilość stawek PTU"},
            {12,"Nieprawidłowy nagłówek"},
            {13,"Nie można refiskalizować urządzenia"},
            {15,"Nieprawidłowe linie dodatkowe"},
            {16,"Nieprawidłowa nazwa towaru"},
            {17,"Nieprawidłowa ilość"},
            {18,"Nieprawidłowa stawka PTU towaru"},
            {19,"Nieprawidłowa cena towaru"},
            {20,"Nieprawidłowa wartość towaru"},
            {21,"Paragon nie został rozpoczęty"},
            {22,"Błąd operacji storno"},
            {23,"Nieprawidłowa ilość linii paragonu"},
            {25,"Nieprawidłowy tekst lub nazwa kasjera"},
            {26,"Nieprawidłowa wartość płatności"},
            {27,"Nieprawidłowa wartość całkowita"},
            {28,"Przepełnienie totalizera sprzedaży"},
            {30,"Nieprawidłowa wartość płatności 2"},
            {32,"Ujemny stan kasy został zastąpiony zerowym"},
            {34,"Nieprawidłowa wartość lub tekst"},
            {35,"Zerowe totalizery sprzedaży"},
            {38,"Nieprawidłowy nazwa"},
            {40,"Nie zaprogramowany nagłówek"},
            {51,"Nieprawidłowa kwota"},
            {52,"**Niepusta tablica wycen"},
            {53,"**Wartość niezgodna z wyceną"},
            {54,"**Brak wyceny leku"},
            {56,"**Błąd kwoty OPŁATA"},
            {57,"**Przepełnienie tablicy wycen"},
            {58,"Paragon offline pełny"},
            {82,"Niedozwolony rozkaz"},
            {83,"Zła wartość kaucji"},
            {84,"Przekroczona liczba wysłanych napisów"},
            {99,"Niedozwolony rozkaz"},
            {500,"***Zły typ paragonu"},
            {502,"***Nieznana ulga"},
            {503,"***Rabat zabroniony"},
            {1000,"Błąd inicjalizacji"},
            {1002,"Paragon jest już rozpoczęty"},
            {1003,"Brak identyfikatora stawki PTU"},
            {1004,"Nieprawidłowy rabat"},
            {1005,"Nieprawidłowe dane"},
            {1006,"Drukarka nie jest w trybie fiskalnym"},
            {1007,"Nie zaprogramowane stawki PTU"},
            {1008,"Pamięć fiskalna pełna"},
            {1009,"Nieprawidłowa suma kontrolna pamięci RAM"},
            {1010,"Nieprawidłowa suma kontrolna bazy danych"},
            {1011,"Nieprawidłowa suma kontrolna nagłówka"},
            {1012,"Nieprawidłowa suma kontrolna nazwy kasjera"},
            {1013,"Nieprawidłowa suma kontrolna numeru kasy"},
            {1014,"Nie powiodło się uaktualnienie danych"},
            {1015,"Nie zaprogramowany numer unikatowy"},
            {1016,"Brak pamięci fiskalnej"},
            {1017,"Brak mechanizmu drukującego"},
            {1018,"Brak wyświetlacza"},
            {1019,"Pamięć fiskalna została wymieniona"},
            {1021,"Urządzenie jest w trybie tylko do odczytu"},
            {1022,"Nierozpoznany rozkaz"},
            {1023,"Nieprawidłowy rozkaz"},
            {1024,"Nieprawidłowy zakres raportu"},
            {1025,"Brak danych raportu w podanym zakresie"},
            {1026,"Przepełnienie bufora transmisji"},
            {1027,"Niezakończony tryb fiskalny"},
            {1028,"Uszkodzenie pamięci fiskalnej"},
            {1029,"Przekroczony limit ograniczeń pamięci fiskalnej"},
            {1030,"Uszkodzona mapa pamięci fiskalnej"},
            {1031,"Rozkaz wysłany w niewłaściwym trybie"},
            {1032,"Nieprawidłowy wskaźnik ramki"},
            {1033,"*Pamięć fiskalna jest zajęta"},
            {1034,"Drukarka fiskalna jest zajęta"},
            {1037,"Brak papieru"},
            {1046,"Brak danych"},
            {1054,"Brak dostępu"},
            {1070,"Błąd graficznego nagłówka wydruku"},
            {1073,"Błąd grafik wydruku"},
            {1075,"Nieprawidłowa grafika"},
            {1076,"Grafika już zaprogramowana"},
            {1078,"Błąd transakcji SQL"},
            {1079,"Pamięć na reklamy pełna"},
            {1083,"Reklama w użyciu"},
            {1085,"Niezgodność daty/czasu z ostatnim zapisem w PF"},
            {1086,"Błąd obsługi wydruku"},
            {1088,"Brak pamięci chronionej"},
            {1089,"Błąd pamięci chronionej"},
            {1090,"Brak miejsca w pliku wymiany"},
            {1091,"Błąd bazy spisu treści"},
            {1092,"Brak pozycji na paragonie"},
            {1093,"Błąd stanu statusu procesów"},
            {1094,"Błąd konfiguracji harmonogramów"},
            {1095,"Błąd fiskalizacji"},
            {1096,"Błąd połączenia z TPM"},
            {1097,"Błąd serwera DNS"},
            {1098,"Brak/błędny numer NIP nabywcy"},
            {1099,"Błąd zapisu pamięci chronionej"},
            {1100,"Blokada sprzedaży"},
            {1101,"Brak danych nabywcy"},
            {1102,"Błąd dostępu do pamięci chronionej"},
            {1103,"Brak certyfikatów w MK"},
            {1104,"Brak nazwy nabywcy"},
            {1105,"Błędna suma kontrolna programu/programu PF"},
            {1106,"Brak aktualizacji do pobrania"},
            {1107,"Brak aktualizacji do zainstalowania"},
            {1108,"Brak podłączonego zasilania"},
            {1109,"Błąd numeru faktury"},
            {1110,"Błąd zapisu certyfikatów"},
            {1111,"Osiągnięto limit zerowań RAM"},
            {1112,"Proces fiskalizacji zakończony"},
            {1113,"Proces fiskalizacji niezakończony"},
            {1114,"Błąd zapisu do pamięci fiskalnej"},
            {1115,"Narzut zabroniony"},
            {1116,"Wykonaj zaległy raport dobowy"},
            {1117,"Obniżka/narzut zabroniony"},
            {1118,"Osiągnięto maksymalną liczbę pozycji biletowych"},
            {1119,"Wydruk z pamięci chronionej jest otwarty"},
            {1120,"Wydruk z pamięci chronionej nie jest otwarty"},
            {9999,"Błąd krytyczny"},
        };
        /// <summary>
        /// Defaults used when the program is started without arguments; Form1_Load overwrites them
        /// from command-line positions 1 to 4. Only an automat value other than "0" together with
        /// an id other than "0" lets a successful print update the database and close the form.
        /// </summary>
        private string connectstring = "";
        private string id = "";
        private string automat = "0";
        private string inicjaly = "XY";

        /// <summary>
        /// Builds the controls only; loading data and starting an automatic run happen in
        /// Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sample header and item tables built by tabeleId0 and bound to the grids when there is no
        /// real document; their column names match the names paragonNovitus and wygeneruj_paragon
        /// look up.
        /// </summary>
        private DataTable tabelaPozycje;
        private DataTable tabelaNaglowek;
        /// <summary>
        /// Parses the printer's error reply and returns true when the error value is nonzero, and
        /// also for an unparsable reply, a missing node or an empty string, which confirm nothing.
        /// </summary>
        private bool blad_novitus(string numer_bledu)
        {
            bool wynik = false;
            try
            {
                XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(numer_bledu);
                XmlNode element = doc.SelectSingleNode("pakiet/blad");
                XmlAttribute atr = element.Attributes["wartosc"];
                // Zero means no error; only a nonzero value is reported and counted as a failure.
                if (atr.Value != "0")
                {
                    string opis_bledu;
                    // A non-numeric value makes Convert.ToInt32 throw into the catch below; an
                    // unknown numeric code leaves opis_bledu null.
                    lista_bledow.TryGetValue(Convert.ToInt32(atr.Value), out opis_bledu);
                    laWynik.Text += (opis_bledu) + "\r\n";
                    // The designer starts the form minimized, so the window is restored and the
                    // result tab selected before the message box, letting the operator see the
                    // log.
                    this.WindowState = FormWindowState.Normal;
                    tabControl1.SelectedIndex = 0;
                    MessageBox.Show(opis_bledu);
                    wynik = true;
                }
            }
            catch (Exception x)
            {
                laWynik.Text += "Błąd odpowiedzi drukarki: " + x.Message + "\r\n";
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show("Błąd odpowiedzi drukarki: " + x.Message);
                wynik = true;
            }
            return wynik;
        }
        #region Funkcje komend
        /// <summary>
        /// Replaces the nine Polish diacritic letters, lower and upper case, with plain ASCII
        /// letters, so Łódź becomes Lodz; every other character passes through unchanged.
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
        /// Restores settings into the controls, reads the command line and loads the document, then
        /// either runs the chosen action at once or shows the window for manual use.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            laCOM.Text = "";
            textComIP.Visible = false;
            laPort.Text = "";
            textPort.Visible = false;


            // Setting Text to one of the two items selects it and fires
            // cbRodzaj_SelectedIndexChanged, which fills the address fields from the saved COM or
            // IP settings.
            cbRodzaj.Text = Properties.Settings.Default.rodzajPolaczenia;
            // Each box starts at N/U before the saved letter mapping is applied; wygeneruj_paragon
            // matches item rates against the saved settings, not against these boxes.
            vatA.Text = "N/U";
            vatB.Text = "N/U";
            vatC.Text = "N/U";
            vatD.Text = "N/U";
            vatE.Text = "N/U";
            vatF.Text = "N/U";
            vatG.Text = "N/U";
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
            chSkracaj.Checked = Properties.Settings.Default.skracaj;

            // The saved encoding and wait time are replaced by fixed values and the controls
            // disabled, so btZapisz will store CP1250 and 1; the send methods always encode with
            // code page 1250 and use their own fixed pauses and timeouts.
            cbKodowanie.Text = "Kodowanie - CP1250";
            cbKodowanie.Enabled = false;

            nrCzasOpoznienia.Value = 1;
            nrCzasOpoznienia.Enabled = false;

            // Index 0 is the executable path, so the loop below takes index 1 as the connection
            // string, 2 as the document id (also shown in the title), 3 as the automatic flag and
            // 4 as the cashier initials; positions not given keep the field defaults.
            string[] args = System.Environment.GetCommandLineArgs();

            if (args.Length > 1)
            {
                int i = 0;
                foreach (string s in System.Environment.GetCommandLineArgs())
                {
                    if (i == 1)
                        connectstring = s;
                    if (i == 2)
                    {
                        id = s;
                        this.Text += " id: " + id;
                    }
                    if (i == 3)
                        automat = s;
                    if (i == 4)
                        inicjaly = s;
                    i++;
                }
                // Id "0" means a run on the sample tables instead of a database document.
                if (id == "0")
                {
                    tabeleId0();
                    dgvNaglowek.DataSource = tabelaNaglowek;
                    dgvPozycje.DataSource = tabelaPozycje;
                }
                else
                {
                    // Any failure here, including a bad connection string or an id such as RD, is
                    // swallowed and leaves the grid without new data; a later print attempt then
                    // reports the missing row in the log.
                    try
                    {
                        // Reads the header of one document joined with its customer; the aliases
                        // zapKarta, zapGotowka, zapForma, Numer, adr_nip and Razem Brutto are the
                        // names paragonNovitus reads, and the id goes in as a parameter rather
                        // than into the query text.
                        string sqlh = "select  dok_zaplaconoKarta zapKarta , dok_zaplaconoGotowka zapGotowka, dok_zaplaconoForma zapForma , dok_id, dok_mnem +' '+dok_nrpelny Numer,dok_dataWystawienia , dok_dataOtrzymania ,Klient,dok_wartoscUslugiN [Usługi Netto],dok_wartoscUslugiB [Usługi Brutto],dok_wartoscTowaryN [Towary Netto],dok_wartoscTowaryB [Towary Brutto],[dok_wartoscNetto] [Razem Netto],[dok_wartoscBrutto] [Razem Brutto],dok_wartoscKosztN Koszt,* from (select  kh_nazwa Klient   ,kh_NazwaPelna+ CHAR(13)+CHAR(10) +kh_kod+' '+kh_miasto+ ', ' +kh_Ulica +' '+ kh_NrDomu + case when kh_NrLokalu <>'' then '/'+kh_NrLokalu else '' end + CHAR(13)+CHAR(10) +kh_Telefon as [Nazwa Pełna],kh_kod+' '+kh_miasto Miejscowosc,kh_Ulica +' '+ kh_NrDomu + case when kh_NrLokalu <>'' then '/'+kh_NrLokalu else '' end Ulica,kh_nazwa adr_nazwa,kh_nazwapelna adr_nazwapelna,kh_nip adr_nip,*from nex_wyp_dokumenty left join  nex_wyp__kontrahenci on kh_Id=dok_khid ) as faktury    where dok_id=@id";
                        SqlDataAdapter dah = new SqlDataAdapter(sqlh, connectstring);
                        dah.SelectCommand.Parameters.AddWithValue("@id", id);
                        DataTable dth = new DataTable();
                        dah.Fill(dth);
                        dgvNaglowek.DataSource = dth;
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Reads the items in document order, taking the free-text name for rows of
                        // kind J and the product name otherwise, the VAT symbol as stawka and the
                        // unit defaulting to szt.; rows with a nonempty dokp_Material are left
                        // out. These aliases match the columns wygeneruj_paragon reads.
                        string sqlp = "select case when dokp_rodzaj='J' then dokp_nazwa else tw_Nazwa end nazwa,  vat_symbol stawka, 0 komunikat,dokp_ilosc ilosc, 3 MP,isnull(tw_jm,'szt.') jm, dokp_cenaBruttoPo cena from nex_wyp_dokumentyPozycje left join nex_wyp__towary on tw_Id=dokp_twid   left join nex_wyp__sl_vat on isnull(dokp_vatid,1000)=vat_id  left join nex_wyp__towaryParametry wl on dokp_twid=wl.twp_twid where  ISNULL(dokp_Material,'')='' and dokp_dokid=@id order by dokp_lp, dokp_rodzaj,tw_Symbol";
                        SqlDataAdapter dap = new SqlDataAdapter(sqlp, connectstring);
                        dap.SelectCommand.Parameters.AddWithValue("@id", id);
                        DataTable dtp = new DataTable();
                        dap.Fill(dtp);
                        dgvPozycje.DataSource = dtp;
                    }
                    catch
                    {
                    }
                }
                // Automatic mode runs straight through with the window still minimized: RD as id
                // prints the daily report and any other id prints the receipt; otherwise the
                // window is shown and the user drives it with the buttons.
                if (automat == "1" && id != "0")
                {
                    if (id == "RD")
                    {
                        btDobowy_Click(null, null);
                    }
                    else
                    {
                        btTest.Text = "Drukuj paragon";
                        btTest_Click(null, null);
                    }
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                }
            }
            else
            {
                // Without arguments the sample tables are shown, so Test prints the single sample
                // item.
                tabeleId0();
                dgvNaglowek.DataSource = tabelaNaglowek;
                dgvPozycje.DataSource = tabelaPozycje;
                this.WindowState = FormWindowState.Normal;
            }
        }
        /// <summary>
        /// Shows only the fields the chosen transport needs and loads that transport's saved
        /// address: the COM number alone, or the IP address and port. The item strings compared
        /// here are also the ones paragonNovitus, btZapisz and btDobowy branch on.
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
            else if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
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
        /// <summary>
        /// Builds one sample header row and one sample item with Polish letters and a four-decimal
        /// quantity, which exercise the name conversion and number formatting in wygeneruj_paragon.
        /// Header amounts are strings with a comma decimal, as database values arrive through
        /// ToString.
        /// </summary>
        private void tabeleId0()
        {
            tabelaNaglowek = new DataTable();
            // dodajemy kolumny do tabeli
            tabelaNaglowek.Columns.Add("adr_nip", typeof(string));
            tabelaNaglowek.Columns.Add("zapGotowka", typeof(string));
            tabelaNaglowek.Columns.Add("zapKarta", typeof(string));
            tabelaNaglowek.Columns.Add("Razem brutto", typeof(string));
            tabelaNaglowek.Columns.Add("zapForma", typeof(string));
            tabelaNaglowek.Columns.Add("numer", typeof(string));
            // dodajemy wiersze do tabeli
            tabelaNaglowek.Rows.Add("9999999999", "1,93", "1,93", "1,93", "Przelew", "PA 123456/MAGaa/13/1900");

            tabelaPozycje = new DataTable();
            // dodajemy kolumny do tabeli
            tabelaPozycje.Columns.Add("nazwa", typeof(string));
            tabelaPozycje.Columns.Add("stawka", typeof(string));
            tabelaPozycje.Columns.Add("komunikat", typeof(int));
            tabelaPozycje.Columns.Add("ilosc", typeof(decimal));
            tabelaPozycje.Columns.Add("mp", typeof(int));
            tabelaPozycje.Columns.Add("jm", typeof(string));
            tabelaPozycje.Columns.Add("cena", typeof(decimal));
            // dodajemy wiersze do tabeli
            tabelaPozycje.Rows.Add("TowarTestowy_A ąęśćółżź", "23%", 0, 1.5678m, 3, "szt.", 1.23m);
        }
        /// <summary>
        /// Builds the whole receipt packet as one string: start of an offline receipt, one pozycja
        /// per grid row, a platnosc for each positive payment, the closing paragon element with
        /// number, optional cashier and NIP and the total, then optionally the drawer command. It
        /// may show a NIP question box, so it must run on the UI thread.
        /// </summary>
        private string wygeneruj_paragon(string numer_systemowy, string kasjer, string nip, bool otworz_szuflade, DataGridView pozycje, double platnosc_gotowka, double platnosc_karta, double platnosc_przelew)
        {
            string komenda = "";
            // Every item, payment and the close follow inside this one pakiet, so the printer
            // receives the complete receipt in a single write.
            komenda = komenda + "<pakiet><paragon akcja=\"poczatek\" tryb=\"offline\" apteczny=\"nie\"></paragon>";
            foreach (DataGridViewRow r in pozycje.Rows)
            {
                // Double quotes become two single quotes so a name cannot end the attribute early.
                string nazwa = r.Cells["nazwa"].Value.ToString().Replace("\"", "''");
                // With shortening on, a name longer than 40 characters keeps its first 39, so a
                // 45-character name becomes 39 characters; a name of exactly 40 is kept. Escaping
                // comes after cutting, so an entity cannot be split.
                if (nazwa.Length > 40 && chSkracaj.Checked)
                    nazwa = nazwa.Substring(0, 39);
                if (chBezPolskichZnakow.Checked)
                    nazwa = bezPolskich(nazwa);
                nazwa = nazwa.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                string stawka = "";
                // The row's rate text is compared with the saved mappings A to G in that order;
                // the first match wins, so a rate mapped to two letters gets the earlier one, and
                // a rate mapped to none leaves stawka empty.
                if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaA)
                    stawka = "A";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaB)
                    stawka = "B";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaC)
                    stawka = "C";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaD)
                    stawka = "D";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaE)
                    stawka = "E";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaF)
                    stawka = "F";
                else if (r.Cells["stawka"].Value.ToString() == Properties.Settings.Default.stawkaG)
                    stawka = "G";
                int komunikat = Convert.ToInt16(r.Cells["komunikat"].Value.ToString());
                // The dot becomes a comma before parsing and a comma becomes a dot when written,
                // so under a culture with a comma decimal separator such as Polish, the sample
                // 1.5678 parses as 1.5678 and is written as ilosc="1.5678".
                double ilosc = Convert.ToDouble(r.Cells["ilosc"].Value.ToString().Replace(".", ","));
                string jm = r.Cells["JM"].Value.ToString();
                double cena = Convert.ToDouble(r.Cells["cena"].Value.ToString().Replace(".", ","));
                // Each template token is replaced by plain string substitution; in the name double
                // quotes are turned into two single quotes and &, < and > into their entities
                // beforehand, while a unit or number lands in the command as is.
                komenda = komenda + "<pozycja nazwa=\"wartosc_nazwa\" ilosc=\"wartosc_ilosc\" jednostka=\"wartosc_jednostka\" stawka=\"wartosc_stawka\" cena=\"wartosc_cena\" akcja=\"sprzedaz\" />"
                    .Replace("wartosc_nazwa", nazwa)
                    .Replace("wartosc_ilosc", ilosc.ToString().Replace(",", "."))
                    .Replace("wartosc_jednostka", jm)
                    .Replace("wartosc_stawka", stawka)
                    .Replace("wartosc_cena", cena.ToString().Replace(",", "."));
            }
            // Only positive amounts produce a payment element; zero or negative ones are left out,
            // so a document with no recognized payment form gets no payment lines.
            if (platnosc_gotowka > 0)
            {
                komenda += "<platnosc typ=\"gotowka\" akcja=\"dodaj\" wartosc=\"wartosc_platnosci\"></platnosc>"
                    .Replace("wartosc_platnosci", (platnosc_gotowka).ToString().Replace(",", "."));
            }
            if (platnosc_karta > 0)
            {
                komenda += "<platnosc typ=\"karta\" akcja=\"dodaj\" wartosc=\"wartosc_platnosci\"></platnosc>"
                    .Replace("wartosc_platnosci", (platnosc_karta).ToString().Replace(",", "."));
            }
            if (platnosc_przelew > 0)
            {
                komenda += "<platnosc typ=\"przelew\" akcja=\"dodaj\" wartosc=\"wartosc_platnosci\"></platnosc>"
                    .Replace("wartosc_platnosci", (platnosc_przelew).ToString().Replace(",", "."));
            }

            // The closing element is left open so optional attributes can be appended before the >
            // added after the NIP check.
            komenda = komenda + "<paragon akcja=\"zamknij\" numer_systemowy=\"wartosc_numer_systemowy\" "
                .Replace("wartosc_numer_systemowy", numer_systemowy);
            if (chInicjaly.Checked)
                komenda = komenda + "kasjer=\"wartosc_kasjer\" "
                     .Replace("wartosc_kasjer", kasjer);
            // kwota is the sum of the three payments; as paragonNovitus sets at most one of them,
            // the total equals that single payment, for example 1.93 for the sample transfer row.
            komenda = komenda + "kwota=\"suma_paragonu\" "
                .Replace("suma_paragonu", (platnosc_gotowka + platnosc_karta + platnosc_przelew).ToString().Replace(",", "."));
            // An empty NIP and the placeholders of ten ones or ten zeros are never printed; a
            // ten-character NIP is added directly, any other length only after the operator
            // confirms in a dialog, which also appears during an automatic run.
            if (chNipNaParagon.Checked && nip != "" && nip != "1111111111" && nip != "0000000000")
            {
                if (nip.Length != 10)
                {

                    if (DialogResult.Yes == MessageBox.Show("Nip: " + nip + " ma nieprawidłową długość\r\nCzy wprowadzić na paragon?", "Nieprawidłowy NIP", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                        komenda = komenda + "nip=\"wartosc_nip\" ".Replace("wartosc_nip", nip);
                }
                else
                    komenda = komenda + "nip=\"wartosc_nip\" ".Replace("wartosc_nip", nip);
            }
            komenda += ">";
            komenda = komenda + "</paragon>";
            // The drawer command sits after the receipt but inside the same packet, so it goes out
            // in the same write.
            if (otworz_szuflade)
                komenda = komenda + "<sterowanie akcja=\"szuflada\"></sterowanie>";

            komenda += "</pakiet>";
            return komenda;
        }
        #endregion
        #region Funkcje połączenia
        /// <summary>
        /// Opens COMn at 9600 baud without parity, with library defaults for the other line
        /// settings, and keeps it in SP_Novitus for the send and close methods. The 75-second read
        /// timeout bounds how long ReadTo waits for a reply. On failure the error is logged and
        /// shown and false returned, so callers skip sending.
        /// </summary>
        private bool rozpocznij_polaczenie_com(int numer_portu)
        {
            try
            {
                SP_Novitus = new SerialPort("COM" + numer_portu.ToString(), 9600, Parity.None);
                SP_Novitus.ReadTimeout = 75000;
                SP_Novitus.Open();
                return true;
            }
            catch (Exception x)
            {
                laWynik.Text += "Błąd połączenia\r\n" + x.Message;
                this.Refresh();
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show("Błąd połączenia\r\n" + x.Message);
                return false;
            }
        }
        /// <summary>
        /// Sends one packet and, when sprawdzaj_bledy is set, asks the printer for its error status
        /// and checks the reply with blad_novitus. It returns false when an exception escapes or
        /// when the check finds an error and czy_paragon is set, after first sending a receipt
        /// cancel packet. With czy_paragon off an error reply is still shown but true is returned.
        /// </summary>
        private bool wyslij_polecenie_com(string komenda, bool sprawdzaj_bledy, bool czy_paragon)
        {
            try
            {
                byte[] bytes = Encoding.GetEncoding(1250).GetBytes(komenda);
                // Stale bytes from an earlier exchange are dropped so they cannot be taken for
                // this reply.
                SP_Novitus.DiscardInBuffer();
                SP_Novitus.DiscardOutBuffer();
                SP_Novitus.Write(bytes, 0, bytes.Length);
                // The pause gives the printer time to take the command before the error query
                // follows.
                Thread.Sleep(200);
                if (sprawdzaj_bledy)
                {
                    try
                    {
                        byte[] bytes_blad = Encoding.GetEncoding(1250).GetBytes("<pakiet><blad akcja=\"odczytaj\" wartosc=\"\"></blad></pakiet>");
                        // Whatever arrived in answer to the command itself is dropped here, so the
                        // ReadTo below reads what comes after the error query.
                        SP_Novitus.DiscardInBuffer();
                        SP_Novitus.DiscardOutBuffer();
                        SP_Novitus.Write(bytes_blad, 0, bytes_blad.Length);
                    }
                    catch (Exception x)
                    {
                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                        MessageBox.Show(x.Message);
                    }
                    Thread.Sleep(200);
                    string received;
                    try
                    {

                        // ReadTo returns the text before the terminator and consumes the
                        // terminator, so it is appended again to give a complete XML document; a
                        // timeout after 75 seconds lands in the catch and leaves an empty reply.
                        string odp = SP_Novitus.ReadTo("</pakiet>");
                        received = odp + "</pakiet>";
                    }
                    catch (Exception x)
                    {
                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                        MessageBox.Show(x.Message);
                        received = "";
                    }
                    // An empty reply after a failed read counts as an error in blad_novitus, so a
                    // lost reply to a receipt also triggers the cancel.
                    if (blad_novitus(received) && czy_paragon)
                    {
                        try
                        {
                            // The cancel packet is sent with both flags off, so it gets no error
                            // check and cannot recurse further.
                            wyslij_polecenie_com("<pakiet><paragon akcja=\"anuluj\"></paragon></pakiet>", false, false);
                        }
                        catch { }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception x)
            {
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(x.Message);
                return false;
            }
        }
        /// <summary>
        /// Closes the port and drops the reference so the next operation opens a fresh one.
        /// </summary>
        private void zakoncz_polaczenie_com()
        {
            try
            {
                SP_Novitus.Close();
                SP_Novitus = null;
            }
            catch (Exception x)
            {
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(x.Message);
            }
        }
        /// <summary>
        /// Connects to the printer at ip and port and keeps the client and its stream for the send
        /// and close methods; failures are logged and shown and return false, so callers skip
        /// sending.
        /// </summary>
        private bool rozpocznij_polaczenie_tcp(string ip, int port)
        {
            try
            {
                TCP_Novitus = new TcpClient();
                TCP_Novitus.Connect(ip, port);
                Stream_Novitus = TCP_Novitus.GetStream();
                return true;
            }
            catch (Exception x)
            {
                laWynik.Text += "Błąd połączenia\r\n" + x.Message;
                this.Refresh();
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show("Błąd połączenia\r\n" + x.Message);
                return false;
            }
        }
        /// <summary>
        /// Same protocol as the serial version: write the packet, then when asked send the error
        /// query and check the reply, cancelling a receipt on error when czy_paragon is set. No
        /// buffers are discarded over TCP, so the reply is whatever arrives until the packet
        /// terminator.
        /// </summary>
        private bool wyslij_polecenie_tcp(string komenda, bool sprawdzaj_bledy, bool czy_paragon)
        {
            try
            {
                byte[] bytes = Encoding.GetEncoding(1250).GetBytes(komenda);
                Stream_Novitus.Write(bytes, 0, bytes.Length);
                // The 15-second timeout applies to each Read below; a Read that times out throws
                // and the reply is taken as empty, which blad_novitus counts as an error.
                Stream_Novitus.ReadTimeout = 15000;
                Thread.Sleep(500);
                if (sprawdzaj_bledy)
                {
                    try
                    {
                        byte[] bytes_blad = Encoding.GetEncoding(1250).GetBytes("<pakiet><blad akcja=\"odczytaj\" wartosc=\"\"></blad></pakiet>");
                        Stream_Novitus.Write(bytes_blad, 0, bytes_blad.Length);
                    }
                    catch (Exception x)
                    {

                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                        MessageBox.Show(x.Message);
                    }
                    Thread.Sleep(500);
                    string received;
                    try
                    {
                        received = "";
                        // Reads up to the closing packet tag, as the serial version does; Read
                        // waits for the reply up to the stream's read timeout.
                        int bytesRead = 1;
                        while (bytesRead > 0 && !received.Contains("</pakiet>"))
                        {
                            // Each chunk is decoded on its own and NUL characters removed before
                            // the terminator check; the loop also stops when Read returns 0,
                            // meaning the peer closed the connection.
                            byte[] bytes2 = new byte[72000];
                            bytesRead = Stream_Novitus.Read(bytes2, 0, bytes2.Length);
                            Thread.Sleep(500);
                            received += Encoding.GetEncoding(1250).GetString(bytes2, 0, bytesRead).Replace("\0", "");
                        }
                    }
                    catch (Exception x)
                    {
                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                        MessageBox.Show(x.Message);
                        received = "";
                    }
                    if (blad_novitus(received) && czy_paragon)
                    {
                        try
                        {
                            wyslij_polecenie_tcp("<pakiet><paragon akcja=\"anuluj\"></paragon></pakiet>", false, false);
                        }
                        catch { }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception x)
            {
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(x.Message);
                return false;
            }
        }
        /// <summary>
        /// Closes the stream, then the client, and clears both so the next operation reconnects.
        /// </summary>
        private void zakoncz_polaczenie_tcp()
        {
            try
            {
                Stream_Novitus.Close();
                TCP_Novitus.Close();
                Stream_Novitus = null;
                TCP_Novitus = null;
            }
            catch (Exception x)
            {
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show(x.Message);
            }
        }
        #endregion
        /// <summary>
        /// Prints the current document: reads the payment form and gross total from the first
        /// header row, checks there are items, builds the packet and sends it over the chosen
        /// transport, logging each step in laWynik. Refresh after each log line makes the text
        /// appear while the UI thread is blocked by the exchange.
        /// </summary>
        private void paragonNovitus()
        {
            laWynik.Text = "Wynik: \r\n";
            this.Refresh();
            double platnosc_gotowka = 0;
            double platnosc_karta = 0;
            double platnosc_przelew = 0;
            laWynik.Text += "Nagłówek: \r\n";
            this.Refresh();
            try
            {
                // Three forms are recognized: exactly Gotówka for cash, exactly Karta płatnicza
                // for card, and any text containing Przelew for transfer. The whole gross total
                // goes to one payment; for the sample row, Przelew and 1,93 give platnosc_przelew
                // 1.93. Any other form leaves all three at zero.
                if (dgvNaglowek.Rows[0].Cells["zapForma"].Value.ToString() == "Gotówka")
                {
                    platnosc_gotowka = Convert.ToDouble(dgvNaglowek.Rows[0].Cells["Razem brutto"].Value.ToString().Replace(".", ","));
                    platnosc_karta = 0;
                    platnosc_przelew = 0;
                }
                else if (dgvNaglowek.Rows[0].Cells["zapForma"].Value.ToString() == "Karta płatnicza")
                {
                    platnosc_gotowka = 0;
                    platnosc_karta = Convert.ToDouble(dgvNaglowek.Rows[0].Cells["Razem brutto"].Value.ToString().Replace(".", ","));
                    platnosc_przelew = 0;
                }
                else if (dgvNaglowek.Rows[0].Cells["zapForma"].Value.ToString().Contains("Przelew"))
                {
                    platnosc_gotowka = 0;
                    platnosc_karta = 0;
                    platnosc_przelew = Convert.ToDouble(dgvNaglowek.Rows[0].Cells["Razem brutto"].Value.ToString().Replace(".", ","));
                }
                // The grid has AllowUserToAddRows off, so the count holds only data rows and zero
                // means the document has no items.
                if (dgvPozycje.Rows.Count == 0)
                {
                    laWynik.Text += "Brak pozycji na paragonie";
                    this.Refresh();
                    this.WindowState = FormWindowState.Normal;
                    tabControl1.SelectedIndex = 0;
                    return;
                }
            }
            catch (Exception x)
            {
                laWynik.Text += "Błąd - Forma zapłaty: " + x.Message + " \r\n";
                this.Refresh();
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                return;
            }
            try
            {
                // Dashes and spaces are stripped from the NIP, so 123-456-78-90 becomes the
                // ten-digit 1234567890 that wygeneruj_paragon accepts without asking.
                string komenda = wygeneruj_paragon(dgvNaglowek.Rows[0].Cells["numer"].Value.ToString(),
                    inicjaly,
                    dgvNaglowek.Rows[0].Cells["adr_nip"].Value.ToString().Replace("-", "").Replace(" ", ""),
                    chSzuflada.Checked,
                    dgvPozycje,
                    platnosc_gotowka,
                    platnosc_karta,
                    platnosc_przelew
                    );
                laWynik.Text += "Komenda:" + komenda + " \r\n";
                this.Refresh();
                if (cbRodzaj.Text == "Połączenie przez COM/USB")
                {
                    // A non-numeric COM number makes Convert.ToInt32 throw into the outer catch,
                    // logged as Błąd e1, before any port is opened.
                    if (rozpocznij_polaczenie_com(Convert.ToInt32(textComIP.Text)))
                    {
                        bool output = wyslij_polecenie_com(komenda, true, true);
                        laWynik.Text += "Wynik:" + output.ToString() + " \r\n";
                        this.Refresh();
                        // The port is closed before the database update, whatever the send
                        // returned.
                        zakoncz_polaczenie_com();
                        // Only an automatic run on a real document records the fiscalization:
                        // dok_DF is set to 1 for that id and the form closes; a manual or sample
                        // run leaves the database untouched and the window open.
                        if (output && automat != "0" && id != "0")
                        {
                            try
                            {
                                using (SqlConnection connection = new SqlConnection(connectstring))
                                {
                                string sqlFiskalizacja = " update nex_wyp_dokumenty set dok_DF = 1 where dok_id= @id";
                                SqlCommand aktualizacja = new SqlCommand(sqlFiskalizacja, connection);
                                aktualizacja.Parameters.AddWithValue("@id", id);
                                connection.Open();
                                aktualizacja.ExecuteNonQuery();
                                connection.Close();
                                }
                                // Close is reached only after the update succeeded; a failed
                                // update keeps the window open with a message.
                                this.Close();
                            }
                            catch
                            {
                                laWynik.Text += "Nie zaktualizowano statusu fiskalizacji\r\n";
                                this.Refresh();
                                this.WindowState = FormWindowState.Normal;
                                tabControl1.SelectedIndex = 0;
                                MessageBox.Show("Nie zaktualizowano statusu fiskalizacji");
                            }
                        }
                    }
                }
                else if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
                {
                    // Non-numeric port text throws into the outer catch the same way as a bad COM
                    // number.
                    if (rozpocznij_polaczenie_tcp(textComIP.Text, Convert.ToInt32(textPort.Text)))
                    {
                        bool output = wyslij_polecenie_tcp(komenda, true, true);
                        laWynik.Text += "Wynik:" + output.ToString() + " \r\n";
                        this.Refresh();
                        zakoncz_polaczenie_tcp();
                        if (output && automat != "0" && id != "0")
                        {
                            try
                            {
                                using (SqlConnection connection = new SqlConnection(connectstring))
                                {
                                string sqlFiskalizacja = " update nex_wyp_dokumenty set dok_DF = 1 where dok_id= @id";
                                SqlCommand aktualizacja = new SqlCommand(sqlFiskalizacja, connection);
                                aktualizacja.Parameters.AddWithValue("@id", id);
                                connection.Open();
                                aktualizacja.ExecuteNonQuery();
                                connection.Close();
                                }
                                this.Close();
                            }
                            catch
                            {
                                laWynik.Text += "Nie zaktualizowano statusu fiskalizacji\r\n";
                                this.Refresh();
                                this.WindowState = FormWindowState.Normal;
                                tabControl1.SelectedIndex = 0;
                                MessageBox.Show("Nie zaktualizowano statusu fiskalizacji");
                            }
                        }
                    }
                }
                else
                {
                }
            }
            catch (Exception x)
            {
                laWynik.Text += "Błąd e1: " + x.Message + " \r\n";
                this.Refresh();
                this.WindowState = FormWindowState.Normal;
                tabControl1.SelectedIndex = 0;
                MessageBox.Show("Błąd e1: " + x.Message);
            }
        }
        /// <summary>
        /// Stores the controls into the application settings and saves them; the address fields go
        /// only to the settings of the selected transport, and with no transport chosen all three
        /// address settings are cleared. Changes to the VAT mapping reach wygeneruj_paragon only
        /// after this save.
        /// </summary>
        private void btZapisz_Click(object sender, EventArgs e)
        {
            if (cbRodzaj.Text == "Połączenie przez COM/USB")
            {
                Properties.Settings.Default.com = textComIP.Text;
            }
            else if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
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
            // The spinner is limited to 1 to 10, so the conversion to a 16-bit value cannot
            // overflow.
            Properties.Settings.Default.czasOczekiwanie = Convert.ToInt16(nrCzasOpoznienia.Value);
            Properties.Settings.Default.kodowanieZnaki = cbKodowanie.Text;
            Properties.Settings.Default.skracaj = chSkracaj.Checked;
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Prints the current grids as a receipt; in automatic mode Form1_Load calls it directly
        /// with null arguments.
        /// </summary>
        private void btTest_Click(object sender, EventArgs e)
        {
            paragonNovitus();
        }
        /// <summary>
        /// Asks the printer for the daily report dated today, formatted day-month-year with
        /// two-digit day and month, over the chosen transport; in automatic mode a true result
        /// closes the form, otherwise the result is appended to the log and the window shown.
        /// </summary>
        private void btDobowy_Click(object sender, EventArgs e)
        {
            if (cbRodzaj.Text == "Połączenie przez COM/USB")
            {
                if (rozpocznij_polaczenie_com(Convert.ToInt32(textComIP.Text)))
                {
                    string komenda = "<pakiet><raport typ=\"dobowy\" data=\"wartosc_data\"></raport></pakiet>";
                    // Over serial the report is sent with czy_paragon off, so an error reply is
                    // shown but the result stays true; only an exception during sending gives
                    // false.
                    bool output = wyslij_polecenie_com(komenda.Replace("wartosc_data", DateTime.Now.ToString("dd-MM-yyyy")), true, false);
                    zakoncz_polaczenie_com();
                    laWynik.Text += output.ToString();
                    if (output && automat != "0" && id != "0")
                    {
                        this.Close();
                    }
                    else
                    {
                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                    }
                }
            }
            else if (cbRodzaj.Text == "Połączenie przez IP (sieć)")
            {
                if (rozpocznij_polaczenie_tcp(textComIP.Text, Convert.ToInt32(textPort.Text)))
                {
                    string komenda = "<pakiet><raport typ=\"dobowy\" data=\"wartosc_data\"></raport></pakiet>";
                    // Over TCP czy_paragon is on, so an error reply makes the send method issue a
                    // receipt cancel packet and return false.
                    bool output = wyslij_polecenie_tcp(komenda.Replace("wartosc_data", DateTime.Now.ToString("dd-MM-yyyy")), true, true);
                    zakoncz_polaczenie_tcp();
                    laWynik.Text += output.ToString();
                    if (output && automat != "0" && id != "0")
                    {
                        this.Close();
                    }
                    else
                    {
                        this.WindowState = FormWindowState.Normal;
                        tabControl1.SelectedIndex = 0;
                    }
                }
            }
            else
            {
            }
        }
    }
}
