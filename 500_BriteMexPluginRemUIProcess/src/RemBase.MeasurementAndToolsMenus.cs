/*
 * Handles the measurement and tools menu actions of the partial RemBase view class, and refreshes
 * the per-ear notices on its main graph. Most handlers read state from
 * LogicSingleton.ServiceInterface and the configuration fields. Many first check that a device is
 * connected or that the configuration or calibration is OK, then open a modal dialog or wizard
 * over RemBaseComponent. Dialogs that change settings write their results back into
 * remMeasurementSettings. Some then trigger follow-up work, such as overlay updates, aided-curve
 * recalculation or change notification. The graph update methods ask the availability helpers for
 * each ear under the current view mode and pass the answer to RemBaseComponent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using NorsaVel.NoahDataTypeCodes;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Rem.UI.ParkingSensor;
using static BriteMex.Plugin.Rem.Types;
using ReferenceAudiogramSelection = BriteMex.Plugin.Vsm.UI.Process.ReferenceAudiogramSelection;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Drivers.AuricalHit.Ui.MicCalibration;
using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;

namespace BriteMex.Plugin.Rem.UI.Process
{
    public abstract partial class RemBase
    {
        #region Menu Event Handling

        /// <summary>
        /// Specifies if editing the view ear is necessary before the desired change of view.
        /// </summary>
        /// <param name="viewEar">Desired view ear</param>
        /// <param name="viewChangeRequested">Desired view permitted</param>
        /// <returns>True, if overwriting the view ear is necessary before the change of view</returns>
        private bool runTimeState_viewEarChangeRequested(EarStates viewEar, bool viewChangeRequested)
        {
            // The || short-circuits, so check_OegChange and the warning dialog it may show run
            // only when AppliedReur is None. Any applied REUR value returns true without checking
            // the stored records at all.
            if ((remMeasurementSettings.FittingDetails.AppliedReur.AppliedReur != BriteMex.Data.RemHit.Rem200_1.TAppliedReur.None)
                || check_OegChange(viewEar, viewChangeRequested))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when every ear included in viewEar has at least one stored REUR record.
        /// Otherwise it shows one warning dialog naming the ears without records and returns false.
        /// </summary>
        private bool check_OegChange(EarStates viewEar, bool viewChangeRequested)
        {
            // leftOK and rightOK start true and are not changed afterwards, so they do not affect
            // the outcome of the tests below.
            bool leftOK = true, rightOK = true;
            bool leftMissed = false, rightMissed = false;

            // Despite its name, leftMissed is set when the left ear already has REUR records; it
            // then stops that ear from being reported as missing.
            if (LogicSingleton.ServiceInterface.Storage[Ear.Left].Record[TestType.Reur].Count > 0)
            {
                leftMissed = true;
            }

            if (LogicSingleton.ServiceInterface.Storage[Ear.Right].Record[TestType.Reur].Count > 0)
            {
                rightMissed = true;
            }

            bool leftMiss = false;
            // An ear counts as missing only if it has no REUR records and the requested view
            // includes it. Example: viewEar Both, left has records and right has none, so only
            // rightMiss becomes true.
            if (leftOK && !leftMissed && ((viewEar & EarStates.Left) == (EarStates.Left)))
            {
                leftMiss = true;
            }

            bool rightMiss = false;
            if (rightOK && !rightMissed && ((viewEar & EarStates.Right) == (EarStates.Right)))
            {
                rightMiss = true;
            }

            bool showWarning = false;
            string miss = string.Empty;

            // Both ears missing takes precedence over the single-ear cases, so the message names
            // either both ears or exactly one.
            if (leftMiss && rightMiss)
            {
                miss = StringResource.strBothEars;
                showWarning = true;
            }
            else if (leftMiss)
            {
                miss = StringResource.strLeftEar;
                showWarning = true;
            }
            else if (rightMiss)
            {
                miss = StringResource.strRightEar;
                showWarning = true;
            }

            if (showWarning)
            {
                string warning;

                // Two message formats are used. A view-change request names the requested view as
                // well as the missing ears; otherwise only the missing ears are named.
                if (viewChangeRequested)
                {
                    string views = StringResource.strBothEars;

                    // Only an exact Left or Right view gets a single-ear name. Both, and any other
                    // combined flag value, keep the both-ears text.
                    if (viewEar == EarStates.Left)
                    {
                        views = StringResource.strLeftEar;
                    }
                    else if (viewEar == EarStates.Right)
                    {
                        views = StringResource.strRightEar;
                    }

                    warning = string.Format(
                        StringResource.strViewChangePermittedBecauseMeasuredReurMissed, views, miss);
                }
                else
                {
                    warning = string.Format(StringResource.strNoReurMeasured, miss);
                }

                LogicSingleton.ShowWarningDialog(ErrorCode.NoReurDataMeasured,
                    Guid.Empty, warning);
                // The caller reads false as "the REUR data needed for this view is not present",
                // after the user has already seen the warning.
                return false;
            }
            else
            {
                return true;
            }
        }


        #endregion // Menu Event Handling

        #region Protected Members

        /// <summary>
        /// Updates the status of whether to show the text 'No REUG Measured' on the PRIMARY window or not.
        /// </summary>
        internal void UpdateREUGAvailabilityTextOnGraph()
        {
            var storage = LogicSingleton.ServiceInterface.Storage;

            // Each ear is evaluated and updated separately, using the same storage snapshot and
            // the current view mode for both.
            var toggleValueLeft = ShouldWeShowTheNoReugWarning(Ear.Left, commonView.ViewMode, storage);
            RemBaseComponent.ShowNoReug(toggleValueLeft, Ear.Left);
            
            var toggleValueRight = ShouldWeShowTheNoReugWarning(Ear.Right, commonView.ViewMode, storage);
            RemBaseComponent.ShowNoReug(toggleValueRight, Ear.Right);
        }


        /// <summary>
        /// Updates the status of whether to show the text 'No RECD Measured' on the PRIMARY window or not.
        /// </summary>
        internal void UpdateRECDAvailabilityTextOnGraph()
        {
            // GetRecdAvailability reports whether RECD data exists, so its result is negated: the
            // "No RECD" label shows when the data is not available.
            RemBaseComponent.ShowNoRecd(!this.GetRecdAvailability(Ear.Left, commonView.ViewMode, LogicSingleton.ServiceInterface.Storage), Ear.Left);
            RemBaseComponent.ShowNoRecd(!this.GetRecdAvailability(Ear.Right, commonView.ViewMode, LogicSingleton.ServiceInterface.Storage), Ear.Right);
        }

        /// <summary>
        /// Updates the status of whether to show the text 'Monaural Curve Active' on the PRIMARY window or not.
        /// </summary>
        public void UpdateShowMonoProbeTextOnGraph()
        {
            // Unlike the HTL and RECD updates, the availability result is passed through unnegated
            // to show the mono probe text.
            RemBaseComponent.ShowMonoProbeText(GetMonoProbeAvailability(Ear.Left, this.commonView.ViewMode), Ear.Left);
            RemBaseComponent.ShowMonoProbeText(GetMonoProbeAvailability(Ear.Right, this.commonView.ViewMode), Ear.Right);
        }

        /// <summary>
        /// Controls the visibility of the "No HTL found" label above the points in the primary graph view depending on whether HTLs exists for the given tab, or not.
        /// </summary>
        private void UpdateHTLAvailabilityTextOnGraph()
        {
            // Only in binaural presentation with the target view active do both labels follow a
            // single ear. In all other cases each label reflects its own ear's HTL.
            if (commonView.PresentationMode == Aurality.Binaural) //Bin mode
            {
                if (commonView.OnTargetView)
                {
                    // Any selection other than exactly Left, including Both, maps to Right. Both
                    // labels are then set from that one ear's HTL availability.
                    var ear = RunTimeState.ViewEarSelection == EarStates.Left ? Ear.Left : Ear.Right;
                    RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(ear, this.commonView.ViewMode), Ear.Left);
                    RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(ear, this.commonView.ViewMode), Ear.Right);
                }
                else
                {
                    RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(Ear.Left, this.commonView.ViewMode), Ear.Left);
                    RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(Ear.Right, this.commonView.ViewMode), Ear.Right);
                }
            }
            else
            {
                RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(Ear.Left, this.commonView.ViewMode), Ear.Left);
                RemBaseComponent.ShowNoHtl(!this.GetHtlAvailability(Ear.Right, this.commonView.ViewMode), Ear.Right);
            }
        }

        #endregion // Protected Members

        #region Transfer

        private void remBase_remMnuMeasurementTargetRulesDsl_Click(object sender, EventArgs e)
        {
            // Replaces the whole rule object, dropping any custom rule id, then refreshes the
            // overlay selection so the graph reflects the new rule.
            remMeasurementSettings.FittingDetails.TargetRule = new TargetRuleType(TargetRule.DSL);
            UpdateOverlaySelection();
        }

        private void remBase_remMnuMeasurementTargetRulesNalNl1_Click(object sender, EventArgs e)
        {
            remMeasurementSettings.FittingDetails.TargetRule = new TargetRuleType(TargetRule.NalNl1);
            UpdateOverlaySelection();
        }

        private void remBase_remMnuMeasurementCdDriveEvent(object sender, EventArgs<Char> e)
        {
            // Stores the drive letter carried by the menu event's argument directly in the
            // measurement settings.
            remMeasurementSettings.CdDrive = e.Value;
        }

        private void remMnuMeasurementTargetRulesFittingDetails_Click(object sender, EventArgs e)
        {
            // Goes through the storage-only overload below, which hands the work to
            // FittingDetailsHelper together with the configuration and the owner control.
            ShowFittingDetails(LogicSingleton.ServiceInterface.Storage);
        }

        /// <summary>
        /// Opens the fitting details form for changing e.g. TargetRule.
        /// </summary>
        private void ShowFittingDetails(RecordEntry recordEntry, IFittingDetailsCommon fittingDetailsCommon, EarStates ear, BriteMex.Plugin.Rem.Data.Storage storage)
        {
            //Fitting details only contains users inputs if we load a VND measurements (e.g. Att.Reul. 3 ex) with fitting details.
            //All other measurements (e.g Att.Reul. 7, REUG) are measured with LIVE and always contain the fitting details.
            if (recordEntry.FittingDetails is null || recordEntry.FittingDetailsPublic is null)
                return;

            // The details are cast to the FittingDetails_200_2 base type the form
            // expects. The cast throws InvalidCastException if the stored object is not of that
            // type. The one-element array is passed by ref so the form can work on it in place.
            var fittingFormDetails = new BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase[] { (BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase)recordEntry.FittingDetails };

            // The form also receives the shared details object, the public details, the record id,
            // the ear and the target rule capabilities. Its help namespace is passed to the
            // constructor and also set as a property.
            var fittingDetailsForm = new FittingDetailsForm(ref fittingFormDetails, 
                    fittingDetailsCommon, 
                    recordEntry.FittingDetailsPublic, 
                    recordEntry.ID, 
                    ear, 
                    configuration.RemViewSettings, 
                    storage, 
                    LogicSingleton.ServiceInterface.DataHandler.GetTargetRulesCapabilities(),
                    LogicSingleton.GetHelpNamespace())
            {
                HelpNamespace = LogicSingleton.GetHelpNamespace(),
                HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordFittingDetails
            };

            // Settings are copied back only when the user confirms with OK and the record still
            // holds details after the form closes.
            if (fittingDetailsForm.ShowDialog(RemBaseComponent) == DialogResult.OK && recordEntry.FittingDetails != null)
            {
                // Each type test is separate rather than an else-if chain. A details object
                // matching several of these types would update every matching slot in
                // FittingDetails.
                if (recordEntry.FittingDetails is FittingDetailsDsl4)
                {
                    remMeasurementSettings.FittingDetails.Dsl4InputParams = (FittingDetailsDsl4)recordEntry.FittingDetails;
                }

                if (recordEntry.FittingDetails is FittingDetailsDsl)
                {
                    remMeasurementSettings.FittingDetails.DslInputParams = (FittingDetailsDsl)recordEntry.FittingDetails;
                }

                if (recordEntry.FittingDetails is FittingDetailsNalNl1)
                {
                    remMeasurementSettings.FittingDetails.NalNl1InputParams = (FittingDetailsNalNl1)recordEntry.FittingDetails;
                }

                if (recordEntry.FittingDetails is FittingDetailsNalNl2)
                {
                    remMeasurementSettings.FittingDetails.NalNl2InputParams = (FittingDetailsNalNl2)recordEntry.FittingDetails;
                }

                if (recordEntry.FittingDetails is FittingDetailsManual)
                {
                    remMeasurementSettings.FittingDetails.ManualInputParams = (FittingDetailsManual)recordEntry.FittingDetails;
                }

                if (recordEntry.FittingDetails is FittingDetailsCustom)
                {
                    remMeasurementSettings.FittingDetails.CustomInputParams = (FittingDetailsCustom)recordEntry.FittingDetails;
                }

                // A custom rule also needs the custom rule id. The cast to FittingDetailsCustom
                // throws if Custom is paired with any other details type.
                if (TargetRuleConverter.NoahFittingRuleToTargetRule(recordEntry.FittingDetailsPublic.FittingRule).Rule.Equals(TargetRule.Custom))
                {
                    remMeasurementSettings.FittingDetails.TargetRule = new TargetRuleType(
                        TargetRuleConverter.NoahFittingRuleToTargetRule(recordEntry.FittingDetailsPublic.FittingRule).Rule,
                        ((FittingDetailsCustom)recordEntry.FittingDetails).CustomRuleId);
                }
                else
                {
                    remMeasurementSettings.FittingDetails.TargetRule = new TargetRuleType(
                        TargetRuleConverter.NoahFittingRuleToTargetRule(recordEntry.FittingDetailsPublic.FittingRule).Rule);
                }

                // The coupler type is taken from the public details. The applied REUR, applied
                // RECD and fitting mode come from fittingDetailsCommon, the shared object that was
                // passed to the form.
                remMeasurementSettings.FittingDetails.CouplerType = recordEntry.FittingDetailsPublic.CouplerType;
                remMeasurementSettings.FittingDetails.AppliedReur = fittingDetailsCommon.AppliedReur;
                remMeasurementSettings.FittingDetails.AppliedRecd = fittingDetailsCommon.AppliedRecd;
                remMeasurementSettings.FittingDetails.FittingMode = fittingDetailsCommon.FittingMode;

                // Aided curves for both ears are recalculated before FittingDetailsChanged is
                // raised, so listeners see curves that match the new details.
                RecalculateAidedCurves(EarStates.Both, null);

                FittingDetailsChanged(remMeasurementSettings.FittingDetails);
            }

            // The form is disposed whether or not the dialog was confirmed, and the zoom reset
            // below also runs in both cases.
            fittingDetailsForm.Dispose();

            // restore interface
            RemBaseComponent.ResetZoom();
        }

        private void fittingDetailsForm_DebugSaveState(object sender, EventArgs e)
        {
            // Forwards the form's debug request straight to the service interface's target-rule
            // state dump.
            LogicSingleton.ServiceInterface.TargetRuleDebugSaveState();
        }

        protected internal void ShowFittingDetails(BriteMex.Plugin.Rem.Data.Storage storage)
        {
            FittingDetailsHelper.ShowFittingDetails(storage, configuration, RemBaseComponent);
        }

        private void remBase_remMnuMeasurementReferenceAudiogram_Click(object sender, EventArgs e)
        {
            SetMeasurementReferenceAudiogram(RemBaseComponent);
        }

        #endregion // Transfer

        #region Static methods for transfer
        
        /// <summary>
        /// Shows the reference audiogram picker. On Retry it creates a new left REM action with
        /// New_LoadVnd handling and reopens a freshly built picker once; a second Retry is treated
        /// like cancel. On OK it passes the first selected action of each ear, or null where an ear
        /// has none, to SetReferenceAudiogram.
        /// </summary>
        internal static void SetMeasurementReferenceAudiogram(Control parent)
        {
            ReferenceAudiogramSelection referenceAudiogramSelection = InitializeReferenceAudiogramSelection();

            var result = referenceAudiogramSelection.ShowDialog(parent);
            if (result == DialogResult.Retry)
            {
                LogicSingleton.ServiceInterface.CreateNewAction(DataType.REMLeft, NewActionDataHandling.New_LoadVnd, true);

                // The picker is rebuilt rather than reshown so it picks up the audiogram actions
                // and references that exist after the new action was created.
                referenceAudiogramSelection = InitializeReferenceAudiogramSelection();
                result = referenceAudiogramSelection.ShowDialog(parent);
            }

            if (result != DialogResult.OK)
            {
                return;
            }

            IAction[] referencedAudiogram = referenceAudiogramSelection.GetReferencedAudiograms(EarStates.Left);
            // GetLength(0) of an empty array is 0, so an ear with no selection yields null instead
            // of an index error.
            IAction left = 0 < referencedAudiogram.GetLength(0) ? referencedAudiogram[0] : null;

            referencedAudiogram = referenceAudiogramSelection.GetReferencedAudiograms(EarStates.Right);
            IAction right = 0 < referencedAudiogram.GetLength(0) ? referencedAudiogram[0] : null;

            LogicSingleton.ServiceInterface.SetReferenceAudiogram(left, right);
        }

        /// <summary>
        /// Builds a single-select picker that cannot return "none". It is limited to the editable
        /// ears and preselects the current reference audiogram of each ear.
        /// </summary>
        private static ReferenceAudiogramSelection InitializeReferenceAudiogramSelection()
        {
            var editableEars = LogicSingleton.ServiceInterface.DataHandler.GetEditableEars(EarStates.Both);
            var selection = new ReferenceAudiogramSelection()
            {
                Mulitselect = false,
                EditableEars = editableEars
            };

            selection.AddAudiogramActions(LogicSingleton.ServiceInterface.AudiogramActions);
            selection.CanReturnNone = false;
            selection.Description = StringResource.strSelectReferenceAudiogramToUse;
            selection.HelpKeyword = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordReferenceAudiogram;
            selection.HelpNamespace = LogicSingleton.GetHelpNamespace();

            // The same one-element array is refilled for the right ear after the left call. The
            // out dataType value is not used.
            IAction[] referenceAudiogram = new IAction[1];
            DataType dataType;
            referenceAudiogram[0] = LogicSingleton.ServiceInterface.GetReferenceAudiogram(EarStates.Left, out dataType);
            selection.SetReferencedAudiograms(referenceAudiogram, EarStates.Left);

            referenceAudiogram[0] = LogicSingleton.ServiceInterface.GetReferenceAudiogram(EarStates.Right, out dataType);
            selection.SetReferencedAudiograms(referenceAudiogram, EarStates.Right);

            return selection;
        }

        #endregion // Static methods for transfer

        #region Events: Measurement Tools

        private void remBase_remMnuMeasurementStartEvent(object sender, EventArgs<MeasureButton> e)
        {
            // Start requests are ignored without any message unless the control panel connection
            // is Ready.
            if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.Ready)
            {
                ShortcutPlayClicked(e.Value);
            }
        }

        private void remBase_remMnuMeasurementRepeat_Click(object sender, EventArgs e)
        {
            // Each click flips the player's repeat flag, so two clicks restore the original state.
            LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying = !LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying;
        }

        private void remBase_remMnuMeasurementOcclusion_Click(object sender, EventArgs e)
        {
            // Opens nothing when the device is not connected or the service offers no occlusion
            // effect measurement.
            if (RunTimeState.DeviceConnectionState == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connected)
            {
                IOcclusionEffectMeasurement oem;
                if ((oem = LogicSingleton.ServiceInterface.OcclusionEffectMeasurement) != null)
                {
                    // Only an exact Right selection measures the right ear. Left and Both both use
                    // the left ear.
                    Ear ear = (LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection == EarStates.Right) ? Ear.Right : Ear.Left;
                    OcclusionEffect occlusionEffect = new OcclusionEffect(oem, ear);
                    occlusionEffect.ShowDialog(RemBaseComponent);
                }
            }
        }

        #endregion // Events: Measurement Tools

        #region Events: Tools, Calibration


        private void remBase_remMnuToolsListenAtTheEardrumEvent_Click(object sender, EventArgs e)
        {
            if (RunTimeState.DeviceConnectionState == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connected)
            {
                IProbeTubeMonitoring ptm;
                if ((ptm = LogicSingleton.ServiceInterface.ProbeTubeMonitoring) != null)
                {
                    // The dialog is kept in the ptmDialog field. It is created before ptm.Open, so
                    // when Open fails an unshown dialog instance is left in the field.
                    ptmDialog = new ProbeTubeMonitoring(ptm, configuration.RemMeasurementSettings.FittingDetails.FittingMode);

                    // Monitoring starts only after Open succeeds with the current fitting mode.
                    // The finally block stops it even if the modal dialog throws.
                    if (ptm.Open(configuration.RemMeasurementSettings.FittingDetails.FittingMode))
                    {
                        LogicSingleton.ServiceInterface.ProbeTubeMonitoring_Start();
                        try
                        {
                            ptmDialog.ShowDialog(RemBaseComponent);
                        }
                        finally
                        {
                            LogicSingleton.ServiceInterface.ProbeTubeMonitoring_Stop();
                        }
                    }
                }
            }
        }

        #endregion // Events: Tools, Calibration

        #region Events: Tools, Calibration, Speaker

        private void DoSpeakerCalibration()
        {
            // A default SizeF is 0 by 0, which IsEmpty treats as "no scaling". Example: current
            // dimensions 120x120 against stored 96x96 give a factor of 1.25 on each axis.
            SizeF factor = new SizeF();
            if (RemBaseComponent.CurrentAutoScaleDimensions != autoScaleDimensions)
            {
                factor.Width = RemBaseComponent.CurrentAutoScaleDimensions.Width / autoScaleDimensions.Width;
                factor.Height = RemBaseComponent.CurrentAutoScaleDimensions.Height / autoScaleDimensions.Height;
            }

            SpeakerCalib(RemBaseComponent, factor);
        }

        private void SpeakerCalib(IWin32Window owner, SizeF factor)
        {
            // Does nothing unless the configuration check for the Sprint device returns Ok.
            if (LogicSingleton.ServiceInterface.CheckConfiguration(MeasurementDevice.Sprint) == ConfigurationStatus.Ok)
            {
                // The primary wizard reads the secondary-speaker enabled flag from the persisted
                // configuration through a delegate, so the current value is used whenever the
                // wizard asks for it.
                var speakerCalibrationWizard = new BriteMex.Plugin.Rem.UI.ConfigurationCalibration.SpeakerCalibrationWizard(
                    LogicSingleton.ServiceInterface.Configuration, 
                    LogicSingleton.ServiceInterface.SpeakerRoomCalibration, 
                    LogicSingleton.ServiceInterface,
                    () => LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SecondarySpeakerEnabled)
                {
                    HelpNameSpace = LogicSingleton.GetHelpNamespace(),
                    HelpKeyWord = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordCalibrationRoom
                };
                var controlsPrimary = speakerCalibrationWizard.GetWizardPages(false, false);
                // A second wizard bound to the secondary room calibration, with its flag delegate
                // fixed to false, is built only to supply pages. Its page at index 2 is appended
                // to the primary wizard's pages, so that list must hold at least three entries.
                var controlsSecondary = new BriteMex.Plugin.Rem.UI.ConfigurationCalibration.SpeakerCalibrationWizard(
                    LogicSingleton.ServiceInterface.Configuration,
                    LogicSingleton.ServiceInterface.SecondarySpeakerRoomCalibration,
                    LogicSingleton.ServiceInterface,
                    () => false){
                        HelpNameSpace = LogicSingleton.GetHelpNamespace(), 
                        HelpKeyWord = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordCalibrationRoom
                    }.GetWizardPages(true, true);

                controlsPrimary.Add(controlsSecondary[2]);

                // Scaling is applied only when DoSpeakerCalibration found differing auto-scale
                // dimensions.
                if (!factor.IsEmpty)
                {
                    controlsPrimary.ScaleControls(factor);
                }

                SpeakerCalibrationWizard.ShowDialog(owner, controlsPrimary, speakerCalibrationWizard);
            }
        }

        /// <summary>
        /// Builds a one-page wizard around a new DeviceSelection page; advanced is passed to the
        /// page negated. A 2000 ms timer keeps the page's BtTechnology value current while the page
        /// is open.
        /// </summary>
        private void LaunchDeviceSelectionWizard(bool advanced = false)
        {
            ControlCollection controls = null;

            // create configuration page control
           
            deviceSelectionPage = new DeviceSelection(LogicSingleton.ServiceInterface, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration, LogicSingleton.GetHelpNamespace(), BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordConfigurationWizard, !advanced );
            // The deactivation handler is what stops and disposes the timer. Without it the timer
            // would keep ticking after the wizard closes.
            deviceSelectionPage.PageDeactivated += new EventHandler(deviceSelectionPage_PageDeactivated);

            // Set once before the timer starts, so the page shows a value before the first
            // two-second tick.
            deviceSelectionPage.BtTechnology = LogicSingleton.ServiceInterface.GetBtTechnology();

            btTechnologyUpdateTimer = new Timer();
            btTechnologyUpdateTimer.Tick += new EventHandler(btTechnologyUpdateTimer_Tick);
            btTechnologyUpdateTimer.Interval = 2000;
            btTechnologyUpdateTimer.Enabled = true;

            // add controls to control collection
            controls = new ControlCollection();
            controls.Add(deviceSelectionPage);
            deviceSelectionPage.Enabled = true;
            deviceSelectionPage.Visible = true;
            deviceSelectionPage.Dock = DockStyle.Fill;
            deviceSelectionPage.BringToFront();
            // show dialog
            GenericWizard.ShowDialog(RemBaseComponent, controls,  StringResource.strSelectMeasurementDevice);

        }

        private void btTechnologyUpdateTimer_Tick(object sender, EventArgs e) 
        {
            // Polls the service on every tick and overwrites the page's value, so changes appear
            // within about two seconds.
            deviceSelectionPage.BtTechnology = LogicSingleton.ServiceInterface.GetBtTechnology();
        }

        private void deviceSelectionPage_PageDeactivated(object sender, EventArgs e)
        {
            // The timer is disabled before it is disposed so no further Tick reaches the page
            // after deactivation.
            btTechnologyUpdateTimer.Enabled = false;
            btTechnologyUpdateTimer.Dispose();
        }

        private void remBase_remMnuToolsCalibrationSpeakerSystem_Click(object sender, EventArgs e)
        {
            DoSpeakerCalibration();
        }

        private void remBase_remMnuToolsCalibrationTube_Click(object sender, EventArgs e)
        {
            // The three flags and the owner are passed straight to ProbeTubeCalib.
            ProbeTubeCalib(true, false, true, RemBaseComponent);
        }

        private void remBase_remMnuToolsParkingSensorEvent_Click(object sender, System.EventArgs e)
        {
            // A missing room calibration is checked first and an outdated one second. Cancelling
            // either warning aborts; accepting runs the speaker calibration and then falls through
            // to the readiness check below.
            if (!LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated)
            {
                if (LogicSingleton.ShowWarningDialog(ErrorCode.ConfiguationNoRoomCalibration, StringResource.NoRoomCalibration, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    DoSpeakerCalibration();
                }
                else
                {
                    return;
                }
            }
            else if (LogicSingleton.ServiceInterface.CheckSpeakerCalibration() == BriteMex.Plugin.Rem.Logic.Interfaces.CalibrationStatus.Outdated)
            {
                if (LogicSingleton.ShowWarningDialog(ErrorCode.ConfigurationSpeakerCalibrationOverdue, StringResource.SpeakerCalibrationOverdue, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    DoSpeakerCalibration();
                }
                else
                {
                    return;
                }
            }

            // The configuration and speaker calibration are checked again, so if the calibration
            // run just offered did not complete, the dialog still does not open.
            if (LogicSingleton.ServiceInterface.CheckConfiguration(MeasurementDevice.Sprint) == ConfigurationStatus.Ok
                && LogicSingleton.ServiceInterface.CheckSpeakerCalibration() == CalibrationStatus.OK)
            {
                // The intro is shown by default unless its warning key has been disabled by an
                // earlier "hide intro" choice.
                bool showIntroPerDefault = !ExceptionHandler.IsWarningDisabled(ShowParkingSensorIntroKey);
                _parkingSensorDialog = DiContainerClass.Instance.Resolve<IParkingSensorVM>();
                // The second argument is true for the Left and Both measurement selections and
                // false only for Right.
                _parkingSensorDialog.Init(
                    (IParkingSensor)LogicSingleton.ServiceInterface, 
                    LogicSingleton.ServiceInterface.RuntimeState.MeasurementEarSelection != EarStates.Right, 
                    configuration.RemViewSettings.ShowReugGraphOnParkingSensorDialog, 
                    RemBaseComponent.Handle, 
                    showIntroPerDefault);

                // The handler is attached only while the modal dialog is open and removed right
                // after, so only changes made in this session update the REUG graph setting.
                _parkingSensorDialog.ShowReugMonitorChangedEvent += _parkingSensorDialog_ShowReugMonitorChangedEvent;

                TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeAssistent.DialogOpened");
                DialogService.ShowDialog(_parkingSensorDialog);

                _parkingSensorDialog.ShowReugMonitorChangedEvent -= _parkingSensorDialog_ShowReugMonitorChangedEvent;

                // The checkbox state is stored under ShowParkingSensorIntroKey in both directions,
                // so unticking it turns the intro back on next time.
                if (_parkingSensorDialog.HideIntroChecked)
                {
                    ExceptionHandler.DisableWarning(ShowParkingSensorIntroKey);
                }
                else
                {
                    ExceptionHandler.EnableWarning(ShowParkingSensorIntroKey);
                }

                // The dialog is disposed and the field cleared after every use. A new instance is
                // resolved from the container on each open.
                _parkingSensorDialog.Dispose();
                _parkingSensorDialog = null;
            }
        }

        private void _parkingSensorDialog_ShowReugMonitorChangedEvent(object sender, bool e)
        {
            // Persists the dialog's REUG graph toggle into the view settings, which are passed to
            // Init the next time the dialog opens.
            configuration.RemViewSettings.ShowReugGraphOnParkingSensorDialog = e;
        }

        private void remBase_remMnuToolsCalibrationOpenRem_Click(object sender, System.EventArgs e)
        {
            HandleOpenREMCalibration();
        }

        private void remBase_MnuToolsCalibrationReferenceMicrophone_Click(object sender, System.EventArgs e)
        {
            // Opens the reference microphone calibration only when the Sprint configuration check
            // returns Ok. The wizard receives the service objects cast to the shared Vsm
            // interfaces it expects.
            if (LogicSingleton.ServiceInterface.CheckConfiguration(MeasurementDevice.Sprint) == ConfigurationStatus.Ok)
            {
                var referenceMicCalibration = LogicSingleton.ServiceInterface.RefMicCalibration;
                var refMicrophoneCalibrationWizard = new  BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration.RefMicCalibrationWizard(
                    referenceMicCalibration, 
                    (BriteMex.Plugin.Shared.Vsm.Types.IDeviceDisplayInfo)LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration, 
                    (BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IPlayerControlBase)LogicSingleton.ServiceInterface.PlayerControl,
                    (BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IServiceBase)LogicSingleton.ServiceInterface)
                {
                    HelpNameSpace = LogicSingleton.GetHelpNamespace(), 
                    HelpKeyWord = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordCalibrationReferenceMicrophones
                };
                // The same calibration object given to the wizard is passed to the dialog,
                // together with the wizard's pages.
                BriteMex.Plugin.Shared.Vsm.UI.Process.MicCalibrationWizard.ShowDialog(
                    RemBaseComponent,
                    refMicrophoneCalibrationWizard.GetWizardPages(),
                    referenceMicCalibration,
                    refMicrophoneCalibrationWizard);
            }
        }

        private void remBase_MnuToolsAuricalHitCalValidationReport_Click(object sender, EventArgs e)
        {
            // The three AuricalHit entries each start their wizard with the device type and the
            // main component as owner, with no configuration or calibration check first.
            EnvironmentWizardDialog.StartWizard(SupportedDevices.AuricalHit, RemBaseComponent);
        }

        private void remBase_MnuToolsAuricalHitCalRefMic_Click(object sender, EventArgs e)
        {
            RefCalibrationWizard.StartWizard(SupportedDevices.AuricalHit, RemBaseComponent);
        }

        private void remBase_MnuToolsAuricalHitCalCouplerMic_Click(object sender, EventArgs e)
        {
            CouplerMicCalibrationWizard.StartWizard(SupportedDevices.AuricalHit, RemBaseComponent);
        }
        #endregion // Events: Tools, Calibration, Speaker
    }
}
