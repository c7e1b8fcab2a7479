/*
 * Holds the settings for a free-style FFT-average measurement: the sound file to play and the
 * transducer to play it on, on top of the level and duration from FftAvgParameters. The sound is
 * looked up by its file id in the shared sound library and cached. The cache is refilled whenever
 * the id changes, so that GetSound and the text summaries stay in step with McfId.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;
using BriteMex.Utility.Properties;


namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	[XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
	public class FreeStyleFftAvgParameters : FftAvgParameters, IFreeStyleParameters
	{
        private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

        /// <summary>
        /// Default sound file id, looked up in the sound library the first time GetSound runs.
        /// </summary>
        private string mcfId = "Pink Noise.wav";

        /// <summary>
        /// Cached sound for mcfId; null until GetSound or the McfId setter fills it.
        /// </summary>
        private IxbeVel.MediaConfiguration.Sound sound = null;

        private HitBoxTransducer transducer;

        public FreeStyleFftAvgParameters()
        {
        }

        /// <summary>
        /// Loads the sound lazily. Once cached it is returned without another library lookup until
        /// McfId changes.
        /// </summary>
        public IxbeVel.MediaConfiguration.Sound GetSound()
        {
            if (this.sound == null)
            {
                this.sound = SoundLibHelper.Instance.GetSound(this.McfId);
            }
            return this.sound;
        }

        [GlobalizedProperty("McfId", Table = stringTableFreeStyle)]
        [DefaultValue("Pink Noise.wav")]
        [Editor(typeof(MediaSoundFileEditor), typeof(UITypeEditor))]
		public string McfId
		{ 
			get { return this.mcfId; } 
			set 
            {
                // Setting the same id again is a no-op, so no lookup is made and no change
                // notification is raised.
                if (mcfId == value)
                {
                    return;
                }
                // The lookup comes before the assignment, so if GetSound throws, the exception is
                // swallowed and the previous id is kept.
                try
                {
                    this.sound = SoundLibHelper.Instance.GetSound(value);
                    this.SetAndNotify(ref this.mcfId, value);
                }
                catch
                {
                }
            } 
		}

        [TypeConverter(typeof(FreeStyleBroadBandTransducerConverter))]
        [DefaultValue(HitBoxTransducer.FrontSpeaker)]
        [GlobalizedProperty("Transducer", Table = stringTableFreeStyle)]
        public HitBoxTransducer Transducer
        {
            get { return this.transducer; }
            set { this.SetAndNotify(ref this.transducer,value); }
        }

		public override object Clone()
		{
            return base.Clone<FreeStyleFftAvgParameters>(this);
		}

        public override string ToString()
        {
            return ToShortString();
        }

        public string ToShortString()
        {
            // Example: title "Pink Noise" at level 70 gives "Pink Noise: 70 dB ", with a trailing
            // space.
            return GetSound().Title + ": " + LevelRms_dB + " dB ";
        }
        public string ToLongString()
        {
            return String.Format(FreeStyleStrings.FftAvgLong, GetSound().Title, LevelRms_dB, Duration) + ", " + Transducer.ToMyString();
        }


    }
}
