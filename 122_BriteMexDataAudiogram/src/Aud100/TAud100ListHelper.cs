/*
 * Wraps fixed-size arrays of audiogram records so the base class ListHelperBase can work with
 * them. There is one wrapper class per record type, and each has a capacity of 1, 2, 6 or 12 set
 * by its array length. Every constructor fills all slots with fresh default instances, so no slot
 * is null after construction. Count scans backwards and reports the position just past the last
 * slot whose IsValid returns true, so it measures how far the used slots reach rather than how
 * many are valid. The protected get and set overrides route untyped object access from the base
 * class through the typed indexer, casting on the way in.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Audiogram.Aud100 {
	/// <summary>
	/// Holds a single TABLBAudiogram slot, so Count here is either 0 or 1, depending only on
	/// whether that one record reports itself valid.
	/// </summary>
	public class TABLBAudiogram1 : ListHelperBase {
		/// <summary>
		/// The readonly modifier fixes the array reference and its length, but the element inside
		/// can still be replaced through the indexer setter.
		/// </summary>
		private readonly TABLBAudiogram[] _TABLBAudiograms = new TABLBAudiogram[1];
		public TABLBAudiogram1() {
			// Pre-filling every slot lets Count and the indexer call into each element right after
			// construction without a null check.
			for (int i = 0; i < _TABLBAudiograms.Length; i++) _TABLBAudiograms[i] = new TABLBAudiogram();
		}
		/// <summary>
		/// Indexes straight into the array, so an index outside 0 to Capacity - 1 throws
		/// IndexOutOfRangeException; the setter swaps in the given instance rather than copying
		/// fields into the existing one.
		/// </summary>
		public TABLBAudiogram this[int index] { 
			get { return _TABLBAudiograms[index]; } 
			set { _TABLBAudiograms[index] = value; } }
		public override int Count{
			// Walks from the top slot down and returns at the first valid one; with a single slot
			// this yields 1 when it is valid and 0 otherwise.
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TABLBAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		/// <summary>
		/// Capacity comes from the array length, which the field initializer fixes, so it never
		/// changes for an instance.
		/// </summary>
		public override int Capacity { get { return _TABLBAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        /// <summary>
        /// The cast throws InvalidCastException when the base class passes an object of another
        /// type, while a null value passes the cast and is stored as is.
        /// </summary>
        protected override void set(int index, object value) { this[index] = (TABLBAudiogram)value; }
    }

	/// <summary>
	/// Two-slot wrapper; Count is 2 whenever the second slot is valid, even when the first slot is
	/// not.
	/// </summary>
	public class TDecayAudiogram2 : ListHelperBase {
		private readonly TDecayAudiogram[] _TDecayAudiograms = new TDecayAudiogram[2];
		public TDecayAudiogram2() {
			for (int i = 0; i < _TDecayAudiograms.Length; i++) _TDecayAudiograms[i] = new TDecayAudiogram();
		}
		public TDecayAudiogram this[int index] { 
			get { return _TDecayAudiograms[index]; } 
			set { _TDecayAudiograms[index] = value; } }
		public override int Count{
			// Example: slot 0 valid and slot 1 invalid, so the loop checks i = 1 (invalid), then i
			// = 0 (valid), and returns 1.
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TDecayAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TDecayAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TDecayAudiogram)value; }
    }

	/// <summary>
	/// Same two-slot layout and Count rule as the decay wrapper, applied to TDLFAudiogram records.
	/// </summary>
	public class TDLFAudiogram2 : ListHelperBase {
		private readonly TDLFAudiogram[] _TDLFAudiograms = new TDLFAudiogram[2];
		public TDLFAudiogram2() {
			for (int i = 0; i < _TDLFAudiograms.Length; i++) _TDLFAudiograms[i] = new TDLFAudiogram();
		}
		public TDLFAudiogram this[int index] { 
			get { return _TDLFAudiograms[index]; } 
			set { _TDLFAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TDLFAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TDLFAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TDLFAudiogram)value; }
    }

	/// <summary>
	/// Same two-slot layout and Count rule as the decay wrapper, applied to TDLIAudiogram records.
	/// </summary>
	public class TDLIAudiogram2 : ListHelperBase {
		private readonly TDLIAudiogram[] _TDLIAudiograms = new TDLIAudiogram[2];
		public TDLIAudiogram2() {
			for (int i = 0; i < _TDLIAudiograms.Length; i++) _TDLIAudiograms[i] = new TDLIAudiogram();
		}
		public TDLIAudiogram this[int index] { 
			get { return _TDLIAudiograms[index]; } 
			set { _TDLIAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TDLIAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TDLIAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TDLIAudiogram)value; }
    }

	/// <summary>
	/// Six-slot wrapper for tone threshold records; a Count of 6 means only that the last slot is
	/// valid.
	/// </summary>
	public class TToneTHRAudiogram6 : ListHelperBase {
		private readonly TToneTHRAudiogram[] _TToneTHRAudiograms = new TToneTHRAudiogram[6];
		public TToneTHRAudiogram6() {
			for (int i = 0; i < _TToneTHRAudiograms.Length; i++) _TToneTHRAudiograms[i] = new TToneTHRAudiogram();
		}
		public TToneTHRAudiogram this[int index] { 
			get { return _TToneTHRAudiograms[index]; } 
			set { _TToneTHRAudiograms[index] = value; } }
		public override int Count{
			// Example: only slots 1 and 3 valid, so the scan from i = 5 down first finds slot 3
			// and returns 4; the invalid slots 0 and 2 fall inside the count, so a caller looping
			// from 0 to Count - 1 still has to check each item.
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TToneTHRAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TToneTHRAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TToneTHRAudiogram)value; }
    }

	/// <summary>
	/// Six-slot wrapper with the same backward-scan Count as the threshold list, for
	/// TToneMCLAudiogram records.
	/// </summary>
	public class TToneMCLAudiogram6 : ListHelperBase {
		private readonly TToneMCLAudiogram[] _TToneMCLAudiograms = new TToneMCLAudiogram[6];
		public TToneMCLAudiogram6() {
			for (int i = 0; i < _TToneMCLAudiograms.Length; i++) _TToneMCLAudiograms[i] = new TToneMCLAudiogram();
		}
		public TToneMCLAudiogram this[int index] { 
			get { return _TToneMCLAudiograms[index]; } 
			set { _TToneMCLAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TToneMCLAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TToneMCLAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TToneMCLAudiogram)value; }
    }

	/// <summary>
	/// Six-slot wrapper with the same backward-scan Count as the threshold list, for
	/// TToneUCLAudiogram records.
	/// </summary>
	public class TToneUCLAudiogram6 : ListHelperBase {
		private readonly TToneUCLAudiogram[] _TToneUCLAudiograms = new TToneUCLAudiogram[6];
		public TToneUCLAudiogram6() {
			for (int i = 0; i < _TToneUCLAudiograms.Length; i++) _TToneUCLAudiograms[i] = new TToneUCLAudiogram();
		}
		public TToneUCLAudiogram this[int index] { 
			get { return _TToneUCLAudiograms[index]; } 
			set { _TToneUCLAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TToneUCLAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TToneUCLAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TToneUCLAudiogram)value; }
    }

	/// <summary>
	/// Single-slot wrapper like TABLBAudiogram1, so Count is 0 or 1 for the one TStengerAudiogram
	/// record.
	/// </summary>
	public class TStengerAudiogram1 : ListHelperBase {
		private readonly TStengerAudiogram[] _TStengerAudiograms = new TStengerAudiogram[1];
		public TStengerAudiogram1() {
			for (int i = 0; i < _TStengerAudiograms.Length; i++) _TStengerAudiograms[i] = new TStengerAudiogram();
		}
		public TStengerAudiogram this[int index] { 
			get { return _TStengerAudiograms[index]; } 
			set { _TStengerAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TStengerAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TStengerAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TStengerAudiogram)value; }
    }

	/// <summary>
	/// Two-slot wrapper; as with the other two-slot lists, a valid second slot makes Count 2
	/// whatever the first slot holds.
	/// </summary>
	public class TSiSiAudiogram2 : ListHelperBase {
		private readonly TSiSiAudiogram[] _TSiSiAudiograms = new TSiSiAudiogram[2];
		public TSiSiAudiogram2() {
			for (int i = 0; i < _TSiSiAudiograms.Length; i++) _TSiSiAudiograms[i] = new TSiSiAudiogram();
		}
		public TSiSiAudiogram this[int index] { 
			get { return _TSiSiAudiograms[index]; } 
			set { _TSiSiAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TSiSiAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TSiSiAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TSiSiAudiogram)value; }
    }

	/// <summary>
	/// Twelve-slot wrapper, the largest capacity in this set.
	/// </summary>
	public class TSpeechDLAudiogram12 : ListHelperBase {
		private readonly TSpeechDLAudiogram[] _TSpeechDLAudiograms = new TSpeechDLAudiogram[12];
		public TSpeechDLAudiogram12() {
			for (int i = 0; i < _TSpeechDLAudiograms.Length; i++) _TSpeechDLAudiograms[i] = new TSpeechDLAudiogram();
		}
		public TSpeechDLAudiogram this[int index] { 
			get { return _TSpeechDLAudiograms[index]; } 
			set { _TSpeechDLAudiograms[index] = value; } }
		public override int Count{
			// With all twelve slots invalid, the loop runs i = 11 down to 0 and falls through to
			// return 0; a valid slot 11 returns 12 after a single IsValid call.
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TSpeechDLAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TSpeechDLAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TSpeechDLAudiogram)value; }
    }

	/// <summary>
	/// Twelve-slot wrapper with the same Count rule as the speech DL list, for TSpeechMCLAudiogram
	/// records.
	/// </summary>
	public class TSpeechMCLAudiogram12 : ListHelperBase {
		private readonly TSpeechMCLAudiogram[] _TSpeechMCLAudiograms = new TSpeechMCLAudiogram[12];
		public TSpeechMCLAudiogram12() {
			for (int i = 0; i < _TSpeechMCLAudiograms.Length; i++) _TSpeechMCLAudiograms[i] = new TSpeechMCLAudiogram();
		}
		public TSpeechMCLAudiogram this[int index] { 
			get { return _TSpeechMCLAudiograms[index]; } 
			set { _TSpeechMCLAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TSpeechMCLAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TSpeechMCLAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TSpeechMCLAudiogram)value; }
    }

	/// <summary>
	/// Twelve-slot wrapper with the same Count rule as the speech DL list, for TSpeechSRTAudiogram
	/// records.
	/// </summary>
	public class TSpeechSRTAudiogram12 : ListHelperBase {
		private readonly TSpeechSRTAudiogram[] _TSpeechSRTAudiograms = new TSpeechSRTAudiogram[12];
		public TSpeechSRTAudiogram12() {
			for (int i = 0; i < _TSpeechSRTAudiograms.Length; i++) _TSpeechSRTAudiograms[i] = new TSpeechSRTAudiogram();
		}
		public TSpeechSRTAudiogram this[int index] { 
			get { return _TSpeechSRTAudiograms[index]; } 
			set { _TSpeechSRTAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TSpeechSRTAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TSpeechSRTAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        protected override void set(int index, object value) { this[index] = (TSpeechSRTAudiogram)value; }
    }

	/// <summary>
	/// Twelve-slot wrapper with the same Count rule as the speech DL list, for TSpeechUCLAudiogram
	/// records.
	/// </summary>
	public class TSpeechUCLAudiogram12 : ListHelperBase {
		private readonly TSpeechUCLAudiogram[] _TSpeechUCLAudiograms = new TSpeechUCLAudiogram[12];
		public TSpeechUCLAudiogram12() {
			for (int i = 0; i < _TSpeechUCLAudiograms.Length; i++) _TSpeechUCLAudiograms[i] = new TSpeechUCLAudiogram();
		}
		public TSpeechUCLAudiogram this[int index] { 
			get { return _TSpeechUCLAudiograms[index]; } 
			set { _TSpeechUCLAudiograms[index] = value; } }
		public override int Count{
			get { for (int i = Capacity - 1; i >= 0; i--) if (_TSpeechUCLAudiograms[i].IsValid()) return i+ 1; return 0;}
		}
		public override int Capacity { get { return _TSpeechUCLAudiograms.Length; } }
        protected override object get(int index) { return this[index]; }
        /// <summary>
        /// Casting here keeps the typed array consistent when the base class stores values through
        /// its untyped path; a mismatched type throws before anything is written.
        /// </summary>
        protected override void set(int index, object value) { this[index] = (TSpeechUCLAudiogram)value; }
    }
}
