namespace AxTMImpTympViewLib
{
    /* WARNING: Generated code, modify with care. */

    #pragma warning disable 1591

    
    /// <summary>
    /// TMImpTympView ActiveX Control Wrapper
    /// </summary>
    [global::System.Windows.Forms.AxHost.ClsidAttribute("{99e14a5a-cdd1-4644-800d-d2506424e95c}")]
    [global::System.ComponentModel.DesignTimeVisibleAttribute(true)]
    public class AxTMImpTympView : System.Windows.Forms.AxHost {
        /// <summary>
        /// Null until AttachInterfaces succeeds; every forwarding member below checks it first and
        /// throws InvalidActiveXStateException naming itself and whether it was a get, set or
        /// method call.
        /// </summary>
        private global::TMImpTympViewLib._DGenericTM ocx;
        /// <summary>
        /// Receives the control's COM events and passes them to the internal Raise methods, which
        /// fire the public events below.
        /// </summary>
        private AxTMImpTympViewEventMulticaster eventMulticaster;
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// The string passed to the base must match the ClsidAttribute GUID, because AxHost creates
        /// the control from it; changing one without the other points the wrapper at a different
        /// COM class.
        /// </summary>
        public AxTMImpTympView() : 
                base("99e14a5a-cdd1-4644-800d-d2506424e95c") {
        }
        /// <summary>
        /// DispIdAttribute values must match the control's type library; a wrong id makes
        /// late-bound callers reach a different member or fail.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(33)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual object pUnkSettings {
            // Reading this before the control is created throws InvalidActiveXStateException
            // instead of returning null.
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pUnkSettings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.pUnkSettings;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pUnkSettings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The value is handed to the control as it is, with no check on its type or on
                // null here.
                this.ocx.pUnkSettings = value;
            }
        }
        
        /// <summary>
        /// Hidden from designer serialization so the value is never written to the form's designer
        /// file; it exists only while the control is running and must be set at run time.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(47)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int ResponseCurvesShown {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ResponseCurvesShown", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ResponseCurvesShown;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ResponseCurvesShown", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ResponseCurvesShown = value;
            }
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(48)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int CurrentNumberOfCurves {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CurrentNumberOfCurves", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CurrentNumberOfCurves;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CurrentNumberOfCurves", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                // Passed through unchecked; any range the control enforces is applied inside the
                // control, not here.
                this.ocx.CurrentNumberOfCurves = value;
            }
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(49)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int CurrentResponseCurveIndex {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CurrentResponseCurveIndex", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CurrentResponseCurveIndex;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CurrentResponseCurveIndex", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                // No bounds check against CurrentNumberOfCurves is made here; any out-of-range
                // index goes to the control unchanged.
                this.ocx.CurrentResponseCurveIndex = value;
            }
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(50)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool TympComplexMode {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TympComplexMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TympComplexMode;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TympComplexMode", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TympComplexMode = value;
            }
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(51)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsAutoScaled {
            get {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsAutoScaled", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.IsAutoScaled;
            }
            set {
                if ((this.ocx == null)) {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IsAutoScaled", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.IsAutoScaled = value;
            }
        }

        /// <summary>
        /// Events stay silent until CreateSink connects the multicaster; handlers added earlier are
        /// kept and fire once events start arriving.
        /// </summary>
        public event _DGenericTMEvents_OnReflexDetectedOverrideEventHandler OnReflexDetectedOverride;
        
        public event _DGenericTMEvents_OnTympResultOverrideEventHandler OnTympResultOverride;
        
        public event _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler OnNewReflexCurveSelection;
        
        public event _DGenericTMEvents_OnNewTympCurveSelectionEventHandler OnNewTympCurveSelection;
        
        public event _DGenericTMEvents_OnNewReflexTableEventHandler OnNewReflexTable;
        
        public event System.EventHandler OnNewAUDCurve;
        
        public event _DGenericTMEvents_OnRequestTympDataEventHandler OnRequestTympData;
        
        public event System.EventHandler OnRequestETFPData;
        
        public event _DGenericTMEvents_OnDeleteReflexCurveEventHandler OnDeleteReflexCurve;
        
        public event _DGenericTMEvents_OnDeleteTympCurveEventHandler OnDeleteTympCurve;
        
        public event System.EventHandler OnDeleteETFPCurve;
        
        public event System.EventHandler OnETFPResultOverride;
        
        public event _DGenericTMEvents_OnNewViewSettingsChangeEventHandler OnNewViewSettingsChange;
        
        /// <summary>
        /// Adapter for the UseToolbarHandle method.
        /// </summary>
        public virtual void UseToolbarHandle(ref int hToolbar, int hFrameWnd) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UseToolbarHandle", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UseToolbarHandle(ref hToolbar, hFrameWnd);
        }
        
        /// <summary>
        /// Adapter for the SetActiveEar method.
        /// </summary>
        public virtual void SetActiveEar(int lEar) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetActiveEar", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetActiveEar(lEar);
        }
        
        /// <summary>
        /// Adapter for the SetDataEditable method.
        /// </summary>
        public virtual void SetDataEditable(bool vbEditable) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDataEditable", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetDataEditable(vbEditable);
        }
        
        /// <summary>
        /// Adapter for the GetMetaInfo method.
        /// </summary>
        public virtual void GetMetaInfo(ref object pvarMeta) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GetMetaInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // pvarMeta is by reference; whatever the control writes into it is what the caller
            // gets back.
            this.ocx.GetMetaInfo(ref pvarMeta);
        }
        
        /// <summary>
        /// Adapter for the UpdateETFPCurve method.
        /// </summary>
        public virtual void UpdateETFPCurve(ref object varCurveStructAddrs, string bstrCurveStructGUID, bool vbFullUpdate) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateETFPCurve", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The curve data arrives as an object passed by reference together with a GUID string
            // identifying its layout; both are forwarded untouched, so sender and control must
            // agree on that layout.
            this.ocx.UpdateETFPCurve(ref varCurveStructAddrs, bstrCurveStructGUID, vbFullUpdate);
        }
        
        /// <summary>
        /// Adapter for the SetOnlineMeasValues method.
        /// </summary>
        public virtual void SetOnlineMeasValues(int leakStatus, int lPressure_daPa, int lVolume_ml100, int lTargetPressure) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetOnlineMeasValues", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The parameter names carry the units the control expects, pressure in daPa and volume
            // in hundredths of a ml, so 1.25 ml is passed as 125.
            this.ocx.SetOnlineMeasValues(leakStatus, lPressure_daPa, lVolume_ml100, lTargetPressure);
        }
        
        /// <summary>
        /// Adapter for the UpdateReflexCurve method.
        /// </summary>
        public virtual void UpdateReflexCurve(ref object varCurveStructAddrs, string bstrCurveStructGUID, int lNoOfCurves, bool vbFullUpdate) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateReflexCurve", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // lNoOfCurves is forwarded as given and is not checked against the contents of
            // varCurveStructAddrs.
            this.ocx.UpdateReflexCurve(ref varCurveStructAddrs, bstrCurveStructGUID, lNoOfCurves, vbFullUpdate);
        }
        
        /// <summary>
        /// Adapter for the UpdateTympCurve method.
        /// </summary>
        public virtual void UpdateTympCurve(ref object varCurveStructAddrs, string bstrCurveStructGUID, int lCurveIndex, bool vbFullUpdate) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateTympCurve", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateTympCurve(ref varCurveStructAddrs, bstrCurveStructGUID, lCurveIndex, vbFullUpdate);
        }
        
        /// <summary>
        /// Adapter for the UpdateAUDCurve method.
        /// </summary>
        public virtual void UpdateAUDCurve(ref object varCurveStructAddrs, System.DateTime audiogramDate, System.DateTime audiogramRefDate, string bstrCurveStructGUID) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateAUDCurve", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both DateTime values cross to COM as automation dates; the wrapper does no
            // conversion or check of its own.
            this.ocx.UpdateAUDCurve(ref varCurveStructAddrs, audiogramDate, audiogramRefDate, bstrCurveStructGUID);
        }
        
        /// <summary>
        /// Adapter for the UpdateReflexTable method.
        /// </summary>
        public virtual void UpdateReflexTable(ref object varCurveSelectorAddrsThisEar, ref object varCurveSelectorAddrsOtherEar, int lTympCurveSel, string bstrCurveSelectorGUID) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateReflexTable", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both selector objects are passed by reference, so the control may replace either one
            // seen by the caller.
            this.ocx.UpdateReflexTable(ref varCurveSelectorAddrsThisEar, ref varCurveSelectorAddrsOtherEar, lTympCurveSel, bstrCurveSelectorGUID);
        }
        
        /// <summary>
        /// Adapter for the DeleteCurrentCurve method.
        /// </summary>
        public virtual void DeleteCurrentCurve() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DeleteCurrentCurve", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteCurrentCurve();
        }
        
        /// <summary>
        /// Adapter for the MeasurementState method.
        /// </summary>
        public virtual void MeasurementState(int lTRunningState) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MeasurementState", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.MeasurementState(lTRunningState);
        }
        
        /// <summary>
        /// Adapter for the SetTympCrvSelection method.
        /// </summary>
        public virtual void SetTympCrvSelection(int lTympCurveSel) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetTympCrvSelection", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetTympCrvSelection(lTympCurveSel);
        }
        
        /// <summary>
        /// Adapter for the SharedViewSettingsChanged method.
        /// </summary>
        public virtual void SharedViewSettingsChanged(int tMOrigin) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SharedViewSettingsChanged", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SharedViewSettingsChanged(tMOrigin);
        }
        
        /// <summary>
        /// Adapter for the DeActivateView method.
        /// </summary>
        public virtual void DeActivateView() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DeActivateView", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeActivateView();
        }
        
        /// <summary>
        /// Adapter for the ActivateView method.
        /// </summary>
        public virtual void ActivateView() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ActivateView", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ActivateView();
        }
        
        /// <summary>
        /// Adapter for the PropertiesChanged method.
        /// </summary>
        public virtual void PropertiesChanged() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("PropertiesChanged", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PropertiesChanged();
        }
        
        /// <summary>
        /// Adapter for the TranslateAccel method.
        /// </summary>
        public virtual void TranslateAccel(int pMsg, out bool pHandled) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TranslateAccel", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // pHandled is always assigned by the call when it returns; the caller should pass the
            // message on itself when it comes back false.
            this.ocx.TranslateAccel(pMsg, out pHandled);
        }
        
        /// <summary>
        /// Adapter for the SetToolStrip method.
        /// </summary>
        public virtual void SetToolStrip(object pToolStrip) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetToolStrip", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetToolStrip(pToolStrip);
        }
        
        /// <summary>
        /// Adapter for the Back method.
        /// </summary>
        public virtual void Back() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Back", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Back();
        }
        
        /// <summary>
        /// Adapter for the Forward method.
        /// </summary>
        public virtual void Forward() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Forward", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Forward();
        }
        
        /// <summary>
        /// Adapter for the ShowY method.
        /// </summary>
        public virtual void ShowY() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowY", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ShowY();
        }
        
        /// <summary>
        /// Adapter for the ShowGB method.
        /// </summary>
        public virtual void ShowGB() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowGB", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ShowGB();
        }
        
        /// <summary>
        /// Adapter for the AutoScale method.
        /// </summary>
        public virtual void AutoScale() {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AutoScale", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AutoScale();
        }
        
        /// <summary>
        /// Runs after AttachInterfaces has set ocx, because the connection point is looked up on
        /// ocx; if ocx is still null the constructor throws, the empty catch hides it, and no
        /// control events ever reach the Raise methods or the host.
        /// </summary>
        protected override void CreateSink() {
            // Create the sink
            try {
                this.eventMulticaster = new AxTMImpTympViewEventMulticaster(this);
                // The cookie keeps the control's event connection open until DetachSink
                // disconnects it; replacing or dropping it without Disconnect leaves the control
                // holding a reference to the multicaster and through it to this wrapper.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(global::TMImpTympViewLib._DGenericTMEvents));
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// If CreateSink failed, cookie is null and Disconnect throws a NullReferenceException,
        /// which the empty catch swallows, so detaching is always silent whether or not a sink was
        /// made.
        /// </summary>
        protected override void DetachSink() {
            // Detach the sink
            try {
                this.cookie.Disconnect();
            }
            catch (global::System.Exception) {
            }
        }
        
        /// <summary>
        /// Sets ocx, the field every member checks before forwarding, so until this runs
        /// successfully each property and method throws InvalidActiveXStateException instead of
        /// reaching the control.
        /// </summary>
        protected override void AttachInterfaces() {
            // Attach the interfaces
            try {
                // A failed cast is swallowed and leaves ocx null, so a control that lacks the
                // _DGenericTM interface shows up only later, as InvalidActiveXStateException on
                // first use.
                this.ocx = ((global::TMImpTympViewLib._DGenericTM)(this.GetOcx()));
            }
            catch (global::System.Exception) {
            }
        }
        
        internal void RaiseOnOnReflexDetectedOverride(object sender, _DGenericTMEvents_OnReflexDetectedOverrideEvent e) {
            // The null check skips raising when no handler is attached, so an event with no
            // subscribers is simply dropped.
            if ((this.OnReflexDetectedOverride != null)) {
                // Handlers run on the thread that delivered the COM event, with the control's
                // sender and arguments passed through unchanged.
                this.OnReflexDetectedOverride(sender, e);
            }
        }
        
        internal void RaiseOnOnTympResultOverride(object sender, _DGenericTMEvents_OnTympResultOverrideEvent e) {
            if ((this.OnTympResultOverride != null)) {
                this.OnTympResultOverride(sender, e);
            }
        }
        
        internal void RaiseOnOnNewReflexCurveSelection(object sender, _DGenericTMEvents_OnNewReflexCurveSelectionEvent e) {
            if ((this.OnNewReflexCurveSelection != null)) {
                this.OnNewReflexCurveSelection(sender, e);
            }
        }
        
        internal void RaiseOnOnNewTympCurveSelection(object sender, _DGenericTMEvents_OnNewTympCurveSelectionEvent e) {
            if ((this.OnNewTympCurveSelection != null)) {
                this.OnNewTympCurveSelection(sender, e);
            }
        }
        
        internal void RaiseOnOnNewReflexTable(object sender, _DGenericTMEvents_OnNewReflexTableEvent e) {
            if ((this.OnNewReflexTable != null)) {
                this.OnNewReflexTable(sender, e);
            }
        }
        
        /// <summary>
        /// Events with no arguments of their own are delivered with plain EventArgs.
        /// </summary>
        internal void RaiseOnOnNewAUDCurve(object sender, global::System.EventArgs e) {
            if ((this.OnNewAUDCurve != null)) {
                this.OnNewAUDCurve(sender, e);
            }
        }
        
        internal void RaiseOnOnRequestTympData(object sender, _DGenericTMEvents_OnRequestTympDataEvent e) {
            if ((this.OnRequestTympData != null)) {
                this.OnRequestTympData(sender, e);
            }
        }
        
        internal void RaiseOnOnRequestETFPData(object sender, global::System.EventArgs e) {
            if ((this.OnRequestETFPData != null)) {
                this.OnRequestETFPData(sender, e);
            }
        }
        
        internal void RaiseOnOnDeleteReflexCurve(object sender, _DGenericTMEvents_OnDeleteReflexCurveEvent e) {
            if ((this.OnDeleteReflexCurve != null)) {
                this.OnDeleteReflexCurve(sender, e);
            }
        }
        
        internal void RaiseOnOnDeleteTympCurve(object sender, _DGenericTMEvents_OnDeleteTympCurveEvent e) {
            if ((this.OnDeleteTympCurve != null)) {
                this.OnDeleteTympCurve(sender, e);
            }
        }
        
        internal void RaiseOnOnDeleteETFPCurve(object sender, global::System.EventArgs e) {
            if ((this.OnDeleteETFPCurve != null)) {
                this.OnDeleteETFPCurve(sender, e);
            }
        }
        
        internal void RaiseOnOnETFPResultOverride(object sender, global::System.EventArgs e) {
            if ((this.OnETFPResultOverride != null)) {
                this.OnETFPResultOverride(sender, e);
            }
        }
        
        internal void RaiseOnOnNewViewSettingsChange(object sender, _DGenericTMEvents_OnNewViewSettingsChangeEvent e) {
            if ((this.OnNewViewSettingsChange != null)) {
                this.OnNewViewSettingsChange(sender, e);
            }
        }
    }
    #pragma warning restore 1591
}
