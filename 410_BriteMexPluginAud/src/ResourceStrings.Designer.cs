namespace BriteMex.Plugin.Aud {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.ResourceStrings", typeof(ResourceStrings).Assembly);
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

        internal static string ABLBTest {
            get {
                return ResourceManager.GetString("ABLBTest", resourceCulture);
            }
        }
        
        internal static string ABLBTestDescription {
            get {
                return ResourceManager.GetString("ABLBTestDescription", resourceCulture);
            }
        }
        
        internal static string ANLTest {
            get {
                return ResourceManager.GetString("ANLTest", resourceCulture);
            }
        }
        
        internal static string ANLTestDescription {
            get {
                return ResourceManager.GetString("ANLTestDescription", resourceCulture);
            }
        }
        
        internal static string AidedSpeechAudiogram {
            get {
                return ResourceManager.GetString("AidedSpeechAudiogram", resourceCulture);
            }
        }
        
        internal static string AidedSpeechAudiogramDescription {
            get {
                return ResourceManager.GetString("AidedSpeechAudiogramDescription", resourceCulture);
            }
        }
        
        internal static string AidedSpeechIIAudiogram {
            get {
                return ResourceManager.GetString("AidedSpeechIIAudiogram", resourceCulture);
            }
        }
        
        internal static string AidedSpeechIIAudiogramDescription {
            get {
                return ResourceManager.GetString("AidedSpeechIIAudiogramDescription", resourceCulture);
            }
        }
        
        internal static string AudDescription {
            get {
                return ResourceManager.GetString("AudDescription", resourceCulture);
            }
        }
        
        internal static string AudPlugin {
            get {
                return ResourceManager.GetString("AudPlugin", resourceCulture);
            }
        }
        
        internal static string AudPluginDescription {
            get {
                return ResourceManager.GetString("AudPluginDescription", resourceCulture);
            }
        }
        
        internal static string BekesyTest {
            get {
                return ResourceManager.GetString("BekesyTest", resourceCulture);
            }
        }
        
        internal static string BekesyTestDescription {
            get {
                return ResourceManager.GetString("BekesyTestDescription", resourceCulture);
            }
        }
        
        internal static string DLITest {
            get {
                return ResourceManager.GetString("DLITest", resourceCulture);
            }
        }
        
        internal static string DLITestDescription {
            get {
                return ResourceManager.GetString("DLITestDescription", resourceCulture);
            }
        }
        
        internal static string GraphLegend {
            get {
                return ResourceManager.GetString("GraphLegend", resourceCulture);
            }
        }
        
        internal static string GraphLegendDescription {
            get {
                return ResourceManager.GetString("GraphLegendDescription", resourceCulture);
            }
        }
        
        internal static string LipReadTest {
            get {
                return ResourceManager.GetString("LipReadTest", resourceCulture);
            }
        }
        
        internal static string LipReadTestDescription {
            get {
                return ResourceManager.GetString("LipReadTestDescription", resourceCulture);
            }
        }
        
        internal static string LoudnessScalingTest {
            get {
                return ResourceManager.GetString("LoudnessScalingTest", resourceCulture);
            }
        }
        
        internal static string LoudnessScalingTestDescription {
            get {
                return ResourceManager.GetString("LoudnessScalingTestDescription", resourceCulture);
            }
        }
        
        internal static string MLDTest {
            get {
                return ResourceManager.GetString("MLDTest", resourceCulture);
            }
        }
        
        internal static string MLDTestDescription {
            get {
                return ResourceManager.GetString("MLDTestDescription", resourceCulture);
            }
        }
        
        internal static string OldenburgTest {
            get {
                return ResourceManager.GetString("OldenburgTest", resourceCulture);
            }
        }
        
        internal static string OldenburgTestDescription {
            get {
                return ResourceManager.GetString("OldenburgTestDescription", resourceCulture);
            }
        }
        
        internal static string PediatricTest {
            get {
                return ResourceManager.GetString("PediatricTest", resourceCulture);
            }
        }
        
        internal static string PediatricTestDescription {
            get {
                return ResourceManager.GetString("PediatricTestDescription", resourceCulture);
            }
        }
        
        internal static string QuickSINTest {
            get {
                return ResourceManager.GetString("QuickSINTest", resourceCulture);
            }
        }
        
        internal static string QuickSINTestDescription {
            get {
                return ResourceManager.GetString("QuickSINTestDescription", resourceCulture);
            }
        }
        
        internal static string SISITest {
            get {
                return ResourceManager.GetString("SISITest", resourceCulture);
            }
        }
        
        internal static string SISITestDescription {
            get {
                return ResourceManager.GetString("SISITestDescription", resourceCulture);
            }
        }
        
        internal static string SpeechAudiogram {
            get {
                return ResourceManager.GetString("SpeechAudiogram", resourceCulture);
            }
        }
        
        internal static string SpeechAudiogramDescription {
            get {
                return ResourceManager.GetString("SpeechAudiogramDescription", resourceCulture);
            }
        }
        
        internal static string TinnitusTest {
            get {
                return ResourceManager.GetString("TinnitusTest", resourceCulture);
            }
        }
        
        internal static string TinnitusTestDescription {
            get {
                return ResourceManager.GetString("TinnitusTestDescription", resourceCulture);
            }
        }
        
        internal static string ToneAudiogram {
            get {
                return ResourceManager.GetString("ToneAudiogram", resourceCulture);
            }
        }
        
        internal static string ToneAudiogramDescription {
            get {
                return ResourceManager.GetString("ToneAudiogramDescription", resourceCulture);
            }
        }
    }
}
