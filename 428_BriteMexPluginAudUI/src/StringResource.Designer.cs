namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal StringResource() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.UI.Graphs.StringResource", typeof(StringResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to days left.
        /// </summary>
        internal static string strDaysLeft {
            get {
                return ResourceManager.GetString("strDaysLeft", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Demo.
        /// </summary>
        internal static string strDemo {
            get {
                return ResourceManager.GetString("strDemo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  Hz.
        /// </summary>
        internal static string strHz {
            get {
                return ResourceManager.GetString("strHz", resourceCulture);
            }
        }
    }
}
