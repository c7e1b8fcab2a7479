using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Handles the Oldenburg measurement application (MOLM) the Oldenburg test runs through.
    /// </summary>
    public class MolmAppHandler : LazySingletonBase<MolmAppHandler>
    {
        /// <summary>
        /// Whether the Oldenburg tab is offered for the given audiometer, named as
        /// AudService.DeviceNameForOldenburg names it. The plug-in asks on every connection change.
        /// The test runs through the audiometer, so the tab is offered while one is named.
        /// </summary>
        public static bool GetOldenburgVisibility(string deviceName)
        {
            return !string.IsNullOrEmpty(deviceName);
        }
    }
}
