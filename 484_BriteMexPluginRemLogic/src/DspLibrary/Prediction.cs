/*
 * Exposes functions of a native prediction library as a static API through P/Invoke. State is held
 * on the native side and is driven through Open, Reset, Process and Close. Channel converts
 * between the Ear enum and the native uint by numeric value.
 */
using System.Runtime.InteropServices;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public static class Prediction
	{
		// uint, ie. uint32
		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll", EntryPoint = "BufferFrames")]
		private static extern uint BufferFrames_get();
		/// <summary>
		/// Each read calls into the native library; the value is not cached.
		/// </summary>
		public static uint BufferFrames { get { return BufferFrames_get(); } }

		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		public static extern void Open();

		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		public static extern void Close();

		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		public static extern void Reset(bool bHard);

		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		private static extern uint GetChannel();
		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		private static extern void SetChannel(uint id);
		public static Ear Channel { get { return (Ear) GetChannel(); } set { SetChannel((uint) value); } }

		/// <summary>
		/// Both short arrays are passed as pointers to their first elements, and no length is
		/// passed.
		/// </summary>
		[DllImport("BriteMex.Plugin.Rem.Logic.DspLibrary.Prediction.dll")]
		public static extern void Process([MarshalAs(UnmanagedType.LPArray)] short[] sPlaybackBuffer_, [MarshalAs(UnmanagedType.LPArray)] short[] sInputBuffer_);

	}
}
