/*
 * Holds DLI audiograms for a left and a right ear and converts each one to and from the stored
 * TDLIAudiogram form. DLIAudiograms picks a side through an indexer keyed by ear and creates an
 * empty DLIAudiogram the first time a side is read. Each DLIAudiogram keeps a Curve of points
 * keyed by frequency, a MeasCond and a Comment. Cloning either type copies the curve and
 * measurement condition instead of sharing them.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using TDLIAudiogram = BriteMex.Data.Audiogram.Aud200.TDLIAudiogram;

namespace BriteMex.Plugin.Aud
{
    public class DLIAudiograms : ICloneable
    {
        private DLIAudiogram _left;
        private DLIAudiogram _right;

        /// <summary>
        /// Any ear state other than LeftEar or RightEar reads as null, and assigning to it is
        /// silently ignored.
        /// </summary>
        public DLIAudiogram this[EarStates earStates]
        {
            get
            {
                switch (earStates)
                {
                    case EarStates.LeftEar:
                        return Left;
                    case EarStates.RightEar:
                        return Right;
                    default:
                        return null;
                }
            }
            set
            {
                switch (earStates)
                {
                    case EarStates.LeftEar:
                        Left = value;
                        break;
                    case EarStates.RightEar:
                        Right = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Reading a side creates it on demand, so the indexer never yields null for LeftEar or
        /// RightEar, and a side that was never touched counts as empty.
        /// </summary>
        private DLIAudiogram Left
        {
            get { return _left ?? (_left = new DLIAudiogram()); }
            set { _left = value; }
        }

        private DLIAudiogram Right
        {
            get { return _right ?? (_right = new DLIAudiogram()); }
            set { _right = value; }
        }

        /// <summary>
        /// Reading this creates both sides if they do not exist yet.
        /// </summary>
        public bool IsEmpty { get { return Left.IsEmpty && Right.IsEmpty; } }

        public object Clone()
        {
            // MemberwiseClone copies only the references to the two sides, so each existing side
            // is replaced by its own clone; a side that is still null stays null and is created on
            // first read.
            DLIAudiograms dliAudiograms = (DLIAudiograms) this.MemberwiseClone();

            if (_left != null) dliAudiograms.Left = (DLIAudiogram) _left.Clone();
            if (_right != null) dliAudiograms._right = (DLIAudiogram) _right.Clone();

            return dliAudiograms;
        }
    }

    public class DLIAudiogram : ICloneable, IIsEmptyAndMeascond
    {
        #region Constructors

        public DLIAudiogram()
        {
            Comment = "";
            Curve = new DLIPointSortedList();
            MeasCond = new MeasCond();
        }

        /// <summary>
        /// Each source point is added under its Freq1 as the key. Comment is not assigned here, so
        /// it stays null, unlike in the parameterless constructor.
        /// </summary>
        public DLIAudiogram(BriteMex.Data.Audiogram.Aud200.TDLIAudiogram noah)
        {
            int count = noah.Curve.Count;

            Curve = new DLIPointSortedList();
            for (int index = 0; index < count; index++)
            {
                BriteMex.Data.Audiogram.AudCommon.TDLIPoint tDLIPoint = noah.Curve[index];
                Curve.Add(tDLIPoint.Freq1, new DLIPoint(tDLIPoint.Freq1, tDLIPoint.Intensity1, tDLIPoint.Intensity2, tDLIPoint.ModSize));
            }
            
            MeasCond = MeasCond.FromTMeasCond(noah.MeasCond, AudiometerTestMode.Dli, ToneMeasurementType.Unspecified, SpeechMeasurementType.Undefined);
        }

        #endregion Constructors

        #region Properties

        public DLIPointSortedList Curve { get; set; }
        public MeasCond MeasCond { get; set; }
        public string Comment { get; set; }

        #endregion Properties

        #region Methods

        public void Clear()
        {
            Comment = "";
            ClearEverythingButComment();
        }

        public void ClearEverythingButComment()
        {
            Curve.Clear();
            MeasCond = new MeasCond();
        }

        /// <summary>
        /// Only the curve decides emptiness; a comment or measurement condition alone does not
        /// count.
        /// </summary>
        public bool IsEmpty { get { return Curve.Count <= 0; } }

        /// <summary>
        /// Points are copied in Curve.Values order, so the point at position 0 in the curve becomes
        /// index 0 in the stored curve.
        /// </summary>
        public static explicit operator TDLIAudiogram(DLIAudiogram dliAudiogram)
        {
            TDLIAudiogram noah = new TDLIAudiogram();
            noah.MeasCond = (BriteMex.Data.Audiogram.Aud200.TMeasCond)dliAudiogram.MeasCond;

            int count = dliAudiogram.Curve.Count;
            
            for (int index = 0; index < count; index++)
            {
                noah.Curve[index] = (BriteMex.Data.Audiogram.AudCommon.TDLIPoint)dliAudiogram.Curve.Values[index];
            }
            return noah;
        }

		/// <summary>
		/// Checks whether an DLIAudiogram is defined
		/// </summary>
		/// <param name="audiogram">the DLIAudiogram to check</param>
		/// <returns>true if the DLIAudiogram is defined</returns>
		public static bool IsDefined(BriteMex.Data.Audiogram.Aud200.TDLIAudiogram audiogram)
		{
			// Only the first point is checked, so a curve with a valid first point counts as
			// defined whatever follows it.
			if(!audiogram.Curve[0].IsValid())
				return false;
			else
				return true;
		}

        #endregion Methods

        public object Clone()
        {
            // The Comment string is shared, while MeasCond and Curve get their own copies, so
            // editing the clone's points leaves the original unchanged.
            DLIAudiogram clone = (DLIAudiogram)this.MemberwiseClone();
            // clone the MeasCond too
            clone.MeasCond = (MeasCond)this.MeasCond.Clone();
            clone.Curve = (DLIPointSortedList) this.Curve.Clone();
            return clone;
        }
    }
}
