namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// The SPIN and SPIQ graphs of the speech screens' SPIN/SPIQ tab.
    /// </summary>
    public partial class SpinSpiqPanel : MeasureControl.MeasureControl
    {
        public SpinSpiqPanel()
        {
            InitializeComponent();
        }
    }
}
