using System.ServiceModel;

using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    /// <summary>
    /// The configuration service behind the "Oae.Configuration" host; changes go back to the
    /// screens through IConfigurationCallBack.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IConfigurationCallBack))]
    public interface IConfigurationServer : IConfiguration, IWcfServer
    {
    }
}
