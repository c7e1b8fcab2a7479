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
    internal class ThdParametersStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ThdParametersStrings() {
        }
        
        /// <summary>
        ///   Returnerar den cachade ResourceManager -instansen som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.Logic.Configuration.ThdParametersStrings", typeof(ThdParametersStrings).Assembly);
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

        internal static string RunThdAsDefault {
            get {
                return ResourceManager.GetString("RunThdAsDefault", resourceCulture);
            }
        }

        internal static string RunThdAsDefaultDescription {
            get {
                return ResourceManager.GetString("RunThdAsDefaultDescription", resourceCulture);
            }
        }

        internal static string SignalLevel1 {
            get {
                return ResourceManager.GetString("SignalLevel1", resourceCulture);
            }
        }

        internal static string SignalLevel2 {
            get {
                return ResourceManager.GetString("SignalLevel2", resourceCulture);
            }
        }

        internal static string SignalLevel3 {
            get {
                return ResourceManager.GetString("SignalLevel3", resourceCulture);
            }
        }
    }
}
