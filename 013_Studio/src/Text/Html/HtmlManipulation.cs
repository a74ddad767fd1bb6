using System.Text.RegularExpressions;

namespace Studio.Text.Html
{
    public static class HtmlManipulation
    {
        /// <summary>
        /// Usuwa wszystkie znaczniki HTML (tagi) z tekstu
        /// </summary>
        /// <param name="value">Tekst, który chcemy oczyścić</param>
        /// <returns>Tekst w przypadku powodzenia, w przeciwnym razie string.Empty</returns>
        public static string StripTags(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Removes the shortest run from each "<" to the next ">", across line breaks. A "<"
            // with no closing ">" is kept.
            value = Regex.Replace(
                value, 
                "<(.|\\n)*?>", 
                string.Empty, 
                RegexOptions.IgnoreCase | RegexOptions.Multiline 
            );

            return value;
        }

        /// <summary>
        /// Dodaje slashe ASCII na znakach specjalnych
        /// </summary>
        /// <param name="value">Tekst</param>
        /// <returns>Tekst w przypadku powodzenia, w przeciwnym razie string.Empty</returns>
        public static string AddSlashes(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Escapes regex metacharacters and white space, so "a.b c" becomes "a\.b\ c".
            // StripSlashes reverses this.
            value = Regex.Escape(value);

            return value;
        }

        /// <summary>
        /// Usuwa slashe ASCII z tekstu
        /// </summary>
        /// <param name="value">Tekst</param>
        /// <returns>Tekst w przypadku powodzenia, w przeciwnym razie string.Empty</returns>
        public static string StripSlashes(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            value = Regex.Unescape(value);

            return value;
        }

        /// <summary>
        /// Zamienia entery z tesktu (\r\n) na znacznik html - &lt;br /&gt;
        /// </summary>
        /// <param name="value">Tekst</param>
        /// <returns>Tekst w przypadku powodzenia, w przeciwnym razie string.Empty</returns>
        public static string Nl2Br(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Only CRLF pairs are replaced; a lone "\n" or "\r" stays as it is.
            value = value.Replace("\r\n", "<br />");

            return value;
        }

        public static string ToEmailLink(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            value = Regex.Replace(
                value,
                @"([a-zA-Z_0-9.-]+\@[a-zA-Z_0-9.-]+\.\w+)",
                "<a href=mailto:$1>$1</a>",
                RegexOptions.Compiled | RegexOptions.IgnoreCase
            );

            return value;
        }
    
        public static string ToUrlLink(this string value) {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // A match runs from the scheme up to the next white space, so trailing punctuation
            // becomes part of the link.
            string pattern = @"(http:\/\/([\w.]+\/?)\S*|https:\/\/([\w.]+\/?)\S*)";
            RegexOptions options = RegexOptions.Compiled | RegexOptions.IgnoreCase;

            if (Regex.IsMatch(value, pattern, options))
            {
                value = Regex.Replace(
                    value,
                    pattern,
                    "<a href=\"$1\">$1</a>",
                    options
                );

            }
            // www addresses that do not stand in an http(s) address linked above
            value = Regex.Replace(
                value,
                @"(?<![/\w.])(www\.([\w.]+\/?)\S*)",
                "<a href=\"http://$1\">$1</a>",
                options
            );

            return value;
        }

        /// <summary>
        /// Funkcja zamienia wszystkie adresy WWW oraz emaile na linki klikalne
        /// </summary>
        public static string ToUrlAndEmailLink(this string value){
            // URL links are made first, so the email pass runs over their output.
            return ToEmailLink(ToUrlLink(value));
        }
    }
}
