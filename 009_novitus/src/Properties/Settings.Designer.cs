namespace novitus.Properties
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

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string com
        {
            get { return ((string)(this["com"])); }
            set { this["com"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ip
        {
            get { return ((string)(this["ip"])); }
            set { this["ip"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string port
        {
            get { return ((string)(this["port"])); }
            set { this["port"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Połączenie przez COM/USB")]
        public string rodzajPolaczenia
        {
            get { return ((string)(this["rodzajPolaczenia"])); }
            set { this["rodzajPolaczenia"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("23%")]
        public string stawkaA
        {
            get { return ((string)(this["stawkaA"])); }
            set { this["stawkaA"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("8%")]
        public string stawkaB
        {
            get { return ((string)(this["stawkaB"])); }
            set { this["stawkaB"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5%")]
        public string stawkaC
        {
            get { return ((string)(this["stawkaC"])); }
            set { this["stawkaC"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3%")]
        public string stawkaD
        {
            get { return ((string)(this["stawkaD"])); }
            set { this["stawkaD"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0%")]
        public string stawkaE
        {
            get { return ((string)(this["stawkaE"])); }
            set { this["stawkaE"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("zw")]
        public string stawkaF
        {
            get { return ((string)(this["stawkaF"])); }
            set { this["stawkaF"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ue")]
        public string stawkaG
        {
            get { return ((string)(this["stawkaG"])); }
            set { this["stawkaG"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool nipOdbiorcy
        {
            get { return ((bool)(this["nipOdbiorcy"])); }
            set { this["nipOdbiorcy"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool otworzSzuflade
        {
            get { return ((bool)(this["otworzSzuflade"])); }
            set { this["otworzSzuflade"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool inicjaly
        {
            get { return ((bool)(this["inicjaly"])); }
            set { this["inicjaly"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool bezPolskichZnakow
        {
            get { return ((bool)(this["bezPolskichZnakow"])); }
            set { this["bezPolskichZnakow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int czasOczekiwanie
        {
            get { return ((int)(this["czasOczekiwanie"])); }
            set { this["czasOczekiwanie"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Kodowanie - CP1250")]
        public string kodowanieZnaki
        {
            get { return ((string)(this["kodowanieZnaki"])); }
            set { this["kodowanieZnaki"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool skracaj
        {
            get { return ((bool)(this["skracaj"])); }
            set { this["skracaj"] = value; }
        }
    }
}
