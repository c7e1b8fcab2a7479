/*
 * Declares the kernel32 entry points and structures that CylaTix uses to detect a 64-bit system
 * and to launch an installer process, wait for it and read its exit code.
 */
using System;
using System.Runtime.InteropServices;

namespace BriteMex.Drivers.CylaTix
{
	public static class Win32Api
	{
		public const int CM_LOCATE_DEVNODE_NORMAL = 0;
		public const int CM_REENUMERATE_NORMAL = 0;
		public const int CR_SUCCESS = 0;
		public const int ERROR_CALL_NOT_IMPLEMENTED = 120;
		/// <summary>
		/// Passed to WaitForSingleObject so the wait has no timeout and returns only when the
		/// handle is signalled.
		/// </summary>
		public const uint INFINITE = 0xFFFFFFFF;
		public const int WAIT_ABANDONED = 0x00000080;
		public const int WAIT_OBJECT_0 = 0x00000000;
		public const int WAIT_TIMEOUT = 0x00000102;

		
		[DllImport("kernel32.dll")]
		public static extern bool GetExitCodeThread(IntPtr hThread, out uint lpExitCode);
	
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern int WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

		/// <summary>
		/// SetLastError lets IsWow64 read the failure code through Marshal.GetLastWin32Error after
		/// a zero return; size is the buffer length in characters.
		/// </summary>
		[DllImport("Kernel32.dll", SetLastError = true)] 
		public static extern int GetSystemWow64Directory([In, Out] char[] lpBuffer, [MarshalAs(UnmanagedType.U4)] uint size);

		[DllImport("kernel32.dll")]
		public static extern System.IntPtr GetModuleHandle(string lpModuleName);

		/// <summary>
		/// No CharSet is given, so the string arguments are marshalled with the default ANSI
		/// setting.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool CreateProcess(string lpApplicationName, string lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, [In] ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

		/// <summary>
		/// Filled by CreateProcess with the handles and identifiers of the new process and its
		/// primary thread.
		/// </summary>
		public struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public int dwProcessId;
			public int dwThreadId;
		}
		/// <summary>
		/// nLength must hold the structure's size; the caller sets it with Marshal.SizeOf before
		/// the call.
		/// </summary>
		public struct SECURITY_ATTRIBUTES
		{
			public int nLength;
			public IntPtr lpSecurityDescriptor;
			public int bInheritHandle;
		}

		/// <summary>
		/// Sequential layout keeps the fields in declaration order for marshalling; the caller
		/// passes it with every field left at its default.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct STARTUPINFO
		{
			public int cb;
			public String lpReserved;
			public String lpDesktop;
			public String lpTitle;
			public int dwX;
			public int dwY;
			public int dwXSize;
			public int dwYSize;
			public int dwXCountChars;
			public int dwYCountChars;
			public int dwFillAttribute;
			public int dwFlags;
			public Int16 wShowWindow;
			public Int16 cbReserved2;
			public IntPtr lpReserved2;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;
		}
	}
}
