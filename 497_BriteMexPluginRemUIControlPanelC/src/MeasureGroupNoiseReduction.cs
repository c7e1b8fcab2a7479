/*
 * A WPF measurement panel with three measurement buttons, built on MeasureGroupBase.
 * InitializeNoiseReduction runs base Initialize first and then prepares each sub-group and each
 * button's context menu. It then loads the adaptation interval from the stored configuration and
 * binds the control to itself. Function changes made in a button's context menu are passed back
 * through OnButtonFunctionChanged. In on-top mode the options, spectrum and fitting-mode groups
 * are collapsed, and the signal details are shown instead as tooltips on the three buttons.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using IxbeVel.MediaConfiguration;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System.Drawing;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;


namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class MeasureGroupNoiseReduction : MeasureGroupBase
    {
        /// <summary>
        /// Set by the three-argument constructor and by InitializeNoiseReduction, and read only by
        /// InitAdaptationInterval.
        /// </summary>
        private Configuration configuration;

        public MeasureGroupNoiseReduction()
        {
            InitializeComponent();
        }

        public MeasureGroupNoiseReduction(Sounds sounds,  Dictionary<MeasureButton, IButtonConfig> buttonConfigurations, Configuration configuration)
            : base(sounds, buttonConfigurations)
        {
            this.configuration = configuration;
        }

        public void InitializeNoiseReduction(Sounds sounds,Dictionary<MeasureButton, IButtonConfig> buttonConfigurations, Configuration configuration)
        {
            // This must be assigned before InitAdaptationInterval runs further down, because that
            // call reads NoiseReductionMeasurementSettings from it.
            this.configuration = configuration;

            this.Initialize(sounds, buttonConfigurations);

            // The button groups are initialized before their CustomContextMenu is read and cast
            // below.
            this.InitOpenREMCalibrationGroup(this.openREMCalibrationGroup1);
            this.InitFittingModeGroup(this.fittingModeGroup1);
            this.InitButtonGroup(this.buttonGroup1, MeasureButton.Button1);
            this.InitButtonGroup(this.buttonGroup2, MeasureButton.Button2);
            this.InitButtonGroup(this.buttonGroup3, MeasureButton.Button3);
                     
            // A direct cast throws InvalidCastException if a button's menu is not a
            // ContextMenuNoiseReduction. A null menu passes the cast but fails when its fields are
            // read in the calls below.
            var contextMenu1 = (ContextMenuNoiseReduction)buttonGroup1.CustomContextMenu;
            var contextMenu2 = (ContextMenuNoiseReduction)buttonGroup2.CustomContextMenu;
            var contextMenu3 = (ContextMenuNoiseReduction)buttonGroup3.CustomContextMenu;
                   
            // By the parameter order, the four nulls fill the duration dialog, both MPO level
            // dialogs and the MPO menu item, which these menus do not pass.
            this.InitContextMenues(MeasureButton.Button1, contextMenu1, contextMenu1.levelMenuItemDialog, contextMenu1.buttonTitleMenuDialog, contextMenu1.signalTypeMenuItem, null, null, null, null,contextMenu1.internalSignalMenuItem, contextMenu1.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button2, contextMenu2, contextMenu2.levelMenuItemDialog, contextMenu2.buttonTitleMenuDialog, contextMenu2.signalTypeMenuItem, null, null, null, null,contextMenu2.internalSignalMenuItem,  contextMenu2.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button3, contextMenu3, contextMenu3.levelMenuItemDialog, contextMenu3.buttonTitleMenuDialog, contextMenu3.signalTypeMenuItem, null, null, null, null,contextMenu3.internalSignalMenuItem,  contextMenu3.copyToMenuItem);
                   
            this.InitSignalOptionsGroup(this.signalOptionsGroup1);
            this.InitShowSignalSpectrumGroup(this.showSignalSpectrumGroup1);
            this.InitAdaptionIntervalGroup(this.adaptationInterval1);
            // The interval group is initialized before its value is set from the configuration.
            this.InitAdaptationInterval();
                   
            this.SetButtonExpandColor(MeasureButton.Button1, Color.Silver);
            this.SetButtonExpandColor(MeasureButton.Button2, Color.Silver);
            this.SetButtonExpandColor(MeasureButton.Button3, Color.Silver);
                   
            // Bindings in the markup resolve against this control's own properties.
            this.DataContext = this;
        }

        private void InitAdaptationInterval()
        {
            // The configured adaptation interval becomes the control's starting value, together
            // with two fixed arguments.
            this.adaptationInterval1.Initialize(configuration.NoiseReductionMeasurementSettings.AdaptationInterval,25, 2);
        }

        /// <summary>
        /// Only the displayed value changes here; the stored configuration is left as it is.
        /// </summary>
        public override void SetAdaptationInterval(int value)
        {
            this.adaptationInterval1.Value = value;
        }

        /// <summary>
        /// The base wiring runs first. After that, the menu is synced to the button's current
        /// function, its changes are forwarded, and the button's own entry is marked in the copy-to
        /// list.
        /// </summary>
        protected override void InitContextMenues(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu,
            ContextMenuDialog levelmenuDialog, ButtonTitleMenuDialog buttonTitleMenuDialog,
            MenuItemWithRadioButton signalTypeMenuItem, ContextMenuDialog durationMenuDialog,
            ContextMenuDialog mpoCouplerLevelMenuItemDialog, ContextMenuDialog mpoRealEarLevelMenuItemDialog,
            MenuItem mpoMenuItem,
            MenuItem internalSignalMenuItem, CopyToMenuItem copyToMenuItem)
        {
            base.InitContextMenues(measureButton, remBaseContextMenu, levelmenuDialog, buttonTitleMenuDialog,
                signalTypeMenuItem, durationMenuDialog,
                mpoCouplerLevelMenuItemDialog, mpoRealEarLevelMenuItemDialog, mpoMenuItem, internalSignalMenuItem, copyToMenuItem);

            if (this.ButtonLink[measureButton].CustomContextMenu is REMBaseContextMenu)
            {
                var contextMenu = this.ButtonLink[measureButton].CustomContextMenu as REMBaseContextMenu;

                // The menu shows the function already stored in this button's configuration.
                contextMenu.UpdateButtonFunction(this.ButtonLink[measureButton].ButtonConfig.ButtonFunction);
                // Each call adds another handler, so initializing the same button twice would
                // forward every change twice.
                contextMenu.ButtonFunctionChanged += contextMenu_ButtonFunctionChanged;
                // Button1 to Button3 map to copy-to indices 0 to 2. Any other button leaves the
                // list untouched.
                switch (measureButton)
                {
                    case MeasureButton.Button1:
                        contextMenu._CopyToMenuItem.ToggleTheSourceItem(0);
                        break;
                    case MeasureButton.Button2:
                        contextMenu._CopyToMenuItem.ToggleTheSourceItem(1);
                        break;
                    case MeasureButton.Button3:
                        contextMenu._CopyToMenuItem.ToggleTheSourceItem(2);
                        break;
                }
            }
        }

        void contextMenu_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            this.OnButtonFunctionChanged(e.MeasureButton, e.ButtonFunction);
        }
              
        /// <summary>
        /// Each System.Drawing color is copied channel by channel, alpha included, into a WPF
        /// brush. For example A=255, R=255, G=0, B=0 gives an opaque red fill. Both symbols get a
        /// white stroke.
        /// </summary>
        public override void SetSnapShotColor(MeasureButton measureButton, Color curveColor1, Color curveColor2)
        {
            base.SetSnapShotColor(measureButton, curveColor1, curveColor2);
            this.ButtonLink[measureButton].SnapshotSymbol1Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(curveColor1.A, curveColor1.R, curveColor1.G, curveColor1.B));
            this.ButtonLink[measureButton].SnapshotSymbol2Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(curveColor2.A, curveColor2.R, curveColor2.G, curveColor2.B));
            this.ButtonLink[measureButton].SnapshotSymbol1Stroke = System.Windows.Media.Brushes.White;
            this.ButtonLink[measureButton].SnapshotSymbol2Stroke = System.Windows.Media.Brushes.White;           
        }

        /// <summary>
        /// Reapplies the on-top layout whenever the calibration group's visibility changes.
        /// </summary>
        private void openREMCalibrationGroup1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.MoveGuiElements(this.OnTopMode);
        }

        /// <summary>
        /// In on-top mode every button gets the same tooltip. For SignalName "Noise" and Level "65"
        /// the first two lines read "Noise" and " 65 dB", followed by the formatted duration.
        /// Outside on-top mode the tooltip is null, which removes any existing tooltips.
        /// </summary>
        public override void SetSignalOptions(string SignalName, string Level, TimeSpan duration)
        {
            if (this.signalOptionsGroup1 != null)
            {
                this.signalOptionsGroup1.Show(SignalName, Level, duration);
            }
            string tooltip = null;
            if (this.OnTopMode)
            {
                tooltip = string.Format("{0}\n {1} {2}\n {3}", SignalName, Level, "dB", this.signalOptionsGroup1.GetTimeSpanString(duration));
            }
                        
            this.buttonGroup1.ToolTip = tooltip;
            this.buttonGroup2.ToolTip = tooltip;
            this.buttonGroup3.ToolTip = tooltip;
         
        }

        /// <summary>
        /// The tooltips are reset only in on-top mode; the options group is cleared either way.
        /// </summary>
        public override void ClearSignalOptions()
        {         
            if (this.signalOptionsGroup1 != null)
            {
                this.signalOptionsGroup1.Clear();
            }
            if (this.OnTopMode)
            {

                this.buttonGroup1.ToolTip = null;
                this.buttonGroup2.ToolTip = null;
                this.buttonGroup3.ToolTip = null;
                  
            }
        }
        /// <summary>
        /// Collapsed groups take no layout space. Leaving on-top mode makes all three groups
        /// visible again, and the other groups are not changed.
        /// </summary>
        protected override void MoveGuiElements(bool onTopEnable)
        {
            if (onTopEnable)
            {                
                this.signalOptionsGroup1.Visibility = Visibility.Collapsed;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Collapsed;
                this.fittingModeGroup1.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {               
                this.signalOptionsGroup1.Visibility = Visibility.Visible;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Visible;
                this.fittingModeGroup1.Visibility = Visibility.Visible;
            }

              
        }

    }
}
