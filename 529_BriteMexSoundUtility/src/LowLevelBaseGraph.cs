using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using BriteMex.Diagnostics;
using DirectShowWrapper;
using DirectShowTLB;
using MSVidCtlLib;

namespace BriteMex.SoundUtility {

    /// <summary>
    /// Base class for the low level sound library
    /// </summary>
    public abstract class LowLevelBaseGraph {
        private Thread filtergraphEventThread;
        internal IMediaEventEx mediaEventEx;
        private object mediaEventLock = new object();
        private bool runThread;
        private bool sendStartEvent;
        private System.Threading.Timer oneSecondTimer;
        private int insideOneSecondEvent;

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx bindCtx);
        [DllImport("ole32.dll")]
        private static extern int MkParseDisplayName(IBindCtx bindCtx, [MarshalAs(UnmanagedType.LPWStr)] string szDisplayName, out int cchEaten, out IMoniker moniker);
        [DllImport("kernel32.dll", SetLastError=true)]
        private static extern int WaitForSingleObject(int handle, int milliseconds);

        [CLSCompliant(false)]
        protected static IGraphBuilder CreateGraphBuilder() {
            Type comtype = Type.GetTypeFromCLSID(Clsid.FilterGraph);
            if( comtype == null ) {
                OdsTrace.Instance.WriteVerbose("Failed to find Filtergraph component. DirectX (8.1 or higher) not installed?");
                throw new NotSupportedException("DirectX (8.1 or higher) not installed?");
            }

            object comobj = Activator.CreateInstance(comtype);
            if( comobj == null ) {
                OdsTrace.Instance.WriteVerbose("Failed to create Filtergraph component. DirectX (8.1 or higher) not installed?");
                throw new NotSupportedException("DirectX (8.1 or higher) not installed?");
            }

            return (IGraphBuilder)comobj;
        }

        /// <summary>
        /// Connects two filters in the graph.
        /// </summary>
        /// <param name="graphBuilder">The current Graph</param>
        /// <param name="outFilter">The output filter</param>
        /// <param name="inFilter">The input filter</param>
        [CLSCompliant(false)]
        protected static void Connect(IGraphBuilder graphBuilder, IBaseFilter outFilter, IBaseFilter inFilter) {
            IPin inPin;
            IPin outPin;

            Utils.GetPin(outFilter, _PinDirection.PINDIR_OUTPUT, 0, out outPin);
            Utils.GetPin(inFilter, _PinDirection.PINDIR_INPUT, 0, out inPin);

            // Both pins are index 0 of their direction, so filters with several pins always
            // connect through their first pins.
            graphBuilder.Connect(outPin, inPin);

            // The pin references from GetPin are released after connecting, since the graph holds
            // its own references once connected.
            SafeRelease(inPin);
            SafeRelease(outPin);
        }
        
        /// <summary>
        /// Create the filter and add it to the graph. The name in the graph will have the filter name plus a "+" sign in front and behind the name
        /// </summary>
        /// <param name="graph">The current Graph</param>
        /// <param name="id">The CLSID of the filter to instansiate</param>
        /// <param name="filterName">The plain name of the filter</param>
        /// <returns>Returns the created filter</returns>
        [CLSCompliant(false)]
        protected static IBaseFilter CreateAndAddFilter(IGraphBuilder graph, Guid id, string filterName) {

            IBaseFilter filter = LowLevelBaseGraph.CreateFilter(id, filterName);

            // The "+" marks filters added by name as opposed to device filters, which are named by
            // their friendly name.
            graph.AddFilter(filter, "+" + filterName);

            return filter;
        }

        /// <summary>
        /// Create the filter and add it to the graph.
        /// </summary>
        /// <param name="graph">The current Graph</param>
        /// <param name="device">The <see cref="DSDevice"/> device bound to the filter</param>
        /// <returns>Returns the created filter</returns>
        [CLSCompliant(false)]
        protected static IBaseFilter CreateAndAddFilter(IGraphBuilder graph, DSDevice device) {


            IBaseFilter filter = LowLevelBaseGraph.CreateFilter(device);

            graph.AddFilter(filter, device.FriendlyName);

            return filter;
        }

