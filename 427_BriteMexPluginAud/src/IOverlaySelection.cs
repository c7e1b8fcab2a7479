/*
 * Holds seven read/write flags, one per overlay name, so callers can switch each overlay on or off
 * by setting its own property; none of the flags is derived from another at this level.
 */
namespace BriteMex.Plugin.Aud
{
    public interface IOverlaySelection
    {
        bool NormalAudiogram
        {
            get;
            set;
        }

        bool PersonalSpeechBanana
        {
            get;
            set;
        }

        bool Pictures
        {
            get;
            set;
        }

        bool Severity
        {
            get;
            set;
        }

        bool SpeechBanana
        {
            get;
            set;
        }

        bool SpeechLetters
        {
            get;
            set;
        }

        bool UnheardArea
        {
            get;
            set;
        }
    }
}
