/*
 * Recomputes masking warnings on tone threshold audiograms around one measurement condition. From
 * a list keyed by measurement condition, it picks the ipsilateral AC and BC audiograms and the
 * contralateral AC and BC audiograms, according to the condition's signal output. For each
 * frequency it then fetches the matching points and asks MaskingAssistant whether each point
 * should warn; a changed flag is written back by replacing the curve entry with a rebuilt point.
 * UpdateMaskingWarnings must run first, because the point and curve updates read the audiogram,
 * point and transducer fields it fills, and they return early while those are null. The point
 * fields are shared and are overwritten by SetPoints during each curve pass.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    abstract class MaskingSubScannerBase : MaskingScannerBase
    {
        /// <summary>
        /// Supplies the air-bone gap criterion and the transducer list used to look up transducers
        /// by type.
        /// </summary>
        private readonly BriteMex.Plugin.Aud.Data.Configuration.MaskingAssistantLevels maskingAssistantLevels;

        private ITonePoint ipsiAcTonePoint;
        private ITonePoint ipsiBcTonePoint;
        private TonePoint contraAcTonePoint;
        private ITransducer ipsiAcTransducer;

        /// <summary>
        /// Taken from the configuration; while it is null, both BC update methods return without
        /// doing anything.
        /// </summary>
        private int? requiredBcMaskingDifference;

        private ToneAudiogramData ipsiAc;
        private ToneAudiogramData ipsiBc;
        private ToneAudiogramData contraAc;
        private ToneAudiogramData contraBc;

        /// <summary>
        /// The ipsilateral points choose the frequency in UpdateMaskingWarnings.
        /// maskingAssistantLevels must not be null, as the constructor reads it.
        /// </summary>
        protected internal MaskingSubScannerBase(IMeasCond measCond, ITonePoint ipsiAcTonePoint, ITonePoint ipsiBcTonePoint, BriteMex.Plugin.Aud.Data.Configuration.MaskingAssistantLevels maskingAssistantLevels):base(measCond)
        {
            this.ipsiAcTonePoint = ipsiAcTonePoint;
            this.ipsiBcTonePoint = ipsiBcTonePoint;
            this.maskingAssistantLevels = maskingAssistantLevels;
            this.requiredBcMaskingDifference = maskingAssistantLevels.AirBoneGabMaskingCriterion;
        }

        /// <summary>
        /// Air and sound-field outputs return the audiogram stored under MeasCond itself. BoneLeft
        /// maps to AirRight and BoneRight maps to AirLeft; any other output gives null. MeasCond
        /// must be set, since only KeyNotFoundException is caught.
        /// </summary>
        protected internal ToneAudiogramData GetIpsiAcAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {

            try
            {
                switch (MeasCond.SignalOutput1)
                {
                    case TSignalOutput.AirRight:
                    case TSignalOutput.FieldRight:
                        return TryGetAudiogram(toneAudList, MeasCond);
                    case TSignalOutput.AirLeft:
                    case TSignalOutput.FieldLeft:
                        return TryGetAudiogram(toneAudList, MeasCond);
                    case TSignalOutput.BoneLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirRight);
                    case TSignalOutput.BoneRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirLeft);
                    default:
                        return null;
                }
            }
            catch (KeyNotFoundException)
            {
                
            }
            return null;
        }
        /// <summary>
        /// Air and sound-field right give BoneLeft, and left gives BoneRight. A bone output returns
        /// the audiogram stored under MeasCond itself.
        /// </summary>
        protected internal ToneAudiogramData GetIpsiBcAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {

            try
            {
                switch (MeasCond.SignalOutput1)
                {
                    case TSignalOutput.AirRight:
                    case TSignalOutput.FieldRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneLeft);
                    case TSignalOutput.AirLeft:
                    case TSignalOutput.FieldLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneRight);
                    case TSignalOutput.BoneLeft:
                        return TryGetAudiogram(toneAudList, MeasCond);
                    case TSignalOutput.BoneRight:
                        return TryGetAudiogram(toneAudList, MeasCond);
                    default:
                        return null;
                }

            }
            catch (KeyNotFoundException)
            {
                
            }
            return null;
        }
        /// <summary>
        /// Right air or field, and BoneLeft, give AirLeft; left air or field, and BoneRight, give
        /// AirRight.
        /// </summary>
        protected internal ToneAudiogramData GetContraAcAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            try
            {

                switch (MeasCond.SignalOutput1)
                {
                    case TSignalOutput.AirRight:
                    case TSignalOutput.FieldRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirLeft);
                    case TSignalOutput.AirLeft:
                    case TSignalOutput.FieldLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirRight);
                    case TSignalOutput.BoneLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirLeft);
                    case TSignalOutput.BoneRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.AirRight);
                    default:
                        return null;
                }
            }
            catch (KeyNotFoundException)
            {
                
            }
            return null;
        }

        /// <summary>
        /// Right air or field gives BoneRight and left gives BoneLeft, while each bone output gives
        /// the opposite bone output.
        /// </summary>
        protected internal ToneAudiogramData GetContraBcAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {

            try
            {
                switch (MeasCond.SignalOutput1)
                {
                    case TSignalOutput.AirRight:
                    case TSignalOutput.FieldRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneRight);
                    case TSignalOutput.AirLeft:
                    case TSignalOutput.FieldLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneLeft);
                    case TSignalOutput.BoneLeft:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneRight);
                    case TSignalOutput.BoneRight:
                        return TryGetAudiogram(toneAudList, TSignalOutput.BoneLeft);
                    default:
                        return null;
                }
            }
            catch (KeyNotFoundException)
            {
                
            }
            return null;
        }

        /// <summary>
        /// A missing audiogram, curve or frequency gives TonePoint.Undefined rather than null, so
        /// callers test IsUndefined. The frequency must match a curve key exactly.
        /// </summary>
        internal static TonePoint GetPoint(ToneAudiogramData audiogram, int frequency)
        {
            if (audiogram == null)
                return TonePoint.Undefined;
            if (audiogram.Curve == null)
                return TonePoint.Undefined;
            return TryGetTonePoint(audiogram.Curve, frequency);
        }

        /// <summary>
        /// contraBc is not reduced to a point, since MaskingAssistant searches the whole
        /// contralateral BC audiogram.
        /// </summary>
        protected internal void SetPoints(int frequency)
        {
            ipsiAcTonePoint = GetPoint(ipsiAc, frequency);
            ipsiBcTonePoint = GetPoint(ipsiBc, frequency);
            contraAcTonePoint = GetPoint(contraAc, frequency);
        }

        /// <summary>
        /// Example: an ipsilateral BC point at 500 and an AC point at 1000 give 1000, because the
        /// AC point is checked last and wins. When neither point is defined, the ipsilateral fields
        /// keep their values and only the contralateral point is cleared. The transducer is looked
        /// up last because it depends on the ipsiAc just loaded.
        /// </summary>
        protected internal void UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            ipsiBc = GetIpsiBcAudiogram(toneAudList);
            ipsiAc = GetIpsiAcAudiogram(toneAudList);
            contraAc = GetContraAcAudiogram(toneAudList);
            contraBc = GetContraBcAudiogram(toneAudList);

            // -32767 means no frequency has been found yet.
            int frequency = -32767;

            if (!ipsiBcTonePoint.IsUndefined)
                frequency = ipsiBcTonePoint.Freq1;

            if (!ipsiAcTonePoint.IsUndefined)
                frequency = ipsiAcTonePoint.Freq1;

            if (frequency != -32767)
            {
                ipsiAcTonePoint = GetPoint(ipsiAc, frequency);
                ipsiBcTonePoint = GetPoint(ipsiBc, frequency);
                contraAcTonePoint = GetPoint(contraAc, frequency);
            }
            else
            {
                contraAcTonePoint = TonePoint.Undefined;
            }

            ipsiAcTransducer = GetIpsiAcTransducer();
        }

        /// <summary>
        /// A null result makes both MaskingAssistant checks return false. In UpdateIpsiAcPoint it
        /// also marks the ipsilateral AC condition as not supporting masking warnings.
        /// </summary>
        private ITransducer GetIpsiAcTransducer()
        {
            if (ipsiAc == null || ipsiAc.MeasCond == null)
                return null;
            if (ipsiAc.MeasCond.TransType1.HasValue)
                return maskingAssistantLevels.TransducerList.GetTransducer(ipsiAc.MeasCond.TransType1.Value);

            return null;
        }

        private static TonePoint TryGetTonePoint(TonePointSortedList curve, int frequency)
        {
            TonePoint tonePoint;

            if (!curve.TryGetValue(frequency, out tonePoint))
                return TonePoint.Undefined;

            return tonePoint;
        }

        /// <summary>
        /// Leaves the result null when the key is absent, instead of throwing.
        /// </summary>
        private static ToneAudiogramData TryGetAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList, IMeasCond key)
        {
            ToneAudiogramData audiogram;
            toneAudList.TryGetValue(key, out audiogram);
            return audiogram;
        }
        private static ToneAudiogramData TryGetAudiogram(SortedList<IMeasCond, ToneAudiogramData> toneAudList, TSignalOutput signalType)
        {
            ToneAudiogramData audiogram;
            toneAudList.TryGetValue(CreateKey(signalType), out audiogram);
            return audiogram;
        }

        /// <summary>
        /// Builds a lookup key from the Threshold measurement type and the given output only.
        /// </summary>
        private static MeasCond CreateKey(TSignalOutput signalType)
        {
            return new MeasCond(ToneMeasurementType.Threshold, signalType);
        }

        /// <summary>
        /// Does nothing when the audiogram is null, the frequency has no entry, or the stored flag
        /// already equals maskingWarning. Otherwise it stores a new TonePoint that copies every
        /// other field from the stored entry, not from the passed tonePoint.
        /// </summary>
        internal static void UpdateMaskingWarning(ToneAudiogramData audiogram, ITonePoint tonePoint, bool maskingWarning)
        {
            if (audiogram == null)
                return;
            TonePoint searchTp;
            if (!audiogram.Curve.TryGetValue(tonePoint.Freq1, out searchTp))
                return;

            ITonePoint t1 = searchTp;

            if (searchTp.MaskingWarning == maskingWarning)
                return;

            TonePoint newPoint = new TonePoint(t1.Freq1, t1.Freq2, t1.Intensity1, t1.Intensity2, t1.Status, t1.IntensitySecondary, t1.MaskingThreshold, t1.StatusSecondary, maskingWarning, t1.AmbientNoiseStatus);
            audiogram.Curve[tonePoint.Freq1] = newPoint;
        }

        internal void UpdateIpsiAcPoint()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (ipsiAc == null)
                return;

            if (ipsiAcTonePoint.IsUndefined)
                return;

            try
            {
                bool maskingWarning = MaskingAssistant.GetACMaskingWarning(ipsiAcTonePoint, contraAc, contraBc, ipsiAcTransducer);
                UpdateMaskingWarning(ipsiAc, ipsiAcTonePoint, maskingWarning);
            }
            catch (KeyNotFoundException) { }

            // This is set even when the check threw KeyNotFoundException, so the flag reflects
            // only whether an ipsilateral AC transducer was found.
            ipsiAc.MeasCond.MaskingWarningsSupported = ipsiAcTransducer != null;
        }
        /// <summary>
        /// The index loop relies on UpdateMaskingWarning only replacing values under existing keys,
        /// which keeps Count and key order unchanged. After the loop, the point fields hold the
        /// last frequency's points.
        /// </summary>
        internal void UpdateIpsiAcCurve()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (ipsiAc == null)
                return;

            for (int i = 0; i < ipsiAc.Curve.Count; i++)
            {
                SetPoints(ipsiAc.Curve.Keys[i]);
                UpdateIpsiAcPoint();
            }
        }

        internal void UpdateIpsiBcPoint()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (requiredBcMaskingDifference == null)
                return;

            if (ipsiBc == null)
                return;

            if (ipsiBcTonePoint.IsUndefined)
                return;

            try
            {
                // The BC point is judged against the ipsilateral AC audiogram, not against the
                // contralateral ones.
                bool maskingWarning = MaskingAssistant.GetBcMaskingWarning(ipsiBcTonePoint, ipsiAc, (int)requiredBcMaskingDifference, ipsiAcTransducer);
                UpdateMaskingWarning(ipsiBc, ipsiBcTonePoint, maskingWarning);
            }
            catch (KeyNotFoundException) { }
        }

        internal void UpdateIpsiBcCurve()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (requiredBcMaskingDifference == null)
                return;

            if (ipsiBc == null)
                return;

            for (int i = 0; i < ipsiBc.Curve.Count; i++)
            {
                SetPoints(ipsiBc.Curve.Keys[i]);
                UpdateIpsiBcPoint();
            }
        }


        /// <summary>
        /// Roles are reversed here: the contralateral AC point is checked against the ipsilateral
        /// AC and BC audiograms. It uses the transducer of the contralateral AC condition, or the
        /// one for the default transducer type when TransType1 is unset. With no ipsilateral
        /// audiogram at all, the warning is cleared to false.
        /// </summary>
        internal void UpdateContraAcPoint()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (contraAc == null)
                return;

            if (contraAcTonePoint.IsUndefined)
                return;

            bool maskingWarning = false;
            if (ipsiAc != null || ipsiBc != null)
            {
                var spMeasCond = contraAc.MeasCond;
                var spTransducer = maskingAssistantLevels.TransducerList.GetTransducer(spMeasCond.TransType1.GetValueOrDefault());
                maskingWarning = MaskingAssistant.GetACMaskingWarning(contraAcTonePoint, ipsiAc, ipsiBc, spTransducer);
            }
            UpdateMaskingWarning(contraAc, contraAcTonePoint, maskingWarning);
        }

        /// <summary>
        /// Like UpdateIpsiAcCurve, this walks every contralateral AC frequency and leaves the point
        /// fields set to the last one.
        /// </summary>
        internal void UpdateContraAcCurve()
        {
            if (MeasCond == null || MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return;

            if (contraAc == null)
                return;

            for (int i = 0; i < contraAc.Curve.Count; i++)
            {
                SetPoints(contraAc.Curve.Keys[i]);
                UpdateContraAcPoint();
            }
        }

    }
}
