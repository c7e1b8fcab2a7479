namespace AxGfxGenericContainer
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// This class wraps the raw COM object that implements the ActiveX control and provides
    /// access to its methods and properties.
    /// </summary>
    [DesignTimeVisible(true)]
    [AxHost.Clsid("{476af64b-aad6-4ff1-ac42-f4fba8cddcd1}")]
    public class AxCJalvetroGenericContainer : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces succeeds; every member checks it before forwarding to the
        /// control.
        /// </summary>
        private GfxGenericContainer.IJalvetroGenericContainer ocx;
        private AxCJalvetroGenericContainerEventMulticaster eventMulticaster;
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// The string passed to the base constructor is the same CLSID as the Clsid attribute;
        /// AxHost creates the control from it, so the two must stay equal.
        /// </summary>
        public AxCJalvetroGenericContainer() : base("476af64b-aad6-4ff1-ac42-f4fba8cddcd1")
        {
        }

        /// <summary>
        /// The space between objects that has been placed on the host
        /// </summary>				
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(4)]
        public virtual int SpaceBetweenControls
        {
            get
            {
                // The getter and setter report the member name and access kind so the exception
                // tells which call was made too early.
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SpaceBetweenControls", AxHost.ActiveXInvokeKind.PropertyGet);
                }

                return ocx.SpaceBetweenControls;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SpaceBetweenControls", AxHost.ActiveXInvokeKind.PropertySet);
                }

                ocx.SpaceBetweenControls = value;
            }
        }

        /// <summary>
        /// The default leftmargin
        /// </summary>				
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(6)]
        public virtual int LeftMargin
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LeftMargin", AxHost.ActiveXInvokeKind.PropertyGet);
                }

                return ocx.LeftMargin;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LeftMargin", AxHost.ActiveXInvokeKind.PropertySet);
                }

                ocx.LeftMargin = value;
            }
        }

        /// <summary>
        /// Creates a new control in the container
        /// </summary>
        /// <param name="bstrGUID">GUID of the control to create</param>
        /// <param name="nKey">key to the object</param>
        /// <param name="pIUnknown">pointer to the COM object</param>
        public virtual void CreateControl(string bstrGUID, out int nKey, out object pIUnknown)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CreateControl", AxHost.ActiveXInvokeKind.MethodInvoke);
            }

            // Both out values come from the control: nKey is the handle that RemoveControl,
            // SetControlSelected and SwapControls take later, and pIUnknown is the created COM
            // object.
            ocx.CreateControl(bstrGUID, out nKey, out pIUnknown);

        }

        /// <summary>
        /// Removes a control from the container
        /// </summary>
        /// <param name="nId">Control Key</param>        
        public virtual void RemoveControl(int nId)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RemoveControl", AxHost.ActiveXInvokeKind.MethodInvoke);
            }

            // The key is passed unchecked; how an unknown key is handled is up to the control.
            ocx.RemoveControl(nId);

        }

        /// <summary>
        /// Selects a control in the container
        /// </summary>
        /// <param name="nKey">Control Key</param>
        public virtual void SetControlSelected(int nKey)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetControlSelected", AxHost.ActiveXInvokeKind.MethodInvoke);
            }

            ocx.SetControlSelected(nKey);

        }

        /// <summary>
        /// Swaps control positions
        /// </summary>
        /// <param name="nKey1">Control1 Key</param>
        /// <param name="nKey2">Control2 Key</param>
        public virtual void SwapControls(int nKey1, int nKey2)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SwapControls", AxHost.ActiveXInvokeKind.MethodInvoke);
            }

            // Keys are forwarded as given, so passing the same key twice is left to the control.
            ocx.SwapControls(nKey1, nKey2);

        }

        /// <summary>
        /// Runs after AttachInterfaces, so it relies on ocx already being set.
        /// </summary>
        protected override void CreateSink()
        {
            // Create a new instance of our event multicaster and hook it up
            //
            try
            {
                eventMulticaster = new AxCJalvetroGenericContainerEventMulticaster(this);
                // The cookie subscribes the multicaster to the control's event interface; if this
                // fails it is swallowed, cookie stays null and no events arrive, but the control
                // still works.
                cookie = new AxHost.ConnectionPointCookie(this.ocx, (object)eventMulticaster, typeof(GfxGenericContainer._IJalvetroGenericContainerEvents));
            }
            catch (Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            // Detach our event multicaster implementation from the connection point
            //
            try
            {
                // Disconnect must run before the control is released so the connection point no
                // longer holds the multicaster; a null cookie from a failed CreateSink throws here
                // and is swallowed.
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the wrapper instances that the developer will program against.
        /// </summary>
        protected override void AttachInterfaces()
        {
            // Call QueryInterface on the object to get the appropriate interface
            // we need.
            //
            try
            {
                // A failed cast leaves ocx null, so every property and method below then throws
                // InvalidActiveXStateException instead of a COM error.
                this.ocx = (GfxGenericContainer.IJalvetroGenericContainer)this.GetOcx();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// This class is the sink that is connected to the event interface of the ActiveX control.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxCJalvetroGenericContainerEventMulticaster : GfxGenericContainer._IJalvetroGenericContainerEvents
    {
        /// <summary>
        /// Held so event handlers can raise the wrapper's events on the hosting control.
        /// </summary>
        private AxCJalvetroGenericContainer parent;

        public AxCJalvetroGenericContainerEventMulticaster(AxCJalvetroGenericContainer parent)
        {
            this.parent = parent;
        }
    }
}