        /// <summary>
        /// Create the file sink filter (write.ax) and add it to the graph.
        /// </summary>
        /// <param name="graph">The current Graph</param>
        /// <param name="id">The CLSID of the filter to instansiate</param>
        /// <param name="filterName">The plain name of the filter</param>
        /// <param name="destinationFile">The destination file to save the received stream to</param>
        /// <returns>Returns the created filter</returns>
        [CLSCompliant(false)]
        protected static IBaseFilter CreateAndAddFileSinkFilter(IGraphBuilder graph, Guid id, string filterName, string destinationFile) {

            IBaseFilter filter = CreateAndAddFilter(graph, id, filterName);

            IFileSinkFilter2 fileSinkFilter = (IFileSinkFilter2)filter;

            // The file name must be set before the mode. FILE_OVERWRITE replaces an existing file
            // instead of failing with ERROR_FILE_EXISTS.
            fileSinkFilter.SetFileName(destinationFile, null);
            fileSinkFilter.SetMode((int)AM_FILESINK_FLAGS.FILE_OVERWRITE);

            return filter;
        }

        /// <summary>
        /// Create the DirectX Media Object (DMO) as a filter in a graph.
        /// </summary>
        /// <param name="graph">The current Graph</param>
        /// <param name="dmoId">The class id of the DMO component</param>
        /// <param name="filterName">The name of the filter in the graph</param>
        /// <returns></returns>
        [CLSCompliant(false)]
        protected static IBaseFilter CreateAndAddDmoFilter(IGraphBuilder graph, Guid dmoId, string filterName) {

            IBaseFilter filter = LowLevelBaseGraph.CreateFilter(Clsid.DMOWrapperFilter, filterName);

            IDMOWrapperFilter wrapper = (IDMOWrapperFilter)filter;

            // Every DMO wrapped here is initialised in the audio decoder category, whatever the
            // dmoId.
            Guid categoryGuid = DMOCategory.AudioDecoder;

            // Init must run before AddFilter, because the wrapper filter has no pins until its DMO
            // is set.
            wrapper.Init(ref dmoId, ref categoryGuid);

            graph.AddFilter(filter, "+" + filterName);

            return filter;
        }


        /// <summary>
        /// Checks whether the selected render device is available or not and throws an exception if it is not
        /// </summary>
        /// <param name="renderId">The render device to look for</param>
        /// <returns><see cref="DSDevice"/></returns>
        protected DSDevice GetRender(DSDevice renderId) {
            // A null id means no device was requested, and the caller receives null instead of an
            // exception.
            if( renderId == null ) {
                return null;
            }

            List<DSDevice> devices = GetRenderList();
            DSDevice renderer = DSDev.GetRenderDevice(devices, renderId);

            // Every enumerated device except the matched one is disposed, so only the returned
            // renderer stays alive. If there is no match, all of them are disposed before the
            // exception is thrown.
            foreach( DSDevice dev in devices ) {
                if( !DSDev.CompareDevices(dev, renderer, true) ) {
                    dev.Dispose();
                }
            }

            if( renderer == null ) {
                throw new NoHardwareException(renderId.FriendlyNameExtended);
            }

            // keep the setting chosen by the user on the following device properties
            renderer.SelectedSpeakerChannels = renderId.SelectedSpeakerChannels;
            renderer.DeviceHandler = renderId.DeviceHandler;

            return renderer;
        }

        protected virtual List<DSDevice> GetRenderList() {
            return DSDev.EnumerateRenderDevices();
        }


