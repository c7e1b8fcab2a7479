using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using BriteMex.MeasureControl;
using BriteMex.Kernel.Adapters.StandaloneAdapter.Properties;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Process;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;
using BriteMex.GuiTools;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Adapters.StandaloneAdapter
{
	/// <summary>
	/// Summary description for ContainerForm.
	/// </summary>
	public sealed class ContainerForm : MeasureForm
	{
		private MainMenu mnuMain;
		private MenuItem mnuFile;
		private MenuItem mnuFileExit;
		private MenuItem menuItem1;
		private StartupPosition _startupPosition;
		private bool _debugClose;

		#region Variables from the systray, relevant to code in this file
		readonly bool _trayEnable;
		private readonly TrayModeType _trayModeType;
		ContextMenuStrip systrayContextMenuStrip;
		ToolStripMenuItem restoreToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		private ToolStripMenuItem hideToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem debugRestoreToolStripMenuItem;
		private ToolStripMenuItem debugHideToolStripMenuItem;
		private ToolStripMenuItem debugCloseToolStripMenuItem;
		private ToolTip toolTip1;
		private bool _fTray;
		private NotifyIcon systrayIcon;
		
		[DllImport("user32.dll", EntryPoint = "SetProcessDPIAware", SetLastError = true)]
		private static extern bool SetProcessDPIAware();
		#endregion

		//Attach to any existing console. Console application SOTF can redirect console output from command line.
		//AllocConsole(): In Systray there is a tray icon and a additional console window. No messagebox are shown.
		//AttachConsole debugging:   No tray icon, no console window. Messageboxes appear.
		[DllImport("kernel32.dll", EntryPoint = "AttachConsole")]
		private static extern bool AttachConsole(int dwProcessId);
		private const int ATTACH_PARENT_PROCESS = -1;

		private readonly string _loadFile;
		private KernelMain _kMain;
		private static string[] ExcludeSerializers = { "ReportBuilder" };

		public ContainerForm()
			: this(Launcher.NA, new string[0])
		{
		}

		public ContainerForm(Launcher launcher, string[] args)
		{
			// OTOconfig file gets imported...
			if (args.Length == 1 && args[0].ToLower().EndsWith(".otoconfig"))
			{
				// The import runs only when the single argument ends in .otoconfig, in any letter
				// case, and the program then ends without showing a window.
				if (File.Exists(args[0]))
				{
					ConfigExport.Import(args[0], true);
					Environment.Exit(1); // exit with error -> nothing is shown!
					return;
				}

				// This attaches to the console of the launching process so the message reaches the
				// command prompt.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
					AttachConsole(ATTACH_PARENT_PROCESS);
				// Show error message in console window
				Console.WriteLine("ZalriVio configuration file not found!", (object)args[0]);

				Environment.Exit(-1);
				return;
			}

			// Migrate personal settings
			UserFolderHealth.MigratePersonalSettings();

			// Initialize tracing as soon as possible primarily for OtoCliConverter
			// but also ICF
			OdsTrace.Instance.JalvetroLevel = OptionsPersister.PeekLoggingTraceLevel();

			// system dpi scaling fix (user32, Windows only)
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
				SetProcessDPIAware();

			// This pairs with ResumeLayout at the end of the constructor. The early exits above
			// end the process before layout starts.
			SuspendLayout();

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Add ZalriVio branding to the form header
			Text = Text + InstalledInfo.EvaluationString;
			// End branding

			// Check DPI settings
			checkDpiSettings();

			// Setup icon
			Icon = new Icon(typeof(ContainerForm), "res.gn_program_icon.ico");

			bool fTray = false;
			bool trayEnable = false;
			// Switches match by substring anywhere in an argument. /AuditBase implies both tray
			// switches and selects ChargeIt mode.
			foreach (var arg in args)
			{
				trayEnable |= arg.Contains("/TrayEnable");
				fTray |= arg.Contains("/StartInTray");
				if (arg.Contains("/AuditBase"))
				{
					_trayModeType = TrayModeType.ChargeIt;
					trayEnable = true;
					fTray = true;
				}
			}
			_trayEnable = trayEnable;

			if (trayEnable)
			{
				// Create system tray icon.
				systrayIcon = new NotifyIcon(this.components);
				systrayIcon.Icon = Icon;
				systrayIcon.Text = Resource.SystrayZalriVio;
				systrayIcon.ContextMenuStrip = systrayContextMenuStrip;
				systrayIcon.DoubleClick += systemTrayIcon_DoubleClick;
				toolStripSeparator1.Visible = false;
				debugCloseToolStripMenuItem.Visible = false;
				debugHideToolStripMenuItem.Visible = false;
				debugRestoreToolStripMenuItem.Visible = false;
				systrayIcon.Visible = true;
			}
			else
			{
				// Transform string[] to string
				_loadFile = String.Join(" ", args).Trim();
			}
			// End add system tray

			try
			{
				// LoadKernel reads _loadFile, so the file name must be set before this call.
				LoadKernel(launcher, trayEnable, _trayModeType);

				var resources = new ResourceManager(typeof(ContainerForm));
				mnuFileExit.Text = resources.GetString("mnuFileExit.Text");
				mnuFile.Text = resources.GetString("mnuFile.Text");

				TrayControlSingleton.Instance.VisibleTrayDelegate = SetTray;
				TrayControlSingleton.Instance.ContainerForm = this;
				// Starting hidden needs a default file. The merged menu is built by hand here
				// because a hidden form never gets the kernel's Activate.
				if (fTray && _kMain.DoesDefaultFileExist)
				{
					_kMain.UpdateKernelFormMenu();
					kMain_Activate(this, null);
					TrayControlSingleton.Instance.Tray = true;
				}

				// Without a default file there is nothing to run in tray, so the window is shown.
				if (trayEnable)
					if (!_kMain.DoesDefaultFileExist)
						TrayControlSingleton.Instance.Tray = false;
			}
			catch (ZalriVioAlreadyRunningException)
			{
				// _kMain is still null if the KernelMain constructor itself threw.
				if (_kMain != null)
				{
					_kMain.Dispose();
				}

				Environment.Exit(1);
			}
			catch (OperationCanceledException)
			{
				//This happens when Open File Dialog closes with cancel
				Environment.Exit(0);
			}
			catch (Exception e)
			{
				ExceptionHandler.ShowExceptionDialog(e);
				Environment.Exit(1);
			}
			ResumeLayout(true); //Must be true to so that MeasureForm size is initialized,  otherwise the scale control will only work the first time
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			// we need a one time call after all constructors finished
			if (initialized == false)
			{
				// ScaleControl runs during construction and scaling, so the startup position is
				// applied once, after the form has its scaled size.
				initialized = true;
				_startupPosition = new StartupPosition(this, false);
				_startupPosition.SetStartupPosition();
			}
		}

		private bool initialized = false;

		protected override void OnGotFocus(EventArgs e)
		{
			// Focus is handed to the kernel control, and the base handler is not called.
			if (_kMain != null)
			{
				_kMain.Focus();
			}
		}

		/// <summary>
		/// This method is called after the form is closed.
		/// The true closing method gets called when the last window is closed, not before a modal dialog gets called.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Override close to do tray:
			if (_trayEnable && _trayModeType == TrayModeType.ChargeIt && !_debugClose)
				if (_kMain != null)
				{
					// In ChargeIt tray mode, closing a visible window is cancelled and becomes a
					// tray request. Returning early also skips base.OnClosing, so the Closing
					// handler and CanExit are not consulted.
					if (!_kMain.RunningMode.CurrentTrayMode)
					{
						e.Cancel = true;
						TrayControlSingleton.Instance.RequestTrayMode(true);
						return;
					}
				}
			base.OnClosing(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Whenever visibility disagrees with the tray flag it is forced back: while in tray a
			// Show is undone, and outside tray a Hide is undone. Setting Visible here raises
			// VisibleChanged again, and that second pass reaches the base call.
			if (base.Visible == _fTray)
			{
				base.Visible = !_fTray;
			}
			else
			{
				base.OnVisibleChanged(e);
			}

		}

		#region Code - Menu and system tray

		private void menuItem2_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TrayControlSingleton.Instance.RequestTrayMode(false);
		}

		private void hideToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TrayControlSingleton.Instance.RequestTrayMode(true);
		}

		static private void systemTrayIcon_DoubleClick(object sender, EventArgs e)
		{
			TrayControlSingleton.Instance.RequestTrayMode(false);
		}

		private void debugRestoreToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetTray(false);
		}

		private void debugHideToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetTray(true);
		}

		private void debugCloseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The flag lets OnClosing skip the ChargeIt redirect to tray. Close raises Closing
			// synchronously, so resetting right after makes later closes go to tray again.
			_debugClose = true;
			Close();
			_debugClose = false;
		}

		# endregion

		/// <summary>
		/// Called when user is trying to exit.
		/// </summary>
		private void ContainerForm_Closing(object sender, CancelEventArgs e)
		{
			if (_kMain != null)
			{
				// The kernel can veto the exit, for example to keep unsaved work.
				e.Cancel = !_kMain.CanExit();
			}
		}

		/// <summary>
		/// Checks the system's DPI scaling:
		/// 1024x768 is highest resolution supported
		/// </summary>
		private void checkDpiSettings()
		{
			// windows/system default, used as reference
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;

			Rectangle currentRes = Screen.PrimaryScreen.Bounds;

			// Effective resolution is measured in 96-DPI pixels. For example, 1366x768 at 120 DPI
			// gives 1366 / 1.25 = 1092.8 by 768 / 1.25 = 614.4, which fails the height check.
			float currentEffectiveHorizontalRes = currentRes.Width / (CurrentAutoScaleDimensions.Width / 96.0f);
			float currentEffectiveVerticalRes = currentRes.Height / (CurrentAutoScaleDimensions.Height / 96.0f);

			if (currentEffectiveHorizontalRes < 1024 ||
				currentEffectiveVerticalRes < 720)
			{
				OdsTrace.Instance.WriteError("ZalriVio only supports an effective resolution of 1024x768 " +
					String.Format("current is {0}x{1}. DPI: {2} Res: {3}x{4}",
							currentEffectiveHorizontalRes, currentEffectiveVerticalRes,
							CurrentAutoScaleDimensions.Width,
							currentRes.Width, currentRes.Height));

				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					// Yes starts DpiScaling.exe and quits, Cancel quits, and No continues at the
					// low resolution.
					var result = ExceptionHandler.ShowWarningDialog(Resource.lowResolutionWarning, this, MessageBoxButtons.YesNoCancel);

					if (result == DialogResult.Yes)
					{
						var process = new Process();
						var startInfo = new ProcessStartInfo();

						startInfo.FileName = "DpiScaling.exe";
						process.StartInfo = startInfo;
						process.Start();
						Environment.Exit(1);
					}
					else if (result == DialogResult.Cancel)
					{
						Environment.Exit(1);
					}
				}
				else
				{
					OdsTrace.Instance.WriteError("ZalriVio only supports System.Environment.OSVersion.Platform == PlatformID.Win32NT");
				}
			}
		}

		/// <summary>
		/// Show ZalriVio:
		/// Called directly from Systray.cs to show ZalriVio.
		/// </summary>
		private void SetTray(bool tray)
		{
			OdsTrace.Instance.WriteVerbose("ContainerForm.SetTray method says hello");
			// systrayIcon exists only when /TrayEnable or /AuditBase was given, so this guard also
			// keeps SetTray from touching a null icon.
			if (!_trayEnable)
			{
				OdsTrace.Instance.WriteWarning("Ignore SetTray - not enabled by commandline switch");
				return;
			}

			_fTray = tray;
			if (tray)
			{
				systrayIcon.Visible = true;
				Hide();
			}
			else
			{
				if (WindowState == FormWindowState.Minimized)
				{
					WindowState = FormWindowState.Normal;

				}
				ShowWithThreadingHandled();
			}
		}

		/// <summary>
		/// Handles cross-thread aspects of showing ZalriVio.  From an item on the systray, on a different thread than ZalriVio main thread, you cannot set item properties 
		/// Solution is incite the main thread so it handles the display change
		/// </summary>
		private void ShowWithThreadingHandled()
		{
			if (InvokeRequired)
			{
				// Invoke blocks until the UI thread has shown the form.
				Invoke(new MethodInvoker(this.Show));
			}
			else
			{
				this.Show();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContainerForm));
			this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.systrayContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.restoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.debugRestoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.debugHideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.debugCloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.systrayContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.mnuFileExit});
			this.mnuFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuFile, "mnuFile");
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MergeOrder = 9998;
			this.menuItem1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 1;
			this.mnuFileExit.MergeOrder = 9999;
			this.mnuFileExit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			resources.ApplyResources(this.mnuFileExit, "mnuFileExit");
			this.mnuFileExit.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// systrayContextMenuStrip
			// 
			this.systrayContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.restoreToolStripMenuItem,
            this.hideToolStripMenuItem,
            this.toolStripSeparator1,
            this.debugRestoreToolStripMenuItem,
            this.debugHideToolStripMenuItem,
            this.debugCloseToolStripMenuItem});
			this.systrayContextMenuStrip.Name = "contextMenuStrip1";
			resources.ApplyResources(this.systrayContextMenuStrip, "contextMenuStrip1");
			// 
			// restoreToolStripMenuItem
			// 
			this.restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
			resources.ApplyResources(this.restoreToolStripMenuItem, "restoreToolStripMenuItem");
			this.restoreToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
			// 
			// hideToolStripMenuItem
			// 
			this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
			resources.ApplyResources(this.hideToolStripMenuItem, "hideToolStripMenuItem");
			this.hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// debugRestoreToolStripMenuItem
			// 
			this.debugRestoreToolStripMenuItem.Name = "debugRestoreToolStripMenuItem";
			resources.ApplyResources(this.debugRestoreToolStripMenuItem, "debugRestoreToolStripMenuItem");
			this.debugRestoreToolStripMenuItem.Click += new System.EventHandler(this.debugRestoreToolStripMenuItem_Click);
			// 
			// debugHideToolStripMenuItem
			// 
			this.debugHideToolStripMenuItem.Name = "debugHideToolStripMenuItem";
			resources.ApplyResources(this.debugHideToolStripMenuItem, "debugHideToolStripMenuItem");
			this.debugHideToolStripMenuItem.Click += new System.EventHandler(this.debugHideToolStripMenuItem_Click);
			// 
			// debugCloseToolStripMenuItem
			// 
			this.debugCloseToolStripMenuItem.Name = "debugCloseToolStripMenuItem";
			resources.ApplyResources(this.debugCloseToolStripMenuItem, "debugCloseToolStripMenuItem");
			this.debugCloseToolStripMenuItem.Click += new System.EventHandler(this.debugCloseToolStripMenuItem_Click);
			// 
			// ContainerForm
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "ContainerForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ContainerForm_Closing);
			this.systrayContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			RunZalriVio(Launcher.NA, args);
		}

		/// <summary>
		/// ZalriVio entry point
		/// </summary>
		public static void RunZalriVio(Launcher launcher, string[] args)
		{
			bool trialExpired = false;
			// Trial period version handling
			if (!ReleaseInfo.ReleaseVersion)
			{
				// Checking if trial period is expired
				if (System.DateTime.Compare(DateTime.Now.Date, ReleaseInfo.TrialExpirationDate) > 0)
				{
					trialExpired = true;
					MessageBox.Show(string.Format(Resource.TrialPeriodExpired,
								ReleaseInfo.TrialExpirationDate.ToShortDateString()), Resource.SystrayZalriVio);
				}
			}
			if (!trialExpired && !ReleaseInfo.ReleaseVersion)
			{
				// Checking if trial period is not running soon
				if (System.DateTime.Compare(DateTime.Now.Date, ReleaseInfo.TrialExpirationDate.AddDays(-15)) > 0)
				{
					int daysLeft = (ReleaseInfo.TrialExpirationDate - DateTime.Now.Date).Days;

					if (System.DateTime.Compare(DateTime.Now.Date, ReleaseInfo.TrialExpirationDate) == 0)
					{
						MessageBox.Show(Resource.TrialPeriodExpiresToday, Resource.SystrayZalriVio);
					}
					else
						//Trial period should be indicated only once
						if (Settings.Default.RemainingTrialPeriod != daysLeft)
					{
						Settings.Default.RemainingTrialPeriod = daysLeft;
						Settings.Default.Save();
						MessageBox.Show(string.Format(Resource.TrialPeriodExpires, daysLeft), Resource.SystrayZalriVio);
					}
				}
			}
			if(!trialExpired)
			{
				// The exception mode must be set before any control is created. All handlers are
				// attached before the form builds KernelMain, which may need the remoted
				// assemblies.
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
				Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
				AppDomain.CurrentDomain.AssemblyResolve += HandleRemoting;
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				System.Windows.Forms.Application.DoEvents();
				System.Windows.Forms.Application.Run(new ContainerForm(launcher, args));
			}
		}

		static private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			try
			{
				if (args.LoadedAssembly.Location.Contains(Path.GetTempPath()))
				{
					if (args.LoadedAssembly.FullName.Contains("WpfXamlDiagnosticsTap"))
					{
						return;
					}
					else if (args.LoadedAssembly.FullName.Contains("Microsoft.VisualStudio.DesignTools.WpfTap"))
					{
						return;
					}
				}
			}
			catch (NotSupportedException)
			{
				// must not be a physical module
			}
		}

		/// <summary>
		/// Get unqualified name out of a string that could be a fully qualified assembly name
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		static string GetUnqualifiedNameFrom(string s)
		{
			int commaLocation = s.IndexOf(",");
			if (commaLocation >= 0)
				return s.Substring(0, commaLocation);
			return "";
		}

		/// <summary>
		/// Get path name out of a string that contains path name and ZalriVio.exe 
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		static string GetPathNameWithoutZalriVioExe(string s)
		{
			int commasaZalriVioDotExe = s.IndexOf("ZalriVio.exe");
			if (commasaZalriVioDotExe >= 0)
				return s.Substring(0, commasaZalriVioDotExe);
			return "";
		}

		/// <summary>
		/// MEASURE XSD changed.  Need to generate new serialization dlls.  
		/// In the mean time, must catch resource lookup miss and load a the file from disk.  Else binaries won't install.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		static string GetNameWithoutDotResources(string s)
		{
			int commaLocation = s.IndexOf(".resources");
			if (commaLocation >= 0)
				return s.Substring(0, commaLocation);
			return "";
		}

		/// <summary>
		/// Load a remoted kernel
		/// </summary>
		static private Assembly HandleRemoting(object sender, ResolveEventArgs args)
		{
			var remotedDlls = new List<string>() { "BriteMex.Kernel.RemoteAud", "BriteMex.Kernel.RemoteKernel", "BriteMex.Kernel.RemoteREM" };
			var unqualifiedAssemblyNameInArgs = GetUnqualifiedNameFrom(args.Name);
			if (remotedDlls.Contains(unqualifiedAssemblyNameInArgs))
			{
				// With a single argument, Path.Combine returns the concatenation unchanged, so
				// this relies on BaseDirectory ending in a separator.
				var thePath = Path.Combine(InstalledInfo.BaseDirectory + unqualifiedAssemblyNameInArgs + ".dll");

				var assembly = Assembly.LoadFrom(thePath);
				OdsTrace.Instance.WriteVerbose("HandleRemoting says: Loading an assembly with the path name " + thePath);
				return assembly;
			}
			// Returning null leaves the name to other resolvers, or lets the load fail.
			return null;
		}

		/// <summary>
		/// Log missing serializers on debugging
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <returns></returns>
		private static Boolean RaiseAssemblyResolveWarning(String assemblyName)
		{
			// Only XmlSerializers lookups are reported, and names listed in ExcludeSerializers are
			// skipped.
			if (assemblyName.Contains("XmlSerializers") == false)
				return false;

			foreach (String exclude in ExcludeSerializers)
				if (assemblyName.Contains(exclude) == true)
					return false;

			return true;
		}

		/// <summary>
		/// A quick hook of AssemblyResolve.  Log generation of missing serializers on debugging
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		private static Assembly AssemblyResolve_Debug(object sender, ResolveEventArgs args)
		{
			if (RaiseAssemblyResolveWarning(args.Name) == true)
				OdsTrace.Instance.WriteWarning("Performance issue: No Pregenerated Serializer found for '" + args.Name + "'");
			// This only logs and never supplies an assembly.
			return null;
		}

		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ExceptionHandler.ShowExceptionDialog(e.Exception);
		}

		static void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Marking the exception handled keeps the dispatcher running after the dialog.
			e.Handled = true;
			ExceptionHandler.ShowExceptionDialog(e.Exception);
		}

		private void kMain_Deactivate(object sender, EventArgs e)
		{
			var oldMenu = this.Menu;
			var newMenu = this.mnuMain.CloneMenu();
			newMenu.MergeMenu(
				_kMain.KernelMenuDeactive);
			this.Menu = newMenu;
			if (oldMenu != null)
			{
				oldMenu.Dispose();
			}
		}

		/// <summary>
		/// Load UI Kernel component into interface. Puts result into kMain
		/// </summary>
		/// <param name="launcher"></param>
		/// <param name="trayEnable"></param>
		/// <param name="trayModeType"></param>
		private void LoadKernel(Launcher launcher, bool trayEnable, TrayModeType trayModeType)
		{
			this.SuspendLayout();
			_kMain = new KernelMain(launcher, trayEnable, trayModeType);
			if (_loadFile != null)
				_kMain.Open(_loadFile);

			_kMain.Activate += new System.EventHandler(this.kMain_Activate);
			_kMain.Deactivate += new System.EventHandler(this.kMain_Deactivate);
			_kMain.Dock = DockStyle.Fill;
			this.Controls.Add(_kMain);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void kMain_Activate(object sender, EventArgs e)
		{
			var oldMenu = this.Menu;
			var newMenu = this.mnuMain.CloneMenu();
			// Kernel items merge into File by MergeItems. MergeOrder 9998 and 9999 keep menuItem1
			// and Exit after the kernel's entries.
			newMenu.MergeMenu(_kMain.KernelMenu);
			if (newMenu.MenuItems.Count > 0)
			{
				// Only the first top-level menu is pruned.
				FormsUtil.PossiblyPrune(newMenu.MenuItems[0].MenuItems);
			}
			// The new menu is attached before the old one is disposed, so the form never holds a
			// disposed menu.
			this.Menu = newMenu;
			if (oldMenu != null)
			{
				oldMenu.Dispose();
			}
		}
	}
}
