/*
 * Sets up a WPF free-style measurement panel with six numbered measure buttons and a snapshot
 * button inside the sequence group. It gives each button a free-style context menu for primary,
 * favorite and secondary signal types, secondary relative level, routing, CD tracks and copy-to,
 * and its event handlers write the user's menu choices back into that button's IButtonConfig.
 * After construction, InitializeFreeStyle must run before anything else: it stores the
 * configuration and favorites, calls the base Initialize, and then sets up the groups, buttons and
 * context menus in a fixed order. Later calls such as UpdateSounds, Update and UpdateCdTracks
 * rebuild or re-select menu entries from the current configurations. Tooltips and the visibility
 * of the option groups depend on OnTopMode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TimeSpan = System.TimeSpan;

using IxbeVel.MediaConfiguration;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.SoundUtility;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;
using ButtonTitleMenuDialog = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources.ButtonTitleMenuDialog;
using ButtonGroup = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources.ButtonGroup;


namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    /// <summary>
    /// Interaction logic for MeasureGroupFreeStyle.xaml
    /// </summary>
    public partial class MeasureGroupFreeStyle : MeasureGroupBase
    {
        /// <summary>
        /// Only ShowRouting reads this field, and it dereferences it without a check, so
        /// InitializeFreeStyle must have stored it before any routing update runs.
        /// </summary>
        private Configuration configuration;
        /// <summary>
        /// The favorites list that UpDateFavoritSignalType walks to fill each menu's favorite
        /// strip. Replacing it does not rebuild any menu by itself.
        /// </summary>
        private Sounds favoriteSounds;

        /// <summary>
        /// Only builds the XAML-defined children. The configuration and favorites stay unset until
        /// InitializeFreeStyle supplies them.
        /// </summary>
        public MeasureGroupFreeStyle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the sounds and button configurations to the base and keeps the favorites, but
        /// leaves configuration unset, so InitializeFreeStyle is still needed before routing can be
        /// shown.
        /// </summary>
        public MeasureGroupFreeStyle(Sounds sounds,
                                     Dictionary<Rem.UI.ControlPanelComponentsWpf.MeasureButton, IButtonConfig> buttonConfigurations,
                                     Sounds favoriteSounds)
            : base(sounds, buttonConfigurations)
        {
            this.favoriteSounds = favoriteSounds;
        }

        /// <summary>
        /// The order of these steps matters: the base is initialized first, then the child groups,
        /// then the button bindings, then the context menus that look those bindings up. The
        /// indicator and option groups come last.
        /// </summary>
        public void InitializeFreeStyle(Sounds sounds,
                                        Dictionary<MeasureButton, IButtonConfig> buttonConfigurations,
                                        Configuration configuration,
                                        Sounds favoriteSounds)
        {
            this.configuration = configuration;

            this.favoriteSounds = favoriteSounds;

            // Runs before any child group or button is touched, so the rest of this method works
            // against the new sounds and configurations.
            Initialize(sounds, buttonConfigurations);

            // Sets up the child groups one at a time. The sequence group has to come before the
            // button bindings because it owns the snapshot button.
            InitOpenREMCalibrationGroup(openREMCalibrationGroup1);
            InitFittingModeGroup(fittingModeGroup1);
            InitSequenceGroup(sequenceGroup1); //has to be done before InitButtonGroups
            InitRecordingGroup(recordingControlGroup1);

            //Init Button Groups
            InitButtonGroup(this.sequenceGroup1.snapShotButton1, MeasureButton.SnapShotButton);
            // Each call binds a visual group to its MeasureButton key. These calls run before the
            // context menus because the context-menu setup looks every key up in ButtonLink.
            InitButtonGroup(this.buttonGroup1, MeasureButton.Button1);
            InitButtonGroup(this.buttonGroup2, MeasureButton.Button2);
            InitButtonGroup(this.buttonGroup3, MeasureButton.Button3);
            InitButtonGroup(this.buttonGroup4, MeasureButton.Button4);
            InitButtonGroup(this.buttonGroup5, MeasureButton.Button5);
            InitButtonGroup(this.buttonGroup6, MeasureButton.Button6);

            //ContextMenues
            InitContextMenues(MeasureButton.SnapShotButton,
                              (REMBaseContextMenu) this.sequenceGroup1.snapShotButton1.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.sequenceGroup1.snapShotButton1.CustomContextMenu).levelMenuItemDialog,
                              null,
                              ((ContextMenuFreeStyle) this.sequenceGroup1.snapShotButton1.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.sequenceGroup1.snapShotButton1.CustomContextMenu).durationTimeMenuItemDialog,
                              null,
                              null,
                              null,
                              ((ContextMenuFreeStyle) this.sequenceGroup1.snapShotButton1.CustomContextMenu).internalSignalMenuItem,
                              null);


            // The snapshot call above passes null for the title dialog, both MPO level dialogs,
            // the MPO item and the copy-to item, while each numbered button passes all of its
            // items. Every direct cast here throws InvalidCastException if the menu is not a
            // ContextMenuFreeStyle.
            InitContextMenues(MeasureButton.Button1,
                              (REMBaseContextMenu) this.buttonGroup1.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu).copyToMenuItem);
            InitContextMenues(MeasureButton.Button2,
                              (REMBaseContextMenu) this.buttonGroup2.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu).copyToMenuItem);
            InitContextMenues(MeasureButton.Button3,
                              (REMBaseContextMenu) this.buttonGroup3.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu).copyToMenuItem);
            InitContextMenues(MeasureButton.Button4,
                              (REMBaseContextMenu) this.buttonGroup4.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu).copyToMenuItem);
            InitContextMenues(MeasureButton.Button5,
                              (REMBaseContextMenu) this.buttonGroup5.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu).copyToMenuItem);
            InitContextMenues(MeasureButton.Button6,
                              (REMBaseContextMenu) this.buttonGroup6.CustomContextMenu,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).levelMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).buttonTitleMenuDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).signalTypeMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).durationTimeMenuItemDialog,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).mpoCouplerLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).mpoRealEarLevelMenuDialogNonVOC,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).mpoMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).internalSignalMenuItem,
                              ((ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu).copyToMenuItem);

            // The indicator starts at 0 with a warning threshold of 65. Both values are set before
            // InitIndicator receives the control.
            this.indicator1.Value = 0.0d;
            this.indicator1.WarningThresholdValue = 65.0d;
            this.InitIndicator(this.indicator1);

            // The signal-options and spectrum groups are set up last. MoveGuiElements later shows
            // or collapses them.
            this.InitSignalOptionsGroup(signalOptionsGroup1);    
            this.InitShowSignalSpectrumGroup(showSignalSpectrumGroup1);
        }

        /// <summary>
        /// Only replaces the stored list. The menus keep showing the old favorites until
        /// UpdateSounds or Update calls UpDateFavoritSignalType again.
        /// </summary>
        public override void SetFavoriteSignalTypes(Sounds favoriteSounds)
        {
            this.favoriteSounds = favoriteSounds;
        }

        /// <summary>
        /// Stores the new sound list, then rebuilds the signal menus of every button in
        /// buttonConfigurations so they list the new sounds instead of the old ones.
        /// </summary>
        public override void UpdateSounds(Sounds sounds)
        {
            Sounds = sounds;

            foreach (KeyValuePair<MeasureButton, IButtonConfig> buttonConfig in this.buttonConfigurations)
            {
                // Assumes that each key in buttonConfigurations has a ButtonLink entry whose menu
                // is a ContextMenuFreeStyle, because the result is used directly.
                ContextMenuFreeStyle freeStyleContextMenu = this.ButtonLink[buttonConfig.Key].CustomContextMenu as ContextMenuFreeStyle;
                // Reads the configuration through ButtonLink rather than from the dictionary value
                // of the loop.
                IButtonConfig config = this.ButtonLink[buttonConfig.Key].ButtonConfig;

                // Both the primary menu and the favorites strip are emptied before refilling, so
                // repeated updates do not stack entries. The refill passes the button's McfId.
                freeStyleContextMenu.signalTypeMenuItem.Items.Clear();
                freeStyleContextMenu.favoriteSignalTypeContextMenuStrip.Items.Clear();
                this.SetupSignalTypes(freeStyleContextMenu._SignalTypeMenuItem, config.McfId,
                                      freeStyleContextMenu);

                // Clears and refills the secondary signal menu in the same way, this time using
                // McfSecondaryId.
                freeStyleContextMenu.secondarySignalMenuItem.Items.Clear();
                this.SetupSignalTypes(freeStyleContextMenu.secondarySignalMenuItem, config.McfSecondaryId,
                                      freeStyleContextMenu);

                // Rebuilding the favorites also reloads the level choices for the favorite that
                // matches the button's primary McfId.
                this.UpDateFavoritSignalType(buttonConfig.Key, freeStyleContextMenu);
            }
        }

        /// <summary>
        /// The base does the shared menu wiring first. For free-style menus this override then
        /// syncs the menu from the stored configuration and attaches handlers with +=, so it is
        /// meant to run once per button.
        /// </summary>
        protected override void InitContextMenues(MeasureButton measureButton,
                                                        REMBaseContextMenu remBaseContextMenu,
                                                        ContextMenuDialog levelmenuDialog,
                                                        ButtonTitleMenuDialog buttonTitleMenuDialog,
                                                        MenuItemWithRadioButton signalTypeMenuItem,
                                                        ContextMenuDialog durationMenuDialog,
                                                        ContextMenuDialog mpoCouplerLevelMenuItemDialog,
                                                        ContextMenuDialog mpoRealEarLevelMenuItemDialog,
                                                        System.Windows.Controls.MenuItem mpoMenuItem,
                                                        System.Windows.Controls.MenuItem internalSignalMenuItem,
                                                        CopyToMenuItem copyToMenuItem)
        {
            base.InitContextMenues(measureButton, remBaseContextMenu, levelmenuDialog, buttonTitleMenuDialog,
                                   signalTypeMenuItem, durationMenuDialog, mpoCouplerLevelMenuItemDialog,
                                   mpoRealEarLevelMenuItemDialog, mpoMenuItem,
                                   internalSignalMenuItem, copyToMenuItem);

            // Menus of any other type get only the base wiring, and the free-style steps below are
            // skipped.
            if (this.ButtonLink[measureButton].CustomContextMenu as ContextMenuFreeStyle != null)
            {
                ContextMenuFreeStyle freeStyleContextMenu = this.ButtonLink[measureButton].CustomContextMenu as ContextMenuFreeStyle;
                IButtonConfig buttonConfig = this.ButtonLink[measureButton].ButtonConfig;

                // Shows the stored button function in the menu. The handler that follows forwards
                // later user changes to OnButtonFunctionChanged.
                freeStyleContextMenu.UpdateButtonFunction(buttonConfig.ButtonFunction);

                freeStyleContextMenu.ButtonFunctionChanged += contextMenu_ButtonFunctionChanged;

                this.UpDateFavoritSignalType(measureButton, freeStyleContextMenu);

                // The secondary-type handler is attached and the secondary menu is filled with the
                // button's current McfSecondaryId marked.
                freeStyleContextMenu.SecondarySignalTypeChanged += freeStyleContextMenu_SecondarySignalTypeChanged;
                this.SetupSignalTypes(freeStyleContextMenu.secondarySignalMenuItem, buttonConfig.McfSecondaryId,
                                      freeStyleContextMenu);

                // Also attaches the routing handler, so routing changes are tracked from this
                // point on.
                this.SetupSecondaryRelativeLevels(measureButton, freeStyleContextMenu);

                // ShowRouting reads the stored configuration, which InitializeFreeStyle sets
                // before it reaches this code.
                freeStyleContextMenu.UpdateRouting(buttonConfig.Routing, buttonConfig.UseSecondarySignal,
                                                   this.ShowRouting());
                freeStyleContextMenu.UseSecondarySignalChanged += freeStyleContextMenu_UseSecondarySignalChanged;

                // Fills the CD track list and already selects the stored track when configurations
                // exist.
                this.SetUpCDTracks(measureButton, freeStyleContextMenu);

                // Repeats the track selection under the same null guard. This call does not depend
                // on SetUpCDTracks having run.
                if (buttonConfigurations != null)
                {
                    freeStyleContextMenu.UpdateSelectedTrack(buttonConfigurations[measureButton].CdTrackIndex);
                }

                // Track changes picked in the menu are written back to CdTrackIndex.
                freeStyleContextMenu.CdTrackChanged += freeStyleContextMenu_CdTrackChanged;

                // Each numbered button passes its zero-based position to the copy-to submenu, so
                // Button1 gives 0 and Button6 gives 5. SnapShotButton and any other key have no
                // case, so nothing is toggled for them.
                switch (measureButton)
                {
                    case MeasureButton.Button1:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(0);
                        break;
                    case MeasureButton.Button2:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(1);
                        break;
                    case MeasureButton.Button3:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(2);
                        break;
                    case MeasureButton.Button4:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(3);
                        break;
                    case MeasureButton.Button5:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(4);
                        break;
                    case MeasureButton.Button6:
                        freeStyleContextMenu._CopyToMenuItem.ToggleTheSourceItem(5);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the menu's use-secondary-signal flag straight into the configuration of the
        /// button named in the event args.
        /// </summary>
        private void freeStyleContextMenu_UseSecondarySignalChanged(object sender,
                                                                    ButtonValueChangedEventArgs<bool> e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.UseSecondarySignal = e.Value;
        }

        /// <summary>
        /// Stores the chosen secondary signal id in the configuration of the button named in the
        /// event args.
        /// </summary>
        private void freeStyleContextMenu_SecondarySignalTypeChanged(object sender,
                                                                     SignalTypeChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.McfSecondaryId = e.SignalType;
        }

        /// <summary>
        /// Reads the stored relative level first. It then lists nine choices from 0 dB down to -40
        /// dB in 5 dB steps, selects the stored level, and only afterwards attaches the handlers.
        /// </summary>
        protected void SetupSecondaryRelativeLevels(MeasureButton measureButton,
                                                    ContextMenuFreeStyle contextMenuFreeStyle)
        {
            double relativeLevel = ButtonLink[measureButton].ButtonConfig.SecondaryRelativeSoundLeveldB;

            ContextMenuDialog dialog = contextMenuFreeStyle.secondaryLevelMenuItemDialog;

            // -0.0 compares equal to 0.0 as a double, so a stored level of 0 matches this first
            // entry.
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._0_dB, -0.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_5_dB, -5.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_10_dB, -10.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_15_dB, -15.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_20_dB, -20.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_25_dB, -25.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_30_dB, -30.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_35_dB, -35.0);
            contextMenuFreeStyle.AddContextMenuDialogElement(dialog, StringResource._minus_40_dB, -40.0);

            contextMenuFreeStyle.UpdateSelectedSecondaryRelativeLevel(relativeLevel);
            // The routing handler is attached here rather than in InitContextMenues, so routing
            // changes are only tracked for buttons that went through this setup.
            contextMenuFreeStyle.SecondaryRelativeLevelChanged += contextMenuFreeStyle_SecondaryRelativeLevelChanged;
            contextMenuFreeStyle.RoutingChanged += this.contextMenuFreeStyle_RoutingChanged;
        }

        /// <summary>
        /// Turns the menu's routing choice into a stored Routing, taking the button's current
        /// routing into account.
        /// </summary>
        void contextMenuFreeStyle_RoutingChanged(object sender,
                                                       ButtonValueChangedEventArgs<ContextMenuFreeStyle.InternalMenuRouting> e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.Routing = this.CalculateRouting(e.Value, ButtonLink[e.MeasureButton].ButtonConfig.Routing);
        }

        /// <summary>
        /// Front and Rear only choose the primary side and keep the secondary side from the current
        /// routing: if SecondaryFrontRouting reports true, Front gives FrontFront, otherwise
        /// FrontRear. The four combined choices map one to one.
        /// </summary>
        private Routing CalculateRouting(ContextMenuFreeStyle.InternalMenuRouting internalMenuRouting,
                                         Routing routing)
        {
            switch (internalMenuRouting)
            {
                case ContextMenuFreeStyle.InternalMenuRouting.Front:
                    return RoutingHelper.SecondaryFrontRouting(routing) ? Routing.FrontFront : Routing.FrontRear;
                case ContextMenuFreeStyle.InternalMenuRouting.Rear:
                    return RoutingHelper.SecondaryFrontRouting(routing) ? Routing.RearFront : Routing.RearRear;
                case ContextMenuFreeStyle.InternalMenuRouting.FrontRear:
                    return Routing.FrontRear;
                case ContextMenuFreeStyle.InternalMenuRouting.RearFront:
                    return Routing.RearFront;
                case ContextMenuFreeStyle.InternalMenuRouting.FrontFront:
                    return Routing.FrontFront;
                case ContextMenuFreeStyle.InternalMenuRouting.RearRear:
                    return Routing.RearRear;
            }
            // Any value outside the six cases falls back to FrontFront.
            return Routing.FrontFront;
        }

        /// <summary>
        /// The level setter may reject the value with ArgumentOutOfRangeException. The handler
        /// catches it and shows an OK-only warning instead of letting it leave the menu event, and
        /// it does not change the menu selection here.
        /// </summary>
        void contextMenuFreeStyle_SecondaryRelativeLevelChanged(Object sender,
                                                                LevelChangedEventArgs e)
        {
            try //to check level
            {
                ButtonLink[e.MeasureButton].ButtonConfig.SecondaryRelativeSoundLeveldB = e.Level;
            }
            catch (ArgumentOutOfRangeException)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialogWpf("The primary/secondary ration is not allowed. The level of the secondary sound is out of the legal range (50 .. 90 dB).", Guid.Empty, MessageBoxButton.OK, false);
            }
        }

        /// <summary>
        /// Rebuilds the track list in track order with each entry keyed by its index, so a CD with
        /// TrackCount 3 adds entries 0, 1 and 2. When CdContent is null the list stays empty, and
        /// when buttonConfigurations is null the menu is left untouched.
        /// </summary>
        private void SetUpCDTracks(MeasureButton measureButton,
                                   ContextMenuFreeStyle freeStyleContextMenu)
        {
            if (buttonConfigurations != null)
            {
                freeStyleContextMenu.ClearCdTracks();

                if (buttonConfigurations[measureButton].CdContent != null)
                {
                    for (int i = 0; i < buttonConfigurations[measureButton].CdContent.TrackCount; i++)
                    {
                        freeStyleContextMenu.AddCdTrack(buttonConfigurations[measureButton].CdContent[i].Title, i);
                    }
                }

                // Refreshes the menu layout after the entries change and before the selection is
                // applied.
                freeStyleContextMenu.UpdateLayout();
            }

            // The stored track index is selected after the list has been rebuilt, so it can refer
            // to the new entries.
            if (buttonConfigurations != null)
            {
                freeStyleContextMenu.UpdateSelectedTrack(buttonConfigurations[measureButton].CdTrackIndex);
            }
        }

        /// <summary>
        /// Clears and rebuilds the favorites strip from favoriteSounds. Each favorite whose McfId
        /// matches the button's primary McfId is selected and reloads the level choices, and an
        /// all-signal-types entry is appended at the end.
        /// </summary>
        private void UpDateFavoritSignalType(MeasureButton measureButton,
                                             ContextMenuFreeStyle freeStyleContextMenu)
        {
            freeStyleContextMenu.favoriteSignalTypeContextMenuStrip.Items.Clear();
            foreach (Sound sound in favoriteSounds)
            {
                freeStyleContextMenu.AddFavoritSignalType(sound.Title, sound.McfId);
                // The comparison ignores case, so ids such as "Abc" and "abc" count as the same
                // sound.
                if (String.Compare(this.ButtonLink[measureButton].ButtonConfig.McfId, sound.McfId, true) == 0)
                {
                    freeStyleContextMenu.UpdateSelectedFavoriteSignalType(sound.McfId);

                    //Load the fixed levels if nessecary
                    this.UpdateLevelsFreeStyle(freeStyleContextMenu, sound);
                }
            }
            // Added after every favorite with an empty id and the extra true flag, so it is always
            // the last entry in the strip.
            freeStyleContextMenu.AddFavoritSignalType(StringResource.AllSignalTypes, string.Empty, true);
        }

        /// <summary>
        /// When vocal effort is supported, speech, custom speech and music pass true and other
        /// signal types pass false. In the else branch SupportsVocalEffort is false, so the
        /// combined condition is false for every signal type.
        /// </summary>
        public void UpdateLevelsFreeStyle(ContextMenuFreeStyle freeStyleContextMenu, Sound sound)
        {
            if (this.SupportsVocalEffort)
            {
                this.UpdateLevelsWithVocalEffort(sound.SignalType == SignalType.CustomSpeech ||
                                                 sound.SignalType == SignalType.Speech ||
                                                 sound.SignalType == SignalType.Music, freeStyleContextMenu);
            }
            else
            {
                this.UpdateLevelsWithVocalEffort(this.SupportsVocalEffort &&
                                                 (sound.SignalType == SignalType.CustomSpeech ||
                                                 sound.SignalType == SignalType.Speech ||
                                                 sound.SignalType == SignalType.Music), freeStyleContextMenu);
            }
        }

        /// <summary>
        /// Forwards the menu's change to the base's OnButtonFunctionChanged with the button and its
        /// new function.
        /// </summary>
        private void contextMenu_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
        {
            OnButtonFunctionChanged(e.MeasureButton, e.ButtonFunction);
        }

        /// <summary>
        /// The snapshot button never gets a left image. Every other button is passed on to the
        /// base.
        /// </summary>
        public override void SetButtonLeftImage(MeasureButton measureButton, System.Drawing.Image image)
        {
            if (measureButton != MeasureButton.SnapShotButton)
            {
                base.SetButtonLeftImage(measureButton, image);
            }
        }

        /// <summary>
        /// Stores the chosen track index in the configuration of the button named in the event
        /// args.
        /// </summary>
        private void freeStyleContextMenu_CdTrackChanged(object sender, CdTrackChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.CdTrackIndex = e.TrackIndx;
        }

        /// <summary>
        /// The base runs first. For the snapshot button its symbol flags are then reset and the
        /// play/stop image is shown, with the pack URI choosing the play or stop picture.
        /// </summary>
        public override void SetButtonShowStop(MeasureButton measureButton, bool showStop)
        {
            base.SetButtonShowStop(measureButton, showStop);

            if (measureButton == MeasureButton.SnapShotButton) //Snapshot Button only
            {
                ButtonLink[measureButton].ShowPlaySymbol = false;
                ButtonLink[measureButton].ShowStopSymbol = false;
                ButtonLink[measureButton].ShowPlayImageOnSnapShotButtonVisibility = System.Windows.Visibility.Visible;

                //Do this because the call "ButtonLink[measureButton].ShowPlayStopSymbol = false;" from base will 
                //disable the symbols
                if (!showStop)
                {
                    // When not stopping, the play symbol is turned back on together with the play
                    // image. In the stop case both symbol flags stay false and only the image
                    // changes.
                    ButtonLink[measureButton].ShowPlaySymbol = true;
                    this.ButtonLink[measureButton].PlayStopSource = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_play_16x16.png";
                }
                else
                {
                    this.ButtonLink[measureButton].PlayStopSource = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_stop_16x16.png";
                }
            }
        }

        /// <summary>
        /// The snapshot button's name is always replaced with an empty string before the base
        /// applies it, so it never shows text.
        /// </summary>
        public override void SetButtonName(MeasureButton measureButton, string buttonName)
        {
            if (measureButton == MeasureButton.SnapShotButton)
            {
                buttonName = string.Empty;
            }
            base.SetButtonName(measureButton, buttonName);
        }

        /// <summary>
        /// Only Playing and Stopped change the recording stop symbol. Any other state leaves it as
        /// it is.
        /// </summary>
        public override void SetRecordButtonState(PlayState state)
        {
            switch (state)
            {
                case PlayState.Playing:
                    this.recordingControlGroup1.ShowStopSymbol = true;
                    break;
                case PlayState.Stopped:
                    this.recordingControlGroup1.ShowStopSymbol = false;
                    break;
            }
        }

        /// <summary>
        /// Runs the base update first, then re-selects the free-style menu entries from the stored
        /// configuration: the track, the favorites, the secondary type, the relative level and the
        /// routing.
        /// </summary>
        public override void Update(MeasureButton measureButton)
        {
            base.Update(measureButton);

            if (this.ButtonLink[measureButton].CustomContextMenu as ContextMenuFreeStyle != null)
            {
                ContextMenuFreeStyle freeStyleContextMenu = this.ButtonLink[measureButton].CustomContextMenu as ContextMenuFreeStyle;

                // Reads the configuration from the dictionary, while the event handlers write
                // through ButtonLink.
                IButtonConfig buttonConfig = this.buttonConfigurations[measureButton];

                if (buttonConfigurations != null)
                {
                    freeStyleContextMenu.UpdateSelectedTrack(buttonConfig.CdTrackIndex);
                }

                this.UpDateFavoritSignalType(measureButton, freeStyleContextMenu);

                // Updates both the secondary-signal selection state and the checked entry of the
                // secondary menu from the same configuration.
                freeStyleContextMenu.UpdateSecondarySignalTypeSelection(buttonConfig);
                freeStyleContextMenu.UpdateSelectedSignalType(buttonConfig.McfSecondaryId,
                                                              freeStyleContextMenu.secondarySignalMenuItem);
                freeStyleContextMenu.UpdateSelectedSecondaryRelativeLevel(buttonConfig.SecondaryRelativeSoundLeveldB);
                freeStyleContextMenu.UpdateRouting(buttonConfig.Routing,
                                                   buttonConfig.UseSecondarySignal,
                                                   this.ShowRouting());
            }
        }

        /// <summary>
        /// Shows routing only when a persisted configuration and device list exist and either a
        /// secondary speaker is enabled or the fitting mode is RIC. The &amp;&amp; order makes the
        /// null checks run before Devices is read.
        /// </summary>
        private bool ShowRouting()
        {
            return this.configuration.PersistedConfiguration != null &&
                   this.configuration.PersistedConfiguration.Devices != null &&
                   (this.configuration.PersistedConfiguration.Devices.SecondarySpeakerEnabled ||
                    this.configuration.RemMeasurementSettings.FittingDetails.FittingMode == Types.FittingMode.RIC);
        }

        /// <summary>
        /// Rebuilds the CD track list of all seven buttons, including the snapshot button, using
        /// the direct casts to ContextMenuFreeStyle.
        /// </summary>
        public override void UpdateCdTracks()
        {
            this.SetUpCDTracks(MeasureButton.Button1, (ContextMenuFreeStyle) this.buttonGroup1.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.Button2, (ContextMenuFreeStyle) this.buttonGroup2.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.Button3, (ContextMenuFreeStyle) this.buttonGroup3.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.Button4, (ContextMenuFreeStyle) this.buttonGroup4.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.Button5, (ContextMenuFreeStyle) this.buttonGroup5.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.Button6, (ContextMenuFreeStyle) this.buttonGroup6.CustomContextMenu);
            this.SetUpCDTracks(MeasureButton.SnapShotButton,
                               (ContextMenuFreeStyle) this.sequenceGroup1.snapShotButton1.CustomContextMenu);
        }

        /// <summary>
        /// Shows the signal in the options group. In on-top mode it also builds a multi-line
        /// tooltip: a signal "X" with level "65" becomes "X", then "65 dB", then the duration text,
        /// and empty parts leave out their line.
        /// </summary>
        public override void SetSignalOptions(string signalName, string level, TimeSpan duration)
        {
            if (this.signalOptionsGroup1 != null)
            {
                this.signalOptionsGroup1.Show(signalName, level, duration);
            }

            // Outside on-top mode the tooltip stays null, which removes the tooltips from every
            // button.
            string toolTipInfo = null;
            if (OnTopMode)
            {
                string levelString;
                if (level == "")
                {
                    levelString = "";
                }
                else
                {
                    levelString = "\n" + level + " dB";
                }

                string durationString;
                // GetTimeSpanString is called twice, once to check for empty text and once to
                // build the line.
                if (this.signalOptionsGroup1.GetTimeSpanString(duration) == "")
                {
                    durationString = "";
                }
                else
                {
                    durationString = "\n" + this.signalOptionsGroup1.GetTimeSpanString(duration);
                }

                toolTipInfo = string.Format("{0}{1}{2}", signalName, levelString, durationString);
            }

            // Every button, including the snapshot button, gets the same tooltip text.
            this.buttonGroup1.ToolTip = toolTipInfo;
            this.buttonGroup2.ToolTip = toolTipInfo;
            this.buttonGroup3.ToolTip = toolTipInfo;
            this.buttonGroup4.ToolTip = toolTipInfo;
            this.buttonGroup5.ToolTip = toolTipInfo;
            this.buttonGroup6.ToolTip = toolTipInfo;
            this.sequenceGroup1.snapShotButton1.ToolTip = toolTipInfo;
        }

        /// <summary>
        /// Clears the options group. The tooltips are reset only in on-top mode: the numbered
        /// buttons get null and the snapshot button gets an empty string.
        /// </summary>
        public override void ClearSignalOptions()
        {
            if (this.signalOptionsGroup1 != null)
            {
                this.signalOptionsGroup1.Clear();
            }

            if (OnTopMode)
            {
                this.buttonGroup1.ToolTip = null;
                this.buttonGroup2.ToolTip = null;
                this.buttonGroup3.ToolTip = null;
                this.buttonGroup4.ToolTip = null;
                this.buttonGroup5.ToolTip = null;
                this.buttonGroup6.ToolTip = null;
                this.sequenceGroup1.snapShotButton1.ToolTip = string.Empty;
            }
        }

        /// <summary>
        /// Routes clicks from the recording group to the same buttonGroup_ButtonClick handler used
        /// elsewhere.
        /// </summary>
        private void InitRecordControlGroup()
        {
            this.recordingControlGroup1.ButtonClick += buttonGroup_ButtonClick;
        }

        /// <summary>
        /// In on-top mode the options, spectrum and fitting-mode groups are collapsed, so they take
        /// no layout space. Otherwise all three are shown again.
        /// </summary>
        protected override void MoveGuiElements(bool onTopEnable)
        {
            if (onTopEnable)
            {
                this.signalOptionsGroup1.Visibility = Visibility.Collapsed;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Collapsed;
                this.fittingModeGroup1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.signalOptionsGroup1.Visibility = Visibility.Visible;
                this.showSignalSpectrumGroup1.Visibility = Visibility.Visible;
                this.fittingModeGroup1.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Re-applies the on-top layout each time the calibration group's visibility changes, using
        /// the current OnTopMode.
        /// </summary>
        private void openREMCalibrationGroup1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.MoveGuiElements(OnTopMode);
        }
    }
}
