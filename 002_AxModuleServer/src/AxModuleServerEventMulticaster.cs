/*
 * Relays callbacks from a COM module server to the .NET events of its wrapping control. Each
 * method of the DModuleServerEvents interface wraps its arguments in an event-args object and
 * passes it to the matching Raise method on the parent control. The parent is passed as sender, so
 * handlers see the control rather than this relay. SafeToClose also copies back the values that
 * handlers changed.
 */
namespace AxModuleServer
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    /// <summary>
    /// With ClassInterfaceType.None, COM callers get no class interface and reach this object only
    /// through the event interface it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxModuleServerEventMulticaster : ModuleServer.DModuleServerEvents
    {
        /// <summary>
        /// The control whose events are raised. It is set once in the constructor and used by every
        /// callback, so it must not be null when the server starts calling.
        /// </summary>
        private AxModuleServer parent;
        public AxModuleServerEventMulticaster(AxModuleServer parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Callbacks that carry no data pass a fresh, empty System.EventArgs to the parent.
        /// </summary>
        public virtual void SessionFilterChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnSessionFilterChanged((object) parent, e);
        }
        public virtual void SessionAdded(int sessionIndex)
        {
            // The session index goes into the args object unchanged. This relay does no range
            // checks, so handlers get whatever index the server sent.
            DModuleServerEvents_SessionAddedEvent e = new DModuleServerEvents_SessionAddedEvent(sessionIndex);
            parent.RaiseOnSessionAdded((object) parent, e);
        }
        public virtual void ActionAdded(int sessionIndex, int actionIndex)
        {
            // Action callbacks carry both indexes in the order (sessionIndex, actionIndex). For
            // example, a call of (2, 5) reaches handlers with those two values.
            DModuleServerEvents_ActionAddedEvent e = new DModuleServerEvents_ActionAddedEvent(sessionIndex, actionIndex);
            parent.RaiseOnActionAdded((object) parent, e);
        }
        public virtual void ActionRemoved(int sessionIndex, int actionIndex)
        {
            DModuleServerEvents_ActionRemovedEvent e = new DModuleServerEvents_ActionRemovedEvent(sessionIndex, actionIndex);
            parent.RaiseOnActionRemoved((object) parent, e);
        }
        public virtual void ActionRestored(int sessionIndex, int actionIndex)
        {
            DModuleServerEvents_ActionRestoredEvent e = new DModuleServerEvents_ActionRestoredEvent(sessionIndex, actionIndex);
            parent.RaiseOnActionRestored((object) parent, e);
        }
        public virtual void ActionUpdated(int sessionIndex, int actionIndex)
        {
            DModuleServerEvents_ActionUpdatedEvent e = new DModuleServerEvents_ActionUpdatedEvent(sessionIndex, actionIndex);
            parent.RaiseOnActionUpdated((object) parent, e);
        }
        public virtual void SessionRemoved(int sessionIndex)
        {
            DModuleServerEvents_SessionRemovedEvent e = new DModuleServerEvents_SessionRemovedEvent(sessionIndex);
            parent.RaiseOnSessionRemoved((object) parent, e);
        }
        public virtual void LanguageChanged(int lID)
        {
            // The lID value is forwarded as-is, without being translated to any other form.
            DModuleServerEvents_LanguageChangedEvent e = new DModuleServerEvents_LanguageChangedEvent(lID);
            parent.RaiseOnLanguageChanged((object) parent, e);
        }
        public virtual void ModuleFilterChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnModuleFilterChanged((object) parent, e);
        }
        public virtual void ProductFilterChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductFilterChanged((object) parent, e);
        }
        public virtual void UserUpdated()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnUserUpdated((object) parent, e);
        }
        public virtual void ClientUpdated()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnClientUpdated((object) parent, e);
        }
        public virtual void ManufacturersUpdated()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnManufacturersUpdated((object) parent, e);
        }
        public virtual void ActionCategoriesUpdated()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnActionCategoriesUpdated((object) parent, e);
        }
        public virtual void ProductAdded()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductAdded((object) parent, e);
        }
        public virtual void ProductUpdated()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductUpdated((object) parent, e);
        }
        public virtual void ProductRestored()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductRestored((object) parent, e);
        }
        public virtual void ProductRemoved()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductRemoved((object) parent, e);
        }
        public virtual void ProductPurged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnProductPurged((object) parent, e);
        }
        /// <summary>
        /// This is the one callback with ref parameters, so the server can read back the handlers'
        /// answer.
        /// </summary>
        public virtual void SafeToClose(ref short result, ref short userInformed)
        {
            // The server's incoming values seed the args object. If no handler changes them, the
            // server gets them back unchanged.
            DModuleServerEvents_SafeToCloseEvent e = new DModuleServerEvents_SafeToCloseEvent(result, userInformed);
            parent.RaiseOnSafeToClose((object) parent, e);
            // This write-back runs after all handlers return. Without it, changes that handlers
            // make to e.result or e.userInformed would never reach the COM caller.
            result = e.result;
            userInformed = e.userInformed;
        }
    }
}
