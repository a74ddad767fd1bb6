using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.ArgumentOption;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Admin
{
    /// <summary>
    /// Parses the leading o=&lt;option&gt; console argument, picks the matching option and keeps a
    /// copy of all arguments for that option.
    /// </summary>
    public class PluginArgument
    {
        #region stale

        /// <summary>
        /// The first console argument must use this name, e.g. "o=run".
        /// </summary>
        public const string ARGUMENT_OPTION_NAME = "o";

        #endregion

        #region prywatne zmienne

        /// <summary>
        /// Przechowuje informacje o wszyskich dostępnych argumentach, które zostały przekazane do programu 
        /// </summary>
        private string[] __ConsoleArgumentArgs;

        /// <summary>
        /// This is set only by __SetRunningOption. After a successful constructor it is never null.
        /// </summary>
        private IArgumentOption __RunningOption;
        #endregion

        #region właściwości

        public IArgumentOption RunningOption
        {
            get { return __RunningOption; }
        }
        #endregion

        #region konstruktor

        /// <summary>
        /// Tworzy nową instancję klasy
        /// </summary>
        /// <param name="args">Dodatkowe argumenty konsolowe</param>
        public PluginArgument(string[] args)
        {
            //określanie czy dane dodatkowe argumenty zostały przekazane. 
            __SetRunningOption(args);

            //tutaj przechowuje wszyskie argumenty
            __ConsoleArgumentArgs = args.Clone() as string[];
        }

        #endregion

        #region metody
        /// <summary>
        /// Zwraca  listę argumentów w postaci tablicy stringów (przekazanych do pobranej wtyczki)
        /// </summary>
        /// <returns>Lista argumentów, które zostały przekazane do aplikacji.</returns>
        public string[] GetAdditionalArgumentList()
        {
            var list = new string[0];

            // The leading o= argument is dropped. With one argument or none, the result is an
            // empty array. For example, ["o=run","n=p","m=x"] gives ["n=p","m=x"].
            if (__ConsoleArgumentArgs.Length > 1)
            {
                var temp = (__ConsoleArgumentArgs.Clone() as string[]).ToList();
                temp.RemoveAt(0);

                list = temp.ToArray();
            }

            return list;
        }

        /// <summary>
        /// Pomoc co do parametrów uruchomieniowych
        /// </summary>
        /// <returns>Informacja w postaci stringa</returns>
        public static string GetArgumentHelpString()
        {
            // Each option here is a fresh instance, so its help uses default texts. The entries
            // are numbered from 1.
            var usageInfo = __GetAvailableOptions();

            string message = "\nDostępne opcje programu:\n\n";
            var i = 1;
            foreach (var usage in usageInfo)
            {
                message += i + ". " + GetArgumentHelpString(usage);
                i++;
            }

            return message;
        }

        /// <summary>
        /// Uzyskanie informacji o danej opcji programu
        /// </summary>
        /// <param name="argumentOption">Klasa z danej opcji programu</param>
        /// <param name="defaultValue">Czy używać defaultowego informowania</param>
        /// <returns>Informacja w postaci stringa</returns>
        public static string GetArgumentHelpString(IArgumentOption argumentOption, bool defaultValue = true)
        {
            var message = string.Empty;
            var example = string.Empty;

            // The parameter and example sections are omitted when the option returns null or empty
            // text for them.
            if (!string.IsNullOrEmpty(argumentOption.GetArgumentHelpString(defaultValue)))
                message = "- Dodatkowe parametry opcji: " + argumentOption.GetArgumentHelpString(defaultValue) + "\n\n";

            if (!string.IsNullOrEmpty(argumentOption.GetArgumentHelpUsageExample(defaultValue)))
                example = "- Przykład zastosowania opcji: " + __GetArgumentUsage(argumentOption.Name) + " " + argumentOption.GetArgumentHelpUsageExample(defaultValue) + "\n\n";

            // The heading is the option argument itself, e.g. "o=run", followed by the description
            // between asterisks.
            return __ToArgument(argumentOption.Name) + "\n\n*** " + argumentOption.GetDescription(defaultValue) + " *** \n\n" + message + example;
        }

        #region metody prywatne

        /// <summary>
        /// Pobiera wszyskie dostępne opcje programu
        /// </summary>
        /// <returns>Lista obiektów pochodnych w stosunku do IArgumentOption </returns>
        private static List<IArgumentOption> __GetAvailableOptions()
        {
            //tutaj tworzy się lista dostepnych opcji programu.
            var list = new List<IArgumentOption>
                { 
                    new ArgumentOption.PluginArgumentOptionRun()
                };

            return list;
        }

        /// <summary>
        /// Definuje dodatkowe argumenty wywołaniowe, które zostały przekazane do programu
        /// </summary>
        /// <param name="args">Dodatkowe argumenty uruchomieniowe</param>
        private void __SetRunningOption(string[] args)
        {
            // Every failure here throws ArgumentException, which Main turns into printing the
            // general help.
            if (args.Length < 1)
                throw new System.ArgumentException();

            var arg = ArgumentInfo.ToArgument(args[0]);
            if (arg.Name != ARGUMENT_OPTION_NAME)
                throw new System.ArgumentException();

            // Names are matched exactly and case-sensitively, and the first match wins. The chosen
            // instance is kept, so the state that Run sets is still visible later when errors are
            // displayed.
            var argumentOptions = __GetAvailableOptions();
            foreach (var argumentOption in argumentOptions)
            {
                if (argumentOption.Name != arg.Value) continue;

                __RunningOption = argumentOption;
                break;
            }

            if (__RunningOption == null)
                 throw new System.ArgumentException();
        }

        #region 'wskaźniki' do klasy

        /// <summary>
        /// Tworzy klasę dla informacji o argumencie - na podstwie wartości
        /// </summary>
        /// <param name="value">Wartość argumentu</param>
        /// <returns>ArgumentInfo - przekazane 'name', oraz value jako przekazany string</returns>
        private static ArgumentInfo __ToArgument(string value)
        {
            return new ArgumentInfo(ARGUMENT_OPTION_NAME, value);
        }

        /// <summary>
        /// Zwraca string wywołujący opcję obsługiwaną przez program nadrzędny
        /// </summary>
        /// <param name="value">wartość argumentu porządkowanego zewnętrznie</param>
        /// <returns>informacja w postaci stringa</returns>
        private static string __GetArgumentUsage(string value)
        {
            // The example starts with the entry assembly's file name, e.g. "Tool.exe o=run".
            return Path.GetFileName(Assembly.GetEntryAssembly().Location) + " " + __ToArgument(value);
        }
        #endregion

        #endregion
        #endregion
    }
}
