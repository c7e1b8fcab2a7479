/*
 * Provides the UI side of the ABLB test. The constructor builds an ABLBTestModality, hands it the
 * symbol provider and relays its Command events through OnCommand. View and ABLBModality expose
 * that modality to callers. The UpdateControl overloads pass configuration or measurement settings
 * to both the modality and the base class. The control panel it creates is a stacked ABLB panel
 * set up with the current configuration, help keyword and connection state.
 */
using System;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Ablb;
using BriteMex.Plugin.Aud.UI.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBModalityUI : SpecialTestModalityUI<ABLBTestModality, MenuSpecialTest>
    {
        public ABLBModalityUI(AudService service, ISymbolProviderGeneric symbolProvider)
            : base(service)
        {
            TestModality = new ABLBTestModality(service);
            // Subscribing here means every Command raised by the modality reaches listeners of
            // this class through testModality_Command.
            TestModality.Command += new EventHandler<EventArgs>(testModality_Command);
            TestModality.SymbolProvider = symbolProvider;
        }

        protected override License.ControledFeatures MeasureAllowedFeature
        {
            get { return License.ControledFeatures.AblbMeas; }
        }

        private void testModality_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        protected override IControlPanel CreateSpecialTestsAlligatorControlPanel()
        {
            ControlPanelAblbAstera stackedControlPanel = new ControlPanelAblbAstera();

            stackedControlPanel.SetConfiguration(MyService.Configuration);
            stackedControlPanel.SetHelp(EnumUtil.GetTmHelpKeyword(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer, TM.Ablb));
            // The connection state is read once when the panel is made, so it shows the device
            // state at creation time.
            stackedControlPanel.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
            return stackedControlPanel;
        }

        public IABLBTestModality ABLBModality
        {
            // Casts FormView, so it throws InvalidCastException if FormView holds any other type.
            get { return (ABLBTestModality)this.FormView; }
        }

        public override IView View
        {
            get { return TestModality.ABLBView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            ((ABLBView)View).Audiograms = audiogram;
        }

        public override void UpdateControl(IConfiguration config)
        {
            TestModality.UpdateView(config);
            base.UpdateControl(config);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
        }
    }
}
