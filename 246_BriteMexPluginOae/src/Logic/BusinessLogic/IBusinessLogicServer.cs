using System.ServiceModel;

using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// The business logic behind the "Oae.Logic" host; device and measurement events go back to
    /// the screens through IBusinessLogicCallBack.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IBusinessLogicCallBack))]
    public interface IBusinessLogicServer : IBusinessLogic, IWcfServer
    {
    }
}
