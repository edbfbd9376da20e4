namespace BaseLibrary {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BaseLibrary.TextResource", typeof(TextResource).Assembly);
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
        ///   Looks up a localized string similar to Das Verzeichnis der Cyviza Basiskomponenten wurde nicht gefunden..
        /// </summary>
        internal static string COULD_NOT_FIND_BASE_COMPONENT_DIR {
            get {
                return ResourceManager.GetString("COULD_NOT_FIND_BASE_COMPONENT_DIR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Datei &quot;{0}&quot; ist schreibgeschützt..
        /// </summary>
        internal static string FILE_IS_READ_ONLY {
            get {
                return ResourceManager.GetString("FILE_IS_READ_ONLY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Die Datei &quot;{0}&quot; wurde nicht gefunden..
        /// </summary>
        internal static string FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("FILE_NOT_FOUND", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gesamtes Einzugsgebiet.
        /// </summary>
        internal static string GLOBAL_DRAINAGE_AREA {
            get {
                return ResourceManager.GetString("GLOBAL_DRAINAGE_AREA", resourceCulture);
            }
        }
    }
}
