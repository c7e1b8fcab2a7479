/*
 * Wraps a COM list-box-pair control for Windows Forms via AxHost. AttachInterfaces stores the
 * ControlPanel.IListBoxPair interface in ocx. HWND, IncludedItems and AddItem throw
 * InvalidActiveXStateException until ocx is set, and then pass the call on to it. CreateSink
 * connects an AxCListBoxPairEventMulticaster to the control's event interface, and that sink
 * relays each COM OnChange to the managed OnChange event.
 */
namespace BriteMex.Plugin.Immittance.AxControlPanel
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    
    
	/// <summary>
	///AxControlPanel控件适配器类,用于在Appconstruct开发环境下加载CListBoxPair 控件
	/// </summary>
    [ClsidAttribute("{1d31a85e-5ee4-45e1-95d7-fc5acdbd955b}")]
    [DefaultEvent("OnChange")]
    [DesignTimeVisible(true)]
    public class AxCListBoxPair : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds, and all forwarding members check it first.
        /// </summary>
        private ControlPanel.IListBoxPair ocx;
        private AxCListBoxPairEventMulticaster eventMulticaster;
        /// <summary>
        /// Kept so DetachSink can disconnect the sink that CreateSink registered. It is null if
        /// that registration failed.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        public AxCListBoxPair() : 
                base("1d31a85e-5ee4-45e1-95d7-fc5acdbd955b")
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
        /// Read-only, and returned as an untyped System.Array straight from the COM control. The
        /// element type is whatever the control supplies.
        /// </summary>
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1745027073)]
        public virtual System.Array IncludedItems
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("IncludedItems")), System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                
                return ocx.IncludedItems;
            }
        }
        
        public event System.EventHandler OnChange;
        
        /// <summary>
        /// Passes the caption, the value and the initial included flag to the COM control
        /// unchanged.
        /// </summary>
        public virtual void AddItem(string bstrCaption, int lValue, bool vbIncluded)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(((string)("AddItem")), System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
			
            ocx.AddItem(bstrCaption, lValue, vbIncluded);
        }
        
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxCListBoxPairEventMulticaster(this);
                // Any exception here is discarded, which leaves no sink attached, so OnChange
                // never fires.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(ControlPanel._IListBoxPairEvents));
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
                // A failed cast is swallowed and ocx stays null, so every later call throws
                // InvalidActiveXStateException.
                this.ocx = ((ControlPanel.IListBoxPair)(this.GetOcx()));
            }
            catch (System.Exception e)
            {
            }
        }
        
        /// <summary>
        /// Invoked only from the multicaster. It does nothing when no handler is subscribed.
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
    /// COM event sink for one AxCListBoxPair. It passes the host, not itself, as sender.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxCListBoxPairEventMulticaster : ControlPanel._IListBoxPairEvents
    {
        private AxCListBoxPair parent;
        
        public AxCListBoxPairEventMulticaster(AxCListBoxPair parent)
        {
            this.parent = parent;
        }

        public virtual void OnChange()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnChange(this.parent, e);
        }
    }
}
