/*
 * Sends the fixed ASCII SPARC query "EPSC;" and reports the portable speech calibration flag from
 * shared state, which is true only when the stored value is exactly 1.
 */
using System;
using System.Text;


namespace BriteMex.Plugin.Aud.Data
{
    class GetPortableSpeechCalibrationFlag : SparcCommand, IGetPortableSpeechCalibrationFlag
    {
        #region IGetPortableSpeechCalibrationFlag members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes(String.Format("EPSC;"));
        }

        bool IGetPortableSpeechCalibrationFlag.Flag
        {
            get { return (SharedMembers.PortableSpeechCalibration == 1) ? true : false; }

        }
        #endregion


    }
}
