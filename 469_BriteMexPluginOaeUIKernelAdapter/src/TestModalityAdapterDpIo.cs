namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Windows.Forms;
    using BriteMex.Data.Common;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.Se;
    using BriteMex.Plugin.Oae.UI.DpIo;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.WcfUtility;

    /// <summary>
    /// Handles User Interface events and actions
    /// for a DpIo test module.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(PluginAdapter), "Resources.nav_DpIo_16x16.png"),
     PluginMeta(typeof(Resources.Resources), "dpio", "dpiott", null, "")]
    [CLSCompliant(false)]
    public class TestModalityAdapterDpIo : TestModalityAdapter
    {
        /// <summary>
        /// Built on first use of Process, so a page that is never shown never creates a DpIoProcess
        /// or registers its ear-change handler.
        /// </summary>
        private Lazy<DpIoProcess> dpIoProcess;
        private readonly DpIoViewOptions dpIoViewOptions;
        private readonly DpIoMeasurementOptions dpIoMeasurementOptions;

        /// <summary>
        /// Creates a new <see cref="TestModalityAdapterDpIo"/> object.
        /// </summary>
        public TestModalityAdapterDpIo()
        {
            try
            {
                // Only the factory is stored here; CreateDpIoProcess runs inside the Lazy, so any
                // failure in it surfaces at the first Process read, outside this try block.
                dpIoProcess = new Lazy<DpIoProcess>(() => CreateDpIoProcess());

                {
                    // Client specific filtering of the View Options page:
                    const ClientType clientType = ClientType.Plugin;
                    // Both option objects use the same client type, so the View Options and
                    // Measurement Setup pages are filtered for the same client.
                    dpIoViewOptions = new DpIoViewOptions(KernelConfiguration, clientType, null);

                    // Client specific filtering of the Measurement Setup page:
                    dpIoMeasurementOptions = new DpIoMeasurementOptions(KernelConfiguration, clientType, null);
                }
            }
            catch (Exception ex)
            {
                // The exception is shown, not rethrown, so the adapter still gets built; fields
                // assigned after the failing step stay null and the option properties will then
                // fail on access.
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Creates a new DpIo Process.
        /// </summary>
        /// <returns>DpIoProcess</returns>
        private DpIoProcess CreateDpIoProcess()
        {
            var p = new DpIoProcess();
            // Handlers are attached before the instance is handed back, so every DpIoProcess the
            // Lazy produces is already wired up.
            AddEventListeners(p);
            return p;
        }

        /// <summary>
        /// Registers callback handlers with an <see cref="IKernelUi"/> object.
        /// </summary>
        /// <param name="process">An object that processes UI related events.
        /// The reference must not be <c>null</c>.</param>
        private void AddEventListeners(IKernelUi process)
        {
            // Each call adds one more subscription; this runs once per process because the Lazy
            // calls its factory once.
            process.KernelUpdateMeasurementEar += process_KernelUpdateMeasurementEar;
        }

        /// <summary>
        /// Unregisters callback handlers with an <see cref="IKernelUi"/> object.
        /// </summary>
        /// <param name="process">An object that processes UI related events.
        /// The reference must not be <c>null</c>.</param>
        private void RemoveEventListeners(IKernelUi process)
        {
            // Must receive the same instance AddEventListeners was given; removing from a
            // different instance leaves the original handler attached.
            process.KernelUpdateMeasurementEar -= process_KernelUpdateMeasurementEar;
        }

        /// <summary>
        /// Main object used by the KernelUI to handle UI input
        /// from the GUI.
        /// May not be <c>null</c>.
        /// </summary>
        protected override IKernelUi Process
        {
            get
            {
                // Null only if the constructor failed before the Lazy was assigned; callers that
                // dereference Process then get a NullReferenceException.
                if (dpIoProcess == null)
                    return null;
                // The first read here creates the process and registers its listeners.
                return dpIoProcess.Value;
            }
        }

        /// <summary>
        /// The root menu with its submenus.
        /// </summary>
        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                // A new Forms menu is converted on every read, so callers should read it once and
                // keep it rather than compare instances.
                return GuiTools.MenuConverter.CreateFormsMenu(this.Process.Menu);
            }
        }

        /// <summary>
        /// Toolbar.
        /// </summary>
        public override ToolStrip ToolBar
        {
            get
            {
                // A new ToolStrip is converted on every read, as with Menu.
                return GuiTools.ToolbarConverter.CreateToolBar(this.Process.ToolBar);
            }
        }

        /// <summary>
        /// View options.
        /// </summary>
        public override object ViewOptions
        {
            get
            {
                // The remote copy is merged into the local object before returning, so the page
                // always shows current remote values, and the same instance is returned on every
                // call.
                RefreshOption(dpIoViewOptions.GetRemoteProperty<DpIoViewOptions>(ConfigurationId.DpIoViewOptions, 0), dpIoViewOptions);
                return dpIoViewOptions;
            }
            set
            {
                // Values of any other type are ignored without error.
                if (value is DpIoViewOptions)
                    dpIoViewOptions.SetRemoteProperty(value, ConfigurationId.DpIoViewOptions);
            }
        }

        /// <summary>
        /// Measurement options.
        /// </summary>
        public override object MeasurementSettings
        {
            get
            {
                // As with ViewOptions, the remote settings are merged into the one local instance
                // before it is returned.
                RefreshOption(dpIoMeasurementOptions.GetRemoteProperty<DpIoMeasurementOptions>(ConfigurationId.DpIoMeasuremenOptions, 0), dpIoMeasurementOptions);
                return dpIoMeasurementOptions;
            }
            set
            {
                // Values of any other type are ignored without error.
                if (value is DpIoMeasurementOptions)
                    dpIoMeasurementOptions.SetRemoteProperty(value, ConfigurationId.DpIoMeasuremenOptions);
            }
        }

        /// <summary>
        /// Handles the Help event for the DpIo page.
        /// </summary>
        protected override void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The view and the control panel open the same help keyword.
            BriteMex.Utility.HelpLogger.ShowHelp(ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, Plugin.Oae.Common.Types.HelpInfo.strHelpKeywordDpIOView, hlpevent);
        }

        /// <summary>
        /// Handles the Help event for the DpIo page.
        /// </summary>
        protected override void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, Plugin.Oae.Common.Types.HelpInfo.strHelpKeywordDpIOView, hlpevent);
        }

        /// <summary>
        /// Called by the Container in preparation to releasing
        /// resources.
        /// </summary>
        public override void Dispose()
        {
            // Checking IsValueCreated keeps Dispose from creating a process just to unsubscribe
            // from it.
            if (dpIoProcess != null && dpIoProcess.IsValueCreated)
                RemoveEventListeners(dpIoProcess.Value);
            base.Dispose();
        }
    }
}
