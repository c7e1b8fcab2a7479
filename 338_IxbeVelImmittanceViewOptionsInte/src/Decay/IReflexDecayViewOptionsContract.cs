/*
 * Implements the decay view-options interface explicitly with fixed results, null for the
 * frequency list and 0 for the scale; because the class is abstract, only subclasses of it can be
 * instantiated.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    internal abstract class IReflexDecayViewOptionsContract : IReflexDecayViewOptions
    {
        SortedList<ReflexSignalType, Boolean> IReflexDecayViewOptions.AlwaysShowDecayFrequencies
        {
            get { return null; }
        }

        Double IReflexDecayViewOptions.DeflectionScale
        {
            get { return 0; }
        }
    }
}
