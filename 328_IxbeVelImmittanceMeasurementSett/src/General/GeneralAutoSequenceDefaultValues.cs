/*
 * Implements IGeneralAutoSequence with constant answers: tymp and threshold included, decay
 * excluded, with no state behind them.
 */
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.General
{
    class GeneralAutoSequenceDefaultValues : IGeneralAutoSequence
    {
        bool IGeneralAutoSequence.IncludeTymp { get { return true; } }

        bool IGeneralAutoSequence.IncludeThreshold { get { return true; } }

        bool IGeneralAutoSequence.IncludeDecay { get { return false; } }
    }
}
