using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BriteMex.LowLevelUtility.Devices
{
    /// <summary>
    /// Marked non-CLS-compliant because its public surface uses unsigned types from the shared
    /// enums and structs.
    /// </summary>
    [CLSCompliant(false)]
    public class HwMonitor : IDisposable
    {
        #region singleton

        /// <summary>
        /// Thread save Singleton implementation of
        /// 'HwMonitor'. Other instances of this class cannot be created.
        /// </summary>
        public static HwMonitor Instance
        {
            get
            {
                // The lock makes concurrent first calls create one instance only; every later call
                // still takes the lock.
                lock (mutex)
                {
                    if (instance == null)
                        instance = new HwMonitor();
                    return instance;
                }
            }
        }
        /// <summary>
        /// Release the singleton. Call during termination of process.
        /// </summary>
        public static void Release()
        {
            // This reads and clears the instance field without taking the mutex lock that the
            // Instance getter uses.
            if (instance != null)
            {
                // Dispose also sets the instance field to null, so the assignment below repeats
                // that step.
                instance.Dispose();
                instance = null;
            }
        }
        private static object mutex = new object();
        private static HwMonitor instance = null;

        #endregion singleton

        #region private fields

        /// <summary>
        /// while true the monitor loop ends
        /// </summary>
        private bool stopMonitorLoopRequest;
        /// <summary>
        /// Thread running the monitor loop
        /// </summary>
        private Thread monitorLoopThread;
        /// <summary>
        /// Stores DevicePaths for the classes
        /// </summary>
        private Dictionary<Guid, List<string>> hwDictPrevious;
        /// <summary>
        /// List of device class GUIDs we are monitoring
        /// </summary>
        private List<Guid> devGuids;
        private bool disposed;
        /// <summary>
        /// Registered device listeners
        /// </summary>
        private List<HwDeviceListener> devListeners = new List<HwDeviceListener>();
        /// <summary>
        /// Registered change listeners
        /// </summary>
        private List<HwChangeListener> changeListeners = new List<HwChangeListener>();
        /// <summary>
        /// Set or reset this event to end or continue wait in the monitor loop 
        /// to avoid polling in while loop
        /// </summary>
        private AutoResetEvent monitorLoopWakeup = new AutoResetEvent(false);

        #endregion private fields

        #region constructors

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object.
        /// </summary>
        private HwMonitor()
        {
            devGuids = new List<Guid>();
            // The default polling period is 250 ms between device scans.
            Interval = 250;
        }

        #endregion constructors

        #region public methods

        /// <summary>
        /// Adds listener for given device class; returns info from insert and remove device events.
        /// You can add several listeners for arbitrary device classes. After first device listener 
        /// is added monitoring starts. If -by removing a device listener- no more 
        /// device listeners are available, montitoring is ended.
        /// </summary>
        /// <param name="listener">listener informs about current 
        /// device status enum</param>
        public void AddListener(HwDeviceListener listener)
        {
            if (listener == null)
                return;
            // Listener changes and checkForHwChanges all lock this object, so the loop never scans
            // while a list or devGuids is being rebuilt.
            lock (this)
            {
                devListeners.Add(listener);
                // devGuids must be rebuilt before the loop can scan the class of the new listener.
                updateDevGuids();
                if (!isMonitorLoopRunning)
                    startMonitorLoop();
                // IsHwMonitored is set only after the loop is started, so the first scan may skip
                // this listener until the next pass.
                listener.IsHwMonitored = true;
            }
        }
        /// <summary>
        /// Adds change listener for given device class; returns info about changed device paths.
        /// You can add several listeners for arbitrary device classes. After first change listener 
        /// is added monitoring starts. If -by removing a change listener- no more 
        /// change listeners are available and no more device listeners, montitoring is ended.
        /// </summary>
        /// <param name="listener">listener informs about current 
        /// device status enum</param>
        public void AddListener(HwChangeListener listener)
        {
            if (listener == null)
                return;
            lock (this)
            {
                changeListeners.Add(listener);
                updateDevGuids();
                if (!isMonitorLoopRunning)
                    startMonitorLoop();
            }
        }
        /// <summary>
        /// Removes given listener. 
        /// If this is last listener the monitor loop will be ended.
        /// If it is not the last listener, the monitor loop can be restarted 
        /// when a new device listener has been added with the next call of AddListener()
        /// </summary>
        /// <param name="listener">listener to remove</param>
        public void RemoveListener(HwDeviceListener listener)
        {
            if (listener == null)
                return;
            lock (this)
            {
                try
                {
                    // The flag is cleared first so a scan already holding a copied listener array
                    // stops updating this listener.
                    listener.IsHwMonitored = false;
                    devListeners.Remove(listener);
                }
                catch { }
                // stopMonitorLoop only requests the end and drops the thread reference. The old
                // thread may still finish its current pass.
                if (devListeners.Count == 0 && changeListeners.Count == 0)
                    stopMonitorLoop();
                updateDevGuids();
            }
        }
        /// <summary>
        /// Removes given change listener. 
        /// If this is last change or device listener the monitor loop will be ended.
        /// If it is not the last listener, the monitor loop can be restarted 
        /// when a new change listener has been added with the next call of AddListener()
        /// </summary>
        /// <param name="listener">listener to remove</param>
        public void RemoveListener(HwChangeListener listener)
        {
            if (listener == null)
                return;
            lock (this)
            {
                try
                {
                    changeListeners.Remove(listener);
                }
                catch { }
                // The loop ends only when both device and change lists are empty; a remaining
                // device listener keeps it alive.
                if (devListeners.Count == 0 && changeListeners.Count == 0)
                    stopMonitorLoop();
                updateDevGuids();
            }
        }
        /// <summary>
        /// removes all listeners of any type and terminates monitor loop.
        /// </summary>
        public void RemoveAllListeners()
        {
            lock (this)
            {
                devListeners.Clear();
                changeListeners.Clear();
                stopMonitorLoop();
            }
        }

        /// <summary>
        /// Update Interval in milliseconds
        /// </summary>
        public int Interval { get; set; }

        #endregion public methods

        #region private control methods & properties

        /// <summary>
        /// Starts the thread of the device monitor loop
        /// </summary>
        private void startMonitorLoop()
        {
            lock (this)
            {
                // Any earlier thread is signalled to stop first. Because the same flag is reset
                // just below, an old thread still waiting may keep running next to the new one.
                stopMonitorLoop();
                stopMonitorLoopRequest = false;
                // A background thread does not keep the process alive at exit. The lowest priority
                // keeps the scan out of the way of other work.
                monitorLoopThread = new Thread(monitorLoop)
                {
                    Priority = ThreadPriority.Lowest, IsBackground = true,
                    Name = "Thread from " + this.GetType().FullName,
                };
                monitorLoopThread.Start();
            }
        }
        /// <summary>
        /// Checks if monitor loop is running
        /// </summary>
        private bool isMonitorLoopRunning
        {
            // After stopMonitorLoop the reference is null, so this reports false even while the
            // old thread is still ending.
            get { return monitorLoopThread != null && monitorLoopThread.IsAlive; }
        }
        
        /// <summary>
        /// Ends the thread of the device monitor loop
        /// </summary>
        private void stopMonitorLoop()
        {
            // The flag is read by the loop only after its wait returns, so setting the event makes
            // the stop take effect without waiting a full Interval.
            stopMonitorLoopRequest = true;
            // set wakeup event so loop can reenter inner loop and timeout faster
            monitorLoopWakeup.Set();
            // The thread is not joined; the caller returns at once.
            monitorLoopThread = null;
        }
        /// <summary>
        /// Terminates actual wait time and reentering listeners loop immediately
        /// </summary>
        public void UpdateNow()
        {
            // With an Interval of 250 the next scan would otherwise start up to 250 ms later; here
            // it starts immediately.
            monitorLoopWakeup.Set();
        }

        /// <summary>
        /// Helper for thread control
        /// </summary>
        private void monitorLoop()
        {
            // Exceptions from checkForHwChanges are not caught here. The finally block still
            // waits, but the exception then ends the thread.
            while (!stopMonitorLoopRequest)
            {
                try
                {
                    checkForHwChanges();
                }
                finally
                {
                    // sleep the update interval time or terminate wait if wake up event set
                    monitorLoopWakeup.WaitOne(Interval);
                }
            }
        }

        /// <summary>
        /// When monitoring is started, the Device class GUIDs of all device listeners will 
        /// be saved in a local list to improve performance when checking for hardware changes.
        /// </summary>
        private void updateDevGuids()
        {
            // A new list is built and assigned instead of cleared in place. Duplicates are
            // skipped, so two listeners on one class cause one device query per pass.
            devGuids = new List<Guid>();
            foreach (HwDeviceListener listener in devListeners)
                if (!devGuids.Contains(listener.DevClassGuid))
                    devGuids.Add(listener.DevClassGuid);
            foreach (HwChangeListener listener in changeListeners)
                if (!devGuids.Contains(listener.DevClassGuid))
                    devGuids.Add(listener.DevClassGuid);
        }

        /// <summary>
        /// Compare list of hardware devices with device listener classes 
        /// to signal device status (existing, not existing).
        /// </summary>
        private void checkForHwChanges()
        {
            // One device query per GUID runs inside the lock, so adding or removing listeners
            // waits for a full scan.
            lock (this)
            {
                // dictionary connects device guid and list of device paths 
                // of connected devices with that guid
                Dictionary<Guid, List<string>> guidLists = devGuids.ToDictionary(
                    guid => guid,
                    guid => DeviceHelper.GetHardwareDevPaths(guid));
                // The loop works on a copy so listener callbacks cannot change the collection
                // being enumerated.
                HwDeviceListener[] listeners = devListeners.ToArray();
                foreach (HwDeviceListener listener in listeners)
                {
                    try
                    {
                        if (listener.IsHwMonitored)
                        {
                            // Matching is a substring test. An empty SubDevPath matches any device
                            // in the class, and a class with no paths yields Disconnected.
                            bool result = guidLists[listener.DevClassGuid].Any(
                                hardwareString => hardwareString.Contains(listener.SubDevPath));
                            listener.UpdateStatus(result ? HwDeviceStatus.Connected : HwDeviceStatus.Disconnected);
                        }
                    }
                    catch { }
                }
                // The previous snapshot is saved below even with no change listeners, so a change
                // listener added later compares against recent data.
                if (changeListeners.Count > 0)
                {
                    // Find changed sets
                    foreach (Guid guid in guidLists.Keys)
                    {
                        List<string> configurationNow;
                        List<string> configurationPrevious;
                        Guid guidCopy;
                        // A class seen for the first time has no previous entry, so its first scan
                        // only records a baseline and raises no event.
                        if (hwDictPrevious != null && hwDictPrevious.ContainsKey(guid))
                        {
                            configurationPrevious = hwDictPrevious[guid];
                            configurationNow = guidLists[guid];
                            List<string> configurationRemoved =
                                configurationPrevious.Where(c => !configurationNow.Contains(c)).ToList();
                            List<string> configurationAdded =
                                configurationNow.Where(c => !configurationPrevious.Contains(c)).ToList();
                            // Only real differences are reported. Order changes in the path list
                            // do not count, since the comparison uses Contains.
                            if (configurationAdded.Count != 0 || configurationRemoved.Count != 0)
                            {
                                guidCopy = guid; // copy needed for lambda expression call
                                foreach (HwChangeListener listener in
                                        changeListeners.Where(listener => listener.DevClassGuid == guidCopy))
                                {
                                    try
                                    {
                                        listener.UpdateStatus(configurationAdded, configurationRemoved);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                // Classes no longer monitored drop out of the snapshot because it is replaced with
                // this pass's dictionary.
                hwDictPrevious = guidLists;
            }
        }

        #endregion private control methods

        #region IDisposable pattern

        public void Dispose() // The public dispose calls the private MyDispose method to do the work.
        {
            MyDispose();
            System.GC.SuppressFinalize(this); // Use SupressFinalize in case a subclass of this type implements a finalizer.
        }
        private void MyDispose()
        {
            // The flag makes repeated Dispose calls, and the finalizer after an explicit Dispose,
            // do the work only once.
            if (!disposed)
            {
                disposed = true;
                // Do the work to clean up
                stopMonitorLoop();
                // release singleton instance pointer
                instance = null;
            }
        }
        /// <summary>
        /// Finalizer for insurance
        /// </summary>
        ~HwMonitor()
        {
            // The finalizer can run on the finalizer thread and touches the wakeup event and the
            // static instance field.
            MyDispose();
        }

        #endregion IDisposable pattern
    }
}
