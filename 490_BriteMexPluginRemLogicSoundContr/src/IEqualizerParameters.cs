/*
 * Declares an equalizer parameter store: raw level arrays update it, per-ear levels are read back,
 * and calibration, balance and input attenuation each take one integer.
 */
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    internal interface IEqualizerParameters
    {
        void Updatelevels(int[] rawLevels, EarStates ear);
        void UpdateVocalEffort(int[] rawLevels);
        void UpdateOffset(int[] rawLevels);
        int[] EqualizerLevels(EarStates ear);
        void SetSpeakerCalibration(int cb);
        void SetBalance(int cb);
        void SetInputAttenuation(int cb);
        int[] Frequencies { get; }
    }
}
