namespace BriteMex.Plugin.Hit.Logic.Configuration {
    /// <summary>
    ///   En strongly typed resource klass för att söka efter lokaliserade strängar osv.
    /// </summary>
    // Den här klassen har genererats automatiskt av klassen StronglyTypedResourceBuilder
    // -klass via ett verktyg som t.ex. ResGen eller Visual Studio.
    // För att lägga till eller ta bort ett medlem, redigera .ResX-filen och kör sedan ResGen
    // med /str-alternativet, eller skapa om ditt VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TelecoilParametersStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TelecoilParametersStrings() {
        }
        
        /// <summary>
        ///   Returnerar den cachade ResourceManager -instansen som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.Logic.Configuration.TelecoilParametersStrings", typeof(TelecoilParametersStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter den aktuella trådens CurrentUICulture-egenskap för alla
        ///   resursuppslagningar med den här starkt typade resursklassen.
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

        internal static string FreqsPerOctave {
            get {
                return ResourceManager.GetString("FreqsPerOctave", resourceCulture);
            }
        }

        internal static string FreqsPerOctaveDescription {
            get {
                return ResourceManager.GetString("FreqsPerOctaveDescription", resourceCulture);
            }
        }

        internal static string MagneticInputLevel {
            get {
                return ResourceManager.GetString("MagneticInputLevel", resourceCulture);
            }
        }

        internal static string MagneticInputLevelDescription {
            get {
                return ResourceManager.GetString("MagneticInputLevelDescription", resourceCulture);
            }
        }

        internal static string MagneticInputLevelForMasl {
            get {
                return ResourceManager.GetString("MagneticInputLevelForMasl", resourceCulture);
            }
        }

        internal static string MagneticInputLevelForMaslDescription {
            get {
                return ResourceManager.GetString("MagneticInputLevelForMaslDescription", resourceCulture);
            }
        }

        internal static string RunTelecoilAsDefault {
            get {
                return ResourceManager.GetString("RunTelecoilAsDefault", resourceCulture);
            }
        }

        internal static string RunTelecoilAsDefaultDescription {
            get {
                return ResourceManager.GetString("RunTelecoilAsDefaultDescription", resourceCulture);
            }
        }

        internal static string RunTelecoilForMaslAsDefault {
            get {
                return ResourceManager.GetString("RunTelecoilForMaslAsDefault", resourceCulture);
            }
        }

        internal static string RunTelecoilForMaslAsDefaultDescription {
            get {
                return ResourceManager.GetString("RunTelecoilForMaslAsDefaultDescription", resourceCulture);
            }
        }

        internal static string StartFrequency {
            get {
                return ResourceManager.GetString("StartFrequency", resourceCulture);
            }
        }

        internal static string StartFrequencyDescription {
            get {
                return ResourceManager.GetString("StartFrequencyDescription", resourceCulture);
            }
        }

        internal static string StopFrequency {
            get {
                return ResourceManager.GetString("StopFrequency", resourceCulture);
            }
        }

        internal static string StopFrequencyDescription {
            get {
                return ResourceManager.GetString("StopFrequencyDescription", resourceCulture);
            }
        }
    }
}
