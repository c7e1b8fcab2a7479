using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Fills and titles the masking table of a tone view for one refresh, from the state the view
    /// took in MaskingTableUpdaterInfo. The combined view passes Both (one table, a row per ear);
    /// the split view makes one updater per ear's table. The threshold and ABR conversion tables are
    /// filled by the view itself (UpdateThresholdSide, UpdateConversionTable); here they are titled.
    /// </summary>
    internal class MaskingTableUpdater
    {
        /// <summary>-32767 marks a level that was not presented (as in the tone points).</summary>
        private const short NoLevel = -32767;

        private const int Db10 = 10;

        private readonly MaskingTable maskingTable;
        private readonly MaskingTable abrConversionTable;
        private readonly MaskingTable thresholdsTable;
        private readonly MaskingTableUpdaterInfo info;
        private readonly LeftRightBoth side;

        public MaskingTableUpdater(MaskingTable maskingTable, MaskingTable abrConversionTable, MaskingTable thresholdsTable,
                                   MaskingTableUpdaterInfo info, LeftRightBoth side)
        {
            this.maskingTable = maskingTable;
            this.abrConversionTable = abrConversionTable;
            this.thresholdsTable = thresholdsTable;
            this.info = info;
            this.side = side;
        }

        /// <summary>
        /// The masking table is titled by what it shows: the masking level, or the masking threshold
        /// in BSA mode and when the masking threshold is used. In ABR manual entry the threshold and
        /// conversion tables are titled too.
        /// </summary>
        public void UpdateMaskingTableTitle()
        {
            if (maskingTable != null)
                maskingTable.Title = ShowsMaskingThreshold ? StringResource.Mask + " " + StringResource.Threshold : StringResource.Mask;

            if (info.ManualEntry && info.ManualEntryType == ManualEntryType.Abr)
            {
                if (thresholdsTable != null)
                    thresholdsTable.Title = StringResource.Threshold;
                if (abrConversionTable != null)
                    abrConversionTable.Title = StringResource.AbrHeadLine;
            }
        }

        /// <summary>
        /// Writes each masking-table frequency of the ear(s) of this updater: the masking level
        /// (channel 2) of the point at that frequency, or its masking threshold (see the title), in
        /// whole dB; empty where the curve has no such point.
        /// </summary>
        public void UpdateMaskingTable(IToneAudiogram leftData, IToneAudiogram rightData)
        {
            if (maskingTable == null || info.MaskingTableFrequencies == null)
                return;

            foreach (short frequency in info.MaskingTableFrequencies)
            {
                if (side == LeftRightBoth.Left || side == LeftRightBoth.Both)
                    maskingTable.UpdateValueField(frequency, GetLevel(leftData, frequency), EarStates.Left);
                if (side == LeftRightBoth.Right || side == LeftRightBoth.Both)
                    maskingTable.UpdateValueField(frequency, GetLevel(rightData, frequency), EarStates.Right);
            }
        }

        private bool ShowsMaskingThreshold
        {
            get { return info.BsaMode || info.UseMaskingThreshold; }
        }

        private int? GetLevel(IToneAudiogram data, short frequency)
        {
            if (data == null || data.Curve == null)
                return null;
            foreach (ITonePoint point in data.Curve)
            {
                if (point.Freq1 != frequency)
                    continue;
                short level = ShowsMaskingThreshold ? point.MaskingThreshold : point.Intensity2;
                if (level != NoLevel)
                    return level / Db10;
            }
            return null;
        }
    }
}
