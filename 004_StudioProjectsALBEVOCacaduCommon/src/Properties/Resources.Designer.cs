namespace Studio.Projects.ALBEVO.Cacadu.Common.Properties {

    /// <summary>
    ///   Zasoby ze ścisłą kontrolą typów (nazwy katalogów i plików konfiguracji, komunikaty).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Studio.Projects.ALBEVO.Cacadu.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string PLUGIN_DIR_NAME {
            get { return ResourceManager.GetString("PLUGIN_DIR_NAME", Culture); }
        }

        public static string PLUGIN_LIB_DIR_NAME {
            get { return ResourceManager.GetString("PLUGIN_LIB_DIR_NAME", Culture); }
        }

        public static string PLUGIN_CONFIG_DIR_NAME {
            get { return ResourceManager.GetString("PLUGIN_CONFIG_DIR_NAME", Culture); }
        }

        public static string CONFIG_FILE_NAME {
            get { return ResourceManager.GetString("CONFIG_FILE_NAME", Culture); }
        }

        public static string CONFIG_FILE_EXTENSION {
            get { return ResourceManager.GetString("CONFIG_FILE_EXTENSION", Culture); }
        }

        public static string PROBA_URUCHOMIENIA_DRUGIEJ_INSTANCJI_APLIKACJI {
            get { return ResourceManager.GetString("PROBA_URUCHOMIENIA_DRUGIEJ_INSTANCJI_APLIKACJI", Culture); }
        }
    }
}
