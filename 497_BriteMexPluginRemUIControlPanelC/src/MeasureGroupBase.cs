/*
 * Provides a WPF measurement control panel base class. It wires optional child groups (measure
 * buttons, sequence, loop, fitting mode, signal options, VU meter, calibration, adaptation
 * interval) to its own public events, and its setters drive those groups. Derived panels pass
 * their child controls to the Init methods. Each Init method stores the group and subscribes
 * handlers that re-raise the child's events, mostly keeping the child as sender. Each measure
 * button is keyed by MeasureButton in buttonLink, which pairs its ButtonGroup with the
 * IButtonConfig from buttonConfigurations. The context menus built by InitContextMenues write user
 * choices straight back into that config. Buttons must be registered through InitButtonGroup
 * before their menus are built, and most setters quietly skip groups or buttons that were never
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using static BriteMex.Plugin.Rem.Types;
using Rem200_4 = BriteMex.Data.RemHit.Rem200_4;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.SoundUtility; //PlayState
using BriteMex.Utility;
using BriteMex.Diagnostics;
using BriteMex.Data.RemHit;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;
using Sounds = IxbeVel.MediaConfiguration.Sounds;

using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    /// <summary>
    /// The child group fields stay null until the matching Init method runs. Most setters test for
    /// null and skip, but the VU meter, calibration and adaptation members throw ArgumentException
    /// instead, and a few setters use their group without any check.
    /// </summary>
    public class MeasureGroupBase : MeasureControl.MeasureControl, IMeasureExpando
    {

        /// <summary>
        /// Clicks from button groups and from the recording, LTASS, sequence and calibration groups
        /// all arrive here. The sender is the child control that was clicked, not this panel.
        /// </summary>
        public event EventHandler<EventArgs<MeasureButton>> ButtonClick;
        public event EventHandler<SequenceCheckChangedEventArgs> SequenceCheckChanged;
        public event EventHandler<EventArgs<bool>> ShowSignalSpectrumChanged;
        public event EventHandler<EventArgs<MeasureButton>> MouseEnterButton;
        public event EventHandler<EventArgs<MeasureButton>> MouseLeaveButton;
        public event EventHandler<ButtonFunctionChangedEventArgs> ButtonFunctionChanged;
        public event EventHandler<EventArgs<bool>> LoopSignalChanged;
        public event EventHandler<EventArgs<FittingMode>> FittingModeChanged;
        public event EventHandler<EventArgs<int>> AdaptationIntervalChanged;
        public event EventHandler OpenCalibrationVisibleChanged;
        /// <summary>
        /// Item1 is the ButtonIndex of the source button and Item2 holds the indices checked as
        /// copy targets, as built in remBaseContextMenu_UseCopyToChanged.
        /// </summary>
        public event EventHandler<EventArgs<Tuple<int, int[]>>> CopySettingsToButtonsChanged;

        private ShowSignalSpectrumGroup showSignalSpectrumGroup;
        private LTASS_ControlGroup ltass_ControlGroup;
        private SequenceGroup sequenceGroup;
        private SignalOptionsGroup signalOptionsGroup;
        private OpenREMCalibrationGroup openREMCalibrationGroup;
        private LoopGroup loopGroup;
        private FittingModeGroup fittingModeGroup;
        private AdaptationInterval adaptionIntervalGroup;
        /// <summary>
        /// Catalogue of signal types listed in each button's signal-type menu by SetupSignalTypes.
        /// UpdateSounds replaces it and rebuilds those menus.
        /// </summary>
        private Sounds sounds;
        /// <summary>
        /// VU meter set by InitIndicator. While it is null, every VU meter property throws
        /// ArgumentException with the same message.
        /// </summary>
        private IndicatorGroup indicator1;
        private RecordingControlGroup recordingControlGroup1;


        /// <summary>
        /// Filled only by InitButtonGroup. Dictionary.Add there throws if the same MeasureButton is
        /// registered twice, and every per-button setter looks buttons up here.
        /// </summary>
        internal Dictionary<MeasureButton, Resources.ButtonGroup> buttonLink = new Dictionary<MeasureButton, Resources.ButtonGroup>();
        /// <summary>
        /// The same IButtonConfig references are handed to the button groups, so values written
        /// through ButtonLink[...].ButtonConfig by the menu handlers are visible through this
        /// dictionary as well.
        /// </summary>
        protected Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;

        private Dictionary<MeasureButton, REMBaseContextMenu> contextMenuLink = new Dictionary<MeasureButton, REMBaseContextMenu>();
        /// <summary>
        /// When true, buttons whose signal is speech or speech-modulated noise get vocal-effort
        /// levels in their context menus; see Update and SetVocalEffortOnContextMenues.
        /// </summary>
        protected bool SupportsVocalEffort { get; set; }

        private bool onTopMode;
        /// <summary>
        /// The setter always calls MoveGuiElements, even when the value does not change. While it
        /// is true, SetShowSignalSpectrumEnabled ignores its calls.
        /// </summary>
        public virtual bool OnTopMode
        {
            get { return onTopMode; }
            set
            {
                onTopMode = value;
                MoveGuiElements(value);
            }
        }

        private bool vuMeterEnabled;
        /// <summary>
        /// Keeps the flag and mirrors it onto the indicator's IsEnabled, so reading it back
        /// reflects the last value set here.
        /// </summary>
        public bool VUMeterEnabled
        {
            get
            {
                if (indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                return vuMeterEnabled;
            }
            set
            {
                if (indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                vuMeterEnabled = value;
                indicator1.IsEnabled = value;
            }
        }

        /// <summary>
        /// The menu most recently passed through InitContextMenues or Update. SetSelectedSignalType
        /// works on this menu whichever button it is given.
        /// </summary>
        private REMBaseContextMenu contextmenu;
        public IndicatorGroup VolumeView
        {
            get
            {
                if (indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                return indicator1;
            }
        }

        /// <summary>
        /// Write-only. It goes through VolumeView, which repeats the null check before setting the
        /// indicator's Value.
        /// </summary>
        public float VUMeterValue
        {
            set
            {
                if (indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                VolumeView.Value = value;
            }
        }

        /// <summary>
        /// Maps to the indicator's warning threshold. The getter narrows that value to float.
        /// </summary>
        public float VuMeterReferenceLevel
        {
            get
            {
                if(indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                return (float)indicator1.WarningThresholdValue;
            }
            set
            {
                if (indicator1 == null)
                {
                    throw new ArgumentException("No VU Meter");
                }
                indicator1.WarningThresholdValue=value;
            }
        }
        protected Dictionary<MeasureButton, Resources.ButtonGroup> ButtonLink
        {
            get { return buttonLink; }
            set { buttonLink = value; }
        }

        protected Sounds Sounds
        {
            get { return sounds; }
            set { sounds = value; }
        }

        /// <summary>
        /// setup of components when default constructor is used
        /// 
        /// </summary>
        /// <param name="sounds">needed to load signaltype on gui</param>
        /// <param name="buttonConfigurations">needed to load buttontitle, leveldB, duration and calibrate signal</param>
        public MeasureGroupBase(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) : base() 
        {
            // Only stores the two references. Button groups, menus and child groups are attached
            // later through the Init methods that derived panels call.
            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;
        }
        //used by cockpitDock only
        public MeasureGroupBase() : base()
        {

        }

        /// <summary>
        /// InitSequenceGroup also calls this for the sequence group's nested loop group. Calling it
        /// a second time for the same group would subscribe another handler and forward each change
        /// twice.
        /// </summary>
        protected void InitLoopGroup(LoopGroup loopGroup)
        {
            this.loopGroup = loopGroup;
            loopGroup.LoopSignalChanged += loopGroup_LoopSignalChanged;
            loopGroup.LoopToolTip = StringResource.strLoopFunction;
        }

        /// <summary>
        /// Recording clicks go through the same forwarder as measure buttons, so ButtonClick
        /// subscribers receive them too.
        /// </summary>
        protected void InitRecordingGroup(RecordingControlGroup recordingGroup)
        {
            recordingControlGroup1 = recordingGroup;
            recordingControlGroup1.ButtonClick += buttonGroup_ButtonClick;
        }

        protected void InitSignalOptionsGroup(SignalOptionsGroup signalOptionsGroup)
        {
            this.signalOptionsGroup = signalOptionsGroup;
        }

        protected void InitAdaptionIntervalGroup(AdaptationInterval adaptionIntervalGroup)
        {
            this.adaptionIntervalGroup = adaptionIntervalGroup;
            this.adaptionIntervalGroup.IntervalChanged += adaptationInterval_IntervalChanged;
        }

        /// <summary>
        /// Used by panels built with the parameterless constructor. It must run before
        /// InitButtonGroup or InitContextMenues, because both read buttonConfigurations.
        /// </summary>
        protected virtual void Initialize(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
        {
            this.sounds = sounds;
            this.buttonConfigurations = buttonConfigurations;
        }

        /// <summary>
        /// A button without a configuration entry throws ArgumentException. The main button starts
        /// disabled; only SetButtonEnabled or SetButtonMainButtonEnabled turn it on. Adding the
        /// group to buttonLink is what lets the per-button setters and the context-menu setup find
        /// it.
        /// </summary>
        protected virtual void InitButtonGroup(Resources.ButtonGroup buttonGroup, MeasureButton measureButton)
        {
            if (!buttonConfigurations.ContainsKey(measureButton))
                throw new ArgumentException("MeasureButton = " + measureButton + " not found in 'buttonConfigurations'");
            buttonGroup.ButtonConfig = buttonConfigurations[measureButton];
            buttonGroup.ButtonName = buttonConfigurations[measureButton].Title;    
            buttonGroup.CurveNo = measureButton;

            buttonGroup.MainButtonEnabled = false;
            buttonLink.Add(measureButton, buttonGroup);
            buttonGroup.ButtonClick += buttonGroup_ButtonClick;
            buttonGroup.SequenceCheckChanged += buttonGroup_SequenceCheckChanged;
            buttonGroup.MouseEnterButton += buttonGroup_MouseEnterButton;
            buttonGroup.MouseLeaveButton += buttonGroup_MouseLeaveButton;
        }

        protected void InitShowSignalSpectrumGroup(ShowSignalSpectrumGroup showSignalSpectrumGroup)
        {
            this.showSignalSpectrumGroup = showSignalSpectrumGroup;
            showSignalSpectrumGroup.ShowSignalSpectrumChanged += showSignalSpectrumGroup_ShowSignalSpectrumChanged;
        }

        protected void InitLTASS_ControlGroup(LTASS_ControlGroup ltass_ControlGroup)
        {
            this.ltass_ControlGroup = ltass_ControlGroup;
            ltass_ControlGroup.ButtonClick += buttonGroup_ButtonClick;
            ltass_ControlGroup.LTASSToolTip = StringResource.strFinalizeMeasurement;
        }

        /// <summary>
        /// Also initializes the LTASS and loop groups held inside the sequence group, so derived
        /// panels need not pass those separately.
        /// </summary>
        protected void InitSequenceGroup(SequenceGroup sequenceGroup)
        {
            this.sequenceGroup = sequenceGroup;
            sequenceGroup.ButtonClick += buttonGroup_ButtonClick;
            sequenceGroup.MouseEnterButton += buttonGroup_MouseEnterButton;
            sequenceGroup.MouseLeaveButton += buttonGroup_MouseLeaveButton;

            InitLTASS_ControlGroup(sequenceGroup.ltass_ControlGroup);
            InitLoopGroup(sequenceGroup.loopGroup1);
        }

        protected void InitOpenREMCalibrationGroup(OpenREMCalibrationGroup openREMCalibrationGroup)
        {
            this.openREMCalibrationGroup = openREMCalibrationGroup;
            openREMCalibrationGroup.ButtonClick += buttonGroup_ButtonClick;
        }

        protected void InitFittingModeGroup(FittingModeGroup fittingModeGroup)
        {
            this.fittingModeGroup = fittingModeGroup;
            fittingModeGroup.FittingModeChanged += fittingModeGroup_FittingModeChanged;
        }

        protected void InitIndicator(IndicatorGroup indicator)
        {
            indicator1 = indicator;
        }

        #region IMeasureControl Members
        /// <summary>
        /// A panel without a sequence group ignores this call.
        /// </summary>
        public void SetSequenceEnabled(bool enabled)
        {
            if (sequenceGroup != null)
            {
                sequenceGroup.SeqButtonEnabled = enabled;
            }
        }

        /// <summary>
        /// Only the SnapShotButton entry is touched. Panels that never registered it ignore the
        /// call.
        /// </summary>
        public void SetSnapShotEnabled(bool enabled)
        {
            //works for VSM,REG and REM
            if (buttonLink != null)
            {
                if (buttonLink.ContainsKey(MeasureButton.SnapShotButton))
                {
                    buttonLink[MeasureButton.SnapShotButton].MainButtonEnabled = enabled;
                }
            }
        }

        public void SetLoopSignal(bool value)
        {
            if (loopGroup != null)
            {
                loopGroup.SetLoopSignal(value);
            }
        }

        /// <summary>
        /// Neither group is null-checked here or in ChangeTextForOpenREMbtn, so both the fitting
        /// mode group and the calibration group must already be initialized. RealEar shows the
        /// open-calibration label; any other mode shows the stored-EQ label.
        /// </summary>
        public void SetFittingMode(FittingMode fittingMode)
        {
            fittingModeGroup.SetFittingMode(fittingMode);
            ChangeTextForOpenREMbtn(fittingMode);
        }

        public void SetFittingModeEnabled(bool enabled)
        {
            if (fittingModeGroup != null)
            {
                fittingModeGroup.Enabled = enabled;
            }
        }

        /// <summary>
        /// Uses the fitting mode group without a null check, so InitFittingModeGroup must have run.
        /// </summary>
        public void SetCouplerType(RemHit200.TCouplerType couplerType)
        {
            fittingModeGroup.SetCouplerType(couplerType);
        }

        /// <summary>
        /// Empty in this class; derived panels override the RECD hooks that apply to them.
        /// </summary>
        public virtual void SetApplyRecdToBothEars(bool value)
        {

        }

        public virtual void SetRecdCouplerAdapter(Rem200_4.TCouplerAdapter value)
        {

        }

        public virtual void SetRecdEarpiecetype(Rem200_4.TEarpiece value)
        {

        }

        public virtual void SetApplyRecdToBothEarsEnabled(bool value)
        {

        }

        public void SetLoopSignalEnabled(bool enabled)
        {
            if (loopGroup != null)
            {
                loopGroup.Enabled = enabled;
            }
        }

        /// <summary>
        /// Only stores the flag. Menus change when Update, SetupLevels or
        /// SetVocalEffortOnContextMenues next run.
        /// </summary>
        public virtual void SetSupportsVocalEffort(bool enabled)
        {
            SupportsVocalEffort = enabled;
        }

        /// <summary>
        /// The flag is set before AddLevels so the rebuilt level list reflects it. A null menu,
        /// which occurs for buttons without a custom menu, is ignored.
        /// </summary>
        public virtual void UpdateLevelsWithVocalEffort(bool enabled, REMBaseContextMenu _contextMenu)
        {
            if (_contextMenu == null) return;
            _contextMenu.ApplyVocalEffort = enabled;
            _contextMenu.AddLevels();            
        }

        /// <summary>
        /// Works on the shared contextmenu field, which must already be set by InitContextMenues or
        /// Update. The level comes from the given button's config and is truncated to int, e.g.
        /// 65.7 dB selects 65.
        /// </summary>
        public void SetSelectedSignalType(MeasureButton measureButton)
        {
            contextmenu.UpdateSelectedLevel((int)buttonLink[measureButton].ButtonConfig.SoundLeveldB);
        }

        /// <summary>
        /// Walks every configured button but touches only the six playable ones listed. Each of
        /// those must already be in ButtonLink or the indexer throws. A button whose config has no
        /// Sound is skipped.
        /// </summary>
        public void SetVocalEffortOnContextMenues(bool enabled)
        {
            if (buttonConfigurations == null) return;

            foreach (KeyValuePair<MeasureButton, IButtonConfig> buttonkvp in buttonConfigurations)
            {
                if (buttonkvp.Key == MeasureButton.Playback || buttonkvp.Key == MeasureButton.Snapshot || buttonkvp.Key == MeasureButton.Recording ||
                    buttonkvp.Key == MeasureButton.Button1 || buttonkvp.Key == MeasureButton.Button2 || buttonkvp.Key == MeasureButton.Button3)
                {
                    var buttonLnk = ButtonLink[buttonkvp.Key];
                    if (buttonLnk.ButtonConfig.Sound != null)
                    {
                        // Speech, speech-modulated noise and internal speech-modulated noise count
                        // as voice signals. All other signal types do not get vocal-effort levels.
                        bool voiceNoise = buttonLnk.ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Speech ||
                            buttonLnk.ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Speech_modulated_noise ||
                            buttonLnk.ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Internal_Speech_modulated_noise;


                        // Both branches pass enabled && voiceNoise. With enabled true, a speech
                        // button gets vocal-effort levels and a noise button does not; with
                        // enabled false, every button gets false.
                        if (enabled)
                        {
                            UpdateLevelsWithVocalEffort(voiceNoise, (REMBaseContextMenu)buttonLnk.CustomContextMenu);
                        }
                        else
                        {
                            UpdateLevelsWithVocalEffort(enabled && voiceNoise, (REMBaseContextMenu)buttonLnk.CustomContextMenu);
                        }
                        // Reselects the stored level after AddLevels rebuilt the list.
                        if (buttonLnk.CustomContextMenu != null)
                        {
                            ((REMBaseContextMenu)buttonLnk.CustomContextMenu).UpdateSelectedLevel((int)buttonLnk.ButtonConfig.SoundLeveldB);
                        }
                    }

                }
            }
        }

        public void SetRecordEnabled(bool enabled)
        {
            if (recordingControlGroup1 != null)
            {
                recordingControlGroup1.Enabled = enabled;
            }
        }

        public REMBaseContextMenu Contextmenu
        {
            get { return contextmenu; }
            set { contextmenu = value; }
        }

        /// <summary>
        /// used by all measure actions that has no special variant of contextmenu
        /// </summary>
        /// <param name="measureButton"></param>
        public virtual void Update(MeasureButton measureButton)
        {
            // Buttons that were never registered return here. A menu that is not a
            // REMBaseContextMenu is left unchanged.
            if (!buttonLink.ContainsKey(measureButton)) return;
            if (ButtonLink[measureButton].CustomContextMenu is REMBaseContextMenu)
            {
                REMBaseContextMenu contextMenu = ButtonLink[measureButton].CustomContextMenu as REMBaseContextMenu;
                // Makes this button's menu the shared current one that SetSelectedSignalType later
                // uses.
                Contextmenu = contextMenu;

                bool voiceNoise = false;
                if (ButtonLink[measureButton].ButtonConfig.Sound != null)
                {
                    voiceNoise = ButtonLink[measureButton].ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Speech ||
                        ButtonLink[measureButton].ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Speech_modulated_noise ||
                        ButtonLink[measureButton].ButtonConfig.Sound.SignalType == IxbeVel.MediaConfiguration.SignalType.Internal_Speech_modulated_noise;
                }

                // Same rule as in SetVocalEffortOnContextMenues: vocal-effort levels appear only
                // when the panel supports them and the signal is speech-like.
                if (SupportsVocalEffort)
                {

                    UpdateLevelsWithVocalEffort(voiceNoise, contextMenu);
                }
                else
                {
                    UpdateLevelsWithVocalEffort(SupportsVocalEffort && voiceNoise, contextMenu);
                }
                // Refreshes every selection from the button's config, including values that the
                // change handlers below wrote back.
                contextMenu.UpdateSelectedButtonTitle(buttonLink[measureButton].ButtonConfig.Title);
                contextMenu.UpdateSelectedDuration(buttonLink[measureButton].ButtonConfig.DurationTime);
                contextMenu.UpdateSelectedSignalType(buttonLink[measureButton].ButtonConfig.McfId, contextMenu._SignalTypeMenuItem);
                contextMenu.UpdateSelectedLevel((int)buttonLink[measureButton].ButtonConfig.SoundLeveldB);
                contextMenu.UpdateButtonFunction(buttonLink[measureButton].ButtonConfig.ButtonFunction);
                contextMenu.UpdateMPOCouplerSelectedLevel((int)buttonLink[measureButton].ButtonConfig.MPOCouplerSoundLeveldB);
                contextMenu.UpdateMPORealEarSelectedLevel((int)buttonLink[measureButton].ButtonConfig.MPORealEarSoundLeveldB);
            }
        }

        public virtual void SetButtonName(MeasureButton measureButton, string buttonName)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].ButtonName = buttonName;
        }

        /// <summary>
        /// Because AnyControlsEnabled returns true, the else branch runs and the call sets
        /// MainButtonEnabled without moving keyboard focus.
        /// </summary>
        public void SetButtonEnabled(MeasureButton measureButton, bool enabled)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            if (!AnyControlsEnabled())
            {
                //When we go from disabled to anabled (initial state) we want the button to have focus. But if we have an enabled button and disable all the others we don't want focus to change.
                buttonLink[measureButton].MainButtonEnabled = enabled;
                if (buttonLink[measureButton].MainButtonEnabled)
                {
                    buttonLink[measureButton].Focus();
                } 
            }
            else
            {
                buttonLink[measureButton].MainButtonEnabled = enabled;
            }
        }

        /// <summary>
        /// Return true if any control is enabled
        /// </summary>
        /// <returns></returns>
        private bool AnyControlsEnabled()
        {
            // Delegates to the overload with this panel as the control to inspect.
            return AnyControlsEnabled(this);
        }

        /// <summary>
        /// Return true if any control is enabled
        /// </summary>
        /// <returns></returns>
        private bool AnyControlsEnabled(Control control)
        {
            ///Ears1 Playback button was not allwoed to be enabled since all other controls were disabled but we want to be able
            ///to play back the recorded ears. Fix was to remove this function completely. PMT file says Any controls enabled.
            ///control signalation "last in wins" is used but should maybe be redesigned.
            return true;
        }

        /// <summary>
        /// Empty hook; panels that measure in a fixed order override it.
        /// </summary>
        public virtual void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst)
        {
        }

        /// <summary>
        /// The stop symbol and the expand area never show together. Showing stop hides the expand
        /// area, and clearing stop shows it again.
        /// </summary>
        public virtual void SetButtonShowStop(MeasureButton measureButton, bool showStop)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].ShowStopSymbol = showStop;
            buttonLink[measureButton].ExpandAreaVisible = !showStop;
        }

        /// <summary>
        /// Acts only on buttons that display a sequence checkbox and only when a sequence group was
        /// initialized. Otherwise the call is silently dropped.
        /// </summary>
        public void SetButtonSequenceEnabled(MeasureButton measureButton, bool enabled)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            if (buttonLink[measureButton].SequenceCheckBoxVisible)
            {
                if (sequenceGroup == null) return;
                buttonLink[measureButton].SequenceCheckboxEnabled = enabled;
            }
        }

        /// <summary>
        /// Same guards as SetButtonSequenceEnabled. Setting SequenceIsChecked here may raise the
        /// group's SequenceCheckChanged, which this panel forwards.
        /// </summary>
        public void SetButtonSequenceCheck(MeasureButton measureButton, bool isChecked)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            if (buttonLink[measureButton].SequenceCheckBoxVisible)
            {
                if (sequenceGroup == null) return;
                buttonLink[measureButton].SequenceIsChecked = isChecked;
            }
        }

        /// <summary>
        /// Converts the System.Drawing color into a WPF brush channel by channel, alpha included,
        /// so a transparent color stays transparent.
        /// </summary>
        public void SetButtonExpandColor(MeasureButton measureButton, Color color)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].ExpandButtonColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public void SetButtonMainButtonEnabled(MeasureButton measureButton, bool enabled)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].MainButtonEnabled = enabled;
        }

        /// <summary>
        /// This method is used to show or hide an image in the small rectangle on the leftside of the button, e.g. a Snapshot button in Normal scientific mode.
        /// </summary>
        /// <param name="measureButton"></param>
        /// <param name="image"></param>
        public virtual void SetButtonLeftImage(MeasureButton measureButton, Image image)
        {
            // Only whether the image is null matters. Null collapses the snapshot symbol and
            // anything else shows it; this method never draws the image's pixels.
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].SnapshotSymbolVisibilityOnButton = image == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// This method is used to set the color of the small rectangle on the leftside of the button, e.g. in Normal scientific mode.
        /// </summary>
        /// <param name="measureButton"></param>
        /// <param name="color"></param>
        public void SetButtonLeftColorImage(MeasureButton measureButton, Color color)
        {
            if (!buttonLink.ContainsKey(measureButton)) return;
            buttonLink[measureButton].SnapShotBackground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// Signal name, level text and duration go to the options group. A panel without one
        /// ignores the call.
        /// </summary>
        public virtual void SetSignalOptions(string SignalName, string Level, TimeSpan duration)
        {
            if (signalOptionsGroup != null)
            {
                signalOptionsGroup.Show(SignalName, Level, duration);
            }
        }

        public void SetSignalOptions(TimeSpan duration)
        {
            if (signalOptionsGroup != null)
            {
                signalOptionsGroup.Show(duration);
            }
        }

        public virtual void ClearSignalOptions()
        {
            if (signalOptionsGroup != null)
            {
                signalOptionsGroup.Clear();
            }
        }

        public void SetSignalOptionsForeColor(Color color)
        {
            if (signalOptionsGroup != null)
            {
                signalOptionsGroup.ForeColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }

        public void SetLTASS_ControlEnabled(bool enabled)
        {
            if (ltass_ControlGroup != null)
            {
                ltass_ControlGroup.Enabled = enabled;
            }
        }

        public void SetShowSignalSpectrumChanged(bool isChcked)
        {
            if (showSignalSpectrumGroup != null)
            {
                showSignalSpectrumGroup.SetShowSignalSpectrum(isChcked);
            }
        }

        public void SetShowSignalSpectrumEnabled(bool enabled)
        {
            // Ignored while OnTopMode is true, so the group keeps whatever enabled state it had.
            if (showSignalSpectrumGroup != null && !OnTopMode)
            {
                showSignalSpectrumGroup.Enabled = enabled;
            }
        }

        /// <summary>
        /// Returns the first of the six playable buttons, in dictionary enumeration order, that
        /// reports the mouse over it. It returns None when there is no configuration or nothing is
        /// hovered. Each of those buttons must be in ButtonLink.
        /// </summary>
        public MeasureButton CurrentMousedOverButton()
        {
            if (buttonConfigurations == null) return MeasureButton.None;

            foreach (KeyValuePair<MeasureButton, IButtonConfig> buttonkvp in buttonConfigurations)
            {
                if (buttonkvp.Key == MeasureButton.Playback || buttonkvp.Key == MeasureButton.Snapshot || buttonkvp.Key == MeasureButton.Recording ||
                buttonkvp.Key == MeasureButton.Button1 || buttonkvp.Key == MeasureButton.Button2 || buttonkvp.Key == MeasureButton.Button3)
                {
                    if (ButtonLink[buttonkvp.Key].IsButtonMousedOver)
                    {
                        return buttonkvp.Key;
                    }
                }
            }
            return MeasureButton.None;

        }

        /// <summary>
        /// Unlike most setters, this throws ArgumentException when the panel has no calibration
        /// group.
        /// </summary>
        public void SetOpenREMCalibrationEnabled(bool enabled)
        {
            if (openREMCalibrationGroup == null)
                throw new ArgumentException("No Open Calibration control on this control panel");
            openREMCalibrationGroup.Enabled = enabled;
        }

        public void SetOpenREMCalibrationVisible(bool visible)
        {
            if (openREMCalibrationGroup == null)
                throw new ArgumentException("No Open Calibration control on this control panel");
            openREMCalibrationGroup.Visible = visible;
            // Raised after the visibility change, with this panel as sender and no payload.
            BriteMex.Utility.SafeEventHandler.SafeEventCall(OpenCalibrationVisibleChanged, this);
        }

        public void SetAdaptationIntervalEnabled(bool enabled)
        {
            if (adaptionIntervalGroup == null)
                throw new ArgumentException("No Adaption Interval control on this control panel");
            adaptionIntervalGroup.Enabled = enabled;
        }

        public virtual void SetSnapShotColor(MeasureButton measureButton, Color curveColor1, Color curveColor2)
        {
        }

        /// <summary>
        /// Writes the interval as text into the signal options duration, e.g. 30 becomes "30". The
        /// signal options group must exist.
        /// </summary>
        public virtual void SetAdaptationInterval(int value)
        {
            signalOptionsGroup.DurationTime = value.ToString();
        }
        #endregion

        public virtual void SetCouplerMeasurementDate(Ear ear, string date)
        {
        }

        /// <summary>
        /// Method for keeping gui in sync when link-state is changed outside user control (e.g. when entering this measuregroup from start measure)
        /// </summary>
        /// <param name="enabled">shows if measurement was fresh from a different panel</param>
        public virtual void SetCouplerMeasurementLinkEnabled(bool enabled)
        {
        }

        /// <summary>
        /// Empty hook called by the OnTopMode setter. Derived panels rearrange their layout here.
        /// </summary>
        protected virtual void MoveGuiElements(bool onTopEnable)
        {

        }

        /// <summary>
        /// These forwarders re-raise with the original sender, so handlers see the child group
        /// rather than this panel.
        /// </summary>
        protected void buttonGroup_MouseLeaveButton(object sender, EventArgs<MeasureButton> e)
        {
            if (MouseLeaveButton != null)
            {
                MouseLeaveButton(sender, e);
            }
        }

        protected void buttonGroup_MouseEnterButton(object sender, EventArgs<MeasureButton> e)
        {
            if (MouseEnterButton != null)
            {
                MouseEnterButton(sender, e);
            }
        }

        protected void buttonGroup_SequenceCheckChanged(object sender, SequenceCheckChangedEventArgs e)
        {
            if (SequenceCheckChanged != null)
            {
                SequenceCheckChanged(sender, e);
            }
        }

        protected void buttonGroup_ButtonClick(object sender, EventArgs<MeasureButton> e)
        {
            if (ButtonClick != null)
            {
                ButtonClick(sender, e);
            }
        }

        protected void showSignalSpectrumGroup_ShowSignalSpectrumChanged(object sender, EventArgs<bool> e)
        {
            if (ShowSignalSpectrumChanged != null)
            {
                ShowSignalSpectrumChanged(sender, e);
            }
        }

        /// <summary>
        /// Unlike the forwarders, this is raised with this panel as sender and a new args object
        /// built from the button and its function.
        /// </summary>
        protected void OnButtonFunctionChanged(MeasureButton measureButton, ButtonFunction buttonFunction)
        {
            if (ButtonFunctionChanged != null)
            {
                ButtonFunctionChanged(this, new ButtonFunctionChangedEventArgs(measureButton, buttonFunction));
            }
        }

        protected void loopGroup_LoopSignalChanged(object sender, EventArgs<bool> e)
        {
            if (LoopSignalChanged != null)
            {
                LoopSignalChanged(sender, e);
            }
        }

        void fittingModeGroup_FittingModeChanged(object sender, EventArgs<FittingMode> e)
        {
            if (FittingModeChanged != null)
            {
                FittingModeChanged(sender, e);
            }
        }
        /// <summary>
        /// Forwards only the value; OnAdaptationInvervalChanged raises the event with this panel as
        /// sender.
        /// </summary>
        void adaptationInterval_IntervalChanged(object sender, EventArgs<int> e)
        {
            OnAdaptationInvervalChanged(e.Value);
        }

        private void ChangeTextForOpenREMbtn(FittingMode fittingMode)
        {
            if (fittingMode == FittingMode.RealEar)
            {
                openREMCalibrationGroup.BtnContent = StringResource.strOpenREMCalibration;
            }
            else
            {
                openREMCalibrationGroup.BtnContent = StringResource.strStoredEQ;
            }
        }

        /// <summary>
        /// Builds a fresh EventArgs&lt;int&gt;, so subscribers get the interval without the
        /// original child sender.
        /// </summary>
        protected void OnAdaptationInvervalChanged(int value)
        {
            if (AdaptationIntervalChanged != null)
            {
                AdaptationIntervalChanged(this, new EventArgs<int>(value));
            }
        }


        /// <summary>
        /// Order matters here. The button must already be in ButtonLink. The menu becomes current
        /// before SetupLevels hooks LevelChanged through Contextmenu. The button's
        /// CustomContextMenu is assigned only at the end, so the vocal-effort pass in SetupLevels
        /// still sees the button's previous menu. Duration and MPO setup run only when their
        /// dialogs are given; SetupMPOLevels also uses the real-ear dialog.
        /// </summary>
        protected virtual void InitContextMenues(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu, ContextMenuDialog levelmenuDialog, ButtonTitleMenuDialog buttonTitleMenuDialog, MenuItemWithRadioButton signalTypeMenuItem, ContextMenuDialog durationMenuDialog, ContextMenuDialog mpoCouplerLevelMenuItem = null, ContextMenuDialog mpoRealEarLevelMenuItem = null, MenuItem mpoMenuItem = null, MenuItem internalSignalMenuItem = null, CopyToMenuItem copyToMenuItem = null)
        {
            remBaseContextMenu.MeasureButton = measureButton;
            remBaseContextMenu._SignalTypeMenuItem = signalTypeMenuItem;
            remBaseContextMenu._ButtonTitleMenuDialog = buttonTitleMenuDialog;
            remBaseContextMenu._LevelMenuDialog = levelmenuDialog;
            remBaseContextMenu._DurationMenuDialog = durationMenuDialog;
            remBaseContextMenu._MpoCouplerLevelMenuDialogNonVOC = mpoCouplerLevelMenuItem;
            remBaseContextMenu._MpoRealEarLevelMenuDialogNonVOC = mpoRealEarLevelMenuItem;
            remBaseContextMenu._MpoMenuItem = mpoMenuItem;
            remBaseContextMenu._InternalSignalMenuItem = internalSignalMenuItem;
            remBaseContextMenu._CopyToMenuItem = copyToMenuItem;
            // The menu acts as its own custom menu, so code reading CustomContextMenu from the
            // menu gets the menu back.
            remBaseContextMenu.CustomContextMenu = remBaseContextMenu;
            Contextmenu = remBaseContextMenu;

            SetupSignalTypes(signalTypeMenuItem, ButtonLink[measureButton].ButtonConfig.McfId, remBaseContextMenu);
            if (durationMenuDialog != null) SetupDurations(measureButton, remBaseContextMenu);           
            SetupLevels(measureButton, remBaseContextMenu);

            remBaseContextMenu.UpdateSelectedButtonTitle(buttonConfigurations[measureButton].Title);
            remBaseContextMenu.TitleChanged += remBaseContextMenu_TitleChanged;
            remBaseContextMenu.UseCopyToChanged += remBaseContextMenu_UseCopyToChanged;
            if (mpoCouplerLevelMenuItem != null) SetupMPOLevels(measureButton, remBaseContextMenu);
            ButtonLink[measureButton].CustomContextMenu = remBaseContextMenu;
        }

        /// <summary>
        /// First rebuilds levels on the menus of all six playable buttons, then selects this
        /// button's stored level, truncated to int.
        /// </summary>
        protected virtual void SetupLevels(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu)
        {
            SetVocalEffortOnContextMenues(SupportsVocalEffort);
            remBaseContextMenu.UpdateSelectedLevel((int)buttonConfigurations[measureButton].SoundLeveldB);
            Contextmenu.LevelChanged += remBaseContextMenu_LevelChanged;
        }

        /// <summary>
        /// The coupler offers 80, 85 and 90 dB, and real ear offers 80 and 85 dB; neither has a
        /// custom entry. Stored levels are truncated when selected, e.g. 85.9 selects 85.
        /// </summary>
        protected virtual void SetupMPOLevels(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu)
        {
            double remembered_mpo_coupler_level = (ButtonLink[measureButton]).ButtonConfig.MPOCouplerSoundLeveldB;
            double remembered_mpo_realear_level = (ButtonLink[measureButton]).ButtonConfig.MPORealEarSoundLeveldB;

            remBaseContextMenu.AddMPOCouplerLevel(StringResource._80_dB, StringResource._80_dB, 80);
            remBaseContextMenu.AddMPOCouplerLevel(StringResource._85_dB, StringResource._85_dB, 85);
            remBaseContextMenu.AddMPOCouplerLevel(StringResource._90_dB, StringResource._90_dB, 90);
            remBaseContextMenu._MpoCouplerLevelMenuDialogNonVOC.HasCustomField = false;
            remBaseContextMenu.UpdateMPOCouplerSelectedLevel((int)remembered_mpo_coupler_level);
            remBaseContextMenu.MPOCouplerLevelChanged += remBaseContextMenu_MPOCouplerLevelChanged;

            remBaseContextMenu.AddMPORealEarLevel(StringResource._80_dB, StringResource._80_dB, 80);
            remBaseContextMenu.AddMPORealEarLevel(StringResource._85_dB, StringResource._85_dB, 85);
            remBaseContextMenu._MpoRealEarLevelMenuDialogNonVOC.HasCustomField = false;
            remBaseContextMenu.UpdateMPORealEarSelectedLevel((int)remembered_mpo_realear_level);
            remBaseContextMenu.MPORealEarLevelChanged += remBaseContextMenu_MPORealEarLevelChanged;
        }

        /// <summary>
        /// An entry of 0 stands for full length. The custom entry is seeded with the stored
        /// duration, e.g. a stored 20 adds a custom 20 next to the fixed 5 to 60 second entries,
        /// and 20 is then selected.
        /// </summary>
        protected virtual void SetupDurations(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu)
        {
            var duration = ButtonLink[measureButton].ButtonConfig.DurationTime;
            var full = 0;
            var sec_05 = 5;
            var sec10 = 10;
            var sec15 = 15;
            var sec30 = 30;
            var sec45 = 45;
            var sec60 = 60;
            var durationMenu = remBaseContextMenu._DurationMenuDialog;
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource.fullLength, full);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._5_Sec, sec_05);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._10_Sec, sec10);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._15_Sec, sec15);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._30_sec, sec30);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._45_Sec, sec45);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource._60_Sec, sec60);
            remBaseContextMenu.AddContextMenuDialogElement(durationMenu, StringResource.CustomDuration, duration, true);
            remBaseContextMenu.UpdateSelectedDuration(duration);
            remBaseContextMenu.DurationChanged += remBaseContextMenu_DurationChanged;
        }

        /// <summary>
        /// Writes the edited title into the shared config only; the displayed button name is not
        /// changed here.
        /// </summary>
        void remBaseContextMenu_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.Title = e.Title;
        }

        /// <summary>
        /// Adds one entry per sound and selects the one whose McfId matches the stored id, ignoring
        /// case. If none matches, no entry is selected.
        /// </summary>
        protected virtual void SetupSignalTypes(MenuItemWithRadioButton menuItem, string mcfId, REMBaseContextMenu remBaseContextMenu)
        {
            foreach (IxbeVel.MediaConfiguration.Sound sound in Sounds)
            {
                remBaseContextMenu.AddSignalType(menuItem, sound.Title, sound.McfId);
                if (String.Compare(mcfId, sound.McfId, true) == 0)
                {
                    remBaseContextMenu.UpdateSelectedSignalType(sound.McfId, menuItem);
                }
            }
            remBaseContextMenu.SignalTypeChanged += remBaseContextMenu_SignalTypeChanged;
        }

        /// <summary>
        /// The handlers from here on write menu choices back into the button's config, which Update
        /// and later playback read.
        /// </summary>
        void remBaseContextMenu_SignalTypeChanged(object sender, SignalTypeChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.McfId = e.SignalType;
        }

        void remBaseContextMenu_DurationChanged(object sender, DurationChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.DurationTime = e.Duration;
        }

        void remBaseContextMenu_LevelChanged(object sender, LevelChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.SoundLeveldB = e.Level;
        }

        void remBaseContextMenu_MPOCouplerLevelChanged(object sender, MPOCouplerLevelChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.MPOCouplerSoundLeveldB = e.Level;
        }

        void remBaseContextMenu_MPORealEarLevelChanged(object sender, MPORealEarLevelChangedEventArgs e)
        {
            ButtonLink[e.MeasureButton].ButtonConfig.MPORealEarSoundLeveldB = e.Level;
        }

        /// <summary>
        /// Closes the copy-to submenu first and stops there when no targets are checked. For
        /// ButtonIndex 1 with targets [2, 3], the event carries (1, [2, 3]) and the trace lists ",
        /// 2, 3".
        /// </summary>
        void remBaseContextMenu_UseCopyToChanged(object sender, EnableChangedEventArgs e)
        {
            REMBaseContextMenu remBaseContextMenu = (REMBaseContextMenu)sender;
            if (remBaseContextMenu == null)
                return;

            int[] checkedValues = e.CheckedValue;

            remBaseContextMenu._CopyToMenuItem.IsSubmenuOpen = false;

            if (checkedValues.Count() > 0)
            {
                Tuple<int, int[]> tuple = new Tuple<int, int[]>(ButtonLink[e.MeasureButton].ButtonConfig.ButtonIndex, checkedValues); //[0]=from, [1]=to
                string toString = String.Empty;

                for (int i = 0; i < checkedValues.Count(); i++)
                    toString += ", " + checkedValues[i];

                OdsTrace.Instance.WriteVerbose(string.Format("CopySettingsToButtonsChanged: Copy settings from button: {0} to: {1} ", ButtonLink[e.MeasureButton].ButtonConfig.ButtonIndex, toString));
                if (CopySettingsToButtonsChanged != null)
                {
                    CopySettingsToButtonsChanged(this, new EventArgs<Tuple<int, int[]>>(tuple));
                }
                remBaseContextMenu._CopyToMenuItem.UpdateMenuItemChecked();
            }
        }

        /// <summary>
        /// Updates both Button1's visible name and its stored title, unlike
        /// remBaseContextMenu_TitleChanged, which only stores the title.
        /// </summary>
        protected virtual void contextMenuButton1_TitleChanged(object sender, EventArgs<string> e)
        {
            ButtonLink[MeasureButton.Button1].ButtonName = e.Value;
            ButtonLink[MeasureButton.Button1].ButtonConfig.Title = e.Value;
        }

        public virtual void UpdateCdTracks()
        { }

        public virtual void SetFavoriteSignalTypes(Sounds favoriteSounds) { }

        /// <summary>
        /// Rebuilds the signal-type list of every configured button against the new catalogue. Each
        /// button must have a REMBaseContextMenu with a signal-type menu item, or the loop
        /// dereferences null.
        /// </summary>
        public virtual void UpdateSounds(Sounds sounds)
        {
            Sounds = sounds;
            foreach (KeyValuePair<MeasureButton, IButtonConfig> buttonkvp in buttonConfigurations)
            {
                REMBaseContextMenu contextMenu = ButtonLink[buttonkvp.Key].CustomContextMenu as REMBaseContextMenu;
                IButtonConfig buttonConfig = ButtonLink[buttonkvp.Key].ButtonConfig;
                contextMenu._SignalTypeMenuItem.Items.Clear();
                SetupSignalTypes(contextMenu._SignalTypeMenuItem, buttonConfig.McfId, contextMenu);
            }
        }
        /// <summary>
        /// Empty hooks in this class; derived panels override the ones they support.
        /// </summary>
        public virtual void CopyButtonSettingsFromTo(Object source, Object target)
        { }
        public virtual void SetRecordButtonState(PlayState state) 
        { }

    }
}
