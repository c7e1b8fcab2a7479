/*
 * Relays calls made on the _DGenericTMEvents interface to .NET delegates. Code in the same
 * assembly creates the helper and stores handlers in its public delegate fields. Each interface
 * method then invokes the delegate in its matching field, passing its arguments unchanged and in
 * the same order. A call whose field is null returns without doing anything, so an event with no
 * handler is dropped rather than raising an error.
 */
namespace TMImpThresholdViewLib {
    /// <summary>
    /// With ClassInterfaceType.None no class interface is produced, so COM callers reach this
    /// object only through the interfaces it implements, here _DGenericTMEvents; the FHidden flag
    /// keeps the type out of type library browsers.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _DGenericTMEvents_SinkHelper : _DGenericTMEvents {
        
        /// <summary>
        /// Each delegate field pairs with the interface method of the same name stem; a multicast
        /// delegate stored here runs all of its handlers in order when that method is called.
        /// </summary>
        public _DGenericTMEvents_OnReflexDetectedOverrideEventHandler m_OnReflexDetectedOverrideDelegate;
        
        public _DGenericTMEvents_OnTympResultOverrideEventHandler m_OnTympResultOverrideDelegate;
        
        public _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler m_OnNewReflexCurveSelectionDelegate;
        
        public _DGenericTMEvents_OnNewTympCurveSelectionEventHandler m_OnNewTympCurveSelectionDelegate;
        
        public _DGenericTMEvents_OnNewReflexTableEventHandler m_OnNewReflexTableDelegate;
        
        public _DGenericTMEvents_OnNewAUDCurveEventHandler m_OnNewAUDCurveDelegate;
        
        public _DGenericTMEvents_OnRequestTympDataEventHandler m_OnRequestTympDataDelegate;
        
        public _DGenericTMEvents_OnRequestETFPDataEventHandler m_OnRequestETFPDataDelegate;
        
        public _DGenericTMEvents_OnDeleteReflexCurveEventHandler m_OnDeleteReflexCurveDelegate;
        
        public _DGenericTMEvents_OnDeleteTympCurveEventHandler m_OnDeleteTympCurveDelegate;
        
        public _DGenericTMEvents_OnDeleteETFPCurveEventHandler m_OnDeleteETFPCurveDelegate;
        
        public _DGenericTMEvents_OnETFPResultOverrideEventHandler m_OnETFPResultOverrideDelegate;
        
        public _DGenericTMEvents_OnNewViewSettingsChangeEventHandler m_OnNewViewSettingsChangeDelegate;
        
        /// <summary>
        /// Starts at zero from the constructor; as a public field it can be set by any code that
        /// holds the helper.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Both arguments go straight to the handler; a null field makes this call a no-op.
        /// </summary>
        public void OnReflexDetectedOverride(int a, string b) {
            if ((this.m_OnReflexDetectedOverrideDelegate != null)) {
                this.m_OnReflexDetectedOverrideDelegate(a, b);
            }
        }
        
        public void OnTympResultOverride(int a, int b) {
            if ((this.m_OnTympResultOverrideDelegate != null)) {
                this.m_OnTympResultOverrideDelegate(a, b);
            }
        }
        
        public void OnNewReflexCurveSelection(int a, string b) {
            if ((this.m_OnNewReflexCurveSelectionDelegate != null)) {
                this.m_OnNewReflexCurveSelectionDelegate(a, b);
            }
        }
        
        /// <summary>
        /// Single-argument events such as this one follow the same null check and forward pattern
        /// as the two-argument ones.
        /// </summary>
        public void OnNewTympCurveSelection(int a) {
            if ((this.m_OnNewTympCurveSelectionDelegate != null)) {
                this.m_OnNewTympCurveSelectionDelegate(a);
            }
        }
        
        public void OnNewReflexTable(int a) {
            if ((this.m_OnNewReflexTableDelegate != null)) {
                this.m_OnNewReflexTableDelegate(a);
            }
        }
        
        /// <summary>
        /// Carries no data, so a handler only learns that the event happened.
        /// </summary>
        public void OnNewAUDCurve() {
            if ((this.m_OnNewAUDCurveDelegate != null)) {
                this.m_OnNewAUDCurveDelegate();
            }
        }
        
        /// <summary>
        /// The three integers are forwarded in the order received, so a handler must keep the a, b,
        /// c order.
        /// </summary>
        public void OnRequestTympData(int a, int b, int c) {
            if ((this.m_OnRequestTympDataDelegate != null)) {
                this.m_OnRequestTympDataDelegate(a, b, c);
            }
        }
        
        /// <summary>
        /// Like OnNewAUDCurve, this forwards no arguments.
        /// </summary>
        public void OnRequestETFPData() {
            if ((this.m_OnRequestETFPDataDelegate != null)) {
                this.m_OnRequestETFPDataDelegate();
            }
        }
        
        public void OnDeleteReflexCurve(int a, string b) {
            if ((this.m_OnDeleteReflexCurveDelegate != null)) {
                this.m_OnDeleteReflexCurveDelegate(a, b);
            }
        }
        
        public void OnDeleteTympCurve(int a) {
            if ((this.m_OnDeleteTympCurveDelegate != null)) {
                this.m_OnDeleteTympCurveDelegate(a);
            }
        }
        
        public void OnDeleteETFPCurve() {
            if ((this.m_OnDeleteETFPCurveDelegate != null)) {
                this.m_OnDeleteETFPCurveDelegate();
            }
        }
        
        /// <summary>
        /// A parameterless event; the handler gets no result value from this call.
        /// </summary>
        public void OnETFPResultOverride() {
            if ((this.m_OnETFPResultOverrideDelegate != null)) {
                this.m_OnETFPResultOverrideDelegate();
            }
        }
        
        /// <summary>
        /// The last event in the set; the integer reaches the handler untouched.
        /// </summary>
        public void OnNewViewSettingsChange(int a) {
            if ((this.m_OnNewViewSettingsChangeDelegate != null)) {
                this.m_OnNewViewSettingsChangeDelegate(a);
            }
        }
        
        /// <summary>
        /// Being internal, only code in this assembly can create the helper; every delegate is
        /// cleared so each event starts unhandled until its field is assigned.
        /// </summary>
        internal _DGenericTMEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnReflexDetectedOverrideDelegate = null;
            this.m_OnTympResultOverrideDelegate = null;
            this.m_OnNewReflexCurveSelectionDelegate = null;
            this.m_OnNewTympCurveSelectionDelegate = null;
            this.m_OnNewReflexTableDelegate = null;
            this.m_OnNewAUDCurveDelegate = null;
            this.m_OnRequestTympDataDelegate = null;
            this.m_OnRequestETFPDataDelegate = null;
            this.m_OnDeleteReflexCurveDelegate = null;
            this.m_OnDeleteTympCurveDelegate = null;
            this.m_OnDeleteETFPCurveDelegate = null;
            this.m_OnETFPResultOverrideDelegate = null;
            this.m_OnNewViewSettingsChangeDelegate = null;
        }
    }
}
