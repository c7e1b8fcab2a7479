/*
 * Provides a WPF menu whose items start and stop measurements, run a measurement sequence, delete
 * or swap curves, toggle graph overlays and open device information. Every user action becomes a
 * CommandDescriptor passed to commands.Execute. Initialize must be called first, because it stores
 * the options and wires all command bindings. After that the host pushes state in through three
 * methods. SetDeviceState sets device state and capability, which enable or disable items.
 * SetDataTypeEarAndCurveId sets the selected curve, which gates delete and swap.
 * ConfigurationPropertyListChanged sets titles, sequence flags and check marks. The two static
 * classes define the routed commands and their key gestures.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
	/// <summary>
	/// Interaction logic for DpOaeMenu.xaml
	/// </summary>
	public partial class DpOaeMenu : Menu
	{
		/// <summary>
		/// Fixed order that other methods index into: 0–5 are the six start items, 6 is the
		/// sequence item, 7 is delete and 8 is swap.
		/// </summary>
		private ObservableCollection<MenuItem> measureMenuItems;

		private DpOaeViewOptions dpOaeViewOptions;
		private DpOaeMeasurementOptions dpOaeMeasurementOptions;

		private Commands commands;
		private DeviceState deviceState;
		/// <summary>
		/// Set only through the DeviceInfo setter, so it stays false until SetDeviceState supplies
		/// device info.
		/// </summary>
		private bool capable;

		private OaeViewOptions oaeViewOptions;
		/// <summary>
		/// The selected curve that delete and swap act on; CurveIx -1 means no curve is selected.
		/// </summary>
		private CurveId measuredCurveId;
		private Ear selectedEar;
		/// <summary>
		/// Lazily built cache, read through ButtonActiveInSequence and not directly.
		/// </summary>
		private bool[] buttonActiveInSequence;

		public DpOaeMenu()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Must run before any other method. The fields are stored and measuredCurveId is created
		/// with CurveIx -1 before the Init methods run, because InitMeasureMenuItems reads both the
		/// options and measuredCurveId.
		/// </summary>
		public void Initialize(Commands commands, DpOaeViewOptions dpOaeViewOptions,
			OaeViewOptions oaeViewOptions, DpOaeMeasurementOptions dpOaeMeasurementOptions,
			DeviceState deviceState)
		{
			this.commands = commands;
			this.dpOaeViewOptions = dpOaeViewOptions;
			this.oaeViewOptions = oaeViewOptions;
			this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
			this.deviceState = deviceState;
			measuredCurveId = new CurveId();
			measuredCurveId.CurveIx = -1;

			// Measure
			this.InitMeasureMenuItems();

			// View
			this.InitViewMenuItems();

			// File
			this.InitFileMenuItems();

			// Help
			this.InitHelpMenuItems();
		}

		/// <summary>
		/// Menu items using FileCommands.General share this one binding; DoGeneral tells them apart
		/// only by their command parameter.
		/// </summary>
		private void InitFileMenuItems()
		{
			var generalBinding = new CommandBinding(FileCommands.General, this.DoGeneral);
			this.CommandBindings.Add(generalBinding);
		}

		/// <summary>
		/// The item's CommandParameter must be a CommandId, since it is cast directly. The
		/// historical data item from InitViewMenuItems also lands here.
		/// </summary>
		private void DoGeneral(object sender, ExecutedRoutedEventArgs e)
		{
			this.commands.Execute(new CommandDescriptor((CommandId)e.Parameter));
		}

		/// <summary>
		/// Applies each changed property by its ConfigurationId and ignores ids not listed. Index
		/// selects a button from 0 to 5 for the title and sequence cases. NewValue is cast to the
		/// type each case expects.
		/// </summary>
		public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
		{
			foreach (var item in configurationChangedList)
			{
				switch (item.ConfigurationId)
				{
					case ConfigurationId.ME_BUTTON_TITLE:
						this.SetMeasurementButtonMenuTitle((int)item.Index, (string)item.NewValue);
						break;
					case ConfigurationId.ME_ACTIVE_IN_SEQUENCE:
						// Updates the cached flag and then re-evaluates the sequence item, since a
						// single active button is enough to enable it.
						this.ButtonActiveInSequence[(int)item.Index] = (bool)item.NewValue;
						this.UpdateStatusMeasureSequenceMenuItem();
						break;
					case ConfigurationId.DpOaeOverlaySelection_NormativeData:
						UpdateNormativeDataOverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.DpOaeOverlaySelection_L1L2:
						UpdateL1L2OverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.DpOaeOverlaySelection_NoiseFloor:
						UpdateNoiseFloorOverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.DpOaeOverlaySelection_OneStandardDeviation:
						UpdateOneStandardDeviationAboveNoiseFloorOverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.DpOaeOverlaySelection_TwoStandardDeviation:
						UpdateTwoStandardDeviationAboveNoiseFloorOverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.DpOaeOverlaySelection_InternalNoiseLevel:
						UpdateInternalNoiseLevelOverlayMenuItem((bool)item.NewValue);
						break;
					case ConfigurationId.HistoricalDataVisibility:
						this.UpdateHistoricalDataMenuItem((bool)item.NewValue);
						break;
				}
			}
		}

		/// <summary>
		/// Order matters here. capable is recomputed from deviceInfo before SetMenuState reads it
		/// together with the new state. measuringCurveId names the start item that stays enabled
		/// during a measurement.
		/// </summary>
		public void SetDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, int measuringCurveId)
		{
			this.deviceState = deviceState;
			this.DeviceInfo = deviceInfo;
			this.SetMenuState(measuringCurveId);
		}

		/// <summary>
		/// Records the selection. Delete and swap are enabled only when the device is not measuring
		/// and a curve is selected. For example, Idle with curve 2 enables them, while Idle with -1
		/// or Measuring with 2 disables them.
		/// </summary>
		public void SetDataTypeEarAndCurveId(OaeDataType dataType, Ear selectedEar, int selectedCurveId)
		{
			this.selectedEar = selectedEar;
			measuredCurveId.DataType = dataType;
			measuredCurveId.Ear = selectedEar;
			measuredCurveId.CurveIx = selectedCurveId;

            if (this.deviceState == DeviceState.Measuring)
            {
                EnableDeleteAndSwapMenuItems(false);
            }
            else
            {
                EnableDeleteAndSwapMenuItems(selectedCurveId != -1);
            }
        }
        
	    private void EnableDeleteAndSwapMenuItems(bool enable)
	    {
            this.measurementMenuDeleteAllCurvesThisEar.IsEnabled = enable;
            this.measurementMenuSwapDataBtwLeftAndRightEar.IsEnabled = enable;
        }
                
		private void InitMeasureMenuItems()
		{

			this.measureMenuItems = new ObservableCollection<MenuItem>()
				{
					measurementMenuStart1,
					measurementMenuStart2,
					measurementMenuStart3,
					measurementMenuStart4,
					measurementMenuStart5,
					measurementMenuStart6,
					measurementMenuStartSequence,
					this.measurementMenuDeleteAllCurvesThisEar,
					this.measurementMenuSwapDataBtwLeftAndRightEar
				};

			// Each start item carries its index as Tag and as parameter and targets itself. The
			// routed command therefore starts at that item, and StartMeasurement reads the index
			// from e.Source. The options collection must hold at least six ButtonConfig entries.
			for (int i = 0; i < 6; i++)
			{
				this.SetMeasurementButtonMenuTitle(i, ((ButtonConfig)this.dpOaeMeasurementOptions.DpOaeButtonCollection[i]).Title);
				this.measureMenuItems[i].Tag = i;
				this.measureMenuItems[i].CommandParameter = i;
				this.measureMenuItems[i].CommandTarget = this.measureMenuItems[i];
				var binding = new CommandBinding(this.measureMenuItems[i].Command, this.StartMeasurement);
				this.CommandBindings.Add(binding);
			}

			// Sequence
			var sequenceBinding = new CommandBinding(this.measurementMenuStartSequence.Command, this.StartSequence);
			this.CommandBindings.Add(sequenceBinding);

			//Delete
			var deleteBinding = new CommandBinding(this.measurementMenuDeleteAllCurvesThisEar.Command,this.DeleteAllCurvesThisEar);
			this.CommandBindings.Add(deleteBinding);

			//Swap
			var swapBinding = new CommandBinding(this.measurementMenuSwapDataBtwLeftAndRightEar.Command,this.SwapDataBtwLeftAndRightEar);
			this.CommandBindings.Add(swapBinding);
			
            // While capable is still false, SetMenuState treats the device as disconnected, so the
            // start items and About begin disabled. CurveIx is -1 here, so delete and swap also
            // begin disabled.
            this.SetMenuState();
			this.UpdateStatusMeasureSequenceMenuItem();
            EnableDeleteAndSwapMenuItems(!(this.measuredCurveId.CurveIx == -1));
        }

		/// <summary>
		/// One item both starts and stops. When Idle it requests a measurement for its button
		/// index, and in any other state it requests a stop. This is why SetMenuState leaves the
		/// measuring item enabled.
		/// </summary>
		private void StartMeasurement(object sender, ExecutedRoutedEventArgs e)
		{
			var buttonIndex = (int)((MenuItem)e.Source).Tag;
			if (this.deviceState == DeviceState.Idle)
			{
				this.commands.Execute(
					new CommandDescriptor(CommandId.Measure, buttonIndex, true));
			}
			else
			{
				this.commands.Execute(
					new CommandDescriptor(CommandId.StopMeasure));
			}
		}

		/// <summary>
		/// Ignored unless the device is Idle; the state is logged before and after the command.
		/// </summary>
		private void StartSequence(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.deviceState == DeviceState.Idle)
			{
				OdsTrace.Instance.WriteVerbose(String.Format("StartSequenceMeasurement begin: DeviceState: {0} ", deviceState.ToString()));
				this.commands.Execute(
					new CommandDescriptor(CommandId.StartSequenceMeasurement));
				OdsTrace.Instance.WriteVerbose(String.Format("StartSequenceMeasurement end:  DeviceState: {0} ", deviceState.ToString()));
			}
		}

		/// <summary>
		/// Acts only when a curve is selected, then clears the selection and disables delete and
		/// swap until another curve is chosen through SetDataTypeEarAndCurveId.
		/// </summary>
		private void DeleteAllCurvesThisEar(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.measuredCurveId.CurveIx != -1)
			{
				
				this.commands.Execute(new CommandDescriptor(CommandId.DeleteAllCurvesThisEar, this.measuredCurveId));
				this.measuredCurveId.CurveIx = -1;
                this.EnableDeleteAndSwapMenuItems(!(this.measuredCurveId.CurveIx == -1));
            }
		}

		/// <summary>
		/// Follows the same flow as DeleteAllCurvesThisEar: it acts only with a selected curve,
		/// then clears the selection and disables both items.
		/// </summary>
		private void SwapDataBtwLeftAndRightEar(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.measuredCurveId.CurveIx != -1)
			{
				this.commands.Execute(new CommandDescriptor(CommandId.SwapDataBtwLeftAndRightEar, this.measuredCurveId));
				this.measuredCurveId.CurveIx = -1;
                this.EnableDeleteAndSwapMenuItems(this.measuredCurveId.CurveIx != -1);
            }
		}
		
		/// <summary>
		/// Without DP capability the device is handled as disconnected, whatever state it reports.
		/// The two error states only disable About and leave the start items as they were, and
		/// Update changes nothing. The default -1 matches no start item.
		/// </summary>
		private void SetMenuState(int measuringCurveId = -1)
		{
			var stateToUse = this.capable ? this.deviceState : DeviceState.Disconnected;
			switch (stateToUse)
			{
				case DeviceState.Disconnected:
					this.EnableMeasurementMenuItems(false);
					this.helpAboutDevice.IsEnabled = false;
					break;
				case DeviceState.Idle:
					this.EnableMeasurementMenuItems(true);
					this.helpAboutDevice.IsEnabled = true;
					break;
				case DeviceState.Measuring:
					this.EnableMeasurementMenuItems(false, measuringCurveId);
					this.helpAboutDevice.IsEnabled = false;
					break;
				case DeviceState.IndicateAsyncError:
					this.helpAboutDevice.IsEnabled = false;
					break;
				case DeviceState.ErrorNoWarning:
					this.helpAboutDevice.IsEnabled = false;
					break;
				case DeviceState.Update:
					break;
			}
		}

		/// <summary>
		/// Write-only: capable becomes true only when the device capabilities include the DP
		/// feature.
		/// </summary>
		private DeviceInfo DeviceInfo
		{
			set { this.capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(value.DeviceCapability, DeviceCapability.DP); }
		}

		/// <summary>
		/// Built on first read: the array is sized to the button collection, but only the first six
		/// entries come from ButtonConfig and any further entries stay false. Later changes arrive
		/// through ConfigurationPropertyListChanged.
		/// </summary>
		private bool[] ButtonActiveInSequence
		{
			get
			{
				if (this.buttonActiveInSequence == null)
				{
					this.buttonActiveInSequence = new bool[this.dpOaeMeasurementOptions.DpOaeButtonCollection.Count];
					for (int i = 0; i < 6; i++)
					{
						this.buttonActiveInSequence[i] = ((ButtonConfig)this.dpOaeMeasurementOptions.DpOaeButtonCollection[i]).ActiveInSequence;
					}
				}
				return this.buttonActiveInSequence;
			}
		}

		/// <summary>
		/// A start item is enabled when enable is true or its index equals curveid. For example,
		/// enable false with curveid 3 leaves only item 3 enabled for stopping, and curveid -1
		/// disables all six. The sequence item is then re-evaluated.
		/// </summary>
		private void EnableMeasurementMenuItems(bool enable, int curveid = -1)
		{
			for (int i = 0; i < 6; i++)
			{
				if (i == curveid || enable)
					this.measureMenuItems[i].IsEnabled = true;
				else
					this.measureMenuItems[i].IsEnabled = enable;
			}
			this.UpdateStatusMeasureSequenceMenuItem();
		}

		private void UpdateStatusMeasureSequenceMenuItem()
		{
			// The sequence item is enabled only when a Dp capable device is Ready and at least one
			// button is marked active in the sequence. For example, with flags {false, true, false,
			// false, false, false} it is enabled; with all false it is not.
			if (this.capable && this.deviceState == DeviceState.Idle)
			{
				for (int i = 0; i < this.dpOaeMeasurementOptions.DpOaeButtonCollection.Count; i++)
				{
					if (this.ButtonActiveInSequence[i])
					{
						this.measurementMenuStartSequence.IsEnabled = true;
						return;
					}
				}
				this.measurementMenuStartSequence.IsEnabled = false;
			}
			else
				this.measurementMenuStartSequence.IsEnabled = false;
		}

		private void SetMeasurementButtonMenuTitle(int index, string buttonTitle)
		{
			this.measureMenuItems[index].Header = buttonTitle;
		}

		/// <summary>
		/// Each overlay item is bound to OverlayChange, which uses the item's parameter to tell
		/// which overlay it is; the historical data item goes through DoGeneral. Initial check
		/// marks come from the current view options, and later ones come from
		/// ConfigurationPropertyListChanged.
		/// </summary>
		private void InitViewMenuItems()
		{
			var normDataBinding = new CommandBinding(this.normativeOverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(normDataBinding);

			var l1l2Binding = new CommandBinding(this.l1l2OverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(l1l2Binding);

			var noiseFloorBinding = new CommandBinding(this.noiseFloorOverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(noiseFloorBinding);

			var standardDeviationOverlay = new CommandBinding(this.oneStandardDeviationAboveNoiseFloorOverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(standardDeviationOverlay);

			var twoStandardDeviationOverlay = new CommandBinding(this.twoStandardDeviationAboveNoiseFloorOverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(twoStandardDeviationOverlay);

			var interalNoiseLevelOverlay = new CommandBinding(this.InternalNoiseLevelOverlayMenuItem.Command, this.OverlayChange);
			this.CommandBindings.Add(interalNoiseLevelOverlay);

			var historicalDataBinding = new CommandBinding(this.historicalDataMenuItem.Command, this.DoGeneral);
			this.CommandBindings.Add(historicalDataBinding);

			// Reads the view options through GetRemoteObject with index 0 and takes the current
			// overlay selection from that result, not from the stored dpOaeViewOptions itself.
			DpOaeViewOptions viewOptionsData = (DpOaeViewOptions)dpOaeViewOptions.GetRemoteObject(ConfigurationId.DpOaeViewOptions, 0);

			this.UpdateNormativeDataOverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.NormativeData);
			this.UpdateL1L2OverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.L1L2);
			this.UpdateNoiseFloorOverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.NoiseFloor);
			this.UpdateOneStandardDeviationAboveNoiseFloorOverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.OneStandardDeviation);
			this.UpdateTwoStandardDeviationAboveNoiseFloorOverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.TwoStandardDeviation);
			this.UpdateInternalNoiseLevelOverlayMenuItem(viewOptionsData.DpOaeOverlaySelection.InternalNoiseLevel);
			this.UpdateHistoricalDataMenuItem(oaeViewOptions.HistoricalDataVisibility);
		}

		private void UpdateHistoricalDataMenuItem(bool check)
		{
			this.historicalDataMenuItem.IsChecked = check;
		}

		private void UpdateNormativeDataOverlayMenuItem(bool check)
		{
			this.normativeOverlayMenuItem.IsChecked = check;
		}

		private void UpdateL1L2OverlayMenuItem(bool check)
		{
			this.l1l2OverlayMenuItem.IsChecked = check;
		}

		private void UpdateNoiseFloorOverlayMenuItem(bool check)
		{
			this.noiseFloorOverlayMenuItem.IsChecked = check;
		}

		private void UpdateOneStandardDeviationAboveNoiseFloorOverlayMenuItem(bool check)
		{
			this.oneStandardDeviationAboveNoiseFloorOverlayMenuItem.IsChecked = check;
		}

		private void UpdateTwoStandardDeviationAboveNoiseFloorOverlayMenuItem(bool check)
		{
			this.twoStandardDeviationAboveNoiseFloorOverlayMenuItem.IsChecked = check;
		}

		private void UpdateInternalNoiseLevelOverlayMenuItem(bool check)
		{
			this.InternalNoiseLevelOverlayMenuItem.IsChecked = check;
		}

		private void OverlayChange(object sender, ExecutedRoutedEventArgs e)
		{
			// The items are not checkable, so IsChecked still holds the current state. Its
			// negation is sent as the requested new visibility, and the check mark changes only
			// when the resulting configuration change comes back. The parameter is the item's
			// overlay (a DpOverlays value, as SetOverlaySelection reads it).
			this.commands.Execute(new CommandDescriptor(CommandId.UpdateOverlayOption, Tuple.Create(e.Parameter, (bool?)!((MenuItem)e.OriginalSource).IsChecked)));

		}

		/// <summary>
		/// About is enabled only while the device is capable and Idle, as set by SetMenuState.
		/// </summary>
		private void InitHelpMenuItems()
		{
			var aboutDeviceBinding = new CommandBinding(this.helpAboutDevice.Command, this.AboutDevice);
			this.CommandBindings.Add(aboutDeviceBinding);
		}

		private void AboutDevice(object sender, ExecutedRoutedEventArgs e)
		{
			this.commands.Execute(new CommandDescriptor(CommandId.AboutForDevice));
		}
	}

	/// <summary>
	/// One shared command for several items; handlers distinguish them by the CommandId given as
	/// parameter.
	/// </summary>
	public static class FileCommands
	{
		static FileCommands()
		{
			General = new RoutedUICommand();
		}

		public static RoutedUICommand General { get; private set; }
	}

	public static class MeasureCommands
	{
		/// <summary>
		/// Key gestures Ctrl+1 to Ctrl+6 belong to MeasureCurve1 through MeasureCurve6, and F5
		/// belongs to MeasureSequence. Delete and swap have no gesture. The six curve commands have
		/// empty text because the start item headers come from the button titles, while the
		/// sequence command takes its text from resources.
		/// </summary>
		static MeasureCommands()
		{
			MeasureCurve1 = new RoutedUICommand(string.Empty, "MeasureCurve1", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1")
				});
			MeasureCurve2 = new RoutedUICommand(string.Empty, "MeasureCurve2", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D2, ModifierKeys.Control, "Ctrl+2")
				});
			MeasureCurve3 = new RoutedUICommand(string.Empty, "MeasureCurve3", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D3, ModifierKeys.Control, "Ctrl+3")
				});
			MeasureCurve4 = new RoutedUICommand(string.Empty, "MeasureCurve4", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D4, ModifierKeys.Control, "Ctrl+4")
				});
			MeasureCurve5 = new RoutedUICommand(string.Empty, "MeasureCurve5", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D5, ModifierKeys.Control, "Ctrl+5")
				});
			MeasureCurve6 = new RoutedUICommand(string.Empty, "MeasureCurve6", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.D6, ModifierKeys.Control, "Ctrl+6")
				});
			MeasureSequence = new RoutedUICommand(StringResources.strMeasureSequence, "MeasureSequence", typeof(MeasureCommands),
				new InputGestureCollection
				{
					new KeyGesture(Key.F5, ModifierKeys.None, "F5")
				});
			DeleteAllCurvesThisEar = new RoutedUICommand(string.Empty, "DeleteAllCurvesThisEar", typeof(MeasureCommands));
			SwapDataBtwLeftAndRightEar = new RoutedUICommand(string.Empty, "SwapDataBtwLeftAndRightEar", typeof(MeasureCommands));
		}

		public static RoutedUICommand SwapDataBtwLeftAndRightEar { get; private set; }
		public static RoutedUICommand DeleteAllCurvesThisEar { get; private set; }
		public static RoutedUICommand MeasureCurve1 { get; private set; }
		public static RoutedUICommand MeasureCurve2 { get; private set; }
		public static RoutedUICommand MeasureCurve3 { get; private set; }
		public static RoutedUICommand MeasureCurve4 { get; private set; }
		public static RoutedUICommand MeasureCurve5 { get; private set; }
		public static RoutedUICommand MeasureCurve6 { get; private set; }
		public static RoutedUICommand MeasureSequence { get; private set; }
	}
}
