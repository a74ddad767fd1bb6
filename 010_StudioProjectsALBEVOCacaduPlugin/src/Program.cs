using System;
using System.ComponentModel;
using Studio.Projects.ALBEVO.Cacadu.Common;
using Studio.Projects.ALBEVO.Cacadu.Common.Licensing;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Admin.ArgumentOption;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Admin
{
    /// <summary>
    /// Główna klasa
    /// </summary>
    //ustawia licencjonowanie
    [LicenseProvider(typeof(LicenseProviderExt))]
    class Program
    {
        /// <summary>
        /// Główna funkcja programu - punkt wyjścia załadowanej aplikacji.
        /// </summary>
        /// <param name="args">Dodatkowe parametry uruchomieniowe.</param>
        [STAThread]
        static void Main(string[] args)
        {
            // The single-instance check runs before licensing. The key wait keeps the message
            // visible before the process exits.
            if (SingleApplication.IsAlreadyRunning())
            {
                Console.Write(Common.Properties.Resources.PROBA_URUCHOMIENIA_DRUGIEJ_INSTANCJI_APLIKACJI);
                Console.ReadKey();
                return;
            }
            
            //poniżej weryfikacja licencjonowania
            if (!__IsLicenseValid())
            {
                // The licence message was already printed by __IsLicenseValid. This wait only
                // holds the console open.
                Console.ReadKey();
                return;
            }
            
            //jeśli licencja nie jest zatwierdzona to nie uruchamia ani skryptu ani pluginów. Cacadu po prostu nie działa!
            PluginArgument plugins = null;
            Exception exception = null;

            // Any parsing failure yields null here: no arguments, a malformed or missing o=, or an
            // unknown option. That case always prints general help, and the exception is not
            // shown.
            try { plugins = new PluginArgument(args); }
            catch (Exception ex) { exception = ex; }

            if (plugins == null)
            {
                Console.Write(PluginArgument.GetArgumentHelpString());
                return;
            }

            // These are all console arguments except the leading o= one.
            var additionalParams = plugins.GetAdditionalArgumentList();

            //rozpoczyna wywoływanie wtyczki
            Console.Write("Program został uruchomiony!\n\n");

            var isError = false;
            // A failure is shown with help for the running option. Only then does the program wait
            // for a key, so a successful run exits without pausing.
            try { plugins.RunningOption.Run(additionalParams); }
            catch (Exception ex) { exception = ex; __DisplayError(exception, plugins.RunningOption); isError = true; }

            Console.Write("Program zakończył działanie!");
            Console.WriteLine();
            
            if(!isError)
                return;

            Console.ReadKey();
        }

        /// <summary>
        /// Wyświetla informacje o wystąpieniu błęu
        /// </summary>
        /// <param name="exception">Exception wskazujący błąd, który wystąpić miał</param>
        /// <param name="argumentOption">Informacje o tym jaki został uruchomiony proces.</param>
        private static void __DisplayError(Exception exception, IArgumentOption argumentOption)
        {
            // The general help is printed first. Then the running option's help with defaultValue
            // false, which reflects the plugin Run resolved, if any.
            Console.WriteLine("Wystąpił błąd: " + exception.Message);
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine(exception.StackTrace);
            Console.WriteLine();
            Console.Write(PluginArgument.GetArgumentHelpString());

            Console.WriteLine("--- AKTUALNE WYWOŁANIE WTYCZKI ---");
            Console.WriteLine();
            Console.Write(PluginArgument.GetArgumentHelpString(argumentOption, false));
            Console.WriteLine();
        }

        /// <summary>
        /// Metoda sprawdza czy program poprawnie zweryfikował licencję. Jeśli tak to nie ma komunikatu ale jeśli licencja jest niepoprawna zostanie wyświetlony odpowiedni komunikat (w postaci exception.Message)
        /// </summary>
        /// <returns>TRUE - licencja poprawna, FALSE - licencja niepoprawna - niepoprawne działanie programu</returns>
        private static bool __IsLicenseValid()
        {
            //tutaj obsługuje licencjonowanie.
            try
            {
                // LicenseManager.Validate uses the LicenseProvider attribute on Program and throws
                // when no valid licence is granted. Any exception counts as an invalid licence and
                // its message is printed.
                LicenseManager.Validate(typeof(Program));
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return false;
            }

            return true;
        }
    }
}
