/*
 * General settings shared across measurements: ear, probe tone, pressure offset, stimulus order
 * and starting from the shoulder box. The auto sequence choices appear as three separate flags,
 * since this interface does not extend IGeneralAutoSequence.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IGeneralMeasurementSettings
        : ISettings
    {
        Ear Ear { get; }
        int ProbeToneFrequency { get; }

        bool IncludeTympInAutoSequence { get; }
        bool IncludeThresholdInAutoSequence { get; }
        bool IncludeDecayInAutoSequence { get; }

        double PressureOffset { get; }

        ReflexSignalType[] StimulusPresentationOrder { get; }

        bool StartSequenceFromShoulderBox { get; }
    }
}
