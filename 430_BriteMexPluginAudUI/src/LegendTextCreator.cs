/*
 * Builds the legend text for one tone point. It reads the measurement condition of a tone
 * audiogram and the point at a given curve index, and maps them into a LegendTextInfo value
 * holding the ear, transducer group, aided condition, measurement type and frequency. A static
 * formatter then turns that value into one localized line. GetLegendText runs the lookup first and
 * the formatting second, so the text always reflects the audiogram's current state.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System.Globalization;

    /// <summary>
    /// A class that holds reference to tone points that will be updated
    /// when audiometric measurement data arrives.
    /// </summary>
    internal sealed class TonePointRef
    {
        public readonly IToneAudiogram toneAudiogram;
        /// <summary>
        /// Used as an index into toneAudiogram.Curve each time the legend is built, so it must
        /// still be valid when the text is requested, not only when this object is created.
        /// </summary>
        public readonly int curveIndex;
        /// <summary>
        /// Only changes the threshold wording: a secondary point's threshold text is prefixed with
        /// the unmasked label.
        /// </summary>
        public readonly bool secondaryPoint;
        public readonly bool WeKnowThatNearbyPointsExist;

        public TonePointRef(
            IToneAudiogram toneAudiogram, int curveIndex, bool secondaryPoint, bool weKnowThatNearbyPointsExist)
        {
            this.toneAudiogram = toneAudiogram;
            this.curveIndex = curveIndex;
            this.secondaryPoint = secondaryPoint;
            this.WeKnowThatNearbyPointsExist = weKnowThatNearbyPointsExist;
        }

        internal string GetLegendText()
        {
            var i = GetLegendTextInfo();
            return GetLegendText(i);
        }

        /// <summary>
        /// Nothing is cached. The condition and the point are read again on every call. The
        /// transducer group depends on the point's two intensities as well as on the condition, so
        /// points on the same curve can get different groups.
        /// </summary>
        internal LegendTextInfo GetLegendTextInfo()
        {
            IMeasCond measCond = toneAudiogram.MeasCond;
            ITonePoint tonePoint = toneAudiogram.Curve[curveIndex];

            var leftRightBoth = EnumUtil.GetLeftRightBoth(MeasCondHelper.GetSide(measCond));
            var transducerGroup = MeasCondHelper.GetTransducerGroup(
                measCond, tonePoint.Intensity1, tonePoint.Intensity2);
            var aidedCondition = EnumUtil.AidedConditionFromTHICondition(measCond.Condition1);
            var legendTextInfo = new LegendTextInfo(
                leftRightBoth, transducerGroup, aidedCondition, measCond.ToneMeasurementType,
                tonePoint.Freq1, this.secondaryPoint);
            return legendTextInfo;
        }

        private static string GetLegendText(LegendTextInfo info)
        {
            string earText = EnumUtil.GetString(
                info.Ear, StringResource.Left, StringResource.Right, StringResource.Binaural);

            string measTypeText = EnumUtil.GetString(
                info.TransducerGroup, StringResource.AC, StringResource.BC, StringResource.SF);

            // The first choice is empty and the other two carry their own trailing space, so the
            // concatenation at the end adds no separator before the measurement type text and
            // never produces a double space.
            string conditionText = EnumUtil.GetString(
                info.AidedCondition, "", StringResource.Aided1 + " ", StringResource.Aided2 + " ");

            // The fourth choice, "?", covers a measurement type that is none of the first three.
            string toneMeasurementTypeText = EnumUtil.GetString(
                info.ToneMeasurementType,
                info.IsSecondaryPoint ? StringResource.Unmasked + " " + StringResource.Threshold : StringResource.Threshold,
                StringResource.UCL, StringResource.MCL, "?");

            string frequencyString = GetFrequencyString(info.Frequency);

            return earText + " " + measTypeText + " " + conditionText + toneMeasurementTypeText + ", " + frequencyString;
        }

        /// <summary>
        /// Values above 999 are divided by 1000 and shown in kHz, others are shown in Hz. For
        /// example, 1500 gives "1.5kHz", 1000 gives "1kHz" and 750 gives "750Hz". Invariant culture
        /// keeps the decimal point a dot in every locale.
        /// </summary>
        private static string GetFrequencyString(short frequencyInHz)
        {
            string frequencyString;

            // We want to ensure that the dot in x.x is used regardless of locale.
            if (frequencyInHz > 999)
            {
                double freq = frequencyInHz / 1000.0;
                frequencyString = freq.ToString(CultureInfo.InvariantCulture) + "kHz";
            }
            else
            {
                double freq = frequencyInHz;
                frequencyString = freq.ToString(CultureInfo.InvariantCulture) + "Hz";
            }

            return frequencyString;
        }
    }

    /// <summary>
    /// Immutable snapshot of the fields the formatter needs. It keeps the lookup from the audiogram
    /// separate from the text building, so the info can be used without producing a string.
    /// </summary>
    internal struct LegendTextInfo
    {
        internal LegendTextInfo(
            LeftRightBoth ear,
            TransducerGroup transducerGroup,
            AidedCondition aidedCondition,
            ToneMeasurementType toneMeasurementType,
            short frequency,
            bool isSecondaryPoint)
        {
            this.Ear = ear;
            this.TransducerGroup = transducerGroup;
            this.AidedCondition = aidedCondition;
            this.ToneMeasurementType = toneMeasurementType;
            this.Frequency = frequency;
            this.IsSecondaryPoint = isSecondaryPoint;
        }
        internal LeftRightBoth Ear { get; }
        internal TransducerGroup TransducerGroup { get; }
        internal AidedCondition AidedCondition { get; }
        internal ToneMeasurementType ToneMeasurementType { get; }
        internal short Frequency { get; }
        internal bool IsSecondaryPoint { get; }
    }
}
