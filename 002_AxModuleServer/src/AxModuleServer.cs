/*
 * Puts a COM control on a Windows Forms surface through AxHost and gives it typed properties and
 * .NET events. AxHost calls AttachInterfaces, which casts the created control to IModuleServer and
 * keeps it in ocx. Every property then reads or writes through Ocx, which refuses while ocx is
 * null. CreateSink connects an AxModuleServerEventMulticaster to the control's DModuleServerEvents
 * source, and the multicaster calls the internal RaiseOn methods, which pass each callback on to
 * the matching public event; DetachSink ends that connection. Failures in these three hooks are
 * only written to debug output, so the host keeps running with ocx or cookie left unset.
 */
namespace AxModuleServer
{
    /// <summary>
    /// Hosts the module-server control through AxHost: its properties are read from the control's
    /// interface, and its events come in through AxModuleServerEventMulticaster.
    /// </summary>
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    [System.Windows.Forms.AxHost.ClsidAttribute("{9b2d3a40-5e1c-11d2-8f2b-0060b0c4f2a1}")]
    public class AxModuleServer : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Typed view of the control, set only by AttachInterfaces. It stays null until then, or if
        /// the cast fails, and meanwhile Ocx throws on every property access.
        /// </summary>
        private global::ModuleServer.IModuleServer ocx;

        /// <summary>
        /// Sink object built by CreateSink with this host, so that the control's callbacks can
        /// reach the RaiseOn methods.
        /// </summary>
        private AxModuleServerEventMulticaster eventMulticaster;

        /// <summary>
        /// Link between the control's event source and the sink. DetachSink disconnects through it,
        /// and it stays null if CreateSink failed.
        /// </summary>
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// The CLSID string given to the base is the same one as in the ClsidAttribute; AxHost uses
        /// it to create the COM control.
        /// </summary>
        public AxModuleServer() :
                base("9b2d3a40-5e1c-11d2-8f2b-0060b0c4f2a1")
        {
        }

        /// <summary>
        /// No value is cached here: each get and set goes to the control on every call, and
        /// ModuleAlias is the only property that can be set.
        /// </summary>
        public virtual int ModuleAlias
        {
            get { return Ocx("ModuleAlias").ModuleAlias; }
            set { Ocx("ModuleAlias").ModuleAlias = value; }
        }

        public virtual int VersionMS
        {
            get { return Ocx("VersionMS").VersionMS; }
        }

        public virtual int VersionLS
        {
            get { return Ocx("VersionLS").VersionLS; }
        }

        public virtual string CurrentUser
        {
            get { return Ocx("CurrentUser").CurrentUser; }
        }

        public virtual global::ModuleServer.IClient CurrentClient
        {
            get { return Ocx("CurrentClient").CurrentClient; }
        }

        public virtual global::ModuleServer.Session CurrentSession
        {
            get { return Ocx("CurrentSession").CurrentSession; }
        }