        /// <summary>
        /// Checks whether the selected capture device is available or not and throws an exception if it is not.
        /// </summary>
        /// <param name="captureId">The device to look for</param>
        /// <returns><see cref="DSDevice"/></returns>
        protected static DSDevice GetCapturer(DSDevice captureId) {
            if( captureId == null ) {
                return null;
            }

            List<DSDevice> devices = DSDev.EnumerateCaptureDevices();
            DSDevice capturer = DSDev.GetCaptureDevice(devices, captureId);

            foreach( DSDevice dev in devices ) {
                if( !DSDev.CompareDevices(dev, capturer, true) ) {
                    dev.Dispose();
                }
            }

            if( capturer == null ) {
                throw new NoHardwareException();
            }

            return capturer;
        }

        /// <summary>
        /// Create the filter with the supplied Class ID
        /// </summary>
        /// <param name="filterClsId">The Class ID to instansiate</param>
        /// <param name="filterName">Name of the filter</param>
        /// <returns>Returns the filter</returns>
        internal static IBaseFilter CreateFilter(Guid filterClsId, string filterName) {
            OdsTrace.Instance.WriteVerbose(string.Format("CreateFilter (Guid,string) says hello. GUID = {0}. filterName = {1}", filterClsId.ToString(), filterName));

            IBaseFilter ret = null;
            Type comType = null;
            object comObj = null;

            comType = Type.GetTypeFromCLSID(filterClsId);

            if( comType == null ) {
                throw new System.NotSupportedException(string.Format("CreateFilter (Guid,string) says: The filter {0} (Class ID = {1}) is not installed", filterName, filterClsId));
            }
            OdsTrace.Instance.WriteVerbose(string.Format("CreateFilter (Guid,string) says: comType = {0}", comType));

            comObj = Activator.CreateInstance(comType);
            // A COM object that does not expose IBaseFilter yields null with only a warning, so
            // callers must check the result.
            ret = comObj as IBaseFilter;
            if( ret == null ) {
                OdsTrace.Instance.WriteWarning("CreateFilter (Guid,string) says goodbye. Note that iFilter is null.");
            } else {
                OdsTrace.Instance.WriteVerbose("CreateFilter (Guid,string) says goodbye. iFilter is not null.");
            }
            
            return ret;
        }

