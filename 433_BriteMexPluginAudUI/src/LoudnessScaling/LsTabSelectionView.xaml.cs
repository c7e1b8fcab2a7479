/*
 * Code-behind for the tab strip that selects loudness scaling tests. Its DataContext is an
 * LsTabSelectionModel that does the tab bookkeeping. A selection change reports the new tab to the
 * LoudnessScalingTestHandler and LoudnessScalingValueHandler singletons. Every data Update is
 * passed on to the model and then followed by Prune(true).
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.LoudnessScaling
{
    /// <summary>
    /// Interaction logic for LsTabSelectionView.xaml
    /// </summary>
    public partial class LsTabSelectionView
    {
        internal WPFLoudnessScalingView Owner;

        public LsTabSelectionView()
        {
            this.InitializeComponent();
            // This needs DataContext to already be an LsTabSelectionModel once InitializeComponent
            // returns; if it is null, this line throws.
            this.MyDataContext.MyView = this;
        }

        internal LsTabItem CurrentLsTabItem
        {
            get { return (LsTabItem)this.GetValue(CurrentLsTabItemProperty); }
            set { SetValue(CurrentLsTabItemProperty, value); }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events with no added item, such as a tab only being removed, are ignored.
            if (e == null || e.AddedItems == null || e.AddedItems.Count == 0) return;
            // Only the first added item is used, and it must be an LsTabItem or the cast throws.
            var newTab = (LsTabItem) e.AddedItems[0];
            LoudnessScalingTestHandler.Instance.SetCurrentTab(newTab);
            this.CurrentLsTabItem = newTab;
            // The selected tab's blue and red action ids become the value handler's current
            // actions.
            var blueActionId = newTab.GetBlueActionId();
            var redActionId = newTab.GetRedActionId();
            LoudnessScalingValueHandler.Instance.SetCurrentActions(blueActionId, redActionId);
        }

        private static readonly DependencyProperty CurrentLsTabItemProperty = DependencyProperty.Register(
            "CurrentLsTabItem",
            typeof (LsTabItem),
            typeof (LsTabSelectionView));

        internal void Update(IMeasurementSettings ms, IDeltaMeasurementSettings deltaMs)
        {
            this.MyDataContext.Update(ms, deltaMs);
            this.MyDataContext.Prune(true);
        }

        internal void UpdateOnPlayEvent(IMeasurementSettings ms)
        {
            this.MyDataContext.UpdateOnPlayEvent(ms);
            this.MyDataContext.Prune(true);
        }

        internal void Update(LoudnessScalingData blueData, LoudnessScalingData redData)
        {
            this.MyDataContext.Update(blueData, redData);
            this.MyDataContext.Prune(true);
        }

        /// <summary>
        /// An unlicensed state clears every tab; a licensed one changes nothing.
        /// </summary>
        internal void Update(bool isLicensed)
        {
            if (!isLicensed) this.Clear();
        }

        internal void Clear()
        {
            this.MyDataContext.ClearTabCollection();
        }

        internal void Prune(bool keepTheFreshItem)
        {
            this.MyDataContext.Prune(keepTheFreshItem);
        }

        internal void PossiblyAddEmptyTab()
        {
            // Unlike the other forwards, this one tolerates a missing DataContext.
            if (this.MyDataContext != null) this.MyDataContext.PossiblyAddEmptyTab();
        }

        private LsTabSelectionModel MyDataContext
        {
            get { return (LsTabSelectionModel)base.DataContext; }
        }

        /// <summary>
        /// The tab's Tag holds its LsTabItem, whose deletion availability is refreshed before the
        /// menu shows.
        /// </summary>
        private void Tab_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ((LsTabItem)((TabItem)sender).Tag).UpdateEnableDeletion();
        }
        private void DeleteTestTab_Click(object sender, RoutedEventArgs e)
        {
            var tab = (LsTabItem) ((MenuItem) sender).Tag;
            // Deletion goes through the value handler rather than the model.
            LoudnessScalingValueHandler.Instance.DeleteTab(tab);
        }

        private void NewLoudnessScaling_Click(object sender, RoutedEventArgs e)
        {
            // A new test request is routed through Owner and does nothing while Owner is unset.
            if (this.Owner != null) this.Owner.PossiblyAddEmptyTab();
        }
    }
}
