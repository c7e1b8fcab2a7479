/*
 * Sends one Base64 package as a single argument, prefixed with a dollar sign.
 */
namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    public class UPLOADDDRPKG_Command : AckReplyCommand
    {
        public UPLOADDDRPKG_Command(string base64)
            : base("UPLOADDDRPKG", "$" + base64)
        {
        }
    }
}
