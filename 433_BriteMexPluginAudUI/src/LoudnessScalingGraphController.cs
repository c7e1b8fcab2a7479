/*
 * Keeps four graph controls (a contour graph and a function graph for each side, blue for left and
 * red for right) in step with loudness scaling data and settings, and turns edits on the graphs
 * back into data changes. The constructor subscribes to graph UI events and to notifications from
 * the LoudnessScalingEventHandler singleton. Data notifications fetch each side's current data
 * from LoudnessScalingValueHandler and pass it to Update, which draws on each graph's dispatcher
 * thread. Context-menu clicks and comment edits go the other way: they resolve the current tab's
 * action id and call the data or value handler. The frequency drawn or edited is the configured
 * DisconnectedFrequency, read at the moment each step runs.
 */
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Diagnostics;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ContourGraph = BriteMex.Plugin.Aud.UILibrary.Graph.LsContourGraph;
using FunctionGraph = BriteMex.Plugin.Aud.UILibrary.Graph.LsFunctionGraph;

namespace BriteMex.Plugin.Aud.UI
{
    // The delegate: BriteMex.Plugin.Action (101, an outer namespace) would be found first.
    using Action = System.Action;

    /// <summary>
    /// Its only state is the four graph references; every value it draws is fetched from singletons
    /// or the configuration when a handler runs.
    /// </summary>
    internal class LoudnessScalingGraphController
    {
        /// <summary>
        /// Left-side data goes to the blue graphs and right-side data to the red ones, as chosen in
        /// Update, the context-menu handlers and HandleMenuItemClick.
        /// </summary>
        private readonly ContourGraph contourGraphBlue;
        private readonly ContourGraph contourGraphRed;
        private readonly FunctionGraph functionGraphBlue;
        private readonly FunctionGraph functionGraphRed;

        /// <summary>
        /// The attribute silences code-analysis rule CA1811 for this constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LoudnessScalingGraphController(ContourGraph contourGraphBlue, ContourGraph contourGraphRed, FunctionGraph functionGraphBlue, FunctionGraph functionGraphRed)
        {
            this.contourGraphBlue = contourGraphBlue;
            this.contourGraphRed = contourGraphRed;
            this.functionGraphBlue = functionGraphBlue;
            this.functionGraphRed = functionGraphRed;

            // The blue graph handlers pass isLeft true and the red ones pass false, so each graph
            // only ever edits its own side's data.
            functionGraphBlue.LsContextMenuOpeningEvent += On_FunctionGraphBlue_ContextMenuOpening;
            functionGraphRed.LsContextMenuOpeningEvent += On_FunctionGraphRed_ContextMenuOpening;

            functionGraphBlue.MenuItemClickEvent += On_FunctionGraphBlue_MenuItemClick;
            functionGraphRed.MenuItemClickEvent += On_FunctionGraphRed_MenuItemClick;

            functionGraphBlue.CommentChangedEvent += On_FunctionGraphBlue_CommentChanged;
            functionGraphRed.CommentChangedEvent += On_FunctionGraphRed_CommentChanged;

            // The L/R labels and colours are fixed here and are not changed anywhere else in this
            // class.
            SetLabelOnContourGraphs();

            // These events can arrive off the UI thread, which is why Update and
            // ShowOrHideUnusableArea check dispatcher access before drawing.
            LoudnessScalingEventHandler.Instance.DataChanged += OnDataChanged;
            LoudnessScalingEventHandler.Instance.DataCleared += OnDataCleared;
            LoudnessScalingEventHandler.Instance.FrequencyChanged += OnFrequencyChanged;
            LoudnessScalingEventHandler.Instance.UnusableAreasChanged += UpdateUnusableAreas;
            LoudnessScalingEventHandler.Instance.NormDataChanged += OnNormDataChanged;
            LoudnessScalingEventHandler.Instance.StopEvent += OnTestStop;
            LoudnessScalingEventHandler.Instance.PreviewFrequencyChanged += OnPreviewFrequencyChanged;
        }

        private void SetLabelOnContourGraphs()
        {
            contourGraphBlue.SetLabel(AudStringResources.LeftAbbreviated, Brushes.Blue);
            contourGraphRed.SetLabel(AudStringResources.RightAbbreviated, Brushes.Red);
        }

