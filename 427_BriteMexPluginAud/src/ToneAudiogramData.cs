/*
 * Converts tone audiograms between the Aud200 record types and an in-memory form: a MeasCond plus
 * a TonePointSortedList keyed by frequency. On the reading side, the constructors pick a
 * measurement type from the runtime class name of the record. _ToneAudiogram then merges the
 * primary curve, the THR secondary curve and the optional ambient-noise curve into one TonePoint
 * per frequency, and sets measCond along the way. The XML constructor reads all the same values
 * from a single curve whose points already carry the secondary values. On the writing side,
 * InitBaseAudiogram (reached through ToNoah and the explicit operators) packs the points back into
 * separate arrays in list order. Ambient-noise status, MPANL standard and evaluation enums are
 * mapped in both directions, and anything unrecognised falls back to Unknown.
 */
#region

using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;
using Aud200 = BriteMex.Data.Audiogram.Aud200;
using Aud200_2 = BriteMex.Data.Audiogram.Aud200_2;
using Aud200_3 = BriteMex.Data.Audiogram.Aud200_3;
using Aud200_11 = BriteMex.Data.Audiogram.Aud200_11;
using Aud200_4XML = BriteMex.Data.Audiogram.Aud200_4XML;
using Aud200_11XML = BriteMex.Data.Audiogram.Aud200_11XML;
using AudCommon = BriteMex.Data.Audiogram.AudCommon;
using Common = BriteMex.Data.Common;

#endregion

