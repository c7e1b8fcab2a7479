/*
 * Two enum converters, one for StimulusCorrection and one for TeSeStimulusCorrection. Each passes
 * its CavityCorrected and Unknown members to Hide, leaving the other members, such as
 * StimulusCorrection.InSitu, unhidden.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class StimulusCorrectionConverter : LocalEnumTypeConverter
    {
        public StimulusCorrectionConverter()
        {
            Hide(StimulusCorrection.CavityCorrected);
            Hide(StimulusCorrection.Unknown);
        }
    }

    public class TeSeStimulusCorrectionConverter : LocalEnumTypeConverter
    {
        public TeSeStimulusCorrectionConverter()
        {
            Hide(TeSeStimulusCorrection.CavityCorrected);
            Hide(TeSeStimulusCorrection.Unknown);
        }
    }
}
