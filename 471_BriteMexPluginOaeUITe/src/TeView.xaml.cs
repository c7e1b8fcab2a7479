/*
 * Binaural TE view that pairs the left and right monaural views from its XAML and pushes
 * configuration changes into each one before the shared base handles them.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    /// <summary>
    /// Interaction logic for TeView.xaml
    /// </summary>
    public partial class TeView : TeViewBase, IView<TeSeOaeData>
    {
        public TeView(Dictionary<Ear, Dictionary<int, TeSeOaeData>> teSeOaeDatas)
            : base(teSeOaeDatas)
        {
            InitializeComponent();
            // Filled right after InitializeComponent, because the monaural view fields exist only
            // from then on; the indexer relies on both entries being present.
            this.teSeMonauralViews = new Dictionary<Ear, TeViewMonaural>();
            this.teSeMonauralViews[Ear.Left] = teViewMonauralLeft;
            this.teSeMonauralViews[Ear.Right] = teViewMonauralRight;
        }

        public override void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {

            foreach (Ear ear in EarHelper.EarValues)
            {
                if (this[ear] != null)
                {
                    // Only the shaded-curve overlay and temporal view mode settings are applied
                    // here. NewValue is cast directly, so it must hold a bool or a
                    // TemporalViewMode, and if one id appears twice the later entry wins.
                    foreach (ConfigPropertyInfo cInfo in configurationChangedList)
                    {
                        switch ((ConfigurationId)cInfo.ConfigurationId)
                        {
                            case ConfigurationId.OaeOverlayShadedSpectralResponseCurves:
                                this[ear].CurveFillOverlayVisible = (bool)cInfo.NewValue;
                                break;
                            case ConfigurationId.TemporalViewMode:
                                this[ear].TemporalViewMode = (TemporalViewMode)cInfo.NewValue;
                                break;
                            default:
                                break;
                        }
                    }
                    // Each ear's view is refreshed once, after the whole list is applied, even
                    // when no listed setting concerned that view.
                    this[ear].Refresh(false);
                }
            }
            base.ConfigurationPropertyListChanged(configurationChangedList);
        }

        private Dictionary<Ear, TeViewMonaural> teSeMonauralViews;

        public GraphType GraphType
        {
            set
            {
                this[Ear.Left].GraphType = value;
                this[Ear.Right].GraphType = value;
            }

        }

        /// <summary>
        /// A plain dictionary lookup, so an ear without an entry throws KeyNotFoundException rather
        /// than returning null.
        /// </summary>
        protected override TeViewMonaural this[Ear ear]
        {
            get { return this.teSeMonauralViews[ear]; }
        }

        protected override System.Windows.Controls.Grid BinauralGrid
        {
            get { return this.binauralGrid; }
        }
    }
}
