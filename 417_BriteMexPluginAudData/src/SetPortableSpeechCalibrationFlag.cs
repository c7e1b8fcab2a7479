/*
 * Stores the flag it is given, though GetPortableSpeechCalibrationFlag keeps reporting false
 * regardless.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class SetPortableSpeechCalibrationFlag : ISetPortableSpeechCalibrationFlag
    {
        #region ISetPortableSpeechCalibrationFlag Members

        public bool Flag { get; set; }

        #endregion
    }
}
