/*
 * Manual tympanometry test modality for the plugin host. Like the other modalities, it resolves
 * the messenger, platform client and general settings, then registers itself. It builds its WPF
 * view and control-panel containers lazily and sends ear changes as commands. On activation it
 * makes the manual tymp settings model active and raises the manual tymp platform event. Unlike
 * the others, it exposes measurement settings and view options through lazily created wrappers
 * over settings adapters, caches its converted toolbar, and answers help requests with a page
 * chosen by device subtype.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2.Configuration.ManualTymp;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using BriteMex.Utility;
using ManualTympMeasurementSettings = BriteMex.Plugin.Immittance2.Configuration.ManualTymp.ManualTympMeasurementSettings;
using ManualTympViewOptions = BriteMex.Plugin.Immittance2.Configuration.ManualTymp.ManualTympViewOptions;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    [ToolboxBitmap(typeof(ManualTympTm),
                   "res.Immittance2.ManualTymp.bmp")]
    [PluginMeta(typeof(StringResource),
                "ManualTympTm",
                "ManualTympTmDescription")]
    public class ManualTympTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        private ViewContainer _viewContainer;
        /// <summary>
        /// The wrapper is created on the first access of MeasurementSettings, whether that access
        /// is a get or a set. A set builds the wrapper and then initializes it with the incoming
        /// value.
        /// </summary>
        private readonly Lazy<ManualTympMeasurementSettings> _measurementSettings =
            new Lazy<ManualTympMeasurementSettings>(() => new ManualTympMeasurementSettings(new ManualTympMeasurementSettingsAdapter()));
        /// <summary>
        /// The view options use the same lazy pattern.
        /// </summary>
        private readonly Lazy<ManualTympViewOptions> _viewOptions =
            new Lazy<ManualTympViewOptions>(() => new ManualTympViewOptions(new ManualTympViewOptionsAdapter()));
        private ViewContainer _controlPanelContainer;
        /// <summary>
        /// Holds the converted Forms toolbar rather than the WPF one, so conversion happens only
        /// once.
        /// </summary>
        private ToolStrip _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Not readonly, because LaunchHelp fills it again if it is null.
        /// </summary>
        private IDeviceDetails _deviceDetails;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;

        public ManualTympTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _generalMeasurementSettings = (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            var deviceDetailsProvider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
            // Captured here for help lookups. If the provider yields null, LaunchHelp resolves it
            // again on demand.
            _deviceDetails = deviceDetailsProvider.DeviceDetails;

            Immittance2Plugin.RegisterTestModality(this);
        }

        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<IManualTympVm>();
                    _viewContainer = new ViewContainer { DataContext = viewModel, Name = "ManualTympViewContainer" };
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
                    var viewModel = DiContainerClass.Instance.Resolve<IManualTympControlPanelVm>();
                    _controlPanelContainer = new ViewContainer { DataContext = viewModel, Name = "ManualTympControlPanelContainer" };
                }
                return _controlPanelContainer;
            }
        }

        public override ToolStrip ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    // The toolbar comes from a manual-tymp toolbar service, not the shared
                    // immittance toolbar. It is converted on the first read and reused afterwards.
                    var tmToolbar = DiContainerClass.Instance.Resolve<IManualTympToolBar>().GetToolbar();
                    _toolBar = ToolbarConverter.CreateToolBar(tmToolbar);
                }
                return _toolBar;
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
                // Unlike the toolbar, the menu is converted on every read. Only the WPF menu is
                // cached.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);

            }
        }

        public override bool Active
        {
            get => base.Active;
            set
            {
                // The base state is set first. Only activation sends the settings command,
                // followed by the platform event.
                base.Active = value;
                if (value)
                {
                    var command = new SetActiveMeasurementSettingsCommand(new TransactionId(), ManualTympMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);
                    _platformClient.Process(PlatformEventId.ManualTymp);
                }
            }
        }

        public override EarStates ValidEarStates => EarStates.LeftRight;
        public override EarStates EarState
        {
            // Reads the ear from the general settings object resolved in the constructor.
            get => EnumConverter.GetKernelEar(_generalMeasurementSettings.Ear);
            set
            {
                // Sends a command carrying just the ear entry, mapped to the immittance enum,
                // instead of writing to the settings object.
                var transactionId = new TransactionId();
                var values = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value) } };
                var command = new SetGeneralMeasurementSettingsCommand(transactionId, values);
                _messenger.Send(command);
            }
        }

        /// <summary>
        /// Assignment passes the value to Initialize on the existing wrapper rather than replacing
        /// it, so the same instance is kept across assignments.
        /// </summary>
        public override object MeasurementSettings { get => _measurementSettings.Value; set => _measurementSettings.Value.Initialize(value); }
        public override object ViewOptions { get => _viewOptions.Value; set => _viewOptions.Value.Initialize(value); }
        public bool ControlPanelOpen { get; set; }

        /// <summary>
        /// The base handling runs first, then the manual tymp help page is opened.
        /// </summary>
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

        /// <summary>
        /// Resolves device details if they are still null, picks a page from the device subtype,
        /// and passes it to the help logger together with this instance's string form and the help
        /// namespace.
        /// </summary>
        private void LaunchHelp(HelpEventArgs hlpevent)
        {
            if (_deviceDetails == null)
            {
                var deviceDetailsProvider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
                _deviceDetails = deviceDetailsProvider.DeviceDetails;
            }

            string activePage;
            // Only the surgical subtype gets the SA page. Any other subtype value falls through to
            // the PC page.
            switch (_deviceDetails.DeviceSubType)
            {
                case DeviceSubType.Surgical:
                    activePage = HelpInfo.strManualTympSA;
                    break;

                default:
                    activePage = HelpInfo.strManualTympPC;
                    break;
            }
            HelpLogger.ShowHelp(ToString(), HelpNamespaceProvider.HelpNamespace, activePage, hlpevent);
        }
    }
}
