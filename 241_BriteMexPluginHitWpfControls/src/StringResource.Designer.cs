namespace BriteMex.Plugin.Hit.WpfControls {
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.WpfControls.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AttackTime {
            get {
                return ResourceManager.GetString("AttackTime", resourceCulture);
            }
        }

        public static string CouplerType {
            get {
                return ResourceManager.GetString("CouplerType", resourceCulture);
            }
        }

        public static string CurrentDrain {
            get {
                return ResourceManager.GetString("CurrentDrain", resourceCulture);
            }
        }

        public static string Decibel {
            get {
                return ResourceManager.GetString("Decibel", resourceCulture);
            }
        }

        public static string DecibelGain {
            get {
                return ResourceManager.GetString("DecibelGain", resourceCulture);
            }
        }

        public static string DecibelSPL {
            get {
                return ResourceManager.GetString("DecibelSPL", resourceCulture);
            }
        }

        public static string Ein {
            get {
                return ResourceManager.GetString("Ein", resourceCulture);
            }
        }

        public static string Fog1600HzGain {
            get {
                return ResourceManager.GetString("Fog1600HzGain", resourceCulture);
            }
        }

        public static string FogHfaGain {
            get {
                return ResourceManager.GetString("FogHfaGain", resourceCulture);
            }
        }

        public static string FogMaxGain {
            get {
                return ResourceManager.GetString("FogMaxGain", resourceCulture);
            }
        }

        public static string FrequencyHz {
            get {
                return ResourceManager.GetString("FrequencyHz", resourceCulture);
            }
        }

        public static string FrontBackRatio {
            get {
                return ResourceManager.GetString("FrontBackRatio", resourceCulture);
            }
        }

        public static string FrontBackRatioAverage {
            get {
                return ResourceManager.GetString("FrontBackRatioAverage", resourceCulture);
            }
        }

        public static string IoKneePoint {
            get {
                return ResourceManager.GetString("IoKneePoint", resourceCulture);
            }
        }

        public static string MilliAmpere {
            get {
                return ResourceManager.GetString("MilliAmpere", resourceCulture);
            }
        }

        public static string Milliseconds {
            get {
                return ResourceManager.GetString("Milliseconds", resourceCulture);
            }
        }

        public static string Ospl1600Hz {
            get {
                return ResourceManager.GetString("Ospl1600Hz", resourceCulture);
            }
        }

        public static string Ospl500Hz {
            get {
                return ResourceManager.GetString("Ospl500Hz", resourceCulture);
            }
        }

        public static string OsplHfa {
            get {
                return ResourceManager.GetString("OsplHfa", resourceCulture);
            }
        }

        public static string OsplMax {
            get {
                return ResourceManager.GetString("OsplMax", resourceCulture);
            }
        }

        public static string Percent {
            get {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }

        public static string ReleaseTime {
            get {
                return ResourceManager.GetString("ReleaseTime", resourceCulture);
            }
        }

        public static string ResultTable {
            get {
                return ResourceManager.GetString("ResultTable", resourceCulture);
            }
        }

        public static string RtgHfaGain {
            get {
                return ResourceManager.GetString("RtgHfaGain", resourceCulture);
            }
        }

        public static string RtsMaxFreq {
            get {
                return ResourceManager.GetString("RtsMaxFreq", resourceCulture);
            }
        }

        public static string RtsMinFreq {
            get {
                return ResourceManager.GetString("RtsMinFreq", resourceCulture);
            }
        }

        public static string TelecoilEtls {
            get {
                return ResourceManager.GetString("TelecoilEtls", resourceCulture);
            }
        }

        public static string TelecoilHfa {
            get {
                return ResourceManager.GetString("TelecoilHfa", resourceCulture);
            }
        }

        public static string TelecoilMasl {
            get {
                return ResourceManager.GetString("TelecoilMasl", resourceCulture);
            }
        }

        public static string Thd1600Hz {
            get {
                return ResourceManager.GetString("Thd1600Hz", resourceCulture);
            }
        }

        public static string Thd500Hz {
            get {
                return ResourceManager.GetString("Thd500Hz", resourceCulture);
            }
        }

        public static string Thd800Hz {
            get {
                return ResourceManager.GetString("Thd800Hz", resourceCulture);
            }
        }

        public static string HiDetails {
            get {
                return ResourceManager.GetString("HiDetails", resourceCulture);
            }
        }

        public static string HiTypeName {
            get {
                return ResourceManager.GetString("HiTypeName", resourceCulture);
            }
        }

        public static string HiSerialNo {
            get {
                return ResourceManager.GetString("HiSerialNo", resourceCulture);
            }
        }

        public static string Battery {
            get {
                return ResourceManager.GetString("Battery", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string SkipAll {
            get {
                return ResourceManager.GetString("SkipAll", resourceCulture);
            }
        }

        public static string RtsGainTitle {
            get {
                return ResourceManager.GetString("RtsGainTitle", resourceCulture);
            }
        }

        public static string RtsGainInstruction {
            get {
                return ResourceManager.GetString("RtsGainInstruction", resourceCulture);
            }
        }

        public static string RtsGainMeasured {
            get {
                return ResourceManager.GetString("RtsGainMeasured", resourceCulture);
            }
        }

        public static string PreconditionsTitle {
            get {
                return ResourceManager.GetString("PreconditionsTitle", resourceCulture);
            }
        }

        public static string PreconditionsNextTest {
            get {
                return ResourceManager.GetString("PreconditionsNextTest", resourceCulture);
            }
        }
    }
}
