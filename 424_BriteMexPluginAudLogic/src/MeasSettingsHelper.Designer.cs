namespace BriteMex.Plugin.Aud.Logic
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MeasSettingsHelper
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MeasSettingsHelper()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Logic.MeasSettingsHelper", typeof(MeasSettingsHelper).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string SoundDeviceConflict
        {
            get
            {
                return ResourceManager.GetString("SoundDeviceConflict", resourceCulture);
            }
        }

        internal static string SoundDeviceConflictTitle
        {
            get
            {
                return ResourceManager.GetString("SoundDeviceConflictTitle", resourceCulture);
            }
        }

        internal static string WaitForOKText
        {
            get
            {
                return ResourceManager.GetString("WaitForOKText", resourceCulture);
            }
        }

        internal static string WaitForOKTitle
        {
            get
            {
                return ResourceManager.GetString("WaitForOKTitle", resourceCulture);
            }
        }
    }
}
