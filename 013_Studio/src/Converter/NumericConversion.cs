/*
 * Converts an unsigned number to a Roman numeral by splitting it into thousands, hundreds, tens
 * and ones digits and looking each nonzero digit up in a per-place table.
 */
using System;

namespace Studio.Converter
{
    public class NumericConversion
    {
        /// <summary>
        /// konwersja liczby arabskiej na liczbe rzymską
        /// </summary>
        /// <param name="number">liczba w systemie arabskim 1-9999</param>
        /// <returns>liczba rzymska</returns>
        public static String ArabicToRoman(UInt16 number)
        {
            if (number > 9999)
                return null;

            String[] ones =  { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" };
            String[] tens = { "X", "XX", "XXX", "XL", "L", "LX", "LXX", "LXXX", "XC" };
            String[] hundreds = { "C", "CC", "CCC", "CD", "D", "DC", "DCC", "DCCC", "CM" };
            // Thousands have no subtractive form, so 4000–9999 repeat M up to nine times.
            String[] thousands = { "M", "MM", "MMM", "MMMM", "MMMMM", "MMMMMM", "MMMMMMM", "MMMMMMMM", "MMMMMMMMM" };

            // Each place is isolated by subtracting the lower places and taking a modulus, then
            // divided down to a single digit; for 1987 this gives 1, 9, 8 and 7, which map to M,
            // CM, LXXX and VII.
            int onesIdx = number % 10;
            int tensIdx = (number - onesIdx) % 100;
            int hundredsIdx = (number - tensIdx - onesIdx) % 1000;
            int thousandsIdx = (number - hundredsIdx - tensIdx - onesIdx) % 10000;
            tensIdx = tensIdx / 10; // usunięcie nie potrzebnych składowych
            hundredsIdx = hundredsIdx / 100;
            thousandsIdx = thousandsIdx / 1000;

            // A zero digit adds nothing, so an input of 0 returns an empty string.
            String result = String.Empty;
            if (thousandsIdx > 0)
                result = result + thousands[thousandsIdx - 1];
            if (hundredsIdx > 0)
                result = result + hundreds[hundredsIdx - 1];
            if (tensIdx > 0)
                result = result + tens[tensIdx - 1];
            if (onesIdx > 0)
                result = result + ones[onesIdx - 1];
            return result;
            
        }


    }
}
