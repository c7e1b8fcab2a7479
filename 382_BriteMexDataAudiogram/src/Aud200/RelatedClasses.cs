/*
 * Fixed-size, indexable containers for audiogram records, each exposing its slots to
 * ListHelperBase through untyped get and set overrides. Every class allocates its array once and
 * fills every slot with a new record in the constructor. The array length never changes, so
 * Capacity is a constant per class: 1, 2, 6, 12 or 18. Count is not a tally of filled slots. In
 * every class but TToneTHRAudiogram18 it is one past the last valid slot, while
 * TToneTHRAudiogram18 counts only the leading run of valid slots. IsValid on the element type
 * decides what counts as valid.
 */
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200
{
/// <summary>TTABLBAudiogram store one bone conduction retest amount left and right</summary>
    public class TABLBAudiogram1 : ListHelperBase
    {
		/// <summary>
		/// The array reference is readonly but its slots are not, since the indexer can replace any
		/// element. The length of 1 fixes Capacity for the object's lifetime.
		/// </summary>
		private readonly TABLBAudiogram[] _TABLBAudiograms = new TABLBAudiogram[1];

		/// <summary>
		/// Fills every slot up front so that Count and the indexer can use any element without a
		/// null check. Count calls IsValid on each slot it scans, so storing null through the
		/// indexer breaks that precondition.
		/// </summary>
		public TABLBAudiogram1()
		{
			for (int i = 0; i < _TABLBAudiograms.Length; i++)
				_TABLBAudiograms[i] = new TABLBAudiogram();
		}

        /// <summary>
        /// Indexes straight into the array, so an index outside 0..Capacity-1 raises
        /// IndexOutOfRangeException rather than growing the list.
        /// </summary>
        public TABLBAudiogram this[int index]
        {
            get { return _TABLBAudiograms[index]; }
            set { _TABLBAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Scans from the last slot down and stops at the first valid one, so Count is the
                // highest valid index plus one. With a single slot this is 1 when that record is
                // valid and 0 otherwise.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TABLBAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TABLBAudiograms.Length; }
        }


        /// <summary>
        /// Untyped access used by ListHelperBase. It goes through the typed indexer, so the same
        /// index range applies.
        /// </summary>
        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            // The cast makes a ListHelperBase write of any other element type fail with
            // InvalidCastException before the slot is touched.
            this[index] = (TABLBAudiogram)value;
        }
    }
/// <summary>TDecayAudiogram2 store the sd_decay left and right</summary>
    public class TDecayAudiogram2 : ListHelperBase
    {
		/// <summary>
		/// Two slots, each holding an element from construction onward.
		/// </summary>
		private readonly TDecayAudiogram[] _TDecayAudiograms = new TDecayAudiogram[2];

		public TDecayAudiogram2()
		{
			for (int i = 0; i < _TDecayAudiograms.Length; i++)
				_TDecayAudiograms[i] = new TDecayAudiogram();
		}

        public TDecayAudiogram this[int index]
        {
            get { return _TDecayAudiograms[index]; }
            set { _TDecayAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Invalid slots below the last valid one still count. If slot 0 is invalid and
                // slot 1 is valid, the loop returns at i = 1 and Count is 2. If both are invalid,
                // it falls through to 0.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TDecayAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TDecayAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TDecayAudiogram)value;
        }
    }
/// <summary>TDLFAudiogram2 store the difference limen for frequencies left and right</summary>
    public class TDLFAudiogram2 : ListHelperBase
    {
		/// <summary>
		/// Two slots, each holding a record from construction.
		/// </summary>
		private readonly TDLFAudiogram[] _TDLFAudiograms = new TDLFAudiogram[2];

		public TDLFAudiogram2()
		{
			for (int i = 0; i < _TDLFAudiograms.Length; i++)
				_TDLFAudiograms[i] = new TDLFAudiogram();
		}

        public TDLFAudiogram this[int index]
        {
            get { return _TDLFAudiograms[index]; }
            set { _TDLFAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Same backward scan as the decay pair, so Count is 2 whenever slot 1 is valid,
                // whatever slot 0 holds.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TDLFAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TDLFAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TDLFAudiogram)value;
        }
    }
/// <summary>TDLIAudiogram2 store the intensity difference limen left and right</summary>
    public class TDLIAudiogram2 : ListHelperBase
    {
		/// <summary>
		/// Two slots, allocated and filled once.
		/// </summary>
		private readonly TDLIAudiogram[] _TDLIAudiograms = new TDLIAudiogram[2];

		public TDLIAudiogram2()
		{
			for (int i = 0; i < _TDLIAudiograms.Length; i++)
				_TDLIAudiograms[i] = new TDLIAudiogram();
		}

        public TDLIAudiogram this[int index]
        {
            get { return _TDLIAudiograms[index]; }
            set { _TDLIAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Count is 1 only when slot 0 is valid and slot 1 is not, 2 when slot 1 is valid,
                // and 0 when neither is.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TDLIAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TDLIAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TDLIAudiogram)value;
        }
    }
/// <summary>TToneTHRAudiogram18 store the hearing thresholds in octave bands</summary>
    public class TToneTHRAudiogram18 : ListHelperBase
    {
		/// <summary>
		/// Eighteen slots. This is the one class in the file whose Count walks forward instead of
		/// backward.
		/// </summary>
		private readonly TToneTHRAudiogram[] _TToneTHRAudiograms = new TToneTHRAudiogram[18];

		public TToneTHRAudiogram18()
		{
			for (int i = 0; i < _TToneTHRAudiograms.Length; i++)
				_TToneTHRAudiograms[i] = new TToneTHRAudiogram();
		}

        public TToneTHRAudiogram this[int index]
        {
            get { return _TToneTHRAudiograms[index]; }
            set { _TToneTHRAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Counts only the leading run of valid records and stops at the first invalid one,
                // so later valid slots are ignored. With slots 0 and 1 valid, slot 2 invalid and
                // slot 3 valid, the loop returns 2. The backward scan used by the other classes
                // would return 4 for the same data.
                for (int i = 0; i < Capacity; i++)
                {
                    if (!_TToneTHRAudiograms[i].IsValid())
                        return i;
                }
                // Reached only when all 18 slots are valid.
                return Capacity;
            }
        }

        public override int Capacity
        {
            get { return _TToneTHRAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TToneTHRAudiogram)value;
        }
    }
/// <summary>TToneMCLAudiogram6 store the most comfortable loudness levels (MCL) left and right, left and right till failure</summary>
    public class TToneMCLAudiogram6 : ListHelperBase
    {
		/// <summary>
		/// Six slots, so Capacity is 6 even when fewer records are valid.
		/// </summary>
		private readonly TToneMCLAudiogram[] _TToneMCLAudiograms = new TToneMCLAudiogram[6];

		public TToneMCLAudiogram6()
		{
			for (int i = 0; i < _TToneMCLAudiograms.Length; i++)
				_TToneMCLAudiograms[i] = new TToneMCLAudiogram();
		}

        public TToneMCLAudiogram this[int index]
        {
            get { return _TToneMCLAudiograms[index]; }
            set { _TToneMCLAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // If only slot 3 of the six is valid, the loop returns 4, so a caller iterating
                // 0..Count-1 also visits the invalid slots 0 to 2.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TToneMCLAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TToneMCLAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TToneMCLAudiogram)value;
        }
    }
/// <summary>TToneUCLAudiogram6 store the uncomfortable loudness levels (UCL) left and right, left and right till failure</summary>
    public class TToneUCLAudiogram6 : ListHelperBase
    {
		/// <summary>
		/// Six slots, allocated and filled once like the MCL set.
		/// </summary>
		private readonly TToneUCLAudiogram[] _TToneUCLAudiograms = new TToneUCLAudiogram[6];

		public TToneUCLAudiogram6()
		{
			for (int i = 0; i < _TToneUCLAudiograms.Length; i++)
				_TToneUCLAudiograms[i] = new TToneUCLAudiogram();
		}

        public TToneUCLAudiogram this[int index]
        {
            get { return _TToneUCLAudiograms[index]; }
            set { _TToneUCLAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Same rule as the MCL set: one past the highest valid slot, or 0 when none of the
                // six is valid.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TToneUCLAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TToneUCLAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TToneUCLAudiogram)value;
        }
    }
/// <summary>TStengerAudiogram1 a array with 1 items of type TStengerAudiogram</summary>
    public class TStengerAudiogram1 : ListHelperBase
    {
		/// <summary>
		/// Single slot like TABLBAudiogram1, so Count can only be 0 or 1.
		/// </summary>
		private readonly TStengerAudiogram[] _TStengerAudiograms = new TStengerAudiogram[1];

		public TStengerAudiogram1()
		{
			for (int i = 0; i < _TStengerAudiograms.Length; i++)
				_TStengerAudiograms[i] = new TStengerAudiogram();
		}

        public TStengerAudiogram this[int index]
        {
            get { return _TStengerAudiograms[index]; }
            set { _TStengerAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TStengerAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TStengerAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TStengerAudiogram)value;
        }
    }
/// <summary>TSiSiAudiogram2 store the SISI results left and right</summary>
    public class TSiSiAudiogram2 : ListHelperBase
    {
		/// <summary>
		/// Two slots, each holding a record from construction.
		/// </summary>
		private readonly TSiSiAudiogram[] _TSiSiAudiograms = new TSiSiAudiogram[2];

		public TSiSiAudiogram2()
		{
			for (int i = 0; i < _TSiSiAudiograms.Length; i++)
				_TSiSiAudiograms[i] = new TSiSiAudiogram();
		}

        public TSiSiAudiogram this[int index]
        {
            get { return _TSiSiAudiograms[index]; }
            set { _TSiSiAudiograms[index] = value; }
        }

        public override int Count
        {
            get    
            {
                // Returns 2 as soon as slot 1 is valid, and 1 only when slot 0 alone is valid.
                for (int i = Capacity - 1; i >= 0; i--)
                {
                    if (_TSiSiAudiograms[i].IsValid())
                        return i+1;
                }
                return 0;
            }
        }

        public override int Capacity
        {
            get { return _TSiSiAudiograms.Length; }
        }


        protected override object get(int index)
        {
            return this[index];
        }

        protected override void set(int index, object value)
        {
            this[index] = (TSiSiAudiogram)value;
        }
    }
	/// <summary>
	/// A set of 12 SpeechDLAudiograms (one each for signal and noise levels measured in level to discomfort at left and right, at the start of the session and at the end of the session)
	/// </summary>
	public class TSpeechDLAudiogram12 : ListHelperBase
	{
		/// <summary>
		/// Twelve slots, the largest set in the file that uses the backward scan.
		/// </summary>
		private readonly TSpeechDLAudiogram[] _TSpeechDLAudiograms = new TSpeechDLAudiogram[12];

		public TSpeechDLAudiogram12()
		{
			for (int i = 0; i < _TSpeechDLAudiograms.Length; i++)
				_TSpeechDLAudiograms[i] = new TSpeechDLAudiogram();
		}

		public TSpeechDLAudiogram this[int index]
		{
			get { return _TSpeechDLAudiograms[index]; }
			set { _TSpeechDLAudiograms[index] = value; }
		}

		public override int Count
		{
			get
			{
				// Count becomes 12 as soon as slot 11 is valid, even if every earlier slot is
				// invalid.
				for (int i = Capacity - 1; i >= 0; i--)
				{
					if (_TSpeechDLAudiograms[i].IsValid())
						return i + 1;
				}
				return 0;
			}
		}

		public override int Capacity
		{
			get { return _TSpeechDLAudiograms.Length; }
		}


		protected override object get(int index)
		{
			return this[index];
		}

		protected override void set(int index, object value)
		{
			// As in the other classes, a value of another type is rejected by this cast before the
			// slot changes.
			this[index] = (TSpeechDLAudiogram)value;
		}
	}
}
