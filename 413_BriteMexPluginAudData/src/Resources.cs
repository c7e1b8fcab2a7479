/*
 * Hands out the audiometer driver's localized texts: one lazily created ResourceManager reads the
 * embedded Resources table, and each property fetches the string whose key is the property's own
 * name.
 */
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The audiometer driver's texts (Resources.resx beside this file); a transducer's display
    /// name is looked up by its Transducers member name.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Stays null until the first text is asked for, then holds the one manager that every
        /// property shares.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first use only; its base name must equal the table name
                // embedded in the assembly, or every lookup fails.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Brand
        {
            // No culture is passed, so the lookup uses the calling thread's current UI culture and
            // falls back to the neutral texts; a key absent from every table gives null.
            get { return ResourceManager.GetString("Brand"); }
        }

        internal static string CalibrationDetails
        {
            get { return ResourceManager.GetString("CalibrationDetails"); }
        }

        internal static string DSPversion
        {
            get { return ResourceManager.GetString("DSPversion"); }
        }

        internal static string DspSelftest
        {
            get { return ResourceManager.GetString("DspSelftest"); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error"); }
        }

        internal static string HardwareVersion
        {
            get { return ResourceManager.GetString("HardwareVersion"); }
        }

        internal static string NoErrors
        {
            get { return ResourceManager.GetString("NoErrors"); }
        }

        /// <summary>
        /// Keys are case-sensitive and must match the table entries exactly, including names such
        /// as DSPversion and strPortableCalibration that differ in style from the others.
        /// </summary>
        internal static string NoSpeakersAreAvailableMultispeaker
        {
            get { return ResourceManager.GetString("NoSpeakersAreAvailableMultispeaker"); }
        }

        internal static string NoTransducersAvailable
        {
            get { return ResourceManager.GetString("NoTransducersAvailable"); }
        }

        internal static string SerialNumber
        {
            get { return ResourceManager.GetString("SerialNumber"); }
        }

        internal static string TenFileMissing
        {
            get { return ResourceManager.GetString("TenFileMissing"); }
        }

        internal static string TransducerNotPresent
        {
            get { return ResourceManager.GetString("TransducerNotPresent"); }
        }

        internal static string TransducerXisNotAvailableChangedToY
        {
            get { return ResourceManager.GetString("TransducerXisNotAvailableChangedToY"); }
        }

        internal static string TransducerXisNotAvailableMultispeaker
        {
            get { return ResourceManager.GetString("TransducerXisNotAvailableMultispeaker"); }
        }

        internal static string USBControllerVersion
        {
            get { return ResourceManager.GetString("USBControllerVersion"); }
        }

        /// <summary>
        /// Each getter reads the table again, so a change of the thread's UI culture takes effect
        /// on the next access.
        /// </summary>
        internal static string strPortableCalibration
        {
            get { return ResourceManager.GetString("strPortableCalibration"); }
        }
    }
}
