namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;
    using BriteMex.Data.Audiogram.AudCommon;

    /// <summary>
    /// Sets the MLD presentation (signal and noise phase): "SML mode;".
    /// </summary>
    internal class SetMldParametersCommand : AlligatorCommand, IDeviceCommand
    {
        public MldPresentationMode MldPresentationMode;

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("SML " + ((int)(this.MldPresentationMode)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
