using BriteMex.Plugin.Vsm.Data.Configuration;
using System.ComponentModel;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration of the overlays that are shown in the HIS Measurement graph
    /// </summary>
    public class HisOverlaySelection : OverlaySelection
    {
        /// <summary>
        /// Initializes a new instance of the HisOverlaySelection class.
        /// </summary>
        public HisOverlaySelection()
        {
            // These assignments go through the overridden properties and have to match the
            // DefaultValue attributes below; otherwise the property grid marks the defaults as
            // changed and XML serialization writes them out.
            this.SpeechBanana = true;
            this.SpeechLetters = true;
            this.NormalAudiogram = true;
            this.UnheardArea = true;
            this.VisibleSpeech = true;
            this.PersonalSpeechBanana = true;
        }

        /// <summary>
        /// Gets or sets whether Pictures is displayed.
        /// </summary>
        [DefaultValue(false)]
        public override bool Pictures
        {
            // Each override only forwards to the base; it exists to declare a HIS-specific
            // DefaultValue for the property grid and serialization.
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
            // The default is true here, matching the assignment in the constructor.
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
        [DefaultValue(true)]
        public override bool PersonalSpeechBanana
        {
            // Unlike the HLS selection, HIS shows the personal speech banana by default.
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
