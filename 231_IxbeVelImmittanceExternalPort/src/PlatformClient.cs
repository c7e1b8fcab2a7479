/*
 * Turns calls into messages: each method wraps an identifier in an event stamped with this
 * instance's port identifier and hands it to the injected messenger, so receivers can tell which
 * port sent it.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ExternalPort.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;


namespace IxbeVel.Immittance.ExternalPort
{
    [RegisterType(typeof(IPlatformClient))]
    [RegisterType(typeof(IExternalPort))]
    public sealed class PlatformClient : IPlatformClient, ISingletonInScopeDependency, IExternalPort
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Created once in the constructor and attached to every message this instance sends, so
        /// all of them share one sender identity.
        /// </summary>
        private readonly ExternalPortId _id;

        public PlatformClient(IMessenger messenger)
        {
            _messenger = messenger;
            _id = new ExternalPortId();
        }

        /// <summary>
        /// Unlike the request methods, the event identifier comes from the caller rather than a
        /// fixed RequestId.
        /// </summary>
        public void Process(PlatformEventId id)
        {
            var message = new PlatformEvent(_id, id);
            _messenger.Send(message);
        }

        public void OpenDeviceSelection()
        {
            // The request methods differ only in the RequestId they send.
            var message = new RequestRaisedEvent(_id, RequestId.OpenDeviceSelection);
            _messenger.Send(message);
        }

        public void ActivateTympScreening()
        {
            var message = new RequestRaisedEvent(_id, RequestId.ActivateTympScreening);
            _messenger.Send(message);
        }

        public void ActivateReflexThreshold()
        {
            var message = new RequestRaisedEvent(_id, RequestId.ActivateReflexThreshold);
            _messenger.Send(message);
        }

        public void ActivateReflexDecay()
        {
            var message = new RequestRaisedEvent(_id, RequestId.ActivateReflexDecay);
            _messenger.Send(message);
        }
    }
}
