/*
 * Applies one MLD change to the measurement's single MLD audiogram. A store replaces the matching
 * point and adds the new one under a key made of its frequency together with its presentation
 * mode. SelectMeasCond removes by frequency alone.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting MLD audiogram data.
    /// </summary>
    internal sealed class SetMLDCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly MLDDataChange mldDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetMLDCommandNotification(MLDDataChange mldDataChange)
            : base((mldDataChange.DataModifyType == DataModifyType.Store) ? ResourceStrings.StoreMld : ((mldDataChange.DataModifyType == DataModifyType.Delete) ? ResourceStrings.DeleteMld : ResourceStrings.DeleteMldCurve))
        {
            mldDataChange_ = mldDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            MeasCondHelper.GetSide(mldDataChange_.MeasCond.SignalOutput1);
			switch (mldDataChange_.DataModifyType)
			{
				case DataModifyType.Store:
					audioMeasurement.MLDAudiogram.MeasCond = new MeasCond(mldDataChange_.MeasCond);
					// The matching point is removed before the capacity test, so the test counts
					// the curve without it. A throw leaves the new MeasCond set and that point
					// gone.
					audioMeasurement.MLDAudiogram.RemovePoint(mldDataChange_.MldPoint);
					if (audioMeasurement.MLDAudiogram.Curve.Count >= audioMeasurement.MLDAudiogram.Curve.MaxCount)
					{
						throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
					}
					// Freq1 and MldPresentationMode are both read with .Value, so a store missing
					// either fails here, after the earlier changes have been made.
					audioMeasurement.MLDAudiogram.Curve.Add(new MLDKeyPoint(mldDataChange_.MldPoint.Freq1.Value, mldDataChange_.MldPoint.MldPresentationMode.Value), mldDataChange_.MldPoint);
					break;
				case DataModifyType.Delete:
					audioMeasurement.MLDAudiogram.RemovePoint(mldDataChange_.MldPoint);
					break;
				case DataModifyType.Modify:
					break;
				case DataModifyType.SelectMeasCond:
					// SelectMeasCond passes only the frequency, while Delete hands over the whole
					// point.
					audioMeasurement.MLDAudiogram.RemoveFrequency(mldDataChange_.MldPoint.Freq1.Value);
					break;
			}
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
