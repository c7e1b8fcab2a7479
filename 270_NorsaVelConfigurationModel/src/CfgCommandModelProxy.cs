/*
 * Client-side command model that forwards each command over a synchronous remote call to the model
 * server's input queue, naming the configured method on the given repository interface type. Void
 * is used as the type argument for calls whose remote method returns nothing. Any non-success
 * response is turned into an InvalidOperationException.
 */
using System;
using System.Runtime.CompilerServices;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;

namespace NorsaVel.ConfigurationModel {
    class CfgCommandModelProxy<TModelId> : ICommandModel<TModelId, IDomainCommand<TModelId>> where TModelId : ConfigurationModelId
    {
        readonly IRemoteCallClient _remoteCallClient;
        readonly string _modelServerInputQueue;
        Type _modelRepositoryIfType;
        private string _processCommandName;

        public CfgCommandModelProxy(IRemoteCallClient remoteCallClient, string modelServerInputQueue, Type modelRepositoryIfType, string processCommandName)
        {
            _remoteCallClient = remoteCallClient;
            _modelServerInputQueue = modelServerInputQueue;
            _modelRepositoryIfType = modelRepositoryIfType;
            _processCommandName = processCommandName;
        }

        public void Process(IDomainCommand<TModelId> cmd)
        {
            // Blocks until the remote call returns, then discards the result.
            Call<Void>(_processCommandName, cmd);
        }

        private T Call<T>(string methodName, params object[] args)
        {
            var resp = _remoteCallClient.CallSync(_modelServerInputQueue, _modelRepositoryIfType, methodName, args);
            if (resp.RemoteCallStatus == RemoteCallStatus.Success)
            {
                var t = typeof(T);
                // For Void, no return value is read from the response; a fresh Void instance
                // satisfies the return type.
                if (t == typeof(Void))
                {
                    return (T)(object)new Void();
                }

                return (T)resp.ReturnValue;
            }
            // Any status other than Success, including an exception raised remotely, surfaces here
            // with the interface type and method in the message.
            throw CreateException(resp, methodName);
        }

        private Exception CreateException(RemoteResponse response, [CallerMemberName] string methodName = "")
        {
            return new InvalidOperationException($"CommandModelProxy:  {_modelRepositoryIfType}.{methodName} threw the exception {response.Exception}");
        }
    }
    class Void
    {
    }
}
