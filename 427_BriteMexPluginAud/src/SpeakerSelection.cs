using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// speaker selection combined flag
    /// </summary>
    [Flags]
    public enum SpeakerSelection
    {
        /// <summary>
        /// These are bit flags meant to be OR-ed together, e.g. FrontLeft | FrontRight = 0x3. None
        /// (0) is the empty set, so test it with equality rather than HasFlag.
        /// </summary>
        None = 0x0,
        FrontLeft = 0x1,
        FrontRight = 0x2,
        Socket3 = 0x4,
        Socket4 = 0x8,
        Socket5 = 0x10,
        // names the configuration uses
        Speaker1 = FrontLeft, Speaker2 = FrontRight, Speaker3 = Socket3,
        // names the audiometer driver (413) uses
        Speaker4 = Socket4,
        Speaker5 = Socket5,
        Spkr1 = FrontLeft,
        Spkr2 = FrontRight,
        Spkr3 = Socket3,
        Spkr4 = Socket4,
        Spkr5 = Socket5,
        // the speaker numbers 433's multi-speaker panel uses
        Sp1 = FrontLeft, Sp2 = FrontRight, Sp3 = Socket3, Sp4 = Socket4, Sp5 = Socket5
    };

    /// <summary>
    /// Speaker Selection Choice
    /// </summary>
    internal enum SpeakerSelectionChoice
    {
        /// <summary>
        /// This enum is not flagged: the three values are exclusive choices, even though they are
        /// written in hex.
        /// </summary>
        Selection1 = 0x0,
        Selection2 = 0x1,
        SelectionTalkOver = 0x2
    };

}
