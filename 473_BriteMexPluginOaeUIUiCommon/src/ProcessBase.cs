/*
 * Base controller for one type of OAE data. It connects a curve view and toolbar to a
 * business-logic client and a configuration client. Both clients are created lazily on first use.
 * Per-ear curves and selections are cached in dictionaries keyed by Ear and redrawn through
 * ReloadAndUpdateAll. Events from the logic (data changes, device state, meatal response,
 * measurement end) update those caches first and then the view. Selection changes go through
 * SetSelectedCurveAndPoint, which keeps the measured and historical selections on matching points.
 * The historical-data and probe-fit dialogs share this state, and setting Active decides whether
 * the logic events are heard at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon.Properties;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Utility;
using Configuration = BriteMex.Plugin.Oae.Logic.Configuration;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// TView is the curve view and TCurve is one measured curve. Derived classes supply the view,
    /// toolbar, norm area and the point-index mapping members, and the shared selection, device and
    /// dialog flow is built on top of them.
    /// </summary>
    public abstract class ProcessBase<TView, TCurve> : ProcessBaseBase where TView : class, IView<TCurve> where TCurve : class, ICurve, new()
    {
        /// <summary>
        /// Command dispatcher for measurement actions such as abort, delete, save, remeasure and
        /// launching the probe fit dialog. Some callers cast its ReturnValue to bool, so those
        /// commands must return a bool.
        /// </summary>
        protected Commands commands;

        /// <summary>
        /// Curve index being measured; together with selectedEarForOngoingMeasurement it tells the
        /// measurement-ended and meatal-response handlers which slot to delete or draw into.
        /// </summary>
        private int selectedCurveIdForOngoingMeasurement;
        private Lazy<IBusinessLogic> logic;
        private Lazy<Configuration.IConfiguration> configuration;
        private readonly Lazy<Dictionary<int, SerializableColor>> localColorCollection;
        private readonly Lazy<OaeViewOptions> oaeViewOptions;
        private readonly Lazy<OaeMeasurementOptions> oaeMeasurementOptions;
        /// <summary>
        /// Per-ear selected point index. The constructor seeds it with -1 for both ears, and -1
        /// means no point is selected.
        /// </summary>
        private Dictionary<Ear, int> selectedPointIndex = new Dictionary<Ear, int>();
        /// <summary>
        /// Starts true for both ears, so the first SetSelectedEar for either ear triggers a full
        /// reload. Logic_DataChanged sets an ear true when it changes while hidden, and
        /// ReloadAndUpdateAll sets it false.
        /// </summary>
        private Dictionary<Ear, bool> needUpdate = new Dictionary<Ear, bool> { { Ear.Left, true }, { Ear.Right, true } };
        /// <summary>
        /// Per-ear selected curve index, seeded with -1 (none) by the constructor and corrected
        /// against the loaded curves by SetValidSelections.
        /// </summary>
        private Dictionary<Ear, int> selectedCurveId = new Dictionary<Ear, int>();
        /// <summary>
        /// Per-ear selected historical curve id, seeded with a default HistoricalCurveId.
        /// SetSelectedHistoricalCurveAndPointOnView compares it with the incoming id to decide
        /// whether to load a different historical curve.
        /// </summary>
        private Dictionary<Ear, HistoricalCurveId> selectedHistoricalCurveId = new Dictionary<Ear, HistoricalCurveId>();
        /// <summary>
        /// Logic session id seen at the last reload. It starts at -1, so the first
        /// ReloadAndUpdateAll clears the cached historical data unless the logic also reports -1.
        /// </summary>
        private int sessionId = -1;
        /// <summary>
        /// Curves by ear, then by curve index. A null value marks a slot that is about to be
        /// measured (see PrepareForStartMeasurement) or holds no curve.
        /// </summary>
        protected Dictionary<Ear, Dictionary<int, TCurve>> currentCurves = new Dictionary<Ear, Dictionary<int, TCurve>>();
        /// <summary>
        /// Historical curves chosen per ear, by historical id. SetCurrentHistoricalDpCurve fills it
        /// when a historical selection changes.
        /// </summary>
        protected Dictionary<Ear, Dictionary<HistoricalCurveId, TCurve>> currentHistoricalCurves = new Dictionary<Ear, Dictionary<HistoricalCurveId, TCurve>>();
        private ProbeFitDialog probeFitDialog;
        private HistoricalDataDialog historicalDataDialog;
        /// <summary>
        /// Cancel is the resting value. Deactivation switches it to Close for the length of the
        /// close call, so the Closed handler knows the dialog was not dismissed by the user.
        /// </summary>
        private HistoricalDataDialogResult historicalDataDialogResult = HistoricalDataDialogResult.Cancel;
        private bool isSequenceRunning;
        private Ear selectedEarForOngoingMeasurement;
        /// <summary>
        /// Null until first read or first event. The DeviceState getter then fills it from the
        /// logic, so the raw field can differ from the property, which reports Closed while the
        /// control panel is shut.
        /// </summary>
        private DeviceState? deviceState;
        private DeviceInfo deviceInfo;
        /// <summary>
        /// Visible historical curves of the selected ear, rebuilt by UpdateListOfHistoricalDpCurves
        /// and emptied when the dialog closes. GetHistoricalCurve looks curves up here only.
        /// </summary>
        private Dictionary<HistoricalCurveId, TCurve> historicalCurves;
        /// <summary>
        /// Cached historical tree: an entry per data type, then an entry per ear, then actions with
        /// their curves. It is built lazily by InstantiateHistoricalData and dropped when the logic
        /// session id changes.
        /// </summary>
        private List<HistoricalData> historicalData;

        protected Dictionary<Ear, int> SelectedPointIndex
        {
            get => selectedPointIndex;
            set => selectedPointIndex = value;
        }

        public Dictionary<Ear, bool> NeedUpdate
        {
            get => needUpdate;
            set => needUpdate = value;
        }

        protected Dictionary<Ear, int> SelectedCurveId
        {
            get => selectedCurveId;
            set => selectedCurveId = value;
        }

        protected Dictionary<Ear, HistoricalCurveId> SelectedHistoricalCurveId
        {
            get => selectedHistoricalCurveId;
            set => selectedHistoricalCurveId = value;
        }

        protected ProbeFitDialog ProbeFitDialog
        {
            get { return probeFitDialog; }
        }

        public HistoricalDataDialog HistoricalDataDialog
        {
            get { return historicalDataDialog; }
            protected set { historicalDataDialog = value; }
        }

        /// <summary>
        /// Raised with LeftEar, RightEar or NoEar whenever the controller is activated or
        /// SetSelectedEar changes the ear.
        /// </summary>
        public event EventHandler<EventArgs<EarStates>> KernelUpdateMeasurementEar;

        internal enum HistoricalDataDialogResult
        {
            Close, Cancel
        }

        protected abstract TView View { get; }

        protected abstract IToolBar ToolBar { get; }

        /// <summary>
        /// Returns the polygon of the normal area for an ear's curves. ReloadAndUpdateAll and
        /// UpdateNormArea call it with the NaN defaults, while SetNormArea passes explicit l1 and
        /// l2 levels.
        /// </summary>
        protected abstract System.Windows.Point[] GetNormArea(Ear ear, Dictionary<int, TCurve> dpGrams, double L1 = double.NaN, double L2 = double.NaN);

        protected abstract Dictionary<Ear, bool[]> CurveVisibility { get; }

        protected abstract void UpdateMeasurementProgress(int percentProgress);

        protected abstract void UpdateGuiElementsWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo);

        protected abstract void UpdateMenuItems(Dictionary<Ear, int> dpGrams);

        protected abstract void UpdateOverlaySelection();

        protected abstract string HelpKeyword { get; }

        protected abstract void SelectNextPoint(bool reverse);

        protected abstract void SetVisibilityOption(Ear ear, int index, bool value);

        protected abstract void SetSelectedHistoricalCurves(IEnumerable<HistoricalSelectionOneEar> selectedHistoricalCurves);

        /// <summary>
        /// The point-index mapping members below let a selection move between curves.
        /// FindCorrespondingPointIndex and GetTransformedPointIndex map an index from one curve
        /// onto another, and GetValidPointInCurve clamps a stored index to a usable point.
        /// </summary>
        protected abstract int FindCorrespondingPointIndex(TCurve sourceDpCurve, int pointIndex, TCurve targetDpCurve);

        public abstract OaeDataType DataType { get; }

        protected abstract int GetTransformedPointIndex(TCurve sourceDpCurve, int sourceIndex, TCurve targetDpCurve);

        protected abstract int GetNearestPointIndex(TCurve targetDpCurve, double sourceFrequency, bool reverse);

        protected abstract int GetValidPointInCurve(TCurve dpCurve, int pointIndex, bool reverse);

        protected abstract void UpdateSelectedPointXValue(BriteMex.Plugin.Oae.Common.Types.PointId pointId);

        protected abstract void HandleEndMeasurement();

        protected abstract void RestartMeasurement();

        public abstract System.Windows.Controls.UserControl FormView { get; }

        /// <summary>
        /// Resolved from the DI container on first access and reused afterwards. The constructor
        /// reads it, so the container must be able to resolve ISynchronizer before any instance is
        /// built.
        /// </summary>
        protected ISynchronizer Synchronizer
        {
            get
            {
                if (_synchronizer == null)
                    _synchronizer = BriteMex.Plugin.Oae.WcfUtility.DiContainerClass.Instance.Resolve<ISynchronizer>();
                return _synchronizer;
            }
        }

        /// <summary>
        /// The logic and configuration clients are wrapped in Lazy, so no client is created until
        /// Logic or Configuration is first read. The option objects are lazy too and pull
        /// Configuration only when first used.
        /// </summary>
        public ProcessBase()
        {
            logic = new Lazy<IBusinessLogic>(() => CreateLogic());
            configuration = new Lazy<Configuration.IConfiguration>(() => CreateConfiguration());

            oaeViewOptions = new Lazy<OaeViewOptions>(() => new OaeViewOptions(Configuration, ClientType.Client, null));
            oaeMeasurementOptions = new Lazy<OaeMeasurementOptions>(() => new OaeMeasurementOptions(Configuration, ClientType.Client, null, null));
            localColorCollection = new Lazy<Dictionary<int, SerializableColor>>(() => CreateLocalColorCollection());
            // Seeds every selection dictionary with both ears, so lookups such as
            // SelectedCurveId[ear] do not throw before the first reload.
            selectedCurveId.Add(Ear.Left, -1);
            selectedCurveId.Add(Ear.Right, -1);
            selectedHistoricalCurveId.Add(Ear.Left, new HistoricalCurveId());
            selectedHistoricalCurveId.Add(Ear.Right, new HistoricalCurveId());
            selectedPointIndex.Add(Ear.Left, -1);
            selectedPointIndex.Add(Ear.Right, -1);
            currentHistoricalCurves.Add(Ear.Left, new Dictionary<HistoricalCurveId, TCurve>());
            currentHistoricalCurves.Add(Ear.Right, new Dictionary<HistoricalCurveId, TCurve>());


            // Exceptions that reach the GUI synchronizer are reported through
            // Synchronizer_UnhandledException for as long as this instance lives.
            Synchronizer.UnhandledException += Synchronizer_UnhandledException;
        }

        /// <summary>
        /// Reloads one ear's curves and redraws everything about it. The steps are: detect a new
        /// session, fetch curves, repair selections, draw curves and norm area, refresh the
        /// historical panel, reselect the point, refresh the device state, then update menus and
        /// overlays. InvalidateOtherEar marks the opposite ear stale without reloading it.
        /// </summary>
        protected void ReloadAndUpdateAll(TView view, Ear ear, bool InvalidateOtherEar)
        {
            // A different session id means the logic now serves other data, so the cached
            // historical tree is discarded before anything is read.
            int logicSessionId = Logic.SessionId;
            if (logicSessionId != sessionId)
                ClearAllCachedSessionData();
            sessionId = logicSessionId;

            // Setting the other ear's flag makes the next SetSelectedEar for that ear reload it
            // instead of reusing its cached curves.
            if (InvalidateOtherEar)
                needUpdate[ear.GetOppositeEar()] = true;
            // The fetch must come before SetValidSelections, because a selection can only be
            // checked against the curves that are now present.
            GetAllCurves(DataType, ear);
            SetValidSelections(currentCurves[ear], ear);
            var normArea = GetNormArea(ear, currentCurves[ear]);
            view.UpdateViewAllCurves(ear, normArea, SelectedPointIndex[ear]);
            view.SetCurveVisibility(ear, CurveVisibility[ear]);
            // The last argument is false when the ear has no curves, so the view draws no norm
            // area for an empty ear.
            view.UpdateNormArea(ear, normArea, currentCurves[ear].Count == 0 ? false : true);
            // Historical curves and their panel follow SelectedEar rather than the ear being
            // reloaded, because the historical list is only built for the selected ear.
            view.UpdateViewAllHistoricalCurves(SelectedEar, historicalCurves, SelectedPointIndex[SelectedEar]);
            view.UpdateVisibilityForHistoricalDataPanel(SelectedEar, HistoricalDataVisible);
            view.SelectLegendDataTabItem(ear, currentCurves[ear].Count == 0 ? false : true);
            SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], SelectedPointIndex[SelectedEar], SelectedEar), true, view);
            needUpdate[ear] = false;
            // With the dialog open, the historical tree is merged with any new actions, and the
            // dialog is re-bound and resized from the view options.
            if (historicalDataDialog != null)
            {
                InstantiateHistoricalData();
                historicalDataDialog.RefreshDataContext();
                historicalDataDialog.Width = oaeViewOptions.Value.Width;
                historicalDataDialog.Height = oaeViewOptions.Value.Height;
            }
            // Device info and state are re-read from the logic and pushed through the DeviceState
            // setter, which also refreshes the GUI and may run the calibration check.
            DeviceInfo = Logic.GetDeviceInfo();
            DeviceState = Logic.DeviceState;

            UpdateGuiElementsWithDeviceState(DeviceState, DeviceInfo);
            UpdateMenuItems(SelectedCurveId);
            UpdateOverlaySelection();
        }

        /// <summary>
        /// Drops the historical tree so InstantiateHistoricalData rebuilds it from the new session.
        /// </summary>
        private void ClearAllCachedSessionData()
        {
            historicalData = null;
        }

        /// <summary>
        /// Replaces currentCurves[ear] with the logic's curve container for this data type. A
        /// missing container, content or AllData leaves the ear with an empty dictionary instead.
        /// </summary>
        private void GetAllCurves(OaeDataType dataType, Ear ear)
        {
            // DateTime.MaxValue is passed as the time argument, where GetCurvesForOneAction passes
            // an action's timestamp.
            OaeDataContainer dataContainer = Logic.GetAllCurves(dataType, ear, DateTime.MaxValue);

            if (dataContainer == null || dataContainer.Content == null)
            {
                currentCurves[ear].Clear();
                return;
            }
            // Content is typed as object; a Content of another type throws InvalidCastException
            // here.
            if (((CurveContainer<TCurve>)dataContainer.Content).AllData == null)
            {
                currentCurves[ear].Clear();
                return;
            }
            // The dictionary from the container is stored as is, so later writes to
            // currentCurves[ear] go into that same object.
            currentCurves[ear] = ((CurveContainer<TCurve>)dataContainer.Content).AllData;
        }

        /// <summary>
        /// Shows the exception dialog only if no earlier handler marked the exception handled. It
        /// then marks it handled, so the same exception is shown once.
        /// </summary>
        private void Synchronizer_UnhandledException(object sender, SynchronizerExceptionEventArgs e)
        {
            if (!e.RefHandle.Handled)
                ExceptionHandler.ShowExceptionDialog(e.Exception, true, new Guid?());
            e.RefHandle.Handled = true;
        }

        protected IBusinessLogic Logic => logic.Value;

        /// <summary>
        /// Builds the logic client on first access of Logic. Event listeners are attached here only
        /// if the controller is already active; otherwise the Active setter attaches them when
        /// activated.
        /// </summary>
        IBusinessLogic CreateLogic()
        {
            LogicClient logicClient = new LogicClient(GetType());
            if (active)
                AddLogicEventListeners(logicClient);
            logicClient.Initialized = true;
            return logicClient;
        }

        /// <summary>
        /// Does nothing when the lazy client was never created, so disposing an unused controller
        /// does not open a connection just to close it.
        /// </summary>
        void DestroyLogic(Lazy<IBusinessLogic> lazyLogic)
        {
            if (!lazyLogic.IsValueCreated)
                return;

            var logic = lazyLogic.Value;
            RemoveLogicEventListeners(logic);
            logic.Dispose();
        }

        /// <summary>
        /// The connection-lost subscription casts to LogicClient, so any logic passed here must be
        /// a LogicClient.
        /// </summary>
        protected virtual void AddLogicEventListeners(IBusinessLogic logic)
        {
            logic.DeviceStateChanged += logic_DeviceStateChanged;
            logic.MeatalResponseChanged += logic_MeatalResponseChanged;
            logic.DataChanged += Logic_DataChanged;
            logic.MeasurementEnded += Logic_MeasurementEnded;
            logic.UnhandledExceptionOccured += logic_UnhandledExceptionOccured;
            logic.MeasurementProgressChanged += logic_MeasurementProgressChanged;
            ((LogicClient)logic).ServerConnectionLost += Logic_ServerConnectionLost;
        }

        /// <summary>
        /// Recovery after the data server drops: the current client is disposed and the lazy is
        /// replaced, so the next Logic access builds a new client through CreateLogic.
        /// </summary>
        private void Logic_ServerConnectionLost(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteWarning("Data Server Connection Lost");
            Logic.Dispose();
            logic = new Lazy<IBusinessLogic>(() => CreateLogic());
            OdsTrace.Instance.WriteVerbose("Configuration recreated");
            // Reading Logic here creates the new client. If it does not report itself initialized,
            // the user is told to restart and the failure is tracked; otherwise the automatic
            // recovery is tracked.
            if (!((IServerSurveilance)Logic).Initialized)
            {
                TrackingAnalyst.Instance.TrackFeature("OaeLogicServiceFailure.MustRestart");
                OdsTrace.Instance.WriteError("Logic State is lost. Presumably because the server has been stopped or restarted");
                ExceptionHandler.ShowWarningDialogWpf("An ZalriVio component has failed. You must close down ZalriVio. You will be prompted to save data. Please start ZalriVio again to continue your work..", new Guid(), MessageBoxButton.OK);
            }
            else
                TrackingAnalyst.Instance.TrackFeature("OaeLogicServiceFailure.Autorecovered");
        }
        /// <summary>
        /// Mirrors AddLogicEventListeners, including the LogicClient cast, so a client can be
        /// detached before disposal or deactivation.
        /// </summary>
        protected virtual void RemoveLogicEventListeners(IBusinessLogic logic)
        {
            logic.DeviceStateChanged -= logic_DeviceStateChanged;
            logic.MeatalResponseChanged -= logic_MeatalResponseChanged;
            logic.DataChanged -= Logic_DataChanged;
            logic.MeasurementEnded -= Logic_MeasurementEnded;
            logic.UnhandledExceptionOccured -= logic_UnhandledExceptionOccured;
            logic.MeasurementProgressChanged -= logic_MeasurementProgressChanged;
            ((LogicClient)logic).ServerConnectionLost -= Logic_ServerConnectionLost;
        }

        void logic_UnhandledExceptionOccured(object sender, EventArgs<Exception> e)
        {
            ExceptionHandler.ShowExceptionDialog(e.Value);
        }

        /// <summary>
        /// Handles one curve added, modified, cleared, deleted or reordered in the logic. Changes
        /// to other data types are ignored.
        /// </summary>
        private void Logic_DataChanged(object sender, EventArgs<CurveId, ModifyAction> e)
        {
            OdsTrace.Instance.WriteVerbose($"Logic_DataChanged ({e.Value1.ToString()})");
            if (e.Value.DataType != DataType)
                return;

            ModifyAction action = e.Value1;
            Ear ear = e.Value.Ear;
            int curveIx = e.Value.CurveIx;
            // The cached curve for the changed index is refreshed before the switch, so every
            // branch draws from the logic's current copy. If the logic returns nothing, that slot
            // holds null.
            currentCurves[ear][curveIx] = GetCurve(ear, curveIx);

            switch (action)
            {
                // After an add, the slot's old drawing is cleared and SelectAnotherCurve moves the
                // selection to the curve the view proposes.
                case ModifyAction.Add:
                    View.ClearCurve(ear, curveIx);
                    SelectAnotherCurve(ear);
                    break;
                // A modified curve can shift the norm area, so the area is redrawn before the
                // curve itself.
                case ModifyAction.Modify:
                    View.UpdateNormArea(ear, GetNormArea(ear, currentCurves[ear]));
                    View.UpdateViewOneCurve(ear, currentCurves[ear][curveIx], curveIx, SelectedPointIndex[ear]);
                    break;
                case ModifyAction.Clear:
                    View.ClearAll(ear);
                    break;
                case ModifyAction.Delete:
                    // data could've been deleted for instance when user cancels a remeasurement
                    if (SelectedEar == ear || ViewMode == ViewMode.BinauralCombi)
                        ReloadAndUpdateAll(View, ear, false);
                    else
                        needUpdate[ear] = true;
                    break;
                // Reordering makes all curve slots visible first. The ear is then reloaded right
                // away if it is on screen, or only marked stale if it is hidden.
                case ModifyAction.Reorder:
                    SetAllCurveVisible(View, ear);
                    if (SelectedEar == ear || ViewMode == ViewMode.BinauralCombi)
                        ReloadAndUpdateAll(View, ear, false);
                    else
                        needUpdate[ear] = true;
                    break;
            }
        }

        /// <summary>
        /// Reacts to the end of a measurement of this data type. Each failure status shows its own
        /// warning or dialog. Unless a BadCurveDetected restart returns early, every path ends by
        /// saving the current curve and calling HandleEndMeasurement.
        /// </summary>
        protected virtual void Logic_MeasurementEnded(object sender, EventArgs<MeasurementStatus, OaeDataType> e)
        {
            if (e.Value1 != DataType)
                return;

            // The zoom is reset on the ear that was measured, which can differ from the ear now
            // selected.
            View.ResetZoom(SelectedEarForOngoingMeasurement);

            OdsTrace.Instance.WriteVerbose(String.Format("Logic_MeasurementEnded"));
            if (e.Value == MeasurementStatus.NoLicense)
            {
                ExceptionHandler.ShowWarningDialogWpf((string)StringResources.strNoLicenseDP);
                View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
            }
            else if (e.Value == MeasurementStatus.OpenCircuit)
            {
                ExceptionHandler.ShowWarningDialogWpf((string)StringResources.strDeviceErrorOccured);
                View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
            }
            else if (e.Value == MeasurementStatus.Aborted)
            {
                // An aborted measurement deletes the partly filled curve slot through the command
                // dispatcher before the save at the end runs.
                commands.Execute(new CommandDescriptor(CommandId.DeleteCurve, new CurveId(DataType, SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement)));

                View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
            }


            else if (e.Value == MeasurementStatus.BadCalibration)
            {
                // On bad calibration the probe fit dialog is offered. Accepting restarts the
                // measurement. Declining during a sequence ends the sequence, while a single
                // measurement simply continues to the save below.
                if (IsSequenceRunning == true)
                {
                    if ((bool)commands.Execute(new CommandDescriptor(CommandId.LaunchProbeFitDialog, ProbeFitLaunchContext.Sequence)).ReturnValue)
                        RestartMeasurement();
                    else
                        IsSequenceRunning = false;
                }
                else
                {
                    if ((bool)commands.Execute(new CommandDescriptor(CommandId.LaunchProbeFitDialog, ProbeFitLaunchContext.SingleMeasurement)).ReturnValue)
                        RestartMeasurement();
                }
            }
            else if (e.Value == MeasurementStatus.BadCurveDetected)
            {
                // A bad curve offers the probe fit dialog only while the controller is active.
                // Accepting restarts and returns, so the save below is skipped. If the controller
                // is inactive during a sequence, the sequence stops.
                if (IsSequenceRunning == true)
                {
                    if (Active)
                    {
                        if ((bool)commands.Execute(new CommandDescriptor(CommandId.LaunchProbeFitDialog, ProbeFitLaunchContext.SequenceMeasurementEnd)).ReturnValue)
                        {
                            RestartMeasurement();
                            return;
                        }
                    }
                    else
                        IsSequenceRunning = false;
                }
                else
                {
                    if (Active)
                    {
                        if ((bool)commands.Execute(new CommandDescriptor(CommandId.LaunchProbeFitDialog, ProbeFitLaunchContext.SingleMeasurementEnd)).ReturnValue)
                        {
                            RestartMeasurement();
                            return;
                        }
                    }
                }
            }

            // Reached for success and for every status not handled above, and also after a
            // BadCalibration restart, since that branch has no early return.
            commands.Execute(new CommandDescriptor(CommandId.SaveCurrentCurve));
            HandleEndMeasurement();

        }

        /// <summary>
        /// Guard flag that drops meatal responses arriving while the probe fit dialog is still
        /// processing the previous one.
        /// </summary>
        protected bool InsideLiveUpdate { get; set; }


        /// <summary>
        /// While the probe fit dialog is open, responses go to it and reentrant calls are dropped,
        /// with the finally block clearing the flag. Without the dialog, a response is drawn into
        /// the measured curve only while calibrating or measuring.
        /// </summary>
        void logic_MeatalResponseChanged(object sender, EventArgs<MeatalResponse> e)
        {
            OdsTrace.Instance.WriteVerbose(String.Format("logic_MeatalResponseChanged"));
            
            if (ProbeFitDialog != null)
            {
                if (InsideLiveUpdate)
                    return;

                InsideLiveUpdate = true;
                try
                {
                    ProbeFitDialog.Update(0, e.Value);
                }
                finally
                {
                    InsideLiveUpdate = false;
                }
            }
            else if (DeviceState == DeviceState.Calibrating || DeviceState == DeviceState.Measuring)
            {
                View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, e.Value, SelectedCurveIdForOngoingMeasurement, false);
            }
        }

        /// <summary>
        /// On the change from Idle to HWConnected the device info is re-read first, so the
        /// DeviceState setter and its calibration check see the newly connected device. It compares
        /// the raw field, not the property.
        /// </summary>
        private void logic_DeviceStateChanged(object sender, EventArgs<DeviceState> e)
        {
            if (deviceState == DeviceState.Idle && e.Value == DeviceState.HWConnected)
            {
                DeviceInfo = Logic.GetDeviceInfo();
            }
            DeviceState = e.Value;
        }

        private void logic_MeasurementProgressChanged(object sender, EventArgs<int> e)
        {
            UpdateMeasurementProgress(e.Value);
        }

        bool active;

        /// <summary>
        /// Activation reloads the view from the options and attaches logic listeners. Deactivation
        /// detaches them, aborts any operation, clears the measuring slots and closes the
        /// historical dialog.
        /// </summary>
        public virtual bool Active
        {
            get { return active; }
            set
            {
                // The flag is stored before the early return, so a logic client created later via
                // CreateLogic sees it and attaches listeners itself.
                active = value;
                if (!logic.IsValueCreated)
                    return;

                if (value)
                {
                    // Ear, view mode and historical visibility are reloaded from the view options
                    // on each activation, overwriting the cached values.
                    selectedEar = SelectedEarInOptions;
                    viewMode = oaeViewOptions.Value.ViewMode;
                    historicalDataVisible = oaeViewOptions.Value.HistoricalDataVisibility;
                    if (KernelUpdateMeasurementEar != null)
                    {
                        EarStates earState = EarStates.NoEar;
                        if (SelectedEar == Ear.Left)
                            earState = EarStates.LeftEar;
                        if (SelectedEar == Ear.Right)
                            earState = EarStates.RightEar;
                        KernelUpdateMeasurementEar(this, new EventArgs<EarStates>(earState));
                    }

                    View.SetLegendEnabledState(Ear.Left, true);
                    View.SetLegendEnabledState(Ear.Right, true);

                    View.ResetZoom(Ear.Right);
                    View.ResetZoom(Ear.Left);
                    // Both ears are reloaded, the selected one first, so both graphs are current
                    // whatever the view mode.
                    ReloadAndUpdateAll(View, SelectedEar, false);
                    ReloadAndUpdateAll(View, SelectedEar.GetOppositeEar(), false);

                    // Reopens the historical dialog when its visibility flag was still set. The
                    // flag survives deactivation because that close uses the Close result.
                    if (HistoricalDataVisible && historicalDataDialog == null)
                    {
                        LaunchHistoricalDataDialog();
                    }

                    ToolBar.SelectedEar = SelectedEar.GetEarstates(ViewMode);
                    UpdateOverlaySelection();

                    // Listeners are attached only after the reload, so logic events are not
                    // handled while the view is being rebuilt.
                    AddLogicEventListeners(logic.Value);
                }
                else
                {
                    // Listeners are detached before the abort, so the logic's reaction to the
                    // abort is not handled by this inactive controller.
                    RemoveLogicEventListeners(logic.Value);

                    commands.Execute(new CommandDescriptor(CommandId.AbortOperation));
                    // needed for the case when the measurement is aborted
                    View.ClearCurve(Ear.Left, 0, true);
                    View.ClearCurve(Ear.Right, 0, true);
                    // With the result set to Close, historicalDataDialog_Closed keeps
                    // HistoricalDataVisible as given here instead of clearing it. The result is
                    // then reset to Cancel for user-initiated closes.
                    if (historicalDataDialog != null)
                    {
                        historicalDataDialogResult = HistoricalDataDialogResult.Close;
                        CloseHistoricalDataDialogAndUpdateIsVisible(historicalDataDialog.IsVisible);
                        historicalDataDialogResult = HistoricalDataDialogResult.Cancel;
                    }
                }
            }
        }



        public void CloseHistoricalDataDialogAndUpdateIsVisible(bool isVisible)
        {
            /* We have to update the HistoricalDataVisible directly, instead of update it with HistoricalDataDialog_Closed method.
             * By doing it also from the dialog closed method we make sure that we get the last value on HistoricalDataVisible.
             * */
            HistoricalDataVisible = isVisible;
            if(historicalDataDialog != null)
                historicalDataDialog.Close();
        }

        /// <summary>
        /// Reports Closed whenever the control panel is shut, whatever the device reports.
        /// Otherwise it fetches the state from the logic once and then returns the cached value.
        /// </summary>
        public DeviceState DeviceState
        {
            get
            {
                if (!ControlPanelOpen)
                    return DeviceState.Closed;
                if (!deviceState.HasValue)
                    deviceState = Logic.DeviceState;

                return deviceState.Value;
            }
            set
            {
                // Computed before the field is overwritten, because it compares the old state. The
                // calibration check runs only on a change into HWConnected with the panel open and
                // no check done yet; a change to Closed clears that done flag.
                bool checkCalibrationNeeded = value == DeviceState.HWConnected && deviceState != DeviceState.HWConnected && ControlPanelOpen && !calibrationHasBeenChecked;

                deviceState = value;
                OdsTrace.Instance.WriteVerbose($"DpProcessBase DeviceState updated: {deviceState.ToString()} ");
                UpdateGuiElementsWithDeviceState(value, DeviceInfo);
                UpdateMenuItems(SelectedCurveId);
                if (deviceState == DeviceState.Closed)
                    calibrationHasBeenChecked = false;
                if (checkCalibrationNeeded)
                    CheckCalibration();
            }
        }

        /// <summary>
        /// Fetched from the logic on first use and replaced by the device-state handlers and
        /// ReloadAndUpdateAll.
        /// </summary>
        DeviceInfo DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                    deviceInfo = Logic.GetDeviceInfo();
                return deviceInfo;
            }
            set { deviceInfo = value; }
        }

        public void Stop()
        {
            commands.Execute(new CommandDescriptor(CommandId.StopMeasurement));
        }

        bool controlPanelOpen;

        /// <summary>
        /// Opening the panel, going from false to true, runs the calibration check if it has not
        /// yet run. Every set refreshes the GUI, because the DeviceState getter depends on this
        /// flag.
        /// </summary>
        public bool ControlPanelOpen
        {
            get { return controlPanelOpen; }
            set
            {
                bool checkCalibrationNeeded = value && !controlPanelOpen && !calibrationHasBeenChecked;

                controlPanelOpen = value;
                UpdateGuiElementsWithDeviceState(DeviceState, DeviceInfo);
                UpdateMenuItems(SelectedCurveId);
                if (checkCalibrationNeeded)
                    CheckCalibration();
            }
        }

        /// <summary>
        /// Runs only with the panel open and the device connected, and marks the check as done. A
        /// calibration date more than one year old shows the expiry warning; otherwise that warning
        /// is enabled again.
        /// </summary>
        void CheckCalibration()
        {
            if (controlPanelOpen && DeviceState == DeviceState.HWConnected)
            {
                // For example, a probe calibrated thirteen months ago has a calibration date plus
                // one year that lies a month in the past, so the warning shows both its
                // calibration date and that expiry date.
                if (DeviceInfo.CalibrationDate.AddYears(1) < DateTime.Now)
                {
                    ExceptionHandler.ShowWarningDialog(probeCalibrationWarningId, String.Format(StringResources.strCalibrationExpired, DeviceInfo.CalibrationDate.ToShortDateString(), DeviceInfo.CalibrationDate.AddYears(1).ToShortDateString()));
                }
                else
                {
                    ExceptionHandler.EnableWarning(probeCalibrationWarningId);
                }
                calibrationHasBeenChecked = true;
            }
        }
        
        public Ear SelectedEarForOngoingMeasurement
        {
            get { return selectedEarForOngoingMeasurement; }
            set { selectedEarForOngoingMeasurement = value; }
        }
        
        public int SelectedCurveIdForOngoingMeasurement
        {
            get { return selectedCurveIdForOngoingMeasurement; }
            set { selectedCurveIdForOngoingMeasurement = value; }
        }

        /// <summary>
        /// Returns null when the ear has no selection or the selected index is not a key in
        /// currentCurves; a stored null slot is also returned as null.
        /// </summary>
        protected TCurve SelectedCurve(Ear ear)
        {
            if (!currentCurves[ear].ContainsKey(SelectedCurveId[ear]))
                return null;

            return currentCurves[ear][SelectedCurveId[ear]];
        }

        public TCurve CurrentCurve => SelectedCurve(SelectedEar);

        public TCurve CurrentHistoricalCurve => currentHistoricalCurve;

        TCurve currentHistoricalCurve;

        /// <summary>
        /// Left and Right move the selected point backwards and forwards, and Up and Down move to
        /// the previous or next curve. Handled is set only for these four keys.
        /// </summary>
        public void KeyDown(ref ExtKeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    SelectNextPoint(true);
                    e.Handled = true;
                    break;
                case Keys.Right:
                    SelectNextPoint(false);
                    e.Handled = true;
                    break;
                case Keys.Up:
                    SelectNextCurve(true);
                    e.Handled = true;
                    break;
                case Keys.Down:
                    SelectNextCurve(false);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The Apps key opens the view's context menu for the selected ear; the event counts as
        /// handled only if the view reports it showed one.
        /// </summary>
        public void KeyUp(ref ExtKeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            if (keyCode == Keys.Apps)
                e.Handled = ShowContextMenu();
        }

        /// <summary>
        /// Fills a device dialog from fresh device info. It tests the raw deviceState field, so an
        /// unread state of null is treated as not Closed.
        /// </summary>
        public void ShowAboutDevice()
        {
            var deviceInfo = Logic.GetDeviceInfo();

            string capability = StringResources.strNA;

            var dialog = new AboutDevice();

            // When the device is Closed, the name, capability, serial number and calibration date
            // are replaced by not-connected or not-available texts.
            dialog.DeviceDisplayName = deviceState == DeviceState.Closed ? StringResources.StrDeviceNotConnected : deviceInfo.DisplayName;
            if (deviceState != DeviceState.Closed)
            {
                if (deviceInfo.DeviceCapability == DeviceCapability.Both)
                    capability = StringResources.strDPandTE;
                else if (deviceInfo.DeviceCapability == DeviceCapability.DP)
                    capability = StringResources.strDP;
                else if (deviceInfo.DeviceCapability == DeviceCapability.TE)
                    capability = StringResources.strTE;
                else
                    capability = StringResources.strNone;
            }


            dialog.AddDevInfo(StringResources.strCapability, capability);
            dialog.AddDevInfo(StringResources.strSerialNumber, deviceState == DeviceState.Closed ? StringResources.strNA : deviceInfo.SerialNo);
            dialog.AddDevInfo(StringResources.strCalibrationDate, deviceState == DeviceState.Closed ? StringResources.strNA : deviceInfo.CalibrationDate.ToShortDateString());
            // The firmware, DSP and interface DLL versions are read from the device info whatever
            // the device state.
            dialog.AddDevInfo(StringResources.strFirmwareVersion, deviceInfo.FirmwareVersion);
            dialog.AddDevInfo(StringResources.strDSPFirmwareVersion, deviceInfo.DSPFileVersion);
            dialog.AddDevInfo(StringResources.strInterfaceDLLVersion, deviceInfo.InterfaceDllVersion);

            dialog.Show();
        }
        
        private bool ShowContextMenu()
        {
            return View.ShowContextMenu(SelectedEar);
        }
        /// <summary>
        /// Asks the view for the neighbouring curve in the chosen direction and moves the selection
        /// only if the index actually changes, carrying the point over to the new curve.
        /// </summary>
        protected void SelectNextCurve(bool reverse)
        {
            var nextCurveIx = View.GetNextSelectedCurve(SelectedEar, false, reverse);
            if (nextCurveIx != SelectedCurveId[SelectedEar])
            {
                SetSelectedCurve(SelectedEar, nextCurveIx, SelectedPointIndex[SelectedEar]);
            }
        }

        /// <summary>
        /// Decides whether stepping from currentX should land on the historical curve's next point
        /// instead of the measured curve's. An x value of 0 means that curve has no next point. If
        /// only the historical curve has one, the historical one is used.
        /// </summary>
        protected bool DecideWhetherToUseHistorical(bool reverse, double currentX, double nextPointX, double nextHistoricalPointX)
        {
            bool decisionResult = false;

            // Reverse mirrors the forward rules: with both candidates below currentX the nearer,
            // larger one wins; a historical point below currentX beats a measured one that is not;
            // with both above, the historical one wins only when it is the larger.
            if (reverse)
            {
                if (nextHistoricalPointX != 0)
                {
                    if (nextPointX != 0)
                    {
                        if (nextHistoricalPointX < currentX && nextPointX < currentX)
                        {
                            if (nextHistoricalPointX > nextPointX)
                            {
                                decisionResult = true;
                            }
                        }
                        else if (nextHistoricalPointX < currentX)
                        {
                            decisionResult = true;
                        }
                        else if (nextHistoricalPointX > nextPointX && nextPointX > currentX)
                        {
                            decisionResult = true;
                        }
                    }
                    else
                    {
                        decisionResult = true;
                    }
                }
            }
            else
            {
                // Forward example: currentX 1000, nextPointX 1500, nextHistoricalPointX 1200. Both
                // lie ahead and 1200 is nearer, so the historical point is used. With the
                // historical value at 1700 instead, the measured point is used.
                if (nextHistoricalPointX != 0)
                {
                    if (nextPointX != 0)
                    {
                        if (nextHistoricalPointX > currentX && nextPointX > currentX)
                        {
                            if (nextHistoricalPointX < nextPointX)
                            {
                                decisionResult = true;
                            }
                        }
                        else if (nextHistoricalPointX > currentX)
                        {
                            decisionResult = true;
                        }
                        else if (nextHistoricalPointX < nextPointX && nextPointX < currentX)
                        {
                            decisionResult = true;
                        }
                    }
                    else
                    {
                        decisionResult = true;
                    }
                }
            }
            
            return decisionResult;
        }

        /// <summary>
        /// Moves the selection to the view's choice after the current curve was removed or hidden.
        /// A result of -1 means no selectable curve, so the selection for that ear is cleared to
        /// curve -1 and point -1.
        /// </summary>
        void SelectAnotherCurve(Ear ear)
        {
            var nextCurveIx = View.GetNextSelectedCurve(ear, true, false);
            if (nextCurveIx == -1)
            {
                SetSelectedCurveAndPoint(new PointId(-1, -1, ear), true);
            }
            else
            {
                SetSelectedCurve(ear, nextCurveIx, SelectedPointIndex[ear]);
                UpdateNormArea(ear);
            }
        }

        /// <summary>
        /// Carries the point across curves by mapping the index from CurrentCurve, the selected
        /// ear's curve, onto the target curve.
        /// </summary>
        private void SetSelectedCurve(Ear ear, int nextCurveIx, int pointIndex)
        {
            var nextCurve = GetCurve(ear, nextCurveIx);
            var nextPointIndex = GetTransformedPointIndex(CurrentCurve, pointIndex, nextCurve);
            SetSelectedCurveAndPoint(new PointId(nextCurveIx, nextPointIndex, ear), true);
        }


        /// <summary>
        /// Redraws the norm area with explicit l1 and l2 levels instead of the defaults used
        /// elsewhere.
        /// </summary>
        public void SetNormArea(Ear ear, double l1, double l2)
        {
            View.UpdateNormArea(ear, GetNormArea(ear, currentCurves[ear], l1, l2));
        }

        /// <summary>
        /// Covers curve slots 0 to 5, the same six slots that CreateLocalColorCollection gives
        /// colours.
        /// </summary>
        protected void SetAllCurveVisible(TView view, Ear ear)
        {
            for (int i = 0; i < 6; i++)
            {
                SetVisibilityOption(ear, i, true);
            }
        }

        /// <summary>
        /// Clicking a curve is ignored while calibrating or measuring, so the selection cannot
        /// leave the curve being filled.
        /// </summary>
        void view_CurveSelected(object sender, EventArgs<Ear, int> e)
        {
            Ear ear = e.Value;
            var curveId = e.Value1;
            
            if (DeviceState == DeviceState.Calibrating || DeviceState == DeviceState.Measuring)
            {
                return;
            }

            SetSelectedCurve(ear, curveId, SelectedPointIndex[ear]);
        }

        void view_CurveVisibilityChanged(object sender, EventArgs<Ear, int, bool> e)
        {
            Ear ear = e.Value;
            int curveIdx = e.Value1;
            bool isVisible = e.Value2;
            SetVisibilityOption(ear, curveIdx, isVisible);
        }

        /// <summary>
        /// Only the option is written here. The cached selectedEar is overwritten from the option
        /// when the controller is next activated.
        /// </summary>
        protected void controlPanel_CurrentMeasurementEar_Changed(object sender, EventArgs<Ear> e)
        {
            SelectedEarInOptions = e.Value;
        }
        private Ear? selectedEar;
        ViewMode? viewMode;


        public Ear SelectedEarInOptions
        {
            get { return oaeViewOptions.Value.SelectedEar; }
            set { oaeViewOptions.Value.SelectedEar = value; }
        }

        /// <summary>
        /// Falls back to the stored option until a value is cached. Setting a different ear aborts
        /// any running operation before both the cache and the option are updated.
        /// </summary>
        public Ear SelectedEar
        {
            get
            {
                if (!selectedEar.HasValue)
                    selectedEar = SelectedEarInOptions;
                return selectedEar.Value;
            }
            set
            {
                if (selectedEar != value)
                {
                    commands.Execute(new CommandDescriptor(CommandId.AbortOperation));
                }

                selectedEar = value;
                SelectedEarInOptions = value;
            }
        }

        /// <summary>
        /// Switches the displayed ear, as used by the EarViewMode configuration change. Besides
        /// aborting, it refreshes the historical dialog, notifies the kernel, and either reloads
        /// both ears or redraws the cached state.
        /// </summary>
        protected virtual void SetSelectedEar(Ear value)
        {
            // The cached ear is null until first read, so a first call here aborts even if the
            // value matches the option.
            if (selectedEar != value)
                commands.Execute(new CommandDescriptor(CommandId.AbortOperation));


            selectedEar = value;
            View.SelectedEar = value;
            if (historicalDataDialog != null)
            {
                InstantiateHistoricalData();
                historicalDataDialog.RefreshDataContext();
                UpdateListOfHistoricalDpCurves();
                historicalDataDialog.Width = oaeViewOptions.Value.Width;
                historicalDataDialog.Height = oaeViewOptions.Value.Height;
            }
            if (KernelUpdateMeasurementEar != null)
            {
                EarStates earState = EarStates.NoEar;
                if (value == Ear.Left)
                    earState = EarStates.LeftEar;
                if (value == Ear.Right)
                    earState = EarStates.RightEar;
                KernelUpdateMeasurementEar(this, new EventArgs<EarStates>(earState));
            }

            // A stale ear is reloaded together with its opposite. Otherwise only the historical
            // panel, the selection, the device GUI and the menus are redrawn from cached data.
            if (NeedUpdate[value])
            {
                ReloadAndUpdateAll(View, value, false);
                ReloadAndUpdateAll(View, value.GetOppositeEar(), false);
            }
            else
            {
                View.UpdateViewAllHistoricalCurves(SelectedEar, historicalCurves, SelectedPointIndex[SelectedEar]);
                View.UpdateVisibilityForHistoricalDataPanel(SelectedEar, HistoricalDataVisible);
                SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], SelectedPointIndex[SelectedEar], SelectedEar), true);
                UpdateGuiElementsWithDeviceState(DeviceState, DeviceInfo);
                UpdateMenuItems(SelectedCurveId);
            }
        }

        /// <summary>
        /// Cached value backed by the view options: read from them on first use, and written
        /// through to them on every set.
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                if (!viewMode.HasValue)
                    viewMode = oaeViewOptions.Value.ViewMode;
                return viewMode.Value;
            }
            set
            {
                viewMode = value;
                oaeViewOptions.Value.ViewMode = value;
            }
        }

        /// <summary>
        /// Tracks a feature usage only when the mode differs from the cached value. It then pushes
        /// the mode to the view and recomputes the toolbar's ear buttons for it.
        /// </summary>
        protected void SetViewMode(ViewMode viewMode)
        {
            if (viewMode != this.viewMode)
            {
                TrackingAnalyst.Instance.TrackFeature(string.Format("OaeBinauralMonauralView.{0}.{1}", (object)this.DataType, viewMode.ToString()));
            }
            
            View.ViewMode = viewMode;

            ToolBar.SelectedEar = SelectedEar.GetEarstates(viewMode);
        }

        public DualGraphView DualGraphViewInOptions
        {
            get { return oaeViewOptions.Value.DualGraphView; }
            set { oaeViewOptions.Value.DualGraphView = value; }
        }

        private DualGraphView? dualGraphView;

        /// <summary>
        /// Same lazy pattern as ViewMode: read from the options once, and written through to them
        /// on every set.
        /// </summary>
        public DualGraphView DualGraphView
        {
            get
            {
                if (!dualGraphView.HasValue)
                    dualGraphView = DualGraphViewInOptions;
                return dualGraphView.Value;
            }
            set
            {
                dualGraphView = value;
                DualGraphViewInOptions = value;
            }
        }

        /// <summary>
        /// Applies a dual graph layout from configuration to the view and to the toolbar's ear
        /// toggle buttons.
        /// </summary>
        protected void SetDualGraphView(DualGraphView dualGraphView)
        {
            View.DualGraphView = dualGraphView;

            ToolBar.UpdateToggleEarViewButtons(dualGraphView);
        }

        /// <summary>
        /// Point clicks are ignored while measuring. A click carrying a Remeasure action starts a
        /// remeasure of that point, and the point is then selected as usual.
        /// </summary>
        void view_DpPointSelected(object sender, EventArgs<PointId> e)
        {
            
            if (DeviceState == DeviceState.Calibrating || DeviceState == DeviceState.Measuring)
            {
                // Making it impossible to select a point while measuring
                return;
            }
            if (e.Value is PointActionId)
            {
                PointActionId pActionId = e.Value as PointActionId;

                if (pActionId.PointAction == PointAction.Remeasure)
                {
                    commands.Execute(new CommandDescriptor(CommandId.RemeasureDpPoint, pActionId, true));
                }
            }
            SetSelectedCurveAndPoint(e.Value);
        }
       
        /// <summary>
        /// The comment is written and then read back from the logic, so the view shows what the
        /// logic stored rather than the text that was sent.
        /// </summary>
        public void SetCurveComments(Tuple<Ear, int, string> comment)
        {
            Logic.SetCurveComment(new CurveId(DataType, comment.Item1, comment.Item2), comment.Item3);
            var newComment = Logic.GetCurveComment(new CurveId(DataType, comment.Item1, comment.Item2));
            View.UpdateCurveComment(comment.Item1, comment.Item2, newComment);
        }

        /// <summary>
        /// Hooks point, curve and visibility events of a view; RemoveViewEventListeners undoes
        /// exactly these three subscriptions.
        /// </summary>
        protected virtual void AddViewEventListeners(TView view)
        {
            view.PointSelected += view_DpPointSelected;
            view.CurveSelected += view_CurveSelected;
            view.CurveVisibilityChanged += view_CurveVisibilityChanged;
        }

        protected virtual void RemoveViewEventListeners(TView view)
        {
            view.PointSelected -= view_DpPointSelected;
            view.CurveSelected -= view_CurveSelected;
            view.CurveVisibilityChanged -= view_CurveVisibilityChanged;
        }

        public bool IsSequenceRunning
        {
            get
            {
                return isSequenceRunning;
            }

            set
            {
                isSequenceRunning = value;

            }
        }

        /// <summary>
        /// Built once on first access and then reused for the probe fit dialog's colours.
        /// </summary>
        protected Dictionary<int, SerializableColor> LocalColorCollection
        {
            get
            {
                return localColorCollection.Value;
            }
        }

        /// <summary>
        /// Copies colours 0 to 5 from OaeViewOptions.CurveColors, so that list needs at least six
        /// entries.
        /// </summary>
        internal Dictionary<int, SerializableColor> CreateLocalColorCollection()
        {
            var localcolors = new Dictionary<int, SerializableColor>();
            for (int i = 0; i < 6; i++)
            {
                localcolors.Add(i, OaeViewOptions.CurveColors[i]);
            }
            return localcolors;
        }

        private ISynchronizer _synchronizer;

        protected Configuration.IConfiguration Configuration
        {
            get { return this.configuration.Value; }
        }

        /// <summary>
        /// Unlike CreateLogic, the configuration client gets its listeners whether or not the
        /// controller is active.
        /// </summary>
        Configuration.IConfiguration CreateConfiguration()
        {
            var configurationClient = new ConfigurationClient(this.GetType());
            configurationClient.Initialized = true;
            AddConfigurationEventListeners(configurationClient);
            return configurationClient;
        }

        /// <summary>
        /// Disposes the configuration client only if it was created, detaching its listeners first.
        /// </summary>
        void DestroyConfiguration(Lazy<Configuration.IConfiguration> lazyConfiguration)
        {
            if (!lazyConfiguration.IsValueCreated)
                return;

            var configuration = lazyConfiguration.Value;
            RemoveConfigurationEventListeners(configuration);
            configuration.Dispose();
        }

        private void AddConfigurationEventListeners(Configuration.IConfiguration configuration)
        {
            configuration.ConfigurationPropertyListChanged += configuration_ConfigurationPropertyListChanged;
            ((ConfigurationClient)configuration).UnhandledExceptionOccured += DpProcessBase_UnhandledExceptionOccured;
            ((ConfigurationClient)configuration).ServerConnectionLost += Configuration_ServerConnectionLost;
        }

        /// <summary>
        /// Runs when the configuration client loses the server. It disposes and replaces the logic
        /// client just as Logic_ServerConnectionLost does, then reports either the automatic
        /// recovery or the need to restart.
        /// </summary>
        private void Configuration_ServerConnectionLost(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteWarning("Data Server Connection Lost");
            Logic.Dispose();
            logic = new Lazy<IBusinessLogic>(() => CreateLogic());
            OdsTrace.Instance.WriteVerbose("Configuration recreated");
            if (!((IServerSurveilance)Logic).Initialized)
            {
                TrackingAnalyst.Instance.TrackFeature("OaeLogicServiceFailure.MustRestart");
                OdsTrace.Instance.WriteError("Configuration State is lost. Presumably because the server has been stopped or restarted");
                ExceptionHandler.ShowWarningDialogWpf("An ZalriVio component has failed. You must close down ZalriVio. You will be prompted to save data. Please start ZalriVio again to continue your work..");
            }
            else
                TrackingAnalyst.Instance.TrackFeature("OaeLogicServiceFailure.Autorecovered");
        }

        void DpProcessBase_UnhandledExceptionOccured(object sender, EventArgs<Exception> e)
        {
            ExceptionHandler.ShowExceptionDialog(e.Value);
        }

        private void RemoveConfigurationEventListeners(Configuration.IConfiguration configuration)
        {
            configuration.ConfigurationPropertyListChanged -= configuration_ConfigurationPropertyListChanged;
            ((ConfigurationClient)configuration).UnhandledExceptionOccured -= DpProcessBase_UnhandledExceptionOccured;
            ((ConfigurationClient)configuration).ServerConnectionLost -= Configuration_ServerConnectionLost;
        }

        /// <summary>
        /// Pushes a new visibility array to the view. If the selected curve became hidden, another
        /// curve is selected. The array must have an entry at the selected index.
        /// </summary>
        protected void UpdateCurveVisibility(Ear ear, bool[] curveVisibility)
        {
            View.SetCurveVisibility(ear, curveVisibility);
            if (SelectedCurveId[ear] != -1 && !curveVisibility[SelectedCurveId[ear]])
            {
                SelectAnotherCurve(ear);
            }
            UpdateNormArea(ear);
        }

        protected OaeViewOptions OaeViewOptions
        {
            get { return oaeViewOptions.Value; }
        }


        protected OaeMeasurementOptions OaeMeasurementOptions
        {
            get { return oaeMeasurementOptions.Value; }
        }


        /// <summary>
        /// Applies changed configuration properties one by one. Dual graph view, view mode and ear
        /// view mode each go to their setter, and other ids are ignored here.
        /// </summary>
        protected virtual void configuration_ConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e)
        {
            foreach (var propertyInfo in e.Value)
            {
                switch (propertyInfo.ConfigurationId)
                {
                    case ConfigurationId.DualGraphView:
                        // NewValue is typed as object; a value of another type throws.
                        SetDualGraphView((DualGraphView)propertyInfo.NewValue);

                        break;
                    case ConfigurationId.ViewMode:
                        SetViewMode((ViewMode)propertyInfo.NewValue);

                        break;
                    case ConfigurationId.EarViewMode:
                        SetSelectedEar((Ear)propertyInfo.NewValue);

                        break;
                }
            }
        }

        /// <summary>
        /// A curve id with CurveIx -1 is the none id, as built in CreateHistoricalSelectionOneEar,
        /// so it leaves the current historical curve unchanged.
        /// </summary>
        protected void SetCurrentHistoricalDpCurve(Ear ear, TCurve dpCurve, HistoricalCurveId curveId)
        {
            if (curveId.CurveIx != -1)
            {
                currentHistoricalCurve = dpCurve;
                if (currentHistoricalCurves[ear] == null && currentHistoricalCurves[ear].Count == 0)
                {
                    currentHistoricalCurves[ear] = new Dictionary<HistoricalCurveId, TCurve>();
                }

                currentHistoricalCurves[ear][curveId] = dpCurve;
            }
        }

        /// <summary>
        /// Repairs an ear's selection after curves were reloaded. A null dictionary clears the
        /// selection. A missing or null selected curve is replaced by a non-null one, and the point
        /// index is then made valid for the chosen curve.
        /// </summary>
        protected void SetValidSelections(Dictionary<int, TCurve> dpCurves, Ear ear)
        {
            if (dpCurves == null)
            {
                SelectedCurveId[ear] = -1;
                SelectedPointIndex[ear] = -1;
            }
            else
            {
                // The loop keeps the last non-null entry it enumerates. For example, with
                // selection 1 and curves {0: A, 1: null, 2: B}, slot 1 is null, so the selection
                // becomes 2.
                if ((SelectedCurveId[ear] == -1) ||
                    (SelectedCurveId[ear] != -1 &&
                     (!dpCurves.ContainsKey(SelectedCurveId[ear]) || dpCurves[SelectedCurveId[ear]] == null)))
                {
                    SelectedCurveId[ear] = -1;
                    foreach (KeyValuePair<int, TCurve> pair in dpCurves)
                    {
                        if (pair.Value != null)
                        {
                            SelectedCurveId[ear] = pair.Key;
                        }
                    }
                }
            }

            // -1 here means no usable curve was found, and the point index is cleared with it.
            if (SelectedCurveId[ear] != -1)
            {
                SelectedPointIndex[ear] = GetValidPointInCurve(dpCurves[SelectedCurveId[ear]], SelectedPointIndex[ear],
                    false);
            }
            else
            {
                SelectedPointIndex[ear] = -1;
            }
        }

        public void SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground = true)
        {
            SetSelectedCurveAndPoint(pointId, setCurveInForeground, null);
        }

        /// <summary>
        /// Keeps the measured and historical selections on corresponding points. Whichever curve
        /// the point came from, its index is mapped onto the other curve before both views are
        /// updated, and then the x value readout is refreshed.
        /// </summary>
        public void SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground, TView view)
        {
            var viewToUpdate = view ?? View;
            // A historical point moves the measured selection of SelectedEar to the matching index
            // first, then applies the historical selection itself.
            if (pointId is HistoricalPointId)
            {
                SetSelectedCurveAndPointOnView(viewToUpdate, new PointId(SelectedCurveId[SelectedEar], FindCorrespondingPointIndex(currentHistoricalCurve, pointId.PointIndex, CurrentCurve), SelectedEar), true);


                SetSelectedHistoricalCurveAndPointOnView(viewToUpdate, SelectedEar, (HistoricalPointId)pointId);

            }
            else
            {
                // For a measured point, the historical curve gets the corresponding index first;
                // the measured selection is applied afterwards.
                int historicalCurveIndex = FindCorrespondingPointIndex(CurrentCurve, pointId.PointIndex,
                    currentHistoricalCurve);

                SetSelectedHistoricalCurveAndPointOnView(viewToUpdate, SelectedEar, new HistoricalPointId(SelectedHistoricalCurveId[SelectedEar], historicalCurveIndex, SelectedEar));

                SetSelectedCurveAndPointOnView(viewToUpdate, pointId, true);
            }
            UpdateSelectedPointXValue(pointId);
        }

        /// <summary>
        /// Stores the curve and point for the point's own ear before telling the view, so that
        /// later reads of the selection dictionaries match the screen.
        /// </summary>
        protected void SetSelectedCurveAndPointOnView(TView view, BriteMex.Plugin.Oae.Common.Types.PointId pointId, bool setCurveInForeground = true)
        {
            SelectedCurveId[pointId.Ear] = pointId.CurveId;
            SelectedPointIndex[pointId.Ear] = pointId.PointIndex;
            view.SetSelectedCurveAndPoint(pointId.Ear, SelectedCurveId[pointId.Ear], SelectedPointIndex[pointId.Ear],
                setCurveInForeground, true);
        }

        /// <summary>
        /// Stores the new historical curve id. When it differs from the previous one, the curve is
        /// looked up, the point index is transformed onto it and it becomes the current historical
        /// curve. A DataType of Undefined means no historical curve, so nothing is drawn.
        /// </summary>
        protected void SetSelectedHistoricalCurveAndPointOnView(TView view, Ear ear, HistoricalPointId pointId, bool setCurveInForeground = true)
        {
            int pointIndex = pointId.PointIndex;
            var previousHistoricalCurveId = SelectedHistoricalCurveId[ear];
            SelectedHistoricalCurveId[ear] = pointId.HistoricalCurveId;
            var historicalPointIndex = pointId.PointIndex;


            // Undefined marks the placeholder id used when an ear has no highlighted historical
            // curve.
            if (pointId.HistoricalCurveId.DataType != OaeDataType.Undefined)
            {
                if (pointId.HistoricalCurveId != previousHistoricalCurveId)
                {
                    TCurve historicalDpCurve = GetHistoricalCurve(ear, pointId.HistoricalCurveId);

                    if (historicalDpCurve != null)
                    {
                        historicalPointIndex = GetTransformedPointIndex(CurrentCurve, pointId.PointIndex, historicalDpCurve);
                        SelectedHistoricalCurveId[ear] = pointId.HistoricalCurveId;
                        SetCurrentHistoricalDpCurve(ear, historicalDpCurve, pointId.HistoricalCurveId);
                    }
                }
                pointIndex = historicalPointIndex;
                View.SetSelectedHistoricalCurveAndPoint(ear, SelectedHistoricalCurveId[ear], pointIndex, setCurveInForeground, true);
            }
        }


        /// <summary>
        /// Fetches one curve from the logic and returns null when the logic has no container for
        /// that id.
        /// </summary>
        protected TCurve GetCurve(Ear ear, int curveIx)
        {
            var container = Logic.GetCurve(new CurveId(DataType, ear, curveIx));
            if (container == null)
                return null;
            return (TCurve)container.Content;
        }

        /// <summary>
        /// Looks only in historicalCurves, which holds the visible historical curves of the
        /// selected ear; any other id yields null.
        /// </summary>
        protected TCurve GetHistoricalCurve(Ear ear, HistoricalCurveId curveId)
        {
            if (historicalCurves.ContainsKey(curveId))
                return historicalCurves[curveId];
            return null;
        }

        bool? historicalDataVisible;

        /// <summary>
        /// Cached visibility flag of the historical dialog, written through to the view options so
        /// the choice is kept in the options.
        /// </summary>
        private bool HistoricalDataVisible
        {
            get
            {
                if (!historicalDataVisible.HasValue)
                    historicalDataVisible = oaeViewOptions.Value.HistoricalDataVisibility;
                return historicalDataVisible.Value;
            }
            set
            {
                historicalDataVisible = value;
                oaeViewOptions.Value.HistoricalDataVisibility = value;
            }
        }

        /// <summary>
        /// The dialog is opened or closed only while active, but the historical panel visibility is
        /// refreshed for both ears either way.
        /// </summary>
        protected void UpdateHistoricalDataVisibility(ConfigPropertyInfo propertyInfo)
        {
            if (Active)
            {
                if ((bool)propertyInfo.NewValue)
                {
                    LaunchHistoricalDataDialog();
                }
                else
                {
                    CloseHistoricalDataDialogAndUpdateIsVisible((bool)propertyInfo.NewValue);
                }
            }
            foreach (Ear ear in EarHelper.EarValues)
            {
                View.UpdateVisibilityForHistoricalDataPanel(ear, HistoricalDataVisible);
            }
        }



        /*
         * Fetches all curves from the logic with action selected by parameter summaryId
         */
        public void GetCurvesForOneAction(DateTime summaryId)
        {
            // Lists the curves already loaded for the action with this timestamp, under the
            // current data type and the selected ear.
            List<HistoricalCurve> summary =
                historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Find(
                        a => a.Summary.TimeStamp.Equals(summaryId)).HistoricalCurves;

            // An action's curves are fetched from the logic only while its list is empty, so later
            // expansions reuse the loaded curves.
            if (summary.Count == 0)
            {
                OaeDataContainer loaded = Logic.GetAllCurves(DataType, SelectedEar, summaryId);

                if (loaded == null)
                {
                    return;
                }
                IDataOneTypeOneEar getHistoricalCurves = loaded.Content as IDataOneTypeOneEar;
                if (getHistoricalCurves != null)
                {
                    for (int i = 0; i < getHistoricalCurves.Count; i++)
                    {
                        if (getHistoricalCurves[i] != null)
                        {
                            string _title = getHistoricalCurves[i].MeasurementSetup.Title;
                            string _comment = getHistoricalCurves[i].Comment;
                            // The loop index becomes the curve index in the id, so ids match the
                            // slot positions. Null slots are skipped, and new curves start hidden.
                            var _historicalCurve = new HistoricalCurve(new HistoricalCurveId(DataType, SelectedEar, summaryId, i), (TCurve)getHistoricalCurves[i], false);

                            historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                                b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Find(
                                    a => a.Summary.TimeStamp.Equals(summaryId)).HistoricalCurves.Add(_historicalCurve);
                        }
                    }
                    historicalDataDialog.UpdateDpCurvesForOneAction(SelectedEar, summaryId,
                        historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                            b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Find(
                                a => a.Summary.TimeStamp.Equals(summaryId)).HistoricalCurves, false);
                }
            }
        }

        /// <summary>
        /// Shows or hides one historical curve, then redraws the historical curves and reselects
        /// the current point. Item2 must carry a value.
        /// </summary>
        public void SetSelectedHistoricalCurve(Tuple<HistoricalCurveId, bool?> selectedCurve)
        {
            if (selectedCurve != null)
            {
                // Showing a curve makes it the highlighted curve directly. Hiding it goes through
                // SetHistoricalCurveVisibility, which may choose another curve to highlight.
                if (selectedCurve.Item2.Value == true)
                {
                    SetVisibilityOneHistoricalCurve(Tuple.Create(selectedCurve.Item1, selectedCurve.Item2), (HistoricalCurveId)selectedCurve.Item1);
                }
                else
                {
                    SetHistoricalCurveVisibility(selectedCurve);
                }
            }

            UpdateViewWithHistoricalData();

            // Called on both branches; without a selection the selected ear is used.
            Ear selectionEar = selectedCurve != null ? selectedCurve.Item1.Ear : SelectedEar;
            SetSelectedCurveAndPoint(new PointId(SelectedCurveId[selectionEar], SelectedPointIndex[selectionEar], selectionEar), true);
        }

        /// <summary>
        /// Changes one historical curve's visibility, picks which curve is highlighted, redraws,
        /// and moves the historical selection to the matching point.
        /// </summary>
        public void SetHistoricalCurveVisibility(Tuple<HistoricalCurveId, bool?> visibleCurve)
        {
            HistoricalCurveId candidatCurve = historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).SelectedCurve;
            bool changeCandidat = false;

            // When the highlighted curve is hidden, actions and curves are scanned in order, and
            // the first other visible curve becomes the candidate. If none is found, the candidate
            // stays the hidden curve.
            if (visibleCurve.Item2.Value == false && visibleCurve.Item1 == candidatCurve)
            {
                for (int i = 0; i < historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Count; i++)
                {
                    for (int ii = 0; ii < historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions[i].HistoricalCurves.Count; ii++)
                    {
                        if (historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions[i].HistoricalCurves[ii].CurveVisible && historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions[i].HistoricalCurves[ii].CurveId != candidatCurve)
                        {
                            candidatCurve = historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                            b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions[i].HistoricalCurves[ii].CurveId;
                            changeCandidat = true;
                            break;
                        }
                    }
                    if (changeCandidat)
                    {
                        break;
                    }
                }
            }

            // A curve being shown always becomes the candidate, whatever the scan found.
            if (visibleCurve.Item2.Value == true)
            {
                candidatCurve = visibleCurve.Item1;
            }

            SetVisibilityOneHistoricalCurve(visibleCurve, candidatCurve);

            UpdateViewWithHistoricalData();

            SetSelectedHistoricalCurveAndPointOnView(View, SelectedEar, new HistoricalPointId(candidatCurve, FindCorrespondingPointIndex(CurrentCurve,
                SelectedPointIndex[SelectedEar], currentHistoricalCurve), SelectedEar));
        }

        /// <summary>
        /// Writes the visibility flag into the cached tree only when the curve belongs to the
        /// selected ear. The dialog's checkbox is updated for either ear. Showing highlights the
        /// curve itself, hiding highlights the candidate, and the visible list is then rebuilt.
        /// </summary>
        public void SetVisibilityOneHistoricalCurve(Tuple<HistoricalCurveId, bool?> visibleCurve, HistoricalCurveId candidatCurve)
        {
            if (visibleCurve.Item1.Ear == SelectedEar)
            {
                historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Find(
                        a => a.Summary.TimeStamp.Equals(visibleCurve.Item1.TimeStamp)).HistoricalCurves.Find(
                            a => a.CurveId.CurveIx.Equals(visibleCurve.Item1.CurveIx)).CurveVisible = visibleCurve.Item2.Value;
            }

            historicalDataDialog.UpdateHistoricalCurveWithCheckedStatus(visibleCurve.Item1.Ear, visibleCurve.Item1.TimeStamp, visibleCurve.Item1, visibleCurve.Item2.Value);
            HistoricalCurveId changeCandidat;

            if (visibleCurve.Item2.Value)
            {
                changeCandidat = visibleCurve.Item1;
            }
            else
            {
                changeCandidat = candidatCurve;
            }

            // The highlighted id is stored before UpdateListOfHistoricalDpCurves, which reads it
            // when building each ear's selection.
            historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).SelectedCurve = changeCandidat;
            UpdateListOfHistoricalDpCurves();
            if (historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).SelectedCurve != null)
            {
                historicalDataDialog.UpdateSelectedCurve(changeCandidat, true, candidatCurve);
                SelectedHistoricalCurveId[SelectedEar] = changeCandidat;
                SetCurrentHistoricalDpCurve(SelectedEar, GetHistoricalCurve(SelectedEar, changeCandidat), changeCandidat);
            }
        }

        /// <summary>
        /// Rebuilds historicalCurves from every visible curve of the selected ear and publishes the
        /// selection of both ears. Two curves with the same id would make Add throw.
        /// </summary>
        private void UpdateListOfHistoricalDpCurves()
        {
            historicalCurves = new Dictionary<HistoricalCurveId, TCurve>();

            historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.ForEach(a =>
                        a.HistoricalCurves.ForEach(b =>
                        {
                            if (b.CurveVisible && b.CurveId.Ear == SelectedEar)
                            {
                                historicalCurves.Add(b.CurveId, (TCurve)b.Curve);
                            }
                        }));
            SetSelectedHistoricalCurves(new List<HistoricalSelectionOneEar>()
            {
                CreateHistoricalSelectionOneEar(Ear.Left,historicalData),
                CreateHistoricalSelectionOneEar(Ear.Right,historicalData)
            });
        }

        /// <summary>
        /// Builds one ear's historical selection: the highlighted curve of the first matching
        /// entry, or an Undefined placeholder with CurveIx -1, plus the ids of its visible curves.
        /// </summary>
        private HistoricalSelectionOneEar CreateHistoricalSelectionOneEar(Ear ear, List<HistoricalData> localhistoricalData)
        {
            var selectedHistoricalCurvesOneEar = new HistoricalSelectionOneEar()
            {
                Ear = ear
            };

            var extractDataWithThisEarFromHistoricalData = historicalData
                .Where(x => x.OaeDataType == DataType)
                    .SelectMany(x => x.HistoricalDataOneEar)
                        .Where(y => y.SelectedEar == ear);

            var highlightedCurve =
                extractDataWithThisEarFromHistoricalData.FirstOrDefault();

            selectedHistoricalCurvesOneEar.HighlightedCurve = highlightedCurve != null ?
                highlightedCurve.SelectedCurve : new HistoricalCurveId(OaeDataType.Undefined, Ear.Left, new DateTime(), -1);


            // The LINQ query is deferred, so SelectedCurves is evaluated each time it is
            // enumerated and reflects the tree at that moment.
            selectedHistoricalCurvesOneEar.SelectedCurves =
                extractDataWithThisEarFromHistoricalData
                    .SelectMany(x => x.HistoricalActions)
                        .SelectMany(y => y.HistoricalCurves)
                            .Where(z => z.CurveVisible)
                            .Select(k => k.CurveId);

            return selectedHistoricalCurvesOneEar;
        }

        /// <summary>
        /// Stores whether an action's summary is expanded in the cached tree. Item2 must carry a
        /// value.
        /// </summary>
        public void SetActionSummaryExpanded(Tuple<DateTime, bool?> expandedSummary)
        {
            historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Find(
                        a => a.Summary.TimeStamp.Equals(expandedSummary.Item1)).IsExpanded = expandedSummary.Item2.Value;
        }

        /// <summary>
        /// Uses double.TryParse with the current culture and returns null instead of throwing when
        /// the text is not a number.
        /// </summary>
        private double? TryParseNullable(string val)
        {
            double outValue;
            return double.TryParse(val, out outValue) ? (double?)outValue : null;
        }


        /// <summary>
        /// Only sets the visibility flag when no dialog exists; the dialog is opened later, for
        /// example on the next activation.
        /// </summary>
        public void SetHistoricalDataDialogVisible()
        {
            if (historicalDataDialog == null)
            {
                HistoricalDataVisible = true;
            }
        }

        /// <summary>
        /// Creates the historical dialog once, at the position and size saved in user settings, and
        /// fills it. It then shows the dialog if hidden and syncs the panel and selection.
        /// </summary>
        public void LaunchHistoricalDataDialog()
        {
            WindowPositionAndState startPosition =
                new WindowPositionAndState(Settings.Default.HistoricalDialogLeft, Settings.Default.HistoricalDialogTop,
                    Settings.Default.HistoricalDialogWidth, Settings.Default.HistoricalDialogHeight,
                    (WindowState)Settings.Default.HistoricalDialogWindowState);
            // The dialog must exist before InstantiateHistoricalData runs, since that method
            // initializes it and pushes items into it.
            if (historicalDataDialog == null)
            {
                historicalDataDialog = new HistoricalDataDialog(DataType, SelectedEar,
                    startPosition);
                historicalDataDialog.Closed += historicalDataDialog_Closed;
                InstantiateHistoricalData();
                UpdateListOfHistoricalDpCurves();
                UpdateViewWithHistoricalData();
            }
            // EnableModelessKeyboardInterop lets keyboard input reach this modeless WPF window
            // while it is hosted by a Windows Forms application.
            if (!historicalDataDialog.IsVisible)
            {
                ElementHost.EnableModelessKeyboardInterop(historicalDataDialog);
                historicalDataDialog.JalvetroShowNonTopMost(FormView);
            }

            View.UpdateVisibilityForHistoricalDataPanel(SelectedEar, HistoricalDataVisible);
            SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], SelectedPointIndex[SelectedEar], SelectedEar), true);
        }

        private void UpdateViewWithHistoricalData()
        {
            View.UpdateViewAllHistoricalCurves(SelectedEar, historicalCurves, SelectedPointIndex[SelectedEar]);
        }


        /// <summary>
        /// Saves the dialog position and clears its reference and historical curves. After
        /// redrawing, it brings the hosting form back to the foreground.
        /// </summary>
        void historicalDataDialog_Closed(object sender, EventArgs e)
        {
            WindowInteropHelper wndHelp = new WindowInteropHelper(historicalDataDialog);
            HwndSource theForm = (HwndSource)PresentationSource.FromVisual(FormView);

            StorePositionInfo(historicalDataDialog);
            // A close with the Cancel result comes from the user, so the dialog stays closed next
            // time. A close with the Close result comes from deactivation and keeps the flag, so
            // activation reopens the dialog.
            if (historicalDataDialogResult == HistoricalDataDialogResult.Cancel)
                HistoricalDataVisible = false;
            historicalDataDialog = null;

            historicalCurves = new Dictionary<HistoricalCurveId, TCurve>();

            View.UpdateViewAllHistoricalCurves(SelectedEar, historicalCurves, SelectedPointIndex[SelectedEar]);
            View.UpdateVisibilityForHistoricalDataPanel(SelectedEar, HistoricalDataVisible);
            SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], SelectedPointIndex[SelectedEar], SelectedEar), true);
            // The hosting form's native handle is passed to ShowWindow and SetForegroundWindow, so
            // focus returns there after the dialog is gone.
            NativeMethods.ShowWindow(theForm.Handle, 5);
            NativeMethods.SetForegroundWindow(theForm.Handle);
        }

        /// <summary>
        /// Writes the geometry both to the saved user settings, used by LaunchHistoricalDataDialog,
        /// and to the view options, used to resize the dialog on reloads.
        /// </summary>
        private void StorePositionInfo(HistoricalDataDialog dialog)
        {
            Settings.Default.HistoricalDialogTop = dialog.Top;
            Settings.Default.HistoricalDialogLeft = dialog.Left;
            Settings.Default.HistoricalDialogWidth = dialog.Width;
            Settings.Default.HistoricalDialogHeight = dialog.Height;
            Settings.Default.HistoricalDialogWindowState = (int)dialog.WindowState;
            Settings.Default.Save();
            oaeViewOptions.Value.LeftPosition = dialog.Left;
            oaeViewOptions.Value.TopPosition = dialog.Top;
            oaeViewOptions.Value.Width = dialog.Width;
            oaeViewOptions.Value.Height = dialog.Height;
        }

        /// <summary>
        /// Ensures the cached tree has an entry for this data type and the selected ear. A new ear
        /// entry is built from the logic's action overview; an existing entry is extended with new
        /// actions and its visibility is pushed to the dialog.
        /// </summary>
        protected void InstantiateHistoricalData()
        {
            if (historicalData == null)
            {
                historicalData = new List<HistoricalData>();
                historicalData.Add(new HistoricalData(DataType, new List<HistoricalDataOneEar>()));
            }
            else if (!historicalData.Exists(a => a.OaeDataType.Equals(DataType)))
            {
                historicalData.Add(new HistoricalData(DataType, new List<HistoricalDataOneEar>()));
            }

            /*
             * if the HistoricalDataOneEear (with selectedear == SelectedEar) is not created the create it
             */
            if (!historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Exists(
                 b => b.SelectedEar.Equals(SelectedEar)))
            {
                // New ear: every action from the overview starts with an empty, collapsed curve
                // list and no highlighted curve, and the dialog is initialized with the same
                // overview.
                List<HistoricalAction> _historicalActions;
                List<DataEntitySummary> _fetchSummary = GetHistoricalOverview();
                historicalDataDialog.Initialize(commands, SelectedEar, DataType, _fetchSummary);
                _historicalActions = new List<HistoricalAction>();
                foreach (var item in _fetchSummary)
                {
                    _historicalActions.Add(new HistoricalAction(item, new List<HistoricalCurve>(), false));
                }

                historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Add(
                    new HistoricalDataOneEar(SelectedEar, null, _historicalActions));
            }
            /*
             * if the date for the HistoricalDataOneEear is outofData then update with the new Actions
             */
            else
            {
                // The merge runs before the visibility update, so the dialog receives the actions
                // that were just added as well.
                UpdateHistoricalDataWithNewItems();
                UpdateVisibilityForHistoricalCurve();
            }
        }

        /// <summary>
        /// Adds the actions whose timestamps are not cached yet and passes only those to the
        /// dialog. For example, 3 cached actions against 5 fetched ones adds the 2 unknown
        /// timestamps.
        /// </summary>
        private void UpdateHistoricalDataWithNewItems()
        {
            List<DataEntitySummary> fetchSummary = GetHistoricalOverview();
            List<HistoricalAction> localHistoricalActions =
                historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions;
            List<DataEntitySummary> newItems = new List<DataEntitySummary>();
            // The comparison runs only when the fetched list is longer than the cached one. With
            // equal counts, an empty list is passed to the dialog.
            if (fetchSummary.Count > localHistoricalActions.Count)
            {
                for (int i = 0; i < fetchSummary.Count; i++)
                {
                    if (!localHistoricalActions.Exists(a => a.Summary.TimeStamp.Equals(fetchSummary[i].TimeStamp)))
                    {
                        newItems.Add(fetchSummary[i]);
                        historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                            b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions.Add(new HistoricalAction(fetchSummary[i], new List<HistoricalCurve>(), false));
                    }
                }
            }
            historicalDataDialog.AddItemsToAllSummeriesOverview(SelectedEar, DataType, newItems);
        }

        /// <summary>
        /// Sends the cached actions and the highlighted curve of the selected ear to the dialog,
        /// and returns the same action list.
        /// </summary>
        List<HistoricalAction> UpdateVisibilityForHistoricalCurve()
        {
            List<HistoricalAction> localHistoricalActions =
                        historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                            b => b.SelectedEar.Equals(SelectedEar)).HistoricalActions;

            var visibleCurve = historicalData.Find(a => a.OaeDataType.Equals(DataType)).HistoricalDataOneEar.Find(
                    b => b.SelectedEar.Equals(SelectedEar)).SelectedCurve;
            historicalDataDialog.UpdateVisibilityAllCurves(commands, SelectedEar, DataType, localHistoricalActions, visibleCurve);
            return localHistoricalActions;
        }

        List<DataEntitySummary> GetHistoricalOverview()
        {
            return Logic.GetHistoricalOverview(DataType, SelectedEar);
        }


        /// <summary>
        /// Shows the probe fit dialog modally between StartProbeFit and EndProbeFit. Returns true
        /// only when the dialog result is true; null or false gives false.
        /// </summary>
        public bool LaunchProbeFitDialog(ProbeFitLaunchContext launchContext)
        {
            probeFitDialog = new ProbeFitDialog();
            probeFitDialog.Initialize(commands, SelectedEar, launchContext, LocalColorCollection);
            // probeFitDialog is set until the dialog closes, so meatal responses arriving during
            // the fit are routed to it instead of the curve view.
            Logic.StartProbeFit();
            var refreshWasAccepted = probeFitDialog.JalvetroShowDialogNonTopMost(FormView);
            Logic.EndProbeFit();
            probeFitDialog = null;

            if (refreshWasAccepted.HasValue && refreshWasAccepted.Value == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public virtual void LaunchAdvancedFrequencySelectionDialog(int idx)
        {
        }

        /// <summary>
        /// A new measurement empties the slot in the cache and on screen and resets the zoom. A
        /// remeasure keeps the existing data so single points can be replaced.
        /// </summary>
        public virtual void PrepareForStartMeasurement(Ear ear, int curveId, bool remeasure = false)
        {
            if (!remeasure)
                currentCurves[ear][curveId] = null;
            View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
            View.SelectLegendDataTabItem(ear, true);
            View.ToggleMeasurementCurveOnLegendLine(ear, curveId, false);
            if (!remeasure)
            {
                View.ClearCurve(ear, curveId);
                View.ResetZoom(ear);
            }
        }

        /// <summary>
        /// Redraws the norm area from the cached curves with the default levels.
        /// </summary>
        protected void UpdateNormArea(Ear ear)
        {
            View.UpdateNormArea(ear, GetNormArea(ear, currentCurves[ear]), true);
        }

        /// <summary>
        /// Disposes only the clients that were actually created, detaching their listeners first.
        /// </summary>
        public virtual void Dispose()
        {
            DestroyLogic(logic);
            DestroyConfiguration(configuration);
        }
    }
}
