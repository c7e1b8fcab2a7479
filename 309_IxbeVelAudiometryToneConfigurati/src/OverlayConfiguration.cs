/*
 * Immutable set of four nullable overlay visibility flags: speech banana, pictures, severity and
 * speech letters.
 */
using System;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public class OverlayConfiguration : ICloneable
    {
        public bool? SpeechBananaVisibility { get; }
        public bool? PicturesVisibility { get; }
        public bool? SeverityVisibility { get; }
        public bool? SpeechLettersVisibility { get; }

        public OverlayConfiguration(bool? speechBananaVisibility, bool? picturesVisibility, bool? severityVisibility,
            bool? speechLettersVisibility)
        {
            SpeechBananaVisibility = speechBananaVisibility;
            PicturesVisibility = picturesVisibility;
            SeverityVisibility = severityVisibility;
            SpeechLettersVisibility = speechLettersVisibility;
        }

        public object Clone()
        {
            // Copies all four flags into a new instance. They are get-only value types, so the
            // copy is fully independent.
            return new OverlayConfiguration(SpeechBananaVisibility,
                PicturesVisibility,
                SeverityVisibility,
                SpeechLettersVisibility);
        }
    }
}
