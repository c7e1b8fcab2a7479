/*
 * Provides a control panel of six spontaneous-emission measure buttons that start, stop, pause and
 * configure measurements. Initialize must run first: it stores the command sink and options and
 * builds `measureButtons`, which every later method indexes by button position 0..5. Button clicks
 * and menu actions become `CommandDescriptor` objects run through `commands`. Context-menu edits
 * of title and stop criteria are written straight into the matching config in
 * `seMeasurementOptions.SeButtonCollection`, and outside configuration changes come back in
 * through ConfigurationPropertyListChanged. The device state set by UpdateWithDeviceState decides
 * which buttons are enabled, whether hovering shows the information panel, and whether a
 * main-button click starts or stops.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using Button=System.Windows.Controls.Button;
using TeStopCriteriaChangedEventArgs = BriteMex.Plugin.Oae.UI.Te.TeStopCriteriaChangedEventArgs;

#endregion

namespace BriteMex.Plugin.Oae.UI.Se
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for SeControlPanel.xaml
    /// </summary>
    public partial class SeControlPanel : MeasureControl.MeasureControl
    {
        #region Fields

        /// <summary>
        /// One ButtonGroup per curve. Position i matches config index i and ButtonNo i+1. It stays
        /// null until Initialize has run.
        /// </summary>
        ObservableCollection<ButtonGroup> measureButtons;
        SeMeasurementOptions seMeasurementOptions;
        OaeMeasurementOptions oaeMeasurementOptions;
        /// <summary>
        /// Receives every command this panel issues: start, stop, pause and resume, copy config,
        /// probe fit and sequence start.
        /// </summary>
        Commands commands;

        /// <summary>
        /// Backing field for the DeviceInfo property. Assign it through the property so that
        /// Capable and Demo are recomputed.
        /// </summary>
        DeviceInfo deviceInfo;
       
        #endregion Fields
        #region Dependency properties

        /// <summary>
        /// Set only by the DeviceInfo setter. When false, UpdateWithDeviceState handles any
        /// reported state as Disconnected.
        /// </summary>
        public static readonly DependencyProperty CapableProperty =
            DependencyProperty.Register(
                                          "Capable",
                                          typeof(bool),
                                          typeof(SeControlPanel),
                                          new UIPropertyMetadata(false));

        /// <summary>
        /// Set only by the DeviceInfo setter. It is true when the device serial number has fewer
        /// than three characters.
        /// </summary>
        public static readonly DependencyProperty DemoProperty =
            DependencyProperty.Register(
                                         "Demo",
                                         typeof(bool),
                                         typeof(SeControlPanel),
                                         new UIPropertyMetadata(false));

        /// <summary>
        /// Backs DeviceState, which the hover, click and pause handlers read. Its default is Idle.
        /// </summary>
        public static readonly DependencyProperty DeviceStateProperty =  
            DependencyProperty.Register(
                                        "DeviceState",
                                        typeof(DeviceState),
                                        typeof(SeControlPanel),
                                        new UIPropertyMetadata(DeviceState.Idle));

        public static readonly DependencyProperty SelectedEarProperty =
            DependencyProperty.Register(
                                         "SelectedEar",
                                         typeof(Ear),
                                         typeof(SeControlPanel),
                                         new UIPropertyMetadata(default(Ear)));

        /// <summary>
        /// True while at least one button's sequence checkbox is checked. It is recomputed whenever
        /// SetbuttonActiveInSequence changes a checkbox.
        /// </summary>
        public static readonly DependencyProperty ActiveInSequenceProperty = 
            DependencyProperty.Register(
                                        "ActiveInSequence",
                                        typeof(bool),
                                        typeof(SeControlPanel),
                                        new UIPropertyMetadata(false));
        #endregion

        #region Ctor

        public SeControlPanel()
        {
            InitializeComponent();
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Stores the references before building the buttons, because InitializeMeasureButtons
        /// reads `seMeasurementOptions`. Each call adds another subscription to
        /// ArtifactRejectLevelChanged.
        /// </summary>
        public void Initialize( Commands     seControlCommands,
                                SeMeasurementOptions seMeasurementOptions,                                                
                                Dictionary<int, SerializableColor> curveColors,
                                OaeMeasurementOptions oaeMeasurementOptions,
                                DeviceState  deviceState,
                                Ear ear)
        {
            this.commands = seControlCommands;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.seMeasurementOptions = seMeasurementOptions;
            DeviceState = deviceState;
            SelectedEar = ear;

            InitializeMeasureButtons(curveColors);

            // Runs before this control subscribes, so the initial level never reaches
            // teSeArtifactRejectLevelPanel_ArtifactRejectLevelChanged.
            teSeArtifactRejectLevelPanel.UpdateArtifactRejectLevelSilently(oaeMeasurementOptions.ArtifactRejectLevel);
            teSeArtifactRejectLevelPanel.ArtifactRejectLevelChanged += new EventHandler<EventArgs<double>>(teSeArtifactRejectLevelPanel_ArtifactRejectLevelChanged);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Builds exactly six buttons. `curveColors` must contain keys 0..5 and SeButtonCollection
        /// must hold six configs, otherwise the lookups below throw.
        /// </summary>
        private void InitializeMeasureButtons(Dictionary<int, SerializableColor>  curveColors)
        {
            measureButtons = new ObservableCollection<ButtonGroup>();

            for (int index = 0; index < 6; index++)
            {
                // A fresh local per iteration, so each lambda captures its own index. The shared
                // loop variable `index` would be 6 in every handler once the loop ends.
                int buttonIx = 0 + index;
                ButtonGroup measureBtn = new ButtonGroup();
                measureButtons.Add(measureBtn);

                measureBtn.MainButtonClicked += (sender, e) => { StartMeasurement(buttonIx); };

                measureBtn.SequenceCheckboxClicked +=
                   (sender, e) =>
                   {
                       SeButtonConfig config = seMeasurementOptions.SeButtonCollection[buttonIx] as SeButtonConfig;
                       // Stores the negation of the event's value. For example, `e.Value` false
                       // writes ActiveInSequence true.
                       config.ActiveInSequence = !e.Value;

                   };
                
                measureBtn.MouseEnter += buttonGroup_MouseEnter;
                measureBtn.MouseLeave += buttonGroup_MouseLeave;

                // ButtonNo is one-based, so the hover and menu handlers subtract 1 to get back to
                // the collection index.
                measureBtn.ButtonNo = buttonIx+1;
                // Must run before UpdateButtonWithMeasurementOptions, which casts
                // CustomContextMenu to SeContextMenu and writes the stored settings into it.
                AddMeasureButtonContextMenu(measureBtn, buttonIx);

                SetbuttonColor(index, (System.Drawing.Color) curveColors[buttonIx]);

                UpdateButtonWithMeasurementOptions(buttonIx);
            }

            // Gives the XAML bindings the button collection, after all six buttons are filled in.
            DataContext = measureButtons;
        }

        /// <summary>
        /// Applies only in Idle or Disconnected. If the leaving button's menu is open, the panel
        /// stays visible so it keeps describing that button.
        /// </summary>
        void buttonGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DeviceState == DeviceState.Idle || DeviceState == DeviceState.Disconnected)
            {
                ButtonGroup buttonGroup = (ButtonGroup) sender;
                if (buttonGroup.CustomContextMenu.IsOpen)
                {
                    seInformationPanel.TextVisibility=Visibility.Visible;
                    return;
                }
                seInformationPanel.TextVisibility = Visibility.Hidden; 
            }
        }

        /// <summary>
        /// Shows the hovered button's settings. UpdateInformationPanel checks the same state
        /// condition again.
        /// </summary>
        void buttonGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            if (DeviceState == DeviceState.Idle || DeviceState == DeviceState.Disconnected)
            {
                ButtonGroup buttonGroup = (ButtonGroup)sender;
                UpdateInformationPanel(buttonGroup.ButtonNo-1);
            }
        }

        /// <summary>
        /// Re-raises the level change to outside listeners with this panel as sender and the same
        /// value.
        /// </summary>
        void teSeArtifactRejectLevelPanel_ArtifactRejectLevelChanged(object sender, EventArgs<double> e)
        {
            if (ArtifactRejectLevelChanged!=null)
            {
                ArtifactRejectLevelChanged(this, new EventArgs<double>(e.Value));
            }
        }

        /// <summary>
        /// A `curveIdForOngoingMeasurement` of -1 means no measurement is running. Any other value
        /// must be a valid button index.
        /// </summary>
        public void UpdateWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, Int32 curveIdForOngoingMeasurement)
        {
            DeviceState = deviceState;
            // The DeviceInfo setter recomputes Capable, so this line must come before the check
            // below. `deviceInfo` must not be null because the setter reads its members.
            DeviceInfo = deviceInfo;
            DeviceState deviceState2Update = deviceState;
            // The stored DeviceState stays the reported one and only the switch uses the
            // substitute. For example, Idle on a device without the capability lands in the
            // default branch and disables every button.
            if (!Capable)
            {
                deviceState2Update = DeviceState.Disconnected;
            }
            switch (deviceState2Update)
            {
                case DeviceState.Idle:
                    for (Int32 index = 0; index < measureButtons.Count; index++)
                    {
                        measureButtons[index].MainButtonEnabled = true;
                    }
                    // With -1 the stop symbol is cleared on every button. Otherwise only the
                    // finished button is reset, and its progress returns to 0.
                    if (curveIdForOngoingMeasurement == -1)
                    {
                        for(Int32 index = 0; index < measureButtons.Count; index++)
                        {
                            measureButtons[index].ShowStopSymbol = false;
                        }
                    }
                    else
                    {
                        measureButtons[curveIdForOngoingMeasurement].ShowStopSymbol = false;
                        measureButtons[curveIdForOngoingMeasurement].Progress = 0.0;
                    }

                    seInformationPanel.TextVisibility = Visibility.Hidden;
                    break;
                // Only the running button stays enabled and shows the stop symbol. Clicking it in
                // this state reaches the StopCurveMeasurement branch of StartMeasurement.
                case DeviceState.Measuring:
                case DeviceState.Paused:
                    for(Int32 index = 0; index < measureButtons.Count; index++)
                    {
                        if (curveIdForOngoingMeasurement == index)
                        {
                            measureButtons[index].MainButtonEnabled = true;
                            measureButtons[index].ShowStopSymbol = true;

                        }
                        else
                        {
                            measureButtons[index].MainButtonEnabled = false;
                        }
                    }

                    // forceUpdate is required because UpdateInformationPanel otherwise shows
                    // nothing outside Idle or Disconnected.
                    UpdateInformationPanel(curveIdForOngoingMeasurement, forceUpdate: true);
                    break;
                // Connecting leaves the buttons and the panel exactly as they were.
                case DeviceState.Connecting:
                    break;
                default:
                    for (Int32 index = 0; index < measureButtons.Count; index++)
                    {
                        measureButtons[index].MainButtonEnabled = false;
                    }
                    seInformationPanel.TextVisibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Passes the percentage unchanged to the button at the given index. The index must be
        /// 0..5.
        /// </summary>
        public void UpdateWithProgress(Int32 curveIdForOngoingMeasurement, Int32 percentProgress)
        {
            measureButtons[curveIdForOngoingMeasurement].Progress = percentProgress;
        }


        /// <summary>
        /// Each button gets its own SeContextMenu sharing `seMeasurementOptions`. All menus share
        /// the same handlers, which find their button through the MeasureButtonIndex carried in the
        /// event args.
        /// </summary>
        private void AddMeasureButtonContextMenu(ButtonGroup    button, 
                                                 Int32          measureButtonIndex)
        {
            SeContextMenu seContextMenu = new SeContextMenu(seMeasurementOptions);
            SeContextMenu contextMenu = seContextMenu;
            contextMenu.TitleChanged += new EventHandler<TitleChangedEventArgs>(contextMenu_TitleChanged);
            contextMenu.StopCriteriaChanged += new EventHandler<TeStopCriteriaChangedEventArgs>(contextMenu_StopCriteriaChanged);
            contextMenu.MeasureButtonIndex = measureButtonIndex;

            ((ButtonGroup)button).CustomContextMenu = contextMenu;
            ((FrameworkElement) button).ContextMenuOpening += new ContextMenuEventHandler(button_ContextMenuOpening);
            ((FrameworkElement) button).ContextMenuClosing += new ContextMenuEventHandler(button_ContextMenuClosing);
            ((ContextMenu) ((ButtonGroup)button).CustomContextMenu).Closed += new RoutedEventHandler(button_ContextMenuClosed);

            contextMenu.UseCopyToChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_UseCopyToChanged);

            // Exclude this curve from "CopyTo" list
            seContextMenu.CopyToMenuItem.ToogleTheSourceItem(measureButtonIndex);
        }

        /// <summary>
        /// Reads the checked target indices, closes the submenu, and issues CopyButtonConfig with a
        /// tuple of source index and target array. With no targets checked, only the submenu
        /// closes.
        /// </summary>
        private void contextMenu_UseCopyToChanged(object sender, EnableChangedEventArgs e)
        {
            SeContextMenu seContextMenu = sender as SeContextMenu;
            if (seContextMenu == null)
            {
                return;
            }
            Int32[] curveTargetForCopy = seContextMenu.CopyToMenuItem.GetCheckedButtonIndex();

            seContextMenu.CopyToMenuItem.IsSubmenuOpen = false;

            if (curveTargetForCopy.Count() > 0)
            {
                String copyToStr = String.Empty;

                // The trace text holds tab-separated running numbers 1..n, one per target. For
                // example, two checked targets give "\t1\t2", whatever the target indices are.
                for (int i = 0; i < curveTargetForCopy.Count(); i++)
                {
                    copyToStr = String.Concat(copyToStr, "\t", (i + 1).ToString());
                }

                OdsTrace.Instance.WriteVerbose(String.Format("Copy settings from button: {0} to: {1} start ",
                                                      e.MeasureButtonIndex, copyToStr));
                commands.Execute(new CommandDescriptor(CommandId.CopyButtonConfig, 
                                                       Tuple.Create(e.MeasureButtonIndex, 
                                                       curveTargetForCopy)));

                OdsTrace.Instance.WriteVerbose(String.Format("Copy settings from button: {0} to: {1} end ",
                                                    e.MeasureButtonIndex, copyToStr));
                // Refreshes the menu's check marks once the copy command has returned.
                seContextMenu.CopyToMenuItem.UpdateMenuItemChecked();
            }
        }

        /// <summary>
        /// Only validated criteria are written. Accepted sweeps, timeout and timeout-enabled go
        /// straight into the button's config object.
        /// </summary>
        void contextMenu_StopCriteriaChanged(object sender, TeStopCriteriaChangedEventArgs e)
        {
            SeButtonConfig config = (SeButtonConfig) seMeasurementOptions.SeButtonCollection[e.MeasureButtonIndex];
            if (config != null && e.Validated)
            {
                config.AcceptedSweeps = e.AcceptedSweeps;
                config.Timeout=e.Timeout;
                config.TimeoutEnabled = e.TimeoutEnabled;
            }          
        }

        /// <summary>
        /// Writes the new title into the config of the button that raised the event.
        /// </summary>
        private void contextMenu_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            SeButtonConfig config = (SeButtonConfig) seMeasurementOptions.SeButtonCollection[e.MeasureButtonIndex];
            if (config != null)
            {
                ((ButtonConfig)config).Title = e.Title;
            }
        }

        /// <summary>
        /// Hides the panel only if HideInformationPanel finds no context menu still open.
        /// </summary>
        void button_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (HideInformationPanel())
            {
                seInformationPanel.TextVisibility = Visibility.Hidden;                
            }
        }

        /// <summary>
        /// Uses the same open-menu check as the closing handler, run again once the menu reports it
        /// has closed.
        /// </summary>
        void button_ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            SeContextMenu menu = (SeContextMenu)sender;
            if (HideInformationPanel())
            {
                seInformationPanel.TextVisibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Moves keyboard focus to MainStackPanel and centres the menu on it instead of on the
        /// button. It then shows the panel for the button whose menu is opening.
        /// </summary>
        void button_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Keyboard.Focus(MainStackPanel);
            ButtonGroup btn = (ButtonGroup) e.Source;

            btn.CustomContextMenu.PlacementTarget = MainStackPanel;
            btn.CustomContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            Int32 index = ((ButtonGroup)sender).ButtonNo-1;
            UpdateInformationPanel(index);
        }

        /// <summary>
        /// Only hide info panel if no context menu is opened
        /// </summary>
        private bool HideInformationPanel()
        {
            // Stays true when the panel is already hidden. Only a visible panel triggers a scan of
            // all six menus, and any open one blocks the hide.
            bool hidePanelAllowed = true;
            if(seInformationPanel.TextVisibility == Visibility.Visible)
            {
                for(Int32 index=0; index < measureButtons.Count; index++)
                {
                    if (((SeContextMenu)measureButtons[index].CustomContextMenu).IsOpen)
                    {
                        hidePanelAllowed = false;
                        break;
                    }
                }
            }
            return hidePanelAllowed;
        }

        /// <summary>
        /// forceUpdate bypasses the Idle/Disconnected check. The panel is always made visible with
        /// the config's mode and accepted sweeps.
        /// </summary>
        private void UpdateInformationPanel(Int32 buttonIndex, bool forceUpdate=false)
        {
            if((DeviceState == DeviceState.Idle || DeviceState == DeviceState.Disconnected)|| forceUpdate)
            {
                SeButtonConfig config = (SeButtonConfig) seMeasurementOptions.SeButtonCollection.GetButtonConfig(buttonIndex);
                seInformationPanel.UpdateInformationPanel(config.MeasurementMode, config.AcceptedSweeps, Visibility.Visible);
            }
        }

        /// <summary>
        /// Pushes every stored setting of one config into the button, its menu and, where visible,
        /// the information panel. It is used when the buttons are first built.
        /// </summary>
        private void UpdateButtonWithMeasurementOptions(int measureButtonIndex)
        {
            ISeButtonConfig config = (ISeButtonConfig) seMeasurementOptions.SeButtonCollection.GetButtonConfig(measureButtonIndex);
                                              
            SetButtonTitle(measureButtonIndex, ((IButtonConfig)config).Title);
            SetbuttonActiveInSequence(measureButtonIndex, ((IButtonConfig)config).ActiveInSequence);
            SetButtonMode(measureButtonIndex, config.MeasurementMode);
            SetButtonAcceptedSweeps(measureButtonIndex, config.AcceptedSweeps);
            SetButtonTimeout(measureButtonIndex, config.Timeout);
            SetButtonTimeoutEnabled(measureButtonIndex, config.TimeoutEnabled);
        }

        /// <summary>
        /// `measureButtonIndex` is not used. The mode reaches the panel only while the panel is
        /// visible, and a hidden panel is reloaded from the config by the next
        /// UpdateInformationPanel.
        /// </summary>
        private void SetButtonMode(int measureButtonIndex, SpontaneousMeasurementMode mode)
        {
            if (seInformationPanel.TextVisibility == Visibility.Visible)
            {
                seInformationPanel.Mode = mode;
            }
        }

        /// <summary>
        /// The menu is always updated, but the panel only while it is visible.
        /// </summary>
        void SetButtonAcceptedSweeps(int measureButtonIndex, int sweeps)
        {
            SeContextMenu menu = (SeContextMenu) measureButtons[measureButtonIndex].CustomContextMenu;
            menu.UpdateSelectedAcceptedSweeps(sweeps);

            if (seInformationPanel.TextVisibility == Visibility.Visible)
            {
                seInformationPanel.AcceptedSweeps = sweeps;
            }
        }

        void SetButtonTimeout(int measureButtonIndex, int timeout)
        {
            SeContextMenu menu = (SeContextMenu)measureButtons[measureButtonIndex].CustomContextMenu;
            menu.UpdateSelectedTimeout(timeout);
        }

        void SetButtonTimeoutEnabled(int measureButtonIndex, bool timeoutEnabled)
        {
            SeContextMenu menu = (SeContextMenu)measureButtons[measureButtonIndex].CustomContextMenu;
            menu.UpdateSelectedTimeoutEnabled(timeoutEnabled);
        }

        void SetButtonTitle(int measureButtonIndex, string title)
        {
            measureButtons[measureButtonIndex].ButtonTitle = title;
            SeContextMenu menu = (SeContextMenu) measureButtons[measureButtonIndex].CustomContextMenu;
            menu.UpdateSelectedButtonTitle(title);
        }


        /// <summary>
        /// Colour entries map to fixed button indices 0..5 by their ConfigurationId, while
        /// per-button entries use `propertyChanged.Index`. Unknown ids are ignored, and a NewValue
        /// of the wrong type throws InvalidCastException.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (ConfigPropertyInfo propertyChanged in configurationChangedList)
            {
                Int32 buttonIndex = propertyChanged.Index;
                switch (propertyChanged.ConfigurationId)
                {
                    case ConfigurationId.Curve1Color:
                        // NewValue must be a SerializableColor. The second cast uses that type's
                        // conversion to System.Drawing.Color.
                        SetbuttonColor(0, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.Curve2Color:
                        SetbuttonColor(1, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.Curve3Color:
                        SetbuttonColor(2, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.Curve4Color:
                        SetbuttonColor(3, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.Curve5Color:
                        SetbuttonColor(4, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.Curve6Color:
                        SetbuttonColor(5, (System.Drawing.Color) (SerializableColor) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.SeButtonTitle:
                        SetButtonTitle(buttonIndex, (string) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.SeActiveInSequence:
                        SetbuttonActiveInSequence(buttonIndex, (bool) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.SeAcceptedSweepsButton:
                        SetButtonAcceptedSweeps(buttonIndex, (Int32) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.SeTimeoutButton:
                        SetButtonTimeout(buttonIndex, (Int32) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.SeTimeoutEnableButton:
                        SetButtonTimeoutEnabled(buttonIndex, (bool) propertyChanged.NewValue);
                        break;
                    case ConfigurationId.ArtifactRejectLevel:
                        // NewValue must be a boxed double. The panel takes the level directly from
                        // the configuration change.
                        teSeArtifactRejectLevelPanel.UpdateArtifactRejectLevelSilently((double)propertyChanged.NewValue);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// After one checkbox changes, the panel-wide flag is recomputed over all buttons.
        /// </summary>
        void SetbuttonActiveInSequence(int measureButtonIndex, bool activeInSequence)
        {
            measureButtons[measureButtonIndex].SequenceIsChecked = activeInSequence;
            ActiveInSequence = IsAnySequenceCheckBoxChecked();
        }

        /// <summary>
        /// Returns at the first checked button, and returns false for an empty collection.
        /// </summary>
        private bool IsAnySequenceCheckBoxChecked()
        {
            foreach(ButtonGroup buttonGroup in measureButtons)
            {
                if(buttonGroup.SequenceIsChecked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Alpha is dropped and the brush is opaque. For example, ARGB (128, 255, 0, 0) becomes
        /// solid red.
        /// </summary>
        private void SetbuttonColor(int measureButtonIndex, System.Drawing.Color color)
        {
        	 measureButtons[measureButtonIndex].ExpandButtonColor = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The main button toggles. In Idle it starts curve `curveId`, and in any other state it
        /// sends StopCurveMeasurement without an id.
        /// </summary>
        private void StartMeasurement(Int32 curveId)
        {
            if (DeviceState == DeviceState.Idle)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement begin curveid: {0} DeviceState: {1} ", curveId, DeviceState.ToString()));
                commands.Execute(new CommandDescriptor(CommandId.StartCurveMeasurement,curveId, true));

                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement end curveid: {0} DeviceState: {1} ", curveId, DeviceState.ToString()));
            }
            else
            {
                commands.Execute(new CommandDescriptor(CommandId.StopCurveMeasurement));
            }
        }

        /// <summary>
        /// A sequence start is sent only in Idle. Clicks in any other state are ignored.
        /// </summary>
        private void StartSequenceMeasurement()
        {
            if (DeviceState == DeviceState.Idle)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement begin: DeviceState: {0} ", DeviceState.ToString()));
                commands.Execute(new CommandDescriptor(CommandId.StartSequenceMeasurement));
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement end:  DeviceState: {0} ", DeviceState.ToString()));
            }
        }

        /// <summary>
        /// Sends the probe-fit start as a stand-alone launch, whatever the device state.
        /// </summary>
        private void ProbeFit_Click(object sender, RoutedEventArgs e)
        {
            commands.Execute(new CommandDescriptor(CommandId.StartProbeFit, ProbeFitLaunchContext.StandAlone));
        }

        /// <summary>
        /// Toggles between pause and resume. Resume passes -1, and any state other than Measuring
        /// or Paused does nothing.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            if (DeviceState == DeviceState.Measuring)
            {
                commands.Execute(new CommandDescriptor(CommandId.PauseCurveMeasurement));
            }
            else if (DeviceState == DeviceState.Paused)
            {
                commands.Execute(new CommandDescriptor(CommandId.ResumeCurveMeasurement, -1));
            }
        }


        /// <summary>
        /// Raises the event with the opposite ear but does not change SelectedEar itself. A
        /// listener must set SelectedEar for the panel to follow, and any value other than Left
        /// maps to Left.
        /// </summary>
        private void earSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            Ear ear = Ear.Left;
            if (SelectedEar == Ear.Left)
            {
                ear = Ear.Right;
            }
            else
            {
                ear = Ear.Left;
            }

            if (CurrentMeasurementEar_Changed != null)
            {
                CurrentMeasurementEar_Changed(this, new EventArgs<Ear>(ear));
            }
        }

        private void buttonSequence1_Click(object sender, EventArgs e)
        {
            StartSequenceMeasurement();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Changed only by Initialize and UpdateWithDeviceState, because the setter is private.
        /// </summary>
        public DeviceState DeviceState
        {
            get
            {
                return (DeviceState) GetValue(DeviceStateProperty);
            }
            private set
            {
                SetValue(DeviceStateProperty, value);
            }
        }

        public Boolean Capable
        {
            get
            {
                return (Boolean)GetValue(CapableProperty);
            }
            private set
            {
                 SetValue(CapableProperty, value);
            }
        }

        public Boolean Demo
        {
            get
            {
                return (Boolean)GetValue(DemoProperty);
            }
            private set
            {
                SetValue(DemoProperty, value);
            }
        }

        /// <summary>
        /// The setter recomputes Capable and Demo from the new info. Both `deviceInfo` and its
        /// SerialNo must be non-null.
        /// </summary>
        private DeviceInfo DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            set
            {
                deviceInfo = value;
                // Capable is true only when the device capabilities include the DP feature.
                Capable = DeviceCapabilityHelper.CapabilitiesContainsFeatures(deviceInfo.DeviceCapability, DeviceCapability.DP);
                // For example, serial "12" makes Demo true and "123" makes it false.
                Demo = deviceInfo.SerialNo.Length < 3;
            }
        }
        
        public Ear SelectedEar
        {
            get { return (Ear) GetValue(SelectedEarProperty); }
            set
            {
                SetValue(SelectedEarProperty, value);
            }
        }

        public bool ActiveInSequence
        {
            get { return (bool) GetValue(ActiveInSequenceProperty); }
            set { SetValue(ActiveInSequenceProperty, value); }
        }

        #endregion

        /// <summary>
        /// Raised by the ear button with the ear the user wants to switch to.
        /// </summary>
        public event EventHandler<EventArgs<Ear>> CurrentMeasurementEar_Changed;
        public event EventHandler<EventArgs<double>> ArtifactRejectLevelChanged;
    }
}
