/*
 * Drives the SOAE screen of the OAE plugin. It builds the view, control panel, menu and tool bar
 * on demand through Lazy fields and wires their events to the shared view and measurement options.
 * It also applies configuration changes, device-state updates, progress and measurement ends that
 * reach it through overrides of its base process. One commands object, created in the constructor,
 * is handed to the view, menu, tool bar and control panel, so they all issue commands through it.
 * Per-ear curve visibility is cached here and written back to the view options. Dispose detaches
 * listeners only from parts that were actually created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// This is a main class to root all OAE SOAE Binaural and Monaural
    /// </summary>
    public class SeProcess : TeSeCommon.TeSeProcessBase<SeView, SeViewMonaural, SeSpectralResponseGraph>, UiCommon.IKernelUi, IDisposable, ITeSeProcessProperties, IProcessProperties
    {
        /// <summary>
        /// Each UI part is built by its Create method on the first read of Value. Constructing the
        /// process builds none of them, but reading a property such as ControlPanel, Menu or
        /// ToolBar builds that part as a side effect.
        /// </summary>
        private Lazy<SeView> view;
        private Lazy<SeControlPanel> controlPanel;
        private Lazy<SeViewOptions> seViewOptions;
        private Lazy<SeMeasurementOptions> seMeasurementOptions;
        private Lazy<SeMenu> menu;
        private Lazy<SeToolBar> toolBar;
        /// <summary>
        /// Cached per-ear visibility arrays. They stay null until the first read of
        /// CurveVisibilityLeft or CurveVisibilityRight fills them from the view options. The
        /// configuration handler replaces them, and SetVisibilityOption edits them.
        /// </summary>
        private bool[] curveVisibilityLeft;
        private bool[] curveVisibilityRight;

        public SeProcess() : base()
        {
            this.view = new Lazy<SeView>(() =>
            {
                return CreateView();
            });

            this.controlPanel = new Lazy<SeControlPanel>(() =>
            {
                return CreateControlPanel();
            });

            this.seViewOptions = new Lazy<SeViewOptions>(() => new SeViewOptions(this.Configuration, ClientType.Client, null));
            this.seMeasurementOptions = new Lazy<SeMeasurementOptions>(() => new SeMeasurementOptions(this.Configuration, ClientType.Client, null, null));

            // Reading SeMeasurementOptions here forces that Lazy to run during construction, so
            // Configuration must already be usable at this point. The same commands instance is
            // later passed to the view, menu, tool bar and control panel.
            this.commands = new SeCommands(this.Logic, this, this.SeMeasurementOptions, this.OaeMeasurementOptions);
            this.menu = new Lazy<SeMenu>(() => CreateMenu());
            this.toolBar = new Lazy<SeToolBar>(() => CreateToolBar());

        }

        /// <summary>
        /// The base ear is set first, then the control panel and the tool bar are told. Both
        /// property reads create those parts if they do not exist yet. The tool bar gets ear states
        /// derived from the ear together with the current view mode.
        /// </summary>
        protected override void SetSelectedEar(Ear value)
        {
            base.SetSelectedEar(value);
            this.ControlPanel.SelectedEar = value;
            this.ToolBar.SelectedEar = EarHelper.GetEarstates(value, this.ViewMode);
        }

        #region Curves
        /// <summary>
        /// Gets or sets the curve visibility on the Left ear
        /// </summary>
        protected bool[] CurveVisibilityLeft
        {
            get
            {
                // A null cache means nothing was read yet or null was assigned through the setter.
                // In either case this read refills it from the view options.
                if (this.curveVisibilityLeft == null)
                {
                    this.curveVisibilityLeft = this.SeViewOptions.CurveVisibilityLeft;
                }

                return this.curveVisibilityLeft;
            }
            set
            {
                this.curveVisibilityLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets the curve visibility on the right ear
        /// </summary>
        protected bool[] CurveVisibilityRight
        {
            get
            {
                if (this.curveVisibilityRight == null)
                {
                    this.curveVisibilityRight = this.SeViewOptions.CurveVisibilityRight;
                }

                return this.curveVisibilityRight;
            }
            set
            {
                this.curveVisibilityRight = value;
            }
        }

        /// <summary>
        /// Gets a Dictionary for CurveVisibility per ear
        /// </summary>
        protected override Dictionary<Ear, bool[]> CurveVisibility
        {
            get
            {
                // A new dictionary is built on every read, but its values are the cached arrays
                // themselves. Changing an element through the dictionary therefore changes the
                // cache.
                return new Dictionary<Ear, bool[]>
                {
                    { Ear.Left, this.CurveVisibilityLeft },
                    { Ear.Right, this.CurveVisibilityRight }
                };
            }
        }
        #endregion

        protected override string HelpKeyword
        {
            get
            {
                return HelpInfo.strHelpKeywordSOAEView;
            }
        }

        #region Selected Historical Curves
        protected override void SetSelectedHistoricalCurves(IEnumerable<HistoricalSelectionOneEar> selectedHistoricalCurves)
        {
            // The SE process has no selected historical curves
        }
        #endregion

        public void SetOverlaySelection(Tuple<object, bool?> selectedOverlay)
        {
            // Item1 must be a TeSeOverlays value or the cast throws. Item2 must be non-null for
            // ShadedSpectralResponseCurves, or the bool cast throws. Other overlay types are ignored.
            TeSeOverlays selectedOverlayType = (TeSeOverlays)selectedOverlay.Item1;

            switch (selectedOverlayType)
            {
                case TeSeOverlays.ShadedSpectralResponseCurves:
                    this.SeViewOptions.SeOverlaySelection.ShadedSpectralResponseCurves = (bool)selectedOverlay.Item2;
                    break;
            }
        }

        public override Common.Types.OaeDataType DataType
        {
            get
            {
                return OaeDataType.SOAE;
            }
        }

        #region TE
        /// <summary>
        /// Gets the SE view
        /// </summary>
        protected override SeView View
        {
            get
            {
                return this.view.Value;
            }
        }

        /// <summary>
        /// Gets the content for the main GUI view
        /// </summary>
        public override UserControl FormView
        {
            get
            {
                return this.view.Value;
            }
        }

        /// <summary>
        /// Creates the SE view
        /// </summary>
        /// <returns>The SE view</returns>
        internal SeView CreateView()
        {
            // The tracked feature name combines the data type and the view mode current at
            // creation time.
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeBinauralMonauralView.{0}.{1}", this.DataType, this.ViewMode));
            SeView view = new SeView(this.currentCurves);
            // The view receives the current ear, view mode, dual-graph flag, colors and the shared
            // commands. It also gets the range 0 to 5200 and the temporal view mode stored in the
            // options.
            view.Initialize(this.SelectedEar, this.ViewMode, this.DualGraphView, this.LocalColorCollection, this.commands, 0d, 5200d, this.SeViewOptions.TemporalViewMode, TemporalResponseGraph.YScale._50); // the spontaneous response starts on the smallest (±50 µPa) scale
            view.Id = this.DataType;
            this.AddViewEventListeners(view);
            // The stored selection criterion is applied only after the listeners are attached.
            view.UpdateSelectionCriteriaSilently(this.SeViewOptions.SoaeSelectCriteria);
            return view;
        }

        /// <summary>
        /// Destroys the view
        /// </summary>
        /// <param name="lazyView">The view as a lazy object</param>
        private void DestroyView(Lazy<SeView> lazyView)
        {
            // A view that was never created has no listeners, so returning early avoids building a
            // view only to tear it down.
            if (!lazyView.IsValueCreated)
            {
                return;
            }

            SeView view = lazyView.Value;
            this.RemoveViewEventListeners(view);
        }

        protected override void AddViewEventListeners(SeView view)
        {
            // Both the attach and detach lines build a handler from the same method on this
            // instance. Delegate equality lets the -= in RemoveViewEventListeners remove the
            // handler added here.
            view.SeSelectionCriteriaChanged += new EventHandler<EventArgs<double>>(view_SeSelectionCriteriaChanged);
            base.AddViewEventListeners(view);
        }

        protected override void RemoveViewEventListeners(SeView view)
        {
            view.SeSelectionCriteriaChanged -= new EventHandler<EventArgs<double>>(view_SeSelectionCriteriaChanged);
            base.RemoveViewEventListeners(view);
        }

        /// <summary>
        /// A threshold changed in the view is saved to the view options, which is the same value
        /// CreateView applies when it builds the view.
        /// </summary>
        private void view_SeSelectionCriteriaChanged(object sender, EventArgs<double> e)
        {
            this.SeViewOptions.SoaeSelectCriteria = e.Value;
        }
        #endregion

        #region Eventhandler - Menu Implementation

        /// <summary>
        /// Typed private access used inside this class. The explicit IKernelUi property below
        /// returns the same Lazy instance as a plain WPF Menu.
        /// </summary>
        private SeMenu Menu
        { 
            get 
            {
                return this.menu.Value;
            }
        }

        /// <summary>
        /// Gets the SE menu
        /// </summary>
        Menu UiCommon.IKernelUi.Menu
        {
            get
            {
                return this.menu.Value;
            }
        }

        /// <summary>
        /// Creates the SE menu
        /// </summary>
        /// <returns>The SE menu</returns>
        internal SeMenu CreateMenu()
        {
            var menu = new SeMenu();
            // The menu is initialized with the shared commands, both view option sets, the SE
            // measurement options and the device state as they are at creation.
            menu.Initialize(this.commands, this.SeViewOptions, this.OaeViewOptions, this.SeMeasurementOptions, this.DeviceState);
            this.AddMenuEventListeners(menu);
            return menu;
        }
        #endregion

        #region Destroy Menu
        /// <summary>
        /// Destroys the menu
        /// </summary>
        /// <param name="lazyMenu">The menu as a lazy object</param>
        private void DestroyMenu(Lazy<SeMenu> lazyMenu)
        {
            if (!lazyMenu.IsValueCreated)
            {
                return;
            }

            SeMenu menu = lazyMenu.Value;
            this.RemoveMenuEventListeners(menu);
        }
        #endregion

        #region EventListener - Menu
        /// <summary>
        /// No menu events are subscribed, so removing listeners in DestroyMenu has nothing to
        /// detach.
        /// </summary>
        private void AddMenuEventListeners(SeMenu menu)
        {
        }
        #endregion

        #region EventListener - Menu
        private void RemoveMenuEventListeners(SeMenu menu)
        {
        }
        #endregion

        #region EventHandlers - ToolBar Implementation

        /// <summary>
        /// Gets the SE tool bar
        /// </summary>
        protected override IToolBar ToolBar
        {
            get
            {
                return this.toolBar.Value;
            }
        }

        /// <summary>
        /// Gets the SE tool bar
        /// </summary>
        ToolBar UiCommon.IKernelUi.ToolBar
        {
            get
            {
                return this.toolBar.Value;
            }
        }

        /// <summary>
        /// Creates the SE tool bar
        /// </summary>
        /// <returns>The SE tool bar</returns>
        internal SeToolBar CreateToolBar()
        {
            var toolBar = new SeToolBar();
            // The tool bar gets the ear states for the current ear and view mode. It has no event
            // listeners here, and Dispose does not touch it.
            toolBar.Initialize(this.commands, this.OaeViewOptions, this.SeMeasurementOptions, EarHelper.GetEarstates(this.SelectedEar, this.ViewMode));
            return toolBar;
        }
        #endregion

        #region EventHandlers - ControlPanel Implementation

        private SeControlPanel ControlPanel
        {
            get
            {
                return this.controlPanel.Value;
            }
        }

        /// <summary>
        /// Gets the control panel
        /// </summary>
        UserControl UiCommon.IKernelUi.ControlPanel
        {
            get
            {
                return this.controlPanel.Value;
            }
        }

        /// <summary>
        /// Creates the control panel
        /// </summary>
        /// <returns>The control panel</returns>
        internal SeControlPanel CreateControlPanel()
        {
            var panel = new SeControlPanel();
            // The panel starts with the ear selected at creation time. Later ear changes reach it
            // through SetSelectedEar.
            panel.Initialize(this.commands, this.SeMeasurementOptions, this.LocalColorCollection, this.OaeMeasurementOptions, this.DeviceState, this.SelectedEar);
            this.AddControlPanelEventListeners(panel);
            return panel;
        }
        #endregion

        #region Destroy ControlPanel
        /// <summary>
        /// Destroys the control panel
        /// </summary>
        /// <param name="lazyControlPanel">The control panel as a lazy object</param>
        private void DestroyControlPanel(Lazy<SeControlPanel> lazyControlPanel)
        {
            if (!lazyControlPanel.IsValueCreated)
            {
                return;
            }

            SeControlPanel panel = lazyControlPanel.Value;
            this.RemoveControlPanelEventListeners(panel);
        }
        #endregion

        #region EventListeners - ControlPanel Implementation
        private void AddControlPanelEventListeners(SeControlPanel panel)
        {
            // The ear-change handler is not defined in this class and so comes from the base. Only
            // the artifact-reject handler is local.
            panel.CurrentMeasurementEar_Changed += this.controlPanel_CurrentMeasurementEar_Changed;
            panel.ArtifactRejectLevelChanged += this.controlPanel_ArtifactRejectLevelChanged;
        }

        private void RemoveControlPanelEventListeners(SeControlPanel panel)
        {
            panel.CurrentMeasurementEar_Changed -= this.controlPanel_CurrentMeasurementEar_Changed;
            panel.ArtifactRejectLevelChanged -= this.controlPanel_ArtifactRejectLevelChanged;
        }

        /// <summary>
        /// A level picked on the panel is stored in the shared OAE measurement options, not applied
        /// to the logic directly.
        /// </summary>
        private void controlPanel_ArtifactRejectLevelChanged(object sender, EventArgs<double> e)
        {
            this.OaeMeasurementOptions.ArtifactRejectLevel = e.Value;
        }
        #endregion

        /// <summary>
        /// Only the meatal contamination status gets special treatment: a tracked feature and a
        /// Yes/No warning dialog. Every other status goes straight to the base handler.
        /// </summary>
        protected override void Logic_MeasurementEnded(object sender, EventArgs<MeasurementStatus, OaeDataType> e)
        {
            if ((MeasurementStatus)e.Value == MeasurementStatus.MeatalContaminationError)
            {
                TrackingAnalyst.Instance.TrackFeature(string.Format("OaeMeatalContamination.{0}", this.DataType));
                MessageBoxResult result = ExceptionHandler.ShowWarningDialogWpf(
                    StringResources.strMeatalContaminationWarning + "\n" +
                    StringResources.strMeatalContaminationAdviseLowerSynchLevel + "\n\n" +
                    StringResources.strMeatalContaminationKeepData, Guid.Empty, MessageBoxButton.YesNo);

                // Answering Yes rewrites the status to Finished while keeping the data type, so the
                // base handler treats the run as a normal end. Answering No leaves
                // MetalContamination in place. The reassigned args object is new and the caller's
                // instance is not modified.
                if (result == MessageBoxResult.Yes)
                {
                    // The status becomes Completed, and the data type is carried over from Value1.
                    e = new EventArgs<MeasurementStatus, OaeDataType>(MeasurementStatus.Completed, e.Value1);
                }
            }

            // Runs for every status, with either the original args or the rewritten ones.
            base.Logic_MeasurementEnded(sender, e);
        }

        protected override void HandleEndMeasurement()
        {
            // Overlays are refreshed first, before the method either starts the next curve or
            // re-enables the legend.
            this.UpdateOverlaySelection();

            if (this.IsSequenceRunning)
            {
                // Starting from the slot after the curve just measured, the first slot up to 5
                // marked ActiveInSequence is started, and the method returns. For example, after
                // curve 1 with slots 3 and 5 active, slot 3 starts next. After curve 5 the loop
                // does not run, so the sequence is marked ended and the legend block below runs at
                // once.
                for (int i = this.SelectedCurveIdForOngoingMeasurement + 1; i < 6; i++)
                {
                    if (this.SeMeasurementOptions.SeButtonCollection[i].ActiveInSequence)
                    {
                        this.commands.Execute(new CommandDescriptor(CommandId.SingleMeasurementStartRestart, i, false));
                        return;
                    }
                }
                this.IsSequenceRunning = false;
            }

            // Reached when no sequence was running or the sequence just ended. The legend is
            // enabled, and the just-measured curve is toggled on for the ear that was measured,
            // which can differ from the currently selected ear.
            if (!this.IsSequenceRunning)
            {
                this.View.SetLegendEnabledState(this.SelectedEarForOngoingMeasurement, true);
                this.View.ToggleMeasurementCurveOnLegendLine(this.SelectedEarForOngoingMeasurement, this.SelectedCurveIdForOngoingMeasurement, true);
            }
        }
        #region Options
        /// <summary>
        /// Gets the SE view options
        /// </summary>
        private SeViewOptions SeViewOptions
        {
            get
            {
                return this.seViewOptions.Value;
            }
        }

        /// <summary>
        /// Gets measurement options
        /// </summary>
        private SeMeasurementOptions SeMeasurementOptions
        {
            get
            {
                return this.seMeasurementOptions.Value;
            }
        }
        #endregion

        #region ConfigurationEventListener
        /// <summary>
        /// Each changed property is applied here first, then the base handler runs. After that, the
        /// whole list goes to the control panel and the menu, which are created if needed, and to
        /// the view only if it already exists.
        /// </summary>
        protected override void configuration_ConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e)
        {
            foreach (ConfigPropertyInfo item in e.Value)
            {
                switch (item.ConfigurationId)
                {
                    case ConfigurationId.SEViewCurveVisibilityLeft:
                        // The new array replaces the cache, and the view is updated with it. The
                        // cast throws if NewValue is not a bool array.
                        this.CurveVisibilityLeft = (bool[])item.NewValue;
                        this.UpdateCurveVisibility(Ear.Left, this.CurveVisibilityLeft);
                        break;
                    case ConfigurationId.SEViewCurveVisibilityRight:
                        this.CurveVisibilityRight = (bool[])item.NewValue;
                        this.UpdateCurveVisibility(Ear.Right, this.CurveVisibilityRight);
                        break;
                    case ConfigurationId.SETemporalViewMode:
                        // Goes through the Lazy field directly, so this case creates the tool bar
                        // if it was not created yet.
                        this.toolBar.Value.TemporalViewModeState = (TemporalViewMode)item.NewValue;
                        break;

                    case ConfigurationId.ArtifactRejectLevel:
                        // This is a special case in that it can freeze the display and therefore need to be
                        // applied when the device state is actually measuring
                        if (this.DeviceState == DeviceState.Measuring)
                        {
                            this.Logic.SetTeArtifactRejectLevel((double)item.NewValue);
                        }
                        break;
                    case ConfigurationId.XmlSelectedEar:
                        // Routed through SetSelectedEar so the control panel and tool bar follow
                        // the new ear.
                        this.SetSelectedEar((Ear)item.NewValue);
                        break;

                    case ConfigurationId.SeViewTemporalWindowType: // The evanescence window doesn't exist in the SE view
                        break;
                }
            }

            base.configuration_ConfigurationPropertyListChanged(sender, e);
            this.ControlPanel.ConfigurationPropertyListChanged(e.Value);
            // A configuration change never builds the view. If the view is built later, CreateView
            // reads the options as they are then.
            if (this.view.IsValueCreated)
            {
                this.View.ConfigurationPropertyListChanged(e.Value);
            }
            this.Menu.ConfigurationPropertyListChanged(e.Value);
        }
        #endregion

        protected override void UpdateGuiElementsWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo)
        {
            // Both parts receive the curve id of the ongoing measurement along with the device
            // state and device info.
            this.ControlPanel.UpdateWithDeviceState(deviceState, deviceInfo, this.SelectedCurveIdForOngoingMeasurement);
            this.Menu.SetDeviceState(this.DeviceState, deviceInfo, this.SelectedCurveIdForOngoingMeasurement);
        }

        protected override void UpdateMeasurementProgress(int percentProgress)
        {
            // Progress is shown only on the control panel, tagged with the curve id of the ongoing
            // measurement.
            this.ControlPanel.UpdateWithProgress(this.SelectedCurveIdForOngoingMeasurement, percentProgress);
        }

        protected override void UpdateMenuItems(Dictionary<Ear, int> dpGrams)
        {
            // dpGrams maps each ear to a curve id. It must contain the selected ear, or the lookup
            // throws KeyNotFoundException.
            int selectedCurveId = dpGrams[this.SelectedEar];
            Menu.SetDataTypeEarAndCurveId(this.DataType, this.SelectedEar, selectedCurveId);
        }

        protected override void UpdateOverlaySelection()
        {
            // Only the shaded spectral response flag is applied. The options are read through the
            // Lazy field directly.
            this.View.UpdateOverlaySelections(this.seViewOptions.Value.SeOverlaySelection.ShadedSpectralResponseCurves);
        }

        /// <summary>
        /// Any ear other than Left is treated as Right.
        /// </summary>
        protected override void SetVisibilityOption(Ear ear, int index, bool value)
        {
            // One element of the cached array is changed, then the whole array is assigned back to
            // the matching view options property. An index outside the array throws
            // IndexOutOfRangeException before anything is assigned.
            bool[] array = (ear == Ear.Left) ? this.CurveVisibilityLeft : this.CurveVisibilityRight;
            array[index] = value;

            if (ear == Ear.Left)
            {
                this.SeViewOptions.CurveVisibilityLeft = array;
            }
            else
            {
                this.SeViewOptions.CurveVisibilityRight = array;
            }
        }

        /// <summary>
        /// Flips the stored temporal view mode. SignalAndNoise becomes AandBBuffers, and any other
        /// value becomes SignalAndNoise.
        /// </summary>
        public void ToggleViewMode()
        {
            // Any mode other than VirtualProbeTube switches to VirtualProbeTube, so the toggle
            // only alternates cleanly between the two named modes.
            // VirtualProbeTube is the signal-and-noise view, SealedEar the A and B buffers view.
            if (this.seViewOptions.Value.TemporalViewMode == TemporalViewMode.SignalAndNoise)
            {
                this.seViewOptions.Value.TemporalViewMode = TemporalViewMode.AandBBuffers;
            }
            else
            {
                this.seViewOptions.Value.TemporalViewMode = TemporalViewMode.SignalAndNoise;
            }
        }

        protected override void RestartMeasurement()
        {
            // Re-issues the same start command used for sequence steps, for the curve of the
            // ongoing measurement, with false as the third argument.
            this.commands.Execute(new CommandDescriptor(CommandId.SingleMeasurementStartRestart, this.SelectedCurveIdForOngoingMeasurement, false));
        }

        #region IDisposable Members Implementation
        /// <summary>
        /// Base disposal runs first. Listeners are then detached from the control panel, view and
        /// menu, and each part that was never created is skipped rather than built.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.DestroyControlPanel(this.controlPanel);
            this.DestroyView(this.view);
            this.DestroyMenu(this.menu);
        }
        #endregion IDisposable Members Implementation

        #region IKernelUi Members
        /// <summary>
        /// Write-only for the kernel. It assigns the inherited SelectedEar property.
        /// </summary>
        Ear UiCommon.IKernelUi.SelectedEar
        {
            set
            {
                this.SelectedEar = value;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the inherited ControlPanelOpen property.
        /// </summary>
        bool UiCommon.IKernelUi.ControlPanelOpen
        {
            get
            {
                return this.ControlPanelOpen;
            }
            set
            {
                this.ControlPanelOpen = value;
            }
        }

        /// <summary>
        /// Stop, KeyDown and KeyUp forward to the base; the key handlers pass the args by reference
        /// so the base can change them.
        /// </summary>
        void UiCommon.IKernelUi.Stop()
        {
            base.Stop();
        }
        void UiCommon.IKernelUi.KeyDown(ref ExtKeyEventArgs e)
        {
            base.KeyDown(ref e);
        }

        void UiCommon.IKernelUi.KeyUp(ref ExtKeyEventArgs e)
        {
            base.KeyUp(ref e);
        }
        #endregion

        /// <summary>
        /// The IProcessProperties members from here on are explicit implementations. Each forwards
        /// its get, set or call unchanged to the matching base member.
        /// </summary>
        int IProcessProperties.SelectedCurveIdForOngoingMeasurement
        {
            get
            {
                return base.SelectedCurveIdForOngoingMeasurement;
            }
            set
            {
                base.SelectedCurveIdForOngoingMeasurement = value;
            }
        }

        Ear IProcessProperties.SelectedEarForOngoingMeasurement
        {
            get
            {
                return base.SelectedEarForOngoingMeasurement;
            }
            set
            {
                base.SelectedEarForOngoingMeasurement = value;
            }
        }

        Ear IProcessProperties.SelectedEar
        {
            get
            {
                return base.SelectedEar;
            }
            set
            {
                base.SelectedEar = value;
            }
        }

        DeviceState IProcessProperties.DeviceState
        {
            get
            {
                return base.DeviceState;
            }
            set
            {
                base.DeviceState = value;
            }
        }

        ViewMode IProcessProperties.ViewMode
        {
            get
            {
                return base.ViewMode;
            }
            set
            {
                base.ViewMode = value;
            }
        }

        /// <summary>
        /// Each forwarding method passes its arguments as received, and the probe-fit launch
        /// returns the base result unchanged.
        /// </summary>
        void IProcessProperties.SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground)
        {
            base.SetSelectedCurveAndPoint(pointId, setCurveInForeground);
        }

        bool IProcessProperties.LaunchProbeFitDialog(ProbeFitLaunchContext launchContext)
        {
            return base.LaunchProbeFitDialog(launchContext);
        }

        void IProcessProperties.LaunchMeasurementSettingsDialog(object dataContext, System.Windows.Point screenPosition)
        {
            base.LaunchMeasurementSettingsDialog(dataContext, screenPosition);
        }

        void IProcessProperties.SetHistoricalDataDialogVisible()
        {
            base.SetHistoricalDataDialogVisible();
        }

        void IProcessProperties.GetCurvesForOneAction(DateTime summaryId)
        {
            base.GetCurvesForOneAction(summaryId);
        }

        void IProcessProperties.SetHistoricalCurveVisibility(Tuple<HistoricalCurveId, bool?> checkedCurve)
        {
            base.SetHistoricalCurveVisibility(checkedCurve);
        }

        void IProcessProperties.SetActionSummaryExpanded(Tuple<DateTime, bool?> expandedSummary)
        {
            base.SetActionSummaryExpanded(expandedSummary);
        }

        void IProcessProperties.SetSelectedHistoricalCurve(Tuple<HistoricalCurveId, bool?> highlightedCurve)
        {
            base.SetSelectedHistoricalCurve(highlightedCurve);
        }

        bool IProcessProperties.IsSequenceRunning
        {
            get
            {
                return base.IsSequenceRunning;
            }
            set
            {
                base.IsSequenceRunning = value;
            }
        }

        void IProcessProperties.SetNormArea(Ear ear, double l1, double l2)
        {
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
