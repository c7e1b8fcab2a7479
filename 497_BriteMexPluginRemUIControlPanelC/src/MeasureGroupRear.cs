/*
 * A WPF measurement panel with five measurement buttons and a sequence group, built on
 * MeasureGroupBase. InitializeRear runs base Initialize, then sets up each sub-group and each
 * button group. Next it wires every button's context menu, including its duration and MPO items,
 * then binds the control to itself and forces a layout pass. Function changes made in a context
 * menu go back through OnButtonFunctionChanged. On-top mode collapses the fitting-mode, options
 * and spectrum groups and moves the signal details into tooltips on all five buttons.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using IxbeVel.MediaConfiguration;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;


namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class MeasureGroupRear : MeasureGroupBase
    {
        private Configuration configuration;

        public MeasureGroupRear()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the base constructor runs before the configuration is stored.
        /// </summary>
        public MeasureGroupRear(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations, Configuration configuration)
            : base(sounds, buttonConfigurations)
        {            
            this.configuration = configuration;
        }

        /// <summary>
        /// Call this once the control exists. It assumes the named groups created from markup are
        /// already set.
        /// </summary>
        public void InitializeRear(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations, Configuration configuration)
        {
            this.configuration = configuration;

            // Base initialization runs before any sub-group or button group is set up.
            this.Initialize(sounds, buttonConfigurations);

            this.InitOpenREMCalibrationGroup(this.openREMCalibrationGroup1);
            this.InitFittingModeGroup(this.fittingModeGroup1);
            this.InitSequenceGroup(this.sequenceGroup1);
            // Buttons 1 to 5 are each paired with their own group. These calls come before the
            // menus are read below, so the menus are cast after their groups are initialized.
            this.InitButtonGroup(this.buttonGroup1, MeasureButton.Button1);
            this.InitButtonGroup(this.buttonGroup2, MeasureButton.Button2);
            this.InitButtonGroup(this.buttonGroup3, MeasureButton.Button3);
            this.InitButtonGroup(this.buttonGroup4, MeasureButton.Button4);
            this.InitButtonGroup(this.buttonGroup5, MeasureButton.Button5);                    
           

            // A direct cast throws InvalidCastException if a menu is not a ContextMenuRear. A null
            // menu only fails later, when its fields are accessed.
            var contextMenu1 = (ContextMenuRear)buttonGroup1.CustomContextMenu;
            var contextMenu2 = (ContextMenuRear)buttonGroup2.CustomContextMenu;
            var contextMenu3 = (ContextMenuRear)buttonGroup3.CustomContextMenu;
            var contextMenu4 = (ContextMenuRear)buttonGroup4.CustomContextMenu;
            var contextMenu5 = (ContextMenuRear)buttonGroup5.CustomContextMenu;

            // Unlike the noise reduction panel, every slot is filled here, including duration,
            // both MPO level dialogs (the NonVOC variants) and the MPO menu item.
            this.InitContextMenues(MeasureButton.Button1, contextMenu1, contextMenu1.levelMenuItemDialog,
            contextMenu1.buttonTitleMenuDialog, contextMenu1.signalTypeMenuItem, contextMenu1.durationTimeMenuItemDialog, contextMenu1.mpoCouplerLevelMenuDialogNonVOC, contextMenu1.mpoRealEarLevelMenuDialogNonVOC, contextMenu1.mpoMenuItem, contextMenu1.internalSignalMenuItem, contextMenu1.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button2, contextMenu2, contextMenu2.levelMenuItemDialog,
            contextMenu2.buttonTitleMenuDialog, contextMenu2.signalTypeMenuItem, contextMenu2.durationTimeMenuItemDialog, contextMenu2.mpoCouplerLevelMenuDialogNonVOC, contextMenu2.mpoRealEarLevelMenuDialogNonVOC, contextMenu2.mpoMenuItem, contextMenu2.internalSignalMenuItem, contextMenu2.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button3, contextMenu3, contextMenu3.levelMenuItemDialog,
            contextMenu3.buttonTitleMenuDialog, contextMenu3.signalTypeMenuItem, contextMenu3.durationTimeMenuItemDialog, contextMenu3.mpoCouplerLevelMenuDialogNonVOC, contextMenu3.mpoRealEarLevelMenuDialogNonVOC, contextMenu3.mpoMenuItem, contextMenu3.internalSignalMenuItem, contextMenu3.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button4, contextMenu4, contextMenu4.levelMenuItemDialog,
            contextMenu4.buttonTitleMenuDialog, contextMenu4.signalTypeMenuItem, contextMenu4.durationTimeMenuItemDialog, contextMenu4.mpoCouplerLevelMenuDialogNonVOC, contextMenu4.mpoRealEarLevelMenuDialogNonVOC, contextMenu4.mpoMenuItem, contextMenu4.internalSignalMenuItem, contextMenu4.copyToMenuItem);
            this.InitContextMenues(MeasureButton.Button5, contextMenu5, contextMenu5.levelMenuItemDialog,
            contextMenu5.buttonTitleMenuDialog, contextMenu5.signalTypeMenuItem, contextMenu5.durationTimeMenuItemDialog, contextMenu5.mpoCouplerLevelMenuDialogNonVOC, contextMenu5.mpoRealEarLevelMenuDialogNonVOC, contextMenu5.mpoMenuItem, contextMenu5.internalSignalMenuItem, contextMenu5.copyToMenuItem);

            this.InitSignalOptionsGroup(this.signalOptionsGroup1);
            this.InitShowSignalSpectrumGroup(this.showSignalSpectrumGroup1);

            // Bindings in the markup resolve against this control's own properties.
            this.DataContext = this;
            // Forces a measure and arrange pass now, so sizes are current when this method
            // returns.
            this.UpdateLayout();
        }

        /// <summary>
        /// The base wiring runs first. After that, the menu is synced to the button's stored
        /// function, function changes are forwarded, and the button's own entry is marked in the
        /// copy-to list.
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
                
                // The menu shows the function already held in this button's configuration.
                contextMenu.UpdateButtonFunction(this.ButtonLink[measureButton].ButtonConfig.ButtonFunction);
                // Each call adds another handler, so wiring the same button twice would forward
                // every change twice.
                contextMenu.ButtonFunctionChanged += contextMenu_ButtonFunctionChanged;
                // Button1 to Button5 map to copy-to indices 0 to 4 in order. For example, Button4
                // marks index 3.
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
                    case MeasureButton.Button4:
                        contextMenu._CopyToMenuItem.ToggleTheSourceItem(3);
                        break;
                    case MeasureButton.Button5:
                        contextMenu._CopyToMenuItem.ToggleTheSourceItem(4);
                        break;
                }
            }
        }

        /// <summary>
        /// The menu event's button and function are forwarded to the base notification.
        /// </summary>
        void contextMenu_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            this.OnButtonFunctionChanged(e.MeasureButton, e.ButtonFunction);
        }

        /// <summary>
        /// In on-top mode all five buttons share one tooltip: the signal name, then the level with
        /// " dB", then the duration as formatted by the options group. Otherwise a null tooltip is
        /// set, which removes any existing ones.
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
            this.buttonGroup4.ToolTip = tooltip;
            this.buttonGroup5.ToolTip = tooltip;
        }

        /// <summary>
        /// The options group is cleared whenever it exists, but the tooltips are reset only in
        /// on-top mode.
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
                this.buttonGroup4.ToolTip = null;
                this.buttonGroup5.ToolTip = null;
            }
        }

        /// <summary>
        /// The fitting-mode, options and spectrum groups are collapsed so they take no space. They
        /// become visible again when on-top mode ends, and the sequence and button groups stay as
        /// they are.
        /// </summary>
        protected override void MoveGuiElements(bool onTopEnable)
        {
            if (onTopEnable)
            {
                this.fittingModeGroup1.Visibility = Visibility.Collapsed;
                this.signalOptionsGroup1.Visibility = Visibility.Collapsed;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Collapsed;              
                return;
            }
            else
            {
                this.fittingModeGroup1.Visibility = Visibility.Visible;
                this.signalOptionsGroup1.Visibility = Visibility.Visible;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Visible;
            }
            
            
            
                     
        }

    }
}
