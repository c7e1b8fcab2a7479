using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IxbeVel.Pmm.CommonPresentation
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class EnumResources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal EnumResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IxbeVel.Pmm.CommonPresentation.EnumResources", typeof(EnumResources).Assembly);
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

        internal static string Left
        {
            get { return ResourceManager.GetString("Left", resourceCulture); }
        }

        internal static string Right
        {
            get { return ResourceManager.GetString("Right", resourceCulture); }
        }
    }
}
