/*
 * Sends the fixed ASCII SPARC command "ISM 0;" with no parameters.
 */
using System.Text;

namespace BriteMex.Plugin.Aud.Data
{
    class SetSpeakerModeCommand : SparcCommand, ISetSpeakerModeCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ISM 0;");
        }
    }
}
