/*
 * Provides the SISI test UI on top of the special test base. It builds the SISI test modality and
 * forwards its commands. It names SISI_ENABLED as the licence feature that decides between a
 * device panel and the empty panel, and supplies the control panel for a device name. The base
 * class first normalizes the configured device name, then calls GetControlPanel here. That method
 * picks ControlPanelSISIAstera, the Sparc SISI panel or an empty panel.
 */
using System;
using BriteMex.License;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.SISI;

namespace BriteMex.Plugin.Aud.UI
{
    public class SISIModalityUI : SpecialTestModalityUI<SISITestModality, MenuSpecialTest>
    {
        public SISIModalityUI(AudService service, IToneSymbolProvider symbolProvider)
            : base(service)
        {
            // The modality gets the audiometer, the SISI measurement settings, the symbol provider
            // and the whole configuration; its Command event is re-raised through OnCommand so
            // commands reach the owning process.
            TestModality = new SISITestModality(service.Audiometer, service.Configuration.SISIMeasurementSettings, symbolProvider, service.Configuration);
            TestModality.Command += testModality_Command;
        }

        protected override ControledFeatures MeasureAllowedFeature
        {
            // When this feature is not enabled, the base class treats the device as Manual, which
            // maps to NoDevice and ends in the empty panel.
            get { return ControledFeatures.SISI_ENABLED; }
        }

        private void testModality_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        protected override IControlPanel CreateSpecialTestsAlligatorControlPanel()
        {
            var asteraPanel = new ControlPanelSISIAstera();
            asteraPanel.SetConfiguration(MyService.Configuration);
            asteraPanel.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SISI_Measurement));
            // The connection state is captured once when the panel is built; this method does not
            // follow later changes.
            asteraPanel.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
            return asteraPanel;
        }
        
        /// <summary>
        /// Unlike the base mapping, Aurical, Sparc, T2 Demo and the Cyrotia names get the Sparc
        /// SISI panel here, not the Alligator one. Unknown names return null.
        /// </summary>
        protected override IControlPanel GetControlPanel(string selectedDevice)
        {
            switch (selectedDevice)
            {
                case "Xeta":
                case "Itera":
                case "Alligator":
                case "T1 Demo":
                    return CreateSpecialTestsAlligatorControlPanel();
                case "Aurical":
                case "AURICAL Aud":
                case "Sparc":
                case "T2 Demo":
                case "Jaltatec Cyrotia A450":
                case "Jaltatec Cyrotia A450 Demo":
                    var sparcPanel = new ControlPanelSisiSparc();
                    sparcPanel.SetConfiguration(MyService.Configuration);
                    sparcPanel.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SISI_Measurement));
                    // Both device panels get the same configuration, SISI help keyword and a
                    // snapshot of the connection state at creation.
                    sparcPanel.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                    return sparcPanel;
                case "Manual":
                case "NoDevice":
                    return new ControlPanelEmpty(MyService.Audiogram, MyService.Configuration, MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected);
                default:
                    return null;
            }
        }

        public ISISITestModality SISIModality
        {
            // Casts FormView, so it throws InvalidCastException if FormView is not a
            // SISITestModality.
            get { return (SISITestModality)FormView; }
        }

        public override IView View
        {
            get { return TestModality.SISIView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            // The SISI audiograms are handed to the view before UpdateViews runs, so the update
            // works on the new data.
            TestModality.SISIView.SisiAudiograms = audiogram.SisiAudiograms;
            ((SISITestModality)FormView).UpdateViews(audiogram);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // The modality's own controls are updated before the base class handles the
            // configuration.
            TestModality.UpdateControls(config);
            base.UpdateControl(config);
        }
    }
}
