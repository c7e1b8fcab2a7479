namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    using System.Collections.Generic;
    using IxbeVel.Immittance.Interface;

    /// <summary>
    /// Read-only view settings for reflex threshold results; values are only exposed through
    /// getters here.
    /// </summary>
    public interface IReflexThresholdViewOptions :
        ISettings
    {
        /// <summary>
        /// When user wants to see a threshold result, the associated frequency zone
        /// is always drawn.
        /// </summary>
        SortedList<ReflexSignalType, bool> AlwaysShowThresholdFrequencies { get; }

        /// <summary>
        /// The dB/mm deflection value which defines the vertical endpoints of y scale
        /// </summary>
        double DeflectionScale { get; } // Must appear readOnly in UI
    }
}
