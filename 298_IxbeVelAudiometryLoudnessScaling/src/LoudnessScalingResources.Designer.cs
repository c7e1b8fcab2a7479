namespace IxbeVel.Audiometry.LoudnessScalingPresentation
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LoudnessScalingResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LoudnessScalingResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.LoudnessScalingPresentation.LoudnessScalingResources", typeof(LoudnessScalingResources).Assembly);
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

        internal static string EnumEarStateBoth {
            get {
                return ResourceManager.GetString("EnumEarStateBoth", resourceCulture);
            }
        }

        internal static string EnumEarStateLeft {
            get {
                return ResourceManager.GetString("EnumEarStateLeft", resourceCulture);
            }
        }

        internal static string EnumEarStateRight {
            get {
                return ResourceManager.GetString("EnumEarStateRight", resourceCulture);
            }
        }
    }
}
