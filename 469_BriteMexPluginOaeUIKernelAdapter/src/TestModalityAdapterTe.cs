namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.Te;
    using BriteMex.Diagnostics;
    using BriteMex.GuiTools;
    using BriteMex.Utility;
    using System;
    using System.Drawing;
    using SWF = System.Windows.Forms;

    /// <summary>
    /// The TE (transient evoked OAE) test modality: the kernel's host of the TE screen, as the SE,
    /// DP-gram and DP-I/O adapters are of theirs.
    /// </summary>
    [ToolboxBitmap(typeof(PluginAdapter), "Resources.nav_TeOae_16x16.png")]
    [PluginMeta(typeof(Resources.Resources), "teoae", "teoaett")]
    [CLSCompliant(false)]
    public class TestModalityAdapterTe : TestModalityAdapter
    {
        /// <summary>
        /// The process is built on first use, so its event listener is only attached once Process
        /// is read.
        /// </summary>
        private Lazy<TeProcess> teProcess;

        private TeViewOptions teViewOptions;
        private TeMeasurementOptions teMeasurementOptions;

        public TestModalityAdapterTe()
        {
            try
            {
                teProcess = new Lazy<TeProcess>(() => CreateTeProcess());
                this.teViewOptions = new TeViewOptions(this.KernelConfiguration, ClientType.Plugin, null);
                this.teMeasurementOptions = new TeMeasurementOptions(this.KernelConfiguration, ClientType.Plugin, null, new ValueEditorDispatcher());
            }
            catch (Exception exception)
            {
                // A construction failure is shown to the user rather than thrown, which can leave
                // the option fields null.
                ExceptionHandler.ShowExceptionDialog(exception);
            }
        }

        private TeProcess CreateTeProcess()
        {
            var process = new TeProcess();
            AddEventListeners(process);
            return process;
        }

        private void AddEventListeners(TeProcess process)
        {
            process.KernelUpdateMeasurementEar += new EventHandler<EventArgs<EarStates>>(process_KernelUpdateMeasurementEar);
        }

        private void RemoveEventListeners(TeProcess process)
        {
            process.KernelUpdateMeasurementEar -= new EventHandler<EventArgs<EarStates>>(process_KernelUpdateMeasurementEar);
        }

        protected override BriteMex.Plugin.Oae.UI.UiCommon.IKernelUi Process
        {
            // Reading Process forces the lazy creation, and with it the event subscription.
            get { return this.teProcess != null ? this.teProcess.Value : null; }
        }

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
                // The local options are refreshed from the remote copy on every read.
                this.RefreshOption(this.teViewOptions.GetRemoteProperty<TeViewOptions>(ConfigurationId.TeViewOptions, 0), this.teViewOptions);
                return this.teViewOptions;
            }
            set
            {
                if (value is TeViewOptions)
                {
                    this.teViewOptions.SetRemoteProperty(value, ConfigurationId.TeViewOptions);
                }
            }
        }

        public override object MeasurementSettings
        {
            get
            {
                this.RefreshOption(this.teMeasurementOptions.GetRemoteProperty<TeMeasurementOptions>(ConfigurationId.TeMeasuremenOptions, 0), this.teMeasurementOptions);
                return this.teMeasurementOptions;
            }
            set
            {
                if (value is TeMeasurementOptions)
                {
                    this.teMeasurementOptions.SetRemoteProperty(value, ConfigurationId.TeMeasuremenOptions);
                }
            }
        }

        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordTEOAEView, hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordTEOAEView, hlpevent);
        }

        public override void Dispose()
        {
            if (this.teProcess != null && this.teProcess.IsValueCreated) RemoveEventListeners(this.teProcess.Value);
            base.Dispose();
        }
    }
}
