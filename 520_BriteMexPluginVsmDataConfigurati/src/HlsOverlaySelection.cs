using System.ComponentModel;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration of the overlays that are shown in the HLS Measurement graph.
    /// </summary>
    public class HlsOverlaySelection : OverlaySelection
    {
        /// <summary>
        /// Initializes a new instance of the HlsOverlaySelection class.
        /// </summary>
        public HlsOverlaySelection()
            : base()
        {
            // These values have to match the DefaultValue attributes; PersonalSpeechBanana is not
            // set here, so it keeps the value it gets from the base.
            this.SpeechBanana = true;
            this.SpeechLetters = true;
            this.NormalAudiogram = true;
            this.UnheardArea = true;
            this.VisibleSpeech = true;
            this.VisibleSpeech = true;
        }

        /// <summary>
        /// Gets or sets whether Pictures is displayed.
        /// </summary>
        [DefaultValue(false)]
        public override bool Pictures
        {
            // The overrides exist only to give HLS its own DefaultValue attributes.
            get
            {
                return base.Pictures;
            }
            set
            {
                base.Pictures = value;
            }
        }

        /// <summary>
        /// Gets or sets whether SpeechBanana is displayed.
        /// </summary>
        [DefaultValue(true)]
        public override bool SpeechBanana
        {
            get
            {
                return base.SpeechBanana;
            }
            set
            {
                base.SpeechBanana = value;
            }
        }

        /// <summary>
        /// Gets or sets whether SpeechLetters is displayed.
        /// </summary>
        [DefaultValue(true)]
        public override bool SpeechLetters
        {
            get
            {
                return base.SpeechLetters;
            }
            set
            {
                base.SpeechLetters = value;
            }
        }

        /// <summary>
        /// Gets or sets whether Severity is displayed.
        /// </summary>
        [DefaultValue(false)]
        public override bool Severity
        {
            get
            {
                return base.Severity;
            }
            set
            {
                base.Severity = value;
            }
        }

        /// <summary>
        /// Gets or sets whether NormalAudiogram is displayed.
        /// </summary>
        [DefaultValue(true)]
        public override bool NormalAudiogram
        {
            get
            {
                return base.NormalAudiogram;
            }
            set
            {
                base.NormalAudiogram = value;
            }
        }

        /// <summary>
        /// Gets or sets whether UnheardArea is displayed.
        /// </summary>
        [DefaultValue(true)]
        public override bool UnheardArea
        {
            get
            {
                return base.UnheardArea;
            }
            set
            {
                base.UnheardArea = value;
            }
        }


        /// <summary>
        /// Gets or sets whether VisibleSpeech is displayed.
        /// </summary>
        [DefaultValue(true)]
        public override bool VisibleSpeech
        {
            get
            {
                return base.VisibleSpeech;
            }
            set
            {
                base.VisibleSpeech = value;
            }
        }

        /// <summary>
        /// Gets or sets whether PersonalSpeechBanana is displayed.
        /// </summary>
        [DefaultValue(false)]
        public override bool PersonalSpeechBanana
        {
            // The default is false for HLS, unlike HIS.
            get
            {
                return base.PersonalSpeechBanana;
            }
            set
            {
                base.PersonalSpeechBanana = value;
            }
        }


    }
}
