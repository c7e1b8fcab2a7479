/*
 * DP-OAE test modality. It builds its DpOaeProcess lazily on first access to Process and sends
 * that process's ear-change event to the base handler. View and measurement option objects are
 * created against the base KernelConfiguration. Reading ViewOptions or MeasurementSettings first
 * refreshes the local object from its remote copy, and setting them pushes a matching object to
 * the remote side. Dispose detaches the ear handler before the base disposes the process and the
 * configuration.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    using BriteMex.Data.Oae.DpCommon;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.UI.DpOae;
    using BriteMex.Plugin.Oae.UI.KernelAdapter.Resources;

    [ToolboxBitmap(typeof(PluginAdapter), "Resources.nav_DpOae_16x16.png")]
    [PluginMeta(
        typeof(KernelAdapter.Resources.Resources), "dpoae", "dpoaett"
        )]
    [CLSCompliant(false)]
    public class TestModalityAdapterDpOae : TestModalityAdapter
    {
        private Lazy<DpOaeProcess> dpOaeProcess;

        private DpOaeViewOptions dpOaeViewOptions;
        private DpOaeMeasurementOptions dpOaeMeasurementOptions;

        public TestModalityAdapterDpOae()
            : base()
        {
            // Any setup exception is shown in a dialog and then swallowed, so the adapter is still
            // constructed, possibly with some of these fields null.
            try
            {
                // Lazy<T> built from a factory uses ExecutionAndPublication mode by default, so
                // the process and its event subscription are created only once, even under
                // concurrent access.
                dpOaeProcess = new Lazy<DpOaeProcess>(() =>
                {
                    return CreateDpOaeProcess();
                });

                dpOaeViewOptions = new DpOaeViewOptions(KernelConfiguration, ClientType.Plugin, null);
                dpOaeMeasurementOptions = new DpOaeMeasurementOptions(KernelConfiguration, ClientType.Plugin, null, new ValueEditorDispatcher());
            }
            catch (Exception ex)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        private DpOaeProcess CreateDpOaeProcess()
        {
            DpOaeProcess process = new DpOaeProcess();
            AddEventListeners(process);

            return process;
        }

        private void AddEventListeners(DpOaeProcess process)
        {
            process.KernelUpdateMeasurementEar += new EventHandler<EventArgs<EarStates>>(process_KernelUpdateMeasurementEar);
        }

        private void RemoveEventListeners(DpOaeProcess process)
        {
            process.KernelUpdateMeasurementEar -= new EventHandler<EventArgs<EarStates>>(process_KernelUpdateMeasurementEar);
        }

        protected override BriteMex.Plugin.Oae.UI.UiCommon.IKernelUi Process
        {
            get
            {
                // This is null while the base constructor runs, because dpOaeProcess is assigned
                // only in this class's constructor.
                if (dpOaeProcess == null)
                {
                    return null;
                }

                return dpOaeProcess.Value;
            }
        }

        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                // Converts the process menu into a Windows Forms menu each time the property is
                // read.
                return BriteMex.GuiTools.MenuConverter.CreateFormsMenu(Process.Menu);
            }
        }

        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get
            {
                return BriteMex.GuiTools.ToolbarConverter.CreateToolBar(Process.ToolBar);
            }
        }

        public override object ViewOptions
        {
            get
            {
                // Fetches the remote DpOaeViewOptions for index 0 and copies it into the local
                // object through RefreshOption before returning the local instance.
                RefreshOption(dpOaeViewOptions.GetRemoteProperty<DpOaeViewOptions>(ConfigurationId.DpOaeViewOptions, 0), dpOaeViewOptions);
                return dpOaeViewOptions;
            }
            set
            {
                // Values of any other type are ignored without error.
                if (value is DpOaeViewOptions)
                {
                    dpOaeViewOptions.SetRemoteProperty(value, ConfigurationId.DpOaeViewOptions);
                }
            }
        }

        public override object MeasurementSettings
        {
            get
            {
                // Follows the same refresh pattern as ViewOptions, keyed by
                // ConfigurationId.DpOaeMeasuremenOptions.
                RefreshOption(dpOaeMeasurementOptions.GetRemoteProperty<DpOaeMeasurementOptions>(ConfigurationId.DpOaeMeasuremenOptions, 0), dpOaeMeasurementOptions);
                return dpOaeMeasurementOptions;
            }
            set
            {
                if (value is DpOaeMeasurementOptions)
                {
                    dpOaeMeasurementOptions.SetRemoteProperty(value, ConfigurationId.DpOaeMeasuremenOptions);
                }
            }
        }

        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, BriteMex.Plugin.Oae.Common.Types.HelpInfo.strHelpKeywordDpOaeView, hlpevent);
        }
        /// <summary>
        /// Uses the same DP-OAE view help keyword as the form view handler.
        /// </summary>
        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, BriteMex.Plugin.Oae.Common.Types.HelpInfo.strHelpKeywordDpOaeView, hlpevent);
        }

        public override void Dispose()
        {
            // IsValueCreated is checked so that a process never created is not built just to
            // remove its handler.
            if (dpOaeProcess != null && dpOaeProcess.IsValueCreated)
            {
                RemoveEventListeners(dpOaeProcess.Value);
            }
            base.Dispose();
        }
    }
}
