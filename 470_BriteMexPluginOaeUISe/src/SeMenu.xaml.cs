/*
 * Keeps the SE screen's menu items enabled or disabled to match the device state, the device's SE
 * capability and the selected curve, and turns clicks into CommandDescriptors run through the
 * given Commands. Initialize must run first: it stores the options and commands, tags the six
 * curve items with their button index, sets their titles and the overlay check, then applies the
 * menu state. SetDeviceState and SetDataTypeEarAndCurveId feed in state from outside, while
 * ConfigurationPropertyListChanged follows configuration edits. The fields capable and deviceState
 * drive both SetMenuState and the sequence item, and the sequence flags are cached from
 * SeButtonCollection on first read.
 */
namespace BriteMex.Plugin.Oae.UI.Se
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
    /// The SE screen's menu: new data set, the shaded spectral response overlay, start of a
    /// single curve or of the sequence, delete/swap of the ear's data and About Device. The SE
    /// counterpart of the TE menu.
    /// </summary>
    public partial class SeMenu
    {
        /// <summary>The six curve items; index i is button i of SeButtonCollection.</summary>
        private List<MenuItem> measureMenuItems;
        private SeViewOptions seViewOptions;
        private SeMeasurementOptions seMeasurementOptions;
        private OaeViewOptions oaeViewOptions;
        /// <summary>
        /// Data type, ear and curve index of the selected curve; delete and swap hand this object
        /// to their commands.
        /// </summary>
        private CurveId measuredCurveId;
        private Commands commands;
        private DeviceState deviceState;
        /// <summary>False until a DeviceInfo reports the SE feature.</summary>
        private bool capable;
        /// <summary>
        /// Filled lazily by ButtonActiveInSequence and afterwards kept current only through
        /// SeActiveInSequence changes.
        /// </summary>
        private bool[] buttonActiveInSequence;

        public SeMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only; each set recomputes capable, so the DeviceInfo passed in must not be null,
        /// as value.DeviceCapability is read directly.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            set
            {
                this.capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(value.DeviceCapability, DeviceCapability.SE);
            }
        }

        /// <summary>
        /// Call this once, before any other public member.
        /// </summary>
        public void Initialize(Commands commands, SeViewOptions seViewOptions, OaeViewOptions oaeViewOptions,
            SeMeasurementOptions seMeasurementOptions, DeviceState deviceState)
        {
            this.commands = commands;
            this.seViewOptions = seViewOptions;
            this.oaeViewOptions = oaeViewOptions;
            this.seMeasurementOptions = seMeasurementOptions;
            this.deviceState = deviceState;
            this.measuredCurveId = new CurveId();
            // Starts with no selected curve, so delete and swap begin disabled.
            this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;

            // Button i's item gets Tag i, which StartMeasurement_Click reads back as the button id
            // for MeasureStart.
            this.measureMenuItems = new List<MenuItem>
            {
                measurementMenuStart1, measurementMenuStart2, measurementMenuStart3,
                measurementMenuStart4, measurementMenuStart5, measurementMenuStart6
            };
            for (int i = 0; i < measureMenuItems.Count; i++)
            {
                this.measureMenuItems[i].Tag = i;
                // Casts SeButtonCollection[i] for each of the six items, so the collection needs
                // at least six entries.
                this.SetMeasurementButtonMenuTitle(i, ((ButtonConfig)this.seMeasurementOptions.SeButtonCollection[i]).Title);
            }
            this.ShadedSpectralResponseOverlayMenuItem.IsChecked = this.seViewOptions.SeOverlaySelection.ShadedSpectralResponseCurves;
            this.EnableDeleteAndSwapMenuItems(false);
            // Runs with capable still false, so every curve item and About Device start disabled
            // until SetDeviceState supplies an SE capable DeviceInfo.
            this.SetMenuState();
        }

        /// <summary>
        /// Each change is applied by its configuration id; ids not named in the switch are ignored.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (ConfigPropertyInfo configPropertyInfo in configurationChangedList)
            {
                switch (configPropertyInfo.ConfigurationId)
                {
                    case ConfigurationId.SeButtonTitle:
                        this.SetMeasurementButtonMenuTitle(configPropertyInfo.Index, (String)configPropertyInfo.NewValue);
                        break;

                    case ConfigurationId.SeActiveInSequence:
                        // Reading ButtonActiveInSequence first builds the cache from the
                        // configuration if needed, then one flag is overwritten; this index is not
                        // range checked, unlike the title index.
                        this.ButtonActiveInSequence[configPropertyInfo.Index] = (Boolean)configPropertyInfo.NewValue;
                        this.UpdateStatusMeasureSequenceMenuItem();
                        break;

                    case ConfigurationId.ShadedSpectralResponseCurves:
                        this.ShadedSpectralResponseOverlayMenuItem.IsChecked = (Boolean)configPropertyInfo.NewValue;
                        break;
                }
            }
        }

        public void SetDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, Int32 measuringCurveId)
        {
            this.deviceState = deviceState;
            // State and capability are stored before SetMenuState reads them; measuringCurveId is
            // the button whose item stays enabled while measuring.
            this.DeviceInfo = deviceInfo;
            this.SetMenuState(measuringCurveId);
        }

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
                    // One flag per configured button, so the array length follows the collection
                    // count.
                    this.buttonActiveInSequence = new bool[this.seMeasurementOptions.SeButtonCollection.Count];
                    for (int x = 0; x < this.buttonActiveInSequence.Length; ++x)
                    {
                        this.buttonActiveInSequence[x] = ((ButtonConfig)this.seMeasurementOptions.SeButtonCollection[x]).ActiveInSequence;
                    }
                }
                return this.buttonActiveInSequence;
            }
        }

        private void SetMeasurementButtonMenuTitle(int index, string buttonTitle)
        {
            // An index outside the six items, such as -1 or 6, is ignored without error.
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
        /// Without an SE capable device every state counts as disconnected. While measuring only
        /// the measuring curve's item stays enabled (it stops the measurement).
        /// </summary>
        private void SetMenuState(int measuringCurveId = InvalidDataInfo.CurveIx)
        {
            // Example: capable false with deviceState Idle falls to the default branch, disabling
            // all curve items and About Device.
            DeviceState state = this.capable ? this.deviceState : DeviceState.Disconnected;
            switch (state)
            {
                case DeviceState.Idle:
                    this.EnableMeasureMenuItems(true);
                    this.helpAboutDevice.IsEnabled = true;
                    break;

                case DeviceState.Measuring:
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
                // With enable true every item is enabled whatever curveId is; with enable false
                // and curveId 2 only item 2 stays enabled.
                this.measureMenuItems[i].IsEnabled = i == curveId || enable;
            }
            // The sequence item depends on the same capability and state, so it is refreshed each
            // time the curve items change.
            this.UpdateStatusMeasureSequenceMenuItem();
        }

        /// <summary>
        /// The sequence can start only when an SE capable device is idle and at least one button is
        /// active in the sequence.
        /// </summary>
        private void UpdateStatusMeasureSequenceMenuItem()
        {
            bool anyActive = false;
            // Outside an idle, capable device anyActive stays false, so the flags are not even
            // read.
            if (this.capable && this.deviceState == DeviceState.Idle)
            {
                foreach (bool active in this.ButtonActiveInSequence)
                {
                    // Any single true flag is enough to enable the sequence item.
                    anyActive |= active;
                }
            }
            this.measurementMenuStartSequence.IsEnabled = anyActive;
        }

        private void General_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag is read as the CommandId to execute, so items wired to this
            // handler carry a CommandId there.
            this.commands.Execute(new CommandDescriptor((CommandId)((MenuItem)sender).Tag));
        }

        /// <summary>
        /// The same item starts a measurement when the device is idle and stops it in any other state.
        /// </summary>
        private void StartMeasurement_Click(object sender, RoutedEventArgs e)
        {
            int buttonId = (int)((MenuItem)sender).Tag;
            // Decided by deviceState alone; capable is not checked here.
            if (this.deviceState == DeviceState.Idle)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.MeasureStart, buttonId, true));
            }
            else
            {
                this.commands.Execute(new CommandDescriptor(CommandId.StopCommand));
            }
        }

        private void StartSequence_Click(object sender, RoutedEventArgs e)
        {
            // A click while the device is not idle does nothing.
            if (this.deviceState == DeviceState.Idle)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.MeasureSequenceStart));
            }
        }

        private void DeleteAllCurvesThisEar_Click(object sender, RoutedEventArgs e)
        {
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.DeleteAllCurvesThisEar, this.measuredCurveId));
                // The selection is cleared after the command, so delete and swap stay disabled
                // until SetDataTypeEarAndCurveId selects a curve again.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(false);
            }
        }

        private void SwapDataBtwLeftAndRightEar_Click(object sender, RoutedEventArgs e)
        {
            if (this.measuredCurveId.CurveIx != InvalidDataInfo.CurveIx)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.SwapDataBtwLeftAndRightEar, this.measuredCurveId));
                // Same reset as after delete: one swap per selected curve.
                this.measuredCurveId.CurveIx = InvalidDataInfo.CurveIx;
                this.EnableDeleteAndSwapMenuItems(false);
            }
        }

        /// <summary>
        /// Sends the inverse of the current check state; the check mark follows when the
        /// configuration reports the change back.
        /// </summary>
        private void OverlayChange_Click(object sender, RoutedEventArgs e)
        {
            var item = (MenuItem)sender;
            // The tuple pairs the overlay with the wanted new state, which is the negation of the
            // check shown now.
            this.commands.Execute(new CommandDescriptor(
                CommandId.OverlayChange,
                new Tuple<Object, Nullable<Boolean>>(TeSeOverlays.ShadedSpectralResponseCurves, !item.IsChecked)));
        }

        private void AboutDevice_Click(object sender, RoutedEventArgs e)
        {
            this.commands.Execute(new CommandDescriptor(CommandId.AboutDevice));
        }
    }
}
