/*
 * Installs and removes a device driver by launching a driver package installer executable from a
 * Driver Installation folder beside the assembly's parent folder, choosing the x64 or x86 copy by
 * IsWow64. Install first runs certutil to add a certificate shipped next to the assembly to the
 * TrustedPublisher store, then runs the package installer; Uninstall runs it with an uninstall
 * switch against the INF file. Each launch goes through CreateProcess, which waits for the child
 * to finish and may throw on a failing exit code. HaltOnError is shared state: Uninstall and
 * UninstallRollback clear it, and nothing sets it back.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace BriteMex.Drivers.CylaTix
{
	public class CylaTix
	{
		private const int ERROR_SUCCESS=0;
		private const int ERROR_NO_MORE_ITEMS=259;
		private const int ERROR_INSTALL_USEREXIT=1602;
		private const int ERROR_INSTALL_FAILURE=1603;
		private const int ERROR_FUNCTION_NOT_CALLED=1626;

		private const int   NORMAL_PRIORITY_CLASS = 0x00000020;
		private const int   CREATE_NO_WINDOW = 0x08000000;

		/// <summary>
		/// Name of the INF file passed to the uninstaller; it is looked up in the assembly's own
		/// directory.
		/// </summary>
		private string infFileName = "STK1160.inf";
		private bool haltOnError = true;

		// Get/Set the system HaltOnError parameter value
		public bool HaltOnError
		{
			get { return haltOnError; }
			set { haltOnError = value; }
		}

		public void Install()
		{
			string certUtilApplicationPath;

			// CodeBase is a URI, so LocalPath turns it into a file-system path; the full file path
			// goes to GetApplicationPath first, and only then is cut down to its directory.
			string dalberioDriverInstallerAssemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
			string applicationPath = GetApplicationPath(dalberioDriverInstallerAssemblyPath);
			dalberioDriverInstallerAssemblyPath = System.IO.Path.GetDirectoryName(dalberioDriverInstallerAssemblyPath);

			// Prefers the system copy of certutil and falls back to one in the Driver Installation
			// folder one level above the assembly directory.
			certUtilApplicationPath = Path.Combine(Environment.SystemDirectory, "certutil.exe");
			if (!File.Exists(certUtilApplicationPath))
			{
				certUtilApplicationPath = Path.GetFullPath(Path.Combine(dalberioDriverInstallerAssemblyPath, @"..\Driver Installation\"));
				certUtilApplicationPath = Path.Combine(certUtilApplicationPath, "certutil.exe");
			}

			string certUtilCommandLine = " -addstore TrustedPublisher \"" + dalberioDriverInstallerAssemblyPath + @"\jalvetro-cert.cer""";
			// The certificate step passes false, so a failing certutil exit code does not stop the
			// driver installation that follows.
			CreateProcess(certUtilApplicationPath, certUtilCommandLine, false);

			string commandLineArgs = @"/SW /SW /SE /SA /PATH """ + dalberioDriverInstallerAssemblyPath + @"""";
			CreateProcess(applicationPath, commandLineArgs, HaltOnError);
		}


		// Rollback when the Install Failed
		public void InstallRollback()
		{
			// Remove the driver when the rollback for install
			Uninstall();
		}

		// Remove/Uninstall the driver
		public void Uninstall()
		{
			// Cleared before the launch and left cleared, so a failing uninstall does not throw,
			// and later calls on this instance do not either.
			HaltOnError = false;

			// Get the path and configure the uninstall command line
			string dalberioDriverInstallerAssemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
			string applicationPath = GetApplicationPath(dalberioDriverInstallerAssemblyPath);
			dalberioDriverInstallerAssemblyPath = Path.GetDirectoryName(dalberioDriverInstallerAssemblyPath);

			string commandLineArgs = @"/S /Q /SA /U """ + dalberioDriverInstallerAssemblyPath + @"\" + infFileName + @"""";
			CreateProcess(applicationPath, commandLineArgs, HaltOnError);
		}


		// Rollback when the Uninstall Failed
		public void UninstallRollback()
		{
			// Cleared first so that a failing reinstall during rollback does not throw.
			HaltOnError = false;

			// Install the driver again when the rollback for uninstall
			Install();
		}

		private string GetApplicationPath(string basePath)
		{
			// For an assembly at <root>\bin\x.dll this yields <root>\bin\..\Driver Installation\,
			// a sibling folder of bin.
			string dalberioDriverInstallerAssemblyDirectoryPath = Path.Combine(Path.GetDirectoryName(basePath), @"..\Driver Installation\");

			if (IsWow64())
			{
				return Path.Combine(dalberioDriverInstallerAssemblyDirectoryPath, @"dpinstx64.exe");
			}
			else
			{
				return Path.Combine(dalberioDriverInstallerAssemblyDirectoryPath, @"dpinstx86.exe");
			}
		}

		private int CreateProcess(string application, string commandLine, bool haltOnError)
		{
			uint exitCode;

			Win32Api.PROCESS_INFORMATION processInfo = new Win32Api.PROCESS_INFORMATION();
			Win32Api.STARTUPINFO startupInfo = new Win32Api.STARTUPINFO();

			Win32Api.SECURITY_ATTRIBUTES processSecurity = new Win32Api.SECURITY_ATTRIBUTES();
			Win32Api.SECURITY_ATTRIBUTES threadSecurity = new Win32Api.SECURITY_ATTRIBUTES();

			processSecurity.nLength = Marshal.SizeOf(processSecurity);
			threadSecurity.nLength = Marshal.SizeOf(threadSecurity);

			// No handles are inherited, the environment and current directory are the caller's,
			// and CREATE_NO_WINDOW keeps the child from opening a console.
			if (Win32Api.CreateProcess(application, commandLine, ref processSecurity, ref threadSecurity, false, NORMAL_PRIORITY_CLASS | CREATE_NO_WINDOW, IntPtr.Zero, null, ref startupInfo, out processInfo))
			{
				if (processInfo.hProcess != IntPtr.Zero)
				{
					Win32Api.WaitForSingleObject(processInfo.hProcess, Win32Api.INFINITE);
				}

				// The code is read from the primary thread handle after the wait above has
				// returned.
				Win32Api.GetExitCodeThread(processInfo.hThread, out exitCode);

				// A set top bit counts as failure: 0x80000000 or 0x80010000 would throw when
				// haltOnError is true, while 0 or 0x00000101 would not; the non-short-circuit &
				// evaluates both sides.
				if (((exitCode & 0x80000000) != 0) & haltOnError)
				{
					throw new Exception("Error installing driver");
				}
			}
			else
			{
				// A process that cannot be started throws regardless of haltOnError.
				throw new Exception("CreateProcess failed");
			}

			return 0;
		}

		private static bool IsWow64()
		{
			if (Win32Api.GetModuleHandle("kernel32.dll") == IntPtr.Zero)
			{
				return false;
			}

			char[] buffer = new char[256];

			// Returns true unless kernel32 is not loaded or this call fails with
			// ERROR_CALL_NOT_IMPLEMENTED, so a failure with any other error code still counts as
			// true.
			if ((Win32Api.GetSystemWow64Directory(buffer, (uint)buffer.Length) == 0) &&
			 (Marshal.GetLastWin32Error() == Win32Api.ERROR_CALL_NOT_IMPLEMENTED))
			{
				return false;
			}

			return true;
		}
	}
}
