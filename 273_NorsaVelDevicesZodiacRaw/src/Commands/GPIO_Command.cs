/*
 * Sends GPIO with the port name, the bit number in decimal, and 1 for high or 0 for low.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class GPIO_Command : AckReplyCommand
    {
        public GPIO_Command(string port, int bitnumber, bool high)
            : base("GPIO", port, bitnumber.ToString(), high ? "1" : "0")
        {
        }
    }
}
