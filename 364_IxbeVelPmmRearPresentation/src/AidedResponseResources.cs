using System.Resources;

namespace IxbeVel.Pmm.RearPresentation
{
    /// <summary>
    /// Display texts of the ears (keys "EnumEar" + member name), read by EnumResourceProvider&lt;Ear&gt;.
    /// </summary>
    public class AidedResponseResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(typeof(AidedResponseResources));
                }
                return resourceMan;
            }
        }
    }
}
