using System;
using System.Windows.Forms;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// What a sound card is (an AURICAL/Dragonfly/HIT/SoundHub card, or any other) or the part it
    /// plays in a measurement (DSDevice.DsDeviceType).
    /// </summary>
    public enum DSDeviceType
    {
        GENERIC = 0,
        Render,
        Capture,
        Speaker,
        Headphone,
        Microphone,
        SoundHub100,
        AuricalHit,
        AuricalAud,
        Dragonfly,
        OperatorAuricalAud,
        OperatorDragonfly,
        CounselingAuricalAud,
        CounselingDragonfly,
        SparcREM1,
        SparcREM2,
        SparcREM3,
        DragonflyREM1,
        DragonflyREM2,
        DragonflyREM3,
        PlayRealEarRecording,
        PlayRealEarRecordingDragonfly,
        RecordRealEarRecording,
        RecordRealEarRecordingDragonfly,
        RealEarDisplay,
        RealEarDisplayDragonfly
    }

    /// <summary>
    /// The hardware behind a sound card (DSDevice.DeviceHandler): connected before the card is
    /// played, run and stopped with it.
    /// </summary>
    public interface IDSDeviceBaseHandler
    {
        bool Connect(IWin32Window ownerWindow);

        void Disconnect();

        bool Run();

        void Stop();
    }

    /// <summary>
    /// An input line of a sound card (e.g. its microphone input), kept by name in the configuration.
    /// </summary>
    [Serializable]
    public class DSPin
    {
        public string FriendlyName { get; set; }
    }
}
