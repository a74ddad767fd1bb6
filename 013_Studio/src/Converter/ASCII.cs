/*
 * Turns text into the decimal code of each character, joined by a separator ("-" unless another is
 * given), and turns such a code list back into text. Decoding splits on the separator it is given,
 * so both calls must use the same one.
 */
using System;
using System.Web;

namespace Studio.Converter
{
    public class ASCII
    {
        public static string EncodeASCIIString(string plainText)
        {
            return ASCII.EncodeASCIIString(plainText, "-");
        }

        public static string EncodeASCIIString(string plainText, string charSeparator)
        {
            if (string.IsNullOrEmpty(plainText))
                return string.Empty;

            string returned = string.Empty;
            int textLength = plainText.Length;

            for (int i = 0; i < textLength; i++)
            {
                // Each char is one UTF-16 unit, so "Hi" becomes "72-105", and a character outside
                // the BMP becomes two numbers.
                returned += ((int)plainText[i]).ToString();
                // The separator goes only between codes, never after the last one.
                if (i < (textLength - 1))
                    returned += charSeparator;
            }

            return returned;
        }

        public static string DecodeASCIIString(string plainText)
        {
            return ASCII.DecodeASCIIString(plainText, "-");
        }

        public static string DecodeASCIIString(string ASCIIText, string charSeparator)
        {
            if (string.IsNullOrEmpty(ASCIIText))
                return string.Empty;

            string[] symbol = new string[] { charSeparator };
            // StringSplitOptions.None keeps empty pieces; for example "72--105" gives an empty
            // piece in the middle, which the parse below then skips.
            string[] charactersASCII = ASCIIText.Split(symbol, StringSplitOptions.None);

            string returned = string.Empty;

            for (int i = 0; i < charactersASCII.Length; i++)
            {
                ushort? asciiCode = null;
                try {
                    // Any piece that is not a whole number from 0 to 65535, such as "", "abc" or
                    // "70000", throws here and is skipped, so bad input is dropped rather than
                    // reported.
                    asciiCode = ushort.Parse(charactersASCII[i]);
                }
                catch (Exception) { continue; }

                if (asciiCode != null) {
                    returned += Convert.ToChar(asciiCode.Value).ToString();
                }
            }

            return returned;
        }
    }
}
