/*
 * Turns the generator and signal type fields into the ASCII command bytes for the device.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Selects the waveform of one signal generator: "SGS generator signaltype;".
    /// </summary>
    internal class SetGeneratorSignalTypeCommand : AlligatorCommand, IDeviceCommand
    {
        public GeneratorSelect Generator_id;

        public SignalType Signal_type;

        public override byte[] GetCommand()
        {
            // Both enums are sent as invariant integers, so generator 1 with signal type 4 gives
            // "SGS 1 4;".
            return Encoding.ASCII.GetBytes("SGS " + ((int)(this.Generator_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Signal_type)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
