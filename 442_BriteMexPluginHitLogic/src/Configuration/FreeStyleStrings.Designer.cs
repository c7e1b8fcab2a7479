namespace BriteMex.Plugin.Hit.Logic.Configuration {
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FreeStyleStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FreeStyleStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings", typeof(FreeStyleStrings).Assembly);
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

        internal static string FreeStyleStdSweep {
            get {
                return ResourceManager.GetString("FreeStyleStdSweep", resourceCulture);
            }
        }

        internal static string FreeStyleTeleSweep {
            get {
                return ResourceManager.GetString("FreeStyleTeleSweep", resourceCulture);
            }
        }

        internal static string FreeStyleFftAvg {
            get {
                return ResourceManager.GetString("FreeStyleFftAvg", resourceCulture);
            }
        }

        internal static string FreeStyleSingleTone {
            get {
                return ResourceManager.GetString("FreeStyleSingleTone", resourceCulture);
            }
        }

        internal static string FreeStyleInputOutput {
            get {
                return ResourceManager.GetString("FreeStyleInputOutput", resourceCulture);
            }
        }

        internal static string FreeStyleLive {
            get {
                return ResourceManager.GetString("FreeStyleLive", resourceCulture);
            }
        }

        internal static string StdSweepShort {
            get {
                return ResourceManager.GetString("StdSweepShort", resourceCulture);
            }
        }

        internal static string StdSweepLong {
            get {
                return ResourceManager.GetString("StdSweepLong", resourceCulture);
            }
        }

        internal static string TeleSweepShort {
            get {
                return ResourceManager.GetString("TeleSweepShort", resourceCulture);
            }
        }

        internal static string TeleSweepLong {
            get {
                return ResourceManager.GetString("TeleSweepLong", resourceCulture);
            }
        }

        internal static string FftAvgLong {
            get {
                return ResourceManager.GetString("FftAvgLong", resourceCulture);
            }
        }

        internal static string SingleToneShort {
            get {
                return ResourceManager.GetString("SingleToneShort", resourceCulture);
            }
        }

        internal static string SingleToneLong {
            get {
                return ResourceManager.GetString("SingleToneLong", resourceCulture);
            }
        }

        internal static string InputOutputShort {
            get {
                return ResourceManager.GetString("InputOutputShort", resourceCulture);
            }
        }

        internal static string InputOutputLong {
            get {
                return ResourceManager.GetString("InputOutputLong", resourceCulture);
            }
        }

        internal static string LiveShort {
            get {
                return ResourceManager.GetString("LiveShort", resourceCulture);
            }
        }

        internal static string LiveLong {
            get {
                return ResourceManager.GetString("LiveLong", resourceCulture);
            }
        }
    }
}
