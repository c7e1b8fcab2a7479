/*
 * A WPF user control with no logic of its own; construction just builds its XAML-defined visual
 * tree.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    public partial class ToneControl : UserControl
    {

        
        public ToneControl()
        {
            InitializeComponent();
        }
    }
}
