/*
 * Appends text lines to a UTF-8 log file in the temp folder, flushing on every write. After
 * zamknijPlikLogu the writer is null, so later writes are silently skipped.
 */
using System;
using System.IO;
using System.Text;

namespace pl.pelromex.PosnetThermalLibrary
{
    /// <summary>
    /// Log komend wysyłanych do drukarki - plik PosnetThermal.log w katalogu tymczasowym.
    /// </summary>
    public class obslugaLogu
    {
        StreamWriter plik;

        public obslugaLogu()
        {
            // The true argument appends, so entries from earlier runs are kept.
            plik = new StreamWriter(Path.Combine(Path.GetTempPath(), "PosnetThermal.log"), true, Encoding.UTF8);
            plik.AutoFlush = true;
        }

        public void zapiszDoLogu(string tekst)
        {
            if (plik != null) plik.WriteLine(tekst);
        }

        public void zamknijPlikLogu()
        {
            if (plik != null) plik.Close();
            plik = null;
        }
    }
}
