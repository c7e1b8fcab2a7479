/*
 * Builds an ASCII SWD command carrying a quoted date. For example, a Date of abc gives SWD 0
 * "abc";.
 */
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    public class WriteSpeakerModeEqDateCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // A null Date concatenates as empty text, which gives SWD 0 "";.
            return System.Text.Encoding.ASCII.GetBytes("SWD 0" + " \"" + Date + "\";");
        }

        public string Date { get; set; }
    }
}
