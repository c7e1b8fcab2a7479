/*
 * Runs a panel of six measure buttons, each with its own context menu, and keeps them, their
 * per-button configuration and a shared information panel in step. Initialize must run before
 * anything else: it stores the commands and options objects, builds the six ButtonGroup entries
 * with their menus, copies each button's stored configuration into the button and its menu, and
 * makes the collection the DataContext. After that, data moves two ways. Edits in a context menu
 * are written straight into the DpOaeButtonConfig objects of dpOaeMeasurementOptions, and
 * ConfigurationPropertyListChanged pushes changed configuration values back into the buttons and
 * menus. UpdateWithDeviceState and UpdateWithProgress take device status from outside to enable,
 * disable, mark and fill the buttons, while clicks turn into commands sent through the shared
 * Commands object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for DpOaeControlPanel.xaml
    /// </summary>
    public partial class DpOaeControlPanel : BriteMex.MeasureControl.MeasureControl
    {
        /// <summary>
        /// Device-related dependency properties. They start as Connected, false and false, and
        /// their setters are private, so outside code only changes them by passing a state and a
        /// DeviceInfo to UpdateWithDeviceState.
        /// </summary>
        public static readonly DependencyProperty DeviceStateProperty = DependencyProperty.Register("DeviceState", typeof(DeviceState), typeof(DpOaeControlPanel), new UIPropertyMetadata(DeviceState.Connected));
        public static readonly DependencyProperty CapableProperty = DependencyProperty.Register("Capable", typeof(bool), typeof(DpOaeControlPanel), new UIPropertyMetadata(false));
        public static readonly DependencyProperty DemoProperty = DependencyProperty.Register("Demo", typeof(bool), typeof(DpOaeControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// Stores the state exactly as reported. UpdateWithDeviceState may treat the buttons as if
        /// disconnected without changing this value.
        /// </summary>
        public DeviceState DeviceState
        {
            get { return (DeviceState)GetValue(DeviceStateProperty); }
            private set { SetValue(DeviceStateProperty, value); }
        }

        public bool Capable
        {
            get { return (bool)GetValue(CapableProperty); }
            private set { SetValue(CapableProperty, value); }
        }

        public bool Demo
        {
            get { return (bool)GetValue(DemoProperty); }
            private set { SetValue(DemoProperty, value); }
        }

        private DeviceInfo deviceInfo;
        /// <summary>
        /// Assigning the DeviceInfo also sets Capable and Demo from it. The setter reads members of
        /// the value at once, so passing null throws a NullReferenceException before either flag is
        /// set.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
            set
            {
                deviceInfo = value;
                // Capable is true only when the device's capability set contains the DP feature,
                // as judged by DeviceCapabilityHelper. UpdateWithDeviceState reads it right after
                // this assignment.
                Capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(deviceInfo.DeviceCapability, DeviceCapability.DP);
                // Only the length of the serial number is tested, so "AB" sets Demo to true and
                // "ABC" sets it to false. A null SerialNo would throw here.
                Demo = deviceInfo.SerialNo.Length < 3;
            }
        }

        /// <summary>
        /// Holds the ear currently being measured. The ear button only reads this value and reports
        /// the opposite ear through CurrentMeasurementEar_Changed, so whoever handles that event is
        /// the one who must set it.
        /// </summary>
        public static readonly DependencyProperty SelectedEarProperty = DependencyProperty.Register("SelectedEar", typeof(Ear), typeof(DpOaeControlPanel), new UIPropertyMetadata(default(Ear)));

        /// <summary>
        /// Get or set which ear that is the current measurement ear
        /// </summary>
        public Ear SelectedEar
        {
            get { return (Ear)GetValue(SelectedEarProperty); }
            set { SetValue(SelectedEarProperty, value); }
        }

        /// <summary>
        /// True while at least one button's sequence checkbox is checked. SetbuttonActiveInSequence
        /// recomputes it over all buttons on every change.
        /// </summary>
        public static readonly DependencyProperty ActiveInSequenceProperty = DependencyProperty.Register("ActiveInSequence", typeof(bool), typeof(DpOaeControlPanel), new UIPropertyMetadata(false));

        public bool ActiveInSequence
        {
            get { return (bool)GetValue(ActiveInSequenceProperty); }
            set { SetValue(ActiveInSequenceProperty, value); }
        }

        /// <summary>
        /// Raised by earSelectionButton_Click with the ear to switch to. This class never sets
        /// SelectedEar in response itself.
        /// </summary>
        internal event EventHandler<EventArgs<Ear>> CurrentMeasurementEar_Changed;

        /// <summary>
        /// Backing values for the shared information panel. UpdateInformationPanel fills them from
        /// one button's configuration, and several Set methods overwrite single values while the
        /// panel is visible. Because they are dependency properties, bindings see each change.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL1Property = DependencyProperty.Register("DpInformationPanelL1", typeof(int), typeof(DpOaeControlPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty DpInformationPanelL2Property = DependencyProperty.Register("DpInformationPanelL2", typeof(int), typeof(DpOaeControlPanel), new UIPropertyMetadata(0));
        public static readonly DependencyProperty DpInformationPanelLowerFrequencyProperty = DependencyProperty.Register("DpInformationPanelLowerFrequency", typeof(double), typeof(DpOaeControlPanel), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty DpInformationPanelUpperFrequencyProperty = DependencyProperty.Register("DpInformationPanelUpperFrequency", typeof(double), typeof(DpOaeControlPanel), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty DpInformationPanelPointsPerOctaveProperty = DependencyProperty.Register("DpInformationPanelPointsPerOctave", typeof(PointsPerOctave), typeof(DpOaeControlPanel), new UIPropertyMetadata(PointsPerOctave.Fr_4));
        /// <summary>
        /// The panel starts Hidden. Hover, an open context menu and a running measurement make it
        /// Visible; the Connected, Disconnected and MeasureComplete states and closed menus hide it
        /// again.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelTextVisibilityProperty = DependencyProperty.Register("DpInformationPanelTextVisibility", typeof(Visibility), typeof(DpOaeControlPanel), new UIPropertyMetadata(System.Windows.Visibility.Hidden));
        public int DpInformationPanelL1
        {
            get { return (int)GetValue(DpInformationPanelL1Property); }
            set { SetValue(DpInformationPanelL1Property, value); }
        }
        public int DpInformationPanelL2
        {
            get { return (int)GetValue(DpInformationPanelL2Property); }
            set { SetValue(DpInformationPanelL2Property, value); }
        }
        public double DpInformationPanelLowerFrequency
        {
            get { return (double)GetValue(DpInformationPanelLowerFrequencyProperty); }
            set { SetValue(DpInformationPanelLowerFrequencyProperty, value); }
        }
        public double DpInformationPanelUpperFrequency
        {
            get { return (double)GetValue(DpInformationPanelUpperFrequencyProperty); }
            set { SetValue(DpInformationPanelUpperFrequencyProperty, value); }
        }
        public PointsPerOctave DpInformationPanelPointsPerOctave
        {
            get { return (PointsPerOctave)GetValue(DpInformationPanelPointsPerOctaveProperty); }
            set { SetValue(DpInformationPanelPointsPerOctaveProperty, value); }
        }
        public Visibility DpInformationPanelTextVisibility
        {
            get { return (Visibility)GetValue(DpInformationPanelTextVisibilityProperty); }
            set { SetValue(DpInformationPanelTextVisibilityProperty, value); }
        }

        public DpOaeControlPanel()
        {
            InitializeComponent();
        }

        #region IGuiComponent<DeviceState> Members

        /// <summary>
        /// This must run before any other member that touches the buttons, because measureButtons,
        /// commands and both options objects stay null until it has run. The ear and device state
        /// are set before the buttons are built, so the button handlers find valid values as soon
        /// as they can fire.
        /// </summary>
        public void Initialize(Commands commands, DpOaeMeasurementOptions dpOaeMeasurementOptions, Dictionary<int, SerializableColor> curveColors, OaeMeasurementOptions oaeMeasurementOptions, DeviceState deviceState, Ear ear)
        {
            this.commands = commands;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.dpOaeMeasurementOptions = dpOaeMeasurementOptions;
            DeviceState = deviceState;
            SelectedEar = ear;
            InitializeMeasureButtons(curveColors);
        }

        /// <summary>
        /// Sends every start, stop, copy and dialog request this panel makes. It is only assigned
        /// in Initialize.
        /// </summary>
        private Commands commands;
        /// <summary>
        /// Holds the six button view models. Index 0 is ButtonNo 1, and every Set method, the
        /// config handlers and the progress updates use this 0-based index. The collection is also
        /// the DataContext.
        /// </summary>
        private ObservableCollection<ButtonGroup> measureButtons;
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;
        private OaeMeasurementOptions oaeMeasurementOptions;

        /// <summary>
        /// Builds the six buttons in the same order each time. The index passed to each call is
        /// always ButtonNo minus one.
        /// </summary>
        private void InitializeMeasureButtons(Dictionary<int, SerializableColor> curveColors)
        {
            // Each button is added to the collection before anything is set on it, because
            // SetbuttonColor and the other Set methods look the button up by index in
            // measureButtons.
            measureButtons = new ObservableCollection<ButtonGroup>();

            ButtonGroup buttonGroup1 = new ButtonGroup();
            measureButtons.Add(buttonGroup1);
            buttonGroup1.MainButtonClicked += new EventHandler(buttonGroup1_MainButtonClicked);
            buttonGroup1.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup1_SequenceCheckboxClicked);
            buttonGroup1.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup1.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            // ButtonNo is 1-based. The hover and menu-opening handlers subtract one from it to
            // find the configuration, so it must match the button's position in the collection.
            buttonGroup1.ButtonNo = 1;
            // The context menu has to exist before UpdateButtonWithMeasurementOptions runs,
            // because almost every Set method casts CustomContextMenu to DpOaeContextMenu and
            // calls into it.
            AddMeasureButtonContextMenu(buttonGroup1, 0);
            // The dictionary must contain keys 0 to 5, since curveColors[ButtonNo - 1] throws
            // KeyNotFoundException for any missing key.
            SetbuttonColor(0, curveColors[buttonGroup1.ButtonNo - 1]);
            // Copies this button's stored configuration into the button and its menu. Because of
            // this, a newly built panel matches the options it was given.
            UpdateButtonWithMeasurementOptions(0);

            ButtonGroup buttonGroup2 = new ButtonGroup();
            measureButtons.Add(buttonGroup2);
            buttonGroup2.MainButtonClicked += new EventHandler(buttonGroup2_MainButtonClicked);
            buttonGroup2.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup2_SequenceCheckboxClicked);
            buttonGroup2.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup2.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            buttonGroup2.ButtonNo = 2;
            AddMeasureButtonContextMenu(buttonGroup2, 1);
            SetbuttonColor(1, curveColors[buttonGroup2.ButtonNo - 1]);
            UpdateButtonWithMeasurementOptions(1);

            ButtonGroup buttonGroup3 = new ButtonGroup();
            measureButtons.Add(buttonGroup3);
            buttonGroup3.MainButtonClicked += new EventHandler(buttonGroup3_MainButtonClicked);
            buttonGroup3.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup3_SequenceCheckboxClicked);
            buttonGroup3.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup3.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            buttonGroup3.ButtonNo = 3;
            AddMeasureButtonContextMenu(buttonGroup3, 2);
            SetbuttonColor(2, curveColors[buttonGroup3.ButtonNo - 1]);
            UpdateButtonWithMeasurementOptions(2);

            ButtonGroup buttonGroup4 = new ButtonGroup();
            measureButtons.Add(buttonGroup4);
            buttonGroup4.MainButtonClicked += new EventHandler(buttonGroup4_MainButtonClicked);
            buttonGroup4.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup4_SequenceCheckboxClicked);
            buttonGroup4.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup4.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            buttonGroup4.ButtonNo = 4;
            AddMeasureButtonContextMenu(buttonGroup4, 3);
            SetbuttonColor(3, curveColors[buttonGroup4.ButtonNo - 1]);
            UpdateButtonWithMeasurementOptions(3);

            ButtonGroup buttonGroup5 = new ButtonGroup();
            measureButtons.Add(buttonGroup5);
            buttonGroup5.MainButtonClicked += new EventHandler(buttonGroup5_MainButtonClicked);
            buttonGroup5.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup5_SequenceCheckboxClicked);
            buttonGroup5.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup5.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            buttonGroup5.ButtonNo = 5;
            AddMeasureButtonContextMenu(buttonGroup5, 4);
            SetbuttonColor(4, curveColors[buttonGroup5.ButtonNo - 1]);
            UpdateButtonWithMeasurementOptions(4);

            ButtonGroup buttonGroup6 = new ButtonGroup();
            measureButtons.Add(buttonGroup6);
            buttonGroup6.MainButtonClicked += new EventHandler(buttonGroup6_MainButtonClicked);
            buttonGroup6.SequenceCheckboxClicked += new EventHandler<EventArgs<bool>>(buttonGroup6_SequenceCheckboxClicked);
            buttonGroup6.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
            buttonGroup6.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);
            buttonGroup6.ButtonNo = 6;
            AddMeasureButtonContextMenu(buttonGroup6, 5);
            SetbuttonColor(5, curveColors[buttonGroup6.ButtonNo - 1]);
            UpdateButtonWithMeasurementOptions(5);

            // The F2/F1 ratio is shared by all buttons, and SetF2F1Ratio loops over the whole
            // collection. It is therefore applied once, after all six menus exist.
            SetF2F1Ratio(this.oaeMeasurementOptions.F2F1Ratio);

            // The DataContext is set last, once the collection holds all six fully configured
            // buttons.
            this.DataContext = measureButtons;
        }
        /// <summary>
        /// Hide the information panel when leaving the button if no button context menu is open
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover only affects the panel in the Connected and Idle states. In any other state
            // the panel keeps whatever UpdateWithDeviceState put there, for example the running
            // measurement's settings.
            if (DeviceState == DeviceState.Connected || DeviceState == DeviceState.Idle)
            {
                // While this button's own context menu is open, the panel stays Visible even
                // though the mouse has left the button, because the menu is editing that button's
                // values.
                if (((ButtonGroup)sender).CustomContextMenu.IsOpen)
                    DpInformationPanelTextVisibility = System.Windows.Visibility.Visible;
                else
                    DpInformationPanelTextVisibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Set the informationpanel text to 'sender'(button) information when mouse hovers on button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            // The same state gate as on mouse leave. During a measurement, hovering over other
            // buttons does not replace the panel contents.
            if (DeviceState == DeviceState.Connected || DeviceState == DeviceState.Idle)
            {
                ButtonGroup tempButton = (ButtonGroup)sender;
                // ButtonNo is 1-based, so hovering over ButtonNo 3 loads configuration index 2.
                UpdateInformationPanel((tempButton.ButtonNo - 1));
            }
        }

        /// <summary>
        /// Loads one button's levels and frequency range into the panel properties and makes the
        /// panel Visible. The state gate allows this only in Connected or Idle, and forceUpdate
        /// lets UpdateWithDeviceState show a running measurement's settings during Measuring or
        /// Paused.
        /// </summary>
        private void UpdateInformationPanel(int buttonIndex, bool forceUpdate = false)
        {
            if (DeviceState == DeviceState.Connected || DeviceState == DeviceState.Idle || forceUpdate)
            {
                DpOaeButtonConfig buttonConfig = dpOaeMeasurementOptions.DpOaeButtonCollection.GetButtonConfig(buttonIndex);
                DpInformationPanelL1 = buttonConfig.L1;
                DpInformationPanelL2 = buttonConfig.L2;
                int numberOfAdvancedFreq = 0;
                // With advanced selection, the panel shows a fixed Oct24 resolution. The range
                // comes from the explicit frequency list rather than from MinimumFrequency and
                // MaximumFrequency.
                if (buttonConfig.UseAdvandedFrequencySelection)
                {
                    DpInformationPanelPointsPerOctave = PointsPerOctave.Oct24;
                    // The list's entries are read in order, and a NaN entry ends the list. An
                    // empty list, or one whose first entry is NaN, counts as no selection.
                    if (buttonConfig.AdvancedFrequencySelection.Length > 0 && !double.IsNaN(buttonConfig.AdvancedFrequencySelection[0]))
                    {
                        DpInformationPanelLowerFrequency = buttonConfig.AdvancedFrequencySelection[0];
                        // This scan looks for the first NaN after index 0, and the last entry
                        // before it becomes the upper frequency. For {500, 1000, 2000, NaN, NaN},
                        // it stops at i = 3 with a count of 3 and sets the upper frequency to
                        // 2000.
                        for (int i = 1; i < buttonConfig.AdvancedFrequencySelection.Length; i++)
                        {
                            numberOfAdvancedFreq++;
                            if (double.IsNaN(buttonConfig.AdvancedFrequencySelection[i]))
                            {
                                DpInformationPanelUpperFrequency = buttonConfig.AdvancedFrequencySelection[i - 1];
                                break;
                            }
                        }
                        // The count reaches Length - 1 when the scan runs through the whole list.
                        // For {500, 1000, 2000} the count is 2, which equals 3 - 1, so the upper
                        // frequency is the last entry, 2000. A one-entry list {500} has a count of
                        // 0, so its single entry is both the lower and the upper frequency.
                        if (numberOfAdvancedFreq == (buttonConfig.AdvancedFrequencySelection.Length - 1))
                            DpInformationPanelUpperFrequency = buttonConfig.AdvancedFrequencySelection[buttonConfig.AdvancedFrequencySelection.Length - 1];
                    }
                    else
                        DpInformationPanelLowerFrequency = -1.0;       // Empty selection
                }
                else
                {
                    // In normal mode, all three panel values come straight from the button's sweep
                    // settings.
                    DpInformationPanelPointsPerOctave = buttonConfig.PointsPerOctave;
                    DpInformationPanelLowerFrequency = buttonConfig.MinimumFrequency;
                    DpInformationPanelUpperFrequency = buttonConfig.MaximumFrequency;
                }
                // The panel is made Visible on every call that passes the gate, including forced
                // calls made while measuring.
                DpInformationPanelTextVisibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Called when tha Measurement option has changed
        /// </summary>
        /// <param name="measureButtonIndex"> 0 = Button 1, 1 = Button 2 etc</param>
        
        private void UpdateButtonWithMeasurementOptions(int measureButtonIndex)
        {
            // Pushes every stored setting of one button into its ButtonGroup and context menu.
            // Initialize uses it, and ConfigurationPropertyListChanged updates the same targets
            // one setting at a time.
            IDpOaeButtonConfig buttonConfig = dpOaeMeasurementOptions.DpOaeButtonCollection.GetButtonConfig(measureButtonIndex);
            SetButtonTitle(measureButtonIndex, buttonConfig.Title);
            SetbuttonActiveInSequence(measureButtonIndex, buttonConfig.ActiveInSequence);
            SetButtonL1Level(measureButtonIndex, buttonConfig.L1);
            SetButtonL2Level(measureButtonIndex, buttonConfig.L2);
            SetButtonAbsoluteDpAmplitude(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitude);
            SetButtonAbsoluteDpAmplitudeEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation);
            SetButtonSNRatio(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatio);
            SetButtonSNRatioEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioEvaluation);
            SetButtonSNRatioStdDev(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDev);
            SetButtonSNRatioStdDevEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation);
            SetButtonPercentPassedAllFreq(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.PercentPassedAllFrequencies);
            SetButtonPercentPassedAllFreqEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.PercentPassedAllFrequenciesEnabled);
            SetButtonPercentPassedEveryOctave(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.PercentPassedEachOctave);
            SetButtonPercentPassedEveryOctaveEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.PercentPassedEachOctaveEnabled);
            SetButtonOverAllPassStopCriteriaEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.StopWhenPassed);
            SetButtonNoChanceToPassStopCriteriaEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaOverall.StopWhenNoChanceToPass);
            SetButtonPassAtFrequencyStopCriteriaEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.StopWhenPointAccepted);
            SetButtonPointPerOctave(measureButtonIndex, buttonConfig.PointsPerOctave);
            SetButtonEndFrequency(measureButtonIndex, buttonConfig.MaximumFrequency);
            SetButtonStartFrequency(measureButtonIndex, buttonConfig.MinimumFrequency);
            SetButtonSweepDirection(measureButtonIndex, buttonConfig.SweepDirection);
            SetUseAdvancedFrequencySettings(measureButtonIndex, buttonConfig.UseAdvandedFrequencySelection);
        }
        /// <summary>
        /// Applies configuration changes made elsewhere to the buttons and menus. Each entry's
        /// NewValue is cast to the type its setter expects, so a value boxed as any other type
        /// throws InvalidCastException, and IDs this panel does not show fall through to the
        /// default case and are ignored.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (ConfigPropertyInfo configurationChanged in configurationChangedList)
            {
                switch (configurationChanged.ConfigurationId)
                {
                    // Curve colors name their button through the ConfigurationId itself, so
                    // Curve1Color always goes to index 0 no matter what the entry's Index says.
                    case ConfigurationId.Curve1Color:
                        SetbuttonColor(0, (SerializableColor)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.Curve2Color:
                        SetbuttonColor(1, (SerializableColor)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.Curve3Color:
                        SetbuttonColor(2, (SerializableColor)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.Curve4Color:
                        SetbuttonColor(3, (SerializableColor)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.Curve5Color:
                        SetbuttonColor(4, (SerializableColor)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.Curve6Color:
                        SetbuttonColor(5, (SerializableColor)configurationChanged.NewValue);
                        break;
                    // From here on, the entry's Index names the button. It must be between 0 and
                    // 5, or the lookup in measureButtons throws.
                    case ConfigurationId.ME_BUTTON_TITLE:
                        SetButtonTitle(configurationChanged.Index, (string)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_ACTIVE_IN_SEQUENCE:
                        SetbuttonActiveInSequence(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_L1:
                        SetButtonL1Level(configurationChanged.Index, (int)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_L2:
                        SetButtonL2Level(configurationChanged.Index, (int)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateAbsoluteAmplitudeDP:
                        SetButtonAbsoluteDpAmplitude(configurationChanged.Index, (double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateAbsoluteAmplitudeEvaluationDP:
                        SetButtonAbsoluteDpAmplitudeEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioDP:
                        SetButtonSNRatio(configurationChanged.Index, (double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioEvaluationDP:
                        SetButtonSNRatioEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioStdDevDP:
                        SetButtonSNRatioStdDev(configurationChanged.Index, (double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioStdDevEvaluationDP:
                        SetButtonSNRatioStdDevEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    // The percentage settings are unboxed as int, while the context menu handlers
                    // receive them as double and truncate them before storing.
                    case ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequencies:
                        SetButtonPercentPassedAllFreq(configurationChanged.Index, (int)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequenciesEnabled:
                        SetButtonPercentPassedAllFreqEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctave:
                        SetButtonPercentPassedEveryOctave(configurationChanged.Index, (int)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctaveEnabled:
                        SetButtonPercentPassedEveryOctaveEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.stopWhenPointAccepted:
                        SetButtonPassAtFrequencyStopCriteriaEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.DpOae_MeasurementOptions_StopWhenPassed:
                        SetButtonOverAllPassStopCriteriaEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.DpOae_MeasurementOptions_StopWhenNoChanceToPass:
                        SetButtonNoChanceToPassStopCriteriaEnable(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_MIN_FREQUENCY:
                        SetButtonStartFrequency(configurationChanged.Index, (double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_MAX_FREQUENCY:
                        SetButtonEndFrequency(configurationChanged.Index, (double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_POINTS_PER_OCTAVE:
                        SetButtonPointPerOctave(configurationChanged.Index, (PointsPerOctave)configurationChanged.NewValue);
                        break;
                    // The F2/F1 ratio ignores Index and updates every button's menu.
                    case ConfigurationId.F2F1Ratio:
                        SetF2F1Ratio((double)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_SWEEP_DIRECTION:
                        SetButtonSweepDirection(configurationChanged.Index, (SweepDirection)configurationChanged.NewValue);
                        break;
                    case ConfigurationId.ME_USE_ADVANCED_FREQUENCY_SELECTION:
                        SetUseAdvancedFrequencySettings(configurationChanged.Index, (bool)configurationChanged.NewValue);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion IGuiComponent<DeviceState>

        #region UI state methods
        /// <summary>
        /// Converts a System.Drawing color to a WPF brush. Only R, G and B are used, and FromRgb
        /// makes the brush fully opaque, so a configured alpha of 128 still shows as solid.
        /// </summary>
        private void SetbuttonColor(int measureButtonIndex, Color color)
        {
            this.measureButtons[measureButtonIndex].ExpandButtonColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }
        /// <summary>
        /// The title is written both to the button face and to the menu, so the two show the same
        /// text.
        /// </summary>
        private void SetButtonTitle(int measureButtonIndex, string title)
        {
            this.measureButtons[measureButtonIndex].ButtonTitle = title;
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedButtonTitle(title);
        }
        /// <summary>
        /// After one checkbox changes, ActiveInSequence is recomputed over all buttons. During
        /// Initialize this covers only the buttons added so far, and the value is final once the
        /// sixth button is set.
        /// </summary>
        private void SetbuttonActiveInSequence(int measureButtonIndex, bool activeInSequence)
        {
            this.measureButtons[measureButtonIndex].SequenceIsChecked = activeInSequence;
            ActiveInSequence = IsAnySequenceCheckBoxChecked();
        }

        /// <summary>
        /// Returns true as soon as any button's sequence checkbox is checked. It returns false for
        /// an empty collection.
        /// </summary>
        private bool IsAnySequenceCheckBoxChecked()
        {
            foreach (ButtonGroup button in measureButtons)
            {
                if (button.SequenceIsChecked)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The menu always receives the new level. The panel copy is refreshed only while the panel
        /// is visible; when it is hidden, the next UpdateInformationPanel call reloads it from the
        /// configuration instead.
        /// </summary>
        private void SetButtonL1Level(int measureButtonIndex, int level)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedL1Level(level);
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                DpInformationPanelL1 = level;
        }
        private void SetButtonL2Level(int measureButtonIndex, int level)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedL2Level(level);
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                DpInformationPanelL2 = level;
        }
        /// <summary>
        /// The setters below only forward the value to this button's context menu. The information
        /// panel shows none of these settings.
        /// </summary>
        private void SetButtonAbsoluteDpAmplitude(int measureButtonIndex, double absoluteDpAmplitude)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedAbsoluteDpAmplitude(absoluteDpAmplitude);
        }
        private void SetButtonAbsoluteDpAmplitudeEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedAbsoluteDpAmplitudeEnable(enable);
        }
        private void SetButtonSNRatio(int measureButtonIndex, double snRatio)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedSNRatio(snRatio);
        }
        private void SetButtonSNRatioEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedSNRatioEnable(enable);
        }
        private void SetButtonSNRatioStdDev(int measureButtonIndex, double snRatio)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedSNRatioStdDev(snRatio);
        }
        private void SetButtonSNRatioStdDevEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedSNRatioStdDevEnable(enable);
        }

        private void SetButtonPercentPassedAllFreq(int measureButtonIndex, int percentPassed)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPercentPassedAllFreq(percentPassed);
        }
        private void SetButtonPercentPassedAllFreqEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPercentPassedAllFreqEnable(enable);
        }
        private void SetButtonPercentPassedEveryOctave(int measureButtonIndex, int percentPassed)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPercentPassedEveryOctave(percentPassed);
        }
        private void SetButtonPercentPassedEveryOctaveEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPercentPassedEveryOctaveEnable(enable);
        }
        private void SetButtonOverAllPassStopCriteriaEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedOverAllPassStopCriteriaEnable(enable);
        }
        private void SetButtonNoChanceToPassStopCriteriaEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedNoChanceToPassStopCriteriaEnable(enable);
        }

        private void SetButtonPassAtFrequencyStopCriteriaEnable(int measureButtonIndex, bool enable)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPassAtFrequencyStopCriteriaEnable(enable);
        }
        /// <summary>
        /// Like the level setters, the start frequency reaches the panel only while the panel is
        /// visible.
        /// </summary>
        private void SetButtonStartFrequency(int measureButtonIndex, double startFrequency)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedStartFrequency(startFrequency);
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                DpInformationPanelLowerFrequency = startFrequency;
        }
        private void SetButtonEndFrequency(int measureButtonIndex, double endFrequency)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedEndFrequency(endFrequency);
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                DpInformationPanelUpperFrequency = endFrequency;
        }

        /// <summary>
        /// The ratio is a single value shared by all buttons, so every menu receives the same
        /// number.
        /// </summary>
        private void SetF2F1Ratio(double f2F1Ratio)
        {
            foreach (ButtonGroup button in measureButtons)
            {
                ((DpOaeContextMenu)button.CustomContextMenu).UpdateSelectedF2F1Ratio(f2F1Ratio);
            }
        }

        private void SetButtonPointPerOctave(int measureButtonIndex, PointsPerOctave pointPerOctave)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedPointPerOctave(pointPerOctave);
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                DpInformationPanelPointsPerOctave = pointPerOctave;
        }
        private void SetButtonSweepDirection(int measureButtonIndex, SweepDirection sweepDirection)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateSelectedSweepDirection(sweepDirection);
        }

        /// <summary>
        /// Switching advanced selection on or off changes where the panel's range comes from. The
        /// whole panel is therefore reloaded from the configuration instead of a single value being
        /// patched.
        /// </summary>
        private void SetUseAdvancedFrequencySettings(int measureButtonIndex, bool useAdvancedFrequencySettings)
        {
            ((DpOaeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu).UpdateUseAdvancedFrequencySetting(useAdvancedFrequencySettings);
            // If the InformationPanelText is visible update the text
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
                UpdateInformationPanel(measureButtonIndex);
        }
        #endregion UI state methods

        #region Events from the buttons
        /// <summary>
        /// A main-button click passes its 0-based index to StartMeasurement. That call starts or
        /// stops depending on DeviceState.
        /// </summary>
        private void buttonGroup1_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(0);
        }
        /// <summary>
        /// The sequence checkbox writes the flag straight into the stored configuration through the
        /// named DpOaeButton1 property, storing the negation of the event's value. The button's own
        /// check state is changed only through SetbuttonActiveInSequence.
        /// </summary>
        private void buttonGroup1_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton1).ActiveInSequence = !e.Value;
        }

        private void buttonGroup2_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(1);
        }
        private void buttonGroup2_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton2).ActiveInSequence = !e.Value;
        }

        private void buttonGroup3_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(2);
        }
        private void buttonGroup3_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton3).ActiveInSequence = !e.Value;
        }

        private void buttonGroup4_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(3);
        }
        private void buttonGroup4_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton4).ActiveInSequence = !e.Value;
        }

        private void buttonGroup5_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(4);
        }
        private void buttonGroup5_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton5).ActiveInSequence = !e.Value;
        }

        private void buttonGroup6_MainButtonClicked(object sender, EventArgs e)
        {
            StartMeasurement(5);
        }
        private void buttonGroup6_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            ((ButtonConfig)dpOaeMeasurementOptions.DpOaeButtonCollection.DpOaeButton6).ActiveInSequence = !e.Value;
        }
        #endregion Events from the buttons

        #region Contextmenu code
        /// <summary>
        /// Creates one button's context menu and connects every edit event to a handler that writes
        /// into dpOaeMeasurementOptions. Each menu event carries the MeasureButtonIndex set below,
        /// so all buttons can share the same handlers.
        /// </summary>
        private void AddMeasureButtonContextMenu(ButtonGroup button, int measureButtonIndex)
        {
            DpOaeContextMenu contextMenu = new DpOaeContextMenu();
            contextMenu.TitleChanged += new EventHandler<TitleChangedEventArgs>(contextMenu_TitleChanged);
            contextMenu.L1LevelChanged += new EventHandler<LevelChangedEventArgs>(contextMenu_L1LevelChanged);
            contextMenu.L2LevelChanged += new EventHandler<LevelChangedEventArgs>(contextMenu_L2LevelChanged);
            contextMenu.AbsoluteDpAmplitudeChanged += new EventHandler<CustomDoubleValueChangedEventArgs>(contextMenu_AbsoluteDpAmplitudeChanged);
            contextMenu.SNRatioChanged += new EventHandler<CustomDoubleValueChangedEventArgs>(contextMenu_SNRatioChanged);
            contextMenu.SNRatioStdDevChanged += new EventHandler<CustomDoubleValueChangedEventArgs>(contextMenu_SNRatioStdDevChanged);
            contextMenu.PercentPassedAllFrequenciesChanged += new EventHandler<CustomDoubleValueChangedEventArgs>(contextMenu_PercentPassedAllFrequenciesChanged);
            contextMenu.PercentPassedEveryOctaveChanged += new EventHandler<CustomDoubleValueChangedEventArgs>(contextMenu_PercentPassedEveryOctaveChanged);
            contextMenu.NoChanceToPassStopCriteriaEnableChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_NoChanceToPassStopCriteriaEnableChanged);
            contextMenu.OverAllPassStopCriteriaEnableChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_OverAllPassStopCriteriaEnableChanged);
            contextMenu.PassAtFrequencyStopCriteriaEnableChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_PassAtFrequencyStopCriteriaEnableChanged);
            contextMenu.FrequencyChanged += new EventHandler<FrequencyChangedEventArgs>(contextMenu_FrequencyChanged);
            contextMenu.SweepDirectionChanged += new EventHandler<SweepDirectionChangedEventArgs>(contextMenu_SweepDirectionChanged);
            contextMenu.LaunchAdvancedFrequencyDialog += new EventHandler<EventArgs<int>>(contextMenu_LaunchAdvancedFrequencyDialog);
            contextMenu.UseAdvancedFrequencySettingChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_UseAdvancedFrequencySettingChanged);

            // Every event the menu raises carries this index, and the handlers use it to find the
            // matching DpOaeButtonConfig.
            contextMenu.MeasureButtonIndex = measureButtonIndex;
            button.CustomContextMenu = contextMenu;
            button.ContextMenuClosing += new ContextMenuEventHandler(button_ContextMenuClosing);
            button.ContextMenuOpening += new ContextMenuEventHandler(button_ContextMenuOpening);
            // Closing and Closed both check whether the panel can be hidden. Hover, open and the
            // menus can overlap in more than one order, so the check runs at both points.
            button.CustomContextMenu.Closed += new RoutedEventHandler(button_ContextMenuClosed);

            contextMenu.UseCopyToChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_UseCopyToChanged);
            // The menu's own index is passed to CopyToMenuItem.ToogleTheSourceItem, which lets the
            // copy submenu tell the source button apart from the possible destinations.
            contextMenu.CopyToMenuItem.ToogleTheSourceItem(measureButtonIndex);
        }

        /// <summary>
        /// Menu handlers share one pattern: look up the config by the event's index, skip the write
        /// when the lookup returns null, and otherwise set the property. They do not call back into
        /// the Set methods.
        /// </summary>
        void contextMenu_UseAdvancedFrequencySettingChanged(object sender, EnableChangedEventArgs e)
        {
            DpOaeButtonConfig buttonConfig = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
                buttonConfig.UseAdvandedFrequencySelection = e.Enable;
        }

        /// <summary>
        /// Copies one button's settings to the buttons checked in the copy submenu. The submenu is
        /// closed first. When nothing is checked, no command is sent and the check marks are left
        /// as they are.
        /// </summary>
        private void contextMenu_UseCopyToChanged(object sender, EnableChangedEventArgs e)
        {
            DpOaeContextMenu contextMenu = sender as DpOaeContextMenu;
            if (contextMenu == null)
                return;
            // The checked destinations come back as 0-based button indexes, and they form the
            // second element of the CopyButtonConfig tuple.
            int[] destIndexs = contextMenu.CopyToMenuItem.GetCheckedButtonIndex();
            contextMenu.CopyToMenuItem.IsSubmenuOpen = false;
            if (destIndexs.Count() > 0)
            {
                string indexStr = string.Empty;
                for (int i = 0; i < destIndexs.Count(); i++)
                {
                    indexStr = indexStr + "\t" + (i + 1).ToString();
                }
                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} start ", e.MeasureButtonIndex, indexStr.ToString()));
                // The copy itself is done by whatever handles CopyButtonConfig. The tuple holds
                // the source index and then the destination array.
                commands.Execute(new CommandDescriptor(CommandId.CopyButtonConfig, new Tuple<int, int[]>(e.MeasureButtonIndex, destIndexs)));
                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} end ", e.MeasureButtonIndex, indexStr.ToString()));
                // After the copy command has run, the submenu's check marks are refreshed.
                contextMenu.CopyToMenuItem.UpdateMenuItemChecked();
            }
        }
        /// <summary>
        /// Passes the index carried by the event on to the advanced frequency dialog command.
        /// </summary>
        void contextMenu_LaunchAdvancedFrequencyDialog(object sender, EventArgs<int> e)
        {
            commands.Execute(new CommandDescriptor(CommandId.LaunchAdvancedFrequencyDialog, e.Value));
        }

        /// <summary>
        /// Opening a menu loads that button's settings into the panel, subject to the same
        /// Connected-or-Idle gate. The menu is then placed centered over MainStackPanel rather than
        /// at the mouse.
        /// </summary>
        private void button_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ButtonGroup tempButton = (ButtonGroup)sender;
            UpdateInformationPanel((tempButton.ButtonNo - 1));
            // Keyboard focus moves to MainStackPanel as the menu opens.
            Keyboard.Focus(MainStackPanel);
            ((ButtonGroup)e.Source).CustomContextMenu.PlacementTarget = this.MainStackPanel;
            ((ButtonGroup)e.Source).CustomContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
        }
        /// <summary>
        /// The panel is hidden only when HideInformationPanel returns true.
        /// </summary>
        private void button_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (HideInformationPanel())
                DpInformationPanelTextVisibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Once Closed fires, the menu reports IsOpen as false, so this check can hide the panel
        /// where the Closing check had left it visible.
        /// </summary>
        private void button_ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            DpOaeContextMenu contextMenu = (DpOaeContextMenu)sender;
            if (HideInformationPanel())
                DpInformationPanelTextVisibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The sweep direction is stored as given, with no further checks.
        /// </summary>
        private void contextMenu_SweepDirectionChanged(object sender, SweepDirectionChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.SweepDirection = e.SweepDirection;
        }

        /// <summary>
        /// Frequency edits are stored only when the menu marks them as validated. Unvalidated edits
        /// change nothing, including the points per octave.
        /// </summary>
        private void contextMenu_FrequencyChanged(object sender, FrequencyChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null && e.Validated)
            {
                // The order of the two writes keeps the minimum at or below the maximum after each
                // single write, provided the event's start is not above its end. With a stored
                // range of 500–2000 and a new range of 4000–8000, the maximum becomes 8000 before
                // the minimum becomes 4000.
                if (e.StartFrequency > button.MaximumFrequency)
                {
                    button.MaximumFrequency = e.EndFrequency;
                    button.MinimumFrequency = e.StartFrequency;
                }
                else
                {
                    button.MinimumFrequency = e.StartFrequency;
                    button.MaximumFrequency = e.EndFrequency;
                }
                // Points per octave are written together with the range, so one validated event
                // updates all three sweep settings.
                button.PointsPerOctave = e.PointPerOctave;
            }
        }

        private void contextMenu_PassAtFrequencyStopCriteriaEnableChanged(object sender, EnableChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.AcceptanceCriteriaPoint.StopWhenPointAccepted = e.Enable;
        }

        private void contextMenu_OverAllPassStopCriteriaEnableChanged(object sender, EnableChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.AcceptanceCriteriaOverall.StopWhenPassed = e.Enable;
        }

        private void contextMenu_NoChanceToPassStopCriteriaEnableChanged(object sender, EnableChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.AcceptanceCriteriaOverall.StopWhenNoChanceToPass = e.Enable;
        }

        /// <summary>
        /// For the acceptance-criteria handlers, a CustomValue of double.MinValue means the event
        /// carries no new number. Only the enable flag is stored then, and it is always written
        /// whenever the config is found.
        /// </summary>
        private void contextMenu_PercentPassedEveryOctaveChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
            {
                // Percentages are stored as int through truncation, so 79.9 is stored as 79.
                if (e.CustomValue != double.MinValue)
                    button.AcceptanceCriteriaOverall.PercentPassedEachOctave = (int)e.CustomValue;
                button.AcceptanceCriteriaOverall.PercentPassedEachOctaveEnabled = e.Enable;
            }
        }

        private void contextMenu_PercentPassedAllFrequenciesChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
            {
                if (e.CustomValue != double.MinValue)
                    button.AcceptanceCriteriaOverall.PercentPassedAllFrequencies = (int)e.CustomValue;
                button.AcceptanceCriteriaOverall.PercentPassedAllFrequenciesEnabled = e.Enable;
            }
        }

        /// <summary>
        /// The standard-deviation limit is rounded to one decimal place before it is stored, so
        /// 2.46 becomes 2.5. The other double criteria are stored unrounded.
        /// </summary>
        private void contextMenu_SNRatioStdDevChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
            {
                if (e.CustomValue != double.MinValue)
                    button.AcceptanceCriteriaPoint.SNRatioStdDev = System.Math.Round(e.CustomValue, 1);
                button.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation = e.Enable;
            }
        }

        private void contextMenu_SNRatioChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
            {
                if (e.CustomValue != double.MinValue)
                    button.AcceptanceCriteriaPoint.SNRatio = e.CustomValue;
                button.AcceptanceCriteriaPoint.SNRatioEvaluation = e.Enable;
            }
        }

        private void contextMenu_AbsoluteDpAmplitudeChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
            {
                if (e.CustomValue != double.MinValue)
                    button.AcceptanceCriteriaPoint.AbsoluteDpAmplitude = e.CustomValue;
                button.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation = e.Enable;
            }
        }

        /// <summary>
        /// Levels come from the menu as int and are stored without any range check.
        /// </summary>
        private void contextMenu_L1LevelChanged(object sender, LevelChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.L1 = e.Level;
        }

        private void contextMenu_L2LevelChanged(object sender, LevelChangedEventArgs e)
        {
            DpOaeButtonConfig button = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (button != null)
                button.L2 = e.Level;
        }

        /// <summary>
        /// The title is written through the ButtonConfig base type. The new title reaches the
        /// button face only through ConfigurationPropertyListChanged, not from this handler.
        /// </summary>
        private void contextMenu_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            DpOaeButtonConfig buttonConfig = dpOaeMeasurementOptions.DpOaeButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
                ((ButtonConfig)buttonConfig).Title = e.Title;
        }
        #endregion Context menu code

        #region Cri controls
        /// <summary>
        /// curveId is the 0-based button index, and it is sent unchanged as the measurement's id.
        /// </summary>
        private void StartMeasurement(int curveId)
        {
            // The same button starts a measurement when the device is connected and stops the
            // running one in any other state (only its button stays enabled then).
            if (DeviceState == DeviceState.Connected)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement begin curveid: {0} DeviceState: {1} ", curveId, DeviceState.ToString()));
                commands.Execute(new CommandDescriptor(CommandId.StartMeasurementById, curveId, true));
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement end curveid: {0} DeviceState: {1} ", curveId, DeviceState.ToString()));
            }
            else
            {
                commands.Execute(new CommandDescriptor(CommandId.StopCommand));
            }
        }

        /// <summary>
        /// A sequence run starts only in the Connected state. In any other state the click does
        /// nothing, with no stop as StartMeasurement would send.
        /// </summary>
        private void StartSequenceMeasurement()
        {
            if (DeviceState == DeviceState.Connected)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement begin: DeviceState: {0} ", DeviceState.ToString()));
                commands.Execute(new CommandDescriptor(CommandId.StartSequencedMeasurement));
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement end:  DeviceState: {0} ", DeviceState.ToString()));
            }
        }

        /// <summary>
        /// Check whether the InformationPanel can be hidden
        /// </summary>
        private bool HideInformationPanel()
        {
            // Returns false only when the panel is visible and at least one button's menu is open.
            // A hidden panel, or a visible one with every menu closed, gives true, and so lets the
            // caller hide the panel.
            bool informationPanelVisible = true;
            if (DpInformationPanelTextVisibility == System.Windows.Visibility.Visible)
            {
                for (int i = 0; i < measureButtons.Count; i++)
                {
                    if (((DpOaeContextMenu)measureButtons[i].CustomContextMenu).IsOpen)
                    {
                        informationPanelVisible = false;
                        break;
                    }
                }
            }
            return informationPanelVisible;
        }
        /// <summary>
        /// Requests the ear opposite to SelectedEar. Any value other than Left leads to Left, and
        /// SelectedEar itself stays unchanged here.
        /// </summary>
        private void earSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            Ear earToMeasure;
            if (SelectedEar == Ear.Left)
            {
                earToMeasure = Ear.Right;   // Switch to other ear
            }
            else
            {
                earToMeasure = Ear.Left;   // Switch to other ear
            }

            // When nobody is subscribed, the click has no effect.
            if (CurrentMeasurementEar_Changed != null)
            {
                CurrentMeasurementEar_Changed(this, new EventArgs<Ear>(earToMeasure));
            }
        }

        /// <summary>
        /// This one button either resumes a paused measurement or stops a running one, depending on
        /// DeviceState. In every other state it sends nothing.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            // if paused, and resume should be made ...
            if (DeviceState == DeviceState.Paused)
            {
                commands.Execute(new CommandDescriptor(CommandId.PauseResumeMeasurement, -1));
            }
            else if (DeviceState == DeviceState.Measuring)
            {
                //stop measurement
                commands.Execute(new CommandDescriptor(CommandId.StopMeasurement, -1));
            }
        }
        /// <summary>
        /// Opens the probe fit dialog in its stand-alone context. This works whatever the device
        /// state is.
        /// </summary>
        private void ProbeFit_Click(object sender, RoutedEventArgs e)
        {
            commands.Execute(new CommandDescriptor(CommandId.LaunchProbeFitDialog, ProbeFitLaunchContext.StandAlone));
        }
        private void buttonSequence1_Click(object sender, EventArgs e)
        {
            StartSequenceMeasurement();
        }

        /// <summary>
        /// Applies a new device status to the buttons and panel. curveIdForOngoingMeasurement is
        /// the 0-based index of the running button, or -1 for none. Indexes outside 0 to 5 other
        /// than -1 throw when they are used. Initialize must have run before this is called.
        /// </summary>
        public void UpdateWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, int curveIdForOngoingMeasurement)
        {
            DeviceState = deviceState;
            // Setting DeviceInfo recomputes Capable, and the switch below depends on that result,
            // so this assignment has to come before the capability check.
            DeviceInfo = deviceInfo;
            // A local copy is used so the switch can be forced to Disconnected without changing
            // the DeviceState property.
            DeviceState deviceStateLocal = deviceState;

            // A device without the DpOae capability is handled as Disconnected (Idle here), so all measure buttons are
            // disabled and the information panel is hidden. This happens whatever state the device
            // reports. DeviceState itself still holds the reported value.
            if (!Capable)
                deviceStateLocal = DeviceState.Disconnected;

            // Each case sets button enablement, the stop marks and panel visibility. States that
            // have no case here leave the buttons and the panel as they are.
            switch (deviceStateLocal)
            {
                case DeviceState.Connected:
                    for (int i = 0; i < measureButtons.Count; i++)
                    {
                        measureButtons[i].MainButtonEnabled = true;
                    }
                    // With -1, every button loses its stop mark. With a real index, only that
                    // button loses its mark and has its progress reset to 0; the other buttons'
                    // marks and progress are left untouched.
                    if(curveIdForOngoingMeasurement == -1)
                    {
                        for (int i = 0; i < measureButtons.Count; i++)
                        {
                            measureButtons[i].ShowStopSymbol = false;
                        }
                    }
                    else
                    {
                        measureButtons[curveIdForOngoingMeasurement].ShowStopSymbol = false;
                        measureButtons[curveIdForOngoingMeasurement].Progress = 0;
                    }

                    // Connected always hides the panel, even if a context menu is still open.
                    DpInformationPanelTextVisibility = System.Windows.Visibility.Hidden;
                    break;
                // Measuring and Paused behave the same way: only the running button stays enabled,
                // so it can serve as the stop button, and it shows the stop mark. The other
                // buttons are disabled, but their stop marks are not cleared.
                case DeviceState.Measuring:
                case DeviceState.Paused:
                    for (int i = 0; i < measureButtons.Count; i++)
                    {
                        if (curveIdForOngoingMeasurement == i)
                        {
                            this.measureButtons[i].MainButtonEnabled = true;
                            this.measureButtons[i].ShowStopSymbol = true;
                        }
                        else
                        {
                            this.measureButtons[i].MainButtonEnabled = false;
                        }
                    }
                    // This forced update bypasses the Connected-or-Idle gate, so the panel shows
                    // the running button's settings during Measuring and Paused.
                    UpdateInformationPanel(curveIdForOngoingMeasurement, true);
                    break;
                // (This generation's Idle, no usable device, is 461's Disconnected: 461's Idle is Connected.)
                case DeviceState.Disconnected:
                // MeasureComplete shares this branch, so every button stays disabled and the panel
                // stays hidden until a Connected state arrives.
                case DeviceState.MeasureComplete:
                    for (int i = 0; i < measureButtons.Count; i++)
                    {
                        this.measureButtons[i].MainButtonEnabled = false;
                    }

                    DpInformationPanelTextVisibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the progress value of the running button. The index is 0-based and must name one of
        /// the six buttons, and the percentage is passed on as a double without clamping.
        /// </summary>
        public void UpdateWithProgress(int curveIdForOngoingMeasurement, int percentProgress)
        {
            this.measureButtons[curveIdForOngoingMeasurement].Progress = (double)percentProgress;
        }
        #endregion Cri controls
    }
}
