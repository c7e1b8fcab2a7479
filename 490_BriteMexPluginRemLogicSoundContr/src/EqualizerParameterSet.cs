namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// Selects which equalizer parameter set applies.
    /// </summary>
    public enum EqualizerParameterSet {
        FreeFit, 
        HitBox,
        // the speaker output's set, as RemSoundControl names it (every output but the HIT box)
        PowerLab = FreeFit
    }
}
