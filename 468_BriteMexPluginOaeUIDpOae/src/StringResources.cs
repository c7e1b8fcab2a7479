namespace BriteMex.Plugin.Oae.UI.DpOae
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the DP-gram screen, read from StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Oae.UI.DpOae.StringResources", typeof(StringResources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string strAboutDevice
        {
            get { return ResourceManager.GetString("strAboutDevice", Culture); }
        }

        internal static string strClipboardFrequencySelection
        {
            get { return ResourceManager.GetString("strClipboardFrequencySelection", Culture); }
        }

        internal static string strClipboardL1Intensity
        {
            get { return ResourceManager.GetString("strClipboardL1Intensity", Culture); }
        }

        internal static string strClipboardL2Intensity
        {
            get { return ResourceManager.GetString("strClipboardL2Intensity", Culture); }
        }

        internal static string strClipboardPointsPerOctave
        {
            get { return ResourceManager.GetString("strClipboardPointsPerOctave", Culture); }
        }

        internal static string strCustomPPO
        {
            get { return ResourceManager.GetString("strCustomPPO", Culture); }
        }

        internal static string strDb
        {
            get { return ResourceManager.GetString("strDb", Culture); }
        }

        internal static string strDbSpl
        {
            get { return ResourceManager.GetString("strDbSpl", Culture); }
        }

        internal static string strDpGram
        {
            get { return ResourceManager.GetString("strDpGram", Culture); }
        }

        internal static string strHistoricalData
        {
            get { return ResourceManager.GetString("strHistoricalData", Culture); }
        }

        internal static string strHz
        {
            get { return ResourceManager.GetString("strHz", Culture); }
        }

        internal static string strInternalNoiseLevel
        {
            get { return ResourceManager.GetString("strInternalNoiseLevel", Culture); }
        }

        internal static string strL1L2
        {
            get { return ResourceManager.GetString("strL1L2", Culture); }
        }

        internal static string strMeasureSequence
        {
            get { return ResourceManager.GetString("strMeasureSequence", Culture); }
        }

        internal static string strNoiseFloor
        {
            get { return ResourceManager.GetString("strNoiseFloor", Culture); }
        }

        internal static string strNormativeData
        {
            get { return ResourceManager.GetString("strNormativeData", Culture); }
        }

        internal static string strOneStandardDeviationAboveNoiseFloor
        {
            get { return ResourceManager.GetString("strOneStandardDeviationAboveNoiseFloor", Culture); }
        }

        internal static string strPointPerOctaveDecription
        {
            get { return ResourceManager.GetString("strPointPerOctaveDecription", Culture); }
        }

        internal static string strPointsPerOctaveDecription
        {
            get { return ResourceManager.GetString("strPointsPerOctaveDecription", Culture); }
        }

        internal static string strTwoStandardDeviationAboveNoiseFloor
        {
            get { return ResourceManager.GetString("strTwoStandardDeviationAboveNoiseFloor", Culture); }
        }
    }
}
