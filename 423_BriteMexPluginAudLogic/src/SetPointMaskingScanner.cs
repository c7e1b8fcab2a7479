/*
 * Picks the masking scanner for a set tone point from the threshold kind of measCond and passes
 * updates to it. If both checks hold, the air-conduction scanner replaces the bone-conduction one.
 * If neither holds, scanner stays null and updates do nothing.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    internal class SetPointMaskingScanner : MaskingScannerBase, IMaskingScanner
    {
        #region Member variables
        private readonly IMaskingScanner scanner = null;
        #endregion

        #region Constructors

        internal SetPointMaskingScanner(IMeasCond measCond, TonePoint tonePoint, MaskingAssistantLevels maskingAssistantLevels)
            : base(measCond)
        {
            if(this.IsBoneConductionThreshold())
            {
                this.scanner = new SetPointBcMaskingScanner(measCond, tonePoint, maskingAssistantLevels);
            }
            if(this.IsAirConductionThreshold())
            {
                this.scanner = new SetPointAcMaskingScanner(measCond, tonePoint, maskingAssistantLevels);
            }
        }
        #endregion

        #region IMaskingScanner Members
        void IMaskingScanner.UpdateMaskingWarnings(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            if(this.scanner != null)
            {
                this.scanner.UpdateMaskingWarnings(toneAudList);
            }
        }
        #endregion
    }
}
