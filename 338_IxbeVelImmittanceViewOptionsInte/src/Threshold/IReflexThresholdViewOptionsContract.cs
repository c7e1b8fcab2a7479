/*
 * Abstract class that implements the threshold options interface explicitly with fixed results,
 * null frequencies and a zero scale, so only its subclasses can be instantiated.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    internal abstract class IReflexThresholdViewOptionsContract : IReflexThresholdViewOptions
    {
        SortedList<ReflexSignalType, Boolean> IReflexThresholdViewOptions.AlwaysShowThresholdFrequencies
        {
            get { return null; }
        }

        Double IReflexThresholdViewOptions.DeflectionScale
        {
            get { return 0; }
        }
    }
}
