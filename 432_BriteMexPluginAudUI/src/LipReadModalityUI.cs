using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// UI side of the lip-reading test (LipReadProcess). It shares the QuickSIN and lip-reading menu;
    /// the test is run from its own view and player, so it hands out the empty control panel.
    /// </summary>
    internal class LipReadModalityUI : TestModalityUIBase<LipReadTestModality, MenuQuickSinAndLipRead>
    {
        public LipReadModalityUI(AudService service)
            : base(service)
        {
            TestModality = new LipReadTestModality(service.Configuration, service.Audiometer);
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            if (BaseControlpanel == null)
            {
                BaseControlpanel = GetEmptyControlPanel(MyService);
                OnControlPanelChanged();
            }

            return BaseControlpanel;
        }

        public override IView View
        {
            get { return TestModality.LipReadView; }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            TestModality.UpdateView(audiogram);
        }

        public LipReadTestModality LipReadTestModality
        {
            get { return (LipReadTestModality)FormView; }
        }
    }
}
