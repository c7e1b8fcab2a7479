/*
 * Masking scanner for a single air-conduction point. It seeds the base with that point as the
 * ipsilateral AC point and an undefined BC point, then refreshes warnings across the whole
 * ipsilateral AC, ipsilateral BC and contralateral AC curves.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    class SetPointAcMaskingScanner : MaskingSubScannerBase, IMaskingScanner
    {
        internal SetPointAcMaskingScanner(IMeasCond measCond, TonePoint tonePoint, BriteMex.Plugin.Aud.Data.Configuration.MaskingAssistantLevels maskingAssistantLevels)
            : base(measCond, tonePoint, TonePoint.Undefined, maskingAssistantLevels)
        {
        }

        #region IMaskingScanner Members
        /// <summary>
        /// UpdateMaskingWarnings must come first, to load the audiograms that the curve passes
        /// read.
        /// </summary>
        void IMaskingScanner.UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            UpdateMaskingWarnings(toneAudList);
            UpdateIpsiAcCurve();
            UpdateIpsiBcCurve();
            UpdateContraAcCurve();
        }
        #endregion
    }
}
