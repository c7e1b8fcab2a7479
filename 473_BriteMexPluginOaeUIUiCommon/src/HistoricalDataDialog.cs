/*
 * Shows a window listing past OAE measurement sessions as a tree for one data type and ear, where
 * each session node expands into its curves and each curve can be checked, unchecked or selected.
 * All dialog instances share one static model: allSummariesOverview holds an entry per OaeDataType
 * value, each with a Left and a Right list of session nodes, built once by
 * CreateAllSummariesOverview. Callers fill a list through Initialize or
 * AddItemsToAllSummeriesOverview, then push expanded, checked and bold state back through
 * UpdateVisibilityAllCurves, UpdateDpCurvesForOneAction and UpdateSelectedCurve. User actions in
 * the tree are reported as CommandDescriptor objects through the stored Commands instance, so
 * Initialize or UpdateVisibilityAllCurves must run before any tree event fires.
 */
using CommonTypes =  BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BriteMex.Plugin.Oae.Common.Types;
using System.Linq;
using BriteMex.GuiTools;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// Interaction logic for HistoricalDataDialog.xaml
    /// </summary>
    public partial class HistoricalDataDialog : Window
    {
        public static ObservableCollection<AllSummaryOverviewOneOaeDataType> allSummaryOverviewOneOaeDataType = new ObservableCollection<AllSummaryOverviewOneOaeDataType>();
        public static ObservableCollection<AllSummaryOverview> allSummariesOverview = new ObservableCollection<AllSummaryOverview>();
        public static ObservableCollection<SummaryOverviewOneEar> allActionSummariesOneEar;

        /// <summary>
        /// Remembers, per ear, the curve last passed to UpdateSelectedCurve so its bold font can be
        /// reset when another one is selected; both keys start at null, meaning nothing is bold
        /// yet.
        /// </summary>
        private Dictionary<Ear, HistoricalCurveId> needUpdateoldHistoricalCurveId = new Dictionary<Ear, HistoricalCurveId>() { { Ear.Left, null}, { Ear.Right, null } };
        /// <summary>
        /// Scratch list rebuilt by UpdateDpCurvesForOneAction from the curves of one session; the
        /// tree is bound to copies of its items, not to this list.
        /// </summary>
        private List<CurvesSummary> dpCurveSummaries = new List<CurvesSummary>();

        private Commands commands;
        private Ear selectedEar;
        private OaeDataType oaeDataType;


        public HistoricalDataDialog(OaeDataType oaeDataType, Ear ear, WindowPositionAndState posInfo)
        {
            selectedEar = ear;
            this.oaeDataType = oaeDataType;

            // The handler runs once the native window source exists, and only then is
            // HideMinimizeAndMaximizeButtons called.
            SourceInitialized += (x, y) => this.HideMinimizeAndMaximizeButtons();

            InitializeComponent();

            // A stored position is restored only when it is marked valid; otherwise the window
            // opens in the normal state at (50, 50).
            if (posInfo.IsValid)
            {
                Left = posInfo.Left;
                Top = posInfo.Top;
                WindowState = posInfo.WindowState;
            }
            else
            {
                Left = 50;
                Top = 50;
                WindowState = WindowState.Normal;
            }

            // F1 is bound to the Help command, which ShowHelp handles.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, ShowHelp));
            InputBindings.Add(new KeyBinding(ApplicationCommands.Help, new KeyGesture(Key.F1)));

            // The shared model must exist before any lookup, because every lookup below uses
            // First, which throws when no entry matches the data type or ear.
            CreateAllSummariesOverview();
            // Focusing waits for Loaded, when the tree's item containers can exist.
            Loaded += (s, e) => OnLoaded();
        }
        private void OnLoaded()
        {
            // Acts only when nothing is selected yet; the first node's container comes from
            // CommonTreeViewItem and may be null if it has not been generated, in which case
            // nothing gets focus.
            if (HistoricalTreeView.SelectedItem == null && HistoricalTreeView.Items.Count > 0)
            {
                var treeViewItem = CommonTreeViewItem.GetChildItem(HistoricalTreeView, HistoricalTreeView.Items[0]);
                if (treeViewItem != null)
                   treeViewItem.Focus();
            }
        }

        /// <summary>
        /// Binds the border to the entry for the stored data type and ear, which carries that ear's
        /// frame brush, and the tree to that entry's session list.
        /// </summary>
        public void RefreshDataContext()
        {
            //set border based on ear
            earBorder.DataContext = allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar));

            //set treeview item source based on ear
            HistoricalTreeView.ItemsSource = allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).SummaryOverviewOneEar;

            // The cast holds because the items source is an ObservableCollection; with no sessions
            // the tree is hidden, keeping its layout space, and the not-available text is shown in
            // its place.
            if (((Collection<SummaryOverviewOneEar>)HistoricalTreeView.ItemsSource).Count == 0)
            {
                txtDataIsNotAvailable.Visibility = System.Windows.Visibility.Visible;
                HistoricalTreeView.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                txtDataIsNotAvailable.Visibility = System.Windows.Visibility.Hidden;
                HistoricalTreeView.Visibility = System.Windows.Visibility.Visible;
            }


        }

        /// <summary>
        /// Fills the shared model: for each OaeDataType value one entry with a Left and a Right
        /// list, each empty and paired with that ear's frame brush from GraphCommon. When the model
        /// already has entries nothing happens, so later dialogs reuse the existing lists and their
        /// data.
        /// </summary>
        private static void CreateAllSummariesOverview()
        {
            if (allSummariesOverview == null || allSummariesOverview.Count == 0)
            {
                foreach (OaeDataType dat in Enum.GetValues(typeof (OaeDataType)))
                {
                    allSummariesOverview.Add(new AllSummaryOverview(dat,
                        new ObservableCollection<AllSummaryOverviewOneOaeDataType>
                        {
                            new AllSummaryOverviewOneOaeDataType(Ear.Left, GraphCommon.Instance.FrameBrush[Ear.Left], new ObservableCollection<SummaryOverviewOneEar>()),
                            new AllSummaryOverviewOneOaeDataType(Ear.Right, GraphCommon.Instance.FrameBrush[Ear.Right], new ObservableCollection<SummaryOverviewOneEar>())
                        })
                        );
                }
                
            }
        }

        /// <summary>
        /// Empties the session list for the given type and ear; as the model is static, the change
        /// shows in every dialog bound to that list.
        /// </summary>
        public void ClearAllSummariesForOneEar(OaeDataType oaeDataType, Ear ear)
        {
            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(ear)).
                SummaryOverviewOneEar.Clear();
        }

        /// <summary>
        /// Stores the command sink, ear and data type used by later events, clears the session list
        /// for that type and ear, then refills, sorts and rebinds it from actionSummaries.
        /// </summary>
        public void Initialize(Commands commands, Ear ear, OaeDataType oaeDataType, List<DataEntitySummary> actionSummaries)
        {
            this.commands = commands;

            selectedEar = ear;
            this.oaeDataType = oaeDataType;

            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.Clear();

            AddItemsToAllSummeriesOverview(ear, oaeDataType, actionSummaries);

        }

        /// <summary>
        /// Appends one tree node per summary to the list chosen by oaeDataType and the stored
        /// selectedEar, then sorts it newest first and rebinds. Nodes are not checked against
        /// existing timestamps, so passing the same summaries twice without clearing gives
        /// duplicate nodes.
        /// </summary>
        public void AddItemsToAllSummeriesOverview(Ear ear, OaeDataType oaeDataType, List<DataEntitySummary> actionSummaries)
        {
            ObservableCollection<CurvesSummary> curveSums = new ObservableCollection<CurvesSummary>();
            // Every node built below gets a reference to this same collection, holding all
            // summaries of the call.
            ObservableCollection<DataEntitySummary> curveDataSummaries = new ObservableCollection<DataEntitySummary>();

            foreach (var sum in actionSummaries)
            {
                curveDataSummaries.Add(sum);

                // Each session gets one placeholder curve with index 0 and an empty title. This
                // gives the tree node a child, and therefore an expander, before the real curves
                // are fetched on expand.
                // The placeholder is of no data type (Undefined), as ProcessBase tells real curves from it.
                curveSums.Add(new CurvesSummary(new HistoricalCurveId(OaeDataType.Undefined, ear, sum.TimeStamp, 0), string.Empty, string.Empty, false, false));
            }

            // Each node gets only the placeholders whose timestamp equals its own; for sessions at
            // 09:00 and 10:00, each node gets exactly one placeholder child.
            foreach (var item in actionSummaries)
            {
                allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.Add(new SummaryOverviewOneEar(item.TimeStamp,
                    curveDataSummaries,
                    new ObservableCollection<CurvesSummary>(curveSums.Where(inst => inst.CurveId.TimeStamp.Equals(item.TimeStamp))),
                    false));   
            }

            SortAllSummariesOverview();

            RefreshDataContext(); 
        }
          
        /// <summary>
        /// Shortlist sort of all summaries overview based on the date and time
        /// </summary>
        private void SortAllSummariesOverview()
        {
            // The ordering is copied to a list first, then the same collection is cleared and
            // refilled, so bindings to that ObservableCollection instance stay attached.
            // HeaderSummary is the session's DateTime, so the latest session ends up first.
            var allunselectedItemSorted = allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.OrderByDescending(b => b.HeaderSummary).ToList();

            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.Clear();

            foreach (var item in allunselectedItemSorted)
            {
                allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.Add(item);
            }
        }
        #region update non custom history
        /// <summary>
        /// Reapplies expanded and checked state from historicalAction and bolds selectedCurve, but
        /// only when the list for this type and ear already has nodes; the tree is rebound in
        /// either case.
        /// </summary>
        public void UpdateVisibilityAllCurves(Commands commands, Ear ear, OaeDataType oaeDataType, List<HistoricalAction> historicalAction, HistoricalCurveId selectedCurve)
        {
            this.commands = commands;
            selectedEar = ear;
            this.oaeDataType = oaeDataType;

            if (allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.Count > 0)
            {
                foreach (var item in historicalAction)
                {
                    UpdateVisibilityAndSelection(oaeDataType, item);
                }

                if (selectedCurve != null)
                {
                    // The selected curve is passed as both new and candidate curve; with
                    // isSelectedCurve true only the first is used.
                    UpdateSelectedCurve(selectedCurve, true, selectedCurve);
                }
            }

            RefreshDataContext();
        }

        private void UpdateVisibilityAndSelection(OaeDataType oaeDataType, HistoricalAction i)
        {
            // Actions without curves are skipped and keep their node's expanded state. For an
            // action with curves, a node with its timestamp must exist, since the FirstOrDefault
            // result is used directly.
            if (i.HistoricalCurves.Count > 0)
            {
                var summaryId = i.Summary.TimeStamp;

                allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                    AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                    SummaryOverviewOneEar.FirstOrDefault(b => b.HeaderSummary.Equals(summaryId)).IsExpanded = i.IsExpanded;

                // Each curve summary of the node is compared with each incoming curve, and a match
                // copies CurveVisible into IsChecked.
                foreach (var data in allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                    AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                    SummaryOverviewOneEar.FirstOrDefault(b => b.HeaderSummary.Equals(summaryId)).DpCurvesSummary)
                {
                    foreach (var histCurve in i.HistoricalCurves)
                    {
                        if (data.CurveId == histCurve.CurveId)
                        {
                            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                                SummaryOverviewOneEar.FirstOrDefault(b => b.HeaderSummary.Equals(summaryId)).DpCurvesSummary.FirstOrDefault(ba => ba.CurveId.Equals(data.CurveId)).IsChecked = histCurve.CurveVisible;
                        }
                    }
                }
            }
        }


        #endregion

        #region History Data Logic

        private void ExcecuteCommands(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads the curve from the check box's DataContext and its new state, then reports
            // both with SetHistoricalCurveVisibilityCommand. IsChecked.Value requires a two-state
            // box, as a null state cannot be unwrapped.
            CurvesSummary summary = ((CheckBox)e.OriginalSource).DataContext as CurvesSummary;
            var checkBoxValue = ((CheckBox)e.OriginalSource).IsChecked.Value;

            commands.Execute(new CommandDescriptor(CommandId.SetHistoricalCurveVisibilityCommand, Tuple.Create<HistoricalCurveId, bool?>(summary.CurveId, checkBoxValue)));

            e.Handled = true;
        }

        /// <summary>
        /// Shows the API help for this dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens help under the historical-data keyword for this dialog.
            HelpLogger.ShowHelpWpf(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordHistoricalData);
            e.Handled = true;
        }

        private void TreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks every tunnelling double-click on an item handled, so ordinary double-click
            // handlers on the item and the elements below it don't run for it.
            e.Handled = true;
        }

        private void TreeView_Selected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A replacement dictionary needs both Left and Right keys, since UpdateSelectedCurve
        /// indexes it by the stored ear.
        /// </summary>
        public Dictionary<Ear, HistoricalCurveId> NeedUpdateoldHistoricalCurveId
        {
            get { return needUpdateoldHistoricalCurveId; }
            set { needUpdateoldHistoricalCurveId = value; }
        }

        /// <summary>
        /// Keeps one bold curve per ear: the curve remembered for the stored ear goes back to
        /// normal, then curveId is made bold, or, when isSelectedCurve is false, curveId and
        /// candidatCurve are both set normal. curveId is remembered in every case; selecting A then
        /// B leaves A normal and B bold.
        /// </summary>
        public void UpdateSelectedCurve(HistoricalCurveId curveId, bool isSelectedCurve, HistoricalCurveId candidatCurve)
        {
            //Set the font back to normal for the old curve
            if (NeedUpdateoldHistoricalCurveId[selectedEar] != null)
            {
                UpdateFontWeightsForOldAndNewSelectedCurve(NeedUpdateoldHistoricalCurveId[selectedEar], FontWeights.Normal);
            }

            //set new  selected curve with bold font
            if (isSelectedCurve)
            {
                UpdateFontWeightsForOldAndNewSelectedCurve(curveId, FontWeights.Bold);
            }
            else
            {
                UpdateFontWeightsForOldAndNewSelectedCurve(curveId, FontWeights.Normal);
                UpdateFontWeightsForOldAndNewSelectedCurve(candidatCurve, FontWeights.Normal);
            }

            NeedUpdateoldHistoricalCurveId[selectedEar] = curveId;
        }

        private void UpdateFontWeightsForOldAndNewSelectedCurve(HistoricalCurveId historicalCurveId, FontWeight fontWeight)
        {
            // Finds the session node by the id's timestamp, then the curve with the same index and
            // timestamp; the id's data type and ear are not compared. The node must exist, while a
            // missing curve leaves everything unchanged.
            var curve = allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                    AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                    SummaryOverviewOneEar.FirstOrDefault(a => a.HeaderSummary.Equals(historicalCurveId.TimeStamp)).DpCurvesSummary.FirstOrDefault(
               b => b.CurveId.CurveIx.Equals(historicalCurveId.CurveIx) && b.CurveId.TimeStamp.Equals(historicalCurveId.TimeStamp));
            if (curve != null)
                curve.FontWeight = fontWeight;
        }

        private void TreeView_Collapsed(object sender, RoutedEventArgs e)
        {
            // sender is taken to be a session item whose Header is its node; OriginalSource is the
            // item that raised the Collapsed event.
            TreeViewItem parentTreeViewItem = sender as TreeViewItem;
            var summaryId = ((SummaryOverviewOneEar)parentTreeViewItem.Header).HeaderSummary;
            bool isExpanded = parentTreeViewItem.IsExpanded;

            // The stored node takes the item's current expanded flag, and the collapse is reported
            // with SetActionSummaryExpandedCommand and false.
            if (((HeaderedItemsControl)e.OriginalSource).Header != null)
            {
                allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                    AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                    SummaryOverviewOneEar.FirstOrDefault(b => b.HeaderSummary.Equals(summaryId)).IsExpanded = isExpanded;

                commands.Execute(new CommandDescriptor(CommandId.SetActionSummaryExpandedCommand, Tuple.Create<DateTime, bool?>(summaryId, false)));
            }
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
             // Expanding asks for the session's actions with GetActionsCommand first, then reports
             // the new expanded state with true.
             TreeViewItem parentTreeViewItem = sender as TreeViewItem;
             var summaryId = ((SummaryOverviewOneEar)parentTreeViewItem.Header).HeaderSummary;

            commands.Execute(new CommandDescriptor(CommandId.GetActionsCommand, summaryId));
            commands.Execute(new CommandDescriptor(CommandId.SetActionSummaryExpandedCommand, Tuple.Create<DateTime, bool?>(summaryId, true)));
        }

        /// <summary>
        /// Replaces one session's curve list with fresh summaries titled from each curve's
        /// measurement setup, all checked according to curveVisible, and marks the node expanded.
        /// The entries are built in DpCurveSummaries first and then copied, so the node gets its
        /// own new ObservableCollection.
        /// </summary>
        public void UpdateDpCurvesForOneAction(Ear ear, DateTime summaryId, List<HistoricalCurve> historicalCurve, bool curveVisible)
        {
            DpCurveSummaries.Clear();

            foreach (HistoricalCurve curve in historicalCurve)
            {
                DpCurveSummaries.Add(new CurvesSummary(curve.CurveId, curve.Curve.MeasurementSetup.Title, curve.Curve.Comment, curveVisible, false));
            }

            ObservableCollection<CurvesSummary> allCurveSummaries = new ObservableCollection<CurvesSummary>();

            foreach (var item in DpCurveSummaries)
            {
                allCurveSummaries.Add(new CurvesSummary(item.CurveId, item.Title, item.Comments, curveVisible, false));
            }

            // The node is found by summaryId in the list for the stored type and ear; it must
            // exist, as the result is used directly.
            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.FirstOrDefault(i => i.HeaderSummary.Equals(summaryId)).DpCurvesSummary = allCurveSummaries;

            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.FirstOrDefault(b => b.HeaderSummary.Equals(summaryId)).IsExpanded = true;
        }

        public void UpdateHistoricalCurveWithCheckedStatus(Ear ear, DateTime summaryId, HistoricalCurveId historicalCurveId, bool curveVisible)
        {
            // Sets one curve's checked flag; both the session node and a curve matching the full
            // id must exist.
            allSummariesOverview.First(a => a.OaeDataType.Equals(oaeDataType)).
                AllSummaryOverviewOneOaeDataType.First(a => a.Ear.Equals(selectedEar)).
                SummaryOverviewOneEar.FirstOrDefault(i => i.HeaderSummary.Equals(summaryId)).DpCurvesSummary.FirstOrDefault(a => a.CurveId.Equals(historicalCurveId)).IsChecked = curveVisible;
        }

        public List<CurvesSummary> DpCurveSummaries
        {
            get { return dpCurveSummaries; }
            set { dpCurveSummaries = value; }
        }

        private void HistoricalTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // With a curve selected, a mouse-up toggles its check mark and reports the curve with
            // SelectHistoricalCurveCommand and true, whatever the new check state.
            if (((TreeView)sender).SelectedItem is CurvesSummary selSum)
            {
                UpdateIsChecked(sender as DependencyObject, selSum);
                commands.Execute(new CommandDescriptor(CommandId.SelectHistoricalCurveCommand, Tuple.Create<HistoricalCurveId, bool?>(selSum.CurveId, true)));
                e.Handled = true;
            }
        }

        private void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only key events raised by the handling item itself are used, not those bubbling up
            // from its children or the controls inside it.
            if (e.OriginalSource == sender)
            {
                //e.OriginalSource = the selected treeviewitem
                //e.key = space
                if (e.Key == Key.Space)
                {
                    CurvesSummary summary = ((TreeViewItem)e.OriginalSource).DataContext as CurvesSummary;

                    // Alt+Space is left alone, as are items whose DataContext is not a curve, such
                    // as session nodes.
                    if (summary == null || (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
                    {
                        return;
                    }
                    UpdateIsChecked(sender as DependencyObject, summary);
                    // Unlike a mouse-up, Space reports the check state after toggling.
                    commands.Execute(new CommandDescriptor(CommandId.SelectHistoricalCurveCommand, Tuple.Create<HistoricalCurveId, bool?>(summary.CurveId, summary.IsChecked)));
                    e.Handled = true;
                }
            }
        }

        private static void UpdateIsChecked(DependencyObject sender, CurvesSummary d)
        {
            // Toggles a curve's check: when sender is not three-state, which is the default, true
            // becomes false and false becomes true. Only a three-state sender makes a checked
            // curve go to null.
            bool? oldValue = GetIsChecked(d);

            if (oldValue == true && GetIsThreeState(sender))
                SetIsChecked(d, null);
            else
                SetIsChecked(d, !oldValue);
        }

        public static bool? GetIsChecked(CurvesSummary d)
        {
            return d.IsChecked;
        }

        public static void SetIsChecked(CurvesSummary d, bool? value)
        {
            // value is unwrapped, so it must not be null.
            d.IsChecked = value.Value;
        }

        /// <summary>
        /// Attached flag read from the element passed to UpdateIsChecked; its default of false
        /// gives plain two-state toggling.
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty =
            DependencyProperty.RegisterAttached("IsThreeState",
            typeof(bool), typeof(HistoricalDataDialog), new FrameworkPropertyMetadata(false));

        public static bool GetIsThreeState(DependencyObject d)
        {
            return (bool)d.GetValue(IsThreeStateProperty);
        }

        public static void SetIsThreeState(DependencyObject d, bool value)
        {
            d.SetValue(IsThreeStateProperty, value);
        }

        #endregion
    }
}
