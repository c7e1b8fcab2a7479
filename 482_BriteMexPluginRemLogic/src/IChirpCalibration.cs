using System;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Logic
{
    /// <summary>
    /// A calibration reports its outcome only through CalibrationEnded, so callers must subscribe
    /// before calling PerformCalibration.
    /// </summary>
    public interface IChirpCalibration
    {
        event EventHandler<EventArgs<CalibrationResult>> CalibrationEnded;

        /// <summary>
        /// Cancels a running calibration; completion is still reported through the event.
        /// </summary>
        void Cancel();

        /// <summary>
        ///     Before performing this function, the ProbeTube must be connected. The stimulus type will be set to
        ///     "Chirp".
        /// </summary>
        /// <param name="sc">
        ///     used to wait until sound has stopped playing
        ///     and sc.DynNodes must be present
        /// </param>
        /// <param name="pc">OutputLevelCalibration data will be modified</param>
        /// <param name="ro">Controls might be changed</param>
        /// <param name="earStates">Which ears are to be calibrated</param>
        /// <param name="calibrateSecondarySpeaker">if true, the secondary speaker will be calibrated.</param>
        /// <remarks>
        ///     Necessary pc changes: LimitBin, LimitValue, Phase0, Phase1 and OutputLevelCalibration changed.
        ///     Changes to persisted configuration are not relevant here.
        ///     Necessary ro changes: SoundSource will be changed
        ///     Success not indicated by a return value, but events.
        /// </remarks>
        bool PerformCalibration(RemSoundControl sc, PersistedConfiguration pc, ReadOnly ro, EarStates earStates,
            bool calibrateSecondarySpeaker);

        /// <summary>
        /// True while a calibration is in progress; use it to avoid starting a second run.
        /// </summary>
        bool Calibrating { get; }

        MeasurementDevice MeasurementDevice { get; }
    }
}
