namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface {
    /// <summary>
    ///   En klass med starkt typade strängresurser för att leta upp lokaliserade strängar etc.
    /// </summary>
    // Den här klassen har genererats automatiskt av StronglyTypedResourceBuilder
    // -klassen via ett verktyg som t.ex. ResGen eller Visual Studio.
    // Genom att redigera .ResX-filen och kompilera om igen, eller genom att köra ResGen
    // med alternativet /str, kan du lägga till eller ta bort medlemmar.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.StringResource", typeof(StringResource).Assembly);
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
        ///   Letar upp en lokaliserad sträng som liknar This action already is activated from another NOAH application.
        /// </summary>
        internal static string strActionInUse {
            get {
                return ResourceManager.GetString("strActionInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar This action has been locked by another NOAH application or you do not have permission to edit this action.
        /// </summary>
        internal static string strActionWriteProtected {
            get {
                return ResourceManager.GetString("strActionWriteProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Unable to activate the module because it is missing necessary time adjustment information for stimulus level control. Probe tube calibration might fix the problem. Make sure that the module has access to the database..
        /// </summary>
        internal static string strActionWriteProtectedDueToMissingTargetRule {
            get {
                return ResourceManager.GetString("strActionWriteProtectedDueToMissingTargetRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Both.
        /// </summary>
        internal static string strBoth {
            get {
                return ResourceManager.GetString("strBoth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Delete all FFT curves.
        /// </summary>
        internal static string strDeleteAllFftCurves {
            get {
                return ResourceManager.GetString("strDeleteAllFftCurves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Delete FFT curve.
        /// </summary>
        internal static string strDeleteFftCurve {
            get {
                return ResourceManager.GetString("strDeleteFftCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Last activated.
        /// </summary>
        internal static string strLastAction {
            get {
                return ResourceManager.GetString("strLastAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Left.
        /// </summary>
        internal static string strLeft {
            get {
                return ResourceManager.GetString("strLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar {0} patient {1} ({2})  {3} {4}  fitting software version: {5}  {6}  {7}.
        /// </summary>
        internal static string strNOAHDescriptionFormatString {
            get {
                return ResourceManager.GetString("strNOAHDescriptionFormatString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar None.
        /// </summary>
        internal static string strNone {
            get {
                return ResourceManager.GetString("strNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Other measurements (left ear).
        /// </summary>
        internal static string strOtherMeasurementLeft {
            get {
                return ResourceManager.GetString("strOtherMeasurementLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Other measurements (right ear).
        /// </summary>
        internal static string strOtherMeasurementRight {
            get {
                return ResourceManager.GetString("strOtherMeasurementRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Patient Hearing Test.
        /// </summary>
        internal static string strProductName {
            get {
                return ResourceManager.GetString("strProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Right.
        /// </summary>
        internal static string strRight {
            get {
                return ResourceManager.GetString("strRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Save FFT curve.
        /// </summary>
        internal static string strSaveFftCurve {
            get {
                return ResourceManager.GetString("strSaveFftCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Unknown.
        /// </summary>
        internal static string strUnknown {
            get {
                return ResourceManager.GetString("strUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Unknown data type.
        /// </summary>
        internal static string strUnknownDataType {
            get {
                return ResourceManager.GetString("strUnknownDataType", resourceCulture);
            }
        }
    }
}
