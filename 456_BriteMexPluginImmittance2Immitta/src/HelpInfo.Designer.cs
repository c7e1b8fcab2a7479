namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.: the help topics
    ///   of the test modalities (a stand-alone (SA) and a PC-connected (PC) device topic each).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class HelpInfo {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal HelpInfo() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Immittance2.ImmittanceTestModalities.HelpInfo", typeof(HelpInfo).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to StrReflexDecaySA.
        /// </summary>
        internal static string StrReflexDecaySA {
            get {
                return ResourceManager.GetString("StrReflexDecaySA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strETFPPC.
        /// </summary>
        internal static string strETFPPC {
            get {
                return ResourceManager.GetString("strETFPPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strETFPSA.
        /// </summary>
        internal static string strETFPSA {
            get {
                return ResourceManager.GetString("strETFPSA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strManualTympPC.
        /// </summary>
        internal static string strManualTympPC {
            get {
                return ResourceManager.GetString("strManualTympPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strManualTympSA.
        /// </summary>
        internal static string strManualTympSA {
            get {
                return ResourceManager.GetString("strManualTympSA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strReflexDecayPC.
        /// </summary>
        internal static string strReflexDecayPC {
            get {
                return ResourceManager.GetString("strReflexDecayPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strReflexThresholdPC.
        /// </summary>
        internal static string strReflexThresholdPC {
            get {
                return ResourceManager.GetString("strReflexThresholdPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strReflexThresholdSA.
        /// </summary>
        internal static string strReflexThresholdSA {
            get {
                return ResourceManager.GetString("strReflexThresholdSA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strTympScreeningPC.
        /// </summary>
        internal static string strTympScreeningPC {
            get {
                return ResourceManager.GetString("strTympScreeningPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strTympScreeningSA.
        /// </summary>
        internal static string strTympScreeningSA {
            get {
                return ResourceManager.GetString("strTympScreeningSA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strYMonitorPC.
        /// </summary>
        internal static string strYMonitorPC {
            get {
                return ResourceManager.GetString("strYMonitorPC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to strYMonitorSA.
        /// </summary>
        internal static string strYMonitorSA {
            get {
                return ResourceManager.GetString("strYMonitorSA", resourceCulture);
            }
        }
    }
}
