/*
 * Code-behind for a menu that starts and stops measurements, deletes or swaps curve data, toggles
 * a spectral overlay and opens device information. It does this by turning WPF routed commands
 * into CommandDescriptor objects and passing them to a shared Commands dispatcher. Initialize must
 * run once before anything else: it stores the dispatcher and option objects, marks the current
 * curve as invalid, then binds each menu's commands. After that the host pushes state in through
 * SetDeviceState, SetDataTypeEarAndCurveId and ConfigurationPropertyListChanged, and each of these
 * recomputes which items are enabled, checked or titled. The stored device state, capability flag
 * and selected curve decide whether a click starts a measurement, stops one or is ignored.
 */
namespace BriteMex.Plugin.Oae.UI.Te
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Common.OaeConfiguration;
    using Common.Types;
    using Diagnostics;
    using UiCommon;
    using UiCommon.Generic;

    public partial class TeMenu
    {
        /// <summary>
        /// Menu items in a fixed order: indices 0 to 5 are the six measurement items, 6 is the
        /// sequence item, 7 is delete and 8 is swap. Several methods index into this collection by
        /// button number, so the first six positions must line up with TeButtonCollection.
        /// </summary>
        private ObservableCollection<MenuItem> measureMenuItems;
        private TeViewOptions teViewOptions;
        private TeMeasurementOptions teMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        /// <summary>
        /// Curve that delete and swap act on. A CurveIx equal to InvalidDataInfo.CurveIx means no
        /// curve is selected, and those two items stay disabled.
        /// </summary>
        private CurveId measuredCurveId;
        private Ear selectedEar;
        private Commands commands;
        private DeviceState deviceState;
        /// <summary>
        /// Stays false until SetDeviceState supplies a DeviceInfo whose capabilities include TE.
        /// While it is false, SetMenuState treats the device as disconnected.
        /// </summary>
        private Boolean capable;
        /// <summary>
        /// This is filled lazily from the configuration and then kept up to date by
        /// MeasurementActiveInSequence change notifications.
        /// </summary>
        private Boolean[] buttonActiveInSequence;

        public TeMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only: assigning a DeviceInfo only recomputes the capable flag and does not keep
        /// the object.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            set
            {
                this.capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(value.DeviceCapability, DeviceCapability.TE);
            }
        }

        public void Initialize(
            Commands commands,
            TeViewOptions teViewOptions,
            OaeViewOptions oaeViewOptions,
            TeMeasurementOptions teMeasurementOptions, 
            DeviceState deviceState)
        {
            this.commands = commands;
            this.teViewOptions = teViewOptions;
            this.oaeViewOptions = oaeViewOptions;
            this.teMeasurementOptions = teMeasurementOptions;
            this.deviceState = deviceState;
            // The curve id is set to invalid before InitMeasureMenuItems runs, because that method
            // reads it to decide whether delete and swap start enabled.
            this.measuredCurveId = new CurveId();
            this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
            // Measurement items are set up first. Because capable is still false here, the
            // SetMenuState call inside disables the measurement, sequence and help items until
            // SetDeviceState reports a TE-capable device.
            this.InitMeasureMenuItems();
            this.InitViewMenuItems();
            this.InitFileMenuItems();
            this.InitHelpMenuItems();
        }

        private void InitFileMenuItems()
        {
            CommandBinding generalBinding = new CommandBinding(FileCommands.General, this.DoGeneral);
            this.CommandBindings.Add(generalBinding);
        }

        private void DoGeneral(object sender, ExecutedRoutedEventArgs e)
        {
            // The raised command's parameter must be a CommandId, since it is cast directly and
            // becomes the whole descriptor.
            this.commands.Execute(new CommandDescriptor((CommandId)e.Parameter));
        }

        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            // Loop through configuration changed list
            foreach (ConfigPropertyInfo configPropertyInfo in configurationChangedList)
            {
                // Identifiers other than these three are ignored.
                switch (configPropertyInfo.ConfigurationId)
                {
                    case ConfigurationId.MeasurementTitle:
                        // Index selects the entry in measureMenuItems, so an index from 0 to 5
                        // retitles the matching measurement item.
                        this.SetMeasurementButtonMenuTitle(configPropertyInfo.Index, (String)configPropertyInfo.NewValue);
                        break;

                    case ConfigurationId.MeasurementActiveInSequence:
                        // Reading ButtonActiveInSequence fills the cache from configuration if it
                        // is still empty. The new flag then overwrites that button's entry before
                        // the sequence item is re-evaluated.
                        this.ButtonActiveInSequence[configPropertyInfo.Index] = (Boolean)configPropertyInfo.NewValue;
                        this.UpdateStatusMeasureSequenceMenuItem();
                        break;

                    case ConfigurationId.OaeOverlayShadedSpectralResponseCurves:
                        this.UpdateShadedSpectralResponseOverlayMenuItem((Boolean)(configPropertyInfo.NewValue));
                        break;
                }
            }
        }

        public void SetDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, Int32 measuringCurveId)
        {
            // Order matters here: SetMenuState reads both the stored state and the capable flag
            // that the DeviceInfo assignment recomputes.
            this.deviceState = deviceState;
            this.DeviceInfo = deviceInfo;
            this.SetMenuState(measuringCurveId);
        }

        public void SetDataTypeEarAndCurveId(OaeDataType dataType, Ear selectedEar, Int32 selectedCurveId)
        {
            this.selectedEar = selectedEar;
            this.measuredCurveId.DataType = dataType;
            this.measuredCurveId.Ear = selectedEar;
            this.measuredCurveId.CurveIx = selectedCurveId;
            // While measuring, delete and swap are disabled whatever the selection. Otherwise they
            // are enabled only when a valid curve is selected.
            if (this.deviceState == DeviceState.Measuring)
            {
                this.EnableDeleteAndSwapMenuItems(false);
            }
            else
            {
                this.EnableDeleteAndSwapMenuItems(selectedCurveId == InvalidDataInfo.CurveIx ? false : true);
            }
        }

        private void EnableDeleteAndSwapMenuItems(Boolean enable)
        {
            this.measurementMenuDeleteAllCurvesThisEar.IsEnabled = enable;
            this.measurementMenuSwapDataBtwLeftAndRightEar.IsEnabled = enable;            
        }

        private void InitMeasureMenuItems()
        {
            this.measureMenuItems = new ObservableCollection<MenuItem>();
            this.measureMenuItems.Add(this.measurementMenuStart1);
            this.measureMenuItems.Add(this.measurementMenuStart2);
            this.measureMenuItems.Add(this.measurementMenuStart3);
            this.measureMenuItems.Add(this.measurementMenuStart4);
            this.measureMenuItems.Add(this.measurementMenuStart5);
            this.measureMenuItems.Add(this.measurementMenuStart6);
            this.measureMenuItems.Add(this.measurementMenuStartSequence);
            this.measureMenuItems.Add(this.measurementMenuDeleteAllCurvesThisEar);
            this.measureMenuItems.Add(this.measurementMenuSwapDataBtwLeftAndRightEar);

            // Only the first six items are measurement buttons. Each gets its button number as Tag
            // and CommandParameter, targets itself, and has its command bound to StartMeasurement.
            // For example, item 3 gets the title TeButtonCollection[3].Title and Tag 3, which
            // StartMeasurement sends as the button id.
            for (Int32 i = 0; i < 6; i++)
            {
                this.SetMeasurementButtonMenuTitle(i,((ButtonConfig)this.teMeasurementOptions.TeButtonCollection[i]).Title);
                this.measureMenuItems[i].Tag = i;
                this.measureMenuItems[i].CommandParameter = i;
                this.measureMenuItems[i].CommandTarget = this.measureMenuItems[i];
                CommandBinding binding = new CommandBinding(this.measureMenuItems[i].Command, this.StartMeasurement);
                this.CommandBindings.Add(binding);
            }

            var measurementSequanceBinding = new CommandBinding(this.measurementMenuStartSequence.Command, this.StartSequence);
            this.CommandBindings.Add(measurementSequanceBinding);

            var measureMenuDeleteAllCurvesThisEarBinding = new CommandBinding(this.measurementMenuDeleteAllCurvesThisEar.Command, this.DeleteAllCurvesThisEar);
            this.CommandBindings.Add(measureMenuDeleteAllCurvesThisEarBinding);

            var measureMenuSwapDataBtwLeftAndRightEarBinding = new CommandBinding(this.measurementMenuSwapDataBtwLeftAndRightEar.Command, this.SwapDataBtwLeftAndRightEar);
            this.CommandBindings.Add(measureMenuSwapDataBtwLeftAndRightEarBinding);

            // Called without a curve id, so no measurement item is kept enabled because of a
            // running measurement.
            this.SetMenuState();
            this.UpdateStatusMeasureSequenceMenuItem();
            this.EnableDeleteAndSwapMenuItems(this.measuredCurveId.CurveIx == InvalidDataInfo.CurveIx ? false : true);
        }

        private void StartMeasurement(object sender, ExecutedRoutedEventArgs e)
        {
            // Tag holds the button number set in InitMeasureMenuItems. The source is cast to
            // MenuItem, so this handler expects to be raised from one of those items.
            Int32 buttonId = (Int32)((MenuItem)e.Source).Tag;
            if (this.deviceState == DeviceState.Idle)
            {
                this.commands.Execute(new CommandDescriptor(
                                          CommandId.MeasureStart,
                                          buttonId,
                                          true));
            }
            else
            {
                // In any state other than Idle, the same item sends a stop command. Since
                // EnableMeasureMenuItems keeps the item of the curve being measured enabled,
                // clicking that item again stops the measurement.
                this.commands.Execute(
                    new CommandDescriptor(
                        CommandId.StopCommand));
            }
        }

        private void StartSequence(object sender, ExecutedRoutedEventArgs e)
        {
            // Outside the Idle state this command does nothing.
            if (this.deviceState == DeviceState.Idle)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement begin: DeviceState: {0} ", this.deviceState.ToString()));
                this.commands.Execute(new CommandDescriptor(CommandId.MeasureSequenceStart));
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement end:  DeviceState: {0} ", this.deviceState.ToString()));
            }
        }

        private void DeleteAllCurvesThisEar(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignored when no curve is selected.
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(
                    new CommandDescriptor(
                        CommandId.DeleteAllCurvesThisEar,
                        this.measuredCurveId));

                // After the request the selection is cleared, so delete and swap stay disabled
                // until SetDataTypeEarAndCurveId supplies a new valid curve.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(this.measuredCurveId.CurveIx == InvalidDataInfo.CurveIx ? false : true);
            }
        }

        private void SwapDataBtwLeftAndRightEar(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(
                    new CommandDescriptor(
                        CommandId.SwapDataBtwLeftAndRightEar,
                        this.measuredCurveId));
                // As after delete, the selection is cleared and both items are disabled until a
                // new curve is selected.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(
                    this.measuredCurveId.CurveIx == InvalidDataInfo.CurveIx ? false : true);
            }
        }

        private void SetMenuState(Int32 measuringCurveId = InvalidDataInfo.CurveIx)
        {
            // A device without TE capability is treated as disconnected, whatever state it
            // reports.
            DeviceState state = this.capable ? this.deviceState : DeviceState.Disconnected;
            switch (state)
            {
                case DeviceState.Disconnected:
                    this.EnableMeasureMenuItems(false);
                    this.helpAboutDevice.IsEnabled = false;
                    break;

                case DeviceState.Idle:
                    this.EnableMeasureMenuItems(true);
                    this.EnableDeleteAndSwapMenuItems(this.measuredCurveId.CurveIx == InvalidDataInfo.CurveIx ? false : true);
                    this.helpAboutDevice.IsEnabled = true;
                    break;

                case DeviceState.Measuring:
                    // Example: while curve 2 is being measured, every measurement item except
                    // index 2 is disabled; index 2 stays enabled so it can send the stop command.
                    this.EnableMeasureMenuItems(false, measuringCurveId);
                    this.EnableDeleteAndSwapMenuItems(false);
                    this.helpAboutDevice.IsEnabled = false;
                    break;

                // Calibrating and Connecting only disable the help item; the measurement, delete
                // and swap items keep their previous state. States not listed here change nothing.
                case DeviceState.Calibrating:
                    this.helpAboutDevice.IsEnabled = false;
                    break;

                case DeviceState.Connecting:
                    this.helpAboutDevice.IsEnabled = false;
                    break;
            }
        }

        private Boolean[] ButtonActiveInSequence
        {
            get
            {
                // Filled on first read. The array is sized to the whole button collection, but
                // only the first six entries are copied from configuration. Any further entries
                // stay false until a change notification sets them.
                if (this.buttonActiveInSequence == null)
                {
                    this.buttonActiveInSequence = new Boolean[this.teMeasurementOptions.TeButtonCollection.Count];
                    for (Int32 x = 0; x < 6; ++x)
                    {
                        this.buttonActiveInSequence[x] = ((ButtonConfig)this.teMeasurementOptions.TeButtonCollection[x]).ActiveInSequence;
                    }
                }
                return this.buttonActiveInSequence;
            }
        }

        private void EnableMeasureMenuItems(Boolean enable, Int32 curveid = InvalidDataInfo.CurveIx)
        {
            for (Int32 i = 0; i < 6; i++)
            {
                // The item whose index equals curveid stays enabled whatever the value of enable.
                if (i == curveid)
                {
                    this.measureMenuItems[i].IsEnabled = true;
                }
                else
                {
                    this.measureMenuItems[i].IsEnabled = enable;
                }
            }

            // The sequence item is re-evaluated after every change to the measurement items.
            this.UpdateStatusMeasureSequenceMenuItem();
        }

        private void UpdateStatusMeasureSequenceMenuItem()
        {
            // Enable measurement Sequence button only if a TE capable device is in Ready- State and at least one button is activated in Sequence
            if (this.capable && this.deviceState == DeviceState.Idle)
            {
                // The loop stops at the first button marked active in sequence. For example, with
                // flags false, false, true the item is enabled at the third entry. If no flag is
                // set, the item is disabled.
                for (Int32 x = 0; x < this.teMeasurementOptions.TeButtonCollection.Count; ++x)
                {
                    if (this.ButtonActiveInSequence[x])
                    {
                        this.measurementMenuStartSequence.IsEnabled = true;
                        return;
                    }
                }
                
                this.measurementMenuStartSequence.IsEnabled = false;
            }
            else
            {
                this.measurementMenuStartSequence.IsEnabled = false;
            }
        }

        private void SetMeasurementButtonMenuTitle(Int32 index, String buttonTitle)
        {
            // Index addresses measureMenuItems directly, so this may only be called after
            // InitMeasureMenuItems has filled the collection.
            this.measureMenuItems[index].Header = buttonTitle;
        }

        private void InitViewMenuItems()
        {
            var binding = new CommandBinding(this.ShadedSpectralResponseOverlayMenuItem.Command, this.OverlayChange);
            this.CommandBindings.Add(binding);
            // The initial check state is read from the remote TeViewOptions object. Later changes
            // arrive through ConfigurationPropertyListChanged.
            var teOverlays = 
                (TeViewOptions)this.teViewOptions.GetRemoteObject(ConfigurationId.TeViewOptions, 0);
            this.UpdateShadedSpectralResponseOverlayMenuItem(teOverlays.TeOverlaySelection.ShadedSpectralResponseCurves);
        }

        private void UpdateShadedSpectralResponseOverlayMenuItem(Boolean check)
        {
            this.ShadedSpectralResponseOverlayMenuItem.IsChecked = check;
        }

        private void OverlayChange(object sender, ExecutedRoutedEventArgs e)
        {
            // Sends the command parameter together with the negation of the item's IsChecked as
            // the requested overlay state. This handler itself does not change the check mark.
            var item = (MenuItem)e.OriginalSource;
            this.commands.Execute(new CommandDescriptor(
                                      CommandId.OverlayChange,
                                      new Tuple<Object, Nullable<Boolean>>(e.Parameter, !item.IsChecked)));
        }

        private void InitHelpMenuItems()
        {
            var binding = new CommandBinding(this.helpAboutDevice.Command, this.AboutDevice);
            this.CommandBindings.Add(binding);
        }

        private void AboutDevice(object sender, ExecutedRoutedEventArgs e)
        {
            // Per SetMenuState, the help item is enabled only while a TE-capable device is Idle.
            this.commands.Execute(new CommandDescriptor(CommandId.AboutDevice));
        }
    }
}
