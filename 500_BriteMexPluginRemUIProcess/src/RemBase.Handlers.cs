using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.MediaConfiguration;
using BriteMex.SoundUtility;
using BriteMex.Modules.FftCurve.Interface;
using CurveTypes = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using static BriteMex.Plugin.Rem.Types;
using static BriteMex.Plugin.Rem.UI.Process.LogicSingleton;
using RemOptions = BriteMex.Plugin.Rem.Data.Configuration;
using TestType = BriteMex.Plugin.Rem.Data.StateStore.TestType;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using ErrorCode = BriteMex.Plugin.Rem.ErrorCode;

namespace BriteMex.Plugin.Rem.UI.Process
{
    // The process base's menu, view and event-handler members its parts and modalities call.
    public abstract partial class RemBase
    {
        /// <summary>
        /// The legend lets only the modality's stored curves of the current fitting mode be selected
        /// (the ones FilteredCurveVisibility keeps).
        /// </summary>
        protected internal RemOptions.Visibility CurveSelectability(RemOptions.Visibility curveVisibility)
        {
            FittingMode fittingMode = configuration.RemViewSettings.FittingMode;
            var selectable = new RemOptions.Visibility(curveVisibility[Ear.Left].Length);
            foreach (Ear ear in EarValues)
                foreach (Storage.RecordEntry entry in LogicSingleton.ServiceInterface.Storage[ear].Record[Data.StateStore.Helpers.TM2Test(_testModality)].Values)
                    selectable[ear][entry.ID] = entry.FittingMode == fittingMode;
            return selectable;
        }

        /// <summary>The view shows both ears when binaural, else the ear viewed last (left when none).</summary>
        protected void InitViewEarSelection(Aurality presentationMode)
        {
            EarStates viewEar = presentationMode == Aurality.Binaural ? EarStates.Both
                : RunTimeState.ViewEarSelection == EarStates.Right ? EarStates.Right : EarStates.Left;
            commonView.ViewEarSelectionChanged(viewEar);
            RemBaseComponent.SetViewEarSelection(viewEar);
        }

        /// <summary>
        /// Asks before a new REM action of the ear(s) (the VSM dialog, as 526 asks): Yes keeps the REUG and
        /// RECD (all data with keepAll), No starts empty; when the target rule is not available the user is told first.
        /// </summary>
        private DialogResult ShowNewActionDialog(IWin32Window owner, EarStates ear, bool keepAll, bool targetRuleNotAvailable)
        {
            if (targetRuleNotAvailable)
                LogicSingleton.ShowWarningDialog(ErrorCode.Other, StringResource.strTargetRuleNotAvailable, MessageBoxButtons.OK);
            DialogResult result;
            using (var dialog = new BriteMex.Plugin.Vsm.UI.Process.NewActionDialog(ear))
                result = dialog.ShowDialog(owner);
            if (result == DialogResult.Yes || result == DialogResult.No)
                LogicSingleton.ServiceInterface.CreateNewAction(ear == EarStates.Right ? NorsaVel.NoahDataTypeCodes.DataType.REMRight : NorsaVel.NoahDataTypeCodes.DataType.REMLeft,
                    result == DialogResult.No ? NewActionDataHandling.New_LoadVnd : keepAll ? NewActionDataHandling.KeepAll : NewActionDataHandling.KeepREUGandRECD,
                    ear == EarStates.Both);
            return result;
        }

        /// <summary>The menu items that act on the running measurement (Repeat).</summary>
        protected void EnableMeasurementDependentMenuItems(bool enable)
        {
            RemBaseComponent.MeasurementRepeatEnabled = enable;
        }

        /// <summary>The on-top window's measurement items need the device connected too.</summary>
        protected void EnableMeasurementAndConnectionDependentMenuItems(bool enable)
        {
            if (RunTimeState.OnTopMode)
                LogicSingleton.OnTopWindow.EnableMeasurementDependentOnTopItems(enable && RunTimeState.DeviceConnectionState == ConnectionState.Connected);
        }