        /// <summary>
        /// Throws InvalidActiveXStateException while the control has not been created.
        /// </summary>
        private global::ModuleServer.IModuleServer Ocx(string propertyName)
        {
            // The exception always reports PropertyGet, even when the ModuleAlias setter is the
            // caller.
            if (this.ocx == null)
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException(propertyName, System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx;
        }
        /// <summary>
        /// Events whose handlers use the DModuleServerEvents_ delegate types carry an
        /// event-argument object from the control; the ones typed as EventHandler carry only
        /// EventArgs.
        /// </summary>
        public event DModuleServerEvents_ActionAddedEventHandler ActionAdded;
        public event System.EventHandler ActionCategoriesUpdated;
        public event DModuleServerEvents_ActionRemovedEventHandler ActionRemoved;
        public event DModuleServerEvents_ActionRestoredEventHandler ActionRestored;
        public event DModuleServerEvents_ActionUpdatedEventHandler ActionUpdated;
        public event System.EventHandler ClientUpdated;
        public event DModuleServerEvents_LanguageChangedEventHandler LanguageChanged;
        public event System.EventHandler ManufacturersUpdated;
        public event System.EventHandler ModuleFilterChanged;
        public event System.EventHandler ProductAdded;
        public event System.EventHandler ProductFilterChanged;
        public event System.EventHandler ProductPurged;
        public event System.EventHandler ProductRemoved;
        public event System.EventHandler ProductRestored;
        public event System.EventHandler ProductUpdated;
        public event DModuleServerEvents_SafeToCloseEventHandler SafeToClose;
        public event DModuleServerEvents_SessionAddedEventHandler SessionAdded;
        public event System.EventHandler SessionFilterChanged;
        public event DModuleServerEvents_SessionRemovedEventHandler SessionRemoved;
        public event System.EventHandler UserUpdated;

        protected override void CreateSink()
        {
            try
            {
                // The multicaster gets this host so that, when the control fires an event, it can
                // call the matching RaiseOn method.
                this.eventMulticaster = new AxModuleServerEventMulticaster(this);
                // typeof(DModuleServerEvents) picks which of the control's event interfaces the
                // sink is joined to. This uses ocx, so it depends on AttachInterfaces having
                // succeeded; if connecting fails, the error is only logged and none of the events
                // are ever raised.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(global::ModuleServer.DModuleServerEvents));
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
                // If CreateSink failed, cookie is null and this line throws
                // NullReferenceException, which the catch below turns into a debug message.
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
                // GetOcx gives the underlying COM object. If it does not implement IModuleServer,
                // the cast throws, the error is logged and ocx stays null, so every property
                // afterwards throws InvalidActiveXStateException.
                this.ocx = ((global::ModuleServer.IModuleServer)(this.GetOcx()));
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(("Unable to create typed wrapper, error = " + ex.Message));
            }
        }

        /// <summary>
        /// Every RaiseOn method follows one pattern: it checks the event for subscribers, so
        /// nothing is invoked when none are attached. It also passes on the sender and arguments it
        /// got from the multicaster unchanged, rather than using this host as the sender.
        /// </summary>
        internal void RaiseOnActionAdded(object sender, DModuleServerEvents_ActionAddedEvent e)
        {
            if (this.ActionAdded != null)
            {
                this.ActionAdded(sender, e);
            }
        }

        internal void RaiseOnActionCategoriesUpdated(object sender, System.EventArgs e)
        {
            if (this.ActionCategoriesUpdated != null)
            {
                this.ActionCategoriesUpdated(sender, e);
            }
        }

        internal void RaiseOnActionRemoved(object sender, DModuleServerEvents_ActionRemovedEvent e)
        {
            if (this.ActionRemoved != null)
            {
                this.ActionRemoved(sender, e);
            }
        }

        internal void RaiseOnActionRestored(object sender, DModuleServerEvents_ActionRestoredEvent e)
        {
            if (this.ActionRestored != null)
            {
                this.ActionRestored(sender, e);
            }
        }

        internal void RaiseOnActionUpdated(object sender, DModuleServerEvents_ActionUpdatedEvent e)
        {
            if (this.ActionUpdated != null)
            {
                this.ActionUpdated(sender, e);
            }
        }

        internal void RaiseOnClientUpdated(object sender, System.EventArgs e)
        {
            if (this.ClientUpdated != null)
            {
                this.ClientUpdated(sender, e);
            }
        }

        internal void RaiseOnLanguageChanged(object sender, DModuleServerEvents_LanguageChangedEvent e)
        {
            if (this.LanguageChanged != null)
            {
                this.LanguageChanged(sender, e);
            }
        }

        internal void RaiseOnManufacturersUpdated(object sender, System.EventArgs e)
        {
            if (this.ManufacturersUpdated != null)
            {
                this.ManufacturersUpdated(sender, e);
            }
        }

        internal void RaiseOnModuleFilterChanged(object sender, System.EventArgs e)
        {
            if (this.ModuleFilterChanged != null)
            {
                this.ModuleFilterChanged(sender, e);
            }
        }

        internal void RaiseOnProductAdded(object sender, System.EventArgs e)
        {
            if (this.ProductAdded != null)
            {
                this.ProductAdded(sender, e);
            }
        }

        internal void RaiseOnProductFilterChanged(object sender, System.EventArgs e)
        {
            if (this.ProductFilterChanged != null)
            {
                this.ProductFilterChanged(sender, e);
            }
        }

        internal void RaiseOnProductPurged(object sender, System.EventArgs e)
        {
            if (this.ProductPurged != null)
            {
                this.ProductPurged(sender, e);
            }
        }

        internal void RaiseOnProductRemoved(object sender, System.EventArgs e)
        {
            if (this.ProductRemoved != null)
            {
                this.ProductRemoved(sender, e);
            }
        }

        internal void RaiseOnProductRestored(object sender, System.EventArgs e)
        {
            if (this.ProductRestored != null)
            {
                this.ProductRestored(sender, e);
            }
        }

        internal void RaiseOnProductUpdated(object sender, System.EventArgs e)
        {
            if (this.ProductUpdated != null)
            {
                this.ProductUpdated(sender, e);
            }
        }

        /// <summary>
        /// SafeToClose handlers receive the very DModuleServerEvents_SafeToCloseEvent object the
        /// multicaster passed in, so any value they set lands on that object.
        /// </summary>
        internal void RaiseOnSafeToClose(object sender, DModuleServerEvents_SafeToCloseEvent e)
        {
            if (this.SafeToClose != null)
            {
                this.SafeToClose(sender, e);
            }
        }

        internal void RaiseOnSessionAdded(object sender, DModuleServerEvents_SessionAddedEvent e)
        {
            if (this.SessionAdded != null)
            {
                this.SessionAdded(sender, e);
            }
        }

        internal void RaiseOnSessionFilterChanged(object sender, System.EventArgs e)
        {
            if (this.SessionFilterChanged != null)
            {
                this.SessionFilterChanged(sender, e);
            }
        }

        internal void RaiseOnSessionRemoved(object sender, DModuleServerEvents_SessionRemovedEvent e)
        {
            if (this.SessionRemoved != null)
            {
                this.SessionRemoved(sender, e);
            }
        }

        internal void RaiseOnUserUpdated(object sender, System.EventArgs e)
        {
            if (this.UserUpdated != null)
            {
                this.UserUpdated(sender, e);
            }
        }
    }
}
