/*
 * Hosts a kernel `Process` inside a Windows Forms control, with one small subclass per module that
 * fixes the launcher, module id, tray settings and launching data types passed to
 * `KernelMainBase`. The base constructor raises the thread pool minimum, sets an icon background
 * for the Noah launcher and runs `Startup`. `Startup` records its arguments, hooks the
 * unhandled-exception handler, checks for other sessions by process name and then creates the
 * `Process`. When the window handle is created, `Initialize` shows either an error control or the
 * kernel control, in a host form or directly in this control. An import request tears the
 * `Process` down, imports the settings and rebuilds it from the stored startup parameters and the
 * previous running mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.License;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using BriteMex.Kernel.Data.NoahBase;
using System.Globalization;
using System.Resources;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Binds the base to the Noah launcher with module id 9655, no tray, and IM3 and IM4 as the
    /// launching data types; the sibling classes below differ only in module id and data type list.
    /// </summary>
    public class KernelMainImm : KernelMainBase
    {
        public KernelMainImm()
            : base(Launcher.Noah, 9655, false, TrayModeType.None, new List<DataType>() { DataType.IM3, DataType.IM4 })
        {
        }
    }

    public class KernelMainAud : KernelMainBase
    {
        public KernelMainAud()
            : base(Launcher.Noah, 9653, false, TrayModeType.None, new List<DataType>() { DataType.AUD })
        {
        }
    }

    public class KernelMainOae : KernelMainBase
    {
        public KernelMainOae()
            : base(Launcher.Noah, 9658, false, TrayModeType.None, new List<DataType>() { DataType.DPOAE, DataType.SFOAE, DataType.DPT_DPOAE, DataType.DPT_SFOAE, DataType.DPM_SFOAE, DataType.DPM_DPOAE, DataType.PEG_DPOAE, DataType.PEG_SFOAE, DataType.PEG_DPT_DPOAE, DataType.PEG_DPT_SFOAE })
        {
        }
    }

    public class KernelMainHit : KernelMainBase
    {
        public KernelMainHit()
            : base(Launcher.Noah, 9656, false, TrayModeType.None, new List<DataType>() { DataType.HIT, DataType.OPWIN })
        {
        }
    }

	public class KernelMainCam : KernelMainBase
	{
		public KernelMainCam()
			: base(Launcher.Noah, 9657, false, TrayModeType.None, new List<DataType>() { DataType.CAMREAD, DataType.CAMMEASURE})
		{
		}
	}
	
    public class KernelMainVsm : KernelMainBase
    {
        public KernelMainVsm()
            : base(Launcher.Noah, 9652, false, TrayModeType.None, new List<DataType>() { DataType.VSM, DataType.VSM_FOLDER })
        {
        }
    }

    public class KernelMainRem : KernelMainBase
    {
        public KernelMainRem()
            : base(Launcher.Noah, 9654, false, TrayModeType.None, new List<DataType>() { DataType.REM, DataType.REM_WM })
        {
        }
    }

    /// <summary>
    /// Passes null launching data types and shares module id 9651 with `KernelMain`.
    /// </summary>
    public class KernelMainSuite : KernelMainBase
    {
        public KernelMainSuite() : base(Launcher.Noah, 9651, false, TrayModeType.None, null)
        {
        }
    }

    /// <summary>
    /// Lets the caller choose launcher and tray settings; the `Guid` attribute fixes the class
    /// identifier seen through COM interop.
    /// </summary>
    [Guid("968E2492-DD16-4f77-9CBE-2D1FF537C8D5")]
    public class KernelMain : KernelMainBase
    {
        public KernelMain(Launcher launcher, bool trayEnable, TrayModeType trayModeType)
            : base(launcher, 9651, trayEnable, trayModeType, null)
        {
        }
    }

    public abstract class KernelMainBase : Control
    {
        /// <summary>
        /// Occurs when the notification host engine is beeing activated.
        /// </summary>
        public new event EventHandler Activate;

        /// <summary>
        /// Occurs when the notification host engine is beeing deactivated.
        /// </summary>
        public new event EventHandler Deactivate;
        /// <summary>
        /// Reads the running mode from the `ServiceInterface` singleton rather than from the
        /// `process` field, returning null when no instance exists; the cast assumes that instance
        /// is a `NotificationEngine`.
        /// </summary>
        public IRunningMode RunningMode
        {
            get
            {
                return ServiceInterface.Instance == null ? null : ((NotificationEngine) ServiceInterface.Instance).RunningMode;
            }
        }
        /// <summary>
        /// Stays null when `Startup` returns early on a duplicate session, and is set to null after
        /// disposal and while an import rebuilds it; most members check for null first.
        /// </summary>
        private Process process;
        /// <summary>
        /// Non-empty only after a duplicate session was found and registration succeeded;
        /// `Initialize` then shows an `ErrorCtl` with this text.
        /// </summary>
        private string NoahError = string.Empty;
        /// <summary>
        /// Holds the import arguments between the `ImportSettings` event and the deferred
        /// `ImportSettingsImpl` call.
        /// </summary>
        private string importSettingsFile;
        private bool importOptionalValues;
        /// <summary>
        /// Filled by `Startup` so that `ImportSettingsImpl` can construct an identical `Process`
        /// later.
        /// </summary>
        private StartupParams startupParams;
        /// <summary>
        /// Host form created by `Initialize` only for the Wec main version; it is disposed before
        /// an import.
        /// </summary>
        private Form noahForm;
        private StartupPosition startupPosition;

        protected KernelMainBase(Launcher launcher, int moduleId, bool trayEnable,TrayModeType trayModeType, List<DataType> launchingDataTypes)
        {
            // Change processing priority of ThreadPool so that inquiries of Ark are required for processing of screen.
			int minWorkerThreads, minIocpThreads;
			// Only the IOCP minimum is read, so it can be passed back unchanged while the worker
			// minimum is raised to 50.
			ThreadPool.GetMinThreads(out minWorkerThreads, out minIocpThreads);
            ThreadPool.SetMinThreads(50, minIocpThreads);

            if (launcher == Launcher.Noah)
            {
                BackColor = Color.White;
                // Asking for a 1×1 size makes the `Icon` constructor pick the closest, i.e.
                // smallest, image in the embedded icon.
                var myIcon = new Icon(new Icon(GetType(), "res.gn_program_icon.ico"), 1, 1);
                BackgroundImageLayout = ImageLayout.Center;
                BackgroundImage = myIcon.ToBitmap();
            }

            // Runs inside the constructor, so `process` (or `NoahError`) is set before
            // `OnHandleCreated` calls `Initialize`.
            Startup(launcher, moduleId, trayEnable, trayModeType, launchingDataTypes);
        }

        private void Startup(Launcher launcher, int moduleId, bool trayEnable, TrayModeType trayModeType, List<DataType> launchingDataTypes)
        {
            // store parameters so that KernelMain can be restarted
            startupParams.launcher = launcher;
            startupParams.moduleId = moduleId;
            startupParams.trayEnable = trayEnable;
            startupParams.trayModeType = trayModeType;
            startupParams.launchingDataTypes = launchingDataTypes;

            // Attached per instance and detached again in `Dispose`.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Checking for other open ZalriVio sessions
            if (System.Diagnostics.Process.GetProcessesByName("ZalriVio", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("OTO4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("AUD4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("IMM4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("REM4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("CAM4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("VSM4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("HIT4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("OAE4OMS", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("OTO4OMS4", Environment.MachineName).Length +
                System.Diagnostics.Process.GetProcessesByName("OTO4OTObase", Environment.MachineName).Length > 1)
            {
                // The process counts itself when its name is in this list, so a total above one
                // means at least one other session, e.g. one running ZalriVio plus this one gives
                // 2.
                var version = RegisterWithNoah(moduleId);
                if (version != NoahMainVersion.None)
                {
                    // Returning here leaves `process` null, so `Initialize` takes its non-Wec
                    // branch and adds only the `ErrorCtl`.
                    NoahError = ResourceStrings.ModuleDublicateText;
                    return;
				}
                else
                {
                    // With no host answering registration, the UI culture comes from the persisted
                    // options so the warning is shown in the configured language.
                    OptionsPersister options = new OptionsPersister();
                    
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(options.Options.Language);
                    MessageBox.Show(ResourceStrings.ModuleDublicateText, ResourceStrings.WindowNameWarning,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Throwing from here makes the constructor fail, so no control instance is
                    // produced.
                    throw new ZalriVioAlreadyRunningException();
                }


            }

            TabStop = false;
            Text = "KernelMain";
            TabStop = false;
            SetStyle(ControlStyles.Selectable, false);
            // The null argument is the running mode slot that `ImportSettingsImpl` fills with the
            // previous mode when rebuilding.
            process = new Process(launcher, moduleId, trayEnable, trayModeType, launchingDataTypes, null, false);

            process.ImportSettings += process_ImportSettings;
            process.DoClose += process_DoClose;
            // When no default file exists, the process form is added right away and the tray is
            // switched to full screen without waiting for `Initialize`.
            if (!DoesDefaultFileExist)
            {
                if (!Controls.Contains(process.Form)) Controls.Add(process.Form);
                TrayControlSingleton.Instance.SetTrayWithoutSideEffects(false);
                TrayControlSingleton.Instance.ShowFullScreen();
            }
        }

        private void process_ImportSettings(object sender, Plugin.EventArgs<string, bool> e)
        {
            importSettingsFile = e.Value;
            importOptionalValues = e.Value1;
            // Deferred with `BeginInvoke` because `ImportSettingsImpl` disposes the process that
            // is still raising this event; the work runs later on this control's thread.
            BeginInvoke((MethodInvoker)(ImportSettingsImpl));
        }

        private void ImportSettingsImpl()
        {
            OdsTrace.Instance.WriteInfo("Starting Import - Closing Process");
            // Captured before disposal so the rebuilt process continues in the same running mode.
            IRunningMode runningMode = ((NotificationEngine)process.Service).RunningMode;
            process.Dispose();
            process = null;


            // Plugins, child controls and the host form are all released, and a collection is
            // forced, before the import touches the configuration.
            PluginLoader.ClearPlugins();
            
            Controls.Clear();
            if (noahForm != null && !noahForm.IsDisposed) noahForm.Dispose();
            
            GC.Collect();
            try
            {
                // An import failure is shown and traced, but the rebuild below still runs with
                // whatever settings are then in place.
                ConfigExport.Import(importSettingsFile, importOptionalValues);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowWarningDialog(string.Format(ResourceStrings.ImportFailed, ex.Message), MessageBoxButtons.OK);
                OdsTrace.Instance.TraceException(ex);
            }
            OdsTrace.Instance.OpenLog();

            // Rebuilt from `startupParams`, so the module identity matches the first startup.
            process = new Process(startupParams.launcher, startupParams.moduleId, startupParams.trayEnable, startupParams.trayModeType, startupParams.launchingDataTypes, runningMode, false);

            process.ImportSettings += process_ImportSettings;
            process.DoClose += process_DoClose;
            // Set directly on the new process, bypassing this class's `InPlaceMenuCreated` setter
            // and its placeholder minimization.
            process.InPlaceMenuCreated = true;
            OdsTrace.Instance.WriteInfo("Import Finished - Starting initializing");
            // Rebuilds the visible control tree and re-subscribes the activation events on the new
            // process.
            Initialize();
           
            OdsTrace.Instance.OpenLog();
        }

        private void process_DoClose(object sender, EventArgs e)
        {
            // Closing is queued to the UI thread; if the top-level control is not a `Form`,
            // nothing is closed.
            BeginInvoke((MethodInvoker)(() =>
            {
                var parentForm = TopLevelControl as Form;
                if (parentForm != null) parentForm.Close();
            }));
        }

        public bool DoesDefaultFileExist
        {
            get { return process.Service.DoesDefaultFileExist; }
        }

        /// <summary>
        /// Returns false without a process; the cast assumes the kernel control is a `KernelForm`.
        /// </summary>
        public bool UpdateKernelFormMenu()
        {
            if (process == null)
                return false;
            return ((KernelForm) process.KernelControl).UpdateMenu();
        }

        /// <summary>
        /// Make sure that a minimal running instance is available as soon as possible
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Called before the base handler so the child controls exist by the time
            // `HandleCreated` subscribers run.
            Initialize();
            base.OnHandleCreated(e);
        }

        private void Initialize()
        {
            Control ctlToShow = NoahError.Length > 0 ? new ErrorCtl(NoahError) : process.KernelControl;

            ctlToShow.Dock = DockStyle.Fill;
            TabStop = true;
            TabIndex = 0;


            // In the Wec version the control is shown in a separate host form: a `NOAH3MainForm`
            // normally, or a `NoahForm` added as a child of this control when running as IMC
            // server.
            if (process != null && ((NotificationEngine)process.Service).RunningMode.NoahMainVersion == NoahMainVersion.Wec)
            {
                if (!((NotificationEngine)process.Service).RunningMode.ImcServer)
                {
                    NOAH3MainForm noahMainForm = new NOAH3MainForm(this, out startupPosition);
                    noahForm = noahMainForm;
                }
                else
                {
                    noahForm = new NoahForm();
                    Controls.Add(noahForm);
                }
                noahForm.Controls.Add(ctlToShow);
                noahForm.Show();
                // Turning off `AutoInstall` stops later control creation from replacing the
                // context installed on the next line for this thread.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                if (!ReleaseInfo.ReleaseVersion)
                {

                    // Only the date parts are compared, so a non-release build still runs on the
                    // expiration day itself and exits with code 1 from the following day.
                    if (DateTime.Compare(DateTime.Now.Date, ReleaseInfo.TrialExpirationDate) > 0)
                    {
                        noahForm.Close();
                        Environment.Exit(1);
                    }

                }
            }
            else
            {
                Controls.Add(ctlToShow);
            }

            // `process` is null on the duplicate-session path, where there are no events to
            // forward.
            if (process != null)
            {
                process.Activate += process_Activate;
                process.Deactivate += process_Deactivate;
            }
        } 

        /// <summary>
        /// Re-raises the process events with this control as sender, so subscribers see
        /// `KernelMainBase` rather than the inner process.
        /// </summary>
        void process_Deactivate(object sender, EventArgs e)
        {
            if (Deactivate != null)
                Deactivate(this, EventArgs.Empty);
        }

        void process_Activate(object sender, EventArgs e)
        {
            if (Activate != null) 
                Activate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both this override and `Dispose` null the field after disposing, so whichever runs
        /// second finds nothing to dispose.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (process != null)
            {
                process.Dispose();
                process = null;
            }

            base.OnHandleDestroyed(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is passed to the process form when there is one; otherwise the control handles
            // it itself.
            if (process != null && process.Form != null)
                process.Form.Focus();
            else
                base.OnGotFocus(e);
        }

        /// <summary>
        /// Both menu properties return null when no process exists.
        /// </summary>
        public Menu KernelMenu
        {
            get
            {

                if (process != null)
                    return process.KernelMenu;
                return null;
            }
        }

        public Menu KernelMenuDeactive
        {
            get
            {
                if (process != null)
                    return process.KernelMenuDeactive;
                return null;
            }
        }

        public bool InPlaceMenuCreated
        {
            set
            {
                // The placeholder is minimized only when the host is a `NOAH3MainForm`; the value
                // is forwarded to the process in either case.
                if (noahForm is NOAH3MainForm && (noahForm is NOAH3MainForm))
                    ((NOAH3MainForm)noahForm).MinimizePlaceholderWindow();

                if (process != null)
                    process.InPlaceMenuCreated = value;
            }
        }

        public void Open(string fileName)
        {
            // Null file names and a missing process are silently ignored.
            if (fileName != null && process != null)
                ((IKernelMain)process).Open(fileName);
        }

// ReSharper disable InconsistentNaming
        private sealed class NativeMethods {
            [DllImport("user32")]
            internal static extern int SetForegroundWindow(IntPtr hwnd);

            private NativeMethods() {
            }
        }

        /// <summary>
        /// A value type, so the assignments in `Startup` write into the field itself.
        /// </summary>
        private struct StartupParams
        {
            internal Launcher launcher;
            internal int moduleId;
            internal bool trayEnable;
            internal TrayModeType trayModeType;
            internal List<DataType> launchingDataTypes;
        }

        public bool CanExit()
        {
            // True when no process exists; otherwise the process decides, with `true` passed
            // through.
            return process == null || process.CanExit(true);
        }

        public bool NoahWheelHandler(int x, int y, int delta) 
        {
            // On the duplicate-session path process is null and the wheel is not handled.
            var kernelForm = process == null ? null : process.Form as KernelForm;
            // Also returns false when the process form is not a `KernelForm`.
            if (kernelForm == null)
                return false;
            return kernelForm.NoahWheelHandler(x, y, delta);
        }

        public bool PreTranslateMessage(IntPtr hwnd, int message, int wParam, int lParam)
        {
            // Forwards the message to the kernel form; false means it was not handled here,
            // including when there is no process or no `KernelForm`.
            var kernelForm = process == null ? null : process.Form as KernelForm;
            if (kernelForm == null)
                return false;
            return kernelForm.PreTranslateMessage(hwnd, message, wParam, lParam);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (process != null)
                {
                    process.Dispose();
                    process = null;
                }
                // A newly created delegate for the same instance method compares equal, so this
                // removes the handler added in `Startup`.
                AppDomain.CurrentDomain.UnhandledException -=
                    new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            }
            base.Dispose(disposing);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception) args.ExceptionObject;
            // Terminating exceptions get a plain message box before the detailed dialog; thread
            // aborts are only logged as warnings.
            if (args.IsTerminating)
            {
                MessageBox.Show(
                    "Unknown error occurred in the ZalriVio. The ZalriVio needs to close down.\r\nPlease notice the next dialog. It may contain valuable information");
                OdsTrace.Instance.WriteError("*** Unhandled exception, Causing Termination ***" + e);
                ExceptionHandler.ShowExceptionDialog(e, true);
            }
            else if (e is ThreadAbortException)
            {
                OdsTrace.Instance.WriteWarning("*** ThreadAbortexception ***" + e);
            }
            else
            {
                // Reporting failures are swallowed so that the handler itself cannot raise another
                // unhandled exception.
                try
                {
                    OdsTrace.Instance.WriteError("*** Unhandled exception ***" + e);
                    ExceptionHandler.ShowExceptionDialog(e, true);
                }
                catch
                {
                }
            }
        }

        private static NoahMainVersion RegisterWithNoah(int moduleId)
        {
            // Registers `moduleId`, narrowed to `short`, and returns the host's main version; on
            // any version other than `None`, the host's LCID also becomes the thread's UI culture.
            var ark = new Ark();
            var registerCommand = new RegisterCommand
            {
                ManufacturerId = 96,
                ModuleId = (short) moduleId
            };
            Ark.Execute(registerCommand);
            NoahMainVersion version = registerCommand.NoahInformation.NoahMainVersion;
            if (version != NoahMainVersion.None)
            {
                var lcidCommand = new GetLcidCommand();
                Ark.Execute(lcidCommand);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lcidCommand.NoahLCID);
            }
            return version;
        }
    }
    /// <summary>
    /// Thrown from `Startup` when another session is running and no host answered registration.
    /// </summary>
    public class ZalriVioAlreadyRunningException : SystemException
    {
        public ZalriVioAlreadyRunningException()
        {
        }
    }
}
