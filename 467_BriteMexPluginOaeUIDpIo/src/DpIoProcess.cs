/*
 * Drives the DpIo screen: DpIoProcess builds its view, control panel, menu and toolbar lazily on
 * first access, wires them to one DpIoCommands object created in the constructor, and on dispose
 * detaches listeners only from the parts that were actually created. Configuration change lists
 * enter through configuration_ConfigurationPropertyListChanged, which applies curve visibility,
 * symbol, historical-data and norm-data changes locally and then forwards the list to the base
 * class, control panel, view and menu. Keyboard point navigation moves along the F2 stimulus
 * level: a per-ear remembered level, kept in step by UpdateSelectedPointXValue, seeds a
 * nearest-level search on both the current and the historical curve. The norm area polygon is
 * built from norm entries whose two levels are equal, grouped by frequency, for the one frequency
 * shared by all visible curves. When a measurement ends while a sequence runs, the next curve
 * button marked active in sequence is started.
 */
namespace BriteMex.Plugin.Oae.UI.DpIo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using BriteMex.Diagnostics;
    using BriteMex.GuiTools;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.Logic.BusinessLogic;
    using BriteMex.Plugin.Oae.UI.DpCommon;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Serves IKernelUi through lazily created GUI parts and IProcessProperties by forwarding each
    /// member to the base class.
    /// </summary>
    public class DpIoProcess : DpProcessBase<DpIoView, DpIoViewMonaural, DpIoGraph>, IKernelUi, IDisposable, IProcessProperties
    {
        // Configuration
        private Lazy<DpIoView> view;
        /// <summary>
        /// Each Lazy holds a factory that runs on first .Value, so a part the user never opens is
        /// never built or wired.
        /// </summary>
        private Lazy<DpIoControlPanel> controlPanel;
        private Lazy<DpIoViewOptions> dpIoViewOptions;
        private Lazy<DpIoMeasurementOptions> dpIoMeasurementOptions;
        private Lazy<DpIoMenu> menu;
        private Lazy<DpIoToolBar> toolBar;
        /// <summary>
        /// Starts as a default NormativeData and is replaced when CreateView or a NormData
        /// configuration change finds a matching named set.
        /// </summary>
        private NormativeData normData;
        /// <summary>
        /// Null until first read through CurveVisibilityLeft, which then caches the options array;
        /// the cached array is the one SetVisibilityOption edits in place.
        /// </summary>
        private bool[] curveVisibilityLeft;
        private bool[] curveVisibilityRight;

        /// <summary>
        /// Remembered F2 stimulus level per ear for point navigation; 0 means "not set yet" and
        /// makes SelectNextPoint reseed it from the selected point.
        /// </summary>
        private Dictionary<Ear, double> currentLevel;

        /// <summary>
        /// Initializes a new instance of the DpIOProcess class with lazy init
        /// </summary>
        public DpIoProcess()
        {
            // Norm data needs a value before any view exists, because GetNormArea and the trace in
            // CreateView read it.
            normData = new NormativeData();
            currentLevel = new Dictionary<Ear, double> { { Ear.Left, 0 }, { Ear.Right, 0 } };
            // Create the lazy GUI intializers
            view = new Lazy<DpIoView>(() => { return CreateView(); });
            controlPanel = new Lazy<DpIoControlPanel>(() => { return CreateControlPanel(); });
            // The options objects are built from Configuration, so they must not be forced before
            // the base class has it available.
            dpIoViewOptions = new Lazy<DpIoViewOptions>(() => { return new DpIoViewOptions(Configuration, ClientType.Client, null); });
            dpIoMeasurementOptions = new Lazy<DpIoMeasurementOptions>(() => { return new DpIoMeasurementOptions(Configuration, ClientType.Client, null); });
            // Built eagerly, and reading DpIoMeasurementOptions here forces that lazy at once, so
            // dpIoMeasurementOptions must be assigned on the line before; the view, menu, toolbar
            // and control panel factories read commands only later, when first accessed.
            commands = new DpIoCommands(Logic, this, DpIoMeasurementOptions, OaeMeasurementOptions);
            menu = new Lazy<DpIoMenu>(() => { return CreateMenu(); });
            toolBar = new Lazy<DpIoToolBar>(() => { return CreateToolBar(); });
        }

        public NormativeData NormData
        {
            get { return normData; }
            set { normData = value; }
        }

        #region ------------ IKernelUi implementation

        protected bool[] CurveVisibilityLeft
        {
            // The null-coalescing assignment caches the options array on first read, so later
            // reads return the same array even if the options object is given a new one elsewhere.
            get { return curveVisibilityLeft = curveVisibilityLeft ?? DpIoViewOptions.CurveVisibilityLeft; }
            set { curveVisibilityLeft = value; }
        }

        protected bool[] CurveVisibilityRight
        {
            get { return curveVisibilityRight = curveVisibilityRight ?? DpIoViewOptions.CurveVisibilityRight; }
            set { curveVisibilityRight = value; }
        }

        protected override Dictionary<Ear, bool[]> CurveVisibility
        {
            get
            {
                // A new dictionary on every read, but the arrays inside are the cached ones, so
                // changes written into them are seen by later reads.
                return new Dictionary<Ear, bool[]>
                {
                    { Ear.Left, CurveVisibilityLeft },
                    { Ear.Right, CurveVisibilityRight }
                };
            }
        }

        protected override string HelpKeyword
        {
            get { return HelpInfo.strHelpKeywordDpIOView; }
        }

        protected override void SetSelectedHistoricalCurves(
            IEnumerable<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            // ToList copies the selection into a new list, so the stored value does not depend on
            // the caller's enumerable being enumerated again.
            DpIoViewOptions.SelectedHistoricalCurves = selectedHistoricalCurves.ToList();
        }
        public void SetOverlaySelection(Tuple<object, bool?> selectedOverlay)
        {
            // Item1 must be a DpOverlays value; any overlay not listed below is ignored, and a
            // null Item2 throws on the cast to bool.
            DpOverlays selectedListitem = (DpOverlays)selectedOverlay.Item1;
            switch (selectedListitem)
            {
                case DpOverlays.NormativeData:
                    DpIoViewOptions.DpIoOverlaySelection.NormativeData = (bool)selectedOverlay.Item2;
                    break;

                case DpOverlays.TwoStandardDeviations:
                    DpIoViewOptions.DpIoOverlaySelection.TwoStandardDeviation = (bool)selectedOverlay.Item2;
                    break;

                case DpOverlays.OneStandardDeviation:
                    DpIoViewOptions.DpIoOverlaySelection.OneStandardDeviation = (bool)selectedOverlay.Item2;
                    break;

                case DpOverlays.NoiseFloor:
                    DpIoViewOptions.DpIoOverlaySelection.NoiseFloor = (bool)selectedOverlay.Item2;
                    break;

                case DpOverlays.InternalNoise:
                    DpIoViewOptions.DpIoOverlaySelection.InternalNoiseLevel = (bool)selectedOverlay.Item2;
                    break;
            }
        }

        public override OaeDataType DataType
        {
            get { return OaeDataType.DPIOOAE; }
        }

        /// <summary>
        /// Gets UserControl
        /// </summary>
        protected override DpIoView View
        {
            get { return view.Value; }
        }

        /// <summary>
        /// Gets view
        /// </summary>
        public override System.Windows.Controls.UserControl FormView
        {
            get { return view.Value; }
        }

        /// <summary>
        /// Runs once, through the view lazy; it needs commands, the options objects and
        /// currentCurves to be ready, which the constructor and base class provide before FormView
        /// or View is first read.
        /// </summary>
        internal DpIoView CreateView()
        {
            // Instrumentation
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeBinauralMonauralView.{0}.{1}", DataType, ViewMode));

            // The view is handed the base class's currentCurves collection directly.
            DpIoView view = new DpIoView(currentCurves);
            view.Initialize(
                            this.SelectedEar,
                            this.ViewMode,
                            this.DualGraphView,
                            this.LocalColorCollection,
                            commands,
                            DpIoViewOptions.InputScaleMinimum,
                            DpIoViewOptions.InputScaleMaximum,
                            DpIoViewOptions.DpOutputScaleMinimum,
                            DpIoViewOptions.DpOutputScaleMaximum);
            // Listeners are attached before the norm data and option updates below, so events
            // raised by those updates already reach this process.
            AddViewEventListeners(view);

            // Picks the norm set whose name equals the configured NormData name; with no list or
            // no match the norm data already held is kept.
            if (DpIoViewOptions.AvailableNormaData != null)
            {
                foreach (Tuple<string, NormativeData> t in DpIoViewOptions.AvailableNormaData)
                {
                    if (t.Item1 == DpIoViewOptions.NormData)
                    {
                        normData = t.Item2;
                        break;
                    }
                }
            }
            // normData is never null here as long as the NormData setter is not given null, since
            // the constructor sets a default.
            OdsTrace.Instance.WriteVerbose(string.Format("CreateView loaded norm data: {0} ", normData.Name.ToString()));

            // Initialize from options
            view.UpdatePresentedDp(this.OaeViewOptions.PresentedDPs);
            // The I/O graph plots the DP against the levels: DP position.
            view.UpdateDpPlotPosition(DpPlotPosition.DP);
            view.UpdateSymbolPresentation(this.OaeViewOptions.DpSymbolPresentation);

            // Tags the view with DPIOOAE so it can be told apart from views of other data types.
            view.Id = this.DataType;

            return view;
        }

        /// <summary>
        /// Checking IsValueCreated first keeps disposal from creating a view only to tear it down.
        /// </summary>
        private void DestroyView(Lazy<DpIoView> lazyView)
        {
            if (!lazyView.IsValueCreated)
            {
                return;
            }

            DpIoView view = lazyView.Value;

            RemoveViewEventListeners(view);
        }

        /// <summary>
        /// Adds nothing beyond the base wiring; kept as the place for DpIo-specific view listeners.
        /// </summary>
        protected override void AddViewEventListeners(DpIoView view)
        {
            base.AddViewEventListeners(view);
        }
        
        protected override void RemoveViewEventListeners(DpIoView view)
        {
            base.RemoveViewEventListeners(view);
        }

        #endregion

        #region -------------- Menu
        /// <summary>
        /// Reading this property creates and wires the menu on first use.
        /// </summary>
        private DpIoMenu Menu
        {
            get { return menu.Value; }
        }

        /// <summary>
        /// Explicit IKernelUi member so the kernel receives the plain WPF Menu while this class
        /// keeps the typed DpIoMenu.
        /// </summary>
        System.Windows.Controls.Menu IKernelUi.Menu
        {
            get { return menu.Value; }
        }

        internal DpIoMenu CreateMenu()
        {
            DpIoMenu menu = new DpIoMenu();
            // The menu gets both options objects and the current DeviceState at creation; later
            // device changes arrive through UpdateGuiElementsWithDeviceState.
            menu.Initialize(commands, DpIoViewOptions, this.OaeViewOptions, DpIoMeasurementOptions, DeviceState);
            AddMenuEventListeners(menu);
            return menu;
        }

        private void DestroyMenu(Lazy<DpIoMenu> lazyMenu)
        {
            if (!lazyMenu.IsValueCreated)
            {
                return;
            }

            DpIoMenu menu = lazyMenu.Value;

            RemoveMenuEventListeners(menu);
        }

        /// <summary>
        /// No menu listeners are attached yet; DestroyMenu still calls the matching remove so both
        /// stay paired.
        /// </summary>
        private void AddMenuEventListeners(DpIoMenu menu)
        {
        }
        
        private void RemoveMenuEventListeners(DpIoMenu menu)
        {
            
        }

        #endregion

        #region -------------- ToolBar
        protected override IToolBar ToolBar
        {
            get { return toolBar.Value; }
        }

        System.Windows.Controls.ToolBar IKernelUi.ToolBar
        {
            get { return toolBar.Value; }
        }
        
        /// <summary>
        /// The toolbar gets no event listeners here, which is why Dispose has no destroy step for
        /// it.
        /// </summary>
        internal DpIoToolBar CreateToolBar()
        {
            DpIoToolBar toolBar = new DpIoToolBar();
            toolBar.Initialize(commands, OaeViewOptions,
                DpIoMeasurementOptions, EarHelper.GetEarstates(SelectedEar, ViewMode));
            return toolBar;
        }

        #endregion

        #region -------------- Control panel

        private DpIoControlPanel ControlPanel
        {
            get { return controlPanel.Value; }
        }

        System.Windows.Controls.UserControl IKernelUi.ControlPanel
        {
            get { return controlPanel.Value; }
        }

        /// <summary>
        /// This method creates the control panel GUI. It does not directly reference the configurations since these should be pushed to the GUI
        /// via the EventArgs in the configuationPropertyListChanged method.
        /// </summary>
        /// <returns></returns>
        internal DpIoControlPanel CreateControlPanel()
        {
            DpIoControlPanel controlPanel = new DpIoControlPanel();
            controlPanel.Initialize(commands, DpIoMeasurementOptions, LocalColorCollection, OaeMeasurementOptions, DeviceState, SelectedEar);
            AddControlPanelEventListeners(controlPanel);
            return controlPanel;
        }

        private void AddControlPanelEventListeners(DpIoControlPanel controlPanel)
        {
            // The only control panel event handled here; RemoveControlPanelEventListeners must
            // detach exactly this handler.
            controlPanel.CurrentMeasurementEar_Changed += controlPanel_CurrentMeasurementEar_Changed;
        }

        private void RemoveControlPanelEventListeners(DpIoControlPanel controlPanel)
        {
            controlPanel.CurrentMeasurementEar_Changed -= controlPanel_CurrentMeasurementEar_Changed;
        }

        /// <summary>
        /// Same pattern as DestroyView: an uncreated control panel is left uncreated.
        /// </summary>
        private void DestroyControlPanel(Lazy<DpIoControlPanel> lazyControlPanel)
        {
            if (!lazyControlPanel.IsValueCreated)
            {
                return;
            }

            DpIoControlPanel controlPanel = lazyControlPanel.Value;

            RemoveControlPanelEventListeners(controlPanel);
        }

        #endregion

        /// <summary>
        /// Three passes run in order: the per-property switch, a per-ear norm data pass, then base
        /// handling and forwarding to the GUI parts.
        /// </summary>
        protected override void configuration_ConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e)
        {
            foreach (ConfigPropertyInfo propertyInfo in e.Value)
            {
                switch (propertyInfo.ConfigurationId)
                {
                    case ConfigurationId.CurveVisibilityLeft:
                        // The cast assumes NewValue is a bool array; the setter replaces the
                        // cached array so CurveVisibility returns the new one.
                        CurveVisibilityLeft = (bool[])propertyInfo.NewValue;
                        UpdateCurveVisibility(Ear.Left, CurveVisibilityLeft);
                        break;

                    case ConfigurationId.CurveVisibilityRight:
                        CurveVisibilityRight = (bool[])propertyInfo.NewValue;
                        UpdateCurveVisibility(Ear.Right, CurveVisibilityRight);
                        break;

                    case ConfigurationId.HistoricalDataVisibility:
                        UpdateHistoricalDataVisibility(propertyInfo);
                        // Reading toolBar.Value here creates the toolbar if it does not exist,
                        // then mirrors the historical-data flag into its toggle.
                        toolBar.Value.ToggleHistoricalData = OaeViewOptions.HistoricalDataVisibility;
                        break;

                    case ConfigurationId.DpSymbolPresentation:
                        // Going through View creates the view on first use, unlike the
                        // IsValueCreated check further down.
                        View.UpdateSymbolPresentation((DpSymbolPresentation)propertyInfo.NewValue);
                        break;
                }
            }

            // Norm data is resolved inside the ear loop, so the same lookup runs once per ear
            // before each ear's norm area is redrawn with currentCurves for that ear.
            foreach (Ear e1 in EarHelper.EarValues)
            {
                foreach (ConfigPropertyInfo propertyInfo in e.Value)
                {
                    switch (propertyInfo.ConfigurationId)
                    {
                        case ConfigurationId.NormData:
                            // An empty or unknown name keeps the current norm set but still redraws
                            // the area.
                            if (!string.IsNullOrEmpty(propertyInfo.NewValue.ToString()))
                            {
                                // Matches by exact name; if no entry matches, ?? keeps the current
                                // normData instead of setting null.
                                normData = DpIoViewOptions.AvailableNormaData.Find(t => t.Item1.Equals(propertyInfo.NewValue.ToString()))?.Item2 ?? normData;
                            }
                            View.UpdateNormArea(e1, GetNormArea(e1, currentCurves[e1]));
                            break;
                    }
                }
            }

            // Base handling runs after the local updates so it sees the new visibility and norm
            // data.
            base.configuration_ConfigurationPropertyListChanged(sender, e);

            // Forward configuration changes to control panel and view
            ControlPanel.ConfigurationPropertyListChanged(e.Value);
            if (view.IsValueCreated)
            {
                View.ConfigurationPropertyListChanged(e.Value);
            }
            Menu.ConfigurationPropertyListChanged(e.Value);
        }

        /// <summary>
        /// Called after the measurement has ended
        /// updates the noah GUI
        /// </summary>
        protected override void HandleEndMeasurement()
        {
            // Base handling runs first; the code below relies on
            // SelectedCurveIdForOngoingMeasurement and SelectedEarForOngoingMeasurement still
            // naming the curve that just finished.
            base.HandleEndMeasurement();

            // if a sequence is running, start a new measurement if it is configured to be active in sequece
            if (IsSequenceRunning)
            {
                // if this is user generated event
                if (Active)
                {
                    // get next acctive button
                    for (int curve = SelectedCurveIdForOngoingMeasurement + 1; curve < 6; curve++)
                    {
                        // Button slots run from 0 to 5 and are indexed by curve id; the search
                        // starts after the finished curve, so with curve 2 done, 3 inactive and 4
                        // active, curve 4 is started.
                        if (DpIoMeasurementOptions.DpIoButtonCollection[curve].ActiveInSequence)
                        {
                            // Starting the next curve returns early, so the legend and norm area
                            // updates below wait until the sequence has no more active buttons.
                            commands.Execute(new CommandDescriptor(CommandId.StartStopMeasurement, curve, false));
                            View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, Logic.GetMeatalResponse(), curve, false);
                            return;
                        }
                    }
                }
                // Reached when no later button is active in sequence, or when Active is false;
                // either way the sequence ends here.
                IsSequenceRunning = false;
            }

            if (Active)
            {
                if (!IsSequenceRunning)
                {
                    // Enable legend for curve under measurement.
                    View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
                    View.ToggleMeasurementCurveOnLegendLine(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, true);
                }
                // The norm area is redrawn for the selected ear from its current curves, which now
                // include the finished measurement.
                View.UpdateNormArea(SelectedEar, GetNormArea(SelectedEar, currentCurves[SelectedEar]),true);
                View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, Logic.GetMeatalResponse(), SelectedCurveIdForOngoingMeasurement, false);
            }
        }

        /// <summary>
        /// Pushing the ear to ControlPanel and ToolBar creates both on first call if they do not
        /// exist yet.
        /// </summary>
        protected override void SetSelectedEar(Ear value)
        {
            base.SetSelectedEar(value);
            ControlPanel.SelectedEar = value;
            ToolBar.SelectedEar = EarHelper.GetEarstates(value, ViewMode);
        }
        
        protected override void AddLogicEventListeners(IBusinessLogic logic)
        {
            base.AddLogicEventListeners(logic);
        }

        protected override void RemoveLogicEventListeners(IBusinessLogic logic)
        {
            base.RemoveLogicEventListeners(logic);
        }

        /// <summary>
        /// Both options wrappers force their lazies on read; the constructor already forces the
        /// measurement options when building commands.
        /// </summary>
        private DpIoViewOptions DpIoViewOptions
        {
            get { return dpIoViewOptions.Value; }
        }

        private DpIoMeasurementOptions DpIoMeasurementOptions
        {
            get { return dpIoMeasurementOptions.Value; }
        }

        /// <summary>
        /// Update resonse curve GUI elements with device state
        /// </summary>
        /// <param name="deviceState"></param>
        protected override void UpdateGuiElementsWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo)
        {
            // The ongoing curve id lets the control panel and menu tell which curve button the
            // device state applies to.
            ControlPanel.UpdateWithDeviceState(deviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
            Menu.SetDeviceState(DeviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
        }

        protected override void UpdateMeasurementProgress(int percentProgress)
        {
            ControlPanel.UpdateWithProgress(SelectedCurveIdForOngoingMeasurement, percentProgress);
        }

        /// <summary>
        /// dpGrams must hold an entry for SelectedEar, or the indexer throws.
        /// </summary>
        protected override void UpdateMenuItems(Dictionary<Ear,int> dpGrams)
        {
            Menu.SetDataTypeEarAndCurveId(DataType, SelectedEar,
                dpGrams[SelectedEar]);
        }

        protected override void UpdateOverlaySelection()
        {
            View.UpdateOverlaySelections(dpIoViewOptions.Value.DpIoOverlaySelection);
        }

        /// <summary>
        /// Maps a point to the target curve by nearest F2 level, ignoring target points whose F1 or
        /// F2 level is not above 0; example: source F2 52, target F2 levels 40, 50, 60 gives index
        /// 1 (diff 2).
        /// </summary>
        protected override int GetTransformedPointIndex(DpCurve sourceDpCurve, int sourceIndex, DpCurve targetDpCurve)
        {
            // Any missing curve, empty source, unset index (-1) or out-of-range index yields -1,
            // the "no point" value used throughout.
            if (sourceDpCurve == null || sourceDpCurve.DpPoints.Count == 0 || targetDpCurve == null || sourceIndex == -1
                || sourceIndex >= sourceDpCurve.DpPoints.Count)
            {
                return -1;
            }
            double input = sourceDpCurve.DpPoints[sourceIndex].F2Level;
            double levelOffset = double.MaxValue;
            int newPointIndex = -1;
            for (int targetPointIndex = 0; targetPointIndex < targetDpCurve.DpPoints.Count; targetPointIndex++)
            {
                if (targetDpCurve.DpPoints[targetPointIndex].F1Level > 0 && targetDpCurve.DpPoints[targetPointIndex].F2Level > 0)
                {
                    double diff = Math.Abs(input - targetDpCurve.DpPoints[targetPointIndex].F2Level);
                    // Strict less-than keeps the earliest target point when two are equally close.
                    if (diff < levelOffset)
                    {
                        newPointIndex = targetPointIndex;
                        levelOffset = diff;
                    }
                }
            }
            return newPointIndex;
        }
        /// <summary>
        /// Finds the point on the target curve at or past sourceLevel in the chosen direction, then
        /// hands it to GetValidPointInCurve. A missing or empty curve gives -1.
        /// </summary>
        protected override int GetNearestPointIndex(DpCurve targetDpCurve, double sourceLevel, bool reverse)
        {
            if (targetDpCurve == null || targetDpCurve.DpPoints.Count == 0)
            {
                return -1;
            }
            double diff = double.MaxValue;
            int pointIndex = -1;
            // Forward looks for the smallest F2 level at or above sourceLevel, reverse for the
            // largest at or below it, both over points with F1 and F2 above 0.
            for (int targetIndex = 0; targetIndex < targetDpCurve.DpPoints.Count; targetIndex++)
            {
                if (targetDpCurve.DpPoints[targetIndex].F1Level > 0 && targetDpCurve.DpPoints[targetIndex].F2Level > 0)
                {
                    // The int.MaxValue start is always overwritten by one of the two branches
                    // below.
                    double tempDiff = int.MaxValue;
                    if (!reverse)
                    {
                        tempDiff = targetDpCurve.DpPoints[targetIndex].F2Level - sourceLevel;
                        if (tempDiff >= 0 && tempDiff < diff )
                        {
                            pointIndex = targetIndex;
                            diff = tempDiff;
                        }
                    }
                    else
                    {
                        tempDiff = sourceLevel - targetDpCurve.DpPoints[targetIndex].F2Level;
                        if (tempDiff >= 0 && tempDiff < diff)
                        {
                            pointIndex = targetIndex;
                            diff = tempDiff;
                        }
                    }
                }
            }
            // An exact hit (diff 0) or no hit must step off the current level, else repeated
            // navigation would stay on the same point; example: F2 levels 40, 50, 60 and
            // sourceLevel 50 forward finds index 1 with diff 0 and moves to 2.
            if (pointIndex == -1 || diff == 0)
            {
                if(!reverse)
                {
                    // Nothing at or beyond the level going forward wraps to the first point;
                    // example: levels 40, 50, 60 and sourceLevel 65 give index 0.
                    if (pointIndex == -1 && targetDpCurve.DpPoints[0].F2Level!= sourceLevel)
                    {
                        pointIndex = 0;
                    }
                    else
                    {
                        // Stepping forward past the last point wraps round to index 0.
                        if(pointIndex < targetDpCurve.DpPoints.Count - 1)
                        {
                            pointIndex++;
                        }
                        else
                        {
                            pointIndex = 0;
                        }
                    }
                }
                else
                {
                    // Mirror of the forward case: nothing at or below the level wraps to the last
                    // point.
                    if (pointIndex == -1 && targetDpCurve.DpPoints[targetDpCurve.DpPoints.Count - 1].F2Level != sourceLevel)
                    {
                        pointIndex = targetDpCurve.DpPoints.Count - 1;
                    }
                    else
                    {
                        // Stepping back from index 0 wraps round to the last point.
                        if (pointIndex > 0)
                        {
                            pointIndex--;
                        }
                        else
                        {
                            pointIndex = targetDpCurve.DpPoints.Count - 1;
                        }
                    }
                }
            }
            // The chosen index and direction are passed on to GetValidPointInCurve, whose result
            // is returned as is.
            return GetValidPointInCurve(targetDpCurve, pointIndex, reverse);
        }

        /// <summary>
        /// Finds the first target point whose F2 level equals the source point's exactly; no match
        /// or a bad input gives -1, unlike GetTransformedPointIndex which accepts the nearest
        /// level.
        /// </summary>
        protected override int FindCorrespondingPointIndex(DpCurve sourceDpCurve, int pointIndex, DpCurve targetDpCurve)
        {
            if (sourceDpCurve != null && targetDpCurve != null && pointIndex != -1 && pointIndex < sourceDpCurve.DpPoints.Count)
            {
                double level = sourceDpCurve.DpPoints[pointIndex].F2Level;//stimulus pressure
                for (int i = 0; i < targetDpCurve.DpPoints.Count; i++)
                {
                    if (targetDpCurve.DpPoints[i].F2Level == level)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        protected override void SelectNextPoint(bool reverse)
        {
            // A zero level means navigation has not started for this ear, so it is seeded from the
            // selected point's F2 level.
            if (currentLevel[SelectedEar] == 0 && SelectedPointIndex[SelectedEar] != -1)
            {
                currentLevel[SelectedEar] = CurrentCurve.DpPoints[SelectedPointIndex[SelectedEar]].F2Level;
            }
            int index = -1;
            if (SelectedCurveId[SelectedEar] != -1)
            {
                // The current curve is searched only when a curve is selected for this ear;
                // otherwise index stays -1.
                index = GetNearestPointIndex(CurrentCurve, currentLevel[SelectedEar], reverse);
            }
            double indexLevel = 0;
            if (index != -1)
            {
                indexLevel = CurrentCurve.DpPoints[index].F2Level;
            }
            // The historical curve is always searched from the same level so the two candidates
            // can be compared.
            int indexInHist = GetNearestPointIndex(CurrentHistoricalCurve, currentLevel[SelectedEar], reverse);
            double indexInHistLevel = 0;
            if (indexInHist != -1)
            {
                indexInHistLevel = CurrentHistoricalCurve.DpPoints[indexInHist].F2Level;
            }
            // DecideWhetherToUseHistorical chooses between the two candidate levels for the given
            // direction; the chosen level becomes the new remembered level.
            if (DecideWhetherToUseHistorical(reverse, currentLevel[SelectedEar], indexLevel, indexInHistLevel))
            {
                currentLevel[SelectedEar] = indexInHistLevel;
                SetSelectedCurveAndPoint(new HistoricalPointId(SelectedHistoricalCurveId[SelectedEar], indexInHist, SelectedEar), true);
            }
            else
            {
                // When index is -1, indexLevel stays 0, which resets the remembered level so the
                // next call reseeds it.
                currentLevel[SelectedEar] = indexLevel;
                SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], index, SelectedEar), true);
            }
        }

        /// <summary>
        /// Keeps currentLevel in step with a selection made outside keyboard navigation, so the
        /// next arrow key starts from that point's F2 level.
        /// </summary>
        protected override void UpdateSelectedPointXValue(PointId pointId)
        {
            if (pointId.PointIndex != -1)
            {
                if (pointId is HistoricalPointId)// historical curve
                {
                    if (CurrentHistoricalCurve != null)
                    {
                        // Historical points update the selected ear's entry, while current-curve
                        // points update the entry for the ear stored in pointId.
                        currentLevel[SelectedEar]
                            = CurrentHistoricalCurve.DpPoints[pointId.PointIndex].F2Level;
                    }
                }
                else if (CurrentCurve != null)
                {
                    currentLevel[pointId.Ear]
                        = SelectedCurve(pointId.Ear).DpPoints[pointId.PointIndex].F2Level;
                }
            }
        }
        /// <summary>
        /// Returns null when there are no curves, no norm areas, no equal-level norm entries or no
        /// single frequency shared by the visible curves; otherwise a closed polygon in level and
        /// output value. L1, when not NaN, is truncated to int and used as the frequency.
        /// </summary>
        protected override Point[] GetNormArea(Ear ear, Dictionary<int, DpCurve> dpGrams, double L1 = double.NaN, double L2 = -1)
        {
            if (dpGrams == null)
            {
                return null;
            }
            List<IoNormAreaCache> ioNormArea = new List<IoNormAreaCache>();
            List<NormArea> normAreaFiltered = new List<NormArea>();
            // The list created on the line above is replaced by the norm data's own list, which
            // the conversion only reads.
            normAreaFiltered = NormData.NormAreas;
            if (normAreaFiltered == null)
            {
                return null;
            }
            ConvertNormAreaToIoNormArea(ioNormArea, normAreaFiltered);

            if (ioNormArea.Count == 0)
            {
                return null;
            }

            int freq =
                GetFrequencyTheCurveIsMeasuredWith(ear, dpGrams, double.IsNaN(L1) ? -1 : (int)L1);
            if (freq != -1)
            {
                List<LevelPoint> minValues = new List<LevelPoint>();
                List<LevelPoint> maxValues = new List<LevelPoint>();

                // The returned polygon lists the upper edge backwards and then the lower edge
                // forwards.
                if (SplitTheUpperAndLowerValuesForEachLevel(ioNormArea, freq, minValues, maxValues))
                {
                    return ConvertIoNormAreaPointsToWindowsPoints(ioNormArea, freq, minValues, maxValues);
                }
            }
            return null;
        }

        /// <summary>
        /// Assumes each frequency's points alternate upper then lower value: points P0, P1, P2, P3
        /// give max [P0, P2] and min [P1, P3]. Returns false when that frequency has no cache
        /// entry.
        /// </summary>
        private static bool SplitTheUpperAndLowerValuesForEachLevel(
            List<IoNormAreaCache> ioNormArea,
            int freq,
            List<LevelPoint> minValues,
            List<LevelPoint> maxValues)
        {
            if (ioNormArea.Count > 0)
            {
                IoNormAreaCache correctFreq = ioNormArea.Find(data => data.Freq.Equals(freq));

                if (correctFreq != null)
                {
                    LevelPoint[] pts = correctFreq.Points;

                    for (int i = 0; i < pts.Length; i++)
                    {
                        if (i % 2 == 0)
                        {
                            maxValues.Add(new LevelPoint(pts[i].Level, pts[i].OutValue));
                        }
                        else
                        {
                            minValues.Add(new LevelPoint(pts[i].Level, pts[i].OutValue));
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the max values in reverse, then the min values, so with max [P0, P2] and min [P1,
        /// P3] the array is [P2, P0, P1, P3], walking the upper edge back and the lower edge out.
        /// </summary>
        private static Point[] ConvertIoNormAreaPointsToWindowsPoints(
            List<IoNormAreaCache> ioNormArea,
            int freq,
            List<LevelPoint> minValues,
            List<LevelPoint> maxValues)
        {
            // The array length equals the frequency's total point count, as does the combined
            // length of minValues and maxValues.
            Point[] normArea = new Point[ioNormArea.Find(a => a.Freq.Equals(freq)).Points.Length];

            for (int i = maxValues.Count - 1; i >= 0; i--)
            {
                normArea[maxValues.Count - 1 - i].X = maxValues[i].Level;
                normArea[maxValues.Count - 1 - i].Y = maxValues[i].OutValue;
            }

            for (int i = 0; i < minValues.Count; i++)
            {
                normArea[minValues.Count + i].X = minValues[i].Level;
                normArea[minValues.Count + i].Y = minValues[i].OutValue;
            }
            return normArea;
        }

        /// <summary>
        /// Returns the one test frequency shared by all non-empty visible curves, or -1 if they
        /// differ; example: visible curves at 2000 and 2000 with freq -1 give 2000, at 2000 and
        /// 4000 give -1; with no such curves the passed freq is returned.
        /// </summary>
        private int GetFrequencyTheCurveIsMeasuredWith(Ear ear, Dictionary<int, DpCurve> dpGrams, int freq)
        {
            int minFreq = freq;
            List<int> freqList = new List<int>();

            foreach (KeyValuePair<int, DpCurve> dpGram in dpGrams)
            {
                // The curve id doubles as the index into that ear's visibility array.
                if (dpGram.Value != null && dpGram.Value.DpPoints.Count > 0 && CurveVisibility[ear][dpGram.Key]) // not empty and displayed curve
                {
                    freqList.Add((int)((DpIoMeasurementSetup)dpGrams[dpGram.Key].MeasurementSetup).TestFrequency);
                    // When a frequency was passed in it is the reference; otherwise the reference
                    // is reset to the current curve's frequency on each pass, and the list check
                    // below compares every frequency collected so far against it.
                    minFreq = freq != -1 ? freq : (int)((DpIoMeasurementSetup)dpGrams[dpGram.Key].MeasurementSetup).TestFrequency; // minFreq

                    foreach (int value in freqList)
                    {
                        if (value != minFreq)
                        {
                            minFreq = -1;
                            break;
                        }
                    }
                }
            }
            return minFreq;
        }

        /// <summary>
        /// Only norm entries with equal Level1 and Level2 are used; each contributes one point per
        /// frequency with Level1 as the level and the frequency point's level as the output value,
        /// appended in the order the entries appear.
        /// </summary>
        private static void ConvertNormAreaToIoNormArea(
            List<IoNormAreaCache> ioNormArea,
            List<NormArea> normArea)
        {
            foreach (NormArea normAreaPoints in normArea)
            {
                if (normAreaPoints.Level1 == normAreaPoints.Level2)
                {
                    {
                        foreach (FrequencyPoint pts in normAreaPoints.Points)
                        {
                            if (!ioNormArea.Exists(a => a.Freq.Equals(pts.Freq)))
                            {
                                // Freq doesn't exist, add to list. (Only one point up/down of each frequency.)
                                ioNormArea.Add(new IoNormAreaCache(pts.Freq, new[] { new LevelPoint(normAreaPoints.Level1, pts.Level) }));
                            }
                            else
                            {
                                // Add point to an existing freq = chosen db-value (pts.Level).
                                LevelPoint[] temp = ioNormArea.Find(a => a.Freq.Equals(pts.Freq)).Points;
                                // The points array is rebuilt by copying and appending, because an
                                // array cannot grow in place.
                                List<LevelPoint> temporary = new List<LevelPoint>();
                                foreach (LevelPoint lv in temp)
                                {
                                    temporary.Add(new LevelPoint(lv.Level, lv.OutValue));
                                }
                                temporary.Add(new LevelPoint(normAreaPoints.Level1, pts.Level)); // new point
                                ioNormArea.Find(a => a.Freq.Equals(pts.Freq)).Points = temporary.ToArray();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the cached visibility array and then assigns it back to the options, so the
        /// options receive the change through their setter.
        /// </summary>
        protected override void SetVisibilityOption(Ear ear, int index, bool value)
        {
            bool[] curveVisibilityOptions = ear == Ear.Left ? CurveVisibilityLeft : CurveVisibilityRight;
            curveVisibilityOptions[index] = value;
            if (ear == Ear.Left)
            {
                DpIoViewOptions.CurveVisibilityLeft = curveVisibilityOptions;
            }
            else
            {
                DpIoViewOptions.CurveVisibilityRight = curveVisibilityOptions;
            }
        }

        /// <summary>
        /// Issues the same StartStopMeasurement command used to start sequence curves, for the
        /// curve currently being measured.
        /// </summary>
        override protected void RestartMeasurement()
        {
            // Restart ongoing measurement
            commands.
                Execute(new CommandDescriptor(CommandId.StartStopMeasurement,
                    SelectedCurveIdForOngoingMeasurement, false));
        }

        /// <summary>
        /// Base disposal runs first; then only parts that were created get their listeners removed,
        /// and the toolbar has none to remove.
        /// </summary>
        override public void Dispose()
        {
            base.Dispose();

            DestroyControlPanel(controlPanel);
            DestroyView(view);
            DestroyMenu(menu);
        }

        // ---------- IKernelUi.SelectedEar
        Ear IKernelUi.SelectedEar
        {
            set
            {
                // Writing through base.SelectedEar lets the kernel change the ear the same way the
                // base class does.
                base.SelectedEar = value;
            }
        }

        // ---------- IKernelUi.ControlPanelOpen
        bool IKernelUi.ControlPanelOpen
        {
            // These explicit IKernelUi and IProcessProperties members only forward to base
            // members, so callers using the interfaces see the same state as the base class.
            get { return base.ControlPanelOpen; }
            set { base.ControlPanelOpen = value; }
        }

        // ---------- IKernelUi.Stop
        void IKernelUi.Stop()
        {
            base.Stop();
        }

        void IKernelUi.KeyDown(ref ExtKeyEventArgs e)
        {
            // The event args are passed by ref, so changes the base makes to them reach the
            // caller.
            base.KeyDown(ref e);
        }

        void IKernelUi.KeyUp(ref ExtKeyEventArgs e)
        {
            base.KeyUp(ref e);
        }

        // ---------- IProcessProperties.SelectedCurveIdForOngoingMeasurement
        int IProcessProperties.SelectedCurveIdForOngoingMeasurement
        {
            // Reads and writes the same ongoing-curve id that HandleEndMeasurement and
            // RestartMeasurement use.
            get { return base.SelectedCurveIdForOngoingMeasurement; }
            set { base.SelectedCurveIdForOngoingMeasurement = value; }
        }

        // ---------- IProcessProperties.SelectedEarForOngoingMeasurement
        Ear IProcessProperties.SelectedEarForOngoingMeasurement
        {
            get { return base.SelectedEarForOngoingMeasurement; }
            set { base.SelectedEarForOngoingMeasurement = value; }
        }
        // ---------- IProcessProperties.SelectedEar
        Ear IProcessProperties.SelectedEar
        {
            get { return base.SelectedEar; }
            set { base.SelectedEar = value; }
        }

        // ---------- IProcessProperties.ViewMode
        ViewMode IProcessProperties.ViewMode
        {
            get { return base.ViewMode; }
            set { base.ViewMode = value; }
        }

        // ---------- IProcessProperties.DeviceState
        DeviceState IProcessProperties.DeviceState
        {
            get { return base.DeviceState; }
            set { base.DeviceState = value; }
        }

        // ---------- IProcessProperties.SetSelectedCurveAndPoint
        void IProcessProperties.SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground)
        {
            base.SetSelectedCurveAndPoint(pointId, setCurveInForeground);
        }

        // ---------- IProcessProperties.LaunchProbeFitDialog
        bool IProcessProperties.LaunchProbeFitDialog(ProbeFitLaunchContext launchContext)
        {
            return base.LaunchProbeFitDialog(launchContext);
        }

        // ---------- IProcessProperties.LaunchMeasurementSettingsDialog
        void IProcessProperties.LaunchMeasurementSettingsDialog(object dataContext, Point screenPosition)
        {
            base.LaunchMeasurementSettingsDialog(dataContext, screenPosition);
        }

        // ---------- IProcessProperties.SetHistoricalDataDialogVisible
        void IProcessProperties.SetHistoricalDataDialogVisible()
        {
            base.SetHistoricalDataDialogVisible();
        }

        // ---------- IProcessProperties.GetCurvesForOneAction
        void IProcessProperties.GetCurvesForOneAction(DateTime summaryId)
        {
            base.GetCurvesForOneAction(summaryId);
        }

        // ---------- IProcessProperties.SetHistoricalCurveVisibility
        void IProcessProperties.SetHistoricalCurveVisibility(Tuple<HistoricalCurveId, bool?> checkedCurve)
        {
            base.SetHistoricalCurveVisibility(checkedCurve);
        }

        // ---------- IProcessProperties.SetActionSummaryExpanded
        void IProcessProperties.SetActionSummaryExpanded(Tuple<DateTime, bool?> expandedSummary)
        {
            base.SetActionSummaryExpanded(expandedSummary);
        }

        // ---------- IProcessProperties.SetSelectedHistoricalCurve
        void IProcessProperties.SetSelectedHistoricalCurve(Tuple<HistoricalCurveId, bool?> highlightedCurve)
        {
            base.SetSelectedHistoricalCurve(highlightedCurve);
        }

        // ---------- IProcessProperties.IsSequenceRunning
        bool IProcessProperties.IsSequenceRunning
        {
            get { return base.IsSequenceRunning; }
            // Writing false here stops HandleEndMeasurement from starting the next curve in the
            // sequence.
            set { base.IsSequenceRunning = value; }
        }

        void IProcessProperties.SetNormArea(Ear ear, double l1, double l2)
        {
            // Both levels are passed straight to the base class, which decides how the norm area
            // is set from them.
            base.SetNormArea(ear, l1, l2);
        }

        void IProcessProperties.ShowAboutDevice()
        {
            base.ShowAboutDevice();
        }

        void IProcessProperties.SetCurveComments(Tuple<Ear, int, string> comment)
        {
            base.SetCurveComments(comment);
        }
    }
}
