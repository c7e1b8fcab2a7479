/*
 * Code-behind for a WPF panel of six DP-IO measurement buttons, each a ButtonGroup with its own
 * DpIoContextMenu, plus ear selection, pause, probe-fit and sequence controls. Initialize stores
 * the command sink and the measurement options, then builds the six groups and makes their
 * collection the DataContext; nearly every later call indexes that collection, so Initialize must
 * run first. Edits made in a context menu are written into the matching DpIoButtonConfig, while
 * ConfigurationPropertyListChanged pushes configuration changes back onto the button and its menu.
 * Button clicks become CommandDescriptor objects passed to Commands.Execute, and
 * UpdateWithDeviceState and UpdateWithProgress let the host enable buttons, show stop symbols, set
 * progress and fill an information panel held in the DpInformationPanel properties.
 */
namespace BriteMex.Plugin.Oae.UI.DpIo
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Utility;
    using Color = System.Drawing.Color;
    using SweepDirection = BriteMex.Plugin.Oae.Common.Types.SweepDirection;

    /// <summary>
    /// Interaction logic for DpIoControlPanel.xaml.
    /// </summary>
    public partial class DpIoControlPanel
    {
        /// <summary>
        /// The <see cref="Capable"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CapableProperty = System.Windows.DependencyProperty.Register("Capable", typeof(bool), typeof(DpIoControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// The <see cref="Demo"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DemoProperty = System.Windows.DependencyProperty.Register("Demo", typeof(bool), typeof(DpIoControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// The <see cref="DeviceState"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DeviceStateProperty = System.Windows.DependencyProperty.Register("DeviceState", typeof(DeviceState), typeof(DpIoControlPanel), new UIPropertyMetadata(DeviceState.Connected));

        /// <summary>
        /// The <see cref="SelectedEar"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SelectedEarProperty = System.Windows.DependencyProperty.Register("SelectedEar", typeof(Ear), typeof(DpIoControlPanel), new UIPropertyMetadata(default(Ear)));

        /// <summary>
        /// The <see cref="ActiveInSequence"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ActiveInSequenceProperty = System.Windows.DependencyProperty.Register("ActiveInSequence", typeof(bool), typeof(DpIoControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// The <see cref="DpInformationPanelL1Min"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL1MinProperty = DependencyProperty.Register("DpInformationPanelL1Min", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelL1Max"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL1MaxProperty = DependencyProperty.Register("DpInformationPanelL1Max", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelL1Stepsize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL1StepsizeProperty = DependencyProperty.Register("DpInformationPanelL1Stepsize", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelL2Min"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL2MinProperty = DependencyProperty.Register("DpInformationPanelL2Min", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelL2Max"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL2MaxProperty = DependencyProperty.Register("DpInformationPanelL2Max", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelL2Stepsize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelL2StepsizeProperty = DependencyProperty.Register("DpInformationPanelL2Stepsize", typeof(int), typeof(DpIoControlPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// The <see cref="DpInformationPanelF2Frequency"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelF2FrequencyProperty = DependencyProperty.Register("DpInformationPanelF2Frequency", typeof(double), typeof(DpIoControlPanel), new UIPropertyMetadata(0d));
        
        /// <summary>
        /// The <see cref="DpInformationPanelTextVisibility"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DpInformationPanelTextVisibilityProperty = DependencyProperty.Register("DpInformationPanelTextVisibility", typeof(Visibility), typeof(DpIoControlPanel), new UIPropertyMetadata(Visibility.Hidden));
        
        /// <summary>
        /// The six button groups in button order. Position i holds the group whose ButtonNo is i +
        /// 1 and whose context menu has MeasureButtonIndex i, and the same i selects the
        /// DpIoButtonConfig, the curve color key and the curve id, so every index-based helper
        /// relies on this order. The field is null until Initialize runs.
        /// </summary>
        private ObservableCollection<ButtonGroup> measureButtons;
        /// <summary>
        /// Per-button settings. The context menu and sequence checkbox handlers write into them,
        /// while UpdateInformationPanel and UpdateButtonWithMeasurementOptions read from them.
        /// </summary>
        private DpIoMeasurementOptions dpIoMeasurementOptions;
        private OaeMeasurementOptions oaeMeasurementOptions;
        /// <summary>
        /// Sink for every command the panel issues: measurement start and stop, pause and continue,
        /// probe fit, sequence play and settings copy.
        /// </summary>
        private Commands commands;
        /// <summary>
        /// Backing field of the private DeviceInfo property; it is written only through that
        /// property so that Capable and Demo are recomputed with it.
        /// </summary>
        private DeviceInfo deviceInfo;

        /// <summary>
        /// Event raised when the selected measurement ear changes.
        /// </summary>
        internal event EventHandler<EventArgs<Ear>> CurrentMeasurementEar_Changed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoControlPanel"/> class.
        /// </summary>
        public DpIoControlPanel()
        {
            // Builds the XAML-declared elements such as MainStackPanel; the measure buttons are
            // created later, in Initialize.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="dpIoControlCommands">The commands.</param>
        /// <param name="dpIoMeasurementOptions">The measurement options.</param>
        /// <param name="curveColors">Curve colors.</param>
        /// <param name="oaeMeasurementOptions">Measurement options for source and gain control.</param>
        /// <param name="deviceState">The device state.</param>
        /// <param name="ear">The ear.</param>
        public void Initialize(Commands dpIoControlCommands, DpIoMeasurementOptions dpIoMeasurementOptions, Dictionary<int, SerializableColor> curveColors, OaeMeasurementOptions oaeMeasurementOptions, DeviceState deviceState, Ear ear)
        {
            // The options must be stored before InitializeMeasureButtons runs, because each new
            // button reads its title, levels and criteria from dpIoMeasurementOptions through
            // UpdateButtonWithMeasurementOptions.
            this.commands = dpIoControlCommands;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.dpIoMeasurementOptions = dpIoMeasurementOptions;
            // The DeviceState setter is private, so this call and UpdateWithDeviceState are the
            // only places the state is written; the hover, click and pause handlers all branch on
            // it.
            this.DeviceState = deviceState;
            this.SelectedEar = ear;
            // curveColors must hold the keys 0 to 5, since each button reads the entry at its
            // ButtonNo minus one; a missing key throws KeyNotFoundException from the dictionary
            // indexer.
            this.InitializeMeasureButtons(curveColors);
        }

        /// <summary>
        /// Builds six button groups with the same sequence of steps: add the group to the
        /// collection, attach its own click and sequence handlers plus the shared hover handlers,
        /// set ButtonNo, attach a context menu, then apply its curve color and stored settings.
        /// </summary>
        private void InitializeMeasureButtons(Dictionary<int, SerializableColor> curveColors)
        {
            this.measureButtons = new ObservableCollection<ButtonGroup>();
            ButtonGroup buttonGroup1 = new ButtonGroup();
            // The group is added first because SetbuttonColor and the other setters find a button
            // by its position in measureButtons, which must already hold it.
            this.measureButtons.Add(buttonGroup1);

            buttonGroup1.MainButtonClicked += this.buttonGroup1_MainButtonClicked;
            buttonGroup1.SequenceCheckboxClicked += this.buttonGroup1_SequenceCheckboxClicked;
            buttonGroup1.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup1.MouseLeave += this.buttonGroup_MouseLeave;
            // ButtonNo is one-based while every helper index is zero-based; the hover and
            // menu-opening handlers convert with ButtonNo - 1, so ButtonNo must stay equal to the
            // position plus one.
            buttonGroup1.ButtonNo = 1;
            // The context menu must exist before UpdateButtonWithMeasurementOptions runs, because
            // the setters it calls cast CustomContextMenu to DpIoContextMenu and call into it.
            this.AddMeasureButtonContextMenu(buttonGroup1, 0);
            // Key 0 of curveColors colors button 1; in the same way key 5 colors button 6.
            this.SetbuttonColor(0, (Color)curveColors[buttonGroup1.ButtonNo - 1]);
            // Copies the title, sequence flag, sweep direction, acceptance criteria, levels and
            // frequency of config 0 onto this button and its menu.
            this.UpdateButtonWithMeasurementOptions(0);

            // Buttons 2 to 6 repeat the steps of button 1, each with its own click and sequence
            // handlers and with indexes 1 to 5.
            ButtonGroup buttonGroup2 = new ButtonGroup();
            this.measureButtons.Add(buttonGroup2);
            buttonGroup2.MainButtonClicked += this.buttonGroup2_MainButtonClicked;
            buttonGroup2.SequenceCheckboxClicked += this.buttonGroup2_SequenceCheckboxClicked;
            buttonGroup2.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup2.MouseLeave += this.buttonGroup_MouseLeave;
            buttonGroup2.ButtonNo = 2;
            this.AddMeasureButtonContextMenu(buttonGroup2, 1);
            this.SetbuttonColor(1, (Color)curveColors[buttonGroup2.ButtonNo - 1]);
            this.UpdateButtonWithMeasurementOptions(1);

            ButtonGroup buttonGroup3 = new ButtonGroup();
            this.measureButtons.Add(buttonGroup3);
            buttonGroup3.MainButtonClicked += this.buttonGroup3_MainButtonClicked;
            buttonGroup3.SequenceCheckboxClicked += this.buttonGroup3_SequenceCheckboxClicked;
            buttonGroup3.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup3.MouseLeave += this.buttonGroup_MouseLeave;
            buttonGroup3.ButtonNo = 3;
            this.AddMeasureButtonContextMenu(buttonGroup3, 2);
            this.SetbuttonColor(2, (Color)curveColors[buttonGroup3.ButtonNo - 1]);
            this.UpdateButtonWithMeasurementOptions(2);

            ButtonGroup buttonGroup4 = new ButtonGroup();
            this.measureButtons.Add(buttonGroup4);
            buttonGroup4.MainButtonClicked += this.buttonGroup4_MainButtonClicked;
            buttonGroup4.SequenceCheckboxClicked += this.buttonGroup4_SequenceCheckboxClicked;
            buttonGroup4.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup4.MouseLeave += this.buttonGroup_MouseLeave;
            buttonGroup4.ButtonNo = 4;
            this.AddMeasureButtonContextMenu(buttonGroup4, 3);
            this.SetbuttonColor(3, (Color)curveColors[buttonGroup4.ButtonNo - 1]);
            this.UpdateButtonWithMeasurementOptions(3);

            ButtonGroup buttonGroup5 = new ButtonGroup();
            this.measureButtons.Add(buttonGroup5);
            buttonGroup5.MainButtonClicked += this.buttonGroup5_MainButtonClicked;
            buttonGroup5.SequenceCheckboxClicked += this.buttonGroup5_SequenceCheckboxClicked;
            buttonGroup5.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup5.MouseLeave += this.buttonGroup_MouseLeave;
            buttonGroup5.ButtonNo = 5;
            this.AddMeasureButtonContextMenu(buttonGroup5, 4);
            this.SetbuttonColor(4, (Color)curveColors[buttonGroup5.ButtonNo - 1]);
            this.UpdateButtonWithMeasurementOptions(4);

            ButtonGroup buttonGroup6 = new ButtonGroup();
            this.measureButtons.Add(buttonGroup6);
            buttonGroup6.MainButtonClicked += this.buttonGroup6_MainButtonClicked;
            buttonGroup6.SequenceCheckboxClicked += this.buttonGroup6_SequenceCheckboxClicked;
            buttonGroup6.MouseEnter += this.buttonGroup_MouseEnter;
            buttonGroup6.MouseLeave += this.buttonGroup_MouseLeave;
            buttonGroup6.ButtonNo = 6;
            this.AddMeasureButtonContextMenu(buttonGroup6, 5);
            this.SetbuttonColor(5, (Color)curveColors[buttonGroup6.ButtonNo - 1]);
            this.UpdateButtonWithMeasurementOptions(5);

            // Exposes the six populated groups to data binding as the panel's DataContext.
            this.DataContext = this.measureButtons;
        }

        /// <summary>
        /// Hides the information panel when the pointer leaves a button, unless that button's
        /// context menu is open, in which case the panel stays visible while the button is being
        /// edited. It only acts in Connected or Disconnected; while Measuring or Paused the panel
        /// keeps what UpdateWithDeviceState put there.
        /// </summary>
        private void buttonGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DeviceState == DeviceState.Connected || this.DeviceState == DeviceState.Disconnected)
            {
                if ((sender as ButtonGroup).CustomContextMenu.IsOpen)
                {
                    this.DpInformationPanelTextVisibility = Visibility.Visible;
                }
                else
                {
                    this.DpInformationPanelTextVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Shows the hovered button's settings in the information panel, under the same Connected
        /// or Disconnected restriction as the leave handler.
        /// </summary>
        private void buttonGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.DeviceState == DeviceState.Connected || this.DeviceState == DeviceState.Disconnected)
            {
                ButtonGroup buttonGroup = (ButtonGroup)sender;
                this.UpdateInformationPanel(buttonGroup.ButtonNo - 1, false);
            }
        }

        /// <summary>
        /// Copies the L1 and L2 ranges, steps and F2 frequency of one button's config into the
        /// panel properties and makes the panel visible. Without forceUpdate this only happens in
        /// Connected or Disconnected; UpdateWithDeviceState passes true so the running
        /// measurement's settings show while Measuring or Paused.
        /// </summary>
        private void UpdateInformationPanel(int buttonIndex, bool forceUpdate = false)
        {
            if ((this.DeviceState == DeviceState.Connected || this.DeviceState == DeviceState.Disconnected) || forceUpdate)
            {
                // buttonIndex is zero-based; hovering button 3, for example, arrives here as index
                // 2.
                DpIoButtonConfig dpIoButtonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection.GetButtonConfig(buttonIndex);
                this.DpInformationPanelL1Min = dpIoButtonConfig.L1Minimum;
                this.DpInformationPanelL1Max = dpIoButtonConfig.L1Maximum;
                this.DpInformationPanelL1Stepsize = dpIoButtonConfig.L1Step;
                this.DpInformationPanelL2Min = dpIoButtonConfig.L2Minimum;
                this.DpInformationPanelL2Max = dpIoButtonConfig.L2Maximum;
                this.DpInformationPanelL2Stepsize = dpIoButtonConfig.L2Step;
                this.DpInformationPanelF2Frequency = dpIoButtonConfig.Frequency;
                this.DpInformationPanelTextVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Pushes every stored setting of one button onto its ButtonGroup and DpIoContextMenu,
        /// using the same setters that ConfigurationPropertyListChanged calls for single changes.
        /// </summary>
        private void UpdateButtonWithMeasurementOptions(int measureButtonIndex)
        {
            IDpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection.GetButtonConfig(measureButtonIndex);
            this.SetButtonTitle(measureButtonIndex, buttonConfig.Title);
            // Also recomputes the panel-wide ActiveInSequence flag from the buttons that exist so
            // far; during construction later buttons are not yet in the collection.
            this.SetbuttonActiveInSequence(measureButtonIndex, buttonConfig.ActiveInSequence);
            this.SetButtonSweepDirection(measureButtonIndex, buttonConfig.SweepDirection);
            this.SetButtonAbsoluteDpAmplitude(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitude);
            this.SetButtonAbsoluteDpAmplitudeEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation);
            this.SetButtonSNRatio(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatio);
            this.SetButtonSNRatioEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioEvaluation);
            this.SetButtonSNRatioStdDev(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDev);
            this.SetButtonSNRatioStdDevEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation);
            this.SetButtonPassAtFrequencyStopCriteriaEnable(measureButtonIndex, buttonConfig.AcceptanceCriteriaPoint.StopWhenPointAccepted);
            // The level, step and frequency setters also refresh the information panel, but only
            // while it is visible.
            this.SetButtonL1MaximumLevel(measureButtonIndex, buttonConfig.L1Maximum);
            this.SetButtonL1MinimumLevel(measureButtonIndex, buttonConfig.L1Minimum);
            this.SetButtonL1Step(measureButtonIndex, buttonConfig.L1Step);
            this.SetButtonL2MaximumLevel(measureButtonIndex, buttonConfig.L2Maximum);
            this.SetButtonL2MinimumLevel(measureButtonIndex, buttonConfig.L2Minimum);
            this.SetButtonL2Step(measureButtonIndex, buttonConfig.L2Step);
            this.SetButtonF2Frequency(measureButtonIndex, buttonConfig.Frequency);
        }

        /// <summary>
        /// Configuration property changed.
        /// </summary>
        /// <param name="configurationChangedList">Configuration properties changed.</param>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            // Applies each changed configuration entry to the button it concerns. Curve color ids
            // map to fixed buttons 0 to 5, while all other handled ids use config.Index as the
            // zero-based button index. NewValue is cast to the type each setter takes, so an entry
            // carrying another type throws InvalidCastException. Ids without a case are passed
            // over.
            foreach (ConfigPropertyInfo config in configurationChangedList)
            {
                // Index is read for every entry but only the non-color cases use it.
                int index = config.Index;
                switch (config.ConfigurationId)
                {
                    // A Curve3Color change, for example, recolors index 2, the third button,
                    // whatever Index holds.
                    case ConfigurationId.Curve1Color:
                        this.SetbuttonColor(0, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.Curve2Color:
                        this.SetbuttonColor(1, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.Curve3Color:
                        this.SetbuttonColor(2, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.Curve4Color:
                        this.SetbuttonColor(3, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.Curve5Color:
                        this.SetbuttonColor(4, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.Curve6Color:
                        this.SetbuttonColor(5, (Color)(SerializableColor)config.NewValue);
                        break;
                    case ConfigurationId.DpIoActiveInSequence:
                        // Routed through SetbuttonActiveInSequence so the panel-wide
                        // ActiveInSequence flag is recomputed as well.
                        this.SetbuttonActiveInSequence(index, (bool)config.NewValue);
                        break;
                    case ConfigurationId.DpIoButtonTitle:
                        this.SetButtonTitle(index, (string)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementSweepDirection:
                        this.SetButtonSweepDirection(index, (SweepDirection)config.NewValue);
                        break;
                    case ConfigurationId.incorporateAbsoluteAmplitudeEvaluationDpIo:
                        this.SetButtonAbsoluteDpAmplitudeEnable(index, (bool)config.NewValue);
                        break;
                    case ConfigurationId.incorporateAbsoluteAmplitudeDpIo:
                        this.SetButtonAbsoluteDpAmplitude(index, (double)config.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioEvaluationDpIo:
                        this.SetButtonSNRatioEnable(index, (bool)config.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioDpIo:
                        this.SetButtonSNRatio(index, (double)config.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioStdDevEvaluationDpIo:
                        this.SetButtonSNRatioStdDevEnable(index, (bool)config.NewValue);
                        break;
                    case ConfigurationId.incorporateSNRatioStdDevDpIo:
                        this.SetButtonSNRatioStdDev(index, (double)config.NewValue);
                        break;
                    case ConfigurationId.stopWhenPointAcceptedDpIo:
                        this.SetButtonPassAtFrequencyStopCriteriaEnable(index, (bool)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL1Maximum:
                        this.SetButtonL1MaximumLevel(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL1Minimum:
                        this.SetButtonL1MinimumLevel(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL1Step:
                        this.SetButtonL1Step(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL2Maximum:
                        this.SetButtonL2MaximumLevel(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL2Minimum:
                        this.SetButtonL2MinimumLevel(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementL2Step:
                        this.SetButtonL2Step(index, (int)config.NewValue);
                        break;
                    case ConfigurationId.MeasurementFrequency:
                        this.SetButtonF2Frequency(index, (double)config.NewValue);
                        break;
                }
            }
        }

        private void SetbuttonColor(int measureButtonIndex, Color color)
        {
            // Only R, G and B are copied into the WPF brush; FromRgb sets full alpha, so any
            // transparency in the System.Drawing color is dropped.
            this.measureButtons[measureButtonIndex].ExpandButtonColor = new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }

        private void SetButtonTitle(int measureButtonIndex, string title)
        {
            // The title is written both to the button face and to its context menu so the two show
            // the same text.
            this.measureButtons[measureButtonIndex].ButtonTitle = title;
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedButtonTitle(title);
        }

        private void SetbuttonActiveInSequence(int measureButtonIndex, bool activeInSequence)
        {
            // The panel-wide flag is true while at least one button is checked; unchecking the
            // last checked button, for example, turns it false.
            this.measureButtons[measureButtonIndex].SequenceIsChecked = activeInSequence;
            this.ActiveInSequence = this.IsAnySequenceCheckBoxChecked();
        }

        /// <summary>
        /// Returns true at the first group with SequenceIsChecked and false when none is checked,
        /// which includes an empty collection.
        /// </summary>
        private bool IsAnySequenceCheckBoxChecked()
        {
            foreach (ButtonGroup buttonGroup in this.measureButtons)
            {
                if (buttonGroup.SequenceIsChecked)
                {
                    return true;
                }
            }

            return false;
        }
      
        /// <summary>
        /// The sweep direction and acceptance-criteria setters below only update the button's
        /// context menu.
        /// </summary>
        private void SetButtonSweepDirection(int measureButtonIndex, SweepDirection sweepDirection)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedSweepDirection(sweepDirection);
        }

        private void SetButtonAbsoluteDpAmplitude(int measureButtonIndex, double absoluteDpAmplitude)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedAbsoluteDpAmplitude(absoluteDpAmplitude);
        }

        private void SetButtonAbsoluteDpAmplitudeEnable(int measureButtonIndex, bool enable)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedAbsoluteDpAmplitudeEnable(enable);
        }

        private void SetButtonSNRatio(int measureButtonIndex, double snRatio)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedSNRatio(snRatio);
        }

        private void SetButtonSNRatioEnable(int measureButtonIndex, bool enable)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedSNRatioEnable(enable);
        }

        private void SetButtonSNRatioStdDev(int measureButtonIndex, double snRatio)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedSNRatioStdDev(snRatio);
        }

        private void SetButtonSNRatioStdDevEnable(int measureButtonIndex, bool enable)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedSNRatioStdDevEnable(enable);
        }

        private void SetButtonPassAtFrequencyStopCriteriaEnable(int measureButtonIndex, bool enable)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedPassAtFrequencyStopCriteriaEnable(enable);
        }

        private void SetButtonL1MinimumLevel(int measureButtonIndex, int l1MinimumLevel)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL1MinimumLevel(l1MinimumLevel);
            // The panel fields are refreshed only while the panel is visible; when it is hidden,
            // the next UpdateInformationPanel call reads the stored config instead.
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL1Min = l1MinimumLevel;
            }
        }

        private void SetButtonL1MaximumLevel(int measureButtonIndex, int l1MaximumLevel)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL1MaximumLevel(l1MaximumLevel);
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL1Max = l1MaximumLevel;
            }
        }

        private void SetButtonL1Step(int measureButtonIndex, int l1Step)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL1Step(l1Step);
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL1Stepsize = l1Step;
            }
        }

        private void SetButtonL2MinimumLevel(int measureButtonIndex, int l2MinimumLevel)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL2MinimumLevel(l2MinimumLevel);
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL2Min = l2MinimumLevel;
            }
        }

        private void SetButtonL2MaximumLevel(int measureButtonIndex, int l2MaximumLevel)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL2MaximumLevel(l2MaximumLevel);
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL2Max = l2MaximumLevel;
            }
        }

        private void SetButtonL2Step(int measureButtonIndex, int l2Step)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedL2Step(l2Step);
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelL2Stepsize = l2Step;
            }
        }
  
        private void SetButtonF2Frequency(int measureButtonIndex, double frequency)
        {
            (this.measureButtons[measureButtonIndex].CustomContextMenu as DpIoContextMenu).UpdateSelectedF2Frequency(frequency);
            // Same rule as the level setters: while the panel is hidden the frequency is left for
            // UpdateInformationPanel to read later.
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                this.DpInformationPanelF2Frequency = frequency;
            }
        }

        // one event handler for each button.
  
        private void buttonGroup1_MainButtonClicked(object sender, EventArgs e)
        {
            // Index 0 is also the curve id handed to the measurement command.
            this.StartMeasurement(0);
        }

        /// <summary>
        /// Writes the negation of the event value into button 1's stored config. The checkbox shown
        /// on the button is set by SetbuttonActiveInSequence from configuration, not by this
        /// handler.
        /// </summary>
        private void buttonGroup1_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton1.ActiveInSequence = !e.Value;
        }

        /// <summary>
        /// Buttons 2 to 6 follow the same pattern, using indexes 1 to 5 and DpIoButton2 to
        /// DpIoButton6.
        /// </summary>
        private void buttonGroup2_MainButtonClicked(object sender, EventArgs e)
        {
            this.StartMeasurement(1);
        }

        private void buttonGroup2_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton2.ActiveInSequence = !e.Value;
        }

        private void buttonGroup3_MainButtonClicked(object sender, EventArgs e)
        {
            this.StartMeasurement(2);
        }

        private void buttonGroup3_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton3.ActiveInSequence = !e.Value;
        }

        private void buttonGroup4_MainButtonClicked(object sender, EventArgs e)
        {
            this.StartMeasurement(3);
        }

        private void buttonGroup4_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton4.ActiveInSequence = !e.Value;
        }

        private void buttonGroup5_MainButtonClicked(object sender, EventArgs e)
        {
            this.StartMeasurement(4);
        }

        private void buttonGroup5_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton5.ActiveInSequence = !e.Value;
        }

        private void buttonGroup6_MainButtonClicked(object sender, EventArgs e)
        {
            this.StartMeasurement(5);
        }

        private void buttonGroup6_SequenceCheckboxClicked(object sender, EventArgs<bool> e)
        {
            this.dpIoMeasurementOptions.DpIoButtonCollection.DpIoButton6.ActiveInSequence = !e.Value;
        }

        /// <summary>
        /// Creates one DpIoContextMenu per button and subscribes handlers shared by all menus.
        /// Those handlers find the target config through the MeasureButtonIndex carried in each
        /// event's arguments, so the index assigned here is what ties menu edits to the right
        /// button.
        /// </summary>
        private void AddMeasureButtonContextMenu(ButtonGroup button, int measureButtonIndex)
        {
            DpIoContextMenu customContextMenu = new DpIoContextMenu();
            customContextMenu.TitleChanged += this.contextMenu_TitleChanged;
            customContextMenu.FrequencyChanged += this.contextMenu_FrequencyChanged;
            customContextMenu.AbsoluteDpAmplitudeChanged += this.contextMenu_AbsoluteDpAmplitudeChanged;
            customContextMenu.SNRatioChanged += this.contextMenu_SNRatioChanged;
            customContextMenu.SNRatioStdDevChanged += this.contextMenu_SNRatioStdDevChanged;
            customContextMenu.PassAtFrequencyStopCriteriaEnableChanged += this.contextMenu_PassAtFrequencyStopCriteriaEnableChanged;
            customContextMenu.SweepDirectionChanged += this.contextMenu_SweepDirectionChanged;
            customContextMenu.LevelSelectionChanged += this.contextMenu_LevelSelectionChanged;
            customContextMenu.MeasureButtonIndex = measureButtonIndex;
            button.CustomContextMenu = customContextMenu;
            // Opening and closing are handled on the button, while Closed is handled on the menu
            // itself; both close paths decide through HideInformationPanel whether to hide the
            // panel.
            button.ContextMenuOpening += this.button_ContextMenuOpening;
            button.ContextMenuClosing += this.button_ContextMenuClosing;
            button.CustomContextMenu.Closed += this.button_ContextMenuClosed;

            customContextMenu.UseCopyToChanged += this.contextMenu_UseCopyToChanged;
            customContextMenu.CopyToMenuItem.ToogleTheSourceItem(measureButtonIndex);
        }

        /// <summary>
        /// Copies one button's settings to every button checked in the copy-to submenu by issuing
        /// CopyDpIoOnOrOffSettings with a tuple of the source index from the event and the array of
        /// checked indexes. A sender that is not a DpIoContextMenu is ignored, and nothing is
        /// copied when no target is checked.
        /// </summary>
        private void contextMenu_UseCopyToChanged(object sender, EnableChangedEventArgs e)
        {
            DpIoContextMenu dpIoContextMenu = sender as DpIoContextMenu;
            if (dpIoContextMenu == null)
            {
                return;
            }

            int[] copyToMenuItemsChecked = dpIoContextMenu.CopyToMenuItem.GetCheckedButtonIndex();
            // The submenu is closed whether or not any target is checked.
            dpIoContextMenu.CopyToMenuItem.IsSubmenuOpen = false;
            if (copyToMenuItemsChecked.Count() > 0)
            {
                // Builds a tab-separated list used only in the trace messages; with two checked
                // targets it becomes a tab, 1, a tab and 2.
                string to = string.Empty;
                for (int i = 0; i < copyToMenuItemsChecked.Count(); i++)
                {
                    to = to + "\t" + (i+1).ToString();
                }

                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} start ", e.MeasureButtonIndex, to.ToString()));
                // The command runs between the two trace lines, so if Execute throws, the end
                // trace is not written and UpdateMenuItemChecked is skipped.
                this.commands.Execute(new CommandDescriptor(CommandId.CopyDpIoOnOrOffSettings, Tuple.Create(e.MeasureButtonIndex, copyToMenuItemsChecked)));
                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} end ", e.MeasureButtonIndex, to.ToString()));
                // UpdateMenuItemChecked runs only after a copy was issued.
                dpIoContextMenu.CopyToMenuItem.UpdateMenuItemChecked();
            }
        }

        /// <summary>
        /// During ContextMenuClosing the closing menu can still report IsOpen, which makes
        /// HideInformationPanel return false and keeps the panel shown; the Closed handler on the
        /// menu repeats the check after it has closed.
        /// </summary>
        private void button_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (this.HideInformationPanel())
            {
                this.DpInformationPanelTextVisibility = Visibility.Hidden;
            }
        }

        private void button_ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            if (this.HideInformationPanel())
            {
                this.DpInformationPanelTextVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Focuses MainStackPanel and centers the menu over it rather than over the clicked button,
        /// then fills the information panel for the clicked button. Outside Connected and
        /// Disconnected the panel keeps what UpdateWithDeviceState set, because forceUpdate stays
        /// false.
        /// </summary>
        private void button_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Keyboard.Focus(this.MainStackPanel);
            (e.Source as ButtonGroup).CustomContextMenu.PlacementTarget = this.MainStackPanel;
            (e.Source as ButtonGroup).CustomContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            ButtonGroup buttonGroup = (ButtonGroup)sender;
            this.UpdateInformationPanel(buttonGroup.ButtonNo - 1);
        }

        /// <summary>
        /// Writes a validated L1 range and step into the button's config; an unvalidated event or a
        /// null config changes nothing. When L2RelativeToL1 is not 999, L2 becomes the L1 range
        /// shifted by that offset with the same step, so L1 30 to 60 step 5 with offset -10 gives
        /// L2 20 to 50 step 5. With 999 the stored L2 values are left as they were.
        /// </summary>
        private void contextMenu_LevelSelectionChanged(object sender, LevelChangedEventArgs e)
        {
            // The indexer takes the zero-based MeasureButtonIndex from the event; the handlers
            // below look up their config the same way.
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null && e.Validated)
            {
                buttonConfig.L1Minimum = e.MinimumLevel;
                buttonConfig.L1Maximum = e.MaximumLevel;
                buttonConfig.L1Step = e.Step;
                if (e.L2RelativeToL1 != 999)
                {
                    buttonConfig.L2Minimum = e.MinimumLevel + e.L2RelativeToL1;
                    buttonConfig.L2Maximum = e.MaximumLevel + e.L2RelativeToL1;
                    buttonConfig.L2Step = e.Step;
                }
            }
        }

        /// <summary>
        /// Stores the F2 frequency as given, with no rounding or range check here.
        /// </summary>
        private void contextMenu_FrequencyChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                buttonConfig.Frequency = e.CustomValue;
            }
        }

        private void contextMenu_SweepDirectionChanged(object sender, SweepDirectionChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                buttonConfig.SweepDirection = e.SweepDirection;
            }
        }

        private void contextMenu_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                buttonConfig.Title = e.Title;
            }
        }

        /// <summary>
        /// A CustomValue equal to Double.MinValue leaves the stored standard deviation untouched
        /// and only the enable flag is written. Other values are rounded to one decimal, so 3.14 is
        /// stored as 3.1; the ratio and amplitude handlers store their values unrounded.
        /// </summary>
        private void contextMenu_SNRatioStdDevChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                if (e.CustomValue != Double.MinValue)
                {
                    buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDev = Math.Round(e.CustomValue, 1);
                }

                buttonConfig.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation = e.Enable;
            }
        }

        /// <summary>
        /// Same rule as the standard deviation handler: the value is written unless it equals
        /// Double.MinValue, and the enable flag is written in every case.
        /// </summary>
        private void contextMenu_SNRatioChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                if (e.CustomValue != Double.MinValue)
                {
                    buttonConfig.AcceptanceCriteriaPoint.SNRatio = e.CustomValue;
                }

                buttonConfig.AcceptanceCriteriaPoint.SNRatioEvaluation = e.Enable;
            }
        }

        /// <summary>
        /// The absolute amplitude follows the same Double.MinValue rule; the evaluation flag is
        /// always taken from e.Enable.
        /// </summary>
        private void contextMenu_AbsoluteDpAmplitudeChanged(object sender, CustomDoubleValueChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                if (e.CustomValue != Double.MinValue)
                {
                    buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitude = e.CustomValue;
                }

                buttonConfig.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation = e.Enable;
            }
        }

        /// <summary>
        /// Only the flag is stored; this event carries no value.
        /// </summary>
        private void contextMenu_PassAtFrequencyStopCriteriaEnableChanged(object sender, EnableChangedEventArgs e)
        {
            DpIoButtonConfig buttonConfig = this.dpIoMeasurementOptions.DpIoButtonCollection[e.MeasureButtonIndex];
            if (buttonConfig != null)
            {
                buttonConfig.AcceptanceCriteriaPoint.StopWhenPointAccepted = e.Enable;
            }
        }

        private void StartMeasurement(int curveId)
        {
            // The same button starts a measurement when the device is connected and stops the
            // running one in any other state (only its button stays enabled then).
            if (this.DeviceState == DeviceState.Connected)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement begin curveid: {0} DeviceState: {1} ", curveId, this.DeviceState.ToString()));
                // curveId is the zero-based button index, so button 1 records curve 0.
                this.commands.Execute(new CommandDescriptor(CommandId.RecordMeasurement, curveId, true));
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement end curveid: {0} DeviceState: {1} ", curveId, this.DeviceState.ToString()));
            }
            else
            {
                // This branch also runs in Disconnected and Outdated, where UpdateWithDeviceState
                // has disabled the buttons.
                this.commands.Execute(new CommandDescriptor(CommandId.StopCommand));
            }
        }

        /// <summary>
        /// Plays the sequence only when Connected; in every other state the click does nothing,
        /// unlike a measure button, which then sends a stop.
        /// </summary>
        private void StartSequenceMeasurement()
        {
            if (this.DeviceState == DeviceState.Connected)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement begin: DeviceState: {0} ",this.DeviceState.ToString()));
                this.commands.Execute(new CommandDescriptor(CommandId.CommandSequencePlay));
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement end:  DeviceState: {0} ", this.DeviceState.ToString()));
            }
        }

        /// <summary>
        /// Returns false only when the panel is visible and at least one button's context menu is
        /// open; a hidden panel always yields true, which leaves it hidden.
        /// </summary>
        private bool HideInformationPanel()
        {
            bool hide = true;
            if (this.DpInformationPanelTextVisibility == Visibility.Visible)
            {
                for (int i = 0; i < this.measureButtons.Count; i++)
                {
                    if ((this.measureButtons[i].CustomContextMenu as DpIoContextMenu).IsOpen)
                    {
                        hide = false;
                        break;
                    }
                }
            }

            return hide;
        }

        /// <summary>
        /// Proposes the other ear by raising CurrentMeasurementEar_Changed: Left gives Right, and
        /// any other value gives Left. SelectedEar itself is not changed here, so a second click
        /// before something sets it raises the same ear again.
        /// </summary>
        private void earSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            Ear ear = Ear.Left;
            if (this.SelectedEar == Ear.Left)
            {
                ear = Ear.Right;
            }
            else
            {
                ear = Ear.Left;
            }

            // When nothing is subscribed the click has no effect.
            if (this.CurrentMeasurementEar_Changed != null)
            {
                this.CurrentMeasurementEar_Changed(this, new EventArgs<Ear>(ear));
            }
        }

        /// <summary>
        /// Pause and continue share this button: Measuring sends Pause, Paused sends Continue with
        /// -1, and every other state ignores the click.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeviceState == DeviceState.Measuring)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.Pause));
            }
            else if (this.DeviceState == DeviceState.Paused)
            {
                this.commands.Execute(new CommandDescriptor(CommandId.Continue, -1));
            }
        }

        private void ProbeFit_Click(object sender, RoutedEventArgs e)
        {
            // Probe fit is requested in the StandAlone context whatever the device state.
            this.commands.Execute(new CommandDescriptor(CommandId.ProbeFit, ProbeFitLaunchContext.StandAlone));
        }
     
        private void buttonSequence1_Click(object sender, EventArgs e)
        {
            this.StartSequenceMeasurement();
        }

        /// <summary>
        /// Gets the device state.
        /// </summary>
        public DeviceState DeviceState
        {
            get
            {
                // Reads the dependency property; before Initialize it holds its registered
                // default, Connected.
                return (DeviceState)this.GetValue(DeviceStateProperty);
            }

            // Private setter, so Initialize and UpdateWithDeviceState are the only writers.
            private set
            {
                this.SetValue(DeviceStateProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is capable of doing DPIO measurements.
        /// </summary>
        public bool Capable
        {
            get
            {
                // False until DeviceInfo is first set by UpdateWithDeviceState.
                return (bool)this.GetValue(CapableProperty);
            }

            private set
            {
                this.SetValue(CapableProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is a demo device.
        /// </summary>
        public bool Demo
        {
            get
            {
                return (bool)this.GetValue(DemoProperty);
            }

            private set
            {
                this.SetValue(DemoProperty, value);
            }
        }

        /// <summary>
        /// Setting device info also recomputes Capable and Demo, so the backing field is written
        /// only here.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            get
            {
                return this.deviceInfo;
            }

            set
            {
                // The value must not be null, since both derived flags read its members.
                this.deviceInfo = value;
                // Capable is true when the DeviceCapability flags include DP;
                // UpdateWithDeviceState treats a device without it as Disconnected.
                this.Capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(
                    this.deviceInfo.DeviceCapability, DeviceCapability.DP);
                // A serial number shorter than three characters marks a demo device, so "12" gives
                // true and "123" gives false.
                this.Demo = this.deviceInfo.SerialNo.Length < 3;
            }
        }

        /// <summary>
        /// Gets selected ear.
        /// </summary>
        public Ear SelectedEar
        {
            get
            {
                return (Ear)this.GetValue(SelectedEarProperty);
            }

            set
            {
                this.SetValue(SelectedEarProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether any measurement commands active in sequence.
        /// </summary>
        public bool ActiveInSequence
        {
            get
            {
                return (bool)this.GetValue(ActiveInSequenceProperty);
            }

            set
            {
                this.SetValue(ActiveInSequenceProperty, value);
            }
        }

        /// <summary>
        /// The DpInformationPanel properties hold the values the information panel shows;
        /// UpdateInformationPanel fills all of them and the level setters refresh single ones while
        /// the panel is visible.
        /// </summary>
        public int DpInformationPanelL1Min
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL1MinProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL1MinProperty, value);
            }
        }

        public int DpInformationPanelL1Max
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL1MaxProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL1MaxProperty, value);
            }
        }

        public int DpInformationPanelL1Stepsize
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL1StepsizeProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL1StepsizeProperty, value);
            }
        }

        public int DpInformationPanelL2Min
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL2MinProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL2MinProperty, value);
            }
        }

        public int DpInformationPanelL2Max
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL2MaxProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL2MaxProperty, value);
            }
        }

        public int DpInformationPanelL2Stepsize
        {
            get
            {
                return (int)this.GetValue(DpInformationPanelL2StepsizeProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelL2StepsizeProperty, value);
            }
        }

        public double DpInformationPanelF2Frequency
        {
            get
            {
                return (double)this.GetValue(DpInformationPanelF2FrequencyProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelF2FrequencyProperty, value);
            }
        }

        /// <summary>
        /// Starts Hidden; Visible while the panel describes a button. The hover handlers, level
        /// setters and HideInformationPanel all test it.
        /// </summary>
        public Visibility DpInformationPanelTextVisibility
        {
            get
            {
                return (Visibility)this.GetValue(DpInformationPanelTextVisibilityProperty);
            }

            set
            {
                this.SetValue(DpInformationPanelTextVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Update main control, device state, device info, dpio measurement buttons and EarSelectionControls.
        /// </summary>
        /// <param name="deviceState">Device state.</param>
        /// <param name="deviceInfo">Device info.</param>
        /// <param name="curveIdForOngoingMeasurement">Id of ongoing dpiomeasurement, -1 if no ongoing measurement.</param>
        public void UpdateWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, int curveIdForOngoingMeasurement)
        {
            // DeviceState keeps the real state while the switch below may use a substituted one,
            // so handlers that test DeviceState still see, for example, Connected for a device
            // that is not capable.
            this.DeviceState = deviceState;
            this.DeviceInfo = deviceInfo;

            DeviceState deviceStateToUse = deviceState;
            // A device that is not capable is handled like Disconnected: all buttons are disabled
            // and the panel is hidden, whatever the real state.
            if (!this.Capable)
            {
                deviceStateToUse = DeviceState.Disconnected;
            }

            switch (deviceStateToUse)
            {
                case DeviceState.Connected:
                    // In Connected every button is enabled. With no ongoing curve, signalled by
                    // -1, all stop symbols are cleared; otherwise only that curve's stop symbol
                    // and progress are reset. Any other value must be a valid index from 0 to 5.
                    for (int i = 0; i < this.measureButtons.Count; i++)
                    {
                        this.measureButtons[i].MainButtonEnabled = true;
                    }

                    if (curveIdForOngoingMeasurement == -1)
                    {
                        for (int i = 0; i < this.measureButtons.Count; i++)
                        {
                            this.measureButtons[i].ShowStopSymbol = false;
                        }
                    }
                    else
                    {
                        this.measureButtons[curveIdForOngoingMeasurement].ShowStopSymbol = false;
                        this.measureButtons[curveIdForOngoingMeasurement].Progress = 0;
                    }

                    // Hides the panel whenever the device returns to Connected, including after a
                    // measurement ends.
                    this.DpInformationPanelTextVisibility = Visibility.Hidden;
                    break;
                case DeviceState.Paused:
                case DeviceState.Measuring:
                    // While Measuring or Paused only the ongoing curve's button is enabled and
                    // shows a stop symbol, so it acts as the stop control through
                    // StartMeasurement's else branch.
                    for (int i = 0; i < this.measureButtons.Count; i++)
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
                    
                    // Forced so the panel shows the running button's settings even though the
                    // state is neither Connected nor Disconnected.
                    this.UpdateInformationPanel(curveIdForOngoingMeasurement, true);
                    break;
                case DeviceState.Disconnected:
                // Outdated is treated like Disconnected; a state not named in the switch leaves
                // buttons and panel unchanged.
                case DeviceState.Outdated:
                    for (int i = 0; i < this.measureButtons.Count; i++)
                    {
                        this.measureButtons[i].MainButtonEnabled = false;
                    }

                    this.DpInformationPanelTextVisibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Update progress.
        /// </summary>
        /// <param name="curveIdForOngoingMeasurement">Measure button id for ongoing measurement.</param>
        /// <param name="percentProgress">Percentage of measurement completion.</param>
        public void UpdateWithProgress(int curveIdForOngoingMeasurement, int percentProgress)
        {
            // Writes the percentage straight to the button; the id must be a zero-based index from
            // 0 to 5, since the collection indexer throws ArgumentOutOfRangeException for -1 or 6.
            this.measureButtons[curveIdForOngoingMeasurement].Progress = percentProgress;
        }
    }
}