        /// <summary>The control panel follows the play state: the playing button shows Stop, else idle (connected) or disconnected.</summary>
        protected void UpdateControlPanel(EventArgs<PlayStateInfo> e)
        {
            if (e.Value.PlayState == PlayState.Play)
                PlayerConfiguration.SetControlPanelInPlayMode(e.Value.ButtonConfig, false, false);
            else if (RunTimeState.DeviceConnectionState == ConnectionState.Connected)
                PlayerConfiguration.SetControlPanelInIdleMode();
            else
                PlayerConfiguration.SetControlPanelInDisconnectedMode();
        }

        /// <summary>The on-top window's minimum size (as the VSM on-top window, 514): binaural 519 px wide, monaural 260; 373 px high.</summary>
        private void SetOnTopModeMinimumSize()
        {
            LogicSingleton.OnTopWindow.MinimumSize = new Size(commonView.PresentationMode == Aurality.Binaural ? 519 : 260, 373);
        }

        /// <summary>The on-top window borrows the modality's view; closing it gives the view back.</summary>
        private void AttachToOnTopWindow()
        {
            AttachToOnTopWindowTM_Specific();
            RemBaseComponent.OnTopMode(true);
            BorrowToolBarForOTM();
            RemOnTop onTopWindow = LogicSingleton.OnTopWindow;
            onTopWindow.ViewControlHandler = new ControlHandler(RemBaseComponent);
            onTopWindow.UpdateMeasurementEarSelection(RunTimeState.MeasurementEarSelection, configuration.RemViewSettings.FittingMode);
            onTopWindow.TM_Changed += OnTopWindow_TM_Changed;
            onTopWindow.FormClosed += OnTopWindow_FormClosed;
        }

        private void OnTopWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            var onTopWindow = (RemOnTop)sender;
            onTopWindow.TM_Changed -= OnTopWindow_TM_Changed;
            onTopWindow.FormClosed -= OnTopWindow_FormClosed;
            onTopWindow.ReleaseViewControl();
            RemBaseComponent.OnTopMode(false);
            DetachFromOnTopModeWindowTM_Specific();
            RunTimeState.OnTopMode = false;
            LogicSingleton.MinimizeForm(false, onTopWindow);
        }

        /// <summary>A hearing threshold (HTL) of the modality's audiogram exists for the ear.</summary>
        private bool GetHtlAvailability(Ear ear, ViewMode viewMode)
        {
            return LogicSingleton.ServiceInterface.AudiogramData[_testModality][ToEarStates(ear)][AudiogramCurveType.Htl].Count > 0;
        }

        /// <summary>A RECD is at hand for the ear: measured in the storage, or none measured is asked for.</summary>
        private bool GetRecdAvailability(Ear ear, ViewMode viewMode, Storage storage)
        {
            return remMeasurementSettings.FittingDetails.AppliedRecd.AppliedRecd != BriteMex.Data.RemHit.Rem200_3.TAppliedRecd.MeasuredRECD
                || storage[ear].Record[TestType.RECD].Count > 0;
        }

        /// <summary>The single (mono) probe measures with this ear's probe.</summary>
        private bool GetMonoProbeAvailability(Ear ear, ViewMode viewMode)
        {
            return RunTimeState.MonoProbe == ToEarStates(ear);
        }

        /// <summary>The REIG view needs the REUG: warned when a measured one is applied and the ear has none.</summary>
        private bool ShouldWeShowTheNoReugWarning(Ear ear, ViewMode viewMode, Storage storage)
        {
            return viewMode == ViewMode.Reig
                && remMeasurementSettings.FittingDetails.AppliedReur.AppliedReur == BriteMex.Data.RemHit.Rem200_1.TAppliedReur.MeasuredR11
                && storage[ear].Record[TestType.Unaided].Count == 0;
        }

        /// <summary>The predicted UCL of both ears of the modality's audiogram, from its thresholds.</summary>
        protected void RecalculatePredictedUcl()
        {
            foreach (Ear ear in EarValues)
                LogicSingleton.ServiceInterface.AudiogramData[_testModality][ToEarStates(ear)].RecalculatePredictedUcl();
        }

