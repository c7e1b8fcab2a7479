/*
 * Decay settings built on the shared reflex timing and signal settings, also expecting a settings
 * provider. They add auto sequence inclusion and order, a level roof, a manual level, a stimulus
 * ceiling and pumping during stimulus.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IReflexDecayMeasurementSettings
        : IReflexMeasurementSettings, IExpectsSettingsProvider
    {
        bool IncludeIpsiDecayInAutoSequence { get; }
        bool IncludeContraDecayInAutoSequence { get; }

        ReflexSignalType[] DecayOrderInAutoSequence { get; }

        double DecayLevelRoof { get; }

        double ManualStimulusLevel { get; }

        ReflexSignalType[] GetSignalTypesRd(bool isSequence);
        int MaxAllowedStimulusLevel { get; }

        bool PumpDuringStimulus { get; }
    }
}
