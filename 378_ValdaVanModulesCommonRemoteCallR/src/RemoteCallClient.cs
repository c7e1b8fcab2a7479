/*
 * Turns remote method calls into request and reply exchanges over the Rebus client. Each call gets
 * a fresh identifier, is wrapped with it and sent to the target queue, and replies on the shared
 * ResponseReceived event are matched back by that identifier. CallSync goes through the
 * synchronizer and polls until the matching reply arrives or the timeout runs out, turning
 * timeouts and exceptions into Timeout or Failed responses. CallASync subscribes a self-removing
 * handler and reports the reply, or a Failed response, through a callback. Both paths draw
 * identifiers from one counter under one lock.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using System;
using System.Threading;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient
{
    [RegisterType(typeof(IRemoteCallClient))]
    public partial class RemoteCallClient : IRemoteCallClient, IGlobalSingletonDependency
    {
        /// <summary>
        /// Last identifier handed out; it starts at 0, so the first call uses 1.
        /// </summary>
        private int _identifier;
        private readonly IRebusRemoteCallClient _rebusRemoteCallClient;
        private readonly ILogger _logger;
        private readonly ISynchronizer _synchronizer;
        private object _syncLock = new object();

        /// <summary>
        /// Reply wait limit in milliseconds, spent in 1 ms poll steps by the wait loop in
        /// InnerCallSync.
        /// </summary>
        internal int responseMillisecondsTimeout = 20000;

        public RemoteCallClient(
            IRebusRemoteCallClient rebusRemoteClientCall,
            ILogger logger,
            ISynchronizer synchronizer)
        {
            _rebusRemoteCallClient = rebusRemoteClientCall;
            _logger = logger;
            _synchronizer = synchronizer;
        }

        public RemoteResponse CallSync(string targetQueue, Type targetType, string methodName, params object[] args)
        {
            var remoteCallArgument = new RemoteCallArgument(targetType, methodName, args);
            return CallSync(targetQueue, remoteCallArgument);
        }

        public RemoteResponse CallSync(string targetQueue, RemoteCallArgument remoteCallArgument)
        {
            // The identifier is incremented and read under the lock, so each call gets its own value.
            int identifier;
            lock (_syncLock)
            {
                _identifier++;
                identifier = _identifier;
            }

            // The synchronizer receives InnerCallSync together with the queue and wrapped argument
            // as separate parameters.
            return _synchronizer.ExecuteOutgoingFunc(InnerCallSync, targetQueue, new InternalRemoteCallArgument(identifier, remoteCallArgument));
        }

        private InternalRemoteResponse InnerCallSync(string targetQueue, InternalRemoteCallArgument remoteCallArgument)
        {
            InternalRemoteResponse response = null;

            try
            {
                // The closure writes into response; the handler sees every reply on the shared
                // event and keeps only the one carrying this call's identifier.
                EventHandler<InternalRemoteResponse> clientOnResponseReceived = (obj, e) =>
                {
                    if (remoteCallArgument.CallIdentifier == e.CallIdentifier)
                    {
                        response = e;
                    }
                };

                // Listen for event
                _rebusRemoteCallClient.ResponseReceived += clientOnResponseReceived;

                // Send
                _logger.WriteDebug($"Making remote call to {targetQueue}. Call = {remoteCallArgument.TargetType} -> {remoteCallArgument.MethodName} ");
                // The handler is subscribed before this send, so even a reply that arrives quickly
                // is caught.
                _rebusRemoteCallClient.Send(targetQueue, remoteCallArgument);

                // Wait for response
                int counter = 0;
                const int pollFrequency = 1;
                // Each pass sleeps at least 1 ms and adds 1 to counter, so the default 20000 means
                // up to 20000 polls and at least 20 s of waiting; a matching reply ends the loop
                // early.
                while (response == null & counter < responseMillisecondsTimeout)
                {
                    Thread.Sleep(pollFrequency);
                    counter += pollFrequency;
                }


                // Unsubscribing on both the reply and timeout paths keeps the handler from staying
                // on the singleton client; a reply arriving after this point is not seen here.
                _rebusRemoteCallClient.ResponseReceived -= clientOnResponseReceived;

                // Timeout
                if (response == null)
                {
                    _logger.WriteDebug($"Response timeout  call to {targetQueue}. Call = {remoteCallArgument.TargetType} -> {remoteCallArgument.MethodName} ");
                    // int.MinValue marks a response built locally rather than received from the
                    // remote side.
                    return new InternalRemoteResponse(int.MinValue, new RemoteResponse(RemoteCallStatus.Timeout, null));
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one thrown synchronously by Send, becomes a Failed
                // response that carries it, so this path hands back a response instead of
                // throwing.
                return new InternalRemoteResponse(int.MinValue, new RemoteResponse(RemoteCallStatus.Failed, exception));
            }

            _logger.WriteDebug($"Response received. Result was {response.RemoteCallStatus}");
            return response;
        }

        public void CallASync(string targetQueue, Type targetType, string methodName, Action<RemoteResponse> responseCallBack, params object[] args)
        {
            var remoteCallArgument = new RemoteCallArgument(targetType, methodName, args);
            CallASync(targetQueue, remoteCallArgument, responseCallBack);
        }

        public void CallASync(string targetQueue, RemoteCallArgument remoteCallArgument, Action<RemoteResponse> responseCallBack)
        {
            try
            {
                // The handler reacts only to the reply for this call and removes itself when it arrives.
                int identifier;
                lock (_syncLock)
                {
                    _identifier++;
                    identifier = _identifier;
                }

                EventHandler<InternalRemoteResponse> handler = null;
                // Assigned after its declaration so the lambda can refer to itself and
                // unsubscribe; only the first reply with this identifier reaches the callback.
                handler = (obj, e) =>
                {
                    if (e.CallIdentifier == identifier)
                    {
                        _rebusRemoteCallClient.ResponseReceived -= handler;
                        responseCallBack.Invoke(e);
                    }
                };
                _rebusRemoteCallClient.ResponseReceived += handler;
                _rebusRemoteCallClient.Send(targetQueue, new InternalRemoteCallArgument(identifier, remoteCallArgument));
            }
            catch (Exception e)
            {
                // Exceptions while taking an identifier, subscribing or sending are reported
                // through the same callback as a Failed response instead of being thrown.
                responseCallBack.Invoke(new RemoteResponse(RemoteCallStatus.Failed, e));
            }
        }

        /// <summary>
        /// Packs target type, method name and arguments into one argument object and returns
        /// whatever the two-argument overload returns.
        /// </summary>
        public int CallASync(string targetQueue, Type targetType, string methodName, params object[] args)
        {
            var remoteCallArgument = new RemoteCallArgument(targetType, methodName, args);
            return CallASync(targetQueue, remoteCallArgument);
        }
    }
}
