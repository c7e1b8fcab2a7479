using System.Globalization;
using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Makes one module of the Sparc/Dragonfly device the active one ("m n;", answered by "m"
    /// with the module enable flags like "r"). Commands of a module that is not active are
    /// refused with error 9 (ModuleNotSelected).
    /// </summary>
    public class SetActiveModuleCommand : CommonCommand, IDeviceCommand
    {
        public enum SparcModules
        {
            AuricalAudiometerModule = 0,
            RemMode = 1,
            SpeakerMode = 2
        }

        public SparcModules Module { get; set; }

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("m " + ((int)Module).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
