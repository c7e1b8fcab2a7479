namespace BriteMex.Kernel.Logic.Service
{
    using System.Windows.Forms;

    using Jalvetro.Framework.DI.Interface.Register;

    using ValdaVan.Modules.Common.GuiSyncContext.Interface;

    /// <summary>
    /// Windows implementation of <see cref="ISyncObject"/>
    /// </summary>
    [RegisterType(typeof(ISyncObject))]
    public class WinFormSyncObject : ISyncObject, IGlobalSingletonDependency
    {
        /// <summary>
        /// WindowsFormsSynchronizationContext posts to the thread it was created on, so this object
        /// must first be built on the GUI thread.
        /// </summary>
        private System.Threading.SynchronizationContext _context;

        /// <summary>
        /// Gets the synchronization context to use for the GUI thread.
        /// </summary>
        /// <value>
        /// The synchronization context.
        /// </value>
        public System.Threading.SynchronizationContext SynchronizationContext
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WinFormSyncObject"/> class.
        /// </summary>
        public WinFormSyncObject()
        {
            // Created once per instance; as a global singleton, every caller shares this context.
            _context = new WindowsFormsSynchronizationContext();
        }
    }
}
