/*
 * Threshold settings layered on the shared reflex timing and signal settings, and marked as
 * expecting a settings provider. They add auto sequence inclusion, the auto stimulus,
 * verification, criterion, search mode, contra stimulus and a level ceiling.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    ///     Settings for reflex measurements.
    /// </summary>
    public interface
        IReflexThresholdMeasurementSettings
            : IReflexMeasurementSettings,
                IExpectsSettingsProvider
    {
        bool IncludeIpsiThresholdInAutoSequence { get; }
        bool IncludeContraThresholdInAutoSequence { get; }

        IReflexAutoStimulus ReflexThresholdAutoStimulus { get; }

        ThresholdVerification ThresholdVerification { get; }

        double ThresholdCriterion { get; }

        /// <summary>
        /// The setting id enum keeps StimulusStartLevel and StimulusStartLevelNoise as separate
        /// keys next to a single StimulusMaxLevel.
        /// </summary>
        double GetStimulusStartLevel(bool manualMeasurement, bool isReflexSignalTypeNoise);

        double GetStimulusMaxLevel(bool manualMeasurement);

        ThresholdSearch ThresholdSearch { get; }

        ContraStimulus TheContraStimulus { get; }

        ReflexSignalType[] GetSignalTypesRt(bool isSequence);

        int MaxAllowedStimulusLevel { get; }

        bool IsReflexSignalTypeNoise { get; }
    }
}
