namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// The tone audiogram (125 Hz to 8 kHz, -10 to 120 dB) with its PTA table, shown beside the speech results.
    /// </summary>
    public partial class AudiogramPanel : MeasureControl.MeasureControl
    {
        public AudiogramPanel()
        {
            InitializeComponent();
        }
    }
}
