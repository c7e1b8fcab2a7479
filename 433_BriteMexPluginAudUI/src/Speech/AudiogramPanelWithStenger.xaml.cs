namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// The tone audiogram with its PTA table and the Stenger box, on the speech screens' Audiogram tab.
    /// </summary>
    public partial class AudiogramPanelWithStenger : MeasureControl.MeasureControl
    {
        public AudiogramPanelWithStenger()
        {
            InitializeComponent();
        }
    }
}
