/*
 * Serves the parking sensor dialog's localized texts: each static property looks up its own key in
 * one ResourceManager that is created on first use and reused afterwards, passing the settable
 * Culture so every text follows the same language choice.
 */
namespace BriteMex.Plugin.Rem.UI.ParkingSensor
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the parking sensor dialog, read from StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        /// <summary>
        /// Null until the ResourceManager getter first runs; after that the same manager is
        /// returned on every read.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must equal the embedded resource name built from
                    // StringResources.resx in this assembly; otherwise GetString throws
                    // MissingManifestResourceException.
                    resourceMan = new ResourceManager("BriteMex.Plugin.Rem.UI.ParkingSensor.StringResources", typeof(StringResources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Left null, GetString falls back to the current UI culture; setting it changes the
        /// language of every text read afterwards, since no text is cached.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string EarLetterLeft
        {
            // GetString returns null when the key is absent from both the chosen culture and the
            // neutral resources.
            get { return ResourceManager.GetString("EarLetterLeft", Culture); }
        }

        internal static string EarLetterRight
        {
            get { return ResourceManager.GetString("EarLetterRight", Culture); }
        }

        /// <summary>
        /// The ProbePosition texts pair with the Action texts by state: ready to measure, push in,
        /// pull out (position unsecure), unable to detect.
        /// </summary>
        internal static string ProbePositionReadyToMeasure
        {
            get { return ResourceManager.GetString("ProbePositionReadyToMeasure", Culture); }
        }

        internal static string ActionReadyToMeasure
        {
            get { return ResourceManager.GetString("ActionReadyToMeasure", Culture); }
        }

        internal static string ProbePositionMustPushIn
        {
            get { return ResourceManager.GetString("ProbePositionMustPushIn", Culture); }
        }

        internal static string ActionMustPushIn
        {
            get { return ResourceManager.GetString("ActionMustPushIn", Culture); }
        }

        internal static string ProbePositionMustPullOutPositionUnsecure
        {
            get { return ResourceManager.GetString("ProbePositionMustPullOutPositionUnsecure", Culture); }
        }

        internal static string ActionMustPullOutPositionUnsecure
        {
            get { return ResourceManager.GetString("ActionMustPullOutPositionUnsecure", Culture); }
        }

        internal static string ProbePositionUnableToDetect
        {
            get { return ResourceManager.GetString("ProbePositionUnableToDetect", Culture); }
        }

        internal static string ActionUnableToDetect
        {
            get { return ResourceManager.GetString("ActionUnableToDetect", Culture); }
        }

        internal static string ParkingSensorDialogTitle
        {
            get { return ResourceManager.GetString("ParkingSensorDialogTitle", Culture); }
        }

        internal static string StartParkingSensor
        {
            get { return ResourceManager.GetString("StartParkingSensor", Culture); }
        }

        internal static string StopParkingSensor
        {
            get { return ResourceManager.GetString("StopParkingSensor", Culture); }
        }
    }
}
