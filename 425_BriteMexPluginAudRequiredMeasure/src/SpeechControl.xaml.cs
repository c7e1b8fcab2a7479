/*
 * A WPF user control whose constructor only loads the layout defined in its paired XAML markup.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    public partial class SpeechControl : UserControl
    {
      
        public SpeechControl()
        {
            InitializeComponent();
        }
    }
}
