/*
 * Groups the reference microphone and tube calibration services with a synchronization object and
 * a single-speaker flag.
 */
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface IServiceBase
    {
        System.ComponentModel.ISynchronizeInvoke SyncObject { get; set; }


        IRefMicCalibration RefMicCalibration { get; }

        ITubeCalibration TubeCalibration { get; }

        bool SingleSpeaker { get; }
    }
}
