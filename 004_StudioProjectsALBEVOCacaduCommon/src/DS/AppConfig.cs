using System;
using System.Data;

namespace Studio.Projects.ALBEVO.Cacadu.Common.DS
{
    /// <summary>
    /// Konfiguracja aplikacji: plik XML zbioru danych AppConfig (tabele Env i Plugin) obok programu
    /// (Environment.GetAppConfigFilePath()).
    /// </summary>
    public class AppConfig
    {
        private static DataSet __Read()
        {
            DataSet config = new DataSet("AppConfig");
            config.ReadXml(Environment.GetAppConfigFilePath());
            return config;
        }

        /// <summary>
        /// Ustawienia środowiska (tabela Env, pierwszy wiersz).
        /// </summary>
        public class EnvRow
        {
            public string app_name { get; private set; }

            public static EnvRow ReadConfig()
            {
                DataRow row = __Read().Tables["Env"].Rows[0];
                return new EnvRow { app_name = row["app_name"].ToString() };
            }
        }

        /// <summary>
        /// Ustawienia jednej wtyczki (tabela Plugin): nazwa jej zestawu i widoczność w programie.
        /// </summary>
        public class PluginRow
        {
            public string name { get; private set; }
            public bool visible { get; private set; }

            internal PluginRow(DataRow row)
            {
                name = row["name"].ToString();
                visible = Convert.ToBoolean(row["visible"]);
            }
        }

        public class PluginDataTable
        {
            private DataTable __table;

            public static PluginDataTable ReadConfig()
            {
                return new PluginDataTable { __table = __Read().Tables["Plugin"] };
            }

            public PluginRow FindByname(string name)
            {
                if (__table == null)
                    return null;

                foreach (DataRow row in __table.Rows)
                {
                    if (row["name"].ToString() == name)
                        return new PluginRow(row);
                }
                return null;
            }
        }
    }
}
