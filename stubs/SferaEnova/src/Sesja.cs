// Stand-in for the "Sfera Serwis GT2 dla enova" add-on, the way into the enova host program, which can't be
// had here: a plain stand-in with only the members enovaLaczenie calls. The documents it issues are kept for
// the life of the process, per entity, so that a search finds them again.
using System;
using System.Collections.Generic;

namespace SferaEnova
{
    /// <summary>An operator's session in an enova entity (podmiot).</summary>
    public class Sesja
    {
        static readonly List<Dokument> dokumenty = new List<Dokument>();
        readonly string podmiot;

        public Sesja(string podmiot, string operatorEnova)
        {
            this.podmiot = podmiot;
        }

        /// <summary>The document of that type issued with that foreign number, or null.</summary>
        public Dokument ZnajdzDokument(string typ, string numerObcy)
        {
            lock (dokumenty)
                return dokumenty.Find(d => d.Podmiot == podmiot && d.Typ == typ && d.NumerObcy == numerObcy);
        }

        public Dokument NowyDokument(string typ, int magazynId)
        {
            return new Dokument { Podmiot = podmiot, Typ = typ, MagazynId = magazynId };
        }

        /// <summary>Stores the document, giving it an id and its number within the type.</summary>
        public void Zapisz(Dokument dokument)
        {
            lock (dokumenty)
            {
                dokument.Id = dokumenty.Count + 1;
                dokument.NumerPelny = dokument.Typ + " " + (dokumenty.FindAll(d => d.Podmiot == podmiot && d.Typ == dokument.Typ).Count + 1) + "/" + DateTime.Now.Year;
                dokumenty.Add(dokument);
            }
        }
    }

    public class Dokument
    {
        public string Podmiot { get; internal set; }
        public string Typ { get; internal set; }
        public int MagazynId { get; internal set; }
        public int Id { get; internal set; }
        public string NumerPelny { get; internal set; }
        public string NumerObcy { get; set; }
        public string TypZrodla { get; set; }
        public int KontrahentId { get; set; }
        public bool Zatwierdzony { get; set; }
        public List<Pozycja> Pozycje { get; } = new List<Pozycja>();

        public void DodajPozycje(string nazwa, decimal ilosc, decimal cenaBrutto)
        {
            Pozycje.Add(new Pozycja { Nazwa = nazwa, Ilosc = ilosc, CenaBrutto = cenaBrutto });
        }
    }

    public class Pozycja
    {
        public string Nazwa { get; set; }
        public decimal Ilosc { get; set; }
        public decimal CenaBrutto { get; set; }
    }
}
