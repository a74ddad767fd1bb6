namespace Program.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;

    // Application-scoped: set for a machine in Umowy.exe.config (AppSettingManager reads them by name).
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

        [ApplicationScopedSetting]
        [DefaultSettingValue("(local)")]
        public string sqlSerwer
        {
            get { return ((string)(this["sqlSerwer"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("nex")]
        public string sqlBaza
        {
            get { return ((string)(this["sqlBaza"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public string sqlLogowanie
        {
            get { return ((string)(this["sqlLogowanie"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("sa")]
        public string sqlUser
        {
            get { return ((string)(this["sqlUser"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string sqlPass
        {
            get { return ((string)(this["sqlPass"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ProgramSymbolZlec
        {
            get { return ((string)(this["ProgramSymbolZlec"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("Tryb samodzielny VeldaniaNEX")]
        public string programWspolpraca
        {
            get { return ((string)(this["programWspolpraca"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int enovaMagazynId
        {
            get { return ((int)(this["enovaMagazynId"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string enovaPodmiot
        {
            get { return ((string)(this["enovaPodmiot"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string enovaOperator
        {
            get { return ((string)(this["enovaOperator"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("800, 500")]
        public global::System.Drawing.Size OknoSprzedazFV
        {
            get { return ((global::System.Drawing.Size)(this["OknoSprzedazFV"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool OknoSprzedazFVDrukujPoZapisie
        {
            get { return ((bool)(this["OknoSprzedazFVDrukujPoZapisie"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int rezerwacjeStatusPoSprzedaz
        {
            get { return ((int)(this["rezerwacjeStatusPoSprzedaz"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string programUzytkownikNazwiskoImie
        {
            get { return ((string)(this["programUzytkownikNazwiskoImie"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string programUzytkownikHaslo
        {
            get { return ((string)(this["programUzytkownikHaslo"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool SubiektUruchamianie
        {
            get { return ((bool)(this["SubiektUruchamianie"])); }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("MAG")]
        public string SubiektMagazynSymbol
        {
            get { return ((string)(this["SubiektMagazynSymbol"])); }
        }
    }
}
