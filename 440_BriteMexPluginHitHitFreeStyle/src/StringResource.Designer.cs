namespace BriteMex.Plugin.Hit.HitFreeStyle {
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
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.HitFreeStyle.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Looks up a localized string similar to HIT Box.
        /// </summary>
        internal static string AURICAL_HIT {
            get {
                return ResourceManager.GetString("AURICAL_HIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        internal static string ActionID {
            get {
                return ResourceManager.GetString("ActionID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery.
        /// </summary>
        internal static string BatteryPill {
            get {
                return ResourceManager.GetString("BatteryPill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery detected.
        /// </summary>
        internal static string BatteryPillDetected {
            get {
                return ResourceManager.GetString("BatteryPillDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comment.
        /// </summary>
        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copied to clipboard.
        /// </summary>
        internal static string CopyToClipboardTime {
            get {
                return ResourceManager.GetString("CopyToClipboardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coupler SPL [dB].
        /// </summary>
        internal static string CouplerSpl {
            get {
                return ResourceManager.GetString("CouplerSpl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frequency [Hz].
        /// </summary>
        internal static string FrequencyHz {
            get {
                return ResourceManager.GetString("FrequencyHz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gain [dB].
        /// </summary>
        internal static string GaindB {
            get {
                return ResourceManager.GetString("GaindB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input SPL [dB].
        /// </summary>
        internal static string InputSPL {
            get {
                return ResourceManager.GetString("InputSPL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to left ear.
        /// </summary>
        internal static string LeftEarHit {
            get {
                return ResourceManager.GetString("LeftEarHit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output SPL [dB].
        /// </summary>
        internal static string OutputSPL {
            get {
                return ResourceManager.GetString("OutputSPL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference SPL [dB].
        /// </summary>
        internal static string ReferenceSpl {
            get {
                return ResourceManager.GetString("ReferenceSpl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to right ear.
        /// </summary>
        internal static string RightEarHit {
            get {
                return ResourceManager.GetString("RightEarHit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Number.
        /// </summary>
        internal static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ZalriVio HIT Free Style Measurement.
        /// </summary>
        internal static string ZalriVioHITFreestyleMeas {
            get {
                return ResourceManager.GetString("ZalriVioHITFreestyleMeas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ZalriVio Version.
        /// </summary>
        internal static string ZalriVioVersion {
            get {
                return ResourceManager.GetString("ZalriVioVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2cc coupler.
        /// </summary>
        internal static string strCoupler2cc {
            get {
                return ResourceManager.GetString("strCoupler2cc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ear simulator.
        /// </summary>
        internal static string strCouplerEarSimulator {
            get {
                return ResourceManager.GetString("strCouplerEarSimulator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coupler type.
        /// </summary>
        internal static string strCouplerType {
            get {
                return ResourceManager.GetString("strCouplerType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HIT Free Style.
        /// </summary>
        internal static string HitFreeStyleTm {
            get {
                return ResourceManager.GetString("HitFreeStyleTm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free style tests of hearing instruments in the HIT box.
        /// </summary>
        internal static string HitFreeStyleTmDescription {
            get {
                return ResourceManager.GetString("HitFreeStyleTmDescription", resourceCulture);
            }
        }
    }
}
