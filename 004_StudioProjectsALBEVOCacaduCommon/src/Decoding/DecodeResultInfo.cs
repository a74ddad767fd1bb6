/*
 * Holds the decoded fields of a vehicle registration document as strings and writes them to an XML
 * file. Two get-only properties merge multi-part fields. OrganWydajacy combines four lines and D
 * combines five parts; both skip null or empty parts and join the rest with CRLF. XmlSerializer
 * writes only public read/write properties, so these merged values never reach the file. Only the
 * separate parts do.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Studio.Projects.ALBEVO.Cacadu.Common.Decoding
{
    /// <summary>
    /// Wynik dekodowania dowodu rejestracyjnego: pola dokumentu, zapisywane do pliku XML.
    /// </summary>
    public class DecodeResultInfo
    {
        public string NumerDR { get; set; }
        public string RodzajPojazdu { get; set; }
        public string Przeznaczenie { get; set; }
        public string RokProdukcji { get; set; }
        public string DopuszczalnaLadownosc { get; set; }
        public string NajwiekszyDopuszczalnyNaciskNaOs { get; set; }
        public string NumerKartyPojazdu { get; set; }
        public string C11 { get; set; }
        public string C12 { get; set; }
        public string C13 { get; set; }
        public string C21 { get; set; }
        public string C22 { get; set; }
        public string C23 { get; set; }
        public string F1 { get; set; }
        public string F2 { get; set; }
        public string F3 { get; set; }
        public string G { get; set; }
        public string J { get; set; }
        public string K { get; set; }
        public string L { get; set; }
        public string O1 { get; set; }
        public string O2 { get; set; }
        public string P1 { get; set; }
        public string P2 { get; set; }
        public string P3 { get; set; }
        public string Q { get; set; }
        public string S1 { get; set; }
        public string S2 { get; set; }
        public string A { get; set; }
        public string OrganWydajacy1 { get; set; }
        public string OrganWydajacy2 { get; set; }
        public string OrganWydajacy3 { get; set; }
        public string OrganWydajacy4 { get; set; }
        public string D1 { get; set; }
        public string D2 { get; set; }
        public string D3 { get; set; }
        public string D4 { get; set; }
        public string D5 { get; set; }
        public string E { get; set; }
        public string B { get; set; }
        public string I { get; set; }
        public string H { get; set; }

        /// <summary>
        /// Organ wydający: niepuste linie 1-4, każda w osobnym wierszu.
        /// </summary>
        public string OrganWydajacy
        {
            // Example: lines "A", null, "B" and "" give "A\r\nB".
            get { return __JoinLines(OrganWydajacy1, OrganWydajacy2, OrganWydajacy3, OrganWydajacy4); }
        }

        /// <summary>
        /// Pole D: niepuste części D1-D5, każda w osobnym wierszu.
        /// </summary>
        public string D
        {
            get { return __JoinLines(D1, D2, D3, D4, D5); }
        }

        public void WriteXml(string path)
        {
            // Creates the file at path or overwrites an existing one. Disposal flushes and closes
            // it even if Serialize throws.
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
            {
                // String properties left null are omitted from the XML rather than written as
                // empty elements.
                new XmlSerializer(typeof(DecodeResultInfo)).Serialize(writer, this);
            }
        }

        private static string __JoinLines(params string[] lines)
        {
            // When every part is null or empty, the result is an empty string, not null.
            return string.Join("\r\n", lines.Where(line => !string.IsNullOrEmpty(line)));
        }
    }
}
