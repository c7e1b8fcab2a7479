namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The id of the client (patient) the audiometer holds; this audiometer keeps no client list, so it is always "0" and cannot be set; it sends nothing.
    /// </summary>
    internal class GetCurrentClientIdCommand : AlligatorCommand, IGetCurrentClientIdCommand
    {
        public override byte[] GetCommand()
        {
            return null;
        }

        public string ClientId
        {
            get { return "0"; }
            set { }
        }
    }
}
