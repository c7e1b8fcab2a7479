/*
 * Lets managed code subscribe to the COM events of a component that exposes connection points, and
 * declares a COM interface for refreshing a tool strip from a curve selection. The event provider
 * wraps the source object as a connection-point container. On the first subscription it finds the
 * connection point for one outgoing interface and builds a helper list. Each add call then advises
 * a new sink helper that holds that single delegate and its cookie. Each remove call unadvises the
 * matching helper, and once the list is empty the connection point is released, so the next add
 * starts over from Init. Dispose unadvises every remaining helper and releases the connection
 * point in the same way.
 */
#pragma warning disable 1591

namespace TMImpTympViewLib {
    
    
    /// <summary>
    /// Declared as an IUnknown-based (vtable) COM interface, so its methods are called by slot
    /// order and not through IDispatch. Adding, removing or reordering members would shift the
    /// slots and call the wrong native method.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("418795CA-3F02-4264-9D5A-256468C041E1")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUpdateToolStrip {
        
        /// <summary>
        /// PreserveSig keeps this managed signature as the native one, so the runtime does not turn
        /// a returned failure code into an exception; callers get no error signal from this method.
        /// Both arguments are marshaled in only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateToolStrip([System.Runtime.InteropServices.In] ODSImpDef.TTympCurveSelector selectedCurves, [System.Runtime.InteropServices.In] bool vbForceDisable);
    }
    
    /// <summary>
    /// Bridges .NET event add/remove calls to COM Advise/Unadvise. Every public member takes a lock
    /// on this instance, so subscriptions from several threads are serialized. The object's state
    /// is either "no connection point and no list" or "connection point plus list". Init moves it
    /// to the second state, and the last removal or Dispose moves it back.
    /// </summary>
    internal sealed class _DGenericTMEvents_EventProvider : _DGenericTMEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set once by the constructor and never cleared, so Init can run again after the
        /// connection point has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One entry per successful add call. Each entry is a sink helper with exactly one delegate
        /// field set, plus the cookie Advise returned for it. The field is null before the first
        /// add and after the last remove or Dispose.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null until the first subscription, which lets the add methods use it as the "needs Init"
        /// test. Reset to null when released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Called only from the add methods while the lock is held and the connection point is
        /// null. It finds the connection point and replaces the helper list with a new empty one.
        /// If the container does not support the interface, FindConnectionPoint fails with an
        /// exception, so no fields change and the add call that triggered Init fails too.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP;
            // The identifier of the outgoing event interface to connect to, built from 16 bytes in
            // the layout that the Guid(byte[]) constructor expects. It must match the interface
            // the sink helper implements, or Advise will reject the sink.
            System.Guid m_uuidDIID = new System.Guid(new byte[] {
                        178,
                        152,
                        76,
                        225,
                        50,
                        43,
                        0,
                        68,
                        150,
                        107,
                        17,
                        50,
                        137,
                        189,
                        198,
                        139});
            // Asks the source object for the connection point of that event interface. The ref
            // parameter is why the Guid is held in a local variable.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref m_uuidDIID, out pCP);
            // Only the connection point is stored here. The list is created after it, so a failure
            // in FindConnectionPoint leaves both fields as they were.
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each subscription gets its own COM connection, even when the same delegate is added
        /// twice. Subscribing one handler twice gives two helpers and two cookies, so the handler
        /// runs twice per event until it is removed twice.
        /// </summary>
        public void add_OnReflexDetectedOverride(_DGenericTMEvents_OnReflexDetectedOverrideEventHandler value) {
            lock (this) {
                // Lazy setup: nothing is connected to the COM source until someone actually
                // subscribes.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                // If Advise throws, the helper is never added to the list, so the list only ever
                // holds connections that were established.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is the only handle Unadvise accepts later, so it has to be kept with
                // the helper.
                sinkHelper.m_dwCookie = cookie;
                // Only this event's delegate is set, so the other delegate fields of this helper
                // stay null and the remove methods for other events never match it.
                sinkHelper.m_OnReflexDetectedOverrideDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Removes at most one subscription: the first helper whose delegate for this event equals
        /// the argument. Removing a handler that was never added, or calling this before any add,
        /// changes nothing.
        /// </summary>
        public void remove_OnReflexDetectedOverride(_DGenericTMEvents_OnReflexDetectedOverrideEventHandler value) {
            lock (this) {
                // A null list means there is no connection point either, so there is nothing to
                // unadvise.
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                // The count is read before any removal. The loop stops at the first match, so the
                // shrinking list never causes an index past its end.
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Helpers made for other events have this field null and are skipped. Equals
                    // compares delegate target and method, so an equivalent delegate created anew
                    // still matches.
                    if (((sinkHelper.m_OnReflexDetectedOverrideDelegate != null) 
                                && sinkHelper.m_OnReflexDetectedOverrideDelegate.Equals(value))) {
                        // Removed from the list before Unadvise, so an exception from Unadvise
                        // still leaves the helper out of the list.
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // A count of 1 read before the removal means the list is now empty. For
                        // example, with one subscriber: count 1, the match is at index 0, RemoveAt
                        // leaves the list empty, and the connection point is released.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            // Clearing both fields restores the "not initialized" state, so the
                            // next add call runs Init and makes a new list.
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Same pattern as the other add methods, but the helper carries only the tympanometry
        /// result override delegate.
        /// </summary>
        public void add_OnTympResultOverride(_DGenericTMEvents_OnTympResultOverrideEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // A new helper is made for each call. Helpers are never shared between events or
                // between handlers.
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnTympResultOverrideDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Search and teardown work as for the other events. Only helpers whose result-override
        /// delegate is set can match.
        /// </summary>
        public void remove_OnTympResultOverride(_DGenericTMEvents_OnTympResultOverrideEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // The null check comes first because most helpers in the shared list belong to
                    // other events.
                    if (((sinkHelper.m_OnTympResultOverrideDelegate != null) 
                                && sinkHelper.m_OnTympResultOverrideDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The count covers helpers of all events, not just this one. With two
                        // helpers for different events, removing this one leaves the connection
                        // point open for the other.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds one handler for the reflex curve selection event through its own Advise call and
        /// cookie.
        /// </summary>
        public void add_OnNewReflexCurveSelection(_DGenericTMEvents_OnNewReflexCurveSelectionEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                // The connection point can call the sink as soon as Advise returns. The delegate
                // is stored in the next steps while the lock is still held.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnNewReflexCurveSelectionDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Only the first equal delegate is removed. If the same handler was subscribed twice, one
        /// connection stays until a second remove.
        /// </summary>
        public void remove_OnNewReflexCurveSelection(_DGenericTMEvents_OnNewReflexCurveSelectionEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnNewReflexCurveSelectionDelegate != null) 
                                && sinkHelper.m_OnNewReflexCurveSelectionDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        // After Unadvise, the source no longer calls this helper's cookie.
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the tympanometry curve selection event. Init runs here if no other event
        /// has a handler yet.
        /// </summary>
        public void add_OnNewTympCurveSelection(_DGenericTMEvents_OnNewTympCurveSelectionEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // This delegate field is the one the matching remove method compares against.
                sinkHelper.m_OnNewTympCurveSelectionDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one tympanometry curve selection handler.
        /// </summary>
        public void remove_OnNewTympCurveSelection(_DGenericTMEvents_OnNewTympCurveSelectionEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnNewTympCurveSelectionDelegate != null) 
                                && sinkHelper.m_OnNewTympCurveSelectionDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Release happens only when this removal empties the shared list,
                        // whichever event the removed helper served.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the new reflex table event, using the same lazy-initialize-then-advise
        /// steps as the other add methods.
        /// </summary>
        public void add_OnNewReflexTable(_DGenericTMEvents_OnNewReflexTableEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnNewReflexTableDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one new reflex table handler.
        /// </summary>
        public void remove_OnNewReflexTable(_DGenericTMEvents_OnNewReflexTableEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    // Matching is by delegate equality, not by cookie, so callers pass the same
                    // handler they added.
                    if (((sinkHelper.m_OnNewReflexTableDelegate != null) 
                                && sinkHelper.m_OnNewReflexTableDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the new AUD curve event with a helper and cookie of its own.
        /// </summary>
        public void add_OnNewAUDCurve(_DGenericTMEvents_OnNewAUDCurveEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnNewAUDCurveDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one new AUD curve handler.
        /// </summary>
        public void remove_OnNewAUDCurve(_DGenericTMEvents_OnNewAUDCurveEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnNewAUDCurveDelegate != null) 
                                && sinkHelper.m_OnNewAUDCurveDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Example: with handlers for this event and one other, the count is 2, so
                        // only Unadvise runs and the connection point stays alive.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the tympanometry data request event.
        /// </summary>
        public void add_OnRequestTympData(_DGenericTMEvents_OnRequestTympDataEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the data-request delegate is filled in. How the helper dispatches to it is
                // left to the helper class.
                sinkHelper.m_OnRequestTympDataDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one tympanometry data request handler.
        /// </summary>
        public void remove_OnRequestTympData(_DGenericTMEvents_OnRequestTympDataEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnRequestTympDataDelegate != null) 
                                && sinkHelper.m_OnRequestTympDataDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The count check uses the count read at entry, before RemoveAt, which is
                        // why 1 means the list is now empty.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the ETF-P data request event.
        /// </summary>
        public void add_OnRequestETFPData(_DGenericTMEvents_OnRequestETFPDataEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnRequestETFPDataDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one ETF-P data request handler.
        /// </summary>
        public void remove_OnRequestETFPData(_DGenericTMEvents_OnRequestETFPDataEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnRequestETFPDataDelegate != null) 
                                && sinkHelper.m_OnRequestETFPDataDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // ReleaseComObject lowers the wrapper's reference count on the connection
                        // point. The field is cleared right after, so it is never used again.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the delete reflex curve event.
        /// </summary>
        public void add_OnDeleteReflexCurve(_DGenericTMEvents_OnDeleteReflexCurveEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnDeleteReflexCurveDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one delete reflex curve handler.
        /// </summary>
        public void remove_OnDeleteReflexCurve(_DGenericTMEvents_OnDeleteReflexCurveEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnDeleteReflexCurveDelegate != null) 
                                && sinkHelper.m_OnDeleteReflexCurveDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Teardown on the last removal matches Dispose, except that only one
                        // cookie needs to be unadvised here.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the delete tympanometry curve event.
        /// </summary>
        public void add_OnDeleteTympCurve(_DGenericTMEvents_OnDeleteTympCurveEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnDeleteTympCurveDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one delete tympanometry curve handler.
        /// </summary>
        public void remove_OnDeleteTympCurve(_DGenericTMEvents_OnDeleteTympCurveEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnDeleteTympCurveDelegate != null) 
                                && sinkHelper.m_OnDeleteTympCurveDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // An empty list always goes together with a released, null connection
                        // point.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the delete ETF-P curve event.
        /// </summary>
        public void add_OnDeleteETFPCurve(_DGenericTMEvents_OnDeleteETFPCurveEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnDeleteETFPCurveDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one delete ETF-P curve handler.
        /// </summary>
        public void remove_OnDeleteETFPCurve(_DGenericTMEvents_OnDeleteETFPCurveEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnDeleteETFPCurveDelegate != null) 
                                && sinkHelper.m_OnDeleteETFPCurveDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // If this was the only helper left, the next add for any event calls Init
                        // again.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the ETF-P result override event.
        /// </summary>
        public void add_OnETFPResultOverride(_DGenericTMEvents_OnETFPResultOverrideEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnETFPResultOverrideDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one ETF-P result override handler.
        /// </summary>
        public void remove_OnETFPResultOverride(_DGenericTMEvents_OnETFPResultOverrideEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnETFPResultOverrideDelegate != null) 
                                && sinkHelper.m_OnETFPResultOverrideDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Only the emptying removal releases the connection point; earlier
                        // removals only unadvise.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes to the view settings change event.
        /// </summary>
        public void add_OnNewViewSettingsChange(_DGenericTMEvents_OnNewViewSettingsChangeEventHandler value) {
            lock (this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DGenericTMEvents_SinkHelper sinkHelper = new _DGenericTMEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnNewViewSettingsChangeDelegate = value;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one view settings change handler.
        /// </summary>
        public void remove_OnNewViewSettingsChange(_DGenericTMEvents_OnNewViewSettingsChangeEventHandler value) {
            lock (this) {
                if ((this.m_aEventSinkHelpers == null)) {
                    return;
                }
                int count = this.m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                    if (((sinkHelper.m_OnNewViewSettingsChangeDelegate != null) 
                                && sinkHelper.m_OnNewViewSettingsChangeDelegate.Equals(value))) {
                        this.m_aEventSinkHelpers.RemoveAt(index);
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // After this release, a later Dispose finds the connection point null and
                        // skips all teardown.
                        if ((count == 1)) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Only casts and stores the source. No COM connection is made until the first add call. A
        /// source that is not a connection-point container makes the cast throw here.
        /// </summary>
        public _DGenericTMEvents_EventProvider(object objectWithSource) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(objectWithSource));
        }
        
        /// <summary>
        /// Unadvises every remaining helper of every event, then releases the connection point and
        /// clears the state. If nothing is subscribed, the lock block does nothing. The container
        /// itself is kept, so a later add would connect again through Init.
        /// </summary>
        public void Dispose() {
            lock (this) {
                if ((this.m_ConnectionPoint != null)) {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int count = this.m_aEventSinkHelpers.Count;
                        // The list is not modified in this loop, so iterating by the count read
                        // before it is consistent.
                        for (int index = 0; (index < count); index = (index + 1)) {
                            _DGenericTMEvents_SinkHelper sinkHelper = ((_DGenericTMEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                    }
                    // This runs even when the list is null. The outer check guarantees there is a
                    // connection point to release.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            // Invokes object's Finalize on this instance through reflection, since that method is
            // protected and cannot be called directly.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(this, null);
            // Stops the runtime from queuing this instance for finalization later, since its
            // teardown has already been done above.
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
