/*
 * Signal kinds numbered 1 to 10: speech and wide-band noise, narrow-band noise, steady and pulsed
 * pure or warble tones, and calibration noise; 0 has no member.
 */
namespace BriteMex.Plugin.Aud.Data
{
    public enum SignalType
    {
        SpeechNoise                 = 1,
        WideBandNoise               = 2,
        NarrowBandNoiseMasking      = 3,
        NarrowBandNoiseStimulus     = 4,
        PureTone                    = 5,
        WarbleTone                  = 6,
        PureTonePulsed              = 7,
        WarbleTonePulsed            = 8,
        NarrowBandNoiseStimulusPulsed = 9,
        CalibrationNoise            = 10,
    }

    
}
