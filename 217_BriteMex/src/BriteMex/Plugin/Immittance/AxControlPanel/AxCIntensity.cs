/*
 * Hosts a COM control inside Windows Forms through AxHost and passes calls and events across the
 * boundary. AttachInterfaces casts the hosted object to ControlPanel.IIntensity and stores it in
 * ocx. Each property and Initialize throws InvalidActiveXStateException while ocx is unset, and
 * otherwise hands the call straight to the COM object. CreateSink registers an
 * AxCIntensityEventMulticaster as the COM event sink through a connection point cookie, and
 * DetachSink disconnects that cookie. When the COM side fires OnChange, the multicaster raises the
 * managed OnChange event on this host.
 */
namespace BriteMex.Plugin.Immittance.AxControlPanel
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    
    
	/// <summary>
	///AxControlPanel控件适配器类,用于在Appconstruct开发环境下加载CIntensity 控件
	/// </summary>
    [ClsidAttribute("{B7BB817C-0BC3-472d-AC24-F3EF8008118B}")]
    [DefaultEvent("OnChange")]
    [DesignTimeVisible(true)]
    public class AxCIntensity : AxHost
    {
        /// <summary>
        /// COM interface of the hosted control. It stays null until AttachInterfaces succeeds, and
        /// every public member checks it before use.
        /// </summary>
        private ControlPanel.IIntensity ocx;
        private AxCIntensityEventMulticaster eventMulticaster;
        /// <summary>
        /// Links the COM event source to eventMulticaster. It is kept so DetachSink can disconnect
        /// the same sink that CreateSink registered.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// The base constructor receives the CLSID string that AxHost uses to create the COM
        /// control.
        /// </summary>
        public AxCIntensity() : 
                base("B7BB817C-0BC3-472d-AC24-F3EF8008118B")
        {
        }

        /// <summary>
        /// Read-only window handle of the hosted control, returned as an int. It is hidden from the
        /// property grid and never written into designer code.
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(-515)]
        [ComAliasName("System.Int32")]
        public virtual int HWND
        {
            get
            {
                // A null ocx means the COM object is not attached yet or its cast failed in
                // AttachInterfaces. The call is then reported as an invalid ActiveX state rather
                // than a NullReferenceException.
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("HWND")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.HWND;
            }
        }
        
        /// <summary>
        /// Hidden serialization means the designer does not persist this value, so it has to be
        /// assigned in code once the control exists.
        /// </summary>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1610743810)]
        public virtual int StartValue
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("StartValue")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.StartValue;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("StartValue")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				
                ocx.StartValue = value;
            }
        }
        
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1610743812)]
        public virtual short Length
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("Length")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.Length;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("Length")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				
                ocx.Length = value;
            }
        }
        
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1610743814)]
        public virtual int StepSize
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("StepSize")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
				
                return ocx.StepSize;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("StepSize")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
				
                ocx.StepSize = value;
            }
        }
        
        public event System.EventHandler OnChange;
        
        /// <summary>
        /// saSteps is passed by ref, so the COM method may hand back a different array, and the
        /// caller's variable then refers to it.
        /// </summary>
        public virtual void Initialize(ref int[] saSteps, int lRangeMin, int lRangeMax, int lRangeStepSize, short lMaxSelection, string strUnit)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("Initialize")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.Initialize(ref saSteps, lRangeMin, lRangeMax, lRangeStepSize, lMaxSelection, strUnit);
        }
        
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxCIntensityEventMulticaster(this);
                // If building the cookie throws, the exception is discarded, cookie stays null and
                // OnChange is never raised.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(ControlPanel._IIntensityEvents));
            }
            catch (System.Exception e)
            {
            }
        }
        
        protected override void DetachSink()
        {
            try
            {
                // When CreateSink did not set cookie, this call throws. The exception is
                // discarded, so teardown continues.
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
                // A failed cast is swallowed and leaves ocx null, so later member calls throw
                // InvalidActiveXStateException.
                this.ocx = ((ControlPanel.IIntensity)(this.GetOcx()));
            }
            catch (System.Exception e)
            {
            }
        }
        
        /// <summary>
        /// Called by the multicaster. With no subscribers, the COM event is dropped without error.
        /// </summary>
        internal void RaiseOnOnChange(object sender, System.EventArgs e)
        {
            if ((this.OnChange != null))
            {
                this.OnChange(sender, e);
            }
        }
    }
    
    /// <summary>
    /// Receives COM events on behalf of one AxCIntensity. ClassInterfaceType.None means COM sees
    /// only the _IIntensityEvents interface it implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxCIntensityEventMulticaster : ControlPanel._IIntensityEvents
    {
        private AxCIntensity parent;
        
        public AxCIntensityEventMulticaster(AxCIntensity parent)
        {
            this.parent = parent;
        }

        public virtual void OnChange()
        {
            System.EventArgs e = new System.EventArgs();
            // The host control, not this sink, is passed as sender, so handlers see the control
            // they subscribed to.
            this.parent.RaiseOnOnChange(this.parent, e);
        }
    }
}
