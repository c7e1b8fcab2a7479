namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Turns every LED of the control panel off ("LEDC;").
    /// </summary>
    public class ClearAllLEDsCommand : AlligatorCommand, IDeviceCommand
    {

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("LEDC;");
        }
    }
}
