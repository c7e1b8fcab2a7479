/*
 * Wraps two COM components for managed callers and turns their COM events into .NET delegates. One
 * component stores installed devices, window state, norm regions and keyed DWORD and string
 * values; the other lists, loads, saves and removes named setups. Each event provider holds a weak
 * reference to its COM object and finds the connection point lazily, when the first handler is
 * added. It then advises a new sink helper for each handler and keeps the sinks and their cookies
 * in a list. Removing the last handler releases the connection point, so the next add starts over
 * through Init.
 */
namespace Interop.Settings {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// _ILocalSettingsEvents_SinkHelper
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ILocalSettingsEvents_SinkHelper : _ILocalSettingsEvents {
        
        /// <summary>
        /// One delegate slot per event. Each sink is advised for the whole event interface, so COM
        /// calls all four methods on every sink. The provider fills only the slot for the event the
        /// sink was created for, and the other three stay null.
        /// </summary>
        public _ILocalSettingsEvents_TympSettingsChangedEventHandler m_TympSettingsChangedDelegate;

        public _ILocalSettingsEvents_DecaySettingsChangedEventHandler m_DecaySettingsChangedDelegate;

        public _ILocalSettingsEvents_ThresholdSettingsChangedEventHandler m_ThresholdSettingsChangedDelegate;

        public _ILocalSettingsEvents_ETFPSettingsChangedEventHandler m_ETFPSettingsChangedDelegate;
        
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise for this sink. It stays 0 until the provider
        /// stores the Advise result, and Unadvise needs the same value to break exactly this
        /// connection.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The COM source calls this through the event interface. The null check turns the call
        /// into a no-op on sinks created for another event. It also covers a call that arrives
        /// between Advise and the moment the delegate is stored.
        /// </summary>
        public void TympSettingsChanged() {
            if ((this.m_TympSettingsChangedDelegate != null)) {
                this.m_TympSettingsChangedDelegate();
            }
        }
        
        /// <summary>
        /// Same pattern as TympSettingsChanged. A sink created for any of the other three events
        /// ignores this call because this slot stays null.
        /// </summary>
        public void DecaySettingsChanged() {
            if ((this.m_DecaySettingsChangedDelegate != null)) {
                this.m_DecaySettingsChangedDelegate();
            }
        }
        
        /// <summary>
        /// Fires only on sinks whose Threshold slot the provider filled.
        /// </summary>
        public void ThresholdSettingsChanged() {
            if ((this.m_ThresholdSettingsChangedDelegate != null)) {
                this.m_ThresholdSettingsChangedDelegate();
            }
        }
        
        /// <summary>
        /// Fires only on sinks whose ETFP slot the provider filled.
        /// </summary>
        public void ETFPSettingsChanged() {
            if ((this.m_ETFPSettingsChangedDelegate != null)) {
                this.m_ETFPSettingsChangedDelegate();
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly, here the event providers, creates sinks. All
        /// slots start null and the cookie starts at 0 until the provider advises the sink and
        /// fills one slot.
        /// </summary>
        internal _ILocalSettingsEvents_SinkHelper() {
            this.m_dwCookie = 0;
            m_TympSettingsChangedDelegate = null;
            m_DecaySettingsChangedDelegate = null;
            m_ThresholdSettingsChangedDelegate = null;
            m_ETFPSettingsChangedDelegate = null;
        }
    }

    /// <summary>
    /// _ILocalSettingsEvents_EventProvider
    /// </summary>
    internal sealed partial class _ILocalSettingsEvents_EventProvider : _ILocalSettingsEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Weak reference with trackResurrection false, so the provider does not keep the COM
        /// object alive. Init reads the target only when it needs the connection point.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// Sinks advised through m_ConnectionPoint, with all four events mixed in one list. Init
        /// creates it, and it is set back to null together with m_ConnectionPoint when the last
        /// sink of any event is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null before the first add and again after the last remove. The add methods test it to
        /// decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Finds the connection point for the event interface on the COM object and starts a fresh
        /// sink list. Callers run it under the lock and only while m_ConnectionPoint is null.
        /// </summary>
        private void Init() {
            IConnectionPointContainer container = ((IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target));
            IConnectionPoint tmpConnectionPoint = null;
            // Interface identifier of the event interface, given as raw bytes to the Guid
            // constructor. It is passed by ref because FindConnectionPoint requires that.
            System.Guid g = new System.Guid(new byte[16] {
                        182,
                        213,
                        89,
                        114,
                        208,
                        210,
                        112,
                        79,
                        141,
                        93,
                        225,
                        131,
                        94,
                        229,
                        121,
                        230});
            // FindConnectionPoint returns the connection point for the IID in g through its out
            // argument.
            container.FindConnectionPoint(ref g, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            // A new list each time, because the list from an earlier connection was set to null
            // along with the connection point.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each call creates and advises its own sink. Adding the same handler twice therefore
        /// gives two sinks, two cookies and two invocations per event.
        /// </summary>
        public void add_TympSettingsChanged(_ILocalSettingsEvents_TympSettingsChangedEventHandler value) {            
            // lock(this) serializes every add and remove on this provider, so Init, the list and
            // the connection point change together.
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ILocalSettingsEvents_SinkHelper eventSinkHelper = new _ILocalSettingsEvents_SinkHelper();
                int cookie = 0;
                // Advise hands the sink to the COM object as a receiver of _ILocalSettingsEvents
                // and returns the cookie that identifies this connection.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                // Combine with a slot that is still null yields value itself, so the sink holds
                // exactly the handler passed in. This is what remove later matches with Equals.
                eventSinkHelper.m_TympSettingsChangedDelegate = ((_ILocalSettingsEvents_TympSettingsChangedEventHandler)(System.Delegate.Combine(eventSinkHelper.m_TympSettingsChangedDelegate, value)));
                // Stored in the shared list so that remove can find the sink and its cookie again.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Finds the first sink whose slot for this event equals value, unadvises it and stops;
        /// with no match, nothing changes. Example: adding h twice gives [s1, s2]. The first remove
        /// drops s1 with count 2, so the connection point stays. The second remove drops s2 with
        /// count 1, which releases the connection point and clears the list.
        /// </summary>
        public void remove_TympSettingsChanged(_ILocalSettingsEvents_TympSettingsChangedEventHandler value) {
            lock (this) {
                // A null list means no handler has been added since the last release, so there is
                // nothing to remove.
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                // count is taken before RemoveAt, so count == 1 below means the list held only
                // this sink and is now empty.
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _ILocalSettingsEvents_SinkHelper eventSinkHelper = ((_ILocalSettingsEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Only sinks created for this event have this slot set, so the loop skips
                    // sinks of the other events in the shared list. Delegate Equals compares
                    // target and method.
                    if (((eventSinkHelper.m_TympSettingsChangedDelegate != null) 
                                && eventSinkHelper.m_TympSettingsChangedDelegate.Equals(value))) {
                        // The loop breaks right after this removal, so the index shift caused by
                        // RemoveAt is never seen by the loop.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        // The last sink of any event is gone. The runtime callable wrapper for the
                        // connection point is released and both fields are reset, so the next add
                        // runs Init again.
                        if ((count == 1)) {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Same steps as add_TympSettingsChanged, storing value in the Decay slot of a new sink.
        /// </summary>
        public void add_DecaySettingsChanged(_ILocalSettingsEvents_DecaySettingsChangedEventHandler value) {            
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ILocalSettingsEvents_SinkHelper eventSinkHelper = new _ILocalSettingsEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_DecaySettingsChangedDelegate = ((_ILocalSettingsEvents_DecaySettingsChangedEventHandler)(System.Delegate.Combine(eventSinkHelper.m_DecaySettingsChangedDelegate, value)));
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Same search as remove_TympSettingsChanged, matching on the Decay slot. The release on
        /// the last sink counts sinks of every event, not only Decay ones.
        /// </summary>
        public void remove_DecaySettingsChanged(_ILocalSettingsEvents_DecaySettingsChangedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _ILocalSettingsEvents_SinkHelper eventSinkHelper = ((_ILocalSettingsEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((eventSinkHelper.m_DecaySettingsChangedDelegate != null) 
                                && eventSinkHelper.m_DecaySettingsChangedDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Same steps as the other add methods, filling only the Threshold slot of the new sink.
        /// </summary>
        public void add_ThresholdSettingsChanged(_ILocalSettingsEvents_ThresholdSettingsChangedEventHandler value) {            
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ILocalSettingsEvents_SinkHelper eventSinkHelper = new _ILocalSettingsEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_ThresholdSettingsChangedDelegate = ((_ILocalSettingsEvents_ThresholdSettingsChangedEventHandler)(System.Delegate.Combine(eventSinkHelper.m_ThresholdSettingsChangedDelegate, value)));
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches on the Threshold slot and unadvises the first sink found.
        /// </summary>
        public void remove_ThresholdSettingsChanged(_ILocalSettingsEvents_ThresholdSettingsChangedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _ILocalSettingsEvents_SinkHelper eventSinkHelper = ((_ILocalSettingsEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((eventSinkHelper.m_ThresholdSettingsChangedDelegate != null) 
                                && eventSinkHelper.m_ThresholdSettingsChangedDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Same steps as the other add methods, filling only the ETFP slot of the new sink.
        /// </summary>
        public void add_ETFPSettingsChanged(_ILocalSettingsEvents_ETFPSettingsChangedEventHandler value) {            
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _ILocalSettingsEvents_SinkHelper eventSinkHelper = new _ILocalSettingsEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_ETFPSettingsChangedDelegate = ((_ILocalSettingsEvents_ETFPSettingsChangedEventHandler)(System.Delegate.Combine(eventSinkHelper.m_ETFPSettingsChangedDelegate, value)));
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Matches on the ETFP slot and unadvises the first sink found.
        /// </summary>
        public void remove_ETFPSettingsChanged(_ILocalSettingsEvents_ETFPSettingsChangedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _ILocalSettingsEvents_SinkHelper eventSinkHelper = ((_ILocalSettingsEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((eventSinkHelper.m_ETFPSettingsChangedDelegate != null) 
                                && eventSinkHelper.m_ETFPSettingsChangedDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// container must implement IConnectionPointContainer, or the cast throws here rather than
        /// at the first add. Nothing is connected until a handler is added.
        /// </summary>
        public _ILocalSettingsEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new System.WeakReference(((IConnectionPointContainer)(container)), false);
        }
        
        public void Dispose() {
            this.Teardown(); // the finalizer's teardown (C# cannot call Finalize directly)
            // Tells the garbage collector not to run the finalizer for this object, since Dispose
            // has already done its work.
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// _IMeasurementSetupEvents_SinkHelper
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IMeasurementSetupEvents_SinkHelper : _IMeasurementSetupEvents {
        
        /// <summary>
        /// The only event slot, because this event interface has a single method. The provider
        /// fills it after Advise.
        /// </summary>
        public _IMeasurementSetupEvents_DataUpdatedEventHandler m_DataUpdatedDelegate;
        
        public int m_dwCookie;
        
        /// <summary>
        /// Invoked by the COM source when it raises DataUpdated; it does nothing while the slot is
        /// null.
        /// </summary>
        public void DataUpdated() {
            if ((this.m_DataUpdatedDelegate != null)) {
                this.m_DataUpdatedDelegate();
            }
        }
        
        /// <summary>
        /// Internal, so only the provider in this assembly creates these sinks. The slot starts
        /// null and the cookie starts at 0.
        /// </summary>
        internal _IMeasurementSetupEvents_SinkHelper() {
            this.m_dwCookie = 0;
            m_DataUpdatedDelegate = null;
        }
    }

    /// <summary>
    /// _IMeasurementSetupEvents_EventProvider
    /// </summary>
    internal sealed partial class _IMeasurementSetupEvents_EventProvider : _IMeasurementSetupEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Same roles as in _ILocalSettingsEvents_EventProvider: a weak reference to the COM
        /// object, the list of advised sinks and the lazily found connection point.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Same lookup as the other provider's Init, using the identifier of the measurement-setup
        /// event interface.
        /// </summary>
        private void Init() {
            IConnectionPointContainer container = ((IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target));
            IConnectionPoint tmpConnectionPoint = null;
            System.Guid g = new System.Guid(new byte[16] {
                        13,
                        81,
                        3,
                        196,
                        130,
                        47,
                        78,
                        70,
                        162,
                        143,
                        58,
                        90,
                        10,
                        102,
                        128,
                        8});
            container.FindConnectionPoint(ref g, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Advises a new sink per handler under the lock, running Init first when no connection
        /// point is held.
        /// </summary>
        public void add_DataUpdated(_IMeasurementSetupEvents_DataUpdatedEventHandler value) {            
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IMeasurementSetupEvents_SinkHelper eventSinkHelper = new _IMeasurementSetupEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_DataUpdatedDelegate = ((_IMeasurementSetupEvents_DataUpdatedEventHandler)(System.Delegate.Combine(eventSinkHelper.m_DataUpdatedDelegate, value)));
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unadvises the first sink whose delegate equals value. When the list held only that sink,
        /// it releases the connection point and clears the list so the next add runs Init.
        /// </summary>
        public void remove_DataUpdated(_IMeasurementSetupEvents_DataUpdatedEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _IMeasurementSetupEvents_SinkHelper eventSinkHelper = ((_IMeasurementSetupEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((eventSinkHelper.m_DataUpdatedDelegate != null) 
                                && eventSinkHelper.m_DataUpdatedDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// The cast fails here if container does not implement IConnectionPointContainer. The weak
        /// reference leaves the COM object's lifetime to its owner.
        /// </summary>
        public _IMeasurementSetupEvents_EventProvider(object container) {
            this.m_wkConnectionPointContainer = new System.WeakReference(((IConnectionPointContainer)(container)), false);
        }
        
        public void Dispose() {
            // Same order as the other provider: teardown first, then suppress finalization.
            this.Teardown(); // the finalizer's teardown (C# cannot call Finalize directly)
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// ILocalSettings
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("0F20B6CE-A1EA-4137-B8D0-62D512D4F8C9")]
    public interface ILocalSettings {
        
        /// <summary>
        /// The DispIds must match the component's type library; the gaps in numbering are left as
        /// they are. The count comes back through the ref argument.
        /// </summary>
        /// <summary>The reflex threshold and decay frequency masks (the settings of 446 read them).</summary>
        TMSettings.TRxFrqMask erfmTMRxThrFrqMask { get; set; }

        /// <summary>
        /// In a ComImport interface, the order of declaration fixes each member's vtable slot for
        /// early-bound calls, and these two properties are included. Inserting or reordering
        /// members makes calls land on different native methods.
        /// </summary>
        TMSettings.TRxFrqMask erfmTMRxDeFrqMask { get; set; }

        /// <summary>
        /// The DispId is the dispatch ID used when this dual interface is called late-bound through
        /// IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void GetNoOfInstalledDevices([In] ref int puNoOfInstalledDevices);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void AddInstalledDevice([In()] TInstalledDevice Device);
        
        /// <summary>
        /// Devices are identified by their port description, passed as a BSTR that the marshaler
        /// allocates and frees around the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void RemoveInstalledDevice([In()] [MarshalAs(UnmanagedType.BStr)] string PortDescription);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SetInstalledDeviceInfo([In()] TInstalledDevice Device);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void GetInstalledDeviceInfo([In] ref TInstalledDevice Device);
        
        /// <summary>
        /// Index is a ushort, so it cannot go above 65535. The description comes back as a BSTR and
        /// is converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void GetPortDescription([Out()] [MarshalAs(UnmanagedType.BStr)] out string PortDescription, [In()] ushort Index);
        
        /// <summary>
        /// By default, bool parameters on COM interface methods marshal as VARIANT_BOOL. The
        /// rectangle travels as the tagRECT struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void GetWindowState(out bool pvbFirstTime, out tagRECT prWinRect, out bool pvbMaximized);
        
        /// <summary>
        /// Counterpart of GetWindowState, taking the rectangle and the maximized flag by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void PutWindowState([In()] tagRECT rWinRect, [In()] bool vbMaximized);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        void GetNoOfNormRegions([In] ref int puNoOfNormRegions);
        
        /// <summary>
        /// Index is a uint here, unlike GetPortDescription's ushort. ComAliasName only records the
        /// type-library name of the struct type and does not change marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        void GetNormRegion([In()] uint Index, [ComAliasName("TMSettings.TNormRegion")] [Out()] out TMSettings.TNormRegion pNormRegion);
        
        /// <summary>
        /// Values are addressed by a key and a name, both passed as BSTRs. ReadDWORD takes the same
        /// pair and returns the value through its out argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        void WriteDWORD([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In()] uint dwValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(34)]
        void ReadDWORD([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [Out()] out uint dwValueOut);
        
        /// <summary>
        /// String counterpart of WriteDWORD. ReadBSTR returns the value as a BSTR converted to a
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(47)]
        void WriteBSTR([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(48)]
        void ReadBSTR([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [MarshalAs(UnmanagedType.BStr)] [In()] string bstrName, [MarshalAs(UnmanagedType.BStr)] [Out()] out string bstrValueOut);
    }
    
    /// <summary>
    /// CLocalSettingsClass
    /// </summary>
    [ComImport()]
    [ComSourceInterfaces("Interop.Settings._ILocalSettingsEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("0ED0F62B-73F6-480F-97FE-81DE48A195E9")]
    public class CLocalSettingsClass : ILocalSettings, CLocalSettings, _ILocalSettingsEvents_Event {
        
        /// <summary>
        /// The extern members with InternalCall have no managed body. The runtime routes each call
        /// to the COM object created from the CLSID in Guid. ComSourceInterfaces lists the event
        /// interface as a null-separated string ending in two null characters.
        /// ClassInterfaceType.None means no class interface is generated, so callers go through the
        /// implemented interfaces.
        /// </summary>
        public virtual extern TMSettings.TRxFrqMask erfmTMRxThrFrqMask { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        public virtual extern TMSettings.TRxFrqMask erfmTMRxDeFrqMask { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Mirrors the interface member with the same DispId. Both must agree, because the class
        /// forwards to the COM object's implementation of that interface.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetNoOfInstalledDevices([In] ref int puNoOfInstalledDevices);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void AddInstalledDevice([In()] TInstalledDevice Device);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RemoveInstalledDevice([MarshalAs(UnmanagedType.BStr)] [In()] string PortDescription);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetInstalledDeviceInfo([In()] TInstalledDevice Device);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetInstalledDeviceInfo([In] ref TInstalledDevice Device);
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetPortDescription([Out()] [MarshalAs(UnmanagedType.BStr)] out string PortDescription, [In()] ushort Index);
        
        /// <summary>
        /// Same VARIANT_BOOL marshaling for the bool out arguments as on the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void GetWindowState(out bool pvbFirstTime, out tagRECT prWinRect, out bool pvbMaximized);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern void PutWindowState([In()] tagRECT rWinRect, [In()] bool vbMaximized);
        
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetNoOfNormRegions([In] ref int puNoOfNormRegions);
        
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetNormRegion([In()] uint Index, [ComAliasName("TMSettings.TNormRegion")] [Out()] out TMSettings.TNormRegion pNormRegion);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(33)]
        public virtual extern void WriteDWORD([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In()] uint dwValue);
        
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReadDWORD([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [Out()] out uint dwValueOut);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(47)]
        public virtual extern void WriteBSTR([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [DispId(48)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReadBSTR([In()] [MarshalAs(UnmanagedType.BStr)] string bstrKey, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName, [Out()] [MarshalAs(UnmanagedType.BStr)] out string bstrValueOut);
    }
    
    /// <summary>
    /// CMeasurementSetupClass
    /// </summary>
    [ComImport()]
    [ComSourceInterfaces("Interop.Settings._IMeasurementSetupEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E06164B5-6F42-4785-AE94-E75F0A3712CF")]
    public class CMeasurementSetupClass : IMeasurementSetup, CMeasurementSetup, _IMeasurementSetupEvents_Event {
        
        /// <summary>
        /// Number of stored setups, as a ushort. GetSetupName takes its index in the same type.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern ushort GetCount();
        
        /// <summary>
        /// Returns the name at Index and whether that setup is flagged read-only, both through out
        /// arguments.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetSetupName([MarshalAs(UnmanagedType.BStr)] [Out()] out string SetupName, out bool pvbReadOnly, [In()] ushort Index);
        
        /// <summary>
        /// UnmanagedType.Struct on an object marshals it as a VARIANT. The setup arrives as the
        /// managed object matching the VARIANT's type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object LoadSetup([In()] [MarshalAs(UnmanagedType.BStr)] string SetupName);
        
        /// <summary>
        /// The setup object is passed out as a VARIANT, together with the name as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SaveSetup([MarshalAs(UnmanagedType.BStr)] [In()] string SetupName, [In()] [MarshalAs(UnmanagedType.Struct)] object Setup);
        
        /// <summary>
        /// Setups are addressed by name, as in LoadSetup and SaveSetup.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void RemoveSetup([MarshalAs(UnmanagedType.BStr)] [In()] string SetupName);
    }
}
