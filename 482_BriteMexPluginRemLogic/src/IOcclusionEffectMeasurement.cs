using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    ///     Called from the UI layer, instantiated by the middle layer, event handlers hooked by the UI.
    /// </summary>
    public interface IOcclusionEffectMeasurement
    {
        /// <summary>
        /// Returns the probe status so the caller can refuse to proceed when the probe is not
        /// usable.
        /// </summary>
        ProbeStatus StartMeasurement(Ear side);


        void StopMeasurement();

        /// <summary>
        ///     Will be performed in another thread context
        /// </summary>
        event OcclusionMeasurementChangedEventHandler StateChanged;
    }

    /// <summary>
    /// Carries the new state together with the current occlusion level; handlers run off the UI
    /// thread and must marshal before touching controls.
    /// </summary>
    public delegate void OcclusionMeasurementChangedEventHandler(OcclusionMeasurementState occlusionMeasurementState,
        int occlusionLevel);
}
