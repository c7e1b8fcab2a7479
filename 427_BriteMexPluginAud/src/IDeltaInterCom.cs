/*
 * Read-only intercom settings, from monitor and talkback through talk forward to microphone,
 * streaming and line-in levels. Each is nullable, so any single setting can be left unset while
 * others are given.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public interface IDeltaInterCom
    {
        /// <summary>
        /// The general monitor switch and the two numbered ones are separate members; nothing here
        /// ties their values together.
        /// </summary>
        bool? MonitorOn { get; }
        bool? MonitorOn1 { get; }
        bool? MonitorOn2 { get; }
        short? MonitorLevel1 { get; }
        short? MonitorLevel2 { get; }
        bool? TalkbackOn { get; }
        short? TalkbackLevel { get; }
        bool? TalkToAssistantOn { get; }
        bool? TalkForwardOn { get; }
        short? TalkForwardLevel { get; }
        bool? AllowToneStimulation { get; }
        MicrophoneSelection? MicrophoneSelection { get; }
        short? MicLevelHeadset { get; }
        short? MicLevelTable { get; }
        short? StreamingLevelA { get; }
        short? StreamingLevelB { get; }
        short? LineInLevelA { get; }
        short? LineInLevelB { get; }
        short? PatientResponseSignalLevel { get; }
    }
}
