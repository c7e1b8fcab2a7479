/*
 * Screening settings add a presentation cap, a start level and a usage check for each signal type,
 * and arrays of usage flags and of signal types to play.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IReflexScreeningMeasurementSettings
        : IReflexMeasurementSettings
    {
        int MaxNumberOfPresentations { get; }

        double GetScreeningStartLevel(ReflexSignalType signalType);

        bool UseScreening(ReflexSignalType signalType);

        bool[] GetUsage();

        ReflexSignalType[] GetSignalTypesToPlay();
    }
}
