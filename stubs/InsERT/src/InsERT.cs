// Stand-in for the InsERT COM library of Subiekt GT, a host program that can't be had here: a plain stand-in
// with only the types and members the contracts form calls. It holds what is set on it; Wyswietl stands for
// the user saving the shown document (it gets an id and a number). Mono cannot create a COM class from its
// CLSID, so the form's Subiekt path only compiles against this.
using System;
using System.Collections.Generic;

namespace InsERT
{
    public enum ProduktEnum { gtaProduktSubiekt = 1 }

    public enum AutentykacjaEnum { gtaAutentykacjaWindows = 1 }

    public class GT
    {
        public ProduktEnum Produkt { get; set; }
        public string Serwer { get; set; }
        public string Baza { get; set; }
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Operator { get; set; }
        public string OperatorHaslo { get; set; }

        public object Uruchom(int tryb, int urzadzenie)
        {
            return new Subiekt();
        }
    }

    public class Subiekt
    {
        public int MagazynId { get; set; }
        public SuDokumentyManager SuDokumentyManager { get; } = new SuDokumentyManager();
        public Okno Okno { get; } = new Okno();
        public void Zakoncz() { }
    }

    public class Okno
    {
        public bool Widoczne { get; set; } = true;
    }

    public class SuDokumentyManager
    {
        internal int ostatni;

        public object DodajZK() { return new SuDokument(this, "ZK"); }
    }

    public class SuDokument
    {
        readonly SuDokumentyManager manager;
        readonly string typ;

        internal SuDokument(SuDokumentyManager manager, string typ) { this.manager = manager; this.typ = typ; }

        public object KontrahentId { get; set; }
        public bool LiczonyOdCenNetto { get; set; }
        public string Uwagi { get; set; }
        public SuPozycje Pozycje { get; } = new SuPozycje();
        public object Identyfikator { get; private set; }
        public string NumerPelny { get; private set; } = "";

        public void Wyswietl(bool modalnie)
        {
            int numer = ++manager.ostatni;
            Identyfikator = numer;
            NumerPelny = typ + " " + numer + "/" + DateTime.Now.Year;
        }

        public void Zamknij() { }
    }

    public class SuPozycje : List<SuPozycja>
    {
        public SuPozycja DodajUslugeJednorazowa()
        {
            SuPozycja pozycja = new SuPozycja();
            Add(pozycja);
            return pozycja;
        }

        public SuPozycja Dodaj(object towarId)
        {
            SuPozycja pozycja = new SuPozycja();
            Add(pozycja);
            return pozycja;
        }
    }

    public class SuPozycja
    {
        public string UslJednNazwa { get; set; }
        public string Opis { get; set; }
        public string Jm { get; set; }
        public decimal CenaBruttoPrzedRabatem { get; set; }
        public decimal CenaBruttoPoRabacie { get; set; }
        public decimal RabatProcent { get; set; }
        public decimal IloscJm { get; set; }
        public object VatId { get; set; }
    }
}
