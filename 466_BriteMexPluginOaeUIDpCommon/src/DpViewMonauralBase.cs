/*
 * Builds a one-ear WPF view for DP measurements. Subclasses supply the DP graph, the spectrum
 * graph, two meatal response graphs, a legend panel and a historical data panel by overriding
 * virtual properties, and Initialize connects them. The class keeps a six-line legend collection
 * and a one-item historical collection, and binds them as data contexts. Events from the panels
 * and graphs are raised again with this view's ear attached, and calls to update, clear, zoom,
 * refresh and set visibility are passed on to the graphs. It can also save and restore the Grid
 * placement and visibility of visual descendants that have a Uid.
 */
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    // Inside the namespace, so it wins over BriteMex.Plugin.Visibility (a member of an enclosing namespace).
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// TGraph is the concrete DP graph type. A subclass must override all six control properties
    /// and ReArrangelayout, because the base versions throw NotImplementedException.
    /// </summary>
    public class DpViewMonauralBase<TGraph> : BriteMex.MeasureControl.MeasureControl
        where TGraph : DpGraphBase
    {

        /// <summary>
        /// After InitializeLegendPanel this holds six entries, and an entry's position equals its
        /// CurveId. Many methods index it directly by curve id, so a curve id outside 0 to 5 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ObservableCollection<DpLegendLineProperties> dpLegendLines { get; set; }
        /// <summary>
        /// Holds exactly one entry, and every method reads or writes element 0.
        /// </summary>
        public ObservableCollection<DpLegendLineProperties> historicalDataCollection { get; set; }

        /// <summary>
        /// Set by Initialize and attached to every event this view raises again.
        /// </summary>
        private Ear ear;
        private Commands commands;

        /// <summary>
        /// Maps curve id to colour and is passed to each graph. GetCurveColor falls back to black
        /// for a missing key, but the direct indexing in UpdateMeatalResponseGraphs throws
        /// KeyNotFoundException instead.
        /// </summary>
        private Dictionary<int, SerializableColor> localColorCollection;

        /// <summary>
        /// These five caches are keyed by UIElement.Uid. UpdatePropertyCache fills them and
        /// RestoreControlProperties reads them.
        /// </summary>
        protected Dictionary<string, int> columnProperties;
        protected Dictionary<string, int> colspanProperties;
        protected Dictionary<string, int> rowProperties;
        protected Dictionary<string, int> rowspanProperties;
        protected Dictionary<string, Visibility> visibilityProperties;
        protected double oldGridWidth = 0;

        protected const double reArrangeTriggerWidth = 900;

        /// <summary>
        /// The caches are created here, so saving and restoring the layout work even before
        /// Initialize has run.
        /// </summary>
        public DpViewMonauralBase()
        {
            columnProperties = new Dictionary<string, int>();
            colspanProperties = new Dictionary<string, int>();
            rowProperties = new Dictionary<string, int>();
            rowspanProperties = new Dictionary<string, int>();
            visibilityProperties = new Dictionary<string, Visibility>();
        }

        /// <summary>
        /// Must run before most other members, since they dereference the graphs, the legend lines
        /// or the colour map. The fields are assigned first because InitializeLegendPanel reads
        /// commands and GetCurveColor reads localColorCollection.
        /// </summary>
        public void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection, Commands commands)
        {
            this.commands = commands;
            this.localColorCollection = localColorCollection;
            this.ear = ear;

            // Every graph gets the same colour map object, so later colour changes also have to be
            // sent to each graph; UpdateCurveColor does this.
            this.DpGraph.Initialize(ear, localColorCollection);
            this.DpGraph.ClickRadius = 10;
            this.DpGraph.DpPointSelected += dpGraph_DpPointSelected;

            this.DpLegendPanel.DpCurveSelected += dpOaeLegendPanel_DpCurveSelected;
            this.DpLegendPanel.CheckedChanged += dpOaeLegendPanel_CurveVisibilityChanged;
            this.DpSpectrumGraph.Initialize(ear, localColorCollection);

            this.MeatalResponseFrequencyGraph.Initialize(ear, localColorCollection);
            // Only the time graph shows the correlation, and the frequency graph hides it.
            this.MeatalResponseFrequencyGraph.CorrelationVisible = false;

            this.MeatalResponseTimeGraph.Initialize(ear, localColorCollection);
            this.MeatalResponseTimeGraph.CorrelationVisible = true;

            // The legend lines must exist before DpLegendPanel.Initialize runs. The historical
            // entry takes its presented DP from the presentedDp field, which is the enum default
            // until PresentedDp is set.
            InitializeLegendPanel(ear);
            InitializeHistoricalDataPanel(ear);
            this.DpLegendPanel.Initialize(ear, commands);
            this.HistoricalDataPanel.Initialize(ear);
        }

        /// <summary>
        /// Each base getter throws, so a subclass that misses one fails on the first call to
        /// Initialize.
        /// </summary>
        protected virtual TGraph DpGraph { get { throw new NotImplementedException(); } }
        protected virtual DpLegendPanel DpLegendPanel { get { throw new NotImplementedException(); } }
        protected virtual MeatalResponseFrequencyGraph MeatalResponseFrequencyGraph { get { throw new NotImplementedException(); } }
        protected virtual MeatalResponseTimeGraph MeatalResponseTimeGraph { get { throw new NotImplementedException(); } }
        protected virtual DpSpectrumGraph DpSpectrumGraph { get { throw new NotImplementedException(); } }
        protected virtual HistoricalDataPanel HistoricalDataPanel { get { throw new NotImplementedException(); } }

        private void InitializeLegendPanel(Ear ear)
        {
            // Calling this again replaces the whole collection, and any state on the old lines is
            // lost.
            this.dpLegendLines = new ObservableCollection<DpLegendLineProperties>();
            for (int i = 0; i < 6; i++)
            {
                // The presented DP starts at the options' default until UpdatePresentedDp sets it.
                // The line width is the graph width minus 150. If DpGraph.Width is unset (NaN),
                // the result is NaN as well.
                this.dpLegendLines.Add(new DpLegendLineProperties(i, 0, (i + 1).ToString(), false, string.Empty, string.Empty, new DpCurve(), ear, false, FontWeights.Normal, this.GetCurveColor(i), GraphCommon.Instance.FrameBrush[ear], string.Empty, this.DpGraph.Width - 150, DpType.DP1_F1, this.commands));
            }

            // The whole control binds to the legend collection. Later methods assign the same
            // object again after changing lines.
            this.DataContext = this.dpLegendLines;
            this.DpLegendPanel.boEarColor.Background = GraphCommon.Instance.FrameBrush[ear];
        }

        private void InitializeHistoricalDataPanel(Ear ear)
        {
            this.historicalDataCollection = new ObservableCollection<DpLegendLineProperties>();
            // Unlike the legend lines, this entry's width is the spectrum graph width, not the DP
            // graph width minus 150.
            this.historicalDataCollection.Add(new DpLegendLineProperties(0, 0, 1.ToString(), false, string.Empty, string.Empty, new DpCurve(), ear, false, FontWeights.Normal, this.GetCurveColor(0), GraphCommon.Instance.FrameBrush[ear], string.Empty, DpSpectrumGraph.Width, presentedDp, this.commands));

            this.HistoricalDataPanel.historicalDataList.DataContext = historicalDataCollection;
            this.HistoricalDataPanel.historicalDataList.ItemsSource = historicalDataCollection;
            // Sets the historical tab height to the legend panel height so the two panels line up.
            this.HistoricalDataPanel.HistoricalDataTabControl.Height = this.DpLegendPanel.Height;

            // Goes through the setter so the panel is actually collapsed, not only marked hidden.
            this.HistoricalDataPanelVisible = false;
        }

        /// <summary>
        /// Each of these is raised by one of the handlers below, with this view's ear added to the
        /// arguments.
        /// </summary>
        internal event EventHandler<EventArgs<PointId>> DpPointSelected;
        public event EventHandler<EventArgs<Ear, int, bool>> CurveVisibilityChanged;
        internal event EventHandler<EventArgs<Ear, int>> DpCurveSelected;

        public event EventHandler<EventArgs<Ear, bool>> InternalNoiseLevelVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> NoiseFloorVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> L1L2LevelVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> OneStandardDeviationVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> TwoStandardDeviationVisibilityChanged;
        public event EventHandler<EventArgs<Ear, bool>> NormativeDataVisibilityChanged;

        /// <summary>
        /// The handlers for the overlay visibility events all work the same way. When something is
        /// subscribed, they raise the matching public event with this view's ear and the flag they
        /// received. Initialize does not subscribe any of these six handlers.
        /// </summary>
        internal void dpOaeLegendPanel_InternalNoiseLevelVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (InternalNoiseLevelVisibilityChanged != null)
            {
                InternalNoiseLevelVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        internal void dpOaeLegendPanel_NormativeDataVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (NormativeDataVisibilityChanged != null)
            {
                NormativeDataVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        internal void dpOaeLegendPanel_OneStandardDeviationVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (OneStandardDeviationVisibilityChanged != null)
            {
                OneStandardDeviationVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        internal void dpOaeLegendPanel_TwoStandardDeviationVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (TwoStandardDeviationVisibilityChanged != null)
            {
                TwoStandardDeviationVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        internal void dpOaeLegendPanel_NoiseFloorVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (NoiseFloorVisibilityChanged != null)
            {
                NoiseFloorVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        internal void dpOaeLegendPanel_L1L2LevelVisibilityChanged(object sender, EventArgs<bool> e)
        {
            if (L1L2LevelVisibilityChanged != null)
            {
                L1L2LevelVisibilityChanged(this, new EventArgs<Ear, bool>(this.ear, e.Value));
            }
        }
        /// <summary>
        /// Passes e.Value on as the curve index and e.Value1 as the new checked state.
        /// </summary>
        internal void dpOaeLegendPanel_CurveVisibilityChanged(object sender, EventArgs<int, bool> e)
        {
            if (CurveVisibilityChanged != null)
            {
                CurveVisibilityChanged(this, new EventArgs<Ear, int, bool>(this.ear, e.Value, e.Value1));
            }
        }

        /// <summary>
        /// Writes the ear into the received PointId and then raises the same args object again, but
        /// only when something is subscribed. With no subscriber the PointId is left unchanged.
        /// </summary>
        internal void dpGraph_DpPointSelected(object sender, EventArgs<PointId> e)
        {
            if (DpPointSelected != null)
            {
                e.Value.Ear = this.ear;
                DpPointSelected(this, e);
            }
        }

        internal void dpOaeLegendPanel_DpCurveSelected(object sender, EventArgs<int> e)
        {
            if (DpCurveSelected != null)
            {
                this.DpCurveSelected(this, new EventArgs<Ear, int>(this.ear, e.Value));
            }
        }

        public void SetHighlightedLegendLine(int curveId, bool selected)
        {
            foreach (DpLegendLineProperties line in this.dpLegendLines)
            {
                if (line.CurveId == curveId)
                {
                    if (line.DpCurve != null)
                    {
                        line.ChangedFont = FontWeights.Bold;
                        line.Highlighted = selected;
                    }
                    else
                    {
                        line.ChangedFont = FontWeights.Normal;
                        line.Highlighted = false;
                    }
                }
                else
                {
                    line.ChangedFont = FontWeights.Normal;
                    line.Highlighted = false;
                }
            }

            this.DataContext = this.dpLegendLines;
        }

        /// <summary>
        /// Clears the live curves on all four graphs. ClearGraphsHistorical below clears only the
        /// DP and spectrum graphs.
        /// </summary>
        public void ClearGraphs()
        {

            this.DpGraph.ClearGraph();
            this.DpSpectrumGraph.ClearGraph();
            this.MeatalResponseFrequencyGraph.ClearGraph();
            this.MeatalResponseTimeGraph.ClearGraph();
        }

        public void ClearGraphsHistorical()
        {

            this.DpGraph.ClearGraphHistorical();
            this.DpSpectrumGraph.ClearGraphHistorical();
        }

        public void HideSpectrumGraphContents()
        {
            this.DpSpectrumGraph.ClearGraph();
        }

        public void HideHistoricalSpectrumGraphContents()
        {
            this.DpSpectrumGraph.ClearGraphHistorical();
        }

        public void UpdateDpGraph(Dictionary<int, DpCurve> dpCurves)
        {
            this.DpGraph.UpdateGraph(dpCurves);
        }

        public void UpdateDpGraphHistorical(Dictionary<HistoricalCurveId, DpCurve> dpCurves)
        {
            this.DpGraph.UpdateGraphHistorical(dpCurves);
        }

        public void UpdateDpGraph(Ear ear, DpCurve dpCurve, int curveId)
        {
            this.DpGraph.UpdateGraph(dpCurve, curveId);
        }

        public void UpdateNormArea(Point[] normdataArea)
        {
            this.DpGraph.UpdateNormArea(normdataArea);
        }

        /// <summary>
        /// Entries with a null curve are skipped. Each remaining curve's meatal response goes to
        /// both meatal graphs under its key.
        /// </summary>
        public void UpdateMeatalResponseGraphs(Dictionary<int, DpCurve> dpCurves)
        {
            foreach (KeyValuePair<int, DpCurve> pair in dpCurves)
            {
                if (pair.Value != null)
                {
                    this.MeatalResponseFrequencyGraph.UpdateGraph(pair.Key, pair.Value.MeatalResponse);
                    this.MeatalResponseTimeGraph.UpdateGraph(pair.Key, pair.Value.MeatalResponse);
                }
            }
        }

        /// <summary>
        /// Unlike the live overload, this one does not skip null curves: a null value throws when
        /// its MeatalResponse is read. Keys come from a dictionary, so the Add calls cannot meet a
        /// duplicate key.
        /// </summary>
        public void UpdateMeatalResponseGraphsHistorical(Dictionary<HistoricalCurveId, DpCurve> dpCurves)
        {
            Dictionary<HistoricalCurveId, MeatalResponse> tempDict = new Dictionary<HistoricalCurveId, MeatalResponse>();

            foreach (KeyValuePair<HistoricalCurveId, DpCurve> pair in dpCurves)
            {
                tempDict.Add(pair.Key, pair.Value.MeatalResponse);
            }

            this.MeatalResponseFrequencyGraph.UpdateGraphHistorical(tempDict);
            this.MeatalResponseTimeGraph.UpdateGraphHistorical(tempDict);

        }

        /// <summary>
        /// Does nothing when dpCurve is null. For any curveId other than -1, the id must be a key
        /// of localColorCollection, or the lookup throws before either graph is updated.
        /// </summary>
        public void UpdateMeatalResponseGraphs(Ear ear, int curveId, DpCurve dpCurve)
        {
            if (dpCurve != null)
            {
                SerializableColor sc;
                if (curveId == -1)
                {
                    sc = new SerializableColor(System.Drawing.Color.Black);
                }
                else
                {
                    sc = this.localColorCollection[curveId];
                }

                this.MeatalResponseFrequencyGraph.UpdateGraph(curveId, dpCurve.MeatalResponse);
                this.MeatalResponseTimeGraph.UpdateGraph(curveId, dpCurve.MeatalResponse);
            }
        }

        /// <summary>
        /// For curveId -1 the graphs receive a null colour map instead of localColorCollection.
        /// </summary>
        public void UpdateMeatalResponseGraphs(int curveId, MeatalResponse meatalResponse)
        {
            this.MeatalResponseFrequencyGraph.DrawCurve(curveId, meatalResponse, false, (curveId == -1 ? null : this.localColorCollection));
            this.MeatalResponseTimeGraph.DrawCurve(curveId, meatalResponse, false, (curveId == -1 ? null : this.localColorCollection));
        }

        public void UpdateBorderStroke(Brush brush)
        {
            this.DpGraph.UpdateBorderStroke(brush);
            this.DpSpectrumGraph.UpdateBorderStroke(brush);
            this.MeatalResponseFrequencyGraph.UpdateBorderStroke(brush);
            this.MeatalResponseTimeGraph.UpdateBorderStroke(brush);
        }

        /// <summary>
        /// Sends the colour to all four graphs and then to the legend line. The legend part indexes
        /// dpLegendLines, so curveId must be 0 to 5.
        /// </summary>
        public void UpdateCurveColor(int curveId, SerializableColor color)
        {
            this.DpGraph.UpdateCurveColor(curveId, color);
            this.MeatalResponseFrequencyGraph.UpdateCurveColor(curveId, color);
            this.MeatalResponseTimeGraph.UpdateCurveColor(curveId, color);
            this.DpSpectrumGraph.UpdateCurveColor(curveId, color);
            UpdateLegendCurveColor(curveId, color);
        }

        /// <summary>
        /// Sets the presented DP on the DP graph and the spectrum graph only. The PresentedDp
        /// property instead updates the DP graph, the legend lines and both panels, but not the
        /// spectrum graph.
        /// </summary>
        public void UpdatePresentedDp(DpType dpType, Dictionary<int, DpCurve> dpCurves)
        {
            this.DpGraph.PresentedDp = dpType;
            this.DpSpectrumGraph.PresentedDp = dpType;
        }

        public void UpdateDpPlotPosition(DpPlotPosition dpPlotPosition, Dictionary<int, DpCurve> dpCurves)
        {
            this.DpGraph.DpPlotPosition = dpPlotPosition;
        }

        public void SetLegendEnabledState(bool enabled)
        {
            this.DpLegendPanel.legendList.IsEnabled = enabled;
            this.DpLegendPanel.legendListData.IsEnabled = enabled;
        }

        /// <summary>
        /// Passing false clears the selection in both legend lists and selects the tbILegend tab.
        /// Passing true selects tabData and leaves the list selections as they are.
        /// </summary>
        public void SelectLegendDataTabItem(bool IsSelected)
        {
            if (!IsSelected)
            {
                this.DpLegendPanel.legendList.SelectedIndex = -1;
                this.DpLegendPanel.legendListData.SelectedIndex = -1;

                this.DpLegendPanel.tbILegend.IsSelected = !IsSelected;
            }
            else
            {
                this.DpLegendPanel.tabData.IsSelected = IsSelected;
            }
        }

        /// <summary>
        /// liveCurveId is used as a position in dpLegendLines, so it must be 0 to 5.
        /// </summary>
        public void ToggleMeasurementCurveOnLegendLine(int liveCurveId, bool isEnabled)
        {
            this.dpLegendLines[liveCurveId].IsEnabled = isEnabled;
        }

        public void UpdateLegendCurveColor(int curveId, SerializableColor color)
        {
            // FromRgb creates an opaque colour, so the alpha of the incoming colour is not used.
            var colorBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B)) as Brush;
            this.dpLegendLines[curveId].LegendColor = colorBrush;
            // The foreground contrast comes from GetCurveColor(curveId), which reads the colour
            // stored in localColorCollection, not the color argument.
            this.dpLegendLines[curveId].ChangeForeground = ColorUtility.GetBlackOrWhite(this.GetCurveColor(curveId) as Brush);

        }

        /// <summary>
        /// index counts positions while the loop walks the lines. Only a line with the matching
        /// CurveId and a curve gets the point index. Both list selections are then set to curveId,
        /// which relies on position being equal to curve id.
        /// </summary>
        public void SetPointIndexLegendData(int curveId, int indexPoint)
        {
            int index = 0;

            foreach (DpLegendLineProperties line in dpLegendLines)
            {
                if (line.CurveId == curveId)
                {
                    if (this.dpLegendLines[index].DpCurve != null)
                    {
                        this.dpLegendLines[index].PointIdx = indexPoint;

                        this.DpLegendPanel.legendList.SelectedIndex = curveId;
                        this.DpLegendPanel.legendListData.SelectedIndex = curveId;
                    }
                }
                index++;
            }

            this.DataContext = this.dpLegendLines;
        }

        /// <summary>
        /// Walks the visual tree depth first and lazily, returning each match before its own
        /// descendants. A null root returns nothing. For example, if child A of type T contains B
        /// of type T, A comes before B.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// If the collection does not exist yet, it is created first. For a non-null curve, slot 0
        /// is reset (curve null, PointIdx -1, inactive-border grey brush) and then filled with the
        /// new point index, presented DP and curve. A null curve leaves slot 0 as it was, but it is
        /// still bound again and selected.
        /// </summary>
        public void UpdateHistoricalDataPanel(Ear ear, DpCurve dpCurve, int pointIndex)
        {
            if (this.historicalDataCollection == null) { InitializeHistoricalDataPanel(ear); }

            if (dpCurve != null)
            {
                this.historicalDataCollection[0].DpCurve = null;
                this.historicalDataCollection[0].PointIdx = -1;
                this.historicalDataCollection[0].LegendColor = new SolidColorBrush(System.Windows.SystemColors.InactiveBorderColor);
                historicalDataCollection[0].PointIdx = pointIndex;
                historicalDataCollection[0].PresentedDp = this.presentedDp;
                historicalDataCollection[0].DpCurve = dpCurve;
            }

            this.HistoricalDataPanel.historicalDataList.DataContext = historicalDataCollection;
            this.HistoricalDataPanel.historicalDataCollection = historicalDataCollection;
            this.HistoricalDataPanel.historicalDataList.SelectedIndex = 0;
        }

        private bool historicalDataPanelVisible;

        /// <summary>
        /// In Base mode with a compact view the panel stays collapsed whatever the value. The
        /// stored value is still kept, but the setter is the only place that applies it, so a later
        /// change to ViewMode or CompactView has no effect until the setter runs again.
        /// </summary>
        public bool HistoricalDataPanelVisible
        {
            get { return historicalDataPanelVisible; }
            set
            {
                historicalDataPanelVisible = value;
                // The panel is visible only when the flag is true and the view is not both in Base
                // mode and compact.
                if (historicalDataPanelVisible && !(this.ViewMode == ViewMode.Base && this.CompactView))
                {
                    this.HistoricalDataPanel.Visibility = Visibility.Visible;
                }
                else
                {
                    this.HistoricalDataPanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Updates every legend line i from the curve stored under key i, or with no curve if there
        /// is none. Keys outside 0 to 5 are never matched. The point index is 0 when the curve has
        /// points and -1 otherwise.
        /// </summary>
        public void UpdateAllDpLegendPanel(Ear ear, Dictionary<int, DpCurve> dpCurves)
        {

            /// Initialize if dpLegendLines is null
            if (this.dpLegendLines == null)
            {
                InitializeLegendPanel(ear);
            }

            for (int i = 0; i < dpLegendLines.Count; i++)
            {
                int lastPointIndex = -1;
                DpCurve dpCurve = null;

                if (dpCurves != null)
                {
                    foreach (KeyValuePair<int, DpCurve> pair in dpCurves)
                    {
                        if (pair.Key == i)
                        {

                            if (pair.Value != null)
                            {
                                dpCurve = pair.Value;
                                if (pair.Value.DpPoints.Count > 0)
                                {
                                    lastPointIndex = 0;
                                }
                            }
                        }
                    }
                }
                // For a curve timestamped on an earlier day, CheckTimeStamp returns true, and that
                // value goes into CommentsReadOnly. For today's curve or a null curve it returns
                // false.
                bool editable = CheckTimeStamp(dpCurve);

                // Must run before UpdateLegendLine, which reads CommentsReadOnly to build the
                // comment tooltip.
                UpdateCommentsToolTip(i, editable);
                UpdateLegendLine(ear, i, lastPointIndex, dpCurve);
            }
        }

        /// <summary>
        /// Compares only the date part with today. A curve stamped yesterday at 23:59 returns true,
        /// one stamped today at 00:01 returns false, and null returns false.
        /// </summary>
        public bool CheckTimeStamp(DpCurve curve)
        {
            if (curve != null)
            {
                if (curve.Timestamp.Date == DateTime.Today)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void UpdateCommentsToolTip(int curveId, bool isReadOnly)
        {
            this.dpLegendLines[curveId].CommentsReadOnly = isReadOnly;
        }

        public void UpdateCurveComment(int curveId, string comment)
        {
            this.dpLegendLines[curveId].CurveComment = comment;
        }

        /// <summary>
        /// curveId is used both as the position in dpLegendLines and as the stored CurveId, so it
        /// must be 0 to 5.
        /// </summary>
        public void UpdateLegendLine(Ear ear, int curveId, int pointIndex, DpCurve dpCurve, bool forcedCheckCurve = false)
        {
            int index = curveId;

            this.dpLegendLines[index].CurveId = curveId;
            // A line stays checked only if it has a curve and is either forced or already checked.
            // With no curve it is always unchecked. For example, with a curve, not forced and
            // previously unchecked, it stays unchecked; forcing it makes it checked.
            this.dpLegendLines[index].Checked = dpCurve != null && (forcedCheckCurve || this.dpLegendLines[index].Checked);
            this.dpLegendLines[index].DpCurve = dpCurve;
            this.dpLegendLines[index].PointIdx = pointIndex;
            // A null curve or an Unknown result leaves the result text empty; any other result is
            // turned into its string form.
            this.dpLegendLines[index].CurveResult = dpCurve == null ? string.Empty : dpCurve.DpResult == MeasurementResult.Unknown ? string.Empty : EnumTypeConverter.ConvertToString<MeasurementResult>(dpCurve.DpResult);
            this.dpLegendLines[index].CurveMeasurementName = dpCurve == null ? string.Empty : dpCurve.MeasurementSetup == null ? string.Empty : dpCurve.MeasurementSetup.Title.ToString();
            this.dpLegendLines[index].ShowCurveId = (curveId + 1).ToString();
            this.dpLegendLines[index].ChangedFont = dpCurve == null ? FontWeights.Normal : FontWeights.Bold;
            this.dpLegendLines[index].Highlighted = dpCurve != null && AnyPointsInCurve(dpCurve);
            this.dpLegendLines[index].LegendColor = this.GetCurveColor(index);
            this.dpLegendLines[index].CurveComment = dpCurve == null ? string.Empty : dpCurve.Comment.ToString();
            // A forced check always leaves the line disabled. Otherwise the line is enabled only
            // when its curve has at least one point.
            this.dpLegendLines[index].IsEnabled = (forcedCheckCurve == false) && dpCurve != null && dpCurve.DpPoints != null && dpCurve.DpPoints.Count > 0;
            this.dpLegendLines[index].ChangeForeground = ColorUtility.GetBlackOrWhite(this.GetCurveColor(index) as Brush);

            // Starts from the default label. DpGram setups then replace it or fill in the value,
            // and other setups keep whatever FrequencySelectionValue the line already had.
            this.dpLegendLines[index].FrequencySelection = StringResources.strFrequencySelection;
            if (dpCurve != null && dpCurve.MeasurementSetup is DpGramMeasurementSetup)
            {
                if (((DpGramMeasurementSetup)dpCurve.MeasurementSetup).UseAdvandedFrequencySelection)
                {
                    this.dpLegendLines[index].FrequencySelection = StringResources.strCustomPPO;
                    this.dpLegendLines[index].FrequencySelectionValue = GetMinimumAndMaximumValue(((DpGramMeasurementSetup)dpCurve.MeasurementSetup).AdvancedFrequencySelection);
                }
                else
                {
                    this.dpLegendLines[index].FrequencySelectionValue = ((DpGramMeasurementSetup)dpCurve.MeasurementSetup).LowerFrequency.ToString() + " - " + ((DpGramMeasurementSetup)dpCurve.MeasurementSetup).UpperFrequency.ToString();
                }
            }

            // A read-only line always shows its comment text. An editable line with no comment
            // shows the add-comment prompt with the displayed id, which is curveId + 1.
            if (this.dpLegendLines[curveId].CommentsReadOnly)
            {
                this.dpLegendLines[curveId].ShowCommentsToolTip = StringResources.strComments + ":\n\n" + this.dpLegendLines[curveId].CurveComment;
            }
            else
            {
                this.dpLegendLines[curveId].ShowCommentsToolTip = (string.IsNullOrEmpty(this.dpLegendLines[curveId].CurveComment)) ? string.Format(StringResources.strAddCommentsTooltip, this.dpLegendLines[curveId].ShowCurveId) : StringResources.strComments + ":\n\n" + this.dpLegendLines[curveId].CurveComment;
            }

            this.dpLegendLines[index].ShowDetailsToolTip = string.Format(StringResources.strShowDetailsTooltip, this.dpLegendLines[index].ShowCurveId);

            this.DataContext = this.dpLegendLines;
        }

        /// <summary>
        /// Both the minimum and the maximum start from frequencies[0], whatever its value, and only
        /// later values above 1 can change them. For example, [1500, 0, 4000, 1000] gives "1000 -
        /// 4000". An empty array throws IndexOutOfRangeException.
        /// </summary>
        private static string GetMinimumAndMaximumValue(double[] frequencies)
        {
            var minValue = frequencies[0];
            var maxValue = frequencies[0];
            foreach (double value in frequencies)
            {
                if (value > 1)
                {
                    if (value > maxValue)
                    {
                        maxValue = value;
                    }
                    if (value < minValue)
                    {
                        minValue = value;
                    }
                }
            }

            return minValue.ToString() + " - " + maxValue.ToString();
        }

        /// <summary>
        /// Returns true at the first point whose F1 and F2 are both positive. It also returns true
        /// if the curve has a non-empty meatal frequency spectrum, but that case is only checked
        /// inside the loop, so a curve with no points returns false even with a spectrum.
        /// </summary>
        private bool AnyPointsInCurve(DpCurve dpCurve)
        {
            if (dpCurve != null)
            {
                foreach (DpPoint point in dpCurve.DpPoints)
                {
                    if (point.F1 > 0 && point.F2 > 0)
                    {
                        return true;
                    }
                    else if (dpCurve.MeatalResponse != null && dpCurve.MeatalResponse.FrequencySpectrum != null && dpCurve.MeatalResponse.FrequencySpectrum.Length > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Draws with the presentedDp field, which only the PresentedDp setter changes.
        /// UpdatePresentedDp does not change it.
        /// </summary>
        public void DrawDpSpectrum(FrequencySpectrum frequencySpectrum, DpPoint dpPoint, int curveId)
        {
            this.DpSpectrumGraph.DrawCurve(frequencySpectrum, dpPoint, curveId, this.presentedDp);
        }

        public void DrawHistoricalDpSpectrum(FrequencySpectrum frequencySpectrum, DpPoint dpPoint, HistoricalCurveId curveId)
        {
            this.DpSpectrumGraph.DrawHistoricalCurve(frequencySpectrum, dpPoint, curveId, this.presentedDp);
        }

        /// <summary>
        /// Applies the flags to all four graphs, then copies them into the legend lines' Checked
        /// values. The array must have no more entries than dpLegendLines (six). The return value
        /// comes only from the DP graph.
        /// </summary>
        public bool SetCurveVisibility(bool[] curveVisibility)
        {
            bool reselectNecessary = this.DpGraph.SetCurveVisibility(curveVisibility);
            this.DpSpectrumGraph.SetCurvesAndOverlaysVisibility(curveVisibility);
            this.MeatalResponseFrequencyGraph.SetCurveVisibility(curveVisibility);
            this.MeatalResponseTimeGraph.SetCurveVisibility(curveVisibility);



            for (int i = 0; i < curveVisibility.Length; i++)
            {
                this.dpLegendLines[i].Checked = curveVisibility[i];
            }

            return reselectNecessary;
        }

        /// <summary>
        /// Only the DP graph gets historical visibility. The spectrum and meatal graphs are left
        /// unchanged.
        /// </summary>
        public bool SetHistoricalCurveVisibility(Dictionary<HistoricalCurveId, DpCurve> visibleCurves)
        {
            bool reselectNecessary = this.DpGraph.SetHistoricalCurveVisibility(visibleCurves);


            return reselectNecessary;
        }

        public int GetNextSelectedCurve(bool byZOrder, bool reverse)
        {
            return this.DpGraph.GetNextSelectedCurve(byZOrder, reverse);
        }

        /// <summary>
        /// The null check only matters when an override returns null, since the base getter throws
        /// instead.
        /// </summary>
        public void SetSelectedDpCurveAndPoint(int selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true)
        {
            if (this.DpGraph != null)
            {
                this.DpGraph.SetSelectedDpCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);
                this.MeatalResponseFrequencyGraph.SetSelectedCurveAndPoint(selectedCurveId, setCurveInForeground);
                this.MeatalResponseTimeGraph.SetSelectedCurveAndPoint(selectedCurveId, setCurveInForeground);
            }
        }

        public void SetSelectedHistoricalDpCurveAndPoint(HistoricalCurveId selectedCurveId, int selectedPointIndex, bool setCurveInForeground = true)
        {
            if (this.DpGraph != null)
            {
                this.DpGraph.SetSelectedHistoricalDpCurveAndPoint(selectedCurveId, selectedPointIndex, setCurveInForeground);
                this.MeatalResponseFrequencyGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, setCurveInForeground);
                this.MeatalResponseTimeGraph.SetSelectedHistoricalCurveAndPoint(selectedCurveId, setCurveInForeground);
            }
        }

        /// <summary>
        /// Every graph gets the same onlyVolatile flag.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            this.DpGraph.Refresh(onlyVolatile);
            this.DpSpectrumGraph.Refresh(onlyVolatile);
            this.MeatalResponseFrequencyGraph.Refresh(onlyVolatile);
            this.MeatalResponseTimeGraph.Refresh(onlyVolatile);
        }

        public void ResetZoom()
        {
            DpGraph.ResetZoom();
            DpSpectrumGraph.ResetZoom();
            MeatalResponseFrequencyGraph.ResetZoom();
            MeatalResponseTimeGraph.ResetZoom();
        }

        public bool ShowContextMenu()
        {
            return this.DpGraph.ShowContextMenu();
        }

        public bool SpectrumGraphZoomable
        {
            get { return this.DpSpectrumGraph.Zoomable; }
            set { this.DpSpectrumGraph.Zoomable = value; }
        }

        /// <summary>
        /// Visits every UIElement below parent, recursing into each one. Elements with a non-empty
        /// Uid have their column, column span, row, row span and visibility stored, replacing older
        /// values. Children that are not UIElements are skipped together with their subtrees. If
        /// two elements share a Uid, the one visited later wins.
        /// </summary>
        public void UpdatePropertyCache(DependencyObject parent)
        {
            System.Windows.UIElement currentControl;
            int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                currentControl = (System.Windows.Media.VisualTreeHelper.GetChild(parent, i)) as UIElement;
                if (currentControl != null)
                {
                    if (currentControl.Uid != string.Empty)
                    {
                        // Each cache uses the same pattern: add a missing key, or overwrite an
                        // existing one.
                        if (!this.columnProperties.ContainsKey(currentControl.Uid))
                        {
                            this.columnProperties.Add(currentControl.Uid, Grid.GetColumn(currentControl));
                        }
                        else
                        {
                            this.columnProperties[currentControl.Uid] = Grid.GetColumn(currentControl);
                        }

                        if (!this.colspanProperties.ContainsKey(currentControl.Uid))
                        {
                            this.colspanProperties.Add(currentControl.Uid, Grid.GetColumnSpan(currentControl));
                        }
                        else
                        {
                            this.colspanProperties[currentControl.Uid] = Grid.GetColumnSpan(currentControl);
                        }

                        if (!this.rowProperties.ContainsKey(currentControl.Uid))
                        {
                            this.rowProperties.Add(currentControl.Uid, Grid.GetRow(currentControl));
                        }
                        else
                        {
                            this.rowProperties[currentControl.Uid] = Grid.GetRow(currentControl);
                        }

                        if (!this.rowspanProperties.ContainsKey(currentControl.Uid))
                        {
                            this.rowspanProperties.Add(currentControl.Uid, Grid.GetRowSpan(currentControl));
                        }
                        else
                        {
                            this.rowspanProperties[currentControl.Uid] = Grid.GetRowSpan(currentControl);
                        }

                        if (!this.visibilityProperties.ContainsKey(currentControl.Uid))
                        {
                            this.visibilityProperties.Add(currentControl.Uid, currentControl.Visibility);
                        }
                        else
                        {
                            this.visibilityProperties[currentControl.Uid] = currentControl.Visibility;
                        }
                    }

                    this.UpdatePropertyCache(currentControl);
                }
            }
        }

        /// <summary>
        /// Only elements whose Uid is already in a cache are changed, and each value is restored on
        /// its own. Elements added after UpdatePropertyCache ran keep their current settings.
        /// </summary>
        public void RestoreControlProperties(DependencyObject parent)
        {
            System.Windows.UIElement currentControl;
            int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                currentControl = (System.Windows.Media.VisualTreeHelper.GetChild(parent, i)) as UIElement;
                if (currentControl != null)
                {

                    if (currentControl.Uid != string.Empty)
                    {
                        if (this.columnProperties.ContainsKey(currentControl.Uid))
                        {
                            Grid.SetColumn(currentControl, this.columnProperties[currentControl.Uid]);
                        }

                        if (this.colspanProperties.ContainsKey(currentControl.Uid))
                        {
                            Grid.SetColumnSpan(currentControl, this.colspanProperties[currentControl.Uid]);
                        }

                        if (this.rowProperties.ContainsKey(currentControl.Uid))
                        {
                            Grid.SetRow(currentControl, this.rowProperties[currentControl.Uid]);
                        }

                        if (this.rowspanProperties.ContainsKey(currentControl.Uid))
                        {
                            Grid.SetRowSpan(currentControl, this.rowspanProperties[currentControl.Uid]);
                        }

                        if (this.visibilityProperties.ContainsKey(currentControl.Uid))
                        {
                            currentControl.Visibility = this.visibilityProperties[currentControl.Uid];
                        }
                    }

                    this.RestoreControlProperties(currentControl);
                }
            }
        }

        /// <summary>
        /// The axis limits can only be set, and they go straight to the DP graph.
        /// </summary>
        public double YMin
        {
            set { this.DpGraph.YMin = value; }
        }
        public double YMax
        {
            set { this.DpGraph.YMax = value; }
        }
        public double XMin
        {
            set { this.DpGraph.XMin = value; }
        }
        public double XMax
        {
            set { this.DpGraph.XMax = value; }
        }

        /// <summary>
        /// Converts the stored SerializableColor to System.Drawing.Color and takes its RGB, so the
        /// result is always opaque. Any exception, such as a missing key or a call before
        /// Initialize when the map is null, gives black. For example, curveId 7 with keys 0 to 5
        /// returns black.
        /// </summary>
        public SolidColorBrush GetCurveColor(int curveId)
        {
            SolidColorBrush returnedBrush;
            try
            {
                var colorTemp = (System.Drawing.Color)this.localColorCollection[curveId];
                returnedBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(colorTemp.R, colorTemp.G, colorTemp.B));
            }
            catch
            {
                returnedBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }

            return returnedBrush;
        }

        /// <summary>
        /// Each overlay property reads from the DP graph only, but its setter updates both the DP
        /// graph and the legend panel's matching flag.
        /// </summary>
        public bool NormativeDataOverlayVisible
        {
            get { return this.DpGraph.NormativeDataOverlayVisible; }
            set
            {
                this.DpGraph.NormativeDataOverlayVisible = value; this.DpLegendPanel.NormativeDataOverlay = value;
            }
        }

        public bool InternalNoiseOverlayVisible
        {
            get { return this.DpGraph.InternalNoiseOverlayVisible; }
            set
            {
                this.DpGraph.InternalNoiseOverlayVisible = value;
                this.DpLegendPanel.InternalNoiseLevelOverlay = value;

            }
        }

        public bool OneStandardDeviationOverlayVisible
        {
            get { return this.DpGraph.OneStandardDeviationOverlayVisible; }
            set
            {
                this.DpGraph.OneStandardDeviationOverlayVisible = value;
                this.DpLegendPanel.OneStandardDeviationOverlay = value;

            }
        }

        public bool TwoStandardDeviationOverlayVisible
        {
            get { return this.DpGraph.TwoStandardDeviationOverlayVisible; }
            set
            {
                this.DpGraph.TwoStandardDeviationOverlayVisible = value;
                this.DpLegendPanel.TwoStandardDeviationOverlay = value;

            }
        }
        public bool NoiseFloorOverlayVisible
        {
            get { return this.DpGraph.NoiseFloorOverlayVisible; }
            set
            {
                this.DpGraph.NoiseFloorOverlayVisible = value;

                this.DpLegendPanel.NoiseFloorOverlay = value;
            }
        }

        DpType presentedDp;
        /// <summary>
        /// Stores the value and passes it to the DP graph, every legend line, the legend panel and
        /// the historical slot, if there is one. The foreach requires dpLegendLines, so this throws
        /// before Initialize.
        /// </summary>
        public DpType PresentedDp
        {
            get { return presentedDp; }
            set
            {
                this.presentedDp = value;
                this.DpGraph.PresentedDp = value;
                foreach (DpLegendLineProperties property in this.dpLegendLines)
                {
                    property.PresentedDp = this.presentedDp;
                }
                this.DpLegendPanel.PresentedDp = this.presentedDp;
                if (this.historicalDataCollection != null)
                {
                    this.historicalDataCollection[0].PresentedDp = this.presentedDp;
                }
            }
        }

        DpPlotPosition dpPlotPosition;
        /// <summary>
        /// Only F1 and F2 reach the legend lines, the historical slot and the legend panel. DP and
        /// GM change only the stored field and the DP graph. For example, setting F2 and then GM
        /// leaves the legend showing F2.
        /// </summary>
        public DpPlotPosition DpPlotPosition
        {
            get { return this.dpPlotPosition; }
            set
            {
                this.dpPlotPosition = value;
                this.DpGraph.DpPlotPosition = value;
                foreach (DpLegendLineProperties property in this.dpLegendLines)
                {
                    switch (this.dpPlotPosition)
                    {
                        case DpPlotPosition.F1:
                        case DpPlotPosition.F2:
                            property.DpPlotPositionF1F2 = this.dpPlotPosition;
                            break;
                        case DpPlotPosition.DP:
                        case DpPlotPosition.GM:
                            break;
                        default:
                            break;
                    }
                }

                SetPlotPositionForHistoricalDataCollection();

                switch (this.dpPlotPosition)
                {
                    case DpPlotPosition.F1:
                    case DpPlotPosition.F2:

                        this.DpLegendPanel.DpPlotPosition = this.dpPlotPosition;
                        break;
                    default:
                        break;
                }
            }
        }

        public DpSymbolPresentation SymbolPresentation
        {
            get
            {
                return this.DpGraph.SymbolPresentation;
            }
            set
            {
                this.DpGraph.SymbolPresentation = value;
            }
        }

        /// <summary>
        /// Does nothing before the historical collection exists. As in the DpPlotPosition setter,
        /// only F1 and F2 are copied.
        /// </summary>
        void SetPlotPositionForHistoricalDataCollection()
        {
            if (this.historicalDataCollection != null)
            {
                switch (this.dpPlotPosition)
                {
                    case DpPlotPosition.F1:
                    case DpPlotPosition.F2:
                        this.historicalDataCollection[0].DpPlotPositionF1F2 = this.dpPlotPosition;
                        break;
                    default:
                        break;
                }

            }

        }

        OaeDataType id;
        /// <summary>
        /// Also sets the Id on both panels, so both must exist before this is set.
        /// </summary>
        public OaeDataType Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                this.DpLegendPanel.Id = this.id;
                this.HistoricalDataPanel.Id = this.id;
            }
        }

        ViewMode viewMode;
        /// <summary>
        /// Calls ReArrangelayout(false) only when the value actually changes. Setting the same mode
        /// again does nothing.
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                return this.viewMode;
            }
            set
            {
                if (value != this.viewMode)
                {
                    this.viewMode = value;
                    this.ReArrangelayout(false);
                }
            }
        }

        /// <summary>
        /// The resizing flag is false when called from the ViewMode setter. The base version
        /// throws, so a subclass must override it before ViewMode is changed.
        /// </summary>
        protected virtual void ReArrangelayout(bool resizing)
        {
            throw new NotImplementedException();
        }

        bool compactView = false;
        /// <summary>
        /// Only subclasses can set this, and setting it neither rearranges the layout nor applies
        /// the historical panel visibility again.
        /// </summary>
        public bool CompactView
        {
            get
            {
                return this.compactView;
            }
            protected set
            {
                this.compactView = value;
            }
        }
    }
}
