/*
 * A view that holds the left and right monaural DP input/output views declared in XAML and passes
 * axis ranges and configuration changes to them. The constructor maps each ear to its XAML child,
 * which the indexer then uses so the generic base class can reach each ear's view. Initialize
 * gives both ears the same axis ranges after the base class is set up.
 * ConfigurationPropertyListChanged applies overlay flags and scale limits to each ear, then hands
 * the whole list to the base class.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// DpIoView - Interaction logic for DpIoView.xaml.
    /// </summary>
    public partial class DpIoView : DpIoViewBase
    {
        /// <summary>
        /// The map holds only Left and Right. It is filled after InitializeComponent, because the
        /// XAML-named fields are null before that call.
        /// </summary>
        private Dictionary<Ear, DpIoViewMonaural> dpIoMonauralViews;


        public DpIoView(Dictionary<Ear, Dictionary<int, DpCurve>> dpCurves)
            : base(dpCurves)
        {
           

            InitializeComponent();
            dpIoMonauralViews = new Dictionary<Ear, DpIoViewMonaural>();
            dpIoMonauralViews[Ear.Left] = dpIoViewMonauralLeft;
            dpIoMonauralViews[Ear.Right] = dpIoViewMonauralRight;
        }

        public override void Initialize(Ear selectedEar, ViewMode viewMode, DualGraphView dualGraphView, Dictionary<int, SerializableColor> localColorCollection, Commands commands, double xMin, double xMax, double yMin, double yMax)
        {
            base.Initialize(selectedEar, viewMode, dualGraphView, localColorCollection, commands, xMin, xMax, yMin, yMax);
            // Chained assignments give both ears the same range; for example, yMin = -10 sets YMin
            // to -10 on both the left and right views.
            dpIoMonauralViews[Ear.Left].YMin = dpIoMonauralViews[Ear.Right].YMin = yMin;
            dpIoMonauralViews[Ear.Left].YMax = dpIoMonauralViews[Ear.Right].YMax = yMax;

            dpIoMonauralViews[Ear.Left].XMin = dpIoMonauralViews[Ear.Right].XMin = xMin;
            dpIoMonauralViews[Ear.Left].XMax = dpIoMonauralViews[Ear.Right].XMax = xMax;

        }


        public override void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            // The indexer reads the dictionary directly, so any ear value other than Left or Right
            // would throw KeyNotFoundException before the null check is reached.
            foreach (Ear ear in EarHelper.EarValues)
            {
                if (this[ear] != null)
                {
                    foreach (ConfigPropertyInfo item in configurationChangedList)
                    {
                        // Each NewValue is unboxed to the exact type its case expects; for
                        // example, a scale limit boxed as a double instead of an int throws
                        // InvalidCastException.
                        switch (item.ConfigurationId)
                        {
                            case ConfigurationId.NormativeDataOverlayVisible:
                                this[ear].NormativeDataOverlayVisible = (bool)item.NewValue;
                                break;
                            case ConfigurationId.InternalNoiseOverlayVisible:
                                this[ear].InternalNoiseOverlayVisible = (bool)item.NewValue;
                                break;
                            case ConfigurationId.NoiseFloorOverlayVisible:
                                this[ear].NoiseFloorOverlayVisible = (bool)item.NewValue;
                                break;
                            case ConfigurationId.OneStandardDeviationOverlayVisible:
                                this[ear].OneStandardDeviationOverlayVisible = (bool)item.NewValue;
                                break;
                            case ConfigurationId.TwoStandardDeviationOverlayVisible:
                                this[ear].TwoStandardDeviationOverlayVisible = (bool)item.NewValue;
                                break;
                            case ConfigurationId.PresentedDPs:
                                // This call sits inside the ear loop, so a single PresentedDPs
                                // change runs it once for each ear whose view is non-null.
                                UpdatePresentedDp((DpType) item.NewValue);
                                break;
                            case ConfigurationId.DpOutputScaleMinimum:
                                // Scale limits go straight to the ear's graph, unlike Initialize,
                                // which sets them on the monaural view.
                                this[ear].dpIoGraph.YMin = (int)item.NewValue;
                                break;
                            case ConfigurationId.DpOutputScaleMaximum:
                                this[ear].dpIoGraph.YMax = (int) item.NewValue;
                                break;
                            case ConfigurationId.InputScaleMinimum:
                                this[ear].dpIoGraph.XMin = (int) item.NewValue;
                                break;
                            case ConfigurationId.InputScaleMaximum:
                                this[ear].dpIoGraph.XMax = (int) item.NewValue;
                                break;
                            // These two identifiers are matched but cause no action in this loop.
                            case ConfigurationId.DpIoIsoLevel:
                                break;
                            case ConfigurationId.DpIoLineSegmentVisible:
                                break;
                        }
                    }
                }
            }
            // The base class runs after all the per-ear updates and receives the unchanged full
            // list.
            base.ConfigurationPropertyListChanged(configurationChangedList);
        }

        #region ILayout Implementation

        protected override DpIoViewMonaural this[Ear ear]
        {
            get { return dpIoMonauralViews[ear]; }
        }

        #endregion

        #region Overridden Compund Properties

        /// <summary>
        /// This exposes the XAML-declared binaural grid to the base class.
        /// </summary>
        protected override Grid BinauralGrid
        {
            get { return binauralGrid; }
        }

        #endregion
    }
}
