namespace BriteMex.Plugin.Aud
{
    /// <summary>The various buttons supported by our SpeechPlayer user-control.</summary>
    /// <list type="bullet">
    ///     <listheader>
    ///         <term>Variable</term>
    ///         <description>Description.</description>
    ///     </listheader>
    ///     <item>
    ///         <term><see cref="Play"/></term>
    ///         <description>Play Sound File</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="Stop"/></term>
    ///         <description>Stop Playing</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="Reset"/></term>
    ///         <description>Reset Counter</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="ShowWordListControl"/></term>
    ///         <description>Show Spirit 2(.net) WordListControl</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="Choice"/></term>
    ///         <description>Dummy Entry.</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="NoScore"/></term>
    ///         <description>User sees no difference</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="Incorrect"/></term>
    ///         <description>User sees a difference</description>
    ///     </item>
    ///     <item>
    ///         <term><see cref="Correct"/></term>
    ///         <description>User does not see a difference</description>
    ///     </item>
    /// </list>
    public enum PlayerButtonID
    {
        /// <summary>
        /// Values are explicit and have gaps: 1 and 4 are unassigned, so Stop is 2 and
        /// ShowWordListControl is 5.
        /// </summary>
        Play = 0,
        Stop = 2,
        /// <summary>
        /// Implicit, so this is 3, one after Stop.
        /// </summary>
        Reset,
        ShowWordListControl = 5,
        /// <summary>
        /// Counting resumes from 5, so Choice is 6, NoScore 7, Incorrect 8 and Correct 9.
        /// </summary>
        Choice,
        NoScore,
        Incorrect,
        Correct,
        /// <summary>
        /// The digit buttons run from Zero = 10 to Nine = 19, so a digit d maps to 10 + d;
        /// UpdateScore follows at 20.
        /// </summary>
        Zero,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        UpdateScore,
        // names 423 uses (other version)
        Abort = 12288, NextStimulus = 12289, PrevWord = 12290,
        // 430's SISI player and word list (Start is Play); the counter-up button adds a hit, which 432's
        // SISI score command handles as Playback5; the others have no counterpart
        Start = Play, CounterUp = 28672, Playback5 = CounterUp, CounterReset = 28673, Pause = 28674,
        LevelLimitsActiveSymbol = 28675, WordListForLiveVoice = 28676
    };
}
