/*
 * Reflex latency test modality for the plugin host. It builds WPF view and control-panel
 * containers whose data contexts are resolved from the DI container, and sends ear changes and
 * activation as commands over the shared messenger. The constructor resolves its services and the
 * general measurement settings, then registers the instance with the plugin. Activating it first
 * sends a command that makes the reflex latency settings model active, then raises the reflex
 * platform event. It keeps no measurement settings or view options of its own.
 */
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    [PluginMeta(typeof(StringResource),
                "LatencyTm",
                "LatencyTmDescription")]
    public sealed class LatencyTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        private ViewContainer _viewContainer;
        private ViewContainer _controlPanelContainer;
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// The general settings object is fetched once from the repository, and EarState reads the
        /// ear from it on every get.
        /// </summary>
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;
        
        public LatencyTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _GeneralMeasurementSettings = (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            // Registration comes last, so the instance handed to the plugin already has its
            // services and settings in place.
            Immittance2Plugin.RegisterTestModality(this);
        }

        public override bool Active
        {
            get => base.Active;
            // The base state is updated first. The command and the platform event follow only when
            // switching on, so deactivating sends nothing.
            set
            {
                base.Active = value;
                if (value)
                {
                    var transactionId = new TransactionId();
                    // Each activation gets a fresh transaction id. The active-settings command is
                    // sent before the platform event is processed.
                    var command = new SetActiveMeasurementSettingsCommand(transactionId, ReflexLatencyMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);
                    _platformClient.Process(PlatformEventId.Reflex);
                }
            }
        }

        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                // The container and its view model are created on the first read, and the same
                // container is returned afterwards.
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<ILatencyVm>();
                    _viewContainer = new ViewContainer { DataContext = viewModel, Name = "LatencyViewContainer" };
                }
                return _viewContainer;
            }
        }

        protected override System.Windows.Controls.UserControl WpfControlPanel
        {
            get
            {
                if (_controlPanelContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<ILatencyControlPanelVm>();
                    _controlPanelContainer = new ViewContainer { DataContext = viewModel, Name = "LatencyControlPanelContainer" };
                }
                return _controlPanelContainer;
            }
        }
        public override System.Windows.Forms.ToolStrip ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    _toolBar = DiContainerClass.Instance.Resolve<IImmittanceToolBar>();
                }
                // Tymp use is switched off on every read, before conversion, so each converted
                // strip is built with it off.
                _toolBar.SetUseTymp(false);
                // Conversion runs on every read. Only the WPF toolbar object is cached.
                return ToolbarConverter.CreateToolBar((System.Windows.Controls.ToolBar)_toolBar);
            }
        }

        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = DiContainerClass.Instance.Resolve<IImmittanceMenu>();
                }
                // Conversion runs on every read here too. Only the WPF menu is cached.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);

            }
        }

        public override EarStates ValidEarStates => EarStates.LeftRight;
        public override EarStates EarState
        {
            get
            {
                // The ear stored in the general settings is mapped to the host's ear enum.
                return EnumConverter.GetKernelEar(_GeneralMeasurementSettings.Ear);
            }
            set
            {
                // The setter does not write to the settings object. It sends a command carrying
                // only the ear entry, mapped back to the immittance enum, so no other general
                // setting is part of the request.
                var transactionId = new TransactionId();
                var values = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value) } };
                var command = new SetGeneralMeasurementSettingsCommand(transactionId, values);
                _messenger.Send(command);
            }
        }
        /// <summary>
        /// Always null, and writes are ignored, because this modality has no measurement settings
        /// to hand out or restore.
        /// </summary>
        public override object MeasurementSettings { get => null; set { } }
        public override object ViewOptions { get => null; set { } }
        /// <summary>
        /// A plain stored flag that this class never reads.
        /// </summary>
        public bool ControlPanelOpen { get; set; }
    }
}
