/*
 * Defines argument classes and matching handler delegates for module server notifications about
 * sessions, actions, language changes and close checks. Each argument class only copies its
 * constructor parameters into public fields, with no validation or derived values. A handler
 * receives an object sender plus one of these objects, so whatever raises an event chooses the
 * values and the handler reads them from the fields.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using AxHost = System.Windows.Forms.AxHost;

namespace AxModuleServer 
{
    /// <summary>
    /// Holds only the session index; the constructor stores it unchanged, so any int, including
    /// negative values, is accepted.
    /// </summary>
    public class DModuleServerEvents_SessionAddedEvent
    {
        public int sessionIndex;

        public DModuleServerEvents_SessionAddedEvent(int sessionIndex)
        {
            this.sessionIndex = sessionIndex;
        }
    }
    /// <summary>
    /// Pairs a session index with an action index; the removed, restored and updated argument
    /// classes below have the same two fields and are filled the same way.
    /// </summary>
    public class DModuleServerEvents_ActionAddedEvent
    {
        public int sessionIndex;

        public int actionIndex;

        public DModuleServerEvents_ActionAddedEvent(int sessionIndex, int actionIndex)
        {
            this.sessionIndex = sessionIndex;
            this.actionIndex = actionIndex;
        }
    }
    public class DModuleServerEvents_ActionRemovedEvent
    {
        public int sessionIndex;

        public int actionIndex;

        public DModuleServerEvents_ActionRemovedEvent(int sessionIndex, int actionIndex)
        {
            this.sessionIndex = sessionIndex;
            this.actionIndex = actionIndex;
        }
    }
    public class DModuleServerEvents_ActionRestoredEvent
    {
        public int sessionIndex;

        public int actionIndex;

        public DModuleServerEvents_ActionRestoredEvent(int sessionIndex, int actionIndex)
        {
            this.sessionIndex = sessionIndex;
            this.actionIndex = actionIndex;
        }
    }
    public class DModuleServerEvents_ActionUpdatedEvent
    {
        public int sessionIndex;

        public int actionIndex;
        public DModuleServerEvents_ActionUpdatedEvent(int sessionIndex, int actionIndex)
        {
            this.sessionIndex = sessionIndex;
            this.actionIndex = actionIndex;
        }
    }
    public class DModuleServerEvents_SessionRemovedEvent
    {
        public int sessionIndex;
        public DModuleServerEvents_SessionRemovedEvent(int sessionIndex)
        {
            this.sessionIndex = sessionIndex;
        }
    }
    public class DModuleServerEvents_LanguageChangedEvent
    {
        /// <summary>
        /// The value is kept exactly as passed.
        /// </summary>
        public int lID;
        public DModuleServerEvents_LanguageChangedEvent(int lID)
        {
            this.lID = lID;
        }
    }
    public class DModuleServerEvents_SafeToCloseEvent
    {
        /// <summary>
        /// Both fields are public and not readonly, so a handler can overwrite result or
        /// userInformed after construction; they are stored as short rather than bool.
        /// </summary>
        public short result;

        public short userInformed;

        public DModuleServerEvents_SafeToCloseEvent(short result, short userInformed)
        {
            this.result = result;
            this.userInformed = userInformed;
        }
    }
    /// <summary>
    /// Each delegate ties the object sender to exactly one argument class above, so a handler
    /// method must take that specific class as its second parameter.
    /// </summary>
    public delegate void DModuleServerEvents_ActionAddedEventHandler(object sender, DModuleServerEvents_ActionAddedEvent e);
    public delegate void DModuleServerEvents_ActionRemovedEventHandler(object sender, DModuleServerEvents_ActionRemovedEvent e);
    public delegate void DModuleServerEvents_ActionRestoredEventHandler(object sender, DModuleServerEvents_ActionRestoredEvent e);
    public delegate void DModuleServerEvents_ActionUpdatedEventHandler(object sender, DModuleServerEvents_ActionUpdatedEvent e);
    public delegate void DModuleServerEvents_LanguageChangedEventHandler(object sender, DModuleServerEvents_LanguageChangedEvent e);
    public delegate void DModuleServerEvents_SafeToCloseEventHandler(object sender, DModuleServerEvents_SafeToCloseEvent e);
    public delegate void DModuleServerEvents_SessionAddedEventHandler(object sender, DModuleServerEvents_SessionAddedEvent e);
    public delegate void DModuleServerEvents_SessionRemovedEventHandler(object sender, DModuleServerEvents_SessionRemovedEvent e);
} 
