/*
 * Rewraps a COMException with a message taken from embedded resources, keyed by the error code's
 * offset from 0x80040000.
 */
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;

namespace BriteMex.Kernel.Data.Noah
{
    internal sealed class NoahException
    {
        private NoahException()
        {
        }

        private static string GetMessage(int hResult)
        {
            const int standardErrorsStartAt = unchecked((int)0x80040000);

            ResourceManager resourceManager = new ResourceManager(typeof(NoahException));
            // Produces lowercase hexadecimal with no prefix. For example, an hResult of 0x8004001A
            // gives the key "1a".
            string property = string.Format(CultureInfo.InvariantCulture, "{0:x}", (hResult - standardErrorsStartAt));

            return resourceManager.GetString(property);
        }

        internal static COMException FormatNoahException(COMException innerException)
        {
            string message = GetMessage(innerException.ErrorCode);
            return new COMException(message, innerException);
        }
    }
}
