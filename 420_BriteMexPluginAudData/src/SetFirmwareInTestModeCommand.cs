/*
 * Sends the fixed ASCII SPARC command "t;", which takes no parameters.
 */
using System;
using System.Text;

namespace BriteMex.Plugin.Aud.Data
{
    class SetFirmwareInTestModeCommand : SparcCommand, ISetFirmwareInTestModeCommand
    {
        #region ISetFirmwareInTestModeCommand members

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes(String.Format("t;"));
        }

        #endregion
    }
}
