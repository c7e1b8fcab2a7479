/*
 * Contract for a disposable probe-tube monitoring component that is opened for a fitting mode,
 * started, paused, resumed and stopped, plays a chosen sound source at a set side and volume, and
 * keeps a recording that can be checked and deleted.
 */
using System;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic
{
    public interface IProbeTubeMonitoring : IDisposable
    {
        event EventHandler OnPlaybackStopped;

        bool Open(FittingMode fittingMode);

        void Close();

        bool Start();

        void Stop();

        void Pause();

        void Resume();

        void DeleteRecording();

        SoundSource SoundSource { get; set; }

        Ear Side { get; set; }

        int Volume { get; set; }

        bool IsRecordingAvailable { get; }

        DeviceConfiguration DeviceConfiguration { get; set; }
    }
}
