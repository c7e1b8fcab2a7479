using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// Implement this interface to support the ACP and the KeyPad.
    /// </summary>
    public interface IACP: IComponent {
        /// <summary>
        /// Shows if the device is busy with a previous operation.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Raises ConnectedChanged when it changes.
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Actually opens the communications with the device.
        /// Gets called from the device browser.
        /// Actually send a Connect command to the device.
        /// </summary>
        void ConnectAsync();

        /// <summary>
        /// Actually closes the communications channel with the device.
        /// Gets called from the device browser.
        /// </summary>
        void Disconnect();        

        /// <summary>
        /// Gets called when something changes connected device.
        /// </summary>
        event System.EventHandler ConnectedChanged;

        /// <summary>
        /// Gets called when a push button is hit.
        /// </summary>
        event System.EventHandler<AcpKeyEventArgs> KeyEvent;

        /// <summary>
        /// Gets called when a knob is turned.
        /// </summary>
        event System.EventHandler<AcpEncoderEventArgs> EncoderEvent;

        /// <summary>
        /// Switches the LED on a Key pad on.
        /// </summary>
        /// <param name="KeyId">The key associated with the LED.</param>
        /// <param name="channel">Channel A or channel B.</param>
        void SetLED(AcpKeyId KeyId, Channel channel, AcpLedAction action);

        /// <summary>
        /// Switch off all LEDs.
        /// </summary>
        void ClearAllLEDs();

        /// <summary>
        /// Gets triggered when the firmware is running an old version.
        /// The user of the instance can just call Upgrade() to actually
        /// upgrade.
        /// </summary>
        event System.EventHandler<FirmwareUpgradeAvailableEventArgs> FirmwareUpgradeAvailable;
        
        /// <summary>
        /// Firmware tells its version. Version number readable,
        /// Dates like firmware installed, controller processing time and hardware controller processing time.
        /// </summary>
        IDictionary<string, string> DeviceInfoStrings { get; }
        
        /// <summary>
        /// Identity of the connected panel.
        /// </summary>
        IDeviceInfo DeviceInfo { get; }
        
        /// <summary>
        /// Firmware access used to start an upgrade after FirmwareUpgradeAvailable is raised.
        /// </summary>
        IFirmware Firmware { get; }
    }

    /// <summary>
    /// A state a key LED can be put in.
    /// </summary>
    public enum ACPKeyLEDAction {
        On,
        Off,
        Repeat
    }

    /// <summary>
    /// Enumeration of key IDs used in KeyIndication() and Set/ClearLED().
    /// </summary>
    public enum ACPKeyLEDId {
        Tone,
        Warble,
        NBN_Stimulus,
        Mic,
        SourceA,
        SourceB,
        NarrowBandNoise,
        SpeechNoise,
        WhiteNoise,
        Insert,
        Phone,
        HF_Phone,
        Bone,
        Speaker,
        Left,
        Right,
        Binaural,
        LevelUp,
        LevelDown,
        Inverse,
        Interrupter,
        MonitorLevelKey,
        MonitorLevelUp,
        MonitorLevelDown,
        MonitorOnOff,
        TalkBackLevelKey,
        TalkBackLevelUp,
        TalkBackLevelDown,
        TalkBackOnOff,
        MonitorSpeakerOnOff,
        TalkToAssistantOnOff,
        dB_Step1,
        dB_Step2,
        dB_Step5,
        Aided,
        Tone_THR,			// initial tone measurement
        Tone_MCL,			// tone MCL measurement
        Tone_UCL,			// tone UCL measurement
        Speech_SDT,			// initial speech measurement SDT
        Speech_SRT,			// initial speech measurement SRT
        Speech_MCL,			// speech MCL measurement
        Speech_UCL,			// speech UCL measurement
        Speech_WRS,			// speech Word Recognition Score measurement
        StimLock,
        Tracking,
        FrequencyUp,
        FrequencyDown,
        TalkForwardOnOff,
        OperatorMicLevelkey,
        OperatorMicLevelUp,
        OperatorMicLevelDown,
        HeadsetMic,
        DeskTopMic,
        TalkForwardLevelKey,
        TalkForwardLevelUp,
        TalkForwardLevelDown,


        // add the new entries above this line
        Play,
        Stop,
        Correct,
        Incorrect,
        Reset,
        Store
    }

    
}
