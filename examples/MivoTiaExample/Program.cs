/*
 * Reads a card's text from the file named by the first argument, decodes it with
 * RegistrationCardDecoder and prints four of its fields, or only the decoder's error message when
 * the card comes back invalid.
 */
using System;
using System.IO;
using System.Text;

// Example: a registration card's scanned text decoded into its fields. Usage: MivoTiaExample.exe card.txt
class MivoTiaExample
{
    static void Main(string[] args)
    {
        // Line breaks are dropped so the whole file follows the "#1 :\n" header as one line; with
        // no argument, args[0] throws IndexOutOfRangeException.
        byte[] scan = Encoding.ASCII.GetBytes("#1 :\n" + File.ReadAllText(args[0]).Replace("\r", "").Replace("\n", ""));
        MivoTia.RegistrationCard card = new MivoTia.RegistrationCardDecoder().DecodeData(scan);
        if (!card.isValid())
        {
            Console.WriteLine("Błąd: " + card.getErrorMessage());
            return;
        }
        Console.WriteLine("Numer DR: " + card.numer_DR());
        Console.WriteLine("Rodzaj pojazdu: " + card.rodzaj_pojazdu());
        Console.WriteLine("Marka: " + card.D1() + ", wersja: " + card.D3());
        Console.WriteLine("VIN: " + card.E());
    }
}
