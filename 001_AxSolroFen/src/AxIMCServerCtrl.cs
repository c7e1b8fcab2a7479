/*
 * Hosts an ActiveX control with a fixed CLSID inside Windows Forms. It forwards two methods to the
 * control's typed COM interface and exposes the control's events as the .NET events ClientCmd and
 * Stop. AxHost calls AttachInterfaces to get that interface and CreateSink to connect an event
 * multicaster through a connection point; DetachSink disconnects it. Until the interface is
 * obtained, both public methods throw InvalidActiveXStateException.
 */
namespace AxSolroFen
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    
    
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    [DefaultEvent("ClientCmd")]
    [System.Windows.Forms.AxHost.ClsidAttribute("{58029d51-0d1b-11d3-9660-00c04f8305ac}")]
    public class AxIMCServerCtrl : System.Windows.Forms.AxHost
    {
        
        /// <summary>
        /// Typed interface to the control; it stays null if the cast in AttachInterfaces fails, so
        /// both public methods then throw.
        /// </summary>
        private SolroFen.IIMCServerCtrl ocx;
        
        private AxIMCServerCtrlEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Connection made in CreateSink; DetachSink disconnects through it.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        
        public AxIMCServerCtrl() : 
                base("58029d51-0d1b-11d3-9660-00c04f8305ac")
        {
        }
        
        public event _IIMCServerCtrlEvents_ClientCmdEventHandler ClientCmd;
        
        public event System.EventHandler Stop;
        
        public virtual void IMCDataReady(object vaCmd)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("IMCDataReady", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.IMCDataReady(vaCmd);
        }
        
        public virtual void SetIMCClient(object pDispIMCClient)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetIMCClient", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetIMCClient(pDispIMCClient);
        }
        
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxIMCServerCtrlEventMulticaster(this);
                // Registers the multicaster as a sink for _IIMCServerCtrlEvents on the control. A
                // failure is only written to debug output, and no events arrive.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(SolroFen._IIMCServerCtrlEvents));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Unable to create sink, error = " + ex.Message));
            }
        }
        
        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null. The resulting exception is caught and
                // logged like any other disconnect error.
                this.cookie.Disconnect();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Unable to detach from sink, error = " + ex.Message));
            }
        }
        
        protected override void AttachInterfaces()
        {
            try
            {
                // The cast throws if the object from GetOcx does not implement IIMCServerCtrl,
                // which leaves ocx null.
                this.ocx = ((SolroFen.IIMCServerCtrl)(this.GetOcx()));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Unable to create typed wrapper, error = " + ex.Message));
            }
        }
        
        internal void RaiseOnClientCmd(object sender, _IIMCServerCtrlEvents_ClientCmdEvent e)
        {
            // Handlers are invoked only when at least one is subscribed.
            if ((this.ClientCmd != null))
            {
                this.ClientCmd(sender, ((_IIMCServerCtrlEvents_ClientCmdEvent)(e)));
            }
        }
        
        internal void RaiseOnStop(object sender, System.EventArgs e)
        {
            if ((this.Stop != null))
            {
                this.Stop(sender, ((System.EventArgs)(e)));
            }
        }
    }
    
    /// <summary>
    /// Holds the data for one ClientCmd event as public fields, each set from the matching
    /// constructor argument.
    /// </summary>
    public class _IIMCServerCtrlEvents_ClientCmdEvent
    {
        
        public int commandID;
        
        public int lParam;
        
        public object pvData;
        
        public int pResult;
        
        public _IIMCServerCtrlEvents_ClientCmdEvent(int commandID, int lParam, object pvData, int pResult)
        {
            this.commandID = commandID;
            this.lParam = lParam;
            this.pvData = pvData;
            this.pResult = pResult;
        }
    }
}
