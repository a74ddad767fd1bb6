/*
 * Keeps the scanner's port name in a DataSet XML file whose path Common.Environment derives from
 * this type. ReadConfig loads the file and takes the port name from the first row of table
 * Scanner. WriteConfig rebuilds the file from scratch with that single row.
 */
using System.Data;
using System.IO;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    /// <summary>
    /// Konfiguracja wtyczki skanera: plik XML zbioru danych (tabela Scanner z nazwą portu) w katalogu
    /// konfiguracji wtyczek, jak konfiguracja aplikacji.
    /// </summary>
    public class RegistrationCardScannerDecoderConfig
    {
        private static string __ConfigFilePath
        {
            get { return Common.Environment.GetPluginConfigFilePath(typeof(RegistrationCardScannerDecoderConfig)); }
        }

        public class ScannerRow
        {
            public string port_name { get; private set; }

            public static ScannerRow ReadConfig()
            {
                DataSet config = new DataSet("RegistrationCardScannerDecoderConfig");
                config.ReadXml(__ConfigFilePath);
                // Expects the file to hold table Scanner with at least one row; any further rows
                // are ignored.
                return new ScannerRow { port_name = config.Tables["Scanner"].Rows[0]["port_name"].ToString() };
            }

            public static void WriteConfig(string portName)
            {
                DataSet config = new DataSet("RegistrationCardScannerDecoderConfig");
                DataTable scanner = config.Tables.Add("Scanner");
                scanner.Columns.Add("port_name");
                scanner.Rows.Add(portName);
                // Created first because WriteXml does not create missing folders.
                Directory.CreateDirectory(Common.Environment.GetPluginConfigDirectory());
                config.WriteXml(__ConfigFilePath);
            }
        }
    }
}
