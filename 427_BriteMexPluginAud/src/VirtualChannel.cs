namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Values are explicit, so a channel keeps its number even if members are reordered.
    /// </summary>
    public enum VirtualChannel
    {

        /// <summary>Virtual channel 1</summary>
        Ch1 = 0,

        /// <summary>Virtual channel 2</summary>
        Ch2 = 1,

        /// <summary>Special virtual channel for the 'stimulus presentation'. It is processed separately</summary>
        ChStimulus = 2,

        /// <summary>Special virtual channel for the 'masking'. It is processed separately</summary>
        ChMasking = 3,

        /// <summary>
        /// This comes after the two special channels; Ch1 and Ch2 are the only regular channels.
        /// </summary>
        TalkForward = 4,

        // names the command descriptor uses for the members above
        Main = Ch1,
        Delayed = Ch2,
        // names of the version 424 uses
        One = Ch1, Two = Ch2,
        // names 423 uses (other version): channel 1 and 2 (also as the speakers' left and right, L and R,
        // and the configured speakers Vc1 and Vc2); Npn and R4 are the talk-forward speaker; Both has no counterpart
        Both = 12290, Channel1 = Ch1, Channel2 = Ch2, L = Ch1, Npn = TalkForward, R = Ch2, R4 = TalkForward, Vc1 = Ch1, Vc2 = Ch2,
        // names 410 uses (other version): the masking channel
        CarhartLeft = ChMasking,
        // names 432 uses: the channel carrying the stimulus and the other one (CPCommandBase resolves them), the Bekesy X95 panel channels
        ActiveChannel = ChStimulus, AntiActiveChannel = ChMasking, Top = 28673, Bot = 28674,
        // the left ear is channel 1 (as Channel.Left), the name 433's manual entry uses
        Left = Ch1,
        // other spellings 433 uses; talking over to the patient is the talk forward channel
        ch1 = Ch1, ch2 = Ch2, talkOver = TalkForward
    }
}
