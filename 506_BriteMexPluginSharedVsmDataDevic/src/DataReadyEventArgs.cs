/*
 * Describes which device data sets are ready, as bits that can be combined. It also provides the
 * event arguments and the delegate that carry such a set.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>Which data sets a device or service has ready (one bit each).</summary>
	[Flags]
	public enum DataReadySet
	{
		/// <summary>
		/// Each value is one bit, so a set combines by OR: FftLeft | VuRight is 0x21. Test a bit
		/// with &amp; or HasFlag; None means nothing is ready.
		/// </summary>
		None = 0,
		FftLeft = 0x1,
		FftRight = 0x2,
		FftLeftEqualized = 0x4,
		FftRightEqualized = 0x8,
		VuLeft = 0x10,
		VuRight = 0x20,
		PeakLeft = 0x40,
		PeakRight = 0x80,
		Left = 0x100,
		Right = 0x200,
		BinauralLeft = 0x400,
		BinauralRight = 0x800,
		LevelData = 0x1000,
		SpAData = 0x2000,
		FftData = 0x4000,
		SpAVolume = 0x8000,
		VuData = 0x10000
	}

	/// <summary>The VSM names of the FFT bits of DataReadySet.</summary>
	public static class DataReadyState
	{
		/// <summary>
		/// These are aliases with the same values, so VsmFftLeftAverage equals FftLeft and a test
		/// on either finds the same bit.
		/// </summary>
		public const DataReadySet VsmFftLeftAverage = DataReadySet.FftLeft;
		public const DataReadySet VsmFftRightAverage = DataReadySet.FftRight;
		public const DataReadySet VsmFftLeftFallingPeak = DataReadySet.PeakLeft;
		public const DataReadySet VsmFftRightFallingPeak = DataReadySet.PeakRight;
	}

	public class DataReadyEventArgs : EventArgs
	{
		public DataReadyEventArgs(DataReadySet dataReady)
		{
			DataReady = dataReady;
		}

		/// <summary>
		/// Fixed at construction; a handler cannot change the set.
		/// </summary>
		public DataReadySet DataReady { get; private set; }
	}

	public delegate void DataReadyEventHandler(object sender, DataReadyEventArgs e);
}
