/*
 * Picks from a tone audiogram the test for one ear at a given level type: hearing threshold or
 * uncomfortable level. Both public methods go through GetToneTest, which returns null for a null
 * audiogram. It looks first for an unaided supra-aural test and falls back to an unaided insert
 * test.
 */
using System.Linq;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using LevelType = IxbeVel.Audiometry.ToneModel.Interface.Measurements.LevelType;

namespace IxbeVel.Pmm.CommonPresentation
{
	public class AudiogramUtility
	{
        public static ToneTest GetHtlFromAudiogram(Tone audiogram, Ears ear)
        {
            return GetToneTest(audiogram, LevelType.Hl, ear);
        }

        public static ToneTest GetUclFromAudiogram(Tone audiogram, Ears ear)
        {
            return GetToneTest(audiogram, LevelType.Ul, ear);
        }
        private static ToneTest GetToneTest(Tone audiogram, LevelType levelType, Ears ear)
        {
            if (audiogram == null)
                return null;

            // Supra-aural is tried first, and insert only when no supra-aural test matches, so the
            // result is null only if neither transducer has a matching test.
            var htl = GetToneTestByTransducer(audiogram, levelType, ear, TransducerType.SupraAural);
            if (htl == null)
                htl = GetToneTestByTransducer(audiogram, levelType, ear, TransducerType.Insert);

            return htl;
        }
        private static ToneTest GetToneTestByTransducer(Tone tone, LevelType levelType, Ears ear, TransducerType transducer)
        {
            // Returns the first match in Tests order. Requiring Aid to be null leaves out aided
            // tests.
            return tone.Tests.FirstOrDefault(t => t.Conditions.TargetEar == ear 
                                               && t.Conditions.TransducerType == transducer
                                               && t.Conditions.Aid == null
                                               && t.Conditions.LevelType == levelType);
        }
    }
}
