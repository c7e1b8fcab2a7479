/*
 * Plugs a left/right-ear monitoring test into the host. The constructor pulls the messenger,
 * platform client, general settings and device details from the DI container, then registers the
 * instance with Immittance2Plugin. The view, control panel, toolbar and menu are built on first
 * request and cached, and the toolbar and menu are converted from WPF to Windows Forms on every
 * read. Activation and ear changes are not applied locally but sent as commands through the shared
 * messenger, while the ear getter reads the general settings object obtained at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    using System.Windows.Forms;
    using DiContainer;
    using GuiTools;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.ExternalPort.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.Presentation.Interface;
    using IxbeVel.Immittance.TestModel.Interface;
    using SettingsAdapters;
    using Utility;

    [ToolboxBitmap(typeof(MonitoringTm), "res.Immittance2.YRecorder.bmp")]
    [PluginMeta(typeof(StringResource), "MonitoringTm", "MonitoringTmDescription", null, "")]
    public sealed class MonitoringTm : WpfTmBase,
        ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        /// <summary>
        /// Created on the first read of WpfView and reused afterwards, so its view model is
        /// resolved only once per instance.
        /// </summary>
        private ViewContainer _viewContainer;
        private ViewContainer _controlPanelContainer;
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        private readonly ShortcutHandler _shortcutHandler;
        private IDeviceDetails _deviceDetails;
        /// <summary>
        /// Obtained once in the constructor; EarState reads the ear from this object, while its
        /// setter only sends a command.
        /// </summary>
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;

        /// <summary>
        /// Built on the first read or write of ViewOptions; the setter's Initialize call also
        /// forces creation, and later writes reuse this one instance.
        /// </summary>
        private readonly Lazy<Configuration.Monitor.MonitorViewOptions> _viewOptions = new Lazy<Configuration.Monitor.MonitorViewOptions>(() => new Configuration.Monitor.MonitorViewOptions(new SettingsAdapters.MonitorViewOptionsAdapter()));

        public MonitoringTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _shortcutHandler = new ShortcutHandler(_messenger);
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _GeneralMeasurementSettings =
                (IGeneralMeasurementSettings)
                    DiContainerClass.Instance.Resolve<ISettingsRepository>()
                        .GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            var dp = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
            _deviceDetails = dp.DeviceDetails;

            // Registration runs last, after every dependency field has been assigned.
            Immittance2Plugin.RegisterTestModality(this);
        }

        public override bool Active
        {
            get { return base.Active; }
            set
            {
                // The base state is updated first; deactivation (false) stops here and sends
                // nothing.
                base.Active = value;
                if (value == true)
                {
                    // Only on activation: the measurement settings command goes out before the
                    // platform is told that the setup changed.
                    SetActiveMeasurementSettingsCommand cmd = new SetActiveMeasurementSettingsCommand(
                        new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                        ReflexDecayMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(cmd);

                    _platformClient.Process(PlatformEventId.SETUP_CHANGED);
                }
            }
        }

        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    var vm = DiContainerClass.Instance.Resolve<IMonitorVM>();
                    _viewContainer = new ViewContainer {DataContext = vm};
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
                    var vm = DiContainerClass.Instance.Resolve<IMonitorControlPanelVM>();
                    _controlPanelContainer = new ViewContainer {DataContext = vm};
                }

                return _controlPanelContainer;
            }
        }

        /// <summary>
        /// Each read returns a newly converted ToolStrip, though the underlying WPF toolbar is
        /// resolved once and reused.
        /// </summary>
        public override ToolStrip ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    _toolBar = DiContainerClass.Instance.Resolve<IImmittanceToolBar>();
                }

                // toggle to what we want
                _toolBar.SetUseTymp(false);

                // The cast requires the resolved IImmittanceToolBar to be a WPF ToolBar, otherwise
                // it throws InvalidCastException.
                return ToolbarConverter.CreateToolBar((System.Windows.Controls.ToolBar)_toolBar);
            }
        }

        public override Menu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = DiContainerClass.Instance.Resolve<IImmittanceMenu>();
                }

                // As with the toolbar, the resolved IImmittanceMenu must be a WPF Menu, and a new
                // Forms menu is built on every read.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);
            }
        }

        public override EarStates ValidEarStates
        {
            // Both ears are allowed, combined as flags.
            get { return EarStates.Left | EarStates.Right; }
        }

        public override EarStates EarState
        {
            get { return EnumConverter.GetKernelEar(_GeneralMeasurementSettings.Ear); }

            set
            {
                // Converts the host ear value to the immittance ear type and sends a single-entry
                // dictionary, so only the Ear setting is changed.
                var cmd = new SetGeneralMeasurementSettingsCommand(
                    new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                    new Dictionary<GeneralMeasurementSettingId, object>
                    {{GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value)}}
                    );
                _messenger.Send(cmd);
            }
        }

        public override object MeasurementSettings
        {
            get { return null; }
            set { }
        }

        public override object ViewOptions
        {
            get { return _viewOptions.Value; }
            set { _viewOptions.Value.Initialize(value); }
        }

        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            base.KeyDown(ref e);
            // The return value is ignored; the shortcut handler sees every key after the base
            // class has handled it.
            _shortcutHandler.PossiblyHandle(e.KeyCode);
        }

        public bool ControlPanelOpen { get; set; }

        protected override void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.formView_HelpRequested(sender, hlpevent);
            LaunchHelp(hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.controlPanel_HelpRequested(sender, hlpevent);
            LaunchHelp(hlpevent);
        }

        private void LaunchHelp(HelpEventArgs hlpevent)
        {
            string helpStr;
            // Device details are normally set in the constructor; this re-resolves them only if
            // they are still null.
            if (_deviceDetails == null)
            {
                var dp = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
                _deviceDetails = dp.DeviceDetails;
            }
            // Only AURICAL_OTO_STAR selects the SA topic; every other subtype, including values
            // not listed, falls through to the PC topic.
            switch (_deviceDetails.DeviceSubType)
            {
                case DeviceSubType.AURICAL_OTO_STAR:
                    helpStr = HelpInfo.strYMonitorSA;
                    break;

                case DeviceSubType.AMPLAID_MKIV:
                case DeviceSubType.MADSEN_ZODIAC:
                case DeviceSubType.MADSEN_ZODIAC_REFLEX:
                case DeviceSubType.NONE:
                default:
                    helpStr = HelpInfo.strYMonitorPC;
                    break;
            }

            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, helpStr, hlpevent);
        }
    }
}
