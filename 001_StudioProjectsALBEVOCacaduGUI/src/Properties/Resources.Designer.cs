namespace Studio.Projects.ALBEVO.Cacadu.Properties {

    /// <summary>
    ///   Zasoby ze ścisłą kontrolą typów (komunikaty i obrazki okna głównego).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Studio.Projects.ALBEVO.Cacadu.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CZY_ZAKONCZYC_PRACE_Z_PROGRAMEM {
            get { return ResourceManager.GetString("CZY_ZAKONCZYC_PRACE_Z_PROGRAMEM", Culture); }
        }

        internal static string DANE_ZOSTALY_ZAPISANE {
            get { return ResourceManager.GetString("DANE_ZOSTALY_ZAPISANE", Culture); }
        }

        internal static string DANE_ZOSTALY_PRZESLANE_DO_DRUKARKI {
            get { return ResourceManager.GetString("DANE_ZOSTALY_PRZESLANE_DO_DRUKARKI", Culture); }
        }

        internal static System.Drawing.Bitmap image_no_image_100x100 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("image_no_image_100x100", Culture))); }
        }

        internal static System.Drawing.Bitmap application {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("application", Culture))); }
        }
    }
}
