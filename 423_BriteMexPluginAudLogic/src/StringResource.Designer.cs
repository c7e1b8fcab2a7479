namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal StringResource() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Logic.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The connection to the audiometer control panel was lost..
        /// </summary>
        internal static string ACPLostConnection {
            get {
                return ResourceManager.GetString("ACPLostConnection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Air conduction requirements are not fulfilled..
        /// </summary>
        internal static string AcIncomplete {
            get {
                return ResourceManager.GetString("AcIncomplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Air conduction is missing..
        /// </summary>
        internal static string AcMissing {
            get {
                return ResourceManager.GetString("AcMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bone conduction is missing..
        /// </summary>
        internal static string BcMissing {
            get {
                return ResourceManager.GetString("BcMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bone conduction requirements are not fulfilled..
        /// </summary>
        internal static string BcRequirementsNotFulfilled {
            get {
                return ResourceManager.GetString("BcRequirementsNotFulfilled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not test, did not test and no response are limited to {0} %; {1} % are used..
        /// </summary>
        internal static string CntDntNrLimitExceeded {
            get {
                return ResourceManager.GetString("CntDntNrLimitExceeded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loudness Scaling.
        /// </summary>
        internal static string LoudnessScaling {
            get {
                return ResourceManager.GetString("LoudnessScaling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Store loudness scaling.
        /// </summary>
        internal static string LoudnessScalingStore {
            get {
                return ResourceManager.GetString("LoudnessScalingStore", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manual entries are limited to {0} %; {1} % are entered manually..
        /// </summary>
        internal static string ManualEntryExceeded {
            get {
                return ResourceManager.GetString("ManualEntryExceeded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MCL is missing..
        /// </summary>
        internal static string MclMissing {
            get {
                return ResourceManager.GetString("MclMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MCL requirements are not fulfilled..
        /// </summary>
        internal static string MclRequirementsNotFulfilled {
            get {
                return ResourceManager.GetString("MclRequirementsNotFulfilled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sound field requirements are not fulfilled..
        /// </summary>
        internal static string SfIncomplete {
            get {
                return ResourceManager.GetString("SfIncomplete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sound field is missing..
        /// </summary>
        internal static string SfMissing {
            get {
                return ResourceManager.GetString("SfMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to UCL is missing..
        /// </summary>
        internal static string UclMissing {
            get {
                return ResourceManager.GetString("UclMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to UCL requirements are not fulfilled..
        /// </summary>
        internal static string UclRequirementsNotFulfilled {
            get {
                return ResourceManager.GetString("UclRequirementsNotFulfilled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WN.
        /// </summary>
        internal static string WN {
            get {
                return ResourceManager.GetString("WN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} {1} {2}.
        /// </summary>
        internal static string strNOAHDescriptionFormatString {
            get {
                return ResourceManager.GetString("strNOAHDescriptionFormatString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Suite.
        /// </summary>
        internal static string strProductName {
            get {
                return ResourceManager.GetString("strProductName", resourceCulture);
            }
        }
    }
}
