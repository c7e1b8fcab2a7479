using System.Resources;

namespace IxbeVel.Pmm.RearPresentation
{
    /// <summary>
    /// Display texts of the REAR graph view modes (keys "EnumGraphViewMode" + member name), read by EnumResourceProvider&lt;GraphViewMode&gt;.
    /// </summary>
    public class RearGraphResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(typeof(RearGraphResources));
                }
                return resourceMan;
            }
        }
    }
}
