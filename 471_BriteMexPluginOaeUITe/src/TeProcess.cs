/*
 * Drives the TEOAE screen: it builds its view, control panel, menu, toolbar and option objects on
 * first use, feeds them device state, progress and configuration changes, and sends user actions
 * to TeCommands. TeCommands turns each command descriptor into a command object, passing the same
 * logic, process and options. The left and right curve-visibility arrays are shared between view
 * options, the view and visibility toggles. The measurement-end path handles a contamination
 * prompt first and then advances a running sequence to its next active curve.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using MessageBox = System.Windows.MessageBox;

namespace BriteMex.Plugin.Oae.UI.Te
{
	/// <summary>
	/// Adds the TE-specific controls and options to the shared TE/SE base and exposes its state to
	/// the commands through the explicit interface members at the end.
	/// </summary>
	public class TeProcess : TeSeProcessBase<TeView, TeViewMonaural, TeSpectralResponseLineGraph>, IKernelUi, ITeSeProcessProperties
	{
		#region member variables

		/// <summary>
		/// Each control is built only when first read, so a Destroy method checks IsValueCreated to
		/// avoid building a control just to unhook it.
		/// </summary>
		private readonly Lazy<TeView> view;
		private readonly Lazy<TeControlPanel> controlPanel;
		private readonly Lazy<TeViewOptions> teViewOptions;
		private readonly Lazy<TeMeasurementOptions> teMeasurementOptions;
		private readonly Lazy<TeMenu> menu;
		private readonly Lazy<TeToolBar> toolBar;

		/// <summary>
		/// the status of the checkboxes for the visibility of the TE curves for left ear
		/// </summary>
		private bool[] curveVisibilityLeft;

		/// <summary>
		/// the status of the checkboxes for the visibility of the TE curves for the right ear
		/// </summary>
		private bool[] curveVisibilityRight;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="TeProcess" /> class
		/// </summary>
		public TeProcess()
		{
			// The factories read SelectedEar, ViewMode and options when the control is first
			// accessed, not when the constructor runs.
			view = new Lazy<TeView>(() => CreateView());
			controlPanel = new Lazy<TeControlPanel>(() => CreateControlPanel());
			teViewOptions =
				new Lazy<TeViewOptions>(
					() =>
					new TeViewOptions(Configuration, ClientType.Client, null));
			teMeasurementOptions =
				new Lazy<TeMeasurementOptions>(
					() =>
					new TeMeasurementOptions(Configuration, ClientType.Client, null, null));

            // Must follow the teMeasurementOptions assignment, because the TeMeasurementOptions
            // property reads that Lazy's Value and so builds the options here.
            commands = new TeCommands(Logic, this, TeMeasurementOptions, OaeMeasurementOptions);

			menu = new Lazy<TeMenu>(() => CreateMenu());
			toolBar = new Lazy<TeToolBar>(() => CreateToolBar());
		}

		/// <summary>
		/// Reading ControlPanel and ToolBar here builds them if they do not exist yet; the toolbar
		/// gets the ear state for the current ViewMode.
		/// </summary>
		protected override void SetSelectedEar(Ear value)
		{
			base.SetSelectedEar(value);
			ControlPanel.SelectedEar = value;
			ToolBar.SelectedEar = EarHelper.GetEarstates(value, ViewMode);
		}

		/// <summary>
		/// Filled from TeViewOptions on first read; setting null makes the next read fetch the
		/// options' array again.
		/// </summary>
		protected bool[] CurveVisibilityLeft
		{
			get
			{
				if (curveVisibilityLeft == null)
				{
					curveVisibilityLeft = TeViewOptions.CurveVisibilityLeft;
				}
				return curveVisibilityLeft;
			}
			set { curveVisibilityLeft = value; }
		}

		protected bool[] CurveVisibilityRight
		{
			get
			{
				if (curveVisibilityRight == null)
				{
					curveVisibilityRight = TeViewOptions.CurveVisibilityRight;
				}
				return curveVisibilityRight;
			}
			set { curveVisibilityRight = value; }
		}

		/// <summary>
		/// A new dictionary is built on each read, holding the current arrays of both ears.
		/// </summary>
		protected override Dictionary<Ear, bool[]> CurveVisibility
		{
			get { return new Dictionary<Ear, bool[]>
				{
					{Ear.Left, CurveVisibilityLeft},
					{Ear.Right, CurveVisibilityRight}
				}; }
		}

		protected override string HelpKeyword
		{
			get { return HelpInfo.strHelpKeywordTEOAEView; }
		}

		protected override void SetSelectedHistoricalCurves(IEnumerable<HistoricalSelectionOneEar> selectedHistoricalCurves)
		{
		}

		#region IKernelUi implementation

		/// <summary>
		/// Sets the overlay selection
		/// </summary>
		/// <param name="selectedOverlay"></param>
		public void SetOverlaySelection(Tuple<object, bool?> selectedOverlay)
		{
			// Only the shaded spectral response overlay is handled; any other overlay value leaves
			// the options unchanged.
			var overlay = (TeSeOverlays)selectedOverlay.Item1;
			if (overlay == TeSeOverlays.ShadedSpectralResponseCurves)
			{
				TeViewOptions.TeOverlaySelection.ShadedSpectralResponseCurves = selectedOverlay.Item2.Value;
			}
		}

		public override OaeDataType DataType
		{
			get { return OaeDataType.TEOAE; }
		}

		#endregion IKernelUi implementation

		#region UI for distortion product recording

		#region Distortion product recording: View

		protected override TeView View
		{
			get { return view.Value; }
		}

		public override UserControl FormView
		{
			get { return view.Value; }
		}

		internal TeView CreateView()
		{
			// Produces a feature name such as OaeBinauralMonauralView.TEOAE followed by the
			// current view mode.
			TrackingAnalyst.Instance.TrackFeature(string.Format("OaeBinauralMonauralView.{0}.{1}", DataType, ViewMode));
			var view = new TeView(currentCurves);
			// The graph spans 0.0 to 5200.0 on its axis and starts with the temporal view mode
			// stored in the view options.
			// The nonlinear TE response starts on the ±150 µPa scale.
			view.Initialize(SelectedEar, ViewMode, DualGraphView, LocalColorCollection, commands, 0.0, 5200.0, TeViewOptions.TemporalViewMode, TemporalResponseGraph.YScale._150);
			// Tagging the view with DataType and the stored graph type before listeners are
			// attached means the first events already see the right settings.
			view.Id = DataType;
			view.GraphType = TeViewOptions.GraphType;
			AddViewEventListeners(view);
			return view;
		}

		/// <summary>
		/// Unhooks the view's listeners only if the view was ever built.
		/// </summary>
		private void DestroyView(Lazy<TeView> lazyView)
		{
			if (!lazyView.IsValueCreated)
			{
				return;
			}

			TeView view = lazyView.Value;
			RemoveViewEventListeners(view);
		}

		#endregion Distortion product recording: View

		#region Distortion product recording: UI Menu

		private TeMenu Menu
		{
			get { return menu.Value; }
		}
		/// <summary>
		/// Returns the same lazily built menu as the private Menu property, so both paths share one
		/// instance.
		/// </summary>
		Menu IKernelUi.Menu
		{
			get { return menu.Value; }
		}

		/// <summary>
		/// The menu gets both TE and OAE view options plus measurement options and the current
		/// device state when it is first built.
		/// </summary>
		internal TeMenu CreateMenu()
		{
			var menu = new TeMenu();
			menu.Initialize(commands, TeViewOptions, OaeViewOptions, TeMeasurementOptions, DeviceState);
			AddMenuEventListeners(menu);
			return menu;
		}

		private void DestroyMenu(Lazy<TeMenu> lazyMenu)
		{
			if (!lazyMenu.IsValueCreated)
			{
				return;
			}

			TeMenu menu = lazyMenu.Value;
			RemoveMenuEventListeners(menu);
		}

		private void AddMenuEventListeners(TeMenu menu)
		{
		}

		private void RemoveMenuEventListeners(TeMenu menu)
		{
		}

		#endregion Distortion product recording: UI Menu

		#region Distortion product recording: Toolbar

		protected override IToolBar ToolBar
		{
			get { return toolBar.Value; }
		}
		ToolBar IKernelUi.ToolBar
		{
			get { return toolBar.Value; }
		}

		/// <summary>
		/// The ear state is computed once here; later ear changes reach the toolbar through
		/// SetSelectedEar.
		/// </summary>
		internal TeToolBar CreateToolBar()
		{
			TeToolBar toolBar = new TeToolBar();
			toolBar.Initialize(commands, OaeViewOptions,TeMeasurementOptions, EarHelper.GetEarstates(SelectedEar, ViewMode));
			return toolBar;
		}

		#endregion Distortion product recording: Toolbar

		#region Distortion product recording: ControlPanel

		private TeControlPanel ControlPanel
		{
			get { return controlPanel.Value; }
		}
		UserControl IKernelUi.ControlPanel
		{
			get { return controlPanel.Value; }
		}

		internal TeControlPanel CreateControlPanel()
		{
            TeControlPanel controlPanel = new TeControlPanel();
			// The control panel starts with the ear that is selected at the moment it is first
			// built.
			controlPanel.Initialize(commands, TeMeasurementOptions, LocalColorCollection, OaeMeasurementOptions, DeviceState, SelectedEar);
            AddControlPanelEventListeners(controlPanel);
			return controlPanel;
		}

		private void DestroyControlPanel(Lazy<TeControlPanel> lazyControlPanel)
		{
			if (!lazyControlPanel.IsValueCreated)
			{
				return;
			}

			TeControlPanel controlPanel = lazyControlPanel.Value;
			RemoveControlPanelEventListeners(controlPanel);
		}

        /// <summary>
        /// Both handlers are removed again in RemoveControlPanelEventListeners during Dispose.
        /// </summary>
        private void AddControlPanelEventListeners(TeControlPanel controlPanel)
        {
            controlPanel.CurrentMeasurementEar_Changed += controlPanel_CurrentMeasurementEar_Changed;
            controlPanel.ArtifactRejectLevelChanged += controlPanel_ArtifactRejectLevelChanged;
        }

        private void RemoveControlPanelEventListeners(TeControlPanel controlPanel)
        {
            controlPanel.CurrentMeasurementEar_Changed -= controlPanel_CurrentMeasurementEar_Changed;
            controlPanel.ArtifactRejectLevelChanged -= controlPanel_ArtifactRejectLevelChanged;
        }

        /// <summary>
        /// The new level is written into the OAE measurement options; pushing it to the logic
        /// happens in the configuration handler, and only while the device is idle.
        /// </summary>
        private void controlPanel_ArtifactRejectLevelChanged(object sender, EventArgs<double> e)
        {
            OaeMeasurementOptions.ArtifactRejectLevel = e.Value;
        }

		#endregion Distortion product recording: ControlPanel

		#endregion UI for distortion product recording

		#region main logic

		protected override void Logic_MeasurementEnded(object sender, EventArgs<MeasurementStatus, OaeDataType> e)
		{
			// On a meatal contamination error the user sees a warning plus advice chosen by the
			// mode and level of the curve being measured: Automatic at 70 gets the automatic
			// advice, Automatic or Linear at 60 gets the non-linear advice, Linear at 70 or any
			// other mode gets the lower-level advice.
			if (e.Value == MeasurementStatus.MeatalContaminationError)
			{
				string msg = StringResources.strMeatalContaminationWarning;
				msg += "\n";

				// The button collection is indexed by the curve id of the ongoing measurement, so
				// that id must be a valid index.
				var mode = TeMeasurementOptions.TeButtonCollection[SelectedCurveIdForOngoingMeasurement].MeasurementMode;
				var level = TeMeasurementOptions.TeButtonCollection[SelectedCurveIdForOngoingMeasurement].Level;

				TrackingAnalyst.Instance.TrackFeature(string.Format("OaeMeatalContamination.{0} - Level = {1} , Linear mode = {2}", DataType, level, mode));

				// don't do continued pressure based measurement for low levels
				if (mode == MeasurementMode.Automatic)
				{
					// For Automatic mode, 65.0 is the cut-off between the two advice texts: a level of
					// 65.0 or more gets the automatic advice, anything below gets the non-linear
					// advice.
					if (level >= 65.0)
					{
						msg += StringResources.strMeatalContaminationAdviseAutomatic;
					}
					else
					{
						msg += StringResources.strMeatalContaminationAdviseNonLinear;
					}
				}
				else if (mode == MeasurementMode.Linear && level < 65.0)
				{
					msg += StringResources.strMeatalContaminationAdviseNonLinear;
				}
				else
				{
					msg += StringResources.strMeatalContaminationAdviseLowerLevel;
				}

				msg += "\n\n";
				msg += StringResources.strMeatalContaminationKeepData;

				// Answering No replaces the error status with Measuring while keeping the data
				// type, so the base handler does not treat the result as contaminated; Yes passes
				// the error through unchanged.
				if (ExceptionHandler.ShowWarningDialogWpf(msg, default(Guid), MessageBoxButton.YesNo, false) == MessageBoxResult.No)
				{
					e = new EventArgs<MeasurementStatus, OaeDataType>(MeasurementStatus.Measuring, e.Value1);
				}
			}

			base.Logic_MeasurementEnded(sender, e); // don't call this method before the msg box question about contamination
		}

		protected override void HandleEndMeasurement()
		{
			if (IsSequenceRunning)
			{
				// Searches curve ids above the current one, up to 5, for the next button marked
				// active in the sequence; for example, after curve 2 with 3 inactive and 4 active,
				// curve 4 is started.
				for (int curveIndex = SelectedCurveIdForOngoingMeasurement + 1; curveIndex < 6; ++curveIndex)
				{
					if (TeMeasurementOptions.TeButtonCollection[curveIndex].ActiveInSequence)
					{
						commands.Execute(new CommandDescriptor(CommandId.SingleMeasurement, curveIndex, false));
						return;		// don't stop the sequence
					}
				}
				// No later active curve was found, so the sequence is over and the legend is
				// re-enabled below.
				IsSequenceRunning = false;
			}
			
			// Also runs when no sequence was running, so a single measurement re-enables the
			// legend and shows its curve on the legend line.
			if (!IsSequenceRunning)
			{
				View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
				View.ToggleMeasurementCurveOnLegendLine(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, true);
			}
		}

		#endregion main logic

		#region viewOptions

		private TeViewOptions TeViewOptions
		{
			get { return teViewOptions.Value; }
		}

        private TeMeasurementOptions TeMeasurementOptions
		{
			get { return teMeasurementOptions.Value; }
		}

		/// <summary>
		/// TE-specific settings are applied first, then the base handler runs, then the change list
		/// goes to the control panel, the view and the menu.
		/// </summary>
		protected override void configuration_ConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e)
		{
			foreach (var property in e.Value)
			{
				switch (property.ConfigurationId)
				{
					case ConfigurationId.TEViewCurveVisibilityLeft:
					    // The new array becomes the cached left visibility before the curves are
					    // redrawn with it.
					    CurveVisibilityLeft = (bool[])property.NewValue;
						UpdateCurveVisibility(Ear.Left, CurveVisibilityLeft);
						break;
					case ConfigurationId.TEViewCurveVisibilityRight:
					    CurveVisibilityRight = (bool[])property.NewValue;
						UpdateCurveVisibility(Ear.Right, CurveVisibilityRight);
						break;
					case ConfigurationId.TemporalViewMode:
						// Reading toolBar.Value here builds the toolbar if it does not exist yet.
						toolBar.Value.TemporalViewModeState = (TemporalViewMode)property.NewValue;
						break;
					case ConfigurationId.ArtifactRejectLevel:
						// While the device is not idle, a changed reject level is not sent to the
						// logic by this handler.
						if (DeviceState == DeviceState.Idle)
						{
							Logic.SetTeArtifactRejectLevel((double)property.NewValue);
						}
						break;
					case ConfigurationId.GraphType:
						// Reading View here builds the view if it was not built yet.
						View.GraphType = (GraphType) property.NewValue;
						break;
				}
			}
			base.configuration_ConfigurationPropertyListChanged(sender, e);
			ControlPanel.ConfigurationPropertyListChanged(e.Value);
			// The view is only told about the changes if it already exists, so this call never
			// builds it.
			if (view.IsValueCreated)
			{
				View.ConfigurationPropertyListChanged(e.Value);
			}
			Menu.ConfigurationPropertyListChanged(e.Value);
		}

		#endregion

		protected override void UpdateGuiElementsWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo)
		{
			// The control panel and menu both get the curve id of the ongoing measurement so they
			// can reflect its state.
			ControlPanel.UpdateWithDeviceState(deviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
			Menu.SetDeviceState(DeviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
		}

		protected override void UpdateMeasurementProgress(int percentProgress)
		{
			ControlPanel.UpdateWithProgress(SelectedCurveIdForOngoingMeasurement, percentProgress);
		}

		protected override void UpdateMenuItems(Dictionary<Ear, int> dpGrams)
		{
			// The dictionary must hold an entry for the selected ear, or the lookup throws.
			Menu.SetDataTypeEarAndCurveId(DataType, SelectedEar, dpGrams[SelectedEar]);
		}

		protected override void UpdateOverlaySelection()
		{
			View.UpdateOverlaySelections(teViewOptions.Value.TeOverlaySelection.ShadedSpectralResponseCurves);
		}

		protected override void SetVisibilityOption(Ear ear, int index, bool value)
		{
			// Flips one entry in the ear's cached array, which must have a slot at the given
			// index, and then assigns the array back to the view options for that ear.
			var curveVisibilityEar = ear == Ear.Left ? CurveVisibilityLeft : CurveVisibilityRight;

			curveVisibilityEar[index] = value;

			if (ear == Ear.Left)
				TeViewOptions.CurveVisibilityLeft = curveVisibilityEar;
			else
				TeViewOptions.CurveVisibilityRight = curveVisibilityEar;
		}

		/// <summary>
		/// Switches between the signal-and-noise and A/B-buffer views; any other stored mode becomes signal and noise.
		/// </summary>
		public void ToggleViewMode()
		{
			// View is the signal-and-noise view, Distortion the A and B buffers view.
			if (teViewOptions.Value.TemporalViewMode == TemporalViewMode.SignalAndNoise)
				teViewOptions.Value.TemporalViewMode = TemporalViewMode.AandBBuffers;
			else
				teViewOptions.Value.TemporalViewMode = TemporalViewMode.SignalAndNoise;
		}

		/// <summary>
		/// Starts a single measurement again for the same curve id, with the second argument false.
		/// </summary>
		protected override void RestartMeasurement()
		{
			commands.Execute(new CommandDescriptor(CommandId.SingleMeasurement, SelectedCurveIdForOngoingMeasurement, false));
		}

		/// <summary>
		/// Disposes the local resources
		/// </summary>
		public override void Dispose()
		{
			// The base class is disposed first, then listeners on any controls that were built are
			// removed; the toolbar has no listeners and is not handled here.
			base.Dispose();

			DestroyControlPanel(controlPanel);
			DestroyView(view);
			DestroyMenu(menu);
		}

		#region IProcessProperties implementation

		/// <summary>
		/// Set-only; the value goes to the base SelectedEar property.
		/// </summary>
		Ear IKernelUi.SelectedEar { set {base.SelectedEar = value; } }

		bool IKernelUi.ControlPanelOpen
		{
			get { return base.ControlPanelOpen; }
			set { base.ControlPanelOpen = value; }
		}

		void IKernelUi.Stop()
		{
			base.Stop();
		}

		void IKernelUi.KeyDown(ref ExtKeyEventArgs e)
		{
			base.KeyDown(ref e);
		}

		void IKernelUi.KeyUp(ref ExtKeyEventArgs e)
		{
			base.KeyUp(ref e);
		}

		/// <summary>
		/// These explicit IProcessProperties members forward straight to the base class, so
		/// commands holding the interface read and change the same state as the process itself.
		/// </summary>
		int IProcessProperties.SelectedCurveIdForOngoingMeasurement
		{
			get { return base.SelectedCurveIdForOngoingMeasurement; }
			set { base.SelectedCurveIdForOngoingMeasurement = value; }
		}

		Ear IProcessProperties.SelectedEarForOngoingMeasurement
		{
			get { return base.SelectedEarForOngoingMeasurement; }
			set { base.SelectedEarForOngoingMeasurement = value; }
		}
		
		Ear IProcessProperties.SelectedEar
		{
			get { return base.SelectedEar; }
			set { base.SelectedEar = value; }
		}

		ViewMode IProcessProperties.ViewMode
		{
			get { return base.ViewMode; }
			set { base.ViewMode = value; }
		}

		DeviceState IProcessProperties.DeviceState
		{
			get { return base.DeviceState; }
			set { base.DeviceState = value; }
		}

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
			get { return base.IsSequenceRunning; }
			set { base.IsSequenceRunning = value; }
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
		#endregion	
	}


	/// <summary>
	/// Provides the TE versions of the single measurement, sequence, clipboard and settings-copy
	/// commands on top of the shared TE/SE command set.
	/// </summary>
	public class TeCommands : TeSeCommands
	{
		private readonly TeMeasurementOptions teMeasurementOptions;

		public TeCommands(IBusinessLogic logic, ITeSeProcessProperties processProperties, TeMeasurementOptions teMeasurementOptions, OaeMeasurementOptions oaeMeasurementOptions)
			: base(logic, processProperties, oaeMeasurementOptions)
		{
			// Kept so that the TE measurement and sequence commands and the settings copy all work
			// on the process's own TE measurement options.
			this.teMeasurementOptions = teMeasurementOptions;
		}

		/// <summary>
		/// Ids not listed here fall back to the base class; the descriptor's Argument and Argument2
		/// are cast to the type each command expects.
		/// </summary>
		protected override ICommand ProvideCommand(CommandDescriptor command)
		{
			switch (command.CommandID)
			{
				case CommandId.SingleMeasurement:
					return new StartTeMeasurementCommand(logic, (ITeSeProcessProperties)processProperties, SafeCast<int>(command.Argument), teMeasurementOptions, oaeMeasurementOptions, SafeCast<bool>(command.Argument2), this);
				case CommandId.Sequence:
					return new StartTeSeSequenceMeasurementCommand(logic, (ITeSeProcessProperties)processProperties, teMeasurementOptions, this);
				case CommandId.CopyAllCurvesAndValuesToClipboard:
					// The two flags follow the command id: the first is true for the single-curve
					// ids and the second is true for the ids that copy curves without values.
					return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, false);
				case CommandId.CopyAllCurvesOnlyToClipboard:
					return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, true);
				case CommandId.CopyCurveAndValuesToClipboard:
					return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, false);
				case CommandId.CopyCurveToClipboard:
					return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, true);
                case CommandId.CopyCtSettingsToCommand:
                    return new CopyTESettingsToCommand(teMeasurementOptions, SafeCast<Tuple<int, int[]>>(command.Argument));
				default:
					return base.ProvideCommand(command);
			}
		}
	}
}
