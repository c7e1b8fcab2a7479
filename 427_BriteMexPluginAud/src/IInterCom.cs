namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Interface for send talk-over from guessing assistent
    /// </summary>
    public interface IInterCom
    {
        /// <summary>
        /// Monitor On, true if monitor stereo is on
        /// </summary>
        bool MonitorOn { get; }

        /// <summary>
        /// Monitor On, true if monitor channel 1 is on
        /// </summary>
        bool MonitorOn1 { get; }

        /// <summary>
        /// Monitor On, true if monitor channel 2 is on
        /// </summary>
        bool MonitorOn2 { get; }

        /// <summary>
        /// Monitor level for channel 1
        /// </summary>
        short MonitorLevel1 { get; }

        /// <summary>
        /// Monitor level for channel 2
        /// </summary>
        short MonitorLevel2 { get; }

        /// <summary>
        /// Talk back on, true if talk back to guessing assiant is on
        /// </summary>
        bool TalkbackOn { get; }

        /// <summary>
        /// Talk back level, from guessing assiant to patient
        /// </summary>
        short TalkbackLevel { get; }

        /// <summary>
        /// Talk to assiant, from assiant to guessing assiant and/or patient
        /// </summary>
        bool TalkToAssistantOn { get; }

        /// <summary>
        /// Talk forward, from guessing assiant to assiant
        /// </summary>
        bool TalkForwardOn { get; }

        /// <summary>
        /// Talk forward level
        /// </summary>
        short TalkForwardLevel { get; }

         /// <summary>
        /// True if ok to activate tone stimulation on channel 1 while microphone stimulus (or FresH noise) is activated on channel 2
        /// </summary>
        bool AllowToneStimulation { get; }

        /// <summary>
        /// Microphone selection
        /// </summary>
        MicrophoneSelection MicrophoneSelection { get; }

        /// <summary>
        /// Microphone level for microphone selected with MicrophoneSelection headset
        /// </summary>
        short MicLevelHeadset { get; }

        /// <summary>
        /// Microphone level for microphone selected with MicrophoneSelection table
        /// </summary>
        short MicLevelTable { get; }
        
        /// <summary>
        /// Minimum presentable level for microphone level in dB
        /// </summary>
        short MicLevelMin { get; }

        /// <summary>
        /// Maximum presentable level for microphone level in dB
        /// </summary>
        short MicLevelMax { get; }

        /// <summary>
        /// Streming level for aux #1 (LineInA)
        /// </summary>
        short StreamingLevelA { get; }

        /// <summary>
        /// Streming level for aux #2 (LineInB)
        /// </summary>
        short StreamingLevelB { get; }

        /// <summary>
        /// LineIn level for aux #1 (LineInA)
        /// </summary>
        short LineInLevelA { get; }

        /// <summary>
        /// LineIn level for aux #2 (LineInB)
        /// </summary>
        short LineInLevelB { get; }

        /// <summary>
        /// Level (in dB) for patient response unit.
        /// </summary>
        short PatientResponseSignalLevel { get; }
    }
}
