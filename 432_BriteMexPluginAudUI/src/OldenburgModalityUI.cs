/*
 * Supplies the Oldenburg test modality and its control panel to the shared modality UI base. The
 * test modality is built once in the constructor. A single ControlPanelOldenburg is created on the
 * first request and reused afterwards, and OnControlPanelChanged is raised only when it is
 * created. UpdateTMViews ignores the audiogram.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI 
{
    class OldenburgModalityUI : TestModalityUIBase<OldenburgTestModality, MenuOldenburg>
    {
        public OldenburgModalityUI(AudService service) : base(service)
        {
            TestModality = new OldenburgTestModality(service.Configuration, MyService.Audiometer);
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            if(BaseControlpanel==null)
            {
                BaseControlpanel= new  ControlPanelOldenburg();
                OnControlPanelChanged();
            }
            return BaseControlpanel;
        }

        public override IView View
        {
            get { return TestModality.OldenburgView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
        }

        public OldenburgTestModality OldenburgTestModality
        {
            get
            {
                return (OldenburgTestModality)FormView;
            }
        }
    }
}
