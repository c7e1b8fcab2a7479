/*
 * Contract for room speaker calibration through a RemSoundControl, optionally for the secondary
 * speaker; the outcome comes through the CalibrationEnded event, and the per-ear offset, faulty
 * microphones and level stability can be queried.
 */
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Logic
{
    public interface ISpeakerRoomCalibration
    {
        bool PerformCalibration(RemSoundControl sc, PersistedConfiguration pc, ReadOnly ro, bool calibrateSecondarySpeaker);

        event System.EventHandler<EventArgs<CalibrationResult>> CalibrationEnded;

        void Abort();

        void Disconnect();

        void StoreCalibration();
        double GetCalibrationOffset(Ear ear);
        bool LevelUnstable { get; }
        EarStates FaultyMicrophones { get; }
        bool IsConnected { get; }
    }
}
