/*
 * Implements an in-process message hub over the MvvmLight Messenger and can also forward messages
 * to other processes. Send and SendLocal deliver through the hub. Register also delivers messages
 * of derived types, while RegisterSpecificType matches only the exact type. RegisterFromProxy
 * records remote receivers per message type. On the first receiver for a type it subscribes
 * RemoteMessageHandler to the hub, and that handler calls every recorded receiver over the remote
 * call client. Remote registration does nothing when no remote call client was resolved.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ValdaVan.Modules.Common.EventProcessing
{
    [RegisterType(typeof(IMessenger))]
    [RegisterType(typeof(IInternalRealMessenger))]
    public class Messenger : IMessenger, IGlobalSingletonDependency, IInternalRealMessenger
    {
        #region Fields & Constructor

        private GalaSoft.MvvmLight.Messaging.Messenger _hub;

        IRemoteCallClient _remoteCallClient;

        public Messenger(ILazyResolve lazyResolver)
        {
            _hub = new GalaSoft.MvvmLight.Messaging.Messenger();

            // May be null. RegisterFromProxy checks it, and RemoteMessageHandler uses a
            // null-conditional call.
            _remoteCallClient = lazyResolver.TryResolve<IRemoteCallClient>();
        }

        #endregion

        #region Send methods

        public new void Send<TMessage>(TMessage message)
        {
            SendLocal(message);
        }

        public void SendLocal<TMessage>(TMessage message)
        {
            try
            {
                // The dynamic cast binds the hub's generic Send to the message's runtime type
                // rather than to TMessage. Recipients registered for the concrete type therefore
                // receive messages that were passed as a base type.
                _hub.Send((dynamic)message);
            }
            catch (TargetInvocationException e)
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
            // Without the derived-messages flag, only messages whose type is exactly TMessage
            // reach the action.
            _hub.Register<TMessage>(recipient, action);
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            // The true argument also delivers messages of types derived from TMessage.
            _hub.Register<TMessage>(recipient, true, action);
        }

        public void Unregister(object recipient)
        {
            _hub.Unregister(recipient);
        }


        #endregion

        #region RemoteMessaging
        /// <summary>
        /// Maps a message type to its remote receivers. Both RegisterFromProxy and
        /// RemoteMessageHandler lock this dictionary.
        /// </summary>
        private Dictionary<Type, List<RemoteReceiver>> _remoteReceivers = new Dictionary<Type, List<RemoteReceiver>>();

        /// <summary>
        /// Note, it is critical that each message is a unique object, to prevent message loops
        /// </summary>
        public void RegisterFromProxy<TMessage>(string remoteQueue, Type interfaceType, string methodName, TMessage message)
        {
            if (_remoteCallClient != null)
            {
                lock (_remoteReceivers)
                {
                    // Only the first registration for a type subscribes to the hub. Later ones
                    // only add receivers, so one hub subscription serves all remote receivers of
                    // that type.
                    if (!_remoteReceivers.ContainsKey(typeof(TMessage)))
                    {
                        _remoteReceivers.Add(typeof(TMessage), new List<RemoteReceiver>());

                        Action<TMessage> action = RemoteMessageHandler;

                        // Register messenger handler
                        _hub.Register<TMessage>(this, true, action);
                    }

                    // register remote receiver
                    _remoteReceivers[typeof(TMessage)].Add(new RemoteReceiver(remoteQueue, interfaceType, methodName));
                }
            }
        }
        /// <summary>
        /// Called by the hub for each message of a type that has remote receivers.
        /// </summary>
        private void RemoteMessageHandler<TMessage>(TMessage message)
        {
            List<RemoteReceiver> receivers = null;
            lock (_remoteReceivers)
            {
                if (_remoteReceivers.ContainsKey(typeof(TMessage)))
                {
                    // A copy is taken under the lock so the remote calls run outside it.
                    receivers = new List<RemoteReceiver>(_remoteReceivers[typeof(TMessage)]);
                }
            }
            if (receivers != null)
            {
                // Remote calls run in parallel and synchronously; Send returns only after every
                // receiver's call completes. Receivers added while this runs are not included in
                // the snapshot being iterated.
                System.Threading.Tasks.Parallel.ForEach(receivers, remoteReceiver =>
                {
                    // Each receiver is called with its own queue, interface and method name,
                    // carrying the same message.
                    var x = _remoteCallClient?.CallSync(remoteReceiver.RemoteQueue, remoteReceiver.InterfaceType, remoteReceiver.MethodName, message).RemoteCallStatus;
                }
                );
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds where and how one remote process wants a message type delivered. It is fixed at
    /// construction.
    /// </summary>
    internal class RemoteReceiver
    {
        public RemoteReceiver(string remoteQueue, Type interfaceType, string methodName)
        {
            RemoteQueue = remoteQueue;
            InterfaceType = interfaceType;
            MethodName = methodName;
        }

        public string MethodName { get; private set; }

        public Type InterfaceType { get; private set; }

        public string RemoteQueue { get; private set; }
    }
}
