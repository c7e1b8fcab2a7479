using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// The data-ready bits of the live speech-map data as the speech mapping view reads them
    /// (the device's live FFT: average, peak and falling peak, and the VU level, per ear).
    /// The peak and the falling peak come in the same peak data (506 DataReadyState).
    /// </summary>
    internal static class RawDataReadyFlags
    {
        public const DataReadySet LiveFftAverageLeft = DataReadySet.FftLeft;
        public const DataReadySet LiveFftAverageRight = DataReadySet.FftRight;
        public const DataReadySet LiveFftPeakLeft = DataReadySet.PeakLeft;
        public const DataReadySet LiveFftPeakRight = DataReadySet.PeakRight;
        public const DataReadySet LiveFftFallPeakLeft = DataReadySet.PeakLeft;
        public const DataReadySet LiveFftFallPeakRight = DataReadySet.PeakRight;
        public const DataReadySet VuAverageLeft = DataReadySet.VuLeft;
        public const DataReadySet VuAverageRight = DataReadySet.VuRight;
    }
}
