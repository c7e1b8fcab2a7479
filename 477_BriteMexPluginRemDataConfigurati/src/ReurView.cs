/*
 * View settings for the Reur graph, built on CommonView. The constructor seeds the base viewMode
 * and viewModeScale fields with the same constants used in the DefaultValue attributes, so a saved
 * file that omits them restores the same values. The view owns a single overlay selection that
 * both ReurOverlaySelection and CurrentOverlaySelection return. The delta and on-target view modes
 * are fixed off.
 */
using System;
using System.Linq;
using static BriteMex.Plugin.Rem.Types;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [Serializable,
    System.Xml.Serialization.XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class ReurView : CommonView, ICloneable
    {
        /// <summary>
        /// Created once and updated in place by the setter, so CurrentOverlaySelection and
        /// ReurOverlaySelection always return this same object.
        /// </summary>
        private ReurOverlaySelection currentOverlaySelection = new ReurOverlaySelection();
        /// <summary>
        /// Sized for one curve. The CurveVisibility setter replaces this object, and XmlIgnore
        /// keeps it out of saved files.
        /// </summary>
        private Visibility curveVisibility = new Visibility(1);


        public ReurView()
        {
            viewMode = viewModeDefaultValue;
            viewModeScale = viewModeScaleDefaultValue;
        }


        #region base properties made visible for current view window
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(viewModeDefaultValue)]
        [GlobalizedProperty("ViewModeReur", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        [System.ComponentModel.TypeConverter(typeof (ReurViewModeConverter))]
        public override ViewMode ViewMode
        {
            get { return base.ViewMode; }
            set
            {
                // Values outside ReurViewModes are dropped silently and the previous mode stays,
                // so reading the property back after a set is the only way to see whether it took.
                if (ReurViewModes.Contains(value))
                {
                    base.ViewMode = value;
                }
            }
        }

        private const ViewMode viewModeDefaultValue = ViewMode.OverrideDelta;


        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(viewModeScaleDefaultValue)]
        [GlobalizedProperty("ViewModeScaleReur", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        [System.ComponentModel.TypeConverter(typeof (GraphTypeConverter))]
        public override GraphType ViewModeScale
        {
            get { return base.ViewModeScale; }
            set { base.ViewModeScale = value; }
        }

        private const GraphType viewModeScaleDefaultValue = GraphType.Audiogram;
        #endregion base properties made visible for current view window


        [System.ComponentModel.TypeConverter(typeof (ExpandableObjectConverter<ReurOverlaySelection, Overlay>))]
        [GlobalizedProperty("ReurOverlaySelection", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public ReurOverlaySelection ReurOverlaySelection
        {
            get { return currentOverlaySelection; }
            // Passes the value to Initialize on the owned instance rather than storing the
            // argument, so the reference returned by both getters never changes.
            set { currentOverlaySelection.Initialize(value); }
        }

        public override OverlaySelectionBase CurrentOverlaySelection
        {
            get { return currentOverlaySelection; }
        }

        private const int numberOfCurves = 1;

        [System.Xml.Serialization.XmlIgnore]
        public override Visibility CurveVisibility
        {
            get { return curveVisibility; }
            set { curveVisibility = value; }
        }

        /// <summary>
        /// not used for Reur
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override bool DeltaView
        {
            // Any value assigned is discarded, so reads always give false, whatever a caller or
            // loader sets.
            get { return false; }
            set { }
        }

        /// <summary>
        /// not used for Reur
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public override bool OnTargetView
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Get an independent deep copy of this object
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return Clone<ReurView>(this);
        }
    }
}
