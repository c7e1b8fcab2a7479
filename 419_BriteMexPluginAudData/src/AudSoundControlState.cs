using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Control state for AudPlayer
    /// </summary>
    public class AudSoundControlState
    {

        #region Constructors

        /// <summary>
        /// Represents control state for AudPlayer
        /// </summary>
        public AudSoundControlState()
        {
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// PlayState of the player
        /// </summary>
        public PlayState PlayState;

        /// <summary>
        /// Play only till end of stream
        /// </summary>
        public bool PlayToEndOfStream;

        /// <summary>
        /// Repeat sound playback
        /// </summary>
        public bool RepeatPlaying;

        #region Correction

        /// <summary>
        /// Apply correction filter
        /// </summary>
        public bool EqualizerOn;


        #endregion

        /// <summary>
        /// Selected sound source
        /// </summary>
        public SoundSource SoundSourceSelection;

        /// <summary>
        /// Filename part
        /// </summary>
        public string FileSelection;

        /// <summary>
        /// Drive part
        /// </summary>
        public char CdDrive;

        /// <summary>
        /// Track part
        /// </summary>
        public int CdTrackIndex;

        /// <summary>
        /// Play start
        /// </summary>
        public int PlayStartPosmSec;

        /// <summary>
        /// Duration
        /// </summary>
        public int PlayDurationmSec;

        /// <summary>
        /// The equalizer gains in dB, in the same order as EqualizerFrequencies.
        /// </summary>
        public double[] EqualizerValues_dB;
        /// <summary>
        /// The frequencies for the equalizer curve, matched one-to-one with EqualizerValues_dB.
        /// </summary>
        public double[] EqualizerFrequencies;
        /// <summary>
        /// Null means each graph branch uses its own default: 44100 Hz, or 48000 Hz for repeat
        /// without the equalizer.
        /// </summary>
        public int? SamplerateRequest;

        #endregion

    }



}
