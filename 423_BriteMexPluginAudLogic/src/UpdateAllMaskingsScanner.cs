/*
 * Rechecks masking for every tone audiogram in the list, using one scanner built with no
 * measurement condition and undefined points. For each audiogram it first switches the scanner to
 * that curve's condition and refreshes warnings against the whole list. It then visits every
 * frequency of the curve, updating the ipsilateral AC point on air-conduction curves or the BC
 * point on bone-conduction curves.
 */
using System.Collections.Generic;

using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Thin wrapper since it inherits all logic from MaskingSubScannerBase
    /// </summary>
    internal class UpdateAllMaskingsScanner : MaskingSubScannerBase, IMaskingScanner
    {
        #region Constructors
        internal UpdateAllMaskingsScanner(MaskingAssistantLevels maskingAssistantLevels)
            : base(null, TonePoint.Undefined, TonePoint.Undefined, maskingAssistantLevels)
        {

        }
        #endregion

        #region IMaskingScanner Members
        void IMaskingScanner.UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            foreach (KeyValuePair<IMeasCond, ToneAudiogramData> pair in toneAudList)
            {
                ToneAudiogramData toneAudiogram = pair.Value;

                // Must come first, because the base holds no condition from construction and the
                // threshold checks below read the condition set here.
                this.SetMeasCond(toneAudiogram.MeasCond);
                this.UpdateMaskingWarnings(toneAudList);

                if (this.IsAirConductionThreshold())
                {
                    for (int i = 0; i < toneAudiogram.Curve.Count; i++)
                    {
                        // Points are set by frequency key before each update, so each update works
                        // on that frequency.
                        this.SetPoints(toneAudiogram.Curve.Keys[i]);
                        this.UpdateIpsiAcPoint();
                    }
                }
                else if (this.IsBoneConductionThreshold())
                {
                    for (int i = 0; i < toneAudiogram.Curve.Count; i++)
                    {
                        this.SetPoints(toneAudiogram.Curve.Keys[i]);
                        this.UpdateIpsiBcPoint();
                    }
                }
            }
        }
        #endregion
    }
}
