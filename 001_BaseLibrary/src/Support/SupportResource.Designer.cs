namespace BaseLibrary.Support {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SupportResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SupportResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BaseLibrary.Support.SupportResource", typeof(SupportResource).Assembly);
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
        ///   Looks up a localized string similar to Der Dateitransfer-Manager wurde nicht gefunden..
        /// </summary>
        internal static string COULD_NOT_FIND_FTM_EXE {
            get {
                return ResourceManager.GetString("COULD_NOT_FIND_FTM_EXE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Das Fernwartungsprogramm wurde nicht gefunden..
        /// </summary>
        internal static string COULD_NOT_FIND_TEAMVIEWER_EXE {
            get {
                return ResourceManager.GetString("COULD_NOT_FIND_TEAMVIEWER_EXE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei der Schemaaktualisierung.
        /// </summary>
        internal static string DB800_UPDATE_ERROR_SUBJECT {
            get {
                return ResourceManager.GetString("DB800_UPDATE_ERROR_SUBJECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei der Konvertierung nach SQLite.
        /// </summary>
        internal static string SQLITE_CONVERSION_ERROR_SUBJECT {
            get {
                return ResourceManager.GetString("SQLITE_CONVERSION_ERROR_SUBJECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die E-Mail an den Support konnte nicht erstellt werden: {0}.
        /// </summary>
        internal static string SEND_MAIL_TO_SUPPORT_ERROR {
            get {
                return ResourceManager.GetString("SEND_MAIL_TO_SUPPORT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Das Projekt wird gepackt....
        /// </summary>
        internal static string ZIP_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("ZIP_PROGRESS_TITLE", resourceCulture);
            }
        }
    }
}
