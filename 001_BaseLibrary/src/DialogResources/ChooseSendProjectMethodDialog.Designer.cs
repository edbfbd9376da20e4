namespace BaseLibrary.DialogResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ChooseSendProjectMethodDialog {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ChooseSendProjectMethodDialog() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BaseLibrary.DialogResources.ChooseSendProjectMethodDialog", typeof(ChooseSendProjectMethodDialog).Assembly);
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
        ///   Looks up a localized string similar to Das gepackte Projekt ist {0:0.##} MB groß. Wie möchten Sie es an den Support senden?.
        /// </summary>
        internal static string DESCRIPTION_LABEL {
            get {
                return ResourceManager.GetString("DESCRIPTION_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dateitransfer-Manager nicht installiert.
        /// </summary>
        internal static string FTM_NOT_INSTALLED_SUFFIX {
            get {
                return ResourceManager.GetString("FTM_NOT_INSTALLED_SUFFIX", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Outlook nicht installiert.
        /// </summary>
        internal static string OUTLOOK_NOT_INSTALLED_SUFFIX {
            get {
                return ResourceManager.GetString("OUTLOOK_NOT_INSTALLED_SUFFIX", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to empfohlen.
        /// </summary>
        internal static string RECOMMENDED_SUFFIX {
            get {
                return ResourceManager.GetString("RECOMMENDED_SUFFIX", resourceCulture);
            }
        }
    }
}
