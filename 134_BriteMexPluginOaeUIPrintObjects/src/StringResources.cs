namespace BriteMex.Plugin.Oae.UI.PrintObjects {
    using System.Reflection;
    
    
    /// <summary>
    ///   Högst generiskt konfigurerad resursklass av typen som refererar till strängar.
    /// </summary>
    // Klassen har genererats automatiskt av klassen StronglyTypedResourceBuilder
    // -klassen via verktyget ResGen eller via Visual Studio.
    // För att lägga till eller ta bort en medlem ska du redigera .ResX-filen och 
    // sedan köra ResGen med indata /str eller helt enkelt bygga om ditt VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        /// <summary>
        /// Created on first use and kept for the life of the process; not guarded by a lock, so
        /// concurrent first calls may each create an instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null means lookups follow the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Returnerar den cachelagrade instansen av ResourceManager som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name for this assembly, or
                    // lookups return null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Oae.UI.PrintObjects.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter den aktuella trådens CurrentUICulture-egenskap alla
        ///   resursuppslagningar med hjälp av den här starkt typade klassen.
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
        ///   Letar upp en lokaliserad sträng som liknar Alla.
        /// </summary>
        internal static string strAll {
            get {
                // Returns null if the key is missing from every culture's resources.
                return ResourceManager.GetString("strAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Vä..
        /// </summary>
        internal static string strLeft {
            get {
                return ResourceManager.GetString("strLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Linjär.
        /// </summary>
        internal static string strLinear {
            get {
                return ResourceManager.GetString("strLinear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Ej linjär.
        /// </summary>
        internal static string strNonLinear {
            get {
                return ResourceManager.GetString("strNonLinear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Av.
        /// </summary>
        internal static string strOff {
            get {
                return ResourceManager.GetString("strOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Hö..
        /// </summary>
        internal static string strRight {
            get {
                return ResourceManager.GetString("strRight", resourceCulture);
            }
        }
    }
}
