using System.Resources;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Display texts of the Pmm view modes (keys "EnumViewModes" + member name), read by
    /// EnumResourceProvider&lt;ViewModes&gt;.
    /// </summary>
    public class ViewModeResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(typeof(ViewModeResources));
                }
                return resourceMan;
            }
        }
    }
}
