/*
 * Exposes the wideband test modality to the host application. The constructor resolves the
 * messenger, the platform client and the general measurement settings from the DI container, and
 * then registers the instance with the plugin. Named view and control panel containers are built
 * on first use from the wideband view models. The toolbar is switched out of tymp mode and
 * converted for WinForms on every read. The ear follows the same read-settings, send-command
 * pattern as the screening modality, while measurement settings and view options always read as
 * null and ignore assignments.
 */
using System.Windows.Forms;
using BriteMex.Plugin;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using Clr=System.Windows;
using BriteMex.GuiTools;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.ExternalPort.Interface;
using System.Collections.Generic;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    /// <summary>
    /// Summary description for WidebandTm.
    /// </summary>
    [PluginMeta(typeof(StringResource), "WidebandTm", "WidebandTmDescription")]
    public sealed class WidebandTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        /// <summary>
        /// Created on the first WpfView read and reused after that.
        /// </summary>
        private ViewContainer _viewContainer = null;
        private ViewContainer _controlPanelContainer = null;
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// Read by the EarState getter; ear changes go out through the messenger instead.
        /// </summary>
        private readonly IGeneralMeasurementSettings _GeneralMeasurementSettings;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WidebandTm"/> class.
        /// </summary>
        public WidebandTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            // The cast throws if the repository returns an object of another type for this model
            // id.
            _GeneralMeasurementSettings = (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            // Runs after every readonly field is assigned.
            Immittance2Plugin.RegisterTestModality(this);
        }
        #endregion

        /// <summary>
        /// Gets the WpfView user control.
        /// </summary>
        /// <value>The WPF view.</value>
        protected override Clr.Controls.UserControl WpfView
        {
            get
            {
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<IWidebandVM>();
                    // The view container and the control panel container get distinct names,
                    // WidebandViewContainer and WidebandControlPanelContainer.
                    _viewContainer = new ViewContainer() { DataContext = viewModel, Name = "WidebandViewContainer" };
                }

                return _viewContainer;
            }
        }

        /// <summary>
        /// Gets the WpfControlPanel user control.
        /// </summary>
        /// <value>The WPF control panel.</value>
        protected override Clr.Controls.UserControl WpfControlPanel
        {
            get
            {
                if (_controlPanelContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<IWidebandControlPanelVM>();
                    _controlPanelContainer = new ViewContainer() { DataContext = viewModel, Name = "WidebandControlPanelContainer" };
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
                
                // Tymp mode is switched off on every read; no other toolbar option is changed
                // here.
                _toolBar.SetUseTymp(false);
                // The resolved toolbar must be a WPF ToolBar, or this cast throws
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

                // The resolved menu must be a WPF Menu, or this cast throws; the conversion runs
                // on every read.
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
                // Converts the immittance ear held in the general settings into the kernel's
                // EarStates.
                return EnumConverter.GetKernelEar(_GeneralMeasurementSettings.Ear);
            }

            set
            {
                // Sends only the Ear entry; the getter reflects the change only after the command
                // is applied to the settings object.
                var settingsCommand = new SetGeneralMeasurementSettingsCommand(new TransactionId(),
                    new Dictionary<GeneralMeasurementSettingId, object>
                    {
                    { GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value) }
                    });
                _messenger.Send(settingsCommand);
            }
        }
        public override object MeasurementSettings
        {
            get
            {
                // Always null, and the setter discards whatever is assigned.
                return null;
            }
            set
            {
            }
        }
        public override object ViewOptions
        {
            get
            {
                // Always null, and the setter discards whatever is assigned.
                return null;
            }
            set
            {
            }
        }

        #region IControlPanel Member

        /// <summary>
        /// A plain auto-property with no logic.
        /// </summary>
        public bool ControlPanelOpen { get; set; }

        #endregion
    }
}
