/*
 * Exception for a device NACK; the one-argument constructor leaves NackErrorCode at the enum's
 * default, so only the two-argument form records the code.
 */
using System;

namespace IxbeVel.Immittance.OtoFlex
{
    [Serializable]
    public class OtoFlexNackException : Exception
    {
        public OtoFlexNackException(string message)
            : base(message)
        { }
        public OtoFlexNackException(string message, OtoFlexNackError nackError)
            : base(message)
        {
            NackErrorCode = nackError;
        }

        public OtoFlexNackError NackErrorCode { get; private set; }
    }
}
