/*
 * Overlay choices for the Reur view, built on OverlaySelectionBase. Each override only forwards to
 * the base property and exists to attach attributes. DefaultValue lets XmlSerializer and the
 * property grid treat a flag as unchanged when it equals that value. XmlIgnore with
 * Browsable(false) keeps a flag out of both the saved file and the grid, so those flags keep
 * whatever value the object starts with.
 */
using System.ComponentModel;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class ReurOverlaySelection : OverlaySelectionBase
    {
        /// <summary>
        /// These two must match their DefaultValue(true). XmlSerializer omits a value equal to its
        /// DefaultValue, and on load the omitted property keeps the constructor's value, so a
        /// mismatch would lose true on a round trip. The false-default flags are not set here and
        /// round-trip correctly only if the base starts them at false.
        /// </summary>
        public ReurOverlaySelection()
        {
            SpeechBanana = true;
            UnheardArea = true;
        }


        [DefaultValue(false)]
        public override bool Pictures
        {
            get { return base.Pictures; }
            set { base.Pictures = value; }
        }


        [DefaultValue(false)]
        public override bool Severity
        {
            get { return base.Severity; }
            set { base.Severity = value; }
        }

        
        /// <summary>
        /// Defaults to true, matching the constructor; if a user clears it, false differs from the
        /// default and is written to the file.
        /// </summary>
        [DefaultValue(true)]
        public override bool UnheardArea
        {
            get { return base.UnheardArea; }
            set { base.UnheardArea = value; }
        }


        [DefaultValue(true)]
        public override bool SpeechBanana
        {
            get { return base.SpeechBanana; }
            set { base.SpeechBanana = value; }
        }


        [DefaultValue(false)]
        public override bool SpeechLetters
        {
            get { return base.SpeechLetters; }
            set { base.SpeechLetters = value; }
        }

        /// <summary>
        /// Hidden from the grid and never saved, so after loading it holds the base's starting
        /// value, not anything set before saving.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override bool TargetCurve
        {
            get { return base.TargetCurve; }
            set { base.TargetCurve = value; }
        }


        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override bool TargetAidedAudiogram
        {
            get { return base.TargetAidedAudiogram; }
            set { base.TargetAidedAudiogram = value; }
        }


        [DefaultValue(false)]
        public override bool PeakCurve
        {
            get { return base.PeakCurve; }
            set { base.PeakCurve = value; }
        }

        
        [DefaultValue(false)]
        public override bool ReferenceCurve
        {
            get { return base.ReferenceCurve; }
            set { base.ReferenceCurve = value; }
        }


        [DefaultValue(false)]
        public override bool ReferencedAudiogram
        {
            get { return base.ReferencedAudiogram; }
            set { base.ReferencedAudiogram = value; }
        }


        /// <summary>
        /// This flag exists only at runtime: it is excluded from both XML and the grid, so code
        /// that needs it must set it again after each load.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public override bool UsedReug
        {
            get { return base.UsedReug; }
            set { base.UsedReug = value; }
        }


        [System.Xml.Serialization.XmlIgnore]
        [DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public override bool MeasuredReorReog
        {
            get { return base.MeasuredReorReog; }
            set { base.MeasuredReorReog = value; }
        }


        [System.Xml.Serialization.XmlIgnore]
        [DefaultValue(false)]
        [System.ComponentModel.Browsable(false)]
        public override bool MeasuredReurReug
        {
            get { return base.MeasuredReurReug; }
            set { base.MeasuredReurReug = value; }
        }

        
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        [DefaultValue(false)]
        public override bool NormalAudiogram
        {
            get { return base.NormalAudiogram; }
            set { base.NormalAudiogram = value; }
        }


        /// <summary>
        /// Saved only when true, like the other false-default flags below; a file missing it leaves
        /// the base's starting value in place.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public override bool PersonalSpeechBanana
        {
            get { return base.PersonalSpeechBanana; }
            set { base.PersonalSpeechBanana = value; }
        }

        
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public override bool VisibleSpeech
        {
            get { return base.VisibleSpeech; }
            set { base.VisibleSpeech = value; }
        }


        [System.ComponentModel.DefaultValue(false)]
        public override bool Percentile
        {
            get { return base.Percentile; }
            set { base.Percentile = value; }
        }

        
        [System.ComponentModel.DefaultValue(false)]
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override bool CompressionRatio
        {
            get { return base.CompressionRatio; }
            set { base.CompressionRatio = value; }
        }


        [System.ComponentModel.DefaultValue(false)]
        public override bool Tinnitus
        {
            get { return base.Tinnitus; }
            set { base.Tinnitus = value; }
        }
    }
}
