/*
 * Callback contract extending ICallBack with one two-way operation that takes and returns nothing.
 */
using System.ServiceModel;

using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    public interface IKernelConfigurationCallBack : ICallBack
    {
        [OperationContract]
        void PlaceHolder();
    }
}
