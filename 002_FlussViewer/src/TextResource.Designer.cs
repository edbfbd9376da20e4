namespace FlussViewer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FlussViewer.TextResource", typeof(TextResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to automatisch.
        /// </summary>
        internal static string AUTOMATIC_LABEL {
            get {
                return ResourceManager.GetString("AUTOMATIC_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die in der Befehlszeile angegebene Projektdatei &quot;{0}&quot; wurde nicht gefunden..
        /// </summary>
        internal static string ERROR_CMD_LINE_FILE_MISSING {
            get {
                return ResourceManager.GetString("ERROR_CMD_LINE_FILE_MISSING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Der Datenbanktreiber für diese Projektdatenbank ist nicht installiert..
        /// </summary>
        internal static string ERROR_MISSING_PROVIDER {
            get {
                return ResourceManager.GetString("ERROR_MISSING_PROVIDER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Hilfe konnte nicht angezeigt werden: {0}.
        /// </summary>
        internal static string ERROR_SHOWING_HELP {
            get {
                return ResourceManager.GetString("ERROR_SHOWING_HELP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fluss-Projekte (*.fdbs;*.rdbs;*.mdbs;*.mdb;*.fdb)|*.fdbs;*.rdbs;*.mdbs;*.mdb;*.fdb|SQLite-Projekte (*.fdbs;*.rdbs;*.mdbs)|*.fdbs;*.rdbs;*.mdbs|Access-Projekte (*.mdb;*.fdb)|*.mdb;*.fdb|Alle Dateien (*.*)|*.*.
        /// </summary>
        internal static string FLUSS_PROJECT_FILTER {
            get {
                return ResourceManager.GetString("FLUSS_PROJECT_FILTER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Höhenwerte sind ungültig. Geben Sie Zahlen getrennt durch / ; oder | ein..
        /// </summary>
        internal static string HEIGHT_VALUES_ERROR {
            get {
                return ResourceManager.GetString("HEIGHT_VALUES_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Der minimale Grenzwert muss kleiner als der maximale Grenzwert sein..
        /// </summary>
        internal static string MIN_MAX_LIMIT_VALUES_ERROR {
            get {
                return ResourceManager.GetString("MIN_MAX_LIMIT_VALUES_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Das Projekt enthält keine Berechnungsergebnisse..
        /// </summary>
        internal static string NO_CALCULATION_RESULTS {
            get {
                return ResourceManager.GetString("NO_CALCULATION_RESULTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fluss-Projekt öffnen.
        /// </summary>
        internal static string OPEN_PROJECT_TITLE {
            get {
                return ResourceManager.GetString("OPEN_PROJECT_TITLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Berechnungsergebnisse werden geladen....
        /// </summary>
        internal static string PROGRESS_DIALOG_CAPTION {
            get {
                return ResourceManager.GetString("PROGRESS_DIALOG_CAPTION", resourceCulture);
            }
        }
    }
}
