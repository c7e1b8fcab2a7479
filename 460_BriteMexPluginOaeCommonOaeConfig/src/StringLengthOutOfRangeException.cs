/*
 * An ArgumentOutOfRangeException that carries the offending value and a maximum string length,
 * with null passed to the base as the parameter name and message.
 */
using System;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public class StringLengthOutOfRangeException : ArgumentOutOfRangeException
    {
        public object MaxStringLength
        {
            get;
            private set;
        }

        public StringLengthOutOfRangeException(object actualValue, object MaxStringLength) : base(null, actualValue, null)
        {
            this.MaxStringLength = MaxStringLength;
        }
    }

}
