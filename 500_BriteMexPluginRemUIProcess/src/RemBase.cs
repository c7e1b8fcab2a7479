/*
 * Part of the abstract partial class RemBase that connects its handlers to events raised by the UI
 * component (RemBaseComponent), by LogicSingleton.ServiceInterface and its sub-objects, by
 * RunTimeState and by commonView. All subscriptions go through eventContainer in
 * AddEventListeners. The small handlers after it route dialog requests: one shows fitting details,
 * one hands a dialog choice back through the event arguments, and one runs the dongle firmware
 * wizard. A session handler restarts the tracker. UpdateOverlaySelection pushes every overlay
 * switch from currentOverlaySelection to the component, with redraw suspended while it does so.
 */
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
using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;

namespace BriteMex.Plugin.Rem.UI.Process
{
    public abstract partial class RemBase
    {
        /// <summary>
        /// Every subscription is passed to eventContainer as source object, event name string and
        /// delegate. The compiler does not check the strings against the sources' events, so each
        /// name must match the real event exactly. The delegate type must fit that event's
        /// signature. All sources are dereferenced while the arguments are built. So
        /// LogicSingleton.ServiceInterface, its Configuration, PlayerControl, Storage,
        /// AudiogramData, ChirpCalibration, DataHandler and LoudnessScaling, RunTimeState and
        /// commonView must be non-null before this runs, or a NullReferenceException stops the
        /// registration part-way. The method is virtual, so a derived class can override it.
        /// </summary>
        protected virtual void AddEventListeners()
        {
            // The trace text is built only when _debugOn is set, so normal runs skip the string
            // concatenation.
            if (_debugOn)
                OdsTrace.Instance.WriteVerbose(testModalityString + "AddEventListeners()");

            //listeners local gui
            eventContainer.Add(RemBaseComponent, "remMnuFileNewRemEvent", new System.EventHandler(remBase_remMnuFileNewRem_Click));
            // The File menu variants each get their own handler, although all of them are raised
            // by the same component.
            eventContainer.Add(RemBaseComponent, "remMnuFileNewLeftEvent", new System.EventHandler(remBase_remMnuFileNewLeft_Click));
            eventContainer.Add(RemBaseComponent, "remMnuFileNewRightEvent", new System.EventHandler(remBase_remMnuFileNewRight_Click));
            eventContainer.Add(RemBaseComponent, "remMnuFileImportSoundFileEvent", new System.EventHandler(remBase_remMnuFileImportSoundFileEvent_Click));

            // The view ear choices (left, right, both) are bound here for the component's menu.
            // The same three handlers are bound again below for the service interface.
            eventContainer.Add(RemBaseComponent, "remMnuViewLeftEvent", new System.EventHandler(remBase_remMnuViewLeft_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewRightEvent", new System.EventHandler(remBase_remMnuViewRight_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewLeftRightEvent", new System.EventHandler(remBase_remMnuViewLeftRight_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewOnTopWindowEvent", new System.EventHandler(remBase_remMnuViewOnTopWindow_Click));

            // The device selection and legend view toggle are plain EventHandler events with no
            // payload.
            eventContainer.Add(RemBaseComponent, "remDeviceSelectionEvent", new System.EventHandler(remBase_remDeviceSelection_Click));
            eventContainer.Add(RemBaseComponent, "remMnuViewLegendEvent", new System.EventHandler(remBase_remMnuViewLegend_Click));

            eventContainer.Add(RemBaseComponent, "remMnuMeasurementTargetRulesFittingDetailsEvent", new System.EventHandler(remMnuMeasurementTargetRulesFittingDetails_Click));
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementReferenceAudiogramEvent", new System.EventHandler(remBase_remMnuMeasurementReferenceAudiogram_Click));

            // Unlike the other menu entries, the start event carries a MeasureButton payload, so
            // it is built with the generic EventHandler and not the plain one.
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementStartEvent", new System.EventHandler<BriteMex.Plugin.EventArgs<MeasureButton>>(remBase_remMnuMeasurementStartEvent));
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementRepeatEvent", new System.EventHandler(remBase_remMnuMeasurementRepeat_Click));
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementOcclusionEvent", new System.EventHandler(remBase_remMnuMeasurementOcclusion_Click));
            // This event carries a single char as its payload.
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementCdDriveEvent", new System.EventHandler<BriteMex.Plugin.EventArgs<char>>(remBase_remMnuMeasurementCdDriveEvent));
            eventContainer.Add(RemBaseComponent, "remMnuMeasurementFittingModeEvent", new System.EventHandler(remBase_remMnuMeasurementFittingModeEvent_Click));

            // OpenRemEvent and the calibration menu entries below each map one menu event to one
            // handler. No handler is shared among them.
            eventContainer.Add(RemBaseComponent, "OpenRemEvent", new EventHandler(OpenRemCalibration_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsCalibrationSpeakerSystemEvent", new System.EventHandler(remBase_remMnuToolsCalibrationSpeakerSystem_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsCalibrationTubeEvent", new System.EventHandler(remBase_remMnuToolsCalibrationTube_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsCalibrationOpenRemEvent", new System.EventHandler(remBase_remMnuToolsCalibrationOpenRem_Click));
            eventContainer.Add(RemBaseComponent, "MnuToolsCalibrationReferenceMicrophoneEvent", new System.EventHandler(remBase_MnuToolsCalibrationReferenceMicrophone_Click));
            // The AuricalHit calibration entries (validation report, reference and coupler
            // microphone, and their "new" variants) each have a separate handler.
            eventContainer.Add(RemBaseComponent, "MnuToolsAuricalHitCalValidationReportEvent", new System.EventHandler(remBase_MnuToolsAuricalHitCalValidationReport_Click));
            eventContainer.Add(RemBaseComponent, "MnuToolsAuricalHitCalRefMicEvent", new System.EventHandler(remBase_MnuToolsAuricalHitCalRefMic_Click));
            eventContainer.Add(RemBaseComponent, "MnuToolsAuricalHitCalCouplerMicEvent", new System.EventHandler(remBase_MnuToolsAuricalHitCalCouplerMic_Click));
            eventContainer.Add(RemBaseComponent, "MnuToolsAuricalHitCalNewRefMicEvent", new System.EventHandler(remBase_MnuToolsAuricalHitCalNewRefMic_Click));
            eventContainer.Add(RemBaseComponent, "MnuToolsAuricalHitCalNewCouplerMicEvent", new System.EventHandler(remBase_MnuToolsAuricalHitCalNewCouplerMic_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsListenAtTheEardrumEvent", new System.EventHandler(remBase_remMnuToolsListenAtTheEardrumEvent_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsCalibrationSignalDebugEvent", new System.EventHandler(remBase_MnuToolsCalibrationSignalDebug_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsLiveVideoOtoscopyEvent", new System.EventHandler(remBase_remMnuToolsLiveVideoOtoscopyEvent_Click));
            eventContainer.Add(RemBaseComponent, "remMnuToolsParkingSensorEvent", new System.EventHandler(remBase_remMnuToolsParkingSensorEvent_Click));

            //Service Interface
            eventContainer.Add(LogicSingleton.ServiceInterface, "ShowModule", new System.EventHandler<BriteMex.Plugin.EventArgs<TOCShowModuleEx, bool>>(ImcCommandHandler_ShowModule));

            // menue on top windows
            eventContainer.Add(LogicSingleton.ServiceInterface, "remMnuViewLeftEvent", new System.EventHandler(remBase_remMnuViewLeft_Click));
            // These are the same handler methods as the component's view events, so a view change
            // from either source runs identical code.
            eventContainer.Add(LogicSingleton.ServiceInterface, "remMnuViewRightEvent", new System.EventHandler(remBase_remMnuViewRight_Click));
            eventContainer.Add(LogicSingleton.ServiceInterface, "remMnuViewLeftRightEvent", new System.EventHandler(remBase_remMnuViewLeftRight_Click));

            // Tube calibration launch requests come from the service interface with a (bool, bool,
            // int) payload. They do not come from the menu event of the same area.
            eventContainer.Add(LogicSingleton.ServiceInterface, "LaunchTubeCalibration", new System.EventHandler<BriteMex.Plugin.EventArgs<bool, bool, int>>(ServiceInterface_LaunchTubeCalibration));
            eventContainer.Add(LogicSingleton.ServiceInterface, "LaunchChirpCalibration", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(ServiceInterface_LaunchChirpCalibration));
            // The test modality change carries the new TestModality value to
            // OnTopWindow_TM_Changed.
            eventContainer.Add(LogicSingleton.ServiceInterface, "TM_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<TestModality>>(OnTopWindow_TM_Changed));
            eventContainer.Add(LogicSingleton.ServiceInterface, "EnableOpenRemCalibration", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(ServiceInterface_EnableOpenRemCalibration));
            // Calibration status checks use their own CalibrationStatusEventArg type and not the
            // generic EventArgs wrapper.
            eventContainer.Add(LogicSingleton.ServiceInterface, "CheckCalibrationStatus", new System.EventHandler<CalibrationStatusEventArg>(ServiceInterface_CheckCalibrationStatus));
            // View mode changes arrive as an EventArgs<ViewMode>, where ViewMode is the alias
            // declared at the top of the file.
            eventContainer.Add(LogicSingleton.ServiceInterface, "ViewModeChangedEvent", new System.EventHandler<BriteMex.Plugin.EventArgs<ViewMode>>(ServiceInterface_ViewMode));
            
            // The Help menu entries are registered after the service interface block. They belong
            // to the component like the other menu items.
            eventContainer.Add(RemBaseComponent, "remMnuHelpAboutDeviceEvent", new System.EventHandler(remBase_remMnuHelpAboutDevice_Click));
            eventContainer.Add(RemBaseComponent, "remMnuHelpAboutAuricalHitEvent", new System.EventHandler(remBase_remMnuHelpAboutAuricalHit_Click));

            // RunTimeState events use their own delegate types instead of EventHandler. The
            // constructed delegate must be of exactly that type for each event.
            eventContainer.Add(RunTimeState, "viewEarSelectionChanged", new ViewEarSelectionChanged(RunTimeState_ViewEarSelectionChanged));
            eventContainer.Add(RunTimeState, "ControlPanelConnectionStateChanged", new ConnectionStatesEventHandler(RuntimeState_ControlPanelConnectionChanged));
            eventContainer.Add(RunTimeState, "DeviceConnectionStateChanged", new RemConnectionStateEventHandler(RuntimeState_DeviceConnectionStateChanged));

            // The measurement ear selection comes from RunTimeState. The measurement state change
            // on the next line comes from the service interface.
            eventContainer.Add(RunTimeState, "measurementEarSelectionChanged", new MeasurementEarSelectionChanged(runTimeState_measurementEarSelectionChanged));
            eventContainer.Add(LogicSingleton.ServiceInterface, "measurementStateChanged", new MeasurementStateChanged(ServiceInterface_measurementStateChanged));

            // This is a separate event from viewEarSelectionChanged: this one is the request for a
            // view ear change, and that one is the selection change.
            eventContainer.Add(RunTimeState, "viewEarChangeRequested", new ViewEarChangeRequested(runTimeState_viewEarChangeRequested));

            // Both settings objects raise an event named OptionsChangedId, but with different ID
            // enums. Each source therefore gets its own handler and delegate type.
            eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RemViewSettings, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(RemViewSettings_OptionsChangedId));
            eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings, "OptionsChangedId", new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(RemMeasurementSettings_OptionsChangedId));
            // This leads to RemMeasurementSettings_FittingDetailsDialogRequested below, which
            // opens the fitting details for the current storage.
            eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings, "FittingDetailsDialogRequested", new EventHandler(RemMeasurementSettings_FittingDetailsDialogRequested));
            // commonView raises OptionsChangedId with the same ViewOptionsNotificationID payload
            // as RemViewSettings, but it is handled separately.
            eventContainer.Add(commonView, "OptionsChangedId", new EventHandler<EventArgsId<ViewOptionsNotificationID>>(commonView_OptionsChangedId));
            // The severity overlay configuration is subscribed on Configuration itself, not on one
            // of its settings objects.
            eventContainer.Add(LogicSingleton.ServiceInterface.Configuration, "SeverityOverlayConfigurationChanged", new EventHandler(configuration_SeverityOverlayConfigurationChanged));


            // The device and firmware notifications use dedicated delegate types, apart from the
            // free-fit firmware event. That one wraps an int together with the
            // NewFWAvailableEventArgs.
            eventContainer.Add(LogicSingleton.ServiceInterface, "DeviceObjectChangedAsync", new DeviceObjectEventHandler(ServiceInterface_DeviceObjectChangedAsync));
            eventContainer.Add(LogicSingleton.ServiceInterface, "NewFirmwareAvailableSync", new NewFWAvailableEventHandler(ServiceInterface_NewFirmwareAvailable));
            eventContainer.Add(LogicSingleton.ServiceInterface, "NewFreeFitFirmwareAvailable", new System.EventHandler<BriteMex.Plugin.EventArgs<int, NewFWAvailableEventArgs>>(ServiceInterface_NewFreeFitFirmwareAvailable));
            // This handler writes the user's choice into the DialogResultEventArgs (see
            // ServiceInterface_RequestNoOtoairFoundDialog).
            eventContainer.Add(LogicSingleton.ServiceInterface, "RequestNoOtoairFoundDialog", new System.EventHandler<DialogResultEventArgs>(ServiceInterface_RequestNoOtoairFoundDialog));


            // Play and record state changes come from PlayerControl. UpdateOverlaySelection reads
            // PlayerControl.PlayingState to decide which curve overlays are shown in limited form.
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "PlayStateChangedSync", new System.EventHandler<BriteMex.Plugin.EventArgs<PlayStateInfo>>(PlayerControl_PlayStateChangedSync));
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "RecordStateChangedSync", new System.EventHandler<BriteMex.Plugin.EventArgs<PlayState>>(PlayerControl_RecordStateChangedSync));
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "RepeatPlayingChanged", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(PlayerControl_RepeatPlayingChanged));

            // Changes to the audiogram, recorded and live data, and loudness scaling are each
            // subscribed on the object that holds that data.
            eventContainer.Add(LogicSingleton.ServiceInterface.AudiogramData, "AudiogramDataChanged", new System.EventHandler(AudiogramData_AudiogramDataChanged));

            eventContainer.Add(LogicSingleton.ServiceInterface.Storage, "RecordedDataChanged", new System.EventHandler(Storage_RecordedDataChanged));
            // Live data changes say which ear changed through an EarStates payload. Recorded data
            // changes carry no payload.
            eventContainer.Add(LogicSingleton.ServiceInterface.Storage, "LiveDataChanged", new System.EventHandler<BriteMex.Plugin.EventArgs<EarStates>>(Storage_LiveDataChanged));

            // The end of a chirp calibration delivers its CalibrationResult.
            eventContainer.Add(LogicSingleton.ServiceInterface.ChirpCalibration, "CalibrationEnded", new System.EventHandler<BriteMex.Plugin.EventArgs<CalibrationResult>>(ChirpCalibration_CalibrationEnded));
            // The target rule notifications carry the affected ear. The copy failure also carries
            // the TargetRule and a five-part tuple payload.
            eventContainer.Add(LogicSingleton.ServiceInterface.DataHandler, "targetRuleNotAvailable", new System.EventHandler<BriteMex.Plugin.EventArgs<EarStates, bool>>(dataHandler_targetRuleNotAvailable));
            eventContainer.Add(LogicSingleton.ServiceInterface.DataHandler, "TargetCurvesCanNotBeCopied", new System.EventHandler<BriteMex.Plugin.EventArgs<EarStates, TargetRule, Tuple<List<int>, string, Version, string, Version>>>(dataHandler_TargetCurvesCanNotBeCopied));
            eventContainer.Add(LogicSingleton.ServiceInterface.LoudnessScaling, "LoudnessScalingDataChanged", new System.EventHandler(LoudnessScaling_LoudnessScalingDataChanged));

            // From here on, each overlay toggle in the component has its own handler and a bool
            // payload. These are the switches that UpdateOverlaySelection later reads from
            // currentOverlaySelection.
            eventContainer.Add(RemBaseComponent, "MeasurementEar_Click", new System.EventHandler(remBase_MeasurementEar_Click));
            eventContainer.Add(RemBaseComponent, "PicturesSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_PicturesSelection_Changed));
            eventContainer.Add(RemBaseComponent, "SeveritySelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_SeveritySelection_Changed));
            eventContainer.Add(RemBaseComponent, "UnusableAreaSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_UnusableAreaSelection_Changed));
            eventContainer.Add(RemBaseComponent, "SpeechBananaSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_SpeechBananaSelection_Changed));
            eventContainer.Add(RemBaseComponent, "SpeechLettersSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_SpeechLettersSelection_Changed));
            eventContainer.Add(RemBaseComponent, "PersonalSpeechBananaSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_PersonalSpeechBananaSelection_Changed));
            eventContainer.Add(RemBaseComponent, "TargetCurveSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_TargetCurveSelection_Changed));
            // The preview target curve toggle carries an int together with the bool, not a single
            // bool like the other overlay toggles.
            eventContainer.Add(RemBaseComponent, "PreviewTargetCurveSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<Tuple<int, bool>>>(remBase_PreviewTargetCurveSelection_Changed));
            eventContainer.Add(RemBaseComponent, "PeakCurveSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_PeakCurveSelection_Changed));
            eventContainer.Add(RemBaseComponent, "ReferenceCurveSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_ReferenceCurveSelection_Changed));
            eventContainer.Add(RemBaseComponent, "ReferencedAudiogramSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_ReferencedAudiogramSelection_Changed));
            eventContainer.Add(RemBaseComponent, "UsedReugSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_UsedReugSelection_Changed));
            eventContainer.Add(RemBaseComponent, "MeasuredReorReogSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_MeasuredReorReogSelection_Changed));
            eventContainer.Add(RemBaseComponent, "MeasuredReurReugSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_MeasuredReurReugSelection_Changed));
            // The overlay selection change as a whole has no payload, unlike the per-overlay
            // toggles above.
            eventContainer.Add(RemBaseComponent, "OverlaySelection_Changed", new System.EventHandler(remBase_OverlaySelection_Changed));
            eventContainer.Add(RemBaseComponent, "PercentileSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_PercentileSelection_Changed));
            // The feedback action request carries a FeedbackActionRequest value to its handler.
            eventContainer.Add(RemBaseComponent, "FeedBackActionRequest", new System.EventHandler<BriteMex.Plugin.EventArgs<FeedbackActionRequest>>(remBase_FeedBackActionRequest));
            // The legend events follow. Per-curve actions carry LegendEventArgs<EarStates>, and
            // the "all curves" actions carry only the ear.
            eventContainer.Add(RemBaseComponent, "LegendChanged", new System.EventHandler(remBase_LegendChanged));
            // Legend line clicks deliver an int through EventArgsId and not through EventArgs.
            eventContainer.Add(RemBaseComponent, "LegendLineClick", new System.EventHandler<BriteMex.Plugin.EventArgsId<int>>(remBase_LegendLineClick));
            eventContainer.Add(RemBaseComponent, "DeleteCurveEvent", new System.EventHandler<LegendEventArgs<EarStates>>(remBase_DeleteCurveEvent));
            // Deleting or copying all curves applies to one ear, given by the EarStates payload.
            eventContainer.Add(RemBaseComponent, "DeleteAllCurvesEvent", new System.EventHandler<BriteMex.Plugin.EventArgs<EarStates>>(remBase_DeleteAllCurvesEvent));
			eventContainer.Add(RemBaseComponent, "CopyCurveToClipboardEvent", new System.EventHandler<LegendEventArgs<EarStates>>(remBase_CopyCurveToClipboardEvent));
			eventContainer.Add(RemBaseComponent, "CopyAllCurvesToClipboardEvent", new System.EventHandler<BriteMex.Plugin.EventArgs<EarStates>>(remBase_CopyAllCurvesToClipboardEvent));
            // Selection, comment and fitting details clicks on a legend entry use the same
            // LegendEventArgs<EarStates> type as delete and copy.
            eventContainer.Add(RemBaseComponent, "CurveSelectionChanged", new System.EventHandler<LegendEventArgs<EarStates>>(remBase_CurveSelectionChanged));
            eventContainer.Add(RemBaseComponent, "CommentButtonClick", new System.EventHandler<LegendEventArgs<EarStates>>(remBase_CommentButtonClick));
            eventContainer.Add(RemBaseComponent, "FittingDetailsButtonClick", new System.EventHandler<LegendEventArgs<EarStates>>(remBase_FittingDetailsButtonClick));

            // The compression ratio and tinnitus overlays are registered apart from the other
            // overlay toggles, but they follow the same bool payload pattern.
            eventContainer.Add(RemBaseComponent, "CompressionRatioSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_CompressionRatioSelection_Changed));
            eventContainer.Add(RemBaseComponent, "TinnitusSelection_Changed", new System.EventHandler<BriteMex.Plugin.EventArgs<bool>>(remBase_TinnitusSelection_Changed));

            //Den
            eventContainer.Add(RemBaseComponent, "TubeCalibrationTabSelected", new System.EventHandler(remBase_TubeCalibrationTabSelected));

        }

        /// <summary>
        /// The fitting details are shown from the service interface's current Storage, not from
        /// data passed in the event.
        /// </summary>
        private void RemMeasurementSettings_FittingDetailsDialogRequested(object sender, EventArgs e)
        {
            ShowFittingDetails(LogicSingleton.ServiceInterface.Storage);
        }

        /// <summary>
        /// The event arguments carry the answer back to the code that raised the request. The
        /// handler returns nothing itself.
        /// </summary>
        private void ServiceInterface_RequestNoOtoairFoundDialog(object sender, DialogResultEventArgs e)
        {
            // RemBaseComponent is passed to the dialog helper, and the dialog's result is kept for
            // the arguments.
            System.Windows.Forms.DialogResult dr = ShowNoOtoairFoundDialog(RemBaseComponent);
            // Setting the field on the shared arguments object is how the raiser learns the user's
            // choice once the handler returns.
            e.dialogResult = dr;
        }


        /// <summary>
        /// A new session always resets the tracker first. Tracking only starts right away when the
        /// test modality is active.
        /// </summary>
        private void ServiceInterface_NewSessionEvent(object sender, EventArgs e)
        {
            // NewSession runs before StartTracking so that tracking begins against the fresh
            // session.
            _tracker.NewSession();

            if (activeTM)
            {
                // Tracking starts with the current overlay selection and null as the second
                // argument.
                _tracker.StartTracking(this.currentOverlaySelection, null);
            }
            else
                _firstActivateTm = true;
        }


        /// <summary>
        /// Launches the dongle firmware upgrade.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DongleFirmwareUpgradeLaunch(object sender, BriteMex.GuiTools.NewFWAvailableCommonEventArgs e)
        {
            // The wizard is built from the service interface's firmware upgrade object and the
            // event arguments. It is given the OTOairDongle device identifier and false as the
            // last argument.
            BriteMex.GuiTools.FwUpgradeCommonWizard wizard = new BriteMex.GuiTools.FwUpgradeCommonWizard(LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.FirmwareUpgradeObject(), e, BriteMex.Drivers.BTSerial.OTOairDongle, false);
            // The wizard is shown with RemBaseComponent passed as the first argument. Its pages
            // are fetched with the help namespace and the OTOair upgrade help keyword. The
            // description string is formatted with the dongle name.
            BriteMex.Utility.GenericWizard.ShowDialog(this.RemBaseComponent, wizard.GetWizardPages(false, LogicSingleton.GetHelpNamespace(), HelpInfo.strHelpKeywordOTOairFirmwareUpgrade, ""), string.Format(StringResource.strDongleUpgradeDescription, BriteMex.Drivers.BTSerial.OTOairDongle), 0, 0);
        }

        /// <summary>
        /// Nothing happens when currentOverlaySelection is null. Otherwise every overlay is set
        /// again on every call, not just the one that changed. Each overlay is shown only when its
        /// flag in the selection and the component's matching ...OverlayEnabled property are both
        /// true.
        /// </summary>
        protected internal virtual void UpdateOverlaySelection()
        {
            if (currentOverlaySelection != null)
            {
                // Redraw is suspended so that the many overlay updates below are drawn once, not
                // one by one.
                RemBaseComponent.SuspendRedraw();
                // The try/finally makes sure ResumeRedraw runs even if an overlay setter throws.
                // Without it, the component would stay suspended.
                try
                {
                    // This is true only while the player is in the Play state. The curve overlays
                    // that take two extra flags then receive false for both. For example, during
                    // playback the peak curve is set with (visible, Storage, false, false), and
                    // when stopped with (visible, Storage, true, true).
                    bool showLimitedFeatures = LogicSingleton.ServiceInterface.PlayerControl.PlayingState == (BriteMex.SoundUtility.PlayState)BriteMex.SoundUtility.PlayState.Play;

                    // The pictures, severity and several other overlays take only the visibility
                    // and Storage, so playback does not affect them.
                    RemBaseComponent.SetOverlaysPictures((currentOverlaySelection != null) && currentOverlaySelection.Pictures && RemBaseComponent.PicturesOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    RemBaseComponent.SetOverlaysSeverity((currentOverlaySelection != null) && currentOverlaySelection.Severity && RemBaseComponent.SeverityOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    RemBaseComponent.SetOverlaysPersonalSpeechBanana((currentOverlaySelection != null) && currentOverlaySelection.PersonalSpeechBanana && RemBaseComponent.PersonalSpeechBananaOverlayEnabled);
                    // The speech banana data for both ears is fetched before the call, whether or
                    // not the overlay is visible. The first argument is the inverse of
                    // PersonalSpeechBanana: with the personal overlay selected, both calls pass
                    // false.
                    RemBaseComponent.SetOverlaysSpeechBanana((currentOverlaySelection != null) && currentOverlaySelection.SpeechBanana && RemBaseComponent.SpeechBananaOverlayEnabled,
                                                             LogicSingleton.ServiceInterface.GetSpeechBanana(!currentOverlaySelection.PersonalSpeechBanana, EarStates.ES_LEFT),
                                                             LogicSingleton.ServiceInterface.GetSpeechBanana(!currentOverlaySelection.PersonalSpeechBanana, EarStates.Right));
                    // Speech letters follow the same rule as the banana. Both ears' data come from
                    // the service interface with the inverted PersonalSpeechBanana flag.
                    RemBaseComponent.SetOverlaysSpeechLetters((currentOverlaySelection != null) && currentOverlaySelection.SpeechLetters && RemBaseComponent.SpeechLettersOverlayEnabled,
                                                              LogicSingleton.ServiceInterface.GetSpeechLetters(!currentOverlaySelection.PersonalSpeechBanana, EarStates.ES_LEFT),
                                                              LogicSingleton.ServiceInterface.GetSpeechLetters(!currentOverlaySelection.PersonalSpeechBanana, EarStates.Right));
                    // The selection's UnheardArea flag drives the unusable area overlay, so the
                    // two names differ on purpose.
                    RemBaseComponent.SetOverlaysUnusableArea((currentOverlaySelection != null) && currentOverlaySelection.UnheardArea && RemBaseComponent.UnusableAreaOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    // The target curve visibility here and the preview visibility below both
                    // depend on TargetCurve and TargetCurveOverlayEnabled. Turning the target
                    // curve off also hides the previews.
                    RemBaseComponent.SetOverlaysTargetCurve((currentOverlaySelection != null) && currentOverlaySelection.TargetCurve && RemBaseComponent.TargetCurveOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !showLimitedFeatures, !showLimitedFeatures);
                    // The previews are set by this class's own SetOverlaysPreviewTargetCurves and
                    // not by the component. It receives the whole selection object and the same
                    // playback flags.
                    SetOverlaysPreviewTargetCurves(currentOverlaySelection,
                                                   (currentOverlaySelection.TargetCurve && RemBaseComponent.TargetCurveOverlayEnabled),
                                                   LogicSingleton.ServiceInterface.Storage,
                                                   !showLimitedFeatures, !showLimitedFeatures);
                    RemBaseComponent.SetOverlaysPeakCurve((currentOverlaySelection != null) && currentOverlaySelection.PeakCurve && RemBaseComponent.PeakCurveOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !showLimitedFeatures, !showLimitedFeatures);
                    RemBaseComponent.SetOverlaysReferenceCurve((currentOverlaySelection != null) && currentOverlaySelection.ReferenceCurve && RemBaseComponent.ReferenceCurveOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !showLimitedFeatures, !showLimitedFeatures);
                    RemBaseComponent.SetOverlaysReferencedAudiogram((currentOverlaySelection != null) && currentOverlaySelection.ReferencedAudiogram && RemBaseComponent.ReferencedAudiogramOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    // The reference audiogram and REUG overlays take no playback flags, only
                    // visibility and Storage.
                    RemBaseComponent.SetOverlaysUsedReug((currentOverlaySelection != null) && currentOverlaySelection.UsedReug && RemBaseComponent.UsedReugOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    RemBaseComponent.SetOverlaysMeasuredReorReog((currentOverlaySelection != null) && currentOverlaySelection.MeasuredReorReog && RemBaseComponent.MeasuredReorReogOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    // The MeasuredReurReug flag and MeasuredReurReugOverlayEnabled control the
                    // overlay set by SetOverlaysMeasuredReur.
                    RemBaseComponent.SetOverlaysMeasuredReur((currentOverlaySelection != null) && currentOverlaySelection.MeasuredReurReug && RemBaseComponent.MeasuredReurReugOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                    // Percentile and compression ratio are also hidden in limited form during
                    // playback, through the two showLimitedFeatures-derived flags.
                    RemBaseComponent.SetOverlaysPercentile((currentOverlaySelection != null) && currentOverlaySelection.Percentile && RemBaseComponent.PercentileOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !showLimitedFeatures, !showLimitedFeatures);
                    RemBaseComponent.SetOverlaysCompressionRatio((currentOverlaySelection != null) && currentOverlaySelection.CompressionRatio && RemBaseComponent.CompressionRatioOverlayEnabled, LogicSingleton.ServiceInterface.Storage, !showLimitedFeatures, !showLimitedFeatures);
                    RemBaseComponent.SetOverlaysTinnitus((currentOverlaySelection != null) && currentOverlaySelection.Tinnitus && RemBaseComponent.TinnitusOverlayEnabled, LogicSingleton.ServiceInterface.Storage);
                }
                finally
                {
                    // ResumeRedraw is called once at the end so that all the overlay changes
                    // appear together.
                    RemBaseComponent.ResumeRedraw();
                }
            }
        }
    }
}
