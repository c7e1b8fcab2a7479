using System;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.SoundUtility;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The player control as the IMC command handlers (486, 487) drive it; the service
    /// interface's PlayerControl (489) implements it. Written from those callers.
    /// </summary>
    public interface IPlayerControl
    {
        event EventHandler<EventArgs<CalibrationResult>> ChirpCalibrationEnded;

        bool IsChirpCalibrating();

        /// <summary>The output level offsets of the 161 points, in cB.</summary>
        IntVector161 OffsetValues { get; }

        /// <summary>The room calibration of each ear.</summary>
        RoomCalibration RoomCalibration { get; }

        bool RepeatPlaying { get; set; }

        void Play(PlayState newState);

        void Play(PlayState newState, List<IButtonConfig> buttonConfigList, MeasurementProperties measurementProperties);
    }
}
