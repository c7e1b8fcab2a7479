using BriteMex.Diagnostics;
using BriteMex.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using System.Threading;
using ComponentServiceContainer = System.ComponentModel.Design.ServiceContainer;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Base for AUD drivers: holds a per-instance service container, a static capability table
    /// filled once at construction, and name-based event subscription.
    /// </summary>
    public abstract class AudDevice<TPortOptions> :
        System.ComponentModel.Component,
        IAudDevice<TPortOptions>,
        IDynamicEvents where TPortOptions : IDeviceOptions
    {
        private readonly ServiceContainer _services = new ServiceContainer();
        private readonly Dictionary<Type, bool> _staticCapabilities = new Dictionary<Type, bool>();

        /// <summary>
        /// DefineStaticCapabilities is virtual-called from the base constructor, so derived field
        /// initializers have run but derived constructor bodies have not.
        /// </summary>
        protected AudDevice()
        {
            DefineStaticCapabilities(_staticCapabilities);
        }

        /// <summary>
        /// device options
        /// </summary>
        public abstract TPortOptions Options { get;}

        /// <summary>
        /// using object cast options
        /// </summary>
        /// <param name="options"></param>
        public abstract void SetOptionsWithCasting(object options);

        /// <summary>
        /// the device component information, e.g. name, icon, info, etc.
        /// </summary>
        public abstract Device DeviceInfo { get; }

        /// <summary>
        /// create new instance of the device using the current options
        /// </summary>
        /// <returns></returns>
        public abstract IAudDevice<TPortOptions> CreateNewInstance();


        #region service, capability, event subscription
        public object GetService(Type serviceType)
        {
            // The device's own services win; only when none is registered does the Component's
            // site lookup get asked.
            return Services.GetService(serviceType) ?? base.GetService(serviceType);
        }
        public bool HasService(Type command)
        {
            // Checks only the local container, so a service reachable through the site makes
            // GetService succeed while HasService returns false.
            return Services.GetService(command) != null;
        }
        protected ComponentServiceContainer Services
        {
            get { return _services;  }
        }
        protected void AddToService(Type type, object obj)
        {
            Services.AddService(type, obj);
        }
        protected void RemoveFromService(Type type)
        {
            Services.RemoveService(type);
        }
        public bool IsCapableOf(Type type)
        {
            bool capableOfType;
            // A type never registered counts as not capable, the same as one registered with
            // false.
            if (!_staticCapabilities.TryGetValue(type, out capableOfType)) return false;
            return capableOfType;
        }
        protected abstract void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities);

        protected void AddStaticCapability(Type type, bool capable)
        {
            // The first registration for a type wins; later calls with a different flag are
            // ignored rather than overwriting.
            if (!_staticCapabilities.ContainsKey(type))
                _staticCapabilities.Add(type, capable);
        }
        protected void RemoveStaticCapability(Type type)
        {
            if (_staticCapabilities.ContainsKey(type))
                _staticCapabilities.Remove(type);
        }
        #endregion

        #region asynchronous functions
        /// <summary>
        /// is busy ?
        /// </summary>
        public abstract bool IsBusy { get; }

        /// <summary>
        /// Configures whether Fiscal Printer driver should ignore Firmware warnings.
        /// </summary>
        public abstract bool IgnoreFwNAK { get; set; }

        #endregion

        #region IDevice Members
        public abstract IAudPort<TPortOptions> CreateNewPort();
        public abstract void Connect();
        public abstract void Disconnect();
        public event Action<DeviceConnectionState> ConnectedChanged;
        protected void SendConnectedChanged(DeviceConnectionState state)
        {
            // Handlers run synchronously on the thread that raises the state change.
            if (ConnectedChanged != null)
                ConnectedChanged(state);
        }
        #endregion

        #region IDevice Members (asynchronous)
        public abstract void ConnectAsync();
        public abstract void ConnectAsyncCancel();
        public event System.ComponentModel.AsyncCompletedEventHandler ConnectCompleted;
        /// <summary>
        /// Raised with this device as sender, so handlers shared across devices can tell them
        /// apart.
        /// </summary>
        protected void SendConnectCompleted(Exception error, bool cancelled, object userState)
        {
            if (ConnectCompleted != null)
                ConnectCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(error, cancelled, userState));
        }
        protected void SendConnectCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (ConnectCompleted != null)
                ConnectCompleted(this, e);
        }
        public abstract bool Connected { get;}
        #endregion

        public abstract void Execute(IDeviceCommand command);

        #region IDevice Members (error capture in events)
        public event ThreadExceptionEventHandler ErrorReceived;
        protected void SendErrorReceived(Exception ex)
        {
            if (ErrorReceived != null)
                ErrorReceived(this, new ThreadExceptionEventArgs(ex));
        }
        #endregion

        #region IDynamicEvents Members

        /// <summary>
        /// The event table is held weakly so it can be collected and rebuilt by reflection on next
        /// use.
        /// </summary>
        readonly WeakReference _wrEventDictionary = new WeakReference(null);
        /// <summary>
        /// Initializes a new instance of the <see cref="SortedDictionary&lt;String, EventInfo&gt;"/> class,
        /// containing events that the component has.
        /// </summary>
        private SortedDictionary<String, EventInfo> EventDictionary
        {
            get
            {
                var dictEvents = _wrEventDictionary.Target as SortedDictionary<string, EventInfo>;
                if (dictEvents == null)
                {
                    // Ordinal comparison makes event names case-sensitive; "connectedchanged" does
                    // not match ConnectedChanged.
                    _wrEventDictionary.Target = dictEvents = new SortedDictionary<String, EventInfo>(StringComparer.Ordinal);
                    // Only public instance events of the runtime type are listed, including those
                    // declared by derived drivers.
                    foreach (var ei in this.GetType().GetEvents(BindingFlags.Instance | BindingFlags.Public))
                        dictEvents.Add(ei.Name, ei);
                }

                return dictEvents;
            }
        }
        /// <summary>
        /// Subscribes the specified event handler as an event handler for the event specified
        /// by the eventName parameter.
        /// </summary>
        /// <param name="eventHandler">The in src: new Delegate to be added as an event handler for the event
        /// specified by the eventName parameter.</param>
        /// <param name="eventName">The name of the event to which to bind the event handler.</param>
        /// <returns>True if the event exists; otherwise, false.</returns>
        public bool Subscribe(MulticastDelegate eventHandler, string eventName)
        {
            EventInfo eventInfo;
            // Returns false for an unknown name instead of throwing; a handler of the wrong
            // delegate type still throws from AddEventHandler.
            if (EventDictionary.TryGetValue(eventName, out eventInfo) && eventInfo != null)
            {
                eventInfo.AddEventHandler(this, eventHandler);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unsubscribes the specified event handler as an event handler for the event specified
        /// by the eventName parameter.
        /// </summary>
        /// <param name="eventHandler">The in src: new Delegate to be added as an event handler for the event
        /// specified by the eventName parameter.</param>
        /// <param name="eventName">The name of the event to which to bind the event handler.</param>
        /// <returns>True if the event exists; otherwise, false.</returns>
        public bool Unsubscribe(MulticastDelegate eventHandler, string eventName)
        {
            EventInfo eventInfo;
            if (EventDictionary.TryGetValue(eventName, out eventInfo) && eventInfo != null)
            {
                eventInfo.RemoveEventHandler(this, eventHandler);
                return true;
            }
            return false;
        }
        #endregion

        public abstract System.Array GetPortOptions();

    }
}
