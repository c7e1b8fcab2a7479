/*
 * Read-only view of the reflex decay display settings: which signal types always show their decay,
 * and the deflection scale.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    public interface IReflexDecayViewOptions : ISettings
    {
        SortedList<ReflexSignalType, Boolean> AlwaysShowDecayFrequencies { get; }
        Double DeflectionScale { get; }
    }
}
