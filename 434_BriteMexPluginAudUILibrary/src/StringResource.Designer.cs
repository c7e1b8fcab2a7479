using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriteMex.Plugin.Aud.UILibrary
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class StringResource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal StringResource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Aud.UILibrary.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Hz
        {
            get { return ResourceManager.GetString("Hz", resourceCulture); }
        }

        internal static string SDT
        {
            get { return ResourceManager.GetString("SDT", resourceCulture); }
        }

        internal static string LsDeleteEar
        {
            get { return ResourceManager.GetString("LsDeleteEar", resourceCulture); }
        }

        internal static string LsDeleteFrequency
        {
            get { return ResourceManager.GetString("LsDeleteFrequency", resourceCulture); }
        }

        internal static string LsDeletePoint
        {
            get { return ResourceManager.GetString("LsDeletePoint", resourceCulture); }
        }

        internal static string LsExcludePoint
        {
            get { return ResourceManager.GetString("LsExcludePoint", resourceCulture); }
        }

        internal static string LsIncludePoint
        {
            get { return ResourceManager.GetString("LsIncludePoint", resourceCulture); }
        }
    }
}
