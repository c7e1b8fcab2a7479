/*
 * Keeps one process-wide link to ZalriVio's RemoteKernel and RemoteAud objects over .NET Remoting
 * IPC. Instance builds it lazily under a lock, and the constructor registers an IPC channel with a
 * random port name. Whatever fails, the constructor still creates the RemoteCallback.
 * StartConnectivityMonitoring runs one poll at once and then queues a thread-pool loop that polls
 * every two seconds until the terminate event is set, which only the finalizer does. Each poll
 * holds updateMutex and creates missing remote objects. It then checks kernel initialization, tray
 * mode and interface version ranges, attaches the callback when every check passes, and raises
 * ZalriVioConnectionChanged and ConnectivityMonitoringMessage on transitions.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Threading;

namespace RemotingAudioMeter
{
    public class SingletonRemote
    {
        /// <summary>
        /// Registered in the constructor and unregistered in the finalizer.
        /// </summary>
        private IpcChannel m_Channel;

        /// <summary>
        /// Stays null until InitiateConnectivityMonitoring creates it, which is why the finalizer
        /// checks for null before setting it.
        /// </summary>
        private ManualResetEvent ConnectivityMonitoringTerminate;

        /// <summary>
        /// Assigned in the constructor's finally block, so it exists even when channel registration
        /// failed; it is attached to both remote objects only once a poll succeeds.
        /// </summary>
        private RemoteCallback remoteCallback;

        public event ZalriVioConnectedChangedHandler ZalriVioConnectionChanged;
        public event ConnectivityMonitoringMessageHandler ConnectivityMonitoringMessage;

        /// <summary>
        /// Created on demand by a poll and reset to null on any exception, so the next poll builds
        /// fresh objects.
        /// </summary>
        private BriteMex.Kernel.RemoteAud.RemoteAud remoteAud = null;
        private BriteMex.Kernel.RemoteKernel.RemoteKernel remoteKernel = null;

        /// <summary>
        /// Every poll holds this lock, so comparing a flag with its saved old value is never
        /// interleaved with another thread's poll.
        /// </summary>
        private object updateMutex = new Object();

        private bool fConnected = false;
        private bool fZalriVioNotInABMode = false;
        private bool fUnsupportedKernelVersion = false;
        private bool fUnsupportedAudVersion = false;
        private bool fRemoteKernelInitialized = false;
        /// <summary>
        /// Stays true until a poll finishes its notification block, which forces the first poll to
        /// report the connection state even when it has not changed.
        /// </summary>
        private bool fUpdateForFirstTime = true;

        /// <summary>
        /// Convert Version string to Int for comparison by removing the characters '.', ',' and ' ',
        /// e.g. "1.00.01.01" to 1000101.
        /// </summary>
        /// <param name="vstring"></param>
        /// <returns></returns>
        private static int InterfaceVersionToInt(string vstring)
        {
            // Separators are dropped rather than used to split fields, so versions order correctly
            // only when they use the same field widths as the bounds below.
            string version = "";
            foreach (var c in vstring)
            {
                if (c == '.' || c == ',' || c == ' ')
                    continue;

                version += c;
            }
            // For a string that has no digits left, or that contains a letter, int.Parse throws
            // FormatException; during a poll that exception reaches the catch that drops the
            // connection.
            return int.Parse(version);
        }

        private static string MinKernelInterfaceVersion = "1.00.01.01";
        private static string MaxKernelInterfaceVersion = "1.99.99.99";
        private static string MinAudInterfaceVersion = "1.00.01.01";
        private static string MaxAudInterfaceVersion = "1.99.99.99";

        /// <summary>
        /// Static initializers run in textual order, so the version strings above must be declared
        /// first; otherwise they would still be null here and the conversion would throw while the
        /// type initializes.
        /// </summary>
        private static int MinKernelInterfaceVersionInt = InterfaceVersionToInt(MinKernelInterfaceVersion);
        private static int MaxKernelInterfaceVersionInt = InterfaceVersionToInt(MaxKernelInterfaceVersion);
        private static int MinAudInterfaceVersionInt = InterfaceVersionToInt(MinAudInterfaceVersion);
        private static int MaxAudInterfaceVersionInt = InterfaceVersionToInt(MaxAudInterfaceVersion);

        /// <summary>
        /// Checks if the given version string of ZalriVio (RemoteKernel) is supported. Returns false if not
        /// </summary>
        /// <param name="version">String representation of ZalriVioInterfaceVersion</param>
        /// <returns></returns>
        private bool IsKernelInterfaceVersionSupported(string version)
        {
            int _version = InterfaceVersionToInt(version);
            return (MinKernelInterfaceVersionInt <= _version && _version <= MaxKernelInterfaceVersionInt);
        }

        /// <summary>
        /// Checks if the given version string of ZalriVio (RemoteAud) is supported. Returns false if not
        /// </summary>
        /// <param name="version">String representation of ZalriVioInterfaceVersion</param>
        /// <returns></returns>
        private bool IsAudInterfaceVersionSupported(string version)
        {
            int _version = InterfaceVersionToInt(version);
            return (MinAudInterfaceVersionInt <= _version && _version <= MaxAudInterfaceVersionInt);
        }

        /// <summary>
        /// Gets the RemoteAud object.
        /// </summary>
        /// <remarks>WARNING: May be null if ZalriVio wasn't started!</remarks>
        public BriteMex.Kernel.RemoteAud.RemoteAud RemoteAud
        {
            get
            {
                // Null before the first poll and again after any poll that failed.
                return remoteAud;
            }

        }

        /// <summary>
        /// Gets the RemoteKernel object.
        /// </summary>
        /// <remarks>WARNING: May be null if ZalriVio wasn't started!</remarks>
        public BriteMex.Kernel.RemoteKernel.RemoteKernel RemoteKernel
        {
            get
            {
                // Null before the first poll and again after any poll that failed.
                return remoteKernel;
            }
        }
        
        /// <summary>
        /// Gets the RemoteCallback object.
        /// </summary>
        public RemoteCallback RemoteCallback
        {
            get
            {
                return remoteCallback;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not ZalriVio is connected. Updated by periodically checking 
        /// ZalriVio connected status by calling StartConnectivityMonitoring()
        /// </summary>
        public bool ZalriVioConnected { get { return fConnected; } } // ONLY updated if StartConnectivityMonitoring() was called!

        /// <summary>
        /// Polls and updates ZalriVio connection state
        /// </summary>
        private void updateZalriVioConnectedStatus()
        {
            lock (updateMutex)
            {
                // These old values are saved so the notifications below fire only when a state
                // changes, not on every two-second poll.
                bool fOldConnected = fConnected;
                bool fOldZalriVioNotInTrayMode = fZalriVioNotInABMode;
                bool fOldUnsupportedVersion = (fUnsupportedKernelVersion || fUnsupportedAudVersion);
                // Cleared before the try block, so it stays false if creating or querying the
                // kernel throws.
                fRemoteKernelInitialized = false;

                try
                {
                    // Existing objects are reused; only a failure, through
                    // nullifyRemoteKernelAndRemoteAud, forces them to be recreated.
                    if (this.remoteKernel == null)
                    {
                        this.remoteKernel = new BriteMex.Kernel.RemoteKernel.RemoteKernel();
                    }
                    if (this.remoteAud == null)
                    {
                        this.remoteAud = new BriteMex.Kernel.RemoteAud.RemoteAud();
                    }

                    // The tray-mode and kernel-version checks below depend on this flag, so they
                    // stay false while the kernel is not initialized.
                    fRemoteKernelInitialized = (this.remoteKernel != null && this.remoteKernel.IsInitialized);
                    fZalriVioNotInABMode = (fRemoteKernelInitialized && remoteKernel.GetTrayModeType() != BriteMex.Kernel.RemoteKernel.Types.TrayModeType.eTrayModeTypeAB);
                    fUnsupportedKernelVersion = fRemoteKernelInitialized && !IsKernelInterfaceVersionSupported(remoteKernel.InterfaceVersion);
                    // The RemoteAud version is checked even when the kernel is not initialized, so
                    // the two unsupported flags can disagree.
                    fUnsupportedAudVersion = (this.remoteAud != null) && !IsAudInterfaceVersionSupported(remoteAud.InterfaceVersion);

                    if (this.remoteAud != null && this.remoteKernel != null && fRemoteKernelInitialized && !fUnsupportedKernelVersion && !fUnsupportedAudVersion)
                    {
                        // Called on every successful poll; the Ensure calls are expected to attach
                        // the callback only when it is not already attached.
                        remoteAud.EnsureRemCallbackAttached(this.remoteCallback);
                        remoteKernel.EnsureRemCallbackAttached(this.remoteCallback);

                        fConnected = true;
                    }
                    else
                    {
                        fConnected = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in creating or querying the remote objects drops the connection
                    // and both references. Flags already computed before the throw keep their new
                    // values.
                    nullifyRemoteKernelAndRemoteAud("updateZalriVioConnectedStatus", ex);
                }

                try
                {
                    if (fConnected != fOldConnected || fUpdateForFirstTime)
                    {
                        if (ZalriVioConnectionChanged != null) ZalriVioConnectionChanged(this.fConnected);
                    }

                    // Fires only on the transition into an unsupported version. Because of the
                    // else-if, the tray-mode message is skipped while the versions are
                    // unsupported.
                    if ((fUnsupportedAudVersion || fUnsupportedKernelVersion) && !fOldUnsupportedVersion)
                    {
                        string loadedZalriVioInterfaceVersion = remoteKernel.InterfaceVersion;
                        string loadedRemoteAudioInterfaceVersion = remoteAud.InterfaceVersion;
                        string msg = "ZalriVio InterfaceVersions not supported!\r\n\r\nDetected RemoteKernel Version: " + loadedZalriVioInterfaceVersion + " (Supported RemoteKernel Versions: " + MinKernelInterfaceVersion + " - " + MaxKernelInterfaceVersion + ")\r\nDetected RemoteAud Version: " + loadedRemoteAudioInterfaceVersion + " (Supported RemoteAud Versions: " + MinAudInterfaceVersion + " - " + MaxAudInterfaceVersion + ")";
                        if (ConnectivityMonitoringMessage != null) ConnectivityMonitoringMessage(msg);
                    }
                    else if (fZalriVioNotInABMode && !fOldZalriVioNotInTrayMode)
                    {
                        if (ConnectivityMonitoringMessage != null) ConnectivityMonitoringMessage("Not in tray mode");
                    }
                    // Runs only if no handler threw first; otherwise the first-time flag stays set
                    // and the next poll raises the connection event again.
                    fUpdateForFirstTime = false;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Marks the link as disconnected and detaches the callback before clearing the references,
        /// because detachCallback needs those references.
        /// </summary>
        private void nullifyRemoteKernelAndRemoteAud(string context, Exception ex)
        {
            this.fConnected = false;
            this.detachCallback();
            this.remoteAud = null;
            this.remoteKernel = null;
        }

        private SingletonRemote()
        {
            try
            {
                {
                    string name = Assembly.GetExecutingAssembly().Location;
                    // Builds the remoting config path next to the assembly: a module at
                    // "...\Foo.dll" gives "...\FooRemote.Config".
                    name = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name) + "Remote.Config");
                    try
                    {
                        // A missing or invalid config file is ignored, and the channel setup below
                        // runs regardless.
                        RemotingConfiguration.Configure(name, false);
                    }
                    catch (Exception)
                    {
                    }
     
                    BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                    // Low limits which types the server-side binary formatter will deserialize
                    // from incoming remote calls.
                    provider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
                    BinaryClientFormatterSinkProvider provider2 = new BinaryClientFormatterSinkProvider();
                    Hashtable props = new Hashtable();
                    props["name"] = "ipc";
                    // A fresh GUID as port name gives every process its own IPC port, so several
                    // instances never claim the same one.
                    props["portName"] = Guid.NewGuid().ToString();
                    // The client sink provider comes before the server provider, matching
                    // IpcChannel's (properties, client, server) constructor order.
                    this.m_Channel = new IpcChannel(props, provider2, provider);

                    // The channel name "ipc" may be registered only once; because the singleton
                    // builds this object once, registration happens once.
                    ChannelServices.RegisterChannel(this.m_Channel, false);
                }
            }
            catch (RemotingException re)
            {
                // Nullify values
                this.nullifyRemoteKernelAndRemoteAud("RemotingException in Constructor", re);
            }
            catch (Exception ex)
            {
                // Nullify values
                this.nullifyRemoteKernelAndRemoteAud("Exception in Constructor", ex);
            }
            finally
            {
                this.remoteCallback = new RemoteCallback();
            }
        }

        public void StartConnectivityMonitoring()
        {
            // The first poll runs on the caller's thread, so ZalriVioConnected and the first
            // connection event are set before this method returns.
            updateZalriVioConnectedStatus();
            InitiateConnectivityMonitoring();
        }

        private void InitiateConnectivityMonitoring()
        {
            // Each call creates a new terminate event and queues another loop.
            this.ConnectivityMonitoringTerminate = new ManualResetEvent(false);
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.ConnectivityMonitoring));
        }

        private void ConnectivityMonitoring(Object stateInfo)
        {
            // WaitOne returns false after a 2000 ms timeout, so the loop polls again; it returns
            // true once the finalizer sets the event, which ends the loop.
            while (this.ConnectivityMonitoringTerminate.WaitOne(2000) == false)
            {
                try
                {
                    updateZalriVioConnectedStatus();
                }
                catch (Exception) { }
            }
        }
        
        private void detachCallback()
        {
            try
            {
                if (this.remoteAud != null)
                    this.remoteAud.DetachRemCallback(this.remoteCallback);
                if (this.remoteKernel != null)
                {
                    // Dialog dispatch is switched off on the kernel before its callback is
                    // detached; all failures are swallowed so the caller can still clear its
                    // references.
                    this.remoteKernel.DispatchZalriVioDialogs = false;
                    this.remoteKernel.DetachRemCallback(this.remoteCallback);
                }
            }
            catch (Exception) { }
        }
                
        ~SingletonRemote()
        {
            // Stops the monitoring loop first, then detaches and unregisters the channel, ignoring
            // any failure during finalization.
            if (this.ConnectivityMonitoringTerminate != null)
                this.ConnectivityMonitoringTerminate.Set();
            try
            {
                this.detachCallback();
                ChannelServices.UnregisterChannel(this.m_Channel);
            }
            catch { }
        }

        static SingletonRemote inst = null;
        static readonly object mutex = new Object();

        public static SingletonRemote Instance
        {
            get
            {
                // Creation happens under a lock, so concurrent first callers share one instance
                // and the IPC channel is registered only once.
                lock (mutex)
                {
                    if (inst == null)
                        inst = new SingletonRemote();
                    return inst;
                }
            }
        }
    }
}
