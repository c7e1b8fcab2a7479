/*
 * Controls the DP-gram screen: it lazily builds the view, control panel, menu and toolbar, and
 * hands each of them the same command object and option sets. Configuration changes first update
 * cached settings and the graph's frequency range, then the norm area of each ear, and only then
 * reach the base class and the child controls. When a measurement ends, it starts the next curve
 * slot flagged for the running sequence, or ends the sequence and refreshes the legend. Keyboard
 * point navigation keeps the last visited presentation frequency for each ear and finds
 * neighbouring points by their distance in log frequency, on both the current and the historical
 * curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;

using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae {
	/// <summary>
	/// Fixes the base process to the DP view types and adds three roles: the kernel UI (menu,
	/// toolbar, control panel, keys), disposal, and the process-property surface that the commands
	/// object uses to call back into this instance.
	/// </summary>
	public class DpOaeProcess : DpProcessBase<DpOaeView, DpOaeViewMonaural, DpGramGraph>, IKernelUi, IDisposable, IProcessProperties {
		public DpOaeProcess() {
			normData = new NormativeData();
			currentFrequency = new System.Collections.Generic.Dictionary<Ear, double>();
			this.view = new Lazy<DpOaeView>(() => CreateView());
			this.controlPanel = new Lazy<DpOaeControlPanel>(() => CreateControlPanel());
			this.dpOaeViewOptions = new Lazy<DpOaeViewOptions>(() => new DpOaeViewOptions((IConfigurationBase)base.Configuration, ClientType.Client, null));
			this.dpOaeMeasurementOptions = new Lazy<DpOaeMeasurementOptions>(() => { return new DpOaeMeasurementOptions((IConfigurationBase)base.Configuration, ClientType.Client, null, null); });
			commands = new DpOaeCommands(base.Logic, this, this.DpOaeMeasurementOptions, base.OaeMeasurementOptions);
			this.menu = new Lazy<DpOaeMenu>(() => CreateMenu());
			this.toolBar = new Lazy<DpOaeToolBar>(() => CreateToolBar());
		}

		#region Fields

		/// <summary>
		/// Starts as an empty NormativeData and is replaced when CreateView finds a name match, or
		/// when a DpNormData configuration change names an available set. GetNormArea reads it
		/// through NormData.
		/// </summary>
		private NormativeData normData;
		/// <summary>
		/// Presentation frequency of the last selected point for each ear. A value of 0 (or a
		/// missing key) means none is known yet, and SelectNextPoint then seeds it from the current
		/// selection.
		/// </summary>
		private Dictionary<Ear, double> currentFrequency;

		public NormativeData NormData
		{
			get { return normData; }
			set { normData = value; }
		}

		#endregion

		#region Overrides of ProcessBase

		/// <summary>
		/// Reading ControlPanel and ToolBar here creates them if they do not exist yet. The toolbar
		/// gets the ear expanded into ear states for the current view mode rather than the raw ear.
		/// </summary>
		protected override void SetSelectedEar(Ear value) {
			base.SetSelectedEar(value);
			ControlPanel.SelectedEar = value;

			ToolBar.SelectedEar = value.GetEarstates(base.ViewMode);
		}

		/// <summary>
		/// The array is taken from the view options on first read and cached. Later configuration
		/// changes replace it through the setter, and SetVisibilityOption edits the cached array in
		/// place.
		/// </summary>
		protected bool[] CurveVisibilityLeft {
			get {
				if (curveVisibilityLeft == null) {
					curveVisibilityLeft = DpOaeViewOptions.CurveVisibilityLeft;
				}
				return curveVisibilityLeft;
			}
			set { curveVisibilityLeft = value; }
		}
		protected bool[] CurveVisibilityRight {
			get {
				if (curveVisibilityRight == null) {
					curveVisibilityRight = DpOaeViewOptions.CurveVisibilityRight;
				}
				return curveVisibilityRight;
			}
			set { curveVisibilityRight = value; }
		}
		/// <summary>
		/// A new dictionary is built on each call, but it holds the same cached arrays, so a change
		/// to an array is visible through any dictionary returned earlier.
		/// </summary>
		protected override Dictionary<Ear, bool[]> CurveVisibility {
			get {
				return new Dictionary<Ear, bool[]> { { Ear.Left, CurveVisibilityLeft }, { Ear.Right, CurveVisibilityRight } };
			}
		}

		protected override string HelpKeyword {
			get {
				return HelpInfo.strHelpKeywordDpOaeView;
			}
		}

		protected AdvancedFreqSelectionDialog AdvancedFreqSelectionDialog {
			get { return advancedFreqSelectionDialog; }
		}

		/// <summary>
		/// Null until first read, then loaded once from the view options. After that, only a
		/// DpPlotPosition configuration change updates it, and all frequency conversions in this
		/// class go through this cached value.
		/// </summary>
		private DpPlotPosition DpPlotPosition {
			get {
				if (dpPlotPosition == null) 
				{ 
					dpPlotPosition = DpOaeViewOptions.DpPlotPosition; 
				}
				return dpPlotPosition.Value; 
			}
			set 
			{ 
				dpPlotPosition = value; 
			}
		}
		/// <summary>
		/// Same lazy cache as DpPlotPosition, but seeded from the shared OAE view options. It
		/// decides both the x mapping of points and whether a norm area is drawn.
		/// </summary>
		private DpType PresentedDPs 
		{
			get 
			{
				if (presentedDPs == null) 
				{ 
					presentedDPs = OaeViewOptions.PresentedDPs; 
				}
				return presentedDPs.Value; 
			}
			set 
			{ 
				presentedDPs = value; 
			}
		}

		public override OaeDataType DataType {
			get {
				return OaeDataType.DPGram;
			}
		}

		protected override DpOaeView View {
			get {
				return view.Value;
			}
		}

		public override UserControl FormView {
			get {
				return view.Value;
			}
		}

		protected override void SetSelectedHistoricalCurves(IEnumerable<HistoricalSelectionOneEar> selectedHistoricalCurves) {
			DpOaeViewOptions.SelectedHistoricalCurves = selectedHistoricalCurves.ToList();
		}

		#region Overlay handling
		/// <summary>
		/// Item1 is cast to DpOverlays and Item2 carries the new checked state. Item2.Value
		/// requires a non-null state. Overlay ids not listed in the switch are ignored.
		/// </summary>
		public void SetOverlaySelection(Tuple<object, bool?> selectedOverlay) {
			switch ((DpOverlays)selectedOverlay.Item1) {
				case DpOverlays.NormativeData:
					this.DpOaeViewOptions.DpOaeOverlaySelection.NormativeData = selectedOverlay.Item2.Value;
					break;
				case DpOverlays.L1L2:
					this.DpOaeViewOptions.DpOaeOverlaySelection.L1L2 = selectedOverlay.Item2.Value;
					break;
				case DpOverlays.TwoStandardDeviations:
					this.DpOaeViewOptions.DpOaeOverlaySelection.TwoStandardDeviation = selectedOverlay.Item2.Value;
					break;
				case DpOverlays.OneStandardDeviation:
					this.DpOaeViewOptions.DpOaeOverlaySelection.OneStandardDeviation = selectedOverlay.Item2.Value;
					break;
				case DpOverlays.NoiseFloor:
					this.DpOaeViewOptions.DpOaeOverlaySelection.NoiseFloor = selectedOverlay.Item2.Value;
					break;
				case DpOverlays.InternalNoise:
					this.DpOaeViewOptions.DpOaeOverlaySelection.InternalNoiseLevel = selectedOverlay.Item2.Value;
					break;
				default:
					break;
			}
		}
		#endregion

		#region View Life Cycle
		/// <summary>
		/// The frequency range comes from the stored options. When the L1/L2 overlay is on, the
		/// output scale maximum is fixed at 80 instead of DpOutputScaleMaximum, matching
		/// UpdateGraphRange. Norm data is matched by name against AvailableNormaData; if no entry
		/// matches, the existing normData is kept.
		/// </summary>
		private DpOaeView CreateView() {
			TrackingAnalyst.Instance.TrackFeature(String.Format("OaeBinauralMonauralView.{0}.{1}", DataType, ViewMode));
			DpOaeView newView = new DpOaeView(currentCurves);

			bool l1L2Enabled = DpOaeViewOptions.DpOaeOverlaySelection.L1L2;
			Tuple<double, double> frequencyRange = FrequencyRange(DpOaeViewOptions.DpPlotPosition, OaeViewOptions.PresentedDPs, OaeMeasurementOptions.F2F1Ratio, l1L2Enabled);
			newView.Initialize(SelectedEar, ViewMode, DualGraphView, LocalColorCollection, commands, frequencyRange.Item1, frequencyRange.Item2, DpOaeViewOptions.DpOutputScaleMinimum, l1L2Enabled ? 80 : DpOaeViewOptions.DpOutputScaleMaximum);
			newView.Id = this.DataType;

			AddViewEventListeners(newView);
			if (DpOaeViewOptions.AvailableNormaData != null) {
				foreach (Tuple<string, NormativeData> data in DpOaeViewOptions.AvailableNormaData) {
					if (data.Item1 == DpOaeViewOptions.NormData) {
						normData = data.Item2;
						break;
					}
				}
			}
			OdsTrace.Instance.WriteVerbose(String.Format("CreateView loaded norm data: {0} ", normData.Name.ToString()));
			// These cached settings are applied after the norm data is chosen, so the new view
			// starts with the same DP type, plot position and symbol style that the rest of the
			// class uses.
			newView.UpdatePresentedDp(this.PresentedDPs);
			newView.UpdateDpPlotPosition(this.DpPlotPosition);
			newView.UpdateSymbolPresentation(OaeViewOptions.DpSymbolPresentation);
			return newView;
		}

		/// <summary>
		/// Both overrides only defer to the base class. They exist so the view can be detached in
		/// DestroyView in the same way it was attached here.
		/// </summary>
		protected override void AddViewEventListeners(DpOaeView view) {
			base.AddViewEventListeners(view);
		}

		protected override void RemoveViewEventListeners(DpOaeView view) {
			base.RemoveViewEventListeners(view);
		}

		#endregion

		#region Menu Life Cycle

		private DpOaeMenu Menu {
			get { return menu.Value; }
		}

		Menu IKernelUi.Menu { get { return menu.Value; } }

		/// <summary>
		/// The menu gets the commands plus both option sets and the current device state.
		/// Menu-specific listener hooks are attached after Initialize.
		/// </summary>
		internal DpOaeMenu CreateMenu() {
			DpOaeMenu retval = new DpOaeMenu();

			retval.Initialize(commands, DpOaeViewOptions, OaeViewOptions, DpOaeMeasurementOptions, DeviceState);
			AddMenuEventListeners(retval);
			return retval;
		}

		/// <summary>
		/// Returns early when the menu was never created, so disposal never builds a menu just to
		/// tear it down.
		/// </summary>
		private void DestroyMenu(Lazy<DpOaeMenu> lazyMenu) {
			if (!lazyMenu.IsValueCreated) { return; }

			DpOaeMenu menu = lazyMenu.Value;

			RemoveMenuEventListeners(menu);
		}

		/// <summary>
		/// The menu has no listeners of its own yet; these hooks keep the create/destroy pairing in
		/// line with the control panel.
		/// </summary>
		private void AddMenuEventListeners(DpOaeMenu menu) {
		}
		private void RemoveMenuEventListeners(DpOaeMenu menu) {
		}

		#endregion

		#region ToolBar Life Cycle

		protected override IToolBar ToolBar {
			get { return toolBar.Value; }
		}
		ToolBar IKernelUi.ToolBar { get { return toolBar.Value; } }

		internal DpOaeToolBar CreateToolBar() {
			DpOaeToolBar retval = new DpOaeToolBar();

			// The initial ear state is derived from SelectedEar and the view mode, in the same way
			// SetSelectedEar later updates it.
			retval.Initialize(commands, OaeViewOptions, DpOaeMeasurementOptions, SelectedEar.GetEarstates(base.ViewMode));
			return retval;
		}

		#endregion

		#region ControlPanel Life Cycle
		private DpOaeControlPanel ControlPanel {
			get { return controlPanel.Value; }
		}

		UserControl IKernelUi.ControlPanel { get { return controlPanel.Value; } }

		internal DpOaeControlPanel CreateControlPanel() {
			DpOaeControlPanel retval = new DpOaeControlPanel();

			retval.Initialize(commands, DpOaeMeasurementOptions, LocalColorCollection, OaeMeasurementOptions, DeviceState, SelectedEar);
			AddControlPanelEventListeners(retval);
			return retval;
		}

		/// <summary>
		/// The handler is removed again only through DestroyControlPanel during Dispose.
		/// </summary>
		private void AddControlPanelEventListeners(DpOaeControlPanel controlPanel) {
			controlPanel.CurrentMeasurementEar_Changed += controlPanel_CurrentMeasurementEar_Changed;
		}

		private void RemoveControlPanelEventListeners(DpOaeControlPanel controlPanel) {
			controlPanel.CurrentMeasurementEar_Changed -= controlPanel_CurrentMeasurementEar_Changed;
		}

		private void DestroyControlPanel(Lazy<DpOaeControlPanel> lazyControlPanel) {
			if (!lazyControlPanel.IsValueCreated) { return; }

			DpOaeControlPanel controlPanel = lazyControlPanel.Value;

			RemoveControlPanelEventListeners(controlPanel);
		}

		/// <summary>
		/// As with the menu, a view that was never built is not created here.
		/// </summary>
		private void DestroyView(Lazy<DpOaeView> lazyView) {
			if (!lazyView.IsValueCreated) { return; }

			DpOaeView view = lazyView.Value;

			RemoveViewEventListeners(view);
		}
		#endregion

		#region Logic Life Cycle

		protected override void AddLogicEventListeners(IBusinessLogic logic) {
			base.AddLogicEventListeners(logic);
		}

		protected override void RemoveLogicEventListeners(IBusinessLogic logic) {
			base.RemoveLogicEventListeners(logic);
		}

		#endregion

		/// <summary>
		/// While a sequence runs and this process is active, the loop scans curve slots after the
		/// current one, up to id 5, and starts the first slot flagged ActiveInSequence. It then
		/// returns, skipping the legend and norm updates. Example: current id 2, slots 3 and 4
		/// unflagged, slot 5 flagged, so slot 5 starts. If the current id is 5, or the process is
		/// inactive, the loop finds nothing and the sequence is marked finished.
		/// </summary>
		protected override void HandleEndMeasurement() {
			base.HandleEndMeasurement();
			if (IsSequenceRunning) {
				if (this.Active) {
					for (int nextCurveId = SelectedCurveIdForOngoingMeasurement + 1; nextCurveId < 6; nextCurveId++) {
						if (DpOaeMeasurementOptions.DpOaeButtonCollection[nextCurveId].ActiveInSequence) {
							commands.Execute(new CommandDescriptor(CommandId.StartMeasurement, nextCurveId, false));
							View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, Logic.GetMeatalResponse(), nextCurveId, false);
							return;
						}
					}
				}
				IsSequenceRunning = false;
			}
			// Once no further slot is started, the legend for the measured ear is re-enabled and
			// its curve toggled on. The norm area is redrawn for the displayed ear, while the
			// meatal response goes to the ear that was measured.
			if(this.Active) {
				if(!IsSequenceRunning) {
					View.SetLegendEnabledState(SelectedEarForOngoingMeasurement, true);
					View.ToggleMeasurementCurveOnLegendLine(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, true);
				}

				View.UpdateNormArea(SelectedEar, GetNormArea(SelectedEar, currentCurves[SelectedEar]), true);
				View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, Logic.GetMeatalResponse(), SelectedCurveIdForOngoingMeasurement, false);
			}
		}
		private DpOaeViewOptions DpOaeViewOptions {
			get { return dpOaeViewOptions.Value; }
		}
		private DpOaeMeasurementOptions DpOaeMeasurementOptions {
			get { return dpOaeMeasurementOptions.Value; }
		}

		#endregion

		/// <summary>
		/// First pass: each recognised setting updates its cache and redraws the graph range. Each
		/// UpdateGraphRange call passes the new value for the setting that changed and the current
		/// values for the others. Example: an F2F1Ratio change uses the value from the event while
		/// plot position and DP type come from the caches.
		/// </summary>
		protected override void configuration_ConfigurationPropertyListChanged(object sender, EventArgs<List<ConfigPropertyInfo>> e) {
			foreach (ConfigPropertyInfo propertyInfo in e.Value) {
				switch (propertyInfo.ConfigurationId) {
					case ConfigurationId.DpLeftCurveVisibility:
						CurveVisibilityLeft = (bool[])(propertyInfo.NewValue);
						UpdateCurveVisibility(Ear.Left, CurveVisibilityLeft);
						break;
					case ConfigurationId.DpRightCurveVisibility:
						CurveVisibilityRight = (bool[])(propertyInfo.NewValue);
						UpdateCurveVisibility(Ear.Right, CurveVisibilityRight);
						break;
					case ConfigurationId.HistoricalDataVisibility:
						UpdateHistoricalDataVisibility(propertyInfo);
						// Reads toolBar.Value directly, so this case creates the toolbar if it
						// does not exist.
						toolBar.Value.ToggleHistoricalData = OaeViewOptions.HistoricalDataVisibility;
						break;
					case ConfigurationId.DpPlotPosition:
						this.DpPlotPosition = (DpPlotPosition)propertyInfo.NewValue;
						UpdateGraphRange(View, this.DpPlotPosition, OaeViewOptions.PresentedDPs, OaeMeasurementOptions.F2F1Ratio, DpOaeViewOptions.DpOaeOverlaySelection.L1L2, DpOaeViewOptions.DpOutputScaleMaximum);
						break;
					case ConfigurationId.PresentedDPs:
						this.PresentedDPs = (DpType)propertyInfo.NewValue;
						UpdateGraphRange(View, this.DpPlotPosition, this.PresentedDPs, OaeMeasurementOptions.F2F1Ratio, DpOaeViewOptions.DpOaeOverlaySelection.L1L2, DpOaeViewOptions.DpOutputScaleMaximum);
						break;
					case ConfigurationId.F2F1Ratio:
						UpdateGraphRange(View, this.DpPlotPosition, this.PresentedDPs, (double)propertyInfo.NewValue, DpOaeViewOptions.DpOaeOverlaySelection.L1L2, DpOaeViewOptions.DpOutputScaleMaximum);
						break;
					case ConfigurationId.DpOaeOverlaySelection_L1L2:
						UpdateGraphRange(View, this.DpPlotPosition, this.PresentedDPs, OaeMeasurementOptions.F2F1Ratio, (bool)propertyInfo.NewValue, DpOaeViewOptions.DpOutputScaleMaximum);
						break;
					case ConfigurationId.DpOutputMax:
						UpdateGraphRange(View, this.DpPlotPosition, this.PresentedDPs, OaeMeasurementOptions.F2F1Ratio, DpOaeViewOptions.DpOaeOverlaySelection.L1L2, (int)propertyInfo.NewValue);
						break;
					case ConfigurationId.DpSymbolPresentation:
						View.UpdateSymbolPresentation((DpSymbolPresentation)propertyInfo.NewValue);
						break;
					default:
						break;
				}
			}
			// We have to do this after updating graph range, or we'll get the wrong normarea
			foreach (var ear in EarHelper.EarValues) {
				// For each ear, a norm-area redraw follows each DpNormData, PresentedDPs,
				// F2F1Ratio or DpPlotPosition entry. If one list holds several of these, the norm
				// area is redrawn once per entry.
				foreach (ConfigPropertyInfo propertyInfo in e.Value) {
					switch (propertyInfo.ConfigurationId) {
						case ConfigurationId.DpNormData:
							// An empty name leaves normData as it is. An unknown name also keeps
							// the current set because of the ?? fallback. In both cases the area
							// is still redrawn.
							if (!String.IsNullOrEmpty(propertyInfo.NewValue.ToString()))
								normData = DpOaeViewOptions.AvailableNormaData.Find(t => t.Item1.Equals(propertyInfo.NewValue.ToString()))?.Item2 ?? normData;
							View.UpdateNormArea(ear, GetNormArea(ear, currentCurves[ear]), false);
							break;
                        case ConfigurationId.PresentedDPs:
						case ConfigurationId.F2F1Ratio:
                        case ConfigurationId.DpPlotPosition:
							View.UpdateNormArea(ear, GetNormArea(ear, currentCurves[ear]), false);
                            break;
                        default:
                            break;
                    }
                }
            }
            // The base class handles the list after the local redraws. The control panel and menu
            // are created on demand here, while the view is only told about the changes if it
            // already exists.
            base.configuration_ConfigurationPropertyListChanged(sender, e);
			ControlPanel.ConfigurationPropertyListChanged(e.Value);
			if (this.view.IsValueCreated) {
				View.ConfigurationPropertyListChanged(e.Value);
			}
			Menu.ConfigurationPropertyListChanged(e.Value);
		}

		/// <summary>
		/// The curve id of the ongoing measurement lets the panel and menu mark the slot that is
		/// currently measuring.
		/// </summary>
		protected override void UpdateGuiElementsWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo) {
			ControlPanel.UpdateWithDeviceState(deviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
			Menu.SetDeviceState(DeviceState, deviceInfo, SelectedCurveIdForOngoingMeasurement);
		}

		protected override void UpdateMeasurementProgress(int percentProgress) {
			ControlPanel.UpdateWithProgress(SelectedCurveIdForOngoingMeasurement, percentProgress);
		}

		/// <summary>
		/// dpGrams must hold an entry for SelectedEar; the indexer throws otherwise.
		/// </summary>
		protected override void UpdateMenuItems(Dictionary<Ear, int> dpGrams) {
			Menu.SetDataTypeEarAndCurveId(DataType, SelectedEar, dpGrams[SelectedEar]);
		}

		#region Overlays Updates

		protected override void UpdateOverlaySelection() {
			View.UpdateOverlaySelections(dpOaeViewOptions.Value.DpOaeOverlaySelection);
        }

		#endregion

		#region Graph Update Visuals
		/// <summary>
		/// F2 runs from 500 to 10000 Hz and F1 is F2 divided by the ratio. With L1/L2 on, the range
		/// widens to include both primaries. The result is padded by dividing the low end and
		/// multiplying the high end by 1.2, which gives equal space on a log axis. Example with
		/// ratio 1.22 and F2 position, L1/L2 off: 500 to 10000 becomes about 416.7 to 12000. With
		/// DP position and 2f1-f2, the range is about 319.7 to 6393.4, padded to about 266.4 to
		/// 7672.1.
		/// </summary>
		private Tuple<double, double> FrequencyRange(DpPlotPosition plotPosition, DpType presentedDp, double f2F1Ratio, bool l1L2Enabled) {
			const double maxF2Position = 10000;
			const double minF2Position = 500;
			const double padValue = 0.2;
			double minXPosition = minF2Position / f2F1Ratio;
			double maxXPosition = maxF2Position / f2F1Ratio;
			double minDpValue, maxDpValue;
			switch (plotPosition) {
				case DpPlotPosition.F1:
					minDpValue = minXPosition;
					maxDpValue = l1L2Enabled ? maxF2Position : maxXPosition;
					break;
				case DpPlotPosition.F2:
					minDpValue = l1L2Enabled ? minXPosition : minF2Position;
					maxDpValue = maxF2Position;
					break;
				case DpPlotPosition.DP:
					// The low DP frequency is clamped at 0, because higher-order products at large
					// ratios can come out negative. The upper end is not clamped.
					double dpFreq500 = Math.Max(0, dpFrequency(minF2Position, f2F1Ratio, presentedDp));
					double dpFreq1k = dpFrequency(maxF2Position, f2F1Ratio, presentedDp);
					minDpValue = l1L2Enabled ? Math.Min(dpFreq500, minXPosition) : dpFreq500;
					maxDpValue = l1L2Enabled ? Math.Max(dpFreq1k, maxF2Position) : dpFreq1k;
					break;
				case DpPlotPosition.GM:
					// Geometric mean of the primaries. Example: ratio 1.22 gives a low end of
					// sqrt(409.8 × 500) ≈ 452.7 Hz before padding.
					minDpValue = l1L2Enabled ? minXPosition : Math.Sqrt(minXPosition * minF2Position);
					maxDpValue = l1L2Enabled ? maxF2Position : Math.Sqrt(maxXPosition * maxF2Position);
					break;
				default:
					minDpValue = minXPosition;
					maxDpValue = maxF2Position;
					break;
			}
			return new Tuple<double, double>(minDpValue / (1 + padValue), maxDpValue * (1 + padValue));
		}

		/// <summary>
		/// Frequency of the chosen distortion product from F2 and the F2/F1 ratio; unknown types
		/// fall back to 2f1-f2. Each case is named by the frequency it returns (461's DpType names).
		/// </summary>
		private double dpFrequency(double f2, double f2F1Ration, DpType presentedDp) {
			// Example: f2 2000 and ratio 1.2 give f1 ≈ 1666.7, so 2f1-f2 ≈ 1333.3 and 2f2-f1 ≈
			// 2333.3.
			double f1 = f2 / f2F1Ration;
			switch (presentedDp) {
				case DpType.Frequency_2F1_F2:
					return 2.0 * f1 - f2;
				case DpType.Frequency_2F2_F1:
					return 2.0 * f2 - f1;
				case DpType.Frequency_3F1_2F2:
					return 3.0 * f1 - 2.0 * f2;
				case DpType.Frequency_3F2_2F1:
					return 3.0 * f2 - 2.0 * f1;
				case DpType.Frequency_4F1_3F2:
					return 4.0 * f1 - 3.0 * f2;
				case DpType.Frequency_4F2_3F1:
					return 4.0 * f2 - 3.0 * f1;
				default:
					return 2.0 * f1 - f2;
			}
		}

		private void UpdateGraphRange(DpOaeView view, DpPlotPosition plotPosition, DpType presentedDp, double f2F1Ratio, bool l1L2Enabled, int dpOutputScaleMaximum) {
			var frequencyRange = FrequencyRange(plotPosition, presentedDp, f2F1Ratio, l1L2Enabled);
			// Range bounds are cut to whole Hz. As in CreateView, the L1/L2 overlay fixes the
			// output scale maximum at 80.
			view.UpdateGraphRange((int)frequencyRange.Item1, (int)frequencyRange.Item2, l1L2Enabled ? 80 : dpOutputScaleMaximum);
		}
		#endregion
		#region Target Point Search

		/// <summary>
		/// In the case of f2F1Ratio changes the index might be found using <paramref name="targetDpCurve"/>
		/// </summary>
		/// <param name="targetDpCurve">DP curve to compare, based on <paramref name="sourceIndex"/></param>
		/// <param name="sourceIndex">Index of Reference point</param>
		/// <returns>index of point in <paramref name="targetDpCurve"/> that has similar frequency of <paramref name="sourceIndex"/></returns>
		protected override int GetTransformedPointIndex(DpCurve sourceDpCurve, int sourceIndex, DpCurve targetDpCurve) {
			// Returns -1 for a null or empty source, a null target, or an out-of-range source
			// index. Otherwise it compares every target point by absolute difference in log
			// presentation frequency. Because the comparison is strict, the earliest point wins a
			// tie, and an empty target yields -1.
			if (sourceDpCurve == null || sourceDpCurve.DpPoints.Count == 0 || targetDpCurve == null || sourceIndex == -1 || sourceIndex >= sourceDpCurve.DpPoints.Count) {
				return -1;
			}
			double sourceFrequency = GraphCommon.GetPresentationFrequency(sourceDpCurve.DpPoints[sourceIndex], DpPlotPosition, PresentedDPs);
			double diff = double.MaxValue;
			int targetIndex = -1;
			for (int i = 0; i < targetDpCurve.DpPoints.Count; i++) {
				var thisFreq = GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[i], DpPlotPosition, PresentedDPs);
				double newDiff = Math.Abs(Math.Log(sourceFrequency) - Math.Log(thisFreq));
				if (newDiff < diff) {
					targetIndex = i;
					diff = newDiff;
				}
			}
			return targetIndex;
		}

		/// <summary>
		/// Find the nearest point in this frequency increasing order,
		/// if <paramref name="reverse"/> is true, find the nearest point in decreasing order.
		/// </summary>
		/// <param name="targetDpCurve">DP curve to compare, based on <paramref name="sourceFrequency"/></param>
		/// <param name="sourceFrequency">current frequency</param>
		/// <returns>index of point in <paramref name="targetDpCurve"/> that has similar frequency of <paramref name="sourceFrequency"/></returns>
		protected override int GetNearestPointIndex(DpCurve targetDpCurve, double sourceFrequency, bool reverse) {
			// Reverse mode keeps points at or below the current frequency and forward mode keeps
			// points at or above it, picking the smallest log gap. Only points whose F1Level and
			// F2Level are both above 0 count. The chosen index is finally passed through
			// GetValidPointInCurve.
			if (targetDpCurve == null || targetDpCurve.DpPoints.Count == 0) { return -1; }
			double logFrequency = Math.Log(sourceFrequency);

            double diff = double.MaxValue;
            int sourceIndex = -1;
            
			if (reverse) {
                for (int i = 0; i < targetDpCurve.DpPoints.Count; i++) {
					if (targetDpCurve.DpPoints[i].F1Level > 0 && targetDpCurve.DpPoints[i].F2Level > 0) {
						double freeDiff = Int32.MaxValue;
						freeDiff = logFrequency - Math.Log(GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[i], DpPlotPosition, PresentedDPs));
						if (freeDiff >= 0 && freeDiff < diff) {
							sourceIndex = i;
							diff = freeDiff;
						}
					}
				}
			} else {
				// The forward scan runs from the last index down, so among equal gaps the lower
				// index is kept.
				for (int i = targetDpCurve.DpPoints.Count - 1; i >= 0; i--) {
					if (targetDpCurve.DpPoints[i].F1Level > 0 && targetDpCurve.DpPoints[i].F2Level > 0) {
						double freeDiff = Int32.MaxValue;
						freeDiff = Math.Log(GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[i], DpPlotPosition, PresentedDPs)) - logFrequency;
						if (freeDiff >= 0 && freeDiff < diff) {
							sourceIndex = i;
							diff = freeDiff;
						}
					}
				}
			}
			// A gap of 0 means the current point itself was found, so the index steps one further,
			// wrapping at the ends. Example: frequencies 1000, 2000, 4000 and current 2000 going
			// forward: index 1 matches with gap 0, so the result moves to index 2 (4000). With no
			// match, the search starts from the last point (reverse) or the first (forward).
			if (sourceIndex == -1 || diff == 0) {
				if (reverse) {
					if (sourceIndex == -1 && GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[targetDpCurve.DpPoints.Count - 1], DpPlotPosition, PresentedDPs) != sourceFrequency) {
						sourceIndex = targetDpCurve.DpPoints.Count - 1;
					} else if (sourceIndex > 0) {
						sourceIndex--;
					} else {
						sourceIndex = targetDpCurve.DpPoints.Count - 1;
					}
                } else {
					if (sourceIndex == -1 && GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[0], DpPlotPosition, PresentedDPs) != sourceFrequency) {
						sourceIndex = 0;
					} else if (sourceIndex < targetDpCurve.DpPoints.Count - 1) {
						sourceIndex++;
					} else {
						sourceIndex = 0;
					}
				}
			}
			return GetValidPointInCurve(targetDpCurve, sourceIndex, reverse);
        }

        /// <summary>
        /// Similar to previous one, except that it returns the target index
        /// </summary>
        /// <param name="sourceDpCurve">dpcurve in foreground</param>
        /// <param name="pointIndex"> point index in foreground <paramref name="sourceDpCurve"/></param>
        /// <param name="targetDpCurve">dpcurve in background</param>
        /// <returns>point index which has the same frequency as <paramref name="pointIndex"/> in foreground dp curve <paramref name="sourceDpCurve"/></returns>
		protected override int FindCorrespondingPointIndex(DpCurve sourceDpCurve, int pointIndex, DpCurve targetDpCurve) {
			// The first target point within ±0.5% of the source point's presentation frequency is
			// returned. Example: 2000 Hz accepts 1990 to 2010 Hz. Bad indices, null curves or no
			// match return -1.
			if (sourceDpCurve != null && targetDpCurve != null && pointIndex != -1 && pointIndex < sourceDpCurve.DpPoints.Count) {
                double frequency = GraphCommon.GetPresentationFrequency(sourceDpCurve.DpPoints[pointIndex], DpPlotPosition, PresentedDPs);
                for (int indexId = 0; indexId < targetDpCurve.DpPoints.Count; indexId++) {
                    double backFrequency = GraphCommon.GetPresentationFrequency(targetDpCurve.DpPoints[indexId], DpPlotPosition, PresentedDPs);
                    if (backFrequency >= frequency*0.995 && backFrequency <= frequency*1.005) {
                        return indexId;
                    }
                }
            }
            return -1;
        }

        #endregion

        /// <summary>
        /// A current frequency of 0 with no selected point gives log(0) = -infinity. No gap then
        /// qualifies, so navigation starts at the first point going forward or the last point in
        /// reverse.
        /// </summary>
        protected override void SelectNextPoint(bool reverse) {
			if (!currentFrequency.ContainsKey(SelectedEar)) {
				currentFrequency[SelectedEar] = 0;
			}
			// Seeds the remembered frequency from the selected point only when none is stored, so
			// repeated key presses walk from the last visited frequency.
			if (currentFrequency[SelectedEar] == 0 && SelectedPointIndex[SelectedEar] != -1) {
				currentFrequency[SelectedEar] = GraphCommon.GetPresentationFrequency(CurrentCurve.DpPoints[SelectedPointIndex[SelectedEar]], DpPlotPosition, PresentedDPs);
			}
			int foundIndex = -1;
			if (SelectedCurveId[SelectedEar] != -1) {
				foundIndex = GetNearestPointIndex(CurrentCurve, currentFrequency[SelectedEar], reverse);
			}
			double foundFrequency = 0;
			if (foundIndex != -1) {
				foundFrequency = GraphCommon.GetPresentationFrequency(CurrentCurve.DpPoints[foundIndex], DpPlotPosition, PresentedDPs);
			}
			// The historical curve is searched whether or not a live curve is selected; a null
			// historical curve yields -1 and a frequency of 0.
			int foundHistIndex = GetNearestPointIndex(CurrentHistoricalCurve, currentFrequency[SelectedEar], reverse);
			double foundHistFrequency = 0;
			if (foundHistIndex != -1) {
				foundHistFrequency = GraphCommon.GetPresentationFrequency(CurrentHistoricalCurve.DpPoints[foundHistIndex], DpPlotPosition, PresentedDPs);
			}

			// DecideWhetherToUseHistorical chooses between the live and historical candidates. The
			// winner's frequency is stored, and it is 0 when no live point was found, which makes
			// the next call reseed from the selection.
			if (DecideWhetherToUseHistorical(reverse, currentFrequency[SelectedEar], foundFrequency, foundHistFrequency)) {
				currentFrequency[SelectedEar] = foundHistFrequency;
				SetSelectedCurveAndPoint(new HistoricalPointId(SelectedHistoricalCurveId[SelectedEar], foundHistIndex, SelectedEar), true);
			} else {
				currentFrequency[SelectedEar] = foundFrequency;
				SetSelectedCurveAndPoint(new PointId(SelectedCurveId[SelectedEar], foundIndex, SelectedEar), true);
			}
		}

		/// <summary>
		/// Keeps the remembered frequency in step when a point is selected some other way than by
		/// SelectNextPoint. A historical point is stored under SelectedEar; a live point is stored
		/// under the ear in the point id.
		/// </summary>
		protected override void UpdateSelectedPointXValue(PointId pointId) {
			if (pointId.PointIndex != -1) {
				if (pointId is HistoricalPointId) {
					if (CurrentHistoricalCurve != null) {
						currentFrequency[SelectedEar] = GraphCommon.GetPresentationFrequency(CurrentHistoricalCurve.DpPoints[pointId.PointIndex], DpPlotPosition, PresentedDPs);
					}
				} else {
					if (CurrentCurve != null) {
						currentFrequency[pointId.Ear] = GraphCommon.GetPresentationFrequency(SelectedCurve(pointId.Ear).DpPoints[pointId.PointIndex], DpPlotPosition, PresentedDPs);
					}
				}
			}
		}

		/// <summary>
		/// A norm area exists only for 2f1-f2; any other DP type returns null. The area is computed
		/// on an F2 axis using the ear's visibility flags, then shifted to the current plot
		/// position. L1 and L2 default to NaN when not given.
		/// </summary>
		protected override Point[] GetNormArea(Ear ear, Dictionary<int, DpCurve> dpGrams, double L1 = double.NaN, double L2 = double.NaN) {
			if (PresentedDPs != DpType.Frequency_2F1_F2) { return null; }
			var curveVisibilityArray = ear == Ear.Left ? CurveVisibilityLeft : CurveVisibilityRight;
			Point[] f2BasedArea = NormativeHelper.GetNormArea(ear, dpGrams, curveVisibilityArray, NormData, L1, L2);
			return PlotPositionCorrection(f2BasedArea, DpPlotPosition, OaeMeasurementOptions.F2F1Ratio);
		}

		/// <summary>
		/// Only the X values are converted; the levels on Y are copied unchanged, and a null area
		/// passes through as null.
		/// </summary>
		private Point[] PlotPositionCorrection(Point[] f2BasedArea, DpPlotPosition plotPosition, double f2F1Ratio) {
			if (f2BasedArea == null) {
				return null;
			}
			Point[] ret = new Point[f2BasedArea.Length];
			for (int i = 0; i < f2BasedArea.Length; i++) {
				ret[i] = new Point(frequencyFromF2(f2BasedArea[i].X, plotPosition, f2F1Ratio), f2BasedArea[i].Y);
			}
			return ret;
		}

		/// <summary>
		/// Example: f2 2000 and ratio 1.2 give F1 ≈ 1666.7, DP ≈ 1333.3 (2f1-f2 only, matching
		/// GetNormArea) and GM ≈ 1825.7.
		/// </summary>
		private double frequencyFromF2(double f2, DpPlotPosition plotPosition, double f2F1Ratio) {
			double f1 = f2 / f2F1Ratio;
			switch (DpPlotPosition) {
				case DpPlotPosition.F1:
					return f1;
				case DpPlotPosition.F2:
					return f2;
				case DpPlotPosition.DP:
					return 2.0 * f1 - f2;
				case DpPlotPosition.GM:
					return Math.Sqrt(f1 * f2);
				default:
					return f2;
			}
		}

		/// <summary>
		/// Edits the cached array in place, so index must lie within it. The array is then assigned
		/// back to the view options so the option setter sees the change.
		/// </summary>
		protected override void SetVisibilityOption(Ear ear, int index, bool value) {
			var currentEarOption = ear == Ear.Left ? CurveVisibilityLeft : CurveVisibilityRight;
			currentEarOption[index] = value;
			if (ear == Ear.Left) {
				DpOaeViewOptions.CurveVisibilityLeft = currentEarOption;
			} else {
				DpOaeViewOptions.CurveVisibilityRight = currentEarOption;
			}

		}

		/// <summary>
		/// Starts the same curve slot again, with the same descriptor shape HandleEndMeasurement
		/// uses for the next slot.
		/// </summary>
		protected override void RestartMeasurement() {
			commands.Execute(new CommandDescriptor(CommandId.StartMeasurement, SelectedCurveIdForOngoingMeasurement, false));
		}

		/// <summary>
		/// The dialog is kept in a field only while it is shown, which lets the
		/// AdvancedFreqSelectionDialog property reach it. Selected frequencies are stored only when
		/// ShowDialog reports acceptance.
		/// </summary>
		public override void LaunchAdvancedFrequencySelectionDialog(int idx) {

			var OpButton = dpOaeMeasurementOptions.Value.DpOaeButtonCollection[idx];

			advancedFreqSelectionDialog = new AdvancedFreqSelectionDialog(idx);
			advancedFreqSelectionDialog.Initialize(commands, idx, LocalColorCollection);
			advancedFreqSelectionDialog.UpdateAdvancedFrequency(OpButton.AdvancedFrequencySelection);

			if (advancedFreqSelectionDialog.JalvetroShowDialogNonTopMost(this.FormView).Value) {
				UpdateF2Frequencies(idx, advancedFreqSelectionDialog.selectedFrequencies);
			}
			advancedFreqSelectionDialog = null;
		}

		/// <summary>
		/// Storing the frequencies also turns on the advanced selection flag for that button, so
		/// the slot uses them from then on.
		/// </summary>
		public void UpdateF2Frequencies(int idx, double[] advFrequencies) {
			var OpButton = dpOaeMeasurementOptions.Value.DpOaeButtonCollection[idx];
			OpButton.AdvancedFrequencySelection = advFrequencies;
			OpButton.UseAdvandedFrequencySelection = true;
		}


		#region IDisposable Members

		/// <summary>
		/// The base class is disposed first, then the control panel, view and menu listeners are
		/// detached. Each Destroy call skips a part that was never created.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			DestroyControlPanel(controlPanel);
			DestroyView(view);
			DestroyMenu(menu);
		}
		#endregion





		/// <summary>
		/// These explicit members route kernel calls to the base-class members of the same name.
		/// </summary>
		Ear IKernelUi.SelectedEar { set { this.SelectedEar = value; } }
        bool IKernelUi.ControlPanelOpen { get { return this.ControlPanelOpen; } set { this.ControlPanelOpen = value; } }
		void IKernelUi.Stop() { this.Stop(); }
		void IKernelUi.KeyDown(ref ExtKeyEventArgs e) { this.KeyDown(ref e); }
		void IKernelUi.KeyUp(ref ExtKeyEventArgs e) { this.KeyUp(ref e); }

		#region IProcessProperties interface


		/// <summary>
		/// Each IProcessProperties member forwards to the base-class member of the same name, so
		/// the commands object can read and drive process state without a DpOaeProcess reference.
		/// </summary>
		int IProcessProperties.SelectedCurveIdForOngoingMeasurement {
			get { return this.SelectedCurveIdForOngoingMeasurement; }
			set { this.SelectedCurveIdForOngoingMeasurement = value; }
		}

		Ear IProcessProperties.SelectedEarForOngoingMeasurement {
			get { return this.SelectedEarForOngoingMeasurement; }
			set { this.SelectedEarForOngoingMeasurement = value; }
		}

		Ear IProcessProperties.SelectedEar {
			get { return this.SelectedEar; }
			set { this.SelectedEar = value; }
		}

		ViewMode IProcessProperties.ViewMode {
			get { return ViewMode; }
			set { this.ViewMode = value; }
		}

		DeviceState IProcessProperties.DeviceState {
			get { return this.DeviceState; }
			set { this.DeviceState = value; }
		}

		void IProcessProperties.SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground) {
			this.SetSelectedCurveAndPoint(pointId, setCurveInForeground);
		}

		bool IProcessProperties.LaunchProbeFitDialog(ProbeFitLaunchContext launchContext) {
			return this.LaunchProbeFitDialog(launchContext);
		}

		void IProcessProperties.LaunchMeasurementSettingsDialog(object dataContext, Point screenPosition) {
			this.LaunchMeasurementSettingsDialog(dataContext, screenPosition);
		}

		void IProcessProperties.SetHistoricalDataDialogVisible() {
			this.SetHistoricalDataDialogVisible();
		}

		void IProcessProperties.GetCurvesForOneAction(DateTime summaryId) {
			this.GetCurvesForOneAction(summaryId);
		}

		void IProcessProperties.SetHistoricalCurveVisibility(Tuple<HistoricalCurveId, bool?> checkedCurve) {
			this.SetHistoricalCurveVisibility(checkedCurve);
		}

		void IProcessProperties.SetActionSummaryExpanded(Tuple<DateTime, bool?> expandedSummary) {
			this.SetActionSummaryExpanded(expandedSummary);
		}

		void IProcessProperties.SetSelectedHistoricalCurve(Tuple<HistoricalCurveId, bool?> highlightedCurve) {
			this.SetSelectedHistoricalCurve(highlightedCurve);
		}

		bool IProcessProperties.IsSequenceRunning {
			get { return this.IsSequenceRunning; }
			set { this.IsSequenceRunning = value; }
		}

		void IProcessProperties.SetNormArea(Ear ear, double l1, double l2) {
			this.SetNormArea(ear, l1, l2);
		}

		void IProcessProperties.ShowAboutDevice() {
			this.ShowAboutDevice();
		}

		void IProcessProperties.SetCurveComments(Tuple<Ear, int, string> comment) {
			this.SetCurveComments(comment);
		}





		#endregion

		#region Fields (graph related)
		/// <summary>
		/// Each Lazy runs its factory once, on first Value; the Destroy methods check
		/// IsValueCreated before touching the result.
		/// </summary>
		private System.Lazy<DpOaeView> view;
		private System.Lazy<DpOaeControlPanel> controlPanel;
		private System.Lazy<DpOaeViewOptions> dpOaeViewOptions;
		private System.Lazy<DpOaeMeasurementOptions> dpOaeMeasurementOptions;
		private System.Lazy<DpOaeMenu> menu;
		private System.Lazy<DpOaeToolBar> toolBar;

		/// <summary>
		/// Null until first read through CurveVisibilityLeft or CurveVisibilityRight.
		/// </summary>
		private bool[] curveVisibilityLeft;
		private bool[] curveVisibilityRight;
		private AdvancedFreqSelectionDialog advancedFreqSelectionDialog;

		/// <summary>
		/// Null means the setting has not yet been read from the options.
		/// </summary>
		private DpPlotPosition? dpPlotPosition;
		private DpType? presentedDPs;
		#endregion
	}
}
