/*
 * Wraps a DLI test modality as a special-test UI. The constructor builds the modality from the
 * service's audiometer, DLI measurement settings and configuration, and relays its Command events
 * through OnCommand. The base class asks this class for the licence feature, the control panel and
 * the view; the view is the DLI view, not the audiogram. Measurement-settings and configuration
 * updates go to both the base class and the modality, in opposite orders.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.DLI;
using BriteMex.License;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public class DLIModalityUI : SpecialTestModalityUI<DLITestModality,MenuSpecialTest>
    {
        #region Construction

        public DLIModalityUI(AudService service, IToneSymbolProvider symbolProvider) : base(service)
        {
            // The modality is built here, before any other member can reach TestModality.
            // Subscribing to Command passes its commands on through this UI's own OnCommand.
            TestModality = new DLITestModality(service.Audiometer,service.Configuration.DLIMeasurementSettings, symbolProvider, service.Configuration);
            TestModality.Command += testModality_Command;
        }
        #endregion

        #region Public members
        /// <summary>
        /// Licence feature the base class checks before it allows DLI measurement.
        /// </summary>
        protected override ControledFeatures MeasureAllowedFeature
        {
            get
            {
                return ControledFeatures.Dli;
            }
        }

        #endregion

        #region Event handlers
        private void testModality_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }
        #endregion

        #region IAudTestModalityUI explicit members
        protected override IControlPanel CreateSpecialTestsAlligatorControlPanel()
        {
            var result = new DLIControlPanelT1();
            result.SetConfiguration(MyService.Configuration);

            result.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.DLI));
            // The new panel is also kept in BaseControlpanel, and its connection state is set
            // through that field from the audiometer's current Connected flag.
            BaseControlpanel = result;
            BaseControlpanel.ConnectionState = MyService.Audiometer.Connected ? Aud.ConnectionState.Connected : Aud.ConnectionState.Disconnected;
            return result;
        }

        #endregion
        #region DLITestModalityUI specific members
        public IDLITestModality DLIModality
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if FormView is not a
                // DLITestModality.
                return (DLITestModality)FormView;
            }
        }

        /// <summary>
        /// Override, we want to return the "real Gui" as the view, not the audiogram.
        /// </summary>
        public override IView View
        {
            get
            {
                return TestModality.IDliView;
            }
        }
        #endregion

        #region Overriden methods
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Base state is updated first, then the modality sees the same full and delta
            // settings.
            base.UpdateControl(measSettings, deltaMeasSettings);
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            // The DLI audiograms are assigned before UpdateViews, so the refresh works on this
            // measurement's data. The base implementation is not called here.
            TestModality.IDliView.DliAudiograms = audiogram.DLIAudiograms;
            TestModality.UpdateViews(audiogram);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // For configuration the modality goes first and the base class second, the reverse of
            // the settings overload.
            TestModality.UpdateControl(config);
            base.UpdateControl(config);
        }
        #endregion
    }
}
