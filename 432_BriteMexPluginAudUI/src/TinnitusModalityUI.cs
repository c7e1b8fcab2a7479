using BriteMex.License;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// UI side of the tinnitus modality (TinnitusProcess). The tinnitus screen is a tone screen,
    /// so it uses the tone menu; its control panel is the tinnitus panel when licensed.
    /// </summary>
    internal class TinnitusModalityUI : TestModalityUIBase<TinnitusTestModality, MenuTone>
    {
        public TinnitusModalityUI(AudService service)
            : base(service)
        {
            TestModality = new TinnitusTestModality(service.Configuration, service.Audiometer);
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            // A cached panel built for another device is disposed and rebuilt.
            var devName = MyService.GetDeviceName(ControledFeatures.TinnitusMeasure);
            if (BaseControlpanel != null && !DeviceNameUtil.Equals(devName, BaseControlpanel.DeviceName))
            {
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }
            if (BaseControlpanel == null)
            {
                var tinnitusLic = MyService.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TinnitusMeasure);
                // A null license result is treated as unlicensed and gets the empty panel.
                if (tinnitusLic ?? false)
                {
                    var cp = new ControlPanelTinnitusAstera();
                    cp.SetHelp(EnumUtil.GetTmHelpKeyword(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer, TM.Tinnitus));
                    cp.SetConfiguration(MyService.Configuration);
                    cp.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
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
            get { return TestModality.TinnitusView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            TestModality.UpdateView(audiogram);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // The modality updates before the base so base handling sees the modality's new state.
            TestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
            base.UpdateControl(measSettings, deltaMeasSettings);
        }

        public TinnitusTestModality TinnitusTestModality
        {
            get { return (TinnitusTestModality)FormView; }
        }
    }
}
