using System;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Admin
{
    /// <summary>
    /// Informacje o argumencie konsolowym
    /// </summary>
    public class ArgumentInfo
    {
        #region stale

        /// <summary>
        /// Separator opcji i wartości opcji
        /// </summary>
        private const string ARGUMENT_OPTION_VALUE_SEPARATOR = "=";

        #endregion

        #region właściwości

        /// <summary>
        /// Nazwa opcji argumentu konsolowego
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Wartość opcji argumentu konsolowego
        /// </summary>
        public string Value { get; private set; }

        #endregion

        #region konstruktor

        /// <summary>
        /// Tworzy nową instancję klasy
        /// </summary>
        /// <param name="name">Nazwa opcji argumentu konsolowego</param>
        /// <param name="value">Wartość opcji argumentu konsolowego</param>
        public ArgumentInfo(string name, string value)
        {
            Name = name;
            Value = value;
        }

        #endregion

        #region metody statyczne

        /// <summary>
        /// Tworzy obiekt zawiejący informacje o argumencie konsolowym (na podstawie opsu w stringu)
        /// </summary>
        /// <param name="text">Opis stringiem konwertowany na informację o jednym argumencie konsolowym</param>
        /// <returns>Informacje o jednym argumencie konsolowym</returns>
        public static ArgumentInfo ToArgument(string text)
        {
            // The text is split on every "=" and empty pieces are dropped. "n=a" and "n==a" both
            // give name n, value a. "n=", "=a" and "n=a=b" throw. A value can therefore never
            // contain "=".
            var argInfo = text.Split(new [] { ARGUMENT_OPTION_VALUE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            if (argInfo.Length != 2)
                throw new ArgumentException();

            return new ArgumentInfo(argInfo[0], argInfo[1]);
        }

        /// <summary>
        /// Twozy opis poszczególnych argumentów w postacji stringa.
        /// </summary>
        /// <param name="args">Kolejne argumenty do przekonwertowania.</param>
        /// <returns>Informacja o uruchomieniu programu (wykorzystuje do tego przekazane argumenty )</returns>
        public static string ToString(ArgumentInfo[] args)
        {
            // Arguments are joined with single spaces and the trailing space is trimmed. An empty
            // array gives "". Each element is formatted by the instance ToString override.
            var usageInfo = "";
            foreach (var arg in args)
                usageInfo += arg + " ";

            return usageInfo.Trim();
        }
        #endregion

        #region metody nadpisane

        /// <summary>
        /// Generuje string informacji 'argumentu konsolowego'
        /// </summary>
        /// <returns>'Argument konsolowy' w postaci stringa</returns>
        public override string ToString()
        {
            // This is the inverse of ToArgument only when neither part is empty or contains "=".
            // Help text with spaces or quotes is for display only.
            return Name + ARGUMENT_OPTION_VALUE_SEPARATOR + Value;
        }
        #endregion
    }
}
