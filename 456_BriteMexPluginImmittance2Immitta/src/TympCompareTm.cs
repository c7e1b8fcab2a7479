/*
 * Tymp comparison test modality for the plugin host, with a main view but no control panel. The
 * constructor resolves the messenger, platform client and general settings, then registers the
 * instance. The view container is built on its first read. Activation makes the tymp compare
 * settings model active and then raises the matching platform event. The shared immittance toolbar
 * is set to hide tymp-related options each time it is read, and ear changes are sent as
 * general-settings commands.
 */
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.GuiTools;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
    [ToolboxBitmap(typeof(TympCompareTm),
                  "res.Immittance2.TympHistory.png")]
    [PluginMeta(typeof(StringResource),
                "TympCompareTm",
                "TympCompareTmDescription")]
    public sealed class TympCompareTm : WpfTmBase, ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
    {
        private ViewContainer _viewContainer;
        private IImmittanceToolBar _toolBar;
        private IImmittanceMenu _menu;
        private readonly IMessenger _messenger;
        private readonly IPlatformClient _platformClient;
        /// <summary>
        /// EarState reads the ear from this object on every get.
        /// </summary>
        private IGeneralMeasurementSettings _GeneralMeasurementSettings;

        public TympCompareTm()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            _platformClient = DiContainerClass.Instance.Resolve<IPlatformClient>();
            _GeneralMeasurementSettings = (IGeneralMeasurementSettings)DiContainerClass.Instance.Resolve<ISettingsRepository>().GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            Immittance2Plugin.RegisterTestModality(this);
        }

        protected override System.Windows.Controls.UserControl WpfView
        {
            get
            {
                // Built on the first read and reused afterwards.
                if (_viewContainer == null)
                {
                    var viewModel = DiContainerClass.Instance.Resolve<ITympCompareVm>();
                    _viewContainer = new ViewContainer { DataContext = viewModel, Name = "TympCompareViewContainer" };
                }
                return _viewContainer;
            }
        }

        /// <summary>
        /// Tells the base class that this modality has no control panel. ControlPanelOpen agrees by
        /// always reporting false.
        /// </summary>
        public override bool IsControlPanelSupported => false;

        public override bool Active
        {
            get => base.Active;
            set
            {
                // The base state is set first. Only switching on sends the settings command and
                // then the platform event.
                base.Active = value;
                if (value)
                {
                    var transactionId = new TransactionId();
                    var command = new SetActiveMeasurementSettingsCommand(transactionId, TympCompareMeasurementSettingsModelId.UniqueId);
                    _messenger.Send(command);
                    _platformClient.Process(PlatformEventId.TympCompare);
                }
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
                // Auto scale, binaural view and tymp use are switched off on every read, before
                // conversion. Each converted strip is therefore built with them off, whatever
                // state the resolved toolbar held before.
                _toolBar.ShowTympAutoScale(false);
                _toolBar.ShowTympBinauralView(false);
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
                return MenuConverter.CreateFormsMenu((System.Windows.Controls.Menu)_menu);
            }
        }

        public override EarStates ValidEarStates => EarStates.LeftRight;
        public override EarStates EarState
        {
            get
            {
                // Maps the stored general ear setting to the host's ear enum.
                return EnumConverter.GetKernelEar(_GeneralMeasurementSettings.Ear);
            }
            set
            {
                // Sends only the ear entry, mapped to the immittance enum. The settings object is
                // not written here.
                var transactionId = new TransactionId();
                var values = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, EnumConverter.GetImmittanceEar(value) } };
                var command = new SetGeneralMeasurementSettingsCommand(transactionId, values);
                _messenger.Send(command);
            }
        }
        /// <summary>
        /// Always null, and the setter ignores its value, because there are no measurement settings
        /// to hand out or restore.
        /// </summary>
        public override object MeasurementSettings { get => null; set { } }
        public override object ViewOptions { get => null; set { } }
        /// <summary>
        /// Fixed at false and ignores assignment, consistent with IsControlPanelSupported being
        /// false.
        /// </summary>
        public bool ControlPanelOpen { get => false; set { } }
    }
}
