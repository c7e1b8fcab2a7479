/*
 * Hosts the TEOAE control panel with six measure buttons, each tied to one curve and one entry of
 * teMeasurementOptions.TeButtonCollection. Initialize has to run first: it stores the command sink
 * and option sets, then builds the buttons, their context menus and event handlers. Button clicks
 * and menu edits become CommandDescriptor objects sent through commands.Execute, or direct writes
 * into the shared TeButtonConfig entries. The owner pushes state back in through three calls:
 * UpdateWithDeviceState for enabling, stop symbols and the information panel, UpdateWithProgress
 * for progress, and ConfigurationPropertyListChanged for settings. DeviceState, held as a
 * dependency property, decides whether clicks start or abort and whether hovering may update the
 * information panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Utility;
using MeasureButtonIndex = System.Int32;
using CurveColorId = System.Int32;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.UI.TeSeCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for TeControlPanel.xaml
    /// </summary>
    public partial class TeControlPanel : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Raised by earSelectionButton_Click with the ear opposite to SelectedEar; this panel does
        /// not change SelectedEar itself.
        /// </summary>
        public event EventHandler<EventArgs<Ear>> CurrentMeasurementEar_Changed;
        /// <summary>
        /// Re-raised from teSeArtifactRejectLevelPanel with this panel as the sender, so
        /// subscribers never see the inner panel.
        /// </summary>
        public event EventHandler<EventArgs<double>> ArtifactRejectLevelChanged;

        /// <summary>
        /// Six ButtonGroups created in InitializeMeasureButtons; list position equals curve id and
        /// ButtonNo - 1. The list is also the DataContext, so it is null until Initialize has run.
        /// </summary>
        ObservableCollection<ButtonGroup> measureButtons;

        #region DependencyProperties

        /// <summary>
        /// Gets or sets if the device is capable of doing TEOAE measurement.
        /// </summary>
        public bool Capable
        {
            get { return (bool)GetValue(CapableProperty); }
            private set { SetValue(CapableProperty, value); }
        }
        /// <summary>
        /// Defaults to false and is recomputed each time DeviceInfo is assigned in
        /// UpdateWithDeviceState.
        /// </summary>
        public static readonly DependencyProperty CapableProperty = DependencyProperty.Register("Capable", typeof(bool), typeof(TeControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets if the device is in demo mode
        /// </summary>
        public bool Demo
        {
            get { return (bool)GetValue(DemoProperty); }
            private set { SetValue(DemoProperty, value); }
        }
        /// <summary>
        /// Defaults to false; set from the serial number length in the DeviceInfo setter.
        /// </summary>
        public static readonly DependencyProperty DemoProperty = DependencyProperty.Register("Demo", typeof(bool), typeof(TeControlPanel), new UIPropertyMetadata(false));

        public DeviceState DeviceState
        {
            get { return (DeviceState)GetValue(DeviceStateProperty); }
            private set { SetValue(DeviceStateProperty, value); }
        }
        /// <summary>
        /// Starts as Idle, so StartMeasurement and hover updates act as idle until Initialize or
        /// UpdateWithDeviceState sets a real state.
        /// </summary>
        public static readonly DependencyProperty DeviceStateProperty = DependencyProperty.Register("DeviceState", typeof(DeviceState), typeof(TeControlPanel), new UIPropertyMetadata(DeviceState.Idle));

        #endregion

        DeviceInfo deviceInfo;
        public Ear SelectedEar
        {
            get { return (Ear)GetValue(SelectedEarProperty); }
            set { SetValue(SelectedEarProperty, value); }
        }
        /// <summary>
        /// Changed only from outside; earSelectionButton_Click reads it to choose the opposite ear.
        /// </summary>
        public static readonly DependencyProperty SelectedEarProperty = DependencyProperty.Register("SelectedEar", typeof(Ear), typeof(TeControlPanel), new UIPropertyMetadata(default(Ear)));

        public bool ActiveInSequence
        {
            get { return (bool)GetValue(ActiveInSequenceProperty); }
            set { SetValue(ActiveInSequenceProperty, value); }
        }
        /// <summary>
        /// True when at least one button's sequence checkbox is checked; recomputed by
        /// SetbuttonActiveInSequence.
        /// </summary>
        public static readonly DependencyProperty ActiveInSequenceProperty = DependencyProperty.Register("ActiveInSequence", typeof(bool), typeof(TeControlPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// Every command from this panel (start, abort, pause, probe fit, copy settings, notice)
        /// goes through this object.
        /// </summary>
        private Commands commands;
        private TeMeasurementOptions teMeasurementOptions;       //Holds all TE button-database
        /// <summary>
        /// Read only in Initialize, to seed the artifact reject level panel.
        /// </summary>
        private OaeMeasurementOptions oaeMeasurementOptions;

        private DeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
            // Assigning this also recomputes the Capable and Demo dependency properties. The value
            // is dereferenced at once, so null, or a null SerialNo, throws.
            set
            {
                deviceInfo = value;
                Capable = BriteMex.Plugin.Oae.Common.Types.DeviceCapabilityHelper.CapabilitiesContainsFeatures(deviceInfo.DeviceCapability, DeviceCapability.TE);
                // Serial numbers shorter than three characters mark demo mode; for example "12"
                // gives Demo = true and "123" gives false.
                Demo = deviceInfo.SerialNo.Length < 3; // Not perfect, but you just don't want to know...
            }
        }

        public TeControlPanel() : base()
        {
            InitializeComponent();
        }


        #region PublicMethods

        /// <summary>
        /// Must be called once before the other public methods, because it creates measureButtons,
        /// which they index.
        /// </summary>
        public void Initialize(
            Commands teControlCommands, 
            TeMeasurementOptions teMeasurementOptions, 
            Dictionary<CurveColorId, SerializableColor> curveColors, 
            OaeMeasurementOptions oaeMeasurementOptions,
            DeviceState deviceState,
            Ear ear)
        {
            // Fields are stored before InitializeMeasureButtons runs, because that method and the
            // context menus it builds read teMeasurementOptions.
            this.commands = teControlCommands;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.teMeasurementOptions = teMeasurementOptions;
            this.DeviceState = deviceState;
            SelectedEar = ear;

            InitializeMeasureButtons(curveColors);
            // The stored level is pushed into the panel before the handler is attached below.
            teSeArtifactRejectLevelPanel.UpdateArtifactRejectLevelSilently(oaeMeasurementOptions.ArtifactRejectLevel);
            teSeArtifactRejectLevelPanel.ArtifactRejectLevelChanged += new EventHandler<EventArgs<double>>(teSeArtifactRejectLevelPanel_ArtifactRejectLevelChanged);
        }

        /// <summary>
        /// Builds six ButtonGroups, ids 0 to 5. curveColors must hold keys 0 to 5, otherwise the
        /// dictionary lookup throws KeyNotFoundException.
        /// </summary>
        private void InitializeMeasureButtons(Dictionary<CurveColorId, SerializableColor> curveColors)
        {
            measureButtons = new ObservableCollection<ButtonGroup>();

            for (int curveId = 0; curveId < 6; curveId++)
            {
                // A C# for-loop variable is one variable shared by all iterations, so lambdas
                // capturing curveId would all see 6 once the loop ended; the copy gives each
                // handler its own index.
                int buttonIx = curveId; // Necessary to fix the closure problem
                ButtonGroup button = new ButtonGroup();
                measureButtons.Add(button);

                button.MainButtonClicked += (sender, e) => StartMeasurement(buttonIx);
                // Writes the negation of e.Value straight into the shared button config; the
                // ButtonGroup's own SequenceIsChecked and the panel's ActiveInSequence are not
                // recomputed here.
                button.SequenceCheckboxClicked += (sender, e) => teMeasurementOptions.TeButtonCollection[buttonIx].ActiveInSequence = !e.Value;
                button.MouseEnter += new MouseEventHandler(buttonGroup_MouseEnter);
                button.MouseLeave += new MouseEventHandler(buttonGroup_MouseLeave);

                // ButtonNo is 1-based (1 to 6); hover and context-menu handlers subtract 1 to get
                // back to the config index.
                button.ButtonNo = buttonIx + 1;
                AddMeasureButtonContextMenu(button, buttonIx);

                // The context menu is attached just before this, so
                // UpdateButtonWithMeasurementOptions below can cast CustomContextMenu to
                // TeContextMenu and fill it.
                SetbuttonColor(curveId, curveColors[buttonIx]);

                UpdateButtonWithMeasurementOptions(buttonIx);
            }
            // Setting DataContext after the loop binds the view to all six finished buttons.
            this.DataContext = measureButtons;
        }

        /// <summary>
        /// Acts only while the device is Idle or Disconnected. Info text stays visible if this
        /// button's context menu is open, so the panel keeps describing the button being edited,
        /// and is hidden otherwise.
        /// </summary>
        void buttonGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            if ((DeviceState == DeviceState.Idle) || (DeviceState == DeviceState.Disconnected))
            {
                if (((ButtonGroup)sender).CustomContextMenu.IsOpen == true)
                {
                    teInformationPanel.TeInformationPanelProperties.TextVisibility = Visibility.Visible;
                }
                else
                {
                    teInformationPanel.TeInformationPanelProperties.TextVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Shows the hovered button's settings, but only while Idle or Disconnected; during a
        /// measurement the panel stays on the running button.
        /// </summary>
        void buttonGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((DeviceState == DeviceState.Idle) || (DeviceState == DeviceState.Disconnected))
            {
                ButtonGroup buttonGroup = (ButtonGroup)sender;
                UpdateInformationPanel(buttonGroup.ButtonNo - 1);
            }
        }
        
        void teSeArtifactRejectLevelPanel_ArtifactRejectLevelChanged(object sender, EventArgs<double> e)
        {
            if (ArtifactRejectLevelChanged != null)
            {
                ArtifactRejectLevelChanged(this, new EventArgs<double>(e.Value));
            }
        }
        
        /// <summary>
        /// Sets DeviceState first, then DeviceInfo, which recomputes Capable. A device without the
        /// TE capability is handled as Disconnected, so all buttons are disabled. States with no
        /// case below change only the properties.
        /// </summary>
        public void UpdateWithDeviceState(DeviceState deviceState, DeviceInfo deviceInfo, int curveIdForOngoingMeasurement)
        {
            DeviceState = deviceState;
            DeviceInfo = deviceInfo;

            var stateToHandle = deviceState;
            if (!Capable)
                stateToHandle = DeviceState.Disconnected;

            switch (stateToHandle)
            {
                case DeviceState.Idle:
                    foreach (var buttonGroup in measureButtons)
                    {
                        buttonGroup.MainButtonEnabled = true;
                    }

                    // -1 means no curve is known to be running, so every stop symbol is cleared.
                    // Otherwise only that button is reset: stop symbol off and progress 0.
                    if (curveIdForOngoingMeasurement == -1)
                    {
                        foreach (var buttonGroup in measureButtons)
                        {
                            buttonGroup.ShowStopSymbol = false;
                        }
                    }
                    else
                    {
                        // A non-negative id must be 0 to 5, otherwise the collection indexer
                        // throws ArgumentOutOfRangeException.
                        measureButtons[curveIdForOngoingMeasurement].ShowStopSymbol = false;
                        measureButtons[curveIdForOngoingMeasurement].Progress = 0;
                    }

                    teInformationPanel.TeInformationPanelProperties.TextVisibility = System.Windows.Visibility.Hidden;
                    break;
                
                case DeviceState.RunningAwaitFixture:
                case DeviceState.Measuring:
                    // Only the running curve's button stays enabled and shows the stop symbol, so
                    // its click reaches StartMeasurement in a non-idle state and aborts. For
                    // example, id 2 leaves button 3 enabled and disables the other five.
                    for (int i = 0; i < measureButtons.Count; i++)
                    {
                        if (curveIdForOngoingMeasurement == i)
                        {
                            measureButtons[i].MainButtonEnabled = true;
                            measureButtons[i].ShowStopSymbol = true;
                        }
                        else
                        {
                            measureButtons[i].MainButtonEnabled = false;
                        }
                    }
                    // forceUpdate is needed because UpdateInformationPanel otherwise only acts
                    // while Idle or Disconnected, and DeviceState was set to a running state
                    // above.
                    UpdateInformationPanel(curveIdForOngoingMeasurement, true);
                    break;
                
                case DeviceState.Disconnected:
                    
                // Disconnected falls through into this case, so both states disable every button
                // and hide the information text.
                case DeviceState.IndicateAsyncError:
                    foreach (var buttonGroup in measureButtons)
                    {
                        buttonGroup.MainButtonEnabled = false;
                    }
                    teInformationPanel.TeInformationPanelProperties.TextVisibility = System.Windows.Visibility.Hidden;

                    break;
            }
        }

        /// <summary>
        /// The index is not range-checked; it must be 0 to 5.
        /// </summary>
        public void UpdateWithProgress(int curveIdForOngoingMeasurement, int percentProgress)
        {
            this.measureButtons[curveIdForOngoingMeasurement].Progress = percentProgress;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Each button gets its own TeContextMenu over the shared teMeasurementOptions.
        /// MeasureButtonIndex is stored on the menu so its change events carry the index the
        /// handlers below use to find the TeButtonConfig.
        /// </summary>
        private void AddMeasureButtonContextMenu(ButtonGroup button, int measureButtonIndex)
        {
            TeContextMenu contextMenu = new TeContextMenu(this.teMeasurementOptions);
            contextMenu.TitleChanged += contextMenu_TitleChanged;
            contextMenu.LevelChanged += contextMenu_LevelChanged;
            contextMenu.StopCriteriaChanged += contextMenu_StopCriteriaChanged;
            contextMenu.AcceptanceCriteriaChanged += contextMenu_AcceptanceCriteriaChanged;
                        
            contextMenu.MeasureButtonIndex = measureButtonIndex;
            button.CustomContextMenu = contextMenu;
            button.ContextMenuOpening += new ContextMenuEventHandler(button_ContextMenuOpening);
            button.ContextMenuClosing += new ContextMenuEventHandler(button_ContextMenuClosing);
            // Closed is hooked on the menu itself, in addition to the button's ContextMenuClosing;
            // both run the same hide check.
            button.CustomContextMenu.Closed += new RoutedEventHandler(button_ContextMenuClosed);

            contextMenu.UseCopyToChanged += new EventHandler<EnableChangedEventArgs>(contextMenu_UseCopyToChanged);
            // ToogleTheSourceItem is called with this button's own index on the copy-to submenu.
            contextMenu.CopyToMenuItem.ToogleTheSourceItem(measureButtonIndex);
        }

        /// <summary>
        /// Copies the settings of button e.MeasureButtonIndex to every button checked in the
        /// copy-to submenu. It closes the submenu first and does nothing further when no target is
        /// checked.
        /// </summary>
        void contextMenu_UseCopyToChanged(object sender, EnableChangedEventArgs e)
        {
            TeContextMenu currentContextTeMenu = sender as TeContextMenu;
            if (currentContextTeMenu == null)
                return;
            int[] currentCheckedButtonIndexList = currentContextTeMenu.CopyToMenuItem.GetCheckedButtonIndex();
            currentContextTeMenu.CopyToMenuItem.IsSubmenuOpen = false;

            if (currentCheckedButtonIndexList.Count() > 0)
            {
                // The traced string holds the positions 1 to n of the checked entries, not their
                // indices; for example, two checked targets give tab, "1", tab, "2".
                string checkedString = string.Empty;
                for (int i = 0; i < currentCheckedButtonIndexList.Count(); i++)
                {
                    checkedString += "\t" + (i + 1).ToString();
                }

                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} start ", e.MeasureButtonIndex, checkedString.ToString()));
                // The payload is a tuple of the source index and the array of checked target
                // indices.
                var cmd = new CommandDescriptor(CommandId.SetMeasureIndexConfigToIndex, 
                                                Tuple.Create(e.MeasureButtonIndex, currentCheckedButtonIndexList));
                commands.Execute(cmd);
                OdsTrace.Instance.WriteVerbose(string.Format("Copy settings from button: {0} to: {1} end ", e.MeasureButtonIndex, checkedString.ToString()));
                // Runs after the copy command has executed.
                currentContextTeMenu.CopyToMenuItem.UpdateMenuItemChecked();
            }
                    
        }

        /// <summary>
        /// Accepted sweeps, timeout and timeout-enabled are written together, and only when the
        /// menu reports e.Validated; otherwise the config is left unchanged.
        /// </summary>
        void contextMenu_StopCriteriaChanged(object sender, TeStopCriteriaChangedEventArgs e)
        {
            TeButtonConfig bconf = teMeasurementOptions.TeButtonCollection[e.MeasureButtonIndex];
            if (bconf != null)
            {
                if (e.Validated)
                {
                    bconf.AcceptedSweeps = e.AcceptedSweeps;
                    bconf.Timeout = e.Timeout;
                    bconf.TimeoutEnabled = e.TimeoutEnabled;
                }
            }
        }

        /// <summary>
        /// Like the stop criteria handler, this writes only when e.Validated is true.
        /// </summary>
        void contextMenu_AcceptanceCriteriaChanged(object sender, TeAcceptanceCriteriaChangedEventArgs e)
        {
            TeButtonConfig bconf = teMeasurementOptions.TeButtonCollection[e.MeasureButtonIndex];
            if (bconf != null)
            {
                if (e.Validated)
                {
                    bconf.AcceptanceCriteria = e.AcceptanceCriteria;
                }
            }
        }

        /// <summary>
        /// Unlike the criteria handlers, the level is written without a validation flag.
        /// </summary>
        void contextMenu_LevelChanged(object sender, CustomIntValueChangedEventArgs e)
        {
            TeButtonConfig bconf = teMeasurementOptions.TeButtonCollection[e.MeasureButtonIndex];
            if (bconf != null)
            {
                bconf.Level = e.CustomValue;
            }
        }

        /// <summary>
        /// Changes the stored title only; the button caption changes when a MeasurementTitle
        /// configuration change later calls SetButtonTitle.
        /// </summary>
        private void contextMenu_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            TeButtonConfig bconf = teMeasurementOptions.TeButtonCollection[e.MeasureButtonIndex];
            if (bconf != null)
            {
                bconf.Title = e.Title;
            }
        }

        /// <summary>
        /// Hides the info text unless another button's context menu is still open; see
        /// HideInformationPanel.
        /// </summary>
        void button_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (HideInformationPanel())
            {
                teInformationPanel.TeInformationPanelProperties.TextVisibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// The same check as the Closing handler, run again once the menu has actually closed.
        /// </summary>
        void button_ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            var contextMenu = (TeContextMenu)sender;
            if (HideInformationPanel())
            {
                teInformationPanel.TeInformationPanelProperties.TextVisibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Moves keyboard focus to MainStackPanel and centres the menu over it, then shows the
        /// settings of the button whose menu opens.
        /// </summary>
        void button_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Keyboard.Focus(this.MainStackPanel);
            ((ButtonGroup)e.Source).CustomContextMenu.PlacementTarget = this.MainStackPanel;
            ((ButtonGroup)e.Source).CustomContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;

            ButtonGroup buttonGroup = (ButtonGroup)sender;
            UpdateInformationPanel(buttonGroup.ButtonNo - 1);
        }
               
        /// <summary>
        /// Returns false only when the info text is visible and at least one of the six context
        /// menus is open; in every other case it returns true. For example, with the text hidden it
        /// returns true without looking at the menus.
        /// </summary>
        private bool HideInformationPanel()
        {
            bool returnValue = true;

            if (teInformationPanel.TeInformationPanelProperties.TextVisibility == Visibility.Visible)
            {
                for (int i = 0; i < measureButtons.Count; i++)
                {
                    ContextMenu contextMenu = measureButtons[i].CustomContextMenu;
                    if (contextMenu.IsOpen)
                    {
                        returnValue = false;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the button's TeButtonConfig and shows its level, resolved mode, accepted sweeps
        /// and stimulus type with the text made visible. It does nothing outside Idle or
        /// Disconnected unless forceUpdate is set.
        /// </summary>
        private void UpdateInformationPanel(int buttonIndex, bool forceUpdate = false)
        {
            if (((this.DeviceState == DeviceState.Idle) || (this.DeviceState == DeviceState.Disconnected)) || forceUpdate)
            {
                TeButtonConfig buttonConfig = teMeasurementOptions.TeButtonCollection.GetButtonConfig(buttonIndex);
                teInformationPanel.UpdateInformationPanel(buttonConfig.Level, GetMeasurementMode(buttonConfig.MeasurementMode, buttonConfig.Level), buttonConfig.AcceptedSweeps, buttonConfig.StimulusType, Visibility.Visible);
            }
        }

        /// <summary>
        /// Pushes every stored setting of one button into its caption, its sequence checkbox, its
        /// context menu and, where the info text is visible, the information panel. Mode is applied
        /// before level, so its Automatic mapping uses the level already shown in the panel.
        /// </summary>
        private void UpdateButtonWithMeasurementOptions(int measureButtonIndex)
        {
            ITeButtonConfig buttonConfig = teMeasurementOptions.TeButtonCollection.GetButtonConfig(measureButtonIndex);
            this.SetButtonTitle(measureButtonIndex, buttonConfig.Title);
            SetbuttonActiveInSequence(measureButtonIndex, buttonConfig.ActiveInSequence);

            this.SetButtonMode(measureButtonIndex, buttonConfig.MeasurementMode);
            this.SetButtonStimulusType(measureButtonIndex, buttonConfig.StimulusType);
            this.SetButtonLevel(measureButtonIndex, buttonConfig.Level);
            this.SetButtonAcceptedSweeps(measureButtonIndex, buttonConfig.AcceptedSweeps);
            this.SetButtonTimeout(measureButtonIndex, buttonConfig.Timeout);
            this.SetButtonTimeoutEnabled(measureButtonIndex, buttonConfig.TimeoutEnabled);
            this.SetButtonAcceptanceCriteria(measureButtonIndex, buttonConfig.AcceptanceCriteria);
        }

        /// <summary>
        /// Only the information panel is touched, and only while its text is visible, so a hidden
        /// panel keeps its old stimulus type until UpdateInformationPanel refreshes everything.
        /// </summary>
        private void SetButtonStimulusType(int measureButtonIndex, StimulusType stimulusType)
        {
            if (this.teInformationPanel.TeInformationPanelProperties.TextVisibility == Visibility.Visible)
            {
                this.teInformationPanel.TeInformationPanelProperties.StimulusType = stimulusType;
            }
        }

        /// <summary>
        /// Only Automatic is converted: a level of 65 or more maps to NonLinear, lower to Linear.
        /// Example: Automatic at 70 gives NonLinear, at 60 Linear; other modes pass through unchanged.
        /// </summary>
        private MeasurementMode GetMeasurementMode(MeasurementMode mode, int level)
        {
            MeasurementMode convertedMode = mode;
            // Automatic is shown as the mode it resolves to (nonlinear from 65 upward).
            if (mode == MeasurementMode.Automatic)
                convertedMode = level >= 65 ? MeasurementMode.NonLinear : MeasurementMode.Linear;
            return convertedMode;
        }

        private void SetButtonMode(int measureButtonIndex, MeasurementMode mode)
        {
            if (this.teInformationPanel.TeInformationPanelProperties.TextVisibility == Visibility.Visible)
            {
                // Mode conversion uses the level currently shown in the information panel, not the
                // level stored for measureButtonIndex.
                this.teInformationPanel.TeInformationPanelProperties.Mode = GetMeasurementMode(mode, this.teInformationPanel.TeInformationPanelProperties.Level);
            }
        }

        /// <summary>
        /// The context menu is always updated; the information panel only while its text is
        /// visible.
        /// </summary>
        private void SetButtonAcceptedSweeps(int measureButtonIndex, int sweeps)
        {
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedAcceptedSweeps(sweeps);
            if (this.teInformationPanel.TeInformationPanelProperties.TextVisibility == Visibility.Visible)
            {
                this.teInformationPanel.TeInformationPanelProperties.AcceptedSweeps = sweeps;
            }
        }
        private void SetButtonTimeout(int measureButtonIndex, int timeout)
        {
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedTimeout(timeout);
        }
        private void SetButtonTimeoutEnabled(int measureButtonIndex, bool timeoutEnabled)
        {
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedTimeoutEnabled(timeoutEnabled);
        }

        private void SetButtonLevel(int measureButtonIndex, int level)
        {
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedLevel(level);

            if (this.teInformationPanel.TeInformationPanelProperties.TextVisibility == Visibility.Visible)
            {
                this.teInformationPanel.TeInformationPanelProperties.Level = level;
            }
        }

        private void SetButtonAcceptanceCriteria(int measureButtonIndex, TeAcceptanceCriteria acceptanceCriteria)
        {
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedAcceptanceCriteria(acceptanceCriteria);
        }

        private void SetButtonTitle(int measureButtonIndex, string title)
        {
            this.measureButtons[measureButtonIndex].ButtonTitle = title;
            TeContextMenu teContextMenu = (TeContextMenu)this.measureButtons[measureButtonIndex].CustomContextMenu;
            teContextMenu.UpdateSelectedButtonTitle(title);
        }

        /// <summary>
        /// Applies each changed item in list order. Unknown ConfigurationIds are ignored, and a
        /// NewValue of the wrong type throws InvalidCastException at the cast.
        /// </summary>
        public void ConfigurationPropertyListChanged(List<ConfigPropertyInfo> configurationChangedList)
        {
            foreach (var configurationChangedItem in configurationChangedList)
            {
                // Used by the per-button settings; the six curve colour cases ignore it and use
                // their fixed indices 0 to 5.
                int measureButtonIndex = configurationChangedItem.Index;

                #region Measure Button rotary settings
                switch (configurationChangedItem.ConfigurationId)
                {
                    case ConfigurationId.Curve1Color:
                        // NewValue is unboxed as SerializableColor and then converted to
                        // System.Drawing.Color.
                        this.SetbuttonColor(0, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Curve2Color:
                        this.SetbuttonColor(1, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Curve3Color:
                        this.SetbuttonColor(2, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Curve4Color:
                        this.SetbuttonColor(3, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Curve5Color:
                        this.SetbuttonColor(4, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Curve6Color:
                        this.SetbuttonColor(5, (System.Drawing.Color)(SerializableColor)configurationChangedItem.NewValue);
                        break;

                    case ConfigurationId.MeasurementTitle:
                        this.SetButtonTitle(measureButtonIndex, (string)configurationChangedItem.NewValue);
                        break;

                    case ConfigurationId.MeasurementActiveInSequence:
                        SetbuttonActiveInSequence(measureButtonIndex, (bool)configurationChangedItem.NewValue);
                        break;

                    case ConfigurationId.MeasurementLevel:
                        this.SetButtonLevel(measureButtonIndex, (int)configurationChangedItem.NewValue);
                        break;

                    case ConfigurationId.MeasurementAcceptedSweeps:
                        this.SetButtonAcceptedSweeps(measureButtonIndex, (int)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.MeasurementTimeOut:
                        this.SetButtonTimeout(measureButtonIndex, (int)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.MeasurementTimeoutEnabled:
                        this.SetButtonTimeoutEnabled(measureButtonIndex, (bool)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.MeasurementTeResults:
                        this.SetButtonAcceptanceCriteria(measureButtonIndex, (TeAcceptanceCriteria)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.Te_MeasurementOptions_ButtonMeasurementMode:
                        this.SetButtonMode(measureButtonIndex, (MeasurementMode)configurationChangedItem.NewValue);
                        break;
                    case ConfigurationId.MeasurementStimulusType:
                        this.SetButtonStimulusType(measureButtonIndex, (StimulusType)configurationChangedItem.NewValue);
                        break;

                    case ConfigurationId.ArtifactRejectLevel:
                        teSeArtifactRejectLevelPanel.UpdateArtifactRejectLevelSilently((double)configurationChangedItem.NewValue);
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Sets the checkbox first, then recomputes the panel-wide ActiveInSequence from all six
        /// buttons, so it reflects this change.
        /// </summary>
        private void SetbuttonActiveInSequence(int measureButtonIndex, Boolean activeInSequence)
        {
            measureButtons[measureButtonIndex].SequenceIsChecked = activeInSequence;
            this.ActiveInSequence = IsAnySequenceCheckBoxChecked();
        }

        /// <summary>
        /// Returns at the first checked button; false when none is checked.
        /// </summary>
        private bool IsAnySequenceCheckBoxChecked()
        {
            foreach (var measureButton in measureButtons)
            {
                if (measureButton.SequenceIsChecked)
                    return true;
            }
            return false;
            
        }
        /// <summary>
        /// Only R, G and B are copied; Color.FromRgb makes the colour opaque, so a half-transparent
        /// curve colour is drawn as a solid button.
        /// </summary>
        private void SetbuttonColor(int measureButtonIndex, System.Drawing.Color color)
        {
            measureButtons[measureButtonIndex].ExpandButtonColor =
                    new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }

        /// <summary>
        ///     A click event on a measure button
        /// </summary>
        private void StartMeasurement(int curveId)
        {
            // Only start if not already running
            if (this.DeviceState == DeviceState.Idle)
            {
                // Passes the curve id and true with StartTeMeasurement. In any non-idle state the
                // same click sends AbortCurrentMeasurement instead, so the running button's stop
                // symbol acts as abort.
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement begin curveid: {0} DeviceState: {1} " , curveId, this.DeviceState.ToString()));
                var cmd = new CommandDescriptor(CommandId.StartTeMeasurement, curveId, true);
                commands.Execute(cmd);
                OdsTrace.Instance.WriteVerbose(string.Format("StartMeasurement end curveid: {0} DeviceState: {1} ", curveId, this.DeviceState.ToString()));
            }
            else
            {
                var cmd = new CommandDescriptor(CommandId.AbortCurrentMeasurement);
                commands.Execute(cmd);

            }

        }
        /// <summary>
        /// Reached from buttonSequence1_Click. Outside Idle it does nothing, with no abort branch.
        /// </summary>
        private void StartSequenceMeasurement()
        {
            // Only start if not already running
            if (this.DeviceState == DeviceState.Idle)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement begin: DeviceState: {0} ", this.DeviceState.ToString()));
                var cmd = new CommandDescriptor(CommandId.StartTeSequenceMeasurementPanel);
                commands.Execute(cmd);
                OdsTrace.Instance.WriteVerbose(string.Format("StartSequenceMeasurement end:  DeviceState: {0} ", this.DeviceState.ToString()));
            }
        }
        #endregion

        private void ProbeFit_Click(object sender, RoutedEventArgs e)
        {
            // Launches probe fit with the StandAlone launch context.
            var cmd = new CommandDescriptor(CommandId.StartProbeFit, ProbeFitLaunchContext.StandAlone);
            commands.Execute(cmd);
        }

        /// <summary>
        /// While waiting for the fixture, the button shows a notice in the result window; while
        /// measuring, it pauses with argument -1. In any other state it does nothing.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeviceState == DeviceState.RunningAwaitFixture)
            {
                var cmd = new CommandDescriptor(CommandId.ResultWindowShowNotice);
                commands.Execute(cmd);
            }
            else if (this.DeviceState == DeviceState.Measuring)
            {
                var cmd = new CommandDescriptor(CommandId.PauseCurrentMeasurement, -1);
                commands.Execute(cmd);
            }
        }

        /// <summary>
        /// Any SelectedEar other than Left proposes Left. Because SelectedEar is not changed here,
        /// repeated clicks keep proposing the same ear until it is set from outside.
        /// </summary>
        private void earSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            Ear newEarSelection = Ear.Left;
            if (SelectedEar == Ear.Left)
            {
                newEarSelection = Ear.Right;
            }
            else
            {
                newEarSelection = Ear.Left;
            }

            if (this.CurrentMeasurementEar_Changed != null)
            {
                this.CurrentMeasurementEar_Changed(this, new EventArgs<Ear>(newEarSelection));
            }
        }

        private void buttonSequence1_Click(object sender, EventArgs e)
        {
            StartSequenceMeasurement();
        }
    }
}