        private static string GetString(ushort[] byteArray) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach( ushort s in byteArray ) {
                sb.Append((char)s);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Create the device filter with the supplied <see cref="DSDevice"/>
        /// </summary>
        /// <param name="device">The <see cref="DSDevice"/></param>
        /// <returns>Returns the filter</returns>
        internal static IBaseFilter CreateFilter(DSDevice device) {
            IBaseFilter filter = null;

            try {
                OdsTrace.Instance.WriteVerbose(string.Format("Creating Filter for device {0}", device.FriendlyName));

                IMoniker mon = device.Moniker;
                // If the device has no moniker, an MM device is activated directly. Failing that,
                // a moniker is built from the category CLSID and friendly name and parsed.
                if( mon == null ) {
                    // if still not found, try to create the filter directly from DSDevice by using the MM interfaces instead of Dsound,
                    if( device.MmDevice != null ) {
                        device.MmDevice.Activate(out filter);
                    }

                    // if still not found, then try to create the filter using legacy code
                    else {
                        int hr;
                        IBindCtx bindCtx;

                        // The moniker parse is tried only if the bind context was created. Either
                        // HRESULT that is not zero is thrown as a COMException below, which the
                        // catch turns into NoHardwareException.
                        if( (hr = CreateBindCtx(0, out bindCtx)) == 0 && bindCtx != null ) {
                            string deviceMonikerString = String.Format("@device:cm:{{{0}}}\\{1}", device.FilterCategory.ToString().ToUpper(), device.FriendlyName);
                            int n;
                            hr = MkParseDisplayName(bindCtx, deviceMonikerString, out n, out mon);
                        }

                        // figure out error message and throw
                        if( hr != 0 ) {
                            throw new COMException("Unable to create filter for the device: " + device.FriendlyName, hr);
                        }

                        if( mon == null ) {
                            throw new Exception("Unknown error occurred while attempting to create filter for the device: " + device.FriendlyName);
                        }

                        // The parsed moniker is cached on the device so later calls skip the
                        // parse.
                        device.Moniker = mon;
                    }
                }

                // bind moniker to filter
                if( mon != null ) {
                    object comObj;
                    Guid filterId = typeof(IBaseFilter).GUID;
                    mon.BindToObject(null, null, ref filterId, out comObj);

                    filter = comObj as IBaseFilter;
                    comObj = null;
                }

                if( filter != null ) {
                    OdsTrace.Instance.WriteVerbose("Created Successfully");
                }
            }
            catch( System.IO.FileNotFoundException ) {
                throw new NoHardwareException();
            }
            catch( COMException ) {
                throw new NoHardwareException();
            }

            return filter;
        }

        /// <summary>
        /// Creates the instance of the CDirectShowWrap so that we can use the graph events
        /// </summary>
        /// <returns>Returns an IDirectShowWrap interface</returns>
        [CLSCompliant(false)]
        protected static IDirectShowWrap CreateDirectShowWrapper() {
            CDirectShowWrapClass dsw = new CDirectShowWrapClass();

            if( dsw == null ) {
                // The staff should own directshow 9.0, it seems if there is installed dshowwrapper
                throw new System.NotSupportedException("DirectShowWrapper not installed");
            }

            IDirectShowWrap ret = (IDirectShowWrap)dsw;

            if( ret == null ) {
                throw new System.NotSupportedException("DirectShowWrapper does not support interface IDirectShowWrap");
            }

            return ret;
        }

        /// <summary>
        /// Searchs for a verified input in an audio or video input device filter
        /// </summary>
        /// <param name="captureFilter">The filter that is searched for a verified input pin</param>
        /// <param name="capturePinIndex">Careful - Assumes it and all previous input pins are audio pins, and does not check.</param>
        /// <returns>The found input pin or null if no input pin was found</returns>
        [CLSCompliant(false)]
        protected static IPin GetInput(IBaseFilter captureFilter, int capturePinIndex) {
            ArrayList al;
            Utils.EnumMixerPins(captureFilter, out al);
            IPin input = null;
            if( al != null ) {
                // Every mixer pin except the requested index is released at once. The one kept is
                // owned by the caller. An index out of range releases all pins and returns null.
                for( int i = 0; i < al.Count; i++ ) {
                    IAMAudioInputMixer iamAudioInput = (IAMAudioInputMixer)al[i];
                    if( i != capturePinIndex ) {
                        Marshal.ReleaseComObject(al[i]);
                        al[i] = null;
                    }
                }
                if( capturePinIndex < al.Count ) {
                    input = al[capturePinIndex] as IPin;
                }
            }
            return input;
        }

        /// <summary>
        /// The input pin downstream that the filter's first output pin is connected to, or null.
        /// </summary>
        [CLSCompliant(false)]
        protected static IPin GetDownStreamConnectionPin(IBaseFilter filter) {
            IPin output;
            Utils.GetPin(filter, _PinDirection.PINDIR_OUTPUT, 0, out output);
            if( output == null ) {
                return null;
            }
            IPin connectedTo = null;
            try {
                output.ConnectedTo(out connectedTo);
            }
            catch( COMException ) {
                // VFW_E_NOT_CONNECTED: nothing downstream.
                connectedTo = null;
            }
            finally {
                SafeRelease(output);
            }
            return connectedTo;
        }

        /// <summary>
        /// The filter that the filter's first output pin feeds, or null at the end of the chain.
        /// </summary>
        [CLSCompliant(false)]
        protected static IBaseFilter GetNextDownStreamFilter(IBaseFilter filter) {
            IPin downStreamPin = GetDownStreamConnectionPin(filter);
            if( downStreamPin == null ) {
                return null;
            }
            try {
                _PinInfo info;
                downStreamPin.QueryPinInfo(out info);
                return info.pFilter;
            }
            finally {
                SafeRelease(downStreamPin);
            }
        }

        /// <summary>
        /// The filter's first input pin, the one by which it is connected upstream.
        /// </summary>
        [CLSCompliant(false)]
        protected static IPin GetUpStreamConnectionPin(IBaseFilter filter) {
            IPin input;
            Utils.GetPin(filter, _PinDirection.PINDIR_INPUT, 0, out input);
            return input;
        }

        protected static void VolumeWithBalance(Volume dualVolume, out int volume, out int balance) {
            int left = (int)(100 * dualVolume.LeftVolume);
            int right = (int)(100 * dualVolume.RightVolume);
            // Each level is scaled by 100 and clamped to -10000..0, so positive values become 0
            // and values below -10000 become -10000. For example, a LeftVolume of -12.5 gives
            // -1250.
            left = (left > 0) ? 0 : (left < -10000) ? -10000 : left;
            right = (right > 0) ? 0 : (right < -10000) ? -10000 : right;
            // The louder side, the one closer to 0, becomes the volume, and balance is right minus
            // left. For example, left -1250 and right -500 give volume -500 and balance 750. A
            // positive balance means the left side is quieter.
            volume = (left > right) ? left : right;
            balance = right - left;
        }

        /// <summary>
        /// Calculate dual volume from volume and balance
        /// </summary>
        /// <returns>Dual volume</returns>
        internal static Volume VolumeWithoutBalance(int volume, int balance) {
            int l, r;
            // This is the inverse of VolumeWithBalance: the side named by the sign of balance
            // keeps the full volume and the other side is lowered by |balance|. For example,
            // volume -500 and balance 750 give r = -500 and l = -1250, returned as -12.5 and -5.0.
            // No clamping is done here, so the result can fall below -100.
            if( balance > 0 ) {
                r = volume;
                l = volume - balance;
            } else {
                l = volume;
                r = volume + balance;
            }

            return new Volume(l / 100.0, r / 100.0);
        }

        public event EventHandler PlayingStopped;
        public event EventHandler PlayingStarted;
        public event EventHandler DeviceLost;
        public event EventHandler OneSecondEvent;

        protected internal void OnPlayingStopped() {
            if( PlayingStopped != null ) {
                PlayingStopped(this, EventArgs.Empty);
            }
        }

        protected internal void OnPlayingStarted() {
            if( PlayingStarted != null ) {
                PlayingStarted(this, EventArgs.Empty);
            }
        }
        protected void StartEventThread() {
            runThread = true;
            filtergraphEventThread = new Thread(new ThreadStart(FiltergraphEventProcedure));
            filtergraphEventThread.Name = "FiltergraphEventProcedure";
            filtergraphEventThread.Start();
        }

        internal void StopEventThread() {
            // This only clears the flag. The thread leaves within about 100 ms of the next wait
            // and is not joined.
            runThread = false;
        }

        public virtual void Dispose() {
            // The thread is stopped and the timer disposed before the COM object is released.
            // Clearing the field under the lock makes the event loop see null instead of calling
            // into a released object.
            StopEventThread();
            StopOneSecondTimerEvents();
            SafeRelease(mediaEventEx);
            lock( mediaEventLock ) {
                mediaEventEx = null;
            }
        }

        protected internal void TriggerStartEvent() {
            // "TriggerStartEvent" is the small hack on the eventhandling.
            // LowLevelPlayback triggers a sendStartEvent which will then be fired if a Pause event is captured in the FiltergraphEventProcedure.
            // At the moment the PlayingStarted event fires, it will be reset.
            sendStartEvent = true;
        }

        private void FiltergraphEventProcedure() {
            try {
                if( mediaEventEx == null ) {
                    return;
                }
                int eventHandle;

                mediaEventEx.GetEventHandle(out eventHandle);

                while( runThread ) {
                    // WaitForSingleObject returns 0 only when the graph event handle is signalled.
                    // The 100 ms timeout makes the loop recheck runThread at least that often, so
                    // StopEventThread takes effect without a signal.
                    if( WaitForSingleObject(eventHandle, 100) == 0 ) {
                        System.Threading.Thread.Sleep(10);
                        bool isEvent = true;
                        // Events are drained one at a time until GetEvent reports no more with a
                        // negative HRESULT. runThread is checked on every pass so a stop request
                        // ends the drain early.
                        while( isEvent && runThread ) {
                            System.Threading.Thread.Sleep(10);
                            try {
                                int iEvent, iParam1, iParam2;
                                EventCode evCode = EventCode.None;
                                // The lock pairs with the one in Dispose. mediaEventEx is read and
                                // cleared only under it, so GetEvent and FreeEventParams never run
                                // after Dispose has nulled the field.
                                lock( mediaEventLock ) {
                                    if( mediaEventEx != null ) {
                                        if( mediaEventEx.GetEvent(out iEvent, out iParam1, out iParam2, 0) < 0 ) {
                                            isEvent = false;
                                            break;
                                        }
                                        // Every event taken with GetEvent must have its parameters
                                        // freed with FreeEventParams. The code is copied out first
                                        // so the handlers below run outside the lock.
                                        mediaEventEx.FreeEventParams(iEvent, iParam1, iParam2);
                                        evCode = (EventCode)iEvent;
                                    }
                                }
                                // If mediaEventEx was null, evCode stays None and nothing is
                                // raised. The drain loop then keeps spinning at 10 ms intervals
                                // until runThread is cleared or an exception ends it.
                                switch( evCode ) {
                                    case EventCode.Paused:
                                        // PlayingStarted is raised only once per TriggerStartEvent
                                        // call. Paused events that arrive without a pending
                                        // trigger are ignored.
                                        if( sendStartEvent )
                                            OnPlayingStarted();
                                        sendStartEvent = false;
                                        break;

                                    case EventCode.Complete:
                                        OnPlayingStopped();
                                        break;

                                    case EventCode.DeviceLost:
                                        if( DeviceLost != null ) {
                                            DeviceLost(this, EventArgs.Empty);
                                        }
                                        break;
                                }
                            }
                            catch {
                                isEvent = false;
                            }
                        }
                    }
                }
            }
            catch {
            }
        }

        protected void StartOneSecondTimerEvents() {
            // The due time of 0 raises the first tick at once. After that a tick follows every
            // 1000 ms until StopOneSecondTimerEvents disposes the timer.
            oneSecondTimer = new Timer(new TimerCallback(MakeOneSecondEvent), null, 0, 1000);
        }

        internal void StopOneSecondTimerEvents() {
            if( oneSecondTimer != null ) {
                oneSecondTimer.Dispose();
            }
            oneSecondTimer = null;
        }

        private void MakeOneSecondEvent(object stateInfo) {
            // Interlocked.Exchange sets the flag and returns the old value in one step. If the
            // previous tick's handlers are still running, this tick is dropped rather than
            // overlapping, because Timer callbacks run on pool threads.
            if( Interlocked.Exchange(ref insideOneSecondEvent, 1) > 0 ) {
                return;
            }

            try {
                if( OneSecondEvent != null ) {
                    OneSecondEvent(this, new EventArgs());
                }
            } finally {
                // The flag is reset in finally so a throwing handler does not block every later
                // tick.
                insideOneSecondEvent = 0;
            }
        }

        protected static void SafeRelease(object o) {
            if( o != null ) {
                Marshal.ReleaseComObject(o);
            }
        }

        private enum AM_FILESINK_FLAGS {
            // If you do not specify the AM_FILE_OVERWRITE flag and the file exists, 
            // IFileSinkFilter::SetFileName fails and returns HRESULT_FROM_WIN32(ERROR_FILE_EXISTS).
            FILE_OVERWRITE = 0x00000001,          // Allow writing to an existing file.
        };
    }
}
