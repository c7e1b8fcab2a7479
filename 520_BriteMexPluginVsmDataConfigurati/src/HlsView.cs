using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration of the display (graphs and hints) in HLS Measurement state.
    /// </summary>
    [Serializable]
    public class HlsView : CommonView, ICloneable
    {

        /// <summary>
        /// Initializes this object's properties with a copy of another object's
        /// property values.
        /// </summary>
        /// <param name="initialObject">The object from which to copy the
        /// properties.</param>
        public void Initialize(HlsView initialObject)
        {
            // HlsView has no settings of its own; everything is copied by the base.
            base.Initialize(initialObject);
        }

        /// <summary>
        /// This makes defaultOverlaySelection an HlsOverlaySelection, which the cast in
        /// HlsOverlaySelection depends on.
        /// </summary>
        internal override OverlaySelection DerivedOverlaySelection()
        {
            return new HlsOverlaySelection();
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
        public HlsOverlaySelection HlsOverlaySelection
        {
            get { return (HlsOverlaySelection)defaultOverlaySelection; }
            // The values are copied into the existing overlay object, so references held elsewhere
            // stay valid.
            set { defaultOverlaySelection.Initialize(value); }
        }

        /// <summary>
        /// HLS does not support displaying a live-peak curve on the axes.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool DisplayLivePeakCurve
        {
            // This is a constant false and is not serialized.
            get { return false; }
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            HlsView newView = new HlsView();
            newView.Initialize(this);
            return newView;
        }
    }
}
