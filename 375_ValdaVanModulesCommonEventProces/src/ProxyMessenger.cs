/*
 * Stands in for the messenger in a process that talks to a remote real messenger. Sends go to the
 * remote IMessenger.Send on the target queue and are not delivered to this process's hub directly.
 * Local recipients are kept in a hub here. The first Register for a message type asks the remote
 * messenger to call ReceiveFromRealImpl back on this process's call queue. ReceiveFromRealImpl
 * then publishes the arriving message into the local hub, so local recipients receive messages
 * only through that remote round trip. When no remote call client is resolved, sends and remote
 * registration do nothing.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;
using ValdaVan.Modules.Common.RemoteMessageConfiguration.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdaVan.Modules.Common.EventProcessing
{
    [RegisterType(typeof(IProxyMessenger))]
    [RegisterType(typeof(IInternalProxyMessenger))]
    public class ProxyMessenger : IProxyMessenger, IGlobalSingletonDependency, IInternalProxyMessenger
    {
        private IRemoteCallClient _remoteCallClient;
        private IRebusRemoteCallServer _remoteCallServer;
        private IRemoteMessageConfiguration _remoteMessageConfiguration;
        private string _targetQueue;
        private GalaSoft.MvvmLight.Messaging.Messenger _hub;
        /// <summary>
        /// Message types already announced to the remote messenger. Access to it is locked.
        /// </summary>
        private readonly HashSet<Type> _remoteRegisteredTypes = new HashSet<Type>();

        public ProxyMessenger(ILazyResolve lazyResolver)
        {
            _hub = new GalaSoft.MvvmLight.Messaging.Messenger();

            _remoteCallClient = lazyResolver.TryResolve<IRemoteCallClient>(); // remote is false in unittests
            _remoteCallServer = lazyResolver.TryResolve<IRebusRemoteCallServer>(); // remote is false in unittests
            _remoteMessageConfiguration = lazyResolver.TryResolve<IRemoteMessageConfiguration>(); // remote is false in unittests

            // temp code, pick first
            if (_remoteMessageConfiguration != null) 
            {
                // A null RemoteTargets makes the comparison false, so _targetQueue stays null.
                // Otherwise the queue name of the first target is used.
                if (_remoteMessageConfiguration.RemoteTargets?.Count() > 0)
                {
                    _targetQueue = _remoteMessageConfiguration.RemoteTargets.FirstOrDefault().QueueName;
                }
            }
        }

        #region Send methods
        public new void Send<TMessage>(TMessage message)
        {
            SendLocal(message);
        }

        public void SendLocal<TMessage>(TMessage message)
        {
            try
            {
                // The dynamic message selects the CallSync overload for its runtime type. With no
                // client, response is null and nothing is sent.
                RemoteResponse response = _remoteCallClient?.CallSync(_targetQueue, typeof(IMessenger), "Send", (dynamic)message);
                var x = response?.RemoteCallStatus;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Only TargetInvocationException is unwrapped. Its inner exception is rethrown
                // inside MessageHandlerException.
                throw new MessageHandlerException(e.InnerException);
            }
        }
        #endregion

        #region Registration methods
        public void RegisterSpecificType<TMessage>(object recipient, Action<TMessage> action)
        {
            throw new NotImplementedException();
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            // The local recipient is registered for derived message types as well, whether or not
            // the remote announcement happens.
            _hub.Register<TMessage>(recipient, true, action);

            lock (_remoteRegisteredTypes)
            {
                // Add returns false for a type already present, so repeated registrations stop
                // here.
                if (!_remoteRegisteredTypes.Add(typeof(TMessage)))
                {
                    return;
                }
            }

            // Asks the remote messenger to call RegisterFromProxy<TMessage>, naming this process's
            // queue and ReceiveFromRealImpl as the callback. Only the first Register call for a
            // message type adds a remote receiver; local recipients share it through the hub.
            RemoteCallArgument remoteCallArgument = new RemoteCallArgument(
                    typeof(IInternalRealMessenger), 
                    "RegisterFromProxy",
                    new Type[] { typeof(TMessage) },
                    _remoteCallServer?.CallQueue,
                    typeof(IInternalProxyMessenger), 
                    "ReceiveFromRealImpl", 
                    default(TMessage));
            // Blocks until the remote registration call returns.
            var response = _remoteCallClient?.CallSync(_targetQueue, remoteCallArgument).RemoteCallStatus;
        }

        public void Unregister(object recipient)
        {
            _hub.Unregister(recipient);
        }
        #endregion

        #region InternalMessaging methods

        public void ReceiveFromRealImpl<TMessage>(TMessage message)
        {
           // Delivers a message forwarded by the real messenger to the local recipients of
           // TMessage, including those registered for its base types.
           _hub.Send<TMessage>(message);
        }

        #endregion

    }
}
