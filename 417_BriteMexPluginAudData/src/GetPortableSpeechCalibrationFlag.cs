/*
 * Always reports the portable speech calibration flag as false. A value given to
 * SetPortableSpeechCalibrationFlag does not reach it.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class GetPortableSpeechCalibrationFlag : IGetPortableSpeechCalibrationFlag
    {
        #region IGetPortableSpeechCalibrationFlag Members

        public bool Flag
        {
            get { return default(bool); }
        }

        #endregion
    }
}
