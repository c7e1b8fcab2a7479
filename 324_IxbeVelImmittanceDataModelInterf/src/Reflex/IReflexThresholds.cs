using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// Reflex threshold points of the threshold tests, per ear and stimulus output.
    /// </summary>
    public interface IReflexThresholds : IReadOnlyDictionary<Ear, IDictionary<StimulusOutput, IEnumerable<IReflexThresholdPoint>>>
    {
    }
}
