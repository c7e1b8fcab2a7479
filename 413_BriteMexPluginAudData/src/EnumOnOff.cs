/*
 * Enumerations for audiometer control values: calibration commands, socket routing, speaker
 * selection flags, equalizer filter choice, signal generator and source ids, and switch ids.
 * Several enums give a second name to an existing value, so the two members compare equal, and a
 * cast from that number may print as either name.
 */
using System;

namespace BriteMex.Plugin.Aud.Data
{
    public enum CalibrationCommand
    {
        ExitCalibration         = 0,
        EnterCalibration        = 1,
        WriteNewPassword        = 2,
        // names the Alligator uploader (411) uses
        AC237CalibModeOn = EnterCalibration, AC237CalibModeOff = ExitCalibration,
    }
   
    /// <summary>
    /// RouteSignalToBothSockets is the left and right values ORed together, 0x01 | 0x02 = 0x03,
    /// although this enum carries no Flags attribute.
    /// </summary>
    public enum ChannelRouteId
    {
        RouteSignalToLeftSocket = 0x01,
        RouteSignalToRightSocket= 0x02,
        RouteSignalToBothSockets= 0x03,
    }

    /// <summary>
    /// Each speaker owns one bit, so selections combine with |; FreeFieldLeft | FreeFieldSocket3
    /// gives 0x05, and None (0) means no speaker is selected.
    /// </summary>
    [Flags()]
    public enum SpeakerSelect
    {
        None                    = 0x00,
        FreeFieldLeft           = 0x01,
        FreeFieldRight          = 0x02,
        FreeFieldSocket3        = 0x04,
        FreeFieldSocket4        = 0x08,
        FreeFieldSocket5        = 0x10
    }

    public enum TransducerEqualizerFilters
    {
        None                    = 0,
        BroadBand               = 1,
        BroadBandFreeField      = 2,
        NarrowBandNoise         = 3
    }

    public enum GeneratorSelect
    {
        Generator1              = 1,
        Generator2              = 2,
        /// <summary>
        /// Generator12 is 1 | 2 = 3, which selects both generators.
        /// </summary>
        Generator12             = Generator1 | Generator2
    }

    public enum SourceId
    {
        SignalGenerator1        = 1,
        SignalGenerator2        = 2,
        OperatorMic             = 3,
        ExternalAInput          = 4,
        ExternalBInput          = 5,
        AudioStreamAInput       = 6,
        AudioStreamBInput       = 7,
        /// <summary>
        /// Each NoEq source is its equalized counterpart plus 8, for example ExternalAInput 4
        /// becomes ExternalAInputNoEq 12; the values 8 to 11 have no member.
        /// </summary>
        ExternalAInputNoEq      = 12,
        ExternalBInputNoEq      = 13,
        AudioStreamAInputNoEq   = 14,
        AudioStreamBInputNoEq   = 15,
        // names AlligatorDevice uses
        Generator1 = SignalGenerator1,
        Generator2 = SignalGenerator2,
        SourceAudioStreamA = AudioStreamAInput,
        SourceAudioStreamB = AudioStreamBInput,
        SourceAudioStreamLeftA = AudioStreamAInput,
        SourceAudioStreamLeftB = AudioStreamBInput,
    }

    public enum SwitchId
    {
        Chan1Signal             = 0,
        Chan2Signal             = 1,
        PatientMic              = 2,
        MonitorSystem           = 3,
        MonitorCh1              = 4,
        MonitorCh2              = 5,
        MonitorHeadset          = 6,
        MonitorSpeaker          = 7,
        AssistentHeadset        = 8,
        TalkoverClassic         = 9,
        TalkoverMixed           = 10,
        TalkoverAssistant       = 11,
        UseDesktopMic           = 12,
        Swich13NotUsed          = 13,
        ForceMonoInsert         = 14,
        AkrxReplyEnable         = 15,
        LevelLock               = 16,
        // names the Sparc/Dragonfly driver (420) uses
        AirBoneClick = 17,
        RefMicOut = 18,
        SigBypDspOn = 19,
    }
}
