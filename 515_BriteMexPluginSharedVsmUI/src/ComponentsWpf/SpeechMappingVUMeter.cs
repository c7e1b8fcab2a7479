using System.Windows.Controls;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    /// <summary>
    /// The level meter above a speech mapping graph: a bar showing the live input level in dB SPL
    /// (0 to 120, as the signal panel's meter).
    /// </summary>
    public class SpeechMappingVUMeter : UserControl
    {
        private readonly ProgressBar bar = new ProgressBar { Minimum = 0, Maximum = 120, Height = 12 };

        public SpeechMappingVUMeter()
        {
            Content = bar;
        }

        /// <summary>Shows the level in dB SPL; the bar holds levels outside its range at its ends.</summary>
        public void UpdateProgressBar(double value)
        {
            bar.Value = value;
        }
    }
}
