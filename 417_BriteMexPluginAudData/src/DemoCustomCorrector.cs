/*
 * Supplies the correction hooks a measurement settings validator calls with merged, previous and
 * delta settings. It narrows the frequency range to what a DemoFrequencyCalculator built from the
 * merged settings and the device info allows, and copies a bound into the delta only when it
 * changed. Level limits are handed to MeasurementSettingsCorrector, and no transducer errors are
 * reported.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data
{
    public sealed class DemoCustomCorrector : ICustomCorrector
    {
        private readonly IHasDeviceInfo _devInfo;
        public DemoCustomCorrector(IHasDeviceInfo devInfo)
        {
            _devInfo = devInfo;
        }

        public IHasDeviceInfo GetDeviceInfo() => _devInfo;

        public void CorrectFrequencyRange(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs)
        {
            // Calculate runs before the four bounds are read. The range kept is their overlap: for
            // example, minimums of 125 and 250 with maximums of 8000 and 20000 give 250 to 8000.
            var val = new DemoFrequencyCalculator(mergedMs, _devInfo);
            val.Calculate();
            mergedMs.MinFreq = (short)System.Math.Max(val.MinFreq1, val.MinFreq2);
            mergedMs.MaxFreq = (short)System.Math.Min(val.MaxFreq1, val.MaxFreq2);

            // This is a nullable comparison, so a null old bound counts as changed. An unchanged
            // bound leaves the delta's field as it was.
            if ((int?)mergedMs.MinFreq != (int?)oldMs.MinFreq)
            {
                deltaMs.MinFreq = mergedMs.MinFreq;
            }

            if ((int?)mergedMs.MaxFreq != (int?)oldMs.MaxFreq)
            {
                deltaMs.MaxFreq = mergedMs.MaxFreq;
            }
        }

        public void CorrectMaxLevels(MeasurementSettings mergedMs, bool alwaysAllowLoudPlay)
        {
            MeasurementSettingsCorrector.CorrectMaxLevels(mergedMs, alwaysAllowLoudPlay);
        }

        public List<TransducerError> CorrectTransducers(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs, bool acceptNoTransducers)
        {
            // Returns a new empty list on every call, whatever acceptNoTransducers says.
            return new List<TransducerError>();
        }
    }
}
