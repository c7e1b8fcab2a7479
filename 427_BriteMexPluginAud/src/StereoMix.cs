using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Tracks mixed into the output</summary>
    [Flags]
    public enum StereoMix
    {
        /// <summary>No track</summary>
        None = 0x0,

        /// <summary>Track 1</summary>
        Track1 = 0x1,

        /// <summary>Track 2</summary>
        Track2 = 0x2,
        // names the players use
        Mix00 = Track1, Mix11 = Track2, Left = Track1, Right = Track2
    }
}
