/*
 * Kernel UI commands, each doing its work in Invoke against the process singleton, its main form
 * and its service. NewSessionCommand resets session state, picks or clears the client depending on
 * Noah version and slave mode, and optionally loads a measurement from a file or XML. It then
 * restores the previous test modality and task pane and queues the client details dialog.
 * MemoryProfilingTestCommand tears the UI and plugins down, forces a full collection, waits for a
 * snapshot and rebuilds. MoveBackUpSharedFiles scans a backup folder for shared data files and
 * offers to move them into the shared folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using BriteMex.Kernel.Data.Noah3;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin;

using BriteMex.Kernel.Data.Types;
using BriteMex.Diagnostics;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.UI.Reporting;
using ICommand = BriteMex.Plugin.ICommand;

namespace BriteMex.Kernel.UI.Process {
  /// <summary>
  /// Every accessor reads through Process.Instance at call time, so a command holds no state of its
  /// own beyond what subclasses add. Source and Result default to null, and Text is the type's
  /// ToString.
  /// </summary>
  internal abstract class CommandBase : MarshalByRefObject, ICommand {
    public abstract void Invoke();

    internal Process Process {
        get {
            return Process.Instance;
        }
    }

    internal KernelForm KernelForm {
      get {
        // Throws InvalidCastException if the process form is not a KernelForm.
        return (KernelForm)Process.Instance.Form;
      }
    }
    internal ServiceInterface Service {
      get {
        return Process.Instance.Service;
      }
    }

    public IPlugin Source {
      get {
        return null;
      }
    }

    public string Text {
      get {
        return this.ToString();
      }
    }

    public virtual object Result {
      get {
        return null;
      }
    }
  }

  internal class NewSessionCommand : CommandBase, ICommandEx {
    public bool SuppressCP { get; set; }
    public bool Canceled { get; private set; }
    public bool ClientHasChanged { get; set; }
    private Actors _newActors = Actors.Empty;

    /// <summary>
    /// Copies SuppressCP and NewActors from a NewSessionArgs before running, then writes Canceled
    /// back to it. Any other argument, or null, runs with the current property values.
    /// </summary>
    public void Invoke(object args) {
      NewSessionArgs newSessionArgs = args as NewSessionArgs;
      if (newSessionArgs != null) {
        this.SuppressCP = newSessionArgs.SuppressCP;
        this._newActors = newSessionArgs.NewActors;
      }
      this.Invoke();
      if (newSessionArgs != null) {
        newSessionArgs.Canceled = this.Canceled;
      }
    }

    #region LoadFromFile

    public string LoadFileName { get; set; }
    public string LoadXML { get; set; }

    public override void Invoke() {
      // An AuditBasePanel tray session without XML takes a short path. It clears plugins and the
      // print cache and installs the new actors, with no prompts, loading or UI restore.
      if (this.Service.RunningMode.TrayModeType == TrayModeType.AuditBasePanel && string.IsNullOrWhiteSpace(this.LoadXML)) {
        OdsTrace.Instance.WriteVerbose("NewSessionCommand.Invoke() says: In AuditBasePanel Mode");

        this.Service.ClearPlugins();
        this.Process.PrintElementCache.Clear();
        this.Service.Actors = this._newActors;
        return;
      }

      if (!base.Service.RunningMode.CurrentTrayMode) {
        TrackingAnalyst.Instance.TrackFeature("KrnlCmd.New session");
      }

      // The focus check is skipped in tray mode; a failed check cancels the new session.
      if (!base.Service.RunningMode.CurrentTrayMode && !this.KernelForm.tryFocusTabControlImmediate()) {
        OdsTrace.Instance.WriteVerbose("NewSessionCommand.Invoke() says: Focus Validation failed, bailing out");
        this.Canceled = true;
        return;
      }

      // When ClientHasChanged is set, the end-editing prompt is skipped; likewise the Noah4/CIS4
      // client selection below.
      if (!this.ClientHasChanged && !this.Service.CanEndEditing(false,true,"")) {
        OdsTrace.Instance.WriteVerbose("NewSessionCommand.Invoke() says: [!Service.CanEndEditing()], bailing out");
        this.Canceled = true;
        return;
      }

      if (this.Service.RunningMode.NoahMainVersion == NoahMainVersion.Noah4 || this.Service.RunningMode.NoahMainVersion == NoahMainVersion.CIS4) {
        if (!this.ClientHasChanged && !this.Service.SelectNOAHClient()) {
          this.Canceled = true;
          return;
        }
      }

      if (!this.Service.RunningMode.TrayEnabled) {
        this.Process.ExecuteCommand(new SetKernelFormVisibilityCommand(true));
      }

      OdsTrace.Instance.WriteVerbose("NewSessionCommand.Invoke says: starting the NewSession sequence");

      // The task pane, test modality name and object are captured before the reset so they can be
      // put back after the plugins are reset.
      TaskPaneContent oldTPC = this.KernelForm.TaskPaneContent;

      string oldTMTypeName = this.Process.ActiveTestModalityTypeName;
      ITestModality oldTM = this.Service.ActiveTestModality;
      this.Service.ActiveTestModality = null;
      this.Service.ClearStandaloneActionData();
      this.Service.Options.AreUserTestsForcedOpen = false;
      NotificationId userTestVerdictType = this.Service.Options.EffectiveLockUserTests ? NotificationId.VerdictLocked : NotificationId.VerdictUnlocked;
      this.Service.SendNotification(9653, userTestVerdictType);

      this.KernelForm.CurrentUserTest = string.Empty;
      this.KernelForm.FocusTabControlImmediate();
      this.Process.Device = null;
      this.Process.UserSaveFileName = null;
      this.Process.PrintElementCache.Clear(); // #3188C: Do not clear device here so that Auto-Upgrade of settings works when creating new session; Instead cleared after Load.
      // Settings are saved after the device and save file name are cleared.
      this.Process.SaveSettings(true);

      //needed for JALVETRO-SUITE, to fetch the client info from the db service
      if (Service.Options.SlaveMode && Service.RunningMode.NoahMainVersion != NoahMainVersion.Noah4 && Service.RunningMode.NoahMainVersion != NoahMainVersion.CIS4) {
        if (_newActors == Actors.Empty) {
          Service.LoadActors();
        } else {
          Service.Actors = _newActors;
        }
      } else if (Service.RunningMode.NoahMainVersion != NoahMainVersion.Noah4 && Service.RunningMode.NoahMainVersion != NoahMainVersion.CIS4) {
        Actors actors = Service.Actors;
        actors.Client = new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Unknown);
        Service.Actors = actors;
      }

      this.KernelForm.ClientName = Service.Actors.Client.ToString();

      if (Service.RunningMode.NoahMainVersion != NoahMainVersion.Noah4 && Service.RunningMode.NoahMainVersion != NoahMainVersion.CIS4) {
        // For Noah3 we do this when user selects a new client (handled in NotificationEngine)
        if (this.LoadFileName != null) {
          OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke says: Loading " + this.LoadFileName);
          // A case-sensitive ".tmp" extension is read as a serialized action; any other name goes
          // to MeasurementData.Load. LoadFileName wins over LoadXML when both are set.
          if (Path.GetExtension(this.LoadFileName) == ".tmp") { // don't fid a constant for this temporary hack
            LoadFromTmpFile(this.LoadFileName);
          } else {
            this.Service.MeasurementData.Load(this.LoadFileName);
          }
        } else if (!string.IsNullOrEmpty(this.LoadXML)) {
          OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke says: Loading XML");
          this.Service.MeasurementData.LoadXML(this.LoadXML);
        }
      }

      // Session start time is the common time when timestamps are based on
      DateTime oldSessionStart = Service.SessionDate;
      // The previous session date is read before the reset and handed to it; the first argument
      // tells whether a file was loaded.
      Service.ResetPlugins(this.LoadFileName != null, oldSessionStart);
      Service.LoadPluginOptions(false);
      Service.CalculateVisibility(); // hide show plugins

      this.Process.InitialCpOpened = true; //LP: 3593 ShowDefaultControlPanel should be based on newly opened measurement

      // With no previous modality the startup one is initialised; otherwise both the name and the
      // object saved earlier are restored.
      if (string.IsNullOrEmpty(oldTMTypeName)) {
        this.Process.InitStartupTM(null);
      } else {
        this.Process.ActiveTestModalityTypeName = oldTMTypeName;
        this.Service.ActiveTestModality = oldTM;
      }
      ((ViewOptions)Process.Service.OptionsDialogConfiguration.ViewOptions).SelectedTM = Process.ActiveTestModalityTypeName;

      // Plugin 9660 always gets the old pane back. Otherwise the pane becomes Empty only when
      // SuppressCP is set and it was HiddenSecondary. For example, SuppressCP true with
      // HiddenSecondary gives Empty, while SuppressCP false keeps HiddenSecondary.
      switch (this.Service.ActivePluginNumber) {
          case 9660:
            this.KernelForm.TaskPaneContent = oldTPC; break;
          default:
            this.KernelForm.TaskPaneContent = this.SuppressCP && oldTPC == TaskPaneContent.HiddenSecondary ? TaskPaneContent.Empty : oldTPC; break;
      }

      this.Process.ExecuteCommand(new RefreshOptionsDialogCommand());

      // Show client dialog
      ClientDetailsCommand clientDetails = new ClientDetailsCommand();
      // The static IsRunning flag is checked here and set inside the worker, to keep a second
      // dialog from being queued.
      if (this.Service.ShowClientDetailsOnNewSession && !clientDetails.IsOpen && !ClientDetailsCommand.IsRunning) {
        // The dialog command is queued to the thread pool and marshalled back with Control.Invoke.
        // Invoke therefore returns first, and the worker blocks until the dialog command finishes
        // on the UI thread.
        ThreadPool.QueueUserWorkItem(delegate {
          try {
            ClientDetailsCommand.IsRunning = true;
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate BEGIN");
            if (Thread.CurrentThread.Name == null)
              Thread.CurrentThread.Name = "NewSessionCommand.Invoke.delegate";
            this.KernelForm.Invoke(new ThreadStart(() => { this.Process.ExecuteCommand(new ClientDetailsCommand()); }));
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate END (succeess)");

          } catch {
            OdsTrace.Instance.WriteError("NewSessionCommand.Invoke.delegate END (FAIL)");
            throw;
          }
        });
      }
    }


    /// <summary>
    /// Deserializes one action from the file, converts it to a NoahAction and loads it with empty
    /// Actors, timestamped with the current time.
    /// </summary>
    private void LoadFromTmpFile(string fileName) {
      using (Stream sr = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
        NoahAction action = BriteMex.Kernel.Logic.ActionHandler.Handler.Convert(BriteMex.Kernel.Logic.ActionHandler.Handler.Deserialize(sr));
        this.Service.MeasurementData.LoadActionData(new Actors(), DateTime.Now, new NoahAction[] { action });
      }
    }
    #endregion

  }

  // Just used by Noah4 and JALVETRO::Suite to do clients selection from DB
  internal class ActorsUpdatedCommand : CommandBase {
    /// <summary>
    /// Nothing in this class assigns the field, so in slave mode the LoadActors branch is taken.
    /// </summary>
    private Actors _newActors = Actors.Empty;

    /// <summary>
    /// Actors are refreshed only in slave mode; the client name on the form is updated in every
    /// mode.
    /// </summary>
    public override void Invoke() {
      if (Service.Options.SlaveMode) {
        if (_newActors == Actors.Empty) {
          Service.LoadActors();
        } else {
          Service.Actors = _newActors;
        }
      }

      this.KernelForm.ClientName = Service.Actors.Client.ToString();
    }
  }

  //  Only to profile memory with SuperMemory
  //  Only invoke this with default TM;
  internal class MemoryProfilingTestCommand : CommandBase {
    public bool SuppressCP { get; set; }
    public bool Canceled { get; private set; }

    public override void Invoke() {
      // A failed focus check returns without setting Canceled, unlike the end-editing check below.
      if (!this.KernelForm.tryFocusTabControlImmediate()) {
        OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: Validation failed, bailing out");
        return;
      }

      if (!this.Service.CanEndEditing(true, true, "")) {
        OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says: [!Service.CanEndEditing()], bailing out");
        this.Canceled = true;
        return;
      }

      TaskPaneContent oldTPC = this.KernelForm.TaskPaneContent;
      this.Process.ExecuteCommand(new SetKernelFormVisibilityCommand(true));

      this.Process.OnDeactivate();
      this.Process.Device = null;
      this.Process.UserSaveFileName = null;

      CloseOptionsCommand closeOptionsCommand = new CloseOptionsCommand();
      // IsOpen is read before the close command runs, so the options dialog can be reopened at the
      // end.
      bool isOptionsOpen = closeOptionsCommand.IsOpen;
      this.Process.ExecuteCommand(closeOptionsCommand);

      this.KernelForm.ToolBar = null;
      this.KernelForm.Menu = null;
      this.KernelForm.ClearTabs();
      this.KernelForm.ClientName = string.Empty;

      string oldTMTypeName = this.Process.ActiveTestModalityTypeName;
      // Detaches the modality's view from its parent so the form no longer references it while
      // plugins are freed.
      if (this.Service.ActiveTestModality != null && this.Service.ActiveTestModality.FormView != null) {
        this.Service.ActiveTestModality.FormView.Parent = null;
      }

      this.KernelForm.FocusTabControlImmediate();
      this.Process.SaveSettings(true);

      // Plugins are freed here and recreated with InitializePlugins after the snapshot, instead of
      // being reset as in a new session.
      this.Service.FreePlugins();
      this.KernelForm.TaskPaneContent = TaskPaneContent.Empty;
      this.KernelForm.ControlPanel = null;

      if (this.Service.Options.SlaveMode) {
        Actors actors = this.Service.Actors;
        actors.Client = new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Unknown);
        this.Service.Actors = actors;
      } else {
        Actors actors = this.Service.Actors;
        actors.Client = new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Unknown);
        this.Service.Actors = actors;
      }

      // The second collection reclaims objects released by finalizers that ran during the wait;
      // the message box then blocks until the snapshot is taken.
      GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
      System.Windows.Forms.MessageBox.Show("Take memory snapshot now");

      Service.InitializePlugins();
      Service.LoadPluginOptions(true);
      Service.CalculateVisibility(); // hide show plugins

      this.Process.InitialCpOpened = true; //3593 ShowDefaultControlPanel should be based on newly opened measurement

      if (string.IsNullOrEmpty(oldTMTypeName)) {
        this.Process.InitStartupTM(null);
      } else {
        this.Process.ActiveTestModalityTypeName = oldTMTypeName;
      }

      // The pane was set to Empty above, so it stays Empty only when SuppressCP is set and the old
      // pane was HiddenSecondary.
      if (!SuppressCP || oldTPC != TaskPaneContent.HiddenSecondary) {
        this.KernelForm.TaskPaneContent = oldTPC;
      }

      // Show client dialog
      ClientDetailsCommand clientDetails = new ClientDetailsCommand();
      if (this.Service.ShowClientDetailsOnNewSession && !clientDetails.IsOpen) {
        ThreadPool.QueueUserWorkItem(delegate {
          try {
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate BEGIN");
            if (Thread.CurrentThread.Name == null)
              Thread.CurrentThread.Name = "NewSessionCommand.Invoke.delegate";
            this.KernelForm.Invoke(new ThreadStart(() => { this.Process.ExecuteCommand(new ClientDetailsCommand()); }));
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate END (succeess)");

          } catch {
            OdsTrace.Instance.WriteError("NewSessionCommand.Invoke.delegate END (FAIL)");
            throw;
          }
        });
      }
      // Reopens the options dialog on the UI thread after Invoke returns, if it was open before
      // the teardown.
      if (isOptionsOpen) {
        ThreadPool.QueueUserWorkItem(delegate {
          try {
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate OptionsCommand BEGIN");
            if (Thread.CurrentThread.Name == null)
              Thread.CurrentThread.Name = "NewSessionCommand.Invoke.delegate";
            this.KernelForm.Invoke(new ThreadStart(() => { this.Process.ExecuteCommand(new OptionsCommand()); }));
            OdsTrace.Instance.WriteInfo("NewSessionCommand.Invoke.delegate OptionsCommand END (succeess)");

          } catch {
            OdsTrace.Instance.WriteError("NewSessionCommand.Invoke.delegate OptionsCommand END (FAIL)");
            throw;
          }
        });
      }
    }
  }

  #region DropOnXSharedFolder
  /// <summary>
  /// Invoke only records the backup folder path; deriving commands then call MaybeOpenBackUpDialog
  /// and may override OpenBackUpFolder.
  /// </summary>
  internal abstract class MoveBackUpSharedFiles : CommandBase {
    
    private BackUpDataFoundDialog _backUpDataFoundDlg;
   
    protected List<string> BackUpFiles = new List<string>();
    /// <summary>
    /// Wildcard patterns passed to Directory.GetFiles.
    /// </summary>
    protected string[] SharedFileTypeFilters = { "*.gnd", "*.OTOset" };
    protected string BackUpDir;
    protected bool UseBackUp;

    /// <summary>
    /// Needs the dialog created by MaybeOpenBackUpDialog; it is closed before any file is moved.
    /// </summary>
    protected void MoveBackUpFiles() {
      this._backUpDataFoundDlg.Close();

      foreach (string file in this.BackUpFiles) {
        string fileName = Path.GetFileName(file);
        DirectoryInfo origDir = new DirectoryInfo(Path.GetDirectoryName(file));

        string backUsDirName;
        // The comparison ignores case. A file directly in the backup root goes to the shared root.
        // A file in a subfolder goes to a subfolder of the same name under the shared folder,
        // created if needed; for example, Backup\A\x.gnd moves to Shared\A\x.gnd.
        if (string.Compare(origDir.FullName, this.Service.MeasurementData.BackUpSharedFolderFilePath, true) != 0) {
          backUsDirName = Path.Combine(this.Service.MeasurementData.SharedFolderFilePath, origDir.Name);
          if (!Directory.Exists(backUsDirName)) {
            Directory.CreateDirectory(backUsDirName);
          }
        } else {
          backUsDirName = this.Service.MeasurementData.SharedFolderFilePath;
        }

        try {
          // With AllDialogs the shell shows progress and overwrite prompts; cancelling raises
          // OperationCanceledException, which is ignored.
          Microsoft.VisualBasic.FileIO.FileSystem.MoveFile(file, Path.Combine(backUsDirName, fileName), Microsoft.VisualBasic.FileIO.UIOption.AllDialogs);
        } catch (DirectoryNotFoundException e) {
          ExceptionHandler.ShowWarningDialog(e.Message, MessageBoxButtons.OK);
          return;
        } catch (FileNotFoundException e) {
          //File move didn't succeed, it probably is opened
          ExceptionHandler.ShowWarningDialog(e.Message, MessageBoxButtons.OK);
        } catch (OperationCanceledException) {
          //process aborted by user
        } catch (Exception e) {
          ExceptionHandler.ShowExceptionDialog(e);
        }
      }
    }

    protected virtual void OpenBackUpFolder(object sender, EventArgs e) {
      this._backUpDataFoundDlg.Close();
    }

    /// <summary>
    /// Searches the backup root and its immediate subfolders only, one level deep, for each
    /// pattern. Every match is appended to BackUpFiles, and the dialog is shown modally over the
    /// kernel form only if something was found.
    /// </summary>
    protected void MaybeOpenBackUpDialog() {
      bool foundFile = false;
      if (Directory.Exists(this.BackUpDir)) {
        foreach (string type in this.SharedFileTypeFilters) {
          if (AddBackUpFiles(this.BackUpDir, type)) {
            foundFile = true;
          }

          if (AddFilesInSubFolders(this.BackUpDir, type)) {
            foundFile = true;
          }
        }
      }

      if (foundFile) {
        this._backUpDataFoundDlg = new BackUpDataFoundDialog {Path = this.BackUpDir};
        this._backUpDataFoundDlg.MoveAndOpen += this.backUpDataFoundDlg_MoveAndOpen;
        this._backUpDataFoundDlg.OpenBackUpFolder += this.OpenBackUpFolder;
        this._backUpDataFoundDlg.ShowDialog(this.KernelForm);
      }
    }

    private void backUpDataFoundDlg_MoveAndOpen(object sender, EventArgs e) {
      this.MoveBackUpFiles();
    }

    private bool AddFilesInSubFolders(string path, string ftype) {
      var sFound = false;
      foreach (string subdir in Directory.GetDirectories(path)) {
        // The OR keeps the result true once any subfolder had a match while still scanning the
        // rest.
        sFound |= AddBackUpFiles(subdir, ftype);
      }
      return sFound;
    }

    private bool AddBackUpFiles(string directory, string fileType) {
      var sFound = false;
      foreach (string fileName in Directory.GetFiles(directory, fileType)) {
        this.BackUpFiles.Add(fileName);
        sFound = true;
      }
      return sFound;
    }

    public override void Invoke() {
      this.BackUpDir = this.Service.MeasurementData.BackUpSharedFolderFilePath;
    }
  }

  #endregion
}
