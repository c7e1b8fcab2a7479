/*
 * A bone-conduction masking scanner for a single tone point, which passes that point to the base
 * as the second point and leaves the first undefined. An update refreshes the masking warnings,
 * then the ipsilateral BC point, and then the contralateral AC curve, in that order.
 */
using System.Collections.Generic;

using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Thin wrapper since it inherits all logic from MaskingSubScannerBase
    /// </summary>
    internal class SetPointBcMaskingScanner : MaskingSubScannerBase, IMaskingScanner
    {
        #region Constructors
        internal SetPointBcMaskingScanner(IMeasCond measCond, TonePoint tonePoint, MaskingAssistantLevels maskingAssistantLevels)
            : base(measCond, TonePoint.Undefined, tonePoint, maskingAssistantLevels)
        {

        }
        #endregion

        #region IMaskingScanner Members
        void IMaskingScanner.UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            this.UpdateMaskingWarnings(toneAudList);
            this.UpdateIpsiBcPoint();
            this.UpdateContraAcCurve();
        }
        #endregion
    }
}
