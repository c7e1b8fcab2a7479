/*
 * Holds one audiogram tone point in nullable fields, so the same class works both as a full point
 * and as a delta in which null means unchanged. Constructors fill it from another ITonePoint, from
 * explicit values, or from the TTonePoint and TToneSecondaryPoint data records, and the TTonePoint
 * and TToneSecondaryPoint properties convert it back. The explicit ITonePoint members, equality,
 * hashing and the TTonePoint conversion unwrap the nullables and need set values, so the static
 * IsDefined checks read IDeltaTonePoint first. ExtractDeltaTonePoint and MergeDeltaTonePoint walk
 * the public read/write properties by reflection to build and apply deltas, and GetMaskingLevels
 * looks up Intensity2 for each frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Implements ITonePoint with non-nullable explicit members over nullable storage; the public
    /// nullable properties with the same names are what the reflection-based delta code sees.
    /// </summary>
    public class TonePoint : ITonePoint, IComparable<ITonePoint>, IDeltaTonePoint, ICloneable
    {
        /// <summary>
        /// Shared sentinel with every short field at -32767 and both statuses psUnknown;
        /// IsUndefined is true for it.
        /// </summary>
        public static readonly TonePoint Undefined = new TonePoint((short)-32767);

        /// <summary>
        /// -32767 is the value the rest of the class treats as not set: IsUndefined, IsDefined and
        /// GetMaskingLevel test for it, and TToneSecondaryPoint falls back to it.
        /// </summary>
        private const short Freq1Default = -32767;
        private const short Freq2Default = -32767;
        private const short Intensity1Default = -32767;
        private const short Intensity2Default = -32767;
        private const short IntensitySecondaryDefault = -32767;
        private const short MaskingThresholdDefault = -32767;
        private const TPointStatus StatusDefault = TPointStatus.psUnknown;
        private const TPointStatus StatusSecondaryDefault = TPointStatus.psUnknown;
        private const bool MaskingWarningDefault = false;

        /// <summary>
        /// Each field is nullable so a delta point can leave it null to mean unchanged; every
        /// constructor except TonePoint(false) sets all ten fields.
        /// </summary>
        private short? _freq1;
        private short? _freq2;
        private short? _intensity1;
        private short? _intensity2;
        private short? _intensitySecondary;
        private short? _maskingThreshold;
        private TPointStatus? _status;
        private TPointStatus? _statusSecondary;
        private AmbientNoiseStatus? _ambientNoiseStatus;
        private bool? _maskingWarning;

        public TonePoint()
        {
            Initialize();
        }

        /// <summary>
        /// With false every field stays null, which CreateDeltaTonePoint relies on as its empty
        /// delta before ExtractDeltaTonePoint fills it.
        /// </summary>
        public TonePoint(bool initialize)
        {
            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Creates a new TonePoint object by copying an existing one
        /// </summary>
        /// <param name="tonePoint">The ToneToneObject</param>
        public TonePoint(ITonePoint tonePoint)
        {
                
            // Values are read through ITonePoint, so each arrives as a plain short or enum; when
            // the source is a TonePoint, its explicit members unwrap its nullables, so every one
            // of its fields must be set.
            _freq1              = tonePoint.Freq1;
            _freq2              = tonePoint.Freq2;
            Intensity1          = tonePoint.Intensity1;
            Intensity2          = tonePoint.Intensity2;
            _intensitySecondary = tonePoint.IntensitySecondary;
            _maskingThreshold   = tonePoint.MaskingThreshold;
            MaskingWarning      = tonePoint.MaskingWarning;
            Status     = tonePoint.Status;
            _statusSecondary    = tonePoint.StatusSecondary;
            _ambientNoiseStatus = tonePoint.AmbientNoiseStatus;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TonePoint"/> class.
        /// </summary>
        /// <param name="freq1">The freq1.</param>
        /// <param name="freq2">The freq2.</param>
        /// <param name="intensity1">The intensity1.</param>
        /// <param name="intensity2">The intensity2.</param>
        /// <param name="status">The tone points status.</param>
        /// <param name="intensitySecondary">The intensity secondary.</param>
        public TonePoint(short freq1, short freq2, short intensity1, short intensity2, TPointStatus status, short intensitySecondary, short maskingThreshold, TPointStatus statusSecondary, bool maskingWarning, AmbientNoiseStatus ambientNoiseStatus)
        {

            _freq1              = freq1;
            _freq2              = freq2;
            Intensity1          = intensity1;
            Intensity2          = intensity2;
            Status              = status;
            _intensitySecondary = intensitySecondary;
            _maskingThreshold   = maskingThreshold;
            _statusSecondary    = statusSecondary;
            MaskingWarning      = maskingWarning;
            _ambientNoiseStatus = ambientNoiseStatus;
        }

        /// <summary>
        /// Shorter form for primary-only points: secondary intensity and masking threshold get
        /// -32767, secondary status psUnknown and ambient noise the enum default.
        /// </summary>
        public TonePoint(short freq1, short freq2, short intensity1, short intensity2, TPointStatus status, bool maskingWarning)
        {

            _freq1              = freq1;
            _freq2              = freq2;
            Intensity1          = intensity1;
            Intensity2          = intensity2;
            Status              = status;
            _intensitySecondary = IntensitySecondaryDefault;
            _maskingThreshold   = MaskingThresholdDefault;
            _statusSecondary    = StatusSecondaryDefault;
            MaskingWarning      = maskingWarning;
            _ambientNoiseStatus = default(AmbientNoiseStatus);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TonePoint"/> class.
        /// </summary>
        /// <param name="ttonePoint">The ttone point.</param>
        /// <param name="secondaryPoint">The secondary point.</param>
        public TonePoint(TTonePoint ttonePoint, TToneSecondaryPoint secondaryPoint)
        {

            Status = ttonePoint.Status;
            _freq1 = ttonePoint.Freq1;
            _freq2 = ttonePoint.Freq2;
            Intensity1 = ttonePoint.Intensity1;
            Intensity2 = ttonePoint.Intensity2;
            // A missing secondary record leaves the secondary part in the same unset state
            // Initialize uses; masking warning and ambient noise come from neither record.
            if (secondaryPoint != null)
            {
                _statusSecondary = secondaryPoint.Status;
                _intensitySecondary = secondaryPoint.Intensity;
                _maskingThreshold = secondaryPoint.MaskingThreshold;
            }
            else
            {
                _statusSecondary = TPointStatus.psUnknown;
                _intensitySecondary = IntensitySecondaryDefault;
                _maskingThreshold = MaskingThresholdDefault;

            }
            MaskingWarning = MaskingWarningDefault;
            _ambientNoiseStatus = default(AmbientNoiseStatus);
        }

        /// <summary>
        /// Called only to build Undefined: every short field gets the given value.
        /// </summary>
        private TonePoint(short value)
        {
            _freq1              = value;
            _freq2              = value;
            Intensity1          = value;
            Intensity2          = value;
            _intensitySecondary = value;
            _maskingThreshold   = value;
            Status              = TPointStatus.psUnknown;
            _statusSecondary    = TPointStatus.psUnknown;
            MaskingWarning      = false;
            _ambientNoiseStatus = default(AmbientNoiseStatus);
        }

        private void Initialize()
        {
            _freq1 = Freq1Default;
            _freq2 = Freq2Default;
            Intensity1 = Intensity1Default;
            Intensity2 = Intensity2Default;
            _intensitySecondary = IntensitySecondaryDefault;
            _maskingThreshold = MaskingThresholdDefault;
            MaskingWarning = MaskingWarningDefault;
            _ambientNoiseStatus = default(AmbientNoiseStatus);
            Status = StatusDefault;
            _statusSecondary = StatusSecondaryDefault;
        }

		/// <summary>
		/// MemberwiseClone copies the ten nullable value-type fields, so the clone shares no
		/// mutable state with the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
        }

        /// <summary>
        /// These public nullable properties are the ones MergeDeltaTonePoint and
        /// ExtractDeltaTonePoint enumerate, since each has both a getter and a setter; any further
        /// public read/write property would join the delta logic too.
        /// </summary>
        public short? Freq1
        {
            get { return _freq1; }
            set { _freq1 = value; }
        }

        public short? Freq2
        {
            get { return _freq2; }
            set { _freq2 = value; }
        }

        public short? Intensity1
        {
            get { return _intensity1; }
            set { _intensity1 = value; }
        }

        public short? Intensity2
        {
            get { return _intensity2; }
            set { _intensity2 = value; }
        }

        public short? IntensitySecondary
        {
            get { return _intensitySecondary; }
            set { _intensitySecondary = value; }
        }

        public short? MaskingThreshold
        {
            get { return _maskingThreshold; }
            set { _maskingThreshold = value; }
        }

        public TPointStatus? Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public TPointStatus? StatusSecondary
        {
            get { return _statusSecondary; }
            set { _statusSecondary = value; }
        }

        public AmbientNoiseStatus? AmbientNoiseStatus
        {
            get { return _ambientNoiseStatus; }
            set { _ambientNoiseStatus = value; }
        }

        public bool? MaskingWarning
        {
            get { return _maskingWarning; }
            set { _maskingWarning = value; }
        }




        /// <summary>
        /// Each explicit member calls Value on its nullable, so reading a TonePoint through
        /// ITonePoint throws InvalidOperationException for any field left null, as in a delta
        /// point.
        /// </summary>
        short ITonePoint.Freq1 { get { return _freq1.Value; } }
        short ITonePoint.Freq2 { get { return _freq2.Value; } }
        short ITonePoint.Intensity1 { get { return _intensity1.Value; } }
        /// <summary>
        /// Converts the stored Intensity1 with From_dB10_to_double; ToString divides the same value
        /// by 10 to print dB.
        /// </summary>
        double ITonePoint.Intensity1dB { get { return _intensity1.Value.From_dB10_to_double(); } }
        short ITonePoint.Intensity2 { get { return _intensity2.Value; } }
        short ITonePoint.IntensitySecondary { get { return _intensitySecondary.Value; } }
        short ITonePoint.MaskingThreshold { get { return _maskingThreshold.Value; } }
        TPointStatus ITonePoint.Status { get { return _status.Value; } }
        TPointStatus ITonePoint.StatusSecondary { get { return _statusSecondary.Value; } }
        bool ITonePoint.MaskingWarning { get { return _maskingWarning.Value; } }
        AmbientNoiseStatus ITonePoint.AmbientNoiseStatus { get { return _ambientNoiseStatus.Value; } }

        /// <summary>
        /// Gets a value indicating whether the point is undefined.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the point is undefined; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUndefined
        {
            get {

                // A null frequency counts as undefined just like the -32767 marker; no other field
                // is checked, so a point with a real Freq1 and unset intensities is not undefined.
                if (_freq1.HasValue == false)
                    return true;

                if ((int?) _freq1 != -32767)
                    return false;

                return true;
            }
        }

        #region Overrides and Operator Implementations
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Delegates to the == operator, so the same five fields decide; any other type, null
            // included, is unequal.
            return (obj is TonePoint) && (this == (TonePoint)obj);
        }


        public static bool operator ==(TonePoint x, TonePoint y)
        {
            if (ReferenceEquals(x, y)) return true;     // Handles null and both null
            if ((object)x == null || (object)y == null) return false;

            // Compares only both frequencies, both intensities and the primary status; secondary
            // values, masking threshold, masking warning and ambient noise are ignored, and two
            // nulls in the same field count as equal.
            return (x._freq1 == y._freq1) &&
                   (x._freq2 == y._freq2) &&
                   (x._intensity1 == y._intensity1) && 
                   (x._intensity2 == y._intensity2) &&
                   (x._status == y._status);
        }

        public static bool operator !=(TonePoint x, TonePoint y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the primary frequency alone, which stays consistent with == because equal
            // points share Freq1; a point with a null Freq1 throws here, and CompareTo orders by
            // this value.
            return _freq1.Value;
        }

        /// <summary>
        /// Judges a raw TTonePoint: frequency 0 or -32767, or intensity -32767, means not defined;
        /// after that the three no-response statuses count as defined, the three psDefinedPrimary
        /// statuses do not, and any other status does.
        /// </summary>
        public static bool IsDefined(BriteMex.Data.Audiogram.AudCommon.TTonePoint point)
        {
            if (point.Freq1 == 0)
                return false;

            if (point.Freq1 == -32767)
                return false;

            if (point.Intensity1 == -32767)
                return false;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psNoResponse)
                return true;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psNoResponseBC)
                return true;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psNoResponsePrimary)
                return true;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psDefinedPrimary)
                return false;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psDefinedPrimaryBC)
                return false;

            if (point.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.psDefinedPrimarySecondary)
                return false;

            return true;
        }

        /// <summary>
        /// Same status ladder as the TTonePoint overload, but with no frequency checks.
        /// </summary>
        public static bool IsDefined(ITonePoint point)
        {
            IDeltaTonePoint deltaPoint = point as IDeltaTonePoint;

            // For a TonePoint or other IDeltaTonePoint the nullables are tested first, because the
            // ITonePoint members read below would unwrap a null Intensity1 or Status and throw.
            if (deltaPoint != null)
            {
                if (deltaPoint.Intensity1.HasValue == false)
                    return false;

                if (deltaPoint.Status.HasValue == false)
                    return false;
            }
            if (point.Intensity1 == -32767)
                return false;

            if (point.Status == TPointStatus.psNoResponse)
                return true;

            if (point.Status == TPointStatus.psNoResponseBC)
                return true;

            if (point.Status == TPointStatus.psNoResponsePrimary)
                return true;

            if (point.Status == TPointStatus.psDefinedPrimary)
                return false;

            if (point.Status == TPointStatus.psDefinedPrimaryBC)
                return false;

            if (point.Status == TPointStatus.psDefinedPrimarySecondary)
                return false;

            return true;
        }

        /// <summary>
        /// Unlike IsDefined, each listed status, the no-response ones included, means the secondary
        /// value is not defined; only a set intensity other than -32767 with some other status,
        /// such as psUnknown, returns true.
        /// </summary>
        public static bool IsSecondaryDefined(ITonePoint point)
        {
            IDeltaTonePoint deltaPoint = point as IDeltaTonePoint;

            if (deltaPoint != null) {
                // These null checks guard the unwrapping done by the ITonePoint members read
                // below.
                if (deltaPoint.IntensitySecondary.HasValue == false)
                    return false;

                if (deltaPoint.StatusSecondary.HasValue == false)
                    return false;
            }

            if (point.IntensitySecondary == -32767)
                return false;

            if (point.StatusSecondary == TPointStatus.psNoResponse)
                return false;

            if (point.StatusSecondary == TPointStatus.psNoResponseBC)
                return false;

            if (point.StatusSecondary == TPointStatus.psNoResponsePrimary)
                return false;

            if (point.StatusSecondary == TPointStatus.psDefinedPrimary)
                return false;

            if (point.StatusSecondary == TPointStatus.psDefinedPrimaryBC)
                return false;

            if (point.StatusSecondary == TPointStatus.psDefinedPrimarySecondary)
                return false;

            return true;
        }

        public TTonePoint TTonePoint
        {
            // Requires all five primary fields to be set, since each is unwrapped with Value;
            // secondary, masking and ambient noise values are not carried into TTonePoint.
            get
            {
                TTonePoint ttonePoint = new TTonePoint();
                ttonePoint.Freq1 = _freq1.Value;
                ttonePoint.Freq2 = _freq2.Value;
                ttonePoint.Intensity1 = _intensity1.Value;
                ttonePoint.Intensity2 = _intensity2.Value;
                ttonePoint.Status = _status.Value;
                return ttonePoint;
            }
        }

        public TToneSecondaryPoint TToneSecondaryPoint
        {
            get
            {
                // Unlike TTonePoint, nulls are tolerated here: a missing status becomes
                // psNoResponse and a missing intensity or masking threshold becomes -32767, so a
                // delta point can still be converted.
                return new TToneSecondaryPoint()
                    {
                        Status = _statusSecondary.HasValue ? _statusSecondary.Value : TPointStatus.psNoResponse,
                        Intensity = _intensitySecondary.HasValue ? _intensitySecondary.Value : (short)-32767,
                        MaskingThreshold = _maskingThreshold.HasValue ? _maskingThreshold.Value : (short)-32767
                    };
            }
        }

        public int CompareTo(ITonePoint other)
        {
            // Orders by GetHashCode, which for a TonePoint is Freq1: 1000 against 2000 returns -1.
            // Points with the same Freq1 compare as 0 even when their intensities differ, and for
            // other ITonePoint types the order follows their own hash codes.
            int myHashCode = GetHashCode();
            int otherHashCode = other.GetHashCode();

            if (myHashCode > otherHashCode)
                return 1;

            if (myHashCode < otherHashCode)
                return -1;

            return 0;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Intensities are divided by 10 before printing, so Intensity1 355 at Freq1 1000
            // prints as 35.5dB@1000Hz; a null field prints as empty, because arithmetic on a null
            // nullable stays null.
            return string.Format(CultureInfo.InvariantCulture, "{0}dB@{1}Hz, {2}dB@{3}Hz", _intensity1/10d, _freq1, _intensity2/10d, _freq2);
        }

        #endregion

        #region Delta mangement stuff

        /// <summary>
        /// Creates a new instance of the TonePoint and merges the delta tonepoint with the original
        /// tone point and fills the resulting object.
        /// </summary>
        /// <param name="orgTonePoint">The org tone point.</param>
        /// <param name="deltaTonePoint">The delta tone point.</param>
        /// <returns></returns>
        private static TonePoint CreateMergedTonePoint(TonePoint orgTonePoint, TonePoint deltaTonePoint)
        {
            // Starts from a fully initialized point, though the merge overwrites every read/write
            // property anyway.
            TonePoint newTonePoint = new TonePoint();
            MergeDeltaTonePoint(newTonePoint, orgTonePoint, deltaTonePoint);

            return newTonePoint;
        }

        /// <summary>
        /// Merges the delta tonepoint with the original tone point and fills the result in a new object
        /// </summary>
        /// <param name="newTonePoint">The new tone point.</param>
        /// <param name="orgTonePoint">The org tone point.</param>
        /// <param name="deltaTonePoint">The delta tone point.</param>
        public static void MergeDeltaTonePoint(TonePoint newTonePoint, TonePoint orgTonePoint, TonePoint deltaTonePoint)
        {
            // Reflection yields the ten public nullable properties plus IsUndefined, TTonePoint
            // and TToneSecondaryPoint; those three have no setter and fail the CanWrite test, and
            // the explicit interface members are not public and never appear.
            foreach (PropertyInfo pi in typeof(TonePoint).GetProperties(BindingFlags.Instance|BindingFlags.Public))
            {
                if (pi.CanRead && pi.CanWrite)
                {
                    object value;

                    object delataValue = null;

                    if (deltaTonePoint != null)
                    {
                        delataValue = pi.GetValue(deltaTonePoint, null);
                    }

                    // A boxed null nullable is null, so any property the delta leaves null falls
                    // back to the original: with delta Intensity1 400 and everything else null,
                    // the result is the original point with Intensity1 400. A null deltaTonePoint
                    // copies the original unchanged; orgTonePoint itself must not be null.
                    if (delataValue != null)
                        value = delataValue;
                    else
                        value = pi.GetValue(orgTonePoint, null);

                    pi.SetValue(newTonePoint, value, null);
                }
            }

        }

        /// <summary>
        /// Creates a new instance that containes the delta values of the newTone compared 
        /// to the oldTone
        /// </summary>
        /// <param name="newTonePoint">The new tone point.</param>
        /// <param name="oldTonePoint">The old tone point.</param>
        /// <returns></returns>
        public static TonePoint CreateDeltaTonePoint(TonePoint newTonePoint, TonePoint oldTonePoint)
        {
            // The delta starts with every field null, so properties that did not change stay null.
            TonePoint deltaTonePoint = new TonePoint(false);

            ExtractDeltaTonePoint(deltaTonePoint, newTonePoint, oldTonePoint);

            return deltaTonePoint;

        }

        /// <summary>
        /// Extracts the delta tonepoint from the new and old tonepoint.
        /// </summary>
        /// <param name="deltaTonePoint">The delta tone point.</param>
        /// <param name="newTonePoint">The new tone point.</param>
        /// <param name="oldTonePoint">The old tone point.</param>
        public static void ExtractDeltaTonePoint(TonePoint deltaTonePoint, TonePoint newTonePoint, TonePoint oldTonePoint)
        {
            foreach (PropertyInfo pi in typeof(TonePoint).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (pi.CanRead && pi.CanWrite)
                {
                    object newValue = pi.GetValue(newTonePoint, null);
                    object oldValue = pi.GetValue(oldTonePoint, null);

                    object deltaValue;
                    // Boxed values are compared with Equals, so equal shorts or enums give null
                    // and differing ones keep the new value: old Intensity1 300 and new 350 give a
                    // delta holding only Intensity1 350, and merging that onto the old point
                    // rebuilds the new one. newValue is dereferenced, so every property of
                    // newTonePoint must be set; a null in oldTonePoint counts as different.
                    if (newValue.Equals(oldValue) == false)
                        deltaValue = newValue;
                    else
                        deltaValue = null;

                    pi.SetValue(deltaTonePoint, deltaValue, null);
                }
            }
        }


        #endregion


        /// <summary>
        /// Exchanges the first and second frequency and intensity pairs; statuses, secondary values
        /// and masking data stay as they are.
        /// </summary>
        public void Swap()
        {
            short? tempFreq = this.Freq1;
            this.Freq1 = this.Freq2;
            this.Freq2 = tempFreq;
            short? tempIntensity = this.Intensity1;
            this.Intensity1 = this.Intensity2;
            this.Intensity2 = tempIntensity;
        }

        /// <summary>
        /// Gets the masking thresholds for the specified set of frequencies.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="tonePoints">The tone points.</param>
        /// <returns></returns>
        public static IEnumerable<short?> GetMaskingLevels(IEnumerable<short> frequencies, IEnumerable<ITonePoint> tonePoints)
        {
            
            if (frequencies == null)
                return null;

            // With no tone points each frequency maps to null, keeping one result per requested
            // frequency.
            if (tonePoints == null)
                return frequencies.Select((freq) => { return (short?) null; });

            // Select is lazy, so GetMaskingLevel runs, and can throw, only when the caller
            // enumerates the result, and again on each enumeration.
            return frequencies.Select((freq) => { return GetMaskingLevel(freq, tonePoints); });
        }

        /// <summary>
        /// Gets the masking threshold
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="tonePoints"></param>
        /// <returns></returns>
        private static short? GetMaskingLevel(short frequency, IEnumerable<ITonePoint> tonePoints)
        {
            if (tonePoints == null)
                return null;

            // Matches on the primary frequency only, read through ITonePoint; ToList fixes the
            // matches so the count and Single work on one evaluation.
            var q = tonePoints.Where(tonePoint => tonePoint.Freq1 == frequency).ToList();
            int numPoints = q.Count();
            // Two or more points at one frequency are rejected with ArgumentException rather than
            // one being picked.
            if(numPoints > 1) 
                throw new ArgumentException("GetMaskingThreshold says: I expected at most 1 tone points. I found " + numPoints + " tone points. Frequency = " + frequency);
            if (numPoints == 0)
                return null;
            var point = q.Single();
            // Intensity2 -32767 means no masking level; otherwise it is divided by 10 with integer
            // division, which truncates toward zero: 355 gives 35 and -55 gives -5.
            if (point.Intensity2 != -32767)
                return (short)(point.Intensity2 / 10);
            return null;
        }
    }
}
