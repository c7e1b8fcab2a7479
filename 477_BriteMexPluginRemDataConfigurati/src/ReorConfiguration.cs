/*
 * Defines the REOR configuration types that build on shared base classes: ReorMeasurement adds a
 * button collection to CommonMeasurement, ReorView narrows CommonView to a single-curve graph, and
 * ReorOverlaySelection fixes which overlay flags are shown and saved. ReorView keeps one
 * ReorOverlaySelection object for its whole life and returns it both as ReorOverlaySelection and
 * as CurrentOverlaySelection; assigning the property copies the incoming settings into that
 * object. Most overrides only forward to the base property and exist to attach DefaultValue,
 * XmlIgnore and Browsable attributes. These attributes control XML serialization and what the
 * property grid shows. Both Clone overrides pass their own type to the inherited generic Clone.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using static BriteMex.Plugin.Rem.Types;
    using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    using BriteMex.Plugin;
    using NorsaVel.GenericXmlSerializer;

    /// <summary>
    /// Settings for a REOR measurement.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class ReorMeasurement : CommonMeasurement, ICloneable
    {
        /// <summary>
        /// Starts as an empty collection, so ReorButtonConfig is non-null until a caller assigns
        /// something else.
        /// </summary>
        ReorButtonCollection reor = new ReorButtonCollection();

        public ReorMeasurement()
        {
        }

        /// <summary>
        /// Collection with all options for REOR measurements.
        /// </summary>
        [GlobalizedProperty("ReorButtonConfig", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "Stimulus")]
        public ReorButtonCollection ReorButtonConfig
        {
            get { return reor; }
            // The setter replaces the reference, unlike ReorView.ReorOverlaySelection, which
            // copies into its existing object; a caller still holding the old collection keeps a
            // detached instance.
            set { reor = value; }
        }


        public override object Clone()
        {
            return Clone<ReorMeasurement>(this);
        }

    }

    /// <summary>
    /// Settings for a REOR case.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class ReorView : CommonView, ICloneable
    {
        /// <summary>
        /// These constants feed both the constructor and the DefaultValue attributes on ViewMode
        /// and ViewModeScale, so the value the constructor sets is the one XML serialization treats
        /// as the default and may omit.
        /// </summary>
        private const ViewMode viewModeDefaultValue = ViewMode.Default;
        private const GraphType viewModeScaleDefaultValue = GraphType.Level;

        private ReorOverlaySelection currentOverlaySelection = new ReorOverlaySelection();
        /// <summary>
        /// numberOfCurves is a const, so using it here before its declaration is legal; the view
        /// tracks visibility for one curve.
        /// </summary>
        private Visibility curveVisibility = new Visibility(numberOfCurves);

        private const int numberOfCurves = 1;

        public ReorView()
        {
            // Writes viewMode and viewModeScale rather than the overridden properties, so the
            // ReorViewModes filter in the ViewMode setter is not applied here.
            viewMode = viewModeDefaultValue;
            viewModeScale = viewModeScaleDefaultValue;
        }

        /// <summary>
        /// The selected view mode for this REOR view
        /// </summary>
        [Browsable(true)]
        [DefaultValue(viewModeDefaultValue)]
        [GlobalizedProperty("ViewModeReor", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions",
            Category = "GraphSettings")]
        [TypeConverter(typeof(ReorViewModeConverter))]
        public override ViewMode ViewMode
        {
            get { return base.ViewMode; }
            // A value not in ReorViewModes is dropped without error and the previous mode stays;
            // for example, XML holding a mode outside that set leaves the constructor's default in
            // place.
            set { if (ReorViewModes.Contains(value)) base.ViewMode = value; }
        }

        /// <summary>
        /// The selected graph type for this REOR view
        /// </summary>
        [Browsable(true)]
        [DefaultValue(viewModeScaleDefaultValue)]
        [GlobalizedProperty("ViewModeScaleReor", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions",
            Category = "GraphSettings")]
        [TypeConverter(typeof(GraphTypeConverter))]
        public override GraphType ViewModeScale
        {
            get { return base.ViewModeScale; }
            // Unlike ViewMode, any GraphType is accepted; the override only attaches the
            // REOR-specific attributes.
            set { base.ViewModeScale = value; }
        }

        /// <summary>
        /// Container with all overlay settings for REOR
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter<ReorOverlaySelection, Overlay>))]
        [GlobalizedProperty("ReorOverlaySelection", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public ReorOverlaySelection ReorOverlaySelection
        {
            get
            {
                return currentOverlaySelection;
            }
            set
            {
                // Copies value into the existing object instead of replacing it, so
                // CurrentOverlaySelection and any holder of the earlier reference see the new
                // settings.
                currentOverlaySelection.Initialize(value);
            }
        }

        public override OverlaySelectionBase CurrentOverlaySelection
        {
            get
            {
                return currentOverlaySelection;
            }
        }


        /// <summary>
        /// XmlIgnore keeps curve visibility out of saved settings, so after deserialization it
        /// holds the one-curve object from the field initializer.
        /// </summary>
        [XmlIgnore]
        public override Visibility CurveVisibility
        {
            get
            {
                return curveVisibility;
            }
            set
            {
                curveVisibility = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public override bool DeltaView
        {
            get
            {
                // The delta view is never on for this view: the getter is fixed at false,
                // assignments are discarded, and the attributes keep the property out of XML and
                // the property grid.
                return false;
            }
            set
            {
            }
        }

        [XmlIgnore, Browsable(false)]
        public override bool OnTargetView
        {
            get
            {
                // Same fixed-false pattern as DeltaView, here for the on-target view.
                return false;
            }
            set
            {
            }
        }


        public override object Clone()
        {
            return Clone<ReorView>(this);
        }

    }


    public class ReorOverlaySelection : OverlaySelectionBase
    {
        /// <summary>
        /// These two true values must stay in step with the DefaultValue(true) attributes below.
        /// XmlSerializer skips writing a member equal to its DefaultValue, so on reading, the value
        /// set here is the one that remains.
        /// </summary>
        public ReorOverlaySelection()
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
        /// Flags marked XmlIgnore and Browsable(false) are neither saved nor shown for this
        /// selection; their DefaultValue matters only to code that reads the attribute.
        /// </summary>
        [DefaultValue(false), XmlIgnore, Browsable(false)]
        public override bool TargetCurve
        {
            get { return base.TargetCurve; }
            set { base.TargetCurve = value; }
        }

        [DefaultValue(false), XmlIgnore, Browsable(false)]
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

        [DefaultValue(false), XmlIgnore, Browsable(false)]
        public override bool UsedReug
        {
            get { return base.UsedReug; }
            set { base.UsedReug = value; }
        }

        [DefaultValue(false), XmlIgnore, Browsable(false)]
        public override bool MeasuredReorReog
        {
            get { return base.MeasuredReorReog; }
            set { base.MeasuredReorReog = value; }
        }

        [DefaultValue(false)]
        public override bool MeasuredReurReug
        {
            get { return base.MeasuredReurReug; }
            set { base.MeasuredReurReug = value; }
        }

        /// <summary>
        /// Unlike the other hidden flags, this one and VisibleSpeech carry no DefaultValue
        /// attribute, only the hiding attributes.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public override bool NormalAudiogram
        {
            get { return base.NormalAudiogram; }
            set { base.NormalAudiogram = value; }
        }

        [DefaultValue(false)]
        public override bool PersonalSpeechBanana
        {
            get { return base.PersonalSpeechBanana; }
            set { base.PersonalSpeechBanana = value; }
        }

        [Browsable(false), XmlIgnore]
        public override bool VisibleSpeech
        {
            get { return base.VisibleSpeech; }
            set { base.VisibleSpeech = value; }
        }

        [DefaultValue(false)]
        public override bool Percentile
        {
            get { return base.Percentile; }
            set { base.Percentile = value; }
        }

        /// <summary>
        /// Follows the same hidden, unsaved pattern as TargetCurve, forwarding to the base
        /// property.
        /// </summary>
        [DefaultValue(false), XmlIgnore, Browsable(false)]
        public override bool CompressionRatio
        {
            get
            {
                return base.CompressionRatio;
            }
            set
            {
                base.CompressionRatio = value;
            }
        }

        [DefaultValue(false)]
        public override bool Tinnitus
        {
            get
            {
                return base.Tinnitus;
            }
            set
            {
                base.Tinnitus = value;
            }
        }
    }
}
