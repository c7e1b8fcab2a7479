/*
 * Defines kernel UI commands; the process calls each one's Invoke to act on the kernel form and
 * the shared service. Many follow one pattern: record a feature-use event, show a dialog owned by
 * the kernel form, then write results back to the service or call Process.OnDeactivate followed by
 * OnActivate to rebuild the merged GUI. Some keep static state across instances (a running flag, a
 * reentry counter, the open options process, the open test selector), so later commands can detect
 * or act on an already open dialog. The ear commands set KernelForm.ActiveEar first and then push
 * it to the active test modality.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.Kernel.Data.Types;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;



namespace BriteMex.Kernel.UI.Process
{
    class CopyCommand : CommandBase
    {
        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Copy to Clipboard");
            // Printing details are refreshed first, so the copy made from the printing object uses
            // them.
            Process.UpdatePrintingDetails();
            Process.printing.CopyToClipboard(KernelForm);
        }
    }


    /// <summary>
    /// Keeps one client details window per command instance. The window is created on the first
    /// Invoke, its view model is seeded from the service, and later invocations reuse it.
    /// </summary>
    class ClientDetailsCommand : CommandBase
    {
        internal bool IsOpen
        {
            // Reports whether Invoke has created the window.
            get { return _clientDetailsWindow != null; }
        }

        /// <summary>
        /// Static and shared by all instances; true only while ShowDialog is blocking, so other
        /// code can tell that the dialog is up.
        /// </summary>
        internal static bool IsRunning;

        ClientDetailsWindow _clientDetailsWindow;
        ClientDetailsViewModel _clientDetailsVM;

        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Client Details");

            OdsTrace.Instance.WriteVerbose("ClientDetailsCommand - DoEvents() - BEGIN");
            // Pumps pending Windows Forms messages before any window work starts; the traces on
            // either side bracket the call.
            Application.DoEvents();
            OdsTrace.Instance.WriteVerbose("ClientDetailsCommand - DoEvents() - END");

            // Setup runs only on the first call. Plugins, session date, comments and the report
            // flag are loaded once and are not reloaded on later shows.
            if (_clientDetailsWindow == null)
            {
                _clientDetailsWindow = new ClientDetailsWindow();

                // The handler is attached once, at creation, and detaches itself after writing
                // results back.
                _clientDetailsWindow.Closed += _clientDetailsWindow_Closed;
                _clientDetailsVM = new ClientDetailsViewModel(new UserCommentsViewModel());
                _clientDetailsWindow.Initialize(_clientDetailsVM);
                

                // The view model closes the window through this delegate and sets DialogResult
                // first, so the Closed handler can read the outcome.
                _clientDetailsVM.RegisterWindowCloseDelegate(dr => {
                    _clientDetailsWindow.DialogResult = dr;
                    _clientDetailsWindow.Close();
                });
                _clientDetailsVM.IsStandAlone = Service.RunningMode.Standalone;
                // Passes a copy of the plugins with duplicate tags removed, not the service
                // collection itself.
                _clientDetailsVM.SetCurrentPlugins(GetPluginsWithDistinctPluginTag(Service.Plugins));
                _clientDetailsVM.SetActors(Service.Actors);
                _clientDetailsVM.SessionDate = Service.SessionDate;
                _clientDetailsVM.SetCommentsText(Service.JournalEntry.Data);
                // Casts ViewOptions to the concrete type to read the flag; a different runtime
                // type would make the cast throw.
                _clientDetailsVM.IncludeCommentInReport = ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)Service.OptionsDialogConfiguration
                    .ViewOptions)
                    .UseSessionNotesInReports;                
                _clientDetailsVM.NewSession += this._clientDetailsVM_NewSession;             
            }

            // In standalone mode actors are reloaded on every show, because the setup above ran
            // only once. In the plugin tray mode IsStandAlone is forced false even though the
            // running mode is standalone.
            if (Service.RunningMode.Standalone)
            {
                _clientDetailsVM.SetActors(Service.Actors);

                if (Service.RunningMode.TrayModeType == TrayModeType.NoahPlugin)
                    _clientDetailsVM.IsStandAlone = false;
            }

            // Uses WPF interop to make the kernel form's Win32 handle the owner of the WPF window,
            // so the modal dialog stays tied to that form.
            WindowInteropHelper h = new WindowInteropHelper(_clientDetailsWindow);
            h.Owner = KernelForm.Handle;         

            IsRunning = true;
            _clientDetailsWindow.ShowDialog();
            IsRunning = false;
        }

        /// <summary>
        /// Removes one plugin per group that shares a PluginTag: the first disabled one, or the
        /// last one if none is disabled. Example: tags A, A, A with none disabled lose the third A,
        /// leaving two; with the second disabled, that one goes instead. Groups of one are
        /// untouched.
        /// </summary>
        List<BriteMex.Kernel.Data.Types.Plugin> GetPluginsWithDistinctPluginTag(PluginCollection plugins)
        {
            var copyplugs = plugins.ToList();

            // The grouping runs lazily over the original collection while removals go to the copy,
            // so enumeration is not disturbed.
            var duplicates = plugins.GroupBy(list => list.Meta.PluginTag).Where(grouped => grouped.Count() > 1);
            foreach (var dup in duplicates)
            {                
                var deleteItem = dup.FirstOrDefault(x => x.Disabled == true);
                if ( deleteItem == null)
                    deleteItem = dup.LastOrDefault();

                copyplugs.Remove(deleteItem);
            }            

            return copyplugs;
        }

        /// <summary>
        /// Runs NewSessionCommand through the process, then reloads actors and comments into the
        /// still open view model so it shows the new session.
        /// </summary>
        private void _clientDetailsVM_NewSession(object sender, EventArgs e)
        {
            Process.ExecuteCommand(new NewSessionCommand());            
            _clientDetailsVM.SetActors(Service.Actors);
            _clientDetailsVM.SetCommentsText(Service.JournalEntry.Data);
        }
        private void _clientDetailsWindow_Closed(object sender, EventArgs e)
        {
            // Writes back only when DialogResult is true. False, or no result at all, discards
            // every edit.
            if(_clientDetailsWindow.DialogResult.HasValue)
            {
                if(_clientDetailsWindow.DialogResult.Value)
                {
                    if(_clientDetailsVM.TextEntered)
                    {
                        // When the journal entry cannot be edited, a new action is started
                        // (argument true) before the text is stored; otherwise the text overwrites
                        // the current entry.
                        if(!Service.JournalEntry.EditingPossible)
                        {
                            Service.JournalEntry.NewAction(true);
                            Service.JournalEntry.Data = _clientDetailsVM.GetCommentsText();
                        }
                        else 
                        {
                            Service.JournalEntry.Data = _clientDetailsVM.GetCommentsText();
                        }

                    }            
                    Service.Actors = _clientDetailsVM.GetActors();
                    ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)Service.OptionsDialogConfiguration.ViewOptions).UseSessionNotesInReports = _clientDetailsVM.IncludeCommentInReport;
                    // A missing session date is stored as DateTime.MinValue.
                    Service.SessionDate = _clientDetailsVM.SessionDate.HasValue ? _clientDetailsVM.SessionDate.Value : DateTime.MinValue;                    
                }                               
            }
            
            _clientDetailsWindow.Closed -= _clientDetailsWindow_Closed;
        }
    }

    /// <summary>
    /// Rebuilds the merged GUI by deactivating and reactivating the process, with no other state
    /// change.
    /// </summary>
    class RemergeCommand : CommandBase
    {
        public override void Invoke()
        {
            OdsTrace.Instance.WriteVerbose(String.Format("RemergeCommand BEGIN : {0}"
              , KernelForm.ActiveTestModalityType));

            Process.OnDeactivate();
            Process.OnActivate();
        }
    }

    /// <summary>
    /// Switches the service to the test modality named by KernelForm.ActiveTestModalityType. It
    /// then merges that modality's control panel, form view, menu, toolbar and ear states into the
    /// kernel form, timing the merge.
    /// </summary>
    class ActiveTestModalityCommand : CommandBase
    {
        /// <summary>
        /// Static nesting depth of Invoke across all instances. It is incremented inside the outer
        /// try and decremented in the outer finally, so it stays balanced even when an exception is
        /// thrown.
        /// </summary>
        static int _insideInvokeCnt;

        public override void Invoke()
        {
            OdsTrace.Instance.WriteVerbose(String.Format("ActiveTestModalityChanged BEGIN : {0}"
                , KernelForm.ActiveTestModalityType));
            // Layout suspension and the busy cursor are undone in the outer finally whatever the
            // outcome.
            KernelForm.SuspendLayout();
            var oldCursor = KernelForm.Cursor;                    
            KernelForm.Cursor = Cursors.AppStarting;                   
            try
            {                
                _insideInvokeCnt++;
                using (OdsTrace.Instance.GetIndent())
                {
                    // An empty type skips all merging and only writes a trace line.
                    if (KernelForm.ActiveTestModalityType.Length > 0)
                    {
                        // If the lookup gives null, the tm.Instance access below throws
                        // NullReferenceException. Neither inner catch handles it, so it reaches
                        // the outer catch, which logs the failure and rethrows.
                        TestModality tm = Service.Plugins.FindTestModalityByType(KernelForm.ActiveTestModalityType);                                            
                        try
                        {                            
                            // Deactivates before swapping pieces; reactivation happens in the
                            // inner finally, and only at nesting depth 1.
                            Process.OnDeactivate();
                            var stopWatch = new HiPerfTimer();
                            stopWatch.Start();
                            Service.ActiveTestModality = tm.Instance;
                            var activeTestModality = tm.Instance;
                            var controlPanel = activeTestModality.ControlPanel;
                            KernelForm.ControlPanel = controlPanel;                                                       
                            // A form view already on the kernel form is kept; the modality's view
                            // is used only when there is none.
                            if (KernelForm.FormView == null)
                                KernelForm.FormView = activeTestModality.FormView;
                            if (KernelForm.FormView != null)
                            {
                                KernelForm.FormView.Visible = true;
                                KernelForm.FormView.Update();
                            }
                            KernelForm.Menu = activeTestModality.Menu;                                                       
                            KernelForm.ToolBar = activeTestModality.ToolBar;
                            // A modality without control panel support moves the pane from Basic
                            // to Hardware, and one with support moves it from Hardware to Basic.
                            // In every other case the current value is assigned back to the
                            // property.
                            if (!activeTestModality.IsControlPanelSupported
                                && KernelForm.TaskPaneContent == TaskPaneContent.Basic)
                                KernelForm.TaskPaneContent = TaskPaneContent.Hardware;
                            else if (activeTestModality.IsControlPanelSupported
                                && KernelForm.TaskPaneContent == TaskPaneContent.Hardware)
                                KernelForm.TaskPaneContent = TaskPaneContent.Basic;
                            else
                                KernelForm.TaskPaneContent = KernelForm.TaskPaneContent;
                            KernelForm.SetValidEarStates(activeTestModality.ValidEarStates);
                            KernelForm.ActiveEar = activeTestModality.EarState;
                            // Enabled only in the plugin tray mode and only when the option is on.
                            KernelForm.IsAuditBaseButtonEnabled = 
                                Service.RunningMode.TrayModeType == TrayModeType.NoahPlugin
                                && Service.Options.IsAudPluginEnabled;
                            
                            stopWatch.Stop();
                            // Duration is in seconds. Example: 0.2534 times 1000 is 253.4, which
                            // Convert.ToInt32 rounds to 253 ms.
                            OdsTrace.Instance.WriteInfo(String.Format("GUI merge of {0} took {1}mS", 
                                Service.ActiveTestModalityText, Convert.ToInt32(stopWatch.Duration * 1000)) );
                        }
                        catch (System.ComponentModel.LicenseException licenseException)
                        {
                            // Clears the menu, toolbar and control panel so no part of a failed
                            // merge stays on the form, then shows the license-expired notice.
                            KernelForm.Menu = null;                            
                            KernelForm.ToolBar = null;
                            KernelForm.ControlPanel = null;
                            OdsTrace.Instance.WriteWarning(licenseException.Message);
                            Process.ShowLicenseExpired();
                        }
                        catch (System.Reflection.TargetInvocationException tie)
                        {
                            KernelForm.Menu = null;
                            KernelForm.ToolBar = null;
                            KernelForm.ControlPanel = null;
                            // An inner exception is treated as license expiry; without one, the
                            // outer message goes to a generic warning dialog.
                            if (tie.InnerException != null)
                            {
                                OdsTrace.Instance.WriteWarning(tie.InnerException.Message);
                                Process.ShowLicenseExpired();
                            }
                            else
                            {
                                OdsTrace.Instance.WriteWarning(tie.Message);
                                ExceptionHandler.ShowWarningDialog(tie.Message, MessageBoxButtons.OK);
                            }                            
                        }
                        finally
                        {
                            // If Invoke is re-entered while a call is running, the inner call sees
                            // a count of 2 and skips OnActivate, leaving it to the outermost call.
                            if (_insideInvokeCnt == 1)
                                Process.OnActivate();
                        }
                    }
                    else
                        OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: [KernelForm.ActiveTestModalityType.Length == 0] - skipping a lot of work...");
                        
                }
                OdsTrace.Instance.WriteVerbose("ActiveTestModalityChanged END (Success)");
            }
            catch
            {
                // The finally blocks still restore the cursor, layout and counter before the
                // exception goes on to the caller.
                OdsTrace.Instance.WriteError("ActiveTestModalityChanged END (FAIL)");
                throw;
            }
            finally
            {
                KernelForm.Cursor = oldCursor;
                KernelForm.ResumeLayout();
                _insideInvokeCnt--;
            }            
        }
    }

    /// <summary>
    /// The parameterless Invoke pushes KernelForm.ActiveEar to the active test modality;
    /// Invoke(object) first filters the request through ShouldWeInvoke and records the requested
    /// state.
    /// </summary>
    class SetEarCommand : CommandBase, ICommandEx
    {
        EarStates _newEarState;
        public SetEarCommand()
        {            
            // Snapshot of the form's ear at construction, used by ShouldWeInvoke to drop a request
            // for the same state.
            _newEarState = KernelForm.ActiveEar;
        }

        public void Invoke(object args)
        {
            var setEarArgs = args as SetEarArgs;
            if (ShouldWeInvoke(setEarArgs))
            {
                _newEarState = setEarArgs.NewEarState;
                Invoke();
            }
        }

        /// <summary>
        /// False for null args, None, or a state equal to the remembered one; true when there is no
        /// service or no active modality; otherwise the modality's answer decides. Example:
        /// remembered Left, request Right, answer No gives false.
        /// </summary>
        bool ShouldWeInvoke(SetEarArgs setEarArgs)
        {
            if (setEarArgs == null || setEarArgs.NewEarState == EarStates.None
                || setEarArgs.NewEarState == _newEarState)
                return false;
            else if (Service == null || Service.ActiveTestModality == null)
                return true;
            else
                return Service.ActiveTestModality.AnswerQuestion(Question.IsEarIndepdenceKeptWhenSwitching) == YesNo.Yes;
        }

        public override void Invoke()
        {           
            // Reads the ear from the kernel form, so callers set KernelForm.ActiveEar before
            // calling, as ToggleEarCommand does.
            Service.ActiveTestModality.EarState = KernelForm.ActiveEar;            
        }
    }

    /// <summary>
    /// Moves ActiveEar to the next valid state in the cycle Left, Right, Monaural, Binaural,
    /// wrapping around.
    /// </summary>
    class ToggleEarCommand : SetEarCommand
    {

        public override void Invoke()
        {
            
            if (!ShouldWeInvoke())
                return;

            // The first three states repeat after Binaural, so scanning forward from any start
            // reaches the three following states without modulo arithmetic. Example: active
            // Binaural (index 3) with Left and Right valid stops at index 4, Left.
            var earsAll = new EarStates[]{EarStates.Left, EarStates.Right, EarStates.Monaural, EarStates.Binaural
                                                        , EarStates.Left, EarStates.Right, EarStates.Monaural};

            //moves to the next ear after the current selection among valid ears
            for(int i = 0, len = earsAll.Length;i<len;i++)
            {
                // The first match, at index 0 to 3, is used. An active ear not in the list, such
                // as None, leaves everything unchanged.
                if (earsAll[i] == KernelForm.ActiveEar)
                {
                    // ValidEarStates is read through ActivePlugin, while ShouldWeInvoke asks
                    // Service.ActiveTestModality.
                    var validEars = Service.ActivePlugin.ActiveTestModality.ValidEarStates;                    
                    for(var j = i+1; j< len;j++)
                    {
                        // Bitwise test against the valid-state mask, so a candidate counts if any
                        // of its bits is valid.
                        if ((earsAll[j] & validEars) > 0)
                        {
                            KernelForm.ActiveEar = earsAll[j];
                            // Pushes the new KernelForm.ActiveEar to the modality through the base
                            // Invoke.
                            base.Invoke();
                            return;
                        }
                    }
                    // No valid state follows the current one, so the ear is left as it is.
                    break;                                        
                }
            }
        }

        /// <summary>
        /// Private and separate from the base method: checks only the modality's answer, with no
        /// argument or null checks.
        /// </summary>
        private bool ShouldWeInvoke()
        {
            return Service.ActiveTestModality.AnswerQuestion(Question.IsEarIndepdenceKeptWhenSwitching) == YesNo.Yes;
        }
    }

    class StopCommand : CommandBase
    {
        public override void Invoke()
        {
            Service.ActivePlugin.Stop();
        }
    }


    /// <summary>
    /// Tells the active plugin that the wizard is open, shows the wizard modally, then tells the
    /// plugin it is closed. On OK it saves the configuration on a pool thread and rebuilds the GUI
    /// when the menu must change.
    /// </summary>
    class ConfigurationWizardCommand : CommandBase
    {
        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Conf wizard");
            if (Service.ActivePlugin != null)
                Service.ActivePlugin.WizardOpen(true);

            using (var ezWizardForm = new WizardFormEx(Service))
            {
                // When the kernel form is hidden the wizard is made topmost, so it does not open
                // behind other windows.
                if (!KernelForm.Visible)
                    ezWizardForm.TopMost = true;
                else
                    ezWizardForm.TopMost = false;

                var dialogResult = ezWizardForm.ShowDialog(KernelForm.ParentForm == null ? (System.Windows.Forms.IWin32Window) KernelForm : KernelForm.ParentForm);
                // Changes are accepted whatever the dialog result; only saving and the GUI rebuild
                // depend on OK.
                ezWizardForm.AcceptChanges();

                if (Service.ActivePlugin != null)
                    Service.ActivePlugin.WizardOpen(false);
                

                if (dialogResult == DialogResult.OK)
                {
                    // The save is queued to the thread pool so the UI thread does not wait; the
                    // reactivation below runs without waiting for the save to finish.
                    ThreadPool.QueueUserWorkItem(AsyncSave);
                    if (ezWizardForm.MenuUpdateRequired)
                    {
                        Process.OnDeactivate();
                        Process.OnActivate();
                    }
                }
            }

            KernelForm.FocusTabControl();
        }

        void AsyncSave(object o)
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("ConfigurationWizardCommand.AsyncSave BEGIN");
                // Thread.Name can be set only once in .NET Framework, so the null check avoids an
                // exception on a pool thread that was named before.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "ConfigurationWizardCommand.AsyncSave";
                Service.Configuration.Save(Service.Configuration.DefaultFilePath);
                Service.SaveKernelOptions();
                OdsTrace.Instance.WriteVerbose("ConfigurationWizardCommand.AsyncSave END (Success)");
            }
            catch
            {
                // The failure is logged and rethrown on the pool thread, where no caller of this
                // method catches it.
                OdsTrace.Instance.WriteError("ConfigurationWizardCommand.AsyncSave END (FAIL)");
                throw;
            }
        }

    }

    /// <summary>
    /// The static ViewOptions is shared with CloseOptionsCommand and RefreshOptionsDialogCommand;
    /// non-null means an options dialog is open.
    /// </summary>
    class OptionsCommand : CommandBase
    {
        protected internal static ViewOptionsProcess ViewOptions;

        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Options Dialog");
            // A second Invoke while the dialog is open returns without showing another one.
            if (ViewOptions != null)
                return;
            ViewOptions = new ViewOptionsProcess();
            var frm = ViewOptions.PrepareShowByType(Service, KernelForm.ActiveTestModalityType);
            frm.FormClosed += frm_FormClosed;
            // For one main host version value the dialog is modal; for all others it is modeless
            // and owned by the kernel form.
            if (Service.RunningMode.NoahMainVersion != NoahMainVersion.Noah4)
                frm.Show(KernelForm);
            else            
                frm.ShowDialog(KernelForm);            
        }


        /// <summary>
        /// Handles both a real close and CloseOptionsCommand's direct call with null arguments. The
        /// null check makes any call after the first a no-op.
        /// </summary>
        public void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (ViewOptions == null)
                return;

            // Settings are saved only on OK with auto-save on; then the legacy files are deleted.
            // Delete failures are only logged, but the save itself sits outside the try.
            if (ViewOptions.DialogResult == DialogResult.OK)
            {
                if (Service.Options.AutoSaveOptions)
                {
                    // Save the user settings.                   
                    Service.UserSettings.Save(Service.UserSettings.DefaultFilePath);
                    try
                    {
                        //If we have saved user settings - delete old settings!
                        if (File.Exists(Service.LegacyViewOptions.DefaultFilePath))
                            File.Delete(Service.LegacyViewOptions.DefaultFilePath);
                        if (File.Exists(Service.LegacyMeasurementSetup.DefaultFilePath))
                            File.Delete(Service.LegacyMeasurementSetup.DefaultFilePath);
                    }
                    catch (System.Exception ex)
                    {
                        OdsTrace.Instance.WriteWarning("OptionsCommand.frm_FormClosed says: I caught an exeption");
                        OdsTrace.Instance.WriteWarning("The message is: " + ex.Message);
                        OdsTrace.Instance.WriteWarning("The stack trace is: " + ex.StackTrace);
                    }
                }
            }
            // Disposed and cleared whatever the result, so the next OptionsCommand can open a
            // fresh dialog.
            ViewOptions.Dispose();
            ViewOptions = null;
            KernelForm.FocusTabControl();
        }
    }

    /// <summary>
    /// Runs the shared close handling directly, with null sender and args.
    /// </summary>
    class CloseOptionsCommand : OptionsCommand
    {
        internal bool IsOpen
        {
            get { return ViewOptions != null; }
        }

        public override void Invoke()
        {
            frm_FormClosed(null, null);
        }
    }



    /// <summary>
    /// Report Selector command
    /// </summary>
    class ReportsSelectorCommand : CommandBase
    {
        /// <summary>
        /// Holds the selector only for the current Invoke; it is disposed after the dialog returns.
        /// </summary>
        ReportsSelector _reportsSelector;
        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Report Manager");
            _reportsSelector = new ReportsSelector();           
            // The selector builds reports through Process.CreateReport and forwards its menu
            // commands to the process.
            _reportsSelector.createReport = new CreateReportDelegate(Process.CreateReport);
            _reportsSelector.Command += reportsSelector_Command;                                                            
            // OK rebuilds the GUI; any other result only disposes the selector.
            if (_reportsSelector.ShowDialog(Process.Form) == DialogResult.OK)
            {
                Process.OnDeactivate();
                Process.OnActivate();
            }                
            _reportsSelector.Dispose();
        }

        void reportsSelector_Command(object sender, CommandEventArgs e)
        {
            Process.ExecuteMenuCommand(e);
        }

    }

    /// <summary>
    /// Refreshes the open options dialog; with none open it only writes a trace line.
    /// </summary>
    class RefreshOptionsDialogCommand : OptionsCommand
    {
        public override void Invoke()
        {
            if (ViewOptions != null)
                ViewOptions.RefreshDialog();
            else
                OdsTrace.Instance.WriteVerbose("viewOptions is null, bailing out.");
        }
    }

    /// <summary>
    /// Severity overlay dialog configuration.
    /// </summary>
    class ToolsSeverityOverlayCommand : CommandBase
    {
        /// <summary>
        /// Edits the all-users severity overlay settings in a modal dialog with no owner, then
        /// disposes the dialog.
        /// </summary>
        public override void Invoke()
        {
            // Severity settings.

            SeverityOverlayForm sform = new SeverityOverlayForm(Service.AllUsersKernelConfiguration.SeverityOverlay);
            sform.ShowDialog();
            sform.Dispose();
        }
    }

    /// <summary>
    /// Starts a separate browser process with a fixed address. Disposing the Process object
    /// releases its handle but leaves the started process running.
    /// </summary>
    class WhatsNewCommand : CommandBase
    {
        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Whats New");
            using (var p = new System.Diagnostics.Process())
            {
                p.EnableRaisingEvents = false;
                p.StartInfo.FileName = "iexplore.exe";
                p.StartInfo.Arguments = @"http://www.vendor.example/";
                p.Start();
            }
        }
    }

    class ShowHiddenDialogsCommand : CommandBase
    {
        public override void Invoke()
        {
            ExceptionHandler.EnableAllWarnings();
            // Warnings are re-enabled first. The dialog call is posted to the kernel form's
            // message queue, so it runs after Invoke returns.
            KernelForm.BeginInvoke(new MethodInvoker(()=>
                ExceptionHandler.ShowWarningDialog(ResourceStrings.WarningText, KernelForm, MessageBoxButtons.OK)), null);
        }

    }

    class GarbageCollectCommand : CommandBase
    {
        public override void Invoke()
        {
            // Collect, wait for finalizers, collect again: objects released by finalizers are
            // reclaimed in the second pass.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            OdsTrace.Instance.WriteInfo("Forced Garbage collection completed!");
        }
    }

    /// <summary>
    /// The static _testSelector marks an open selector. Invoke(object) opens one when none is open
    /// and no result is given, applies a result to an open one, and otherwise scrolls the
    /// selection.
    /// </summary>
    class TestSelectorCommand : MoveBackUpSharedFiles, ICommandEx	
    {

				static TestSelector _testSelector;	

        public void Invoke(object args)
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Test Selector");
            // Null or wrong-typed args fall back to TestSelectorArgs.Empty.
            var data = args as TestSelectorArgs ?? TestSelectorArgs.Empty;		
            if (_testSelector == null)
            {
                // A result that arrives while no selector is open is ignored.
                if (!data.DialogResult.HasValue)
                {
                    //No test selector open
                    _testSelector = new TestSelector(Service);					
                    if (data.MoveSelection.HasValue)
                        _testSelector.ScrollCurrent(data.MoveSelection.Value);

                    // Until this call returns, _testSelector stays set, so other Invoke(args)
                    // calls made meanwhile reach the result and scroll branches below. A non-empty
                    // file name is sent as a load request notification.
                    var filename = _testSelector.ShowTestSelectorDialog(KernelForm);
                    if (!string.IsNullOrEmpty(filename))
                    {
                        var lorn = new LoadOptionRequestNotification(filename);
                        Service.SendNotification(lorn);	
                    }	
                    // Cleared after the dialog returns, so the checks below fail and the call
                    // ends.
                    _testSelector = null;
                }
                else
                    return; //dont go any further        
            }
            // OK opens the selected file, any other result closes the selector; both then forget
            // it.
            if (_testSelector != null && data.DialogResult.HasValue)
            {
                if (data.DialogResult.Value == DialogResult.OK)
                    _testSelector.OpenSelectedFile();
                else
                    _testSelector.Close();

                _testSelector = null;
                return;
            }

            if (data.MoveSelection.HasValue && _testSelector != null)
                _testSelector.ScrollCurrent(data.MoveSelection.Value);

        }

        /// <summary>
        /// The base handling runs first, then the blocking backup dialog on this thread;
        /// Invoke(null) then follows the TestSelectorArgs.Empty path.
        /// </summary>
        public override void Invoke()
        {
            base.Invoke();
            //have to open the backup dialog while we are in the main apartment thread
            MaybeOpenBackUpDialog(); //this is a blocking call.				
            Invoke(null); //This is the 'old' command with no parameter
		    
        }

        /// <summary>
        /// After the base handling, opens BackUpDir in a new shell explorer process.
        /// </summary>
        protected override void OpenBackUpFolder(object sender, EventArgs e)
        {
            base.OpenBackUpFolder(sender,e);
            System.Diagnostics.Process.Start("explorer.exe", BackUpDir);
        }
    }

}
