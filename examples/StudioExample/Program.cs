/*
 * Calls a handful of Studio helpers in turn and prints each result: an INI value written to a file
 * in the temp folder and read back, a Roman numeral, an ASCII encoding, a generated SQL SELECT, a
 * filled template and a tag-stripped link. Given an image path as its argument, it also prints
 * each text that the Aztec decoder returns for that image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Studio.Configuration;
using Studio.Converter;
using Studio.Data.MySql;
using Studio.Text;
using Studio.Text.Html;

// Example: a handful of Studio's calls. Usage: StudioExample.exe [aztec-image.png]
class StudioExample
{
    static void Main(string[] args)
    {
        string ini = Path.Combine(Path.GetTempPath(), "studio-example.ini");
        IniFileReader.WritePrivateProfileString("Baza", "serwer", "127.0.0.1", ini);
        Console.WriteLine("INI [Baza] serwer = " + IniFileReader.GetIniFileString(ini, "Baza", "serwer", "?"));
        Console.WriteLine("2026 = " + NumericConversion.ArabicToRoman(2026));
        Console.WriteLine("ASCII: " + ASCII.EncodeASCIIString("Cacadu"));
        Console.WriteLine("SQL: " + DataManager.Select("nex_wyp_dokumenty", "dok_id", "dok_DF = 0", "dok_id", 10));
        Console.WriteLine("Szablon: " + Parser.ParseString("Witaj [:imie:]!", new Dictionary<string, string> { { "imie", "Jan" } }));
        Console.WriteLine("HTML: " + "<b>www.example.com</b>".StripTags().ToUrlLink());
        if (args.Length > 0)
            foreach (string code in new Studio.Text.Encoding.ASCII.AztecDecoder().Decode(args[0]).StringResult)
                Console.WriteLine("Aztec: " + code);
    }
}