        protected static IButtonConfig CloneButtonConfig(IButtonConfig buttonConfig)
        {
            return (IButtonConfig)buttonConfig.Clone();
        }

        /// <summary>
        /// The preview targets of the selected custom-target buttons: each button's targets, computed as the service
        /// computes them when that signal is measured, into record entries of their own, on the ears it may preview.
        /// </summary>
        private void ShowPredictedTarget(List<ButtonConfigWithMask> predictTargetArgs)
        {
            var service = LogicSingleton.ServiceInterface;
            FittingDetailsSettings fittingDetails = remMeasurementSettings.FittingDetails;
            var targets = EarValues.ToDictionary(ear => ear, ear => new Dictionary<int, Storage.RecordEntry>());
            foreach (ButtonConfigWithMask arg in predictTargetArgs)
            {
                IButtonConfig config = arg.Buttonconfig;
                var entries = EarValues.ToDictionary(ear => ear, ear => new Storage.RecordEntry(config.ButtonIndex,
                    CurveTypes.Resolution.NoahCurveResolution_145, CurveTypes.Resolution.NoahCurveResolution_145, DateTime.Now));
                Curve ltass = service.CalculateCurrentReferenceSpectrum(config.Sound.SignalType, config, null, false);
                var spectra = EarValues.ToDictionary(ear => ear, ear => ltass);
                service.TargetRules.Calculate(Types.TestModality.Rem, service.AudiogramData[Types.TestModality.Reug], entries[Ear.Left], entries[Ear.Right],
                    service.DataHandler.GetCurrentSelectedAppliedReugCurves(), service.DataHandler.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Target, fittingDetails),
                    config.ButtonIndex, fittingDetails, config.MeasurementEarSelection, service.CalculateCurrentReferenceSpectrumRmsCompensated(config, spectra),
                    EarValues.ToDictionary(ear => ear, ear => service.ConvertToEquivalentReferenceSpectrumForTarget(ltass)), service.LoudnessScaling);
                if (arg.LeftEnabled) targets[Ear.Left][config.ButtonIndex] = entries[Ear.Left];
                if (arg.RightEnabled) targets[Ear.Right][config.ButtonIndex] = entries[Ear.Right];
            }
            RemBaseComponent.ShowPredictedTarget(targets);
        }

        /// <summary>The REIG and targets of the stored (aided) curves, through the service.</summary>
        private void RecalculateAidedCurves(EarStates affectedEars, PlayStateInfo playStateInfo)
        {
            LogicSingleton.ServiceInterface.RecalculateReigAndTarget(affectedEars, playStateInfo);
        }

        /// <summary>Tells the service and the settings' listeners that the fitting details changed (as the fitting details form does).</summary>
        private void FittingDetailsChanged(FittingDetailsSettings fittingDetails)
        {
            LogicSingleton.ServiceInterface.FittingDetailsChanged = true;
            fittingDetails.Notify(MeasurementSettingsNotificationID.FittingDetails, fittingDetails);
        }

        /// <summary>The open-REM (stored EQ) calibration dialog; its Start runs the chirp calibration of the primary speaker.</summary>
        private void HandleOpenREMCalibration()
        {
            using (openRemCalibrationDialog = new OpenRemCalibration(remMeasurementSettings.FittingDetails.FittingMode, true, false) { HelpNamespace = LogicSingleton.GetHelpNamespace() })
            {
                openRemCalibrationDialog.StartButton_Clicked += (sender, e) => StartChirpCalibration();
                openRemCalibrationDialog.ShowDialog(RemBaseComponent);
            }
            openRemCalibrationDialog = null;
        }

        /// <summary>The program's dialog service (as the report generator resolves it).</summary>
        private IDialogService DialogService => lazyResolver.Resolve<IDialogService>();

        /// <summary>
        /// Imports a sound: its media configuration file (.mcf) and the sound file it names are copied into
        /// the REM sound folder, which is then read again.
        /// </summary>
        private void ShowOpenImportSoundFileDialog(IWin32Window owner, MediaConfigurationCache mediaConfigurations)
        {
            using (var dialog = new OpenFileDialog { Filter = "Media configuration (*.mcf)|*.mcf" })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return;
                string soundPath = Path.Combine(InstalledInfo.BaseDirectory, configuration.ReadOnly.GetDefaultSoundPath);
                string mcfTarget = Path.Combine(soundPath, Path.GetFileName(dialog.FileName));
                try
                {
                    Sound sound = LogicSingleton.ServiceInterface.PlayerControl.InterpreteMediaConfigurationFile(dialog.FileName);
                    string soundTarget = Path.Combine(soundPath, Path.GetFileName(sound.File));
                    if (File.Exists(mcfTarget) || File.Exists(soundTarget))
                    {
                        LogicSingleton.ShowWarningDialog(ErrorCode.SoundFileAlreadyExists, StringResource.ImportSoundFileExists, MessageBoxButtons.OK);
                        return;
                    }
                    File.Copy(sound.File, soundTarget);
                    File.Copy(dialog.FileName, mcfTarget);
                }
                catch (Exception)
                {
                    LogicSingleton.ShowWarningDialog(ErrorCode.ImportSoundFileFailed, StringResource.ImportSoundFileFailed, MessageBoxButtons.OK);
                    return;
                }
                mediaConfigurations.Clear();
                mediaConfigurations.Initialize(new[] { soundPath });
            }
        }

        /// <summary>The IMC link asks for the open-REM calibration: shown, or run at once when not visible.</summary>
        private void ServiceInterface_LaunchChirpCalibration(object sender, EventArgs<bool> e)
        {
            if (e.Value)
                HandleOpenREMCalibration();
            else
                StartChirpCalibration();
        }

        /// <summary>The IMC link or the on-top window's modality box asks for another test modality.</summary>
        private void OnTopWindow_TM_Changed(object sender, EventArgs<TestModality> e)
        {
            LogicSingleton.RequestTestmodalityChange(e.Value);
        }

        /// <summary>The IMC link asks which of the specified calibrations are valid (a set bit: valid).</summary>
        private void ServiceInterface_CheckCalibrationStatus(object sender, CalibrationStatusEventArg e)
        {
            CalibrationStatusSpecifier status = CalibrationStatusSpecifier.None;
            if (LogicSingleton.ServiceInterface.GetSpectrumCalibrationValid(false))
                status |= CalibrationStatusSpecifier.ChirpCalibration;
            if (LogicSingleton.ServiceInterface.CheckSpeakerCalibration() == BriteMex.Plugin.Rem.Logic.Interfaces.CalibrationStatus.OK)
                status |= CalibrationStatusSpecifier.SpeakerCalibration;
            e.Status = status & e.Specifier;
        }

        /// <summary>The REM view settings' fitting mode: the view's fitting-mode button, unit, label and curves of that mode.</summary>
        private void RemViewSettings_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            switch (e.Id)
            {
                case ViewOptionsNotificationID.FittingMode:
                    RemBaseComponent.TestModalityDependentFittingModeButton(configuration.RemViewSettings.FittingMode);
                    RemBaseComponent.UpdateYUnit(configuration.RemViewSettings.FittingMode);
                    RemBaseComponent.UpdateFittingTypeLabel();
                    RemBaseComponent.UpdateRecordedCurves(LogicSingleton.ServiceInterface.Storage, false, false, FilteredCurveVisibility(commonView.CurveVisibility), CurveSelectability(commonView.CurveVisibility), commonView.ViewMode);
                    break;
            }
        }

        /// <summary>Changed fitting details change the view's fitting mode, the overlays and the no-REUG/no-RECD texts.</summary>
        private void RemMeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            switch (e.Id)
            {
                case MeasurementSettingsNotificationID.FittingMode:
                case MeasurementSettingsNotificationID.FittingDetails:
                case MeasurementSettingsNotificationID.TargetRule:
                case MeasurementSettingsNotificationID.AppliedOeg:
                case MeasurementSettingsNotificationID.AppliedRecd:
                    configuration.RemViewSettings.FittingMode = remMeasurementSettings.FittingDetails.FittingMode;
                    UpdateOverlaySelection();
                    UpdateREUGAvailabilityTextOnGraph();
                    UpdateRECDAvailabilityTextOnGraph();
                    break;
            }
        }

        private void configuration_SeverityOverlayConfigurationChanged(object sender, EventArgs e)
        {
            RemBaseComponent.UpdateSeverityOverlay(LogicSingleton.ServiceInterface.Storage);
        }

        /// <summary>The panel's loop-signal box shows whether the player repeats.</summary>
        private void PlayerControl_RepeatPlayingChanged(object sender, EventArgs<bool> e)
        {
            PlayerConfiguration.MeasurementExpando.SetLoopSignal(e.Value);
        }

        /// <summary>New live data of the ear(s) is drawn as the current curve.</summary>
        private void Storage_LiveDataChanged(object sender, EventArgs<EarStates> e)
        {
            RemBaseComponent.UpdateLiveCurves(LogicSingleton.ServiceInterface.Storage, commonView.ViewMode);
        }

        /// <summary>The open-REM dialog shows the chirp calibration's result, which also sets the speaker's spectrum calibration valid or not.</summary>
        private void ChirpCalibration_CalibrationEnded(object sender, EventArgs<CalibrationResult> e)
        {
            LogicSingleton.ServiceInterface.SetSpectrumCalibrationValid(e.Value.Success, e.Value.SecondarySpeaker);
            openRemCalibrationDialog?.SetCalibrationStatus(e.Value.Success ? Components.CalibrationState.Success : Components.CalibrationState.Failed, e.Value.SecondarySpeaker);
        }

        /// <summary>The measurement-ear button steps to the next valid measurement ear.</summary>
        private void remBase_MeasurementEar_Click(object sender, EventArgs e)
        {
            List<EarStates> validEars = RunTimeState.ValidEarStates.ToList();
            RunTimeState.SelectMeasurementEar(validEars[(validEars.IndexOf(RunTimeState.MeasurementEarSelection) + 1) % validEars.Count]);
        }

        /// <summary>
        /// What a graph asks after feedback (the service pauses the player on it): pause while the user is
        /// asked, resume, or start the measurement again.
        /// </summary>
        private void remBase_FeedBackActionRequest(object sender, EventArgs<FeedbackActionRequest> e)
        {
            var playerControl = LogicSingleton.ServiceInterface.PlayerControl;
            switch (e.Value)
            {
                case FeedbackActionRequest.Stop:
                case FeedbackActionRequest.Pause:
                    if (playerControl.PlayingState == PlayState.Play)
                        playerControl.Play(PlayState.Paused);
                    break;
                case FeedbackActionRequest.Resume:
                    playerControl.Resume();
                    break;
                case FeedbackActionRequest.Reset:
                    playerControl.Play(PlayState.Stopped);
                    playerControl.Play(PlayState.Play);
                    break;
            }
        }

        /// <summary>Copies all of the ear's (or both ears') curves of the modality to the clipboard.</summary>
        private void remBase_CopyAllCurvesToClipboardEvent(object sender, EventArgs<EarStates> e)
        {
            LogicSingleton.ServiceInterface.CopyCurvesToClipboard(e.Value, EarValues.Where(ear => e.Value == EarStates.Both || ToEarStates(ear) == e.Value)
                .SelectMany(ear => LogicSingleton.ServiceInterface.Storage[ear].Record[Data.StateStore.Helpers.TM2Test(_testModality)].Keys).Distinct().OrderBy(id => id).ToArray());
        }

        /// <summary>The coupler-based fitting item (and RECD button) switches between coupler and real-ear fitting.</summary>
        private void remBase_remMnuMeasurementFittingModeEvent_Click(object sender, EventArgs e)
        {
            var fittingDetails = remMeasurementSettings.FittingDetails;
            fittingDetails.FittingMode = fittingDetails.FittingMode == FittingMode.Coupler ? FittingMode.RealEar : FittingMode.Coupler;
        }
    }
}
