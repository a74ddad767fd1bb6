/*
 * Turns the raw bytes of a scanned Aztec code into the text fields of a registration card.
 * RegistrationCardDecoder holds two trim counts. On each DecodeData call it passes them, with the
 * bytes, to a new RegistrationCard. That card's constructor does all the work at once: it cuts the
 * trimmed bytes off both ends, sends the rest to the native AZTECDeCode function, parses the XML
 * text that comes back, and copies each expected child of the Dane root into a private field.
 * Callers then read the outcome through isValid, getErrorMessage and the per-field accessors. A
 * card never decodes again after it is built.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;




namespace MivoTia
{
    /// <summary>
    /// Entry point for decoding. It holds the trim settings that are passed to each
    /// RegistrationCard it creates. Every DecodeData call builds a new card and overwrites the last
    /// one kept in registrationCard.
    /// </summary>
    public class RegistrationCardDecoder
    {
        /// <summary>
        /// Default trim counts. The code uses them as counts of whole array elements (bytes), not
        /// bits. With these values, 5 bytes are dropped from the start of every scan and none from
        /// the end.
        /// </summary>
        private const int LEFT_BIT_CLIPPED_COUNT = 5;
        private const int RIGHT_BIT_CLIPPED_COUNT = 0;

        /// <summary>
        /// These are per-decoder copies of the defaults. A change made through the setters affects
        /// only cards created by later DecodeData calls, never a card that was already returned.
        /// </summary>
        private int leftBitClippedCount = LEFT_BIT_CLIPPED_COUNT;
        private int rightBitClippedCount = RIGHT_BIT_CLIPPED_COUNT;

        private RegistrationCard registrationCard;

        public RegistrationCardDecoder() { }

        /// <summary>
        /// The work runs inside the RegistrationCard constructor, so the returned card is already
        /// fully decoded. Problems show up through its isValid and getErrorMessage, not as
        /// exceptions, because the card's decode step catches every Exception.
        /// </summary>
        public RegistrationCard DecodeData(byte[] scan_data)
        {
            registrationCard = new RegistrationCard(scan_data, getLeftBitClippedCount(), getRightBitClippedCount());
            return registrationCard;
        }

        public int getLeftBitClippedCount()
        {
            return leftBitClippedCount;
        }

        /// <summary>
        /// No range check is done here. Say a scan has 10 bytes. A left count of -1 makes the card
        /// read scan_data[-1], and counts adding up to 11 make a negative array length. Both throw
        /// inside the card, so the card ends up invalid with the critical error message.
        /// </summary>
        public void setLeftBitClippedCount(int leftBitClippedCount)
        {
            this.leftBitClippedCount = leftBitClippedCount;
        }

        public int getRightBitClippedCount()
        {
            return rightBitClippedCount;
        }

        /// <summary>
        /// Same rules as the left count. With left 5 and right 2 on a 100-byte scan, the native
        /// decoder receives the 93 bytes at indexes 5 through 97.
        /// </summary>
        public void setRightBitClippedCount(int rightBitClippedCount)
        {
            this.rightBitClippedCount = rightBitClippedCount;
        }
    }

    /// <summary>
    /// Snapshot of one decode. It holds the input bytes, the trim counts used, the raw reply, the
    /// parsed document, every extracted field and the final valid/error state. All of it is filled
    /// in by the constructor and never recomputed.
    /// </summary>
    public class RegistrationCard
    {
        /// <summary>
        /// Library the DllImport below binds to. If it can't be loaded, the first AZTECDeCode call
        /// throws. That exception is caught in doOperationAztecDecode and reported as the critical
        /// error message.
        /// </summary>
        private const string MY_DLL = "azteccodeBRILADOR.dll";

        /// <summary>
        /// Used when the decoder's error code is 0 but at least one expected XML element was
        /// missing.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "Wystąpił nieprzewidziany błąd przy próbie odczytu kodu AZTEC";
        /// <summary>
        /// Used when any exception escapes the decode steps: bad trim range, library load failure,
        /// malformed XML or a non-numeric error code.
        /// </summary>
        private const string DEFAULT_CRITICAL_ERROR_MESSAGE = "Wystąpił nieprzewidziany krytyczny błąd przy próbie odczytu kodu AZTEC";

        /// <summary>
        /// Created with its resolver cleared in the constructor. It keeps the parsed reply after
        /// decoding, but only doOperationAztecDecode reads it.
        /// </summary>
        private XmlDocument xmlDocument;

        /// <summary>
        /// Only the array reference is stored. The trimmed copy is made once during construction,
        /// so later changes to the caller's array do not alter the fields already extracted.
        /// </summary>
        private byte[] scan_data;

        private int leftBitClippedCount;

        private int rightBitClippedCount;

        /// <summary>
        /// Raw XML text exactly as AZTECDeCode returned it. It stays null if the call never
        /// completed.
        /// </summary>
        private string retStrFromDll;

        /// <summary>
        /// Defaults to false. It becomes true only on the path where the error code is 0 and every
        /// looked-up element was present.
        /// </summary>
        private bool valid;

        /// <summary>
        /// Null after a fully successful decode. Otherwise it holds one of the two default
        /// messages, or the decoder's own Error_name text.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Text of the Error element, which is later parsed as an integer code. Error_name supplies
        /// the message shown when that code is nonzero.
        /// </summary>
        private string field_Error;
        private string field_ErrorName;

        /// <summary>
        /// Each data field stays null unless its element was found. An element that exists but is
        /// empty gives an empty string instead.
        /// </summary>
        private string field_NumerDr;
        private string field_RodzajPojazdu;
        private string field_Przeznaczenie;
        private string field_RokProdukcji;
        private string field_DopuszczalnaLadownosc;
        private string field_DopuszczalnyNaciskNaOs;
        private string field_NumerKartyPojazdu;
        private string field_C11;
        private string field_C12;
        private string field_C13;
        private string field_C21;
        private string field_C22;
        private string field_C23;
        private string field_F1;
        private string field_F2;
        private string field_F3;
        private string field_G;
        private string field_J;
        private string field_K;
        private string field_L;
        private string field_O1;
        private string field_O2;
        private string field_P1;
        private string field_P2;
        private string field_P3;
        private string field_Q;
        private string field_S1;
        private string field_S2;

        private string field_OrganWydajacy1;
        private string field_OrganWydajacy2;
        private string field_OrganWydajacy3;
        private string field_OrganWydajacy4;
        private string field_A;
        private string field_D1;
        private string field_D2;
        private string field_D3;
        private string field_D4;
        private string field_D5;
        private string field_E;
        private string field_B;
        private string field_I;
        private string field_H;
        private string field_Identyfikator_ITS;
        private string field_Rodzaj_pojazdu_kod_ITS;
        private string field_Podrodzaj_pojazdu_kod_ITS;
        private string field_Przeznaczenie_pojazdu_kod_ITS;

        /// <summary>
        /// Takes the already-trimmed bytes and returns XML text, marshalled as a UTF-16 string.
        /// Because it is public and static it can be called directly, which skips the trimming and
        /// the field extraction.
        /// </summary>
        [DllImport(MY_DLL, CharSet = CharSet.Unicode)]
        public static extern string AZTECDeCode(byte[] t);

        /// <summary>
        /// These record the trim counts actually used for this card. The internal setters only
        /// change the stored numbers: calling them after construction does not re-run the decode.
        /// </summary>
        public int getLeftBitClippedCount() { return leftBitClippedCount; }
        internal void setLeftBitClippedCount(int leftBitClippedCount) { this.leftBitClippedCount = leftBitClippedCount; }
        public int getRightBitClippedCount() { return rightBitClippedCount; }
        internal void setRightBitClippedCount(int rightBitClippedCount) { this.rightBitClippedCount = rightBitClippedCount; }
        /// <summary>
        /// Private accessors for the two error elements, read only while the outcome is being
        /// decided.
        /// </summary>
        private string getField_Error() { return field_Error; }
        private void setField_Error(string field_Error) { this.field_Error = field_Error; }
        private string getField_ErrorName() { return field_ErrorName; }
        private void setField_ErrorName(string field_ErrorName) { this.field_ErrorName = field_ErrorName; }

        /// <summary>
        /// Every public field accessor returns null when its element was absent, or when decoding
        /// threw before reaching that element's lookup.
        /// </summary>
        public string numer_DR() { return field_NumerDr; }
        public string rodzaj_pojazdu() { return field_RodzajPojazdu; }
        public string przeznaczenie() { return field_Przeznaczenie; }
        public string rok_produkcji() { return field_RokProdukcji; }
        public string dopuszczalna_ladownosc() { return field_DopuszczalnaLadownosc; }
        public string dopuszczalny_nacisk_na_os() { return field_DopuszczalnyNaciskNaOs; }
        public string numer_karty_pojazdu() { return field_NumerKartyPojazdu; }
        public string C11() { return field_C11; }
        public string C12() { return field_C12; }
        public string C13() { return field_C13; }
        public string C21() { return field_C21; }
        public string C22() { return field_C22; }
        public string C23() { return field_C23; }
        public string F1() { return field_F1; }
        public string F2() { return field_F2; }
        public string F3() { return field_F3; }
        public string G() { return field_G; }
        public string J() { return field_J; }
        public string K() { return field_K; }
        public string L() { return field_L; }
        public string O1() { return field_O1; }
        public string O2() { return field_O2; }
        public string P1() { return field_P1; }
        public string P2() { return field_P2; }
        public string P3() { return field_P3; }
        public string Q() { return field_Q; }
        public string S1() { return field_S1; }
        public string S2() { return field_S2; }

        public string Organ_wydajacy1() { return field_OrganWydajacy1; }
        public string Organ_wydajacy2() { return field_OrganWydajacy2; }
        public string Organ_wydajacy3() { return field_OrganWydajacy3; }
        public string Organ_wydajacy4() { return field_OrganWydajacy4; }
        public string A() { return field_A; }
        public string D1() { return field_D1; }
        public string D2() { return field_D2; }
        public string D3() { return field_D3; }
        public string D4() { return field_D4; }
        public string D5() { return field_D5; }
        public string E() { return field_E; }
        public string B() { return field_B; }
        public string I() { return field_I; }
        public string H() { return field_H; }
        public string Identyfikator_ITS() { return field_Identyfikator_ITS; }
        public string Rodzaj_pojazdu_kod_ITS() { return field_Rodzaj_pojazdu_kod_ITS; }
        public string Podrodzaj_pojazdu_kod_ITS() { return field_Podrodzaj_pojazdu_kod_ITS; }
        public string Przeznaczenie_pojazdu_kod_ITS() { return field_Przeznaczenie_pojazdu_kod_ITS; }

        /// <summary>
        /// These private setters are called only from doOperationAztecDecode, each with the
        /// InnerText of the first matching element.
        /// </summary>
        private void setField_NumerDr(string field_NumerDr) { this.field_NumerDr = field_NumerDr; }
        private void setField_RodzajPojazdu(string field_RodzajPojazdu) { this.field_RodzajPojazdu = field_RodzajPojazdu; }
        private void setField_Przeznaczenie(string field_Przeznaczenie) { this.field_Przeznaczenie = field_Przeznaczenie; }
        private void setField_RokProdukcji(string field_RokProdukcji) { this.field_RokProdukcji = field_RokProdukcji; }
        private void setField_DopuszczalnaLadownosc(string field_DopuszczalnaLadownosc) { this.field_DopuszczalnaLadownosc = field_DopuszczalnaLadownosc; }
        private void setField_DopuszczalnyNaciskNaOs(string field_DopuszczalnyNaciskNaOs) { this.field_DopuszczalnyNaciskNaOs = field_DopuszczalnyNaciskNaOs; }
        private void setField_NumerKartyPojazdu(string field_NumerKartyPojazdu) { this.field_NumerKartyPojazdu = field_NumerKartyPojazdu; }
        private void setField_C11(string field_C11) { this.field_C11 = field_C11; }
        private void setField_C12(string field_C12) { this.field_C12 = field_C12; }
        private void setField_C13(string field_C13) { this.field_C13 = field_C13; }
        private void setField_C21(string field_C21) { this.field_C21 = field_C21; }
        private void setField_C22(string field_C22) { this.field_C22 = field_C22; }
        private void setField_C23(string field_C23) { this.field_C23 = field_C23; }
        private void setField_F1(string field_F1) { this.field_F1 = field_F1; }
        private void setField_F2(string field_F2) { this.field_F2 = field_F2; }
        private void setField_F3(string field_F3) { this.field_F3 = field_F3; }
        private void setField_G(string field_G) { this.field_G = field_G; }
        private void setField_J(string field_J) { this.field_J = field_J; }
        private void setField_K(string field_K) { this.field_K = field_K; }
        private void setField_L(string field_L) { this.field_L = field_L; }
        private void setField_O1(string field_O1) { this.field_O1 = field_O1; }
        private void setField_O2(string field_O2) { this.field_O2 = field_O2; }
        private void setField_P1(string field_P1) { this.field_P1 = field_P1; }
        private void setField_P2(string field_P2) { this.field_P2 = field_P2; }
        private void setField_P3(string field_P3) { this.field_P3 = field_P3; }
        private void setField_Q(string field_Q) { this.field_Q = field_Q; }
        private void setField_S1(string field_S1) { this.field_S1 = field_S1; }
        private void setField_S2(string field_S2) { this.field_S2 = field_S2; }

        private void setField_OrganWydajacy1(string field_OrganWydajacy1) { this.field_OrganWydajacy1 = field_OrganWydajacy1; }
        private void setField_OrganWydajacy2(string field_OrganWydajacy2) { this.field_OrganWydajacy2 = field_OrganWydajacy2; }
        private void setField_OrganWydajacy3(string field_OrganWydajacy3) { this.field_OrganWydajacy3 = field_OrganWydajacy3; }
        private void setField_OrganWydajacy4(string field_OrganWydajacy4) { this.field_OrganWydajacy4 = field_OrganWydajacy4; }
        private void setField_A(string field_A) { this.field_A = field_A; }
        private void setField_D1(string field_D1) { this.field_D1 = field_D1; }
        private void setField_D2(string field_D2) { this.field_D2 = field_D2; }
        private void setField_D3(string field_D3) { this.field_D3 = field_D3; }
        private void setField_D4(string field_D4) { this.field_D4 = field_D4; }
        private void setField_D5(string field_D5) { this.field_D5 = field_D5; }
        private void setField_E(string field_E) { this.field_E = field_E; }
        private void setField_B(string field_B) { this.field_B = field_B; }
        private void setField_I(string field_I) { this.field_I = field_I; }
        private void setField_H(string field_H) { this.field_H = field_H; }
        private void setField_Identyfikator_ITS(string field_Identyfikator_ITS) { this.field_Identyfikator_ITS = field_Identyfikator_ITS; }
        private void setField_Rodzaj_pojazdu_kod_ITS(string field_Rodzaj_pojazdu_kod_ITS) { this.field_Rodzaj_pojazdu_kod_ITS = field_Rodzaj_pojazdu_kod_ITS; }
        private void setField_Podrodzaj_pojazdu_kod_ITS(string field_Podrodzaj_pojazdu_kod_ITS) { this.field_Podrodzaj_pojazdu_kod_ITS = field_Podrodzaj_pojazdu_kod_ITS; }
        private void setField_Przeznaczenie_pojazdu_kod_ITS(string field_Przeznaczenie_pojazdu_kod_ITS) { this.field_Przeznaczenie_pojazdu_kod_ITS = field_Przeznaczenie_pojazdu_kod_ITS; }

        private RegistrationCard() { }
        /// <summary>
        /// The order matters. The trim counts and the XmlDocument must be set before
        /// doOperationAztecDecode runs, because it reads both. Once it returns, the card is
        /// complete.
        /// </summary>
        internal RegistrationCard(byte[] scan_data, int leftBitClippedCount, int rightBitClippedCount)
        {
            this.scan_data = scan_data;

            setLeftBitClippedCount(leftBitClippedCount);
            setRightBitClippedCount(rightBitClippedCount);

            xmlDocument = new XmlDocument();
            // Clearing the resolver means LoadXml will not fetch external DTDs or entities that
            // the returned text might reference. Parsing then relies only on the string itself.
            xmlDocument.XmlResolver = null;

            doOperationAztecDecode();
        }

        /// <summary>
        /// Cuts down the input, calls the native decoder, parses its reply and copies each expected
        /// element into its field, one fixed lookup after another. A missing element does not stop
        /// the lookups that follow; it only clears the overall success flag. At the end the numeric
        /// error code and that flag together decide valid and errorMessage. Everything runs inside
        /// one try block, so any failure part-way leaves the fields that were already set in place
        /// and marks the card invalid.
        /// </summary>
        private void doOperationAztecDecode()
        {
            try
            {
                // ret collects whether every lookup so far found its element. retTemp holds the
                // result of the current lookup only.
                bool ret = true;
                bool retTemp = true;

                // Length of the kept slice. Example: 100 input bytes with left 5 and right 0 gives
                // 95. If the trim counts add up to more than the input length, the length is
                // negative and the allocation throws.
                byte[] clippedScanData = new byte[scan_data.Length - getLeftBitClippedCount() - getRightBitClippedCount()];

                // Copies input indexes left through length-right-1 into positions 0 onward of the
                // new array. For the 100-byte example, indexes 5 through 99 go to 0 through 94.
                for (int i = getLeftBitClippedCount(); i < scan_data.Length - getRightBitClippedCount(); i++)
                {
                    // The new array starts as all zeros, so adding each byte once gives the same
                    // result as a plain copy.
                    clippedScanData[i - getLeftBitClippedCount()] += scan_data[i];
                }

                // If the returned text is not well-formed XML, LoadXml throws XmlException and the
                // catch below marks the card with the critical error.
                retStrFromDll = AZTECDeCode(clippedScanData);
                xmlDocument.LoadXml(retStrFromDll);

                XmlNodeList xmlNodeList;

                // Every lookup from here on follows the same pattern. An absolute path under the
                // Dane root is queried. SelectNodes gives an empty list, not null, when nothing
                // matches. Only the first match is used, so duplicate elements are ignored.
                // InnerText joins the text of all descendants of that element.
                String xPath = "/Dane/Error";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Error(xmlNodeList[0].InnerText);
                }

                // A non-short-circuit AND of two bools that are already computed. Once ret is
                // false it stays false, while the remaining lookups still run and fill in whatever
                // fields they can.
                ret = (ret & retTemp);

                xPath = "/Dane/Error_name";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_ErrorName(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Numer_DR";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_NumerDr(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Rodzaj_pojazdu";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_RodzajPojazdu(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Przeznaczenie";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Przeznaczenie(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Rok_produkcji";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_RokProdukcji(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Dopuszczalna_ladownosc";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_DopuszczalnaLadownosc(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Dopuszczalny_nacisk_na_os";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_DopuszczalnyNaciskNaOs(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Numer_karty_pojazdu";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_NumerKartyPojazdu(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                // Dotted names such as C.1.1 are valid XML element names, and the XPath step
                // matches them literally as a single name.
                xPath = "/Dane/C.1.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C11(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/C.1.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C12(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/C.1.3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C13(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/C.2.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C21(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/C.2.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C22(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/C.2.3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_C23(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/F.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_F1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/F.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_F2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/F.3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_F3(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/G";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_G(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/J";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_J(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/K";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_K(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/L";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_L(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/O.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_O1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/O.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_O2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/P.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_P1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/P.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_P2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/P.3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_P3(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Q";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Q(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/S.1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_S1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/S.2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_S2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Organ_wydajacy1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_OrganWydajacy1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Organ_wydajacy2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_OrganWydajacy2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Organ_wydajacy3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_OrganWydajacy3(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Organ_wydajacy4";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_OrganWydajacy4(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                // Lookups for the remaining elements follow exactly the same pattern. A missing
                // one clears ret without skipping any later lookup.
                xPath = "/Dane/A";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_A(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/D1";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_D1(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/D2";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_D2(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/D3";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_D3(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/D4";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_D4(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/D5";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_D5(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/E";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_E(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/B";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_B(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/I";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_I(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/H";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_H(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Identyfikator_ITS";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Identyfikator_ITS(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Rodzaj_pojazdu_kod_ITS";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Rodzaj_pojazdu_kod_ITS(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Podrodzaj_pojazdu_kod_ITS";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Podrodzaj_pojazdu_kod_ITS(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                xPath = "/Dane/Przeznaczenie_pojazdu_kod_ITS";
                xmlNodeList = xmlDocument.SelectNodes(xPath);
                retTemp = xmlNodeList.Count > 0;
                if (retTemp)
                {
                    setField_Przeznaczenie_pojazdu_kod_ITS(xmlNodeList[0].InnerText);
                }

                ret = (ret & retTemp);

                // Convert.ToInt32 returns 0 for a null string. A missing Error element therefore
                // reads as code 0, but retTemp from that lookup has already made ret false.
                // Non-numeric text such as "x" throws FormatException, which is handled by the
                // catch.
                int numberError = Convert.ToInt32(getField_Error());
                retTemp = numberError == 0;

                ret = (ret & retTemp);

                // Three outcomes. Code 0 with every element present gives a valid card with a null
                // message. Code 0 with something missing gives an invalid card with the default
                // message. A nonzero code gives an invalid card carrying the decoder's Error_name
                // text.
                if (numberError == 0)
                {
                    // Example: if the reply has Error set to 0 but lacks the H element, ret is
                    // false, so the card gets DEFAULT_ERROR_MESSAGE and isValid returns false,
                    // even though every other field was filled in.
                    if (ret) setErrorMessage(null);
                    else setErrorMessage(DEFAULT_ERROR_MESSAGE);
                    setValid(ret);
                }
                else
                {
                    // The message comes straight from the reply. If Error_name was absent it is
                    // null, so an invalid card can still have a null error message.
                    setErrorMessage(getField_ErrorName());
                    setValid(false);
                }
            }

            catch (Exception)
            {
                // Every exception from the trimming, the native call, the parse or the code
                // conversion ends up here. Fields copied before the throw keep their values, so
                // callers should check isValid before trusting any accessor.
                setValid(false);
                setErrorMessage(DEFAULT_CRITICAL_ERROR_MESSAGE);
            }
        }

        private void setValid(bool valid) { this.valid = valid; }
        /// <summary>
        /// False unless the decode finished with error code 0 and found every element it looked up.
        /// </summary>
        public bool isValid() { return valid; }
        private void setErrorMessage(string errorMessage) { this.errorMessage = errorMessage; }
        /// <summary>
        /// Null whenever isValid is true. It can also be null on an invalid card whose reply
        /// carried a nonzero code but no Error_name element.
        /// </summary>
        public string getErrorMessage() { return errorMessage; }
    }
}
