/*
 * Builds fresh settings whose speech and tone points both carry the given intensity on channel 1
 * or 2; any other channel leaves both at constructor defaults.
 */
using BriteMex.Data.Audiogram;

namespace BriteMex.Plugin.Aud
{
    public static class MeasurementSettingsFactory
    {
        public static MeasurementSettings GetFromIntensity(int intensity, Channel channel)
        {
            var settings = new MeasurementSettings(false);
            if (channel == Channel.Ch1)
            {
                // The int is narrowed to short, so the caller must pass a value within short
                // range.
                settings.SpeechPoint.Intensity1 = settings.TonePoint.Intensity1 = (short) intensity;
            }
            if (channel == Channel.Ch2)
            {
                settings.SpeechPoint.Intensity2 = settings.TonePoint.Intensity2 = (short)intensity;
            }
            return settings;
        }
    }
}
