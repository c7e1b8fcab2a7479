#region Using Directives

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// Timings shared by all reflex measurements; each presentation runs pre, stim and post in that
    /// order, then pause.
    /// </summary>
    public interface IReflexMeasurementSettings : ISettings
    {
        /// <summary>
        /// Duration of stimulus-pre-presentation
        /// </summary>
        double PreTime { get; }

        /// <summary>
        ///     Duration of stimulus presentation
        /// </summary>
        double StimTime { get; }

        /// <summary>
        /// Duration of stimulus-post-presentation
        /// </summary>
        double PostTime { get; }

        /// <summary>
        /// Time between two consecutive stimulus presentations; also applies to dummy stimuli.
        /// </summary>
        double PauseTime { get; }

        DbStepSize StimulusIncrementLevel { get; }

        StimulusOutput ManualStimulusOutput { get; }

        ReflexSignalType ManualSignalType { get; }
    }
}