namespace BriteMex.Plugin.Aud {
    public sealed class
        ToneAudiogramData : IToneAudiogram, ICloneable
       {

        /// <summary>
        /// Sentinel for an unset 16-bit field; it is compared against frequencies, intensities and
        /// masking thresholds when reading and writing records.
        /// </summary>
        private const short Undefined16Bit = -32767;

        /// <summary>
        /// Logs the message and the stack trace as captured here, then rethrows. Because it never
        /// returns normally, a failing point inside a constructor loop ends the whole conversion
        /// rather than skipping that point.
        /// </summary>
        private static void handleException(Exception e) {
            OdsTrace.Instance.WriteWarning("ToneAudiogramData.handleException says hello");
            OdsTrace.Instance.WriteWarning("The exception message is: " + e.Message);
            OdsTrace.Instance.WriteWarning("The exception stack trace is: " + e.StackTrace);
            OdsTrace.Instance.WriteWarning(
                "ToneAudiogramData.handleException says goodbye - rethrowing the exception");

            throw e;
        }

        /// <summary>
        /// Set by the constructors, by _ToneAudiogram as a side effect, or through the MeasCond
        /// setter. Only the (MeasCond, curve) constructor or the setter can leave it null, which
        /// GetHashCode allows for.
        /// </summary>
        private MeasCond measCond;
        /// <summary>
        /// The reference is fixed after construction, but the list itself stays mutable and is
        /// handed out unchanged by every Curve property.
        /// </summary>
        internal readonly TonePointSortedList innerCurve;


        /// <summary>
        /// Works in two passes. The first adds each defined primary point under its Freq1 and takes
        /// the ambient-noise entry at the same index ix, so that curve must line up index for index
        /// with the primary curve. The second merges the secondary curve into the same dictionary.
        /// The method also assigns the measCond field, so it is meant to run once, from a
        /// constructor.
        /// </summary>
        private TonePointSortedList _ToneAudiogram(Aud200.BaseAudiogram toneAudiogram, Aud200_2.TToneTHRAudiogramExtension thrExtension, Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencyCurve, Aud200_11.TToneTHRAmbientNoiseExtension ambientNoiseExtensionCurve, ToneMeasurementType type) {
            var result = new TonePointSortedList();

            var count = toneAudiogram.Curve.Count;

            for (int ix = 0; ix < count; ix++) {
                var point = toneAudiogram.Curve[ix];

                // Undefined primary points are skipped, and with them their index-aligned
                // ambient-noise entries.
                if (TonePoint.IsDefined(point)) {
                    try {
                        TonePoint newPoint = new TonePoint(point, null);

                        if (ambientNoiseExtensionCurve != null) {
                            newPoint.AmbientNoiseStatus = FromNoahAmbientNoiseStatus(ambientNoiseExtensionCurve.AmbientNoiseCurve[ix]);
                        }
                        result.Add(point.Freq1, newPoint);
                    }
                    catch (Exception e) {
                        handleException(e);
                    }
                }
            }

            if (thrExtension != null) {
                count = thrExtension.SecondaryCurve.Count;

                for (int i = 0; i < count; i++) {
                    var secondaryPoint = thrExtension.SecondaryCurve[i];

                    // Uses the explicit secondary frequency when one exists, otherwise the primary
                    // frequency at the same index. For example, if entry 3 holds -32767 and
                    // Curve[3].Freq1 is 1000, the secondary values land on the 1000 point. This is
                    // why the primary curve must have at least as many entries as the secondary
                    // curve; the index is read even when the secondary point turns out to be null.
                    int secondaryFrequency = 
                        (secondaryFrequencyCurve == null
                        || secondaryFrequencyCurve[i].Frequency == Undefined16Bit)
                        ? toneAudiogram.Curve[i].Freq1
                        : secondaryFrequencyCurve[i].Frequency;

                    if (secondaryPoint == null) {
                        continue;
                    }
                    TonePoint newPoint;
                    // A secondary value at a frequency with no defined primary point gets its own
                    // new point, with Freq1 and Freq2 both set to that frequency.
                    if (result.ContainsKey(secondaryFrequency)) {
                        newPoint = result[secondaryFrequency];
                    }
                    else {
                        newPoint = new TonePoint();
                        newPoint.Freq1 = (short?)secondaryFrequency;
                        newPoint.Freq2 = (short?)secondaryFrequency;
                        result.Add(secondaryFrequency, newPoint);
                    }

                    newPoint.IntensitySecondary = secondaryPoint.Intensity;
                    newPoint.MaskingThreshold = secondaryPoint.MaskingThreshold;
                    newPoint.StatusSecondary = (AudCommon.TPointStatus?)secondaryPoint.Status;
                }
            }

            // The test mode is always ManualThreshold and the speech type always MCLRefProc,
            // whatever the tone measurement type is.
            measCond = MeasCond.FromTMeasCond( toneAudiogram.MeasCond, AudiometerTestMode.ManualThreshold, type , AudCommon.SpeechMeasurementType.MCLRefProc );

            // When the THR extension is present, its extended transducer types replace the ones
            // FromTMeasCond produced.
            if (thrExtension != null) {
                measCond.TransType1 = thrExtension.MeasCondExtension.TransTypeExtended1;
                measCond.TransType2 = thrExtension.MeasCondExtension.TransTypeExtended2;
            }

            return result;
        }

        /// <summary>
        /// A null or invalid record yields a freshly constructed AmbientNoiseStatus with no fields
        /// assigned. The level is converted with NoahConvert.FromDb10, and ToNoahAmbientNoiseStatus
        /// uses ToDb10 for the reverse step.
        /// </summary>
        public static AmbientNoiseStatus FromNoahAmbientNoiseStatus(Aud200_11.TAmbientNoiseStatus noahAmbientNoiseStatus) {
            AmbientNoiseStatus result = new AmbientNoiseStatus();

            if (null != noahAmbientNoiseStatus && noahAmbientNoiseStatus.IsValid()) {
                result.Status = FromNoahAmbientNoiseEvaluation(noahAmbientNoiseStatus.Status);
                result.MaximumRelativeAmbientNoiseLevel = Common.NoahConvert.FromDb10(
                    noahAmbientNoiseStatus.MaximumRelativeAmbientNoiseLevel);
                result.FrequencyOfMaximumRelativeAmbientNoiseLevel = noahAmbientNoiseStatus.FrequencyOfMaximumRelativeAmbientNoiseLevel;
                result.Standard = FromNoahMpanlStandard(noahAmbientNoiseStatus.Standard);
            }

            return result;

        }

        private static MpanlStandard FromNoahMpanlStandard(Aud200_11.TMpanlStandard noahMpanlStandard) {
            if(noahMpanlStandard == Aud200_11.TMpanlStandard.ANSI3_1_1999) {
                return MpanlStandard.ANSI_S3_1_1999;
            }
            else if( noahMpanlStandard == Aud200_11.TMpanlStandard.ISO8253_1_2010) {
                return MpanlStandard.ISO_8253_1_2010;
            }

            // ANSI3_1_1999 and ISO8253_1_2010 are the only recognised inputs.
            return MpanlStandard.Unknown; //And of course also if the value is not defined.
        }

        /// <summary>
        /// Each value other than OK, Warning and Error maps to Unknown.
        /// </summary>
        private static Status FromNoahAmbientNoiseEvaluation( Aud200_11.TAmbientNoiseEvaluation noahAmbientNoiseEvaluation ) {
            switch(noahAmbientNoiseEvaluation) {
                case Aud200_11.TAmbientNoiseEvaluation.OK:
                    return Status.OK;
                case Aud200_11.TAmbientNoiseEvaluation.Warning:
                    return Status.Warning;
                case Aud200_11.TAmbientNoiseEvaluation.Error:
                    return Status.Error;
            }
            return Status.Unknown;
        }


        /// <summary>
        /// Every extension argument may be null and is then simply not read. Class names other than
        /// the three listed leave the type Unspecified, and the match is on the short name only,
        /// ignoring namespace.
        /// </summary>
        public ToneAudiogramData(Aud200.BaseAudiogram audiogram, Aud200_2.TToneTHRAudiogramExtension thrExtension, Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencyCurve, Aud200_11.TToneTHRAmbientNoiseExtension ambientNoiseExtensionCurve) {
            ToneMeasurementType measurementType = ToneMeasurementType.Unspecified;
            switch (audiogram.GetType().Name) {
                case "TToneTHRAudiogram":
                    measurementType = ToneMeasurementType.THR;
                    break;
                case "TToneUCLAudiogram":
                    measurementType = ToneMeasurementType.UCL;
                    break;
                case "TToneMCLAudiogram":
                    measurementType = ToneMeasurementType.MCL;
                    break;
            }
            innerCurve = _ToneAudiogram(audiogram, thrExtension, secondaryFrequencyCurve, ambientNoiseExtensionCurve, measurementType);
        }

        /// <summary>
        /// The XML record holds the primary and secondary values on the same point, so no frequency
        /// merging is needed here. The transducer types are derived from MeasCond by
        /// TTransTypeHelper instead of coming from an extension.
        /// </summary>
        public ToneAudiogramData(Aud200_11XML.TToneTHRAudiogram audiogram) {
            TonePointSortedList result = new TonePointSortedList();

            int count = audiogram.Curve.Count;

            for (int ix = 0; ix < count; ix++) {
                var point = audiogram.Curve[ix];

                if (TonePoint.IsDefined(point)) {
                    try {
                        TonePoint newPoint = new TonePoint(point, null);

                        // The ambient-noise status is read for every defined point; a null status
                        // maps to an empty AmbientNoiseStatus.
                        newPoint.AmbientNoiseStatus = FromNoahAmbientNoiseStatus(audiogram.Curve[ix].AmbientNoiseStatus);
                        result.Add(point.Freq1, newPoint);

                        //obtenemos los valores secundarios
                        newPoint.IntensitySecondary = ((Aud200_4XML.TTonePoint)audiogram.Curve[ix]).IntensitySecondary;
                        // Each curve element must be an Aud200_4XML.TTonePoint. Otherwise the cast
                        // throws, and handleException rethrows it, aborting construction.
                        newPoint.MaskingThreshold = ((Aud200_4XML.TTonePoint)audiogram.Curve[ix]).MaskingThreshold;
                        newPoint.StatusSecondary = ((Aud200_4XML.TTonePoint)audiogram.Curve[ix]).SecondaryStatus;

                    }
                    catch (Exception e) {
                        handleException(e);
                    }
                }
            }

            // The XML class is also named TToneTHRAudiogram, so matching on the short name maps it
            // to THR exactly as the binary class is.
            ToneMeasurementType measurementType = ToneMeasurementType.Unspecified;
            switch (audiogram.GetType().Name) {
                case "TToneTHRAudiogram":
                    measurementType = ToneMeasurementType.THR;
                    break;
                case "TToneUCLAudiogram":
                    measurementType = ToneMeasurementType.UCL;
                    break;
                case "TToneMCLAudiogram":
                    measurementType = ToneMeasurementType.MCL;
                    break;
            }

            measCond = MeasCond.FromTMeasCond(audiogram.MeasCond, AudiometerTestMode.ManualThreshold, measurementType, AudCommon.SpeechMeasurementType.MCLRefProc);

            Tuple<AudCommon.TTransType, AudCommon.TTransType> extTransTypes = Aud200.TTransTypeHelper.GetExtTransTypes(audiogram.MeasCond);
            measCond.TransType1 = extTransTypes.Item1;
            measCond.TransType2 = extTransTypes.Item2;


            innerCurve = result;
        }

        /// <summary>
        /// Reads only the primary curve, so the points get no secondary values or ambient-noise
        /// status, and the transducer types are left as FromTMeasCond set them.
        /// </summary>
        public ToneAudiogramData(Aud200.BaseAudiogram audiogram) {

            ToneMeasurementType measurementType = ToneMeasurementType.Unspecified;
            switch (audiogram.GetType().Name) {
                case "TToneTHRAudiogram":
                    measurementType = ToneMeasurementType.THR;
                    break;
                case "TToneUCLAudiogram":
                    measurementType = ToneMeasurementType.UCL;
                    break;
                case "TToneMCLAudiogram":
                    measurementType = ToneMeasurementType.MCL;
                    break;
            }
            innerCurve = _ToneAudiogram(audiogram, null, null, null, measurementType);
        }

        /// <summary>
        /// Stores both references as given, without copying; Clone relies on this by passing in its
        /// own copies.
        /// </summary>
        public ToneAudiogramData(MeasCond measCond, TonePointSortedList curve) {
            this.measCond = measCond;
            innerCurve = curve;

        }

        /// <summary>
        /// Starts with an empty curve, ready for points to be added.
        /// </summary>
        public ToneAudiogramData(ToneMeasurementType measurementType, AudCommon.TSignalOutput signalOutput) {

            this.measCond = new MeasCond(measurementType, signalOutput);
            innerCurve = new TonePointSortedList();
        }

        /// <summary>
        /// The interface view shares the same MeasCond instance, so changes made through either
        /// property are seen by both.
        /// </summary>
        IMeasCond IToneAudiogram.MeasCond {
            get { return measCond; }
        }

        public MeasCond MeasCond {
            get { return measCond; }
            set { measCond = value; }
        }

        /// <summary>
        /// The list and dictionary views both expose innerCurve itself, so edits through any view
        /// change this object.
        /// </summary>
        IList<ITonePoint> IToneAudiogram.Curve {
            get { return innerCurve; }
        }

        IDictionary<int, ITonePoint> IToneAudiogram.CurvePoints {
            get { return innerCurve; }
        }

        public TonePointSortedList Curve {
            get { return innerCurve; }
        }

        /// <summary>
        /// Goes through the single-argument constructor, so only primary points are read.
        /// </summary>
        public static explicit operator ToneAudiogramData(Aud200.TToneUCLAudiogram toneAudiogram) {
            return new ToneAudiogramData(toneAudiogram);
        }

        public static explicit operator ToneAudiogramData(Aud200.TToneMCLAudiogram toneAudiogram) {
            return new ToneAudiogramData(toneAudiogram);
        }

        /// <summary>
        /// Walks the points in list order, using two separate write indexes, so both target arrays
        /// are packed and not aligned with each other. For example, take points at 250 (primary
        /// only), 500 (Intensity1 is -32767, with a secondary value) and 1000 (both). The primary
        /// slots become 0=250 and 1=1000, and the secondary slots become 0=500 and 1=1000. When
        /// thrExtension is non-null, secondaryFrequencies must be supplied too.
        /// </summary>
        private static void InitBaseAudiogram(Aud200.BaseAudiogram newObj, Aud200_2.TToneTHRAudiogramExtension thrExtension, Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies, Aud200_11.TToneTHRAmbientNoiseExtension ambientNoiseExtension, ToneAudiogramData toneAudiogram) {
            newObj.MeasCond = MeasCond.Convert(toneAudiogram.MeasCond);

            int maxCount = toneAudiogram.Curve.Count;
            int primaryIx = 0;
            int secondaryIx = 0;

            for (int toneAudiogramIx = 0; toneAudiogramIx < maxCount; toneAudiogramIx++) {
                TonePoint point = toneAudiogram.innerCurve.Values[toneAudiogramIx];

                if (point.Intensity1 != Undefined16Bit) {
                    newObj.Curve[primaryIx] = point.TTonePoint;

                    // A missing second intensity also clears Freq2, so the record does not carry a
                    // frequency without an intensity.
                    if (point.Intensity2 == Undefined16Bit) {
                        newObj.Curve[primaryIx].Freq2 = Undefined16Bit;
                    }

                    if (ambientNoiseExtension != null) {
                        // Each point written while an ambient-noise extension is given must have
                        // its AmbientNoiseStatus set, because Value is read.
                        ambientNoiseExtension.AmbientNoiseCurve[primaryIx] = ToNoahAmbientNoiseStatus(point.AmbientNoiseStatus.Value);
                    }

                    ++primaryIx;
                }

                if (thrExtension == null) {
                    continue;
                }

                // A point is written to the secondary curve if it has a secondary intensity or a
                // masking threshold; only points with neither are left out.
                if ((point.IntensitySecondary == Undefined16Bit)
                    && point.MaskingThreshold == Undefined16Bit) {
                    continue;
                }

                thrExtension.SecondaryCurve[secondaryIx] = point.TToneSecondaryPoint;
                // The stored frequency is the point's Freq1, which is what _ToneAudiogram reads
                // back to re-key the secondary values.
                secondaryFrequencies[secondaryIx++].Frequency = point.Freq1.Value;

            }
            if (null == thrExtension) {
                return;
            }
            // Both transducer types must be set on measCond whenever a THR extension is written.
            thrExtension.MeasCondExtension.TransTypeExtended1 = toneAudiogram.measCond.TransType1.Value;
            thrExtension.MeasCondExtension.TransTypeExtended2 = toneAudiogram.measCond.TransType2.Value;

        }

        /// <summary>
        /// A status equal to default(AmbientNoiseStatus) is written as an empty record, which
        /// matches what FromNoahAmbientNoiseStatus produces for a null or invalid input.
        /// </summary>
        public static Aud200_11.TAmbientNoiseStatus ToNoahAmbientNoiseStatus(AmbientNoiseStatus ambientNoiseStatus) {
            Aud200_11.TAmbientNoiseStatus result = new Aud200_11.TAmbientNoiseStatus();
            if (ambientNoiseStatus.Equals(default(AmbientNoiseStatus))) {
                return new Aud200_11.TAmbientNoiseStatus();
            }

            result.Status = ToNoahAmbientNoiseEvaluation(ambientNoiseStatus.Status);
            result.MaximumRelativeAmbientNoiseLevel = Common.NoahConvert.ToDb10(ambientNoiseStatus.MaximumRelativeAmbientNoiseLevel);
            // The frequency is narrowed to short to fit the record field.
            result.FrequencyOfMaximumRelativeAmbientNoiseLevel = (short)ambientNoiseStatus.FrequencyOfMaximumRelativeAmbientNoiseLevel;
            result.Standard = ToNoahMpanlStandard(ambientNoiseStatus.Standard);


            return result;
        }

        private static Aud200_11.TMpanlStandard ToNoahMpanlStandard(MpanlStandard mpanlStandard) {
            switch(mpanlStandard) {
                case MpanlStandard.ANSI_S3_1_1999:
                    return Aud200_11.TMpanlStandard.ANSI3_1_1999;
                case MpanlStandard.ISO_8253_1_2010:
                    return Aud200_11.TMpanlStandard.ISO8253_1_2010;
                case MpanlStandard.Unknown:
                default:
                    return Aud200_11.TMpanlStandard.Unknown;
            }
        }

        private static Aud200_11.TAmbientNoiseEvaluation ToNoahAmbientNoiseEvaluation( Status status ) {
            switch (status) {
                case Status.OK:
                    return Aud200_11.TAmbientNoiseEvaluation.OK;
                case Status.Warning:
                    return Aud200_11.TAmbientNoiseEvaluation.Warning;
                case Status.Error:
                    return Aud200_11.TAmbientNoiseEvaluation.Error;
                case Status.Unknown:
                default:
                    return Aud200_11.TAmbientNoiseEvaluation.Unknown;
            }
        }

        /// <summary>
        /// Fills objects the caller supplies, in place. Unlike the explicit operators, it does not
        /// check the measurement type.
        /// </summary>
        public static void ToNoah(Aud200.TToneTHRAudiogram primaryCurve, Aud200_2.TToneTHRAudiogramExtension thrExtension, Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies, Aud200_11.TToneTHRAmbientNoiseExtension ambientNoiseExtension, ToneAudiogramData sourceCurve) {
            InitBaseAudiogram(primaryCurve, thrExtension, secondaryFrequencies, ambientNoiseExtension, sourceCurve);
        }

        /// <summary>
        /// Rejects any type other than UCL with InvalidCastException. No extensions are written, so
        /// secondary values and ambient noise are dropped.
        /// </summary>
        public static explicit operator Aud200.TToneUCLAudiogram(ToneAudiogramData toneAudiogram) {
            if (toneAudiogram.MeasCond.ToneMeasurementType != ToneMeasurementType.UCL) {
                throw new InvalidCastException(string.Format(
                    "Unable to cast a ToneAudiogramData of type {0} to TToneUCLAudiogram",
                    toneAudiogram.MeasCond.ToneMeasurementType));
            }

            Aud200.TToneUCLAudiogram newObj = new Aud200.TToneUCLAudiogram();
            InitBaseAudiogram(newObj, null, null, null, toneAudiogram);
            return newObj;
        }

        /// <summary>
        /// Rejects any type other than MCL. As with UCL, only primary points are written.
        /// </summary>
        public static explicit operator Aud200.TToneMCLAudiogram(ToneAudiogramData toneAudiogram) {
            if(toneAudiogram.MeasCond.ToneMeasurementType != ToneMeasurementType.MCL) {
                throw new InvalidCastException(string.Format(
                    "Unable to cast a ToneAudiogramData of type {0} to TToneMCLAudiogram",
                    toneAudiogram.MeasCond.ToneMeasurementType));
            }

            Aud200.TToneMCLAudiogram newObj = new Aud200.TToneMCLAudiogram();
            InitBaseAudiogram(newObj, null, null, null, toneAudiogram);
            return newObj;
        }

        /// <summary>
        /// Returns true as soon as one defined point is found, and false for an empty curve.
        /// </summary>
        public static bool IsDefined(Aud200.BaseAudiogram audiogram) {
            for (int ix = 0; ix < audiogram.Curve.Count; ix++) {
                if (TonePoint.IsDefined(audiogram.Curve[ix])) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The copy depth depends on the Clone methods of MeasCond and TonePointSortedList, and
        /// measCond must be non-null here.
        /// </summary>
        public object Clone() {
            return new ToneAudiogramData((MeasCond)this.measCond.Clone(), (TonePointSortedList)this.innerCurve.Clone());
        }

        /// <summary>
        /// The hash depends only on measCond, so audiograms with equal conditions but different
        /// curves share a hash. A null measCond falls back to the object's own hash.
        /// </summary>
        public override int GetHashCode() {
            if (measCond == null) {
                return base.GetHashCode();
            }
            return measCond.GetHashCode();
        }
    }
}
