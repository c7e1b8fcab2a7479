/*
 * Exposes the tympanometry screening test modality to the host application. The constructor
 * resolves the messenger, the platform client and the general measurement settings from the DI
 * container, and then registers the instance with the plugin. The view, control panel, toolbar and
 * menu are built on first use from container-resolved view models and controls; the toolbar and
 * menu are converted for the WinForms host on every read. The ear is read from the shared general
 * settings object, but writes are sent as commands through the messenger. Activation and the F5
 * key also work only by sending commands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.GuiTools;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
	#region TympScreeningTm class

	/// <summary>
	/// Summary description for TympScreeningTm. Represents a WPF plugin in the Suite.
	/// </summary>
	[ToolboxBitmap(typeof(TympScreeningTm), "res.Immittance2.TympScreening.bmp")]
	[PluginMeta(typeof(StringResource), "TympScreeningTm", "TympScreeningTmDescription")]
    public sealed class TympScreeningTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        /// <summary>
        /// Created on the first WpfView read and reused after that; its DataContext is the
        /// screening view model.
        /// </summary>
        private ViewContainer _viewContainer;
        private ViewContainer _controlPanelContainer;
        /// <summary>
        /// Resolved once and then reconfigured and converted again on every ToolBar read.
        /// </summary>
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Gets the first chance at each key press in KeyDown, before the F5 check.
        /// </summary>
        private readonly ShortcutHandler _shortcutHandler;
        private IDeviceDetails _deviceDetails;
        /// <summary>
        /// Fetched once in the constructor and read by the EarState getter; the setter never writes
        /// it directly.
        /// </summary>
        private readonly IGeneralMeasurementSettings _GeneralMeasurementSettings;

        /// <summary>
        /// Lazy, so the settings and their adapter are only built when MeasurementSettings is first
        /// read or assigned.
        /// </summary>
        private readonly Lazy<TympScreeningMeasurementSettings> _measurementSettings =
            new Lazy<TympScreeningMeasurementSettings>(() =>
                new TympScreeningMeasurementSettings(new TympScreeningMeasurementSettingsAdapter()));

        private readonly Lazy<TympScreeningViewOptions> _viewOptions =
            new Lazy<TympScreeningViewOptions>(() => new TympScreeningViewOptions(new TympScreeningViewOptionsAdapter()));


        /// <summary>
        /// Initializes a new instance of the <see cref="TympScreeningTm"/> class.
        /// </summary>
        public TympScreeningTm()
        {
            // Resolved before anything else, because the shortcut handler below is built from the
            // messenger.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _shortcutHandler = new ShortcutHandler(_messenger);
            // The cast throws InvalidCastException if the repository returns an object of another
            // type for this model id.
            _GeneralMeasurementSettings =
                (IGeneralMeasurementSettings)
                    DiContainerClass.Instance.Resolve<ISettingsRepository>()
                        .GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            // Runs last, after every readonly field is assigned, so the plugin receives a fully
            // set up instance.
            Immittance2Plugin.RegisterTestModality(this);
        }

        /// <summary>
        /// Gets/Sets Active
        /// </summary>
        public override bool Active
        {
            get { return base.Active; }
            set
            {
                // The base value is updated first; setting false sends nothing, and each set to
                // true sends both commands again.
                base.Active = value;
                if (value)
                {
                    // Each activation uses a fresh TransactionId to make the tymp measurement
                    // settings the active ones.
                    var command = new SetActiveMeasurementSettingsCommand(new TransactionId(),
                        TympMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);

                    // The wakeup is sent only after the settings command.
                    _platformClient.Process(PlatformEventId.Wakeup);
                }
            }
        }

	    /// <summary>
	    /// Gets the WpfView user control.
	    /// </summary>
	    /// <value>The WPF view.</value>
	    protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<ITympScreeningVm>();
                    _viewContainer = new ViewContainer { DataContext = viewModel };
                }

                return _viewContainer;
            }
        }

        /// <summary>
        /// Gets the WpfControlPanel user control.
        /// </summary>
        /// <value>The WPF control panel.</value>
        protected override System.Windows.Controls.UserControl WpfControlPanel
        {
            get
            {
                if (_controlPanelContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<ITympScreeningControlPanelVm>();
                    _controlPanelContainer = new ViewContainer { DataContext = viewModel };
                }

                return _controlPanelContainer;
            }
        }

        /// <summary>
        /// Gets the WinForms toolbar.
        /// </summary>
        /// <value>The tool bar.</value>
        public override ToolStrip ToolBar
        {
            get
            {
                // Create the toolbar
                if (_toolBar == null)
                {
                    _toolBar = DiContainerClass.Instance.Resolve<IImmittanceToolBar>();
                }

                // These flags are applied on every read, not only when the toolbar is created, so
                // each returned toolbar has tymp mode, auto scale and binaural view enabled.
                _toolBar.SetUseTymp(true);
                _toolBar.ShowTympAutoScale(true);
                _toolBar.ShowTympBinauralView(true);
                // The resolved IImmittanceToolBar must be a WPF ToolBar, or this cast throws
                // InvalidCastException.
                var tool = (System.Windows.Controls.ToolBar)_toolBar;
                return ToolbarConverter.CreateToolBar(tool);
            }
        }

        /// <summary>
        /// Gets the WinForms menu.
        /// </summary>
        /// <value>The menu.</value>
        public override System.Windows.Forms.Menu Menu
        {
            get
            {
                // Create the menu
                if (_menu == null)
                {
                    _menu = DiContainerClass.Instance.Resolve<IImmittanceMenu>();
                }

                // The resolved IImmittanceMenu must be a WPF Menu, or this cast throws; the
                // conversion runs on every read.
                var menu = (System.Windows.Controls.Menu)_menu;
                return MenuConverter.CreateFormsMenu(menu);
            }
        }

        public override EarStates ValidEarStates
        {
            get { return EarStates.RightAndLeftEars; }
        }
        public override EarStates EarState
        {
            get
            {
                // Converts the immittance ear value held in the general settings into the kernel's
                // EarStates.
                return EnumConverter.GetKernelEar(_GeneralMeasurementSettings.Ear);
            }

            set
            {
                // The dictionary carries only the Ear entry, converted to the immittance ear type.
                // The getter shows the new ear only after some handler applies this command to the
                // settings object.
                var settingsCommand = new SetGeneralMeasurementSettingsCommand(new TransactionId(),
                    new Dictionary<GeneralMeasurementSettingId, object>
                    {
                    { GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value) }
                    });
                _messenger.Send(settingsCommand);
            }
        }

        /// <summary>
        /// The getter returns the TympScreeningMeasurementSettings instance itself, not the object
        /// last assigned.
        /// </summary>
        public override object MeasurementSettings
        {
            get
            {
                // this will cause the lazy instance to instantiate, if it hasn't been already resolve
                return _measurementSettings.Value;
            }
            set
            {
                // settings are in two parts -- set only after instantiating
                _measurementSettings.Value.Initialize(value);
            }
        }

        public override object ViewOptions
        {
            get
            {
                // this will cause the lazy instance to instantiate, if it hasn't been already resolve
                return _viewOptions.Value;
            }


            set
            {
                // settings are in two parts -- set only after instantiating
                _viewOptions.Value.Initialize(value);
            }
        }


        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            // If the shortcut handler claims the key, the method returns early, so F5 is never
            // handled twice.
            base.KeyDown(ref e);
            
            if (_shortcutHandler.PossiblyHandle(e.KeyCode))
            {
                return;
            }

            // F5 starts a test
				if (e.KeyCode == Keys.F5)
				{
					// Reached only for F5 keys that the shortcut handler did not claim; it asks
					// the measurement handler to start.
					var command = new StartMeasurementCommand(new TransactionId(), MeasurementHandlerId.UniqueId);
					_messenger.Send(command);
            }
        }


		#region HelpRequests
		/// <summary>
        /// Formviews the help requested.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="hlpevent">The hlpevent.</param>
		protected override void formView_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// Both help paths run the base handling first and then open the same help topic
			// through LaunchHelp.
			base.formView_HelpRequested(sender, hlpevent);
			LaunchHelp(hlpevent);
		}

		/// <summary>
		/// Controls the panel help requested.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="hlpevent">The hlpevent.</param>
		protected override void controlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			base.controlPanel_HelpRequested(sender, hlpevent);
			LaunchHelp(hlpevent);
		}

		/// <summary>
		/// Launches the help.
		/// </summary>
		/// <param name="hlpevent">The hlpevent.</param>
		private void LaunchHelp(HelpEventArgs hlpevent)
		{
			// Device details are resolved on the first help request and cached for later requests.
			if (_deviceDetails == null)
			{
		var deviceDetailsProvider = DiContainerClass.Instance.Resolve<IDeviceDetailsProvider>();
				_deviceDetails = deviceDetailsProvider.DeviceDetails;
			}

			string topic;

			// Only ArielStandAlone selects the stand-alone topic; every other subtype falls to the
			// PC topic.
			switch (_deviceDetails.DeviceSubType)
			{
				case DeviceSubType.ArielStandAlone:
					topic = HelpInfo.strTympScreeningSA;
					break;
				default:
					topic = HelpInfo.strTympScreeningPC;
					break;
			}

			// Passes this modality's ToString() and the shared help namespace together with the
			// chosen topic.
			HelpLogger.ShowHelp(ToString(), HelpNamespaceProvider.HelpNamespace, topic, hlpevent);
		}
		#endregion
		#region IControlPanel Member

		/// <summary>
		/// A plain auto-property with no logic.
		/// </summary>
		public bool ControlPanelOpen { get; set; }

		#endregion
    }
    #endregion
}
