using System;
using System.IO;
using System.Linq;
using Studio.Projects.ALBEVO.Cacadu.Common;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Manager;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.ArgumentOption
{
    /// <summary>
    /// Klasa odpowiadająca za uruchamianie wtyczek
    /// </summary>
    public class PluginArgumentOptionRun : IArgumentOption
    {
        #region stala - nazwa argumentu określająca informacje plikowe uruchamianej wtyczki

        public const string ARGUMENT_PLUGIN_NAME = "n";

        #endregion

        #region stala - nazwa argumentu określająca informacje wywołaniowe uruchamianej wtyczki
        
        public const string ARGUMENT_MODE_TYPE_NAME = "m";

        #endregion

        #region zmienne prywatne

        /// <summary>
        /// Informacje o wtyczce zdefiniowanej przez użytkownika
        /// </summary>
        private PluginInfo __RequestedPlugin;

        #endregion

        #region implementacja IOptionArgument

        #region właściwości
        /// <summary>
        /// Nazwa argumentu
        /// </summary>
        public string Name { get { return "run"; } }
        #endregion
        
        #region metody
        /// <summary>
        /// Informacje o działaniu obsługiwane w programie nadrzędnym.
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>Informacje dla programisty</returns>
        public string GetDescription(bool defaultValue)
        {
            // With true this returns fixed help text. With false it describes the plugin that Run
            // resolved. Before activation succeeds, __RequestedPlugin is null and the fallback
            // text is returned.
            if (defaultValue)
                return "Umożliwia wywołanie określonej wtyczki";
            else if (__RequestedPlugin == null)
                return "Brak informacji o wtyczce";
            else if (!string.IsNullOrEmpty(__RequestedPlugin.ExecuterMode.Description))
                return __RequestedPlugin.ExecuterMode.Description;
            else
                return "Brak informacj o wywołaniu";
        }

        /// <summary>
        /// Informacja dla programisty dotycząca wywołania danego trybu wtyczki
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>Informacja dla programisty dotycząca wywołania danego trybu wtyczki</returns>
        public string GetArgumentHelpString(bool defaultValue)
        {
            // The false branch fills the n= and m= slots from the activated plugin's mode. Missing
            // plugin or empty mode text is replaced with placeholder text, so the help line always
            // has both parts.
            if (defaultValue)
                return __GetAdditionalArgumentHelpDescription("{NAZWA_WTYCZKI}", "{PARAMETRY_METODY_ODDZIELONE_PRZECINKIEM}");
            else
                return __RequestedPlugin != null ? __GetAdditionalArgumentHelpDescription(__RequestedPlugin.FileInfo.Name, string.IsNullOrEmpty(__RequestedPlugin.ExecuterMode.ModeParameters) ? "Brak informacji o trybie wywołania wtyczki" : __RequestedPlugin.ExecuterMode.ModeParameters) : __GetAdditionalArgumentHelpDescription("Brak informacji o wtyczce", "Brak informacji o trybie wywołania wtyczki");
        }

        /// <summary>
        /// Informacja dla programisty dotycząca przykładowego wywołania danego trybu wtyczki
        /// </summary>
        /// <param name="defaultValue">TRUE = wyświetlone zostaną informacje pomocnicze domyślnie przechowane w klasie. False = wyświetlone zostaną informacje pominowane przez programistę</param>
        /// <returns>Informacja dla programisty dotycząca przykładowego wywołania danego trybu wtyczki</returns>
        public string GetArgumentHelpUsageExample(bool defaultValue)
        {
            if (defaultValue)
                return __GetAdditionalArgumentHelpDescription("jakas_wtyczka {bez rozszeżenia pliku}", "\"ala ma kota\", 1, \"jaaka wartosc\"");
            else
                return __RequestedPlugin != null ? __GetAdditionalArgumentHelpDescription(__RequestedPlugin.FileInfo.Name, string.IsNullOrEmpty(__RequestedPlugin.ExecuterMode.ModeParametersExample) ? "Brak informacji o trybie przykładowego wywołania wtyczki" : __RequestedPlugin.ExecuterMode.ModeParametersExample) : __GetAdditionalArgumentHelpDescription("Brak informacji o wtyczce", "Brak informacji o trybie przykładowego wywołania wtyczki");
        }

        /// <summary>
        /// Uruchamia określony program e wskazaną przez uzytkownika wtyczką
        /// </summary>
        /// <param name="additionalParams">Dodatkowe parametry uruchomieniowe. Pierwsze dwa parametry muszą odwoływać się do argumentów realizowanych w tej klasie.</param>
        public void Run(string[] additionalParams)
        {
            // These parameters arrive without the leading o= option. Entry 0 must be n=<plugin>
            // and entry 1 must be m=<mode>, in that order.
            if (additionalParams.Length < 2)
                throw new ArgumentException("Wymagana minimalna liczba argumentów wynosi: 2");

            // ToArgument throws unless the entry splits into exactly one name and one value, e.g.
            // "n=myplugin".
            var pluginNameArgument = ArgumentInfo.ToArgument(additionalParams[0]);
            if (pluginNameArgument.Name != ARGUMENT_PLUGIN_NAME)
                throw new ArgumentException();

            //tutaj aktywuje podaną wtyczkę przez użytkownika.
            __RequestedPlugin = __ActivatePlugin(pluginNameArgument.Value);

            // The plugin is activated before the m= argument is checked. A bad mode argument
            // therefore still leaves __RequestedPlugin set, so the error help can show that
            // plugin's own mode details.
            var modeTypeArgument = ArgumentInfo.ToArgument(additionalParams[1]);
            if (modeTypeArgument.Name != ARGUMENT_MODE_TYPE_NAME)
                throw new ArgumentException("Błęda nazwa argumentu. Musi być: " + ARGUMENT_MODE_TYPE_NAME);
            if (string.IsNullOrEmpty(modeTypeArgument.Value))
                throw new ArgumentNullException("Argument '" + ARGUMENT_MODE_TYPE_NAME + "' nie posiada wartości");

            var modeType = modeTypeArgument.Value;

            // The two leading entries are not counted. For example, 5 entries leave 3 for the
            // mode, which fails if the mode requires 4.
            if (additionalParams.Length - 2 < __RequestedPlugin.ExecuterMode.MinimalAdditionalArgsCount)
                throw new ArgumentException("Przekazano zbyt małą liczbę wymagalnych przez tryb wtyczki argumentów (wymagana liczba: " + __RequestedPlugin.ExecuterMode.MinimalAdditionalArgsCount + ")");

            //tutaj powinien usunąc poczatkowe parametry (nazwa plikiu, nazwa trybu), bo one w niczym mu już nie pomogą - są teraz niepotrzebne!
            var pluginAdditionalParams = (additionalParams.Clone() as string[]).ToList();
            // This strips n= and m= so the mode receives only its own arguments. For example,
            // ["n=a","m=b","x"] becomes ["x"]. The list is a copy, so the caller's array is
            // unchanged.
            pluginAdditionalParams.RemoveRange(0,2);
            __RequestedPlugin.ExecuterMode.Run(pluginAdditionalParams.ToArray());
        }
        #endregion

        #endregion

        #region metody prywatne

        /// <summary>
        /// Dynamicznie generuje string opisujący parametry dodatkowe pomocniczo.
        /// </summary>
        /// <param name="pluginName">Nazwa wtyczki</param>
        /// <param name="methodParams">Nazwa parametrów przekazywanych do danej metody</param>
        /// <returns>String zawierający informacje pomocnicze</returns>
        private string __GetAdditionalArgumentHelpDescription(string pluginName, string methodParams)
        {
            // The n= then m= order matches the order Run requires, so the help shows a valid call
            // shape.
            var args = new[]
            {
                new ArgumentInfo(ARGUMENT_PLUGIN_NAME, pluginName),
                new ArgumentInfo(ARGUMENT_MODE_TYPE_NAME, methodParams),
            };

            return ArgumentInfo.ToString(args);
        }

        /// <summary>
        /// Aktywuje wybraną przez użytkownika wtyczkę
        /// </summary>
        /// <param name="pluginFileName">Nazwa pliku wtyczki, bez rozszerzenia</param>
        /// <returns>Informacje o wtyczce</returns>
        private PluginInfo __ActivatePlugin(string pluginFileName)
        {
            //tutaj ładuje wtyczki
            var pluginManager = new PluginManager();
            // Every plugin in the folder is loaded in ExecuterMode activation and stored in
            // PluginManager's static state. The lookup below only searches that stored set, so
            // loading must come first.
            var pluginDirectory = Common.Environment.GetPluginDirectory();
            PluginManager.SetPlugins(pluginManager.LoadPlugins(pluginDirectory, PluginManager.PluginObjectActivateType.IExecuterMode));

            //tutaj aktywuje wskazaną wtyczkę i zwracam ją jako wynik funkcji.
            var selectedPlugin = PluginManager.GetPluginByAssemblyName(pluginFileName);
            // A name with no loaded plugin ends the run here. The message includes the folder that
            // was searched.
            if (selectedPlugin == null)
                throw new Exception("Żądana wtyczka nie istnieje lub nie została aktywowana (sprawdź katalog wtyczek). Ściezka wtyczek to: " + pluginDirectory);

            // A plugin without an execution mode cannot be run, and Run dereferences ExecuterMode
            // without further checks.
            if (selectedPlugin.ExecuterMode == null)
                throw new Exception("Wtyczka nie posiada zaimplementowanego trybu uruchomieniowego!");

            return selectedPlugin;
        }

        #endregion
    }
}
