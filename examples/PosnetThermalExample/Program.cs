/*
 * Opens the serial port named by the first argument (COM5 when none is given) at 9600 baud, no
 * parity, 8 data bits and one stop bit. It then prints one receipt with two items, reports whether
 * the transaction succeeded and closes the port.
 */
using System;
using System.IO.Ports;
using pl.pelromex.PosnetThermalLibrary;

// Example: one receipt on a Posnet printer. Usage: PosnetThermalExample.exe COM5
class PosnetThermalExample
{
    static void Main(string[] args)
    {
        var printer = new PosnetThermal(PosnetThermal.KodowanieZnakow.std_Mazovia, false);
        printer.podlaczDoPortu(args.Length > 0 ? args[0] : "COM5", 9600, Parity.None, 8, StopBits.One);
        // When the port did not open, the library's last error is printed and nothing is sent to
        // the printer.
        if (!printer.locCzyPortOtwarty)
        {
            Console.WriteLine("Drukarka odłączona: " + printer._ostatniBlad);
            return;
        }
        printer.rozpocznijParagon(PosnetThermal.TrybDzialania.offLine, 2, "PRZYKLAD 1");
        printer.sprzedajTowar(1, "Wynajem samochodu - doba", "doba", 2, "A", 150, 10);
        printer.sprzedajTowarBezRabatu(2, "Fotelik dziecięcy", 1, "B", 20);
        printer.zakonczParagon(0, 0, " AB", 1, 0, 0, 0, "PRZYKLAD 1", "");
        Console.WriteLine(printer._transakcjaOk ? "Paragon wydrukowany." : "Błąd transakcji: " + printer.bladRozkazu);
        printer.zamknijPort();
    }
}
