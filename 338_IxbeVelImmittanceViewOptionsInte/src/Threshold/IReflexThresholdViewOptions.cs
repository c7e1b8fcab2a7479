/*
 * Read-only reflex threshold display settings: the signal types always shown, per
 * ReflexSignalType, and the deflection scale.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    public interface IReflexThresholdViewOptions : ISettings
    {
        SortedList<ReflexSignalType, Boolean> AlwaysShowThresholdFrequencies { get; }
        Double DeflectionScale { get; }
    }
}
