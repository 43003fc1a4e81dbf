namespace FendeVel.Utilities.WPF.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FendeVel.Utilities.WPF.Properties.Resources", typeof(Resources).Assembly);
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

        /// <summary>Looks up a localized string similar to Calculation of waiting time.</summary>
        internal static string Calculation_of_waiting_time {
            get {
                return ResourceManager.GetString("Calculation_of_waiting_time", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Failed to generate the report.</summary>
        internal static string FailedToGenerateReport {
            get {
                return ResourceManager.GetString("FailedToGenerateReport", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Open the file.</summary>
        internal static string Open_the_file {
            get {
                return ResourceManager.GetString("Open_the_file", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Open the folder.</summary>
        internal static string Open_the_folder {
            get {
                return ResourceManager.GetString("Open_the_folder", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Operation was cancelled.</summary>
        internal static string Operation_was_cancelled {
            get {
                return ResourceManager.GetString("Operation_was_cancelled", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Report.</summary>
        internal static string str_Report {
            get {
                return ResourceManager.GetString("str_Report", resourceCulture);
            }
        }

        /// <summary>Looks up a localized string similar to Report template not found.</summary>
        internal static string TemplateNotFound {
            get {
                return ResourceManager.GetString("TemplateNotFound", resourceCulture);
            }
        }
    }
}
