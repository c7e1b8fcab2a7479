using System;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
	/// <summary>
	/// Declares P/Invoke entry points into the native NALNL1.dll, plus the kernel32 LoadLibraryA
	/// and FreeLibrary calls for loading and releasing a module by hand. Every NALNL1 function
	/// takes caller-allocated arrays passed as C pointers, writes its results into an output array
	/// and returns an int status. The runtime binds each entry point by name on its first call, so
	/// a missing DLL or export shows up as an exception at that call, not when the class loads.
	/// </summary>
	internal class NALNL1Wrabber
	{
		/// <summary>
		/// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error after a
		/// zero handle comes back.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
		internal static extern IntPtr LoadLibraryA(string lpLibFileName);

		/// <summary>
		/// Returns zero on failure; each successful LoadLibraryA call needs one matching
		/// FreeLibrary call on the handle it returned.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
		internal extern static int FreeLibrary(IntPtr hLibModule);

		/// <summary>
		/// Both version numbers come back through ref parameters, so the caller must assign the
		/// ints before passing them.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int dllVersion(ref int Major, ref int Minor);

		/// <summary>
		/// Blittable double and int arrays are pinned and passed by address, so the native side
		/// writes CFArray in place; no length is passed, so the array must be large enough for the
		/// given channel count.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int CrossOverFrequencies([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			double[] CFArray, int channels, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] BC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] FreqInCh);

		/// <summary>
		/// CFArray goes in and centerF comes out, so a crossover array filled by
		/// CrossOverFrequencies can feed this call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int CenterFrequencies([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																 double[] centerF, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																 double[] CFArray, int channels);

		/// <summary>
		/// calcCh is byte[], so each element crosses as a single byte; a bool[] would marshal each
		/// element as a 4-byte BOOL instead.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int CompressionThreshold([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			double[] CT, int bandWidth, int selection, int WBCT, int aidType, int direction, int mic, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			byte[] calcCh);

		/// <summary>
		/// centreFreq is int[] here, while CenterFrequencies fills a double[], so values from that
		/// call must be converted before they are passed.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int CompressionRatio([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		double[] CR, int channels, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		double[] crossOver, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] centreFreq, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] BC, int direction,
																		int mic, int limiting, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] ACother, int noOfAids);

		/// <summary>
		/// Has the most arguments of any entry point; their order must match the native signature
		/// exactly, because swapped ints are not detected at the boundary.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int GainAt([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
													  double[] Gain, int level, int channels, int bandWidth, int selection, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
													  int[] centreFreq, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
													  int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
													  int[] BC, int direction,
													  int mic, int limiting, int target, int aidType,
													  [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
													  int[] ACother, int noOfAids,
													  int tubing, int vent, int RECDmeasType);

		/// <summary>
		/// Argument order differs from RealEarAidedGain: limiting comes before channels here but
		/// after mic there, so the argument list cannot be copied between the two calls unchanged.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int RealEarInsertionGain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			double[] REIR, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] BC, int L, int limiting, int channels, int direction,
																			int mic, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																			int[] ACother, int noOfAids);

		/// <summary>
		/// useLevel is a .NET bool, marshalled by default as a 4-byte Win32 BOOL.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int RealEarAidedGain([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		double[] REAG, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] BC, int L, int direction,
																		int mic, int limiting, int channels, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
																		int[] ACother, int noOfAids, bool useLevel, int level);

		/// <summary>
		/// Unlike the calls above, the output array result is the last argument rather than the
		/// first.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int Discrim(int Level, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
											   int[] AC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
											   int[] BC, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] int[] result);

		/// <summary>
		/// dateOfBirth crosses as a plain int, so a DateTime must be converted by the caller first.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int GetRECDindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] double[] RECD,
										   int measType, int dateOfBirth,
										   int aidType, int tubing, int vent);

		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int GetREDDindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] double[] REDD, int defValues);

		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int GetREURindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] double[] REUR, int defValues,
										   int dateOfBirth, int direction, int mic);

		/// <summary>
		/// Takes only the array, while GetRECDindiv9 also needs measType, dateOfBirth, aidType,
		/// tubing and vent.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int SetRECDindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] double[] RECD);

		/// <summary>
		/// Takes the same arguments as GetREDDindiv9, just as SetREURindiv9 mirrors GetREURindiv9.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int SetREDDindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
										   double[] REDD, int defValues);

		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int SetREURindiv9([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
										   double[] REUR, int defValues,
										   int dateOfBirth, int direction, int mic);

		/// <summary>
		/// Takes a channel count with a crossover array, the same pair CrossOverFrequencies
		/// receives, so the array length must fit the channel count.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NALNL1.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern int setBWC(int channels, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
														   double[] crossOver);
	}
}
