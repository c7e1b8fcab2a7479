/*
 * Hosts the COM panel control in Windows Forms via AxHost and adapts its commands and events to
 * managed code. AttachInterfaces stores the ControlPanel.IPanelCtrl interface in ocx. Each
 * property and method throws InvalidActiveXStateException while ocx is null, and otherwise passes
 * the call to the COM object. CreateSink hooks an AxCPanelCtrlEventMulticaster to the control's
 * event interface. That sink packs each COM event's parameters into a small argument class and
 * calls the matching internal RaiseOnOn method, which invokes the public event. OnBeforeExecute is
 * the only event that returns data: handlers set pbCancel on the argument object, and the sink
 * copies it back to the COM caller.
 */
namespace BriteMex.Plugin.Immittance.AxControlPanel
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    
    
	/// <summary>
	///AxControlPanel控件适配器类,用于在Appconstruct开发环境下加载CPanelCtrl 控件
	/// </summary>
    [ClsidAttribute("5F694135-7A2B-467e-BAB5-7A55D4ECA2C8")]
    [DefaultEvent("OnBeforeExecute")]
    [DesignTimeVisible(true)]
    [CLSCompliant(false)]
    public class AxCPanelCtrl : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds, and every forwarding member depends on it.
        /// </summary>
        private ControlPanel.IPanelCtrl ocx;
        private AxCPanelCtrlEventMulticaster eventMulticaster;
        /// <summary>
        /// Lets DetachSink disconnect the sink registered in CreateSink. It stays null if that
        /// registration failed.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        public AxCPanelCtrl() : 
                base("5F694135-7A2B-467e-BAB5-7A55D4ECA2C8")
        {
        }
        
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(-515)]
        [ComAliasName("System.Int32")]
        public virtual int HWND
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("HWND")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.HWND;
            }
        }
        
        /// <summary>
        /// Interpreter object passed to and from the COM control unchanged. It is hidden from both
        /// the property grid and designer serialization, so it must be assigned in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027074)]
        public virtual GenericInterpreter.IInterpreter Interpreter
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("Interpreter")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.Interpreter;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("Interpreter")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				
                ocx.Interpreter = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the control's ActiveTM as an MSSCommon.t_TMOrderID value, passed through
        /// unchanged. The designer does not persist it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027073)]
        public virtual MSSCommon.t_TMOrderID ActiveTM
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("ActiveTM")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.ActiveTM;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("ActiveTM")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				
                ocx.ActiveTM = value;
            }
        }
        
        /// <summary>
        /// Delivers the error code, reason and source that the control reports with OnAfterExecute.
        /// </summary>
        public event _IPanelCtrlEvents_OnAfterExecuteEventHandler OnAfterExecute;
        
        /// <summary>
        /// Handlers may set pbCancel on the argument object, and its final value is returned to the
        /// control.
        /// </summary>
        public event _IPanelCtrlEvents_OnBeforeExecuteEventHandler OnBeforeExecute;
        
        /// <summary>
        /// Delivers the index and text the control supplies with its OnLoadSetup notification.
        /// </summary>
        public event _IPanelCtrlEvents_OnLoadSetupEventHandler OnLoadSetup;
        
        public event System.EventHandler OnNavigateBack;
        
        /// <summary>
        /// Delivers the hRes code and the description the control reports.
        /// </summary>
        public event _IPanelCtrlEvents_OnErrorRaisedEventHandler OnErrorRaised;
        
        /// <summary>
        /// Passes 0 as the parent window handle to the COM method.
        /// </summary>
        public virtual void ShowAdvDialog()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("ShowAdvDialog")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.ShowAdvDialog(0);
        }
        
        public virtual void ShowAdvDialog(int hWndParent)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("ShowAdvDialog")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.ShowAdvDialog(hWndParent);
        }
        
        /// <summary>
        /// varList is passed by ref, so the COM method may replace the object, and the caller then
        /// sees the new value.
        /// </summary>
        public virtual void SetTMInfoList(string tMMetaInfoGUID, ref object varList)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("SetTMInfoList")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.SetTMInfoList(tMMetaInfoGUID, ref varList);
        }
        
        [CLSCompliant(false)]
        public virtual void DoAction(MSSCommon.t_CPCommand command)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("DoAction")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.DoAction(command);
        }
        
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxCPanelCtrlEventMulticaster(this);
                // An exception here is discarded and no sink is attached, so none of the five
                // events is raised.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(ControlPanel._IPanelCtrlEvents));
            }
            catch (System.Exception e)
            {
            }
        }
        
        protected override void DetachSink()
        {
            try
            {
                // If CreateSink left cookie null, this call throws, and the exception is swallowed
                // so teardown continues.
                this.cookie.Disconnect();
            }
            catch (System.Exception e)
            {
            }
        }
        
        protected override void AttachInterfaces()
        {
            try
            {
                // A failed cast is swallowed, which leaves ocx null, so later calls throw
                // InvalidActiveXStateException.
                this.ocx = ((ControlPanel.IPanelCtrl)(this.GetOcx()));
            }
            catch (System.Exception e)
            {
            }
        }
        
        /// <summary>
        /// The RaiseOnOn methods are called only by the multicaster. Each does nothing when its
        /// event has no subscribers.
        /// </summary>
        internal void RaiseOnOnAfterExecute(object sender, _IPanelCtrlEvents_OnAfterExecuteEvent e)
        {
            if ((this.OnAfterExecute != null))
            {
                this.OnAfterExecute(sender, e);
            }
        }
        
        internal void RaiseOnOnBeforeExecute(object sender, _IPanelCtrlEvents_OnBeforeExecuteEvent e)
        {
            if ((this.OnBeforeExecute != null))
            {
                this.OnBeforeExecute(sender, e);
            }
        }
        
        internal void RaiseOnOnLoadSetup(object sender, _IPanelCtrlEvents_OnLoadSetupEvent e)
        {
            if ((this.OnLoadSetup != null))
            {
                this.OnLoadSetup(sender, e);
            }
        }
        
        internal void RaiseOnOnNavigateBack(object sender, System.EventArgs e)
        {
            if ((this.OnNavigateBack != null))
            {
                this.OnNavigateBack(sender, e);
            }
        }
        
        internal void RaiseOnOnErrorRaised(object sender, _IPanelCtrlEvents_OnErrorRaisedEvent e)
        {
            if ((this.OnErrorRaised != null))
            {
                this.OnErrorRaised(sender, e);
            }
        }
    }
    
    /// <summary>
    /// Holds the three values of one OnAfterExecute notification as public fields copied from the
    /// COM call.
    /// </summary>
    [CLSCompliant(false)]
    public class _IPanelCtrlEvents_OnAfterExecuteEvent
	{
        public int errorCode;
        
        public string reason;
        
        public string source;
        
        public _IPanelCtrlEvents_OnAfterExecuteEvent(int errorCode, string reason, string source)
        {
            this.errorCode = errorCode;
            this.reason = reason;
            this.source = source;
        }
    }
    
    [CLSCompliant(false)]
    public class _IPanelCtrlEvents_OnBeforeExecuteEvent
	{
        /// <summary>
        /// Starts as false, so when no handler sets it, the sink reports false to the control.
        /// </summary>
        public bool pbCancel;
        
        public _IPanelCtrlEvents_OnBeforeExecuteEvent()
        {
        }
    }
    
    [CLSCompliant(false)]
    public class _IPanelCtrlEvents_OnLoadSetupEvent
	{
        public int index;
        
        public string text;
        
        public _IPanelCtrlEvents_OnLoadSetupEvent(int index, string text)
        {
            this.index = index;
            this.text = text;
        }
    }
    
    [CLSCompliant(false)]
    public class _IPanelCtrlEvents_OnErrorRaisedEvent
	{
        /// <summary>
        /// Copied from the COM event's hRes argument.
        /// </summary>
        public int hRes;
        
        public string description;
        
        public _IPanelCtrlEvents_OnErrorRaisedEvent(int hRes, string description)
        {
            this.hRes = hRes;
            this.description = description;
        }
    }
    
    [CLSCompliant(false)]
    public delegate void _IPanelCtrlEvents_OnAfterExecuteEventHandler(object sender, _IPanelCtrlEvents_OnAfterExecuteEvent e);
    
    [CLSCompliant(false)]
    public delegate void _IPanelCtrlEvents_OnBeforeExecuteEventHandler(object sender, _IPanelCtrlEvents_OnBeforeExecuteEvent e);
    
    [CLSCompliant(false)]
    public delegate void _IPanelCtrlEvents_OnLoadSetupEventHandler(object sender, _IPanelCtrlEvents_OnLoadSetupEvent e);
    
    [CLSCompliant(false)]
    public delegate void _IPanelCtrlEvents_OnErrorRaisedEventHandler(object sender, _IPanelCtrlEvents_OnErrorRaisedEvent e);
    
    /// <summary>
    /// COM sink for _IPanelCtrlEvents. Each method builds an argument object and raises the
    /// matching event on parent, passing parent as sender.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [CLSCompliant(false)]
    public class AxCPanelCtrlEventMulticaster : ControlPanel._IPanelCtrlEvents
	{
        private AxCPanelCtrl parent;
        
        public AxCPanelCtrlEventMulticaster(AxCPanelCtrl parent)
        {
            this.parent = parent;
        }

        public virtual void OnAfterExecute(int errorCode, string reason, string source)
        {
            _IPanelCtrlEvents_OnAfterExecuteEvent e = new _IPanelCtrlEvents_OnAfterExecuteEvent(errorCode, reason, source);
            this.parent.RaiseOnOnAfterExecute(this.parent, e);
        }
        
        /// <summary>
        /// Handlers run synchronously inside RaiseOnOnBeforeExecute, so pbCancel is read only after
        /// all of them have returned. With several handlers, the last one to set it wins. Example:
        /// handler A sets true, then handler B sets false, and the control receives false.
        /// </summary>
        public virtual void OnBeforeExecute(out bool pbCancel)
        {
            _IPanelCtrlEvents_OnBeforeExecuteEvent e = new _IPanelCtrlEvents_OnBeforeExecuteEvent();
            this.parent.RaiseOnOnBeforeExecute(this.parent, e);
            pbCancel = e.pbCancel;
        }
        
        public virtual void OnLoadSetup(int index, string text)
        {
            _IPanelCtrlEvents_OnLoadSetupEvent e = new _IPanelCtrlEvents_OnLoadSetupEvent(index, text);
            this.parent.RaiseOnOnLoadSetup(this.parent, e);
        }
        
        /// <summary>
        /// The COM notification has no parameters, so handlers receive an empty EventArgs.
        /// </summary>
        public virtual void OnNavigateBack()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnNavigateBack(this.parent, e);
        }
        
        public virtual void OnErrorRaised(int hRes, string description)
        {
            _IPanelCtrlEvents_OnErrorRaisedEvent e = new _IPanelCtrlEvents_OnErrorRaisedEvent(hRes, description);
            this.parent.RaiseOnOnErrorRaised(this.parent, e);
        }
    }
}
