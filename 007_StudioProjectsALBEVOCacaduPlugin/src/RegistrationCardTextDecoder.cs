/*
 * Turns a text-encoded registration card into a MivoTia.RegistrationCard, then into the shared
 * DecodeResultInfo model. Decode checks the raw length, strips line breaks, adds a fixed header
 * line, converts the text to ASCII bytes and passes them to RegistrationCardDecoder. Any result
 * other than a valid card ends in an exception. The failure message is kept in an instance field,
 * so HasLastDecodeError and GetLastDecodeError only mean something after Decode has run on the
 * same instance.
 */
using System;
using System.Text;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardTextDecoder
    {
        /// <summary>
        /// Stays empty until a decoder failure is recorded. Decode clears it only after the length
        /// checks pass, so a length exception leaves the previous message in place.
        /// </summary>
        private String __decodeError = String.Empty;

        /// <summary>
        /// The upper bound on raw input length is inclusive: 2991 characters pass and 2992 throw.
        /// The check runs before line breaks are removed, so CR and LF characters count toward it.
        /// </summary>
        private const int MAX_ENCODED_TEXT_LENGTH_ALLOWED = 2991;

        public MivoTia.RegistrationCard Decode(String encodedText)
        {
            int encodedTextLength = encodedText.Length;
            if (encodedTextLength == 0)
            {
                throw new ArgumentOutOfRangeException("Długość zakodowanego ciągu znaków.",
                                                      encodedTextLength.ToString() + " bajtów",
                                                      "Przekazany ciąg znaków jest nieprawidłowy.\n" +
                                                      "Minimalna jego długość to: 1 bajt.");
            }
            else if (encodedTextLength > RegistrationCardTextDecoder.MAX_ENCODED_TEXT_LENGTH_ALLOWED)
            {
                throw new ArgumentOutOfRangeException("Długość zakodowanego ciągu znaków.",
                                                      encodedTextLength.ToString() + " bajtów",
                                                      "Przekazany ciąg znaków jest nieprawidłowy.\n" +
                                                      "Maksymalna jego długość to: " + RegistrationCardTextDecoder.MAX_ENCODED_TEXT_LENGTH_ALLOWED.ToString() + " bajtów.");
            }

            //Wyzerowanie flagi błędu poprzedniego dekodowania
            __decodeError = String.Empty;

            MivoTia.RegistrationCardDecoder drDecoder =
                        new MivoTia.RegistrationCardDecoder();

            // Fixed header line placed in front of the payload; the decoder receives it as part of
            // the byte stream.
            String strValue = "#1 :\n";

            // Removes every CR and LF, so a payload wrapped over several lines decodes the same as
            // a single line. The header's own newline is added after this step, so it survives.
            encodedText = encodedText.Replace("\r", "");
            encodedText = encodedText.Replace("\n", "");

            
            String strEncodedValue = strValue + encodedText;

            // ASCII encoding maps any character outside 0–127 to '?', so non-ASCII input reaches
            // the decoder altered rather than rejected.
            Byte[] bTextToDecode = System.Text.Encoding.ASCII.GetBytes(strEncodedValue);
            
            MivoTia.RegistrationCard oResult = drDecoder.DecodeData(bTextToDecode);

            // There are three outcomes. A valid card is returned. An invalid card has its own
            // message stored and thrown. A null result stores and throws a generic message.
            // Callers therefore get either a valid card or an exception, never null.
            if (oResult != null && oResult.isValid())
            {
                return oResult;
            }
            else if (oResult != null && !oResult.isValid())
            {
                __decodeError = oResult.getErrorMessage();

                throw new ApplicationException(__decodeError);
            }
            else
            {
                __decodeError = "Nieokreslony błąd!!!";

                throw new ApplicationException(__decodeError);
            }
        }

        public Boolean HasLastDecodeError()
        {
            return !String.IsNullOrEmpty(__decodeError);
        }

        public String GetLastDecodeError()
        {
            return __decodeError;
        }

        /// <summary>
        /// Copies each accessor of the decoded card into the matching DecodeResultInfo property,
        /// without conversion. decodeResult must be non-null, since every line calls a method on
        /// it.
        /// </summary>
        public static Common.Decoding.DecodeResultInfo GetFromZetoRegistrationCard(MivoTia.RegistrationCard decodeResult)
        {
            Common.Decoding.DecodeResultInfo oDecodeResult = new Common.Decoding.DecodeResultInfo();
            oDecodeResult.RodzajPojazdu = decodeResult.rodzaj_pojazdu();
            oDecodeResult.Przeznaczenie = decodeResult.przeznaczenie();
            oDecodeResult.RokProdukcji = decodeResult.rok_produkcji();
            oDecodeResult.DopuszczalnaLadownosc = decodeResult.dopuszczalna_ladownosc();
            oDecodeResult.NajwiekszyDopuszczalnyNaciskNaOs = decodeResult.dopuszczalny_nacisk_na_os();
            oDecodeResult.NumerKartyPojazdu = decodeResult.numer_karty_pojazdu();
            oDecodeResult.C11 = decodeResult.C11();
            oDecodeResult.C12 = decodeResult.C12();
            oDecodeResult.C13 = decodeResult.C13();
            oDecodeResult.C21 = decodeResult.C21();
            oDecodeResult.C22 = decodeResult.C22();
            oDecodeResult.C23 = decodeResult.C23();
            oDecodeResult.F1 = decodeResult.F1();
            oDecodeResult.F2 = decodeResult.F2();
            oDecodeResult.F3 = decodeResult.F3();
            oDecodeResult.G = decodeResult.G();
            oDecodeResult.J = decodeResult.J();
            oDecodeResult.K = decodeResult.K();
            oDecodeResult.L = decodeResult.L();
            oDecodeResult.O1 = decodeResult.O1();
            oDecodeResult.O2 = decodeResult.O2();
            oDecodeResult.P1 = decodeResult.P1();
            oDecodeResult.P2 = decodeResult.P2();
            oDecodeResult.P3 = decodeResult.P3();
            oDecodeResult.Q = decodeResult.Q();
            oDecodeResult.S1 = decodeResult.S1();
            oDecodeResult.S2 = decodeResult.S2();
            oDecodeResult.A = decodeResult.A();
            oDecodeResult.OrganWydajacy1 = decodeResult.Organ_wydajacy1();
            oDecodeResult.OrganWydajacy2 = decodeResult.Organ_wydajacy2();
            oDecodeResult.OrganWydajacy3 = decodeResult.Organ_wydajacy3();
            oDecodeResult.OrganWydajacy4 = decodeResult.Organ_wydajacy4();
            oDecodeResult.D1 = decodeResult.D1();
            oDecodeResult.D2 = decodeResult.D2();
            oDecodeResult.D3 = decodeResult.D3();
            oDecodeResult.D4 = decodeResult.D4();
            oDecodeResult.D5 = decodeResult.D5();
            oDecodeResult.E = decodeResult.E();
            oDecodeResult.B = decodeResult.B();
            oDecodeResult.I = decodeResult.I();
            oDecodeResult.H = decodeResult.H();
            oDecodeResult.NumerDR = decodeResult.numer_DR();

            return oDecodeResult;
        }
    }
}
