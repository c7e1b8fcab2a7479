/*
 * Wraps an MLD test modality as a special-test UI. The constructor builds the modality from the
 * service's audiometer and configuration and relays its Command events through OnCommand. The base
 * class asks this class for the Mld licence feature, a control panel and the view, which is the
 * MLD view rather than the audiogram. Settings and configuration updates reach both the base class
 * and the modality, in opposite orders.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.MLD;
using BriteMex.License;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public class MLDModalityUI : SpecialTestModalityUI<MLDTestModality,MenuSpecialTest>
    {
        #region Construction
        public MLDModalityUI(AudService service, IToneSymbolProvider symbolProvider) : base(service)
        {
            // Builds the modality before any other member can reach TestModality. The Command
            // subscription relays its commands through OnCommand.
            TestModality = new MLDTestModality(service.Audiometer, service.Configuration, symbolProvider);
            TestModality.Command += testModality_Command;
        }
        #endregion

        #region Public members
        #region Overridden
        /// <summary>
        /// Licence feature the base class checks before it allows MLD measurement.
        /// </summary>
        protected override ControledFeatures MeasureAllowedFeature
        {
            get
            {
                return ControledFeatures.Mld;
            }
        }
        #endregion Overridden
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
            var result = new ControlPanelMLDAlligator();
            result.SetConfiguration(MyService.Configuration);
            result.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.MLD));
            // Connection state is taken from the audiometer at creation time. The panel is
            // returned without being stored in any field here.
            result.ConnectionState = MyService.Audiometer.Connected ? Aud.ConnectionState.Connected : Aud.ConnectionState.Disconnected;
            return result;
        }

        #endregion

        #region MLDTestModalityUI specific members
        public IMLDTestModality MLDModality
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if FormView is not an
                // MLDTestModality.
                return (MLDTestModality)FormView;
            }
        }
        /// <summary>
        /// Override, we want to return the "real Gui" as the view, not the audiogram.
        /// </summary>
        public override IView View
        {
            get
            {
                return TestModality.MLDView;
            }
        }
        #endregion
        
        #region Overriden methods
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Base state is updated first, then the modality receives the same settings.
            base.UpdateControl(measSettings, deltaMeasSettings);
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
    
            // Only the modality's views are refreshed; the base implementation is not called.
            TestModality.UpdateViews(audiogram);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // The modality takes the configuration before the base class, the reverse of the
            // settings overload.
            TestModality.UpdateControl(config);

            base.UpdateControl(config);
        }

        #endregion
    }
}
