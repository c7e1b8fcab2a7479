using System.ServiceModel;

using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    /// <summary>
    /// The configuration service as the kernel adapter reaches it.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IKernelConfigurationCallBack))]
    public interface IKernelConfigurationServer : IKernelConfiguration, IWcfServer
    {
    }
}
