using System;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// The ear of a speech result row or point as the speech screens show it. WpfEnumUtil maps
    /// EarStates onto it bit by bit: None 1, Left 2, Right 4, Binaural 8 (the values of the ANL
    /// ear, ANLSide).
    /// </summary>
    [Flags]
    public enum Side
    {
        UNDEF = 0,
        None = 1,
        Left = 2,
        Right = 4,
        Binaural = 8
    }
}
