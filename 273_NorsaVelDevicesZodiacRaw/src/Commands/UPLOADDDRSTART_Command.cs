/*
 * Sends the length as unpadded uppercase hex (4096 gives 0x1000), the DDR address unchanged, and
 * the CRC as eight hex digits.
 */
using System;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class UPLOADDDRSTART_Command : AckReplyCommand
    {
        /// <summary>
        /// Marked not CLS-compliant because it takes a uint parameter.
        /// </summary>
        [CLSCompliant(false)]
        public UPLOADDDRSTART_Command(int length, string ddraddress, uint crc)
            : base("UPLOADDDRSTART", "0x" + length.ToString("X"), ddraddress, "0x" + crc.ToString("X8"))
        {
        }
    }
}
