namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.ArgumentOption
{
    /// <summary>
    /// Opcje uruchamiania dla programu Cacadu.Plugin.Admin.
    /// </summary>
    public interface IArgumentOption
    {
        #region prototypy

        /// <summary>
        /// Zwraca nazwę do określenia przez program nadrzędny
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Dostarcza informacji nt. danego argumentu - szerzej w dokumentacji wewnętrznej kodu.
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>String informacji programistycznej</returns>
        string GetDescription(bool defaultValue);

        /// <summary>
        /// Informacja dla programisty - usprawniająca wywołanie programu
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>Informacja dla programisty</returns>
        string GetArgumentHelpString(bool defaultValue);

        /// <summary>
        /// Przykładowe wywołanie w stringu
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>Przykładowe wywołanie w stringu</returns>
        string GetArgumentHelpUsageExample(bool defaultValue);

        /// <summary>
        /// Uruchamia informację o argumencie porządkowanym przez program nadrzędny
        /// </summary>
        /// <param name="additionalParams">dodatkowe argumenty przekazane do programu</param>
        void Run(string[] additionalParams);
        #endregion
    }
}
