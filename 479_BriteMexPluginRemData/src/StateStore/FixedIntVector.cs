/*
 * These classes wrap fixed-length int arrays. Each array is reachable both through the
 * object-based get/set that ListHelperBase calls and through typed indexers. Each subclass
 * allocates data_ at its Length and reports that Length as both Count and Capacity. IntVector161
 * adds a Valid flag that every element write turns on. LiveData keeps one FFT-resolution curve for
 * each microphone.
 */
using System.Collections.Generic;
using NorsaVel.BinarySerializer;
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public abstract class FixedIntVector : ListHelperBase
	{
		/// <summary>
		/// Each subclass constructor allocates this array. Indexing outside 0 to Length-1 throws
		/// IndexOutOfRangeException.
		/// </summary>
		protected int[] data_;
		public virtual int this[uint i] { get { return data_[i]; } set { data_[i] = value; } }
		public virtual int this[int i] { get { return data_[i]; } set { data_[i] = value; } }

		/// <summary>
		/// Returns the backing array itself, so writes through it bypass the indexers. On
		/// IntVector161 such writes leave Valid unchanged.
		/// </summary>
		public int[] Data { get { return data_; } }

		protected override object get(int i) { return data_[i]; }
		/// <summary>
		/// Unboxes the value, so anything other than a boxed int throws InvalidCastException.
		/// </summary>
		protected override void set(int i, object value) { data_[i] = (int)value; }
	}

	public class IntVector9 : FixedIntVector
	{
		public const uint Length = 9;
		public IntVector9() { data_ = new int[Length]; }

		public override int Count { get { return (int)Length; } }
		public override int Capacity { get { return (int)Length; } }
		/// <summary>
		/// Created on first access and then returned on every later call, so all callers share and
		/// can change the same instance.
		/// </summary>
		private static IntVector9 empty;
		public static IntVector9 Empty { get { if (empty == null) empty = new IntVector9(); return empty; } }
	}

	public class IntVector21 : FixedIntVector
	{
		public const uint Length = 21;
		public IntVector21() { data_ = new int[Length]; }

		public override int Count { get { return (int)Length; } }
		public override int Capacity { get { return (int)Length; } }
		private static IntVector21 empty;
		public static IntVector21 Empty { get { if (empty == null) empty = new IntVector21(); return empty; } }
	}

	public class IntVector24 : FixedIntVector
	{
		public const uint Length = 24;
		public IntVector24() { data_ = new int[Length]; }

		public override int Count { get { return (int)Length; } }
		public override int Capacity { get { return (int)Length; } }
		private static IntVector24 empty;
		public static IntVector24 Empty { get { if (empty == null) empty = new IntVector24(); return empty; } }
	}

	/// <summary>
	/// Unlike the other sizes, this one has no shared Empty instance.
	/// </summary>
	public class IntVector19 : FixedIntVector
	{
		public const uint Length = 19;
		public IntVector19() { data_ = new int[Length]; }

		public override int Count { get { return (int)Length; } }
		public override int Capacity { get { return (int)Length; } }
	}

	/// <summary>
	/// NOTE - using indexer 'this' sets Valid to true
	/// If you want to copy a curve to this IntVector161, call InitializeCurve instead, to avoid
	/// setting Valid to true
	/// </summary>
	public class IntVector161 : FixedIntVector
	{
		public const uint Length = 161;
		public bool Valid;

		public IntVector161() { data_ = new int[Length]; }

		/// <summary>
		/// Copies the first 161 FftPoints, so the curve must have at least that many. Because the
		/// copy writes data_ directly, Valid is taken only from curve.Valid.
		/// </summary>
		public void InitializeCurve(FftCurve curve)
		{
			// The post-decrement test runs the loop body for i = 160 down to 0. Once i reaches 0
			// the test 0 > 0 fails, and the loop stops.
			uint i = Length;
			while (i-- > 0) data_[i] = curve.FftPoints[(int)i];
			Valid = curve.Valid;
		}

		public override int Count { get { return (int)Length; } }
		public override int Capacity { get { return (int)Length; } }

		public override int this[uint i] { get { return data_[i]; } set { data_[i] = value; Valid = true; } }
		public override int this[int i] { get { return data_[i]; } set { data_[i] = value; Valid = true; } }
		protected override void set(int i, object value) { data_[i] = (int)value; Valid = true; }

		/// <summary>
		/// Checks the contents, not Valid. An all-zero vector returns false even when Valid is
		/// true.
		/// </summary>
		public bool ValidCurve { get { for (int i = 0; i < Length; ++i) if (data_[i] != 0) return true; return false; } }
	}

	public class LiveData
	{
		/// <summary>
		/// Every named MicIndex alias equals Ref or Probe, so named values always hit one of these
		/// two entries.
		/// </summary>
		private Dictionary<MicIndex, Curve> liveData = new Dictionary<MicIndex, Curve>();

		public LiveData()
		{
			liveData.Add(MicIndex.Ref, new Curve(CurveType.CurveTypes.Resolution.FFT));
			liveData.Add(MicIndex.Probe, new Curve(CurveType.CurveTypes.Resolution.FFT));
		}

		public Curve this[MicIndex micIndex]
		{
			get { return liveData[micIndex]; }
			set { liveData[micIndex] = value; }
		}

	}
}
