/*
 * Drives a fiscal receipt printer over a serial port. Commands are text framed as ESC P ... ESC
 * backslash, followed by a two-hex-digit XOR checksum, and the printer is polled for one-byte DLE
 * and ENQ status replies. A caller opens the port with podlaczDoPortu, starts a receipt with
 * rozpocznijParagon, adds sale, void and deposit lines, then closes the receipt with a
 * zakonczParagon overload and reads _transakcjaOk. The receipt total, the deposit sums and the
 * line counters live in instance fields: rozpocznijParagon resets them and the line methods update
 * them, so the closing command sends totals computed locally. Text is sent either as Windows-1250
 * or, in Mazovia mode, with Polish letters remapped byte by byte.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Collections;
using System.Threading;

namespace pl.pelromex.PosnetThermalLibrary
{
    public class PosnetThermal
    {
        /// <summary>
        /// Builds one-character strings from the control byte fields so that commands can be put
        /// together by string concatenation. C# runs static field initializers before the static
        /// constructor body, so ENQ, ESC and the other bytes already hold their values here.
        /// </summary>
        static PosnetThermal()
        {
            cCAN = Convert.ToChar(CAN).ToString();
            cESC = Convert.ToChar(ESC).ToString();
            cP = Convert.ToChar(P).ToString();
            cCR = Convert.ToChar(CR).ToString();
            cUKOSNIK = Convert.ToChar(UKOSNIK).ToString();
            cENQ = Convert.ToChar(ENQ).ToString();
            cDLE = Convert.ToChar(DLE).ToString();
        }
        //*******************************************
        // sposob platnosci
        public const byte payment_cash = 0;
        /// <summary>
        /// Cash and card are 0 and 1, and cheque and voucher (forma_Czek, forma_Bon) are 2 and 3,
        /// giving the four values ustalFormePlatnosci accepts.
        /// </summary>
        public const byte payment_creditCard = 1;
        //*******************************************
        // Operacja kaucji
        public enum TrybyKaucji
        {
            /// <summary>
            /// The numeric value of each mode is written straight into the deposit command as its
            /// first parameter, so these numbers must stay as they are. obsluzOpakowania compares
            /// against them to choose which local deposit sum to change.
            /// </summary>
            kaucjaPobrana = 6,
            kaucjaWydana = 10,
            kaucjaStornoKaucjiPobranej = 7,
            kaucjaStornoKaucjiWydanej = 11
        };
        //*******************************************
        // Tryb działania
        public enum TrybDzialania
        {
            /// <summary>
            /// rozpocznijParagon uses this to pick the line-count parameter of the start command,
            /// and stores the int value in modeOfFiscal.
            /// </summary>
            onLine = 0,
            offLine = 1
        };
        //*******************************************
        // Forma platnosci czek i bon
        public const byte forma_Czek = 2;
        public const byte forma_Bon = 3;
        //*******************************************
        // statystyki paragonu
        public int nrPozycjiParagonu;
        /// <summary>
        /// Count of live lines on the current receipt. Sales and collected or issued deposits raise
        /// it, and voids of sales or deposits lower it.
        /// </summary>
        public int ogolnaIloscPozycjiParagonu;
        /// <summary>
        /// Count of voided sale lines; stornujTowar increments it.
        /// </summary>
        public int ogolnaIloscPozycjiWystornowanych;
        /// <summary>
        /// Local sum of collected deposits, rounded per line to two decimals, sent as its own field
        /// by the long zakonczParagon.
        /// </summary>
        public double wartoscKaucjiPobranych;
        public double wartoscKaucjiWydanych;
        /// <summary>
        /// Deposit line counters. They rise only when a deposit is collected or issued; voids do
        /// not lower them.
        /// </summary>
        int nrPozycjiKaucjiWydanych = 0;
        int nrPozycjiKaucjiPobranych = 0;
        //*******************************************
        // debuger - zapisuje komendy do pliku
        bool logIntoFile;
        /// <summary>
        /// Created only when logging is on. Every call to it is guarded by logIntoFile, so it may
        /// stay null when logging is off.
        /// </summary>
        obslugaLogu log;
        //*******************************************
        // port
        public bool locCzyPortOtwarty;
        //*******************************************
        // wersja biblioteki
        public static string wersja = "1.27";
        //*******************************************
        // kody kana sterujacych
        public static byte ENQ = 0x05;
        /// <summary>
        /// ESC and P together open every framed command, and ESC with UKOSNIK closes it. The
        /// checksum loops start at index 2 to skip the opening ESC P.
        /// </summary>
        public static byte ESC = 0x1B;
        public static byte P = 0x50;
        public static byte DLE = 0x10;
        public static byte BEL = 0x07;
        public static byte CAN = 0x18;
        public static byte CR = 0x0D;
        public static byte UKOSNIK = 0x5c;
        //*******************************************
        // kodowanie polskich znaków
        public enum KodowanieZnakow
        {
            std_Mazovia = 1,
            std_CP1250 = 2
        };
        //*******************************************
        public static string cCAN;
        /// <summary>
        /// Filled by the static constructor; used both to build commands and to replace control
        /// characters with readable tags in log lines.
        /// </summary>
        public static string cESC;
        public static string cP;
        public static string cCR;
        public static string cUKOSNIK;
        public static string cENQ;
        public static string cDLE;
        //*******************************************
        string tempDir = System.Environment.GetEnvironmentVariable("temp");
        //*******************************************
        // strona kodowa drukarki (Windows-1250), niezależnie od strony kodowej systemu
        static readonly Encoding kodowanieDrukarki = Encoding.GetEncoding(1250);
        //*******************************************
        // zmienne do statusu ENQ i DLE
        public bool dle_PrzekroczonyCzasOdczytu = false;
        /// <summary>
        /// Milliseconds to wait after DLE before reading the buffer.
        /// odeslijNumerOstatniegoDokumentu also uses it as its wait before reading the reply.
        /// </summary>
        public int timeOutDLE = 800;
        /// <summary>
        /// Milliseconds pobierzStatusLBFSTRQ sleeps before it starts draining the reply, so each
        /// receipt close takes at least this long.
        /// </summary>
        public int timeOutLBFSTRQ = 2000;
        public bool enq_timeOut = false;
        public bool enq_RozkazPoprawny;
        public bool dle_BladMechanizmuSterownika = true;
        public bool dle_BrakPapieru = true;
        public bool dle_OnLine = true;
        public bool enq_drukTrybSzkoleniowy = true;
        public bool enq_drukTrybFiskalny = true;
        public string bladRozkazu = "";
        public string _ostatniBlad = "";
        //*******************************************
        // modyfikatory ceny i rabaty 
        public const int discount_none = 0;
        public const int rabat_procentowy = 1;
        public const int narzut_procentowy = 2;
        public const int rabat_kwotowy = 3;
        public const int narzut_kwotowy = 4;

        /// <summary>
        /// Set only by pobierzStatusLBFSTRQ, from the fourth ';'-separated field of the reply. Read
        /// it after zakonczParagon to learn whether the printer confirmed the receipt.
        /// </summary>
        public bool _transakcjaOk = false;
        //*******************************************
        // Tryb pracy drukarki i metoda płatności
        public int modeOfFiscal = 0;
        /// <summary>
        /// Only ustalFormePlatnosci changes this, and only to one of the four known codes.
        /// </summary>
        public byte formaPlatnosciAktualnegoParagonu = payment_cash;

        //*******************************************
        // standardy kodowania
        KodowanieZnakow standard = KodowanieZnakow.std_Mazovia;
        /// <summary>
        /// The Polish letter mode chosen in the constructor picks, in every line method, between
        /// the plain and the Mazovia send path.
        /// </summary>
        private string _tempStatus = "";
        private bool wersjaDemo;
        //********************************************
        public double wartoscParagonu = 0.0;
        //********************************************
        // metoda płatności
        public const int brakGotowkiNaParagonie = 0;
        /// <summary>
        /// The long zakonczParagon compares each payment argument with the matching jest...
        /// constant (1). Any other value, such as the brak... constant 0, sends "/0" for that
        /// payment form.
        /// </summary>
        public const int jestWplataGotokowa = 1;
        public const int brakZaplatyKarta = 0;
        public const int jestZaplataKarta = 1;
        public const int brakZaplatyCzekiem = 0;
        public const int jestZaplataCzekiem = 1;
        public const int brakZaplatyBonem = 0;
        public const int jestZaplataBonem = 1;

        //********************************************
        // Komunikacja z portem 
        SerialPort sp;
        /// <summary>
        /// Loop flag for pobierzStatusLBFSTRQ; cleared once a read returns nothing.
        /// </summary>
        private bool _czytam;
        //********************************************
        //Tablica błędów
        public string[] bledy = new string[301];
        //********************************************
        public PosnetThermal(KodowanieZnakow standardKodowaniaPolskichZnakow, bool czyLogowacDoPliku)
        {
            // The error table is filled before anything else, so bladRozkazu lookups work even
            // before a port is opened. The log object exists only when logging is requested.
            initErrorArray();
            standard = standardKodowaniaPolskichZnakow;
            logIntoFile = czyLogowacDoPliku;
            if (logIntoFile) log = new obslugaLogu();
        }

        /// <summary>
        /// Must succeed before any other call that talks to the printer: every send and read goes
        /// through sp, which is null until this runs. On failure locCzyPortOtwarty is false and
        /// _ostatniBlad holds the exception message followed by its inner exception. Encoding is
        /// set before Open so that WriteLine and ReadExisting use Windows-1250; handshake and
        /// RTS/DTR are set after the port is open.
        /// </summary>
        public void podlaczDoPortu(string com, int predkosc, Parity parzystosc, int bityDanych, StopBits bityStopu)
        {
            try
            {
                sp = new SerialPort(com, predkosc, parzystosc, bityDanych, bityStopu);
                sp.Encoding = kodowanieDrukarki;
                sp.Open();
                // Mono's SerialPort does not implement DiscardNull; the printer's replies carry no null bytes.
                try { sp.DiscardNull = true; } catch (NotImplementedException) { }
                sp.Handshake = Handshake.XOnXOff;
                sp.RtsEnable = true;
                sp.DtrEnable = true;
                locCzyPortOtwarty = true;
                _ostatniBlad = "";
                if (logIntoFile) log.zapiszDoLogu(" ------ " + System.DateTime.Now.ToString() + " UDANE PODŁĄCZENIE DO PORTU ");
            }
            catch (Exception err)
            {
                locCzyPortOtwarty = false;
                _ostatniBlad = (err.Message + "\n" + err.InnerException);
                if (logIntoFile) log.zapiszDoLogu(" ------ " + System.DateTime.Now.ToString() + " Nie można nawiązać komunikacji na porcie " + com + "!!!" + "\nPrzyczyna: " + _ostatniBlad);
            }
        }

        /// <summary>
        /// Fills bledy, a 301-slot table indexed directly by the printer's error number. Index 300
        /// is the local "could not parse" message, and numbers not listed here stay null.
        /// </summary>
        public void initErrorArray()
        {
            bledy[01] = "Nie zainicjalizowany zegar RTC";
            bledy[02] = "Błąd bajtu kontrolnego";
            bledy[03] = "Zła ilość parametrów";
            bledy[04] = "Błąd danych";
            bledy[05] = "Błąd wykonania (zapisu) do zegara RTC lub błąd odczytu zegara RTC";
            bledy[06] = "Błąd odczytu totalizerów, błąd operacji z pamięcią fiskalną";
            bledy[07] = "Data wcześniejsza od daty ostatniego zapisu w pamięci fiskalnej" +
                "(wykonanie raportu dobowego lub programowanie stawek PTU niemożliwe !)";
            bledy[8] = "Błąd operacji - niezerowe totalizery !";
            bledy[9] = "Błąd operacji I/O (np. nie usunięta zwora serwisowa)." +
                " Błąd operacji I/O (nie przesłana baza towarowa z aplikacji)";
            bledy[11] = "Błąd programowania stawek PTU (zła liczba stawek, lub niepoprawne wartości stawek).";
            bledy[12] = "Błędny nagłówek, zbyt długi lub pusty (zawiera np. same spacje)." +
                " -Brak nagłówka przy programowaniu stawek PTU";
            bledy[13] = "Próba fiskalizacji urządzenia w trybie fiskalnym";
            bledy[16] = "Błędna nazwa (pusta lub za długa)";
            bledy[17] = "Błędne oznaczenie ilości (puste lub za długie)";
            bledy[18] = "Błędne oznaczenie stawki PTU (lub brak), próba sprzedaży w stawce nieaktywnej" +
                " lub próba sprzedaży towaru zablokowanego";
            bledy[19] = "Błąd wartości CENA (syntaktyka, zakres, brak lub zakończenie transakcji z rabatem/" +
                " narzutem przekraczającym sprzedaż minimalną/ maksymalną)";
            bledy[20] = "Błąd wartości BRUTTO lub RABAT (syntaktyka, zakres lub brak)," +
                " -Błąd niespełnienia warunku ilość x cena = brutto -Przy rabacie kwotowym uwzględnienie rabatu" +
                " nie może prowadzić do ujemnego wyniku, niespełnienie powyższego daje błąd #20";
            bledy[21] = "Sekwencja odebrana przez drukarkę przy wyłączonym trybie transakcji";
            bledy[22] = "Błąd operacji STORNO (np. próba wykonania jej w trybie 'blokowym' OFFLINE," +
                "lub w wyniku wykonania tej operacji suma w danej grupie podatkowej wychodzi ujemna)" +
                " lub błąd operacji z rabatem np. wartość towaru po uwzględnieniu rabatu wychodzi ujemna." +
                " Występuje również przy storno opakowania";
            bledy[23] = "Zakończenie transakcji bez sprzedaży";
            bledy[25] = "Błędny kod terminala/ kasjera (zła długość lub format) lub błędna treść dodatkowych linii";
            bledy[26] = "Błąd kwoty 'WPŁATA' (syntaktyka; jeżeli różnica WPŁATA-TOTAL <0 to napisy 'gotówka'," +
                " 'reszta' nie będą drukowane !), 'PRZYJĘCIE' przesłana w LBTRXEND nie jest zgodna z sumą" +
                " wartości otrzymanych w sekwencjach LBDSPDEP";
            bledy[27] = "Błędna suma całkowita TOTAL lub błędna kwota RABAT";
            bledy[28] = "Przepełnienie totalizera (max. 99 999 999,99 dla jednej grupy podatkowej)";
            bledy[29] = "Żądanie zakończenia (pozytywnego !) trybu transakcji, w momencie kiedy nie" +
                " został on jeszcze włączony";
            bledy[30] = "Błąd kwoty WPŁATA (syntaktyka)";
            bledy[31] = "Nadmiar dodawania (przekroczenie zakresu gotówki w kasie)";
            bledy[32] = "Wartość po odjęciu staje się ujemna (przyjmuje się wówczas stan zerowy kasy !)";
            bledy[33] = "Błąd napisu <zmiana> lub <kasjer> lub <numer> lub <kaucja> (np. za długi lub zawierający" +
                " błędne znaki)";
            bledy[34] = "Błąd jednej z kwot lub pozostałych napisów";
            bledy[35] = "Zerowy stan totalizerów";
            bledy[36] = "Już istnieje zapis o tej dacie";
            bledy[37] = "Operacja przerwana z klawiatury (przed rozpoczęciem drukowania)";
            bledy[38] = "38 -Błąd nazwy";
            bledy[39] = "Błąd oznaczenia PTU";
            bledy[40] = "Brak nagłówka w pamięci RAM -Ten błąd pojawia się także w przypadku wystąpienia" +
                " błędu blokującego tryb fiskalny";
            bledy[41] = "Błąd napisu <numer_kasy> (za długi lub zawierający błędne znaki)";
            bledy[42] = "Błąd napisu <numer_kasjera>";
            bledy[43] = "Błąd napisu <numer_par>";
            bledy[44] = "Błąd napisu <kontrahent>";
            bledy[45] = "Błąd napisu <terminal>";
            bledy[46] = "Błąd napisu <nazwa_karty>";
            bledy[47] = "Błąd napisu <numer_karty>";
            bledy[48] = "Błąd napisu <data_m>";
            bledy[49] = "Błąd napisu <data_r>";
            bledy[50] = "Błąd napisu <kod_autoryz>";
            bledy[51] = "Błąd wartości <kwota>";
            bledy[82] = "Przekroczona liczba programowania kodów autoryzacyjnych przez RS" +
                " lub Niedozwolony rozkaz w bieżącym stanie urządzenia";
            bledy[83] = "Zła wartość kaucji przesłanej w $z";
            bledy[84] = "Przekroczona liczba wysłanych napisów na wyświetlacz";
            bledy[90] = "Operacja tylko z kaucjami - nie można wysłać towarów";
            bledy[91] = "Była wysłana forma płatności - nie można wysłać towarów lub błąd w zakończeniu transakcji" +
                " związany z formami płatności";
            bledy[92] = "Przepełnienie bazy towarowej";
            bledy[93] = "Błąd anulowania formy płatności";
            bledy[94] = "Przekroczenie maksymalnej kwoty sprzedaży";
            bledy[95] = "Próba ponownego rozpoczęcia transakcji (drukarka w trybie transakcji)";
            bledy[96] = "Przekroczony limit czasu na wydruk paragonu (20 minut)";
            bledy[97] = "Blokada sprzedaży z powodu słabego akumulatora";
            bledy[98] = "Blokada sprzedaży z powodu założonej zwory serwisowej";
            bledy[255] = "Nierozpoznana komenda";
            bledy[300] = "Nie pobrano numeru błędu. Błąd parsowania";
        }

        /// <summary>
        /// A byte argument limits the index to 0..255, so the lookup always stays inside the
        /// 301-slot table. Unlisted numbers return null.
        /// </summary>
        public string pokazNapisBleduDrukarkiFiskalnej(byte nrBledu)
        {
            return bledy[nrBledu];
        }

        /// <summary>
        /// Resets per-receipt state. The line number restarts at 1, the sums and counters go to
        /// zero, and the status flags take their "no error, online, fiscal, command correct"
        /// values, so a stale error from the previous receipt does not carry over.
        /// </summary>
        private void przygotujZmienne()
        {
            wartoscParagonu = 0.0;
            nrPozycjiParagonu = 1;
            ogolnaIloscPozycjiParagonu = 0;
            ogolnaIloscPozycjiWystornowanych = 0;
            wartoscKaucjiPobranych = 0.0;
            wartoscKaucjiWydanych = 0.0;
            nrPozycjiKaucjiWydanych = 0;
            nrPozycjiKaucjiPobranych = 0;
            dle_BladMechanizmuSterownika = false;
            dle_BrakPapieru = false;
            dle_OnLine = true;
            dle_PrzekroczonyCzasOdczytu = false;
            enq_drukTrybSzkoleniowy = false;
            enq_drukTrybFiskalny = true;
            bladRozkazu = "";
            enq_RozkazPoprawny = true;
            _transakcjaOk = false;
        }

        /// <summary>
        /// Starting a receipt is the only point where the local totals are reset; zakonczParagon
        /// clears only wartoscParagonu. In online mode the line-count parameter is always 1; in
        /// offline mode it is iloscLiniiParagonu. For example, offline with 5 lines and system
        /// number "A1" sends ESC P "0;5$h#A1" CR, plus checksum and terminator.
        /// </summary>
        public void rozpocznijParagon(TrybDzialania tryb, int iloscLiniiParagonu, string nrSystemowy)
        {
            przygotujZmienne();
            modeOfFiscal = (int)tryb;

            switch (tryb)
            {
                case TrybDzialania.onLine:
                    wyslijSekwencjeZZakonczeniem(cESC + cP + "0;1$h#" + nrSystemowy + cCR);
                    break;
                case TrybDzialania.offLine:
                    wyslijSekwencjeZZakonczeniem(cESC + cP + "0;" + iloscLiniiParagonu.ToString() + "$h#" + nrSystemowy + cCR);
                    break;
            }
            odczytajDle();
        }

        /// <summary>
        /// Adds one sale line. The position number sent is the running nrPozycjiParagonu. When
        /// wersjaDemo is set, every name becomes a fixed text and any line after the first is
        /// refused before anything is sent.
        /// </summary>
        public void sprzedajTowar(int nrPozycji, string nazwa, string jm, double ilosc, string stawka, double cena, double rabatProcent)
        {
            if (wersjaDemo)
            {
                nazwa = "WERSJA DEMO!!!";
                if (nrPozycjiParagonu > 1)
                {
                    if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | WERSJA DEMO NIE POZWALA SPRZEDAĆ WIĘCEJ NIŻ 1 POZYCJĘ --------------------------------");
                    return;
                }
            }
            
            string komenda = "";
            string wzmocnieniePozycji = "";
            string sRabatProcent = "";
            string jm1 = jm.Trim();
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | POCZATEK SPRZEDAZY TOWARU ----------------------------------------------------");

            // Without a discount the product is added and the whole running total is re-rounded
            // through the "N2" text form. For example, 3 × 1.99 adds 5.97 rather than a value with
            // a trailing binary fraction.
            if (rabatProcent == 0)
            {
                wartoscParagonu += (ilosc * cena);
                wartoscParagonu = Double.Parse((wartoscParagonu).ToString("N2"));
                sRabatProcent = "/0";
            }
            else
            {
                // With a discount, two extra parameters go in after the position number, and the
                // percentage is sent as its absolute value with a dot as the decimal separator.
                wzmocnieniePozycji = "2;9 ";
                sRabatProcent = " /" + Math.Abs(rabatProcent).ToString().Replace(",", ".");

                double wartoscTowaruPrzedRbatem = ilosc * cena;
                double wartoscTowaruPoRabacie = wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem * rabatProcent / 100);
                // The expression reduces to the discounted value rounded to two decimals. For
                // example, 2 × 10.00 with a 10 percent discount gives before 20, after 18, and
                // adds 18.00 to the total.
                wartoscParagonu += Math.Round(wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem - wartoscTowaruPoRabacie), 2);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPrzedRbatem ---> " + wartoscTowaruPrzedRbatem);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPoRabacie ---> " + wartoscTowaruPoRabacie);
            }

            // Layout: ESC P number;params $l name CR quantity unit CR rate/price/gross followed by
            // the discount field and a closing slash. Price and gross go through kropkaBezZ, which
            // drops trailing zeros, so 10.50 is sent as 10.5.
            komenda = cESC + cP + nrPozycjiParagonu + ";" + wzmocnieniePozycji + "$l " + nazwa + cCR + ilosc.ToString().Replace(",", ".") + " " + jm1 + cCR + stawka + "/" + kropkaBezZ(cena) + "/" + kropkaBezZ(ilosc * cena) + sRabatProcent + "/";
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | sprzedaż pozycja ---> " + komenda.Replace(cESC, "[ESC]").Replace(cDLE, "[DLE]").Replace(cCR, "[CR]"));

            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }

            // Both status reads run after every line. DLE refreshes the mechanism, paper and
            // online flags; ENQ sets enq_RozkazPoprawny and, when the command failed, bladRozkazu.
            odczytajDle();
            odczytajStatusEnq();
            
            // Counters advance even when ENQ reports the command as rejected, so the local
            // numbering assumes each line was accepted.
            nrPozycjiParagonu++;
            ogolnaIloscPozycjiParagonu++;

            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | KONIEC SPRZEDAZY TOWARU ------------------------------------------------------");
        }

        public void sprzedajTowarInnova(int nrPozycji, string nazwa, string jm, double ilosc, string stawka, double cena, double rabatProcent)
        {
            if (wersjaDemo)
            {
                nazwa = "WERSJA DEMO!!!";
                if (nrPozycjiParagonu > 1)
                {
                    if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | WERSJA DEMO NIE POZWALA SPRZEDAĆ WIĘCEJ NIŻ 1 POZYCJĘ --------------------------------");
                    return;
                }
            }
            string komenda = "";
            string wzmocnieniePozycji = "";
            string sRabatProcent = "";
            string jm1 = jm.Trim();
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | POCZATEK SPRZEDAZY TOWARU ----------------------------------------------------");

            if (rabatProcent == 0)
            {
                wartoscParagonu += (ilosc * cena);
                wartoscParagonu = Double.Parse((wartoscParagonu).ToString("N2"));
                sRabatProcent = "/0";
            }
            else
            {
                wzmocnieniePozycji = "2;9 ";
                sRabatProcent = " /" + Math.Abs(rabatProcent).ToString().Replace(",", ".");

                double wartoscTowaruPrzedRbatem = ilosc * cena;
                double wartoscTowaruPoRabacie = wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem * rabatProcent / 100);
                wartoscParagonu += Math.Round(wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem - wartoscTowaruPoRabacie), 2);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPrzedRbatem ---> " + wartoscTowaruPrzedRbatem);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPoRabacie ---> " + wartoscTowaruPoRabacie);
            }

            //wysyłam komendę pozycji sprzedaży standardowej 
            //$l [NAZWA TOWARU][CR] 
            //[ILOSC/MASA/DLUGOSC TOWARU][CR] 
            //[STAWKA][/][CENA][/][WARTOSC/BRUTTO][/][RABAT/%][/]

            komenda = cESC + cP + nrPozycjiParagonu + wzmocnieniePozycji + "$l " + nazwa + cCR + ilosc.ToString().Replace(",",".") + " " + jm1 + cCR +
                stawka + "/" + kropkaBezZ(cena) + "/" + kropkaBezZ(ilosc * cena) + sRabatProcent + "/";
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | sprzedaż pozycja ---> " + komenda.Replace(cESC, "[ESC]").Replace(cDLE, "[DLE]").Replace(cCR, "[CR]"));
            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }

            odczytajDle();
            odczytajStatusEnq();

            nrPozycjiParagonu++;
            ogolnaIloscPozycjiParagonu++;

            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | KONIEC SPRZEDAZY TOWARU ------------------------------------------------------");
        }

        /// <summary>
        /// Sale line with no discount field. The name follows "$l" with no space, no unit is sent,
        /// and price and gross always carry two decimals through kropka. Here the counters are
        /// incremented before the status reads, not after them.
        /// </summary>
        public void sprzedajTowarBezRabatu(int nrPozycji, string nazwa, double ilosc, string stawka, double cena)
        {
            if (wersjaDemo)
            {
                nazwa = "WERSJA DEMO!!!";
                if (nrPozycjiParagonu > 1)
                {
                    if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | WERSJA DEMO NIE POZWALA SPRZEDAĆ WIĘCEJ NIŻ 1 POZYCJĘ --------------------------------");
                    return;
                }
            }
            
            string komenda = "";
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | POCZATEK SPRZEDAZY TOWARU ----------------------------------------------------");

            // Each line is rounded on its own before it is added, unlike sprzedajTowar, which
            // re-rounds the running total.
            wartoscParagonu += Math.Round((ilosc * cena), 2);

            //wysyłam komendę pozycji sprzedaży standardowej 
            //$l [NAZWA TOWARU][CR] 
            //[ILOSC/MASA/DLUGOSC TOWARU][CR] 
            //[STAWKA][/][CENA][/][WARTOSC/BRUTTO][/][RABAT/%][/]

            komenda = cESC + cP + nrPozycjiParagonu + "$l" + nazwa + cCR + ilosc.ToString().Replace(",", ".") + cCR + stawka + "/" + kropka(cena, 2) + "/" + kropka(ilosc * cena, 2) + "/";
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | sellPosition ---> " + komenda);

            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }
            
            nrPozycjiParagonu++;
            ogolnaIloscPozycjiParagonu++;

            odczytajDle();
            odczytajStatusEnq();
            
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | KONIEC SPRZEDAZY TOWARU ------------------------------------------------------");
        }

        /// <summary>
        /// Sends a deposit (packaging) line whose mode number leads the command. The price goes out
        /// with its default ToString and a dot, not padded to two decimals. The local deposit sums
        /// and the line count then follow the mode: for example, collecting 2 × 0.50 adds 1.00 to
        /// wartoscKaucjiPobranych and one to ogolnaIloscPozycjiParagonu.
        /// </summary>
        public void obsluzOpakowania(TrybyKaucji tryb, string nazwa, double ilosc, double cena)
        {
            string komenda = "";
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | opakowanie ----------------------------------------------------");

            //wysyłam komendę pozycji opakowania standardowego 
            //[TRYB OBSŁUGI]
            //$l1
            //[ILOSC] 
            //P[/] 
            //[CENA] 
            //[/0/]
            komenda = cESC + cP + (int)tryb + "$l1" + cCR + ilosc.ToString().Replace(",", ".") + cCR + "P/" + cena.ToString().Replace(",", ".") + "/0/";
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | opakowanie ---> " + komenda);

            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }

            // Collected and issued deposits, and their voids, change the local sums that
            // zakonczParagon sends.
            if (tryb == TrybyKaucji.kaucjaPobrana)
            {
                nrPozycjiKaucjiPobranych++;
                wartoscKaucjiPobranych += Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu++;
            }

            if (tryb == TrybyKaucji.kaucjaStornoKaucjiPobranej)
            {
                wartoscKaucjiPobranych -= Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu--;
            }

            if (tryb == TrybyKaucji.kaucjaWydana)
            {
                nrPozycjiKaucjiWydanych++;
                wartoscKaucjiWydanych += Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu++;
            }

            if (tryb == TrybyKaucji.kaucjaStornoKaucjiWydanej)
            {
                wartoscKaucjiWydanych -= Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu--;
            }

            odczytajDle();
            odczytajStatusEnq();
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | KONIEC OPAKOWANIE ------------------------------------------------------");
        }

        /// <summary>
        /// Deposit line in the "$d" layout: mode;1;$d value/name CR quantity CR, with value and
        /// quantity at two decimals. The bookkeeping on the local sums matches obsluzOpakowania.
        /// </summary>
        public void obsluzOpakowaniaInnova(TrybyKaucji tryb, string nazwa, double ilosc, double cena)
        {
            string komenda = "";
            if (logIntoFile) log.zapiszDoLogu(" -- " + DateTime.Now + " | opakowanie INNOVA ----------------------------------------");

            //wysyłam komendę pozycji opakowania INNOVA
            //$d [TRYB OBSŁUGI]
            //cP;1;$d[WARTOŚĆ]cP[/]
            //[NAZWA]
            //[ILOSC] 
            komenda = cESC + cP + (int)tryb + ";1;$d" + kropka(cena) + "/" + nazwa + cCR + kropka(ilosc) + cCR;
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | opakowanie ---> " + komenda);

            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }

            if (tryb == TrybyKaucji.kaucjaPobrana)
            {
                nrPozycjiKaucjiPobranych++;
                wartoscKaucjiPobranych += Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu++;
            }

            if (tryb == TrybyKaucji.kaucjaStornoKaucjiPobranej)
            {
                wartoscKaucjiPobranych -= Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu--;
            }

            if (tryb == TrybyKaucji.kaucjaWydana)
            {
                nrPozycjiKaucjiWydanych++;
                wartoscKaucjiWydanych += Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu++;
            }

            if (tryb == TrybyKaucji.kaucjaStornoKaucjiWydanej)
            {
                wartoscKaucjiWydanych -= Math.Round((ilosc * cena), 2);
                ogolnaIloscPozycjiParagonu--;
            }

            odczytajDle();
            odczytajStatusEnq();
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " | KONIEC OPAKOWANIE  innova ----------------------------------------------");
        }

        /// <summary>
        /// Closes a receipt with the "$x" command, using locally kept totals. Each payment flag
        /// equal to 1 puts the whole receipt total in that payment slot, so two flags both set each
        /// carry the full amount. For example, a cash-only total of 25.5 with no discount and no
        /// deposits ends in "25.50/0/25.50/0/0/0/0/0/0/". The total is cleared after sending. The
        /// transaction result is read back into _transakcjaOk, which takes at least timeOutLBFSTRQ.
        /// </summary>
        public void zakonczParagon(double rabatNaCalosc, int typRabatuNiezaleznego, string kodKasyIKasjera, int jestGotowka, int jestKarta, int jestCzek, int jestBon, string nrSystemowy, string numerKartyKlienta)
        {
            string komenda = "";

            string walutaGotowka = "/0";
            string walutaKarta = "/0";
            string walutaCzek = "/0";
            string walutaBon = "/0";

            if (jestGotowka == jestWplataGotokowa) walutaGotowka = "/" + kropka(wartoscParagonu, 2);
            if (jestKarta == jestZaplataKarta) walutaKarta = "/" + kropka(wartoscParagonu, 2);
            if (jestCzek == jestZaplataCzekiem) walutaCzek = "/" + kropka(wartoscParagonu, 2);
            if (jestBon == jestZaplataBonem) walutaBon = "/" + kropka(wartoscParagonu, 2);

            // Seven CR characters follow the customer card number, leaving six empty lines before
            // the amount fields. Deposit sums use default ToString with a dot, so they are not
            // padded to two decimals.
            komenda = cESC + cP + "2;0;0;" + typRabatuNiezaleznego + ";" + jestGotowka.ToString() + ";" + jestKarta.ToString() +
                ";" + jestCzek.ToString() + ";" + jestBon.ToString() + ";0;0;0$x" + kodKasyIKasjera + cCR + "#" + nrSystemowy + cCR + numerKartyKlienta + cCR + cCR + cCR +
                cCR + cCR + cCR + cCR + kropka(wartoscParagonu, 2) +
                "/" + Math.Abs(rabatNaCalosc).ToString().Replace(",", ".") + walutaGotowka + walutaKarta + walutaCzek + walutaBon + "/" + wartoscKaucjiPobranych.ToString().Replace(",", ".") + "/" + wartoscKaucjiWydanych.ToString().Replace(",", ".") + "/0/";
            wyslijSekwencjeZZakonczeniem(komenda);
            wartoscParagonu = 0.0;
            pobierzStatusLBFSTRQ();
        }

        /// <summary>
        /// Cashier name and register number are separated by CR. Nothing is read back, so status
        /// fields are not updated by this call.
        /// </summary>
        public void zalogujKasjera(string kasjer, string nrKasy)
        {
            string komenda;
            komenda = cESC + cP + "#p" + kasjer + cCR + nrKasy;
            wyslijSekwencjeZZakonczeniem(komenda);
        }

        public void wylogujKasjera(string kasjer, string nrKasy)
        {
            string komenda;
            komenda = cESC + cP + "#q" + kasjer + cCR + nrKasy;
            wyslijSekwencjeZZakonczeniem(komenda);
        }

        /// <summary>
        /// Short close using "1;0$e". The local total is sent twice, and deposit sums and payment
        /// forms do not take part. Status is read before the total is cleared.
        /// </summary>
        public void zakonczParagon(string kodKasyIKasjera, string nrSystemowy)
        {
            string komenda = "";
            komenda = cESC + cP + "1;0$e" + kodKasyIKasjera + cCR + kropka(wartoscParagonu, 2) + "/" + kropka(wartoscParagonu, 2) + "/";
            wyslijSekwencjeZZakonczeniem(komenda);
            pobierzStatusLBFSTRQ();
            wartoscParagonu = 0.0;
        }

        /// <summary>
        /// Voids a sale line. The value removed uses the same arithmetic as the sale, and the
        /// position number in the command is always 0. The unit is not trimmed here, and price and
        /// gross always carry two decimals. nrPozycjiParagonu still advances, so the next sale gets
        /// a new number, while the live line count drops and the void count rises.
        /// </summary>
        public void stornujTowar(int nrPozycji, string nazwa, string jm, double ilosc, string stawka, double cena, double rabatProcent)
        {
            string komenda = "";
            string wzmocnieniePozycji = "";
            string sRabatProcent = "";
            string jm1 = jm;
            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | STORNO TOWARU ----------------------------------------------------------------");

            if (rabatProcent == 0)
            {
                wartoscParagonu -= Math.Round(ilosc * cena, 2);
            }
            else
            {
                wzmocnieniePozycji = "2;9 ";
                sRabatProcent = " /" + Math.Abs(rabatProcent).ToString().Replace(",", ".");

                double wartoscTowaruPrzedRbatem = ilosc * cena;
                double wartoscTowaruPoRabacie = wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem * rabatProcent / 100);
                wartoscParagonu -= Math.Round(wartoscTowaruPrzedRbatem - (wartoscTowaruPrzedRbatem - wartoscTowaruPoRabacie), 2);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPrzedRbatem ---> " + wartoscTowaruPrzedRbatem);
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wartoscTowaruPoRabacie ---> " + wartoscTowaruPoRabacie);
            }

            komenda = cESC + cP + " 0;" + wzmocnieniePozycji + "$l " + nazwa + cCR + ilosc.ToString().Replace(",",".") + " " + jm1 + cCR + stawka + "/" + kropka(cena, 2) + "/" + kropka(ilosc * cena, 2) + sRabatProcent + "/";

            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | stornuj towar ---> " + komenda);
            switch (standard)
            {
                case KodowanieZnakow.std_Mazovia:
                    wyslijSekwencjeZZakonczeniemMazovia(komenda);
                    break;
                case KodowanieZnakow.std_CP1250:
                    wyslijSekwencjeZZakonczeniem(komenda);
                    break;
            }

            nrPozycjiParagonu++;

            ogolnaIloscPozycjiParagonu--;
            ogolnaIloscPozycjiWystornowanych++;

            odczytajDle();
            odczytajStatusEnq();

            if (logIntoFile) log.zapiszDoLogu(" ------ " + DateTime.Now + " --------- | KONIEC STORNA ----------------------------------------------------------------");
        }

        /// <summary>
        /// Sends a footer line carrying the customer card number, ending with CR inside the framed
        /// command. No status is read afterwards.
        /// </summary>
        public void dodatkowaStopkaZKartaKlienta(string numerKarty)
        {
            string komenda;
            komenda = cESC + cP + "20;6 $z " + numerKarty +cCR;
            wyslijSekwencjeZZakonczeniem(komenda);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | numer karty klienta ---> " + komenda);
        }

        /// <summary>
        /// Wysyła komendę DLE
        /// </summary>
        /// <returns>Odpowiedź drukarki, 8 bitów:
        /// 
        /// b0 - BE (błąd mechanizmu)
        /// b1 - PE (brak papieru)
        /// b2 - Stan drukarki 0-ON LINE, 1-OFF LINE
        /// b3
        /// b4
        /// b5
        /// b6
        /// b7
        /// </returns>
        public byte odczytajDle()
        {
            // The flag is cleared first, so true afterwards always refers to this call. DLE goes
            // out raw, without a checksum or terminator. The wait is a fixed sleep, and only the
            // first byte of whatever has arrived is used; the rest of the buffer is consumed and
            // dropped.
            dle_PrzekroczonyCzasOdczytu = false;
            //wysyłam komendę DLE
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wysyłam DLE ---> " + cDLE);
            wyslijSekwencjeCzysta(cDLE);

            System.Threading.Thread.Sleep(timeOutDLE);

            byte[] readBuffer = new byte[sp.ReadBufferSize];
            bool timeOut = false;
            byte bNrBit = 0;
            try
            {
                // Nothing came within timeOutDLE: the printer does not answer.
                if (sp.BytesToRead == 0) throw new TimeoutException();
                sp.Read(readBuffer, 0, readBuffer.Length);
                timeOut = false;
                bNrBit = readBuffer[0];
            }
            catch (TimeoutException)
            {
                timeOut = true;
                dle_PrzekroczonyCzasOdczytu = true;
            } catch (Exception)
            {
                // Other read errors count as no reply but leave dle_PrzekroczonyCzasOdczytu false,
                // so only a real silence sets that flag.
                timeOut = true;
            }
            // Bits are taken from the least significant end: bit 0 sets the mechanism error flag,
            // bit 1 paper out, and bit 2 dle_OnLine. For example, a reply of 0x04 gives no error,
            // paper present, and dle_OnLine true. On a timeout or read error the three flags keep
            // their previous values and the method returns 0.
            if (!timeOut)
            {
                BitArray _status = new BitArray(new byte[] { bNrBit });
                if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | DLE bufor powrót ---> " + _status.ToString());
                if (_status[0] == true)
                {
                    dle_BladMechanizmuSterownika = true;
                }
                else
                {
                    dle_BladMechanizmuSterownika = false;
                }
                if (_status[1] == true)
                {
                    dle_BrakPapieru = true;
                }
                else
                {
                    dle_BrakPapieru = false;
                }
                if (_status[2] == true)
                {
                    dle_OnLine = true;
                }
                else
                {
                    dle_OnLine = false;
                }
            }
            else
            {
                bNrBit = 0;
            }
            
            return bNrBit;
        }

        /// <summary>
        /// Ten status zawiera istotne informacje o rozkazie wysłanym poprzednio na port.
        /// </summary>
        /// <returns>bEN0 - linia Tx włączona; sygnał puszczonego żetonu.
        /// bEN1 - Transakcja w toku.
        /// bEN2 - Poprawny ostatni rozkaz.
        /// bEN3 - Drukowanie trybu szkoleniowego.
        /// bEN4 - Nie aktywny.
        /// bEN5 - Nie aktywny.
        /// bEN6 - Wymagana kasacja rozkazów PJ/PV (powrót sterowania, gdy wyślemy 3 sekwencje złe sumy kontrolnej).
        /// bEN7 - Bufor 8 bajtowy zapełnion.
        /// </returns>
        public void odczytajStatusEnq()
        {
            // Sends ENQ raw and reads a single byte after 100 ms. Bit 2 sets enq_RozkazPoprawny,
            // and bit 3 switches between training and fiscal print mode. For example, 0x04 means
            // correct and fiscal, while 0x00 means the last command failed and the error number is
            // queried. Only TimeoutException is caught here, so other port errors reach the
            // caller.
            enq_timeOut = false;
            byte bufor = 0;
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | sending ENQ           ---> " + cENQ);
            wyslijSekwencjeCzysta(cENQ);

            bool timeOut = false;

            System.Threading.Thread.Sleep(100);

            try
            {
                // ReadByte returns -1 at end of stream; the cast turns this into 255. Nothing
                // within the 100 ms above: the printer does not answer.
                if (sp.BytesToRead == 0) throw new TimeoutException();
                bufor = (byte)sp.ReadByte();
                timeOut = false;
            }
            catch (TimeoutException)
            {
                timeOut = true;
            }
            if (logIntoFile)
            {
                if (timeOut)
                {
                    log.zapiszDoLogu(DateTime.Now + " | ERROR STS ENQ->bufor back <--- " + bufor.ToString());
                }
                else
                {
                    log.zapiszDoLogu(DateTime.Now + " | OK STS ENQ->bufor back <--- " + bufor.ToString());
                }
            }
            if (!timeOut)
            {
                BitArray _status = new BitArray(new byte[] { bufor });
                if (_status[2] == true)
                {
                    enq_RozkazPoprawny = true;
                }
                else
                {
                    enq_RozkazPoprawny = false;
                }
                if (_status[3] == true)
                {
                    enq_drukTrybSzkoleniowy = true;
                    enq_drukTrybFiskalny = false;
                }
                else
                {
                    enq_drukTrybSzkoleniowy = false;
                    enq_drukTrybFiskalny = true;
                }

                // A positive error number from getLBERNRQstatus picks the matching text; -1 and 0
                // both fall back to the "not parsed" message at index 300.
                if (!enq_RozkazPoprawny)
                {
                    int nrBledu = getLBERNRQstatus();
                    if (nrBledu > 0) bladRozkazu = bledy[nrBledu];
                    else bladRozkazu = bledy[300];
                }
                else bladRozkazu = "";
            }
            else { 
                enq_timeOut = true;
            }
        }

        /// <summary>
        /// Wysyłam sekwencję CAN
        /// </summary>
        public void wyslijCAN()
        {
            // Sent raw with no checksum or terminator, and nothing is read back.
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wysyłam CAN ---> " + cCAN);
            wyslijSekwencjeCzysta(cCAN);
        }
        
        /// <summary>
        /// Ta komenda zwraca status logiczny MS stacji (czy stacja wie, gdzie znajduje się drukarka)
        /// W logice MS istnieje 98 stanów logicznych w których musi znajdować się drukarka pierwszych 20 stanów odpowiada za transmisję
        /// fiskalną większość kombinacji to stany środowiska fiskalikacji drukarki. Pierwsze 20 stanów stacja rozumie jako pisany lub odebrany
        /// tekst sekwencji +LB.......<CR> i tylko w przypadku kiedy drukarka w tych stanach zajmuje się "rozumieniem" polecenia skomunikuje nam
        /// które z polecień wykonuje, wszystkie pozostałe zwrócą w przypadku sprawdzenia statusu kod błedu 300
        ///     MS60 NLB 84 Komuński błąd 300 w przypadku próby zapytania o status LBERNRQ w pozostałych stanach
        /// </summary>
        /// <returns>Numer błędu, -1 gdy w odpowiedzi brak #E, 0 gdy odpowiedzi nie da się odczytać</returns>
        public int getLBERNRQstatus()
        {
            // Error number query. The command carries its own ESC backslash terminator and goes
            // out without a checksum. After 300 ms the reply is drained, 50 ms apart, until a read
            // returns nothing. The number lies between the last "#E" and the last ESC: for
            // example, a reply ending in "#E22" ESC backslash gives 22. Without "#E" the result is
            // -1; if the text between cannot be parsed, or the ESC comes first, the result is 0.
            int statusMS = 0;
            string SCODE = cESC + cP + "0#n" + cESC + cUKOSNIK;
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | STS LBERNRQ  ---> " + SCODE);
            wyslijSekwencjeCzysta(SCODE);
            System.Threading.Thread.Sleep(300);
            string _status = "";
            string temp = " ";
            while (temp != "") {
                temp = sp.ReadExisting();
                System.Threading.Thread.Sleep(50);
                _status += temp;
            }
            string nrBledu = "";
            
            try
            {
                int p1 = _status.LastIndexOf("#E"); //pozycja #E
                int p2 = _status.LastIndexOf(cESC); //pozycja szukanego nr błędu
                if (p1 > -1)
                {
                    nrBledu = _status.Substring(p1 + 2, p2 - p1 - 2);
                    statusMS = Int32.Parse(nrBledu);
                }
                else statusMS = -1;
            }
            catch (Exception) { nrBledu = "0"; statusMS = 0; }
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | STS LBERNRQ  <--- " + _status);
            return statusMS;
        }

        /// <summary>
        /// Gdy zapytanie dotyczy stanu logicznego FS (stan IDLE-0, lub PROCES-1)
        /// </summary>
        /// <returns>-1 proces, 0 idle</returns>
        public int pobierzStatusLBFSTRQ()
        {
            // Asks for the transaction state with a checksummed command and then sleeps
            // timeOutLBFSTRQ. The reply is drained with back-to-back reads until one returns
            // nothing, then split at ';'. A fourth field equal to 1 sets _transakcjaOk. A
            // non-numeric fourth field makes Int32.Parse throw to the caller. The return value is
            // 0 on every path, so the result lives only in _transakcjaOk.
            int statusFS = 0;
            //wyslij rozkaz zapytania o status LBFSTRQ
            string s = cESC + cP + "0#s";
            wyslijSekwencjeZZakonczeniem(s);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | STS LBFSTRQ  ---> " + s);
            _czytam = true;
            string _status = "";
            string temp = " ";

            System.Threading.Thread.Sleep(timeOutLBFSTRQ);
            while (_czytam)
            {
                temp = sp.ReadExisting();
                _status = _status + temp;
                if (String.Empty == temp)
                {
                    _czytam = false;
                }
            }
            string[] odpowiedz = _status.Split(';');

            if (odpowiedz.Length > 3)
            {
                if (Int32.Parse(odpowiedz[3]) == 1)
                {
                    _transakcjaOk = true;
                }
                else
                {
                    _transakcjaOk = false;
                }
            }
            else
            {
                // A reply with fewer than four fields, or none, does not confirm the transaction.
                _transakcjaOk = false;
            }
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | STS LBERNRQ  <--- " + _status);
            return statusFS;
        }

        /// <summary>
        /// Ustawia formę płatności, domyślnie forma kasa
        /// </summary>
        /// <param name="forma">0 kasa, 1- karta kredytowa, 2- czek, 3 - bon</param>
        public void ustalFormePlatnosci(byte forma)
        {
            // Values outside 0..3 fall to the default branch and leave the current form unchanged.
            switch (forma)
            {
                case payment_cash:
                    formaPlatnosciAktualnegoParagonu = payment_cash;
                    break;
                case payment_creditCard:
                    formaPlatnosciAktualnegoParagonu = payment_creditCard;
                    break;
                case forma_Czek:
                    formaPlatnosciAktualnegoParagonu = forma_Czek;
                    break;
                case forma_Bon:
                    formaPlatnosciAktualnegoParagonu = forma_Bon;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Polecenie otwiera szufladę kasową
        /// </summary>
        public void OtworzSzuflade()
        {
            // Sends the drawer command "1$d" and then refreshes both status readings.
            string s = cESC + cP + "1$d";
            wyslijSekwencjeZZakonczeniem(s);
            odczytajDle();
            odczytajStatusEnq();
        }

        /// <summary>
        /// Drukuje raport dobowy za wybrany dzień
        /// </summary>
        /// <param name="dzien">dzień</param>
        /// <param name="miesiec">miesiąc</param>
        /// <param name="rok">rok w formacie yyyy</param>
        public void drukujRaportDobowy(int dzien, int miesiec, int rok)
        {
            // Only the last two digits of the year are sent; month and day are not zero-padded.
            // For 5 March 2024 the command is "1;24;3;5#r". A year written with fewer than three
            // digits makes Substring throw.
            string s = cESC + cP + "1;" + rok.ToString().Substring(2,2) + ";" + miesiec.ToString() + ";" + dzien.ToString() + "#r";
            wyslijSekwencjeZZakonczeniem(s);
            odczytajDle();
            odczytajStatusEnq();
        }

        /// <summary>
        /// Drukuje raport dobowy za bieżący dzień
        /// </summary>
        public void drukujRaportDobowy()
        {
            // No date parameters, so the printer reports the current day.
            string s = cESC + cP + "#r";
            wyslijSekwencjeZZakonczeniem(s);
            odczytajDle();
            odczytajStatusEnq();
        }

        /// <summary>
        /// Drukuje raport okresowy na żądanie
        /// </summary>
        /// <param name="rokP">rok początkowy yyyy</param>
        /// <param name="miesiacP">miesiac początkowy</param>
        /// <param name="dzienP">dzień początkowy</param>
        /// <param name="rokK">rok końcowy yyyy</param>
        /// <param name="miesiacK">miesiąc końcowy</param>
        /// <param name="dzienK">dzień końcowy</param>
        public void drukujRaportOkresowy(int rokP, int miesiacP, int dzienP, int rokK, int miesiacK, int dzienK)
        {
            // Start and end dates are each sent as yy;m;d, followed by a shift number that is
            // always 0 here. For example, 1 to 31 January 2024 gives "24;1;1;24;1;31;0;#o".
            int nr_zmiany = 0;
            string s = cESC + cP + rokP.ToString().Substring(2, 2) + ";" + miesiacP.ToString() + ";" + dzienP.ToString() + ";" + rokK.ToString().Substring(2, 2) + ";" + miesiacK.ToString() + ";" + dzienK.ToString() + ";"+nr_zmiany+";#o";

            wyslijSekwencjeZZakonczeniem(s);
            odczytajDle();
            odczytajStatusEnq();
        }

        /// <summary>
        /// Uzyskanie informacji o numerze ostatniego wystawionego dokumentu
        /// </summary>
        /// <returns>Numer ostatniego (potwierdzającego sprzedaż) dokumentu STS LBDOCNO</returns>
        public string odeslijNumerOstatniegoDokumentu()
        {
            // Reads the reply once, after a fixed wait of timeOutDLE, with no drain loop. The
            // number is the text between the first 'X' and the next '/'. If no '/' follows,
            // Substring throws and the result is an empty string.
            string nrDowodu = "";
            string komenda = cESC + cP + " 50 #s";
            wyslijSekwencjeZZakonczeniem(komenda);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | STS LBDOCNO  ---> " + komenda);
            System.Threading.Thread.Sleep(timeOutDLE);
            string _status = sp.ReadExisting();
            int start;
            int koniec;
            try
            {
                start = _status.IndexOf("X");
                koniec = _status.IndexOf("/",(start+1));
                nrDowodu = _status.Substring((start + 1), (koniec - start-1));
            }
            catch (Exception)
            {
                nrDowodu = "";
            }

            return nrDowodu;
        }

        /// <summary>
        /// Prints a card payment slip as five separate framed commands: an opening, three text
        /// lines (receipt number, card number, amount in zł) and a closing. No status is read
        /// between them. The amount uses default ToString, so its decimal separator follows the
        /// current culture.
        /// </summary>
        public void wydrukujPotwierdzenieZaplatyKarta(string nrDowoduSprzedazy, string nrTransakcji, string nrKartyKlienta, double wartosc_brutto)
        {
            //SOH<ESC>P0;22;0 $w<CR>
            string s = "";
            s = cESC + cP + "0;22;0 $w";
            wyslijSekwencjeZZakonczeniem(s);

            //SOH<ESC>P22;1 $w PARAGON: 42465/2010<CR>
            s = cESC + cP + "22;1 $w PARAGON: " + nrDowoduSprzedazy; 
            wyslijSekwencjeZZakonczeniem(s);

            //SOH<ESC>P22;8 $w 1000<CR>
            s = cESC + cP + "22;8 $w " + nrKartyKlienta;
            wyslijSekwencjeZZakonczeniem(s);

            //SOH<ESC>P22;10 $w 1000 zł<CR>
            s = cESC + cP + "22;10 $w "+wartosc_brutto.ToString()+" zł";
            wyslijSekwencjeZZakonczeniem(s);

            //SOH<ESC>P1;22;0;0 $w
            s = cESC + cP + "1;22;0;0 $w";
            wyslijSekwencjeZZakonczeniem(s);
        }

        #region funkcje wejścia wyjścia

        /// <summary>
        /// XORs every byte after the leading ESC P into a start value of 0xFF and returns it as two
        /// uppercase hex digits. For example, ESC P "#r" gives 0xFF ^ 0x23 = 0xDC, then 0xDC ^ 0x72
        /// = 0xAE, so "AE". A string of two characters or fewer returns "FF".
        /// </summary>
        public string sumaKontrolna(string sekwencja)
        {
            byte suma = 0xff;
            byte[] bufr = new byte[1];
            byte[] buf2 = kodowanieDrukarki.GetBytes(sekwencja);
            // Windows-1250 encodes one byte per character, so the string's length bounds the bytes.
            for (int i = 2; i < sekwencja.Length; i++)
                suma = (byte)(suma ^ buf2[i]);
            bufr[0] = suma;
            return BitConverter.ToString(bufr);
        }

        /// <summary>
        /// Wysłanie sekwencji czystej, na port wynikające z metody kodowania znaków
        /// </summary>
        /// <param name="sekwencja">Sekwencja wejściowa</param>
        private void wyslijSekwencjeCzysta(string sekwencja)
        {
            // Writes the bytes exactly as given, with no checksum or terminator. This suits single
            // control characters and queries that already carry their own ESC backslash.
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wyslijSekwencjeCzysta ---> " + sekwencja);
            Byte[] aggregateInfo;
            aggregateInfo = kodowanieDrukarki.GetBytes(sekwencja);
            sp.Write(aggregateInfo,0, aggregateInfo.Length);
        }

        /// <summary>
        /// Wysyła normalną sekwencję do drukarki wysyła normalnie
        /// </summary>
        /// <param name="sekwencja">Sekwencja ze standardem kodowania</param>
        private void wyslijSekwencjeZZakonczeniem(string sekwencja)
        {
            // Appends the checksum and the ESC backslash terminator. WriteLine also adds the
            // port's NewLine after them and encodes through sp.Encoding, which podlaczDoPortu sets
            // to Windows-1250.
            string sSuma = sumaKontrolna(sekwencja);
            string s = sekwencja + sSuma + System.Convert.ToChar(ESC) + System.Convert.ToChar(UKOSNIK);
            sp.WriteLine(s);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wyslijSekwencjeZZakonczeniem ---> " + s.Replace(cESC, "[ESC]").Replace(cDLE, "[DLE]").Replace(cCR, "[CR]"));
        }

        /// <summary>
        /// Wysyła sekwencję metody kodowania mazovia
        /// </summary>
        /// <param name="sekwencja"></param>
        private void wyslijSekwencjeZZakonczeniemMazovia(string sekwencja)
        {
            // The Mazovia path builds the frame itself. It encodes to Windows-1250, remaps Polish
            // letters, computes the checksum over the remapped bytes (skipping ESC P), and writes
            // raw bytes with no trailing newline. The checksum must be taken after the remapping,
            // because that is what the printer receives.
            byte[] buffer = kodowanieDrukarki.GetBytes(sekwencja);
            for (int i = 0; i < buffer.Length; i++)
            {
                // Maps single bytes from the Windows-1250 code page to the byte values this
                // printer uses for Polish letters. Any byte not listed is left as it is.
                switch (buffer[i])
                {
                    case 140:
                        buffer[i] = 152;
                        break;//anti Ś
                    case 156:
                        buffer[i] = 158;
                        break;//anti ś
                    case 143:
                        buffer[i] = 160;
                        break;//anti Ź
                    case 159:
                        buffer[i] = 166;
                        break;//anti ź
                    case 209:
                        buffer[i] = 165;
                        break;//anti Ń
                    case 230:
                        buffer[i] = 141;
                        break;//anti ć
                    case 191:
                        buffer[i] = 167;
                        break;//anti ż
                    case 179:
                        buffer[i] = 146;
                        break;//anti ł
                    case 243:
                        buffer[i] = 162;
                        break;//anti ó
                    case 242:
                        continue;
                    case 241:
                        buffer[i] = 164;
                        break;//anti ń
                    case 163:
                        buffer[i] = 156;
                        break;//anti Ł
                    case 234:
                        buffer[i] = 145;
                        break;//anti ę
                    case 202:
                        buffer[i] = 144;
                        break;//anti Ę
                    case 185:
                        buffer[i] = 134;
                        break;//anti ą
                    case 165:
                        buffer[i] = 143;
                        break;//anti Ą
                    case 198:
                        buffer[i] = 149;
                        break;//anti Ć
                    case 175:
                        buffer[i] = 161;
                        break;//anti Ż
                    case 211:
                        buffer[i] = 163;
                        break;//anti Ó
                    case 210:
                        continue;
                    default:
                        continue;
                }
            }

            byte suma = 255;
            for (int k = 2; k < buffer.Length; k++)
                suma = (byte)(suma ^ buffer[k]);

            // ToString("X") drops a leading zero, so a sum below 0x10 yields one character. The
            // branch below pads it: 5 becomes the characters '0' and '5'.
            byte[] bufr = Encoding.Default.GetBytes(suma.ToString("X"));

            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | bSuma.    ---> " + suma.ToString("X"));
            // Four extra bytes at the end: two checksum characters, then ESC and backslash
            // (UKOSNIK) as the terminator.
            byte[] buffer2 = new byte[buffer.Length+4];
            int z = 0;
            // Copies the remapped command; z ends equal to buffer.Length, the first of the four
            // reserved tail slots.
            for (z = 0; z < buffer.Length; z++) //kopiuje listę instrukcji na nową tablicę
            {
                buffer2[z] = buffer[z];
            }
            if (bufr.Length > 1) //jeżeli jest 2bajtowa wiadomość np. 5d
            {
                buffer2[z] = bufr[0];
                buffer2[z+1] = bufr[1];
                buffer2[z+2] = ESC;
                buffer2[z+3] = UKOSNIK;
            }
            else //jak jest 1 bajtowa suma kontrolna np. 5 dodaję 0 przed wynik, żeby suma wynosiła 05
            {
                buffer2[z] = (byte)48;
                buffer2[z+1] = bufr[0];
                buffer2[z+2] = ESC;
                buffer2[z+3] = UKOSNIK;
            }
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " | wyslijSekwencjeZZakonczeniemMazovia ---> " + Encoding.Default.GetString(buffer2).Replace(cESC, "[ESC]").Replace(cDLE, "[DLE]").Replace(cCR, "[CR]"));
            sp.Write(buffer2,0, buffer2.Length);
        }
        #endregion

        /// <summary>
        /// Three error handling setting commands that differ only in their parameter text and
        /// spacing. Each is sent framed, and nothing is read back.
        /// </summary>
        public void ustawObslugeBledow()
        {
            string komenda = cESC + cP + " 3 #e";
            wyslijSekwencjeZZakonczeniem(komenda);
        }

        public void ustawObslugeBledow2()
        {
            string komenda = cESC + cP + "1#e";
            wyslijSekwencjeZZakonczeniem(komenda);
        }

        public void ustawObslugeBledowInnova()
        {
            string komenda = cESC + cP + " 1 #e";
            wyslijSekwencjeZZakonczeniem(komenda);
        }

        /// <summary>
        /// Sends the error query with its own terminator and no checksum, then drains the reply 30
        /// ms apart until a read returns nothing. Three characters after the last "#E" are taken,
        /// with ESC removed. For example, "#E22" ESC gives "22", which parses to 22. Any parse
        /// failure returns 300, the index of the local "not parsed" message.
        /// </summary>
        public int odczytajStatusOstatniegoBledu()
        {
            string komenda = cESC + cP + "#n" + cESC + cUKOSNIK;
            wyslijSekwencjeCzysta(komenda);

            string _status = "";
            string temp = " ";

            System.Threading.Thread.Sleep(100);
            while (temp != String.Empty)
            {
                temp = sp.ReadExisting();
                System.Threading.Thread.Sleep(30);
                _status += temp;
            }
            int nrBledu = 0;
            try
            {
                nrBledu = Int32.Parse(_status.Substring(_status.LastIndexOf("#E") + 2, 3).Replace(cESC, ""));
            }
            catch { nrBledu = 300; }
            return nrBledu;
        }

        /// <summary>
        /// Sends the cancel command only. The local total and counters are not cleared here; the
        /// next rozpocznijParagon resets them.
        /// </summary>
        public void anulujParagon()
        {
            string komenda = cESC + cP + "0$e";
            wyslijSekwencjeZZakonczeniem(komenda);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " |---> Anulacja paragonu");
        }

        public void ustawNipOdbiorcy(string nip)
        {
            // The tax number is set off by spaces, then followed by CR and a space inside the
            // framed command.
            string komenda = cESC + cP + " 1 $N " + nip + " " + cCR + " ";
            wyslijSekwencjeZZakonczeniem(komenda);
            if (logIntoFile) log.zapiszDoLogu(DateTime.Now + " |---> Ustalenie NIPu "+nip);
        }

        /// <summary>
        /// Closes the port and, when logging is on, writes a final entry and closes the log file in
        /// both the success and the failure branch.
        /// </summary>
        public void zamknijPort()
        {
            try
            {
                sp.Close();
                if (logIntoFile)
                {
                    log.zapiszDoLogu(DateTime.Now + " |---> Port closed/Zamknięcie portu");
                    log.zamknijPlikLogu();
                }
            }
            catch (Exception err)
            {
                if (logIntoFile)
                {
                    log.zapiszDoLogu(DateTime.Now + " |---> Zamknięcie portu niemożliwe. Powód: "+err.Message);
                    log.zamknijPlikLogu();
                }
            }
        }

        /// <summary>
        /// Rounds to two decimals and always prints two of them with a dot: 10 becomes "10.00" and
        /// 3.456 becomes "3.46", whatever the culture's decimal separator.
        /// </summary>
        string kropka(double wartosc)
        {
            return Math.Round(wartosc,2).ToString("0.00").Replace(",", ".").Trim();
        }

        /// <summary>
        /// Rounds through "N2" and parses back, then prints without trailing zeros: 10.50 becomes
        /// "10.5" and 10.00 becomes "10".
        /// </summary>
        string kropkaBezZ(double w)
        {
            return Double.Parse(w.ToString("N2")).ToString().Replace(",", ".");
        }

        /// <summary>
        /// Rounds to the requested number of places, but the "0.00" format still prints exactly two
        /// decimals. With 2 it matches kropka(double).
        /// </summary>
        string kropka(double wartosc, int ileMiejscDziesietnych)
        {
            return Math.Round(wartosc, ileMiejscDziesietnych).ToString("0.00").Replace(",", ".").Trim();
        }
    }    
}
