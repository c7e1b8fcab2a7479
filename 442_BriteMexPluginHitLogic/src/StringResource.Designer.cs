namespace BriteMex.Plugin.Hit.Logic {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.Logic.StringResource", typeof(StringResource).Assembly);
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

        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        internal static string HiDetails {
            get {
                return ResourceManager.GetString("HiDetails", resourceCulture);
            }
        }

        internal static string Modify {
            get {
                return ResourceManager.GetString("Modify", resourceCulture);
            }
        }

        internal static string THD {
            get {
                return ResourceManager.GetString("THD", resourceCulture);
            }
        }

        internal static string strHitLeft {
            get {
                return ResourceManager.GetString("strHitLeft", resourceCulture);
            }
        }

        internal static string strHitRight {
            get {
                return ResourceManager.GetString("strHitRight", resourceCulture);
            }
        }

        internal static string strNOAHDescriptionFormatString {
            get {
                return ResourceManager.GetString("strNOAHDescriptionFormatString", resourceCulture);
            }
        }

        internal static string strProductName {
            get {
                return ResourceManager.GetString("strProductName", resourceCulture);
            }
        }

        internal static string strUnknownDataType {
            get {
                return ResourceManager.GetString("strUnknownDataType", resourceCulture);
            }
        }
    }
}
