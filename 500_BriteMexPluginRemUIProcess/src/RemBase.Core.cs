using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Modules.FftCurve.Interface;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Rem_200;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Drivers.AuricalHit.Ui;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Logic.TargetRules;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.ParkingSensor;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
using BriteMex.Utility;
using MenuItem = System.Windows.Forms.MenuItem;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using Microsoft.Win32;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.UI.Process.LogicSingleton;
using Jalvetro.Framework.DI.Interface;
using RemOptions = BriteMex.Plugin.Rem.Data.Configuration;
using SpectrumType = BriteMex.Plugin.Rem.Data.StateStore.SpectrumType;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Process
{
    // The process base's own part: its state, constructor and the members its modalities override.
    public abstract partial class RemBase
    {
        protected readonly TestModality _testModality;
        protected ICommonView commonView;
        protected CommonMeasurement commonMeasurement;
        protected readonly ILazyResolve lazyResolver;
        protected EventContainer eventContainer = new EventContainer();
        protected PlayerConfigurationBase localPlayerConfiguration;
        protected Dictionary<MeasureButton, IButtonConfig> buttonConfigurations = new Dictionary<MeasureButton, IButtonConfig>();
        protected IRemOverlaySelection currentOverlaySelection;
        protected Components.RemBase RemBaseComponent;
        private RuntimeState runtimeState;
        private bool isLicensed;
        protected RemMeasurement remMeasurementSettings => configuration.RemMeasurementSettings;
        private BriteMex.Plugin.Rem.UI.ConfigurationCalibration.ProbeTubeCalib probeTubeCalib;
        private OpenRemCalibration openRemCalibrationDialog;
        private ProbeTubeMonitoring ptmDialog;
        private IParkingSensorVM _parkingSensorDialog;
        private Timer btTechnologyUpdateTimer;
        private DeviceSelection deviceSelectionPage;
        private readonly List<FeedbackInfo> feedbackInfo = new List<FeedbackInfo>();
        private readonly TrackPmmFeaturesHelper _tracker = new TrackPmmFeaturesHelper();
        // the size the wizard pages are laid out for (the designer's default font); other sizes scale them
        private readonly System.Drawing.SizeF autoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        protected bool _isInitialized;
        protected bool _isMemoryOptimizationEnabled;
        private bool _debugOn;
        private bool _firstActivateTm;
        private bool activeTM;
        private string testModalityString => _testModality + ": ";
        // the key under which the user's "don't show the parking-sensor introduction again" is kept
        private const string ShowParkingSensorIntroKey = "ShowParkingSensorIntro";

        protected RemBase(TestModality testModality, ICommonView commonView, CommonMeasurement commonMeasurement, ILazyResolve lazyResolver)
        {
            this._testModality = testModality;
            this.commonView = commonView;
            this.commonMeasurement = commonMeasurement;
            this.lazyResolver = lazyResolver;
        }

        protected RemOptions.Configuration configuration => LogicSingleton.ServiceInterface.Configuration;

        /// <summary>The modality's player configuration (control panel and player), created on first use.</summary>
        protected abstract PlayerConfigurationBase PlayerConfiguration { get; }

        protected internal virtual Curve CurveLTASS { get; set; }
        protected internal virtual Curve CurvePercentile_01 { get; set; }
        protected internal virtual Curve CurvePercentile_70 { get; set; }

        /// <summary>Takes the modality's view: listens to it and to the logic, and sets up its control panel.</summary>
        protected internal virtual void EnableTestModality(bool updateAll)
        {
            AddEventListeners();
            PlayerConfiguration.EnableTestModality();
            // its panel's events go with the others when the modality is left (RemoveEventListeners)
            AddPlayerConfigurationEvents();
            if (updateAll) UpdateOverlaySelection();
        }

        protected internal virtual void DisableTestModality()
        {
            RemoveEventListeners();
            PlayerConfiguration.DisableTestModality();
        }

        protected virtual void UpdateOverlaysAvailability(ViewMode viewMode) { }
        protected virtual void DeltaViewChanged(bool deltaView) { }
        protected virtual void OnTargetViewChanged(bool onTargetView) { }
        protected virtual void AttachToOnTopWindowTM_Specific() { }
        protected virtual void DetachFromOnTopModeWindowTM_Specific() { }
        protected virtual void commonView_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e) { }
        protected virtual void Storage_RecordedDataChanged(object sender, EventArgs e) { }
        protected internal virtual void PlayerControl_RecordStateChangedSync(object sender, EventArgs<PlayState> e) { }
        protected internal virtual void UpdateCurveVisibility(EventArgs<PlayStateInfo> e) { }

        protected internal virtual void PlayerControl_PlayStateChangedSync(object sender, EventArgs<PlayStateInfo> e)
        {
            if (e.Value.PlayState == PlayState.Play) UpdateCurveVisibility(e);
        }

        protected virtual void DeleteCurve(EarStates ear, int id)
        {
            LogicSingleton.ServiceInterface.DeleteEntry(ear, id);
        }

        protected internal virtual void DeleteCurvesInPair(MeasureButton measureButton)
        {
            DeleteCurve(RunTimeState.MeasurementEarSelection, GetButtonConfig((int)measureButton).ButtonIndex);
        }

        protected virtual void ToggleCurveVisibility(Ear ear, int curveId) { }
        protected virtual void SetCurveVisibility(Ear ear, int curveId, bool visible) { }

        protected virtual void remBase_CopyCurveToClipboardEvent(object sender, LegendEventArgs<EarStates> e)
        {
            LogicSingleton.ServiceInterface.CopyCurvesToClipboard(e.Ear, new[] { e.Id });
        }

        protected internal virtual void EnableOpenREMCalibration(bool enable) { }

        protected virtual void BorrowToolBarForOTM() { }

        protected virtual IButtonConfig GetButtonConfig(int buttonIndex)
        {
            foreach (var config in buttonConfigurations.Values)
            {
                if (config.ButtonIndex == buttonIndex) return config;
            }
            return null;
        }

        protected internal virtual List<IButtonConfig> CreateButtonConfigList(MeasureButton button)
        {
            return new List<IButtonConfig> { buttonConfigurations[button] };
        }

        protected internal virtual SpectrumType GetSpectrumType(IButtonConfig buttonConfig)
        {
            return SpectrumType.Single;
        }

        protected internal virtual void CalculateSignalReferenceSpectrum(IButtonConfig buttonConfig) { }

        /// <summary>The signal's reference spectrum is shown when one was computed.</summary>
        protected virtual bool ShowSignalReferenceSpectrum()
        {
            return CurveLTASS != null;
        }

        /// <summary>False: the base starts or stops the measurement of the button clicked.</summary>
        protected internal virtual bool HandleButtonClick(EventArgs<MeasureButton> e)
        {
            return false;
        }

        protected virtual void MeasurementExpando_ButtonClick(object sender, EventArgs<MeasureButton> e)
        {
            if (HandleButtonClick(e)) return;
            if (PlayerConfiguration.Started)
            {
                PlayerConfiguration.StopPlayer();
                return;
            }
            StartShortcutPlay(e.Value);
        }

        protected virtual void ShortcutPlayClicked(MeasureButton button)
        {
            StartShortcutPlay(button);
        }

        private void ServiceInterface_EnableOpenRemCalibration(object sender, EventArgs<bool> e)
        {
            EnableOpenREMCalibration(e.Value);
        }

        /// <summary>The IMC link asks for the probe-tube calibration (visible, autostart, owner window handle).</summary>
        private void ServiceInterface_LaunchTubeCalibration(object sender, EventArgs<bool, bool, int> e)
        {
            ProbeTubeCalib(true, e.Value1, e.Value, (IWin32Window)Control.FromHandle(new IntPtr(e.Value2)) ?? RemBaseComponent);
        }

        /// <summary>The IMC link shows the module (on top); autoConnect also connects the device.</summary>
        private void ImcCommandHandler_ShowModule(object sender, EventArgs<TOCShowModuleEx, bool> e)
        {
            OnTopModeToggle(e.Value);
            if (e.Value1) OpenConnectionToDevice();
        }

        private void ServiceInterface_ViewMode(object sender, EventArgs<ViewMode> e)
        {
            commonView.ViewMode = e.Value;
        }

        private void OpenRemCalibration_Click(object sender, EventArgs e)
        {
            remBase_remMnuToolsCalibrationOpenRem_Click(sender, e);
        }

        /// <summary>A new audiogram or loudness scaling changes the no-HTL text and the overlays drawn from it.</summary>
        private void AudiogramData_AudiogramDataChanged(object sender, EventArgs e)
        {
            UpdateHTLAvailabilityTextOnGraph();
            UpdateOverlaySelection();
        }

        private void LoudnessScaling_LoudnessScalingDataChanged(object sender, EventArgs e)
        {
            UpdateOverlaySelection();
        }

        private void localPlayerConfiguration_RequestMenuItemsStateUpdate(object sender, EventArgs<Dictionary<MeasureButton, bool>, Dictionary<MeasureButton, bool>> e)
        {
            RemBaseComponent.UpdatePlayButtonMenuItemsState(e.Value);
        }

        private void localPlayerConfiguration_RequestMenuItemsTitleUpdate(object sender, EventArgs<Dictionary<MeasureButton, IButtonConfig>> e)
        {
            RemBaseComponent.UpdatePlayButtonMenuItemsTitle(e.Value);
        }

        /// <summary>Hovering a measure button shows its signal's options in the panel.</summary>
        private void MeasurementExpando_MouseEnterButton(object sender, EventArgs<MeasureButton> e)
        {
            if (buttonConfigurations.TryGetValue(e.Value, out IButtonConfig config)) PlayerConfiguration.ShowSignalOptions(config);
        }

        private void MeasurementExpando_MouseLeaveButton(object sender, EventArgs<MeasureButton> e)
        {
            PlayerConfiguration.MeasurementExpando.ClearSignalOptions();
        }

        /// <summary>
        /// Whether the ear's (or both ears') curves may be changed; with inquire, the user is asked
        /// for permission where it is not granted yet.
        /// </summary>
        private bool EditAllowed(bool inquire, EarStates ear)
        {
            if (inquire) return LogicSingleton.ServiceInterface.DataHandler.GetEditableEars(ear) == ear;
            var storage = LogicSingleton.ServiceInterface.Storage;
            return (ear != EarStates.Left && ear != EarStates.Both || storage[DataTypes.Ear.Left].REMAction.EditAllowed)
                && (ear != EarStates.Right && ear != EarStates.Both || storage[DataTypes.Ear.Right].REMAction.EditAllowed);
        }

        /// <summary>
        /// Takes the modality's view (graphs, legends, menus, control panel) as the one the process works on,
        /// with its player configuration; from now on the process listens while its modality is the
        /// active one (LogicSingleton.TestModality), as it is already when the kernel shows it.
        /// </summary>
        protected void GetUi(Components.RemBase remBase)
        {
            RemBaseComponent = remBase;
            LogicSingleton.AddEventListeners += LogicSingleton_AddEventListeners;
            LogicSingleton.RemoveAllEventListeners += LogicSingleton_RemoveAllEventListeners;
            if (LogicSingleton.TestModality == _testModality)
                EnableTestModality(false);
            else
                _ = PlayerConfiguration;
        }

        /// <summary>Stops listening and releases the timer and dialogs the process holds.</summary>
        public void Dispose()
        {
            LogicSingleton.AddEventListeners -= LogicSingleton_AddEventListeners;
            LogicSingleton.RemoveAllEventListeners -= LogicSingleton_RemoveAllEventListeners;
            eventContainer.Dispose();
            btTechnologyUpdateTimer?.Dispose();
            probeTubeCalib?.Dispose();
            openRemCalibrationDialog?.Dispose();
            ptmDialog?.Dispose();
            _parkingSensorDialog?.Dispose();
        }

        /// <summary>Plays the button's signal(s) and shows their reference spectrum.</summary>
        protected void StartShortcutPlay(MeasureButton button)
        {
            List<IButtonConfig> configs = CreateButtonConfigList(button);
            if (configs == null || configs.Count == 0) return;
            CalculateSignalReferenceSpectrum(configs[0]);
            if (ShowSignalReferenceSpectrum())
            {
                RemBaseComponent.ShowSignalReferenceSpectrum(CurvePercentile_01, CurvePercentile_70, CurveLTASS);
            }
            PlayerConfiguration.Play(PlayState.Play, button, configs);
        }

        /// <summary>
        /// The curve visibility of both ears with the modality's stored curves of another fitting mode
        /// hidden (as the REM print graphs (498) filter it); a copy, the view's own stays as it is.
        /// </summary>
        protected internal RemOptions.Visibility FilteredCurveVisibility(RemOptions.Visibility curveVisibility)
        {
            FittingMode fittingMode = LogicSingleton.ServiceInterface.Configuration.RemViewSettings.FittingMode;
            var filtered = new RemOptions.Visibility(curveVisibility[Ear.Left].Length);
            foreach (Ear ear in EarValues)
            {
                for (int i = 0; i < curveVisibility[ear].Length; i++)
                    filtered[ear][i] = curveVisibility[ear][i];
                foreach (Storage.RecordEntry entry in LogicSingleton.ServiceInterface.Storage[ear].Record[Data.StateStore.Helpers.TM2Test(_testModality)].Values)
                    if (entry.FittingMode != fittingMode)
                        filtered[ear][entry.ID] = false;
            }
            return filtered;
        }

        /// <summary>
        /// The no-OTOair dialog (the VSM one, as the REM service shows it); its device-selection request
        /// opens the advanced device wizard.
        /// </summary>
        public DialogResult ShowNoOtoairFoundDialog(IWin32Window owner)
        {
            var dialog = new BriteMex.Plugin.Vsm.UI.Process.NoOtoairDialog();
            dialog.LaunchDeviceSelectionWizard += (sender, e) => LaunchDeviceSelectionWizard(true);
            DialogResult dialogResult = dialog.ShowDialog(owner);
            GC.Collect();
            return dialogResult;
        }
    }
}
