/*
 * Disposable WCF service contract that combines IConfigurationBase with a single Reset operation.
 */
using System;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    [ServiceContract]
    public interface IKernelConfiguration : IConfigurationBase, IDisposable
    {
        [OperationContract]
        void Reset();
    }
}
