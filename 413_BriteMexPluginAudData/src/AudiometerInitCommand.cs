namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Brings the audiometer back to its start settings ("INI;").
    /// </summary>
    internal class AudiometerInitCommand : AlligatorCommand, IAudiometerInitCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("INI;");
        }
    }
}
