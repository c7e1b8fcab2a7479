/*
 * Adapts the SE process to the plugin host's test-modality interface. The SeProcess is created
 * lazily on the first read of Process, and its ear-update event is subscribed at that moment.
 * Dispose unsubscribes only if the process was created, so disposing never forces its creation.
 * View and measurement options are kept as cached objects, and each getter refreshes its object
 * from the remote configuration before returning it.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.Se;
    using BriteMex.Diagnostics;
    using BriteMex.GuiTools;
    using BriteMex.Plugin.Oae.UI.KernelAdapter.Resources;
    using BriteMex.Utility;
    using System;
    using System.Drawing;
    using SWF = System.Windows.Forms;

    [ToolboxBitmap(typeof(PluginAdapter), "Resources.nav_SOae_16x16.png")]
    [PluginMeta(typeof(Resources.Resources), "seoae", "seoaett")]
    [CLSCompliant(false)]
    public class TestModalityAdapterSe : TestModalityAdapter 
    {
        private Lazy<SeProcess> seProcess;

        private SeViewOptions seViewOptions;
        private SeMeasurementOptions seMeasurementOptions;

        /// <summary>
        /// Errors are shown in a dialog instead of being thrown, so a failed construction can leave
        /// the options fields null.
        /// </summary>
        public TestModalityAdapterSe()
        {
            try
            {
                seProcess = new Lazy<SeProcess>(() => CreateSeProcess());
                this.seViewOptions = new SeViewOptions(this.KernelConfiguration, ClientType.Plugin, null);
                this.seMeasurementOptions = new SeMeasurementOptions(this.KernelConfiguration, ClientType.Plugin, null, new ValueEditorDispatcher());
            }
            catch (Exception exception)
            {
                ExceptionHandler.ShowExceptionDialog(exception);
            }
        }

        SeProcess CreateSeProcess() 
        {
            var process = new SeProcess();
            AddEventListeners( process );
            return process;
        }


        private void AddEventListeners( SeProcess process )
        {
            process.KernelUpdateMeasurementEar += new EventHandler<EventArgs<EarStates>>( process_KernelUpdateMeasurementEar );
        }

        private void RemoveEventListeners( SeProcess process )
        {
            // Removing a new delegate instance works because delegates with the same target and
            // method compare equal, so this detaches the handler added in AddEventListeners.
            process.KernelUpdateMeasurementEar -= new EventHandler<EventArgs<EarStates>>( process_KernelUpdateMeasurementEar );
        }        

        /// <summary>
        /// The null check covers a constructor that did not assign the Lazy. Otherwise the first
        /// read creates the process and attaches its listener.
        /// </summary>
        protected override BriteMex.Plugin.Oae.UI.UiCommon.IKernelUi Process
        {
            get { return this.seProcess != null ? this.seProcess.Value : null; }
        }
        
        /// <summary>
        /// Builds a new Forms menu from the process menu on every read, which also creates the
        /// process if it does not exist yet.
        /// </summary>
        public override SWF.Menu Menu
        {
            get { return MenuConverter.CreateFormsMenu(Process.Menu); }
        }

        public override SWF.ToolStrip ToolBar
        {
            get { return ToolbarConverter.CreateToolBar(Process.ToolBar); }
        }

        public override object ViewOptions
        {
            get
            {
                // Copies the remote value into the cached object, so every caller receives the
                // same instance holding current values.
                this.RefreshOption(this.seViewOptions.GetRemoteProperty<SeViewOptions>(ConfigurationId.SeViewOptions, 0), this.seViewOptions);
                return this.seViewOptions;
            }
            set
            {
                // Values of any other type, null included, are ignored without an error.
                if (value is SeViewOptions)
                {
                    this.seViewOptions.SetRemoteProperty(value,ConfigurationId.SeViewOptions);
                }
            }
        }

        public override object MeasurementSettings
        {
            get
            {
                this.RefreshOption(this.seMeasurementOptions.GetRemoteProperty<SeMeasurementOptions>(ConfigurationId.SeMeasuremenOptions, 0), this.seMeasurementOptions);
                return this.seMeasurementOptions;
            }
            set
            {
                if (value is SeMeasurementOptions)
                {
                    this.seMeasurementOptions.SetRemoteProperty(value,ConfigurationId.SeMeasuremenOptions);
                }
            }
        }

        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordSOAEView, hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordSOAEView, hlpevent);
        }

        public override void Dispose()
        {
            if (this.seProcess != null && this.seProcess.IsValueCreated) RemoveEventListeners( this.seProcess.Value );
            base.Dispose();
        }
    }

}
