/*
 * Binaural SE view that places a left and a right monaural view side by side. It re-raises their
 * selection-criterion changes as its own event and applies configuration changes to each ear.
 */
namespace BriteMex.Plugin.Oae.UI.Se
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;

    /// <summary>
    ///  Interaction logic for SeView.
    /// </summary>
    public partial class SeView : SeViewBase, IView<TeSeOaeData>
    {
        /// <summary>
        /// Maps each ear to its monaural view. It is filled after InitializeComponent, because the
        /// markup fields it uses are assigned there.
        /// </summary>
        private Dictionary<Ear, SeViewMonaural> teSeMonauralViews;
        public SeView(Dictionary<Ear, Dictionary<int, TeSeOaeData>> teSeOaeDatas)
            : base(teSeOaeDatas)
        {
            InitializeComponent();
            teSeMonauralViews = new Dictionary<Ear, SeViewMonaural>();
            teSeMonauralViews[Ear.Left] = seViewMonauralLeft;
            teSeMonauralViews[Ear.Right] = seViewMonauralRight;
            teSeMonauralViews[Ear.Left].SeSelectionCriteriaChanged += SeView_SeSelectionCriteriaChanged;
            teSeMonauralViews[Ear.Right].SeSelectionCriteriaChanged += SeView_SeSelectionCriteriaChanged;
        }

        public event EventHandler<EventArgs<double>> SeSelectionCriteriaChanged;

        /// <summary>
        /// Re-raises the event with this view as the sender, keeping the same value.
        /// </summary>
        private void SeView_SeSelectionCriteriaChanged(object sender, EventArgs<double> e)
        {
            if (SeSelectionCriteriaChanged != null)
            {
                SeSelectionCriteriaChanged(this, new EventArgs<double>(e.Value));
            }
        }

        /// <summary>
        /// For each ear that has a view, every changed property is applied; IDs not listed in the
        /// switch are ignored. Each ear is refreshed once, after all its changes, and then the base
        /// class handles the list.
        /// </summary>
        public override void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                if (this[ear] != null)
                {
                    foreach (ConfigPropertyInfo propertyInfo in configurationChangedList)
                    {
                        switch (propertyInfo.ConfigurationId)
                        {
                            case ConfigurationId.ShadedSpectralResponseCurves:
                                {
                                    this[ear].CurveFillOverlayVisible = (bool)propertyInfo.NewValue;
                                    break;
                                }

                            case ConfigurationId.SETemporalViewMode:
                                {
                                    this[ear].TemporalViewMode = (TemporalViewMode)propertyInfo.NewValue;
                                    break;
                                }

                            //SOAE
                            case ConfigurationId.SoaeSelectCriteria:
                                // NewValue must hold a boxed double, or this cast throws
                                // InvalidCastException.
                                this[ear].UpdateSoaeSelectCriteriaSilently((double)propertyInfo.NewValue);
                                break;
                        }
                    }
                    this[ear].Refresh(false);
                }
            }
            base.ConfigurationPropertyListChanged(configurationChangedList);
        }

        #region Overrides of TeSeViewBase<SeViewMonaural>

        protected override SeViewMonaural this[Ear ear] { get { return teSeMonauralViews[ear]; } }

        protected override Grid BinauralGrid { get { return binauralGrid; } }
        #endregion

        /// <summary>
        /// Sends the value to every ear in EarHelper.EarValues without calling Refresh, unlike
        /// ConfigurationPropertyListChanged.
        /// </summary>
        public void UpdateSelectionCriteriaSilently(double soaeSelectionCriteria)
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                this[ear].UpdateSoaeSelectCriteriaSilently(soaeSelectionCriteria);
            }
        }
    }
}
