/*
 * Gives typed, read-only access to the driver's localized strings: each property asks one shared
 * ResourceManager for the string stored under its own name. The manager is created on first use
 * and then reused. GetString picks the text for the current UI culture and falls back to the
 * neutral resources when that culture has no entry.
 */
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The Itera driver's texts (Resources.resx beside this file).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // No manager exists until the first string is asked for; after that every property
                // reuses the same one.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the namespace-qualified name of the embedded
                    // resources in this assembly; otherwise GetString throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string AlreadyConnecting
        {
            // GetString returns null for a name that is missing from the resources, so a mistyped
            // key here shows up as a null text rather than as an exception.
            get { return ResourceManager.GetString("AlreadyConnecting"); }
        }

        internal static string Audiometer
        {
            get { return ResourceManager.GetString("Audiometer"); }
        }

        internal static string Brand
        {
            get { return ResourceManager.GetString("Brand"); }
        }

        internal static string BurningFlash
        {
            get { return ResourceManager.GetString("BurningFlash"); }
        }

        internal static string CalibrationDate
        {
            get { return ResourceManager.GetString("CalibrationDate"); }
        }

        internal static string Connecting
        {
            get { return ResourceManager.GetString("Connecting"); }
        }

        internal static string Done
        {
            get { return ResourceManager.GetString("Done"); }
        }

        internal static string NotConnecting
        {
            get { return ResourceManager.GetString("NotConnecting"); }
        }

        internal static string ResettingDevice
        {
            get { return ResourceManager.GetString("ResettingDevice"); }
        }

        internal static string SendingFirmware
        {
            get { return ResourceManager.GetString("SendingFirmware"); }
        }

        internal static string SerialNumber
        {
            get { return ResourceManager.GetString("SerialNumber"); }
        }

        internal static string Version
        {
            get { return ResourceManager.GetString("Version"); }
        }
    }
}
