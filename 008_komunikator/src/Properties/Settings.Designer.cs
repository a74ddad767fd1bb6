namespace komunikator.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings) SettingsBase.Synchronized(new Settings()));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Adres, którego odpowiedź na ping świadczy o dostępie do internetu.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("8.8.8.8")]
        public string adresTestuInternetu
        {
            get { return ((string)(this["adresTestuInternetu"])); }
        }
    }
}
