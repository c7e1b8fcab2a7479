namespace BriteMex.Kernel.Logic.PluginManager {
    /// <summary>
    ///   En strongly-typed resursklass för att leta upp lokaliserade strängar osv.
    /// </summary>
    // StronglyTypedResourceBuilder genererade den här klassen via ett verktyg som heter ResGen.
    // För att lägga till eller ta bort en medlem, redigera din .ResX-fil och kör sedan ResGen
    // igen med /str-alternativet, eller skapa om VS-projektet.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResource() {
        }
        
        /// <summary>
        ///   Returnerar den cachelagrade ResourceManager-instansen som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Kernel.Logic.PluginManager.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter den aktuella trådens CurrentUICulture-egenskap för alla
        ///   resursuppslagningar med hjälp av den här strongly typed-resursklassen.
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
        ///   Letar upp en lokaliserad sträng som liknar Misc.
        /// </summary>
        internal static string Misc {
            get {
                return ResourceManager.GetString("Misc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Alternativ.
        /// </summary>
        internal static string OptionsCaption {
            get {
                return ResourceManager.GetString("OptionsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Allmänt.
        /// </summary>
        internal static string OptionsCaptionGeneral {
            get {
                return ResourceManager.GetString("OptionsCaptionGeneral", resourceCulture);
            }
        }

        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar The selected test modality.
        ///.
        /// </summary>
        internal static string SelectedTM {
            get {
                return ResourceManager.GetString("SelectedTM", resourceCulture);
            }
        }

        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Använd sessionsanteckningar i rapporter.
        /// </summary>
        internal static string UseSessionNotesInReports {
            get {
                return ResourceManager.GetString("UseSessionNotesInReports", resourceCulture);
            }
        }
    }
}
