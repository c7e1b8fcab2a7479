/*
 * Gives lazy access to the strings of this assembly's Resources table, looked up in Culture; a
 * null Culture uses the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace BriteMex.Utility.Properties
{
    /// <summary>
    /// The shared texts of BriteMex.Utility (Resources.resx).
    /// </summary>
    public static class Resources
    {
        static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("BriteMex.Utility.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Applies to every property below; a key that cannot be found gives null.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string strSelectDevice { get { return ResourceManager.GetString("strSelectDevice", Culture); } }

        public static string FirmwareUpgrade { get { return ResourceManager.GetString("FirmwareUpgrade", Culture); } }
    }
}
