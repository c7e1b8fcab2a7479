/*
 * Holds the measurement condition that masking scanners act on and tells whether it is an air- or
 * bone-conduction threshold. Both checks return false when no condition is set or its type is not
 * Threshold.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    abstract class MaskingScannerBase
    {

        protected internal MaskingScannerBase(IMeasCond measCond)
        {
            SetMeasCond(measCond);
        }

        /// <summary>
        /// Lets the condition be replaced after construction; both checks read the field at call
        /// time.
        /// </summary>
        internal void SetMeasCond(IMeasCond mc)
        {
            MeasCond = mc;
        }

        internal IMeasCond MeasCond;

        
        protected internal bool IsAirConductionThreshold()
        {
            if (MeasCond == null)
                return false;
            if (MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return false;
            return MeasCondHelper.IsAir(MeasCond.SignalOutput1);
        }
        
        protected internal bool IsBoneConductionThreshold()
        {
            if (MeasCond == null)
                return false;
            if (MeasCond.ToneMeasurementType != ToneMeasurementType.Threshold)
                return false;
            return MeasCondHelper.IsBone(MeasCond.SignalOutput1);
        }
    }
}
