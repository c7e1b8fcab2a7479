/*
 * Connects the Bekesy test modality to the UI. It builds the modality from the service's
 * configuration and audiometer, hands out a control panel, and forwards view and control updates
 * to the modality. The control panel is cached and rebuilt only when the device name for the
 * Bekesy feature changes. A licensed feature gets a configured Bekesy panel and an unlicensed one
 * gets an empty panel. Each rebuild is announced through OnControlPanelChanged.
 */
using Audiogram = BriteMex.Data.Audiogram;
using SPA = BriteMex.Plugin.Aud;
using PAUCB = BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy;

namespace BriteMex.Plugin.Aud.UI
{
    internal class BekesyModalityUI : TestModalityUIBase<BekesyTestModality, MenuBekesy>
    {
        public BekesyModalityUI(SPA.Logic.AudService service)
            : base(service)
        {
            TestModality = new BekesyTestModality(service.Configuration, service.Audiometer);
        }

        protected internal override SPA.UI.IControlPanel GetControlPanelForHandOut()
        {
            var devName = MyService.GetDeviceName(License.ControledFeatures.Bekesy);
            if (BaseControlpanel != null)
            {
                // A cached panel built for another device is disposed and dropped, so the block
                // below builds a new one.
                if (!DeviceNameUtil.Equals(devName, BaseControlpanel.DeviceName))
                {
                    BaseControlpanel.Dispose();
                    BaseControlpanel = null;
                }
            }
            if (BaseControlpanel == null)
            {
                var bekesyLic = MyService.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.Bekesy);
                // A null license answer counts as not licensed.
                if (bekesyLic ?? false)
                {
                    var cp = new PAUCB.ControlPanelBekesyAstera();
                    cp.SetHelp(Plugin.Aud.EnumUtil.GetTmHelpKeyword(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer, SPA.TM.Bekesy));
                    cp.SetConfiguration(MyService.Configuration);
                    // The connection state is set only when the panel is created; a cached panel
                    // is returned without touching it.
                    cp.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Online : ConnectionState.Offline;
                    BaseControlpanel = cp;
                }
                else
                {
                    BaseControlpanel = GetEmptyControlPanel(MyService);
                }
                OnControlPanelChanged();
            }

            return BaseControlpanel;
        }

        public override IView View
        {
            get { return TestModality.BekesyView; }
        }

        public override void UpdateTMViews(SPA.Logic.IAudioMeasurement audiogram)
        {
            TestModality.UpdateView(audiogram);
        }

        public override void UpdateControl(Data.Configuration.IConfiguration config)
        {
            // The modality is updated before the base class handles the same configuration.
            TestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        public bool ShowFixedTest
        {
            get
            {
                return MenuTool.ShowFixedTest;
            }
            set
            {
                MenuTool.ShowFixedTest = value;
            }
        }
        public BekesyTestModality BekesyTestModality
        {
            // The cast throws InvalidCastException if FormView holds another type; a null FormView
            // stays null.
            get { return (BekesyTestModality)FormView; }
        }
    }
}
