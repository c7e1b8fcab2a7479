/*
 * Base adapter that joins a kernel test-modality host to a plugin UI process, which subclasses
 * supply through the abstract Process property. Its constructor creates a kernel configuration
 * client for the concrete type, shows a dialog for that client's unhandled exceptions, and
 * registers the instance with PluginAdapter. Ear state, key events, active state, views and the
 * control panel are forwarded to Process. Dispose releases the process first and then the
 * configuration.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Windows.Controls;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.Logic.Configuration;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;

    public abstract class TestModalityAdapter : BriteMex.GuiTools.WpfTmBase, ITestModalityEx, IDisposable
    {
        private IKernelConfiguration kernelConfiguration;
        private bool isDisposed;

        /// <summary>
        /// This runs before the derived constructor body, so when the instance is registered,
        /// subclass fields are not yet assigned and Process may still return null.
        /// </summary>
        protected TestModalityAdapter()
            : base()
        {
            kernelConfiguration = CreateKernelConfiguration();
            PluginAdapter.RegisterTestModality(this);
        }

        protected IKernelConfiguration KernelConfiguration
        {
            get
            {
                return kernelConfiguration;
            }
        }

        private IKernelConfiguration CreateKernelConfiguration()
        {
            KernelConfigurationClient configuration = new KernelConfigurationClient(this.GetType());
            AddKernelConfigurationEventListeners(configuration);
            return configuration;
        }

        private void DestroyConfiguration(IKernelConfiguration kernelConfigurationParam)
        {
            RemoveKernelConfigurationEventListeners(kernelConfigurationParam);
            if (kernelConfigurationParam != null)
            {
                kernelConfigurationParam.Dispose();
            }
        }

        /// <summary>
        /// Casts to KernelConfigurationClient, so any other IKernelConfiguration implementation
        /// would throw InvalidCastException; CreateKernelConfiguration only passes that class.
        /// </summary>
        private void AddKernelConfigurationEventListeners(IKernelConfiguration configuration)
        {
            ((KernelConfigurationClient)configuration).UnhandledExceptionOccured += new EventHandler<EventArgs<Exception>>(TestModalityAdapter_UnhandledExceptionOccured);
        }

        private void TestModalityAdapter_UnhandledExceptionOccured(object sender, EventArgs<Exception> e)
        {
            BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(e.Value);
        }

        private void RemoveKernelConfigurationEventListeners(IKernelConfiguration configuration)
        {
        }

        /// <summary>
        /// Sets base.EarState and not EarState, so an ear change reported by the process is not
        /// written back to Process.SelectedEar before the kernel is notified.
        /// </summary>
        protected void process_KernelUpdateMeasurementEar(object sender, EventArgs<EarStates> e)
        {
            base.EarState = e.Value;
            PluginAdapter.KernelAccess.EarStateChanged();
        }

        public override EarStates EarState
        {
            get
            {
                return base.EarState;
            }
            // Only exactly Left or exactly Right changes SelectedEar; the combined Left | Right,
            // or any other value, leaves it as it was.
            set
            {
                base.EarState = value;
                if (value == EarStates.Left)
                {
                    Process.SelectedEar = BriteMex.Plugin.Oae.Common.Types.Ear.Left;
                }
                if (value == EarStates.Right)
                {
                    Process.SelectedEar = BriteMex.Plugin.Oae.Common.Types.Ear.Right;
                }
            }
        }

        /// <summary>
        /// The process sees the key first, and the base handler runs only if the process did not
        /// mark it handled.
        /// </summary>
        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            Process.KeyDown(ref e);
            if (!e.Handled)
            {
                base.KeyDown(ref e);
            }
        }

        public override void KeyUp(ref ExtKeyEventArgs e)
        {
            Process.KeyUp(ref e);
            if (!e.Handled)
            {
                base.KeyUp(ref e);
            }
        }

        public override EarStates ValidEarStates
        {
            get
            {
                return EarStates.Left | EarStates.Right;
            }
        }

        protected override UserControl WpfControlPanel
        {
            get { return Process.ControlPanel; }
        }

        protected override UserControl WpfView
        {
            get { return Process.FormView; }
        }

        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get
            {
                return base.ToolBar;
            }
        }

        public override bool Active
        {
            get
            {
                return Process.Active;
            }
            set
            {
                Process.Active = value;
            }
        }

        protected abstract BriteMex.Plugin.Oae.UI.UiCommon.IKernelUi Process { get; }

        /// <summary>
        /// Initializes target from source while target has no configuration attached; the finally
        /// block attaches kernelConfiguration again even if Initialize throws.
        /// </summary>
        protected void RefreshOption(OaeBaseOptions<ConfigurationId> source, OaeBaseOptions<ConfigurationId> target)
        {
            try
            {
                target.SetConfiguration(null);
                target.Initialize(source, true);
            }
            finally
            {
                target.SetConfiguration(kernelConfiguration);
            }
        }

        /// <summary>
        /// isDisposed is set first, so repeated or reentrant calls do nothing; the process is
        /// disposed before the configuration.
        /// </summary>
        public virtual void Dispose()
        {
            if (!isDisposed)
            {
                isDisposed = true;

                if (Process != null)
                {
                    Process.Dispose();
                }
                DestroyConfiguration(kernelConfiguration);

                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~TestModalityAdapter()
        {
            Dispose();
        }

        #region ITestModalityEx Members
        bool ITestModalityEx.ControlPanelOpen
        {
            get
            {
                return Process.ControlPanelOpen;
            }
            // The setter does nothing while Process is null.
            set
            {
                if (Process != null)
                {
                    Process.ControlPanelOpen = value;
                }
            }
        }

        void ITestModalityEx.Stop()
        {
            Process.Stop();
        }
        #endregion
    }
}
