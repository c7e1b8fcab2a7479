/*
 * Turns the DP-I/O screen's state into menu enablement and turns menu clicks into commands.
 * Initialize stores the commands, options and device state, tags each curve item with its index
 * and loads titles and overlay checks. After that, the configuration's change list, SetDeviceState
 * and SetDataTypeEarAndCurveId keep the items current. Shared fields (deviceState, capable, the
 * selected curve and the lazily built sequence flags) decide what is enabled. Each click handler
 * only builds a CommandDescriptor and passes it to the commands object, so any further state comes
 * back through these entry points.
 */
namespace BriteMex.Plugin.Oae.UI.DpIo
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using Common.OaeConfiguration;
    using Common.Types;
    using UiCommon;
    using UiCommon.Generic;

    /// <summary>
    /// The DP-I/O screen's menu: new data set, the overlays (normative data, noise floor, 1/2 SD
    /// above it, internal noise), start of a single curve or of the sequence,
    /// delete/swap of the ear's data and About Device (as the TE and DP-gram menus).
    /// </summary>
    public partial class DpIoMenu
    {
        /// <summary>The six curve items; index i is button i of SeButtonCollection.</summary>
        private List<MenuItem> measureMenuItems;
        /// <summary>
        /// The three option objects are read at Initialize and when the sequence flags are built;
        /// later changes arrive through ConfigurationPropertyListChanged instead.
        /// </summary>
        private DpIoViewOptions dpIoViewOptions;
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        /// <summary>
        /// The ear, data type and curve that delete and swap act on; CurveIx at
        /// InvalidDataInfo.CurveIx means nothing is selected.
        /// </summary>
        private CurveId measuredCurveId;
        private Commands commands;
        private DeviceState deviceState;
        /// <summary>False until a DeviceInfo reports the DP feature.</summary>
        private bool capable;
        /// <summary>
        /// One flag per button of DpIoButtonCollection, copied on first use and then kept in step
        /// by DpIoActiveInSequence changes.
        /// </summary>
        private bool[] buttonActiveInSequence;

        public DpIoMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only: the menu needs only the capability bit derived from the info, not the info
        /// itself.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            set
            {
                // Only the DP feature matters here; any other capabilities the device reports are
                // ignored.
                this.capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(value.DeviceCapability, DeviceCapability.DP);
            }
        }

        /// <summary>
        /// Call this once, before any other public member.
        /// </summary>
        public void Initialize(Commands commands, DpIoViewOptions dpIoViewOptions, OaeViewOptions oaeViewOptions,
            DpIoMeasurementOptions dpIoMeasurementOptions, DeviceState deviceState)
        {
            this.commands = commands;
            this.dpIoViewOptions = dpIoViewOptions;
            this.oaeViewOptions = oaeViewOptions;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
            this.deviceState = deviceState;
            // A fresh CurveId whose data type and ear are filled in by the first
            // SetDataTypeEarAndCurveId.
            this.measuredCurveId = new CurveId();
            // Starts with no selected curve, so delete and swap begin disabled.
            this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;

            // Fixed at six items, so titles for higher indices are dropped by
            // SetMeasurementButtonMenuTitle.
            this.measureMenuItems = new List<MenuItem>
            {
                measurementMenuStart1, measurementMenuStart2, measurementMenuStart3,
                measurementMenuStart4, measurementMenuStart5, measurementMenuStart6
            };
            for (int i = 0; i < measureMenuItems.Count; i++)
            {
                // The index stored in Tag becomes the buttonId of StartMeasurement_Click, so item
                // i starts button i.
                this.measureMenuItems[i].Tag = i;
                this.SetMeasurementButtonMenuTitle(i, ((ButtonConfig)this.dpIoMeasurementOptions.DpIoButtonCollection[i]).Title);
            }
            DpIoOverlaySelection overlays = this.dpIoViewOptions.DpIoOverlaySelection;
            this.normativeOverlayMenuItem.IsChecked = overlays.NormativeData;
            this.noiseFloorOverlayMenuItem.IsChecked = overlays.NoiseFloor;
            this.oneStandardDeviationOverlayMenuItem.IsChecked = overlays.OneStandardDeviation;
            this.twoStandardDeviationOverlayMenuItem.IsChecked = overlays.TwoStandardDeviation;
            this.internalNoiseOverlayMenuItem.IsChecked = overlays.InternalNoiseLevel;
            this.EnableDeleteAndSwapMenuItems(false);
            // capable is still false here, so this first pass treats the device as disconnected
            // and disables every measure item and About Device.
            this.SetMenuState();
        }

        /// <summary>
        /// Applies only the IDs the menu shows; every other ConfigurationId in the list passes
        /// through the switch unchanged.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (ConfigPropertyInfo configPropertyInfo in configurationChangedList)
            {
                switch (configPropertyInfo.ConfigurationId)
                {
                    case ConfigurationId.DpIoButtonTitle:
                        this.SetMeasurementButtonMenuTitle(configPropertyInfo.Index, (String)configPropertyInfo.NewValue);
                        break;

                    case ConfigurationId.DpIoActiveInSequence:
                        // Written into the cached array, which is built first from the options if
                        // it does not exist yet.
                        this.ButtonActiveInSequence[configPropertyInfo.Index] = (Boolean)configPropertyInfo.NewValue;
                        // The sequence item depends on these flags, so it is recomputed at once;
                        // with all flags false it becomes disabled even when idle.
                        this.UpdateStatusMeasureSequenceMenuItem();
                        break;

                    case ConfigurationId.NormativeDataOverlayVisible:
                        // The check mark changes only here, as the configuration confirms a toggle
                        // sent from OverlayChange_Click.
                        this.normativeOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;

                    case ConfigurationId.NoiseFloorOverlayVisible:
                        this.noiseFloorOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;

                    case ConfigurationId.OneStandardDeviationOverlayVisible:
                        this.oneStandardDeviationOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;

                    case ConfigurationId.TwoStandardDeviationOverlayVisible:
                        this.twoStandardDeviationOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;

                    case ConfigurationId.InternalNoiseOverlayVisible:
                        this.internalNoiseOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;
                }
            }
        }

        /// <summary>
        /// measuringCurveId is the button index to leave enabled while measuring; other states
        /// ignore it.
        /// </summary>
        public void SetDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, Int32 measuringCurveId)
        {
            this.deviceState = deviceState;
            // Must run before SetMenuState, which reads the capable flag this setter derives.
            this.DeviceInfo = deviceInfo;
            this.SetMenuState(measuringCurveId);
        }

        /// <summary>
        /// The three values are kept together so a later delete or swap sends the whole selection
        /// in one CurveId.
        /// </summary>
        public void SetDataTypeEarAndCurveId(OaeDataType dataType, Ear selectedEar, Int32 selectedCurveId)
        {
            this.measuredCurveId.DataType = dataType;
            this.measuredCurveId.Ear = selectedEar;
            this.measuredCurveId.CurveIx = selectedCurveId;
            // Delete and swap stay disabled while measuring, even if a curve is selected.
            this.EnableDeleteAndSwapMenuItems(this.deviceState != DeviceState.Measuring && selectedCurveId != InvalidDataInfo.CurveIx);
        }

        private bool[] ButtonActiveInSequence
        {
            get
            {
                if (this.buttonActiveInSequence == null)
                {
                    // Sized by the button collection, not by the six menu items.
                    this.buttonActiveInSequence = new bool[this.dpIoMeasurementOptions.DpIoButtonCollection.Count];
                    for (int x = 0; x < this.buttonActiveInSequence.Length; ++x)
                    {
                        this.buttonActiveInSequence[x] = ((ButtonConfig)this.dpIoMeasurementOptions.DpIoButtonCollection[x]).ActiveInSequence;
                    }
                }
                return this.buttonActiveInSequence;
            }
        }

        private void SetMeasurementButtonMenuTitle(int index, string buttonTitle)
        {
            // Indices outside the six items are skipped, so a title change for a button without a
            // menu item does nothing.
            if (index >= 0 && index < this.measureMenuItems.Count)
            {
                this.measureMenuItems[index].Header = buttonTitle;
            }
        }

        private void EnableDeleteAndSwapMenuItems(bool enable)
        {
            this.measurementMenuDeleteAllCurvesThisEar.IsEnabled = enable;
            this.measurementMenuSwapDataBtwLeftAndRightEar.IsEnabled = enable;
        }

        /// <summary>
        /// Without a DP capable device every state counts as disconnected. While measuring only
        /// the measuring curve's item stays enabled (it stops the measurement).
        /// </summary>
        private void SetMenuState(int measuringCurveId = InvalidDataInfo.CurveIx)
        {
            // Example: a device reporting Idle without the DP feature lands in the default branch,
            // with all measure items and About Device disabled.
            DeviceState state = this.capable ? this.deviceState : DeviceState.Disconnected;
            switch (state)
            {
                case DeviceState.Idle:
                    this.EnableMeasureMenuItems(true);
                    this.helpAboutDevice.IsEnabled = true;
                    break;

                case DeviceState.Measuring:
                    // Example: while button 2 measures, item 2 stays enabled so it can stop the
                    // measurement, and items 0, 1, 3, 4 and 5 are disabled.
                    this.EnableMeasureMenuItems(false, measuringCurveId);
                    this.helpAboutDevice.IsEnabled = false;
                    break;

                default:
                    this.EnableMeasureMenuItems(false);
                    this.helpAboutDevice.IsEnabled = false;
                    break;
            }
        }

        private void EnableMeasureMenuItems(bool enable, int curveId = InvalidDataInfo.CurveIx)
        {
            for (int i = 0; i < this.measureMenuItems.Count; i++)
            {
                // An item is enabled when all are enabled or when it is the given curve;
                // InvalidDataInfo.CurveIx matches no item index.
                this.measureMenuItems[i].IsEnabled = i == curveId || enable;
            }
            // Each change to the measure items also refreshes the sequence item, since both depend
            // on the device state.
            this.UpdateStatusMeasureSequenceMenuItem();
        }

        /// <summary>
        /// The sequence can start only when a DP capable device is idle and at least one button is
        /// active in the sequence.
        /// </summary>
        private void UpdateStatusMeasureSequenceMenuItem()
        {
            bool anyActive = false;
            // Outside this branch anyActive stays false and the flags are not read at all.
            if (this.capable && this.deviceState == DeviceState.Idle)
            {
                foreach (bool active in this.ButtonActiveInSequence)
                {
                    anyActive |= active;
                }
            }
            this.measurementMenuStartSequence.IsEnabled = anyActive;
        }

        private void General_Click(object sender, RoutedEventArgs e)
        {
            // Items routed here carry their CommandId in Tag rather than an index.
            this.commands.Execute(new CommandDescriptor((CommandId)((MenuItem)sender).Tag));
        }

        /// <summary>
        /// The same item starts a measurement when the device is idle and stops it in any other state.
        /// </summary>
        private void StartMeasurement_Click(object sender, RoutedEventArgs e)
        {
            int buttonId = (int)((MenuItem)sender).Tag;
            if (this.deviceState == DeviceState.Idle)
            {
                // Carries the item's Tag, its button index, to say which curve to measure.
                this.commands.Execute(new CommandDescriptor(CommandId.MeasureStart, buttonId, true));
            }
            else
            {
                // Reached while measuring, when only the measuring curve's item is enabled, so
                // clicking it stops that measurement.
                this.commands.Execute(new CommandDescriptor(CommandId.StopCommand));
            }
        }

        private void StartSequence_Click(object sender, RoutedEventArgs e)
        {
            // Checked again here because the item's enabled state can lag behind a state change.
            if (this.deviceState == DeviceState.Idle)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.MeasureSequenceStart));
            }
        }

        private void DeleteAllCurvesThisEar_Click(object sender, RoutedEventArgs e)
        {
            // With no selection the click does nothing.
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.DeleteAllCurvesThisEar, this.measuredCurveId));
                // The selection is cleared straight after the command, so a second click cannot
                // resend it; the items return only with the next selection.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(false);
            }
        }

        private void SwapDataBtwLeftAndRightEar_Click(object sender, RoutedEventArgs e)
        {
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.SwapDataBtwLeftAndRightEar, this.measuredCurveId));
                // Cleared the same way as after delete.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(false);
            }
        }

        /// <summary>
        /// Sends the item's overlay (a DpOverlays value, as SetOverlaySelection reads it) with the
        /// inverse of the current check state; the check mark follows when the
        /// configuration reports the change back.
        /// </summary>
        private void OverlayChange_Click(object sender, RoutedEventArgs e)
        {
            var item = (MenuItem)sender;
            this.commands.Execute(new CommandDescriptor(
                CommandId.OverlayChange,
                new Tuple<Object, Nullable<Boolean>>(item.Tag, !item.IsChecked)));
        }

        private void AboutDevice_Click(object sender, RoutedEventArgs e)
        {
            // Enabled only while a DP capable device is idle, per SetMenuState.
            this.commands.Execute(new CommandDescriptor(CommandId.AboutDevice));
        }
    }
}
