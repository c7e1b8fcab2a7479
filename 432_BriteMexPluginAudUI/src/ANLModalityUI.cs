/*
 * Provides the UI side of the ANL test. The constructor builds an ANLTestModality from a speech
 * symbol provider, the configuration and the audiometer, and relays its Command events through
 * OnCommand. Views, audiogram updates and configuration changes are passed to that modality, with
 * configuration applied to it before the base class.
 */
using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.ANL;

namespace BriteMex.Plugin.Aud.UI
{
    public class ANLModalityUI : TestModalityUIBase<ANLTestModality, MenuSpeech>
    {
        public ANLModalityUI(AudService service)
            : base(service)
        {
            // The speech symbols are built from the shared generic symbol dictionary, so
            // SymbolProviderGeneric.Instance is read at construction.
            var symbolProvider = SpeechSymbolProvider.Create(SymbolProviderGeneric.Instance.SymbolDictionary);
            TestModality = new ANLTestModality(symbolProvider, service.Configuration, MyService.Audiometer);
            TestModality.Command += AnlView_Command;
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            // The empty panel is created once, with the connection state at that time, and
            // OnControlPanelChanged fires only on that creation.
            if (this.BaseControlpanel == null)
            {
                this.BaseControlpanel = new ControlPanelEmpty(this.MyService.Audiogram, this.MyService.Configuration, this.MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected);
                this.OnControlPanelChanged();
            }

            return BaseControlpanel;
        }

        public override IView View
        {
            get { return this.TestModality.ANLView; }
        }

        public ANLTestModality ANLTestModality
        {
            get { return (ANLTestModality)this.FormView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            this.ANLTestModality.UpdateViews(audiogram);
        }

        public override void UpdateControl(IConfiguration config)
        {
            ANLTestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        private void AnlView_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }
    }
}
