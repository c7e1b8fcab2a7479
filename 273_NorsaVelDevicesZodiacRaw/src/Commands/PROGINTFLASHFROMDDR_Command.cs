/*
 * Sends two zero arguments, the size via FwConvert.ToFwHexString, the CRC as eight zero-padded hex
 * digits (0xAB gives 0x000000AB), then two quoted literals.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    internal class PROGINTFLASHFROMDDR_Command : AckReplyCommand
    {
        public PROGINTFLASHFROMDDR_Command(int size, uint crc) : base("PROGINTFLASHFROMDDR", "0", "0",
            FwConvert.ToFwHexString(size), "0x" + crc.ToString("X8"), "\"te\"", "\"tt\"")
        {
        }
    }
}
