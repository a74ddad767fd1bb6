/*
 * Builds the application's display caption from the entry assembly's metadata plus an optional
 * environment name read from the app config. It uses that caption as the title of standard message
 * boxes and resolves paths under the entry assembly's directory for the plugin folder, its lib and
 * config subfolders, per-plugin files and the app config file. Assembly metadata is read once and
 * cached, while the config is reread on every call. The path helpers stack: plugin directory, then
 * subdirectory, then file name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Studio.Projects.ALBEVO.Cacadu.Common.DS;
using Studio.Projects.ALBEVO.Cacadu.Common.Properties;
using Studio.Reflection;
using Studio.Text;

namespace Studio.Projects.ALBEVO.Cacadu.Common
{
    public class Environment
    {
        /// <summary>
        /// Cached entry-assembly metadata, filled on the first GetAssemblyInfo call and reused
        /// afterwards; IsSet tells whether it has been filled yet.
        /// </summary>
        private static AssemblyInfoReaderResult __AssemblyReaderResult;

        public static AssemblyInfoReaderResult GetAssemblyInfo()
        {
            if (!__AssemblyReaderResult.IsSet())
            {
                AssemblyInfoReader reader = new AssemblyInfoReader();
                __AssemblyReaderResult = reader.GetEntryAssemblyInfo();
            }

            AssemblyInfoReaderResult result = __AssemblyReaderResult;

            string env_name = string.Empty;

            // Any failure reading the config leaves env_name empty, so the caption falls back to
            // the bare product name instead of throwing.
            try
            {
                AppConfig.EnvRow row = AppConfig.EnvRow.ReadConfig();
                env_name = row.app_name.Trim();
            }
            catch (Exception)
            {
            }

            // Example: product "Cacadu" with app_name " Test " gives "Cacadu Test"; an empty or
            // whitespace-only app_name gives just "Cacadu".
            string product = string.IsNullOrEmpty(env_name) ? result.Product : result.Product + " " + env_name;

            // A new result is returned so the cached value keeps the plain product name and the
            // suffix is not appended again on later calls.
            return new AssemblyInfoReaderResult(
                product,
                result.Version,
                result.FileVersion,
                result.Copyright,
                result.Company,
                result.Trademark,
                result.Title,
                result.Description,
                result.Culture);
        }

        public static DialogResult ShowAppErrorOkMessageBox(string message)
        {
            // Each call rebuilds the caption, so the title follows the current config.
            return MessageBox.Show(message, GetAssemblyInfo().Product, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowAppWarningOkMessageBox(string message)
        {
            return MessageBox.Show(message, GetAssemblyInfo().Product, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowAppInformationOkMessageBox(string message)
        {
            return MessageBox.Show(message, GetAssemblyInfo().Product, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowAppQuestionYesNoMessageBox(string message)
        {
            return MessageBox.Show(message, GetAssemblyInfo().Product, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static string GetPluginDirectory()
        {
            // Anchored to the entry assembly's location, not the working directory.
            string app_dir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            return Path.Combine(app_dir, Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.PLUGIN_DIR_NAME);
        }

        public static string GetPluginLibDirectory()
        {
            return Path.Combine(Environment.GetPluginDirectory(), Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.PLUGIN_LIB_DIR_NAME);
        }

        public static string GetPluginLibFilePath(string fileName)
        {
            // Lib files always take ".xml", while config files take the extension from resources.
            return Path.Combine(Environment.GetPluginLibDirectory(), fileName + ".xml");
        }

        public static string GetPluginLibFilePath(Type type)
        {
            // Uses the simple name of the assembly defining the type, so all types from one plugin
            // assembly map to the same file.
            string plugin_name = Assembly.GetAssembly(type).GetName().Name;
            return Environment.GetPluginLibFilePath(plugin_name);
        }

        public static string GetPluginConfigDirectory()
        {
            return Path.Combine(Environment.GetPluginDirectory(), Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.PLUGIN_CONFIG_DIR_NAME);
        }

        public static string GetPluginConfigFilePath(string fileName)
        {
            return Path.Combine(Environment.GetPluginConfigDirectory(), fileName + Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.CONFIG_FILE_EXTENSION);
        }

        public static string GetPluginConfigFilePath(Type type)
        {
            string plugin_name = Assembly.GetAssembly(type).GetName().Name;
            return Environment.GetPluginConfigFilePath(plugin_name);
        }

        public static string GetAppConfigFilePath()
        {
            string app_dir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // The app config sits beside the executable rather than in the plugin folder.
            return Path.Combine(app_dir, Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.CONFIG_FILE_NAME + Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources.CONFIG_FILE_EXTENSION);
        }
    }//end-class
}//end-namespace
