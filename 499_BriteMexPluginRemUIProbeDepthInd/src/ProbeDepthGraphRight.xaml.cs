/*
 * Code-behind for the right probe depth graph view; the constructor only calls InitializeComponent
 * to build the elements declared in the XAML markup.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;
using System.Windows.Controls;
using System.Windows;
using NorsaVel.MeasureControls;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    /// <summary>
    /// Interaction logic for ProbeDepthGraphRight.xaml
    /// </summary>
    public partial class ProbeDepthGraphRight : MeasureControl
    {
        public ProbeDepthGraphRight()
        {
            InitializeComponent();
        }
    }
}
