using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Reloads calibration data from EEPPROM, necessary to get default transducer types
    /// </summary>
    internal class ReloadNvSettings : AlligatorCommand, IReloadNvSettings
    {
        public override byte[] GetCommand()
        {
            // Reloads the non-volatile settings so that default transducer types come back from
            // EEPROM.
            return Encoding.ASCII.GetBytes("NRL;");
        }
    }
}
