namespace BriteMex.Plugin.Hit.WpfControls {
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.WpfControls.StringResource", typeof(StringResource).Assembly);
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

        internal static string AttackTime {
            get {
                return ResourceManager.GetString("AttackTime", resourceCulture);
            }
        }

        internal static string CouplerType {
            get {
                return ResourceManager.GetString("CouplerType", resourceCulture);
            }
        }

        internal static string CurrentDrain {
            get {
                return ResourceManager.GetString("CurrentDrain", resourceCulture);
            }
        }

        internal static string Decibel {
            get {
                return ResourceManager.GetString("Decibel", resourceCulture);
            }
        }

        internal static string DecibelGain {
            get {
                return ResourceManager.GetString("DecibelGain", resourceCulture);
            }
        }

        internal static string DecibelSPL {
            get {
                return ResourceManager.GetString("DecibelSPL", resourceCulture);
            }
        }

        internal static string Ein {
            get {
                return ResourceManager.GetString("Ein", resourceCulture);
            }
        }

        internal static string Fog1600HzGain {
            get {
                return ResourceManager.GetString("Fog1600HzGain", resourceCulture);
            }
        }

        internal static string FogHfaGain {
            get {
                return ResourceManager.GetString("FogHfaGain", resourceCulture);
            }
        }

        internal static string FogMaxGain {
            get {
                return ResourceManager.GetString("FogMaxGain", resourceCulture);
            }
        }

        internal static string FrequencyHz {
            get {
                return ResourceManager.GetString("FrequencyHz", resourceCulture);
            }
        }

        internal static string FrontBackRatioAverage {
            get {
                return ResourceManager.GetString("FrontBackRatioAverage", resourceCulture);
            }
        }

        internal static string IoKneePoint {
            get {
                return ResourceManager.GetString("IoKneePoint", resourceCulture);
            }
        }

        internal static string MilliAmpere {
            get {
                return ResourceManager.GetString("MilliAmpere", resourceCulture);
            }
        }

        internal static string Milliseconds {
            get {
                return ResourceManager.GetString("Milliseconds", resourceCulture);
            }
        }

        internal static string Ospl1600Hz {
            get {
                return ResourceManager.GetString("Ospl1600Hz", resourceCulture);
            }
        }

        internal static string Ospl500Hz {
            get {
                return ResourceManager.GetString("Ospl500Hz", resourceCulture);
            }
        }

        internal static string OsplHfa {
            get {
                return ResourceManager.GetString("OsplHfa", resourceCulture);
            }
        }

        internal static string OsplMax {
            get {
                return ResourceManager.GetString("OsplMax", resourceCulture);
            }
        }

        internal static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }

        internal static string ReleaseTime {
            get {
                return ResourceManager.GetString("ReleaseTime", resourceCulture);
            }
        }

        internal static string ResultTable {
            get {
                return ResourceManager.GetString("ResultTable", resourceCulture);
            }
        }

        internal static string RtgHfaGain {
            get {
                return ResourceManager.GetString("RtgHfaGain", resourceCulture);
            }
        }

        internal static string RtsMaxFreq {
            get {
                return ResourceManager.GetString("RtsMaxFreq", resourceCulture);
            }
        }

        internal static string RtsMinFreq {
            get {
                return ResourceManager.GetString("RtsMinFreq", resourceCulture);
            }
        }

        internal static string TelecoilEtls {
            get {
                return ResourceManager.GetString("TelecoilEtls", resourceCulture);
            }
        }

        internal static string TelecoilHfa {
            get {
                return ResourceManager.GetString("TelecoilHfa", resourceCulture);
            }
        }

        internal static string TelecoilMasl {
            get {
                return ResourceManager.GetString("TelecoilMasl", resourceCulture);
            }
        }

        internal static string Thd1600Hz {
            get {
                return ResourceManager.GetString("Thd1600Hz", resourceCulture);
            }
        }

        internal static string Thd500Hz {
            get {
                return ResourceManager.GetString("Thd500Hz", resourceCulture);
            }
        }

        internal static string Thd800Hz {
            get {
                return ResourceManager.GetString("Thd800Hz", resourceCulture);
            }
        }

        internal static string HiDetails {
            get {
                return ResourceManager.GetString("HiDetails", resourceCulture);
            }
        }

        internal static string HiTypeName {
            get {
                return ResourceManager.GetString("HiTypeName", resourceCulture);
            }
        }

        internal static string HiSerialNo {
            get {
                return ResourceManager.GetString("HiSerialNo", resourceCulture);
            }
        }

        internal static string Battery {
            get {
                return ResourceManager.GetString("Battery", resourceCulture);
            }
        }
    }
}
