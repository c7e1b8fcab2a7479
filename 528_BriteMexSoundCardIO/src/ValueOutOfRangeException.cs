using System;

namespace BriteMex.SoundCardIO
{
    /// <summary>
    /// A level, frequency or other setting of the sound card path lies outside what it can do.
    /// </summary>
    public class ValueOutOfRangeException : ArgumentOutOfRangeException
    {
        public ValueOutOfRangeException(string paramName, object actualValue, string message)
            : base(paramName, actualValue, message)
        {
        }
    }
}
