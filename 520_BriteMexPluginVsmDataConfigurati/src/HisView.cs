using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration of the display (graphs and hints) in HIS Measurement state.
    /// </summary>
    [Serializable]
    public class HisView : CommonView, ICloneable
    {
        /// <summary>
        /// This constant also feeds the DefaultValue attribute, so it has to stay a compile-time
        /// constant.
        /// </summary>
        private const bool showPredictedAidedAudiogramDefault = false;
        private bool showPredictedAidedAudiogram;

        /// <summary>
        /// Initializes this object's properties with a copy of another object's
        /// property values.
        /// </summary>
        /// <param name="initialObject">The object from which to copy the
        /// properties.</param>
        public void Initialize(HisView initialObject)
        {
            // The base copy runs first, so the shared view settings and the overlay selection are
            // in place before the HIS-only flag is copied.
            base.Initialize(initialObject);
            showPredictedAidedAudiogram = initialObject.ShowPredictedAidedAudiogram;
        }

        /// <summary>
        /// CommonView obtains its overlay object from this factory, which is why the cast in
        /// HisOverlaySelection holds.
        /// </summary>
        internal override OverlaySelection DerivedOverlaySelection()
        {
            return new HisOverlaySelection();
        }

        /// <summary>
        /// Gets or sets whether the predicted gain curve from recent HIS 
        /// measurement should be displayed on the axes.
        /// </summary>
        [GlobalizedProperty("ShowPredictedAidedAudiogram",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions",
            Category = "GraphSettings")]
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(showPredictedAidedAudiogramDefault)]
        public bool ShowPredictedAidedAudiogram
        {
            get { return showPredictedAidedAudiogram; }
            set
            {
                showPredictedAidedAudiogram = value;
                // OnChanged is raised on every assignment, even when the value stays the same.
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the type of the active graph.
        /// </summary>
        [DefaultValue(GraphType.Audiogram)]
        public override GraphType GraphType
        {
            get { return base.GraphType; }
            set { base.GraphType = value; }
        }

        /// <summary>
        /// Gets or sets the selection of overlays that will be displayed on the
        /// axes.
        /// </summary>
        [Browsable(false)]
        public HisOverlaySelection HisOverlaySelection
        {
            // The cast succeeds only because DerivedOverlaySelection always creates a
            // HisOverlaySelection.
            get { return (HisOverlaySelection)defaultOverlaySelection; }
            // The setter copies the values into the existing instance instead of replacing it, so
            // any holder of the old reference sees the new values.
            set { defaultOverlaySelection.Initialize(value); }
        }

        /// <summary>
        /// Adaptive speech banana in HIS mode must always be recalculated before being used!
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool RecalculateSpeechBanana
        {
            // This is a constant true and is not serialized, so the adaptive banana is recomputed
            // every time it is used.
            get { return true; }
        }
        /// <summary>
        /// HIS does not support displaying a live-peak curve on the axes.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool DisplayLivePeakCurve
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            HisView newView = new HisView();
            newView.Initialize(this);
            return newView;
        }
    }
}
