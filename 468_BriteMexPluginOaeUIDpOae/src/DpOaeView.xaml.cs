/*
 * Binaural DP-OAE view that holds a left and a right monaural view keyed by Ear. Changed
 * configuration properties are applied to each ear's view and then handed to the base class.
 * Initialize subscribes to each monaural view's L1L2 visibility event, which this view re-raises
 * as its own, and copies one set of axis ranges to both ears. UpdateGraphRange and
 * UpdateOverlaySelections push later range and overlay changes to both ears.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for DpOaeView.xaml
    /// </summary>
    public partial class DpOaeView : DpOaeViewBase
    {
        #region Fields (2)

        /// <summary>
        /// Filled only by the constructor that takes curves. The indexer reads every per-ear view
        /// from here.
        /// </summary>
        Dictionary<Ear, DpOaeViewMonaural> dpOaeMonauralViews;

        #endregion Fields

        #region Constructors (2)

        public DpOaeView(Dictionary<Ear, Dictionary<int, DpCurve>> dpCurves)
            : base(dpCurves)
        {
            InitializeComponent();

            dpOaeMonauralViews = new Dictionary<Ear, DpOaeViewMonaural>();
            // Only the Left and Right keys are added, and they point to the views declared in
            // XAML.
            dpOaeMonauralViews[Ear.Left] = dpOaeViewMonauralLeft;
            dpOaeMonauralViews[Ear.Right] = dpOaeViewMonauralRight;
        }

        public DpOaeView()
        {
        }
        #endregion Constructors

        #region Methods (5)

        // Public Methods (4) 

        /// <summary>
        /// Searches for configuration properties that are of interest for this view.
        /// Passes the properties on to the base class afterwards.
        /// </summary>
        /// <param name="configurationChangedList">The properties that have been changed.</param>
        public override void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            // Ears whose view is null are skipped, so their overlays and Y minimum are not
            // touched.
            foreach (Ear ear in EarHelper.EarValues)
            {
                // skip unused selection
                if (this[ear] == null)
                    continue;

                // Every changed property is applied once per ear, so PresentedDPs and
                // DpPlotPosition updates run once for each ear in EarHelper.EarValues.
                foreach (ConfigPropertyInfo configPropertyInfo in configurationChangedList)
                {
                    switch (configPropertyInfo.ConfigurationId)
                    {
                        case ConfigurationId.DpOaeOverlaySelection_NormativeData:
                            // The overlay cases cast NewValue to bool. A property carrying any
                            // other boxed type throws InvalidCastException.
                            this[ear].NormativeDataOverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.DpOaeOverlaySelection_InternalNoiseLevel:
                            this[ear].InternalNoiseOverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.DpOaeOverlaySelection_NoiseFloor:
                            this[ear].NoiseFloorOverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.DpOaeOverlaySelection_OneStandardDeviation:
                            this[ear].OneStandardDeviationOverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.DpOaeOverlaySelection_TwoStandardDeviation:
                            this[ear].TwoStandardDeviationOverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.DpOaeOverlaySelection_L1L2:
                            this[ear].L1L2OverlayVisible = (bool)configPropertyInfo.NewValue;
                            break;
                        case ConfigurationId.PresentedDPs:
                            // This call does not depend on the ear, so it is repeated with the
                            // same value on each pass of the outer loop.
                            UpdatePresentedDp((DpType)configPropertyInfo.NewValue);
                            break;
                        case ConfigurationId.DpPlotPosition:
                            UpdateDpPlotPosition((DpPlotPosition)configPropertyInfo.NewValue);
                            break;
                        case ConfigurationId.DpOutputMin:
                            // Writes the DP-gram graph's Y minimum directly. UpdateGraphRange
                            // leaves this value alone.
                            this[ear].dpGramGraph.YMin = (int)configPropertyInfo.NewValue;
                            break;

                        default:
                            break;
                    }
                }
            }
            // The base class receives the whole list after the per-ear handling, including entries
            // this switch ignored.
            base.ConfigurationPropertyListChanged(configurationChangedList);
        }

        protected void DpView_L1L2LevelVisibilityChanged(object sender, EventArgs<Ear, bool> e)
        {
            if (L1L2LevelVisibilityChanged != null)
            {
                // Re-raised with this view as the sender, copying the ear (Value) and the
                // visibility (Value1) from the monaural view's event.
                L1L2LevelVisibilityChanged(this, new EventArgs<Ear, bool>(e.Value, e.Value1));
            }
        }

        public event EventHandler<EventArgs<Ear, bool>> L1L2LevelVisibilityChanged;

        protected override DpOaeViewMonaural this[Ear ear]
        {
            get { return dpOaeMonauralViews[ear]; }
        }

        protected override System.Windows.Controls.Grid BinauralGrid
        {
            get { return binauralGrid; }
        }
        public override void Initialize(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView,
            Dictionary<int, SerializableColor> localColorCollection, Commands commands,
            double xMin, double xMax, double yMin, double yMax)
        {
            // Each call adds another subscription, so calling Initialize twice would forward every
            // event twice.
            foreach (Ear ear in EarHelper.EarValues)
                this[ear].L1L2LevelVisibilityChanged += DpView_L1L2LevelVisibilityChanged;
            base.Initialize(selectedEar, viewMode, dualGraphView, localColorCollection, commands, xMin, xMax, yMin, yMax);
            // Assigned after base.Initialize, so both ears end up with the same axis ranges passed
            // in here.
            dpOaeMonauralViews[Ear.Left].YMin = dpOaeMonauralViews[Ear.Right].YMin = yMin;
            dpOaeMonauralViews[Ear.Left].YMax = dpOaeMonauralViews[Ear.Right].YMax = yMax;
            dpOaeMonauralViews[Ear.Left].XMin = dpOaeMonauralViews[Ear.Right].XMin = xMin;
            dpOaeMonauralViews[Ear.Left].XMax = dpOaeMonauralViews[Ear.Right].XMax = xMax;
        }

        /// <summary>
        /// Set the current selection on the graphs.
        /// </summary>
        /// <param name="dpOaeOverlaySelection"></param>
        public void UpdateOverlaySelections(DpOaeOverlaySelection dpOaeOverlaySelection)
        {
            foreach (var ear in EarHelper.EarValues)
            {
                // L1L2 is set on both ears here; the rest of the selection goes to the base class.
                this[ear].L1L2OverlayVisible = dpOaeOverlaySelection.L1L2;
            }
            base.UpdateOverlaySelections(dpOaeOverlaySelection);
        }

        /// <summary>
        /// Update the range of graphs xrange, yMaxRange
        /// </summary>
        /// <param name="xMinRange"></param>
        /// <param name="xMaxRange"></param>
        /// <param name="yMaxRange"></param>
        public void UpdateGraphRange(int xMinRange, int xMaxRange, int yMaxRange)
        {
            foreach (var ear in EarHelper.EarValues)
            {
                // Only YMax and the X range change here. YMin comes from the DpOutputMin
                // configuration.
                this[ear].dpGramGraph.YMax = yMaxRange;
                this[ear].dpGramGraph.XMin = xMinRange;
                this[ear].dpGramGraph.XMax = xMaxRange;
            }
        }

        #endregion Methods
    }
}
