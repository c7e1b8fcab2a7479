/*
 * Plugs a test modality into the Immittance2 plugin host. The constructor pulls the messenger,
 * platform client, general measurement settings and device details from DiContainerClass, then
 * registers the instance with Immittance2Plugin. The view and control panel are built once and
 * reused. The toolbar and menu are resolved once, but each read converts them again to Windows
 * Forms objects. Setting the active measurement settings or the ear never writes to a settings
 * object directly; both go out as commands through the shared messenger. Help requests from either
 * the view or the control panel choose a help id from the device sub type.
 */
using System;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    using System.Drawing;
    using System.Windows.Forms;
    using BriteMex.GuiTools;
    using Configuration.ETFP;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using DiContainer;
    using IxbeVel.Immittance.ExternalPort.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using Plugin;
    using IxbeVel.Immittance.Presentation.Interface;
    using IxbeVel.Immittance.TestModel.Interface;
    using Utility;
    using SettingsAdapters;

    /// <summary>
    /// Represents the ETFP Test Modality
    /// </summary>
    [ToolboxBitmap(typeof(ETFPTm), "res.Immittance2.Etfp.bmp"),
    PluginMeta(typeof(StringResource), "ETFPTm", "ETFPTmDescription")]
    public sealed class ETFPTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        #region Private Fields
        /// <summary>
        /// Both containers stay null until WpfView or WpfControlPanel is first read. After that,
        /// the same instance and its view model are returned on every read.
        /// </summary>
        private ViewContainer _viewContainer;
        private ViewContainer _controlPanelContainer;
        /// <summary>
        /// Resolved on the first ToolBar or Menu read and then kept for the lifetime of this
        /// object.
        /// </summary>
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;

        private readonly IMessenger _messenger;
        private readonly ShortcutHandler _shortcutHandler;
        /// <summary>
        /// Not readonly, because LaunchHelp resolves it again when it is still null.
        /// </summary>
        private IDeviceDetails _deviceDetails;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Fetched once in the constructor. EarState reads the ear from this object but never
        /// writes to it.
        /// </summary>
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;

        /// <summary>
        /// Created on the first read or write of MeasurementSettings, so constructing this modality
        /// does not build the adapter. Lazy&lt;T&gt; with a factory and no mode argument also
        /// serializes creation across threads.
        /// </summary>
        private readonly Lazy<ETFPMeasurementSettings> _measurementSettings = new Lazy<ETFPMeasurementSettings>(
            () => new ETFPMeasurementSettings(new ETFPMeasurementSettingsAdapter()));

        private readonly Lazy<ETFPViewOptions> _viewOptions = new Lazy<ETFPViewOptions>(
            () => new ETFPViewOptions(new ETFPViewOptionsAdapter()));


        #region Plugin

        /// <summary>
        /// Constructor
        /// </summary>
        public ETFPTm()
        {
            // All dependencies are resolved here, so the container must be populated before the
            // plugin constructs this class.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _shortcutHandler = new ShortcutHandler(_messenger);
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            // The cast assumes the repository returns an IGeneralMeasurementSettings for the
            // general model id; any other type throws InvalidCastException here.
            _GeneralMeasurementSettings =
                (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings((SettingsModelId)GeneralMeasurementSettingModelId.UniqueId);

            var provider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();

            _deviceDetails = provider.DeviceDetails;

            // Registration comes last, so the plugin receives this instance only after every
            // readonly field is assigned.
            Immittance2Plugin.RegisterTestModality(this);
        }

        #endregion Plugin
        #endregion Private Fields

        #region ITestModality impl

        /// <summary>
        /// Turns this Test Modality Active state on/off
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                // The base state is updated first for both true and false. Switching off sends no
                // command.
                base.Active = value;
                if (value)
                {
                    // Each activation creates a fresh TransactionId and names the ETFP settings
                    // model as the active one. It then asks the platform to check probe tones.
                    var command = new SetActiveMeasurementSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), (SettingsModelId)ETFPMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);

                    _platformClient.Process(PlatformEventId.CheckProbeTones);

                }
            }
        }
        #endregion ITestModality impl

        #region ITestModalityUI impl

        /// <summary>
        /// The ITestModalityUI.MainView. The main view of this test modality.
        /// </summary>
        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                // The view model is resolved only on this first pass; later reads return the
                // cached container.
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<IETFPVM>();

                    _viewContainer = new ViewContainer { DataContext = viewModel, Name = "EtfpViewContainer" };
                }

                return _viewContainer;
            }
        }

        /// <summary>
        /// Gets the ControlPanel for the ETFP Test Modality.
        /// </summary>
        protected override System.Windows.Controls.UserControl WpfControlPanel
        {
            get
            {
                if (_controlPanelContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<IETFPControlPanelVM>();

                    _controlPanelContainer = new ViewContainer() { DataContext = viewModel, Name = "EtfpControlPanelContainer" };
                }

                return _controlPanelContainer;
            }
        }

 
        /// <summary>
        /// Retrieves the ToolBar for this Test Modality
        /// </summary>
        public override ToolStrip ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    _toolBar = DiContainerClass.Instance.Resolve<IImmittanceToolBar>();
                }

                // Applied on every read, not just when the toolbar is first resolved. The shared
                // toolbar is therefore reset to non-tymp use whenever this modality requests it.
                _toolBar.SetUseTymp(false);

                // The cast requires the resolved object to derive from the WPF ToolBar, otherwise
                // it throws InvalidCastException. The conversion runs on each read, while the WPF
                // toolbar itself is reused.
                return ToolbarConverter.CreateToolBar((System.Windows.Controls.ToolBar)_toolBar);
            }
        }

        /// <summary>
        /// Gets the Menu for the ETFP Test Modality 
        /// </summary>
        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = DiContainerClass.Instance.Resolve<IImmittanceMenu>();
                }

                // Follows the toolbar pattern: the WPF menu is cached, and the Forms menu is
                // produced from it on each read.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);
            }
        }


        #endregion ITestModalityUI impl

        #region ITestModality impl

        /// <summary>
        /// Determines which ear states are valid for this test modality. This is set to LeftRight for this test modality.
        /// </summary>
        public override EarStates ValidEarStates
        {
            // Fixed value; this modality always reports LeftRight.
            get { return EarStates.LeftRight; }
        }

        /// <summary>
        /// Selects the active ear state for this Test Modality.
        /// </summary>
        public override EarStates EarState
        {
            get
            {
                // Reads the ear from the settings object captured in the constructor and converts
                // it with GetKernelEar.
                return _GeneralMeasurementSettings.Ear.GetKernelEar();
            }

            set
            {
                // Sends a command that carries only the Ear key, with the value converted by
                // GetImmittanceEar, instead of changing _GeneralMeasurementSettings in place.
                var command = new SetGeneralMeasurementSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), 
                    new System.Collections.Generic.Dictionary<GeneralMeasurementSettingId, object> { 
                        {GeneralMeasurementSettingId.Ear, value.GetImmittanceEar()}
                    });
                _messenger.Send(command);
            }
        }

        #endregion ITestModality impl

        #region ITestModalityUI impl

        /// <summary>
        /// This is the place to implement key handling when the implemented test modality is active.
        /// </summary>
        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            base.KeyDown(ref e);

            // Runs after the base handler whatever that handler did to e, and receives only the
            // key code.
            _shortcutHandler.PossiblyHandle(e.KeyCode);
        }

        #endregion ITestModalityUI impl

        public override object MeasurementSettings
        {
            get { return _measurementSettings.Value; }
            // Setting does not replace the instance. The value is passed to Initialize on the same
            // lazily created object, so references taken from the getter stay valid.
            set { _measurementSettings.Value.Initialize(value); }
        }

        public override object ViewOptions
        {
            get { return _viewOptions.Value; }
            set { _viewOptions.Value.Initialize(value); }
        }

        public bool ControlPanelOpen { get; set; }

        #region Help handling
        protected override void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.formView_HelpRequested(sender, hlpevent);
            // Base handling runs first, then the modality-specific help page is shown.
            LaunchHelp(hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.controlPanel_HelpRequested(sender, hlpevent);
            LaunchHelp(hlpevent);
        }

        private void LaunchHelp(HelpEventArgs hlpevent)
        {
            // Covers the case where the constructor got null device details; the provider is asked
            // again before the sub type is read.
            if (_deviceDetails == null)
            {
                var provider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
                _deviceDetails = provider.DeviceDetails;
            }

            string helpId;

            // DirectConnect selects the SA help id; every other sub type falls through to the PC
            // id.
            switch (_deviceDetails.DeviceSubType)
            {
                case DeviceSubType.DirectConnect:
                    helpId = HelpInfo.strETFPSA;
                    break;
                default:
                    helpId = HelpInfo.strETFPPC;
                    break;
            }

            // The instance's ToString() result is passed along with the help namespace and the
            // chosen id.
            HelpLogger.ShowHelp(ToString(), HelpNamespaceProvider.HelpNamespace, helpId, hlpevent);
        } 
        #endregion
    }
}
