/*
 * Plugs a left/right-ear reflex threshold test into the host and lets the F5 key start a
 * measurement. The constructor resolves the messenger, platform client and general settings from
 * the DI container, then registers the instance with Immittance2Plugin; device details are fetched
 * only when help is first requested. The view, control panel, toolbar and menu are built lazily
 * and cached, with the toolbar and menu converted from WPF to Windows Forms on each read.
 * Activation, ear changes and measurement starts all travel as commands through the shared
 * messenger, and the measurement settings and view options are each created on first use.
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
    using Configuration.ReflexThreshold;

    [ToolboxBitmap(typeof(ReflexThresholdTm), "res.Immittance2.Threshold.bmp")]
    [PluginMeta(typeof(StringResource), "ReflexThresholdTm", "ReflexThresholdTmDescription", null, "")]
    public sealed class ReflexThresholdTm : WpfTmBase,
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
        private readonly ShortcutHandler _shortcutHandler;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Left null by the constructor; LaunchHelp fills it the first time help is requested.
        /// </summary>
        private IDeviceDetails _deviceDetails;
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;

        /// <summary>
        /// Created on the first read or write of MeasurementSettings; writes call Initialize on
        /// this one instance rather than replacing it.
        /// </summary>
        private readonly Lazy<Configuration.ReflexThreshold.ReflexThresholdMeasurementSettings> _measurementSettings =
            new Lazy<Configuration.ReflexThreshold.ReflexThresholdMeasurementSettings>(() => new Configuration.ReflexThreshold.ReflexThresholdMeasurementSettings(new SettingsAdapters.ReflexThresholdMeasurementSettingsAdapter()));

        /// <summary>
        /// Same pattern as the measurement settings: built on first access, and later writes
        /// reinitialize the existing object.
        /// </summary>
        private readonly Lazy<ReflexThresholdViewOptions> _viewOptions = new Lazy<ReflexThresholdViewOptions>(() => new ReflexThresholdViewOptions(new SettingsAdapters.ReflexThresholdViewOptionsAdapter()));

        public ReflexThresholdTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _shortcutHandler = new ShortcutHandler(_messenger);
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _GeneralMeasurementSettings =
                (IGeneralMeasurementSettings)
                    DiContainerClass.Instance.Resolve<ISettingsRepository>()
                        .GetSettings(GeneralMeasurementSettingModelId.UniqueId);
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
                    // On activation the threshold settings model is made active before the
                    // platform receives START_THRESHOLD, and this pair runs again every time the
                    // test is switched on.
                    SetActiveMeasurementSettingsCommand cmd = new SetActiveMeasurementSettingsCommand(
                        new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                        ReflexThresholdMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(cmd);

                    _platformClient.Process(PlatformEventId.START_THRESHOLD);
                }
            }
        }

        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    var vm = DiContainerClass.Instance.Resolve<IReflexThresholdVM>();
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
                    var vm = DiContainerClass.Instance.Resolve<IReflexThresholdControlPanelVM>();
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

                // The resolved IImmittanceMenu must be a WPF Menu, and a new Forms menu is built
                // from it on every read.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);
            }
        }

        public override EarStates ValidEarStates
        {
            get { return EarStates.Left | EarStates.Right; }
        }

        public override EarStates EarState
        {
            // Reads the ear from the settings object obtained in the constructor; the setter below
            // never writes to it directly.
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
            get { return _measurementSettings.Value; }
            set { _measurementSettings.Value.Initialize(value); }
        }

        public override object ViewOptions
        {
            get { return _viewOptions.Value; }
            set { _viewOptions.Value.Initialize(value); }
        }

        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            // The base class sees every key first, then the shortcut handler gets a chance; a true
            // result ends handling, so a key it consumes is not also checked for F5.
            base.KeyDown(ref e);

            if(_shortcutHandler.PossiblyHandle(e.KeyCode))
            {
                return; // we are done
            }

            switch(e.KeyCode)
            {
                case Keys.F5:
                    // start
                    var startCmd = new StartMeasurementCommand(
                        new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(),
                        UniqueAggregateId<MeasurementHandlerId>.UniqueId,
                        false
                        );
                    _messenger.Send(startCmd);
                    break;

                default:
                    break;
            }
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
            // Device details are resolved on the first help request and cached for later ones.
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
                    helpStr = HelpInfo.strReflexThresholdSA;
                    break;

                case DeviceSubType.AMPLAID_MKIV:
                case DeviceSubType.MADSEN_ZODIAC:
                case DeviceSubType.MADSEN_ZODIAC_REFLEX:
                case DeviceSubType.NONE:
                default:
                    helpStr = HelpInfo.strReflexThresholdPC;
                    break;
            }

            // The chosen topic is passed with this instance's ToString text and the shared help
            // namespace.
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, helpStr, hlpevent);
        }
    }
}
