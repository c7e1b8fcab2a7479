namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// Selects which equalizer parameter set applies.
    /// </summary>
    public enum EqualizerParameterSet {
        FreeFit, 
        HitBox
    }
}
