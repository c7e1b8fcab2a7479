namespace BriteMex.Plugin.Aud.UI.PrintObjects {
    /// <summary>
    ///   En stærkt indtastet ressourceklasse til at slå lokaliserede strenge op m.m.
    /// </summary>
    // Denne klasse blev automatisk genereret af klassen StronglyTypedResourceBuilder
    // via et værktøj som f.eks. ResGen eller Visual Studio.
    // For at tilføje eller fjerne et medlem skal du redigere .ResX-filen og derefter genkøre ResGen
    // med /str eller genopbygge dit VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource() {
        }
        
        /// <summary>
        ///   Returnerer den cachelagrede ResourceManager-instans, der anvendes af denne klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.UI.PrintObjects.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Tilsidesæt den aktuelle tråds CurrentUICulture-egenskab for alle
        ///   ressourceopslag, der anvender denne stærkt indtastede ressourceklasse.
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
        ///   Looks up a localized string similar to Aid1.
        /// </summary>
        internal static string Aided1 {
            get {
                return ResourceManager.GetString("Aided1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aid2.
        /// </summary>
        internal static string Aided2 {
            get {
                return ResourceManager.GetString("Aided2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Air conductor.
        /// </summary>
        internal static string AirConductor {
            get {
                return ResourceManager.GetString("AirConductor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        internal static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B/C.
        /// </summary>
        internal static string BC {
            get {
                return ResourceManager.GetString("BC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bone conductor.
        /// </summary>
        internal static string BoneConductor {
            get {
                return ResourceManager.GetString("BoneConductor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated.
        /// </summary>
        internal static string Calibrated {
            get {
                return ResourceManager.GetString("Calibrated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot be null.
        /// </summary>
        internal static string CannotBeNull {
            get {
                return ResourceManager.GetString("CannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Center.
        /// </summary>
        internal static string Center {
            get {
                return ResourceManager.GetString("Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circumaural.
        /// </summary>
        internal static string Circumaural {
            get {
                return ResourceManager.GetString("Circumaural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to :.
        /// </summary>
        internal static string Colon {
            get {
                return ResourceManager.GetString("Colon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare.
        /// </summary>
        internal static string CompareLegend {
            get {
                return ResourceManager.GetString("CompareLegend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition.
        /// </summary>
        internal static string Condition {
            get {
                return ResourceManager.GetString("Condition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to dB.
        /// </summary>
        internal static string dB {
            get {
                return ResourceManager.GetString("dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ear(B).
        /// </summary>
        internal static string EarB {
            get {
                return ResourceManager.GetString("EarB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnamed profile1.
        /// </summary>
        internal static string EarL {
            get {
                return ResourceManager.GetString("EarL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnamed profile2.
        /// </summary>
        internal static string EarL1 {
            get {
                return ResourceManager.GetString("EarL1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ear(R).
        /// </summary>
        internal static string EarR {
            get {
                return ResourceManager.GetString("EarR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default-C5-002.
        /// </summary>
        internal static string EarR1 {
            get {
                return ResourceManager.GetString("EarR1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hearing Loss.
        /// </summary>
        internal static string HearingLevel {
            get {
                return ResourceManager.GetString("HearingLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert.
        /// </summary>
        internal static string Insert {
            get {
                return ResourceManager.GetString("Insert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        internal static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Masked.
        /// </summary>
        internal static string Masked {
            get {
                return ResourceManager.GetString("Masked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MCL.
        /// </summary>
        internal static string MostComfortableLevel {
            get {
                return ResourceManager.GetString("MostComfortableLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No response.
        /// </summary>
        internal static string NoResponse {
            get {
                return ResourceManager.GetString("NoResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        internal static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SDT.
        /// </summary>
        internal static string SDT {
            get {
                return ResourceManager.GetString("SDT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number.
        /// </summary>
        internal static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sound field.
        /// </summary>
        internal static string SoundField {
            get {
                return ResourceManager.GetString("SoundField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SRT.
        /// </summary>
        internal static string SRT {
            get {
                return ResourceManager.GetString("SRT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supraaural.
        /// </summary>
        internal static string Supraaural {
            get {
                return ResourceManager.GetString("Supraaural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transducer.
        /// </summary>
        internal static string Transducer {
            get {
                return ResourceManager.GetString("Transducer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unaid1.
        /// </summary>
        internal static string UnAided {
            get {
                return ResourceManager.GetString("UnAided", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UCL.
        /// </summary>
        internal static string UnComfortableLevel {
            get {
                return ResourceManager.GetString("UnComfortableLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unmeasurable.
        /// </summary>
        internal static string Unmeasurable {
            get {
                return ResourceManager.GetString("Unmeasurable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnamed profile1.
        /// </summary>
        internal static string UserDefined1 {
            get {
                return ResourceManager.GetString("UserDefined1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnamed profile2.
        /// </summary>
        internal static string UserDefined2 {
            get {
                return ResourceManager.GetString("UserDefined2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unnamed profile3.
        /// </summary>
        internal static string UserDefined3 {
            get {
                return ResourceManager.GetString("UserDefined3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WRS.
        /// </summary>
        internal static string WRS {
            get {
                return ResourceManager.GetString("WRS", resourceCulture);
            }
        }
    }
}
