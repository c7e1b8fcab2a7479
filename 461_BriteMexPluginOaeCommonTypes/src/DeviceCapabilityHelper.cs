/*
 * Tests capability flag sets.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class DeviceCapabilityHelper
    {
        public static bool CapabilitiesContainsFeatures(DeviceCapability deviceCapabilities, DeviceCapability features)
        {
            // This is true only when every bit of features is also set in deviceCapabilities, so a
            // zero features value always passes.
            if ((deviceCapabilities & features) == features)
                return true;
            return false;
        }
    }

}
