using System.Resources;

namespace IxbeVel.Pmm.NoiseReductionPresentation
{
    /// <summary>
    /// Display texts of the ears (keys "EnumEar" + member name), read by EnumResourceProvider&lt;Ear&gt;.
    /// </summary>
    public class NoiseReductionResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(typeof(NoiseReductionResources));
                }
                return resourceMan;
            }
        }
    }
}
