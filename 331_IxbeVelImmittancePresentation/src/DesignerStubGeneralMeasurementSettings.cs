/*
 * Supplies fixed general measurement settings through IGeneralMeasurementSettings without reading
 * any stored configuration. Every getter returns a constant, so each instance reports the same
 * values: both ears, a 226 probe tone, a pressure offset of 5, tymp and threshold included in the
 * auto sequence, and decay and shoulder-box start excluded.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Presentation
{
    [ExcludeFromCodeCoverage]
    public class DesignerStubGeneralMeasurementSettings : IGeneralMeasurementSettings
    {
        public IxbeVel.Immittance.Interface.Ear Ear
        {
            get { return IxbeVel.Immittance.Interface.Ear.Both; }
        }

        public int ProbeToneFrequency
        {
            get { return 226; }
        }

        public ReflexSignalType[] StimulusPresentationOrder
        {
            // A new empty array is built on each read, so the stimulus order is always empty and
            // changing the returned array has no effect on later reads.
            get { return new ReflexSignalType[0]; }
        }

        public double PressureOffset
        {
            get { return 5; }
        }

        public bool IncludeTympInAutoSequence
        {
            get { return true; }
        }

        public bool IncludeThresholdInAutoSequence
        {
            get { return true; }
        }

        public bool IncludeDecayInAutoSequence
        {
            get { return false; }
        }

        public bool StartSequenceFromShoulderBox
        {
            get { return false; }
        }

        /// <summary>
        /// The id is ignored, and every call returns a new plain object rather than a setting
        /// value.
        /// </summary>
        public object GetProperty(GeneralMeasurementSettingId id)
        {
            return new object();
        }
    }
}
