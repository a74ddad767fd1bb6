using System;
using System.Data.SqlClient;

namespace Program
{
    /// <summary>
    /// The program's application settings read by name, as they stand now.
    /// </summary>
    public static class AppSettingManager
    {
        public static string GetApplicationSettingActual(string name)
        {
            return Convert.ToString(Properties.Settings.Default[name]);
        }

        /// <summary>
        /// The connection to the rental database from the SQL settings; sqlLogowanie "True" is Windows
        /// authentication, otherwise the stored SQL user and password.
        /// </summary>
        public static string PolaczenieSql()
        {
            SqlConnectionStringBuilder polacz = new SqlConnectionStringBuilder();
            polacz.DataSource = GetApplicationSettingActual("sqlSerwer");
            polacz.InitialCatalog = GetApplicationSettingActual("sqlBaza");
            if (GetApplicationSettingActual("sqlLogowanie") == "True")
                polacz.IntegratedSecurity = true;
            else
            {
                polacz.UserID = GetApplicationSettingActual("sqlUser");
                polacz.Password = GetApplicationSettingActual("sqlPass");
            }
            return polacz.ConnectionString;
        }
    }
}
