/*
 * Supplies the reflex decay test modality to the Immittance2 plugin. It follows a construct,
 * register, activate cycle: the constructor resolves its collaborators from DiContainerClass and
 * registers with Immittance2Plugin, and activation pushes this modality's settings model through
 * the messenger. WPF view and control panel containers are created lazily around view models from
 * the container. The shared toolbar and menu are cached in their WPF form and converted to Windows
 * Forms objects on each read. Ear selection reads the general measurement settings but writes
 * through a command, and help ids depend on the device sub type.
 */
using BriteMex.Plugin.Immittance2.Configuration.ReflexDecay;
using BriteMex.Utility;
using System;
using System.Drawing;
using BriteMex.GuiTools;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.ExternalPort.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using Plugin;
    using IxbeVel.Immittance.Presentation.Interface;
    using System.Windows.Forms;
    using IxbeVel.Immittance.TestModel.Interface;

    /// <summary>
    /// The attributes point the toolbox bitmap at an embedded resource and take the plugin's
    /// display name and description from StringResource keys.
    /// </summary>
    [ToolboxBitmap(typeof(ReflexDecayTm), "res.Immittance2.Decay.bmp"),
    PluginMeta(typeof(StringResource), "ReflexDecayTm", "ReflexDecayTmDescription")]
    public sealed class ReflexDecayTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        #region Private Fields

        /// <summary>
        /// Unlike the ETFP containers, these get no Name. They remain null until the matching
        /// property is first read.
        /// </summary>
        private ViewContainer _viewContainer;
        private ViewContainer _controlPanelContainer;
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;

        private readonly IMessenger _messenger;
        private readonly ShortcutHandler _shortcutHandler;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Left writable so LaunchHelp can fill it in later if the provider returned null during
        /// construction.
        /// </summary>
        private IDeviceDetails _deviceDetails;
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;

        /// <summary>
        /// The factory runs only when MeasurementSettings is first read or written. Until then, no
        /// adapter or settings object exists.
        /// </summary>
        private readonly Lazy<ReflexDecayMeasurementSettings> _measurementSettings = new Lazy<ReflexDecayMeasurementSettings>(
            () => new ReflexDecayMeasurementSettings(new ReflexDecayMeasurementSettingsAdapter()));

        private readonly Lazy<ReflexDecayViewOptions> _viewOptions = new Lazy<ReflexDecayViewOptions>(
            () => new ReflexDecayViewOptions(new ReflexDecayViewOptionsAdapter()));

        #region Plugin

        /// <summary>
        /// Constructor
        /// </summary>
        public ReflexDecayTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _shortcutHandler = new ShortcutHandler(_messenger);
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            // A cast failure here throws during construction, before
            // Immittance2Plugin.RegisterTestModality is reached.
            _GeneralMeasurementSettings =
                (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings((SettingsModelId)GeneralMeasurementSettingModelId.UniqueId);

            var provider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();

            _deviceDetails = provider.DeviceDetails;

            // Called last, so registration happens only with a fully initialised instance.
            Immittance2Plugin.RegisterTestModality(this);
        }

        #endregion Plugin
        #endregion Private Fields

        #region ITestModality impl

        /// <summary>
        /// Turns the test modality Active state on/off
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                // The base property is always set. The extra work below runs only on activation.
                base.Active = value;
                if (value)
                {
                    // Sends the reflex decay settings model id under a new TransactionId, so each
                    // activation is a separate transaction.
                    var command = new SetActiveMeasurementSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), (SettingsModelId)ReflexDecayMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);

                    // This modality requests a device check, where the ETFP modality requests a
                    // probe-tone check.
                    _platformClient.Process(PlatformEventId.CheckDevice);
                }

            }
        }

        #endregion ITestModality impl

        #region ITestModalityUI impl

        /// <summary>
        /// The UserControl representing the Reflex Decay View functionality
        /// </summary>
        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    // Resolved only on the first read; every later read reuses the same container
                    // and view model.
                    var viewModel = DiContainerClass.Instance.Resolve<IDecayVM>();

                    _viewContainer = new ViewContainer { DataContext = viewModel };
                }

                return _viewContainer;
            }
        }

        /// <summary>
        /// The UserControl representing the Reflex Decay Control Panel functionality
        /// </summary>
        protected override System.Windows.Controls.UserControl WpfControlPanel
        {
            get
            {
                if (_controlPanelContainer == null)
                {
                    // Control panel view model, resolved once in the same way as the main view.
                    var viewModel = DiContainerClass.Instance.Resolve<IReflexDecayControlPanelVm>();

                    _controlPanelContainer = new ViewContainer { DataContext = viewModel };
                }    
                return _controlPanelContainer;
            }
        }

        /// <summary>
        /// The ToolBar for the Reflex Decay View
        /// </summary>
        public override ToolStrip ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    _toolBar = DiContainerClass.Instance.Resolve<IImmittanceToolBar>();
                }

                // Reset on every read, because the toolbar instance is cached while another
                // modality may have changed its tymp setting.
                _toolBar.SetUseTymp(false);

                // Throws InvalidCastException unless the resolved toolbar derives from the WPF
                // ToolBar. The WPF object is reused, but the conversion runs each time.
                return ToolbarConverter.CreateToolBar((System.Windows.Controls.ToolBar)_toolBar);
            }
        }

        /// <summary>
        /// The Menu for the Reflex Decay View
        /// </summary>
        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                if (_menu == null)
                {
                    _menu = DiContainerClass.Instance.Resolve<IImmittanceMenu>();
                }

                // The cached WPF menu is converted again on each read.
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);
            }
        }

        #endregion ITestModalityUI impl

        #region ITestModality impl

        /// <summary>
        /// Indicates whether the current test modality supports Left/Right/Both configuration and which ones
        /// </summary>
        public override EarStates ValidEarStates
        {
            // Always LeftRight, whatever the settings hold.
            get { return EarStates.LeftRight; }
        }

        /// <summary>
        /// Left/Right/Both configuration of the Reflex Decay Test Modality
        /// </summary>
        public override EarStates EarState
        {
            get
            {
                // The ear comes from the settings object fetched in the constructor, mapped by
                // GetKernelEar.
                return _GeneralMeasurementSettings.Ear.GetKernelEar();
            }

            set
            {
                // The dictionary holds one entry, so only the ear setting is changed. The new
                // value reaches settings through the messenger, not by assignment here.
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
            // The shortcut handler always sees the key after the base class has processed it.
            _shortcutHandler.PossiblyHandle(e.KeyCode);
        }

        #endregion ITestModalityUI impl

        public override object MeasurementSettings
        {
            get { return _measurementSettings.Value; }
            // The incoming object is given to Initialize. The wrapped instance is created at most
            // once and never replaced.
            set { _measurementSettings.Value.Initialize(value); }
        }

        public override object ViewOptions
        {
            get { return _viewOptions.Value; }
            // View options follow the same rule as measurement settings: one lazy instance,
            // re-initialised on each set.
            set { _viewOptions.Value.Initialize(value); }
        }

        public bool ControlPanelOpen { get; set; }

        #region Help handling

        protected override void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.formView_HelpRequested(sender, hlpevent);
            // Both help entry points share LaunchHelp, so the same help id is used whether the
            // request came from the view or the control panel.
            LaunchHelp(hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.controlPanel_HelpRequested(sender, hlpevent);
            LaunchHelp(hlpevent);
        }

        private void LaunchHelp(HelpEventArgs hlpevent)
        {
            // Retries resolution so a provider that had no device details at construction time can
            // supply them now.
            if (_deviceDetails == null)
            {
                var provider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
                _deviceDetails = provider.DeviceDetails;
            }

            string helpId;

            // Any DeviceSubType other than DirectConnect, including unexpected values, ends up
            // with the PC help id.
            switch (_deviceDetails.DeviceSubType)
            {
                case DeviceSubType.DirectConnect:
                    helpId = HelpInfo.StrReflexDecaySA;
                    break;
                default:
                    helpId = HelpInfo.strReflexDecayPC;
                    break;
            }

            // Passes this object's ToString() result, the help namespace and the selected id to
            // HelpLogger.
            HelpLogger.ShowHelp(ToString(), HelpNamespaceProvider.HelpNamespace, helpId, hlpevent);
        } 
        #endregion
    }
}
