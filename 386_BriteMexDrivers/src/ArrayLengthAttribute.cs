using System;

namespace BriteMex.Drivers
{
    /// <summary>
    /// On an array parameter of a token handler method: the number of reply values that
    /// ReceiveBuffer gathers into the array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ArrayLengthAttribute : Attribute
    {
        public ArrayLengthAttribute(int length)
        {
            Length = length;
        }

        public int Length { get; private set; }
    }
}
