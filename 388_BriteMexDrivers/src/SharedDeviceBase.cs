using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers
{
    public abstract partial class SharedDeviceBase<TPort, TPortOptions> : IDevice<TPortOptions>, ISharedDevice where TPort : IPort<TPortOptions> where TPortOptions : IDeviceOptions
    {
        /// <summary>
        /// These tables are static and keyed by port options, so every instance with equal options
        /// shares one port and one owner chain.
        /// </summary>
        static Dictionary<TPortOptions, TPort> createdPorts = new Dictionary<TPortOptions, TPort>();
        static Dictionary<TPortOptions, SharedDeviceBase<TPort, TPortOptions>> currentOwnerRefs = new Dictionary<TPortOptions, SharedDeviceBase<TPort, TPortOptions>>();
        static Dictionary<TPortOptions, List<SharedDeviceBase<TPort, TPortOptions>>> ownersTable = new Dictionary<TPortOptions, List<SharedDeviceBase<TPort, TPortOptions>>>();
        /// <summary>
        /// Remembered when this instance takes the port so ReleasePort can hand ownership back to
        /// it.
        /// </summary>
        SharedDeviceBase<TPort, TPortOptions> previousOwner;
        TPortOptions _portOptions;

        /// <summary>
        /// override this to create your port bug DO NOT access for more resons than simply creating the port!!!
        /// E.g. if _port = new [...](pO); if(pO.SN = "1234") throw new ApplicationException(); return _port;
        /// creating the port itself is ok, but something like writing the port ID is bad
        /// </summary>
        protected abstract TPort CreatePort(TPortOptions portOptions);

        /// <summary>
        /// override in order to get notified when your port is assigned to you
        /// </summary>
        protected virtual void OnPortAccess()
        {

        }

        /// <summary>
        /// override in order to get notified when your port-prvilegies have been taken away
        /// </summary>
        protected virtual void OnReleaseYourPortNow()
        {

        }

        /// <summary>
        /// none exclusive device may want to use the port until he discovers some other guy wants it.
        /// some exclusiv (non shared) devices may want to NAK such an request, others may allow such an request
        /// and release the port when asked for it later, therefore return whether this request is "NAK-able", or not
        /// </summary>
        protected virtual bool OnPleaseReleaseYourPort()
        {
            // Returning true means the owner agrees to give up the port; RequestPort does not
            // take ownership when this returns false.
            return true;
        }

        protected bool disposed;

        public object PortMutex
        {
            get
            {
                // The port object itself serves as the lock, so all devices sharing one port lock
                // on the same object.
                return createdPorts[Options];
            }
        }
        public bool PortAccess { get { return GetCurrentOwner() == this; } }

        private SharedDeviceBase<TPort, TPortOptions> GetCurrentOwner()
        {
            if (currentOwnerRefs.ContainsKey(Options))
                return currentOwnerRefs[Options];

            return null;
        }

        string debugName = "NA";
        public SharedDeviceBase(TPortOptions portOptions, bool requestPort = true, string debugName = "NA")
        {
            this.debugName = debugName;
            if (createdPorts.ContainsKey(portOptions))
                foreach (TPortOptions pO in createdPorts.Keys)
                    if (pO.Equals(portOptions))
                    {
                        // For options equal to an existing key, copy that key's serial number so
                        // both instances agree on it.
                        portOptions.SerialNumber = pO.SerialNumber;
                        break;
                    }

            _portOptions = portOptions;
            // The port must exist before requestPort, since RequestPort locks on PortMutex, which
            // reads createdPorts.
            EnsurePort();
            if (!ownersTable.ContainsKey(portOptions))
                ownersTable.Add(portOptions, new List<SharedDeviceBase<TPort, TPortOptions>>());

            ownersTable[portOptions].Add(this);
            if (requestPort)
                RequestPort();
        }

        public event Action<DeviceConnectionState> ConnectedChanged;

        private void EnsurePort()
        {
            if (createdPorts.ContainsKey(_portOptions) == false)
            {
                TPort port = CreatePort(_portOptions);
                // Keyed by Options, which equals _portOptions just assigned in the constructor.
                createdPorts.Add(Options, port);
            }
        }
        /// <summary>
        /// If the current device does not have exclusive port-access a 'new ApplicationException()' will be thrown
        /// </summary>
        protected TPort Port
        {
            get
            {
                if (PortAccess == false)
                    ThrowNoPortAccessException("Get Port");
                return createdPorts[Options];
            }
        }

        /// <summary>
        /// If you just want to access if the current device is not opened by your device, use this
        /// </summary>
        protected TPort PortWithIgnoreAccess
        {
            get
            {
                return createdPorts[Options];
            }
        }
        /// <summary>
        /// the device remembers the port-accessibility state-machine:
        /// gain ownership (if the current one agrees; new guy will first ask) and if you want to make your port exclusiv with 'A',
        /// noone can NAK your ownership with 'A's till the port release message is sent.
        /// you can only release your ownership by giving the ownership back. thus would 'A' send a RequestPort...
        /// NAK-requests from 'A' are send to all owners accociated with the current NAK-request
        /// </summary>
        public void ReleasePort()
        {
            if (PortAccess)
            {
                OnReleaseYourPortNow();
                // A disposed previous owner is not notified; in both branches it still becomes the
                // owner, and with null previousOwner no one holds the port.
                if (previousOwner != null && previousOwner.disposed == false)
                {
                    currentOwnerRefs[Options] = previousOwner;
                    previousOwner.OnPortAccess();
                }
                else
                    currentOwnerRefs[Options] = previousOwner;
                OdsTrace.Instance.WriteVerbose("SharedDevice ownership changed: " + OwnerString(this) + " to " + OwnerString(GetCurrentOwner()));
            }
        }
        private static string OwnerString(SharedDeviceBase<TPort, TPortOptions> owner)
        {
            if (owner == null)
                return "null";
            return owner.debugName;
        }
        private void takeOwnership()
        {
            SharedDeviceBase<TPort, TPortOptions> currentOwner = GetCurrentOwner();
            if (currentOwner != this)
            {
                // Only the most recent owner is remembered, so a chain of three requests returns
                // to the second, not the first.
                previousOwner = currentOwner;
                OdsTrace.Instance.WriteVerbose("SharedDevice ownership changed: " + OwnerString(currentOwner) + " to " + OwnerString(this));
                if (currentOwnerRefs.ContainsKey(Options))
                    currentOwnerRefs[Options] = this;
                else
                    currentOwnerRefs.Add(Options, this);
            }
        }
        public bool RequestPort()
        {
            if (PortAccess == false)
                lock (PortMutex)
                {
                    SharedDeviceBase<TPort, TPortOptions> currentOwner = GetCurrentOwner();
                    // The current owner is only told to release when it agrees; otherwise it
                    // keeps the port and the request fails.
                    if (currentOwner != null && !currentOwner.OnPleaseReleaseYourPort()) return false;
                    if (currentOwner != null) currentOwner.OnReleaseYourPortNow();
                    takeOwnership();
                    OnPortAccess();
                }

            return PortAccess;
        }

        #region IDevice Members

        /// <summary>
        /// If you just want to access if the current device is opened by your device, use this
        /// </summary>
        public bool Connected
        {
            get
            {
                return PortWithIgnoreAccess.Connected;
            }
        }

        public TPortOptions Options
        {
            get
            {
                return _portOptions;
            }
        }

        public void Connect()
        {
            if (PortAccess == false)
                ThrowNoPortAccessException("Connect");
            if (Port.Connected == false)
            {
                Port.Connect();
                // The event fires only if Connect actually left the port connected.
                if (PortWithIgnoreAccess.Connected)
                    sendConnectedChanged(DeviceConnectionState.Connected);
            }
        }

        protected void ThrowNoPortAccessException(string method)
        {
            SharedDeviceBase<TPort, TPortOptions> o = GetCurrentOwner();
            // ApplicationException is thrown, naming the current owner's debugName when there is
            // one.
            throw new ApplicationException(o == null ? "SharedDeviceBase." + method + ": I do not have the port. Actually, No-one has the port!" : "SharedDeviceBase." + method + ": I do not have the port: " + o.debugName + " has it now ...");
        }
        protected void sendConnectedChanged(DeviceConnectionState conState)
        {
            if (ConnectedChanged != null)
                ConnectedChanged(conState);
        }
        public void Disconnect()
        {
            // Without ownership Disconnect is a silent no-op, unlike Connect, which throws.
            if (PortAccess == false)
                return;
            if (Port.Connected)
            {
                Port.Disconnect();
                if (Port.Connected == false)
                    sendConnectedChanged(DeviceConnectionState.Disconnected);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The finalizer relies on Dispose, declared with this partial class, to set disposed.
        /// </summary>
        ~SharedDeviceBase() { if (!disposed) Dispose(); }

        #endregion
    }
}