        /// <summary>
        /// Full refresh from a configuration: frequency label, norm curve, layout side, comments,
        /// unusable areas and stimulus markers for both sides.
        /// </summary>
        internal void UpdateControl(IConfiguration config, IAudioDevice audiometer)
        {
            var frequency = config.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            var hac = new List<FunctionGraph> { functionGraphBlue, functionGraphRed };

            foreach (var lsFunctionGraph in hac)
            {
                UpdateLabel(lsFunctionGraph, config);
                // The fitted norm curve depends only on frequency, so both graphs get the same
                // norm band.
                var normFit = LoudnessScalingDataHandler.GetFittedNormCurve(frequency);
                UpdateNormCurve(lsFunctionGraph, normFit);
                lsFunctionGraph.Refresh(true);
                // Flip runs once per loop pass with the same argument; it sets absolute column
                // numbers, so running it twice gives the same layout as running it once.
                Flip(config.PluginConfiguration.LookPatientInTheEye);
            }
            UpdateComment(functionGraphBlue, LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Left), frequency);
            UpdateComment(functionGraphRed, LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Right), frequency);

            // ShowOrHideUnusableAreas reads its settings from AudService's configuration, not from
            // the config parameter.
            ShowOrHideUnusableAreas();
            SetGraphMouseStimCrossVisible(audiometer);
        }

        /// <summary>
        /// When the audiometer is connected, the stimulus side comes from its measurement
        /// condition. For example, esLeft shows markers on the blue graph only and mouse crosses on
        /// both graphs. Any other ear state, or a disconnected audiometer, hides everything.
        /// </summary>
        internal void SetGraphMouseStimCrossVisible(IAudioDevice audiometer)
        {
            if (audiometer.Connected)
            {
                EarStates stimulusSide = MeasCondHelper.GetStimulusSide(audiometer.GetMeasurementSettings().MeasCond);
                SetGraphMouseStimCrossVisible(
                    stimulusSide == EarStates.esLeft,
                    stimulusSide == EarStates.esRight);
            }
            else
            {
                SetGraphMouseStimCrossVisible(false, false);
            }
        }

        private void SetGraphMouseStimCrossVisible(bool visibleL, bool visibleR)
        {
            // The mouse cross follows the combined flag, so both graphs show it whenever either
            // side is being stimulated.
            bool mouseVisibleL_or_R = visibleL || visibleR;
            contourGraphBlue.StimulusMarkersVisible = visibleL;
            contourGraphRed.StimulusMarkersVisible = visibleR;
            contourGraphRed.MouseCrossVisible = mouseVisibleL_or_R;
            contourGraphBlue.MouseCrossVisible = mouseVisibleL_or_R;
        }

        /// <summary>
        /// Places the four graphs in Grid columns. The local names do not match the graph each
        /// value is applied to, so follow the SetValue targets. With true: blue contour in column
        /// 2, red contour in column 0, blue function in column 1, red function in column 0. With
        /// false: blue contour 0, red contour 2, blue function 0, red function 1.
        /// </summary>
        private void Flip(bool blueToTheRight)
        {
            var red = blueToTheRight ? 2 : 0;
            var blue = blueToTheRight ? 0 : 2;
            var function = blueToTheRight ? 1 : 0;
            var normData = blueToTheRight ? 0 : 1;

            contourGraphBlue.SetValue(Grid.ColumnProperty, red);
            contourGraphRed.SetValue(Grid.ColumnProperty, blue);
            functionGraphBlue.SetValue(Grid.ColumnProperty, function);
            functionGraphRed.SetValue(Grid.ColumnProperty, normData);
        }

        private void On_FunctionGraphBlue_CommentChanged(object sender, string text)
        {
            // The comment is stored against the frequency configured at the moment the edit event
            // fires.
            var freq = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            OnCommentChanged(true, freq, text);
        }

        private void On_FunctionGraphRed_CommentChanged(object sender, string text)
        {
            var freq = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            OnCommentChanged(false, freq, text);
        }

        /// <summary>
        /// Saves any pending edited comment text on either graph, using whatever
        /// DisconnectedFrequency the configuration holds when this event fires. Graphs whose
        /// TextChanged flag is false are skipped.
        /// </summary>
        private void OnPreviewFrequencyChanged(object sender, EventArgs e)
        {
            var freq = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            if (functionGraphRed.TextChanged)
            {
                OnCommentChanged(false, freq, functionGraphRed.CommentBoxText);
            }
            if (functionGraphBlue.TextChanged)
            {
                OnCommentChanged(true, freq, functionGraphBlue.CommentBoxText);
            }
        }

        /// <summary>
        /// GetActionId is called with allowNull true, so a missing action produces no error trace.
        /// The comment is written only for an existing action that TimeSpanUtil does not report as
        /// old; otherwise the text is dropped without notice.
        /// </summary>
        private void OnCommentChanged(bool isLeft, short frequency, string text)
        {
            var side = isLeft ? RightLeft.Left : RightLeft.Right;
            DateTime? actionId = GetActionId(isLeft, true);
            if (actionId != null && !TimeSpanUtil.IsOld(actionId.Value))
            {
                var ts = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Transducer;
                // The signal output identifying the channel is derived from the side together with
                // the configured transducer.
                var so = MeasurementSettingsHelper.GetSignalOutput(side, ts);
                LoudnessScalingDataHandler.Instance.UpdateComment(actionId, so, frequency, text);
            }
        }

        /// <summary>
        /// OnDataChanged, OnFrequencyChanged and OnNormDataChanged redraw both sides in the same
        /// way from the current data.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            LoudnessScalingData leftData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Left);
            LoudnessScalingData rightData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Right);
            Update(RightLeft.Left, leftData);
            Update(RightLeft.Right, rightData);
        }

        /// <summary>
        /// Passing null clears only the side named in the event; the other side's graphs are left
        /// untouched.
        /// </summary>
        private void OnDataCleared(object sender, Plugin.EventArgs<RightLeft> e)
        {
            Update(e.Value, null);
        }

        private void OnFrequencyChanged(object sender, EventArgs e)
        {
            var leftData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Left);
            var rightData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Right);
            Update(RightLeft.Left, leftData);
            Update(RightLeft.Right, rightData);
        }

        private void OnNormDataChanged(object sender, EventArgs e)
        {
            var leftData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Left);
            var rightData = LoudnessScalingValueHandler.Instance.GetCurrentData(RightLeft.Right);
            Update(RightLeft.Left, leftData);
            Update(RightLeft.Right, rightData);
        }

        /// <summary>
        /// The unusable-area decision depends on whether a test is underway, so it is evaluated
        /// again once the test stops.
        /// </summary>
        private void OnTestStop(object sender, EventArgs e)
        {
            OnDataChanged(sender, e);
            ShowOrHideUnusableAreas();
        }

        /// <summary>
        /// Redraws one side. When called from a thread without dispatcher access, BeginInvoke
        /// queues the drawing and returns at once, so the graph changes later rather than before
        /// this method returns. When called on the UI thread, drawing happens synchronously.
        /// </summary>
        private void Update(RightLeft side, LoudnessScalingData currentData)
        {
            var contourGraph = side == RightLeft.Left ? contourGraphBlue : contourGraphRed;
            var functionGraph = side == RightLeft.Left ? functionGraphBlue : functionGraphRed;
            var brush = side == RightLeft.Left ? Brushes.Blue : Brushes.Red;

            if (!functionGraph.Dispatcher.CheckAccess())
            {
                functionGraph.Dispatcher.BeginInvoke(new Action(() => UpdateCommentsAndDotsAndDensityCurve(functionGraph, brush, currentData)));
            }
            else
            {
                UpdateCommentsAndDotsAndDensityCurve(functionGraph, brush, currentData);
            }

            if (!contourGraph.Dispatcher.CheckAccess())
            {
                contourGraph.Dispatcher.BeginInvoke(new Action(() => UpdateContour(contourGraph, brush, currentData)));
            }
            else
            {
                UpdateContour(contourGraph, brush, currentData);
            }
            // This call does its own dispatcher check, so it is safe from any thread.
            ShowOrHideUnusableArea(side);
        }

        /// <summary>
        /// Draws the comment, dots, density curve and norm curve, then refreshes the graph only
        /// once at the end.
        /// </summary>
        private void UpdateCommentsAndDotsAndDensityCurve(
            FunctionGraph functionGraph,
            Brush brush,
            LoudnessScalingData data)
        {
            // Read when the work runs. For a queued call this is the frequency at dispatch time,
            // not at the time of the notification.
            short frequency = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            UpdateComment(functionGraph, data, frequency);
            UpdateDots(functionGraph, brush, data);
            UpdateDensityCurve(functionGraph, brush, data);
            var normFit = LoudnessScalingDataHandler.GetFittedNormCurve(frequency);
            UpdateNormCurve(functionGraph, normFit);
            functionGraph.Refresh(true);
        }

        /// <summary>
        /// Blocks the menu when editing is not allowed, and tells the graph whether any data point
        /// lies near the click so that point-specific items can be offered.
        /// </summary>
        private void On_FunctionGraphBlue_ContextMenuOpening(object sender, Point clickPoint)
        {
            functionGraphBlue.BlockContextMenu = !AllowContextToOpen(true);
            functionGraphBlue.LsPointsAreSelected = GetCapturedDots(true, clickPoint).Any();
        }

        private void On_FunctionGraphRed_ContextMenuOpening(object sender, Point clickPoint)
        {
            functionGraphRed.BlockContextMenu = !AllowContextToOpen(false);
            functionGraphRed.LsPointsAreSelected = GetCapturedDots(false, clickPoint).Any();
        }

        /// <summary>
        /// Returns false during an automatic test or in manual-entry mode. Otherwise the current
        /// tab must have an action id for this side that TimeSpanUtil does not report as old. A
        /// null id returns false without the error trace that GetActionId would write.
        /// </summary>
        private bool AllowContextToOpen(bool isLeft)
        {
            if (LoudnessScalingTestHandler.Instance.IsAutomaticTestRunning)
            {
                return false;
            }
            if (AudService.Instance.Configuration.GeneralMeasurementSettings.ManualEntry)
            {
                return false;
            }
            DateTime? currentId = LoudnessScalingTestHandler.Instance.GetCurrentTab().GetActionId(isLeft);
            return (currentId != null && !TimeSpanUtil.IsOld(currentId.Value));
        }

        private void On_FunctionGraphBlue_MenuItemClick(object sender, LoudnessScalingEvent lsEvent, Point clickPoint)
        {
            HandleMenuItemClick(lsEvent, true, clickPoint);
        }

        private void On_FunctionGraphRed_MenuItemClick(object sender, LoudnessScalingEvent lsEvent, Point clickPoint)
        {
            HandleMenuItemClick(lsEvent, false, clickPoint);
        }

        /// <summary>
        /// Menu clicks are ignored while an automatic test is running. In each case the action id
        /// is fetched with allowNull false: a null id goes through GetActionId's failure trace, and
        /// the data call is skipped.
        /// </summary>
        private void HandleMenuItemClick(LoudnessScalingEvent lsEvent, bool isLeft, Point clickPoint)
        {
            if (LoudnessScalingTestHandler.Instance.IsAutomaticTestRunning)
            {
                return;
            }

            switch (lsEvent)
            {
                case LoudnessScalingEvent.DeleteAction:
                    DateTime? actionId = GetActionId(isLeft);
                    if (actionId != null)
                    {
                        LoudnessScalingDataHandler.Instance.DeleteAction(actionId.Value);
                    }
                    break;
                case LoudnessScalingEvent.DeleteFunction:
                    actionId = GetActionId(isLeft);
                    if (actionId != null)
                    {
                        LoudnessScalingDataHandler.Instance.DeleteFunction(
                            actionId.Value, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency);
                    }
                    break;
                case LoudnessScalingEvent.DeleteSelectedData:
                    // The captured points are recomputed from the click point at the moment of the
                    // click, with the same range check used when the menu opened.
                    List<Point> toBeDeletedPoints = GetCapturedDots(isLeft ? functionGraphBlue : functionGraphRed, clickPoint);
                    actionId = GetActionId(isLeft);
                    if (actionId != null)
                    {
                        LoudnessScalingValueHandler.Instance.DeletePoints(
                            actionId.Value, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency, toBeDeletedPoints);
                    }
                    break;
                case LoudnessScalingEvent.ExcludeDot:
                    List<Point> excludedPoints = GetCapturedDots(isLeft ? functionGraphBlue : functionGraphRed, clickPoint);
                    actionId = GetActionId(isLeft);
                    if (actionId != null)
                    {
                        LoudnessScalingValueHandler.Instance.ExcludePoints(
                            actionId.Value, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency, excludedPoints);
                    }
                    break;
                case LoudnessScalingEvent.IncludeDot:
                    List<Point> includedPoints = GetCapturedDots(isLeft ? functionGraphBlue : functionGraphRed, clickPoint);
                    actionId = GetActionId(isLeft);
                    if (actionId != null)
                    {
                        LoudnessScalingValueHandler.Instance.IncludePoints(
                            actionId.Value, AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency, includedPoints);
                    }
                    break;
                default:
                    // Any LoudnessScalingEvent value not handled above raises an exception rather
                    // than being ignored.
                    throw new ArgumentOutOfRangeException("Unknown LoudnessScalingEvent: " + lsEvent);
            }
        }

        /// <summary>
        /// Returns the current tab's action id for the side. When it is null and allowNull is
        /// false, an error is written through OdsTrace before null is returned.
        /// </summary>
        private DateTime?
        GetActionId(bool isLeft, bool allowNull = false)
        {
            DateTime? currentId = LoudnessScalingTestHandler.Instance.GetCurrentTab().GetActionId(isLeft);
            if (currentId == null)
            {
                if (!allowNull)
                {
                    OdsTrace.Instance.WriteErrorAndFail(
                        "LoudnessScalingGraphController.GetActionId says: currentTab.GetActionId() is null.");
                }

                return null;
            }
            return currentId.Value;
        }

        /// <summary>
        /// Collects the graph's data points that the range checker accepts around the click point;
        /// the list is empty when nothing is near the click.
        /// </summary>
        private static List<Point> GetCapturedDots(FunctionGraph graph, Point clickPoint)
        {
            var rangeChecker = new RangeChecker(graph, clickPoint, 0.5);
            List<Point> DataPoints = graph.GetDataPoints(rangeChecker.IsWithinRange);
            return DataPoints;
        }

        private List<Point> GetCapturedDots(bool isLeft, Point clickPoint)
        {
            return GetCapturedDots(isLeft ? functionGraphBlue : functionGraphRed, clickPoint);
        }

        private static void UpdateDots(FunctionGraph updatedFunctionGraph, Brush brush, LoudnessScalingData data)
        {
            // Null data yields a null function, which makes the overload below clear the dots and
            // draw nothing.
            var function = data == null ? null : data.GetFunction(AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency);
            UpdateDots(updatedFunctionGraph, function, brush);
        }

        /// <summary>
        /// Clearing first ensures that dots from the previous data or frequency never remain.
        /// Excluded points are drawn hollow (transparent fill, side-coloured border) and included
        /// points are drawn filled with no border. The excluded series is added first.
        /// </summary>
        private static void UpdateDots(FunctionGraph functionGraph, LoudnessScalingFunction function, Brush brush)
        {
            functionGraph.ClearDotShape();
            if (function == null)
            {
                return;
            }
            WpfDotPointDataSeries excluded = GetDotSeries(function.ExcludedData, Brushes.Transparent, brush);
            functionGraph.AddSeries(excluded);

            WpfDotPointDataSeries included = GetDotSeries(function.IncludedData, brush, null);
            functionGraph.AddSeries(included);
        }

        private static WpfDotPointDataSeries GetDotSeries(
            IEnumerable<LoudnessScalingPoint> lsPoints, Brush fillBrush, Brush borderBrush)
        {
            var result = new WpfDotPointDataSeries();
            result.Fill = fillBrush;
            result.Border = borderBrush;
            var points = lsPoints.Select(lsPoint => (Point)lsPoint.ToPoint());
            result.AddToPoints(points);
            return result;
        }

        private void UpdateLabel(FunctionGraph functionGraph, IConfiguration config)
        {
            // For example, a frequency of 1000 gives "1000" followed by the Hz resource text;
            // invariant culture keeps the digits independent of the user's locale.
            functionGraph.FreqText = config.LoudnessScalingMeasurementSettings.DisconnectedFrequency.ToString(CultureInfo.InvariantCulture) +
                                 AudStringResources.Hz;
        }

        private static void UpdateDensityCurve(FunctionGraph updatedFunctionGraph, Brush brush, LoudnessScalingData data)
        {
            short frequency = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.DisconnectedFrequency;
            var function = data == null ? null : data.GetFunction(frequency);
            UpdateDensityCurve(updatedFunctionGraph, function, brush);
        }

        /// <summary>
        /// Without a function the density shape is removed. With a function but no fit, null seven
        /// points are passed to UpdateDensityShape.
        /// </summary>
        private static void UpdateDensityCurve(FunctionGraph functionGraph, LoudnessScalingFunction function, Brush brush)
        {
            if (function == null)
            {
                functionGraph.ClearDensityShape();
                return;
            }
            Point[] sevenPoints = function.DataFit == null ? null : function.DataFit.SevenPoints;
            functionGraph.UpdateDensityShape(brush, sevenPoints);
        }

        private void UpdateComment(FunctionGraph functionGraph, LoudnessScalingData data, short frequency)
        {
            // The box is shown only in automatic-free, non-manual mode for present data that is
            // not old. Write protection depends only on the data, so during an automatic test the
            // box is hidden without being write-protected.
            functionGraph.ShowCommentBox =
                !AudService.Instance.Configuration.GeneralMeasurementSettings.ManualEntry &&
                !LoudnessScalingTestHandler.Instance.IsAutomaticTestRunning &&
                data != null && !TimeSpanUtil.IsOld(data.Id);
            functionGraph.CommentText = GetCommentText(data, frequency);
            functionGraph.WriteProtectCommentBox = data == null || TimeSpanUtil.IsOld(data.Id);
        }

        /// <summary>
        /// Returns an empty string when either the data or the function for this frequency is
        /// missing, so the graph never receives a null comment.
        /// </summary>
        private string GetCommentText(LoudnessScalingData data, short frequency)
        {
            if (data == null)
            {
                return "";
            }
            LoudnessScalingFunction function = data.GetFunction(frequency);
            return function == null ? "" : function.Comment;
        }

        private static Point[] GetSevenPoints(FunctionGraphFit fit)
        {
            return fit == null ? null : fit.SevenPoints;
        }

        /// <summary>
        /// The norm series is cleared every time, so the graph holds at most one norm band. A null
        /// fit leaves it empty, and each of lower, mean and upper may be null independently.
        /// </summary>
        private static void UpdateNormCurve(FunctionGraph functionGraph, FittedNormDataCurve normFit)
        {
            functionGraph.NormShape.NormDataSeries.Clear();
            if (normFit != null)
            {
                functionGraph.NormShape.NormDataSeries.Add(
                    new WpfLsNormDataSerie(
                        GetSevenPoints(normFit.Lower),
                        GetSevenPoints(normFit.Mean),
                        GetSevenPoints(normFit.Upper)));
            }
        }

        /// <summary>
        /// Null data removes every contour curve; otherwise the curves are replaced from the data
        /// in the side's colour. Both branches end with a refresh.
        /// </summary>
        private void UpdateContour(ContourGraph contourGraph, Brush brush, LoudnessScalingData data)
        {
            if (data == null)
            {
                contourGraph.ClearAllCurves();
            }
            else
            {
                contourGraph.UpdateFrom(data.ContourCurves, brush);
            }

            contourGraph.Refresh();
        }

        private void ShowOrHideUnusableAreas()
        {
            ShowOrHideUnusableArea(RightLeft.Left);
            ShowOrHideUnusableArea(RightLeft.Right);
        }

        /// <summary>
        /// Applies the same dispatcher marshalling as Update. The configuration is read inside the
        /// lambda, so a queued call uses the settings current when it runs.
        /// </summary>
        private void ShowOrHideUnusableArea(RightLeft side)
        {
            var contourGraph = side == RightLeft.Left ? contourGraphBlue : contourGraphRed;
            if (!contourGraph.Dispatcher.CheckAccess())
            {
                contourGraph.Dispatcher.BeginInvoke(new Action(() => ShowOrHideUnusableArea_NoThreading(AudService.Instance.Configuration, side)));
            }
            else
            {
                ShowOrHideUnusableArea_NoThreading(AudService.Instance.Configuration, side);
            }
        }

        /// <summary>
        /// When an area is shown, UpdateUnusableArea refreshes the graph and the graph is refreshed
        /// again here; the clear branch relies on this refresh alone.
        /// </summary>
        private void ShowOrHideUnusableArea_NoThreading(IConfiguration config, RightLeft side)
        {
            LsContourGraph contourGraph = side == RightLeft.Left ? contourGraphBlue : contourGraphRed;
            if (ShouldWeShowUnusableArea(config, side))
            {
                var unusableArea = LoudnessScalingValueHandler.Instance.GetUnusableArea(side);
                UpdateUnusableArea(contourGraph, unusableArea);
            }
            else
            {
                contourGraph.ClearUnusableAreaDataSeries();
            }

            contourGraph.Refresh();
        }

        /// <summary>
        /// Applies only to the AscendingAchievedSen and DescendingAchievedSen methods; any other
        /// method returns false. For example, with a test underway routed to Right, the right side
        /// shows its area, while the left side shows one only if its current data is null or empty.
        /// </summary>
        private bool
        ShouldWeShowUnusableArea(IConfiguration config, RightLeft side)
        {
            switch (config.LoudnessScalingMeasurementSettings.Method)
            {
                case LoudnessScalingMethod.AscendingAchievedSen:
                case LoudnessScalingMethod.DescendingAchievedSen:
                    if (config.RuntimeState.IsALoudnessScalingTestUnderway &&
                        LoudnessScalingTestHandler.Instance.GetCurrentRouting() == side)
                    {
                        return true;
                    }
                    else
                    {
                        var currentData = LoudnessScalingValueHandler.Instance.GetCurrentData(side);
                        return (currentData == null || currentData.IsEmpty);
                    }
            }
            return false;
        }

        /// <summary>
        /// Makes the same per-side decision as ShowOrHideUnusableArea_NoThreading, but directly on
        /// the calling thread for both contour graphs.
        /// </summary>
        private void UpdateUnusableAreas(object sender, EventArgs e)
        {
            if (ShouldWeShowUnusableArea(AudService.Instance.Configuration, RightLeft.Left))
            {
                var unusableArea = LoudnessScalingValueHandler.Instance.GetUnusableArea(RightLeft.Left);
                UpdateUnusableArea(contourGraphBlue, unusableArea);
            }
            else
            {
                contourGraphBlue.ClearUnusableAreaDataSeries();
            }

            if (ShouldWeShowUnusableArea(AudService.Instance.Configuration, RightLeft.Right))
            {
                var unusableArea = LoudnessScalingValueHandler.Instance.GetUnusableArea(RightLeft.Right);
                UpdateUnusableArea(contourGraphRed, unusableArea);
            }
            else
            {
                contourGraphRed.ClearUnusableAreaDataSeries();
            }
        }

        private void UpdateUnusableArea(LsContourGraph contourGraph, UnusableAreaInfo unusableArea)
        {
            contourGraph.ClearUnusableAreaDataSeries();
            // Alpha 75 of 255 makes the grey about 29 percent opaque, so curves under the area
            // stay visible. A new brush is created on each call.
            var color = Colors.Gray;
            color.A = 75;
            var grayBrush = new SolidColorBrush(color);
            WpfUnusableAreaDataSeries dataSeries = GetUnusableAreaDataSeries(unusableArea, grayBrush);
            contourGraph.AddUnusableAreaDataSeries(dataSeries);

            contourGraph.Refresh();
        }

        /// <summary>
        /// Copies only the two limits from the area info and adds the given fill.
        /// </summary>
        private static WpfUnusableAreaDataSeries GetUnusableAreaDataSeries(UnusableAreaInfo uaInfo, Brush fill)
        {
            return new WpfUnusableAreaDataSeries
            {
                InaudibleLimit = uaInfo.InaudibleLimit,
                TooLoudLimit = uaInfo.TooLoudLimit,
                Fill = fill
            };
        }
    }
}
