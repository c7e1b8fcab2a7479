using BriteMex.Plugin.Rem.UI.Components;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using ErrorCode = BriteMex.Plugin.Rem.ErrorCode;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DialogService.Interface;
using BriteMex.Plugin.Rem.UI.ParkingSensor;
using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Rem.UI.Process;
using BriteMex.MeasureControl;
using IControlPanel = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.IControlPanel;
using Point = System.Drawing.Point;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// Baseclass for the UI of all REM Plugin modalities.
    /// </summary>
    public abstract partial class RemBase
    {
        /// <summary>
        /// This value is true if the Plugin is Licensed for measruement
        /// </summary> 
        public bool IsLicensed
        {
            get { return isLicensed; }
            set { isLicensed = value; }
        }

        /// <summary>
        /// This is a handle to the common run time state in the Logicsingleton.
        /// </summary> 
        protected RuntimeState RunTimeState
        {
            get
            {
                // The runtime state is fetched lazily and subscribed only once. Later reads return
                // the cached instance without adding the handler again.
                if (runtimeState != null) return runtimeState;
                runtimeState = LogicSingleton.ServiceInterface.RuntimeState;
                runtimeState.CurrentMeasurementDeviceChanged += runtimeState_CurrentMeasurementDeviceChanged;
                return runtimeState;
            }
        }

        /// <summary>
        /// Event handler to ensure that controlpanel knows what the current measuringg device is.
        /// </summary> 
        private void runtimeState_CurrentMeasurementDeviceChanged(object sender, EventArgs<MeasurementDevice> e)
        {
            // The control panel may not exist yet. In that case the device change is ignored.
            IControlPanel controlpanel = RemBaseComponent?.GetControlPanel();
            if (controlpanel != null)
                controlpanel.MeasurementDevice = e.Value;
        }

        private void remBase_remMnuFileNewRem_Click(object sender, System.EventArgs e)
        {
            bool leftFound = FindMeasurements(EarStates.Left);
            bool rightFound = FindMeasurements(EarStates.Right);

            // The new-measurement dialog opens only when at least one ear already holds data. With
            // an empty storage the menu command does nothing.
            if (leftFound || rightFound)
            {
                ShowNewActionDialog(RemBaseComponent, EarStates.Both, false, false);
            }
        }

        /// <summary>
        /// Finding any record for the given ear stops the scan early.
        /// </summary>
        private static bool FindMeasurements(EarStates ear)
        {
            bool found = false;
            foreach (BriteMex.Plugin.Rem.Data.StateStore.TestType testType in Enum.GetValues(typeof(BriteMex.Plugin.Rem.Data.StateStore.TestType)))
            {
                // Because found is reassigned on every pass, only the break keeps a true result.
                // The break must stay directly after this assignment.
                found = (LogicSingleton.ServiceInterface.Storage[ear == EarStates.Left ? DataTypes.Ear.Left : DataTypes.Ear.Right].Record[testType].Count > 0);
                if (found) break;
            }
            return found;
        }

        private void remBase_remMnuFileNewLeft_Click(object sender, System.EventArgs e)
        {
            bool leftFound = FindMeasurements(EarStates.Left);
            if (leftFound)
            {
                ShowNewActionDialog(RemBaseComponent, EarStates.Left, false, false);
            }
        }

        private void remBase_remMnuFileNewRight_Click(object sender, System.EventArgs e)
        {
            bool rightFound = FindMeasurements(EarStates.Right);
            if (rightFound)
            {
                ShowNewActionDialog(RemBaseComponent, EarStates.Right, false, false);
            }
        }

        private void remBase_remMnuFileImportSoundFileEvent_Click(object sender, EventArgs e)
        {
            ShowOpenImportSoundFileDialog(RemBaseComponent, LogicSingleton.ServiceInterface.MediaConfigurations);
        }

        private void remBase_remMnuViewLeft_Click(object sender, System.EventArgs e)
        {
            RunTimeState.ViewEarSelection = EarStates.Left;
            commonView.PresentationMode = DataTypes.Aurality.Monaural;
        }

        private void remBase_remMnuViewRight_Click(object sender, System.EventArgs e)
        {
            RunTimeState.ViewEarSelection = EarStates.Right;
            commonView.PresentationMode = DataTypes.Aurality.Monaural;
        }

        private void remBase_remMnuViewLeftRight_Click(object sender, System.EventArgs e)
        {
            RunTimeState.ViewEarSelection = EarStates.Both;
            commonView.PresentationMode = DataTypes.Aurality.Binaural;
        }

        private void remBase_remMnuViewOnTopWindow_Click(object sender, EventArgs e)
        {
            OnTopModeToggle(new TOCShowModuleEx());
        }

        private void remBase_remDeviceSelection_Click(object sender, EventArgs e)
        {
            LaunchDeviceSelectionWizard(false);
        }

        /// <summary>
        /// Event handler for either starting or stopping on top mode, which is a small  form displaylayer shown on top of the fitting software
        /// communicating the REM fitting measurements. The event is trigged by either doubble click on the graph or the context menu in REM Plugin 
        /// or by the 2NC startup messages (ShowModuleCommand or CaHostCommand).
        /// </summary>
        /// <param name="showModule">contains all neccesesity toplevel information on how to present the on top mode window</param>
        private void OnTopModeToggle(TOCShowModuleEx showModule)
        {
            // There are three states. If the window is already on top in Imc mode, it is only
            // re-laid out from the new message. If it is not on top, it is shown. Otherwise (on
            // top, not Imc) the toggle closes it.
            if (RunTimeState.OnTopMode && LogicSingleton.ServiceInterface.ImcMode)
            {
                if (showModule.ShowCommmand == ShowMode.PatOnly || showModule.ShowCommmand == ShowMode.PatPair)
                {
                    LogicSingleton.OnTopWindow.ShowControlPanel = false;
                }
                else
                {
                    LogicSingleton.OnTopWindow.ShowControlPanel = true;
                }
                // The minimum size is set before the rectangle is applied, so the clamp in the
                // validation step starts from the current minimum.
                SetOnTopModeMinimumSize();
                ApplyOnTopImcWindowAppearance(showModule);
            }
            else if ((!RunTimeState.OnTopMode))
            {
                SetOnTopModeMinimumSize();
                if (LogicSingleton.ServiceInterface.ImcMode)
                {
                    ApplyOnTopImcWindowAppearance(showModule);
                }
                else
                {
                    ApplyOnTopWindowAppearance(commonView.PresentationMode);
                }

                // If the "TOCShowModule" message indicates a valid owner window handle, use it to make an indirect ownership relation
                // between the on top window and the owner window while the on top window is loaded.
                if (showModule.OwnerWindowHandle != 0)
                {
                    IWin32Window ownerWindow = new WindowWrapper((IntPtr)showModule.OwnerWindowHandle);
                    LogicSingleton.OnTopWindow.ShowForm(ownerWindow);
                }
                else
                {
                    LogicSingleton.OnTopWindow.ShowForm(null);
                }

                OdsTrace.Instance.WriteVerbose($"{testModalityString}: On top mode window shown.");
                // OnTopMode is set only after ShowForm, so a second toggle while the form is
                // loading still takes the show branch.
                RunTimeState.OnTopMode = true;
                LogicSingleton.MinimizeForm(true, LogicSingleton.OnTopWindow);
                AttachToOnTopWindow();

                // The connection state is requested, pushed to the control panel and recorded, in
                // that order. The guard skips all three if the state is already Connected, so a
                // repeated show does not send a duplicate request.
                if (RunTimeState.ControlPanelConnectionState != ConnectionStates.Connected)
                {
                    LogicSingleton.RequestConnectionStateChange(ConnectionStates.Connected);
                    LogicSingleton.SetControlPanelConnectionState(ConnectionStates.Connected);
                    RunTimeState.ControlPanelConnectionState = ConnectionStates.Connected;
                }

                // The control panel flag is set again here after the form is shown, because the
                // first branch is not taken on a fresh show. Pat-only and Pat-pair commands hide
                // the control panel; every other command shows it.
                if (LogicSingleton.ServiceInterface.ImcMode)
                {
                    LogicSingleton.OnTopWindow.ImcMode = LogicSingleton.ServiceInterface.ImcMode;
                    if (showModule.ShowCommmand == ShowMode.PatOnly || showModule.ShowCommmand == ShowMode.PatPair)
                    {
                        LogicSingleton.OnTopWindow.ShowControlPanel = false;
                    }
                    else
                    {
                        LogicSingleton.OnTopWindow.ShowControlPanel = true;
                    }
                    LogicSingleton.OnTopWindow.DisableOnTopModeToolBtn = true;
                }
            }
            else
            {
                // -8 is GWL_HWNDPARENT
                RemOnTop.SetWindowLong(LogicSingleton.OnTopWindow.Handle, -8, IntPtr.Zero);
                LogicSingleton.OnTopWindow.Close();
            }
        }

        /// <summary>
        /// Places and sizes the on top window according to the rectangle of the show module message,
        /// and writes the resulting bounds and the window's handle back into the message.
        /// </summary>
        /// <param name="showModule">contains the requested rectangle and owner window handle</param>
        private void ApplyOnTopImcWindowAppearance(TOCShowModuleEx showModule)
        {
            // With an owner window the on top window stays out of the taskbar. It appears there
            // only when the message carries no owner handle (zero).
            LogicSingleton.OnTopWindow.ShowInTaskbar = showModule.OwnerWindowHandle == 0;
            LogicSingleton.OnTopWindow.StartPosition = FormStartPosition.Manual;
            // Rect holds the requested edges, so width = Right - Left and height = Bottom - Top;
            // for example Left 100 and Right 740 give a width of 640 pixels.
            Size windowSize = new Size(showModule.Rect.Right - showModule.Rect.Left, showModule.Rect.Bottom - showModule.Rect.Top);
            LogicSingleton.OnTopWindow.Location = new Point(showModule.Rect.Left, showModule.Rect.Top);
            LogicSingleton.OnTopWindow.Size = windowSize;
            // This runs after the requested bounds are applied, so the window is clamped to the
            // working area of whichever screen it now overlaps rather than the screen it was on
            // before.
            ValidateAndModifyOnTopFormAppearance(Screen.GetWorkingArea(LogicSingleton.OnTopWindow));
            // The clamped bounds are written back into the message so the caller sees where the
            // window really ended up. The cast to short keeps only 16 bits, so coordinates outside
            // -32768..32767 wrap around.
            showModule.Rect.Top = (short)LogicSingleton.OnTopWindow.Top;
            showModule.Rect.Bottom = (short)LogicSingleton.OnTopWindow.Bottom;
            showModule.Rect.Left = (short)LogicSingleton.OnTopWindow.Left;
            showModule.Rect.Right = (short)LogicSingleton.OnTopWindow.Right;
            // and the window itself, which the IMC2 client gets as the server window
            showModule.ServerWindowHandle = LogicSingleton.OnTopWindow.Handle.ToInt32();
        }

        /// <summary>
        /// Places and sizes the on top window according to the stored appearance of the presentation mode.
        /// </summary>
        /// <param name="presentationMode">Monaural or binaural presentation</param>
        private void ApplyOnTopWindowAppearance(DataTypes.Aurality presentationMode)
        {
            LogicSingleton.OnTopWindow.StartPosition = FormStartPosition.Manual;
            if (presentationMode == DataTypes.Aurality.Monaural)
            {
                LogicSingleton.OnTopWindow.Location = configuration.RemViewSettings.MonauralAppearance.MainWindowAppearance.UpperLeftCorner;
                LogicSingleton.OnTopWindow.Size = configuration.RemViewSettings.MonauralAppearance.MainWindowAppearance.Size;
            }
            else
            {
                LogicSingleton.OnTopWindow.Location = configuration.RemViewSettings.BinauralAppearance.MainWindowAppearance.UpperLeftCorner;
                LogicSingleton.OnTopWindow.Size = configuration.RemViewSettings.BinauralAppearance.MainWindowAppearance.Size;
            }
            ValidateAndModifyOnTopFormAppearance(Screen.GetWorkingArea(LogicSingleton.OnTopWindow));
        }

        /// <summary>
        /// Ensures that the on top window fits inside the visible screen area and is at least 50 x 50 pixels.
        /// </summary>
        /// <param name="visibleScreenArea">The working area of the screen showing the on top window</param>
        private void ValidateAndModifyOnTopFormAppearance(Rectangle visibleScreenArea)
        {
            int width = LogicSingleton.OnTopWindow.Width;
            int height = LogicSingleton.OnTopWindow.Height;
            // The size is clamped before the position is checked. That way the move below can
            // assume the window is no larger than the working area, unless the 50 pixel minimum
            // exceeds it.
            if (width > visibleScreenArea.Width)
            {
                width = visibleScreenArea.Width;
            }
            if (height > visibleScreenArea.Height)
            {
                height = visibleScreenArea.Height;
            }
            // The 50 pixel minimum is applied last, so it wins over the screen limit when the
            // working area is smaller than 50 pixels.
            if (width < 50)
            {
                width = 50;
            }
            if (height < 50)
            {
                height = 50;
            }
            // The size is applied before the edges are read again, so Right and Bottom below
            // reflect the clamped size.
            LogicSingleton.OnTopWindow.Size = new Size(width, height);

            int top = LogicSingleton.OnTopWindow.Top;
            int left = LogicSingleton.OnTopWindow.Left;
            if (LogicSingleton.OnTopWindow.Left < visibleScreenArea.X)
            {
                left = visibleScreenArea.X;
            }
            // The right edge check comes after the left edge check, so a window wider than the
            // area ends up aligned to the right edge. Example: area X 0 and Width 1920, window
            // Left 1500 and Width 600 gives left 1320.
            if (LogicSingleton.OnTopWindow.Right > visibleScreenArea.X + visibleScreenArea.Width)
            {
                left = visibleScreenArea.X + visibleScreenArea.Width - LogicSingleton.OnTopWindow.Width;
            }
            if (LogicSingleton.OnTopWindow.Top < visibleScreenArea.Y)
            {
                top = visibleScreenArea.Y;
            }
            // The bottom check likewise overrides the top check, for the same reason as the right
            // edge check.
            if (LogicSingleton.OnTopWindow.Bottom > visibleScreenArea.Y + visibleScreenArea.Height)
            {
                top = visibleScreenArea.Y + visibleScreenArea.Height - LogicSingleton.OnTopWindow.Height;
            }
            LogicSingleton.OnTopWindow.Location = new Point(left, top);
        }

        private void remBase_remMnuViewLegend_Click(object sender, EventArgs e)
        {
            RemBaseComponent.ToggleLegendBoxVisibility();
        }

        private void dataHandler_TargetCurvesCanNotBeCopied(object sender, EventArgs<EarStates, BriteMex.Plugin.Rem.DataTypes.TargetRule, Tuple<List<int>, string, Version, string, Version>> e)
        {
            var message = string.Empty;
            // A non-null version in the tuple marks an incompatible custom target rule. Otherwise
            // the generic not-copied message names the ear.
            if (e.Value2.Item3 != null)
            {
                message = $"{StringResource.strCustomTargetRuleIsIncompatible}."
                    + $"\n{StringResource.strCustomTargetRuleName}: {e.Value2.Item2}"
                    + $"\n{StringResource.strCustomTargetVersion}: {e.Value2.Item3}";
            }
            else
            {
                message = $"{StringResource.strTargetCurvesNotCopied} ({NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(e.Value)})";
            }
            UI.ComponentTools.ExceptionHandler.ShowWarningDialog(ErrorCode.ErrorMessage65208, $"{message}\n\n", MessageBoxButtons.OK);
        }

        private void dataHandler_targetRuleNotAvailable(object sender, EventArgs<EarStates, bool> e)
        {
            ShowNewActionDialog(RemBaseComponent, e.Value, e.Value1, true);
        }

        private void ServiceInterface_NewFreeFitFirmwareAvailable(object sender, EventArgs<int, NewFWAvailableEventArgs> e)
        {
            // A nonzero value is used as the owner window handle. With zero, the on top window
            // owns the wizard when on top mode is active, and otherwise the wizard has no owner.
            if (e.Value != 0)
            {
                LaunchFirmwareDownloadWizard(new WindowWrapper(new IntPtr(e.Value)), e.Value1);
            }
            else
            {
                if (LogicSingleton.ServiceInterface.RuntimeState.OnTopMode)
                {
                    LaunchFirmwareDownloadWizard(LogicSingleton.OnTopWindow, e.Value1);
                }
                else
                {
                    LaunchFirmwareDownloadWizard(null, e.Value1);
                }
            }
        }

        /// <summary>
        /// Method to ensure that the firmware update wizard is shown in a modal dialog not hidden behind other dialogs
        /// </summary>
        /// <param name="owner">Owner of the window.</param>
        /// <param name="firmwareInfo">Information about the new firmware version.</param>
        private void LaunchFirmwareDownloadWizard(IWin32Window owner, NewFWAvailableEventArgs firmwareInfo)
        {
            // The wizard is built and shown through the sync object, so a firmware event raised
            // from another thread still creates the form on the object's thread.
            LogicSingleton.ServiceInterface.SyncObject.Invoke((MethodInvoker)delegate ()
            {
                using (var dialog = new WizardForm())
                {
                    var fwWizard = new FwUpgradeWizard(LogicSingleton.ServiceInterface, firmwareInfo);

                    dialog.Text = StringResource.strFirmwareUpgradeWizardHeadLine;
                    dialog.Icon = null;
                    dialog.Pages = fwWizard.GetWizardPages(false, LogicSingleton.GetHelpNamespace(), HelpInfo.strHelpKeywordWizardFirmwareUpgrade);
                    // Without an owner the dialog is made TopMost so it is not hidden behind other
                    // windows.
                    if (owner == null)
                    {
                        dialog.TopMost = true;
                        dialog.ShowDialog();
                    }
                    else
                    {
                        dialog.ShowDialog(owner); // Modal dialog
                    }
                    // CleanUp runs inside the using block, before the dialog is disposed, and only
                    // after ShowDialog returns.
                    fwWizard.CleanUp();
                }
            }, null);
        }

        /// <summary>
        /// Eventhandler for if the REM plugin fitting report from 2NC indicates that tube calibration should be performed.
        /// </summary>
        /// <param name="show"></param>
        /// <param name="start"></param>
        /// <param name="visible"></param>
        /// <param name="owner"></param>
        private void ProbeTubeCalib(bool show, bool start, bool visible, IWin32Window owner)
        {
            // With show false, the dialog is disposed only if it still exists and is not already
            // being disposed. Disposing happens inside finally so this step always runs.
            if (show)
            {
                InvokeProbeTube(start, visible, owner);
            }
            else if ((probeTubeCalib != null) && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
            {
                try
                {
                }
                finally
                {
                    // The checks are repeated inside finally, so the dialog is never disposed
                    // twice.
                    if ((probeTubeCalib != null) && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                    {
                        probeTubeCalib.Dispose();
                        probeTubeCalib = null;
                    }
                }
            }
        }

        /// <summary>
        /// Helper method to eventhandler for if the REM plugin fitting report from 2NC indicates that tube calibration should be performed.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="visible"></param>
        /// <param name="owner"></param>
        private void InvokeProbeTube(bool start, bool visible, IWin32Window owner)
        {
            // The dialog is created again only if it was never made or has been disposed.
            // Otherwise the existing instance is reused, along with its current state.
            if ((probeTubeCalib == null) || probeTubeCalib.IsDisposed)
            {
                probeTubeCalib = new ProbeTubeCalib((Shared.Vsm.Logic.ServiceInterface.ITubeCalibration)LogicSingleton.ServiceInterface, LogicSingleton.ServiceInterface.Storage, configuration,
                       LogicSingleton.ServiceInterface.ProbeTubeCalibrationNormativeArea.TubeNormativeArea,
                        LogicSingleton.ServiceInterface.PlayerControl.GetValidatedDeviceConfiguration().AuricalHitSpeakerDevice != null);

                probeTubeCalib.HelpNamespace = LogicSingleton.GetHelpNamespace();
                probeTubeCalib.HelpKeyword = HelpInfo.strHelpKeywordProbTubeCalibration;
            }

            probeTubeCalib.AutoCalib = start;
            bool tubeCalibPrompt = LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings.TubeCalibrationPrompt;
            bool useAuricalHitSpeaker = LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings.UseAuricalHitSpeakerForTubeCalibration;
            // The visibility is captured before showing. A dialog that was not visible when the
            // call started is disposed again after ShowTubeCalib returns, so only an already
            // visible dialog survives the call.
            bool startInvisible = !probeTubeCalib.Visible;
            // Without an owner the dialog must be TopMost, otherwise it can fall behind the host
            // windows.
            probeTubeCalib.TopMost = (owner == null);


            probeTubeCalib.ShowTubeCalib(owner, ref tubeCalibPrompt, ref useAuricalHitSpeaker,
                visible, LogicSingleton.ServiceInterface.Configuration.RemViewSettings.DualGraphView, LogicSingleton.ServiceInterface.ImcMode);


            // The two settings are passed by reference and written back afterwards, so choices
            // made in the dialog are kept in the configuration.
            LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings.TubeCalibrationPrompt = tubeCalibPrompt;
            LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings.UseAuricalHitSpeakerForTubeCalibration = useAuricalHitSpeaker;
            if (startInvisible && (probeTubeCalib != null) && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
            {
                probeTubeCalib.Dispose();
                probeTubeCalib = null;
            }
        }

        /// <summary>
        /// Method to add event handlers for thr playerconfiguration that is the file config for the mediaplayer and the measureExpandoparts of the
        /// controlpanel.
        /// </summary> 
        protected virtual void AddPlayerConfigurationEvents()
        {
            eventContainer.Add(localPlayerConfiguration.MeasurementExpando, "ButtonClick",
                new EventHandler<EventArgs<MeasureButton>>(MeasurementExpando_ButtonClick), true);

            eventContainer.Add(localPlayerConfiguration.MeasurementExpando, "MouseEnterButton",
                new EventHandler<EventArgs<MeasureButton>>(MeasurementExpando_MouseEnterButton), true);

            eventContainer.Add(localPlayerConfiguration.MeasurementExpando, "MouseLeaveButton",
                new EventHandler<EventArgs<MeasureButton>>(MeasurementExpando_MouseLeaveButton), true);

            eventContainer.Add(localPlayerConfiguration, "RequestMenuItemsStateUpdate",
                new EventHandler<EventArgs<Dictionary<MeasureButton, bool>, Dictionary<MeasureButton, bool>>>(
                    localPlayerConfiguration_RequestMenuItemsStateUpdate), true);

            eventContainer.Add(localPlayerConfiguration, "RequestMenuItemsTitleUpdate",
                new EventHandler<EventArgs<Dictionary<MeasureButton, IButtonConfig>>>(
                    localPlayerConfiguration_RequestMenuItemsTitleUpdate), true);
        }

        /// <summary>
        /// A eventHandler for when the device changes, in REM is is basically only used for used for anygoing device selector tasks
        /// but if it happens in any state, an activity should be performed.
        /// </summary> 
        private void ServiceInterface_DeviceObjectChangedAsync(object sender, DeviceObjectEventArgs e)
        {
        
            switch (e.DeviceObjectId)
            {
                case DeviceObjectId.MonoProbe:
                    // In the TrueLEProfile modality, a mono probe change starts that measurement
                    // instead of driving the tube calibration.
                    if (_testModality == TestModality.TrueLEProfile)
                    {
                        MeasurementExpando_ButtonClick(this, new EventArgs<MeasureButton>(MeasureButton.TrueLEProfile));
                        break;
                    }
                    // DeviceObject carries a bool here. True opens the calibration and starts it
                    // automatically; false closes the dialog.
                    if ((bool)e.DeviceObject)
                    {
                        ProbeTubeCalib(true, true, true, RemBaseComponent);
                    }
                    else
                    {
                        ProbeTubeCalib(false, false, true, RemBaseComponent);
                    }
                    break;
                case DeviceObjectId.UpdateTubeCalibration:
                    // The result is delivered only to a calibration dialog that is still alive.
                    // Any exception raised while delivering it is swallowed.
                    try
                    {
                        if (probeTubeCalib != null && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                        {
                            probeTubeCalib.TubeCalibrationComplete((TubeCalibrationResult)e.DeviceObject);
                        }
                    }
                    catch { }
                    break;
                case DeviceObjectId.PriorityMode:
                    UpdateShowMonoProbeTextOnGraph();
                    break;

                case DeviceObjectId.PatStarted:
                    if (_parkingSensorDialog != null)
                    {
                        _parkingSensorDialog.ButtonPressed();
                    }
                    break;

                case DeviceObjectId.PatProgress:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A eventHandler for when a new frimware is available, here it launches the upgrade wizard.
        /// </summary> 
        private void ServiceInterface_NewFirmwareAvailable(object sender, NewFWAvailableEventArgs e)
        {
            FwUpgradeWizard fwWizard = new FwUpgradeWizard(LogicSingleton.ServiceInterface, e);
            FwUpgradeWizardProcess.ShowDialog(RemBaseComponent, fwWizard.GetWizardPages(false,
            LogicSingleton.GetHelpNamespace(), HelpInfo.strHelpKeywordWizardFirmwareUpgrade), fwWizard);
        }

        /// <summary>
        /// Method to update panel visibility of panels displaying target curves for up to 5 selected (visible) target rules.
        /// </summary>
        /// <param name="overlaySelection">Determines which target preview panels that should be visible.</param>
        /// <param name="targetCurveOverlaysEnabled">True if preview should be visible</param>
        /// <param name="storage">The measurement data storage</param>
        /// <param name="keepView"></param>
        /// <param name="growOnly"></param>
        public void SetOverlaysPreviewTargetCurves(IRemOverlaySelection overlaySelection, bool targetCurveOverlaysEnabled, BriteMex.Plugin.Rem.Data.Storage storage, bool keepView, bool growOnly)
        {
            List<ButtonConfigWithMask> predictTargetArgs;
            if (targetCurveOverlaysEnabled)
            {
                predictTargetArgs = GetPreviewList(overlaySelection, storage);
            }
            else
            {
                // When overlays are disabled, an empty list is still passed on, so all preview
                // curves are cleared.
                predictTargetArgs = new List<ButtonConfigWithMask>();
            }
            ShowPredictedTarget(predictTargetArgs);
            RemBaseComponent.UpdatePreviewTargetCurveOverlaySelectionUi(overlaySelection);
        }

        private List<ButtonConfigWithMask> GetPreviewList(IRemOverlaySelection overlaySelection, BriteMex.Plugin.Rem.Data.Storage storage)
        {
            List<ButtonConfigWithMask> predictTargetArgs = new List<ButtonConfigWithMask>();
            Func<DataTypes.Ear, int, bool> buttonEnableCondition = delegate (DataTypes.Ear earSide, int index)
            {
                // A preview is enabled for an ear only while no REAR measurement is stored at that
                // index. Target curve N (REAR button N) maps to index N-1.
                return !storage[earSide].Record[BriteMex.Plugin.Rem.Data.StateStore.TestType.REAR].ContainsKey(index);
            };
            if (overlaySelection.PreviewTargetCurve1)
            {
                predictTargetArgs.Add(new ButtonConfigWithMask()
                {
                    Buttonconfig = buttonConfigurations[MeasureButton.CustomTarget1],
                    LeftEnabled = buttonEnableCondition(DataTypes.Ear.Left, 0),
                    RightEnabled = buttonEnableCondition(DataTypes.Ear.Right, 0)
                });
            }
            if (overlaySelection.PreviewTargetCurve2)
            {
                predictTargetArgs.Add(new ButtonConfigWithMask()
                {
                    Buttonconfig = buttonConfigurations[MeasureButton.CustomTarget2],
                    LeftEnabled = buttonEnableCondition(DataTypes.Ear.Left, 1),
                    RightEnabled = buttonEnableCondition(DataTypes.Ear.Right, 1)
                });
            }
            if (overlaySelection.PreviewTargetCurve3)
            {
                predictTargetArgs.Add(new ButtonConfigWithMask()
                {
                    Buttonconfig = buttonConfigurations[MeasureButton.CustomTarget3],
                    LeftEnabled = buttonEnableCondition(DataTypes.Ear.Left, 2),
                    RightEnabled = buttonEnableCondition(DataTypes.Ear.Right, 2)
                });
            }
            if (overlaySelection.PreviewTargetCurve4)
            {
                predictTargetArgs.Add(new ButtonConfigWithMask()
                {
                    Buttonconfig = buttonConfigurations[MeasureButton.CustomTarget4],
                    LeftEnabled = buttonEnableCondition(DataTypes.Ear.Left, 3),
                    RightEnabled = buttonEnableCondition(DataTypes.Ear.Right, 3)
                });
            }
            if (overlaySelection.PreviewTargetCurve5)
            {
                predictTargetArgs.Add(new ButtonConfigWithMask()
                {
                    Buttonconfig = buttonConfigurations[MeasureButton.CustomTarget5],
                    LeftEnabled = buttonEnableCondition(DataTypes.Ear.Left, 4),
                    RightEnabled = buttonEnableCondition(DataTypes.Ear.Right, 4)
                });
            }
            return predictTargetArgs;
        }

        /// <summary>
        /// Returns true if no second REAR measurement is stored for the left ear.
        /// </summary>
        /// <param name="storage">The measurement data storage</param>
        private static bool Exists(BriteMex.Plugin.Rem.Data.Storage storage)
        {
            // Key 1 corresponds to the second custom target curve.
            return !storage[DataTypes.Ear.Left].Record[BriteMex.Plugin.Rem.Data.StateStore.TestType.REAR].ContainsKey(1);
        }

        /// <summary>
        /// Suspends redraw of the REM component while the player state is read.
        /// </summary>
        /// <param name="idx"> 
        /// index of the legend tab that equals the value of the integer value of the enum Ear
        /// left == 0 and right==1
        /// </param> 
        /// <param name="value">true == visible</param>
        /// <param name="storage">The measurement data storage</param>
        protected internal virtual void UpdateLegendTabSelection(int idx, bool value, BriteMex.Plugin.Rem.Data.Storage storage)
        {
            // Redraw is always resumed through finally, even if reading the player state throws.
            RemBaseComponent.SuspendRedraw();
            try
            {
                BriteMex.SoundUtility.PlayState playerStatus = LogicSingleton.ServiceInterface.PlayerControl.PlayingState;
            }
            finally
            {
                RemBaseComponent.ResumeRedraw();
            }
        }

        /// <summary>
        /// Removes event handlers of the playerconfiguration i.e the mediaplayer and the control panel.
        /// </summary> 
        protected virtual void RemoveEventListeners()
        {
            if (_debugOn)
                OdsTrace.Instance.WriteInfo($"{testModalityString}RemoveEventListeners()");

            // This removes every handler registered through the event container, including the
            // handlers added in AddPlayerConfigurationEvents.
            eventContainer.RemoveAll();
        }
    }
}
